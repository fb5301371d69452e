/*
 * A plain field container for one postflop diagram cell: its relative size and X start, filter
 * group, hand count and percent, string colors, and display flags.
 */
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
	public class PostflopDiagramCellRenderData
	{
		public double RelativeWidth;

		public double RelativeHeight;

		public double RelativeStartPointX;

		public int FilterGroupId;

		public FilterGroup FilterGroup;

		public int HandsCount;

		public bool ShowHandsCount;

		public double HandsCountFontSize;

		public string HandsCountForeground;

		public string Background;

		public bool IsVertical;

		public bool IndicatorsHasEqualSizes;

		public bool ShowPercents;

		public int Percents;
	}
}
