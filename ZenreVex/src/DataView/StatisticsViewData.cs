/*
 * Carries one player's statistics, the current hand and notes to a view; a stat popup also fills
 * in StatData for its filter.
 */
using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // The statistics of one player that one view shows.
    public class StatisticsViewData
    {
        /// <summary>
        /// Without Psd this is a default NicknameRoom, which Nickname then reads from.
        /// </summary>
        public NicknameRoom Player => Psd?.Player ?? default(NicknameRoom);

        public string Nickname => Player.Nickname;

        public PlayerStatisticsData Psd { get; set; }

        public Hand CurrentHand { get; set; }

        public GameTypeOption GameTypeOption { get; set; }

        public int HandsCount { get; set; }

        public GameTypeStatData GameTypeStatData { get; set; }

        // The statistic of the one filter a stat popup details.
        public StatData StatData { get; set; }

        public PlayerNotes PlayerNotes { get; set; }

        public HashSet<int> FilterIdsWithNotes { get; set; }

        public StatisticsViewData Clone()
        {
            // A shallow copy: the copy shares Psd, the notes and the FilterIdsWithNotes set with
            // the original.
            return (StatisticsViewData)MemberwiseClone();
        }

        public StatisticsViewData WithStatData(StatData statData)
        {
            // Sets the value on this instance and returns it, so it chains after Clone when the
            // original must keep its own StatData.
            StatData = statData;
            return this;
        }
    }
}
