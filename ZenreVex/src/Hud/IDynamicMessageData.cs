using System;

namespace ZenreVex.Hud
{
    public enum DynamicMessageTypes
    {
        StartHand,
        Action,
        Deal
    }

    // One parsed message from a poker client's helper: the start of a hand, an action or a deal.
    public interface IDynamicMessageData
    {
        DynamicMessageTypes Type { get; set; }

        long GameNumber { get; set; }

        IntPtr TableHwnd { get; set; }

        string OriginalMessage { get; set; }
    }
}
