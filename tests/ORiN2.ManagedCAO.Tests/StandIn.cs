using System;
using System.Collections.Generic;
using System.Diagnostics;
using Xunit;

// The stand-in writes what reached the controller to the one global Trace, which the tests read.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ORiN2.ManagedCAO.Tests
{
    internal static class StandIn
    {
        public const string Provider = "CaoProv.StandIn";

        public static CCaoController NewController(CCaoEngine engine, string name)
        {
            return engine.Workspaces[0].AddController(name, Provider);
        }
    }

    /// <summary>
    /// A test on one controller "RC1" of a new engine, which is disposed after the test.
    /// </summary>
    public abstract class OnController : IDisposable
    {
        protected OnController()
        {
            Ctrl = StandIn.NewController(Engine, "RC1");
        }

        protected CCaoEngine Engine { get; } = new CCaoEngine();

        protected CCaoController Ctrl { get; }

        public void Dispose()
        {
            Engine.Dispose();
        }
    }

    /// <summary>
    /// Collects the trace lines written while it is open.
    /// </summary>
    internal sealed class TraceLines : TraceListener
    {
        public List<string> Lines { get; } = new List<string>();

        public TraceLines()
        {
            Trace.Listeners.Add(this);
        }

        public override void Write(string message) { }

        public override void WriteLine(string message)
        {
            Lines.Add(message);
        }

        protected override void Dispose(bool disposing)
        {
            Trace.Listeners.Remove(this);
            base.Dispose(disposing);
        }
    }
}
