// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
using System;
using System.Linq;

namespace ORiN2.interop.CAO
{
    /// <summary>
    /// The engine, holding one workspace from the start.
    /// </summary>
    public class CaoEngine : CaoObject
    {
        internal CaoEngine() : base("CaoEngine")
        {
            EngineStatus = new CaoEngineStatus(this);
            Workspaces = new CaoWorkspaces(this);
            Workspaces.Add("Default", "");
        }

        public CaoEngineStatus EngineStatus { get; }

        public CaoWorkspaces Workspaces { get; }
    }

    public class CaoEngineClass : CaoEngine
    {
        public CaoEngineClass() { }
    }

    public class CaoEngineStatus
    {
        private readonly CaoEngine _engine;

        internal CaoEngineStatus(CaoEngine engine)
        {
            _engine = engine;
            StartDateTime = DateTime.Now;
        }

        public DateTime CurrentDateTime { get { return DateTime.Now; } }

        public DateTime StartDateTime { get; }

        public string ComputerName { get { return Environment.MachineName; } }

        public string Version { get { return typeof(CaoEngineStatus).Assembly.GetName().Version.ToString(); } }

        /// <summary>
        /// Counts the objects of one kind ("CaoWorkspace", "CaoController", ...) that the engine holds,
        /// every level down.
        /// </summary>
        public int get_ObjectCounts(string kind)
        {
            return _engine.Descendants().Count(item => item.GetType().Name == kind);
        }

        public object get_Values(string name)
        {
            if (name != "CaoWorkspaces")
                throw new ArgumentException("No value " + name + ".");
            return _engine.Workspaces.Count;
        }
    }

    public class CaoWorkspace : CaoObject
    {
        /// <summary>
        /// The one provider that the stand-in serves.
        /// </summary>
        internal const string ProviderName = "CaoProv.StandIn";

        internal CaoWorkspace(string name) : base(name)
        {
            Controllers = new CaoControllers(this);
        }

        public CaoControllers Controllers { get; }

        public string[] get_ProviderNames(string option) { return new[] { ProviderName }; }
    }
}
