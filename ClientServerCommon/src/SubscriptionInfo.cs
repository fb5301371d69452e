using System;

namespace ClientServerCommon
{
    public class SubscriptionInfo
    {
        public bool IsActive { get; set; }

        public DateTime DateEnds { get; set; }

        // Limits in cents: the big blind of a no-limit or limit cash game and a tournament buy-in.
        public int NlCashMaxBb { get; set; }

        public int LimCashMaxBb { get; set; }

        public int MaxBuyinInCents { get; set; }
    }
}
