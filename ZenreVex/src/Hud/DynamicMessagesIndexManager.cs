using System;
using System.Collections.Generic;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Gives each table window its own message counter.
    /// </summary>
    public class DynamicMessagesIndexManager
    {
        /// <summary>
        /// key - table handler
        /// values - counter for messages on the table
        /// </summary>
        private static readonly Dictionary<IntPtr, int> sequenceIndexOnTable = new Dictionary<IntPtr, int>();

        /// <summary>
        /// Считает номер для посл-ти сообщений
        /// </summary>
        public static int GetIndexOnTable(IntPtr tableHwnd)
        {
            // The first message on a table gets 1, and each later one increments by 1. Counters
            // are never reset.
            if (!sequenceIndexOnTable.ContainsKey(tableHwnd))
            {
                sequenceIndexOnTable.Add(tableHwnd, 1);
                return 1;
            }

            sequenceIndexOnTable[tableHwnd]++;

            return sequenceIndexOnTable[tableHwnd];
        }
    }
}
