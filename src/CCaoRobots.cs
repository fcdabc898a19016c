using System.Collections.Generic;
using System.Linq;
using ORiN2.interop.CAO;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// The CaoRobots class is an implementaion of a collection of the CaoRobot objects.
    /// </summary>
    public class CCaoRobots : CCaoCollection<CCaoRobot>
    {
        /// <summary>
        /// Underlying COM collection; set to null once released.
        /// </summary>
        CaoRobots _rawCaoRobots;

        #region constructor

        internal CCaoRobots(CaoRobots robots)
        {
            this._rawCaoRobots = robots;
        }
        #endregion

        internal CaoRobots RawCaoRobots
        {
            get { return _rawCaoRobots; }
        }

        #region public method

        /// <summary>
        /// Add the new CaoRobot object to collection with specified name.
        /// </summary>
        /// <param name="strName">Name of the CaoRobot object to be added.</param>
        /// <param name="strOption">Option for the Add method.</param>
        /// <returns>CCaoRobot object</returns>
        public CCaoRobot Add(string strName, string strOption)
        {
            // The COM add runs before the lock is taken.
            CaoRobot rawCaoRobot = _rawCaoRobots.Add(strName, strOption);

            lock (this)
            {
                // A repeated add of the same robot returns the wrapper already tracked.
                CCaoRobot wrapperCaoRobot = GetSameComObjectInstance(rawCaoRobot);
                if (wrapperCaoRobot == null)
                {
                    wrapperCaoRobot = new CCaoRobot(rawCaoRobot);
                    base.Add(wrapperCaoRobot);
                }
                else
                    MarshalUtil.ReleaseComObject(rawCaoRobot);
                return wrapperCaoRobot;
            }
        }
        #endregion

        #region private method

        //get an item by an index number or name
        protected override CCaoRobot Get(object index)
        {
            // Index may be a number or a name.
            CaoRobot rawCaoRobot = _rawCaoRobots.Item(index);

            if (rawCaoRobot == null)
                return null;
            // Only robots added through this collection are found; others give null.
            CCaoRobot wrapperCaoRobot = GetSameComObjectInstance(rawCaoRobot);

            // Released unconditionally because this reference was only used for the lookup.
            MarshalUtil.ReleaseComObject(rawCaoRobot);
            return wrapperCaoRobot;
        }

        /// <summary>
        /// Clearing the field makes a repeated release do nothing.
        /// </summary>
        protected override void ReleaseUnmanagedObjects()
        {
            if (_rawCaoRobots != null)
                MarshalUtil.ReleaseComObject(_rawCaoRobots);
            _rawCaoRobots = null;
        }

        #endregion

        #region override from inheritance class

        protected override void RemoveRawObject(string name)
        {
            _rawCaoRobots.Remove(name);
        }

        protected override void ClearRawObject()
        {
            _rawCaoRobots.Clear();
        }

        #endregion
    }
}
