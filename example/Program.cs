/*
 * Drives each wrapper once through one engine that is disposed at the end, and prints the values
 * that come back. The controller made from the first workspace owns every variable, robot, task,
 * file, extension, command and message used below, so the later steps depend on that controller
 * being made.
 */
using System;
using System.Diagnostics;
using ORiN2.ManagedCAO;

namespace ORiN2.ManagedCAO.Example
{
    /// <summary>
    /// Each job of the library once, against the engine stand-in; its trace lines show what reached
    /// the controller.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            Trace.Listeners.Add(new ConsoleTraceListener());
            using (var engine = new CCaoEngine())
            {
                CCaoEngineStatus status = engine.EngineStatus;
                Console.WriteLine("Engine on " + status.ComputerName + ", version " + status.Version("") + ", started " + status.StartDateTime + ", workspaces: " + status.ObjectCounts("CaoWorkspace"));

                CCaoController ctrl = engine.Workspaces[0].AddController("RC1", "CaoProv.StandIn");
                CCaoVariable variable = ctrl.AddVariable("D1", "");
                variable.Value = 1.5m;
                Console.WriteLine("D1 = " + variable.Value);
                variable.Value = new[] { 1.5m, 2.25m };
                Console.WriteLine("D1 = " + string.Join(", ", (decimal[])variable.Value));

                CCaoRobot robot = ctrl.AddRobot("Robot0", "");
                robot.Speed(-1, 50);
                robot.Move(1, new[] { 300m, 0m, 400m, 180m, 0m, 180m }, "");
                robot.GoHome();

                CCaoTask task = ctrl.AddTask("Pro1", "");
                task.Start(1, "");
                task.Stop(0, "");

                CCaoFile file = ctrl.AddFile("Pro1.pac", "");
                file.Value = "MOVE P, P1";
                file.Copy("Pro2.pac", "");
                // Copy adds the copy to the same collection after the original, so this prints
                // Pro1.pac, Pro2.pac.
                Console.WriteLine("Files: " + string.Join(", ", ctrl.GetFileNames("")));

                CCaoVariable position = ctrl.AddExtension("Hand0", "").AddVariable("@Position", "");
                position.Value = 12.5m;
                Console.WriteLine("Hand0 @Position = " + position.Value);

                CCaoCommand command = ctrl.AddCommand("GetStatus", "");
                command.Parameters = new object[] { 1, "all" };
                command.Execute(0);
                Console.WriteLine("GetStatus result: " + string.Join(", ", (object[])command.Result));

                OnMesssageEventHandler handler = (sender, e) =>
                {
                    Console.WriteLine("Message " + e.Message.Number + " from " + e.Message.Source + ": " + e.Message.Description + " (" + e.Message.Value + ")");
                    e.Message.Reply("OK");
                };
                // The first handler hooks the raw controller event, so message 100 reaches the
                // handler at once and its reply is traced.
                ctrl.OnMessage += handler;
                ctrl.Execute("SendMessage", new object[] { 100, "Cycle done", 2.5m });
                ctrl.OnMessage -= handler;
                ctrl.Execute("SendMessage", new object[] { 101, "Waiting", 0 });
                using (CCaoDisposableMessage message = ctrl.GetMessage())
                {
                    Console.WriteLine("Waiting message " + message.Number + ": " + message.Description);
                }

                ctrl.Variables.Remove("D1");
                Console.WriteLine("D1 is a member: " + ctrl.Variables.IsMember("D1"));
                // An unknown name gives null here rather than an exception.
                Console.WriteLine(ctrl.Variables["D9"] == null ? "D9 was not found" : "D9 was found");
            }
        }
    }
}
