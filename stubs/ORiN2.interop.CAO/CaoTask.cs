// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
namespace ORiN2.interop.CAO
{
    /// <summary>
    /// A task of a controller: Start, Stop and Delete only write their trace lines.
    /// </summary>
    public class CaoTask : CaoObject
    {
        private readonly CaoObject _controller;

        internal CaoTask(string name, CaoObject controller) : base(name)
        {
            _controller = controller;
            Variables = new CaoVariables(this);
        }

        public string FileName { get { return _controller.Name + "/" + Name; } }

        public CaoVariables Variables { get; }

        public string[] get_VariableNames(string option) { return Variables.Names(); }

        public void Start(int mode, string option) { WriteTrace(Name, nameof(Start), mode, option); }

        public void Stop(int mode, string option) { WriteTrace(Name, nameof(Stop), mode, option); }

        public void Delete(string option) { WriteTrace(Name, nameof(Delete), option); }
    }
}
