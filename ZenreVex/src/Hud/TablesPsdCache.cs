using System;
using System.Collections.Generic;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The players whose statistics each open table keeps. On a table with real nicknames a player
    /// who stands up stays known, since he is the same player if he sits down again; on an
    /// anonymous table the next player with that name is someone else, so the one who left is
    /// dropped.
    /// </summary>
    public class TablesPsdCache
    {
        private readonly Dictionary<IntPtr, HashSet<string>> _playersOnTables = new Dictionary<IntPtr, HashSet<string>>();

        public void CheckLeavedPlayers(IntPtr tableHwnd, List<string> seatedPlayers)
        {
            lock (_playersOnTables)
                GetPlayers(tableHwnd).UnionWith(seatedPlayers);
        }

        public void RemoveLeavedPlayers(IntPtr tableHwnd, List<string> seatedPlayers)
        {
            lock (_playersOnTables)
            {
                var players = GetPlayers(tableHwnd);
                players.IntersectWith(seatedPlayers);
                players.UnionWith(seatedPlayers);
            }
        }

        public void HandleTableClosed(IntPtr tableHwnd)
        {
            lock (_playersOnTables)
                _playersOnTables.Remove(tableHwnd);
        }

        private HashSet<string> GetPlayers(IntPtr tableHwnd)
        {
            if (!_playersOnTables.TryGetValue(tableHwnd, out var players))
                _playersOnTables.Add(tableHwnd, players = new HashSet<string>());
            return players;
        }
    }
}
