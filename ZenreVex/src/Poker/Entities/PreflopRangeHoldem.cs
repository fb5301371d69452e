using System;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Poker.Entities
{
    /// <summary>
    /// A set of hold'em starting hands on the 13x13 chart: a hand number is its cell, counted row by
    /// row from AA; above the diagonal the suited hands, below it the offsuit ones.
    /// </summary>
    [ProtoContract]
    public class PreflopRangeHoldem : IEquatable<PreflopRangeHoldem>
    {
        [ProtoMember(1, OverwriteList = true)]
        public bool[] Range = new bool[169];

        public bool IsEmpty => !Range.Any(x => x);

        // The hands of the range, e.g. "AA, AKs, AKo".
        public string ToRangeString()
        {
            return string.Join(", ", Enumerable.Range(0, Range.Length).Where(x => Range[x]).Select(x => new PreflopRangeCellHoldem { CellNmb = x }));
        }

        public bool Equals(PreflopRangeHoldem other)
        {
            return other != null && Range.SequenceEqual(other.Range);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PreflopRangeHoldem);
        }

        public override int GetHashCode()
        {
            return Range.Count(x => x);
        }

        public void AddHandNumber(int handNumber)
        {
            Range[handNumber] = true;
        }
    }

    public class PreflopRangeCellHoldem
    {
        public int CellNmb;

        public override string ToString()
        {
            return DataView.PreflopDiagramHelper.GetCellName(CellNmb / 13, CellNmb % 13);
        }
    }
}
