// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
using System;
using System.Globalization;

namespace ORiN2.interop.CAO
{
    /// <summary>
    /// A file held in memory in its collection.
    /// </summary>
    public class CaoFile : CaoObject
    {
        private readonly CaoFiles _owner;
        private object _value;

        internal CaoFile(string name, CaoFiles owner) : base(name)
        {
            _owner = owner;
            Files = new CaoFiles(this);
            Variables = new CaoVariables(this);
            DateCreated = DateLastModified = DateLastAccessed = DateTime.Now;
        }

        /// <summary>
        /// The content; a read or a write counts as an access.
        /// </summary>
        public object Value
        {
            get
            {
                DateLastAccessed = DateTime.Now;
                return _value;
            }
            set
            {
                _value = FromVariant(value);
                DateLastModified = DateLastAccessed = DateTime.Now;
            }
        }

        public DateTime DateCreated { get; }

        public DateTime DateLastAccessed { get; private set; }

        public DateTime DateLastModified { get; private set; }

        public string Path { get { return (_owner.Parent is CaoFile folder ? folder.Path : _owner.Parent.Name) + "/" + Name; } }

        /// <summary>
        /// This counts the characters in the content's invariant text form, so it can differ from
        /// the byte size a real controller file reports for multi-byte text.
        /// </summary>
        public int Size { get { return Text.Length; } }

        public string Type { get { return System.IO.Path.GetExtension(Name).TrimStart('.'); } }

        public CaoFiles Files { get; }

        public CaoVariables Variables { get; }

        public string[] get_FileNames(string option) { return Files.Names(); }

        public string[] get_VariableNames(string option) { return Variables.Names(); }

        public void Copy(string name, string option)
        {
            _owner.Add(name, option)._value = _value;
        }

        public void Move(string name, string option)
        {
            Name = name;
        }

        public void Delete(string option)
        {
            _owner.Remove(Name);
        }

        public string Run(string option)
        {
            WriteTrace(Name, nameof(Run), option);
            return Text;
        }

        private string Text { get { return Convert.ToString(_value, CultureInfo.InvariantCulture); } }
    }
}
