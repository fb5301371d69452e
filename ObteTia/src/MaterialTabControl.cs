/*
 * Extends the WPF TabControl with a rectangle marker that slides to the selected tab, and with a
 * slide-and-fade switch of the selected content. OnSelectionChanged holds back the base call until
 * the outgoing content has slid and faded out. That base call then swaps the content and raises
 * SelectionChanged. The event reaches OnSelectionChangedHandler, which animates the marker to the
 * new tab's layout slot; when the tab isn't loaded yet, the tab first grows open. The marker and
 * its alignment come from the template in OnApplyTemplate, and its first placement waits for
 * Loaded or for the selected container's Loaded. _prevIndex carries the last selected index
 * between changes to choose the slide direction.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;


namespace ObteTia
{
    public class MaterialTabControl : TabControl, IMaterialItemsControl
    {
        /// <summary>
        /// Duration in milliseconds of the marker's margin and width or height animations, 300 by
        /// default. The content slide uses its own fixed 75 and 150 ms timings instead.
        /// </summary>
        public static readonly DependencyProperty SelectionSwitchAnimDurationMsProperty =
            DependencyProperty.Register(
                nameof(SelectionSwitchAnimDurationMs),
                typeof(int),
                typeof(MaterialTabControl),
                new PropertyMetadata(300));

        public static readonly DependencyProperty SelectionMarkerBrushProperty =
            DependencyProperty.Register(
                nameof(SelectionMarkerBrush),
                typeof(Brush),
                typeof(MaterialTabControl),
                new PropertyMetadata(Brushes.LightGray));

        /// <summary>
        /// When false, OnSelectionChanged skips the slide and fade and switches content at once.
        /// </summary>
        public static readonly DependencyProperty IsContentSwitchAnimatedProperty =
            DependencyProperty.Register(
                nameof(IsContentSwitchAnimated),
                typeof(bool),
                typeof(MaterialTabControl),
                new PropertyMetadata(true));

        public static readonly DependencyProperty HeaderBackgroundBrushProperty =
            DependencyProperty.Register(
                nameof(HeaderBackgroundBrush),
                typeof(Brush),
                typeof(MaterialTabControl)
                , new PropertyMetadata(null));

        public static readonly DependencyProperty ContentBackgroundBrushProperty =
            DependencyProperty.Register(
                nameof(ContentBackgroundBrush),
                typeof(Brush),
                typeof(MaterialTabControl), new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderSeparatorBrushProperty =
            DependencyProperty.Register(
                nameof(HeaderSeparatorBrush),
                typeof(Brush),
                typeof(MaterialTabControl), new PropertyMetadata(null));

        public static readonly DependencyProperty HeaderCornerRadiusProperty =
            DependencyProperty.Register(
                 nameof(HeaderCornerRadius),
                 typeof(Thickness),
                 typeof(MaterialTabControl),
                 new PropertyMetadata(default(Thickness)));

        public bool EnableTabCreationAnimation
        {
            get { return (bool)GetValue(EnableTabCreationAnimationProperty); }
            set { SetValue(EnableTabCreationAnimationProperty, value); }
        }

        /// <summary>
        /// When false, DoShiftTabContent returns at once, so a newly created selected tab appears
        /// without the grow-open animation.
        /// </summary>
        public static readonly DependencyProperty EnableTabCreationAnimationProperty =
            DependencyProperty.Register(
                 nameof(EnableTabCreationAnimation),
                 typeof(bool),
                 typeof(MaterialTabControl),
                 new PropertyMetadata(true));

        public double SelectionMarkerSize
        {
            get { return (double)GetValue(SelectionMarkerSizeProperty); }
            set { SetValue(SelectionMarkerSizeProperty, value); }
        }

        public static readonly DependencyProperty SelectionMarkerSizeProperty =
            DependencyProperty.Register(
                nameof(SelectionMarkerSize),
                typeof(double),
                typeof(MaterialTabControl),
                new PropertyMetadata(4.0));

        /// <summary>
        /// Marker rectangle taken from the template, or null when the template has none; placement
        /// and marker animation then do nothing. ShiftSelectionMarker and SetSelectionMarkerMargin
        /// use it directly, so they need a template with a marker.
        /// </summary>
        private Rectangle _selectionMarker;
        /// <summary>
        /// Fallback length for AnimateTransform when it is given a duration of 0.
        /// </summary>
        private const int DefaultAnimationDurationMs = 150;
        /// <summary>
        /// Index selected before the current change, used to pick the slide direction; -1 makes the
        /// next change switch without animation.
        /// </summary>
        private int _prevIndex;
        private bool _isMoving;

        /// <summary>
        /// Returns null when the template has no ContentPresenter of that name.
        /// </summary>
        private ContentPresenter GetSelectedContentHost()
        {
            return GetTemplateChild("PART_SelectedContentHost") as ContentPresenter;
        }

        public int SelectionSwitchAnimDurationMs
        {
            get { return (int)GetValue(SelectionSwitchAnimDurationMsProperty); }
            set { SetValue(SelectionSwitchAnimDurationMsProperty, value); }
        }

        public Brush SelectionMarkerBrush
        {
            get { return (Brush)GetValue(SelectionMarkerBrushProperty); }
            set { SetValue(SelectionMarkerBrushProperty, value); }
        }

        public bool IsContentSwitchAnimated
        {
            get { return (bool)GetValue(IsContentSwitchAnimatedProperty); }
            set { SetValue(IsContentSwitchAnimatedProperty, value); }
        }

        public Brush HeaderBackgroundBrush
        {
            get { return (Brush)GetValue(HeaderBackgroundBrushProperty); }
            set { SetValue(HeaderBackgroundBrushProperty, value); }
        }

        public Brush ContentBackgroundBrush
        {
            get { return (Brush)GetValue(ContentBackgroundBrushProperty); }
            set { SetValue(ContentBackgroundBrushProperty, value); }
        }

        public Brush HeaderSeparatorBrush
        {
            get { return (Brush)GetValue(HeaderSeparatorBrushProperty); }
            set { SetValue(HeaderSeparatorBrushProperty, value); }
        }

        public Thickness HeaderCornerRadius
        {
            get { return (Thickness)GetValue(HeaderCornerRadiusProperty); }
            set { SetValue(HeaderCornerRadiusProperty, value); }
        }

        /// <summary>
        /// The selection handler is attached on Loaded so the marker is first placed once the tab
        /// strip has been laid out and layout slots are valid; a later Loaded does not attach it
        /// again.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Loaded += (sender, args) =>
            {
                SelectionChanged -= OnSelectionChangedHandler;
                SelectionChanged += OnSelectionChangedHandler;
                PlaceSelectionMarker();
            };
        }


        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            _selectionMarker = GetTemplateChild("PART_SelectionMarker") as Rectangle;
            if (_selectionMarker == null)
                return;

            // Positioning by margin needs the marker pinned to the strip's start edge: left for a
            // top or bottom strip, top for a left strip. Dock.Right keeps the template's
            // alignment.
            switch (TabStripPlacement)
            {
                case Dock.Top:
                case Dock.Bottom:
                    _selectionMarker.HorizontalAlignment = HorizontalAlignment.Left;
                    break;
                case Dock.Left:
                    _selectionMarker.VerticalAlignment = VerticalAlignment.Top;
                    break;
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
                base.PrepareContainerForItemOverride(element, item);
                // The selected tab's layout slot isn't known until its container loads, so
                // placement waits for that Loaded; OnTabPrepared unhooks itself, so it runs once
                // per preparation.
                if (Equals(item, SelectedItem))
                {
                    GetSelectedTabItem().Loaded += OnTabPrepared;
                }
        }

        private void OnTabPrepared(object sender, RoutedEventArgs e)
        {

            PlaceSelectionMarker();


            (sender as FrameworkElement).Loaded -= OnTabPrepared;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            // Before the control is loaded, with animation off, or when the previous index is -1,
            // the base call runs at once and only the index is recorded.
            if (!IsLoaded || !IsContentSwitchAnimated || _prevIndex == -1)
            {
                base.OnSelectionChanged(e);
                _prevIndex = SelectedIndex;
                return;
            }

            // A cleared selection switches at once and starts over, as a first selection does.
            if (SelectedIndex == -1)
            {
                base.OnSelectionChanged(e);
                _prevIndex = -1;
                return;
            }


            ContentPresenter selectedContentHost = GetSelectedContentHost();
            // The sign follows the direction of travel. Going from index 1 to 3 gives 1 - 3 = -2 <
            // 0, so shiftX = 50: the old content slides from 0 to -50, and the new one enters from
            // 100 to 0. Going back reverses both signs.
            var shiftX = _prevIndex - SelectedIndex < 0 ? 50 : -50;

            // Runs after the 75 ms exit slide. The held-back base call now switches the content
            // and raises SelectionChanged, which starts the marker animation. The host then slides
            // in and fades back to full opacity over 150 ms.
            void OnAnimCompleted()
            {
                base.OnSelectionChanged(e);
                AnimateTransform(selectedContentHost, 2 * shiftX, 0, null, 150, EasingMode.EaseOut);
                UIElementExtensions.AnimateOpacity(selectedContentHost, 150, 0, 1, new ExponentialEase() { EasingMode = EasingMode.EaseOut }, FillBehavior.HoldEnd);
            }

            // Exit step: fade to 0 and slide 50 px against the direction of travel, both over 75
            // ms; opacity holds at 0 until the entry fade replaces it.
            UIElementExtensions.AnimateOpacity(selectedContentHost, 75, 1, 0, new ExponentialEase() { EasingMode = EasingMode.EaseIn }, FillBehavior.HoldEnd);
            AnimateTransform(selectedContentHost, 0, -1 * shiftX, OnAnimCompleted, 75, EasingMode.EaseOut);

            // Recorded now rather than on completion, so a change that arrives mid-animation is
            // compared against this selection.
            _prevIndex = SelectedIndex;
        }

        /// <summary>
        /// Places the marker, when the template has one, on the selected tab's layout slot without
        /// animating.
        /// </summary>
        private void PlaceSelectionMarker()
        {
            if (SelectedItem == null || _selectionMarker == null)
                return;

            var selectedItem = GetSelectedTabItem();
            if (selectedItem == null)
                return;

            // The layout slot gives the tab's position and size in its parent's coordinates; its
            // start edge becomes the marker's margin and its length the marker's size.
            var bounds = LayoutInformation.GetLayoutSlot(selectedItem);

            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
            {
                _selectionMarker.Margin = new Thickness(bounds.Left, 0, 0, 0);
                _selectionMarker.Width = bounds.Width;

                return;
            }

            if (TabStripPlacement == Dock.Left)
            {
                _selectionMarker.Margin = new Thickness(0, bounds.Top, 0, 0);
                _selectionMarker.Height = bounds.Height;
            }

            
        }

        private void OnSelectionChangedHandler(object sender, SelectionChangedEventArgs e)
        {
            // Reached through the SelectionChanged event raised by the base call, so after any
            // content exit animation. Without a marker or a generated selected container, nothing
            // happens.
            if (_selectionMarker != null)
            {
                if (SelectedItem == null)
                    return;

                var selectedTabItem = GetSelectedTabItem();
                if (selectedTabItem == null)
                    return;

                void OnSelectedItemLoaded(object s, RoutedEventArgs e1)
                {
                    AnimateSelectionMarker();
                }

                // A loaded tab already has a valid layout slot, so the marker can move at once.
                if (selectedTabItem.IsLoaded)
                {
                    AnimateSelectionMarker();
                    return;
                }

                selectedTabItem.LayoutTransform = new TranslateTransform(-1 * DefaultAnimationDurationMs, 0);

                // with move item
                if (this.GetIsMovingItem())
                {
                    selectedTabItem.Loaded += OnSelectedItemLoaded;
                    return;
                }
                
                selectedTabItem.Loaded += (s, e1) =>
                {
                    DoShiftTabContent(selectedTabItem, () => AnimateSelectionMarker());
                };
            }

        }

        /// <summary>
        /// Moves the marker to the given bounds or, when bounds equals default(Rect), to the
        /// selected tab's layout slot; a passed all-zero Rect therefore counts as no bounds. Any
        /// exception thrown while setting up, such as from a missing marker or selected container,
        /// is swallowed and leaves the marker as it was.
        /// </summary>
        public void AnimateSelectionMarker(Rect bounds = default(Rect))
        {
            try
            {
                var curBounds = bounds != default(Rect) ? bounds : LayoutInformation.GetLayoutSlot(GetSelectedTabItem());

                if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
                {
                    // The margin animation uses FillBehavior.Stop and writes the final margin as a
                    // local value on completion. Later direct margin changes, such as
                    // ShiftSelectionMarker, then take effect instead of being masked by a held
                    // animation.
                    var markerMarginAnim = new ThicknessAnimation()
                    {
                        To = new Thickness(curBounds.Left, 0, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop,
                    };

                    markerMarginAnim.Completed += (s, e) =>
                    {
                        _selectionMarker.Margin = new Thickness(curBounds.Left, 0, 0, 0);
                    };


                    // Width keeps the default hold-end fill, so the animated width stays in force
                    // after the animation completes.
                    var widthMarkerAnim = new DoubleAnimation()
                    {
                        To = curBounds.Width,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut },
                    };

                    if (double.IsNaN(_selectionMarker.Width))
                        widthMarkerAnim.From = 0;


                    _selectionMarker.BeginAnimation(MarginProperty, markerMarginAnim);
                    // Width animates only when both the target slot width and the marker's current
                    // width are numbers; the margin still moves either way.
                    if (!double.IsNaN(curBounds.Width) && !double.IsNaN(_selectionMarker.Width))
                        _selectionMarker.BeginAnimation(WidthProperty, widthMarkerAnim);
                }
                else if (TabStripPlacement == Dock.Left || TabStripPlacement == Dock.Right)
                {
                    // Same scheme on the vertical axis for left and right strips: the top margin
                    // and the height follow the slot's Top and Height.
                    var markerMarginAnim = new ThicknessAnimation()
                    {
                        To = new Thickness(0, curBounds.Top, 0, 0),
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut },
                        FillBehavior = FillBehavior.Stop,
                    };

                    markerMarginAnim.Completed += (s, e) =>
                    {
                        _selectionMarker.Margin = new Thickness(0, curBounds.Top, 0, 0);
                    };


                    var heightMarkerAnim = new DoubleAnimation()
                    {
                        To = curBounds.Height,
                        Duration = TimeSpan.FromMilliseconds(SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseInOut },
                    };

                    if (double.IsNaN(_selectionMarker.Height))
                        heightMarkerAnim.From = 0;


                    _selectionMarker.BeginAnimation(MarginProperty, markerMarginAnim);
                    if (!double.IsNaN(curBounds.Height) && !double.IsNaN(_selectionMarker.Height))
                        _selectionMarker.BeginAnimation(HeightProperty, heightMarkerAnim);
                }

            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Grows a tab open by animating its MaxWidth (top or bottom strip) or its MaxHeight (left
        /// strip) from 0 to its measured size over 300 ms; for example, a 120 px wide tab's cap
        /// goes from 0 to 120. On completion the cap is lifted and onCompletedAction runs. Returns
        /// the animation, or null when creation animation is off or no branch matches, and in those
        /// cases onCompletedAction is not invoked.
        /// </summary>
        AnimationTimeline DoShiftTabContent(TabItem tabItem, Action onCompletedAction = null)
        {
            if (EnableTabCreationAnimation)
            {
                // Gives the tab an identity render offset before it grows.
                var transform = new TranslateTransform();
                tabItem.RenderTransform = transform;
            }
            else
                return null;

            AnimationTimeline sizeChangeAnimation = null;
            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
            {
                sizeChangeAnimation = new DoubleAnimation()
                {
                    From = 0,
                    To = tabItem.ActualWidth,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop,
                };
                sizeChangeAnimation.Completed += (s, e) =>
                {
                    // With FillBehavior.Stop the animated cap drops away, and the local value left
                    // is infinity, so the tab sizes freely from then on.
                    tabItem.MaxWidth = double.PositiveInfinity;
                    onCompletedAction?.Invoke();
                };

                tabItem.BeginAnimation(MaxWidthProperty, sizeChangeAnimation);
            }
            else if (TabStripPlacement == Dock.Left)
            {
                sizeChangeAnimation = new DoubleAnimation()
                {
                    From = 0,
                    To = tabItem.ActualHeight,
                    Duration = TimeSpan.FromMilliseconds(300),
                    EasingFunction = new ExponentialEase() { EasingMode = EasingMode.EaseOut },
                    FillBehavior = FillBehavior.Stop,
                };
                sizeChangeAnimation.Completed += (s, e) =>
                {
                    tabItem.MaxHeight = double.PositiveInfinity;
                    onCompletedAction?.Invoke();
                };

                tabItem.BeginAnimation(MaxHeightProperty, sizeChangeAnimation);
            }
            return sizeChangeAnimation;
        }

        /// <summary>
        /// Returns null when no TabItem container exists for the selected item.
        /// </summary>
        public TabItem GetSelectedTabItem()
        {
            return ItemContainerGenerator.ContainerFromItem(SelectedItem) as TabItem;
        }

        public void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            _isMoving = true;
            ItemsControlExtensions.MoveItem(this, fromIndex, toIndex, finalSlotBounds);
            _isMoving = false;
        }


        /// <summary>
        /// Offsets the marker by dx and dy from its current margin, resetting the right and bottom
        /// margins to 0.
        /// </summary>
        public void ShiftSelectionMarker(double dx, double dy)
        {
            _selectionMarker.Margin = new Thickness(_selectionMarker.Margin.Left + dx, _selectionMarker.Margin.Top + dy, 0, 0);
        }

        public void SetSelectionMarkerMargin(double left, double top)
        {
            // Sets the marker's start offsets directly. While a margin animation from
            // AnimateSelectionMarker is still running, its animated value wins until the animation
            // stops.
            _selectionMarker.Margin = new Thickness(left, top, 0, 0);
        }

        /// <summary>
        /// Replaces the element's render transform with a fresh horizontal translation that starts
        /// at from, then animates X to to. A duration of 0 means the 150 ms default. Any earlier
        /// transform on the element is discarded, so each call starts from its own from value.
        /// </summary>
        private void AnimateTransform(UIElement uiElement, double from, double to, Action onCompleted = null, int duration = 0, EasingMode easingMode = EasingMode.EaseInOut)
        {
            TranslateTransform transform = new TranslateTransform(from, 0);
            uiElement.RenderTransform = transform;
            var animation = new DoubleAnimation(to, TimeSpan.FromMilliseconds((duration == 0) ? DefaultAnimationDurationMs : duration))
            {
                EasingFunction = new ExponentialEase() { EasingMode = easingMode },
            };

            if (onCompleted != null)
            {
                animation.Completed += (s, e) =>
                {
                    onCompleted();
                };
            }

            transform.BeginAnimation(TranslateTransform.XProperty, animation);
        }
    }

}
