/*
 * Renders a live hand as plain hand-history text. It writes a header with the date, game number,
 * blinds, table name and game type, then the seats and stacks, any antes, the blinds and straddle,
 * and the dealt cards. After that comes one line per deal, action and summary in the order they
 * were recorded, and finally a closing date line. Amounts pass through ToStringInv and dates
 * through the invariant culture, so the text does not change with the machine's locale. Only the
 * hero's hole cards appear at the deal; every other seat gets placeholder lines.
 */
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
        /// <summary>
        /// Placed directly before the live table name in the Game ID line, with no separator added
        /// between them.
        /// </summary>
        private readonly string tableNamePrefix;

        public WPNLiveHhConverter(string tableNamePrefix)
        {
            this.tableNamePrefix = tableNamePrefix;
        }

        public StringBuilder Convert(LiveHandActions liveHandActions)
        {
            StringBuilder stringBuilder = new StringBuilder();
            StartHandLive startHandLive = liveHandActions.StartHandLive;
            // The start date is reused unchanged for the closing line, so both times are always
            // equal.
            stringBuilder.AppendLine(string.Format("Game started at: {0}", startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));
            stringBuilder.AppendLine(string.Format("Game ID: {0} {1}/{2} {3}{4} ({5}) {6}-max", startHandLive.GameNumber, startHandLive.SBAmount.ToStringInv(), startHandLive.BBAmount.ToStringInv(), tableNamePrefix, startHandLive.TableName, startHandLive.IsOmaha ? "Omaha" : "Hold'em", startHandLive.TableSize));
            stringBuilder.AppendLine(string.Format("Seat {0} is the button", startHandLive.GetDealerSeatNmb()));
            foreach (PlayerSeatInfoLive seat in startHandLive.Seats)
            {
                stringBuilder.AppendLine(string.Format("Seat {0}: {1} ({2}).", seat.SeatNmb, seat.Nickname, seat.Stacksize.ToStringInv()));
            }
            // Ante lines appear only for a positive ante, and each listed seat is shown posting
            // the same amount.
            if (startHandLive.Ante > 0d)
            {
                foreach (PlayerSeatInfoLive seat in startHandLive.Seats)
                {
                    stringBuilder.AppendLine(string.Format("Player {0} ante ({1})", seat.Nickname, startHandLive.Ante.ToStringInv()));
                }
            }
            // Small and big blind lines are always written, with the posters taken from the
            // start-of-hand helpers.
            stringBuilder.AppendLine(string.Format("Player {0} has small blind ({1})", startHandLive.GetSmallBlind().Nickname, startHandLive.SBAmount.ToStringInv()));
            stringBuilder.AppendLine(string.Format("Player {0} has big blind ({1})", startHandLive.GetBigBlind().Nickname, startHandLive.BBAmount.ToStringInv()));
            if (startHandLive.HasStraddle)
            {
                stringBuilder.AppendLine(string.Format("Player {0} straddle ({1})", startHandLive.GetStraddlePoster().Nickname, startHandLive.Straddle.ToStringInv()));
            }
            foreach (PlayerSeatInfoLive seat in startHandLive.Seats)
            {
                // The card string is split by position, so "AhKd" gives [Ah] then [Kd]. A string
                // shorter than four characters would make Substring throw.
                if (seat.IsHero && seat.PocketCards != null)
                {
                    stringBuilder.AppendLine(string.Format("Player {0} received card: [{1}]", seat.Nickname, seat.PocketCards.Substring(0, 2)));
                    stringBuilder.AppendLine(string.Format("Player {0} received card: [{1}]", seat.Nickname, seat.PocketCards.Substring(2, 2)));
                }
                else
                {
                    // Other seats, and a hero without known cards, get two placeholder lines so
                    // every seat shows two cards.
                    stringBuilder.AppendLine(string.Format("Player {0} received a card.", seat.Nickname));
                    stringBuilder.AppendLine(string.Format("Player {0} received a card.", seat.Nickname));
                }
            }
            Street street = Street.Preflop;
            // Keeps the board from the latest deal for the summary. It stays null when no deal was
            // recorded, and then the Board line is left out.
            string lastBoard = null;
            foreach (ILiveAction liveAction in liveHandActions.Actions)
            {
                if (liveAction is DealLive dealLive)
                {
                    street = dealLive.Street;
                    // The street name is upper-cased for the header, so Flop gives "*** FLOP ***".
                    string dealLine = string.Format("*** {0} ***", street.ToString().ToUpper());
                    if (street == Street.Flop)
                    {
                        dealLine += string.Format(": [{0}]", dealLive.Board.SplitCards(" "));
                    }
                    else if (street == Street.Turn)
                    {
                        dealLine += string.Format(": [{0}] [{1}]", dealLive.FlopBoard.SplitCards(" "), dealLive.StreetCards);
                    }
                    else
                    {
                        dealLine += string.Format(": [{0}] [{1}]", dealLive.TurnBoard.SplitCards(" "), dealLive.StreetCards);
                    }
                    stringBuilder.AppendLine(dealLine);
                    lastBoard = dealLive.Board;
                }
                else if (liveAction is ActionLive actionLive)
                {
                    // The action enum's name is lower-cased and given an "s", so Call becomes
                    // "Player X calls".
                    string actionLine = string.Format("Player {0} {1}s", startHandLive.GetNickname(actionLive.SeatNmb), actionLive.Type.ToString().ToLower());
                    // An amount is added only when present and not within 0.00001 of zero. For a
                    // raise, RaiseAmountDifference is written in place of Amount.
                    if (actionLive.Amount != null && !actionLive.Amount.Value.IsAlmostZero(0.00001))
                    {
                        actionLine += string.Format(" ({0})", actionLive.Type == ActionType.Raise ? actionLive.RaiseAmountDifference.Value.ToStringInv() : actionLive.Amount.Value.ToStringInv());
                    }
                    stringBuilder.AppendLine(actionLine);
                }
                else if (liveAction is SummaryLive summaryLive)
                {
                    // A null ReturnedBet compares false against 0 and is dropped by the filter;
                    // the inner check also skips values within 0.00001 of zero.
                    foreach (SummaryPlayerInfoLive returned in summaryLive.SummaryPlayerInfos.Where(x => x.ReturnedBet > 0d))
                    {
                        if (returned.ReturnedBet != null && !returned.ReturnedBet.Value.IsAlmostZero(0.00001))
                        {
                            stringBuilder.AppendLine(string.Format("Uncalled bet ({0}) returned to {1}", returned.ReturnedBet.Value.ToString(CultureInfo.InvariantCulture), startHandLive.GetNickname(returned.SeatNmb)));
                        }
                    }
                    stringBuilder.AppendLine("------ Summary ------");
                    // Rake is always written as 0, with the pot taken from FinalPot.
                    stringBuilder.AppendLine(string.Format("Pot: {0}. Rake 0", summaryLive.FinalPot.ToStringInv()));
                    if (lastBoard != null)
                    {
                        stringBuilder.AppendLine(string.Format("Board: [{0}]", lastBoard.SplitCards(" ")));
                    }
                    foreach (PlayerSeatInfoLive seat in startHandLive.Seats)
                    {
                        // Starting at null is harmless, because string concatenation treats null
                        // as empty and a "*" marks the hero.
                        string summaryLine = null;
                        if (seat.IsHero)
                        {
                            summaryLine += "*";
                        }
                        // Any seat with known cards is written as showing them; all others are
                        // written as not showing.
                        if (seat.PocketCards != null)
                        {
                            summaryLine += string.Format("Player {0} shows: [{1}].", seat.Nickname, seat.PocketCards.SplitCards(" "));
                        }
                        else
                        {
                            summaryLine += string.Format("Player {0} doesn't show cards.", seat.Nickname);
                        }
                        SummaryPlayerInfoLive playerInfo = summaryLive.FindPlayerInfo(seat.SeatNmb);
                        // Bets and Wins are fixed at 0. Collects is the seat's PotWon, or 0 when
                        // the summary has no entry for that seat.
                        summaryLine += string.Format(" Bets: 0. Collects: {0}. Wins: 0", (playerInfo?.PotWon ?? 0.0).ToStringInv());
                        stringBuilder.AppendLine(summaryLine);
                    }
                }
            }
            stringBuilder.AppendLine(string.Format("Game ended at: {0}", startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)));

            return stringBuilder;
        }
    }
}
