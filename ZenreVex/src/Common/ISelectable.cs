/*
 * A plain selected flag, and a typed form raising events on selection changes.
 */
using System;

namespace ZenreVex.Common
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
    }

    public interface ISelectable<T>
    {
        event Action<T> Selected;

        event Action<T> Unselected;

        void Select();
    }
}
