using System.Linq;
using Common;

namespace ZenreVex.DataView
{
    public partial class HandPlotView
    {
        public HandPlotView(HandPlotInfo handPlotInfo, HandPlotOptions options)
        {
            this.handPlotInfo = handPlotInfo;
            Options = options;
            PopulateView();
        }

        // The collapsed layout, then each street view in it is replaced by one that tells every
        // action on its own, folds included.
        public void PopuplateExpandedView()
        {
            PopuplateCollapsedView();
            var streetViews = Children.OfType<HandPlotStreetView>().ToList();
            for (int i = 0; i < streetViews.Count; i++)
            {
                int row = GetRow(streetViews[i]);
                Children.Remove(streetViews[i]);
                var streetView = new HandPlotStreetView(handPlotInfo.ExpandedStreetInfos[i], Options, handPlotInfo, this);
                this.AddChild(streetView, 0, row);
                streetView.Populate();
            }
        }
    }
}
