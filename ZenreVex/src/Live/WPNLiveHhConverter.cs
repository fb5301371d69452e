using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using CalsaLiaLive;
using CalsaLiaLive.HandHistoryConverter;
using CalsaLiaLive.LiveActions;

namespace ZenreVex.Live
{
    public class WPNLiveHhConverter : ILiveActionHhConverter
    {
        private readonly string tableNamePrefix;

        public WPNLiveHhConverter(string tableNamePrefix)
        {
            this.tableNamePrefix = tableNamePrefix;
        }

        /// <summary>
        /// Writes the hand as text: header, seats, antes, blinds and dealt cards come from the
        /// start info, then each action in order. The summary block is written only when a
        /// SummaryLive action is present.
        /// </summary>
        public StringBuilder Convert(LiveHandActions liveHandActions)
        {
            StringBuilder stringBuilder = new StringBuilder();
            StartHandLive startHandLive = liveHandActions.StartHandLive;
            // Invariant culture keeps the date separators the same whatever the machine locale is.
            stringBuilder.AppendLine(string.Format("Game started at: {0}", startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
            // One header line for the hand; for example, a TableSize of 6 ends the line with
            // "6-max".
            stringBuilder.AppendLine(string.Format("Game ID: {0} {1}/{2} {3}{4} ({5}) {6}-max", startHandLive.GameNumber, startHandLive.SBAmount.ToStringInv(), startHandLive.BBAmount.ToStringInv(), tableNamePrefix, startHandLive.TableName, startHandLive.IsOmaha ? "Omaha" : "Hold'em", startHandLive.TableSize));
            stringBuilder.AppendLine(string.Format("Seat {0} is the button", startHandLive.GetDealerSeatNmb()));
            foreach (PlayerSeatInfoLive playerSeatInfoLive in startHandLive.Seats)
            {
                stringBuilder.AppendLine(string.Format("Seat {0}: {1} ({2}).", playerSeatInfoLive.SeatNmb, playerSeatInfoLive.Nickname, playerSeatInfoLive.Stacksize.ToStringInv()));
            }
            // When the ante is positive, an ante line is written for every listed seat.
            if (startHandLive.Ante > 0d)
            {
                foreach (PlayerSeatInfoLive playerSeatInfoLive2 in startHandLive.Seats)
                {
                    stringBuilder.AppendLine(string.Format("Player {0} ante ({1})", playerSeatInfoLive2.Nickname, startHandLive.Ante.ToStringInv()));
                }
            }
            stringBuilder.AppendLine(string.Format("Player {0} has small blind ({1})", startHandLive.GetSmallBlind().Nickname, startHandLive.SBAmount.ToStringInv()));
            stringBuilder.AppendLine(string.Format("Player {0} has big blind ({1})", startHandLive.GetBigBlind().Nickname, startHandLive.BBAmount.ToStringInv()));
            if (startHandLive.HasStraddle)
            {
                stringBuilder.AppendLine(string.Format("Player {0} straddle ({1})", startHandLive.GetStraddlePoster().Nickname, startHandLive.Straddle.ToStringInv()));
            }
            // Every seat gets exactly two card lines. Only a hero with known cards shows real
            // cards; everyone else gets placeholder lines.
            foreach (PlayerSeatInfoLive playerSeatInfoLive3 in startHandLive.Seats)
            {
                if (playerSeatInfoLive3.IsHero && playerSeatInfoLive3.PocketCards != null)
                {
                    // Each card is taken as two characters, so PocketCards needs at least four.
                    // Only the first four characters are printed here.
                    stringBuilder.AppendLine(string.Format("Player {0} received card: [{1}]", playerSeatInfoLive3.Nickname, playerSeatInfoLive3.PocketCards.Substring(0, 2)));
                    stringBuilder.AppendLine(string.Format("Player {0} received card: [{1}]", playerSeatInfoLive3.Nickname, playerSeatInfoLive3.PocketCards.Substring(2, 2)));
                }
                else
                {
                    stringBuilder.AppendLine(string.Format("Player {0} received a card.", playerSeatInfoLive3.Nickname));
                    stringBuilder.AppendLine(string.Format("Player {0} received a card.", playerSeatInfoLive3.Nickname));
                }
            }
            Street street = Street.Preflop;
            // Holds the last dealt board for the summary. If it stays null, no street was dealt
            // and the Board line is left out.
            string text = null;
            foreach (ILiveAction liveAction in liveHandActions.Actions)
            {
                if (liveAction is DealLive)
                {
                    DealLive dealLive = (DealLive)liveAction;
                    street = dealLive.Street;
                    // The street name is upper-cased, so Flop becomes "*** FLOP ***".
                    string text2 = string.Format("*** {0} ***", street.ToString().ToUpper());
                    if (street == Street.Flop)
                    {
                        text2 += string.Format(": [{0}]", dealLive.Board.SplitCards(" "));
                    }
                    else if (street == Street.Turn)
                    {
                        // Turn and river lines show the earlier board first, then the new street
                        // card in its own brackets.
                        text2 += string.Format(": [{0}] [{1}]", dealLive.FlopBoard.SplitCards(" "), dealLive.StreetCards);
                    }
                    else
                    {
                        text2 += string.Format(": [{0}] [{1}]", dealLive.TurnBoard.SplitCards(" "), dealLive.StreetCards);
                    }
                    stringBuilder.AppendLine(text2);
                    text = dealLive.Board;
                }
                else if (liveAction is ActionLive)
                {
                    ActionLive actionLive = (ActionLive)liveAction;
                    // The action type is lower-cased and gets an "s" added, so Raise becomes
                    // "raises".
                    string text3 = string.Format("Player {0} {1}s", startHandLive.GetNickname(actionLive.SeatNmb), actionLive.Type.ToString().ToLower());
                    // Amounts within 0.00001 of zero are left out, so zero-amount actions get no
                    // bracket.
                    if (actionLive.Amount != null && !actionLive.Amount.Value.IsAlmostZero(0.00001))
                    {
                        // For a raise, the raise difference is printed instead of the total
                        // amount.
                        text3 += string.Format(" ({0})", actionLive.Type == ActionType.Raise ? actionLive.RaiseAmountDifference.Value.ToStringInv() : actionLive.Amount.Value.ToStringInv());
                    }
                    stringBuilder.AppendLine(text3);
                }
                else if (liveAction is SummaryLive)
                {
                    SummaryLive summaryLive = (SummaryLive)liveAction;
                    // A null ReturnedBet fails the greater-than test, so only positive returned
                    // bets reach the loop.
                    foreach (SummaryPlayerInfoLive summaryPlayerInfoLive in summaryLive.SummaryPlayerInfos.Where(x => x.ReturnedBet > 0d))
                    {
                        if (summaryPlayerInfoLive.ReturnedBet != null && !summaryPlayerInfoLive.ReturnedBet.Value.IsAlmostZero(0.00001))
                        {
                            stringBuilder.AppendLine(string.Format("Uncalled bet ({0}) returned to {1}", summaryPlayerInfoLive.ReturnedBet.Value.ToString(CultureInfo.InvariantCulture), startHandLive.GetNickname(summaryPlayerInfoLive.SeatNmb)));
                        }
                    }
                    stringBuilder.AppendLine("------ Summary ------");
                    stringBuilder.AppendLine(string.Format("Pot: {0}. Rake 0", summaryLive.FinalPot.ToStringInv()));
                    if (text != null)
                    {
                        stringBuilder.AppendLine(string.Format("Board: [{0}]", text.SplitCards(" ")));
                    }
                    foreach (PlayerSeatInfoLive playerSeatInfoLive4 in startHandLive.Seats)
                    {
                        string text5 = null;
                        // The hero's summary line starts with "*".
                        if (playerSeatInfoLive4.IsHero)
                        {
                            text5 += "*";
                        }
                        if (playerSeatInfoLive4.PocketCards != null)
                        {
                            text5 += string.Format("Player {0} shows: [{1}].", playerSeatInfoLive4.Nickname, playerSeatInfoLive4.PocketCards.SplitCards(" "));
                        }
                        else
                        {
                            text5 += string.Format("Player {0} doesn't show cards.", playerSeatInfoLive4.Nickname);
                        }
                        // A seat with no summary entry is shown as collecting 0.
                        SummaryPlayerInfoLive summaryPlayerInfoLive2 = summaryLive.FindPlayerInfo(playerSeatInfoLive4.SeatNmb);
                        text5 += string.Format(" Bets: 0. Collects: {0}. Wins: 0", (summaryPlayerInfoLive2?.PotWon ?? 0.0).ToStringInv());
                        stringBuilder.AppendLine(text5);
                    }
                }
            }
            stringBuilder.AppendLine(string.Format("Game ended at: {0}", startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));

            return stringBuilder;
        }
    }
}
