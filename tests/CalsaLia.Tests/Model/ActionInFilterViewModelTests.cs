/*
 * Tests ActionInFilterViewModel, which loads an ActionInFilter's parameters into editable
 * properties and writes each edit back to that step. Through GetModel it either copies its state
 * onto a given step or returns its own.
 */
using System.Collections.Generic;
using Xunit;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests.Model
{
    public class ActionInFilterViewModelTests
    {
        [Fact]
        public void TheEditorLoadsAStepAndSavesItWithoutLosingTheKeysItDoesNotEdit()
        {
            // IsRaisePossible and PossibleCallRangeInBBLeft are keys the editor has no property
            // for.
            var model = new ActionInFilter(ActionTypes.Raise, false, new Dictionary<ActionParameters, double>
            {
                { ActionParameters.IsFish, 1 },
                { ActionParameters.AmountInMRight, 10 },
                { ActionParameters.IsRaisePossible, 1 },
                { ActionParameters.PossibleCallRangeInBBLeft, 2 }
            });

            var vm = new ActionInFilterViewModel(model);

            Assert.True(vm.IsFish);
            // Because AmountInMRight is present, the size range is shown in M, with 10 as its
            // right bound.
            Assert.True(vm.IsBetSizeInM);
            Assert.Equal(10, vm.BetSizeRange.Right);
            Assert.Equal(FilterActionTypes.VillainRaises, vm.FilterActionType);
            Assert.False(vm.IsDefault);
            Assert.Equal(4, model.Pars.Count);

            vm.IsFish = false;
            vm.IsOutOfPositionToEveryone = true;
            vm.PotBeforeActionRange.Left = 5;
            // The target keeps its HadLimpOpp key but takes the edited Raise type and villain
            // side. Only edited keys are added, so IsFish is dropped and the two unedited keys of
            // the loaded step are not copied.
            var saved = vm.GetModel(new ActionInFilter(ActionTypes.Fold, true, new Dictionary<ActionParameters, double> { { ActionParameters.HadLimpOpp, 1 } }));

            Assert.Equal(ActionTypes.Raise, saved.Type);
            Assert.False(saved.IsPlayersAction);
            Assert.Equal(new Dictionary<ActionParameters, double>
            {
                { ActionParameters.HadLimpOpp, 1 },
                { ActionParameters.IsOutOfPositionToEveryone, 1 },
                { ActionParameters.AmountInMRight, 10 },
                { ActionParameters.PotBeforeActionLeft, 5 }
            }, saved.Pars);
            // Each edit also reaches the step being edited, which keeps its other keys too.
            Assert.Equal(1, model.Pars[ActionParameters.IsRaisePossible]);
            Assert.Equal(2, model.Pars[ActionParameters.PossibleCallRangeInBBLeft]);
            // Setting IsFish to false removes the key instead of storing 0.
            Assert.False(model.Pars.ContainsKey(ActionParameters.IsFish));
        }

        [Fact]
        public void ClearingTheLastConditionMakesTheStepDefault()
        {
            var vm = new ActionInFilterViewModel(new ActionInFilter(ActionTypes.Call, true).SetPar(ActionParameters.IsFish).SetPar(ActionParameters.AmountInBBLeft, 3));

            vm.IsFish = false;
            // AmountInBBLeft of 3 is still a condition.
            Assert.False(vm.IsDefault);

            vm.BetSizeRange.Left = 0;
            // A left bound of 0 clears the last condition.
            Assert.True(vm.IsDefault);

            // Unticking BTN narrows the positions, which is a condition again; GetModel with no
            // target returns the step with BTN cleared.
            vm.Positions[Positions.BTN] = false;
            Assert.False(vm.IsDefault);
            Assert.Equal(Positions.BTN, Positions.BTN & ~vm.GetModel().Positions);
        }
    }
}
