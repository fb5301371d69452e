/*
 * Holds a built report as two protobuf contracts, the header with the build's counts and date and
 * the players' data. SplitOn cuts the data into parts of at most filtersPerChunk filters, and
 * FromSplittedData joins them again. Only the first part carries the hands count and the found
 * players. Summing and appending on the way back therefore gives the original totals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    // A built report: what its build found (the header) and the statistics of its players.
    public class RangeReportResult
    {
        public RangeReportResultData Data { get; set; }

        public RangeReportResultHeader Header { get; set; }
    }

    [ProtoContract]
    public class RangeReportResultData
    {
        [ProtoMember(1)]
        public GameTypeStatData Data { get; set; }

        /// <summary>
        /// A field, yet still serialized as member 2. It starts empty, so PlayersFound is 0 for new
        /// data.
        /// </summary>
        [ProtoMember(2)]
        public List<NicknameRoom> FoundPlayers = new List<NicknameRoom>();

        public int PlayersFound => FoundPlayers.Count;

        // The data in parts of filtersPerChunk filters each; the first part keeps the hands count
        // and the found players.
        public IEnumerable<RangeReportResultData> SplitOn(int filtersPerChunk)
        {
            // The filters are listed once, so every part is cut from the same order. Data must be
            // set.
            var filters = Data.FiltersData.ToList();
            // Parts are built as they are enumerated. Example: 5 filters with filtersPerChunk 2
            // give parts of 2, 2 and 1 filters.
            for (int i = 0; i < filters.Count; i += filtersPerChunk)
            {
                yield return new RangeReportResultData
                {
                    Data = new GameTypeStatData
                    {
                        HandsCount = i == 0 ? Data.HandsCount : 0,
                        FiltersData = filters.Skip(i).Take(filtersPerChunk).ToDictionary(x => x.Key, x => x.Value)
                    },
                    FoundPlayers = i == 0 ? FoundPlayers : new List<NicknameRoom>()
                };
            }
        }

        /// <summary>
        /// Hands counts are summed, filters added to one dictionary, and found players appended.
        /// With parts from SplitOn this gives the original totals, since only the first part
        /// carries counts and players.
        /// </summary>
        public static RangeReportResultData FromSplittedData(List<RangeReportResultData> parts)
        {
            var result = new RangeReportResultData { Data = new GameTypeStatData() };
            foreach (var part in parts)
            {
                result.Data.HandsCount += part.Data.HandsCount;
                foreach (var filter in part.Data.FiltersData)
                    result.Data.FiltersData.Add(filter.Key, filter.Value);
                result.FoundPlayers.AddRange(part.FoundPlayers);
            }
            return result;
        }
    }

    // Stored apart from the data, so a report's summary reads without its data.
    [ProtoContract]
    public class RangeReportResultHeader
    {
        /// <summary>
        /// Parameterless, so the protobuf serializer can create it.
        /// </summary>
        public RangeReportResultHeader()
        {
        }

        public RangeReportResultHeader(RangeReport report, int playersFound, int playersProcessed, int playersLoaded, int handsProcessed, DateTime dateBuilt)
        {
            Report = report;
            PlayersFound = playersFound;
            PlayersProcessed = playersProcessed;
            PlayersLoaded = playersLoaded;
            HandsProcessed = handsProcessed;
            DateBuilt = dateBuilt;
        }

        [ProtoMember(1)]
        public RangeReport Report { get; set; }

        [ProtoMember(2)]
        public int PlayersFound { get; set; }

        [ProtoMember(3)]
        public int PlayersProcessed { get; set; }

        [ProtoMember(4)]
        public int PlayersLoaded { get; set; }

        [ProtoMember(5)]
        public int HandsProcessed { get; set; }

        [ProtoMember(6)]
        public DateTime DateBuilt { get; set; }

        [ProtoMember(7)]
        public bool IsSavedAsLargeObjects { get; set; }

        [ProtoMember(8)]
        public List<uint> LargeObjectIds { get; set; }

        // Forgets the build: the report stays, as not built.
        public void ClearData()
        {
            // Report, IsSavedAsLargeObjects and LargeObjectIds are kept. Only the counts are
            // reset, and DateBuilt goes back to its default.
            PlayersFound = 0;
            PlayersProcessed = 0;
            PlayersLoaded = 0;
            HandsProcessed = 0;
            DateBuilt = default(DateTime);
        }
    }
}
