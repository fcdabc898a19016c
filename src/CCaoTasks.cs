using System.Collections.Generic;
using System.Linq;
using ORiN2.interop.CAO;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// The CCaoTasks class is an implementaion of a collection of the CaoTask objects.
    /// </summary>
    public class CCaoTasks : CCaoCollection<CCaoTask>
    {
        /// <summary>
        /// Underlying COM collection; set to null once released.
        /// </summary>
        CaoTasks _rawCaoTasks;

        #region constructor

        internal CCaoTasks(CaoTasks tasks)
        {
            this._rawCaoTasks = tasks;
        }
        #endregion


        internal CaoTasks RawCaoTasks
        {
            get { return _rawCaoTasks; }
        }


        #region public method

        /// <summary>
        /// Add the new CaoTask object to collection with specified name.
        /// </summary>
        /// <param name="strName">Name of the new CaoTask object to be added.</param>
        /// <param name="strOption">Option for the Add method.</param>
        /// <returns>CCaoTask object</returns>
        public CCaoTask Add(string strName, string strOption)
        {
            // The COM add happens outside the lock, and only the wrapper bookkeeping below is
            // serialized.
            CaoTask rawCaoTask = _rawCaoTasks.Add(strName, strOption);

            lock (this)
            {
                // If a wrapper already holds the same COM object, reuse it so each task has one
                // wrapper.
                CCaoTask wrapperCaoTask = GetSameComObjectInstance(rawCaoTask);
                if (wrapperCaoTask == null)
                {
                    wrapperCaoTask = new CCaoTask(rawCaoTask);
                    base.Add(wrapperCaoTask);
                }
                else
                    MarshalUtil.ReleaseComObject(rawCaoTask);

                return wrapperCaoTask;
            }
        }
        #endregion

        #region private method

        //get an item by an index number or name
        protected override CCaoTask Get(object index)
        {
            // Index may be a number or a name, as the COM collection accepts either.
            CaoTask rawCaoTask = _rawCaoTasks.Item(index);

            if (rawCaoTask == null)
                return null;
            // Only wrappers already tracked are returned; a task never added through this
            // collection gives null.
            CCaoTask wrapperCaoTask = GetSameComObjectInstance(rawCaoTask);

            // The lookup reference is released in every case because the tracked wrapper keeps its
            // own.
            MarshalUtil.ReleaseComObject(rawCaoTask);
            return wrapperCaoTask;
        }

        /// <summary>
        /// Released when the collection is disposed; later calls on it will fail because the field
        /// becomes null.
        /// </summary>
        protected override void ReleaseUnmanagedObjects()
        {
            if (_rawCaoTasks != null)
                MarshalUtil.ReleaseComObject(_rawCaoTasks);
            _rawCaoTasks = null;
        }

        #endregion

        #region override from inheritance class

        protected override void RemoveRawObject(string name)
        {
            _rawCaoTasks.Remove(name);
        }

        protected override void ClearRawObject()
        {
            _rawCaoTasks.Clear();
        }

        #endregion
    }
}
