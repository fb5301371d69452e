using System;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Published once for each game number that the HUD sees for the first time.
    /// </summary>
    public class DynamicNewHandReceived : CompositePresentationEvent<DynamicHandData>
    {
    }

    public class DynamicHandData
    {
        public DynamicHandData(long gameNumber, Rooms room, IntPtr tableHwnd, SideSoftware sideSoftware)
        {
            GameNumber = gameNumber;
            Room = room;
            TableHwnd = tableHwnd;
            SideSoftware = sideSoftware;
        }

        public long GameNumber { get; }

        public Rooms Room { get; }

        public IntPtr TableHwnd { get; }

        public SideSoftware SideSoftware { get; }
    }
}
