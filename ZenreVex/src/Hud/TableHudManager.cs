/*
 * Keeps one table's HUD in step with the hands seen at that table. Live message sequences become
 * hands through a HandFromMessageManager kept per side software. They are filtered by order, hero
 * state and configuration, then turned into HudData by HudDataHelper; auto-imported hands take a
 * shorter path to the same point. The first accepted HudData goes to CreateHud, which checks
 * stakes against license limits and builds the view on the dispatcher. Later data goes to
 * UpdateHudForNewHand for a new game number, or to UpdateHudForHand for the same one, and both do
 * nothing until CreateHud has set IsHudCreated, CurrentHudData, _hudView and _tableHudViewManger.
 * Profile and game-type dialog callbacks rebuild HudData from CurrentHudData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ClientServerCommon;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Entities;
using ZenreVex.Hud.Entities;
using ZenreVex.Model;
using ZenreVex.OCR.TableTitleOCR;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
  public class TableHudManager : ISwitchProfileDialogObserver, IDisposable
  {
    private        IntPtr                                           _tableHwnd;
    private        Rooms                                            _room;
    /// <summary>
    /// Serializes HandleDynamicHand, OnHandAutoImported, HandleTableStatsModeSwitch and Dispose, so
    /// hand processing, table-stats changes and disposal never interleave.
    /// </summary>
    private        readonly object                                  _lockObject;
    /// <summary>
    /// IndexOnTable of the last accepted non-live message; older non-live messages are dropped
    /// against it, and a live hand resets it to 0.
    /// </summary>
    private        int                                              _lastProcessedMessageIndex;
    /// <summary>
    /// Game number for which HandleDynamicHand last built fresh HudData; later hands with the same
    /// number only update the existing view.
    /// </summary>
    private        long                                             _lastDynamicHudGameNumber;
    public FrameworkElement HudView;
    public Grid    RootGrid;
    private        readonly IRegHelper                              _regHelper;
    private        readonly TableDynamicHandsFlow                   _handsFlow;
    private        bool                                             _outOfStakes;
    private        HudViewLogical                                   _hudView;
    private        TableHudViewManager                              _tableHudViewManger;
    private        bool                                             _disposed;
    private        HudData                                          _currentHudData;
    public bool    IsReplayer;
    public bool    IsHudCreated;

    /// <summary>
    /// Nicknames with table stats mode switched on. Only copies made with ToList are handed to
    /// HudDataHelper and CurrentHudData, so later toggles don't change data already built.
    /// </summary>
    private        List<string>                                     _playersInTableStatsMode;
    /// <summary>
    /// Filled lazily by GetHandFromMessageProvider, which locks on the dictionary itself rather
    /// than on _lockObject.
    /// </summary>
    private        readonly Dictionary<SideSoftware, HandFromMessageManager> _handFromMessagesProvider;
    private readonly TablesPsdCache _tablesPsdCache;

    public SessionAdvanced Log;

    public TableHudManager(IntPtr tableHwnd, Rooms room, bool isReplayer)
    {
      _tableHwnd = tableHwnd;
      _room = room;
      IsReplayer = isReplayer;
      _lockObject = new object();
      // Falls back to RegHelper_EveryoneFish when Workflow has no IRegHelper registered.
      _regHelper = Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish();
      _handsFlow = new TableDynamicHandsFlow();
      _playersInTableStatsMode = new List<string>();
      _handFromMessagesProvider = new Dictionary<SideSoftware, HandFromMessageManager>();
      _tablesPsdCache = Workflow.Get<TablesPsdCache>();
      Log = LogSessions.GetTableSession(tableHwnd);
    }




    public ZenreVex.Poker.Rooms Room
    {
      get { return _room; }
      set { _room = value; }
    }




    public IntPtr TableHwnd
    {
      get { return _tableHwnd; }
      set { _tableHwnd = value; }
    }




    public HudData CurrentHudData
    {
      get { return _currentHudData; }
      private set { _currentHudData = value; }
    }




    /// <summary>
    /// Game number of the last auto-imported hand applied. While it is null, the lifted comparison
    /// in OnHandAutoImported is false, so the first imported hand always goes through.
    /// </summary>
    private long? _lastHudUpdatedByNonPlayerGameNumber = null;
    /// <summary>
    /// Converts the message with the manager for its side software and processes it with the reg
    /// helper. If Process throws after GetHand returned, the hand is still passed on; only a null
    /// hand stops here.
    /// </summary>
    public void HandleDynamicMsg(DynamicMessagesSequence msg)
    {
      if (_disposed)
        return;

      Log.EnterMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString}");

      Stopwatch stopwatch = Stopwatch.StartNew();

      Hand hand = null;
      try
      {
        hand = GetHandFromMessageProvider(msg.SideSoftware).GetHand(msg);
        hand.Process(_regHelper);
      }
      catch (Exception exception)
      {
        Log.LogException("Exception in THM.HandleDynamicMsg", exception);
      }

      if (hand != null)
      {
        HandleDynamicHand(hand);
      }
      else
      {
        Log.LogError("hand in null in THM.HandleDynamicMsg");
      }

      stopwatch.Stop();

      Log.LeaveMethod($"TableHudManager.HandleDynamicMsg {msg.IndexString} {stopwatch.ElapsedMilliseconds}ms");
    }




    /// <summary>
    /// Runs its filters in order under _lockObject, and any of them ends the call quietly. A
    /// non-live hand without DynamicMessage raises an ArgumentException that the outer catch only
    /// logs.
    /// </summary>
    public void HandleDynamicHand(Hand hand)
    {
      try
      {
        lock (_lockObject)
        {
          Log.LogMessage($"Enter THM.HandleDynamicHand.lock for #{hand.DynamicMessage?.IndexOverall}");

          if (_disposed)
            return;

          if (!hand.IsLive && hand.DynamicMessage == null)
            throw new ArgumentException("hand.DynamicMessage is null");

          //skip old ↓
          if (!hand.IsLive && hand.DynamicMessage.IndexOnTable < _lastProcessedMessageIndex)
          {
            Log.LogWarning(
              $"Skipping messagesSequence because older sequence has been already processed" +
              $"\r\n" +
              $"msg.IndexOnTable={hand.DynamicMessage.IndexOnTable}\r\n" +
              $"_lastProcessedMessageIndex={_lastProcessedMessageIndex}\r\n" +
              hand.DynamicMessage);
            return;
          }

          // Equal indexes are not skipped: with the last index at 12, message 10 is dropped and
          // message 12 is accepted again. A live hand sets 0, so the next non-live message of any
          // index passes.
          _lastProcessedMessageIndex = hand.IsLive ? 0 : (hand.DynamicMessage?.IndexOnTable ?? 0);

          // This player-cache bookkeeping runs before the hero and configuration filters below, so
          // it happens even for hands that never reach the HUD.
          if (hand.IsAnonimousTable)
            _tablesPsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
          else
            _tablesPsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));

          if (hand.IsZoom && hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded)
            return;

          // Once the hero's fold has been seen in the current game, further messages of that game
          // stop here, before they can feed _handsFlow again.
          if (_handsFlow.CurrentGamenumber == hand.GameNumber && _handsFlow.IsHerosFoldHappened)
            return;

          // RequiresToUpdateHud later compares against the last hand recorded here, so only hands
          // that pass the checks above take part in that comparison.
          _handsFlow.OnDynamicHandReceived(hand);

          // In this mode the HUD reacts only when the hero is to act: first to act in the initial
          // state, or the player after the last action otherwise.
          if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
          {
            if(hand.IsInInitialState && hand.FirstPlayerToAct != hand.HeroPlayerByConfig)     //если раздача по сути не началась - худ на это не реагирует (ранее он срабатывал на любой первый экшен до этого тоже)
              return;

            if (!hand.IsInInitialState)
            {
              ActionInHand lastAct = hand.LastAction;
              PlayerInHand nextPlayerToAct = lastAct?.NextPlayerToAct;
              if (nextPlayerToAct != hand.HeroPlayerByConfig)
                return;
            }
          }

          if (hand.HeroPlayerSitOuted != null)
            return;

          //Update HUD that is shown now for current stats profile
          if (hand.GameNumber != _lastDynamicHudGameNumber)
          {
            HudData hudData;

            // The same game number never builds fresh data twice, so an unverified live hand takes
            // the start-of-hand path even after actions.
            if (hand.IsInInitialState || hand.IsLiveUnverified)
              hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.Dynamic, hand.HeroPlayer, Log, _playersInTableStatsMode.ToList());
            else
              hudData = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log, _playersInTableStatsMode.ToList());

            // Without HUD data nothing is shown, and the hand is tried again when it next arrives.
            if (hudData == null)
              return;

            hudData.TableHudManager = this;

            if (!IsHudCreated)
              CreateHud(hudData);
            else
              UpdateHudForNewHand(hudData);

            // Set even when CreateHud returned early on stakes or a missing window. Later messages
            // of that game then take the in-place branch, which does nothing before creation, so
            // creation is tried again only on the next game number.
            _lastDynamicHudGameNumber = hand.GameNumber;
          }
          else if (!hand.IsLiveUnverified)   //required for BombPot case
          {
            //Update onlive HUD that stored in Db after auto-import
            HudData dbHud = HudDataHelper.GetHudDataOnActionInHand(hand, HandSources.Dynamic, hand.HeroPlayer, Log,_playersInTableStatsMode.ToList());
            // Same game as last time: the view is updated in place rather than rebuilt, and
            // unverified live hands never reach this branch.
            if (dbHud != null)
            {
              dbHud.TableHudManager = this;
              UpdateHudForHand(dbHud);
            }
          }
        }
      }
      catch (Exception e)
      {
        // Exceptions from the filters, HudDataHelper and the create or update calls are only
        // logged, so one bad hand doesn't stop later ones.
        Log.LogException("in TableHudManager.HandleDynamicHand", e);
      }
    }




    /// <summary>
    /// Unlike HandleDynamicHand, this path always builds start-of-hand data and doesn't touch
    /// _handsFlow or _lastDynamicHudGameNumber.
    /// </summary>
    public void OnHandAutoImported(Hand hand)
    {
      Log.EnterMethod("TableHudManager.OnHandAutoImported");

      lock (_lockObject)
      {
        if (Log.Name != hand.TableName && !string.IsNullOrWhiteSpace(hand.TableName) && !IsReplayer)
          Log.Name = hand.TableName;

        // Example: with 500 stored, hand 499 is skipped and hand 500 is processed again.
        if (_lastHudUpdatedByNonPlayerGameNumber > hand.GameNumber)
        {
          Log.LogMessage($"Skipping updating hud for auto imported hand #{hand.GameNumber} because HUD at this table has been updated for hand with bigger gamenumber #{_lastHudUpdatedByNonPlayerGameNumber}");
          Log.LeaveMethod("TableHudManager.OnHandAutoImported");
          return;
        }

        Log.LogMessage($"Entered lock in OnHandAutoImported hand#{hand.GameNumber}");

        if (_disposed)
        {
          Log.LeaveMethod("TableHudManager.OnHandAutoImported");
          return;
        }

        HudData hudData = HudDataHelper.GetHudDataOnHandStart(hand, HandSources.AutoImport, hand.HeroPlayer, Log, _playersInTableStatsMode.ToList());
        if (hudData == null)
        {
          Log.LeaveMethod("TableHudManager.OnHandAutoImported");
          return;
        }
        hudData.TableHudManager = this;


        if (hudData.Hand.IsAnonimousTable)
          _tablesPsdCache.RemoveLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));
        else
          _tablesPsdCache.CheckLeavedPlayers(TableHwnd, hand.Players.ToList(x => x.Nickname));

        if (!IsHudCreated)
          CreateHud(hudData);  //need to wait, since many methods usually start working in same time - so we have to wait while hud is actually created, before continue to process
        else
          UpdateHudForNewHand(hudData);

        // Stored only after a create or update call was made, so hands whose HudData came back
        // null can still be applied later.
        _lastHudUpdatedByNonPlayerGameNumber = hand.GameNumber;
      }

      Log.LeaveMethod("TableHudManager.OnHandAutoImported");
    }




    /// <summary>
    /// Does nothing until a view exists and doesn't take _lockObject. The info is kept in
    /// CurrentHudData so UpdateHudForNewHand can carry it into new data of the same game.
    /// </summary>
    public void HandleNewShowdownInfo(ShowdownHudInfo info)
    {
      if (info == null)
        throw new ArgumentNullException("info");

      Log.EnterMethod("TableHudManager.HandleNewShowdownInfo");

      if (_hudView != null)
      {
        _hudView.HandleShowdownHudInfoChanged(info);
        CurrentHudData.ShowdownHudInfo = info;
        if(_hudView.RequiresUpdate)
          UpdateHudForHand(CurrentHudData);
      }

      Log.LeaveMethod("TableHudManager.HandleNewShowdownInfo");
    }




    /// <summary>
    /// Adding is idempotent and removing an absent name is harmless, so repeated toggles for one
    /// nickname keep the list free of duplicates.
    /// </summary>
    public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsModeActivated)
    {
      lock (_lockObject)
      {
        if (isTableStatsModeActivated)
          _playersInTableStatsMode.AddIfNotContains(nickname);
        else
          _playersInTableStatsMode.RemoveIfExists(nickname);

        CurrentHudData.PlayersInTableStatsMode = _playersInTableStatsMode.ToList();

        _hudView?.HandleTableStatsModeSwitch(nickname, isTableStatsModeActivated);
        // Whether a redraw actually happens is left to RequiresToUpdateHud, evaluated on the
        // current data.
        _tableHudViewManger.OnHandUpdate(() => RequiresToUpdateHud(CurrentHudData));
      }
    }

    #region Hud Creation




    /// <summary>
    /// Runs on the calling thread up to the view creation, which is marshalled to the dispatcher.
    /// Every refusal returns before IsHudCreated is set, so a later accepted hand calls CreateHud
    /// again.
    /// </summary>
    public void CreateHud(HudData hudData)
    {
      //наполняем и выводим худ

      if (hudData.Hand.TableName != null && hudData.Hand.TableName != Log.Name)
        Log.Name = hudData.Hand.TableName;

      Log.EnterMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
      Log.IncCounter("CreateHud calls");

      try
      {
        #region check stake

        // The stake check is skipped for PokerMaster, for replayer hands and while an active trial
        // is reported.
        if (hudData.Hand.Room != Rooms.PokerMaster)
        {
          Hand hand = hudData.Hand;
          SubscriptionInfo subInfo = LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor);

          if ((LicenseProvider.TrialInfoAnswer == null || !LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive) && hudData.HandSource != HandSources.Replayer)
          {

            // With an active subscription whose end date is still ahead, the limits come from the
            // subscription; otherwise the fixed limits in the else branch apply.
            if (subInfo != null && subInfo.IsActive && subInfo.DateEnds > DateTime.Now)
            {
              if (hand.IsTourney)
              {
                // Amounts are multiplied by 100 before comparison: a buy-in of 5.5 becomes 550 and
                // is refused only if MaxBuyinInCents is below 550.
                if (hand.TournamentInfo.BuyIn * 100 > subInfo.MaxBuyinInCents)
                {
                  Log.LogWarning("Out of stakes : " +
                                 (string.IsNullOrWhiteSpace(hand.HHString)
                                   ? hand.TableTitle
                                   : hand.HH.GetStrokes().FirstOrDefault()));
                  _outOfStakes = true;
                  //hud in error state and wait new stakes
                  Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                  return;
                }
              }
              else if (hand.IsLimit)
              {
                if (hand.BBAmount * 100 > subInfo.LimCashMaxBb)
                {
                  Log.LogWarning("Out of stakes : " +
                                 (string.IsNullOrWhiteSpace(hand.HHString)
                                   ? hand.TableTitle
                                   : hand.HH.GetStrokes().FirstOrDefault()));
                  _outOfStakes = true;
                  //hud in error state and wait new stakes
                  Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                  return;
                }
              }
              else if (!hand.IsTourney && !hand.IsLimit && hand.BBAmount * 100 > subInfo.NlCashMaxBb)
              {
                Log.LogWarning("Out of stakes : " +
                               (string.IsNullOrWhiteSpace(hand.HHString)
                                 ? hand.TableTitle
                                 : hand.HH.GetStrokes().FirstOrDefault()));
                _outOfStakes = true;
                //hud in error state and wait new stakes
                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                return;
              }
            }
            else
            {
              // Fixed limits use strict comparison: for no-limit cash a BBAmount of 0.25 gives 25
              // and passes, while 0.5 gives 50 and is refused.
              if (hand.IsTourney && hand.TournamentInfo.BuyIn * 100 > 1300)
              {
                Log.LogWarning("Out of stakes : " +
                               (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                _outOfStakes = true;
                //hud in error state and wait new stakes
                Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                return;
              }

              if (!hand.IsTourney && hand.IsLimit)
              {
                if (hand.BBAmount * 100 > 200)
                {
                  Log.LogWarning("Out of stakes : " +
                                 (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                  _outOfStakes = true;
                  //hud in error state and wait new stakes
                  Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                  return;
                }
              }
              else if (!hand.IsTourney && !hand.IsLimit)
              {
                if (hand.BBAmount * 100 > 25)
                {
                  Log.LogWarning("Out of stakes : " +
                                 (string.IsNullOrWhiteSpace(hand.HHString) ? hand.TableTitle : hand.HHString));
                  _outOfStakes = true;
                  //hud in error state and wait new stakes
                  Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
                  return;
                }
              }
            }
          }
        }

        #endregion

        // Uses the window handle stored in the HudData; if that window is gone, no view is built
        // and IsHudCreated stays false.
        Rect? tableClientArea = GetWindowAreaForTableHwnd(hudData);
        if (!tableClientArea.HasValue)
          return; //can't show hud for non existing table

        HudTableArea hudTableArea = HudScaleHelper.GetHudTableArea(tableClientArea.Value);

        // The view and a fresh view manager are built and CurrentHudData is set before the
        // dispatcher call, so updates that follow already see this data.
        _hudView = new HudViewLogical(hudData, hudTableArea, this);

        _tableHudViewManger = new TableHudViewManager();

        CurrentHudData = hudData;

        // Wait blocks the caller until the dispatcher has run the creation; when called from the
        // hand handlers, the caller still holds _lockObject meanwhile.
        DispatcherHelper.Invoke(
          () =>
          {
            try
            {
              _tableHudViewManger.Create(_hudView, hudData, Log);
              IsHudCreated = true;
            }
            catch (Exception exception)
            {
              Log.LogExceptionUnique("Failed to create HDD in  _tableHudViewManager.Create", exception);

              // A failed creation leaves the HUD not created, so the next hand tries again.
              IsHudCreated = false;
            }
          }).Wait();
      }
      finally
      {
        Log.LeaveMethod($"TableHudManager.CreateHud {hudData.Hand.DynamicMessage?.IndexString}");
      }
    }




    #endregion


    /// <summary>
    /// The table area is measured again for each new hand, so a moved or resized window is
    /// reflected in the rebuilt view.
    /// </summary>
    public void UpdateHudForNewHand(HudData hudData)
    {
      Log.IncCounter("UpdateHudForNewHand calls");

      if (!IsHudCreated)
        return;

      Rect? tableClientArea = GetWindowAreaForTableHwnd(hudData);
      if (!tableClientArea.HasValue)
        return; //can't show hud for non existing table

      HudTableArea hudTableArea = HudScaleHelper.GetHudTableArea(tableClientArea.Value);

      // Showdown info is carried over only while the new data belongs to the live hand of the
      // showdown, so showdown results never leak into a different hand.
      if (CurrentHudData.ShowdownHudInfo != null && hudData.Hand.GameNumber == CurrentHudData.ShowdownHudInfo.Hand.GameNumber && CurrentHudData.Hand.IsDynamic)
      {
        // Example: showdown info for game 1000 is kept when new data for game 1000 arrives while
        // the current hand is dynamic, and dropped for game 1001.
        hudData.ShowdownHudInfo = CurrentHudData.ShowdownHudInfo;
      }
      CurrentHudData = hudData;

      _hudView = new HudViewLogical(hudData, hudTableArea, this);

      DispatcherHelper.Invoke(
        () =>
        {
          // The manager gets the new view and a callback, so RequiresToUpdateHud is evaluated when
          // the manager calls it rather than now.
          _tableHudViewManger.OnNewHandReceived(_hudView, hudData,
            () =>
            {
              return RequiresToUpdateHud(hudData);
            });
        }).Wait();
    }




    /// <summary>
    /// Unlike UpdateHudForNewHand, the existing view is updated in place and the table area is not
    /// measured again.
    /// </summary>
    public void UpdateHudForHand(HudData hudData)
    {
      Log.IncCounter("UpdateHudForHand calls");

      if (!IsHudCreated)
        return;

      _hudView.Update(hudData);
      CurrentHudData = hudData;

      DispatcherHelper.Invoke(
        () =>
        {
          _tableHudViewManger.OnHandUpdate(
            () =>
            {
              return RequiresToUpdateHud(hudData);
            });
        }).Wait();
    }




    /// <summary>
    /// Always false when updates are limited to the hero's action. Otherwise, for example, with
    /// 1001 as the last flow hand, data for game 1000 gives false; data for 1001 gives true only
    /// for a dynamic, non-replayer hand whose last action isn't the hero's fold.
    /// </summary>
    private bool RequiresToUpdateHud(HudData hudData)
    {
      if (ConfigHudGeneral.I.UpdateHudOnlyOnHerosAction)
        return false;

      long? lastUpd = _handsFlow.GetLastHand()?.GameNumber;
      return lastUpd == hudData.Hand.GameNumber
        && hudData.Hand.IsDynamic 
        && !hudData.Hand.IsLastActionHerosFold()
        && hudData.HandSource != HandSources.Replayer;
    }




    public HandFromMessageManager GetHandFromMessageProvider(SideSoftware sideSoftware)
    {
      lock (_handFromMessagesProvider)
      {
        if (_handFromMessagesProvider.ContainsKey(sideSoftware))
          return _handFromMessagesProvider[sideSoftware];

        // Each manager is built for the Room at the time of the first request; later changes to
        // Room don't affect managers already cached.
        var handFromMessageManager = new HandFromMessageManager(Room, sideSoftware, HeronameProviderFactory.GetHeronameProvider(Room), TableTitleDataHelperFactory.GeTableTitleDataHelper(Room), VerifyTableTitleFactory.GetVerifyTableTitle(Room));
        _handFromMessagesProvider.Add(sideSoftware, handFromMessageManager);

        return handFromMessageManager;
      }
    }




    /// <summary>
    /// Replayer hands get the margin removed and the top extended by -30. If the replayer has a
    /// current hand, its size replaces width and height while left and top are kept.
    /// </summary>
    private Rect? GetWindowAreaForTableHwnd(HudData hudData)
    {
      Rect? area = WinApiHelper.GetClientArea(hudData.TableHwnd);
      if (!area.HasValue)
      {
        LogSessions.GetSession(hudData.Hand.TableName ?? "UnknownTableName").LogWarning(
          "Can't show hud for table because WinApiHelper.GetWindowArea returned null in TableHudController.CreateHud");
        return null;
      }

      if (hudData.HandSource == HandSources.Replayer)
      {
        area = area.Value.SubsctractMargin(ObteTia.MaterialWindow.ShadowMarginShift).ExtentTop(-30);

        if (hudData.ReplayerViewModel?.CurrentHand == null)
          return area;

        area = new Rect(
          area.Value.Left,
          area.Value.Top, 
          hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width, 
          hudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
      }

      return area;
    }




    /// <summary>
    /// Unlike GetWindowAreaForTableHwnd, this uses the TableHwnd property and the IsReplayer flag
    /// rather than the data's hand source. A replayer window 25 pixels high gives null, and a
    /// non-replayer area is returned unchanged.
    /// </summary>
    public Rect? GetTableClientArea()
    {
      Rect? area = WinApiHelper.GetClientArea(TableHwnd);

      if (area == null)
        return null; //no client area - no table

      if (IsReplayer)
      {
        if(area.Value.Height < 30)
          return null;   //Минимальная высота окна Replayer - 30px             
        area = area.Value.SubsctractMargin(ObteTia.MaterialWindow.ShadowMarginShift).ExtentTop(-30);
      }
      else
        return area;

      if (CurrentHudData?.ReplayerViewModel?.CurrentHand == null)
        return area;

      return new Rect(
        area.Value.Left,
        area.Value.Top,
        CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Width,
        CurrentHudData.ReplayerViewModel.CurrentHand.ReplayerSize.Height);
    }




    public Rect? GetTablePrescaleClientArea()
    {
      Rect? area = GetTableClientArea();
      if (!area.HasValue)
        return null;

      // Null whenever GetTableClientArea gives null; otherwise the prescaled area of the scaled
      // table area.
      return HudScaleHelper.GetHudTableArea(area.Value).PrescaledClientArea;
    }




    public void OnProfileSwitched(GameTypeOption gameType, int profileId)
    {
      // Assigns the profile to the game type before saving, so the saved configuration and the
      // rebuilt HUD use the same profile.
      gameType.HudProfileId = profileId;
      ConfigGameTypes.I.RequiresProfilesDialog = true; //to prevent configGameTypesSave from showing switchProfile dialog again
      ConfigGameTypes.I.Save();
      UpdateHudProfiles(gameType, profileId);
    }




    public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
    {
      // Equal game types are not inserted again; a new one goes to the front of the list.
      if(!ConfigGameTypes.I.PreviousGameTypesInHud.Any(x => x.Equals(gameType)))   //Устранение дублирующей записи
        ConfigGameTypes.I.PreviousGameTypesInHud.InsertAndRefresh(0, gameType);

      ConfigGameTypes.I.Save();

      UpdateHudProfiles(gameType, profileId);
    }




    //Обновление худа после изменения настроек
    private void UpdateHudProfiles(GameTypeOption gameType, int profileId)
    {
      // Rebuilds data for the current hand with its stored source, preferred-seat player and
      // replayer view model, then overrides game type, profile and popup proxy. It goes through
      // UpdateHudForNewHand, so the showdown carry-over rule applies, and a null result leaves the
      // HUD unchanged.
      HudData hudData = null;
      if (CurrentHudData.IsInitialHandState)
      {
        hudData = HudDataHelper.GetHudDataOnHandStart(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log,
          _playersInTableStatsMode.ToList(), null, CurrentHudData.ReplayerViewModel);
      }
      else
      {
        hudData = HudDataHelper.GetHudDataOnActionInHand(CurrentHudData.Hand, CurrentHudData.HandSource, CurrentHudData.PlayerOnPrefferedSeat, Log,
          _playersInTableStatsMode.ToList(), null, CurrentHudData.ReplayerViewModel);
      }

      if (hudData != null)
      {
        hudData.GameTypeOption = gameType;
        hudData.HudProfile = profileId.GetEntity<HudProfile>();
        hudData.HudPopupProxy = Workflow.Get<HudProfileProxyProvider>().GetProxy(profileId);
        hudData.TableHudManager = this;
        UpdateHudForNewHand(hudData);
      }
    }




    public void Dispose()
    {
      lock (_lockObject)
      {
        if (Log != null)
          LogSessions.RemoveSession(Log);

        // The view manager is disposed on the dispatcher when the caller isn't on an STA thread.
        // When no operation is returned, the ?. skips the wait.
        var dispatcherOperation =  DispatcherHelper.InvokeIfNotSTA(
          () =>
          {
            _tableHudViewManger?.Dispose(); //Dispose cause null reference exception if called from other than view thread
          });

        //we must wait since all views should be disposed
        dispatcherOperation?.Wait();

        // Set only after the views are disposed; handlers that check it afterwards return without
        // touching the HUD.
        _disposed = true;
      }
    }
  }
}
