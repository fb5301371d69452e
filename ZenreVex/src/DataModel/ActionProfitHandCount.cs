/*
 * Accumulates total action profit and a hand count to give a running average.
 */
namespace ZenreVex.DataModel
{
    public class ActionProfitHandCount
    {
        public double TotalActionProfit;
        public int HandsCount;
        /// <summary>
        /// HandsCount is converted to double, so with zero hands this gives NaN or an infinity
        /// instead of throwing.
        /// </summary>
        public double ActionProfitAverage { get { return TotalActionProfit / HandsCount; } }
        public ActionProfitHandCount Increment(double actionProfit)
        {
            TotalActionProfit += actionProfit;
            HandsCount++;
            return this;
        }
    }
}
