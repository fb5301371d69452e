/*
 * Supplies the last hands played at the table whose window handle is given.
 */
using System;
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public interface IHandsOnTableProvider
    {
        IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd);
    }
}
