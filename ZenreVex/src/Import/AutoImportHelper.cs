using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public class AutoImportHelper
    {
        /// <summary>
        /// Stores the hands that are not in the database yet (a hand is known by its room and
        /// game number), adds them to their players' statistics, lets the HUD redraw their tables
        /// and returns how many were stored.
        /// </summary>
        public int ImportNewHands(IEnumerable<HandLightParseResult> hands)
        {
            var stored = new List<Hand>();
            using (var connection = ConnectionProvider.OpenConnection())
            using (var transaction = connection.BeginTransaction())
            using (var command = new NpgsqlCommand(
                "INSERT INTO handhistory (room_id, game_number, date_played, hh) VALUES (@room, @gameNumber, @datePlayed, @hh) " +
                "ON CONFLICT (room_id, game_number) DO NOTHING RETURNING hh_id", connection, transaction))
            {
                var room = command.Parameters.Add("room", NpgsqlDbType.Integer);
                var gameNumber = command.Parameters.Add("gameNumber", NpgsqlDbType.Bigint);
                var datePlayed = command.Parameters.Add("datePlayed", NpgsqlDbType.Timestamp);
                var hh = command.Parameters.Add("hh", NpgsqlDbType.Text);
                foreach (var parsed in hands)
                {
                    room.Value = (int)parsed.Hand.Room;
                    gameNumber.Value = parsed.Hand.GameNumber;
                    datePlayed.Value = parsed.Hand.DatePlayed;
                    hh.Value = parsed.HandHistory;
                    // A hand already stored returns no row.
                    if (!(command.ExecuteScalar() is int id))
                        continue;
                    parsed.Hand.IdInDatabase = id;
                    stored.Add(parsed.Hand);
                }
                transaction.Commit();
            }
            LogSessions.AutoImport.LogMessage("Hands imported: " + stored.Count);
            foreach (var hand in stored)
            {
                UpdateStatistics(hand);
                // The HUD follows the hands the import of the clients' hand history files stores.
                if (AutoImportWorker.IsStarted)
                    Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
            }
            if (stored.Count > 0)
                Workflow.Get<PsdCache>().OnHandsAutoImported();
            return stored.Count;
        }

        // Adds the hand to the statistics of each of its players in every game type of its game,
        // for the filters the game type's HUD and popup profiles show and the built-in stats their
        // cells need, and saves them.
        private static void UpdateStatistics(Hand hand)
        {
            hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());
            var psdCache = Workflow.Get<PsdCache>();
            var players = hand.Players.Where(x => !x.IsSittingOut).ToList(x => psdCache.GetPsd(x.Nickname.ToNicknameRoom(hand.Room)));
            var hero = hand.HeroPlayer;
            foreach (var gameType in ConfigGameTypes.I.GameTypes.Where(x => x.GameType.Hits(hand)))
            {
                var checker = new HandFilterChecker(hand, gameType);
                var filters = GetFiltersToImport(gameType);
                var heroChecks = hero == null ? new List<CheckFilterData>() : filters.ToList(x => checker.Check(hero, x));
                foreach (var psd in players)
                {
                    var data = psd.GetOrCreateGameTypeData(gameType.Id);
                    data.HandsCount++;
                    foreach (var filter in filters)
                    {
                        var check = checker.Check(hand.FindPlayer(psd.Player.Nickname), filter);
                        if (check.HitCaseOpp.Opp)
                            data.GetOrCreateStatData(filter.Id).Update(check);
                    }

                    // Each opponent keeps the hero's statistics in the hands they played together.
                    if (hero == null || psd.Player.Nickname == hero.Nickname)
                        continue;
                    var herosData = psd.GetOrCreateHerosGameTypeData(gameType.Id);
                    herosData.HandsCount++;
                    foreach (var check in heroChecks.Where(x => x.HitCaseOpp.Opp))
                        herosData.GetOrCreateStatData(check.Filter.Id).Update(check);
                }
            }
            foreach (var psd in players)
            {
                psd.HandsPlayed++;
                if (hand.FindPlayer(psd.Player.Nickname).DidVpip)
                    psd.VpipHandsCount++;
            }

            // The hero's row of the reports; every opponent counts as a fish (RegHelper_EveryoneFish).
            if (hero != null && !hero.IsSittingOut)
            {
                var row = ReportHandData.FromHand(hand, hero, x => psdCache.GetPsd(x.Nickname.ToNicknameRoom(hand.Room)).Vpip);
                var reportHands = psdCache.GetPsd(hero.Nickname.ToNicknameRoom(hand.Room)).ReportHands;
                lock (reportHands)
                    reportHands.Add(row);
            }
            players.ForEach(Workflow.Get<PlayersRepository>().Save);
        }

        // The built-in stats are kept under negative ids: -1 for the first of RequiredStats.
        private static List<Filter> GetFiltersToImport(GameTypeOption gameType)
        {
            var ids = new HashSet<int>();
            var hudPopup = gameType.HudProfileId.GetEntity<HudProfile>()?.Popup;
            var filterIds = (hudPopup?.GetFiltersToImport(ids) ?? Enumerable.Empty<int>())
                .Concat(FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(gameType.PopupProfileId, ids)).ToList();
            var filters = filterIds.Select(x => x.GetEntity<Filter>()).NotNull().ToList();

            var contents = new[] { hudPopup, gameType.PopupProfileId.GetEntity<PopupProfile>()?.Popup }.NotNull()
                .SelectMany(x => x.GetAllStatPageItems().Select(item => item.Content).Concat(x.GetAllCells().Select(cell => cell.Content)));
            foreach (var stat in contents.OfType<IHasRequiredStatsToImport>().SelectMany(x => x.GetRequiredStatsToImport()).Distinct())
            {
                var filter = RequiredStatsBuilder.Build(stat).Build();
                filter.Id = -1 - (int)stat;
                filters.Add(filter);
            }
            return filters;
        }
    }
}
