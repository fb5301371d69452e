/*
 * Arranges its children either in wrapping rows or in one vertical stack, and lets the user
 * reorder them by dragging. In horizontal mode, MeasureOverride fills rows greedily and records
 * the row count, the visible item count and the tallest child height. ArrangeOverride then reuses
 * those fields: it rebalances the row breaks, stretches the items, and moves the row holding the
 * selected child to the bottom. A drag starts when a child raises its drag-initiated event, which
 * takes a snapshot of every child's layout as ChromeSlot entries. Each mouse move shifts the
 * dragged child with a margin and animates neighbours into new slots. Releasing the button
 * animates the child into its final slot and then moves the item in the parent ItemsControl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using ObteTia;

namespace ZenreVex.Common
{
    public class ChromePanel : Panel
    {
        #region Private Fields

        /// <summary>
        /// Snapshot of every child's index and bounds, built at drag start; swaps reorder this list
        /// so it always matches the current visual order.
        /// </summary>
        private List<ChromeSlot> chromeSlots;
        /// <summary>
        /// The child being dragged; it is only meaningful while _isDragging is true.
        /// </summary>
        private FrameworkElement draggedElement;
        /// <summary>
        /// Mouse position, relative to this panel, when the drag began; each frame's margin offset
        /// is measured from it.
        /// </summary>
        private Point dragInitiationMousePosition;
        /// <summary>
        /// Mouse position at the previous processed move, used to find how far the pointer
        /// travelled this frame.
        /// </summary>
        private Point mousePositionLastFrame;
        private bool _isDragging;
        /// <summary>
        /// Where the dragged element was grabbed, in its own coordinates. Subtracting it from the
        /// mouse position gives the element's left or top edge.
        /// </summary>
        private Point grabPositionInElement;
        /// <summary>
        /// Set to true between the release of a drag and the end of the settle animation.
        /// </summary>
        private bool ignoreValueCommittedEvent;

        #endregion Private Fields

        #region Public Fields

        /// <summary>
        /// Defaults to Horizontal, which selects the wrapping row layout; Vertical selects the
        /// single stacked column.
        /// </summary>
        public static readonly DependencyProperty OrientationProperty =
            DependencyProperty.Register("Orientation",
                                        typeof(Orientation),
                                        typeof(ChromePanel),
                                        new PropertyMetadata(Orientation.Horizontal));

        #endregion Public Fields

        #region Public Properties

        public Orientation Orientation
        {
            get { return (Orientation) this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        #endregion Public Properties

        #region Protected Methods

        /// <summary>
        /// Each child added to the panel is enabled as a drag source, and this panel's handler is
        /// attached to it, so any child can start a reorder.
        /// </summary>
        protected override void OnVisualChildrenChanged(DependencyObject visualAdded,
                                                        DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);

            if (visualAdded != null)
            {
                StartDragEvent.SetEnabled(visualAdded, true);
                StartDragEvent.AddDragInitiatedHandler(visualAdded, this.itemStartedDragging);
            }
        }

        /// <summary>
        /// Uses the preview event so the panel sees the release before the captured child handles
        /// it.
        /// </summary>
        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);

            if (this._isDragging)
            {
                this.endDrag();
            }
        }

        /// <summary>
        /// Passes the position relative to this panel, the same space as
        /// dragInitiationMousePosition and the child bounds.
        /// </summary>
        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);

            this.mouseMoved(e.GetPosition(this));
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// The handler is attached to each child, so sender is that child; a second start while a
        /// drag is running is ignored.
        /// </summary>
        private void itemStartedDragging(object sender, RoutedEventArgs e)
        {
            if (!this._isDragging)
            {
                this.startDrag(Mouse.GetPosition(this), sender as FrameworkElement);
            }
        }

        /// <summary>
        /// The order matters: the slots must be captured before any margins change, because
        /// getBounds includes each child's current margin.
        /// </summary>
        private void startDrag(Point dragStartPosition, FrameworkElement draggedElement)
        {
            this.draggedElement = draggedElement;
            this.chromeSlots = this.createChromeSlots(this.draggedElement);

            // Capturing the mouse keeps move events arriving even when the pointer leaves the
            // child.
            this.draggedElement.CaptureMouse();

            // Raises the child above its siblings so it draws over the neighbours it passes.
            Panel.SetZIndex(this.draggedElement, 250);

            this.dragInitiationMousePosition = dragStartPosition;
            // Converts the panel-space start point into the child's own coordinates. Subtracting
            // it from later mouse positions gives the child's leading edge.
            this.grabPositionInElement = this.TranslatePoint(this.dragInitiationMousePosition, this.draggedElement);
            this.mousePositionLastFrame = this.dragInitiationMousePosition;

            this._isDragging = true;
        }

        /// <summary>
        /// Settles the dragged child into the slot it now occupies. The ItemsControl is only
        /// reordered once that animation completes.
        /// </summary>
        private void endDrag()
        {
            if (this._isDragging)
            {
                this.ignoreValueCommittedEvent = true;
                this._isDragging = false;
                this.draggedElement.ReleaseMouseCapture();

                // The drag initiator slot carries the index the dragged child has reached through
                // swaps.
                var chromeSlot = this.chromeSlots.First(x => x.IsDragInitiatorSlot);

                var animateToSlot = chromeSlot.GetMarginFromInitialBounds();

                var animation = this.AnimateTo(this.draggedElement, animateToSlot);

                // Runs only after the settle animation, so the item move and the margin reset
                // happen after the user has seen the slide.
                animation.Completed += delegate {
                    Panel.SetZIndex(this.draggedElement, 0);

                    // For example, if the child started at index 1 and two neighbours were swapped
                    // past it to the right, CurrentIndex is 3 and the item is moved from 1 to 3.
                    if (chromeSlot.InitialIndex != chromeSlot.CurrentIndex)
                    {
                        this.ParentItemsControl.MoveItem(chromeSlot.InitialIndex, chromeSlot.CurrentIndex,
                                                         chromeSlot.Bounds);
                    }

                    // All drag offsets lived in margins; clearing them lets the next layout pass
                    // place the reordered children from scratch.
                    foreach (FrameworkElement child in this.Children)
                    {
                        child.Margin = new Thickness(0);
                    }

                    this.ignoreValueCommittedEvent = false;
                };
            }
        }

        /// <summary>
        /// Runs on every preview mouse move. It follows the pointer with a margin offset and swaps
        /// neighbours whose centre the dragged child crosses during this frame.
        /// </summary>
        private void mouseMoved(Point mousePosition)
        {
            if (!this._isDragging)
            {
                return;
            }

            // Ends the drag if the button was released where the panel never saw the button-up
            // event.
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                this.endDrag();
                return;
            }

            // Deltas from the previous processed frame. A frame that returns early leaves
            // mousePositionLastFrame unchanged, so the next delta spans both moves.
            var distanceSinceLastFrameX = mousePosition.X - this.mousePositionLastFrame.X;
            var distanceSinceLastFrameY = mousePosition.Y - this.mousePositionLastFrame.Y;

            // Because getBounds adds the current margin, these bounds reflect where the child was
            // drawn on the previous frame.
            var draggedElementBounds = this.getBounds(this.draggedElement);

            var marginOffset = new Thickness();

            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    // Equal and opposite left and right margins shift the child by the mouse delta
                    // without changing its arranged width. For example, moving 30 to the right
                    // gives Thickness(30, 0, -30, 0).
                    marginOffset = new Thickness(
                        mousePosition.X - this.dragInitiationMousePosition.X,
                        0,
                        this.dragInitiationMousePosition.X - mousePosition.X,
                        0);

                    // Stops following the pointer once the child's left edge (mouse X minus grab
                    // offset) would reach the panel's left edge.
                    if (mousePosition.X - this.grabPositionInElement.X <= 0)
                    {
                        return;
                    }
                    // Likewise stops when the child's right edge would reach the panel's right
                    // edge; neither the margin nor the last-frame position is updated.
                    if (mousePosition.X + this.draggedElement.ActualWidth - this.grabPositionInElement.X >= this.ActualWidth)
                    {
                        return;
                    }

                    var leftOfDraggedElementLayout = draggedElementBounds.X;
                    var rightOfDraggedElementLayout = draggedElementBounds.TopRight.X;

                    // ToList copies the filtered slots because the swaps below reorder chromeSlots
                    // during the loop.
                    foreach (var adjacentSlot in this.chromeSlots.Where(x => !x.IsDragInitiatorSlot).ToList())
                    {
                        if (distanceSinceLastFrameX > 0)
                        {
                            // dragging into the center-x of any element
                            if (rightOfDraggedElementLayout < adjacentSlot.BoundsCenter.X)
                            {
                                // A swap happens when this frame's movement carries the right edge
                                // across the neighbour's centre. For example, right edge 200,
                                // neighbour centre 230 and a delta of 40 trigger a swap, because
                                // 230 <= 240.
                                if (adjacentSlot.BoundsCenter.X <= rightOfDraggedElementLayout + distanceSinceLastFrameX)
                                {
                                    this.swapRight(adjacentSlot);
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // dragging into the center-x of any element
                            if (leftOfDraggedElementLayout + distanceSinceLastFrameX <= adjacentSlot.BoundsCenter.X && adjacentSlot.BoundsCenter.X < leftOfDraggedElementLayout)
                            {
                                this.swapLeft(adjacentSlot);
                                continue;
                            }
                        }
                    }

                    break;
                case Orientation.Vertical:
                    // Same scheme along Y: the top margin carries the delta and the bottom margin
                    // carries its negative.
                    marginOffset = new Thickness(0, mousePosition.Y - this.dragInitiationMousePosition.Y, 0,
                                                 this.dragInitiationMousePosition.Y - mousePosition.Y);
                    // Same edge limits as the horizontal case, applied to the top and bottom of
                    // the panel.
                    if (mousePosition.Y - this.grabPositionInElement.Y <= 0)
                    {
                        return;
                    }
                    if (mousePosition.Y + this.draggedElement.ActualHeight - this.grabPositionInElement.Y >= this.ActualHeight)
                    {
                        return;
                    }

                    var topOfDraggedElementLayout = draggedElementBounds.Y;
                    var bottomOfDraggedElementLayout = draggedElementBounds.BottomRight.Y;

                    foreach (var adjacentSlot in this.chromeSlots.Where(x => !x.IsDragInitiatorSlot).ToList())
                    {
                        if (distanceSinceLastFrameY > 0)
                        {
                            // dragging into the center-y of any element
                            if (bottomOfDraggedElementLayout < adjacentSlot.BoundsCenter.Y)
                            {
                                if (adjacentSlot.BoundsCenter.Y <= bottomOfDraggedElementLayout + distanceSinceLastFrameY)
                                {
                                    this.swapDown(adjacentSlot);
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            // dragging into the center-y of any element
                            if (topOfDraggedElementLayout + distanceSinceLastFrameY <= adjacentSlot.BoundsCenter.Y && adjacentSlot.BoundsCenter.Y < topOfDraggedElementLayout)
                            {
                                this.swapUp(adjacentSlot);
                                continue;
                            }
                        }
                    }

                    break;
            }

            // Applied only when neither edge limit returned early, so the child stays inside the
            // panel.
            this.draggedElement.Margin = marginOffset;

            this.mousePositionLastFrame = mousePosition;
        }

        /// <summary>
        /// Builds one slot per child in Children order. InitialIndex and CurrentIndex start equal,
        /// and InitialBounds keeps the starting layout so GetMarginFromInitialBounds can express
        /// later moves as margins.
        /// </summary>
        private List<ChromeSlot> createChromeSlots(FrameworkElement draggedElement)
        {
            var slots = new List<ChromeSlot>();

            int i = 0;
            foreach (FrameworkElement child in this.Children)
            {
                // The cast in the foreach assumes every child is a FrameworkElement.
                slots.Add(new ChromeSlot
                                   {
                                       InitialIndex = i,
                                       CurrentIndex = i,
                                       Bounds = this.getBounds(child),
                                       InitialBounds = this.getBounds(child),
                                       IsDragInitiatorSlot = Equals(child, draggedElement),
                                       Item = child
                                   });

                i++;
            }

            return slots;
        }

        /// <summary>
        /// Moves a neighbour one place left past the slot just before it in the list, while
        /// dragging right. For example, if the dragged slot is at X 0 with width 100 and the
        /// neighbour at X 100 has width 60, the neighbour moves to X 0 and the dragged slot's
        /// bounds move to X 60.
        /// </summary>
        private void swapRight(ChromeSlot movedSlot)
        {
            movedSlot.CurrentIndex--;
            var index = this.chromeSlots.IndexOf(movedSlot);
            var okSlot = this.chromeSlots[index - 1];
            okSlot.CurrentIndex++;

            // Keeps the list order in step with the updated CurrentIndex values.
            this.chromeSlots.Remove(movedSlot);
            this.chromeSlots.Insert(index - 1, movedSlot);

            var originX = okSlot.Bounds.X;
            okSlot.Bounds = new Rect(originX + movedSlot.Bounds.Width, okSlot.Bounds.Y, okSlot.Bounds.Width,
                                     okSlot.Bounds.Height);

            movedSlot.Bounds = new Rect(originX, movedSlot.Bounds.Y, movedSlot.Bounds.Width,
                                        movedSlot.Bounds.Height);

            // Only the neighbour is animated; the dragged child keeps following the mouse through
            // its own margin.
            this.AnimateTo(movedSlot.Item, movedSlot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Moves a neighbour one place right past the slot just after it in the list, while
        /// dragging left. For example, if the neighbour is at X 0 with width 60 and the dragged
        /// slot at X 60 has width 100, the dragged slot's bounds move to X 0 and the neighbour's
        /// move to X 100.
        /// </summary>
        private void swapLeft(ChromeSlot movedSlot)
        {
            movedSlot.CurrentIndex++;
            var index = this.chromeSlots.IndexOf(movedSlot);
            var okSlot = this.chromeSlots[index + 1];
            okSlot.CurrentIndex--;

            this.chromeSlots.Remove(movedSlot);
            this.chromeSlots.Insert(index + 1, movedSlot);

            var originX = movedSlot.Bounds.X;
            okSlot.Bounds = new Rect(originX, okSlot.Bounds.Y, okSlot.Bounds.Width, okSlot.Bounds.Height);

            movedSlot.Bounds = new Rect(originX + okSlot.Bounds.Width, movedSlot.Bounds.Y, movedSlot.Bounds.Width,
                                        movedSlot.Bounds.Height);

            this.AnimateTo(movedSlot.Item, movedSlot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Vertical counterpart of swapRight: the neighbour takes the earlier slot's top Y, and the
        /// earlier slot moves down by the neighbour's height.
        /// </summary>
        private void swapDown(ChromeSlot movedSlot)
        {
            movedSlot.CurrentIndex--;
            var index = this.chromeSlots.IndexOf(movedSlot);
            var okSlot = this.chromeSlots[index - 1];
            okSlot.CurrentIndex++;

            this.chromeSlots.Remove(movedSlot);
            this.chromeSlots.Insert(index - 1, movedSlot);

            var originY = okSlot.Bounds.Y;
            okSlot.Bounds = new Rect(okSlot.Bounds.X, originY + movedSlot.Bounds.Height, okSlot.Bounds.Width,
                                     okSlot.Bounds.Height);

            movedSlot.Bounds = new Rect(movedSlot.Bounds.X, originY, movedSlot.Bounds.Width,
                                        movedSlot.Bounds.Height);

            this.AnimateTo(movedSlot.Item, movedSlot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Vertical counterpart of swapLeft: the later slot takes the neighbour's top Y, and the
        /// neighbour moves below it by that slot's height.
        /// </summary>
        private void swapUp(ChromeSlot movedSlot)
        {
            movedSlot.CurrentIndex++;
            var index = this.chromeSlots.IndexOf(movedSlot);
            var okSlot = this.chromeSlots[index + 1];
            okSlot.CurrentIndex--;

            this.chromeSlots.Remove(movedSlot);
            this.chromeSlots.Insert(index + 1, movedSlot);

            var originY = movedSlot.Bounds.Y;
            okSlot.Bounds = new Rect(okSlot.Bounds.X, originY, okSlot.Bounds.Width, okSlot.Bounds.Height);

            movedSlot.Bounds = new Rect(movedSlot.Bounds.X, originY + okSlot.Bounds.Height, movedSlot.Bounds.Width,
                                        movedSlot.Bounds.Height);

            this.AnimateTo(movedSlot.Item, movedSlot.GetMarginFromInitialBounds());
        }

        /// <summary>
        /// Walks up the visual tree from the element that raised the mouse event until it reaches a
        /// direct child of this panel. It returns null if the source is not inside any child.
        /// </summary>
        private FrameworkElement traverseForItemControl(MouseButtonEventArgs e)
        {
            var dependencyObject = e.OriginalSource as DependencyObject;

            while (dependencyObject != null)
            {
                if (this.Children.Contains(dependencyObject as UIElement))
                {
                    break;
                }

                dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
            }

            return dependencyObject as FrameworkElement;
        }

        /// <summary>
        /// Returns the child's arranged slot offset by its current left and top margin, with the
        /// slot's own width and height. This gives the drawn position while a drag margin is
        /// applied.
        /// </summary>
        private Rect getBounds(FrameworkElement item)
        {
            var rect = LayoutInformation.GetLayoutSlot(item);
            return new Rect(rect.Left + item.Margin.Left, rect.Top + item.Margin.Top, rect.Width, rect.Height);
        }

        /// <summary>
        /// Animates Margin to the target over 250 ms with an eased curve. With FillBehavior.Stop
        /// the animated value does not hold after the end, so the callback assigns the final margin
        /// as a local value.
        /// </summary>
        private AnimationTimeline AnimateTo(FrameworkElement item, Thickness newMargin)
        {
            var animation = new ThicknessAnimation
            {
                To = newMargin,
                Duration = TimeSpan.FromMilliseconds(250),
                FillBehavior = FillBehavior.Stop,
                EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseInOut}
            };
            item.Animate(MarginProperty, animation, () => { item.Margin = newMargin; });
            return animation;
        }

        #endregion Private Methods

        #region Protected Properties

        /// <summary>
        /// Walks up the visual tree from this panel, starting with the panel itself, and returns
        /// the first ItemsControl found, or null if there is none.
        /// </summary>
        protected virtual ItemsControl ParentItemsControl
        {
            get
            {
                DependencyObject depObj = this;
                while (depObj != null)
                {
                    if (depObj is ItemsControl) break;
                    depObj = VisualTreeHelper.GetParent(depObj);
                }

                return depObj as ItemsControl;
            }
        }

        #endregion Protected Properties

        #region Protected Methods

        /// <summary>
        /// Resets the row count, item count and tallest height on every pass; arrangeRows and
        /// InternalColumnWidths depend on these values from the latest measure.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            var size = new Size();

            this.rows = 1;
            this._nItems = 0;
            this._maxHeight = 0.0;

            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    var itemsInRow = 0;
                    var rowWidth = 0.0;
                    var maxRowWidth = 0.0;

                    // Collapsed children take no space and are not counted in _nItems.
                    foreach (UIElement internalChild in this.InternalChildren)
                    {
                        if (internalChild.Visibility == Visibility.Collapsed)
                        {
                            continue;
                        }

                        this._nItems++;
                        internalChild.Measure(constraint);
                        var childSize = GetDesiredChildSize(internalChild);
                        if (this._maxHeight < childSize.Height)
                        {
                            this._maxHeight = childSize.Height;
                        }

                        // Greedy wrap: a child starts a new row when it would overflow the
                        // constraint, except as the first item of a row. For example, with width
                        // 300 and children of width 120, the third child wraps, giving 2 rows and
                        // a widest row of 240.
                        if (rowWidth + childSize.Width > constraint.Width && itemsInRow > 0)
                        {
                            if (maxRowWidth < rowWidth)
                            {
                                maxRowWidth = rowWidth;
                            }

                            rowWidth = childSize.Width;
                            itemsInRow = 1;
                            this.rows++;
                        }
                        else
                        {
                            rowWidth += childSize.Width;
                            itemsInRow++;
                        }
                    }

                    if (maxRowWidth < rowWidth)
                    {
                        maxRowWidth = rowWidth;
                    }

                    // Every row is given the height of the tallest child across all rows.
                    size.Height = this._maxHeight * this.rows;

                    // The panel asks for the widest row when that is narrower than the constraint,
                    // and otherwise for the full constraint width.
                    size.Width = double.IsInfinity(size.Width) || double.IsNaN(size.Width) || maxRowWidth < constraint.Width
                                     ? maxRowWidth
                                     : constraint.Width;

                    break;
                case Orientation.Vertical:
                    // Vertical mode stacks children: the width is the widest child and the height
                    // is the sum of all child heights.
                    foreach (UIElement child in this.InternalChildren)
                    {
                        if (child.Visibility == Visibility.Collapsed)
                        {
                            continue;
                        }

                        this._nItems++;
                        child.Measure(constraint);
                        var desiredChildSize = GetDesiredChildSize(child);

                        if (size.Width < desiredChildSize.Width)
                        {
                            size.Width = desiredChildSize.Width;
                        }

                        size.Height += desiredChildSize.Height;
                    }

                    break;
            }
            return size;
        }

        /// <summary>
        /// Horizontal orientation uses the row layout in arrangeRows; the other orientation stacks
        /// children in ArrangeColumn.
        /// </summary>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            switch (this.Orientation)
            {
                case Orientation.Horizontal:
                    this.arrangeRows(arrangeSize);
                    break;
                default:
                    this.ArrangeColumn(arrangeSize);
                    break;
            }

            return arrangeSize;
        }

        /// <summary>
        /// Returning null disables layout clipping, so a child shifted by a drag margin still draws
        /// beyond the panel's bounds.
        /// </summary>
        protected override Geometry GetLayoutClip(Size layoutSlotSize)
        {
            return null;
        }

        #endregion Protected Methods

        #region Private Fields

        private int rows;
        private int _nItems;
        private double _maxHeight;

        #endregion Private Fields

        #region Private Methods

        /// <summary>
        /// Measures a child without its margin, so drag offsets stored in Margin do not change the
        /// layout; results below zero are clamped to 0.
        /// </summary>
        private static Size GetDesiredChildSize(UIElement element)
        {
            var margin = (Thickness) element.GetValue(MarginProperty);
            var size = new Size();
            size.Width = Math.Max(0.0, element.DesiredSize.Width - margin.Left - margin.Right);
            size.Height = Math.Max(0.0, element.DesiredSize.Height - margin.Top - margin.Bottom);
            return size;
        }

        /// <summary>
        /// Collects the unmargined widths of visible children in order. The array is sized from
        /// _nItems of the last measure, so it assumes the visible set has not changed since then.
        /// </summary>
        private double[] InternalColumnWidths()
        {
            var columnWidths = new double[this._nItems];
            var iColumn = 0;

            foreach (UIElement child in this.InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                Size size = GetDesiredChildSize(child);
                columnWidths[iColumn] = size.Width;
                iColumn++;
            }

            return columnWidths;
        }

        /// <summary>
        /// Places the children row by row. When there is more than one row, the row holding the
        /// selected child goes at the bottom and the rows after it wrap round to the top.
        /// </summary>
        private void arrangeRows(Size arrangeSize)
        {
            var anyRowsPresent = this.rows > 1;
            var selectedRow = 0;
            var rowEndIndices = new int[0];
            var offset = new Vector();

            var columnWidths = this.InternalColumnWidths();

            if (anyRowsPresent)
            {
                // This also widens the entries of columnWidths in place, so the loop below
                // arranges the balanced widths.
                rowEndIndices = this.calculateRowBreaks(arrangeSize.Width, columnWidths);
                selectedRow = this.getSelectedRow(rowEndIndices);

                if (this.Orientation == Orientation.Horizontal)
                {
                    // For example, with 3 rows and selected row 0, row 0 starts at 2 * height, and
                    // rows 1 and 2 follow from the top. With selected row 1, row 0 sits at height,
                    // row 1 at 2 * height, and row 2 at 0.
                    offset.Y = (this.rows - 1 - selectedRow) * this._maxHeight;
                }
            }

            var iColumn = 0;
            var iRow = 0;

            foreach (UIElement child in this.InternalChildren)
            {
                if (child.Visibility == Visibility.Collapsed)
                {
                    continue;
                }

                var isLastInRow = false;
                if (anyRowsPresent)
                {
                    // A child ends a row at its recorded break index or as the last visible child.
                    // With a single row nothing is marked, so no child is stretched.
                    isLastInRow = (iRow < rowEndIndices.Length && rowEndIndices[iRow] == iColumn) ||
                                  iColumn == this._nItems - 1;
                }

                var childDesiredRectSize = new Size(columnWidths[iColumn], this._maxHeight);
                if (isLastInRow)
                {
                    // The last child in a row takes the remaining width, which absorbs rounding so
                    // each row spans the full arrange width.
                    childDesiredRectSize.Width = arrangeSize.Width - offset.X;
                }

                child.Arrange(new Rect(offset.X, offset.Y, childDesiredRectSize.Width, childDesiredRectSize.Height));

                offset.X += childDesiredRectSize.Width;

                if (isLastInRow)
                {
                    // After the selected row is placed, the next row starts at the top.
                    if (iRow == selectedRow && this.Orientation == Orientation.Horizontal)
                    {
                        offset.Y = 0.0;
                    }
                    else
                    {
                        offset.Y += this._maxHeight;
                    }

                    offset.X = 0.0;
                    iRow++;
                }

                iColumn++;
            }
        }

        /// <summary>
        /// Stacks the visible children top to bottom at full width, each at its unmargined desired
        /// height.
        /// </summary>
        private void ArrangeColumn(Size finalSize)
        {
            var top = 0.0;
            foreach (UIElement internalChild in this.InternalChildren)
            {
                if (internalChild.Visibility == Visibility.Collapsed)
                {
                    continue;
                }
                var desiredChildSize = GetDesiredChildSize(internalChild);
                internalChild.Arrange(new Rect(0.0, top, finalSize.Width, desiredChildSize.Height));
                top += desiredChildSize.Height;
            }
        }

        /// <summary>
        /// Finds the row of the first visible child whose Selector.IsSelected is true, counting
        /// rows by the break indices. If no child is selected, or there are no breaks, horizontal
        /// mode returns the last row, which keeps the natural row order.
        /// </summary>
        private int getSelectedRow(int[] rowEndIndices)
        {
            var row = 0;
            var index = 0;

            if (rowEndIndices.Length != 0)
            {
                foreach (UIElement child in this.InternalChildren)
                {
                    if (child.Visibility == Visibility.Collapsed)
                    {
                        continue;
                    }

                    if ((bool) child.GetValue(Selector.IsSelectedProperty))
                    {
                        return row;
                    }

                    // The row counter advances after the child at a break index, because break
                    // indices mark the last item of each row.
                    if (row < rowEndIndices.Length && rowEndIndices[row] == index)
                    {
                        row++;
                    }

                    index++;
                }
            }

            if (this.Orientation == Orientation.Horizontal)
            {
                row = this.rows - 1;
            }

            return row;
        }

        /// <summary>
        /// Fills rows greedily and then moves items from earlier rows into later ones to even out
        /// the spare width per item. It adds the best spread found to each column width and
        /// returns, for each break, the index of a row's last item.
        /// </summary>
        private int[] calculateRowBreaks(double width, double[] columnWidths)
        {
            var bestMaxWidth = 0.0;
            var count = columnWidths.Length;
            var breakCount = this.rows - 1;
            var rowWidth = 0.0;
            var itemsInRow = 0;

            var rowBreaks = new int[breakCount];
            var bestRowBreaks = new int[breakCount];
            var rowItemCounts = new int[this.rows];
            var rowWidths = new double[this.rows];
            var rowExtraWidths = new double[this.rows];
            var bestRowExtraWidths = new double[this.rows];
            var row = 0;

            // Same greedy wrap as MeasureOverride, recording each closed row's width, item count,
            // spare width per item and last index.
            for (var column = 0; column < count; column++)
            {
                if (rowWidth + columnWidths[column] > width && itemsInRow > 0)
                {
                    rowWidths[row] = rowWidth;
                    rowItemCounts[row] = itemsInRow;
                    var extraWidth = Math.Max(0.0, (width - rowWidth) / itemsInRow);
                    rowExtraWidths[row] = extraWidth;
                    rowBreaks[row] = column - 1;

                    if (bestMaxWidth < extraWidth)
                    {
                        bestMaxWidth = extraWidth;
                    }

                    row++;
                    rowWidth = columnWidths[column];
                    itemsInRow = 1;
                }
                else
                {
                    rowWidth += columnWidths[column];
                    // Zero-width columns are not counted as items, so they take no share of the
                    // spare width.
                    if (columnWidths[column] != 0.0)
                    {
                        itemsInRow++;
                    }
                }
            }

            // Returns no breaks when all columns fit in one row at this width.
            if (row == 0)
            {
                return new int[0];
            }

            rowWidths[row] = rowWidth;
            rowItemCounts[row] = itemsInRow;
            var lastExtraWidth = (width - rowWidth) / itemsInRow;
            rowExtraWidths[row] = lastExtraWidth;

            if (bestMaxWidth < lastExtraWidth)
            {
                bestMaxWidth = lastExtraWidth;
            }

            rowBreaks.CopyTo(bestRowBreaks, 0);
            rowExtraWidths.CopyTo(bestRowExtraWidths, 0);

            // Each step picks the row with the most spare width per item (the first on ties). It
            // then pulls the last item of the row above into it. The loop stops when that row is
            // the first row or the pulled item would overflow it.
            while (true)
            {
                var widestRow = 0;
                var maxExtraWidth = 0.0;
                for (var i = 0; i < this.rows; i++)
                {
                    if (maxExtraWidth < rowExtraWidths[i])
                    {
                        maxExtraWidth = rowExtraWidths[i];
                        widestRow = i;
                    }
                }

                if (widestRow == 0)
                {
                    break;
                }

                var previousRow = widestRow - 1;
                var movedWidth = columnWidths[rowBreaks[previousRow]];
                rowWidths[widestRow] += movedWidth;
                // Checked before any other state changes, so the failed move only leaves rowWidths
                // altered, and the loop then exits.
                if (!(rowWidths[widestRow] <= width))
                {
                    break;
                }

                rowBreaks[previousRow]--;
                rowItemCounts[widestRow]++;
                rowWidths[previousRow] -= movedWidth;
                rowItemCounts[previousRow]--;
                rowExtraWidths[previousRow] = (width - rowWidths[previousRow]) / rowItemCounts[previousRow];
                rowExtraWidths[widestRow] = (width - rowWidths[widestRow]) / rowItemCounts[widestRow];

                var newMaxWidth = 0.0;
                for (var j = 0; j < this.rows; j++)
                {
                    if (newMaxWidth < rowExtraWidths[j])
                    {
                        newMaxWidth = rowExtraWidths[j];
                    }
                }

                // A step that does not lower the largest spare width is kept as the working state
                // but not recorded. The search continues from it until a stop condition is
                // reached.
                if (newMaxWidth >= bestMaxWidth)
                {
                    continue;
                }

                bestMaxWidth = newMaxWidth;
                rowBreaks.CopyTo(bestRowBreaks, 0);
                rowExtraWidths.CopyTo(bestRowExtraWidths, 0);
            }

            var bestRow = 0;
            // For example, with width 300 and columns 100, 100, 100 and 50, the greedy rows are
            // [100 100 100] and [50]. The best balance found is [100 100] and [100 50], with 50
            // and 75 spare per item. The columns become 150, 150, 175 and 125.
            for (var column = 0; column < count; column++)
            {
                columnWidths[column] += bestRowExtraWidths[bestRow];

                if (bestRow < breakCount && bestRowBreaks[bestRow] == column)
                {
                    bestRow++;
                }
            }

            return bestRowBreaks;
        }

        #endregion Private Methods
    }
}
