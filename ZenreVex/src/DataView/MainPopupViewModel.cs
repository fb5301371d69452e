/*
 * View model for the main statistics popup. Nickname, HandsString and ColorMarkerDialog raise
 * change notifications, while Data, Context and SwitchGametypeProfileDialog do not. Its two
 * commands switch between hero statistics and player statistics, with opposite can-execute checks
 * on Context.IsHerosStatisticsMode. The dialog callbacks save game-type config and then reopen the
 * popup through StatisticsPopupService with the chosen game type and profile.
 */
using System.Linq;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class MainPopupViewModel : ObservableObject, ISwitchProfileDialogObserver
	{
		private StatisticsViewData _Data;

		private StatisticsViewContext _Context;

		private string _Nickname;

		private string _HandsString;

		private ColorMarkerDialogViewModel _ColorMarkerDialog;

		private SwitchGametypeProfileDialogViewModel<PopupProfile> _SwitchGametypeProfileDialog;


		/// <summary>
		/// Unlike Nickname, assigning this raises no PropertyChanged, so bindings are not told when
		/// it is replaced.
		/// </summary>
		public StatisticsViewData Data
		{
			get
			{
				return _Data;
			}
			set
			{
				_Data = value;
			}
		}

		public StatisticsViewContext Context
		{
			get
			{
				return _Context;
			}
			set
			{
				_Context = value;
			}
		}

		public string Nickname
		{
			get
			{
				return _Nickname;
			}
			set
			{
				_Nickname = value;
				RaisePropertyChanged("Nickname");
			}
		}

		public string HandsString
		{
			get
			{
				return _HandsString;
			}
			set
			{
				_HandsString = value;
				RaisePropertyChanged("HandsString");
			}
		}

		public ColorMarkerDialogViewModel ColorMarkerDialog
		{
			get
			{
				return _ColorMarkerDialog;
			}
			set
			{
				_ColorMarkerDialog = value;
				RaisePropertyChanged("ColorMarkerDialog");
			}
		}

		public SwitchGametypeProfileDialogViewModel<PopupProfile> SwitchGametypeProfileDialog
		{
			get
			{
				return _SwitchGametypeProfileDialog;
			}
			set
			{
				_SwitchGametypeProfileDialog = value;
			}
		}

		/// <summary>
		/// Each read builds a new RelayCommand, so callers get a fresh instance every time.
		/// </summary>
		public ICommand SwitchToHerosStatisticsMode => new RelayCommand(SwitchToHerosStatisticsModeHandler, CanSwitchToHerosStatisticsMode);

		public ICommand SwitchBackToPlayersStats => new RelayCommand(SwitchBackToPlayersStatsHandler, CanSwitchBackToPlayersStats);

		/// <summary>
		/// Stores the profile on the game type, sets RequiresProfilesDialog and saves the config
		/// before the popup is reopened with that profile.
		/// </summary>
		public void OnProfileSwitched(GameTypeOption gameType, int profileId)
		{
			gameType.PopupProfileId = profileId;
			ConfigGameTypes.I.RequiresProfilesDialog = true;
			ConfigGameTypes.I.Save();
			StatisticsPopupService.ReopenMainPopup(this, gameType, profileId);
		}

		public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
		{
			// The game type is inserted at the front only when no equal entry exists, so this path
			// adds no duplicates; config is saved either way.
			if (!ConfigGameTypes.I.PreviousGameTypesInPopup.Any(x => x.Equals(gameType)))
			{
				ConfigGameTypes.I.PreviousGameTypesInPopup.InsertAndRefresh(0, gameType);
			}
			ConfigGameTypes.I.Save();
			StatisticsPopupService.ReopenMainPopup(this, gameType, profileId);
		}

		private void SwitchToHerosStatisticsModeHandler()
		{
			// For rooms other than PokerMaster the hero name comes from room config, falling back
			// to the heroname list.
			if (Data.Player.Room != Rooms.PokerMaster || (Data.CurrentHand != null && Data.CurrentHand.Room != Rooms.PokerMaster))
			{
				Context.HeroPlayer = (ConfigRooms.I.GetHeroname(Data.Player.Room) ?? ConfigHeronames.I.GetSingleHeroname(Data.Player.Room)).ToNicknameRoom(Data.Player.Room);
			}
			else if (Data.CurrentHand?.Heroname != null)
			{
				Context.HeroPlayer = Data.CurrentHand.Heroname?.ToNicknameRoom(Rooms.PokerMaster) ?? default(NicknameRoom);
			}
			// If neither branch assigned HeroPlayer, it keeps its earlier value. A default value
			// means no hero was found, so the popup stays as it is and only a warning is logged.
			if (!Context.HeroPlayer.Equals(default(NicknameRoom)))
			{
				StatisticsPopupService.ReopenMainPopup(this, Data.GameTypeOption, Context.PopupProfile.Id, isHerosStatisticsMode: true);
			}
			else
			{
				LogSessions.Main.LogWarning("Can't determine heroname to switch to statistcs mode");
			}
		}

		private bool CanSwitchToHerosStatisticsMode()
		{
			return !Context.IsHerosStatisticsMode;
		}

		private void SwitchBackToPlayersStatsHandler()
		{
			// Reopens with the same game type and profile but does not pass isHerosStatisticsMode.
			StatisticsPopupService.ReopenMainPopup(this, Data.GameTypeOption, Context.PopupProfile.Id);
		}

		private bool CanSwitchBackToPlayersStats()
		{
			return Context.IsHerosStatisticsMode;
		}
	}
}
