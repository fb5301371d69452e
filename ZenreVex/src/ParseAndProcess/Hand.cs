using System;
using System.Collections.Generic;
using System.Linq;
using CalsaLiaLive.LiveActions;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    // A hand as read: the players with their stacks and posted blinds, the streets with their
    // actions in order, the board and the game. Process adds the measures of every action.
    public class Hand
    {
        // An action that leaves less than this share of the effective stack behind counts as
        // all-in: what is left is committed anyway.
        private const double AlmostAllinShare = 0.05;

        // Fixed-limit betting stops at a bet and three raises on a street.
        private const int LimitBetsCap = 4;

        public List<PlayerInHand> Players = new List<PlayerInHand>();
        public List<StreetData> StreetDatas { get; set; } = new List<StreetData>();

        // The community cards, e.g. "AhKs7d2c".
        public string Board;

        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public int TableSize;

        public bool IsTourney;
        public bool IsLimit;
        public bool IsPotLimit;
        public bool IsCap;
        public bool IsOmaha;
        public bool IsZoom;

        // A hand the HUD built from the poker client's messages while it is played, and the
        // messages it was last built from.
        public bool IsDynamic;
        public DynamicMessagesSequence DynamicMessage { get; set; }

        // The table window and its title (null when the title is not this hand's).
        public IntPtr TableHwnd { get; set; }
        public string TableTitle;

        // The hand's identity: a room numbers its hands, and no two of its hands share a number.
        public Rooms Room;
        public long GameNumber;
        public DateTime DatePlayed;

        // The table's name as the room writes it; the HUD finds the table window by it.
        public string TableName;

        // The row of the stored hand in the database; 0 until the import stores it.
        public int IdInDatabase;

        // All that went into the pot and was matched, known once Process has run.
        public double FinalPotSize;

        public bool HasHero;
        public string Heroname;

        public PlayerInHand HeroPlayer => Players.FirstOrDefault(player => player.IsHero);

        // The player whose nickname is the hero's name set for the room.
        public PlayerInHand HeroPlayerByConfig
        {
            get
            {
                var heroname = ConfigRooms.I.GetHeroname(Room) ?? ConfigHeronames.I.GetSingleHeroname(Room);
                return Players.FirstOrDefault(player => player.Nickname == heroname);
            }
        }

        public PlayerInHand HeroPlayerSitOuted => HeroPlayer != null && HeroPlayer.IsSittingOut ? HeroPlayer : null;

        // A hand from a live feed, and one whose live data is not yet confirmed.
        public bool IsLive;
        public bool IsLiveUnverified;

        // A table where players have no lasting nicknames.
        public bool IsAnonimousTable;

        public TournamentInfo TournamentInfo;

        // The hand history text, where the hand was read from one.
        public string HHString;
        public string HH => HHString ?? string.Empty;

        // Nothing but the blinds and antes has happened yet.
        public bool IsInInitialState => !GetAllActions().Any();

        public ActionInHand LastAction => GetAllActions().LastOrDefault();

        // Preflop the player after the biggest blind acts first.
        public PlayerInHand FirstPlayerToAct
        {
            get
            {
                var seats = Players.OrderBy(x => x.SeatNmb).ToList();
                var opener = seats.FirstOrDefault(x => x.PostedStraddle) ?? seats.FirstOrDefault(x => x.PostedBigBlindFirst);
                int start = opener == null ? -1 : seats.IndexOf(opener);
                return Enumerable.Range(1, seats.Count).Select(k => seats[(start + k + seats.Count) % seats.Count]).FirstOrDefault(x => !x.IsSittingOut);
            }
        }

        public bool IsLastActionHerosFold() => LastAction != null && LastAction.Type == ActionTypes.Fold && LastAction.Nickname == HeroPlayer?.Nickname;

        public bool HasStraddle => Players.Any(player => player.PostedStraddle);

        public PlayerInHand PlayerOnStraddle => Players.FirstOrDefault(player => player.PostedStraddle);

        public int ActivePlayersCount => Players.Count(player => !player.IsSittingOut);

        public int PlayersLeftCount => Players.Count(player => !player.IsSittingOut && !player.IsFolded);

        // The chips on the table in big blinds.
        public double Chipsum => Players.Where(player => !player.IsSittingOut).Sum(player => player.InitialStacksize) / BBAmount;

        // Set by Process: the players who will have chips in the next hand.
        public int EstimatedActivePlayersCountInNextHand;

        // The chips of one orbit of blinds and antes: the unit of the "in M" measures. Players
        // sitting out pay no ante.
        public double M => SBAmount + BBAmount + Ante * Players.Count(player => !player.IsSittingOut);

        // Two or more players were still in the hand when it ended.
        public bool HasShowDown => Players.Count - GetAllActions().Count(x => x.Type == ActionTypes.Fold) >= 2;

        public IEnumerable<ActionInHand> GetAllActions() => StreetDatas.SelectMany(x => x.Actions);

        public PlayerInHand FindPlayer(string nickname) => Players.FirstOrDefault(x => x.Nickname == nickname);

        public PlayerInHand GetPlayer(int seatNmb) => Players.First(x => x.SeatNmb == seatNmb);

        // A PokerMaster hand as the live capture starts it: the table, blinds and seats, before
        // any street.
        public static Hand FromStartHandLive(StartHandLive start)
        {
            var hand = new Hand
            {
                IsLive = true,
                Room = Rooms.PokerMaster,
                GameNumber = start.GameNumber,
                DatePlayed = start.Date,
                TableName = start.TableName,
                TableSize = start.TableSize,
                SBAmount = start.SBAmount,
                BBAmount = start.BBAmount,
                Ante = start.Ante,
                IsTourney = start.IsTourney,
                IsOmaha = start.IsOmaha,
                HasHero = start.HasHero,
                Heroname = start.Seats.FirstOrDefault(x => x.IsHero)?.Nickname
            };
            hand.Players = start.Seats.Select(x => new PlayerInHand(hand)
            {
                SeatNmb = x.SeatNmb,
                Nickname = x.Nickname,
                InitialStacksize = x.Stacksize,
                IsHero = x.IsHero,
                IsDealer = x.IsDealer,
                PostedSmallBlindFirst = x.PostedSmallBlind,
                PostedBigBlindFirst = x.PostedBigBlind,
                PostedStraddle = x.PostedStraddle,
                PocketCards = x.PocketCards == null ? null : new PocketCards(x.PocketCards)
            }).ToList();
            hand.SetPositions();
            return hand;
        }

        // Counting back from the big blind in seat order, each seat takes the next position bit
        // (BB, SB, BTN, CO, ...); the straddler is Straddle.
        private void SetPositions()
        {
            var seats = Players.OrderBy(x => x.SeatNmb).ToList();
            var bb = seats.FindIndex(x => x.PostedBigBlindFirst);
            if (bb < 0)
                return;
            for (var distance = 0; distance < seats.Count; distance++)
            {
                var player = seats[(bb - distance + seats.Count) % seats.Count];
                player.Position = player.PostedStraddle ? Positions.Straddle : (Positions)(1 << distance);
            }
        }

        // Walks the streets in order, keeping what each player has put in, and fills each action's
        // measures as they stood just before it.
        public void Process(IRegHelper regHelper)
        {
            SetInitialStacks();
            var invested = new Dictionary<PlayerInHand, double>();
            var onStreet = new Dictionary<PlayerInHand, double>();
            // A player sitting out takes no part: posts nothing and is nobody's opponent.
            var folded = new HashSet<PlayerInHand>(Players.Where(player => player.IsSittingOut));

            // A straddle is a voluntary third blind of two big blinds.
            foreach (var player in Players)
            {
                double blind = player.PostedStraddle ? 2 * BBAmount
                    : player.PostedBigBlindFirst ? BBAmount
                    : player.PostedSmallBlindFirst ? SBAmount : 0;
                invested[player] = player.IsSittingOut ? 0 : Math.Min(Ante + blind, player.InitialStacksize);
                onStreet[player] = Math.Max(invested[player] - Ante, 0);
            }

            foreach (var streetData in StreetDatas)
            {
                bool isPreflop = streetData.Street == Streets.Preflop;
                if (!isPreflop)
                {
                    foreach (var player in Players)
                        onStreet[player] = 0;
                }

                // Preflop the biggest blind stands as the first bet and sets the least raise.
                int betsCount = isPreflop ? 1 : 0;
                double lastRaiseSize = isPreflop ? onStreet.Values.Max() : BBAmount;
                double betUnit = streetData.Street >= Streets.Turn ? 2 * BBAmount : BBAmount;
                ActionInHand previous = null;
                var acted = new HashSet<PlayerInHand>();

                foreach (var action in streetData.Actions)
                {
                    var player = Players.First(x => x.Nickname == action.Nickname);
                    var others = Players.Where(x => x != player && !folded.Contains(x)).ToList();
                    double behind = player.InitialStacksize - invested[player];
                    double toMatch = onStreet.Values.Max();
                    double pot = invested.Values.Sum();
                    double allinTo = onStreet[player] + behind;

                    action.Street = streetData.Street;
                    action.PreviousNonFoldAction = previous;
                    action.AmountToCall = Math.Min(toMatch - onStreet[player], behind);
                    action.EffStacksize = Math.Max(Math.Min(player.InitialStacksize,
                        others.Select(x => x.InitialStacksize).DefaultIfEmpty(0).Max()) - invested[player], 0);
                    action.EffPotBeforeAction = invested.Values.Sum(x => Math.Min(x, player.InitialStacksize));

                    double added = action.Type == ActionTypes.Call ? action.AmountToCall
                        : action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise ? Math.Min(action.Amount - onStreet[player], behind)
                        : 0;
                    double prevAmount = previous?.Amount ?? 0;
                    double amountEff = Math.Min(action.Amount, onStreet[player] + action.EffStacksize);

                    action.EffStacksizeInBB = action.EffStacksize / BBAmount;
                    action.EffStacksizeInM = action.EffStacksize / M;
                    action.EffStacksizeToPrevAction = prevAmount > 0 ? action.EffStacksize / prevAmount : 0;
                    action.AmountToPot = action.EffPotBeforeAction > 0 ? action.Amount / action.EffPotBeforeAction : 0;
                    action.AmountEffInBB = amountEff / BBAmount;
                    action.AmountEffInM = amountEff / M;
                    action.AmountToPrevAction = prevAmount > 0 ? action.Amount / prevAmount : 0;
                    action.IsAlmostAllin = added > 0 && action.EffStacksize - added < action.EffStacksize * AlmostAllinShare;

                    // A raise needs a bet to raise, chips beyond the call and someone left who can
                    // still answer it.
                    action.IsRaisePossible = toMatch > 0 && behind > action.AmountToCall
                                             && others.Any(x => x.InitialStacksize > invested[x])
                                             && !(IsLimit && betsCount >= LimitBetsCap);

                    action.PossibleBetAmountRange = toMatch > 0 || behind <= 0 ? new Range()
                        : IsLimit ? new Range(Math.Min(betUnit, behind), Math.Min(betUnit, behind))
                        : new Range(Math.Min(BBAmount, behind), IsPotLimit ? Math.Min(pot, behind) : behind);

                    // Raise-to totals: at least the last raise again on top of the bet, at most all-in
                    // (pot limit: the pot after the call).
                    action.PossibleRaiseAmountRange = !action.IsRaisePossible ? new Range()
                        : IsLimit ? new Range(Math.Min(toMatch + betUnit, allinTo), Math.Min(toMatch + betUnit, allinTo))
                        : new Range(Math.Min(toMatch + lastRaiseSize, allinTo),
                            IsPotLimit ? Math.Min(toMatch + pot + action.AmountToCall, allinTo) : allinTo);

                    if (action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise)
                    {
                        betsCount++;
                        lastRaiseSize = Math.Max(lastRaiseSize, onStreet[player] + added - toMatch);
                    }

                    invested[player] += added;
                    onStreet[player] += added;

                    if (action.Type == ActionTypes.Fold)
                    {
                        folded.Add(player);
                        player.IsFolded = true;
                    }
                    else
                        previous = action;

                    acted.Add(player);
                    action.NextPlayerToAct = GetNextPlayerToAct(player, folded, invested, onStreet, acted);
                }
            }

            SetResults(folded, invested);
            SetNextHandEstimates();
        }

        private void SetInitialStacks()
        {
            var active = Players.Where(x => !x.IsSittingOut).ToList();
            var first = FirstPlayerToAct;
            foreach (var player in active)
            {
                var others = active.Where(x => x != player).ToList();
                double eff = Math.Min(player.InitialStacksize, others.Select(x => x.InitialStacksize).DefaultIfEmpty(0).Max());
                double effAmongNext = Math.Min(player.InitialStacksize, others.Where(x => x.Position.IsInPositionPreflop(player.Position, HasStraddle))
                    .Select(x => x.InitialStacksize).DefaultIfEmpty(0).Max());
                player.InitialStacksizeInBB = player.InitialStacksize / BBAmount;
                player.InitialStacksizeInM = player.InitialStacksize / M;
                player.EffInitialStacksizeInBB = eff / BBAmount;
                player.EffInitialStacksizeInM = eff / M;
                player.EffStackAmongNextPlayersInBB = effAmongNext / BBAmount;
                player.EffStackAmongNextPlayersInM = effAmongNext / M;
                player.IsFirstToActInHand = player == first;
            }
        }

        // Positions count from the big blind (bit 0) to the first to act; the straddler sits where
        // the first to act would. The next hand's big blind is this hand's small blind, and this
        // hand's big blind acts first.
        private void SetNextHandEstimates()
        {
            var active = Players.Where(x => !x.IsSittingOut).ToList();
            foreach (var player in active)
                player.EstimatedInitialStackInNextHand = player.InitialStacksize + player.AmountWonInHand;
            var next = active.Where(x => x.EstimatedInitialStackInNextHand > 0).ToList();
            EstimatedActivePlayersCountInNextHand = next.Count;
            foreach (var player in active)
            {
                player.EstimatedEffInitialStackInNextHand = Math.Min(player.EstimatedInitialStackInNextHand,
                    next.Where(x => x != player).Select(x => x.EstimatedInitialStackInNextHand).DefaultIfEmpty(0).Max());
                int index = player.Position == Positions.Straddle ? active.Count - 1 : player.Position.GetPositionIndex();
                player.EstimatedPositionInNextHand = player.Position == Positions.None ? Positions.None
                    : (Positions)(1 << ((index - 1 + active.Count) % active.Count));
            }
        }

        // The pot and each player's result. A bet nobody matched goes back to its player. When the
        // hand builder named no winner and one player is left, he takes the pot.
        private void SetResults(HashSet<PlayerInHand> folded, Dictionary<PlayerInHand, double> invested)
        {
            var returned = Players.ToDictionary(x => x, x => Math.Max(invested[x] - Players.Where(other => other != x).Select(other => invested[other]).DefaultIfEmpty(0).Max(), 0));
            FinalPotSize = invested.Values.Sum() - returned.Values.Sum();
            var left = Players.Where(x => !folded.Contains(x)).ToList();
            if (left.Count == 1 && Players.All(x => x.AmountCollected == 0))
                left[0].AmountCollected = FinalPotSize;

            var preflop = StreetDatas.Where(x => x.Street == Streets.Preflop).SelectMany(x => x.Actions).ToList();
            foreach (var player in Players)
            {
                player.WentToSd = left.Count > 1 && left.Contains(player);
                player.DidVpip = preflop.Any(x => x.Nickname == player.Nickname && (x.Type == ActionTypes.Call || x.Type == ActionTypes.Raise || x.Type == ActionTypes.Bet));
                player.AmountWonInHand = player.AmountCollected - (invested[player] - returned[player]);
            }
        }

        // The next player clockwise who can still act. Once all of them have acted and matched the
        // bet the street is over, and the first of them after the button opens the next one.
        private PlayerInHand GetNextPlayerToAct(PlayerInHand actor, HashSet<PlayerInHand> folded, Dictionary<PlayerInHand, double> invested,
            Dictionary<PlayerInHand, double> onStreet, HashSet<PlayerInHand> acted)
        {
            var seats = Players.OrderBy(x => x.SeatNmb).ToList();
            var canAct = seats.Where(x => !folded.Contains(x) && x.InitialStacksize > invested[x]).ToList();
            double toMatch = onStreet.Values.Max();
            bool streetOver = canAct.All(x => acted.Contains(x) && onStreet[x] == toMatch);
            int start = seats.IndexOf(streetOver ? seats.FirstOrDefault(x => x.IsDealer) ?? actor : actor);
            return Enumerable.Range(1, seats.Count).Select(k => seats[(start + k) % seats.Count]).FirstOrDefault(canAct.Contains);
        }
    }
}
