/*
 * Orders stat parameters for SetParameters in an ascending sort: named parameters come first by
 * their place in a fixed priority list, then bet sizes, then positions. The position and bet-size
 * checks use PackageNameHelper's substring tests and run before the list lookup.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.Packages
{
    public class StatParameterPriorityComparer: IComparer<string>
    {
        /// <summary>
        /// A parameter's index in this list is its rank; lookups are exact and case-sensitive, so
        /// any other text makes Compare throw.
        /// </summary>
        private static List<string> priority = new List<string>()
        {
            "IP",
            "OOP",
            "HU",
            "Multipot",
            "vs Hero",
            "Deep Stacks",
            "In the middle",
            "3 players left",
            "2 players left",
            "3 players",
            "4+ players",
            "BSS",
            "MSS"
        };

        public int Compare(string x, string y)
        {
            if (x == y)
                return 0;
     
            // Two positions or two bet sizes are ordered by name.
            if (PackageNameHelper.IsPositionParameter(x))
                return PackageNameHelper.IsPositionParameter(y) ? string.CompareOrdinal(x, y) : 1;

            if (PackageNameHelper.IsPositionParameter(y))
                return -1;

            if(PackageNameHelper.IsBetSizingParameter(x))
                return PackageNameHelper.IsBetSizingParameter(y) ? string.CompareOrdinal(x, y) : 1;

            if (PackageNameHelper.IsBetSizingParameter(y))
                return -1;

            // Example: "HU" against "IP" gives indices 2 and 0, so "IP" sorts first.
            var idx1 = priority.IndexOf(x);

            var idx2 = priority.IndexOf(y);

            if(idx1 == -1)
                throw new InvalidOperationException($"Undefined priority for parameter \"{x}\"");

            if(idx2 == -1)
                throw new InvalidOperationException($"Undefined priority for parameter \"{y}\"");

            return idx1.CompareTo(idx2);
        }
    }
}
