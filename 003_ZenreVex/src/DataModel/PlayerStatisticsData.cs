using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// All statistics of one player: per game type the statistic of each filter, and his
    /// tournament results. Stored in the players table, keyed by the player.
    /// </summary>
    [ProtoContract]
    public class PlayerStatisticsData
    {
        public NicknameRoom Player { get; set; }

        [ProtoMember(1)]
        public Dictionary<int, GameTypeStatData> GameTypesData = new Dictionary<int, GameTypeStatData>();

        [ProtoMember(2)]
        public TournamentSummaries TournamentSummaries = new TournamentSummaries();

        [ProtoMember(3)]
        public WinningsSummary WinnningsSummary = new WinningsSummary();

        // Changed by an automatic import and not saved since.
        public bool IsChangedByAutoImport { get; set; }

        public GameTypeStatData GetGameTypeDataFull(int gameTypeId)
        {
            return GameTypesData.GetValue(gameTypeId);
        }

        public StatData GetStatDataFull(int filterId, int gameTypeId)
        {
            return GetGameTypeDataFull(gameTypeId)?.GetStatData(filterId);
        }

        public GameTypeStatData GetOrCreateGameTypeData(int gameTypeId)
        {
            if (!GameTypesData.TryGetValue(gameTypeId, out var data))
                GameTypesData.Add(gameTypeId, data = new GameTypeStatData());
            return data;
        }
    }

    /// <summary>
    /// A player's statistics in one game type: the statistic of each filter by the filter's id.
    /// </summary>
    [ProtoContract]
    public class GameTypeStatData
    {
        [ProtoMember(1)]
        public Dictionary<int, StatData> FiltersData = new Dictionary<int, StatData>();

        [ProtoMember(2)]
        public int HandsCount;

        public StatData GetStatData(int filterId)
        {
            return FiltersData.GetValue(filterId);
        }

        public StatData GetOrCreateStatData(int filterId)
        {
            if (!FiltersData.TryGetValue(filterId, out var data))
                FiltersData.Add(filterId, data = new StatData());
            return data;
        }
    }
}
