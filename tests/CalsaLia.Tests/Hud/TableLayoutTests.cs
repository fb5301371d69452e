/*
 * Covers three HUD layout helpers. FindTableHelper matches a saved table name to window titles per
 * room. ConfigHudDeltas stores dragged offsets of HUD items on disk under HudDeltaParams keys.
 * HudScaleHelper sizes the HUD area from a table's client rectangle.
 */
using System.IO;
using System.Windows;
using Common;
using Xunit;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Hud
{
    [Collection("DataDirectory")]
    public class TableLayoutTests
    {
        [Theory]
        [InlineData("Table 1", Rooms.IPoker, "Table 1 - NL 10", true)]
        [InlineData("Table 1", Rooms.IPoker, "Table 12 - NL 10", false)]
        [InlineData("Table 1", Rooms.PokerStars, "Table 12 - NL 10", true)]
        [InlineData("Table 1", Rooms.IPoker, "Table 1 5", true)]
        [InlineData("Halley", Rooms.Pacific, "Halley 5 - NL 10", false)]
        [InlineData("Halley", Rooms.Pacific, "Halley 200 - NL 10", true)]
        [InlineData("Halley", Rooms.Pacific, "Comet - NL 10", false)]
        public void TableTitleMatchesOnlyItsOwnTable(string tableName, Rooms room, string title, bool matches)
        {
            Assert.Equal(matches, new FindTableHelper().IsTableMatch(tableName, room, title));
        }

        [Fact]
        public void DraggedDeltasAddUpUnderTheirKeyAndSurviveARestart()
        {
            var dataDirectory = DirectoryHelper.DataDirectory;
            // Pointing the data directory at a new temp folder keeps the saved file out of the
            // real data. The finally block deletes the folder and restores the path.
            DirectoryHelper.DataDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                var deltas = new ConfigHudDeltas();
                deltas.ShiftDelta(MenuKey(false), new Point(0.25, -0.5));
                // Shifts add up: 0.25 + 0.125 = 0.375 and -0.5 + 0.25 = -0.25.
                deltas.ShiftDelta(MenuKey(false), new Point(0.125, 0.25));
                deltas.Save();

                // A new instance loads the file, so the sum must have been written by Save.
                var loaded = new ConfigHudDeltas().Load();
                Assert.Equal(new Point(0.375, -0.25), loaded.GetDelta(MenuKey(false)));
                // The replayer key gets no delta even though it equals the other key when
                // IsReplayer is ignored, so lookups also compare IsReplayer.
                Assert.Equal(new Point(), loaded.GetDelta(MenuKey(true)));
                Assert.True(MenuKey(true).EqualsIgnoringIsReplayer(MenuKey(false)));
            }
            finally
            {
                DirectoryHelper.DeleteIfExists(DirectoryHelper.DataDirectory);
                DirectoryHelper.DataDirectory = dataDirectory;
            }
        }

        [Fact]
        public void ScaledHudAreaCoversTheClientAreaWithTheGapOnEverySide()
        {
            var client = new Rect(100, 50, 1600, 1200);
            var area = HudScaleHelper.GetHudTableArea(client);

            Assert.True(area.ScaledGapX > 0 && area.ScaledGapY > 0);
            // The area grows by the scaled gap on every side: x and y move back by one gap, and
            // width and height gain two gaps.
            Assert.Equal(new Rect(100 - area.ScaledGapX, 50 - area.ScaledGapY, 1600 + 2 * area.ScaledGapX, 1200 + 2 * area.ScaledGapY), area.Area);
            Assert.Equal(client.Width / area.PrescaledClientArea.Width, area.ScaleX);
            Assert.Equal(client.Height / area.PrescaledClientArea.Height, area.ScaleY);
        }

        private static HudDeltaParams MenuKey(bool isReplayer)
        {
            // The keys built here differ only in IsReplayer.
            return new HudDeltaParams { Room = Rooms.PokerStars, TableSize = 6, HudProfileId = 3, SeatNmb = -1, ItemName = "Menu", IsReplayer = isReplayer };
        }
    }
}
