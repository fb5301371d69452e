/*
 * Describes a tournament's type by room, format, table size, buy-in, rake, currency and variant
 * flags, built from a TournamentInfo. ToString turns these fields into a display label. CompareTo
 * gives a total order: game variant and format come first, then size, money and room.
 */
using System;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public struct TournamentType : IComparable<TournamentType>, IHasCurrency
    {
        public Rooms Room;
        public bool IsMTT;
        public int TableSize;
        public double? BuyIn;
        public double? Rake;
        private Currencies _currency;
        public bool HasBounty;
        public bool IsDoubleOrNothing;
        public bool IsOmaha;
        public bool IsLimit;
        public string UniqueTournamentName;

        public Currencies Currency
        {
            get { return _currency; }
            set { _currency = value; }
        }

        /// <summary>
        /// A three-handed PartyPoker table is the only case counted as Spin&amp;Go, whatever the
        /// other flags say.
        /// </summary>
        public bool IsSpinNGo { get { return Room == Rooms.PartyPoker && TableSize == 3; } }

        /// <summary>
        /// Throws on null. The stored BuyIn is the net amount without rake: an info buy-in of 11
        /// with rake 1 gives BuyIn 10 and Rake 1. If either value is null, the lifted subtraction
        /// makes BuyIn null.
        /// </summary>
        public static TournamentType FromTournamentInfo(TournamentInfo info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }
            var type = new TournamentType();
            type.Room = info.Room;
            // A null IsMtt counts as a sit-and-go.
            type.IsMTT = info.IsMtt ?? false;
            type.BuyIn = info.BuyIn - info.Rake;
            type.Rake = info.Rake;
            type.Currency = info.Currency;
            type.IsDoubleOrNothing = info.IsDoubleOrNothing;
            type.HasBounty = info.HasBounty;
            type.IsLimit = info.IsLimit;
            type.IsOmaha = info.IsOmaha;
            type.TableSize = info.TableSize;
            type.UniqueTournamentName = info.UniqueTournamentName;
            return type;
        }

        /// <summary>
        /// For a 10 buy-in with rake 1 in a non-points currency, no unique name, not MTT and
        /// TableSize 6, the label is abbreviation, 10, "+", abbreviation, 1, " STT, 6max".
        /// </summary>
        public override string ToString()
        {
            string result;
            if (BuyIn.HasValue)
            {
                if (Currency == Currencies.Points)
                {
                    // Points show the abbreviation after the amount and never show rake.
                    result = BuyIn.Value.Rounded(2) + Currency.ToAbbreviation();
                }
                else
                {
                    result = Currency.ToAbbreviation() + BuyIn.Value.Rounded(2);
                    // A zero or missing rake is left out of the label.
                    if (Rake.HasValue && Rake.Value > 0)
                    {
                        result += "+" + Currency.ToAbbreviation() + Rake.Value.Rounded(2);
                    }
                }
            }
            else
            {
                result = Properties.Poker.UnknownBuyin;
            }
            // A unique tournament name replaces the MTT/STT label and suppresses the Fifty50 and
            // Knockout tags below.
            if(string.IsNullOrWhiteSpace(UniqueTournamentName) == false)
            {
                result += " " + UniqueTournamentName;
            }
            else
            {
                result += " " + (IsMTT ? "MTT" : "STT");
            }
            if (IsOmaha)
            {
                result += " Omaha";
            }
            if (IsLimit)
            {
                result += " LIM";
            }
            if (IsDoubleOrNothing)
            {
                if (string.IsNullOrWhiteSpace(UniqueTournamentName))
                {
                    // Appending null adds nothing, so only PokerStars double-or-nothing events get
                    // the Fifty50 tag.
                    result += Room == Rooms.PokerStars ? " Fifty50" : null;
                }
            }
            if (HasBounty)
            {
                if (string.IsNullOrWhiteSpace(UniqueTournamentName))
                {
                    result += " Knockout";
                }
            }
            // Only heads-up gets a special label; any other size reads ", Nmax", for example ",
            // 9max".
            if (TableSize == 2)
            {
                result += ", HU";
            }
            else
            {
                result += string.Format(", {0}max", TableSize);
            }

            return result;
        }

        /// <summary>
        /// Keys are compared in this fixed order: Omaha, limit, MTT, double-or-nothing,
        /// Spin&amp;Go, bounty, table size, buy-in, rake, currency, room. The first key that
        /// differs decides. For booleans false sorts before true, so hold'em comes before Omaha.
        /// </summary>
        public int CompareTo(TournamentType other)
        {
            if (IsOmaha != other.IsOmaha)
            {
                return IsOmaha.CompareTo(other.IsOmaha);
            }
            if (IsLimit != other.IsLimit)
            {
                return IsLimit.CompareTo(other.IsLimit);
            }
            if (IsMTT != other.IsMTT)
            {
                return IsMTT.CompareTo(other.IsMTT);
            }
            if (IsDoubleOrNothing != other.IsDoubleOrNothing)
            {
                return IsDoubleOrNothing.CompareTo(other.IsDoubleOrNothing);
            }
            if (IsSpinNGo != other.IsSpinNGo)
            {
                return IsSpinNGo.CompareTo(other.IsSpinNGo);
            }
            if (HasBounty != other.HasBounty)
            {
                return HasBounty.CompareTo(other.HasBounty);
            }
            if (TableSize != other.TableSize)
            {
                return TableSize.CompareTo(other.TableSize);
            }
            // A null buy-in sorts before any value.
            if (BuyIn != other.BuyIn)
            {
                if (BuyIn == null)
                {
                    return -1;
                }
                // The nullable argument binds to CompareTo(object). A null other.BuyIn therefore
                // yields 1, which keeps null-first ordering consistent from both sides.
                return BuyIn.Value.CompareTo(other.BuyIn);
            }
            // Rake follows the same rule as buy-in: null sorts first.
            if (Rake != other.Rake)
            {
                if (Rake == null)
                {
                    return -1;
                }
                else
                {
                    return Rake.Value.CompareTo(other.Rake);
                }
            }
            if (Currency != other.Currency)
            {
                return Currency.CompareTo(other.Currency);
            }
            if (Room != other.Room)
            {
                return Room.CompareTo(other.Room);
            }
            // Fields not compared above, such as UniqueTournamentName, only affect order through
            // the hash codes. Equal hashes return 0.
            return GetHashCode().CompareTo(other.GetHashCode());
        }
    }
}
