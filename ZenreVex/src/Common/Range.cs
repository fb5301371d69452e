/*
 * Stores two protobuf-serialised doubles as an interval. It answers membership, containment and
 * touching tests, compares by value and formats itself for display. The static accessors build a
 * new instance on every read, so callers may change what they get.
 */
using System;
using ProtoBuf;

namespace ZenreVex.Common
{
    // Closed interval [Left, Right]; Right may be infinite. Made without bounds it is empty:
    // it contains and intersects nothing.
    [ProtoContract]
    public class Range : IEquatable<Range>
    {
        [ProtoMember(1, IsRequired = true)] public double Left;
        [ProtoMember(2, IsRequired = true)] public double Right;

        public Range()
        {
            // +infinity to -infinity makes Left <= x <= Right false for every x. Overlaps, though,
            // returns true for any range asked about an empty one.
            Left = double.PositiveInfinity;
            Right = double.NegativeInfinity;
        }

        public Range(double left, double right)
        {
            Left = left;
            Right = right;
        }

        public static Range ZeroToInfInstance => new Range(0, double.PositiveInfinity);

        public static Range ZeroToInf => new Range(0, double.PositiveInfinity);

        public static Range ZeroTo100 => new Range(0, 100);

        /// <summary>
        /// The comparison is exact: a left bound of 1e-9 does not count.
        /// </summary>
        public bool IsZeroToInf => Left == 0 && double.IsPositiveInfinity(Right);

        public bool IsFrom2To10 => Left == 2 && Right == 10;

        public bool Contains(double value)
        {
            return Contains(value, 0);
        }

        public bool Contains(double value, double eps)
        {
            // eps widens both ends: [2, 10] with eps 0.5 accepts 1.5 and 10.5.
            return Left - eps <= value && value <= Right + eps;
        }

        // Every value of other lies in this range.
        public bool Overlaps(Range other)
        {
            return Left <= other.Left && other.Right <= Right;
        }

        public bool Intersect(Range other, double eps)
        {
            // True when the ranges share a point or lie within eps of each other: [0, 5] and [5.1,
            // 8] intersect with eps 0.2, since 5.1 - 0.2 <= 5.
            return Left - eps <= other.Right && other.Left - eps <= Right;
        }

        public Range Divide(double divider)
        {
            // Divides both bounds: [50, 150] divided by 100 is [0.5, 1.5], and an infinite Right
            // stays infinite for a positive divider.
            return new Range(Left / divider, Right / divider);
        }

        // "5-20", "5+" with an open end; bounds rounded to two decimals.
        public string ToStringRounded()
        {
            return double.IsPositiveInfinity(Right) ? $"{Math.Round(Left, 2)}+" : $"{Math.Round(Left, 2)}-{Math.Round(Right, 2)}";
        }

        public Range Clone()
        {
            return new Range(Left, Right);
        }

        public bool Equals(Range other)
        {
            // double.Equals treats NaN as equal to NaN, unlike ==.
            return other != null && Left.Equals(other.Left) && Right.Equals(other.Right);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Range);
        }

        public override int GetHashCode()
        {
            // * binds tighter than ^, so Left's hash is scaled before the XOR; [a, b] and [b, a]
            // then do not always share a hash.
            return Left.GetHashCode() * 397 ^ Right.GetHashCode();
        }
    }
}
