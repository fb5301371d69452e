/*
 * Routes hand data from four sources (dynamic message sequences, PartyPoker dynamic hands, live
 * hands and auto-imported hands) to a per-table manager keyed by the table's window handle,
 * creating that manager on first use. One lock guards the table map, the set of handled game
 * numbers and the ordering state, so each game number publishes DynamicNewHandReceived at most
 * once across all paths. Most per-table work is started as a background task from inside the lock.
 * Closing a table disposes and drops its manager. Move events from HUD pieces shift stored
 * position deltas and save them at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using static Common.Workflow;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Controls.StatPageItems;

namespace ZenreVex.Hud
{
    public class HudManager
    {
        #region Fields and Properties

        /// <summary>
        /// Keyed by table window handle; it is added to and removed from only under _syncRoot.
        /// </summary>
        public Dictionary<IntPtr, TableHudManager> TableHudManagers;

        /// <summary>
        /// Used only by the auto-import path, to resolve a window for a hand that arrives without
        /// one.
        /// </summary>
        private readonly IFindTable _findTable;

        /// <summary>
        /// Set once any dynamic message comes from Pacific side software, and never cleared here;
        /// after that, auto-imported Pacific hands skip the new-hand branch.
        /// </summary>
        private bool _pacificDetected;
        /// <summary>
        /// Index of the last PartyPoker message passed on; a lower index is dropped and an equal
        /// one is accepted.
        /// </summary>
        private int _lastAcceptedMsgIndex;

        private readonly object _syncRoot = new object();

        private IRegHelper _regHelper;

        private TablesPsdCache _tablesPsdCache;

        /// <summary>
        /// Game numbers already announced or processed; nothing here removes entries, so a number
        /// stays handled for this object's lifetime.
        /// </summary>
        private readonly HashSet<long> _handledDyn;

        #endregion

        /// <summary>
        /// Subscribes its handlers to the aggregator, so hand and table events reach this instance
        /// as soon as it is built.
        /// </summary>
        public HudManager()
        {
            TableHudManagers = new Dictionary<IntPtr, TableHudManager>();
            _findTable = new FindTableHelper();
            _handledDyn = new HashSet<long>();
            // Falls back to a concrete helper when the workflow has none registered.
            _regHelper = Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish();
            _tablesPsdCache = Workflow.Get<TablesPsdCache>();
            EventAggregator.GetEvent<StatPageItemMovedInHud>().Subscribe(OnStatPageItemMovedInHud);
            EventAggregator.GetEvent<HudMenuMoved>().Subscribe(OnHudMenuMoved);
            EventAggregator.GetEvent<ShowdownSeatViewMoved>().Subscribe(OnShowdownSeatViewMoved);
            EventAggregator.GetEvent<ShowdownBoardViewMoved>().Subscribe(OnShowdownBoardViewMoved);
            EventAggregator.GetEvent<TableClosed>().Subscribe(OnTableClosed);
            EventAggregator.GetEvent<HandAutoImported>().Subscribe(HandleHandAutoImported);
        }

        /// <summary>
        /// The argument checks throw inside the try, so a null message or zero handle is logged by
        /// the catch rather than passed to the caller.
        /// </summary>
        public void OnDynamicMessagesReceived(DynamicMessagesSequence msg)
        {
            LogSessions.Hud.EnterMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
            try
            {
                if (msg == null) throw new ArgumentNullException(nameof(msg));
                if (msg.TableHwnd == IntPtr.Zero) throw new ArgumentException("msg.TableHwnd can't be zero");
                lock (_syncRoot)
                {
                    LogSessions.Hud.LogMessage($"Entered lock HM.OnDynMsgRec #{msg.IndexOverall}");

                    // Created here before the game-number check, so even a duplicate hand makes
                    // sure the table has a manager.
                    var tableHudManager = GetOrCreateTableMan(msg.TableHwnd, msg.Room);
                    if (msg.SideSoftware.IsPacific())
                        _pacificDetected = true;

                    if (!_handledDyn.Contains(msg.GameNumber))
                    {
                        _handledDyn.Add(msg.GameNumber);
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(msg.GameNumber, msg.Room, msg.TableHwnd, msg.SideSoftware));
                    }

                    tableHudManager.Log.LogMessage($"Starting task in  HM.OnDynMsgRec #{msg.IndexOverall}");
                    // Per-table handling runs off the lock so the caller is released quickly; the
                    // lambda captures this message and this table's manager.
                    Task.Factory.StartNew(() =>
                    {
                        tableHudManager.Log.EnterThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
                        tableHudManager.HandleDynamicMsg(msg);
                        tableHudManager.Log.LeaveThread($"{msg.SideSoftware.ToAbbr()}: {msg.IndexString}");
                    });
                }
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogException($"in HudManager.OnDynamicMessagesReceived, {msg}\n\n{msg?.FirstMessage?.OriginalMessage}", ex);
            }
            LogSessions.Hud.LeaveMethod($"HM.OnDynMsgRec #{msg?.IndexOverall}");
        }

        /// <summary>
        /// Has no catch, so exceptions reach the caller; the finally still writes the leave log,
        /// including on the early return.
        /// </summary>
        public void OnPartyPokerDynamicHandReceived(ZenreVex.ParseAndProcess.Hand hand, int msgIndex)
        {
            LogSessions.Hud.EnterMethod($"OnPPDynHandRec #{msgIndex}");
            try
            {
                lock (_syncRoot)
                {
                    LogSessions.Hud.LogMessage($"Entered lock in OnPPDynHandRec  #{msgIndex}");

                    //  ignore obsolete messages
                    if (msgIndex < _lastAcceptedMsgIndex)
                    {
                        // For example, with 10 last accepted, index 9 returns here and index 10
                        // proceeds.
                        return;
                    }
                    var tableHudManager = GetOrCreateTableMan(hand.TableHwnd, hand.Room);

                    if (!_handledDyn.Contains(hand.GameNumber))
                    {
                        // Always tagged PartyCaption, whatever the hand's own source.
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd, SideSoftware.PartyCaption));
                        _handledDyn.Add(hand.GameNumber);
                    }

                    tableHudManager.Log.LogMessage($"Starting task in OnPPDynHandRec msg#{hand.DynamicMessage?.IndexOverall}");
                    Task.Factory.StartNew(() => tableHudManager.HandleDynamicHand(hand));
                    // Only advanced after a hand is accepted and its task started, so dropped
                    // messages never move it.
                    _lastAcceptedMsgIndex = msgIndex;
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("OnPPDynHandRec");
            }
        }

        /// <summary>
        /// Unlike the other entry points, validation happens before the entry log and its
        /// exceptions are not caught.
        /// </summary>
        public void OnLiveHandReceived(ZenreVex.ParseAndProcess.Hand hand)
        {
            if (hand == null) throw new ArgumentNullException(nameof(hand));
            if (hand.TableHwnd == IntPtr.Zero) throw new InvalidOperationException("TableHwnd should be known until HUD initiation.");

            LogSessions.Hud.EnterMethod("OnLiveHandReceived");
            try
            {
                lock (_syncRoot)
                {
                    LogSessions.Hud.LogMessage("Entered lock in OnLiveHandReceived");

                    var tableHudManager = GetOrCreateTableMan(hand.TableHwnd, hand.Room);
                    if (!_handledDyn.Contains(hand.GameNumber))
                    {
                        EventAggregator.GetEvent<DynamicNewHandReceived>().Publish(new DynamicHandData(hand.GameNumber, hand.Room, hand.TableHwnd, SideSoftware.PartyCaption));
                        _handledDyn.Add(hand.GameNumber);
                    }
                    // Runs synchronously inside the lock, not as a task, so the caller waits for
                    // the table update.
                    tableHudManager.HandleDynamicHand(hand);
                }
            }
            finally
            {
                LogSessions.Hud.LeaveMethod("OnLiveHandReceived");
            }
        }


        public void HandleHandAutoImported(ZenreVex.ParseAndProcess.Hand hand)
        {
            // Auto-imported hands are ignored unless the import worker is running.
            if (!AutoImportWorker.IsStarted)
                return;

            LogSessions.Hud.EnterMethod("HM.OnHandAI");

            try
            {
                lock (_syncRoot)
                {
                    LogSessions.Hud.LogMessage($"Enter lock in HM.OnHandAI #{hand.GameNumber}");

                    // New-hand branch: game not yet handled, hero seated, not Zoom, and not a
                    // Pacific hand once Pacific dynamic messages have been seen, since those
                    // tables are already fed by the dynamic path.
                    if (!_handledDyn.Contains(hand.GameNumber) && hand.HasHero && !hand.IsZoom &&
                        !(hand.Room == Rooms.Pacific && _pacificDetected))
                    {
                        // A hand without a handle is matched to a window by the finder; a zero
                        // result means no table was found.
                        var tableHwnd = hand.TableHwnd == IntPtr.Zero ? this._findTable.FindTable(hand) : hand.TableHwnd;
                        if (tableHwnd != IntPtr.Zero)
                        {
                            hand.TableHwnd = tableHwnd;

                            var tableHudManager = GetOrCreateTableMan(tableHwnd, hand.Room);

                            tableHudManager.Log.LogMessage($"Starting task in OnHandAI hand#{hand.GameNumber}");
                            Task.Factory.StartNew(() => tableHudManager.OnHandAutoImported(hand));
                        }
                        else LogSessions.Hud.LogErrorUnqiue(string.Format("Can't find descriptor for table \"{0}\"", hand.TableName, "hudcontroller.descriptor"), null, Level.Warning);

                        // Marked handled even when no window was found, so the same game is not
                        // retried on a later import.
                        _handledDyn.Add(hand.GameNumber);
                    }
                    else if (!hand.IsZoom && hand.Players.Any(x => !x.IsHero && x.IsCardsKnown) && hand.HasHero)
                    {
                        // Reached when the first test fails, for example a game already handled,
                        // but only if another player's cards are known; it feeds showdown cards to
                        // an existing manager and never creates one.
                        LogSessions.Hud.LogMessage($"Showing known pocket cards in HUD for processed hand #{hand.GameNumber} on table {hand.TableName}");
                        var tableHwnd = hand.TableHwnd == IntPtr.Zero ? this._findTable.FindTable(hand) : hand.TableHwnd;

                        if (tableHwnd != IntPtr.Zero)
                        {
                            hand.TableHwnd = tableHwnd;
                            var tableHudManager = this.TableHudManagers.GetValue(tableHwnd);
                            if (tableHudManager != null)
                            {
                                var info = ShowdownHudInfo.FromHand(hand);
                                if (info != null)
                                {
                                    // Passed to the UI dispatcher helper because showdown views
                                    // are updated there.
                                    DispatcherHelper.InvokeIfNotSTA(() => tableHudManager.HandleNewShowdownInfo(info), System.Windows.Threading.DispatcherPriority.Normal);
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique("in HudManager.OnHandAutoImported", ex, null, Level.Warning);
            }

            LogSessions.Hud.LeaveMethod("HM.OnHandAI");
        }

        /// <summary>
        /// Monitor locks are re-entrant, so callers that already hold _syncRoot can call this
        /// without deadlock.
        /// </summary>
        private TableHudManager GetOrCreateTableMan(IntPtr hwnd, Rooms room)
        {
            TableHudManager tableHudManager;
            lock (_syncRoot)
            {
                if (TableHudManagers.TryGetValue(hwnd, out tableHudManager))
                    return tableHudManager;

                this.TableHudManagers.Add(hwnd, tableHudManager = new TableHudManager(hwnd, room, false));
            }
            return tableHudManager;
        }

        /// <summary>
        /// Removal happens under the lock, so a later message with the same handle creates a fresh
        /// manager.
        /// </summary>
        public void OnTableClosed(IntPtr tableHwnd)
        {
            LogSessions.Hud.EnterMethod("HudManager.OnTableClosed");
            lock (_syncRoot)
            {
                var tableHudManager = this.TableHudManagers.GetValue(tableHwnd);
                if (tableHudManager != null)
                {
                    // Disposal is moved to a background task, while the map entry is removed at
                    // once.
                    Task.Run(() => tableHudManager.Dispose());
                    this.TableHudManagers.Remove(tableHwnd);
                }

                // The cache is told of the closure even when no manager existed for the handle.
                _tablesPsdCache.HandleTableClosed(tableHwnd);
            }

            LogSessions.Hud.LeaveMethod("HudManager.OnTableClosed");
        }

        #region Handlers

        /// <summary>
        /// Each HUD move handler adds the drag offset to the item's stored delta and saves the
        /// config straight away, so positions survive a restart.
        /// </summary>
        private void OnStatPageItemMovedInHud(StatPageItemMovedInHudEventArgs e)
        {
            ConfigHudDeltas.I.ShiftDelta(e.StatPageItemViewLogical.HudDeltaParams, e.Delta);
            ConfigHudDeltas.I.Save();
        }

        /// <summary>
        /// Same shift-and-save pattern, applied to the HUD menu's delta parameters.
        /// </summary>
        private void OnHudMenuMoved(HudMenuMovedEventArgs e)
        {
            ConfigHudDeltas.I.ShiftDelta(e.HudMenuLogical.HudDeltaParams, e.Delta);
            ConfigHudDeltas.I.Save();
        }

        /// <summary>
        /// Same shift-and-save pattern for a showdown seat view.
        /// </summary>
        private void OnShowdownSeatViewMoved(ShowdownSeatViewMovedEventArgs e)
        {
            ConfigHudDeltas.I.ShiftDelta(e.ViewLogical.HudDeltaParams, e.Delta);
            ConfigHudDeltas.I.Save();
        }

        /// <summary>
        /// Same shift-and-save pattern for the showdown board view.
        /// </summary>
        private void OnShowdownBoardViewMoved(ShowdownBoardViewMovedEventArgs e)
        {
            ConfigHudDeltas.I.ShiftDelta(e.ViewLogical.HudDeltaParams, e.Delta);
            ConfigHudDeltas.I.Save();
        }

        #endregion
    }
}
