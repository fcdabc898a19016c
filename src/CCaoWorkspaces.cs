using System.Collections.Generic;
using System.Linq;
using ORiN2.interop.CAO;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// The CaoWorkspaces class is an implementaion of a collection of the CaoWorkspace objects.
    /// </summary>
    public class CCaoWorkspaces : CCaoCollection<CCaoWorkspace>
    {
        /// <summary>
        /// Underlying COM collection; set to null once released.
        /// </summary>
        CaoWorkspaces _rawCaoWorkspaces;

        #region constructor

        internal CCaoWorkspaces(CaoWorkspaces wss)
        {
            this._rawCaoWorkspaces = wss;
            // Unlike the other collections, existing workspaces are wrapped up front so Get can
            // find them without a prior Add.
            for (int i = 0; i < _rawCaoWorkspaces.Count; i++)
            {
                // Indices run from 0 to Count-1 here; an empty collection adds nothing.
                CaoWorkspace cw = _rawCaoWorkspaces.Item(i);
                CCaoWorkspace ws = new CCaoWorkspace(cw);
                Add(ws);
            }
        }
        #endregion


        #region public method

        /// <summary>
        /// Add the new CaoWorkspace object to collection with specified name.
        /// </summary>
        /// <param name="strName">Name of the CaoWorkspace object to be added.</param>
        /// <param name="strOption">Option for the Add method.</param>
        /// <returns>CCaoWorkspace object</returns>
        public CCaoWorkspace Add(string strName, string strOption)
        {
            // The COM add happens outside the lock; only the wrapper bookkeeping is serialized.
            CaoWorkspace rawCaoWorkspace = _rawCaoWorkspaces.Add(strName, strOption);

            lock (this)
            {
                // Reuse the wrapper if this workspace is already tracked, including ones loaded in
                // the constructor.
                CCaoWorkspace wrapperCaoWorkspace = GetSameComObjectInstance(rawCaoWorkspace);
                if (wrapperCaoWorkspace == null)
                {
                    wrapperCaoWorkspace = new CCaoWorkspace(rawCaoWorkspace);
                    base.Add(wrapperCaoWorkspace);
                }
                else
                    MarshalUtil.ReleaseComObject(rawCaoWorkspace);

                return wrapperCaoWorkspace;
            }
        }
        #endregion

        #region private method

        //get an item by an index number or name
        protected override CCaoWorkspace Get(object index)
        {
            // Index may be a number or a name.
            CaoWorkspace rawCaoWorkspace = _rawCaoWorkspaces.Item(index);

            if (rawCaoWorkspace == null)
                return null;
            // Gives null when no wrapper matches the COM object.
            CCaoWorkspace wrapperCaoWorkspace = GetSameComObjectInstance(rawCaoWorkspace);

            // The lookup reference is always released; the tracked wrapper keeps its own.
            MarshalUtil.ReleaseComObject(rawCaoWorkspace);
            return wrapperCaoWorkspace;
        }

        /// <summary>
        /// Clearing the field makes a repeated release do nothing.
        /// </summary>
        protected override void ReleaseUnmanagedObjects()
        {
            if (_rawCaoWorkspaces != null)
                MarshalUtil.ReleaseComObject(_rawCaoWorkspaces);
            _rawCaoWorkspaces = null;
        }

        #endregion

        #region override from inheritance class

        protected override void RemoveRawObject(string name)
        {
            _rawCaoWorkspaces.Remove(name);
        }

        protected override void ClearRawObject()
        {
            _rawCaoWorkspaces.Clear();
        }

        #endregion
    }
}
