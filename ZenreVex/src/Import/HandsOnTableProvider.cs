using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Hud;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    // The last hands seen on each table window, newest first. A hand seen again (a later action,
    // or its auto-import) replaces its older state in place.
    public class HandsOnTableProvider : IHandsOnTableProvider
    {
        private const int HandsPerTable = 200;

        private readonly Dictionary<IntPtr, List<Hand>> _hands = new Dictionary<IntPtr, List<Hand>>();

        public HandsOnTableProvider()
        {
            Workflow.EventAggregator.GetEvent<TableClosed>().Subscribe(HandleTableClosed);
        }

        public void AddHand(IntPtr tableHwnd, Hand hand)
        {
            lock (_hands)
            {
                if (!_hands.TryGetValue(tableHwnd, out var hands))
                    _hands[tableHwnd] = hands = new List<Hand>();

                var index = hands.FindIndex(x => x.GameNumber == hand.GameNumber && x.Room == hand.Room);
                if (index >= 0)
                {
                    hands[index] = hand;
                    return;
                }

                hands.Insert(0, hand);
                if (hands.Count > HandsPerTable)
                    hands.RemoveAt(HandsPerTable);
            }
        }

        // A window handle can be reused by a new table, which must not show the old table's hands.
        public void HandleTableClosed(IntPtr tableHwnd)
        {
            lock (_hands)
                _hands.Remove(tableHwnd);
        }

        public IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
        {
            lock (_hands)
                return _hands.TryGetValue(tableHwnd, out var hands) ? hands.ToList() : null;
        }
    }
}
