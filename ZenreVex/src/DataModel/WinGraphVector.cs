/*
 * A plain data holder for the difference between two win-graph points. It has no logic, and
 * whoever creates it fills in every value.
 */
using System;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The change between two win-graph points.
    /// </summary>
    public class WinGraphVector
    {
        public TimeSpan Period { get; set; }
        public int HandsCount { get; set; }
        public double AmountWon { get; set; }
        public double AmountWonAtSD { get; set; }
        public double AmountWonWithoutSD { get; set; }
        /// <summary>
        /// Each money amount has an InBB counterpart describing the same difference.
        /// </summary>
        public double AllinEV { get; set; }
        public double AmountWonInBB { get; set; }
        public double AmountWonAtSDInBB { get; set; }
        public double AmountWonWithoutSDInBB { get; set; }
        public double AllinEVInBB { get; set; }
        public TimeSpan TimePlayed { get; set; }
    }
}
