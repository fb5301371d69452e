/*
 * Takes the build's callbacks and turns them into counters, a step description and a percentage.
 * While finding players, progress is measured against the player count given at construction;
 * while loading, loaded players are measured against found players. The calculating and saving
 * steps are marked progressless. The stopwatch starts at the first of finding or saving, and stops
 * when saving completes.
 */
using System;
using System.Diagnostics;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    // Counts a build's steps and shows them as progress, from finding the players to saving.
    public class RangeReportBuildObserver : IRangeReportBuildObserver, IProgressProvider
    {
        /// <summary>
        /// The total for the finding step. A count of 0 shows 0 percent rather than dividing by
        /// zero.
        /// </summary>
        private readonly int _playersCount;
        private readonly Stopwatch _stopwatch = new Stopwatch();
        private bool _isLoading;

        public RangeReportBuildObserver(int playersCount)
        {
            _playersCount = playersCount;
        }

        public event Action Started;

        public event Action Finished;

        public int PlayersProcessedWhileFinding { get; private set; }

        public int FoundPlayers { get; private set; }

        public int LoadedPlayers { get; private set; }

        public int HandsProcessed { get; private set; }

        public string CurrentOperationDescription { get; private set; }

        /// <summary>
        /// Reads as found/checked, then loaded players and processed hands, each followed by its
        /// localized word.
        /// </summary>
        public string ProgressDetails => $"{FoundPlayers}/{PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}, "
                                         + $"{LoadedPlayers} {Properties.RangeResearch.PlayersLoaded}, {HandsProcessed} {Properties.RangeResearch.HandsProcessed}";

        /// <summary>
        /// Example: while loading, 3 of 4 found players loaded gives 75; while finding, 10 of 40
        /// checked gives 25.
        /// </summary>
        public double ProgressPercents => _isLoading ? Percents(LoadedPlayers, FoundPlayers) : Percents(PlayersProcessedWhileFinding, _playersCount);

        public bool PerformingProgresslessOperation { get; private set; }

        public TimeSpan ElapsedTime => _stopwatch.Elapsed;

        public void OnFindingPlayersStarted()
        {
            Start();
            Step("Finding players", false);
        }

        public void OnPlayerChecked(bool isFound)
        {
            PlayersProcessedWhileFinding++;
            if (isFound)
                FoundPlayers++;
        }

        public void OnFindingPlayersCompleted()
        {
            Step("Calculating stats", true);
        }

        public void OnHandProcessed()
        {
            HandsProcessed++;
        }

        public void OnLoadingDataStarted()
        {
            // ProgressPercents uses the loaded/found ratio until OnLoadingDataCompleted.
            _isLoading = true;
            Step("Loading players' statistics", false);
        }

        public void OnPlayersDataLoaded()
        {
            LoadedPlayers++;
        }

        public void OnLoadingDataCompleted()
        {
            // The data is merged while it loads; what is left is saving it.
            _isLoading = false;
        }

        public void OnSavingStarted()
        {
            // A build of an unknown game type saves its empty result without any other step.
            Start();
            Step("Saving", true);
        }

        public void OnSavingCompleted()
        {
            // ElapsedTime stays at the total from here on.
            _stopwatch.Stop();
            Finished?.Invoke();
        }

        private void Start()
        {
            // When saving follows finding, the stopwatch is already running, so Started is not
            // raised again and the time counts from the first step.
            if (_stopwatch.IsRunning)
                return;
            _stopwatch.Start();
            Started?.Invoke();
        }

        private void Step(string description, bool isProgressless)
        {
            CurrentOperationDescription = description;
            PerformingProgresslessOperation = isProgressless;
        }

        private static double Percents(int done, int total)
        {
            // Example: 3 done of 4 gives 75.0; a total of 0 gives 0.
            return total == 0 ? 0 : 100.0 * done / total;
        }
    }
}
