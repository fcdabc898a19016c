using System.Collections.Generic;
using System.Linq;
using ORiN2.interop.CAO;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// The CCaoVariables class is an implementaion of a collection of variable informaiton of the controllers.
    /// </summary>
    public class CCaoVariables : CCaoCollection<CCaoVariable>
    {
        /// <summary>
        /// Underlying COM collection; set to null once released.
        /// </summary>
        CaoVariables _rawCaoVariables;

        #region constructor

        internal CCaoVariables(CaoVariables vars)
        {
            this._rawCaoVariables = vars;
        }
        #endregion

        internal CaoVariables RawCaoVariables
        {
            get { return _rawCaoVariables; }
        }

        #region public method

        /// <summary>
        /// Add the new CaoVariable object to collection with specified name.
        /// </summary>
        /// <param name="strName">Name of the CaoVariable object to be added.</param>
        /// <param name="strOption">Option used to add.</param>
        /// <returns>CCaoVariable object</returns>
        public CCaoVariable Add(string strName, string strOption)
        {
            // The COM add runs outside the lock; only the wrapper bookkeeping is serialized.
            CaoVariable rawVariable = _rawCaoVariables.Add(strName, strOption);

            lock (this)
            {
                // Reuse an existing wrapper for the same COM object so each variable has a single
                // wrapper.
                CCaoVariable wrapperVariable = GetSameComObjectInstance(rawVariable);
                if (wrapperVariable == null)
                {
                    wrapperVariable = new CCaoVariable(rawVariable);
                    base.Add(wrapperVariable);
                }
                else
                    MarshalUtil.ReleaseComObject(rawVariable);

                return wrapperVariable;
            }
        }
        #endregion

        #region private method

        //get an item by an index number or name
        protected override CCaoVariable Get(object index)
        {
            // Index may be a number or a name.
            CaoVariable rawCaoVariable = _rawCaoVariables.Item(index);

            if (rawCaoVariable == null)
                return null;
            // Gives null for variables never added through this collection.
            CCaoVariable wrapperCaoVariable = GetSameComObjectInstance(rawCaoVariable);

            // The lookup reference is always released, since the tracked wrapper keeps its own.
            MarshalUtil.ReleaseComObject(rawCaoVariable);
            return wrapperCaoVariable;
        }

        /// <summary>
        /// After this the collection cannot reach COM; the field is cleared to prevent a double
        /// release.
        /// </summary>
        protected override void ReleaseUnmanagedObjects()
        {
            if (_rawCaoVariables != null)
                MarshalUtil.ReleaseComObject(_rawCaoVariables);
            _rawCaoVariables = null;
        }

        #endregion

        #region override from inheritance class

        protected override void RemoveRawObject(string name)
        {
            _rawCaoVariables.Remove(name);
        }

        protected override void ClearRawObject()
        {
            _rawCaoVariables.Clear();
        }

        #endregion
    }
}
