using System.Collections.Generic;
using System.Threading;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    // Where built reports are kept; RangeResearchModule registers the one the program uses.
    public interface IRangeResearchDbService
    {
        void SaveReport(RangeReportResult result);

        RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer);

        GameTypeStatData GetReportData(IEnumerable<NicknameRoom> players, IRangeReportBuildObserver observer, int gameTypeOptionId, CancellationToken cancellationToken);

        bool HasData(int reportId);

        void DeleteReport(int reportId);

        RangeReportResultHeader GetReportHeader(int reportId);

        void SaveReportHeader(RangeReportResultHeader header);
    }

    // The steps of a report's build, as they happen.
    public interface IRangeReportBuildObserver
    {
        void OnFindingPlayersStarted();

        void OnPlayerChecked(bool isFound);

        void OnFindingPlayersCompleted();

        void OnHandProcessed();

        void OnLoadingDataStarted();

        void OnPlayersDataLoaded();

        void OnLoadingDataCompleted();
    }

    public interface IReportLoadingObserver
    {
        void OnPlayerDataLoaded();
    }
}
