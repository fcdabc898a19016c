/*
 * Checks a CCaoEngine's status against the live engine and its workspace collection. It also
 * checks that disposing the Container an engine was created with releases the engine's wrappers,
 * so later use of them throws NullReferenceException.
 */
using System;
using System.ComponentModel;
using Xunit;

namespace ORiN2.ManagedCAO.Tests
{
    public class EngineTests
    {
        [Fact]
        public void EngineStatusAndWorkspaces()
        {
            var engine = new CCaoEngine();
            CCaoEngineStatus status = engine.EngineStatus;
            Assert.Equal(Environment.MachineName, status.ComputerName);
            Assert.False(string.IsNullOrEmpty(status.Version("")));
            Assert.True(status.StartDateTime <= status.CurrentDateTime);

            CCaoWorkspace first = engine.Workspaces[0];
            Assert.NotNull(first);
            // The count is read before AddWorkspace so the next assertion can demand exactly one
            // more workspace object afterwards.
            long workspaces = status.ObjectCounts("CaoWorkspace");
            CCaoWorkspace added = engine.AddWorkspace("WS1", "");
            Assert.Equal(workspaces + 1, status.ObjectCounts("CaoWorkspace"));
            Assert.Equal(engine.Workspaces.Count, status.Values("CaoWorkspaces"));
            // Lookups by index and by name hand back the same wrapper objects each time, not new
            // ones.
            Assert.Same(first, engine.Workspaces[0]);
            Assert.Same(added, engine.Workspaces["WS1"]);
            Assert.Contains(StandIn.Provider, added.GetProviderNames(""));

            engine.Dispose();
        }

        [Fact]
        public void ContainerReleasesEngineAndItsWrappers()
        {
            var container = new Container();
            var engine = new CCaoEngine(container);
            CCaoVariable variable = StandIn.NewController(engine, "RC1").AddVariable("I1", "");
            variable.Value = 1;

            container.Dispose();

            // The variable was never disposed directly; the container's disposal reaches it
            // through the engine.
            Assert.Throws<NullReferenceException>(() => variable.Value);
            engine.Dispose();
        }
    }
}
