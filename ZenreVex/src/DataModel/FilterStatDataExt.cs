
/*
 * Extensions that turn case and opportunity counts into a rounded percentage and pair a StatData
 * with a filter id.
 */
namespace ZenreVex.DataModel
{
    public static class FilterStatDataExt
    {
        public static double StatValue(this FilterStatData statData)
        {
            if (statData.StatData.Cases == 0)
                return 0;

            // Math.Round rounds halves to even: 1 case in 8 opportunities is 12.5 and becomes 12.
            return System.Math.Round((double) statData.StatData.Cases / statData.StatData.Opportunities * 100);
        }


        public static FilterStatData ToFsd(this StatData statData, ushort filterShortId)
        {
            return new FilterStatData(filterShortId, statData);
        }
    }
}
