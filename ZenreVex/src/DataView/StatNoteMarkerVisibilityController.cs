using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView
{
    // Puts the note marker of a stat cell in the corner of the cell (column, row, spans) of the
    // table grid around the cell's text, shown while the player has a note on the stat.
    public class StatNoteMarkerVisibilityController
    {
        public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty = DependencyProperty.RegisterAttached(
            "StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController), typeof(StatNoteMarkerVisibilityController), new PropertyMetadata(null));

        private static readonly DependencyProperty MarkerProperty = DependencyProperty.RegisterAttached(
            "Marker", typeof(StatNoteMarkerViewLogical), typeof(StatNoteMarkerVisibilityController), new PropertyMetadata(null));

        public StatNoteMarkerVisibilityController(TextBlock target, StatisticsViewData data, int filterId, int column, int row, int columnSpan, int rowSpan)
        {
            FilterId = filterId;
            target.Loaded += (s, e) =>
            {
                var grid = target.FindParent<Grid>();
                if (grid == null || target.GetValue(MarkerProperty) != null)
                    return;
                var marker = new StatNoteMarkerViewLogical { Player = data.Player, FilterId = filterId, HorizontalAlignment = HorizontalAlignment.Right, VerticalAlignment = VerticalAlignment.Top };
                var view = marker.GetRootView();
                marker.RootView = view;
                view.Visibility = data.FilterIdsWithNotes?.Contains(filterId) == true ? Visibility.Visible : Visibility.Collapsed;
                grid.Add(view, column, row, 1, columnSpan, rowSpan);
                // The text holds the marker, whose handler of saved notes lives as long as it does.
                target.SetValue(MarkerProperty, marker);
            };
        }

        public int FilterId { get; }

        public static StatNoteMarkerVisibilityController GetStatNoteMarkerVisibilityController(DependencyObject obj)
        {
            return (StatNoteMarkerVisibilityController)obj.GetValue(StatNoteMarkerVisibilityControllerProperty);
        }

        public static void SetStatNoteMarkerVisibilityController(DependencyObject obj, StatNoteMarkerVisibilityController value)
        {
            obj.SetValue(StatNoteMarkerVisibilityControllerProperty, value);
        }
    }
}
