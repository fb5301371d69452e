namespace ZenreVex.RangeResearch
{
    // Where built reports are kept; RangeResearchModule registers the one the program uses.
    public interface IRangeResearchDbService
    {
        void SaveReport(RangeReportResult result);

        RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer);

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
    }
}
