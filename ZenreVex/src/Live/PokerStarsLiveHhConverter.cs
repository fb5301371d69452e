/*
 * Renders a live hand state as text in the PokerStars hand-history format. It writes the header,
 * seats, blinds, antes and the hero's hole cards, then each street with its board cards and
 * actions. After that come the uncalled bet, the showdown or the uncontested collection, and the
 * summary. Amounts are written with a dollar sign and invariant-culture numbers. Seat numbers are
 * stored zero-based and written one-based. Rake is always written as $0.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.Live.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public class PokerStarsLiveHhConverter : ILiveHhConverter
    {
        public string Convert(HandStateLive state)
        {
            Board board = state.Board.Board;

            InitialHandStateLive initialState = state.InitialState;

            StringBuilder builder = new StringBuilder();
            builder.Append($"PokerStars Hand #{initialState.GameNumber}:  Hold'em No Limit (${initialState.SBAmount.ToString(CultureInfo.InvariantCulture)}/${initialState.BBAmount.ToString(CultureInfo.InvariantCulture)} USD) - {initialState.StartDate.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture)}");
            // DealerSeatNmb is zero-based; adding 1 gives the one-based seat the format uses, so 0
            // becomes "Seat #1".
            builder.Append($"\nTable '{initialState.TableName}' {initialState.TableSize}-max Seat #{initialState.DealerSeatNmb + 1} is the button");

            foreach (InitialSeatStateLive seat in initialState.Seats)
            {
                builder.Append($"\nSeat {seat.SeatNmb + 1}: {seat.Nickname} (${seat.Stacksize.ToString(CultureInfo.InvariantCulture)} in chips)");
            }

            // First throws when no seat has the flag, so a state without a posted small blind or
            // big blind cannot be converted.
            InitialSeatStateLive seatSb = initialState.Seats.First(x => x.PostedSmallBlind);
            builder.Append($"\n{seatSb.Nickname}: posts small blind ${initialState.SBAmount.ToString(CultureInfo.InvariantCulture)}");
            
            InitialSeatStateLive seatBb = initialState.Seats.First(x => x.PostedBigBlind);
            builder.Append($"\n{seatBb.Nickname}: posts big blind ${initialState.BBAmount.ToString(CultureInfo.InvariantCulture)}");
            
            if (initialState.Ante > 0)
            {
                // When there is an ante, a post line is written for every seat.
                foreach (InitialSeatStateLive seat in initialState.Seats)
                {
                    builder.Append($"\n{seat.Nickname}: posts the ante ${initialState.Ante.ToString(CultureInfo.InvariantCulture)}");
                }
            }

            builder.Append("\n*** HOLE CARDS ***");
            if (initialState.HasHero)
            {
                // The ?. turns a hero without pocket cards into null, which is then rejected.
                string heroCards = initialState.Seats.First(x => x.IsHero).PocketCards?.AbbreviationAhJs.SplitCards(" ");
                if (heroCards == null)
                    throw new InvalidOperationException("Hero don't have known pocket cards");
                builder.Append($"\nDealt to {initialState.Heroname} [{heroCards}]");
            }

            foreach (StreetActionsLive streetActions in state.StreetActions)
            {
                // Preflop gets no header of its own here, because the hole-cards line already
                // opens it.
                if (streetActions.Street != Streets.Preflop)
                {
                    builder.Append($"\n*** {streetActions.Street.ToString().ToUpper()} ***");
                    // The flop writes its three cards. The turn repeats the flop and adds the turn
                    // card in its own brackets. Any other street is written as the river, with the
                    // turn board followed by the river card.
                    if (streetActions.Street == Streets.Flop)
                    {
                        builder.Append(
                            $" [{board.GetStreetBoardString(Streets.Flop).SplitCards(" ")}]");
                    }
                    else if (streetActions.Street == Streets.Turn)
                    {
                        builder.Append(
                            $" [{board.GetStreetBoardString(Streets.Flop).SplitCards(" ")}] [{board.TurnCard.Abbreviation}]");
                    }
                    else
                    {
                        builder.Append(
                            $" [{board.GetStreetBoardString(Streets.Turn).SplitCards(" ")}] [{board.RiverCard.Abbreviation}]");
                    }
                }

                // The highest bet on the street so far: a raise writes what it adds to it.
                double streetBet = streetActions.Street == Streets.Preflop ? initialState.BBAmount : 0;
                foreach (ActionDataLive action in streetActions.Actions)
                {
                    switch (action.ActionType)
                    {
                        case ActionTypes.Raise:
                            builder.Append($"\n{initialState.GetNickname(action.SeatNmb)}: raises");
                            break;
                        default:
                            // Other types are written as the lowercased enum name plus "s", so
                            // Call becomes "calls" and Check becomes "checks".
                            builder.Append($"\n{initialState.GetNickname(action.SeatNmb)}: {action.ActionType.ToString().ToLower()}s");
                            break;
                    }
                    // Near-zero amounts, as for checks, get no amount written.
                    if (!action.Amount.IsAlmostZero(1e-05))
                    {
                        // For a raise, Amount is the total and streetBet is subtracted to get the
                        // increment. Preflop with a big blind of 2, a raise to 6 writes "$4", then
                        // " to $6".
                        builder.Append($" ${(action.ActionType == ActionTypes.Raise ? action.Amount - streetBet : action.Amount).ToString(CultureInfo.InvariantCulture)}");
                    }
                    // A raise writes the increment and then the total, as "raises $X to $Y".
                    if (action.ActionType == ActionTypes.Raise)
                    {
                        builder.Append($" to ${action.Amount.ToString(CultureInfo.InvariantCulture)}");
                    }
                    // Only bets and raises move the street's highest bet; calls and checks leave
                    // it unchanged.
                    if (action.ActionType == ActionTypes.Raise || action.ActionType == ActionTypes.Bet)
                        streetBet = action.Amount;
                }
            }

            SummaryDataLive summaryData = state.CalculateSummaryData();
            if (!summaryData.UncalledBet.IsAlmostZero(1e-05))
            {
                builder.Append($"\nUncalled bet (${summaryData.UncalledBet.ToString(CultureInfo.InvariantCulture)}) returned to {initialState.GetNickname(summaryData.UncalledBetSeatNmb)}");
            }

            ActionTypes? lastNonFoldAction = state.StreetActions.Last().LastNonFoldAction;

            // A showdown is assumed only when the hand reached the river and the last street's
            // last non-fold action was a call or a check; any other ending is written as an
            // uncontested pot.
            bool isShowdown = state.LastStreet == Streets.River &&
                              (lastNonFoldAction == ActionTypes.Call ||
                               lastNonFoldAction == ActionTypes.Check);

            List<HandWinnerData> winners = state.CalculateWinners();
            // The pot is everything invested minus the returned part. Investments of 10, 10 and 4
            // with 4 uncalled give a pot of 20.
            double potSize = summaryData.Investments.Sum() - summaryData.UncalledBet;

            if (isShowdown)
            {
                builder.Append($"\n*** SHOW DOWN ***");
                foreach (var seat in initialState.Seats)
                {
                    // The hero's cards are not repeated here, since the "Dealt to" line already
                    // shows them.
                    if (seat.PocketCards != null && !seat.IsHero)
                    {
                        builder.Append($"\n{seat.Nickname}: shows [{seat.PocketCards.AbbreviationAhJs.SplitCards(" ")}]");
                    }
                }

                foreach (HandWinnerData winner in winners)
                {
                    builder.Append($"\n{winner.Nickname} collected ${winner.Pot.ToString(CultureInfo.InvariantCulture)} from pot");
                }
            }
            else
            {
                // Without a showdown, the whole pot is written as collected by the seat recorded
                // for the uncalled bet.
                builder.Append($"\n{initialState.GetNickname(summaryData.UncalledBetSeatNmb)} collected ${potSize.ToString(CultureInfo.InvariantCulture)} from pot");
            }

            builder.Append($"\n*** SUMMARY ***");
            builder.Append($"\nTotal pot ${potSize.ToString(CultureInfo.InvariantCulture)} | Rake $0");
            // The board line is written only when a board exists.
            if (board != null)
            {
                builder.Append($"\nBoard [{board.BoardStr.SplitCards(" ")}]");
            }

            foreach (InitialSeatStateLive seat in initialState.Seats)
            {
                // Folded seats get a single "folded" line and nothing else.
                if (state.IsFolded(seat.SeatNmb))
                {
                    builder.Append($"\nSeat {seat.SeatNmb + 1}: {seat.Nickname} folded");
                    continue;
                }

                HandWinnerData seatWinner = winners.FirstOrDefault(x => x.SeatNmb == seat.SeatNmb);
                if (seatWinner == null)
                {
                    // A losing seat is written as mucked only when its cards are known and it is
                    // not the hero; otherwise it gets no summary line.
                    if (seat.PocketCards != null && !seat.IsHero)
                    {
                        builder.Append($"\nSeat {seat.SeatNmb + 1}: {seat.Nickname} mucked [{seat.PocketCards.AbbreviationAhJs.SplitCards(" ")}]");
                    }
                    continue;
                }

                // A winner without cards is written as collecting without showing.
                if (seatWinner.Cards == null)
                {
                    builder.Append($"\nSeat {seat.SeatNmb + 1}: {seat.Nickname} collected (${seatWinner.Pot.ToString(CultureInfo.InvariantCulture)})");
                    continue;
                }

                builder.Append($"\nSeat {seat.SeatNmb + 1}: {seat.Nickname} showed [{seat.PocketCards.AbbreviationAhJs.SplitCards(" ")}]");
                // A showing seat whose pot share is near zero gets no "won" amount.
                if (!seatWinner.Pot.IsAlmostZero(1e-05))
                {
                    builder.Append($" and won (${seatWinner.Pot.ToString(CultureInfo.InvariantCulture)})");
                }
            }

            return builder.ToString();
        }
    }
}
