/*
 * Turns a stat's postflop diagram data into bar cells, one per postflop group of the filter, then
 * hands out a rendered view of them through GetRootView. All the counting is done once, in the
 * constructor, so the cells show the data as it was at construction.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    // The postflop diagram of a stat: a bar per hand value of the filter's groups, all as wide, each
    // as high as its hands against the largest group's, and the share of the hands that made
    // none of them ("weak").
    public class PostflopDiagramViewLogical : FrameworkElementLogical
    {
        public List<PostflopDiagramCellRenderData> Cells = new List<PostflopDiagramCellRenderData>();

        public bool ShowWeakHandsPercent;

        public int WeakHandsPercent;

        public PostflopDiagramViewLogical(Filter filter, StatData statData)
        {
            var groupIds = filter.GetPostflopGroupsIds();
            var diagramData = statData.GetPostflopDiagramData();
            var handsByGroup = diagramData.GetDataForGroups(groupIds, null, false, false).HandsByGroup;
            int handsCount = diagramData.Hands.Count;
            // The tallest bar belongs to the largest group. With no groups or no hands this is 0,
            // and every height is then set to 0 instead of dividing by zero.
            int maxCount = handsByGroup.Values.Select(x => x.Count).DefaultIfEmpty(0).Max();
            var colors = ConfigPostflopDiagram.GroupColors;
            for (int i = 0; i < groupIds.Count; i++)
            {
                // Groups are looked up by id, so every id from the filter is expected in the
                // grouped result.
                int count = handsByGroup[groupIds[i]].Count;
                // The colour index spreads the groups over the whole palette; for example, 4
                // groups and 8 colours take colours 0, 2, 4 and 6. Percents are integers rounded
                // down, so 7 of 30 hands gives 23.
                Cells.Add(new PostflopDiagramCellRenderData
                {
                    RelativeStartPointX = (double)i / groupIds.Count,
                    RelativeWidth = 1d / groupIds.Count,
                    RelativeHeight = maxCount == 0 ? 0 : (double)count / maxCount,
                    FilterGroup = new FilterGroup(groupIds[i]),
                    HandsCount = count,
                    ShowHandsCount = count > 0,
                    HandsCountFontSize = ConfigPostflopDiagram.I.HandsCountFontSize,
                    HandsCountForeground = ConfigPostflopDiagram.I.HandsCountForeground,
                    Background = colors[i * colors.Length / groupIds.Count],
                    IsVertical = true,
                    Percents = handsCount == 0 ? 0 : count * 100 / handsCount
                });
            }

            ShowWeakHandsPercent = handsCount > 0;
            // A hand that belongs to no group counts as weak, with the same rounding down.
            WeakHandsPercent = handsCount == 0 ? 0 : diagramData.Hands.Count(x => x.Groups.Count == 0) * 100 / handsCount;
        }

        public override FrameworkElement GetRootView()
        {
            // Each bar gets 20 units of width, so the view grows with the group count; the height
            // stays fixed at 80.
            var view = new PostflopDiagramViewRendered(this) { Height = 80, Width = 20 * Cells.Count };
            // The tooltip names the bar under the mouse.
            view.MouseMove += (s, e) => view.ToolTip = view.GetHitedDrawnElement(e.GetPosition(view)) is PostflopDiagramCellRenderData cell
                ? cell.FilterGroup.Name + ": " + cell.HandsCount
                : null;
            return SetProperties(view);
        }
    }
}
