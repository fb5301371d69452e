/*
 * Snaps a page item while it is dragged. OnDragStarted collects the bounds of the other items on
 * the same page. Each OnDragDelta shifts the item onto a nearby left or top edge, and
 * OnDragCompleted drops the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    // While an item is moved, its left and top edges snap to those of the other items of its page.
    public class StatPageItemDragObserver : IDragObserver
    {
        private const double SnapDistance = 4;

        private readonly StatPageItemViewModel _item;
        private List<Rect> _others = new List<Rect>();
        private Rect _last;

        public StatPageItemDragObserver(StatPageItemViewModel item)
        {
            _item = item;
        }

        public void OnDragStarted()
        {
            var page = ViewModelTreeHelper.FindParent<StatPageViewModel>(_item);
            if (page != null)
                _others = page.Items.Where(x => x != _item).Select(x => x.Bounds.GetModel()).ToList();
            _last = _item.Bounds.GetModel();
        }

        public void OnDragDelta()
        {
            var bounds = _item.Bounds.GetModel();
            // A resize keeps its edges where the thumb puts them.
            if (bounds.Width.Equals(_last.Width) && bounds.Height.Equals(_last.Height))
            {
                double dx = GetSnap(_others.Select(x => x.X), bounds.X);
                double dy = GetSnap(_others.Select(x => x.Y), bounds.Y);
                if (dx != 0 || dy != 0)
                    _item.Shift(new DeltaSize(dx, dy, 0, 0));
            }
            _last = _item.Bounds.GetModel();
        }

        public void OnDragCompleted()
        {
            _others.Clear();
        }

        private static double GetSnap(IEnumerable<double> edges, double value)
        {
            // The first other edge within 4 units wins, in page order. Example: other lefts at 100
            // and 103 with the item at 101 give differences of -1 and 2, so the item shifts by -1
            // to 100.
            return edges.Select(x => x - value).Where(x => x != 0 && Math.Abs(x) <= SnapDistance).DefaultIfEmpty(0).First();
        }
    }
}
