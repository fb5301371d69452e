/*
 * Extension methods that turn poker seat positions and betting streets into short text codes and
 * back, and that do arithmetic on seat order. The code treats a Positions value as flags: each
 * seat is one bit, and seats combine with bitwise OR into sets such as the constants at the top.
 * Intersect, Overlaps, GetDescription and ToStringRepresentation work on those sets.
 * GetNextPosition, GetPositionShifted and GetPositionIndex treat a seat as a bit index and move by
 * shifting, with Straddle handled apart from that order. The street helpers map Streets to and
 * from short and long codes, to neighbouring streets, to hand stages and from the CalsaLiaLive
 * street type.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Linq;

namespace ZenreVex.Poker
{
    public static class PositionExtensions
    {
        /// <summary>
        /// Fixed seat sets built by OR-ing single seats; a seat is in a set when Intersect of the
        /// seat and the set returns true.
        /// </summary>
        public const Positions AllPositions = Positions.Straddle
                                              | Positions.UTG | Positions.UTG1 | Positions.UTG2
                                              | Positions.MP | Positions.MP1 | Positions.MP2
                                              | Positions.CO | Positions.BTN
                                              | Positions.SB | Positions.BB;

        public const Positions AllPositionsExceptStraddle = Positions.UTG | Positions.UTG1 | Positions.UTG2
                                                            | Positions.MP | Positions.MP1 | Positions.MP2
                                                            | Positions.CO | Positions.BTN
                                                            | Positions.SB | Positions.BB;

        public const Positions EarlyPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2
                                                | Positions.MP | Positions.MP1 | Positions.MP2;

        public const Positions Blinds = Positions.Straddle | Positions.SB | Positions.BB;

        public const Positions BtnCo = Positions.CO | Positions.BTN;

        /// <summary>
        /// Every seat except BB, with Straddle and SB included.
        /// </summary>
        public const Positions AllExceptBB = Positions.Straddle
                                                | Positions.UTG | Positions.UTG1 | Positions.UTG2
                                                | Positions.MP | Positions.MP1 | Positions.MP2
                                                | Positions.CO | Positions.BTN | Positions.SB;

        /// <summary>
        /// Converts <code>str</code> to <code>Position</code> 
        /// </summary>
        /// <param name="str">String representation of Position</param>
        /// <returns>Position</returns>
        public static Positions ToPosition(this string str)
        {
            // Matching ignores case, so "btn" and "Btn" both give BTN; any text outside the eleven
            // codes falls through to the ArgumentException below.
            switch (str.ToUpper())
            {
                case "UTG":
                    return Positions.UTG;
                case "UTG1":
                    return Positions.UTG1;
                case "UTG2":
                    return Positions.UTG2;
                case "MP":
                    return Positions.MP;
                case "MP1":
                    return Positions.MP1;
                case "MP2":
                    return Positions.MP2;
                case "CO":
                    return Positions.CO;
                case "BTN":
                    return Positions.BTN;
                case "SB":
                    return Positions.SB;
                case "BB":
                    return Positions.BB;
                case "STRADDLE":
                    return Positions.Straddle;
            }

            throw new ArgumentException("ToPosition: " + str);
        }

        /// <summary>
        /// Maps each seat to a fixed distance from the button: BTN is 0, CO 1, and so on up to 7
        /// for UTG. The blinds get 8 (BB) and 9 (SB), so they rank beyond every other seat.
        /// Straddle shares 7 with UTG. A combined set or None matches no case and throws
        /// NotImplementedException.
        /// </summary>
        public static int DistanceToBtn(this Positions pos)
        {
            switch (pos)
            {
                case Positions.UTG:
                case Positions.Straddle:
                    return 7;
                case Positions.UTG1:
                    return 6;
                case Positions.UTG2:
                    return 5;
                case Positions.MP:
                    return 4;
                case Positions.MP1:
                    return 3;
                case Positions.MP2:
                    return 2;
                case Positions.CO:
                    return 1;
                case Positions.BTN:
                    return 0;
                case Positions.SB:
                    return 9;
                case Positions.BB:
                    return 8;
            }

            throw new NotImplementedException();
        }

        /// <summary>
        /// Text for one seat; a combined set or None matches no case and yields null.
        /// </summary>
        public static string ToPosAbbr(this Positions pos)
        {
            switch (pos)
            {
                case Positions.UTG:
                    return "UTG";
                case Positions.UTG1:
                    return "UTG1";
                case Positions.UTG2:
                    return "UTG2";
                case Positions.MP:
                    return "MP";
                case Positions.MP1:
                    return "MP1";
                case Positions.MP2:
                    return "MP2";
                case Positions.CO:
                    return "CO";
                case Positions.BTN:
                    return "BTN";
                case Positions.SB:
                    return "SB";
                case Positions.BB:
                    return "BB";
                case Positions.Straddle:
                    return "Straddle";
            }

            return null;
        }

        /// <summary>
        /// On tables of six or fewer seats MP1 prints as "UTG" and MP2 as "MP"; every other seat,
        /// and both of these on larger tables, fall through to the plain abbreviation.
        /// </summary>
        public static string ToPosAbbr(this Positions pos, int tableSize)
        {
            if (tableSize <= 6)
            {
                if (pos == Positions.MP2)
                    return "MP";
                if (pos == Positions.MP1)
                    return "UTG";
            }

            return pos.ToPosAbbr();
        }

        /// <summary>
        /// Moves to the next seat by shifting the seat bit one place up. With a straddle, the seat
        /// whose bit is 1 &lt;&lt; (tableSize - 2) hands over to Straddle instead. A shifted value
        /// above 1 &lt;&lt; (tableSize - 1) wraps to BB. Example with tableSize 6 and no straddle:
        /// bit 16 becomes 32, which is not above 32, so 32 is returned; bit 32 becomes 64, which is
        /// above 32, so BB is returned.
        /// </summary>
        public static Positions GetNextPosition(this Positions pos, int tableSize, bool hasStraddle)
        {
            var newPos = (int)pos << 1;

            if (hasStraddle)
            {
                if ((int)pos == 1 << (tableSize - 2))
                    return Positions.Straddle;
            }

            if (newPos > 1 << (tableSize - 1))
            {
                return Positions.BB;
            }
            else
                return (Positions)newPos;
        }

        // положение героя относительно оппонента
        public static bool IsInPosition(this Positions pos, Positions herosPos, int activePlayersCount, bool hasStraddle)
        {
            // Straddle pairings are settled first, so a Straddle on either side never reaches the
            // value comparisons below.
            if (hasStraddle)
            {
                if (pos == Positions.Straddle)
                    return (herosPos == Positions.BB || herosPos == Positions.SB); // если HR стреддл, то SB & BB обычно в позе
                if (herosPos == Positions.Straddle)
                {
                    return pos != Positions.BB && pos != Positions.SB; // если нет позы на стреддл, то все игроки в позе кроме SB и BB
                }
            }

            // Heads-up, only pos matters: the result is true just when pos is SB, whatever
            // herosPos is. This check runs before the None check, so with two players a None seat
            // still reaches it.
            if (activePlayersCount == 2)
                return pos == Positions.SB;

            if (pos == Positions.None || herosPos == Positions.None)
                return false;

            if (pos == Positions.BB && herosPos == Positions.SB) // если оппонент BB, а герой SB
                return true;

            // Compares underlying enum values. pos must be at or above BTN's value, and either
            // below herosPos's value or with herosPos at or below SB's value. Every pair not
            // caught by an earlier check and failing this test gives false.
            if (pos >= Positions.BTN && (pos < herosPos || herosPos <= Positions.SB))
                return true;

            return false;
        }

        // положение героя относительно оппонента до флопа
        public static bool IsInPositionPreflop(this Positions pos, Positions heroPos, bool HasStraddle)
        {
            // Without a straddle the answer rests only on the order of underlying values: true
            // when pos's value is below heroPos's.
            if (!HasStraddle)
                return pos < heroPos;
            if (pos == Positions.Straddle)
                return true; // оппонент в ST значит в позе
            if (heroPos == Positions.Straddle)
                return false; // если оппонент не в ST, а герой да то не в позе

            // Neither side is Straddle here, so the plain value order applies as in the
            // no-straddle case.
            return pos < heroPos;
        }

        /// <summary>
        /// True when the two sets share at least one seat bit; None on either side gives false.
        /// </summary>
        public static bool Intersect(this Positions pos1, Positions pos2)
        {
            if (pos1 == Positions.None || pos2 == Positions.None)
            {
                return false;
            }

            return (pos1 & pos2) > 0;
        }

        /// <summary>
        /// True when every bit of pos2 is already in pos1, so pos1 contains pos2, equal sets
        /// included. Sharing only some seats, which is enough for Intersect, is not enough here.
        /// </summary>
        public static bool Overlaps(this Positions pos1, Positions pos2)
        {
            return (pos1 | pos2) == pos1;
        }

        public static string GetDescription(this Positions pos)
        {
            string s = null;

            // When all five seats from UTG through MP1 are present, they collapse into one
            // "UTG-MP1" label. XOR then clears exactly those five bits, all known to be set, so
            // the loop below does not list them again. MP2 is not part of this group.
            if ((pos & (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1)) == (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1))
            {
                s = "UTG-MP1,";
                pos = pos ^ (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1);
            }

            // Walks bits 10 down to 0, so names come out from the highest bit value to the lowest.
            // Each name is followed by a comma, and the result goes through CutLastChar. Set bits
            // above 10 are not listed.
            for (int x = 10; x >= 0; x--)
            {
                if ((pos & (Positions)(1 << x)) > 0)
                {
                    s += (((Positions)(1 << x)).ToPosAbbr() + ",");
                }
            }

            return s.CutLastChar();
        }

        public static string ToStringRepresentation(this Positions positions)
        {
            var flags = EnumHelper.GetFlags(positions).ToList();

            // A single seat uses the enum's own name, and an empty set gives null.
            if (flags.Count == 1)
                return positions.ToString();

            if (flags.Count == 0)
                return null;

            string newText = null;

            // Sorted by falling value, so the first flag is the highest seat and the last the
            // lowest; a run goes down from runStart to runEnd.
            flags.SortBy(x => -(int)x);

            var last = flags.Last();
            var runStart = flags.First();

            Positions runEnd = runStart;

            // A run grows while each next flag is exactly half of runEnd, that is, the next lower
            // bit. When the chain breaks, the finished run is written and a new run starts at the
            // current flag. The last flag is handled on its own so that the open run is written
            // out before the loop ends.
            foreach (var pos in flags.NotEqual(runStart))
            {
                if ((int)runEnd / (int)pos == 2 && pos != last)
                {
                    runEnd = pos;
                    continue;
                }

                // Example, flags 64, 32, 16 and 4: 32 and 16 each halve runEnd, so the run reaches
                // 16. Then 4 is last, but 16 / 4 is 4, so FormatText(64, 16) is written, giving
                // the two names joined by a hyphen, followed by a comma and the name of 4.
                if (pos == last)
                {
                    newText += newText != null ? "," : "";

                    if ((int)runEnd / (int)pos == 2)
                    {
                        newText += FormatText(runStart, pos);
                        continue;
                    }

                    newText += FormatText(runStart, runEnd);

                    newText += "," + pos;

                    continue;
                }

                // A separating comma is added only when text has already been written.
                newText = newText + (newText != null ? "," : "") + FormatText(runStart, runEnd);

                runStart = pos;
                runEnd = pos;
            }

            return newText;
        }

        /// <summary>
        /// Formats one run. A single seat gives its name, two adjacent bits (a divided by b equals
        /// 2) give "a,b", and a longer run gives "a-b", so a two-seat run never shows as a range.
        /// </summary>
        private static string FormatText(Positions a, Positions b)
        {
            if (a == b)
            {
                return a.ToString();
            }

            return string.Format("{0}{1}{2}", a, (int)a / (int)b == 2 ? "," : "-", b);
        }

        /// <summary>
        /// Returns the seat delta places lower in bit-index order (a negative delta moves higher),
        /// wrapping around playersCount seats. The wrap is applied only once, so the raw index must
        /// lie within one table length of the valid range.
        /// </summary>
        public static Positions GetPositionShifted(this Positions pos, int delta, int playersCount, bool hasStraddle)
        {
            if (!hasStraddle)
            {
                // Without a straddle, indexes run from 0 to playersCount - 1. Example: index 1,
                // delta 3 and playersCount 6 give -2, which wraps to 4, so bit 16 is returned.
                var id = pos.GetPositionIndex() - delta;

                if (id < 0)
                {
                    id += playersCount;
                }
                else if (id > playersCount - 1)
                {
                    id -= playersCount;
                }

                return (Positions)(1 << id);
            }

            // With a straddle, Straddle counts as index -1 and the valid range becomes -1 to
            // playersCount - 1. After the wrap, both -1 and playersCount - 1 map to Straddle, so
            // no ordinary seat is returned at the top index. Example with playersCount 6: index 0
            // with delta 1 gives -1, which is Straddle; index 4 with delta -1 gives 5, which is
            // also Straddle.
            var steps = (pos == Positions.Straddle ? -1 : pos.GetPositionIndex()) - delta;

            if (steps < -1)
            {
                steps += playersCount;
            }
            else if (steps > playersCount - 1)
            {
                steps -= playersCount;
            }

            if (steps == -1)
                return Positions.Straddle;

            if (steps == playersCount - 1)
                return Positions.Straddle;

            return (Positions)(1 << steps);
        }

        /// <summary>
        /// Bit number of a single-seat value, from the base-2 logarithm truncated to int: 1 gives 0
        /// and 16 gives 4.
        /// </summary>
        public static int GetPositionIndex(this Positions pos)
        {
            return (int)Math.Log((int)pos, 2);
        }
    }

    public static class StreetsExtensions
    {
        /// <summary>
        /// Matching is exact and case-sensitive: only "PF", "F", "T" and "R" are accepted, and
        /// anything else throws ArgumentException naming the input.
        /// </summary>
        public static Streets ToStreet(this string streetStr)
        {
            switch (streetStr)
            {
                case "F":
                    return Streets.Flop;
                case "T":
                    return Streets.Turn;
                case "R":
                    return Streets.River;
                case "PF":
                    return Streets.Preflop;
                default:
                    throw new ArgumentException($"Can't convert \"{streetStr}\" to Street");
            }
        }

        /// <summary>
        /// Inverse of ToStreet for the four streets. Any other value throws
        /// NotImplementedException, whereas ToLongAbbr returns null for the same input.
        /// </summary>
        public static string ToShortAbbr(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return "PF";
                case Streets.Flop:
                    return "F";
                case Streets.Turn:
                    return "T";
                case Streets.River:
                    return "R";
                default:
                    throw new NotImplementedException();
            }
        }

        public static string ToLongAbbr(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return "Preflop";
                case Streets.Flop:
                    return "Flop";
                case Streets.Turn:
                    return "Turn";
                case Streets.River:
                    return "River";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Returns null after River. A value outside the four streets throws
        /// NotImplementedException, unlike PreviousStreet, which throws InvalidOperationException.
        /// </summary>
        public static Streets? NextStreet(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return Streets.Flop;
                case Streets.Flop:
                    return Streets.Turn;
                case Streets.Turn:
                    return Streets.River;
                case Streets.River:
                    return null;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Returns null before Preflop, so walking back stops there.
        /// </summary>
        public static Streets? PreviousStreet(this Streets street)
        {
            switch (street)
            {
                case Streets.Preflop:
                    return null;
                case Streets.Flop:
                    return Streets.Preflop;
                case Streets.Turn:
                    return Streets.Flop;
                case Streets.River:
                    return Streets.Turn;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Convert CalsaLiaLive.Street To Poker.Streets
        /// </summary>
        /// <param name="street">CalsaLiaLive.Street</param>
        /// <returns>street street</returns>
        public static Streets ToStreets(this CalsaLiaLive.Street street)
        {
            // Values outside the four streets throw InvalidOperationException.
            switch (street)
            {
                case CalsaLiaLive.Street.Preflop:
                    return Streets.Preflop;
                case CalsaLiaLive.Street.Flop:
                    return Streets.Flop;
                case CalsaLiaLive.Street.Turn:
                    return Streets.Turn;
                case CalsaLiaLive.Street.River:
                    return Streets.River;
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Image street stage. PF or POSTFLOP
        /// </summary>
        /// <param name="street">Street</param>
        /// <returns></returns>
        public static HandStage ToHandStage(this Streets street)
        {
            // Every street other than Preflop counts as Postflop, including any value outside the
            // four named ones.
            if (street != Streets.Preflop)
                return HandStage.Postflop;

            return HandStage.Preflop;
        }

        /// <summary>
        /// Offset of the street's underlying value from Preflop's. The early return gives Preflop
        /// 0, which the subtraction would also give. For example, if Flop's value were one above
        /// Preflop's, Flop would give 1.
        /// </summary>
        public static int GetStreetIndex(this Streets street)
        {
            if (street == Streets.Preflop)
                return 0;

            return (int)street - (int)Streets.Preflop;
        }
    }
}
