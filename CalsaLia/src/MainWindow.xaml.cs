using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using Common;
using Gurock.SmartInspect;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud;
using static ZenreVex.Loader;
using ZenreVex.ParseAndProcess;
using ZenreVex.Telemetry;
using Microsoft.Practices.Prism.Events;
using System.Collections.Generic;

namespace CalsaLia
{
    public partial class MainWindow
    {
        private readonly Timer _timer;

        private bool _isInitialized;

        public const int WM_COPYDATA = 0x004A;

        private static IntPtr _pokstarsMagicMsgClass = new IntPtr(0x101);
        private static IntPtr _ipokerMagicMsgClass = new IntPtr(0x101);

        private const int MaxBufferSize = 0x1000;
        private readonly byte[] _buffer = new byte[MaxBufferSize];

        private IDynamicHandHelper _partyPokerDynamicHandHelper;

        private IRegHelper _regHelper;

        private HudManager _hudManager = Workflow.Get<HudManager>();

        private static int _gameNumberInSeq = 1;

        private static int _partyPokerGameNumberInSeq = 1;

        private DateTime _delayTime;

        private readonly Dictionary<IntPtr, DateTime> _receivedTimestampOnTable = new Dictionary<IntPtr, DateTime>();

        public MainWindow()
        {
            InitializeComponent();
            _partyPokerDynamicHandHelper = new PartyPokerDynamicHandHelper();
            Loaded += OnLoaded;
            Closing += Window_Closing;
            CommandBindings.Add(new CommandBinding(SystemCommands.CloseWindowCommand, (sender, e) => OnCloseButtonClick()));
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Guards against calling ShutDown again when closing was itself started by an
            // application shutdown.
            if (!ApplicationHelper.IsShuttingDown)
                ApplicationHelper.ShutDown();
        }

        private async void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first so the load timing and ApplicationLoaded event run at most once
            // even if Loaded fires again.
            Loaded -= OnLoaded;
            LoadingClock.Stop();

            // Telemetry flush and event publishing run off the UI thread so the window stays
            // responsive.
            await Task.Factory.StartNew(() =>
            {
                Telemetric.TrackEvent(TeleEvents.MainWindowLoaded, TeleMetrics.ApplicationLoadingTimeSec, LoadingClock.Elapsed.TotalSeconds);
                Telemetric.Main.Flush();

                Workflow.EventAggregator.GetEvent<ApplicationLoaded>().Publish(null);
            });

            // The 5 s delay comes after the load telemetry and the ApplicationLoaded event;
            // WndProc drops every WM_COPYDATA until SetInit sets _isInitialized.
            await Task.Delay(5000).ContinueWith(SetInit);

            LogSessions.Main.LogMessage("MAIN WINDOW LOADED");
        }

        private bool SetInit(Task task)
        {
            _isInitialized = true;
            return true;
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            var source = PresentationSource.FromVisual(this) as HwndSource;
            source.AddHook(WndProc);
        }

        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // ignore until initialized
                if (msg != WM_COPYDATA || !_isInitialized)
                    return IntPtr.Zero;

                // lParam of WM_COPYDATA points at a COPYDATASTRUCT owned by the sender that stays
                // valid only during this call, so the payload is copied out or decoded before
                // returning.
                var copyDataStruct = (COPYDATASTRUCT)Marshal.PtrToStructure(lParam, typeof(COPYDATASTRUCT));
                if (copyDataStruct.dwData == (IntPtr)0x42)
                {
                    // cbData counts bytes while PtrToStringUni takes a count of UTF-16 characters,
                    // so it is halved; 84 bytes give 42 characters and an odd count drops the last
                    // byte.
                    var s = Marshal.PtrToStringUni(copyDataStruct.lpData, copyDataStruct.cbData / 2); // Unicode UTF-16
                    OnPartyCaptionMsgReceived(s);
                }
                else if (copyDataStruct.dwData == _pokstarsMagicMsgClass)
                {
                    try
                    {
                        // The copy is into a fixed 0x1000-byte buffer, so a payload larger than
                        // 4096 bytes makes Marshal.Copy throw; here that is caught and logged as a
                        // warning and the message is dropped.
                        Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                        var msgLstStr = Encoding.Unicode.GetString(_buffer, 0, copyDataStruct.cbData);
                        OnMsgReceived(msgLstStr, SideSoftware.Pokerstars);
                        handled = true;
                    }
                    catch (Exception ex)
                    {
                        LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex, null, Level.Warning);
                    }
                    // The reply value goes back to the sending helper as the SendMessage result,
                    // and is returned even when parsing failed.
                    return _pokstarsMagicMsgClass;
                }
                else if (copyDataStruct.dwData == (IntPtr)0x51)
                {
                    try
                    {
                        Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                        var msgLstStr = Encoding.Unicode.GetString(_buffer, 0, copyDataStruct.cbData);
                        OnMsgReceived(msgLstStr, SideSoftware.IPoker);
                        handled = true;
                    }
                    catch (Exception ex)
                    {
                        LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex, null, Level.Warning);
                    }
                    // iPoker senders get 0x52 back as their reply, not the 0x51 class they sent.
                    return new IntPtr(0x52);
                }
                else if (copyDataStruct.dwData == (IntPtr)0x888)
                {
                    // Branches from here on have no inner try, so a failed copy or decode falls
                    // through to the outer catch, is logged the same way and returns IntPtr.Zero
                    // without setting handled.
                    Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                    var msgLstStr = Encoding.Unicode.GetString(_buffer, 0, copyDataStruct.cbData);
                    OnMsgReceived(msgLstStr, SideSoftware.Mbbav);
                }
                else if (copyDataStruct.dwData == (IntPtr)0x8882)
                {
                    Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                    var msgLstStr = Encoding.Unicode.GetString(_buffer, 0, copyDataStruct.cbData);
                    OnMsgReceived(msgLstStr, SideSoftware.PacificPokerOh);
                }
                else if (copyDataStruct.dwData == (IntPtr)0xF117)
                {
                    Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                    var msgLstStr = Encoding.Unicode.GetString(_buffer, 0, copyDataStruct.cbData);
                    OnMsgReceived(msgLstStr, SideSoftware.BoDog);
                }
                else if (copyDataStruct.dwData == (IntPtr)0x66)
                {
                    Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                    // GGPoker, Replay and Natural8 payloads are decoded as one byte per character,
                    // so one byte of cbData is one character.
                    var msgLstStr = Encoding.ASCII.GetString(_buffer, 0, copyDataStruct.cbData);
                    OnMsgReceived(msgLstStr, SideSoftware.GGPoker);
                }
                else if (copyDataStruct.dwData == (IntPtr)0x102)
                {
                    Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                    var msgLstStr = Encoding.Unicode.GetString(_buffer, 0, copyDataStruct.cbData);
                    OnMsgReceived(msgLstStr, SideSoftware.X);
                }
                else if (copyDataStruct.dwData == (IntPtr)0x112)
                {
                    Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                    var msgLstStr = Encoding.ASCII.GetString(_buffer, 0, copyDataStruct.cbData);
                    OnMsgReceived(msgLstStr, SideSoftware.Replay);
                }
                else if (copyDataStruct.dwData == (IntPtr)0x113)
                {
                    Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                    var msgLstStr = Encoding.ASCII.GetString(_buffer, 0, copyDataStruct.cbData);
                    OnMsgReceived(msgLstStr, SideSoftware.Natural8);
                }
                else if (copyDataStruct.dwData == (IntPtr)0x200)
                {
                    Marshal.Copy(copyDataStruct.lpData, _buffer, 0, copyDataStruct.cbData);
                    // Hm3 payloads are decoded with Windows code page 1252, one byte per
                    // character.
                    var msgLstStr = Encoding.GetEncoding(1252).GetString(_buffer, 0, copyDataStruct.cbData);
                    OnMsgReceived(msgLstStr, SideSoftware.Hm3);
                }
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique("in MainWindow.WndProc", ex, null, Level.Warning);

            }
            return IntPtr.Zero;
        }

        public void OnMsgReceived(string msg, SideSoftware sideSoftware)
        {
            LogSessions.Hud.EnterMethod("OnMsgReceived");

            try
            {
                var msgData = DynamicMessageParser.Parse(msg, sideSoftware);
                if (msgData == null)
                {
                    LogSessions.Hud.LogError($"Can't parse message {sideSoftware.ToAbbr()} = {msg}");
                    LogSessions.Hud.LeaveMethod("OnMsgReceived");
                    return;
                }

                // The overall sequence number goes up only for messages that parse, and both
                // sources share this counter, so indexes stay in arrival order across all clients.
                _gameNumberInSeq++;

                LogSessions.Hud.LogString(sideSoftware.ToAbbr(), $"#{_gameNumberInSeq}, {msgData}");

                _delayTime = DateTime.Now;

                // Returns false for an action whose StartHand has not yet been seen; collected
                // then holds any actions buffered for that hand and is null otherwise.
                if (!EarlyActionsManager.OnMessageReceived(msgData, out var collected))
                {
                    LogSessions.Hud.LogMessage($"Action skipped because StartHand has not been received yet {msgData}");
                    LogSessions.Hud.LeaveMethod("OnMsgReceived");
                    return;
                }

                if (collected != null)
                {
                    LogSessions.Hud.LogMessage($"Early actions detected for gamenumber={msgData.GameNumber}\n{collected.AggregateToStr(_ => _.ToString(), "\n")}");
                }

                var dynamicMessagesSequence = new DynamicMessagesSequence(msgData, collected, sideSoftware, 0, 0)
                {
                    IndexOverall = _gameNumberInSeq,
                    IndexOnTable = DynamicMessagesIndexManager.GetIndexOnTable(msgData.TableHwnd)
                };

                if (_receivedTimestampOnTable.TryGetValue(dynamicMessagesSequence.TableHwnd, out var lastTimestampReceived))
                {
                    // Stores the new arrival time before the gap is measured, so the next message
                    // is always compared with this one, not with an older one.
                    _receivedTimestampOnTable[dynamicMessagesSequence.TableHwnd] = DateTime.Now;
                    var ms = (DateTime.Now - lastTimestampReceived).TotalMilliseconds;
                    if (ms < 1)
                    {
                        // Sleeps only when the previous message for this table came less than 1 ms
                        // earlier, blocking the UI thread for about 10 ms so two messages for the
                        // same table do not reach the HUD manager in the same instant.
                        Task.Delay(10).Wait();
                    }
                }
                else
                {
                    _receivedTimestampOnTable.Add(dynamicMessagesSequence.TableHwnd, DateTime.Now);
                }

                _hudManager.OnDynamicMessagesReceived(dynamicMessagesSequence);
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogException($"in MainWindow.OnMsgReceived\n{msg}", ex);
            }

            LogSessions.Hud.LeaveMethod("OnMsgReceived");
        }

        public void OnPartyCaptionMsgReceived(string msg)
        {
            LogSessions.Hud.EnterMethod("OnPartyCaptionMsgReceived");

            try
            {
                var parsedPartyHand = _partyPokerDynamicHandHelper.OnReceived(msg);

                // A null result means the caption gave no complete hand yet, so no counter moves.
                if (parsedPartyHand == null)
                {
                    LogSessions.Hud.LeaveMethod("OnPartyCaptionMsgReceived");
                    return;
                }

                // Caption messages share the overall counter with the other clients, while
                // _partyPokerGameNumberInSeq gives PartyPoker its own count, passed in before it
                // is incremented.
                _gameNumberInSeq++;

                parsedPartyHand.DynamicMessage = new DynamicMessagesSequence(
                    new DynamicHandHistoryMessageData
                    {
                        OriginalMessage = msg,
                        GameNumber = parsedPartyHand.GameNumber,
                        TableHwnd = parsedPartyHand.TableHwnd
                    }, null, SideSoftware.PartyPoker, 0, 0)
                {
                    IndexOverall = _gameNumberInSeq
                };

                _hudManager.OnPartyPokerDynamicHandReceived(parsedPartyHand, _partyPokerGameNumberInSeq++);
            }
            catch (Exception ex)
            {
                LogSessions.Hud.LogExceptionUnique($"in MainWindow.OnPartyCaptionMsgReceived\n{msg}", ex, null, Level.Warning);
            }

            LogSessions.Hud.LeaveMethod("OnPartyCaptionMsgReceived");
        }

        private void OnSettingsClick(object sender, RoutedEventArgs e)
        {
            new ZenreVex.Config.ConfigWindow { Owner = this }.ShowDialog();
        }

        private void OnEditorClick(object sender, RoutedEventArgs e)
        {
            new ZenreVex.PopupHudEditor.EditorWindow { Owner = this }.Show();
        }

        private void OnSessionsClick(object sender, RoutedEventArgs e)
        {
            new ZenreVex.DataView.SessionsWindow { Owner = this }.Show();
        }

        private void OnRangeResearchClick(object sender, RoutedEventArgs e)
        {
            new ZenreVex.RangeResearch.RangeResearchWindow { Owner = this }.Show();
        }

        private void OnCloseButtonClick()
        {
            MessageBoxResult res = Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(
                ZenreVex.Properties.MainWindow.AreYouSureYouWantCloseApp, false);

            // Only Yes closes; No and Cancel both leave the window open.
            if (res == MessageBoxResult.Yes)
                Close();
        }
    }

    public partial class MainWindow
    {

        /// <summary>
        /// Field order and types match the Win32 COPYDATASTRUCT layout that PtrToStructure reads:
        /// ULONG_PTR, DWORD, PVOID.
        /// </summary>
        public struct COPYDATASTRUCT
        {
            public IntPtr dwData;
            public int cbData;
            public IntPtr lpData;
        }
    }
}
