// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
namespace ORiN2.interop.CAO
{
    /// <summary>
    /// A robot: each command only writes its trace line.
    /// </summary>
    public class CaoRobot : CaoObject
    {
        internal CaoRobot(string name) : base(name)
        {
            Variables = new CaoVariables(this);
        }

        public CaoVariables Variables { get; }

        public string[] get_VariableNames(string option) { return Variables.Names(); }

        public void Accelerate(int axis, float accel, float decel) { WriteTrace(Name, nameof(Accelerate), axis, accel, decel); }

        public void Change(string name) { WriteTrace(Name, nameof(Change), name); }

        public void Chuck(string option) { WriteTrace(Name, nameof(Chuck), option); }

        public void Drive(int axis, float move, string option) { WriteTrace(Name, nameof(Drive), axis, move, option); }

        public void GoHome() { WriteTrace(Name, nameof(GoHome)); }

        public void Halt(string option) { WriteTrace(Name, nameof(Halt), option); }

        public void Hold(string option) { WriteTrace(Name, nameof(Hold), option); }

        public void Move(int comp, object pose, string option) { WriteTrace(Name, nameof(Move), comp, FromVariant(pose), option); }

        public void Rotate(object rotationSurface, float degree, object pivot, string option)
        {
            WriteTrace(Name, nameof(Rotate), FromVariant(rotationSurface), degree, FromVariant(pivot), option);
        }

        public void Speed(int axis, float speed) { WriteTrace(Name, nameof(Speed), axis, speed); }

        public void Unchuck(string option) { WriteTrace(Name, nameof(Unchuck), option); }

        public void Unhold(string option) { WriteTrace(Name, nameof(Unhold), option); }
    }
}
