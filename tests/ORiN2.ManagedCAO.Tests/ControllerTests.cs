using System;
using System.Collections.Generic;
using Xunit;

namespace ORiN2.ManagedCAO.Tests
{
    /// <summary>
    /// The jobs of a controller and of what it holds, each through the wrappers as a user goes.
    /// </summary>
    public class ControllerTests : OnController
    {
        [Fact]
        public void ControllerPropertiesExecuteAndNames()
        {
            Ctrl.Tag = 1.5m;
            Ctrl.ID = "cell 1";
            Assert.Equal(1.5m, Ctrl.Tag);
            Assert.Equal("cell 1", Ctrl.ID);
            Assert.Equal(2.5m, Ctrl.Execute("Echo", 2.5m));

            Ctrl.AddVariable("I1", "");
            Ctrl.AddRobot("Robot0", "");
            Ctrl.AddTask("Pro1", "");
            Ctrl.AddFile("Pro1.pac", "");
            Ctrl.AddExtension("Hand0", "");
            Ctrl.AddCommand("GetStatus", "");
            // Each kind has its own collection, so each list holds only the one name added to it.
            Assert.Equal(new[] { "I1" }, Ctrl.GetVariableNames(""));
            Assert.Equal(new[] { "Robot0" }, Ctrl.GetRobotNames(""));
            Assert.Equal(new[] { "Pro1" }, Ctrl.GetTaskNames(""));
            Assert.Equal(new[] { "Pro1.pac" }, Ctrl.GetFileNames(""));
            Assert.Equal(new[] { "Hand0" }, Ctrl.GetExtensionNames(""));
            Assert.Equal(new[] { "GetStatus" }, Ctrl.GetCommandNames(""));

            Assert.Throws<ArgumentException>(() => Engine.Workspaces[0].AddController("RC2", "No.Such.Provider"));
        }

        [Fact]
        public void VariablesOnEveryOwnerKeepDecimals()
        {
            // Each entry pairs a way to add a variable under one owner with a way to read that
            // owner's variable names. Adding Robot0, Pro1, Pro1.pac or Hand0 returns the object
            // already there if it exists.
            var owners = new List<(Func<string, CCaoVariable> add, Func<string[]> names)>
            {
                (name => Ctrl.AddVariable(name, ""), () => Ctrl.GetVariableNames("")),
                (name => Ctrl.AddRobot("Robot0", "").AddVariable(name, ""), () => Ctrl.Robots["Robot0"].GetVariableNames("")),
                (name => Ctrl.AddTask("Pro1", "").AddVariable(name, ""), () => Ctrl.Tasks["Pro1"].GetVariableNames("")),
                (name => Ctrl.AddFile("Pro1.pac", "").AddVariable(name, ""), () => Ctrl.Files["Pro1.pac"].GetVariableNames("")),
                (name => Ctrl.AddExtension("Hand0", "").AddVariable(name, ""), () => Ctrl.Extensions["Hand0"].GetVariableNames("")),
            };
            foreach (var owner in owners)
            {
                CCaoVariable variable = owner.add("F1");
                variable.Value = 1.5m;
                Assert.Equal(1.5m, variable.Value);
                // F1 sits in a separate collection for each owner, so every list holds only F1.
                Assert.Equal(new[] { "F1" }, owner.names());
            }

            CCaoVariable array = Ctrl.AddVariable("F2", "");
            DateTime before = DateTime.Now;
            // An array of decimals comes back as decimal[] with the same values and signs.
            array.Value = new[] { 1.5m, -2.25m };
            Assert.Equal(new[] { 1.5m, -2.25m }, (decimal[])array.Value);
            Assert.InRange(array.DateTime, before, DateTime.Now);
        }

        [Fact]
        public void RobotCommandsReachTheController()
        {
            CCaoRobot robot = Ctrl.AddRobot("Robot0", "");
            using (var trace = new TraceLines())
            {
                // The pose is traced element by element, and 0.5m prints as 0.5.
                robot.Move(1, new[] { 300m, 0.5m, 400m }, "Speed=50");
                robot.Rotate(new[] { 0m, 0m, 1m }, 45.5f, new[] { 10m, 20m, 30m }, "Pose");
                robot.Drive(2, 10.5f, "J");
                robot.Speed(-1, 50f);
                robot.Accelerate(1, 20f, 30f);
                robot.Accelerate(2, 40f);
                robot.Change("Hand1");
                robot.Chuck("c");
                robot.Unchuck("u");
                robot.GoHome();
                robot.Halt("h");
                robot.Hold("o");
                robot.Unhold("n");

                Assert.Equal(new[]
                {
                    "Robot0.Move(1, [300, 0.5, 400], \"Speed=50\")",
                    "Robot0.Rotate([0, 0, 1], 45.5, [10, 20, 30], \"Pose\")",
                    "Robot0.Drive(2, 10.5, \"J\")",
                    "Robot0.Speed(-1, 50)",
                    "Robot0.Accelerate(1, 20, 30)",
                    "Robot0.Accelerate(2, 40, -1)",
                    "Robot0.Change(\"Hand1\")",
                    "Robot0.Chuck(\"c\")",
                    "Robot0.Unchuck(\"u\")",
                    "Robot0.GoHome()",
                    "Robot0.Halt(\"h\")",
                    "Robot0.Hold(\"o\")",
                    "Robot0.Unhold(\"n\")",
                }, trace.Lines);
            }
        }

        [Fact]
        public void TaskCommandsReachTheController()
        {
            CCaoTask task = Ctrl.AddTask("Pro1", "");
            using (var trace = new TraceLines())
            {
                task.Start(1, "Line=10");
                task.Stop(3, "");
                task.Delete("Force");
                Assert.Equal(new[] { "Pro1.Start(1, \"Line=10\")", "Pro1.Stop(3, \"\")", "Pro1.Delete(\"Force\")" }, trace.Lines);
            }
            // FileName joins the controller name and the task name, so the expected value needs
            // the fixture's controller to be named RC1.
            Assert.Equal("RC1/Pro1", task.FileName);
        }

        [Fact]
        public void FilesCopyMoveDeleteAndRun()
        {
            CCaoFile file = Ctrl.AddFile("Pro1.pac", "");
            file.Value = "MOVE P, P1";
            Assert.Equal("MOVE P, P1", file.Value);

            // Copy puts Pro2.pac in the same collection, after Pro1.pac.
            file.Copy("Pro2.pac", "");
            Assert.Equal(new[] { "Pro1.pac", "Pro2.pac" }, Ctrl.GetFileNames(""));
            CCaoFile copy = Ctrl.Files["Pro2.pac"];
            Assert.Equal("MOVE P, P1", copy.Value);
            // Move only renames, so Pro3.pac keeps the second place.
            copy.Move("Pro3.pac", "");
            Assert.Equal(new[] { "Pro1.pac", "Pro3.pac" }, Ctrl.GetFileNames(""));
            copy.Delete("");
            Assert.Equal(new[] { "Pro1.pac" }, Ctrl.GetFileNames(""));

            // A file holds its own file collection, so Sub.pac is listed under the file and not
            // under the controller.
            file.AddFile("Sub.pac", "");
            Assert.Equal(new[] { "Sub.pac" }, file.GetFileNames(""));
            using (var trace = new TraceLines())
            {
                // Run returns the content as text and traces the call with its option.
                Assert.Equal("MOVE P, P1", file.Run("Now"));
                Assert.Equal(new[] { "Pro1.pac.Run(\"Now\")" }, trace.Lines);
            }
        }

        [Fact]
        public void ExtensionHoldsVariablesAndExecutes()
        {
            CCaoExtension extension = Ctrl.AddExtension("Hand0", "");
            extension.AddVariable("@Position", "").Value = 12.5m;
            Assert.Equal(12.5m, extension.Variables["@Position"].Value);
            // The object array comes back unchanged, including its decimal element.
            Assert.Equal(new object[] { 1, 0.5m }, (object[])extension.Execute("Grip", new object[] { 1, 0.5m }));
        }

        [Fact]
        public void HelpCommandExecutesAndCancels()
        {
            CCaoCommand command = Ctrl.AddCommand("GetStatus", "");
            command.Parameters = new object[] { 1, 1.5m };
            command.Timeout = 500;
            Assert.Equal(500, command.Timeout);
            int idle = command.State;

            command.Execute(0);
            Assert.Equal(new object[] { 1, 1.5m }, (object[])command.Result);
            int done = command.State;
            Assert.NotEqual(idle, done);

            command.Cancel();
            Assert.NotEqual(done, command.State);
        }
    }
}
