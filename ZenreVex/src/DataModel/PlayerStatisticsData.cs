using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ProtoBuf.Meta;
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

        // The hero's statistics in his hands with this player, per game type.
        [ProtoMember(4)]
        public Dictionary<int, GameTypeStatData> HerosGameTypesData = new Dictionary<int, GameTypeStatData>();

        // The reports' rows of the player's hands as hero, in the order they were imported.
        [ProtoMember(10)]
        public List<ReportHandData> ReportHands = new List<ReportHandData>();

        // The hands he was dealt in, and those where he put money in preflop by choice.
        [ProtoMember(11)]
        public int HandsPlayed;

        [ProtoMember(12)]
        public int VpipHandsCount;

        // Changed by an automatic import and not saved since.
        public bool IsChangedByAutoImport { get; set; }

        // Reads only the statistics by game type, which is all that range research merges.
        public static readonly TypeModel RangeReseachTypeModel = CreateRangeResearchTypeModel();

        private static TypeModel CreateRangeResearchTypeModel()
        {
            var model = RuntimeTypeModel.Create();
            model.Add(typeof(PlayerStatisticsData), false).Add(1, nameof(GameTypesData));
            return model;
        }

        // In percent; null before his first hand.
        public double? Vpip => HandsPlayed == 0 ? (double?)null : 100.0 * VpipHandsCount / HandsPlayed;

        public bool HasCashDatas()
        {
            return ReportHands.Any(x => !x.IsTourney);
        }

        public bool HasTourneyDatas()
        {
            return ReportHands.Any(x => x.IsTourney) || TournamentSummaries.Summaries.Count > 0;
        }

        public GameTypeStatData GetGameTypeDataFull(int gameTypeId)
        {
            return GameTypesData.GetValue(gameTypeId);
        }

        public GameTypeStatData GetHerosGameTypeDataFull(int gameTypeId)
        {
            return HerosGameTypesData.GetValue(gameTypeId);
        }

        public int GetHandsCount(int gameTypeId)
        {
            return GetGameTypeDataFull(gameTypeId)?.HandsCount ?? 0;
        }

        public int GetHerosHandsCount(int gameTypeId)
        {
            return GetHerosGameTypeDataFull(gameTypeId)?.HandsCount ?? 0;
        }

        // The game type with the most of the player's hands; 0 when he has none.
        public int GetMajorGameTypeId()
        {
            return GameTypesData.OrderByDescending(x => x.Value.HandsCount).Select(x => x.Key).FirstOrDefault();
        }

        public StatData GetStatDataFull(int filterId, int gameTypeId)
        {
            return GetGameTypeDataFull(gameTypeId)?.GetStatData(filterId);
        }

        public GameTypeStatData GetOrCreateGameTypeData(int gameTypeId)
        {
            return GetOrCreate(GameTypesData, gameTypeId);
        }

        public GameTypeStatData GetOrCreateHerosGameTypeData(int gameTypeId)
        {
            return GetOrCreate(HerosGameTypesData, gameTypeId);
        }

        private static GameTypeStatData GetOrCreate(Dictionary<int, GameTypeStatData> datas, int gameTypeId)
        {
            if (!datas.TryGetValue(gameTypeId, out var data))
                datas.Add(gameTypeId, data = new GameTypeStatData());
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

        public double GetOpportunities(int filterId)
        {
            return GetStatData(filterId)?.Opportunities ?? 0;
        }

        public void AddData(GameTypeStatData other)
        {
            HandsCount += other.HandsCount;
            foreach (var filter in other.FiltersData)
                GetOrCreateStatData(filter.Key).AddData(filter.Value);
        }

        public StatData GetOrCreateStatData(int filterId)
        {
            if (!FiltersData.TryGetValue(filterId, out var data))
                FiltersData.Add(filterId, data = new StatData());
            return data;
        }
    }
}
