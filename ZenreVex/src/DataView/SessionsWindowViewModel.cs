/*
 * View model for a window that shows cash or tournament sessions for one chosen player or alias
 * over a date range. The constructor restores the period, the selected list and the last player or
 * alias from ConfigSessions.I, then starts a load. Player dialog callbacks and date range changes
 * write to the same config object and trigger reloads. LoadCacheAsync fetches the player
 * statistics once and hands them to both session lists, but only the list picked by IsTourneysMode
 * is loaded at once. The other list is marked not loaded and loads when the mode switches to it.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class SessionsWindowViewModel : ObservableObject, IPlayerDialogObserver, IDisposable
    {
        /// <summary>
        /// Shared with the player dialog, which uses it to look up players and aliases.
        /// </summary>
        private PlayersRepository _playersRepository = new PlayersRepository();

        private ReportDateRangeViewModel _dateRange;
        private CashSessionsViewModel _cashSessions;
        private TournamentSessionsViewModel _tournamentSessions;

        private PlayerDialogViewModel _playerDialog;
        private NavigationMenuViewModel _navigationMenu;

        private bool _isLoading;
        private bool _isTourneysMode;

        // Opens with the settings of the last time: the period, the list, and the player or alias.
        public SessionsWindowViewModel()
        {
            var config = ConfigSessions.I;
            DateRange = new ReportDateRangeViewModel(config.DateRange);
            DateRange.DateRangeChanged += OnDateRangeChanged;
            CashSessions = new CashSessionsViewModel { ReportDateRange = config.DateRange };
            TournamentSessions = new TournamentSessionsViewModel { ReportDateRange = config.DateRange };
            PlayerDialog = new PlayerDialogViewModel(this, _playersRepository);
            NavigationMenu = new NavigationMenuViewModel(this);
            // Sets the field rather than the property, so no load and no config save run before
            // any statistics exist.
            _isTourneysMode = config.IsTourniesSessionsSelected;

            // A saved player takes precedence over a saved alias. With neither, nothing loads
            // until a selection is made in the dialog.
            var alias = config.LastSelectedAliasId.GetEntity<PlayerAlias>();
            if (config.LastSelectedPlayer != null)
                LoadCacheAsync(config.LastSelectedPlayer.Value);
            else if (alias != null)
                LoadCacheAsync(alias);
        }
        #region Public properties

        public ReportDateRangeViewModel DateRange
        {
            get { return _dateRange; }
            set
            {
                _dateRange = value;
                RaisePropertyChanged("DateRange");
            }
        }

        public CashSessionsViewModel CashSessions
        {
            get { return _cashSessions; }
            set
            {
                _cashSessions = value;
                RaisePropertyChanged("CashSessions");
            }
        }

        public TournamentSessionsViewModel TournamentSessions
        {
            get { return _tournamentSessions; }
            set
            {
                _tournamentSessions = value;
                RaisePropertyChanged("TournamentSessions");
            }
        }

        public PlayerDialogViewModel PlayerDialog
        {
            get { return _playerDialog; }
            set
            {
                _playerDialog = value;
                RaisePropertyChanged("PlayerDialog");
            }
        }

        public NavigationMenuViewModel NavigationMenu
        {
            get { return _navigationMenu; }
            set
            {
                _navigationMenu = value;
                RaisePropertyChanged("NavigationMenu");
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value; 
                RaisePropertyChanged("IsLoading");
            }
        }

        public bool IsTourneysMode
        {
            get { return _isTourneysMode; }
            set
            {
                // Setting the current value again is ignored, so it neither loads nor saves the
                // config.
                if (_isTourneysMode == value)
                    return;

                _isTourneysMode = value;
                RaisePropertyChanged("IsTourneysMode");

                OnTourneysModeChanged();
            }
        }

        /// <summary>
        /// The list the window currently shows. The load paths call Load only on this one.
        /// </summary>
        public ISessionsViewModel SelectedSessions
        {
            get
            {
                return IsTourneysMode
                    ? (ISessionsViewModel)TournamentSessions
                    : CashSessions;
            }
        }

        #endregion

        /// <summary>
        /// async void so the player callbacks can start it without waiting; a failed lookup is
        /// logged and leaves the lists as they were.
        /// </summary>
        private async void LoadCacheAsync(IPlayersProvider playersProvider)
        {
            IsLoading = true;

            // Stays null if the lookup throws, which skips the update below and leaves both lists
            // as they were.
            PlayerStatisticsData psd = null;
            try
            {
                psd = await AliasHelper.GetPlayersPsdAsync(playersProvider.GetPlayers().ToList());
            }
            catch (Exception e)
            {
                LogSessions.Main.LogException("in SessionsWindowViewModel.LoadCacheAsync", e);
            }

            // Cleared before the session list loads, so IsLoading covers only the statistics
            // fetch.
            IsLoading = false;

            if (psd != null)
            {
                CashSessions.Psd = psd;
                // Both lists are reset to not loaded, so the list that is not shown reloads with
                // the new data when the mode switches to it.
                CashSessions.IsLoaded = false;

                TournamentSessions.IsLoaded = false;
                TournamentSessions.Psd = psd;
                CashSessions.Players = playersProvider;
                TournamentSessions.Players = playersProvider;

                // A player with tournament data and no cash data opens on tournaments. This goes
                // through the property setter, so the choice is also saved to the config.
                if (!psd.HasCashDatas() && psd.HasTourneyDatas())
                    IsTourneysMode = true;

                await SelectedSessions.Load();
            }
        }

        #region Events handling
        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            // The config holds either a player or an alias. Clearing the player makes the
            // constructor restore this alias next time.
            ConfigSessions.I.LastSelectedPlayer = null;
            ConfigSessions.I.LastSelectedAliasId = alias.Id;

            ConfigSessions.I.Save();

            LoadCacheAsync(alias);
        }

        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigSessions.I.LastSelectedPlayer = player;
            // Zero marks that no alias is selected, so the player is restored next time.
            ConfigSessions.I.LastSelectedAliasId = 0;

            ConfigSessions.I.Save();

            LoadCacheAsync(player);
        }

        /// <summary>
        /// The range is saved first so the next window opens with it. Both lists get the new range,
        /// but only the selected one reloads now.
        /// </summary>
        private async void OnDateRangeChanged(ReportDateRange dateRange)
        {
            ConfigSessions.I.DateRange = dateRange;
            ConfigSessions.I.Save();

            CashSessions.IsLoaded = false;
            TournamentSessions.IsLoaded = false;

            CashSessions.ReportDateRange = dateRange;
            TournamentSessions.ReportDateRange = dateRange;

            await SelectedSessions.Load();
        }

        private async void OnTourneysModeChanged()
        {
            // Loads only if a player change or a date change left this list stale. The mode is
            // saved after that load finishes.
            if (!SelectedSessions.IsLoaded)
                await SelectedSessions.Load();

            ConfigSessions.I.IsTourniesSessionsSelected = IsTourneysMode;
            ConfigSessions.I.Save();
        }
        #endregion

        public void Dispose()
        {
            // Disposes only the two session lists.
            CashSessions?.Dispose();
            TournamentSessions?.Dispose();
        }
    }
}
