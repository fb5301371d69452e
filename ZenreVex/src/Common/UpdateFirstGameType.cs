using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// A fresh data folder has no game type and no profile, so the HUD would show no statistics.
    /// This adds one game type for every hand with a HUD profile showing each player's hands,
    /// VPIP and PFR at his seat, and a popup profile with those and the blinds' answers to a steal
    /// from the button (the required stats). VPIP is 100 less the folds at the player's first
    /// decision before the flop. Nothing is added where game types exist.
    /// </summary>
    public class UpdateFirstGameType : FirstRunUpdate
    {
        private const string Background = "#C0202020";

        // The entities are saved once all are made.
        private readonly List<Action> _saves = new List<Action>();

        public override void Execute()
        {
            if (ConfigGameTypes.I.GameTypes.Count > 0)
                return;

            AddGameType();
            _saves.ForEach(x => x());
            ConfigGameTypes.I.Save();
        }

        // Adds the stats, the profiles and the game type to the repositories and the settings.
        public GameTypeOption AddGameType()
        {
            var folds = AddFilter("Fold preflop", StatBuilder.Create().PlayerFolds.Build());
            folds.PreflopActions[0].SetPar(ActionParameters.IsFirstPlayersActionOnStreet);
            var pfr = AddFilter("PFR", StatBuilder.Create().PlayerRaises.Build());
            var vpip = Add(new ExpressionStat { Name = "VPIP", Expression = "100 - [" + folds.Name + "]" });
            var steals = Enum.GetValues(typeof(RequiredStats)).Cast<RequiredStats>()
                .Select(x => AddFilter(GetName(x), RequiredStatsBuilder.Build(x).Build())).ToList();

            var hud = Add(new HudProfile { Name = "Default HUD", Popup = CreatePopup(CreateTable(
                Cell(0, 0, new HandsCounterCellContent()),
                Cell(1, 0, new StatCellContent<ExpressionStat>(vpip)),
                Cell(2, 0, new StatCellContent<Filter>(pfr)))) });

            var table = CreateTable(Cell(0, 0, new TextCellContent("Hands")), Cell(1, 0, new HandsCounterCellContent()),
                Cell(0, 1, new TextCellContent("VPIP")), Cell(1, 1, new StatCellContent<ExpressionStat>(vpip)),
                Cell(0, 2, new TextCellContent("PFR")), Cell(1, 2, new StatCellContent<Filter>(pfr)));
            for (int i = 0; i < steals.Count; i++)
            {
                table.Cells.Add(Cell(0, 3 + i, new TextCellContent(steals[i].Name)));
                table.Cells.Add(Cell(1, 3 + i, new StatCellContent<Filter>(steals[i])));
            }
            var popup = Add(new PopupProfile(CreatePopup(table)) { Name = "Default popup" });

            var gameType = new GameTypeOption { Id = IdHelper.GenerateUniqueId(), Name = "All games", HudProfileId = hud.Id, PopupProfileId = popup.Id };
            ConfigGameTypes.I.GameTypes.Add(gameType);
            return gameType;
        }

        // "FoldToStealBBvsBTN" gives "Fold to steal BB vs BTN".
        private static string GetName(RequiredStats stat)
        {
            var name = stat.ToString();
            return name.Substring(0, name.IndexOf("ToSteal", StringComparison.Ordinal)) + " to steal " + (name.Contains("BBvs") ? "BB" : "SB") + " vs BTN";
        }

        private Filter AddFilter(string name, Filter filter)
        {
            filter.Name = name;
            return Add(filter);
        }

        private T Add<T>(T entity) where T : MultiEntity
        {
            entity.Id = IdHelper.GenerateUniqueId();
            var repository = Workflow.Get<Repository<T>>();
            repository.AddObject(entity);
            _saves.Add(() => repository.SaveObject(entity));
            return entity;
        }

        private static Popup CreatePopup(StatsTable table)
        {
            var item = new StatPageItem { Bounds = new Rect(0, 0, double.NaN, double.NaN), Content = table };
            return new Popup(new[] { new StatPage { Id = IdHelper.GenerateUniqueId(), StatPageItems = { item } } });
        }

        private static StatsTable CreateTable(params StatsTableCell[] cells)
        {
            var table = new StatsTable();
            table.Cells.AddRange(cells);
            return table;
        }

        private static StatsTableCell Cell(int column, int row, ProtoObject content)
        {
            return new StatsTableCell
            {
                Column = column,
                Row = row,
                Content = content,
                Background = new Templatable<CellBackground>(new CellBackground { Background = Background }),
                Padding = new SerializableThickness { Left = 2, Right = 2 }
            };
        }
    }
}
