/*
 * Plays an opening sequence for a popup of add buttons and resets it on close. When the popup
 * opens, all children are hidden. The root grid then widens from half width, slides up into place,
 * and the close button, caption and five add buttons fade in, with the buttons staggered. Each
 * stage checks Popup.IsOpen before starting the next, so closing midway ends the sequence. The
 * _isAnimating flag blocks AddButton_Click toggles from the moment the popup opens until the
 * sequence finishes or is cut short.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageStartingDialogView : UserControl
    {
        /// <summary>
        /// Length in milliseconds of each add button's slide and fade.
        /// </summary>
        private const int AnimationDuration = 150;

        private const int AnimationDelayStep = 100;

        /// <summary>
        /// Set while the opening sequence runs. It is cleared by OnLastElementShown, or by
        /// whichever stage finds the popup already closed.
        /// </summary>
        private bool _isAnimating;

        private CreateTableCommandParameter _createTableCommandParameter;

        public StatPageStartingDialogView()
        {
            // Set first: the add buttons' binding reads it once, when the view is built.
            CreateTableCommandParameter = new CreateTableCommandParameter();
            InitializeComponent();
        }

        public CreateTableCommandParameter CreateTableCommandParameter
        {
            get
            {
                return _createTableCommandParameter;
            }
            set
            {
                _createTableCommandParameter = value;
            }
        }

        private void OnPopupClosed(object sender, EventArgs e)
        {
            SetElementsOpacity(0);
        }

        /// <summary>
        /// Callers pass 0 to hide everything before opening and after closing; the later fades
        /// bring each element back to 1.
        /// </summary>
        private void SetElementsOpacity(int opacity)
        {
            Popup.Opacity = opacity;
            CreateTextBlock.Opacity = opacity;
            CloseButton.Opacity = opacity;
            ButtonAddTable.Opacity = opacity;
            ButtonAddHands.Opacity = opacity;
            ButtonAddTabs.Opacity = opacity;
            ButtonAddPreflopDiagram.Opacity = opacity;
            ButtonAddHands.Opacity = opacity;
            ButtonAddNotes.Opacity = opacity;
        }

        private void OnPopupOpened(object sender, EventArgs e)
        {
            _isAnimating = true;
            // Children are hidden first so each stays invisible until its own fade, while the
            // popup surface itself shows at once.
            SetElementsOpacity(0);
            Popup.Opacity = 1.0;
            // The grid starts pushed down by its height less 20, leaving a 20-pixel strip in place
            // (height 300 gives an offset of 280), and squeezed to half width around its centre.
            TranslateTransform moveTransform = new TranslateTransform(0.0, RootBorder.ActualHeight - 20.0);
            TransformGroup transformGroup = new TransformGroup();
            transformGroup.Children.Add(moveTransform);
            ScaleTransform scaleTransform = new ScaleTransform(0.5, 1.0)
            {
                CenterX = RootGrid.ActualWidth / 2.0
            };
            transformGroup.Children.Add(scaleTransform);
            RootGrid.RenderTransform = transformGroup;
            DoubleAnimation scaleAnimation = new DoubleAnimation(1.0, TimeSpan.FromMilliseconds(75.0));
            scaleAnimation.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut };
            // Fires once the grid reaches full width. If the popup closed meanwhile, the flag is
            // cleared so the add button can toggle again.
            scaleAnimation.Completed += (s, args) =>
            {
                if (!Popup.IsOpen)
                {
                    _isAnimating = false;
                    return;
                }
                DoubleAnimation moveAnimation = new DoubleAnimation(0.0, TimeSpan.FromMilliseconds(150.0));
                moveAnimation.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut };
                // Chains the third stage, the staggered fade-ins, after the upward slide ends.
                moveAnimation.Completed += OnRootGridExpanded;
                moveTransform.BeginAnimation(TranslateTransform.YProperty, moveAnimation);
            };
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimation);
        }

        /// <summary>
        /// Slides the element in from 60 pixels left while fading it in, both after the delay. The
        /// fade is returned so a caller can hook its completion.
        /// </summary>
        private DoubleAnimation AnimateElementAppearance(UIElement element, int duration, int delay)
        {
            TranslateTransform translateTransform = new TranslateTransform();
            element.RenderTransform = translateTransform;
            DoubleAnimation slideAnimation = new DoubleAnimation(-60.0, 0.0, TimeSpan.FromMilliseconds(duration));
            slideAnimation.BeginTime = TimeSpan.FromMilliseconds(delay);
            slideAnimation.EasingFunction = new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            };
            translateTransform.BeginAnimation(TranslateTransform.XProperty, slideAnimation);
            // With FillBehavior.Stop the animated value is dropped at the end. The Completed
            // handler then writes the final opacity: 1 if still open, 0 if closed during the fade.
            DoubleAnimation fadeAnimation = new DoubleAnimation(0.0, 1.0, TimeSpan.FromMilliseconds(duration), FillBehavior.Stop);
            fadeAnimation.Completed += (s, args) => element.Opacity = Popup.IsOpen ? 1.0 : 0.0;
            fadeAnimation.BeginTime = TimeSpan.FromMilliseconds(delay);
            fadeAnimation.EasingFunction = new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            };
            element.BeginAnimation(UIElement.OpacityProperty, fadeAnimation);
            return fadeAnimation;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            // Clicks during the opening sequence are ignored, so the popup can't be toggled
            // mid-animation.
            if (!_isAnimating)
            {
                Popup.IsOpen = !Popup.IsOpen;
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        private void ClosePopup(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }

        /// <summary>
        /// The close button and caption fade over 75 ms. The buttons start at 75, 175, 275, 375 and
        /// 475 ms, each lasting 150 ms, so the last one ends at 625 ms.
        /// </summary>
        private void OnRootGridExpanded(object sender, EventArgs e)
        {
            if (!Popup.IsOpen)
            {
                _isAnimating = false;
                return;
            }
            AnimationExtensions.AnimateOpacity(CloseButton, 1.0, 75, new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            }, FillBehavior.Stop, OnCloseButtonShown, 0);
            AnimationExtensions.AnimateOpacity(CreateTextBlock, 1.0, 75, new ExponentialEase
            {
                EasingMode = EasingMode.EaseOut
            }, FillBehavior.Stop, OnCreateTextBlockShown, 0);
            AnimateElementAppearance(ButtonAddTable, AnimationDuration, 75);
            AnimateElementAppearance(ButtonAddTabs, AnimationDuration, 175);
            AnimateElementAppearance(ButtonAddPreflopDiagram, AnimationDuration, 275);
            AnimateElementAppearance(ButtonAddHands, AnimationDuration, 375);
            // Only the last button's fade clears the flag, since it finishes after every other
            // element.
            AnimateElementAppearance(ButtonAddNotes, AnimationDuration, 475).Completed += OnLastElementShown;
        }

        private void OnCloseButtonShown()
        {
            // Writes the final value after the fade, hiding the button if the popup closed before
            // the fade ended.
            CloseButton.Opacity = !Popup.IsOpen ? 0.0 : 1.0;
        }

        private void OnCreateTextBlockShown()
        {
            CreateTextBlock.Opacity = !Popup.IsOpen ? 0.0 : 1.0;
        }

        private void OnLastElementShown(object sender, EventArgs e)
        {
            _isAnimating = false;
        }
    }
}
