using System.Collections.Generic;
using System.Linq;
using ORiN2.interop.CAO;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// The CCaoFiles class is an implementaion of a collection of the CaoFile objects.
    /// </summary>
    public class CCaoFiles : CCaoCollection<CCaoFile>
    {
        /// <summary>
        /// Underlying COM collection; set to null once released.
        /// </summary>
        CaoFiles _rawCaoFiles;

        #region constructor

        internal CCaoFiles(CaoFiles files)
        {
            this._rawCaoFiles = files;
        }
        #endregion

        internal CaoFiles RawCaoFiles
        {
            get { return _rawCaoFiles; }
        }

        #region public method

        /// <summary>
        /// Add the new CaoFile object to collection with specified name.
        /// </summary>
        /// <param name="strName">Name of the CaoFile object to be added.</param>
        /// <param name="strOption">Option for the Add method.</param>
        /// <returns>CCaoFile object</returns>
        public CCaoFile Add(string strName, string strOption)
        {
            // The COM add happens outside the lock.
            CaoFile rawCaoFile = _rawCaoFiles.Add(strName, strOption);

            lock (this)
            {
                // A repeated add of the same file returns the wrapper already tracked.
                return GetOrAddWrapper(rawCaoFile);
            }
        }
        #endregion

        #region private method

        //get an item by an index number or name
        protected override CCaoFile Get(object index)
        {
            // Index may be a number or a name.
            CaoFile rawCaoFile = _rawCaoFiles.Item(index);

            if (rawCaoFile == null)
                return null;
            // A file never added through this collection, such as a copy, is wrapped and tracked
            // here.
            return GetOrAddWrapper(rawCaoFile);
        }

        /// <summary>
        /// Returns the tracked wrapper for a raw file, or wraps and tracks it when there is none;
        /// otherwise only the extra raw reference is released.
        /// </summary>
        private CCaoFile GetOrAddWrapper(CaoFile rawCaoFile)
        {
            CCaoFile wrapperCaoFile = GetSameComObjectInstance(rawCaoFile);
            if (wrapperCaoFile == null)
            {
                wrapperCaoFile = new CCaoFile(rawCaoFile);
                base.Add(wrapperCaoFile);
            }
            else
                MarshalUtil.ReleaseComObject(rawCaoFile);

            return wrapperCaoFile;
        }

        /// <summary>
        /// Clearing the field makes a repeated release do nothing.
        /// </summary>
        protected override void ReleaseUnmanagedObjects()
        {
            if (_rawCaoFiles != null)
                MarshalUtil.ReleaseComObject(_rawCaoFiles);
            _rawCaoFiles = null;
        }

        #endregion

        #region override from inheritance class

        protected override void RemoveRawObject(string name)
        {
            _rawCaoFiles.Remove(name);
        }

        protected override void ClearRawObject()
        {
            _rawCaoFiles.Clear();
        }

        #endregion
    }
}
