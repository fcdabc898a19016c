using System;
using System.ComponentModel;
using ORiN2.interop.CAO;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// CaoEngineStatus object contains version, location and other information of CaoEngine.
    /// This is set in CaoEngine object.
    /// </summary>
    public class CCaoEngineStatus : CCaoBase
    {
        /// <summary>
        /// Underlying COM status object; released on dispose.
        /// </summary>
        CaoEngineStatus _rawCaoEngineStatus;

        #region constructor

        internal CCaoEngineStatus(CaoEngineStatus status)
        {
            this._rawCaoEngineStatus = status;
        }

        #endregion

        #region properties

        /// <summary>
        /// Current time of the engine machine (time information)
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never),Obsolete("Use the \"CurrentDateTime\" property.")]
        public DateTime CurrentDataTime
        {
            // Kept only for older callers; it returns the same value as CurrentDateTime.
            get { return _rawCaoEngineStatus.CurrentDateTime; }
        }

        /// <summary>
        /// Current time of the engine machine (time information)
        /// </summary>
        public DateTime CurrentDateTime
        {
            get { return _rawCaoEngineStatus.CurrentDateTime; }
        }

        /// <summary>
        /// Computer name running the CaoEngine
        /// </summary>
        public string ComputerName
        {
            get { return _rawCaoEngineStatus.ComputerName; }
        }

        /// <summary>
        /// Getting the number of CaoObject under CaoEngine by matching name
        /// </summary>
        /// <param name="strName">Object name (CaoCore, CaoWorkspace, CaoRobot, CaoTask, CaoVariable, CaoFile)</param>
        /// <returns>Number of object</returns>
        public long ObjectCounts(string strName)
        {
            // The name selects which object kind is counted, as listed above.
            return _rawCaoEngineStatus.get_ObjectCounts(strName);
        }

        /// <summary>
        /// Start time of the CaoEngine
        /// </summary>
        public DateTime StartDateTime
        {
            get { return _rawCaoEngineStatus.StartDateTime; }
        }

        /// <summary>
        /// Internal status of the CaoEngine
        /// </summary>
        /// <param name="strName">Item name(AppDomains, CaoWorkspaces, RemoteMessages, Subscriptions, TotalEvents, TotalMessages)</param>
        /// <returns>Internal status information</returns>
        public Object Values(string strName)
        {
            // Returned as COM gives it, with no conversion.
            return _rawCaoEngineStatus.get_Values(strName);
        }

        /// <summary>
        /// Version of the CaoEngine
        /// </summary>
        /// <param name="strName">not in use</param>
        /// <returns>version</returns>
        public string Version(string strName)
        {
            // The argument is ignored, and the same version string is always returned.
            return _rawCaoEngineStatus.Version;
        }

        #endregion

        #region protected method

        /// <summary>
        /// Nothing managed is held here, so there is nothing to release.
        /// </summary>
        protected override void ReleaseManagedObjects()
        {
        }

        protected override void ReleaseUnmanagedObjects()
        {
            // Guarded so a repeated release skips the call.
            if (_rawCaoEngineStatus != null)
                MarshalUtil.ReleaseComObject(_rawCaoEngineStatus);
            _rawCaoEngineStatus = null;
        }

        #endregion
    }
}
