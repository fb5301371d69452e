using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    // Undo and redo stacks of an editor. Each edit pushes the action that reverts it; running an
    // undo entry pushes the reverting actions again, and these make the redo entry (and the
    // other way round). Pushes within a transaction make one entry.
    public class UndoRedoManager
    {
        private readonly Stack<UndoTransaction> _undo = new Stack<UndoTransaction>();
        private readonly Stack<UndoTransaction> _redo = new Stack<UndoTransaction>();
        private UndoTransaction _transaction;
        private int _transactionDepth;
        private bool _isUndoing;
        private bool _isRedoing;

        public bool CanUndo => _undo.Count > 0;

        public bool CanRedo => _redo.Count > 0;

        public void Push<T>(UndoRedoOperation<T> operation, T target, string name = null)
        {
            Push(operation.Apply, target, name);
        }

        public void Push<T>(Action<T> undo, T target, string name)
        {
            var transaction = new UndoTransaction(name);
            StartTransaction(transaction);
            _transaction.Actions.Add(() => undo(target));
            EndTransaction(transaction);
        }

        // A transaction started within another one adds to the outer one.
        public void StartTransaction(UndoTransaction transaction)
        {
            if (_transactionDepth++ == 0)
                _transaction = transaction;
        }

        public void EndTransaction(UndoTransaction transaction)
        {
            if (--_transactionDepth > 0 || _transaction.Actions.Count == 0)
                return;

            if (_isUndoing)
            {
                _redo.Push(_transaction);
                return;
            }

            // A new edit makes the undone ones unreachable.
            if (!_isRedoing)
                _redo.Clear();
            _undo.Push(_transaction);
        }

        public void Undo()
        {
            if (_undo.Count == 0)
                return;
            _isUndoing = true;
            try
            {
                Run(_undo.Pop());
            }
            finally
            {
                _isUndoing = false;
            }
        }

        public void Redo()
        {
            if (_redo.Count == 0)
                return;
            _isRedoing = true;
            try
            {
                Run(_redo.Pop());
            }
            finally
            {
                _isRedoing = false;
            }
        }

        // The entry's actions revert its edits in the reverse order of the edits.
        private void Run(UndoTransaction entry)
        {
            var reverting = new UndoTransaction(entry.Name);
            StartTransaction(reverting);
            try
            {
                for (int i = entry.Actions.Count - 1; i >= 0; i--)
                    entry.Actions[i]();
            }
            finally
            {
                EndTransaction(reverting);
            }
        }
    }
}
