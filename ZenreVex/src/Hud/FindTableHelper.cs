/*
 * Finds the window handle of the poker table a parsed hand was played on, by having WinApiHelper
 * search windows and test each title with IsTableMatch. Pacific hands try the room's window class,
 * then the Qt5QWindowIcon class, then a null class name if EnableHudBasedOnConvertedHh is on.
 * Other rooms try the room class, then a room-specific fallback, then the same config-gated
 * null-class search. IntPtr.Zero means no window matched.
 */
using System;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class FindTableHelper : IFindTable
    {
        public IntPtr FindTable(ParseAndProcess.Hand hand)
        {
            if (Rooms.Pacific == hand.Room)
            {
                var pacificHwnd = WinApiHelper.FindTablePacific(x =>
                            this.IsTableMatch(hand.TableName, hand.Room, x),
                        hand.Room.GetClassName());

                if (pacificHwnd == IntPtr.Zero)
                    pacificHwnd = WinApiHelper.FindTablePacific(x =>
                                                             this.IsTableMatch(hand.TableName, hand.Room, x),
                                                         "Qt5QWindowIcon");

                if (Config.ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && pacificHwnd == IntPtr.Zero)
                    pacificHwnd = WinApiHelper.FindTable(x =>
                        this.IsTableMatch(hand.TableName, hand.Room, x), null);

                return pacificHwnd;
            }

            var hwnd = WinApiHelper.FindTable(x =>
            {
                return this.IsTableMatch(hand.TableName, hand.Room, x);
            }, hand.Room.GetClassName());

            if (hwnd != IntPtr.Zero)
                return hwnd;

            // This point is reached only when the room-class search found nothing.
            // WinningPokerNetwork retries with a null class name, and IPoker retries with the Qt
            // class.
            if (hand.Room == Rooms.WinningPokerNetwork)
                hwnd = WinApiHelper.FindTable(x =>
                    IsTableMatch(hand.TableName, hand.Room, x), null);

            if (hand.Room == Rooms.IPoker)
                hwnd = WinApiHelper.FindTable(x =>
                    IsTableMatch(hand.TableName, hand.Room, x),
                    "Qt5QWindowIcon");

            if (Config.ConfigHudGeneral.I.EnableHudBasedOnConvertedHh && hwnd == IntPtr.Zero)
                hwnd = WinApiHelper.FindTable(x => IsTableMatch(hand.TableName,
                                                                hand.Room, x), null);

            return hwnd;
        }

        /// <summary>
        /// The title must contain the table name (ordinal, case-sensitive). PokerStars accepts any
        /// occurrence, while other rooms reject titles where the name is followed by another
        /// table's number.
        /// </summary>
        public bool IsTableMatch(string tableName, Rooms room, string tableTitle)
        { 
            var index = tableTitle.IndexOf(tableName, StringComparison.Ordinal);
            if (index == -1)
                return false;

            if(room == Rooms.PokerStars)
                return true;
            var reader = new ParseAndProcess.Parsers.StringReader(tableTitle);
            reader.SkipTo(index + tableName.Length);

            // If ReadIntFromCurrent finds a number right after the name, the match is rejected.
            // For example, the name "Table 1" in the title "Table 12" leaves "2" to read.
            if(reader.ReadIntFromCurrent(true) != null)
                return false;

            if (tableName.EndsWithInteger())
                return true;

            // A fresh reader restarts right after the name, whatever position the first read left
            // behind. A space followed by a number below 100 means a numbered sibling table, as
            // with "Cardiff" against "Cardiff 3". Numbers of 100 or more still match.
            reader = new ParseAndProcess.Parsers.StringReader(tableTitle)
                .SkipTo(index + tableName.Length);
            if (reader.Current == ' ')
            {
                var currentTableNumber = reader.Skip(1).ReadIntFromCurrent(true);
                if (currentTableNumber.HasValue && currentTableNumber.Value < 100)
                    return false;
            }

            return true;
        }
    }
}
