/*
 * Turns one raw broadcaster message into a StartHand, Action or Deal data object, choosing the
 * case from the first field. A StartHand records its game number and table handle in a static map,
 * and later Action and Deal messages of that game look their handle up there, so a game's
 * StartHand must be parsed first. Caption side software sends amounts as integer cents and the
 * table handle in hex, while other software sends invariant-culture decimals.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ClientServerCommon;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class DynamicMessageParser
    {
        #region Fields

        /// <summary>
        /// Three control characters nest the message: 31 splits top-level fields, 30 splits the
        /// player list inside one field, and 29 splits the data of one seat.
        /// </summary>
        private const char fieldSeparator = (char) 31,
            stringsListSeparator = (char) 30,
            seatDataSeparator = (char) 29;

        /// <summary>
        /// Filled only by StartHand parsing and read by Action and Deal parsing; it is static,
        /// shared by all callers, and this class never removes an entry.
        /// </summary>
        private static Dictionary<long, IntPtr> realTablesHandlersByGameNumber = new Dictionary<long, IntPtr>();

        #endregion


        #region Public

        /// <summary>
        ///     Parse raw msg into <see cref="IDynamicMessageData" />
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="sideSoftware">Room's side software</param>
        /// <returns>Data class: <see cref="StartHandMessageData" />, <see cref="ActionMessageData" /> or <see cref="DealMessageData" /></returns>
        public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
        {
            string[] msgFields = msg.Split(fieldSeparator);

            // An unknown first field makes GetMessageType throw before any other field is read.
            switch (DynamicMessageParser.GetMessageType(msgFields[0]))
            {
                case DynamicMessageTypes.StartHand:
                    // Fields 1 to 6 are game number, table handle, small blind, big blind, ante
                    // and table size; for caption software a small blind field of "25" gives 0.25
                    // and a handle of "1A2B" is read as hex.
                    var data = new StartHandMessageData()
                    {
                        Type = DynamicMessageTypes.StartHand,
                        GameNumber = Convert.ToInt64(msgFields[1]),
                        // HACK: in case of using side caption on PC, we'll receive tableHwnd as HEX, all the rest - in decimal
                        TableHwnd = sideSoftware.IsCaption()
                            ? new IntPtr(long.Parse(msgFields[2], NumberStyles.HexNumber))
                            : new IntPtr(long.Parse(msgFields[2])),
                        // current PC broadcaster always send in cents according docs
                        SBAmount = sideSoftware.IsCaption() ? msgFields[3].ToInt()/100.0 : Convert.ToDouble(msgFields[3], CultureInfo.InvariantCulture),
                        BBAmount = sideSoftware.IsCaption() ? msgFields[4].ToInt()/100.0 : Convert.ToDouble(msgFields[4], CultureInfo.InvariantCulture),
                        Ante = sideSoftware.IsCaption()
                            ? msgFields[5].ToInt()/100.0
                            : Convert.ToDouble(msgFields[5], CultureInfo.InvariantCulture),
                        TableSize = Convert.ToInt32(msgFields[6]),
                        OriginalMessage = msg,
                    };

                    List<PlayerMessageData> seats = new List<PlayerMessageData>();

                    // Only caption messages carry a hero name, in field 7, which moves the player
                    // list from field 7 to field 8.
                    if (sideSoftware.IsCaption())
                        data.Heroname = msgFields[7];

                    // Empty entries, such as one left by a trailing separator, are dropped before
                    // seat parsing.
                    IEnumerable<string> playersMessagesStrings = msgFields[sideSoftware.IsCaption() ? 8 : 7].Split(stringsListSeparator)
                        .Where(x => !string.IsNullOrEmpty(x));

                    foreach (string str in playersMessagesStrings)
                    {
                        // getSeat returns null for empty seats and for entries it cannot read, so
                        // those seats are skipped instead of failing the whole message.
                        var player = DynamicMessageParser.getSeat(str, sideSoftware);

                        if (player == null)
                            continue;

                        seats.Add(player);
                    }

                    // Caption stacks are raised by the ante, e.g. a stack of 10.00 with ante 0.25
                    // becomes 10.25; this applies to every parsed seat, sitting-out ones included.
                    if (sideSoftware.IsCaption() && data.Ante > 0)
                    {
                        foreach (PlayerMessageData playerMessage in seats)
                        {
                            playerMessage.InitialStacksize += data.Ante;
                        }
                    }

                    data.Players = seats;

                    // Dictionary.Add throws ArgumentException if this game number is already
                    // recorded, so each game's StartHand can be parsed only once per process.
                    realTablesHandlersByGameNumber.Add(data.GameNumber, data.TableHwnd);

                    return data;

                case DynamicMessageTypes.Action:
                    // Fields are game number, nickname and action code, followed by an amount in
                    // field 4 for actions that carry one.
                    var action = new ActionMessageData()
                    {
                        Type = DynamicMessageTypes.Action,
                        GameNumber = Convert.ToInt64(msgFields[1]),
                        Nickname = msgFields[2].Trim(),
                        ActionType = DynamicMessageParser.getActionType(msgFields[3]),
                        OriginalMessage = msg,
                    };

                    // A nickname that is blank after trimming cannot be matched to a seat, so the
                    // message is rejected.
                    if (string.IsNullOrWhiteSpace(action.Nickname))
                        throw new InvalidDataException($"Can't read nickname from dynamic action message = '{msg}'");

                    // The message carries no table handle; it comes from the map filled by this
                    // game's StartHand.
                    action.TableHwnd = realTablesHandlersByGameNumber.GetValue(action.GameNumber);

					// Fold and check carry no amount, so BetAmount keeps its default; for the
					// other actions a blank field gives 0 and caption cents are divided by 100,
					// e.g. "150" gives 1.5.
					if (action.ActionType != ActionTypes.Fold
					    && action.ActionType != ActionTypes.Check)
                    {
                        action.BetAmount = string.IsNullOrWhiteSpace(msgFields[4]) ? 0 :
							sideSoftware.IsCaption() ? msgFields[4].ToInt()/100.0
							: Convert.ToDouble(msgFields[4], CultureInfo.InvariantCulture);
                    }

                    return action;

                case DynamicMessageTypes.Deal:
                    // The street field is shifted by two into the Streets enum, e.g. a field value
                    // of 1 gives enum value 3.
                    var deal = new DealMessageData()
                    {
                        Type = DynamicMessageTypes.Deal,
                        GameNumber = Convert.ToInt64(msgFields[1]),
                        Street = (Streets)Convert.ToInt32(msgFields[2]) + 2, // PM streets nums start from 0
                        OriginalMessage = msg
                    };

                    deal.TableHwnd = realTablesHandlersByGameNumber.GetValue(deal.GameNumber);

                    string boardCards = null;
                    // Cards may be spread across several fields and are joined without their null
                    // padding, which would fail the length check below; with no card fields
                    // boardCards stays null.
                    for (int i = 3; i < msgFields.Length; i++)
                        boardCards += msgFields[i].Remove("\0").Trim();

                    // For these two caption variants the joined cards are replaced by a fixed card
                    // string per street: three cards on the flop and one on any other street.
                    if (sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption)
                        boardCards = deal.Street == Streets.Flop ? "AsAdAh" : deal.Street == Streets.Turn ? "Ac" : "2c";

                    if (sideSoftware == SideSoftware.WPNTools || sideSoftware == SideSoftware.IPokerTools)
                    {
                        // These tools write a ten as "10"; it is rewritten to the single rank
                        // character T, so "10h" becomes "Th".
                        boardCards = boardCards?.Replace("10", "T");
                    }

                    // Cards are read only when the string is one two-character card or the street
                    // is the flop, so a longer string on a later street adds no board cards.
                    if (boardCards != null && (boardCards.Length == 2 || deal.Street == Streets.Flop))
                    {
                        // A null or empty result from ReadCards adds nothing to NewBoardCards.
                        var newBoardCards = boardCards.Trim().Remove("\0").ReadCards();

                        if (newBoardCards?.Count > 0)
                            deal.NewBoardCards.AddRange(newBoardCards);
                    }

                    return deal;

                default:
                    throw new ArgumentException(msgFields[0]);
            }


        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other string, including one with padding,
        /// throws ArgumentException carrying that string.
        /// </summary>
        public static DynamicMessageTypes GetMessageType(string stroke)
        {
            switch (stroke)
            {
                case "Action":
                    return DynamicMessageTypes.Action;

                case "StartHand":
                    return DynamicMessageTypes.StartHand;

                case "Deal":
                    return DynamicMessageTypes.Deal;

                default:
                    throw new ArgumentException(stroke);
            }
        }

        #endregion

//------------------------------------------------------------------------------------------

//------------------------------------------------------------------------------------------

        private static PlayerMessageData getSeat(string seatString, SideSoftware sideSoftware)
        {
            // Seat parts are seat index, nickname, stack, position code and an active flag.
            List<string> parts = seatString.Split(seatDataSeparator).ToList();

            var player = new PlayerMessageData();
            // The wire index is zero-based, so "0" becomes seat 1.
            player.SeatNmb = parts[0].ToInt() + 1;

            if (parts[1] == "EmptySeat")
                return null;
            else player.Nickname = parts[1].Trim();

            // Such a seat keeps a stack of 0 and no position.
            if (parts.Count == 2) // by caption PM if there us empty value alive == false
            {
                player.IsSittingOut = true;
                return player;
            }

            // Three or four parts cannot supply stack, position and flag, so the seat is dropped.
            if (parts.Count < 5)
                return null;

            player.InitialStacksize = sideSoftware.IsCaption()
                ? parts[2].ToInt()/100.0
                : Convert.ToDouble(parts[2], CultureInfo.InvariantCulture);

            // For caption input a raw "-100" becomes -1 after division and is caught here as well.
            if (player.InitialStacksize.IsAlmostEqual(-1))
                // HACK: if we have receive value -1 (caption-server PM bug) we'll replace it with a default value 1
                player.InitialStacksize = 1;

            if (sideSoftware.IsCaption())
            {
                // A position code of "-1" drops the seat before getPosition would shift by a
                // negative count.
                if (parts[3] == "-1") // FF caption bug
                    return null;
            }

            player.Position = getPosition(parts[3]);
            // The seat counts as active when the flag contains a 1 anywhere, e.g. "1" or "10"; "0"
            // or an empty flag means sitting out.
            player.IsSittingOut = !parts[4].Contains("1");
          
			// Only active seats must have a nickname; sitting-out seats may keep a blank one.
			if (!player.IsSittingOut && string.IsNullOrWhiteSpace(player.Nickname))
            {
                throw new InvalidDataException($"Can't read nickname from dynamic message stroke = '{seatString}'");
            }
            return player;
        }

        private static ActionTypes getActionType(string action)
        {
            // The numeric codes are powers of two; a field holding only NUL also means fold, and
            // any other code, such as "3", throws.
            switch (action)
            {
                case "\0":
                case "1":
                    return ActionTypes.Fold;
                case "2":
                    return ActionTypes.Call;
                case "4":
                    return ActionTypes.Raise;
                case "8":
                    return ActionTypes.Check;
                case "16":
                    return ActionTypes.Bet;
                default:
                    throw new ArgumentException("in getActionType");
            }
        }

        private static Positions getPosition(string position)
        {
            // The code becomes a one-bit flag, e.g. "3" gives 1 << 3 = 8.
            return (Positions) (1 << position.ToInt());
        }
    }

//------------------------------------------------------------------------------------------

    public class StartHandMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }
        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public int TableSize;
        public string Heroname;
        public List<PlayerMessageData> Players;


        /// <summary>
        /// The ante text is appended only when the ante is positive; each player follows on its own
        /// line.
        /// </summary>
        public override string ToString()
        {
            return "StartHand, " + GameNumber + ", " + TableHwnd + ", " + BBAmount + "/" + SBAmount +
                   (Ante > 0 ? " ante " + Ante : null) + ", " + TableSize + "max, " + Heroname + "\n" +
                   Players.AggregateToStr(x => x.ToString(), "\n");
        }
	}
    
    /// <summary>
    /// Carries only the members shared by the dynamic message types and is never returned by Parse.
    /// </summary>
    public class DynamicHandHistoryMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }
        public long GameNumber { get; set; }
        public IntPtr TableHwnd { get; set; }
        public string OriginalMessage { get; set; }
    }
}
