using System;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    // Marks a property that follows the layout rather than the user's edits, so undo and redo
    // need not restore it.
    [AttributeUsage(AttributeTargets.Property)]
    public class UndoRedoTestIgnoreAttribute : Attribute
    {
    }
}
