using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    // Edits made while it is open are undone as one. Made with a manager it opens at once and
    // closes on Dispose; made with a name only, it is opened and closed through the manager.
    public class UndoTransaction : IDisposable
    {
        private readonly UndoRedoManager _manager;

        public readonly List<Action> Actions = new List<Action>();

        public UndoTransaction(string name)
        {
            Name = name;
        }

        public UndoTransaction(UndoRedoManager manager, string name = null) : this(name)
        {
            _manager = manager;
            _manager?.StartTransaction(this);
        }

        public string Name { get; }

        public void Dispose()
        {
            _manager?.EndTransaction(this);
        }
    }
}
