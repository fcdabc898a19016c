// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
using System;

namespace ORiN2.interop.CAO
{
    public class CaoVariable : CaoObject
    {
        private object _value;

        internal CaoVariable(string name) : base(name) { }

        public object Value
        {
            get { return _value; }
            set
            {
                _value = FromVariant(value);
                DateTime = System.DateTime.Now;
            }
        }

        /// <summary>
        /// The local time of the last write.
        /// </summary>
        public DateTime DateTime { get; private set; }

        /// <summary>
        /// The microseconds of the last write within its second.
        /// </summary>
        public int Microsecond { get { return (int)(DateTime.Ticks % TimeSpan.TicksPerSecond / 10); } }
    }
}
