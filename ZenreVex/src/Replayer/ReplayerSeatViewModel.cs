using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    // One seat of the replayed table. Stack, Bet and IsFolded follow the hand step by step. The
    // chips in front of the seat (ChipsAmount, BetAmount) are the seat view's: its animations set
    // them when chips reach the bet spot or leave it, so the view model sets them only where the
    // view does not.
    public class ReplayerSeatViewModel : ObservableObject
    {
        private double _stack;
        private bool _isActive;
        private bool _isCardsHidden;
        private bool _isCardsVisible;
        private double _chipsAmount;
        private double _betAmount;

        public ReplayerSeatViewModel(PlayerInHand player, ReplayerHandViewModel parentHandViewModel, SeatBounds seatBounds, Point chipsLeftBottomCorner, int cardsCount)
        {
            Nickname = player.Nickname;
            ParentHandViewModel = parentHandViewModel;
            SeatBounds = seatBounds;
            ChipsLeftBottomCorner = chipsLeftBottomCorner;
            VisibleCards = player.PocketCards?.ListCards ?? new List<Card>();
            HiddenCards = player.PocketCards == null ? Enumerable.Range(0, cardsCount).ToList() : new List<int>();
            _isCardsHidden = HiddenCards.Count > 0;
            _isCardsVisible = VisibleCards.Count > 0;
        }

        public event Action ChipsAnimated;
        public event Action<Point> ChipsToPotAnimated;
        public event Action ChipsBackAnimated;
        public event Action<double, double> ExtraChipsAnimated;
        public event Action<double, double> ExtraChipsBackAnimated;
        public event Action<Point> ChipsToPotBackAnimated;
        public event Action<ActionTypes> ActionAnimated;
        public event Action FoldAnimated;
        public event Action FoldBackAnimated;
        public event Action<double, double> ChipsToWinnerAnimated;
        public event Action IsActiveAnimated;

        public string Nickname { get; }

        public ReplayerHandViewModel ParentHandViewModel { get; }

        public ReplayerProfile ReplayerProfile => ParentHandViewModel.ReplayerProfile;

        public SeatBounds SeatBounds { get; }

        // The chips lie on the table with their bottom-left corner here.
        public Point ChipsLeftBottomCorner { get; }

        // Distance of the chips' bottom from the bottom of the table.
        public double ChipsBottom => ParentHandViewModel.ReplayerSize.Height - ChipsLeftBottomCorner.Y;

        public double ChipWidth => 14;

        // Face-down cards stand for unknown ones; one item per card.
        public List<int> HiddenCards { get; }

        public List<Card> VisibleCards { get; }

        public bool IsCardsHidden
        {
            get { return _isCardsHidden; }
            set { _isCardsHidden = value; RaisePropertyChanged(); }
        }

        public bool IsCardsVisible
        {
            get { return _isCardsVisible; }
            set { _isCardsVisible = value; RaisePropertyChanged(); }
        }

        public double Stack
        {
            get { return _stack; }
            set { _stack = value; RaisePropertyChanged(); }
        }

        public double Bet { get; private set; }

        public bool IsFolded { get; private set; }

        // The seat to act next.
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value)
                    return;
                _isActive = value;
                RaisePropertyChanged();
                IsActiveAnimated?.Invoke();
            }
        }

        public double ChipsAmount
        {
            get { return _chipsAmount; }
            set
            {
                _chipsAmount = value;
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(ChipHeaps));
            }
        }

        public double BetAmount
        {
            get { return _betAmount; }
            set { _betAmount = value; RaisePropertyChanged(); }
        }

        public List<List<ReplayerChip>> ChipHeaps => ChipHelper.GetChipHeaps(ChipHelper.GetChips(ChipsAmount, ReplayerProfile.Chips), ReplayerProfile.MaxChipHeapsInBet, ReplayerProfile.MaxChipsInHeap);

        // The bet as the hand stands before any step is shown.
        public void SetInitialBet(double bet)
        {
            Bet = bet;
            ChipsAmount = BetAmount = bet;
        }

        // Chips come out of the stack onto the bet spot, or come from the pot as winnings
        // (isWin), or go to the pot when the street ends; stepping back takes the same ways back.
        public void ChangeBet(double bet, bool forward, bool isWin)
        {
            double was = Bet;
            Bet = bet;
            if (bet.IsAlmostEqual(was))
                return;

            if (was.IsAlmostZero())
            {
                ChipsAmount = BetAmount = bet;
                if (!forward)
                    ChipsToPotBackAnimated?.Invoke(ParentHandViewModel.PotChipsStartPoint);
                else if (isWin)
                    ChipsToWinnerAnimated?.Invoke(bet, bet);
                else
                    ChipsAnimated?.Invoke();
            }
            else if (bet > was)
                ExtraChipsAnimated?.Invoke(bet - was, bet - was);
            else if (bet.IsAlmostZero())
            {
                if (forward || isWin)
                    ChipsToPotAnimated?.Invoke(ParentHandViewModel.PotChipsStartPoint);
                else
                    ChipsBackAnimated?.Invoke();
            }
            else
            {
                ChipsAmount = BetAmount = bet;
                ExtraChipsBackAnimated?.Invoke(was - bet, was - bet);
            }
        }

        // The view shows the cards while they fade and hides them when the fold has been shown.
        public void ChangeFolded(bool isFolded)
        {
            if (IsFolded == isFolded)
                return;

            IsFolded = isFolded;
            if (isFolded)
            {
                FoldAnimated?.Invoke();
                return;
            }

            IsCardsHidden = HiddenCards.Count > 0;
            IsCardsVisible = VisibleCards.Count > 0;
            FoldBackAnimated?.Invoke();
        }

        public void ShowAction(ActionTypes action)
        {
            ActionAnimated?.Invoke(action);
        }
    }

    // A seat's box on the table.
    public class SeatBounds
    {
        public SeatBounds(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Width = width;
            Height = height;
        }

        public double Left { get; }

        public double Top { get; }

        public double Width { get; }

        public double Height { get; }

        public Point Center => new Point(Left + Width / 2, Top + Height / 2);
    }
}
