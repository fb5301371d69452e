namespace ZenreVex.DataModel
{
    /// <summary>
    /// A stat as shown: cases of opportunities, the percentage (null without opportunities) and
    /// its text.
    /// </summary>
    public class StatValue
    {
        public int Cases { get; set; }
        public int Opps { get; set; }
        public double? Value { get; set; }
        public string ValueString { get; set; }
    }

    /// <summary>
    /// The statistic of one filter, by the filter's short id.
    /// </summary>
    public class FilterStatData
    {
        public ushort FilterShortId;
        public StatData StatData;

        public FilterStatData(ushort filterShortId, StatData statData)
        {
            FilterShortId = filterShortId;
            StatData = statData;
        }
    }
}
