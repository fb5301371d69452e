/*
 * Keeps one statistics object per player in memory and returns that same instance on every
 * request, loading it from the database only the first time. Auto-import only raises a flag here.
 * At application close, the ApplicationClosing subscription saves every cached entry marked as
 * changed by auto-import.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.CompositeEvents;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Cache of player statistics, each read from the database on first request (empty for a
    /// player with none stored). Auto-imported hands change the statistics of their players; what
    /// is changed and not saved yet, the shutdown saves.
    /// </summary>
    public class PsdCache : IPsdForTournamentSummaryProvider
    {
        private readonly Dictionary<NicknameRoom, PlayerStatisticsData> items = new Dictionary<NicknameRoom, PlayerStatisticsData>();
        private readonly PsdFromDatabaseProvider provider = new PsdFromDatabaseProvider();
        private volatile bool changedAfterAutoImport;

        public PsdCache()
        {
            Workflow.EventAggregator.GetEvent<ApplicationClosing>().Subscribe(SaveChangedByAutoImport);
        }

        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            // The dictionary is its own lock, and the database read happens inside it, so
            // concurrent callers wait on a miss and a player is not loaded twice. The empty object
            // made for an unknown player is cached too, so later calls skip the database.
            lock (items)
            {
                if (!items.TryGetValue(player, out var psd))
                    items.Add(player, psd = provider.GetPsd(player) ?? new PlayerStatisticsData { Player = player });
                return psd;
            }
        }

        public PlayerStatisticsData GetPsd(string nickname, Rooms room, long tournamentId)
        {
            return GetPsd(nickname.ToNicknameRoom(room));
        }

        public void OnHandsAutoImported()
        {
            // The field is volatile, so a reader on another thread sees the flag without taking a
            // lock.
            changedAfterAutoImport = true;
        }

        public bool HasChangedAfterAutoImport()
        {
            return changedAfterAutoImport;
        }

        private void SaveChangedByAutoImport(object payload)
        {
            var repository = Workflow.Get<PlayersRepository>();
            lock (items)
            {
                // Each flag is cleared after its save, so a second run saves nothing. An exception
                // from Save ends the loop, and later entries keep their flags.
                foreach (var psd in items.Values.Where(x => x.IsChangedByAutoImport))
                {
                    repository.Save(psd);
                    psd.IsChangedByAutoImport = false;
                }
            }
        }
    }

    public interface IPsdForTournamentSummaryProvider
    {
        PlayerStatisticsData GetPsd(string nickname, Rooms room, long tournamentId);
    }
}
