using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    // An action that reverts an edit of its target.
    public class UndoRedoOperation<T>
    {
        public UndoRedoOperation(Action<T> apply)
        {
            Apply = apply;
        }

        public Action<T> Apply { get; }
    }
}
