using System;
using Common;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Sing Coin Tournaments Places Data
    /// </summary>
    public class TournamentsPlacesData
    {
        /// <summary>
        /// Places counts
        /// </summary>
        public int[] PlaceCounts;

        /// <summary>
        /// Total places count
        /// </summary>
        public int TotalPlaces;

        /// <summary>
        /// Add place
        /// </summary>
        public TournamentsPlacesData AddPlace(int place)
        {
            // Place zero is accepted and counted in its own slot.
            if (place < 0)
            {
                throw new ArgumentException(string.Format("place can't be {0}", place));
            }

            // Places 11 and above share the last slot, so PlaceCounts must hold at least 12
            // elements; it is never allocated here and must be set first.
            PlaceCounts[place < 11 ? place : 11]++;
            TotalPlaces++;

            return this;
        }

        /// <summary>
        /// Get Place count
        /// </summary>
        public int GetPlaceCount(int place)
        {
            // Uses the same bucketing as AddPlace, so any place from 11 up reads the shared
            // 11-and-higher count.
            return PlaceCounts[place < 11 ? place : 11];
        }

        /// <summary>
        /// 1st. Place Percent
        /// </summary>
        public double Places1st
        {
            get
            {
                // Percentage of all counted places, rounded to one decimal; for example, 3 first
                // places out of 40 gives 7.5. Returns 0 when nothing is counted, so no division by
                // zero happens.
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(1) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 2nd. Place Percent
        /// </summary>
        public double Places2st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(2) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 3rd. Place Percent
        /// </summary>
        public double Places3st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(3) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 4th. Place Percent
        /// </summary>
        public double Places4st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(4) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 5th. Place Percent
        /// </summary>
        public double Places5st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(5) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 6th. Place Percent
        /// </summary>
        public double Places6st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(6) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 7th. Place Percent
        /// </summary>
        public double Places7st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(7) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 8th. Place Percent
        /// </summary>
        public double Places8st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(8) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 9th. Place Percent
        /// </summary>
        public double Places9st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(9) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 10th. Place Percent
        /// </summary>
        public double Places10st
        {
            get
            {
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(10) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }

        /// <summary>
        /// 11th. and Higher Place Percent
        /// </summary>
        public double Places11Higher
        {
            get
            {
                // Slot 0 is never shown as a percentage, so these percentages can sum to less than
                // 100 when place zero has been added.
                return TotalPlaces != 0 ? DoubleExtensions.Rounded(GetPlaceCount(11) * 1.0 / TotalPlaces * 100, 1) : 0;
            }
        }
    }
}
