/*
 * Orders winnings report rows by the Positions value parsed from each row's Title. Straddle always
 * sorts first in either direction, and the other positions follow enum order, reversed when
 * SortDirection is descending.
 */
using System.Collections;
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PositionsReportSorter : ICustomSorter, IComparer
    {
        public int Compare(object x, object y)
        {
            Positions xPosition = ((WinningsReportRow)x).Title.Cast<Positions>();

            Positions yPosition = ((WinningsReportRow)y).Title.Cast<Positions>();

            if (yPosition == xPosition)
                return 0;

            if (yPosition != xPosition && xPosition == Positions.Straddle)
                return -1;

            if (yPosition != xPosition && yPosition == Positions.Straddle)
                return 1;

            // Equal positions already returned 0, so from here a pair never compares as equal;
            // ascending puts the lower enum value first, and descending puts the higher one first.
            if (SortDirection == ListSortDirection.Ascending)
            {
                if (xPosition <= yPosition) return -1;

                return 1;
            }
            else
            {
                if (xPosition > yPosition) return -1;

                return 1;
            }
        }

        public ListSortDirection SortDirection
        {
            get
            {
                return sortDirection;
            }

            set
            {
                sortDirection = value;
            }
        }    

        private ListSortDirection sortDirection;
    }
}
