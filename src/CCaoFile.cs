using System;
using ORiN2.interop.CAO;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// The CaoFile class is an implementation of the functions of the files managed in controllers.
    /// </summary>
    public class CCaoFile : CCaoObject
    {
        /// <summary>
        /// Underlying COM file; this wrapper owns it along with the two child collections.
        /// </summary>
        CaoFile _rawCaoFile;
        CCaoFiles _files;
        CCaoVariables _variables;

        #region constructor

        internal CCaoFile(CaoFile file)
        {
            this._rawCaoFile = file;
            // Both child collections are built once here, so Files and Variables always return the
            // same instances.
            this._variables = new CCaoVariables(file.Variables);
            this._files = new CCaoFiles(file.Files);
        }

        #endregion

        #region properties

        /// <summary>
        /// Contents of the file
        /// </summary>
        public object Value
        {
            get { return _rawCaoFile.Value; }
            // Decimals and decimal arrays are wrapped as currency before being written to the
            // file.
            set { _rawCaoFile.Value = CaoUtility.ConvertDecimalToCy(value); }
        }

        /// <summary>
        /// File attributes of the file
        /// </summary>
        public int Attribute
        {
            get { return _rawCaoFile.Attribute; }
        }

        /// <summary>
        /// Creation date and time of the file
        /// </summary>
        public DateTime DateCreated
        {
            get { return _rawCaoFile.DateCreated; }
        }

        /// <summary>
        /// Last access date and time of the file
        /// </summary>
        public DateTime DateLastAccessed
        {
            get { return _rawCaoFile.DateLastAccessed; }
        }

        /// <summary>
        /// Final update date and time of the file
        /// </summary>
        public DateTime DateLastModified
        {
            get { return _rawCaoFile.DateLastModified; }
        }

        /// <summary>
        /// Get the name list of kind of specified file.
        /// </summary>
        /// <param name="bstrOption">Option used to get. Refer to operation manual of the controllers for details.</param>
        /// <returns>Name list of the files.</returns>
        public string[] GetFileNames(string bstrOption)
        {
            // The COM result is converted to a string array by the base class.
            return GetStringArray(_rawCaoFile.get_FileNames(bstrOption));
        }

        /// <summary>
        /// CaoFiles object
        /// </summary>
        public CCaoFiles Files
        {
            get { return _files; }
        }

        /// <summary>
        /// Description of the file
        /// </summary>
        public string Help
        {
            get { return _rawCaoFile.Help; }
        }

        // IndexOfObject implementation

        /// <summary>
        /// Index of the file
        /// </summary>
        public override int Index
        {
            get { return _rawCaoFile.Index; }
        }

        // INameOfObject implementation

        /// <summary>
        /// Name of the file
        /// </summary>
        public override string Name
        {
            get { return _rawCaoFile.Name; }
        }

        /// <summary>
        /// Environment path of the file
        /// </summary>
        public string Path
        {
            get { return _rawCaoFile.Path; }
        }

        /// <summary>
        /// File size of the file
        /// </summary>
        public int Size
        {
            get { return _rawCaoFile.Size; }
        }

        /// <summary>
        /// Value for storing the other data.
        /// </summary>
        public Object Tag
        {
            get { return _rawCaoFile.Tag; }
            // Converted like Value so decimals reach COM as currency.
            set { _rawCaoFile.Tag = CaoUtility.ConvertDecimalToCy(value); }
        }

        /// <summary>
        /// Kind of the file
        /// </summary>
        public string Type
        {
            get { return _rawCaoFile.Type; }
        }

        //public method
        /// <summary>
        /// Get the name list of variables belonging to the file.
        /// </summary>
        /// <param name="bstrOption">Option used to get. Refer to operation manual of the controllers for details.</param>
        /// <returns>Name list of the variables.</returns>
        public string[] GetVariableNames(string bstrOption)
        {
            return GetStringArray(_rawCaoFile.get_VariableNames(bstrOption));
        }


        /// <summary>
        /// CaoVariables object
        /// </summary>
        public CCaoVariables Variables
        {
            get { return _variables; }
        }

        /// <summary>
        /// Value for storing the other data used in RC7+ job.
        /// </summary>
        public Object ID
        {
            get { return _rawCaoFile.ID; }
            // Same conversion as Tag.
            set { _rawCaoFile.ID = CaoUtility.ConvertDecimalToCy(value); }
        }
        #endregion

        #region public method
        /// <summary>
        /// Add new CaoFile object.
        /// </summary>
        /// <param name="strName">Name of the CaoFile object to be added.</param>
        /// <param name="strOption">Option used to add.</param>
        /// <returns>CCaoFile object</returns>
        public CCaoFile AddFile(string strName, string strOption)
        {
            // Going through the shared child collection keeps the new file tracked, so later
            // lookups return the same wrapper.
            return _files.Add(strName, strOption);
        }

        /// <summary>
        /// Add new CaoVariable object.
        /// CaoVariables class must be instantiated.
        /// </summary>
        /// <param name="strName">Name of the CaoVariable object to be added.</param>
        /// <param name="strOption">Option used to add.</param>
        /// <returns>CCaoVariable object</returns>
        public CCaoVariable AddVariable(string strName, string strOption)
        {
            // Goes through the shared collection so the new variable is tracked and reused.
            return _variables.Add(strName, strOption);
        }

        /// <summary>
        /// Copy the file.
        /// </summary>
        /// <param name="strName">The file will be copied to the specified file path</param>
        /// <param name="strOption">Option used to copy. Refer to operation manual of the controllers for details.</param>
        public void Copy(string strName, string strOption)
        {
            // Acts on the controller file directly; no wrapper is created for the copy.
            _rawCaoFile.Copy(strName, strOption);
        }

        /// <summary>
        /// Delete the file.
        /// </summary>
        /// <param name="strOption">Option used to delete. Refer to operation manual of the controllers for details.</param>
        public void Delete(string strOption)
        {
            // This wrapper and its COM object stay alive after the delete until they are released.
            _rawCaoFile.Delete(strOption);
        }

        /// <summary>
        /// Execute extended command. Refer to operation manual of the controllers for details.
        /// </summary>
        /// <param name="strCommandName">Extended command</param>
        /// <param name="objParam">Parameter for command</param>
        /// <returns>Return value</returns>
        public Object Execute(string strCommandName, Object objParam)
        {
            // The parameter is converted first; the result is returned as COM gives it.
            return _rawCaoFile.Execute(strCommandName, CaoUtility.ConvertDecimalToCy(objParam));
        }

        /// <summary>
        /// Move the file.
        /// </summary>
        /// <param name="strName">File to be moved.</param>
        /// <param name="strOption">Option used to move. Refer to operation manual of the controllers for details.</param>
        public void Move(string strName, string strOption)
        {
            // The wrapper is kept; Name and Path are read from COM each time, so they show
            // whatever COM reports after the move.
            _rawCaoFile.Move(strName, strOption);
        }

        /// <summary>
        /// This executes the file specified as a program or some kind of command.
        /// </summary>
        /// <param name="strOption">Option used to execute. Refer to operation manual of the controllers for details.</param>
        /// <returns>Return value of the execution</returns>
        public string Run(string strOption)
        {
            return _rawCaoFile.Run(strOption);
        }

        #endregion

        #region protected method

        /// <summary>
        /// Both child collections are released before the file's own COM object, which is released
        /// in ReleaseUnmanagedObjects.
        /// </summary>
        protected override void ReleaseManagedObjects()
        {
            if (_variables != null)
                _variables.ReleaseComObject();
            _variables = null;
            if (_files != null)
                _files.ReleaseComObject();
            _files = null;
        }

        //releasing unmanaged resources
        protected override void ReleaseUnmanagedObjects()
        {
            if (_rawCaoFile != null)
                MarshalUtil.ReleaseComObject(_rawCaoFile);
            // Cleared so a second release does nothing.
            _rawCaoFile = null;
        }
        #endregion
    }
}
