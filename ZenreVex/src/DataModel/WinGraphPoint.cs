/*
 * Holds one cumulative snapshot of a win graph at a date: hands, money won overall, at and without
 * showdown, all-in EV, their big-blind equivalents, and time played. Subtracting two points yields
 * a WinGraphVector describing the change between them, and adding a vector or another point moves
 * a point forward, so a graph can be rebuilt by summing deltas onto a starting point. Both Add
 * methods mutate and return the same instance, so every holder of a shared point sees the change.
 */
using System;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Win Graph Point
    /// </summary>
    public class WinGraphPoint
    {
        /// <summary>
        /// Date
        /// </summary>
        [ProtoMember(1)]
        public DateTime Date;

        /// <summary>
        /// Hands count
        /// </summary>
        [ProtoMember(2)]
        public int HandsCount;

        /// <summary>
        /// Amount Won
        /// </summary>
        [ProtoMember(3)]
        public double AmountWon;

        /// <summary>
        /// Amount Won at SD
        /// </summary>
        [ProtoMember(4)]
        public double AmountWonAtSD;

        /// <summary>
        /// Amount Won without SD
        /// </summary>
        [ProtoMember(5)]
        public double AmountWonWithoutSD;

        /// <summary>
        /// All-in EV
        /// </summary>
        [ProtoMember(6)]
        public double AllinEV;

        /// <summary>
        /// Amount Won in BB
        /// </summary>
        [ProtoMember(7)]
        public double AmountWonInBB;

        /// <summary>
        /// Amount Won at SD
        /// </summary>
        [ProtoMember(8)]
        public double AmountWonAtSDInBB;

        /// <summary>
        /// Amount Won without SD in BB
        /// </summary>
        [ProtoMember(9)]
        public double AmountWonWithoutSDInBB;

        /// <summary>
        /// All-in EV
        /// </summary>
        [ProtoMember(10)]
        public double AllinEVInBB;

        /// <summary>
        /// Average tables count
        /// </summary>
        [ProtoMember(11)]
        public double AverageTablesCount;

        /// <summary>
        /// Time played
        /// </summary>
        [ProtoMember(12)]
        public TimeSpan TimePlayed;

        /// <summary>
        /// Only the vector's currency amounts, hands and time are copied; the big-blind fields and
        /// AverageTablesCount stay zero.
        /// </summary>
        public static WinGraphPoint FromWinGraphVector(WinGraphVector vector, DateTime date)
        {
            return new WinGraphPoint
            {
                Date = date,
                HandsCount = vector.HandsCount,
                AmountWon = vector.AmountWon,
                AmountWonAtSD = vector.AmountWonAtSD,
                AmountWonWithoutSD = vector.AmountWonWithoutSD,
                AllinEV = vector.AllinEV,
                TimePlayed = vector.TimePlayed
            };
        }

        /// <summary>
        /// Get Difference Vector
        /// </summary>
        public static WinGraphVector operator -(WinGraphPoint point1, WinGraphPoint point2)
        {
            // Computes point1 minus point2; for a later point1, Period is positive, and AmountWon
            // 150 minus 100 gives 50 in the vector.
            WinGraphVector diffPoint = new WinGraphVector();
            // Period is not applied back by Add(WinGraphVector), so adding a difference vector
            // leaves Date where it was.
            diffPoint.Period = point1.Date - point2.Date;
            diffPoint.HandsCount = point1.HandsCount - point2.HandsCount;
            diffPoint.AmountWon = point1.AmountWon - point2.AmountWon;
            diffPoint.AmountWonAtSD = point1.AmountWonAtSD - point2.AmountWonAtSD;
            diffPoint.AmountWonWithoutSD = point1.AmountWonWithoutSD - point2.AmountWonWithoutSD;
            diffPoint.AllinEV = point1.AllinEV - point2.AllinEV;
            diffPoint.AmountWonInBB = point1.AmountWonInBB - point2.AmountWonInBB;
            diffPoint.AmountWonAtSDInBB = point1.AmountWonAtSDInBB - point2.AmountWonAtSDInBB;
            diffPoint.AmountWonWithoutSDInBB = point1.AmountWonWithoutSDInBB - point2.AmountWonWithoutSDInBB;
            diffPoint.AllinEVInBB = point1.AllinEVInBB - point2.AllinEVInBB;
            diffPoint.TimePlayed = point1.TimePlayed - point2.TimePlayed;

            return diffPoint;
        }

        /// <summary>
        /// Add WinGraphPoint
        /// </summary>
        /// <param name="vector"></param>
        /// <returns></returns>
        public WinGraphPoint Add(WinGraphVector vector)
        {
            // Adds only currency amounts, hands and time; big-blind totals and Date keep their
            // values, so a point built this way has stale big-blind figures.
            AmountWon += vector.AmountWon;
            AllinEV += vector.AllinEV;
            AmountWonAtSD += vector.AmountWonAtSD;
            HandsCount += vector.HandsCount;
            AmountWonWithoutSD += vector.AmountWonWithoutSD;
            TimePlayed += vector.TimePlayed;
            return this;
        }

        /// <summary>
        /// Add WinGraphPoint
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public WinGraphPoint Add(WinGraphPoint point)
        {
            // Unlike the vector overload, this also sums the four big-blind totals; Date and
            // AverageTablesCount are not touched.
            HandsCount += point.HandsCount;
            AmountWon += point.AmountWon;
            AllinEV += point.AllinEV;
            AmountWonAtSD += point.AmountWonAtSD;
            AmountWonWithoutSD += point.AmountWonWithoutSD;
            AllinEVInBB += point.AllinEVInBB;
            AmountWonInBB += point.AmountWonInBB;
            AmountWonWithoutSDInBB += point.AmountWonWithoutSDInBB;
            AmountWonAtSDInBB += point.AmountWonAtSDInBB;
            TimePlayed += point.TimePlayed;
            return this;
        }

        /// <summary>
        /// Convert to WinGraphVector
        /// </summary>
        /// <returns></returns>
        public WinGraphVector ToVector()
        {
            // Copies every total except Date and AverageTablesCount; the vector's Period is not
            // set here, so code needing a time span must use the subtraction operator instead.
            WinGraphVector vector = new WinGraphVector();
            vector.AmountWon = AmountWon;
            vector.AllinEV = AllinEV;
            vector.AmountWonAtSD = AmountWonAtSD;
            vector.AmountWonWithoutSD = AmountWonWithoutSD;
            vector.AllinEVInBB = AllinEVInBB;
            vector.AmountWonInBB = AmountWonInBB;
            vector.AmountWonWithoutSDInBB = AmountWonWithoutSDInBB;
            vector.AmountWonAtSDInBB = AmountWonAtSDInBB;
            vector.TimePlayed = TimePlayed;
            vector.HandsCount = HandsCount;
            return vector;
        }
    }
}
