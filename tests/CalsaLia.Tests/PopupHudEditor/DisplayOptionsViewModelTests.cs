/*
 * Covers the view model that edits a popup's display conditions. It loads a DisplayOptions model
 * into editable parts, raises Changed on each edit, and GetModel writes its state into a fresh
 * DisplayOptions. Filters are looked up through the repository obtained from Workflow, so a filter
 * must be added there before the view model is built.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace CalsaLia.Tests.PopupHudEditor
{
    public class DisplayOptionsViewModelTests
    {
        [Fact]
        public void ConditionsLoadFromAModelAndSaveBack()
        {
            // Filter 9299 is never added, so it drops out on load and only 9201 is saved back.
            Workflow.Get<Repository<Filter>>().AddObject(new Filter { Id = 9201, Name = "3bet" });
            var model = new DisplayOptions
            {
                EffInitialStacksizeInMRange = new Range(10, 20),
                FiltersToHit = { 9201, 9299 },
                PlayersLeftRange = new Range(1, 12),
                ExcludingRooms = new List<Rooms> { Rooms.Winamax }
            };

            var vm = new DisplayOptionsViewModel(model);
            int changes = 0;
            vm.Changed += () => changes++;

            // A stack in M is edited as M; players left are held to 2..10; a filter that is gone
            // drops out.
            Assert.True(vm.IsInitialEffStacksizeInM);
            Assert.Equal(new Range(2, 10), vm.PlayersLeftInHandRange.GetModel());
            Assert.Equal(new[] { "3bet" }, vm.IncludingFilters.Items.Select(x => x.Name));
            // Every room starts selected except the excluded one.
            Assert.Equal(RoomsHelper.AllRooms.Except(new[] { Rooms.Winamax }), vm.RoomsDialog.GetModel());

            // One edit of the left end of the blind range fires Changed once and saves as 0.5 to
            // infinity.
            vm.BigBlindRange.Left = 0.5;
            Assert.Equal(1, changes);

            var saved = vm.GetModel(new DisplayOptions());
            // The stack was loaded in M, so the BB range is written as zero to infinity and the M
            // range is kept.
            Assert.True(saved.EffInitialStacksizeInBBRange.IsZeroToInf);
            Assert.Equal(new Range(10, 20), saved.EffInitialStacksizeInMRange);
            Assert.Equal(new Range(0.5, double.PositiveInfinity), saved.BBRange);
            Assert.Equal(new[] { 9201 }, saved.FiltersToHit);
            // Rooms the user did not touch are not written.
            Assert.Null(saved.ExcludingRooms);

            // Of the rooms chosen and those left out, the shorter list is stored.
            vm.RoomsDialog.Rooms.ForEach(x => x.IsSelected = x.Room == Rooms.PokerStars || x.Room == Rooms.IPoker);
            saved = vm.GetModel(new DisplayOptions());
            Assert.Equal(new List<Rooms> { Rooms.PokerStars, Rooms.IPoker }, saved.IncludingRooms);
            Assert.Null(saved.ExcludingRooms);
            // With all rooms but Pacific chosen, the single left-out room is the shorter list.
            vm.RoomsDialog.Rooms.ForEach(x => x.IsSelected = x.Room != Rooms.Pacific);
            saved = vm.GetModel(new DisplayOptions());
            Assert.Null(saved.IncludingRooms);
            Assert.Equal(new List<Rooms> { Rooms.Pacific }, saved.ExcludingRooms);
        }

        [Fact]
        public void DefaultConditionsSaveAsDefault()
        {
            var vm = new DisplayOptionsViewModel(new DisplayOptions());

            // An untouched model must round-trip unchanged.
            Assert.True(vm.GetModel(new DisplayOptions()).IsDefault());
        }

        [Theory]
        [InlineData(false, false, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        public void PreflopOrderDoesNotMatterOnlyWhenNeitherIsChosen(bool afterHero, bool beforeHero, bool doesntMatter)
        {
            var vm = new DisplayOptionsViewModel(new DisplayOptions { IsInPositionToHeroPreflop = afterHero, IsOutOfPositionToHeroPreflop = beforeHero });

            Assert.Equal(doesntMatter, vm.IsActsOnPreflopDoesntMatter);
        }
    }
}
