// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

namespace ORiN2.interop.CAO
{
    /// <summary>
    /// What every object of the stand-in shares: its index, name, user data, Execute and the trace
    /// line of the calls that command the device.
    /// </summary>
    public abstract class CaoObject
    {
        private static int s_lastIndex;
        private object _tag;
        private object _id;

        internal CaoObject(string name)
        {
            Index = Interlocked.Increment(ref s_lastIndex);
            Name = name;
        }

        public int Index { get; }

        public string Name { get; internal set; }

        public int Attribute { get { return 0; } }

        public string Help { get { return GetType().Name + " " + Name + " (stand-in)"; } }

        public object Tag { get { return _tag; } set { _tag = FromVariant(value); } }

        public object ID { get { return _id; } set { _id = FromVariant(value); } }

        /// <summary>
        /// Runs no provider command: writes a trace line and hands the parameter back.
        /// </summary>
        public virtual object Execute(string command, object parameter)
        {
            object value = FromVariant(parameter);
            WriteTrace(Name, nameof(Execute), command, value);
            return value;
        }

        /// <summary>
        /// The items of this object's collections, which the collections register when they are made.
        /// </summary>
        internal List<IEnumerable<CaoObject>> Children { get; } = new List<IEnumerable<CaoObject>>();

        internal IEnumerable<CaoObject> Descendants()
        {
            return Children.SelectMany(items => items).SelectMany(child => child.Descendants().Prepend(child));
        }

        /// <summary>
        /// Takes a value as a COM VARIANT carries it: a CurrencyWrapper, alone or inside an array, is
        /// stored as its decimal; a bare decimal is refused, as the controller takes decimals only as
        /// currency.
        /// </summary>
        internal static object FromVariant(object value)
        {
            if (value is decimal)
                throw new ArgumentException("A decimal crosses only as currency (CurrencyWrapper).");
            if (value is CurrencyWrapper currency)
                return currency.WrappedObject;
            Array array = value as Array;
            Type elementType = array?.GetType().GetElementType();
            if (elementType != typeof(object) && elementType != typeof(CurrencyWrapper) && elementType != typeof(decimal))
                return value;

            int[] lengths = Enumerable.Range(0, array.Rank).Select(array.GetLength).ToArray();
            Array copy = Array.CreateInstance(elementType == typeof(object) ? elementType : typeof(decimal), lengths);
            int[] position = new int[array.Rank];
            foreach (object element in array)
            {
                copy.SetValue(FromVariant(element), position);
                // Elements come last dimension fastest, so the position steps the same way.
                for (int dimension = array.Rank - 1; dimension >= 0 && ++position[dimension] == lengths[dimension]; dimension--)
                    position[dimension] = 0;
            }
            return copy;
        }

        /// <summary>
        /// Writes "object.member(arguments)" to System.Diagnostics.Trace, arrays element by element.
        /// </summary>
        internal static void WriteTrace(string objectName, string member, params object[] arguments)
        {
            Trace.WriteLine(objectName + "." + member + "(" + string.Join(", ", arguments.Select(Format)) + ")");
        }

        private static string Format(object argument)
        {
            if (argument is string text)
                return "\"" + text + "\"";
            if (argument is Array array)
                return "[" + string.Join(", ", array.Cast<object>().Select(Format)) + "]";
            return Convert.ToString(argument, CultureInfo.InvariantCulture);
        }
    }
}
