using System;
using ORiN2.interop.CAO;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// The CaoVariable class is an implementation of variable informaiton of the controllers.
    /// This variable type includes the multidimensional arrays and data.
    /// </summary>
    public class CCaoVariable : CCaoObject
    {
        /// <summary>
        /// Underlying COM variable; released on dispose.
        /// </summary>
        CaoVariable _rawCaoVariable;

        #region constructor

        internal CCaoVariable(CaoVariable var)
        {
            this._rawCaoVariable = var;
        }

        #endregion

        #region properties

        /// <summary>
        /// Value of variables.
        /// </summary>
        public object Value
        {
            get { return _rawCaoVariable.Value; }
            // Decimals and decimal arrays are wrapped as currency so the controller receives a COM
            // currency value.
            set { _rawCaoVariable.Value = CaoUtility.ConvertDecimalToCy(value); }
        }

        /// <summary>
        /// Attributes of the variable.
        /// </summary>
        public int Attribute
        {
            get { return _rawCaoVariable.Attribute; }
        }

        /// <summary>
        /// Date and time of the variable update.
        /// </summary>
        public DateTime DateTime
        {
            get { return _rawCaoVariable.DateTime; }
        }


        /// <summary>
        /// Description of the variable.
        /// </summary>
        public string Help
        {
            get { return _rawCaoVariable.Help; }
        }


        // IndexOfObject implementation

        /// <summary>
        /// Index of the variable.
        /// </summary>
        public override int Index
        {
            get { return _rawCaoVariable.Index; }
        }

        // INameOfObject implementation

        /// <summary>
        /// Name of the variable.
        /// </summary>
        public override string Name
        {
            get { return _rawCaoVariable.Name; }
        }


        /// <summary>
        /// Value for storing the other data.
        /// </summary>
        public object Tag
        {
            get { return _rawCaoVariable.Tag; }
            // Converted like Value before being stored.
            set { _rawCaoVariable.Tag = CaoUtility.ConvertDecimalToCy(value); }
        }

        /// <summary>
        ///  Value for storing the other data used in RC7+ job.
        /// </summary>
        public object ID
        {
            get { return _rawCaoVariable.ID; }
            // Same decimal-to-currency conversion as Tag.
            set { _rawCaoVariable.ID = CaoUtility.ConvertDecimalToCy(value); }
        }

        /// <summary>
        /// Day and time stamp of fractions of a variable of value update.
        /// </summary>
        public int Microsecond
        {
            // Sub-second part of the update time given by DateTime.
            get { return _rawCaoVariable.Microsecond; }
        }

        #endregion

        #region protected method

        /// <summary>
        /// Holds no child wrappers, so there is nothing managed to release.
        /// </summary>
        protected override void ReleaseManagedObjects()
        {
        }

        //releasing unmanaged resources
        protected override void ReleaseUnmanagedObjects()
        {
            // Guarded so disposing twice does not release the COM object again.
            if (_rawCaoVariable != null)
                MarshalUtil.ReleaseComObject(_rawCaoVariable);
            _rawCaoVariable = null;
        }
        #endregion
    }
}
