/*
 * ReplayerViewModel lists the hands and turns the selected one into a ReplayerHandViewModel; the
 * step commands then move through that hand. ReplayerHandViewModel places the seats on an ellipse
 * and builds the whole hand as a list of HandState snapshots in its constructor, one per action or
 * collect. Stepping only moves an index into that list, and Show copies the snapshot into the
 * seats, the pot and the board. Seat index i, players[i] and every HandState array slot i always
 * refer to the same player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Hud.Helpers;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;
using ZenreVex.Replayer.Helpers;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// The replayer window's model: the list of hands and the hand being replayed; the HUD over the
    /// replayer is sized from the hand it shows.
    /// </summary>
    public class ReplayerViewModel : ObservableObject
    {
        private ReplayerHandListItem _selectedHand;
        private ReplayerHandViewModel _currentHand;

        // The hands are listed as the given hand's hero played them; that hand is replayed first.
        public ReplayerViewModel(IEnumerable<Hand> hands, Hand hand)
        {
            // With no hero, Convert is given a null nickname.
            Hands = ReplayerHandListItemHelper.Convert(hands, hand.HeroPlayer?.Nickname).ToList();
            // If no list item holds this hand, SelectedHand becomes null and so does CurrentHand.
            SelectedHand = Hands.FirstOrDefault(x => x.Hand == hand);
        }

        /// <summary>
        /// The same profile is handed to every hand built from a selection.
        /// </summary>
        public ReplayerProfile ReplayerProfile { get; } = new ReplayerProfile();

        public List<ReplayerHandListItem> Hands { get; }

        public ReplayerHandListItem SelectedHand
        {
            get { return _selectedHand; }
            set
            {
                _selectedHand = value;
                RaisePropertyChanged();
                // Each selection builds a new hand view model, so choosing a hand again restarts
                // it at its first state.
                CurrentHand = value == null ? null : new ReplayerHandViewModel(value.Hand, ReplayerProfile);
            }
        }

        public ReplayerHandViewModel CurrentHand
        {
            get { return _currentHand; }
            set { _currentHand = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Each read of the property makes a new command; CanExecute checks for a null CurrentHand
        /// before Execute dereferences it.
        /// </summary>
        public ICommand StepForwardCommand => new RelayCommand(() => CurrentHand.StepForward(), () => CurrentHand != null && CurrentHand.CanStepForward);

        public ICommand StepBackCommand => new RelayCommand(() => CurrentHand.StepBack(), () => CurrentHand != null && CurrentHand.CanStepBack);
    }

    /// <summary>
    /// One hand laid out on the replayer's table, told step by step: each action, each street's
    /// bets going to the pot as the board is dealt, and the pot going to the winners.
    /// </summary>
    public class ReplayerHandViewModel : ObservableObject
    {
        /// <summary>
        /// Index 0 is the hand after blinds and antes; _step is the index of the state shown.
        /// </summary>
        private readonly List<HandState> _states = new List<HandState>();
        private int _step;
        private double _pot;
        private List<Card> _boardCards = new List<Card>();

        public ReplayerHandViewModel(Hand hand, ReplayerProfile replayerProfile)
        {
            Hand = hand;
            ReplayerProfile = replayerProfile;
            ReplayerSize = new Size(800, 500);
            PotChipsStartPoint = new Point(ReplayerSize.Width * 0.5, ReplayerSize.Height * 0.56);

            // The seats go round the table as the HUD's seat views do, the hero at the bottom.
            var players = hand.Players.Where(x => !x.IsSittingOut).OrderBy(x => x.SeatNmb).ToList();
            // Seat numbers above TableSize widen the circle: with TableSize 6 and a player in seat
            // 9, seatsCount is 9.
            int seatsCount = Math.Max(hand.TableSize, players.Select(x => x.SeatNmb).DefaultIfEmpty(0).Max());
            // With no hero the offset is 0, so seat numbers are used unrotated.
            int offset = (hand.HeroPlayer?.SeatNmb ?? 1) - 1;
            var tableCenter = new Point(ReplayerSize.Width * 0.5, ReplayerSize.Height * 0.45);
            Seats = players.Select(player =>
            {
                // With y growing downward, PI/2 points to the bottom of the ellipse. If Offset
                // gives 1 with six seats, the angle is PI/2, so the center is (400, 225 + 180) =
                // (400, 405), bottom middle. If it gives 4, the angle is 3PI/2 and the seat sits
                // at the top.
                double angle = Math.PI / 2 + 2 * Math.PI * (SeatNmbHelper.Offset(player.SeatNmb, seatsCount, offset) - 1) / seatsCount;
                var center = new Point(tableCenter.X + ReplayerSize.Width * 0.4 * Math.Cos(angle), tableCenter.Y + ReplayerSize.Height * 0.36 * Math.Sin(angle));
                // The seat's chips sit 45% of the way from the seat's center toward the table's
                // center.
                var chipsCorner = new Point(center.X + (tableCenter.X - center.X) * 0.45, center.Y + (tableCenter.Y - center.Y) * 0.45);
                return new ReplayerSeatViewModel(player, this, new SeatBounds(center.X - 60, center.Y - 32, 120, 64), chipsCorner, hand.IsOmaha ? 4 : 2);
            }).ToList();

            // Seats must exist before the first state is applied to them, and both use the same
            // players order.
            BuildStates(players);
            // BuildStates always adds the opening state first, so index 0 exists.
            var first = _states[0];
            for (int i = 0; i < Seats.Count; i++)
            {
                Seats[i].Stack = first.Stacks[i];
                Seats[i].SetInitialBet(first.Bets[i]);
                Seats[i].IsActive = i == first.NextToAct;
            }
            Pot = first.Pot;
        }

        public Hand Hand { get; }

        public ReplayerProfile ReplayerProfile { get; }

        public Size ReplayerSize { get; set; }

        public List<ReplayerSeatViewModel> Seats { get; }

        // Where the pot's chips lie.
        public Point PotChipsStartPoint { get; }

        public double Pot
        {
            get { return _pot; }
            private set { _pot = value; RaisePropertyChanged(); }
        }

        public List<Card> BoardCards
        {
            get { return _boardCards; }
            private set { _boardCards = value; RaisePropertyChanged(); }
        }

        public bool CanStepForward => _step < _states.Count - 1;

        public bool CanStepBack => _step > 0;

        public void StepForward()
        {
            if (!CanStepForward)
                return;
            _step++;
            // Going forward, the state reached is also the step that was taken.
            Show(_states[_step], _states[_step], true);
        }

        public void StepBack()
        {
            if (!CanStepBack)
                return;
            // Going back, the state being left is kept so ChangeBet learns whether a win was
            // undone.
            var undone = _states[_step];
            _step--;
            Show(_states[_step], undone, false);
        }

        // Shows the state; the step is the one taken (forward) or undone (back).
        private void Show(HandState state, HandState step, bool forward)
        {
            for (int i = 0; i < Seats.Count; i++)
            {
                Seats[i].Stack = state.Stacks[i];
                Seats[i].ChangeBet(state.Bets[i], forward, step.IsWin);
                Seats[i].ChangeFolded(state.Folded[i]);
                Seats[i].IsActive = i == state.NextToAct;
            }
            // Collect steps have Actor -1 and show no action, and no action is shown going back.
            if (forward && step.Actor >= 0)
                Seats[step.Actor].ShowAction(step.Action);
            Pot = state.Pot;
            // The board string is read again on each show, and only the first BoardCardsCount
            // cards are kept.
            BoardCards = (Hand.Board ?? string.Empty).ReadCards().Take(state.BoardCardsCount).ToList();
        }

        // The hand as it stands after each step, the blinds and antes posted at the start. Chips
        // are counted as Hand.Process counts them.
        private void BuildStates(List<PlayerInHand> players)
        {
            var state = new HandState(players.Count);
            for (int i = 0; i < players.Count; i++)
            {
                var player = players[i];
                // A straddle counts as two big blinds and is checked before the blinds. With Ante
                // 1, BB 10 and stack 100: posted 11, stack 89, bet 10, pot 1. With stack 0.5:
                // posted 0.5, bet 0, pot 0.5.
                double blind = player.PostedStraddle ? 2 * Hand.BBAmount
                    : player.PostedBigBlindFirst ? Hand.BBAmount
                    : player.PostedSmallBlindFirst ? Hand.SBAmount : 0;
                double posted = Math.Min(Hand.Ante + blind, player.InitialStacksize);
                state.Stacks[i] = player.InitialStacksize - posted;
                state.Bets[i] = Math.Max(posted - Hand.Ante, 0);
                state.Pot += posted - state.Bets[i];
            }
            // If the first player to act is not among the seated players, the index is -1 and no
            // seat is active.
            state.NextToAct = players.IndexOf(Hand.FirstPlayerToAct);
            _states.Add(state);

            // Each board card takes two characters, so a six-character board holds three cards.
            int boardCardsCount = (Hand.Board ?? string.Empty).Length / 2;
            foreach (var streetData in Hand.StreetDatas.OrderBy(x => x.Street))
            {
                if (streetData.Street != Streets.Preflop)
                    AddCollect((int)streetData.Street, players.IndexOf(streetData.Actions.Select(x => Hand.FindPlayer(x.Nickname)).FirstOrDefault()));

                foreach (var action in streetData.Actions)
                {
                    // Clone leaves Actor, Action, NextToAct and IsWin at their defaults, so they
                    // are set again below.
                    state = _states.Last().Clone();
                    int i = players.FindIndex(x => x.Nickname == action.Nickname);
                    // A call matches the highest bet, capped by the stack: with bets [5, 10] and a
                    // stack of 3, seat 0 adds 3. A bet or raise treats Amount as the total:
                    // raising to 30 over a bet of 10 adds 20. Other actions add nothing.
                    double added = action.Type == ActionTypes.Call ? Math.Min(state.Bets.Max() - state.Bets[i], state.Stacks[i])
                        : action.Type == ActionTypes.Bet || action.Type == ActionTypes.Raise ? Math.Min(action.Amount - state.Bets[i], state.Stacks[i])
                        : 0;
                    state.Stacks[i] -= added;
                    state.Bets[i] += added;
                    // Once folded, a seat stays folded.
                    state.Folded[i] |= action.Type == ActionTypes.Fold;
                    state.Actor = i;
                    state.Action = action.Type;
                    state.NextToAct = players.IndexOf(action.NextPlayerToAct);
                    _states.Add(state);
                }
            }

            // The board of an all-in is dealt to the end without actions.
            for (int count = Math.Max(_states.Last().BoardCardsCount + 1, 3); count <= boardCardsCount; count++)
                AddCollect(count, -1);
            // Bets still out, for example from river action, are collected without changing the
            // board.
            if (_states.Last().Bets.Any(x => x > 0))
                AddCollect(_states.Last().BoardCardsCount, -1);

            // In the win step, each seat's bet shows what it collected and the pot shows 0. Stacks
            // are left as they were.
            if (players.Any(x => x.AmountCollected > 0))
            {
                state = _states.Last().Clone();
                state.IsWin = true;
                state.Pot = 0;
                for (int i = 0; i < players.Count; i++)
                    state.Bets[i] = players[i].AmountCollected;
                _states.Add(state);
            }
        }

        // The bets go to the pot, less what nobody matched, which goes back to its stack; the board
        // shows so many cards.
        private void AddCollect(int boardCardsCount, int nextToAct)
        {
            var state = _states.Last().Clone();
            // Matching reads this copy, because the loop zeroes state.Bets seat by seat.
            var bets = (double[])state.Bets.Clone();
            for (int i = 0; i < bets.Length; i++)
            {
                // Each bet counts only up to the highest other bet. With bets [100, 40, 0], seat 0
                // keeps 40 and gets 60 back, seat 1 keeps 40, and the pot gains 80. A lone seat
                // has 0 as its other bet, so its whole bet is returned.
                double matched = Math.Min(bets[i], bets.Where((x, j) => j != i).DefaultIfEmpty(0).Max());
                state.Stacks[i] += state.Bets[i] - matched;
                state.Pot += matched;
                state.Bets[i] = 0;
            }
            state.BoardCardsCount = boardCardsCount;
            // Collects during an all-in runout pass -1, so no seat is active.
            state.NextToAct = nextToAct;
            _states.Add(state);
        }

        private class HandState
        {
            public HandState(int seatsCount)
            {
                Stacks = new double[seatsCount];
                Bets = new double[seatsCount];
                Folded = new bool[seatsCount];
            }

            public double[] Stacks;
            public double[] Bets;
            public bool[] Folded;
            public double Pot;
            public int BoardCardsCount;

            // The seat that acted in this step and how; -1 when no one did.
            public int Actor = -1;
            public ActionTypes Action;
            public int NextToAct = -1;
            public bool IsWin;

            public HandState Clone()
            {
                return new HandState(Stacks.Length)
                {
                    Stacks = (double[])Stacks.Clone(),
                    Bets = (double[])Bets.Clone(),
                    Folded = (bool[])Folded.Clone(),
                    Pot = Pot,
                    BoardCardsCount = BoardCardsCount
                };
            }
        }
    }
}
