/*
 * Edits one action step of a filter. SetModel unpacks an ActionInFilter, including its Pars
 * dictionary of ActionParameters keys, into bindable flags and RangeViewModel pairs, and GetModel
 * packs them back into a model it is handed. A flag is stored as the presence of a key with value
 * 1, and a range as left and right keys written only when a bound differs from that range's
 * default. Unit toggles such as BB versus M choose which key pair a range reads and writes.
 * Changes to properties, ranges, Positions and the StatRanges collection all feed UpdateIsDefault,
 * which rebuilds a model and refreshes IsDefault; SetModel holds that off until every field is
 * filled, then runs it once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Settings live in this object's fields between SetModel and GetModel, and GetModel copies
    /// them onto whatever model it receives. IsSelected is the selection state, and its changes are
    /// also published as events.
    /// </summary>
    public class ActionInFilterViewModel : ViewModelBase<ActionInFilter>, ISelectable
    {
        /// <summary>
        /// Gate for UpdateIsDefault. SetModel clears it while it assigns properties one by one,
        /// because each setter raises PropertyChanged. An evaluation at that point would build a
        /// model from a half-filled object, for example before BetSizeRange exists. SetModel sets
        /// it back to true and evaluates once at the end.
        /// </summary>
        private bool _needToUpdateIsDefault = true;

        /// <summary>
        /// Action kind chosen in the editor; GetModel turns it back into the model's Type through
        /// FilterActionTypesHelper.GetActionType.
        /// </summary>
        private FilterActionTypes _filterActionType;
        private bool _isHerosAction;
        private bool _isSelected;
        private bool _isDefault;
        private PositionsDialogViewModel _positions;
        private bool _isStatRangesAppliedToLeftVillains;
        private ListViewModel<FilterStatRange, FilterStatRangeViewModel> _statRanges;

        private bool _isFirstNonFoldActionOnStreet;
        private bool _isLastNonFoldActionOnStreet;
        private bool _isFirstPlayersActionOnStreet;
        private bool _isLastPlayersActionOnStreet;

        private bool _isInPositionToEveryone;
        private bool _isOutOfPositionToEveryone;

        /// <summary>
        /// Each quantity that can be measured in big blinds or in M has a pair of unit flags like
        /// this one. SetModel sets exactly one flag of each pair, and GetModel looks only at the
        /// InBB flag to choose the key pair.
        /// </summary>
        private bool _isStacksizeInBB;
        private bool _isStacksizeInM;
        /// <summary>
        /// Every range view model is created by InitRangeVm in SetModel and carries its own default
        /// range, which decides which bounds GetModel stores.
        /// </summary>
        private RangeViewModel _stacksizeRange;
        private RangeViewModel _stacksizeToInitialPotRange;
        private bool _isEffStacksizeInBB;
        private bool _isEffStacksizeInM;
        private RangeViewModel _effStacksizeRange;
        private bool _isEffStacksizeAmongVpipedInBB;
        private bool _isEffStacksizeAmongVpipedInM;
        private RangeViewModel _effStacksizeAmonthVpipedRange;
        private RangeViewModel _effStacksizeToPotRange;
        private RangeViewModel _effStacksizeToPrevVillActionRange;
        private RangeViewModel _effStacksizeToInitialPotRange;

        private bool _isBetSizeInBB;
        private bool _isBetSizeInM;
        private RangeViewModel _betSizeRange;
        private RangeViewModel _betSizeToPotRange;
        private RangeViewModel _betSizeToInitialPotOnStreetRange;
        private RangeViewModel _betSizeToPrevVillActionRange;
        private RangeViewModel _betSizeToEffStackRange;

        private bool _excludeAllIn;
        private bool _onlyAllin;

        private bool _isHero;
        private bool _isNotHero;
        private bool _isHeroInHand;

        private bool _isReg;
        private bool _isFish;
        private bool _isFishOrAtLeastOneRegLeft;

        private RangeViewModel _potBeforeActionRange;

        /// <summary>
        /// Copied as is to and from the model's PlayerId; SetModel fills AvailablePlayerIds with 0
        /// through 5 alongside it.
        /// </summary>
        private int _playerId;
        private bool _isFirstRaiseOnStreet;

        private bool _isInPositionToPlayersVpiped;
        private bool _isOutOfPositionToPlayersVpiped;

        private List<int> _availablePlayerIds;
        private RangeViewModel _playersLeftInHand;

        private bool _postedStraddle;
        private bool _notPostedStraddle;

        private bool _isLimp;
        private bool _isNotLimp;

        /// <summary>
        /// Derived only from the model's Type in SetModel; GetModel writes the type from
        /// FilterActionType and not from this flag.
        /// </summary>
        private bool _isCall;

        // The parameters GetModel is writing: those of the model it was given.
        private Dictionary<ActionParameters, double> _pars;

        // The keys this editor edits; GetModel leaves the step's other keys as they are.
        private static readonly ActionParameters[] OwnedPars =
        {
            ActionParameters.IsFirstNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet,
            ActionParameters.IsLastPlayersActionOnStreet, ActionParameters.IsFirstRaiseOnStreet, ActionParameters.IsInPositionToEveryone,
            ActionParameters.IsOutOfPositionToEveryone, ActionParameters.IsInPositionPostflopToAllVpiped, ActionParameters.IsOutOfPositionPostflopToAllVpiped,
            ActionParameters.PostedStraddle, ActionParameters.NotPostedStraddle, ActionParameters.IsLimp, ActionParameters.IsNotLimp,
            ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight,
            ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight,
            ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight,
            ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight,
            ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight,
            ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight,
            ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight,
            ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight,
            ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight,
            ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight, ActionParameters.EffStacksizeToPrevActionLeft,
            ActionParameters.EffStacksizeToPrevActionRight, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight,
            ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight, ActionParameters.OnlyAllin, ActionParameters.ExcludeAllin,
            ActionParameters.IsFish, ActionParameters.IsReg, ActionParameters.IsFishOrAtLeast2RegsLeft, ActionParameters.IsHeroByNickname,
            ActionParameters.IsNotHeroByNickname, ActionParameters.IsHeroLeftInHand
        };

        /// <summary>
        /// Wires this object's own PropertyChanged to UpdateIsDefault so that any flag or unit
        /// toggle re-evaluates IsDefault. Ranges, Positions and the stat range list are hooked
        /// separately, in InitRangeVm and SetModel.
        /// </summary>
        public ActionInFilterViewModel(ActionInFilter model, object parent = null) : base(model, true, parent)
        {
            // A flag, like a range, changes whether the step is still default.
            PropertyChanged += (sender, e) =>
            {
                // IsDefault is skipped because UpdateIsDefault sets it itself; reacting to that
                // change would rebuild the model a second time with no effect.
                if (e.PropertyName != nameof(IsDefault))
                    UpdateIsDefault();
            };
        }

        /// <summary>
        /// Reads every setting from the model. A boolean option comes from whether its key exists
        /// in Pars, whatever value the key holds. Each range comes from its left and right keys,
        /// and a missing key falls back to that range's default bound. Unit flags are settled
        /// before the range that depends on them is built, since they pick the key pair it reads.
        /// </summary>
        public override void SetModel(ActionInFilter model)
        {
            _needToUpdateIsDefault = false;

            // The model's Type and IsPlayersAction together select one FilterActionTypes value.
            // GetModel reverses only the Type part and writes IsPlayersAction separately.
            FilterActionType = FilterActionTypesHelper.GetType(model.Type, model.IsPlayersAction);
            IsHerosAction = model.IsPlayersAction;
            // A new dialog view model is built on each call and subscribed, so edits inside it,
            // which raise its own PropertyChanged, also reach UpdateIsDefault.
            Positions = new PositionsDialogViewModel(model.Positions);
            Positions.PropertyChanged += OnViewModelChanged;
            // Each FilterStatRange in the model gets a FilterStatRangeViewModel from the factory
            // lambda.
            StatRanges = new ListViewModel<FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null,
                x => new FilterStatRangeViewModel(x, true, null));
            IsStatRangesAppliedToLeftVillains = model.IsStatRangesAppliedToLeftVillains;
            PlayerId = model.PlayerId;
            // Fixed choice list, rebuilt on every SetModel call.
            AvailablePlayerIds = new List<int> { 0, 1, 2, 3, 4, 5 };

            // Presence test only: a key stored with any value, even 0, loads as true.
            IsFirstNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastNonFoldActionOnStreet);
            IsFirstRaiseOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstRaiseOnStreet);
            IsInPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsInPositionToEveryone);
            IsOutOfPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionToEveryone);
            IsInPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsInPositionPostflopToAllVpiped);
            IsOutOfPositionToPlayersVpiped = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            IsFirstPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastPlayersActionOnStreet);

            // Either M bound being present selects M; otherwise BB is used. For example, Pars
            // holding only AmountInMRight = 5 gives IsBetSizeInM true, and the bet size range then
            // reads AmountInMLeft, which is absent and takes the default left, and AmountInMRight
            // = 5. If both BB and M keys exist, the BB ones are not read.
            IsBetSizeInM = model.Pars.ContainsKey(ActionParameters.AmountInMLeft) ||
                model.Pars.ContainsKey(ActionParameters.AmountInMRight);
            // BB is set as the exact complement, so the pair never loads as both true or both
            // false.
            IsBetSizeInBB = !IsBetSizeInM;

            PostedStraddle = model.Pars.ContainsKey(ActionParameters.PostedStraddle);
            // When both straddle keys are present, PostedStraddle wins and NotPostedStraddle loads
            // as false, so the two never load as true together.
            NotPostedStraddle = !PostedStraddle && model.Pars.ContainsKey(ActionParameters.NotPostedStraddle);

            IsLimp = model.Pars.ContainsKey(ActionParameters.IsLimp);
            // Same precedence as the straddle pair: IsLimp wins over IsNotLimp.
            IsNotLimp = !IsLimp && model.Pars.ContainsKey(ActionParameters.IsNotLimp);

            if (IsBetSizeInBB)
                BetSizeRange = InitRangeVm(model, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            else
                BetSizeRange = InitRangeVm(model, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            // No default range is passed, so InitRangeVm uses Range.ZeroToInfInstance for this and
            // the other plain ranges.
            BetSizeToPotRange = InitRangeVm(model, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            BetSizeToInitialPotOnStreetRange = InitRangeVm(model, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            // This ratio uses 0 to 1 as its default instead of the zero-to-infinity default. A
            // right bound of 1 therefore counts as unset and is not stored.
            BetSizeToEffStackRange = InitRangeVm(model, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight,
                new Range(0, 1));
            // Set after the view model is built, on the instance InitRangeVm returned, so it
            // applies to this ratio only.
            BetSizeToEffStackRange.IsRightInfinityPossible = false;
            BetSizeToPrevVillActionRange = InitRangeVm(model, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);

            // IsHero and IsNotHero are loaded from separate keys and may both be true.
            IsHero = model.Pars.ContainsKey(ActionParameters.IsHeroByNickname);
            PotBeforeActionRange = InitRangeVm(model, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            StacksizeToInitialPotRange = InitRangeVm(model, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);

            // Same unit rule as the bet size: any StacksizeInM key selects M, and otherwise the BB
            // keys are read.
            IsStacksizeInM = model.Pars.ContainsKey(ActionParameters.StacksizeInMLeft) ||
                model.Pars.ContainsKey(ActionParameters.StacksizeInMRight);
            IsStacksizeInBB = !IsStacksizeInM;
            if (IsStacksizeInBB)
                StacksizeRange = InitRangeVm(model, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            else
                StacksizeRange = InitRangeVm(model, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);

            // The M/BB decision is kept in a local and both flags are set from it, which gives the
            // same result as the property-based form used above.
            bool isEffStacksizeInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeInMLeft) ||
                model.Pars.ContainsKey(ActionParameters.EffStacksizeInMRight);
            IsEffStacksizeInM = isEffStacksizeInM;
            IsEffStacksizeInBB = !isEffStacksizeInM;
            if (IsEffStacksizeInBB)
                EffStacksizeRange = InitRangeVm(model, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            else
                EffStacksizeRange = InitRangeVm(model, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);

            // These three ratio ranges have no unit switch and always use their single key pair.
            EffStacksizeToPotRange = InitRangeVm(model, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            EffStacksizeToPrevVillActionRange = InitRangeVm(model, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToInitialPotRange = InitRangeVm(model, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            // Same M/BB selection as the effective stack above, for the effective stack among
            // players who put money in voluntarily.
            bool isEffStacksizeAmongVpipedInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMLeft) ||
                model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMRight);
            IsEffStacksizeAmongVpipedInM = isEffStacksizeAmongVpipedInM;
            IsEffStacksizeAmongVpipedInBB = !isEffStacksizeAmongVpipedInM;
            if (IsEffStacksizeAmongVpipedInBB)
                EffStacksizeAmonthVpipedRange = InitRangeVm(model, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            else
                EffStacksizeAmonthVpipedRange = InitRangeVm(model, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);

            // OnlyAllin and ExcludeAllin are loaded independently, so both can be true.
            OnlyAllin = model.Pars.ContainsKey(ActionParameters.OnlyAllin);
            ExcludeAllIn = model.Pars.ContainsKey(ActionParameters.ExcludeAllin);
            IsReg = model.Pars.ContainsKey(ActionParameters.IsReg);
            IsFish = model.Pars.ContainsKey(ActionParameters.IsFish);

            // The IsFishOrAtLeastOneRegLeft property is stored under the IsFishOrAtLeast2RegsLeft
            // key, both here and in GetModel.
            IsFishOrAtLeastOneRegLeft = model.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);
            IsHeroInHand = model.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand);
            IsNotHero = model.Pars.ContainsKey(ActionParameters.IsNotHeroByNickname);

            // Player count defaults to 2 through 10, so a left bound of 2 or a right bound of 10
            // counts as unset. The value returned by DisableRightInfinity is what gets stored.
            PlayersLeftInHand = InitRangeVm(model, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight,
                new Range(2, 10)).DisableRightInfinity();
            // Adding or removing stat ranges re-evaluates IsDefault through OnStatRangesChanged.
            StatRanges.Items.CollectionChanged += OnStatRangesChanged;

            // True exactly when the model's action type is Call.
            IsCall = model.Type == ActionTypes.Call;

            // Re-enabled only after every field, including all range view models, exists, and then
            // evaluated once so IsDefault matches the freshly loaded model.
            _needToUpdateIsDefault = true;
            UpdateIsDefault();
        }

        /// <summary>
        /// Writes the editor state onto the given model and returns that same instance. Scalar
        /// fields are assigned directly. Pars is edited in place: keys outside OwnedPars survive,
        /// while owned keys are cleared and re-added from the current flags and ranges. The helpers
        /// below write through _pars, so the assignment to _pars must come before any of them.
        /// </summary>
        public override ActionInFilter GetModel(ActionInFilter model)
        {
            // Only the action type comes from FilterActionType; the hero flag is written on the
            // next line.
            model.Type = FilterActionTypesHelper.GetActionType(FilterActionType);
            model.IsPlayersAction = IsHerosAction;
            // Positions and StatRanges are rebuilt from their own view models.
            model.Positions = Positions.GetModel();
            model.StatRanges = StatRanges.GetModel();
            model.IsStatRangesAppliedToLeftVillains = IsStatRangesAppliedToLeftVillains;
            model.PlayerId = PlayerId;
            // The editor's parameters are rebuilt from scratch on every call. A flag that has been
            // turned off therefore disappears instead of lingering from an earlier state.
            _pars = model.Pars;
            // Clearing first also matters because Dictionary.Add throws when a key already exists.
            // Any key written below must therefore appear in OwnedPars, or a GetModel call on a
            // model that already holds that key would fail.
            foreach (ActionParameters par in OwnedPars)
                _pars.Remove(par);

            // A true flag becomes its key with the value 1, and a false flag leaves the key
            // absent. SetModel reads these back with ContainsKey, so only presence matters.
            SetParamFromBool(IsFirstNonFoldActionOnStreet, ActionParameters.IsFirstNonFoldActionOnStreet);
            SetParamFromBool(IsLastNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet);
            SetParamFromBool(IsFirstPlayersActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet);
            SetParamFromBool(IsLastPlayersActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet);
            SetParamFromBool(IsFirstRaiseOnStreet, ActionParameters.IsFirstRaiseOnStreet);

            SetParamFromBool(IsInPositionToEveryone, ActionParameters.IsInPositionToEveryone);
            SetParamFromBool(IsOutOfPositionToEveryone, ActionParameters.IsOutOfPositionToEveryone);
            SetParamFromBool(IsInPositionToPlayersVpiped, ActionParameters.IsInPositionPostflopToAllVpiped);
            SetParamFromBool(IsOutOfPositionToPlayersVpiped, ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            
            // Written independently: the setters do not keep PostedStraddle and NotPostedStraddle
            // exclusive, only SetModel's loading does.
            SetParamFromBool(PostedStraddle, ActionParameters.PostedStraddle);
            SetParamFromBool(NotPostedStraddle, ActionParameters.NotPostedStraddle);

            SetParamFromBool(IsLimp, ActionParameters.IsLimp);
            SetParamFromBool(IsNotLimp, ActionParameters.IsNotLimp);

            // Only the pair for the current unit is written, and the other pair stays removed, so
            // switching units moves the same numbers to the other keys. Example: BetSizeRange set
            // to 2 with its default right and IsBetSizeInBB true stores AmountInBBLeft = 2 and
            // nothing else.
            if (IsBetSizeInBB)
                SetParamFromRangeVm(BetSizeRange, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            else
                SetParamFromRangeVm(BetSizeRange, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            SetParamFromRangeVm(BetSizeToPotRange, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            // Compared against its own default of 0 to 1, not against zero to infinity.
            SetParamFromRangeVm(BetSizeToEffStackRange, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            SetParamFromRangeVm(BetSizeToInitialPotOnStreetRange, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            SetParamFromRangeVm(BetSizeToPrevVillActionRange, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            SetParamFromRangeVm(PotBeforeActionRange, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);

            // Same unit switch for stack size; if both unit flags were false, the else branch
            // would write the M keys.
            if (IsStacksizeInBB)
                SetParamFromRangeVm(StacksizeRange, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            else
                SetParamFromRangeVm(StacksizeRange, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            SetParamFromRangeVm(StacksizeToInitialPotRange, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            if (IsEffStacksizeInBB)
                SetParamFromRangeVm(EffStacksizeRange, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            else
                SetParamFromRangeVm(EffStacksizeRange, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);

            // The among-voluntary-players stack follows the same BB/M switch with its own flags.
            if (IsEffStacksizeAmongVpipedInBB)
                SetParamFromRangeVm(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            else
                SetParamFromRangeVm(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);

            SetParamFromRangeVm(EffStacksizeToPotRange, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            SetParamFromRangeVm(EffStacksizeToPrevVillActionRange, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            SetParamFromRangeVm(EffStacksizeToInitialPotRange, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);

            // With the default 2 to 10, a range of 2 to 6 stores only PlayersLeftInHandRight = 6.
            // Loading it back fills the missing left with 2.
            SetParamFromRangeVm(PlayersLeftInHand, ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);
            SetParamFromBool(OnlyAllin, ActionParameters.OnlyAllin);
            SetParamFromBool(ExcludeAllIn, ActionParameters.ExcludeAllin);
            SetParamFromBool(IsFish, ActionParameters.IsFish);
            SetParamFromBool(IsReg, ActionParameters.IsReg);
            SetParamFromBool(IsFishOrAtLeastOneRegLeft, ActionParameters.IsFishOrAtLeast2RegsLeft);
            SetParamFromBool(IsHero, ActionParameters.IsHeroByNickname);
            SetParamFromBool(IsNotHero, ActionParameters.IsNotHeroByNickname);
            SetParamFromBool(IsHeroInHand, ActionParameters.IsHeroLeftInHand);
            
            // The returned object is the argument itself, with Pars changed in place.
            return model;
        }

        /// <summary>
        /// Stores each bound only when it is not almost equal, within 1e-06, to the same bound of
        /// the view model's DefaultValue, so an untouched range adds no keys. Example:
        /// BetSizeToEffStackRange with default 0 to 1 set to 0.25 to 1 adds BetSizeToEffStackLeft =
        /// 0.25 and nothing for the right. It uses Add, so it relies on GetModel having removed
        /// both keys first.
        /// </summary>
        private void SetParamFromRangeVm(RangeViewModel vm, ActionParameters leftPar, ActionParameters rightPar)
        {
            if (!vm.Left.IsAlmostEqual(vm.DefaultValue.Left, 1e-06))
                _pars.Add(leftPar, vm.Left);
            // A right bound within 1e-06 of the default, such as 1.0000001 against 1, is dropped
            // and reloads as the default itself.
            if (!vm.Right.IsAlmostEqual(vm.DefaultValue.Right, 1e-06))
                _pars.Add(rightPar, vm.Right);
        }

        /// <summary>
        /// False adds nothing rather than 0, which matches SetModel's presence test.
        /// </summary>
        private void SetParamFromBool(bool val, ActionParameters par)
        {
            if (val)
                _pars.Add(par, 1);
        }

        /// <summary>
        /// Plain property with no change notification, so setting it alone does not reach
        /// UpdateIsDefault through the constructor's handler.
        /// </summary>
        public FilterActionTypes FilterActionType
        {
            get { return _filterActionType; }
            set { _filterActionType = value; }
        }

        /// <summary>
        /// Also raises no PropertyChanged; its value reaches the model as IsPlayersAction in
        /// GetModel.
        /// </summary>
        public bool IsHerosAction
        {
            get { return _isHerosAction; }
            set 
            { 
                _isHerosAction = value;
            }
        }

        /// <summary>
        /// Always raises PropertyChanged. ActionInFilterSelected or ActionInFilterUnselected is
        /// published through the event aggregator only when the value actually flips, so setting
        /// the same value twice publishes nothing. Publishing happens after the property
        /// notification.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                bool oldIsSelected = _isSelected;
                _isSelected = value;
                RaisePropertyChanged(() => IsSelected);

                if (oldIsSelected != value && value)
                    Workflow.EventAggregator.GetEvent<ActionInFilterSelected>().Publish(this);
                if (oldIsSelected != value && !value)
                    Workflow.EventAggregator.GetEvent<ActionInFilterUnselected>().Publish(this);
            }
        }

        /// <summary>
        /// Raises PropertyChanged on every set, which is why UpdateIsDefault assigns it only when
        /// the computed value differs.
        /// </summary>
        public bool IsDefault
        {
            get { return _isDefault; }
            set
            {
                _isDefault = value;
                RaisePropertyChanged(() => IsDefault);
            }
        }

        /// <summary>
        /// SetModel subscribes the instance it creates to OnViewModelChanged; an instance assigned
        /// here by other code is not subscribed by this setter.
        /// </summary>
        public PositionsDialogViewModel Positions
        {
            get { return _positions; }
            set
            {
                _positions = value;
                RaisePropertyChanged(() => Positions);
            }
        }

        public bool IsStatRangesAppliedToLeftVillains
        {
            get { return _isStatRangesAppliedToLeftVillains; }
            set
            {
                _isStatRangesAppliedToLeftVillains = value;
                RaisePropertyChanged(() => IsStatRangesAppliedToLeftVillains);
            }
        }

        /// <summary>
        /// The collection-change subscription is made in SetModel, on the Items of the list
        /// assigned there.
        /// </summary>
        public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges
        {
            get { return _statRanges; }
            set
            {
                _statRanges = value;
                RaisePropertyChanged(() => StatRanges);
            }
        }

        public bool IsFirstNonFoldActionOnStreet
        {
            get { return _isFirstNonFoldActionOnStreet; }
            set
            {
                _isFirstNonFoldActionOnStreet = value;
                RaisePropertyChanged(() => IsFirstNonFoldActionOnStreet);
            }
        }

        public bool IsLastNonFoldActionOnStreet
        {
            get { return _isLastNonFoldActionOnStreet; }
            set
            {
                _isLastNonFoldActionOnStreet = value;
                RaisePropertyChanged(() => IsLastNonFoldActionOnStreet);
            }
        }

        public bool IsFirstPlayersActionOnStreet
        {
            get { return _isFirstPlayersActionOnStreet; }
            set
            {
                _isFirstPlayersActionOnStreet = value;
                RaisePropertyChanged(() => IsFirstPlayersActionOnStreet);
            }
        }

        public bool IsLastPlayersActionOnStreet
        {
            get { return _isLastPlayersActionOnStreet; }
            set
            {
                _isLastPlayersActionOnStreet = value;
                RaisePropertyChanged(() => IsLastPlayersActionOnStreet);
            }
        }

        public bool IsInPositionToEveryone
        {
            get { return _isInPositionToEveryone; }
            set
            {
                _isInPositionToEveryone = value;
                RaisePropertyChanged(() => IsInPositionToEveryone);
            }
        }

        public bool IsOutOfPositionToEveryone
        {
            get { return _isOutOfPositionToEveryone; }
            set
            {
                _isOutOfPositionToEveryone = value;
                RaisePropertyChanged(() => IsOutOfPositionToEveryone);
            }
        }

        /// <summary>
        /// Independent of IsStacksizeInM: setting one does not clear the other, and GetModel
        /// decides by this flag alone.
        /// </summary>
        public bool IsStacksizeInBB
        {
            get { return _isStacksizeInBB; }
            set
            {
                _isStacksizeInBB = value;
                RaisePropertyChanged(() => IsStacksizeInBB);
            }
        }

        public bool IsStacksizeInM
        {
            get { return _isStacksizeInM; }
            set
            {
                _isStacksizeInM = value;
                RaisePropertyChanged(() => IsStacksizeInM);
            }
        }

        public RangeViewModel StacksizeRange
        {
            get { return _stacksizeRange; }
            set
            {
                _stacksizeRange = value;
                RaisePropertyChanged(() => StacksizeRange);
            }
        }

        public RangeViewModel StacksizeToInitialPotRange
        {
            get { return _stacksizeToInitialPotRange; }
            set { _stacksizeToInitialPotRange = value; RaisePropertyChanged(() => StacksizeToInitialPotRange); }
        }

        /// <summary>
        /// As with stack size, GetModel chooses the effective stack key pair by this flag alone.
        /// </summary>
        public bool IsEffStacksizeInBB
        {
            get { return _isEffStacksizeInBB; }
            set
            {
                _isEffStacksizeInBB = value;
                RaisePropertyChanged(() => IsEffStacksizeInBB);
            }
        }

        public bool IsEffStacksizeInM
        {
            get { return _isEffStacksizeInM; }
            set
            {
                _isEffStacksizeInM = value;
                RaisePropertyChanged(() => IsEffStacksizeInM);
            }
        }

        public RangeViewModel EffStacksizeRange
        {
            get { return _effStacksizeRange; }
            set
            {
                _effStacksizeRange = value;
                RaisePropertyChanged(() => EffStacksizeRange);
            }
        }

        /// <summary>
        /// Decides which key pair GetModel writes for EffStacksizeAmonthVpipedRange.
        /// </summary>
        public bool IsEffStacksizeAmongVpipedInBB
        {
            get { return _isEffStacksizeAmongVpipedInBB; }
            set
            {
                _isEffStacksizeAmongVpipedInBB = value;
                RaisePropertyChanged(() => IsEffStacksizeAmongVpipedInBB);
            }
        }

        public bool IsEffStacksizeAmongVpipedInM
        {
            get { return _isEffStacksizeAmongVpipedInM; }
            set
            {
                _isEffStacksizeAmongVpipedInM = value;
                RaisePropertyChanged(() => IsEffStacksizeAmongVpipedInM);
            }
        }

        public RangeViewModel EffStacksizeAmonthVpipedRange
        {
            get { return _effStacksizeAmonthVpipedRange; }
            set
            {
                _effStacksizeAmonthVpipedRange = value;
                RaisePropertyChanged(() => EffStacksizeAmonthVpipedRange);
            }
        }

        public RangeViewModel EffStacksizeToPotRange
        {
            get { return _effStacksizeToPotRange; }
            set
            {
                _effStacksizeToPotRange = value;
                RaisePropertyChanged(() => EffStacksizeToPotRange);
            }
        }

        public RangeViewModel EffStacksizeToPrevVillActionRange
        {
            get { return _effStacksizeToPrevVillActionRange; }
            set
            {
                _effStacksizeToPrevVillActionRange = value;
                RaisePropertyChanged(() => EffStacksizeToPrevVillActionRange);
            }
        }

        public RangeViewModel EffStacksizeToInitialPotRange
        {
            get { return _effStacksizeToInitialPotRange; }
            set
            {
                _effStacksizeToInitialPotRange = value;
                RaisePropertyChanged(() => EffStacksizeToInitialPotRange);
            }
        }

        /// <summary>
        /// Decides whether BetSizeRange is written to the AmountInBB or the AmountInM keys.
        /// </summary>
        public bool IsBetSizeInBB
        {
            get { return _isBetSizeInBB; }
            set
            {
                _isBetSizeInBB = value;
                RaisePropertyChanged(() => IsBetSizeInBB);
            }
        }

        public bool IsBetSizeInM
        {
            get { return _isBetSizeInM; }
            set
            {
                _isBetSizeInM = value;
                RaisePropertyChanged(() => IsBetSizeInM);
            }
        }

        public RangeViewModel BetSizeRange
        {
            get { return _betSizeRange; }
            set
            {
                _betSizeRange = value;
                RaisePropertyChanged(() => BetSizeRange);
            }
        }

        public RangeViewModel BetSizeToPotRange
        {
            get { return _betSizeToPotRange; }
            set
            {
                _betSizeToPotRange = value;
                RaisePropertyChanged(() => BetSizeToPotRange);
            }
        }

        public RangeViewModel BetSizeToInitialPotOnStreetRange
        {
            get { return _betSizeToInitialPotOnStreetRange; }
            set
            {
                _betSizeToInitialPotOnStreetRange = value;
                RaisePropertyChanged(() => BetSizeToInitialPotOnStreetRange);
            }
        }

        public RangeViewModel BetSizeToPrevVillActionRange
        {
            get { return _betSizeToPrevVillActionRange; }
            set
            {
                _betSizeToPrevVillActionRange = value;
                RaisePropertyChanged(() => BetSizeToPrevVillActionRange);
            }
        }

        public RangeViewModel BetSizeToEffStackRange
        {
            get { return _betSizeToEffStackRange; }
            set
            {
                _betSizeToEffStackRange = value;
                RaisePropertyChanged(() => BetSizeToEffStackRange);
            }
        }

        /// <summary>
        /// Stored as ExcludeAllin, independently of OnlyAllin; when both are set, both keys are
        /// written.
        /// </summary>
        public bool ExcludeAllIn
        {
            get { return _excludeAllIn; }
            set
            {
                _excludeAllIn = value;
                RaisePropertyChanged(() => ExcludeAllIn);
            }
        }

        public bool OnlyAllin
        {
            get { return _onlyAllin; }
            set
            {
                _onlyAllin = value;
                RaisePropertyChanged(() => OnlyAllin);
            }
        }

        public bool IsHero
        {
            get { return _isHero; }
            set
            {
                _isHero = value;
                RaisePropertyChanged(() => IsHero);
            }
        }

        public bool IsNotHero
        {
            get { return _isNotHero; }
            set
            {
                _isNotHero = value;
                RaisePropertyChanged(() => IsNotHero);
            }
        }

        public bool IsHeroInHand
        {
            get { return _isHeroInHand; }
            set
            {
                _isHeroInHand = value;
                RaisePropertyChanged(() => IsHeroInHand);
            }
        }

        public bool IsReg
        {
            get { return _isReg; }
            set
            {
                _isReg = value;
                RaisePropertyChanged(() => IsReg);
            }
        }

        public bool IsFish
        {
            get { return _isFish; }
            set
            {
                _isFish = value;
                RaisePropertyChanged(() => IsFish);
            }
        }

        public bool IsFishOrAtLeastOneRegLeft
        {
            get { return _isFishOrAtLeastOneRegLeft; }
            set
            {
                _isFishOrAtLeastOneRegLeft = value;
                RaisePropertyChanged(() => IsFishOrAtLeastOneRegLeft);
            }
        }

        public RangeViewModel PotBeforeActionRange
        {
            get { return _potBeforeActionRange; }
            set
            {
                _potBeforeActionRange = value;
                RaisePropertyChanged(() => PotBeforeActionRange);
            }
        }

        public int PlayerId
        {
            get { return _playerId; }
            set
            {
                _playerId = value;
                RaisePropertyChanged(() => PlayerId);
            }
        }

        public bool IsFirstRaiseOnStreet
        {
            get { return _isFirstRaiseOnStreet; }
            set
            {
                _isFirstRaiseOnStreet = value;
                RaisePropertyChanged(() => IsFirstRaiseOnStreet);
            }
        }

        public bool IsInPositionToPlayersVpiped
        {
            get { return _isInPositionToPlayersVpiped; }
            set
            {
                _isInPositionToPlayersVpiped = value;
                RaisePropertyChanged(() => IsInPositionToPlayersVpiped);
            }
        }

        public bool IsOutOfPositionToPlayersVpiped
        {
            get { return _isOutOfPositionToPlayersVpiped; }
            set
            {
                _isOutOfPositionToPlayersVpiped = value;
                RaisePropertyChanged(() => IsOutOfPositionToPlayersVpiped);
            }
        }

        /// <summary>
        /// No change notification; SetModel replaces it with the list 0 through 5.
        /// </summary>
        public List<int> AvailablePlayerIds
        {
            get { return _availablePlayerIds; }
            set { _availablePlayerIds = value; }
        }

        /// <summary>
        /// Defaults to 2 through 10, set up by InitRangeVm in SetModel.
        /// </summary>
        public RangeViewModel PlayersLeftInHand
        {
            get { return _playersLeftInHand; }
            set
            {
                _playersLeftInHand = value;
                RaisePropertyChanged(() => PlayersLeftInHand);
            }
        }

        /// <summary>
        /// SetModel loads this and NotPostedStraddle so that at most one is true; the setters
        /// themselves do not enforce it.
        /// </summary>
        public bool PostedStraddle
        {
            get { return _postedStraddle; }
            set
            {
                _postedStraddle = value;
                RaisePropertyChanged(() => PostedStraddle);
            }
        }

        public bool NotPostedStraddle
        {
            get { return _notPostedStraddle; }
            set
            {
                _notPostedStraddle = value;
                RaisePropertyChanged(() => NotPostedStraddle);
            }
        }

        /// <summary>
        /// As with the straddle pair, exclusivity with IsNotLimp comes only from SetModel's
        /// loading.
        /// </summary>
        public bool IsLimp
        {
            get { return _isLimp; }
            set
            {
                _isLimp = value;
                RaisePropertyChanged(() => IsLimp);
            }
        }

        public bool IsNotLimp
        {
            get { return _isNotLimp; }
            set
            {
                _isNotLimp = value;
                RaisePropertyChanged(() => IsNotLimp);
            }
        }

        public bool IsCall
        {
            get { return _isCall; }
            set
            {
                _isCall = value;
                RaisePropertyChanged(() => IsCall);
            }
        }

        /// <summary>
        /// Builds a range view model from a pair of Pars keys. Each bound is looked up separately,
        /// so a model holding only the left key gets the stored left and the default right. Without
        /// a defaultRange argument, Range.ZeroToInfInstance is used. The default is also handed to
        /// the view model, which is how SetParamFromRangeVm later knows which bounds to leave out.
        /// </summary>
        private RangeViewModel InitRangeVm(ActionInFilter model, ActionParameters leftPar, ActionParameters rightPar, Range defaultRange = null)
        {
            double left, right;

            if (defaultRange == null)
                defaultRange = Range.ZeroToInfInstance;
            if (!model.Pars.TryGetValue(leftPar, out left))
                left = defaultRange.Left;
            if (!model.Pars.TryGetValue(rightPar, out right))
                right = defaultRange.Right;

            RangeViewModel vm = new RangeViewModel(new Range(left, right), defaultRange, null, null);
            // Each range edit re-evaluates IsDefault.
            vm.PropertyChanged += OnRangeChanged;

            return vm;
        }

        /// <summary>
        /// Builds a full model through the parameterless GetModel and asks it IsDefault(), so the
        /// flag reflects what GetModel would produce. Every change handler calls it, so each edit
        /// costs one model rebuild.
        /// </summary>
        public void UpdateIsDefault()
        {
            // Skipped while SetModel is loading.
            if (!_needToUpdateIsDefault)
                return;

            bool isDefault = GetModel().IsDefault();
            // Assigned only on change because the setter always notifies.
            if (isDefault != IsDefault)
                IsDefault = isDefault;
        }

        /// <summary>
        /// Hooked onto every RangeViewModel by InitRangeVm; it reacts to any property of the range,
        /// not just its bounds.
        /// </summary>
        private void OnRangeChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Hooked onto the Positions dialog in SetModel.
        /// </summary>
        private void OnViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        /// <summary>
        /// Hooked onto StatRanges.Items in SetModel; any add, remove or other collection change
        /// counts.
        /// </summary>
        private void OnStatRangesChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateIsDefault();
        }
    }
}
