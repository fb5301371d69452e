using System;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Hud
{
    // Published with the window handle of a table whose window is gone.
    public class TableClosed : CompositePresentationEvent<IntPtr>
    {
    }
}
