/*
 * A Grid that draws one page item, with its size bound to Bounds and its content inside a Border
 * bound to the item's Border options. A layer of thumbs on top turns mouse drags into
 * OnDragStarted, OnDragDelta and OnDragCompleted calls on the StatPageItemViewModel in its
 * DataContext. A click anywhere on the item selects it first.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    // A page item in the working area: its content in its border, and, while it is selected, the
    // thumbs that resize it (corners and edges) and move it (the bar above it).
    public class StatPageItemView : Grid
    {
        /// <summary>
        /// One converter instance is shared by every item view.
        /// </summary>
        private static readonly StringOrNullToBrushConverter BrushConverter = new StringOrNullToBrushConverter();

        public StatPageItemView()
        {
            SetBinding(WidthProperty, "Bounds.Width");
            SetBinding(HeightProperty, "Bounds.Height");

            var border = new Border { Child = new ContentPresenter() };
            border.SetBinding(Border.BorderBrushProperty, new Binding("Border.BorderBrush") { Converter = BrushConverter });
            border.SetBinding(Border.BorderThicknessProperty, "Border.EdgeValue");
            ((ContentPresenter)border.Child).SetBinding(ContentPresenter.ContentProperty, "Content");
            Children.Add(border);

            // The negative margin lets the 8-unit thumbs stick out 4 units past each edge, so they
            // sit centred on the border.
            var thumbs = new Grid { Margin = new Thickness(-4) };
            thumbs.SetBinding(VisibilityProperty, new Binding("IsSelected") { Converter = new BooleanToVisibilityConverter() });
            // Each cursor shows what its thumb drags: the stretched bar moves the item, and the
            // others resize from a corner or from the middle of a side.
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Stretch, VerticalAlignment.Top, Cursors.SizeAll).WithMargin(8, -8, 8, 0));
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Center, VerticalAlignment.Top, Cursors.SizeNS));
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Left, VerticalAlignment.Top, Cursors.SizeNWSE));
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Right, VerticalAlignment.Bottom, Cursors.SizeNWSE));
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Right, VerticalAlignment.Top, Cursors.SizeNESW));
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Left, VerticalAlignment.Bottom, Cursors.SizeNESW));
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Left, VerticalAlignment.Center, Cursors.SizeWE));
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Right, VerticalAlignment.Center, Cursors.SizeWE));
            thumbs.Children.Add(CreateThumb(HorizontalAlignment.Center, VerticalAlignment.Bottom, Cursors.SizeNS));
            Children.Add(thumbs);
        }

        private StatPageItemViewModel ViewModel => (StatPageItemViewModel)DataContext;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The tunnelling preview event reaches this grid before its thumbs and content handle
            // the press, so the item is selected even when a child takes the click.
            base.OnPreviewMouseLeftButtonDown(e);
            ViewModel.Select();
        }

        // The thumb's alignment tells the view model which edges it moves; the bar on top moves
        // the whole item (a pair no resize uses).
        private Thumb CreateThumb(HorizontalAlignment horizontal, VerticalAlignment vertical, Cursor cursor)
        {
            // Only the move bar stretches (a NaN width lets it fill); every other thumb is an 8 by
            // 8 square.
            var thumb = new Thumb
            {
                HorizontalAlignment = horizontal,
                VerticalAlignment = vertical,
                Width = horizontal == HorizontalAlignment.Stretch ? double.NaN : 8,
                Height = 8,
                Cursor = cursor
            };
            // The rendered size is passed in because a new item's Bounds holds NaN width and
            // height, taking its size from the content.
            thumb.DragStarted += (sender, e) => ViewModel.OnDragStarted(ActualWidth, ActualHeight);
            thumb.DragDelta += (sender, e) => ViewModel.OnDragDelta(e.HorizontalChange, e.VerticalChange, horizontal, vertical);
            thumb.DragCompleted += (sender, e) => ViewModel.OnDragCompleted();
            return thumb;
        }
    }
}
