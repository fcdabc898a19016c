// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
using System;
using System.Collections.Generic;

namespace ORiN2.interop.CAO
{
    public delegate void CaoControllerMessageEventHandler(CaoMessage message);

    /// <summary>
    /// A controller of the stand-in's provider, and the messages it sends to this program.
    /// </summary>
    public class CaoController : CaoObject
    {
        private readonly Queue<CaoMessage> _waitingMessages = new Queue<CaoMessage>();
        private int _lastSerialNumber;

        internal CaoController(string name) : base(name)
        {
            Variables = new CaoVariables(this);
            Robots = new CaoRobots(this);
            Files = new CaoFiles(this);
            Tasks = new CaoTasks(this);
            Extensions = new CaoExtensions(this);
            Commands = new CaoCommands(this);
        }

        public CaoVariables Variables { get; }

        public CaoRobots Robots { get; }

        public CaoFiles Files { get; }

        public CaoTasks Tasks { get; }

        public CaoExtensions Extensions { get; }

        public CaoCommands Commands { get; }

        public string[] get_VariableNames(string option) { return Variables.Names(); }

        public string[] get_RobotNames(string option) { return Robots.Names(); }

        public string[] get_FileNames(string option) { return Files.Names(); }

        public string[] get_TaskNames(string option) { return Tasks.Names(); }

        public string[] get_ExtensionNames(string option) { return Extensions.Names(); }

        public string[] get_CommandNames(string option) { return Commands.Names(); }

        /// <summary>
        /// Raised at once for each message the controller sends; without a handler the message waits
        /// for GetMessage.
        /// </summary>
        public event CaoControllerMessageEventHandler OnMessage;

        /// <summary>
        /// The oldest waiting message, or null when none waits.
        /// </summary>
        public CaoMessage GetMessage()
        {
            return _waitingMessages.Count == 0 ? null : _waitingMessages.Dequeue();
        }

        /// <summary>
        /// "SendMessage" with { number, description, value } stands for the controller sending a
        /// message to this program and gives its serial number; every other command only hands its
        /// parameter back.
        /// </summary>
        public override object Execute(string command, object parameter)
        {
            object value = base.Execute(command, parameter);
            if (command != "SendMessage")
                return value;

            object[] fields = (object[])value;
            CaoMessage message = new CaoMessage(Convert.ToInt32(fields[0]), Convert.ToString(fields[1]), fields[2], Name, ++_lastSerialNumber);
            CaoControllerMessageEventHandler handler = OnMessage;
            if (handler != null)
                handler(message);
            else
                _waitingMessages.Enqueue(message);
            return message.SerialNumber;
        }
    }

    public class CaoMessage
    {
        internal CaoMessage(int number, string description, object value, string source, int serialNumber)
        {
            Number = number;
            Description = description;
            Value = value;
            Source = source;
            SerialNumber = serialNumber;
            Destination = Environment.MachineName;
            DateTime = System.DateTime.Now;
        }

        public object DateTime { get; }

        public string Description { get; }

        public string Destination { get; }

        public int Number { get; }

        public int SerialNumber { get; }

        public string Source { get; }

        public object Value { get; private set; }

        public void Clear()
        {
            Value = null;
        }

        public void Reply(object data)
        {
            CaoObject.WriteTrace("Message" + SerialNumber, nameof(Reply), CaoObject.FromVariant(data));
        }
    }
}
