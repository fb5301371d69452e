/*
 * Plain settable trial data: an active flag, the fractional days left and the end date.
 */
using System;

namespace ClientServerCommon
{
    public class TrialInfo
    {
        public bool IsActive { get; set; }

        public double DaysLeft { get; set; }

        public DateTime DateEnds { get; set; }
    }
}
