// Stand-in for the engine's COM server: a plain in-memory replacement, not the real engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ORiN2.interop.CAO
{
    /// <summary>
    /// The objects of one kind under a parent, in the order they were added.
    /// </summary>
    public abstract class CaoCollection<T> where T : CaoObject
    {
        private readonly List<T> _items = new List<T>();

        internal CaoCollection(CaoObject parent)
        {
            Parent = parent;
            parent.Children.Add(_items);
        }

        internal CaoObject Parent { get; }

        public int Count { get { return _items.Count; } }

        /// <summary>
        /// An integer is a 0-based position, a string a name; an unknown one is refused.
        /// </summary>
        public T Item(object index)
        {
            T item = index is string name ? Find(name)
                : index is int position && position >= 0 && position < _items.Count ? _items[position] : null;
            if (item == null)
                throw new ArgumentException("No item " + index + " in " + GetType().Name + ".");
            return item;
        }

        public void Remove(string name)
        {
            _items.Remove(Item(name));
        }

        public void Clear()
        {
            _items.Clear();
        }

        internal string[] Names()
        {
            return _items.Select(item => item.Name).ToArray();
        }

        /// <summary>
        /// A name already there gives that same object.
        /// </summary>
        protected T Add(string name, Func<T> create)
        {
            T item = Find(name);
            if (item == null)
            {
                item = create();
                _items.Add(item);
            }
            return item;
        }

        private T Find(string name)
        {
            return _items.Find(item => item.Name == name);
        }
    }

    public class CaoWorkspaces : CaoCollection<CaoWorkspace>
    {
        internal CaoWorkspaces(CaoObject parent) : base(parent) { }

        public CaoWorkspace Add(string name, string option) { return Add(name, () => new CaoWorkspace(name)); }
    }

    public class CaoControllers : CaoCollection<CaoController>
    {
        internal CaoControllers(CaoObject parent) : base(parent) { }

        /// <summary>
        /// A provider other than the stand-in's is refused, as the engine refuses one that is not
        /// installed; machine and option are taken as they are.
        /// </summary>
        public CaoController Add(string name, string provider, string machine, string option)
        {
            if (provider != CaoWorkspace.ProviderName)
                throw new ArgumentException("Provider " + provider + " is not installed.");
            return Add(name, () => new CaoController(name));
        }
    }

    public class CaoVariables : CaoCollection<CaoVariable>
    {
        internal CaoVariables(CaoObject parent) : base(parent) { }

        public CaoVariable Add(string name, string option) { return Add(name, () => new CaoVariable(name)); }
    }

    public class CaoRobots : CaoCollection<CaoRobot>
    {
        internal CaoRobots(CaoObject parent) : base(parent) { }

        public CaoRobot Add(string name, string option) { return Add(name, () => new CaoRobot(name)); }
    }

    public class CaoTasks : CaoCollection<CaoTask>
    {
        internal CaoTasks(CaoObject parent) : base(parent) { }

        public CaoTask Add(string name, string option) { return Add(name, () => new CaoTask(name, Parent)); }
    }

    public class CaoFiles : CaoCollection<CaoFile>
    {
        internal CaoFiles(CaoObject parent) : base(parent) { }

        public CaoFile Add(string name, string option) { return Add(name, () => new CaoFile(name, this)); }
    }

    public class CaoExtensions : CaoCollection<CaoExtension>
    {
        internal CaoExtensions(CaoObject parent) : base(parent) { }

        public CaoExtension Add(string name, string option) { return Add(name, () => new CaoExtension(name)); }
    }

    public class CaoCommands : CaoCollection<CaoCommand>
    {
        internal CaoCommands(CaoObject parent) : base(parent) { }

        public CaoCommand Add(string name, string option) { return Add(name, () => new CaoCommand(name)); }
    }
}
