// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
namespace ORiN2.interop.CAO
{
    /// <summary>
    /// A help command: Execute hands its parameters back as its result.
    /// </summary>
    public class CaoCommand : CaoObject
    {
        /// <summary>
        /// The State after Execute: the command has run.
        /// </summary>
        internal const int StateDone = 1;

        /// <summary>
        /// The State after Cancel.
        /// </summary>
        internal const int StateCancelled = 2;

        private object _parameters;

        internal CaoCommand(string name) : base(name) { }

        public object Parameters { get { return _parameters; } set { _parameters = FromVariant(value); } }

        public object Result { get; private set; }

        public int State { get; private set; }

        public int Timeout { get; set; }

        public void Execute(int mode)
        {
            WriteTrace(Name, nameof(Execute), mode);
            Result = _parameters;
            State = StateDone;
        }

        public void Cancel()
        {
            WriteTrace(Name, nameof(Cancel));
            State = StateCancelled;
        }
    }
}
