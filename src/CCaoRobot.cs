using System;
using ORiN2.interop.CAO;
using System.ComponentModel;

namespace ORiN2.ManagedCAO
{
    /// <summary>
    /// The CaoRobot class is an implemetation of systematization of various functions. This depends on individual controllers.
    /// </summary>
    public class CCaoRobot : CCaoObject
    {
        /// <summary>
        /// Underlying COM robot; this wrapper owns it and releases it on dispose.
        /// </summary>
        CaoRobot _rawCaoRobot;
        CCaoVariables _variables;

        #region constructor
        internal CCaoRobot(CaoRobot rbt)
        {
            this._rawCaoRobot = rbt;
            // The variables collection is created once here and shared by every read of Variables.
            this._variables = new CCaoVariables(rbt.Variables);
        }

        #endregion

        #region properties

        /// <summary>
        /// Attributes of the robot
        /// </summary>
        public int Attribute
        {
            get { return _rawCaoRobot.Attribute; }
        }

        /// <summary>
        /// Description of the robot
        /// </summary>
        public string Help
        {
            get { return _rawCaoRobot.Help; }
        }

        // IndexOfObject implementation

        /// <summary>
        /// Index of the robot
        /// </summary>
        public override int Index
        {
            get { return _rawCaoRobot.Index; }
        }

        // INameOfObject implementation

        /// <summary>
        /// Name of the robot
        /// </summary>
        public override string Name
        {
            get { return _rawCaoRobot.Name; }
        }

        /// <summary>
        /// Value for storing the other data.
        /// </summary>
        public object Tag
        {
            get { return _rawCaoRobot.Tag; }
            // Decimals, including those inside arrays, are wrapped as currency before being stored
            // on the COM object.
            set { _rawCaoRobot.Tag = CaoUtility.ConvertDecimalToCy(value); }
        }

        //public method

        /// <summary>
        /// Get the name list of variables belonging to the robot.
        /// </summary>
        /// <param name="bstrOption">Option used to get. Refer to operation manual of the controllers for details.</param>
        /// <returns>Name list of the variables.</returns>
        public string[] GetVariableNames(string bstrOption)
        {
            // The COM result is converted to a string array by the base class.
            return GetStringArray(_rawCaoRobot.get_VariableNames(bstrOption));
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
        public object ID
        {
            get { return _rawCaoRobot.ID; }
            // Converted the same way as Tag so decimal values reach COM as currency.
            set { _rawCaoRobot.ID = CaoUtility.ConvertDecimalToCy(value); }
        }
        #endregion

        #region public method

        /// <summary>
        /// Set acceleration/deceleration to the robot whose mechanism is articulated.
        /// </summary>
        /// <param name="lAxis">Axis number</param>
        /// <param name="fAccel">Acceleration: 0.01-100.00 [%]</param>
        /// <param name="fDecel">Deceleration: 0.01-100.00 [%]</param>
        public void Accelerate(int lAxis, float fAccel, float fDecel)
        {
            _rawCaoRobot.Accelerate(lAxis, fAccel, fDecel);
        }

        /// <summary>
        /// Set acceleration/deceleration to the robot whose mechanism is articulated.
        /// </summary>
        /// <param name="lAxis">Axis number</param>
        /// <param name="fAccel">Acceleration: 0.01-100.00 [%]</param>
        public void Accelerate(int lAxis, float fAccel)
        {
            // Deceleration -1 leaves it unchanged when only acceleration is given.
            Accelerate(lAxis, fAccel, -1);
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
            // Goes through the shared collection so the new variable is tracked and reused by its
            // wrapper.
            return _variables.Add(strName, strOption);
        }

        /// <summary>
        /// Change hand name to use.
        /// </summary>
        /// <param name="bstrName">Hand name</param>
        public void Change(string bstrName)
        {
            _rawCaoRobot.Change(bstrName);
        }

        /// <summary>
        /// Change code of worked information for hand control.
        /// This depends on individual controllers.
        /// </summary>
        /// <param name="bstrOption">Option</param>
        public void Chuck(string bstrOption)
        {
            _rawCaoRobot.Chuck(bstrOption);
        }

        /// <summary>
        /// Transfer each axis manipulation to controller when jog operation.
        /// </summary>
        /// <param name="lNo">Axis number</param>
        /// <param name="fMov">Movement [mm] or [deg]</param>
        /// <param name="bstrOpt">Movement can be specified about the following
        /// Instruction, such as "J", "P", "T" and "R", by this parameter. Refer to operation manual of the controllers for details.</param>
        public void Drive(int lNo, float fMov, string bstrOpt)
        {
            _rawCaoRobot.Drive(lNo, fMov, bstrOpt);
        }

        /// <summary>
        /// Execute extended command. Refer to operation manual of the controllers for details.
        /// </summary>
        /// <param name="strCommandName">Extended command</param>
        /// <param name="objParam">Parameter for command</param>
        /// <returns>Return value</returns>
        public Object Execute(string strCommandName, Object objParam)
        {
            // The parameter is converted to currency form first; the return value is passed back
            // as COM gives it.
            return _rawCaoRobot.Execute(strCommandName, CaoUtility.ConvertDecimalToCy(objParam));
        }

        /// <summary>
        /// Transfer the instruction of movement to home position.
        /// </summary>
        public void GoHome()
        {
            _rawCaoRobot.GoHome();
        }

        /// <summary>
        /// Abort of program execution. (Equivalent to pushing on STOP button of the teaching pendant)
        /// </summary>
        /// <param name="strOption">Option (Always setting to null character)</param>
        public void Halt(string strOption)
        {
            _rawCaoRobot.Halt(strOption);
        }

        /// <summary>
        /// Interrupt of program execution.
        /// </summary>
        /// <param name="strOption">Option (Always setting to null character)</param>
        public void Hold(string strOption)
        {
            _rawCaoRobot.Hold(strOption);
        }

        /// <summary>
        /// Transfer PTP movement instruction to robot corresponding to specified coordinate system.
        /// </summary>
        /// <param name="lComp">It is set the constant of the following "CaoConst.CAO_CONST", and specify the axis configuration required.
        /// Refer to operation manual of the controllers for details.</param>
        /// <param name="objPose">The target is set by the value corresponding to the axis configuration</param>
        /// <param name="strOption">Option (Always setting to null character)</param>
        public void Move(int lComp, object objPose, string strOption)
        {
            // The pose may be an array or list; decimals inside it are wrapped as currency before
            // the call.
            _rawCaoRobot.Move(lComp, CaoUtility.ConvertDecimalToCy(objPose), strOption);
        }

        /// <summary>
        /// Transfer rotation instruction without moving workpiece.
        /// Refer to operation manual of the controllers for details.
        /// </summary>
        /// <param name="objRotSuf">Type of rotation</param>
        /// <param name="fDeg">Angle of rotation [deg]</param>
        /// <param name="objPivot">Fixed rotation center point</param>
        /// <param name="strOption">Option (Always setting to null character)</param>
        public void Rotate(Object objRotSuf, float fDeg, Object objPivot, string strOption)
        {
            // Both the rotation type and the pivot go through the same decimal conversion.
            _rawCaoRobot.Rotate(CaoUtility.ConvertDecimalToCy(objRotSuf), fDeg, CaoUtility.ConvertDecimalToCy(objPivot), strOption);
        }

        /// <summary>
        /// Set running speed to the robot whose mechanism is articulated.
        /// </summary>
        /// <param name="lAxis">Axis number</param>
        /// <param name="fSpeed">Velocity: 0.01-100.00 [%]</param>
        public void Speed(int lAxis, float fSpeed)
        {
            _rawCaoRobot.Speed(lAxis, fSpeed);
        }

        /// <summary>
        /// This performs unclamping of the Chuck instruction.
        /// </summary>
        /// <param name="strOption">Option (Always setting to null character)</param>
        public void Unchuck(string strOption)
        {
            _rawCaoRobot.Unchuck(strOption);
        }

        /// <summary>
        /// This resumes program which was interrupted by hold instruction.(Equivalent to pushing on Step button of the teaching pendant)
        /// </summary>
        /// <param name="strOption">Option (Always setting to null character)</param>
        public void Unhold(string strOption)
        {
            _rawCaoRobot.Unhold(strOption);
        }

        #endregion

        #region protected method

        /// <summary>
        /// The child collection is released before the robot itself, whose COM object is released
        /// in ReleaseUnmanagedObjects.
        /// </summary>
        protected override void ReleaseManagedObjects()
        {
            if (_variables != null)
                _variables.ReleaseComObject();
            _variables = null;
        }

        //releasing unmanaged resources
        protected override void ReleaseUnmanagedObjects()
        {
            if (_rawCaoRobot != null)
                MarshalUtil.ReleaseComObject(_rawCaoRobot);
            // Cleared so a second release does nothing.
            _rawCaoRobot = null;
        }
        #endregion
    }
}
