/*
 * Builds the hand plot's display model from a processed Hand. FromHand first lists the seated
 * players with their stacks and HUD stats. It then replays the hand street by street, tracking
 * each player's total investment and his chips on the current street, so every street gets its
 * starting pot and every action its all-in flag. Each street is kept twice, once with runs of
 * folds collapsed and once expanded, and the showdown or result list closes the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // One played hand as the hand plot tells it: the players, each street with its pot, board
    // and actions, and the showdown or result.
    public class HandPlotInfo
    {
        public string HandHistory;
        public string GameTypeString;
        public int PlayersCount;
        public DateTime DatePlayed;
        public Rooms Room;
        public Currencies Currency;
        public HandPlotGameType GameType;
        /// <summary>
        /// Only players not sitting out, in the hand's order.
        /// </summary>
        public List<PlayerHandPlotInfo> Players = new List<PlayerHandPlotInfo>();

        // Runs of folds are told as one "n folds" in StreetInfos and one by one in
        // ExpandedStreetInfos.
        public List<StreetHandPlotInfo> StreetInfos = new List<StreetHandPlotInfo>();
        public List<StreetHandPlotInfo> ExpandedStreetInfos = new List<StreetHandPlotInfo>();

        public ShowdownHandPlotInfo Showdown;

        /// <summary>
        /// Null when no player is the hero or when his cards are unknown.
        /// </summary>
        public string GetHerosCards()
        {
            return Players.FirstOrDefault(x => x.IsHero)?.PocketCards;
        }

        public PlayerHandPlotInfo GetPlayer(string nickname)
        {
            return Players.FirstOrDefault(x => x.Nickname == nickname);
        }

        // Walks the hand as Hand.Process does, blinds and antes first. A street is told when it
        // has actions or the board reached it (the board of an all-in is run out without any).
        public static HandPlotInfo FromHand(Hand hand)
        {
            var seated = hand.Players.Where(x => !x.IsSittingOut).ToList();
            // The currency comes from the settings, not the hand, and is also used for the game
            // type string.
            var currency = ConfigCurrencies.I.MainCurrency;
            var info = new HandPlotInfo
            {
                HandHistory = hand.HHString,
                GameTypeString = GetGameTypeString(hand, currency),
                PlayersCount = seated.Count,
                DatePlayed = hand.DatePlayed,
                Room = hand.Room,
                Currency = currency,
                GameType = new HandPlotGameType { IsZoom = hand.IsZoom, TableSize = hand.TableSize, BBAmount = hand.BBAmount },
                Players = seated.Select(x => new PlayerHandPlotInfo
                {
                    Position = x.Position,
                    Nickname = x.Nickname,
                    IsHero = x.IsHero,
                    PocketCards = x.PocketCards?.AbbreviationAhJs,
                    Stacksize = x.InitialStacksize,
                    StacksizeInBb = x.InitialStacksize / hand.BBAmount,
                    Vpip = GetStatValue(x, hand.Room, "VPIP"),
                    Pfr = GetStatValue(x, hand.Room, "PFR")
                }).ToList()
            };

            // Both maps and the fold set cover every player, including sitting-out ones, so a
            // lookup by any player of the hand never misses. Sitting-out players start as folded,
            // which keeps them out of PlayersCount.
            var invested = hand.Players.ToDictionary(x => x, x => 0d);
            var onStreet = hand.Players.ToDictionary(x => x, x => 0d);
            var folded = new HashSet<PlayerInHand>(hand.Players.Where(x => x.IsSittingOut));
            foreach (var player in seated)
            {
                // A straddle counts as two big blinds. Blind plus ante is capped at the stack, and
                // the ante goes into the pot but not into the street total that calls must match.
                // For example, an ante of 0.1, a big blind of 1 and a 0.5 stack give 0.5 invested
                // and 0.4 on the street.
                double blind = player.PostedStraddle ? 2 * hand.BBAmount
                    : player.PostedBigBlindFirst ? hand.BBAmount
                    : player.PostedSmallBlindFirst ? hand.SBAmount : 0;
                invested[player] = Math.Min(hand.Ante + blind, player.InitialStacksize);
                onStreet[player] = Math.Max(invested[player] - hand.Ante, 0);
            }

            string board = hand.Board ?? string.Empty;
            foreach (Streets street in Enum.GetValues(typeof(Streets)))
            {
                var streetData = hand.StreetDatas.FirstOrDefault(x => x.Street == street);
                // The board has two characters per card, and the street's integer value is taken
                // as its card count.
                int boardLength = street == Streets.Preflop ? 0 : 2 * (int)street;
                // Preflop is told only when it has data. A later street is told when it has
                // actions or when the board reached it.
                if (streetData == null && (street == Streets.Preflop || board.Length < boardLength))
                    continue;

                // Preflop keeps the blinds already on the street, while later streets start from
                // zero.
                if (street != Streets.Preflop)
                {
                    foreach (var player in hand.Players)
                        onStreet[player] = 0;
                }

                double pot = invested.Values.Sum();
                var streetInfo = new StreetHandPlotInfo
                {
                    Street = street,
                    Pot = pot,
                    PotInBb = pot / hand.BBAmount,
                    PlayersCount = hand.Players.Count(x => !folded.Contains(x)),
                    Board = board.Substring(0, Math.Min(boardLength, board.Length))
                };
                var allActions = new List<IActionHandPlotInfo>();

                // A street reached only by the board has no data, so it gets no actions.
                foreach (var action in streetData?.Actions ?? new List<ActionInHand>())
                {
                    var player = hand.FindPlayer(action.Nickname);
                    double behind = player.InitialStacksize - invested[player];
                    // A call matches the largest street total, and a bet or raise goes up to its
                    // Amount as a street total; both are capped at what is behind. Other actions
                    // add nothing. With 3 the most on the street, 1 already in from this player
                    // and 10 behind, a call adds 2 and a raise to 9 adds 8.
                    double added = action.Type == ActionTypes.Call ? Math.Min(onStreet.Values.Max() - onStreet[player], behind)
                        : action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise ? Math.Min(action.Amount - onStreet[player], behind)
                        : 0;
                    invested[player] += added;
                    onStreet[player] += added;
                    if (action.Type == ActionTypes.Fold)
                        folded.Add(player);

                    // An action is all-in when it put in everything that was behind. A check or a
                    // fold never counts as all-in.
                    var single = new SingleActionHandPlotInfo
                    {
                        Nickname = action.Nickname,
                        Amount = action.Amount,
                        IsAllin = added > 0 && added >= behind,
                        Type = action.Type
                    };
                    allActions.Add(single);
                    // The raw list keeps every action for ExpandedStreetInfos, while the street's
                    // own list collapses the folds.
                    AddCollapsingFolds(streetInfo.Actions, single);
                }

                info.StreetInfos.Add(streetInfo);
                // A copy of the street carrying the uncollapsed actions, with every other value
                // the same.
                info.ExpandedStreetInfos.Add(streetInfo.WithActions(allActions));
            }

            bool hasShowdown = hand.HasShowDown;
            // With a showdown, the list holds those who went to it. Without one, it holds those
            // whose result is not almost zero. Winners sort first, and a hand value needs known
            // cards plus at least a flop on the board.
            info.Showdown = new ShowdownHandPlotInfo
            {
                HasShowdown = hasShowdown,
                PlayerResults = seated
                    .Where(x => hasShowdown ? x.WentToSd : !x.AmountWonInHand.IsAlmostZero())
                    .OrderByDescending(x => x.IsWinner)
                    .Select(x => new PlayerResultHandPlotInfo
                    {
                        Nickname = x.Nickname,
                        PocketCards = x.PocketCards?.AbbreviationAhJs,
                        HandValue = x.PocketCards != null && board.Length >= 6
                            ? HandValueEvaluator.GetPokerHand(x.PocketCards.ListCards.Concat(board.ReadCards()).ToList())
                            : (PokerHands?)null,
                        IsWinner = x.IsWinner,
                        AmountWon = x.AmountWonInHand
                    }).ToList()
            };

            return info;
        }

        // The stat of that name in the game type the HUD shows: a filter's value, or an expression
        // stat evaluated over the player's statistics as its HUD cell shows it; 0 while there is
        // none.
        private static double GetStatValue(PlayerInHand player, Rooms room, string statName)
        {
            // Uses the game type last shown in the HUD, falling back to the first configured one.
            // With neither, the stat is 0.
            var gameType = ConfigGameTypes.I.PreviousGameTypesInHud.FirstOrDefault() ?? ConfigGameTypes.I.GameTypes.FirstOrDefault();
            if (gameType == null)
                return 0;

            // The data may be null. In that case, or when the filter has no stat data, the value
            // is 0.
            var data = Workflow.Get<PsdCache>().GetPsd(player.Nickname.ToNicknameRoom(room)).GetGameTypeDataFull(gameType.Id);
            // A filter with this name wins over an expression stat with the same name.
            var filter = Workflow.Get<Repository<Filter>>().ListObjects.FirstOrDefault(x => x.Name == statName);
            if (filter != null)
                return data?.GetStatData(filter.Id)?.StatValueDouble() ?? 0;

            var expressionStat = Workflow.Get<Repository<ExpressionStat>>().ListObjects.FirstOrDefault(x => x.Name == statName);
            // An evaluation that gives anything but a double, null included, counts as 0.
            return expressionStat == null ? 0 : ExpressionHelper.TryEvaluate(expressionStat.Expression, data) as double? ?? 0;
        }

        // A fold after a fold joins it: two folds in a row become "2 folds".
        private static void AddCollapsingFolds(IList<IActionHandPlotInfo> actions, SingleActionHandPlotInfo action)
        {
            // Three folds in a row play out like this: the first is added, the second replaces it
            // with a count of 2, and the third raises the count to 3. A fold after any other
            // action starts a new run.
            var last = actions.LastOrDefault();
            if (action.Type == ActionTypes.Fold && last is MultipleFoldsActionHandPlotInfo folds)
                folds.FoldsCount++;
            else if (action.Type == ActionTypes.Fold && last is SingleActionHandPlotInfo single && single.Type == ActionTypes.Fold)
                actions[actions.Count - 1] = new MultipleFoldsActionHandPlotInfo { FoldsCount = 2 };
            else
                actions.Add(action);
        }

        // E.g. "NL Hold'em $0.5/$1" or "PL Omaha 50/100, tournament".
        private static string GetGameTypeString(Hand hand, Currencies currency)
        {
            string limit = hand.IsLimit ? "Limit" : hand.IsPotLimit ? "PL" : "NL";
            // Tournaments get no currency sign. Both blinds are rounded to two decimals and
            // written with the invariant culture.
            string sign = hand.IsTourney ? null : currency.ToAbbreviation();
            return $"{limit} {(hand.IsOmaha ? "Omaha" : "Hold'em")} {sign}{hand.SBAmount.Rounded(2).ToInvariantString()}/{sign}{hand.BBAmount.Rounded(2).ToInvariantString()}{(hand.IsTourney ? ", tournament" : null)}";
        }
    }

    public class HandPlotGameType
    {
        public bool IsZoom;
        public int TableSize;
        public double BBAmount;
    }

    /// <summary>
    /// Vpip and Pfr are 0 when the stat is unknown.
    /// </summary>
    public class PlayerHandPlotInfo
    {
        public Positions Position;
        public string Nickname;
        public bool IsHero;
        public string PocketCards;
        public double Stacksize;
        public double StacksizeInBb;
        public double Vpip;
        public double Pfr;
    }

    public class StreetHandPlotInfo
    {
        public Streets Street;

        // The pot as the street begins.
        public double Pot;
        public double PotInBb;

        // Players still in the hand as the street begins.
        public int PlayersCount;

        // The board as it stands on the street; empty preflop.
        public string Board;
        /// <summary>
        /// Holds single actions and, in StreetInfos, fold counts.
        /// </summary>
        public IList<IActionHandPlotInfo> Actions = new List<IActionHandPlotInfo>();

        /// <summary>
        /// A shallow copy that differs only in its action list.
        /// </summary>
        public StreetHandPlotInfo WithActions(IList<IActionHandPlotInfo> actions)
        {
            var copy = (StreetHandPlotInfo)MemberwiseClone();
            copy.Actions = actions;
            return copy;
        }
    }

    /// <summary>
    /// Marks the two kinds of entry a street's action list can hold.
    /// </summary>
    public interface IActionHandPlotInfo
    {
    }

    public class SingleActionHandPlotInfo : IActionHandPlotInfo
    {
        public string Nickname;

        // Chips put in by a call; the street total of a bet or raise.
        public double Amount;
        public bool IsAllin;
        public ActionTypes Type;
    }

    public class MultipleFoldsActionHandPlotInfo : IActionHandPlotInfo
    {
        /// <summary>
        /// Always 2 or more, since a single fold stays a SingleActionHandPlotInfo.
        /// </summary>
        public int FoldsCount;
    }

    public class ShowdownHandPlotInfo
    {
        public bool HasShowdown;

        // The players at the showdown, or without one those who won or lost chips; winners first.
        public IList<PlayerResultHandPlotInfo> PlayerResults;
    }

    public class PlayerResultHandPlotInfo
    {
        public string Nickname;
        public string PocketCards;
        public PokerHands? HandValue;
        public bool IsWinner;

        // What the player won less what he put in; negative for a loss.
        public double AmountWon;

        public bool HasKnownCards => PocketCards != null;
    }
}
