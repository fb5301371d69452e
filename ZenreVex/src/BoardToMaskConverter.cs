/*
 * Turns a Board into three independent flag masks, one per street, by OR-ing enum flags for card
 * ranks, pairing pattern, suit pattern and connectedness read from the Board's properties. Each
 * Get*Mask method is static, keeps no state and can be called in any order. Each returns the empty
 * mask 0 when the board has no cards on its street. Rank switches give ranks from the top down to
 * 8 their own flag and send any other rank to a shared 7-2 flag. GetTurnMask also uses the private
 * IsWheelRank helper to treat an ace with 2 to 5 as a connected board.
 */
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;

namespace ZenreVex
{
    /// <summary>
    /// Stateless converter; it has only static members, so it is used without an instance.
    /// </summary>
    public class BoardToMaskConverter
    {
        /// <summary>
        /// Builds a FlopBoard mask from one high-card flag, optional second- and third-card flags,
        /// an optional trips or paired flag, exactly one suit flag, and zero or more gap flags.
        /// </summary>
        public static FlopBoard GetFlopMask(Board board)
        {
            // With no flop cards the empty mask is returned before any card property is read.
            if (board.IsEmptyOnStreet(Streets.Flop))
            {
                return 0;
            }

            FlopBoard flopMask = 0;

            // Ranks 14 (ace) to 8 each get their own flag, and the default sends every other rank
            // to HighCard72.
            switch (board.FlopHighCard.Rank)
            {
                case 14:
                    flopMask |= FlopBoard.HighCardA;
                    break;
                case 13:
                    flopMask |= FlopBoard.HighCardK;
                    break;
                case 12:
                    flopMask |= FlopBoard.HighCardQ;
                    break;
                case 11:
                    flopMask |= FlopBoard.HighCardJ;
                    break;
                case 10:
                    flopMask |= FlopBoard.HighCardT;
                    break;
                case 9:
                    flopMask |= FlopBoard.HighCard9;
                    break;
                case 8:
                    flopMask |= FlopBoard.HighCard8;
                    break;
                default:
                    flopMask |= FlopBoard.HighCard72;
                    break;
            }

            // The second card can be null, and then no second-card flag is added. Its switch lists
            // ranks 13 to 8 and sends anything else to SecondCard72.
            if (board.FlopSecondCard != null)
            {
                switch (board.FlopSecondCard.Rank)
                {
                    case 13:
                        flopMask |= FlopBoard.SecondCardK;
                        break;
                    case 12:
                        flopMask |= FlopBoard.SecondCardQ;
                        break;
                    case 11:
                        flopMask |= FlopBoard.SecondCardJ;
                        break;
                    case 10:
                        flopMask |= FlopBoard.SecondCardT;
                        break;
                    case 9:
                        flopMask |= FlopBoard.SecondCard9;
                        break;
                    case 8:
                        flopMask |= FlopBoard.SecondCard8;
                        break;
                    default:
                        flopMask |= FlopBoard.SecondCard72;
                        break;
                }
            }

            // Same null guard for the third card, whose switch lists ranks 12 to 8 and sends
            // anything else to ThirdCard72.
            if (board.FlopThirdCard != null)
            {
                switch (board.FlopThirdCard.Rank)
                {
                    case 12:
                        flopMask |= FlopBoard.ThirdCardQ;
                        break;
                    case 11:
                        flopMask |= FlopBoard.ThirdCardJ;
                        break;
                    case 10:
                        flopMask |= FlopBoard.ThirdCardT;
                        break;
                    case 9:
                        flopMask |= FlopBoard.ThirdCard9;
                        break;
                    case 8:
                        flopMask |= FlopBoard.ThirdCard8;
                        break;
                    default:
                        flopMask |= FlopBoard.ThirdCard72;
                        break;
                }
            }

            // These out values are assigned by IsFlopPaired and are read only inside its branch.
            int fromCard;
            int toCard;
            // Trips are tested first, so a flop with three of a kind gets ThreeOnBoard and never
            // also a paired flag.
            if (board.IsFlopXXX)
            {
                flopMask |= FlopBoard.ThreeOnBoard;
            }
            else if (board.IsFlopPaired(out fromCard, out toCard))
            {
                // Equal values count as above, so fromCard 7 and toCard 7 add
                // BoardPairedAboveThirdCard.
                if (fromCard >= toCard)
                {
                    flopMask |= FlopBoard.BoardPairedAboveThirdCard;
                }
                else
                {
                    flopMask |= FlopBoard.BoardPairedBelowThirdCard;
                }
            }

            // The three suit flags are exclusive, so every non-empty flop gets exactly one.
            // Three-suited is tested before two-suited so a monotone flop is not also tagged as
            // two-suited.
            if (board.IsFlop3f)
            {
                flopMask |= FlopBoard.AllThreeCardsOfOneSuit;
            }
            else if (board.IsFlop2f)
            {
                flopMask |= FlopBoard.ExactlyTwoCardsOfOneSuit;
            }
            else
            {
                flopMask |= FlopBoard.AllThreeCardsOfDifferrentSuit;
            }

            int gapFlop1 = board.GapFlop1;
            int gapFlop2 = board.GapFlop2;
            // Both gaps zero means no connectedness flag applies, so the mask built so far, with
            // its rank, pairing and suit flags, is returned.
            if (gapFlop1 == 0 && gapFlop2 == 0)
            {
                return flopMask;
            }

            // The gap checks below are separate ifs, so several can hold at once. Gaps 1 and 1 add
            // AllThreeCardsInARow plus AnyTwoCardsAreConnected, and gaps 2 and 1 add
            // CardsAreInARow1Gap, AnyTwoCardsAreConnected and TwoCardsAreGapped.
            if (gapFlop1 == 1 && gapFlop2 == 1)
            {
                flopMask |= FlopBoard.AllThreeCardsInARow;
            }
            if ((gapFlop1 == 1 && gapFlop2 == 2) || (gapFlop1 == 2 && gapFlop2 == 1))
            {
                flopMask |= FlopBoard.CardsAreInARow1Gap;
            }
            // Total spread of four splits three ways: gaps 1 and 3, 3 and 1, or 2 and 2. Gaps 2
            // and 2 also pick up TwoCardsAreGapped below, but not AnyTwoCardsAreConnected.
            if ((gapFlop1 == 1 && gapFlop2 == 3) || (gapFlop1 == 3 && gapFlop2 == 1) || (gapFlop1 == 2 && gapFlop2 == 2))
            {
                flopMask |= FlopBoard.CardsAreInARow2Gap;
            }
            if (gapFlop1 == 1 || gapFlop2 == 1)
            {
                flopMask |= FlopBoard.AnyTwoCardsAreConnected;
            }
            if (gapFlop1 == 2 || gapFlop2 == 2)
            {
                flopMask |= FlopBoard.TwoCardsAreGapped;
            }

            return flopMask;
        }

        /// <summary>
        /// Builds a TurnBoard mask from one pairing-pattern flag, the turn card's rank, an optional
        /// overcard flag, the high and second card ranks, suit flags and straight-related flags.
        /// </summary>
        public static TurnBoard GetTurnMask(Board board)
        {
            if (board.IsEmptyOnStreet(Streets.Turn))
            {
                return 0;
            }

            TurnBoard turnMask = 0;
            int turnCardRank;

            // The pairing patterns are tested as an else-if chain, so at most one is set. When
            // none of the four properties holds, no pattern flag is added.
            if (board.IsTurnXXYZ)
            {
                turnMask |= TurnBoard.xxyz;
            }
            else if (board.IsTurnXXYY)
            {
                turnMask |= TurnBoard.xxyy;
            }
            else if (board.IsTurnXXXY)
            {
                turnMask |= TurnBoard.xxxy;
            }
            else if (board.IsTurnXXXX)
            {
                turnMask |= TurnBoard.xxxx;
            }

            // This switch uses the turn card's own rank. The one below uses TurnHighCard's rank,
            // and the two share the same ace-to-8 buckets.
            turnCardRank = board.TurnCard.Rank;
            switch (turnCardRank)
            {
                case 14:
                    turnMask |= TurnBoard.TurnCardA;
                    break;
                case 13:
                    turnMask |= TurnBoard.TurnCardK;
                    break;
                case 12:
                    turnMask |= TurnBoard.TurnCardQ;
                    break;
                case 11:
                    turnMask |= TurnBoard.TurnCardJ;
                    break;
                case 10:
                    turnMask |= TurnBoard.TurnCardT;
                    break;
                case 9:
                    turnMask |= TurnBoard.TurnCard9;
                    break;
                case 8:
                    turnMask |= TurnBoard.TurnCard8;
                    break;
                default:
                    turnMask |= TurnBoard.TurnCard72;
                    break;
            }
            // Set on its own, alongside whatever rank flag the turn card got.
            if (board.IsTurnOverCard)
            {
                turnMask |= TurnBoard.TurnIsAnOverCard;
            }

            turnCardRank = board.TurnHighCard.Rank;
            switch (turnCardRank)
            {
                case 14:
                    turnMask |= TurnBoard.HighCardA;
                    break;
                case 13:
                    turnMask |= TurnBoard.HighCardK;
                    break;
                case 12:
                    turnMask |= TurnBoard.HighCardQ;
                    break;
                case 11:
                    turnMask |= TurnBoard.HighCardJ;
                    break;
                case 10:
                    turnMask |= TurnBoard.HighCardT;
                    break;
                case 9:
                    turnMask |= TurnBoard.HighCard9;
                    break;
                case 8:
                    turnMask |= TurnBoard.HighCard8;
                    break;
                default:
                    turnMask |= TurnBoard.HighCard72;
                    break;
            }

            // As on the flop, a null second card adds no second-card flag. Its switch starts at 13
            // and sends unlisted ranks to SecondCard72.
            if (board.TurnSecondCard != null)
            {
                turnCardRank = board.TurnSecondCard.Rank;
                switch (turnCardRank)
                {
                    case 13:
                        turnMask |= TurnBoard.SecondCardK;
                        break;
                    case 12:
                        turnMask |= TurnBoard.SecondCardQ;
                        break;
                    case 11:
                        turnMask |= TurnBoard.SecondCardJ;
                        break;
                    case 10:
                        turnMask |= TurnBoard.SecondCardT;
                        break;
                    case 9:
                        turnMask |= TurnBoard.SecondCard9;
                        break;
                    case 8:
                        turnMask |= TurnBoard.SecondCard8;
                        break;
                    default:
                        turnMask |= TurnBoard.SecondCard72;
                        break;
                }
            }

            // At most one suit flag is set. TurnIsTheThirdCardOfSuit needs the flop to have been
            // two-suited and the four-card board three-suited. A board that is none of the three
            // cases gets no suit flag.
            if (board.IsTurnBoard4f)
            {
                turnMask |= TurnBoard.AllFourCardsOfOneSuit;
            }
            else if (board.IsFlop2f && board.IsTurnBoard3f)
            {
                turnMask |= TurnBoard.TurnIsTheThirdCardOfSuit;
            }
            else if (board.IsTurnBoardRainbow)
            {
                turnMask |= TurnBoard.FourDifferentSuitOnBoard;
            }

            // Tested on its own, so it can be set together with the gap flags below.
            if (board.IsTurnBoard4s)
            {
                turnMask |= TurnBoard.AllFourCardsInRow;
            }

            int minNonZeroGapTurn = board.MinNonZeroGapTurn;
            // A minimum gap of 0 means no nonzero gap, so it is excluded. Otherwise a smallest gap
            // of 1 or 2 sets the flag. The second clause catches ace-low boards: ranks 14, 2, 3, 5
            // are all wheel ranks and distinct, so the flag is set whatever the gaps are, while
            // 14, 14, 2, 3 fails the distinct test.
            if ((minNonZeroGapTurn != 0 && minNonZeroGapTurn <= 2)
                || (board.TurnBoardCards.All(IsWheelRank)
                    && board.TurnBoardCards.Select(card => card.Rank).ToList().IsDistinct()))
            {
                turnMask |= TurnBoard.AtLeast2CardsWith1Gap;
            }

            if (board.IsTurnBoardInARowWith1Gap)
            {
                turnMask |= TurnBoard.AllFourCardsInRowWithGap;
            }

            return turnMask;
        }

        /// <summary>
        /// Builds a RiverBoard mask from one pairing pattern, an overcard flag, the river card,
        /// high and second card ranks, flush flags and straight flags.
        /// </summary>
        public static RiverBoard GetRiverMask(Board board)
        {
            if (board.IsEmptyOnStreet(Streets.River))
            {
                return 0;
            }

            RiverBoard riverMask = 0;

            // Pairing patterns form an else-if chain, so at most one flag is set, and none if no
            // property holds.
            if (board.IsRiverXXYYZ)
            {
                riverMask |= RiverBoard.xxyyz;
            }
            else if (board.IsRiverXXXYZ)
            {
                riverMask |= RiverBoard.xxxyz;
            }
            else if (board.IsRiverXXXYY)
            {
                riverMask |= RiverBoard.xxxyy;
            }
            else if (board.IsRiverXXXXY)
            {
                riverMask |= RiverBoard.xxxxy;
            }

            if (board.IsRiverOvercard)
            {
                riverMask |= RiverBoard.RiverIsOvercard;
            }

            // Rank of the river card itself, bucketed like the other rank switches with ranks
            // below 8 sharing RiverCard72.
            switch (board.RiverCard.Rank)
            {
                case 14:
                    riverMask |= RiverBoard.RiverCardA;
                    break;
                case 13:
                    riverMask |= RiverBoard.RiverCardK;
                    break;
                case 12:
                    riverMask |= RiverBoard.RiverCardQ;
                    break;
                case 11:
                    riverMask |= RiverBoard.RiverCardJ;
                    break;
                case 10:
                    riverMask |= RiverBoard.RiverCardT;
                    break;
                case 9:
                    riverMask |= RiverBoard.RiverCard9;
                    break;
                case 8:
                    riverMask |= RiverBoard.RiverCard8;
                    break;
                default:
                    riverMask |= RiverBoard.RiverCard72;
                    break;
            }

            // Rank of RiverHighCard, using the same buckets with HighCard72 for any rank not
            // listed.
            switch (board.RiverHighCard.Rank)
            {
                case 14:
                    riverMask |= RiverBoard.HighCardA;
                    break;
                case 13:
                    riverMask |= RiverBoard.HighCardK;
                    break;
                case 12:
                    riverMask |= RiverBoard.HighCardQ;
                    break;
                case 11:
                    riverMask |= RiverBoard.HighCardJ;
                    break;
                case 10:
                    riverMask |= RiverBoard.HighCardT;
                    break;
                case 9:
                    riverMask |= RiverBoard.HighCard9;
                    break;
                case 8:
                    riverMask |= RiverBoard.HighCard8;
                    break;
                default:
                    riverMask |= RiverBoard.HighCard72;
                    break;
            }

            // The second card's switch starts at 13, and unlisted ranks go to SecondCard72.
            switch (board.RiverSecondCard.Rank)
            {
                case 13:
                    riverMask |= RiverBoard.SecondCardK;
                    break;
                case 12:
                    riverMask |= RiverBoard.SecondCardQ;
                    break;
                case 11:
                    riverMask |= RiverBoard.SecondCardJ;
                    break;
                case 10:
                    riverMask |= RiverBoard.SecondCardT;
                    break;
                case 9:
                    riverMask |= RiverBoard.SecondCard9;
                    break;
                case 8:
                    riverMask |= RiverBoard.SecondCard8;
                    break;
                default:
                    riverMask |= RiverBoard.SecondCard72;
                    break;
            }

            // The five-suited and four-suited tests are separate ifs, so if both properties are
            // true both flags are set.
            if (board.IsRiverBoard5f)
            {
                riverMask |= RiverBoard.FiveFlushCardOnBoard;
            }
            if (board.IsRiverBoard4f)
            {
                riverMask |= RiverBoard.FourFlushCardsOnBoard;
            }
            // ThirdCardToFlush is added only when the flop or turn was two-suited, the four-card
            // turn board was not yet three-suited, and the river board is three-suited.
            if ((board.IsFlop2f || board.IsTurn2f) && !board.IsTurnBoard3f)
            {
                if (board.IsRiverBoard3f)
                {
                    riverMask |= RiverBoard.ThirdCardToFlush;
                }
            }

            // The straight flags are independent ifs and can combine, for example StraightOnBoard
            // with FourCardsInARow.
            if (board.IsRiver5s)
            {
                riverMask |= RiverBoard.StraightOnBoard;
            }
            if (board.IsRiverBoardInARowWith1Gap)
            {
                riverMask |= RiverBoard.FourCardInRowWith1Gap;
            }
            if (board.IsRiverBoard4s)
            {
                riverMask |= RiverBoard.FourCardsInARow;
            }

            return riverMask;
        }

        /// <summary>
        /// True for 14, 5, 4, 3 and 2, with the ace counted as a low card. GetTurnMask uses it so
        /// that an ace-low run counts as connected.
        /// </summary>
        private static bool IsWheelRank(Card card)
        {
            return card.Rank == 14 || card.Rank == 5 || card.Rank == 4 || card.Rank == 3 || card.Rank == 2;
        }
    }
}
