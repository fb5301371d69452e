/*
 * Code-behind for one replayer seat that plays the seat's animations when its view model raises
 * events: chips sliding in and out, chips going to or from the pot, folded cards fading, the
 * action label flashing and the active-seat shadow. Each chip handler works out an offset between
 * the chips' bottom-left corner and either the seat centre or a pot point, then passes it to
 * AnimateTranslate. AnimateTranslate moves the element through a fresh TranslateTransform and can
 * fade it too. Some completion callbacks write amounts back to ViewModel. Subscriptions follow
 * DataContextChanged and Loaded/Unloaded, and subscribing always releases first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using Common;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;

namespace ZenreVex.Replayer
{
    public partial class ReplayerSeatView
    {
        #region Attributes

        /// <summary>
        /// Durations in milliseconds; ChipsAnimationDurationMs drives both translation axes and the
        /// opacity fade inside AnimateTranslate.
        /// </summary>
        public int ChipsAnimationDurationMs = 300;
        public int FoldAnimationDurationMs = 300;
        public int ActionAnimationDurationMs = 300;
        public int IsActiveAnimationDurationMs = 300;

		public int ChipsFromPotAtSdAnimDelayMs = 1000;

        #endregion

        #region Properties

        /// <summary>
        /// Used as BeginTime of the action label's fade-out, so the label stays fully visible this
        /// long after fading in.
        /// </summary>
        public int LastActionShowDurationMs { get { return 200; } }

        /// <summary>
        /// Assigned from the DataContext in OnDataContextChanged and may be null; every handler
        /// reads it at call time.
        /// </summary>
        public ReplayerSeatViewModel ViewModel { get; set; }
        public FrameworkElement ChipsView { get { return ChipsStackPanel; } }

        #endregion

        #region Constructors

        public ReplayerSeatView()
        {
            InitializeComponent();
            DataContextChanged += OnDataContextChanged;
            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Detaches from the old view model before casting, so the old model no longer drives this
        /// view; the hard cast throws if the new DataContext is a non-null object of another type.
        /// </summary>
        void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            //release ViewModel
            if (ViewModel != null)
                ReleaseSeatViewModel(ViewModel);

            ViewModel = (ReplayerSeatViewModel)e.NewValue;

            //subscribe at new ViewModel
            if (ViewModel != null)
            {
                SubscribeAtSeatViewModel(ViewModel);
            }
        }

		/// <summary>
		/// Re-attaches after an Unloaded release, so a view put back into the tree gets events
		/// again; SubscribeAtSeatViewModel releases first, so this does not double up with
		/// OnDataContextChanged.
		/// </summary>
		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			SubscribeAtSeatViewModel(ViewModel);
		}

		private void OnUnloaded(object sender, RoutedEventArgs e)
		{
			ReleaseSeatViewModel(ViewModel);
		}

        #endregion

        #region Event handlers from ViewModel

        public void OnChipsAnimated()
        {
            // Offset from the chips' resting place to the seat centre, e.g. centre (200,150) and
            // corner (180,100) give (20,50); the chips start there and slide to (0,0) while fading
            // in to 1.
            double translateX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
			double translateY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;
			AnimateTranslate(ChipsView, translateX, translateY, 0, 0, EasingMode.EaseOut, EasingMode.EaseInOut, 1, null, true);
        }

        public void OnChipsBackAnimated()
        {
            double translateX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
			double translateY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

			// Reverse of OnChipsAnimated: slides from rest to the seat centre while fading out,
			// then SetBetAmountToZero clears both amounts.
			AnimateTranslate(ChipsView, 0, 0, translateX, translateY, EasingMode.EaseIn, EasingMode.EaseIn, 0, onCompleted: SetBetAmountToZero, keepOpacity: true);
        }

        public void OnExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            // The delta is made positive after Rounded(2), and opacity is set to 1 so the extra
            // chips are visible before they fade out on the way to the seat.
            ExtraChips.Content = CreateChipsView(Math.Abs(deltaChipsAmount.Rounded(2)));
            ExtraChips.Opacity = 1;

            double translateX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            double translateY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            // No completion callback, so the view model amounts are left unchanged here.
            AnimateTranslate(ExtraChips, 0, 0, translateX, translateY, EasingMode.EaseIn, EasingMode.EaseIn, 0, null);
        }

        public void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            //preserve double animation property which should be applied after complete
            double deltaBetAmountCopy = deltaBetAmount;
            double deltaChipsAmountCopy = deltaChipsAmount;

            // Unlike the back animation, the amount is not passed through Math.Abs here.
            ExtraChips.Content = CreateChipsView(deltaChipsAmountCopy.Rounded(2));
            double translateX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            double translateY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            // On completion the absolute deltas are added to ChipsAmount and BetAmount and
            // ExtraChips is hidden; keepOpacity false uses FillBehavior.Stop for the fade, so its
            // held value is dropped.
            AnimateTranslate(ExtraChips, translateX, translateY, 0, 0, EasingMode.EaseOut, EasingMode.EaseIn, 1, onCompleted: () =>
            {
                // The data context may have been cleared while the chips moved.
				if (ViewModel != null)
				{
				    ViewModel.ChipsAmount += Math.Abs(deltaChipsAmountCopy);
				    ViewModel.BetAmount += Math.Abs(deltaBetAmountCopy.Rounded(2));
				}
                if (ExtraChips != null)
                {
                    ExtraChips.Opacity = 0;
                }
            }, keepOpacity: false);
        }

        public void OnChipsToPotAnimated(Point potCenter)
        {
            // Reads ViewModel once, so the null check and the corner used below come from the same
            // object.
            var viewModel = ViewModel;

            if (viewModel == null)
                return;

            // FillBehavior.Stop makes the transform drop back to its base offset once the chips
            // reach the pot, and the chips fade to 0 on the way; the bet is then zeroed.
            AnimateTranslate(ChipsView, 0, 0, potCenter.X - viewModel.ChipsLeftBottomCorner.X, potCenter.Y - viewModel.ChipsLeftBottomCorner.Y, EasingMode.EaseInOut, EasingMode.EaseInOut, 0, onCompleted: SetBetAmountToZero, keepOpacity: false, fillBehavior: FillBehavior.Stop);
        }

        public void OnChipsToPotBackAnimated(Point potCenterPoint)
        {
			// Hidden first, then moved from the pot offset back to rest while fading in, so the
			// chips do not flash at their resting place before moving.
			ChipsView.Opacity = 0;
			AnimateTranslate(ChipsView, -ViewModel.ChipsLeftBottomCorner.X + potCenterPoint.X, -ViewModel.ChipsLeftBottomCorner.Y + potCenterPoint.Y, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, 1, null, true);
		}

        public void OnIsActiveAnimated()
        {
            // Shadow blur and depth animate to 15 and 5 for the active seat and to 0 otherwise;
            // the default HoldEnd keeps the end values.
            switch (ViewModel.IsActive)
            {
                case false:
                    {
                        seatDropShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                        seatDropShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                        break;
                    }
                case true:
                    {
                        seatDropShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                        seatDropShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                        break;
                    }
            }
        }

        public void OnChipsToWinnerAnimated(double wonchips, double wonamount)
        {
            // Animate chips from Pot to Winner's View
			Point potChipsStartPoint = ViewModel.ParentHandViewModel.PotChipsStartPoint;

			double translateX = potChipsStartPoint.X - ViewModel.ChipsLeftBottomCorner.X;
			double translateY = potChipsStartPoint.Y - ViewModel.ChipsLeftBottomCorner.Y;
			// An opacityTo of -1 fails the opacityTo >= 0 test in AnimateTranslate, so only
			// position animates and the current opacity is kept.
			AnimateTranslate(ChipsView, translateX, translateY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, -1, null, true);
        }

        public void OnFoldBackAnimated()
        {
            if (ViewModel == null)
                return;

            // Cards are reset to 0 and faded back to 1 with HoldEnd, so they stay shown after the
            // fold is undone.
            if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
            {
                HiddenCards.Opacity = 0;
                HiddenCards.AnimateOpacity(1, FoldAnimationDurationMs, fillBehavior: FillBehavior.HoldEnd);
            }

            //animate face-visible cards
            if (ViewModel.VisibleCards != null)
            {
                VisibleCards.Opacity = 0;
                VisibleCards.AnimateOpacity(1, FoldAnimationDurationMs, fillBehavior: FillBehavior.HoldEnd);
            }
        }

        public void OnFoldAnimated()
        {
            if (ViewModel != null)
            {
                if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
                {
                    // The flag is set true for the length of the fade and cleared on completion;
                    // FillBehavior.Stop then drops the animated opacity.
                    ViewModel.IsCardsHidden = true;
                    HiddenCards.AnimateOpacity(0, FoldAnimationDurationMs, fillBehavior: FillBehavior.Stop, onCompleted: () => ViewModel.IsCardsHidden = false);
                }

                //animate face-visible cards
                if (ViewModel.VisibleCards != null && ViewModel.VisibleCards.Count > 0)
                {
                    ViewModel.IsCardsVisible = true;
                    VisibleCards.AnimateOpacity(0, FoldAnimationDurationMs, fillBehavior: FillBehavior.Stop, onCompleted: () => ViewModel.IsCardsVisible = false);
                }
            }
        }

        public void OnActionAnimated(ActionTypes actionType)
        {
			// The nickname is hidden while the action label, an upper-case abbreviation of the
			// action, fades in; the fade-out is chained from ActionAnimation_Completed.
			NicknameTextBlock.Opacity = 0;
			ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();

			var animation = new DoubleAnimation { To = 1, Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs) };
			animation.Completed += ActionAnimation_Completed;
			ActionTextBlock.BeginAnimation(OpacityProperty, animation);
		}

		#endregion
		#region Private functions

		/// <summary>
		/// Releasing first makes repeated calls (from DataContextChanged and then Loaded) leave
		/// each handler attached once, not twice.
		/// </summary>
		private void SubscribeAtSeatViewModel(ReplayerSeatViewModel viewModel)
		{
			if (viewModel == null)
				return;

			ReleaseSeatViewModel(viewModel);

			viewModel.ChipsAnimated += OnChipsAnimated;
			viewModel.ChipsToPotAnimated += OnChipsToPotAnimated;
			viewModel.ChipsBackAnimated += OnChipsBackAnimated;
			viewModel.ExtraChipsAnimated += OnExtraChipsAnimated;
			viewModel.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
			viewModel.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
			viewModel.ActionAnimated += OnActionAnimated;
			viewModel.FoldAnimated += OnFoldAnimated;
			viewModel.FoldBackAnimated += OnFoldBackAnimated;
			viewModel.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
			viewModel.IsActiveAnimated += OnIsActiveAnimated;
		}

		private void ReleaseSeatViewModel(ReplayerSeatViewModel viewModel)
		{
			if (viewModel == null)
				return;

			viewModel.ChipsAnimated -= OnChipsAnimated;
			viewModel.ChipsToPotAnimated -= OnChipsToPotAnimated;
			viewModel.ChipsBackAnimated -= OnChipsBackAnimated;
			viewModel.ExtraChipsAnimated -= OnExtraChipsAnimated;
			viewModel.ExtraChipsBackAnimated -= OnExtraChipsBackAnimated;
			viewModel.ChipsToPotBackAnimated -= OnChipsToPotBackAnimated;
			viewModel.ActionAnimated -= OnActionAnimated;
			viewModel.FoldAnimated -= OnFoldAnimated;
			viewModel.FoldBackAnimated -= OnFoldBackAnimated;
			viewModel.ChipsToWinnerAnimated -= OnChipsToWinnerAnimated;
			viewModel.IsActiveAnimated -= OnIsActiveAnimated;
		}

		/// <summary>
		/// Starts the fade-out after LastActionShowDurationMs; if there is no view model or parent
		/// hand view model it returns before starting, and the label stays shown.
		/// </summary>
		private void ActionAnimation_Completed(object sender, EventArgs e)
        {
            var animation = new DoubleAnimation { To = 0, Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs), BeginTime = TimeSpan.FromMilliseconds(LastActionShowDurationMs) };

			var parentHandViewModel = ViewModel?.ParentHandViewModel;
			if (parentHandViewModel == null)
				return;

			animation.Completed += (innerSender, innerE) =>
            {
                // The nickname is restored only if the label actually ended near zero opacity.
                if (ActionTextBlock.Opacity.IsAlmostZero())
                {
                    NicknameTextBlock.Opacity = 1;
                }
            };
			ActionTextBlock.BeginAnimation(OpacityProperty, animation);
		}
		#endregion

		#region Public functions

		/// <summary>
		/// Replaces any existing RenderTransform with a new TranslateTransform at (fromX, fromY)
		/// and animates it to (toX, toY) after delayMs. fillBehavior covers translation only, while
		/// keepOpacity picks HoldEnd or Stop for the fade. A negative opacityTo skips the fade; a
		/// target near zero uses EaseIn, any other uses EaseOut.
		/// </summary>
		public void AnimateTranslate(FrameworkElement view,
            double fromX,
            double fromY,
            double toX,
            double toY,
            EasingMode easeX,
            EasingMode easeY,
            double opacityTo,
            Action onCompleted,
            bool keepOpacity = true,
            int delayMs = 0,
            FillBehavior fillBehavior = FillBehavior.HoldEnd)
        {
            var translateTransform = new TranslateTransform(fromX, fromY);
            view.RenderTransform = translateTransform;

            var translateXDoubleAnimation = new DoubleAnimation()
            {
                To = toX,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = easeX
                },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior,

            };
            var translateYDoubleAnimation = new DoubleAnimation()
            {
                To = toY,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase()
                {
                    EasingMode = easeY
                },
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };

            if (onCompleted != null)
            {
                // onCompleted hangs on the X animation only; X and Y share duration and delay, so
                // they finish together.
                translateXDoubleAnimation.Completed += delegate { onCompleted(); };
            }

            translateTransform.BeginAnimation(TranslateTransform.XProperty, translateXDoubleAnimation);
            translateTransform.BeginAnimation(TranslateTransform.YProperty, translateYDoubleAnimation);
            if (opacityTo >= 0)
                view.AnimateOpacity(opacityTo, ChipsAnimationDurationMs, new ExponentialEase { EasingMode = opacityTo.IsAlmostZero() ? EasingMode.EaseIn : EasingMode.EaseOut }, keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop, delayMs: delayMs);
        }


        /// <summary>
        /// Builds the chip stack for an amount from the profile's chip set, grouped into heaps
        /// limited by MaxChipHeapsInBet and MaxChipsInHeap, sized by ViewModel.ChipWidth.
        /// </summary>
        public ChipsView CreateChipsView(double chipsAmount)
        {
            return new ChipsView()
            {
                ChipWidth = ViewModel.ChipWidth,
                Chips = ChipHelper.GetChipHeaps(ChipHelper.GetChips(chipsAmount, this.ViewModel.ReplayerProfile.Chips),
                    this.ViewModel.ReplayerProfile.MaxChipHeapsInBet, this.ViewModel.ReplayerProfile.MaxChipsInHeap)
            };
        }


        /// <summary>
        /// Completion step for the back and to-pot chip animations; clears both BetAmount and
        /// ChipsAmount.
        /// </summary>
        public void SetBetAmountToZero()
        {
            ViewModel.BetAmount = 0;
            ViewModel.ChipsAmount = 0;
        }


        #endregion
    }
}
