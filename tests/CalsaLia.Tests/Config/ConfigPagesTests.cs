using System;
using System.IO;
using Common;
using Xunit;
using ZenreVex.Config;

namespace CalsaLia.Tests.Config
{
    // Each page edits a copy of its settings; Save hands the edits to the live settings (I) and
    // the file, and not before.
    [Collection("DataDirectory")]
    public class ConfigPagesTests
    {
        private static void InTempDataDirectory(Action test)
        {
            var dataDirectory = DirectoryHelper.DataDirectory;
            DirectoryHelper.DataDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                test();
            }
            finally
            {
                DirectoryHelper.DeleteIfExists(DirectoryHelper.DataDirectory);
                DirectoryHelper.DataDirectory = dataDirectory;
            }
        }

        [Fact]
        public void HudDataViewPageSavesItsEditsIntoTheLiveSettingsOnlyOnSave()
        {
            InTempDataDirectory(() =>
            {
                var live = ConfigHudDataView.I;
                live.MinOppsToShowAutoVsHero = 5;
                var page = new ConfigHudDataViewViewModel(new ConfigHudDataView().Load());
                page.ShowAutoVsHero = !live.ShowAutoVsHero;
                page.MinOppsToShowAutoVsHero = 0;
                var expectedShow = page.ShowAutoVsHero;

                Assert.Equal(5, live.MinOppsToShowAutoVsHero);
                Assert.NotEqual(expectedShow, live.ShowAutoVsHero);

                page.Save();

                Assert.Equal(expectedShow, live.ShowAutoVsHero);
                // A saved 0 is written and read back, not left at a default.
                var reloaded = new ConfigHudDataView { MinOppsToShowAutoVsHero = 9 }.Load();
                Assert.Equal(0, reloaded.MinOppsToShowAutoVsHero);
                Assert.Equal(expectedShow, reloaded.ShowAutoVsHero);
            });
        }

        [Fact]
        public void PopupDataViewPageSavesItsEditsIntoTheLiveSettingsOnlyOnSave()
        {
            InTempDataDirectory(() =>
            {
                var live = ConfigPopupDataView.I;
                var expected = live.MinOppsToSubstituteByAutoVsHero + 7;
                var page = new ConfigPopupDataViewViewModel(new ConfigPopupDataView().Load());
                page.MinOppsToSubstituteByAutoVsHero = expected;
                page.AddLeadingZeroToSingleDigitStats = !live.AddLeadingZeroToSingleDigitStats;

                Assert.NotEqual(expected, live.MinOppsToSubstituteByAutoVsHero);

                page.Save();

                Assert.Equal(expected, live.MinOppsToSubstituteByAutoVsHero);
                var reloaded = new ConfigPopupDataView().Load();
                Assert.Equal(expected, reloaded.MinOppsToSubstituteByAutoVsHero);
                Assert.Equal(page.AddLeadingZeroToSingleDigitStats, reloaded.AddLeadingZeroToSingleDigitStats);
            });
        }

        [Fact]
        public void StatValuesPageSavesThePickedColour()
        {
            InTempDataDirectory(() =>
            {
                var live = ConfigDataViewGeneral.I;
                live.OppsForegroundBrush = "Red";
                var page = new ConfigDataViewGeneralViewModel(new ConfigDataViewGeneral().Load());
                string picked = null;
                page.OppsForegroundBrush.SelectedColorChanged += x => picked = x;
                page.OppsForegroundBrush.SelectedColor = "Blue";
                page.MaxOppsToEnableStatOpacity = 3;

                Assert.Equal("Blue", picked);
                Assert.Equal("Red", live.OppsForegroundBrush);

                page.Save();

                Assert.Equal("Blue", live.OppsForegroundBrush);
                var reloaded = new ConfigDataViewGeneral().Load();
                Assert.Equal("Blue", reloaded.OppsForegroundBrush);
                Assert.Equal(3, reloaded.MaxOppsToEnableStatOpacity);
            });
        }

        [Fact]
        public void HudPageBoundToItsCopySavesEveryValueOfTheCopy()
        {
            InTempDataDirectory(() =>
            {
                var live = ConfigHudGeneral.I;
                var page = new ConfigViewModelBase<ConfigHudGeneral>();
                var expected = !live.HideHudIfFolded;
                page.Model.HideHudIfFolded = expected;

                Assert.NotSame(live, page.Model);
                Assert.NotEqual(expected, live.HideHudIfFolded);

                page.Save();

                Assert.Equal(expected, live.HideHudIfFolded);
                Assert.Equal(expected, new ConfigHudGeneral().Load().HideHudIfFolded);
            });
        }
    }
}
