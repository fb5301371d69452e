/*
 * Edits one popup HUD display-options record: it copies a Model.DisplayOptions into bindable child
 * view models and flags, then writes them back onto a model. SetModel runs first. It sets
 * IsSettingModel, builds the range, position, filter and rooms editors, raises ModelUpdated, and
 * only then subscribes to the editors' change events. After that, any edit inside those editors
 * raises Changed. GetModel works the other way round. It overwrites the passed model field by
 * field. Each stack filter kept as a BB/M pair is saved into exactly one unit slot, and the rooms
 * choice is saved as an including list, an excluding list, or neither. Several boolean setters
 * keep derived flags in step, such as "all streets" and "position doesn't matter".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Common.ViewModels;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// View model for one DisplayOptions record. Child editors are recreated on every SetModel
    /// call, so bindings must read them through the properties and not cache the instances.
    /// </summary>
    public class DisplayOptionsViewModel : ViewModelBase<Model.DisplayOptions>
    {
        /// <summary>
        /// Raised once near the end of SetModel, after every child editor and flag has been filled
        /// but before the change subscriptions and the rooms and opportunity editors are set up.
        /// </summary>
        public event Action ModelUpdated;

        /// <summary>
        /// Raised from OnPropertyChanged and OnCollectionChanged, so it fires only for changes
        /// inside the subscribed child editors and filter lists. Setting this class's own boolean
        /// properties does not raise it.
        /// </summary>
        public event Action Changed;

        /// <summary>
        /// Backing cache for AllRoomsList, shared by every instance because it is static.
        /// </summary>
        public static List<Poker.Rooms> _allRoomsList;

        public DisplayOptionsViewModel(Model.DisplayOptions model) : base(model)
        {
        }

        /// <summary>
        /// Lazily builds the room list from Poker.RoomsHelper.AllRooms on first access and then
        /// returns that same cached list. SetModel uses it as the starting set when the model has
        /// no IncludingRooms.
        /// </summary>
        public static List<Poker.Rooms> AllRoomsList => _allRoomsList ?? (_allRoomsList = Poker.RoomsHelper.AllRooms.ToList());

        /// <summary>
        /// Loads a model into the editor. Ranges that may be stored in big blinds or in M pick
        /// their unit by checking which of the two stored ranges is still unbounded. Change
        /// handlers are attached only after the initial values are in place, so that filling the
        /// editors does not raise Changed.
        /// </summary>
        public override void SetModel(Model.DisplayOptions model)
        {
            // Marks the bulk update in progress. The flag is cleared near the end of this method,
            // just before ModelUpdated.
            IsSettingModel = true;
            this.HandsRange = new RangeViewModel(
                    model.HandsRange,
                    Common.Range.ZeroToInfInstance);

            // Own boolean properties are plain assignments. They raise PropertyChanged on this
            // object but not Changed.
            IsZoom = model.IsZoom;

            // A stored M range equal to ZeroToInf means no M filter, so the BB range is shown with
            // the BB flag. Any other M range is shown in M. Example: an M range of 0–∞ with a BB
            // range of 15–30 loads 15–30 in BB. Only the chosen unit flag is set here; the other
            // flag is left unchanged.
            if (model.EffInitialStackAmongNextPlayersInM.Equals(Common.Range.ZeroToInf))
            {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInBB, Common.Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInBB = true;
            }
            else
            {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Common.Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInM = true;
            }

            // Unlike the paired ranges, this filter is stored as one range plus an explicit BB
            // flag. The M flag is set as its negation, so exactly one of the two is true after
            // loading.
            EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Common.Range.ZeroToInf);
            IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
            IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;

            // Same single-range-plus-flag layout as the first-action range above, with the M flag
            // derived by negating the stored BB flag.
            EffStackOnFirstActionAmongVpipedRange = new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Common.Range.ZeroToInf);
            IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
            IsEffStackOnFirstActionAmongVpipedInM = !model.IsEffStackOnFirstActionAmongVpipedInBB;
            this.ChipsumRange = new RangeViewModel(model.Chipsum, Common.Range.ZeroToInfInstance);

            // Uses the default DisplayOptions player range as this editor's fallback range.
            // Right-side infinity is switched off, so the upper bound must be a finite count.
            this.PlayersInHandRange = new RangeViewModel(
                    model.InitialPlayersRange,
                    ZenreVex.Model.DisplayOptions.Default.InitialPlayersRange)
            {
                IsRightInfinityPossible = false
            };

            this.BigBlindRange = new RangeViewModel(
                    model.BBRange,
                    Common.Range.ZeroToInfInstance);

            this.AnteRange = new RangeViewModel(
                    model.Ante,
                    Common.Range.ZeroToInfInstance);
            // IsNotPacific is copied straight across, like the other plain flags, before the next
            // unit-selection block.
            this.IsNotPacific = model.IsNotPacific;
            // Same unit rule as above. An unbounded M range selects the BB range and
            // IsStacksizeInBB; otherwise the M range is loaded and IsStacksizeInM is set.
            if (model.InitialStacksizeInMRange.Equals(ZenreVex.Common.Range.ZeroToInf))
            {
                this.StacksizeRange = new RangeViewModel(
                        model.InitialStacksizeInBBRange,
                        Common.Range.ZeroToInfInstance);

                this.IsStacksizeInBB = true;
            }
            else
            {
                this.StacksizeRange = new RangeViewModel(
                        model.InitialStacksizeInMRange,
                        Common.Range.ZeroToInfInstance);

                this.IsStacksizeInM = true;
            }

            // Effective starting stack uses the same choice: the M slot is used only when it holds
            // a real limit.
            if (model.EffInitialStacksizeInMRange.Equals(ZenreVex.Common.Range.ZeroToInf))
            {
                this.EffStacksizeRange = new RangeViewModel(
                    model.EffInitialStacksizeInBBRange,
                    Common.Range.ZeroToInfInstance);
                this.IsInitialEffStacksizeInBB = true;
            }
            else
            {
                this.EffStacksizeRange = new RangeViewModel(
                    model.EffInitialStacksizeInMRange,
                    Common.Range.ZeroToInfInstance);
                this.IsInitialEffStacksizeInM = true;
            }

            // Effective stack versus hero follows the same unbounded-M test to pick the BB or M
            // slot.
            if (model.EffInitialStackVsHeroInM.Equals(ZenreVex.Common.Range.ZeroToInf))
            {
                this.EffStackVsHeroRange = new RangeViewModel(
                    model.EffInitialStackVsHeroInBB,
                    Common.Range.ZeroToInfInstance);
                this.IsEffStackVsHeroInBB = true;
            }
            else
            {
                this.EffStackVsHeroRange = new RangeViewModel(
                    model.EffInitialStackVsHeroInM,
                    Common.Range.ZeroToInfInstance);
                this.IsEffStackVsHeroInM = true;
            }

            // Hero's own starting stack uses the same rule, and GetModel writes it back into only
            // the flagged slot.
            if (model.HerosInitialStacksizeInMRange.Equals(ZenreVex.Common.Range.ZeroToInf))
            {
                this.HerosStacksizeRange = new RangeViewModel(
                    model.HerosInitialStacksizeInBBRange,
                    Common.Range.ZeroToInfInstance);
                this.IsHerosStacksizeInBB = true;
            }
            else
            {
                this.HerosStacksizeRange = new RangeViewModel(
                    model.HerosInitialStacksizeInMRange,
                    Common.Range.ZeroToInfInstance);
                this.IsHerosStacksizeInM = true;
            }

            // Separate position editors for the player and for the hero. Both are subscribed to
            // below, so editing either one raises Changed.
            this.PlayersPositions = new PositionsDialogViewModel(model.Position);
            this.HerosPositions = new PositionsDialogViewModel(model.HerosPosition);
            this.IsReg = model.IsReg;
            this.IsFish = model.IsFish;
            // Each street setter calls OnShowStreetChanged. After the fourth assignment,
            // IsAllStreetsSelected matches the loaded values.
            this.ShowOnPreflop = model.ShowOnPreflop;
            this.ShowOnFlop = model.ShowOnFlop;
            this.ShowOnTurn = model.ShowOnTurn;
            this.ShowOnRiver = model.ShowOnRiver;

            // The model's preflop in-position flag maps to "acts after hero" and out-of-position
            // maps to "acts before hero". Each setter also recomputes IsActsOnPreflopDoesntMatter.
            this.IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
            this.IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;
            // The postflop position flags likewise refresh IsPositionPostlopDoesntMatter through
            // their setters.
            this.IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
            this.IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;

            // Players-left range falls back to the default model's range and cannot be open-ended
            // on the right.
            this.PlayersLeftInHandRange = new RangeViewModel(
                    model.PlayersLeftRange,
                    ZenreVex.Model.DisplayOptions.Default.PlayersLeftRange)
            {
                IsRightInfinityPossible = false
            };
            // The range is clamped into 2..10. Example: a stored 1–12 becomes 2–10. The clamp runs
            // before the handlers are attached, so it does not raise Changed, but the clamped
            // values are what GetModel later saves.
            if (this.PlayersLeftInHandRange.Left < 2)
                this.PlayersLeftInHandRange.Left = 2;
            if (this.PlayersLeftInHandRange.Right > 10)
                this.PlayersLeftInHandRange.Right = 10;

            this.HideIfPlayerFolded = model.HideWhenPlayerFolded;

            // Stored filter id lists are resolved to Filter entities through GetEntities; GetModel
            // maps the lists back to ids.
            this.IncludingFilters = new FiltersListViewModel(model.FiltersToHit.GetEntities<Model.Filter>().ToList());
            this.ExcludingFilters = new FiltersListViewModel(model.ExcludingFilters.GetEntities<Model.Filter>().ToList());

            // The OR flags are stored separately from the lists and saved back unchanged by
            // GetModel.
            this.IsExcludingFiltersOr = model.IsExcludingFiltersOR;
            this.IsIncludingFiltersOr = model.IsIncludingFiltersOR;

            this.IsPlayerDid3bet = model.IsPlayerDid3bet;
            this.IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
            this.IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
            this.IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;
            this.IsHuOnFlop = model.IsHuOnFlop;

            // Bulk update ends here. Listeners to ModelUpdated see a fully populated editor, but
            // the opportunities and rooms editors are still the ones from the previous load, or
            // null on the first load.
            this.IsSettingModel = false;
            this.ModelUpdated?.Invoke();

            // These subscriptions are added on each SetModel call to the newly created editors.
            // Changes in any of them funnel into the single Changed event.
            this.PlayersInHandRange.PropertyChanged += this.OnPropertyChanged;
            this.BigBlindRange.PropertyChanged += this.OnPropertyChanged;
            this.AnteRange.PropertyChanged += this.OnPropertyChanged;
            this.ChipsumRange.PropertyChanged += this.OnPropertyChanged;
            this.PlayersPositions.PropertyChanged += this.OnPropertyChanged;
            this.HerosPositions.PropertyChanged += this.OnPropertyChanged;
            this.HandsRange.PropertyChanged += this.OnPropertyChanged;
            this.PlayersLeftInHandRange.PropertyChanged += this.OnPropertyChanged;
            this.StacksizeRange.PropertyChanged += this.OnPropertyChanged;
            this.HerosStacksizeRange.PropertyChanged += this.OnPropertyChanged;
            this.EffStacksizeRange.PropertyChanged += this.OnPropertyChanged;
            this.EffStackOnFirstActionAmongVpipedRange.PropertyChanged += this.OnPropertyChanged;
            this.EffStackOnFirstActionRange.PropertyChanged += this.OnPropertyChanged;
            this.EffStackAmongNextPlayersRange.PropertyChanged += this.OnPropertyChanged;
            this.EffStackVsHeroRange.PropertyChanged += this.OnPropertyChanged;
            // Adding or removing filters in either list raises Changed through
            // OnCollectionChanged.
            this.IncludingFilters.Items.CollectionChanged += this.OnCollectionChanged;
            this.ExcludingFilters.Items.CollectionChanged += this.OnCollectionChanged;
            // Set after the subscriptions, but as an own property of this class it raises no
            // Changed.
            this.IsIgnored = model.IsIgnored;

            // Created and subscribed after ModelUpdated, so the flow above does not see this
            // instance during ModelUpdated.
            this.OpportunitiesRange = new RangeViewModel(
                    model.Opportunities,
                    Common.Range.ZeroToInf);
            this.OpportunitiesRange.PropertyChanged += this.OnPropertyChanged;

            // A filter is preselected only when the stored id is nonzero, the manual flag is set
            // and the id is valid. Otherwise the dialog starts empty with null. An invalid id
            // therefore loads as "no filter" instead of reaching GetEntityOrThrow.
            this.OpportunitiesFilterDialog = new SelectableMultiEntityViewModel<Model.Filter>( model.OpportuniesFilterId != 0 && model.IsOpportunityFilterIdSetManually && MultyEntityExtensions.IsValidEntityId<Model.Filter>(model.OpportuniesFilterId) ? MultyEntityExtensions.GetEntityOrThrow<Model.Filter>(model.OpportuniesFilterId) : null, true, null);
            this.OpportunitiesFilterDialog.PropertyChanged += this.OnPropertyChanged;

            // Initial selection is the including list, or all rooms when that is null, minus any
            // excluded rooms. Example: IncludingRooms null and ExcludingRooms {A} selects every
            // room except A. The rooms dialog is not subscribed to, so room edits do not raise
            // Changed.
            if (model.ExcludingRooms != null && model.ExcludingRooms.Count != 0)
                this.RoomsDialog = new RoomsDialogViewModel(
                    (model.IncludingRooms ?? AllRoomsList).Except(model.ExcludingRooms).ToList(), true, null);
            else 
                this.RoomsDialog = new RoomsDialogViewModel(
                    model.IncludingRooms ?? AllRoomsList, true, null);

            // Straddle flags are plain copies, and GetModel writes them back one-to-one.
            this.PlayerPostedStraddle = model.PlayerPostedStraddle;
            this.HeroPostedStraddle = model.HeroPostedStraddle;
            this.HandHasStraddle = model.HandHasStraddle;
            this.PlayerNotPostedStraddle = model.PlayerNotPostedStraddle;
            this.HeroNotPostedStraddle = model.HeroNotPostedStraddle;
            this.HandHasNotStraddle = model.HandHasNotStraddle;
        }

        /// <summary>
        /// Writes the editor state into the given model and returns that same instance. Fields not
        /// handled here keep their previous values, and the rooms fields keep theirs unless the
        /// rooms selection changed.
        /// </summary>
        public override Model.DisplayOptions GetModel(Model.DisplayOptions model)
        {
            // Each RangeViewModel is turned into a range value through its GetModel call.
            model.InitialPlayersRange = this.PlayersInHandRange.GetModel();
            model.BBRange = this.BigBlindRange.GetModel();
            model.Ante = this.AnteRange.GetModel();
            model.Chipsum = this.ChipsumRange.GetModel();
            // Plain flags are copied without validation, so contradictory combinations are saved
            // as they are.
            model.HideWhenPlayerFolded = this.HideIfPlayerFolded;

            model.IsPlayerDidCallOpenRaise = this.IsPlayerDidCallOpenRaise;
            model.IsPlayerDidOpenRaise = this.IsPlayerDidOpenRaise;

            model.IsZoom = this.IsZoom;

            // Saves the range as clamped by SetModel plus any later edits.
            model.PlayersLeftRange = this.PlayersLeftInHandRange.GetModel();
            model.ShowOnFlop = this.ShowOnFlop;
            model.ShowOnPreflop = this.ShowOnPreflop;
            model.ShowOnTurn = this.ShowOnTurn;
            model.ShowOnRiver = this.ShowOnRiver;
            model.IsIgnored = this.IsIgnored;

            // Both unit slots are reset to unbounded first, so a range previously saved in the
            // other unit is dropped.
            model.InitialStacksizeInBBRange = ZenreVex.Common.Range.ZeroToInf;
            model.InitialStacksizeInMRange = ZenreVex.Common.Range.ZeroToInf;

            // Only a bounded range is written, into the slot picked by the BB flag. Example: 10–20
            // with IsStacksizeInBB saves BB = 10–20 and M = 0–∞. On reload the M slot is
            // unbounded, so the BB branch is taken again and the unit survives the round trip.
            if (!this.StacksizeRange.GetModel().Equals(ZenreVex.Common.Range.ZeroToInf))
            {
                if (this.IsStacksizeInBB)
                {
                    model.InitialStacksizeInBBRange = this.StacksizeRange.GetModel();
                }
                else
                {
                    model.InitialStacksizeInMRange= this.StacksizeRange.GetModel();
                }
            }

            // Hero stack uses the same reset-then-write pattern, so an unbounded editor range
            // leaves both slots at ZeroToInf.
            model.HerosInitialStacksizeInBBRange = ZenreVex.Common.Range.ZeroToInf;
            model.HerosInitialStacksizeInMRange = ZenreVex.Common.Range.ZeroToInf;

            if (!this.HerosStacksizeRange.GetModel().Equals(ZenreVex.Common.Range.ZeroToInf))
            {
                if (this.IsHerosStacksizeInBB)
                {
                    model.HerosInitialStacksizeInBBRange = this.HerosStacksizeRange.GetModel();
                }
                else
                {
                    model.HerosInitialStacksizeInMRange = this.HerosStacksizeRange.GetModel();
                }
            }

            // Effective stack versus hero: same pattern, with the IsEffStackVsHeroInBB flag
            // choosing the slot.
            model.EffInitialStackVsHeroInBB = ZenreVex.Common.Range.ZeroToInf;
            model.EffInitialStackVsHeroInM = ZenreVex.Common.Range.ZeroToInf;

            if (!this.EffStackVsHeroRange.GetModel().Equals(ZenreVex.Common.Range.ZeroToInf))
            {
                if (this.IsEffStackVsHeroInBB)
                {
                    model.EffInitialStackVsHeroInBB = this.EffStackVsHeroRange.GetModel();
                }
                else
                {
                    model.EffInitialStackVsHeroInM = this.EffStackVsHeroRange.GetModel();
                }
            }

            // Effective starting stack: same pattern, driven by IsInitialEffStacksizeInBB.
            model.EffInitialStacksizeInBBRange = ZenreVex.Common.Range.ZeroToInf;
            model.EffInitialStacksizeInMRange = ZenreVex.Common.Range.ZeroToInf;

            if (!this.EffStacksizeRange.GetModel().Equals(ZenreVex.Common.Range.ZeroToInf))
            {
                if (this.IsInitialEffStacksizeInBB)
                {
                    model.EffInitialStacksizeInBBRange = this.EffStacksizeRange.GetModel();
                }
                else
                {
                    model.EffInitialStacksizeInMRange = this.EffStacksizeRange.GetModel();
                }
            }

            // Effective stack among next players: same reset-then-write pattern as the other
            // paired ranges.
            model.EffInitialStackAmongNextPlayersInBB = ZenreVex.Common.Range.ZeroToInf;
            model.EffInitialStackAmongNextPlayersInM = ZenreVex.Common.Range.ZeroToInf;

            if (!this.EffStackAmongNextPlayersRange.GetModel().Equals(Common.Range.ZeroToInf))
            {
                if (this.IsEffStackAmongNextPlayersInBB)
                {
                    model.EffInitialStackAmongNextPlayersInBB = this.EffStackAmongNextPlayersRange.GetModel();
                }
                else
                {
                    model.EffInitialStackAmongNextPlayersInM = this.EffStackAmongNextPlayersRange.GetModel();
                }
            }

            // Positions come from the two dialogs created in SetModel.
            model.Position = PlayersPositions.GetModel();
            model.HerosPosition = HerosPositions.GetModel();

            // Filter entities are reduced to ids, so the model stores only references and not
            // filter contents.
            model.ExcludingFilters = this.ExcludingFilters.GetModel().Select(x => x.Id).ToList();
            model.FiltersToHit = this.IncludingFilters.GetModel().Select(x => x.Id).ToList();
            model.IsExcludingFiltersOR = this.IsExcludingFiltersOr;
            model.IsIncludingFiltersOR = this.IsIncludingFiltersOr;

            model.HandsRange = this.HandsRange.GetModel();

            // These are the reverse of the mappings in SetModel: postflop flags go to the plain
            // model names, and the preflop "after"/"before" flags go to the
            // in-position/out-of-position fields.
            model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
            model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;

            model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
            model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;

            model.IsFish = this.IsFish;
            model.IsReg = this.IsReg;
            model.IsHuOnFlop = this.IsHuOnFlop;
            model.IsNotPacific = this.IsNotPacific;

            model.IsPlayerDid3bet = this.IsPlayerDid3bet;
            model.IsPlayerDidCall3bet = this.IsPlayerDidCall3bet;

            // Single-range filters are saved as they are, bounded or not, together with only their
            // BB flag. The M flag is rebuilt from it on the next load.
            model.EffStackOnFirstActionRange = this.EffStackOnFirstActionRange.GetModel();
            model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;

            model.EffStackOnFirstActionAmongVpipedRange = this.EffStackOnFirstActionAmongVpipedRange.GetModel();
            model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;

            model.Opportunities = OpportunitiesRange.GetModel();
            // GetId supplies the chosen filter's id. The manual flag is derived from it, so zero
            // clears the flag and the next SetModel opens the dialog with no filter.
            model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
            model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;

            // Room fields are rewritten only after the user changed the selection. Otherwise the
            // previously stored including and excluding lists stay as they were.
            if (this.RoomsDialog.WasSelectionChanged)
            {
                var selectedRooms = this.RoomsDialog.GetModel();
                // Selecting every room or none both clear both lists, so the two cases are saved
                // the same way.
                if (selectedRooms.Count == Poker.RoomsHelper.RoomsCount || selectedRooms.Count == 0)
                {
                    model.IncludingRooms = null;
                    model.ExcludingRooms = null;
                }
                else
                {
                    // The smaller side is stored. Example: with 10 rooms, 3 selected gives 3 < 5,
                    // so an including list of 3 is saved. With 7 selected, the 3 unselected rooms
                    // become the excluding list. Integer division rounds the threshold down, so
                    // with 9 rooms the cutoff is 4.
                    if (selectedRooms.Count < Poker.RoomsHelper.RoomsCount / 2)
                    {
                        model.ExcludingRooms = null;
                        model.IncludingRooms = selectedRooms.ToList();
                    }
                    else
                    {
                        model.IncludingRooms = null;
                        // The complement is taken against RoomsHelper.AllRooms, not the cached
                        // AllRoomsList.
                        model.ExcludingRooms = Poker.RoomsHelper.AllRooms.Except(selectedRooms).ToList();
                    }
                }
            }

            model.PlayerPostedStraddle = this.PlayerPostedStraddle;
            model.HeroPostedStraddle = this.HeroPostedStraddle;
            model.HandHasStraddle = this.HandHasStraddle;
            model.PlayerNotPostedStraddle = this.PlayerNotPostedStraddle;
            model.HeroNotPostedStraddle = this.HeroNotPostedStraddle;
            model.HandHasNotStraddle = this.HandHasNotStraddle;

            // Returns the same instance it was given, now updated in place.
            return model;
        }

        #region Show Parameters

        /// <summary>
        /// Each property below stores its value and raises PropertyChanged for itself. None
        /// compares with the old value, so assigning an equal value still notifies.
        /// </summary>
        private RangeViewModel _playersInHandRange;

        public RangeViewModel PlayersInHandRange
        {
            get { return this._playersInHandRange; }
            set
            {
                this._playersInHandRange = value;
                RaisePropertyChanged(() => PlayersInHandRange);
            }
        }

        private RangeViewModel _bigBlindRange;

        public RangeViewModel BigBlindRange
        {
            get { return this._bigBlindRange; }
            set
            {
                this._bigBlindRange = value;
                RaisePropertyChanged(() => BigBlindRange);
            }
        }

        private RangeViewModel _anteRange;

        public RangeViewModel AnteRange
        {
            get { return _anteRange; }
            set
            {
                _anteRange = value;
                RaisePropertyChanged(() => AnteRange);
            }
        }

        private RangeViewModel _stacksizeRange;

        public RangeViewModel StacksizeRange
        {
            get { return this._stacksizeRange; }
            set
            {
                this._stacksizeRange = value;
                RaisePropertyChanged(() => StacksizeRange);
            }
        }

        /// <summary>
        /// The M/BB flags come in pairs. GetModel reads only the BB flag of each pair to choose the
        /// slot.
        /// </summary>
        private bool _isStacksizeInM;

        public bool IsStacksizeInM
        {
            get { return this._isStacksizeInM; }
            set
            {
                this._isStacksizeInM = value;
                RaisePropertyChanged(() => IsStacksizeInM);
            }
        }

        private bool _isStacksizeInBB;

        public bool IsStacksizeInBB
        {
            get { return this._isStacksizeInBB; }
            set
            {
                this._isStacksizeInBB = value;
                RaisePropertyChanged(() => IsStacksizeInBB);
            }
        }

        /// <summary>
        /// Edits effective starting stack, in the unit named by the IsInitialEffStacksize flags.
        /// </summary>
        private RangeViewModel _effStacksizeRange;

        public RangeViewModel EffStacksizeRange
        {
            get { return this._effStacksizeRange; }
            set
            {
                this._effStacksizeRange = value;
                RaisePropertyChanged(() => EffStacksizeRange);
            }
        }

        private bool _isInitialEffStacksizeInM;

        public bool IsInitialEffStacksizeInM
        {
            get { return this._isInitialEffStacksizeInM; }
            set
            {
                this._isInitialEffStacksizeInM = value;
                RaisePropertyChanged(() => IsInitialEffStacksizeInM);
            }
        }

        private bool _isInitialEffStacksizeInBB;

        public bool IsInitialEffStacksizeInBB
        {
            get { return this._isInitialEffStacksizeInBB; }
            set
            {
                this._isInitialEffStacksizeInBB = value;
                RaisePropertyChanged(() => IsInitialEffStacksizeInBB);
            }
        }

        /// <summary>
        /// Edits the hero's own starting stack. The IsHerosStacksize flags that follow decide its
        /// unit.
        /// </summary>
        private RangeViewModel _herosStacksizeRange;

        public RangeViewModel HerosStacksizeRange
        {
            get { return this._herosStacksizeRange; }
            set
            {
                this._herosStacksizeRange = value;
                RaisePropertyChanged(() => HerosStacksizeRange);
            }
        }

        private bool _isHerosStacksizeInBB;

        public bool IsHerosStacksizeInBB
        {
            get { return this._isHerosStacksizeInBB; }
            set
            {
                this._isHerosStacksizeInBB = value;
                RaisePropertyChanged(() => IsHerosStacksizeInBB);
            }
        }

        private bool _isHerosStacksizeInM;

        public bool IsHerosStacksizeInM
        {
            get { return this._isHerosStacksizeInM; }
            set
            {
                this._isHerosStacksizeInM = value;
                RaisePropertyChanged(() => IsHerosStacksizeInM);
            }
        }

        /// <summary>
        /// Edits effective stack versus hero. Its unit flags are IsEffStackVsHeroInBB and
        /// IsEffStackVsHeroInM.
        /// </summary>
        private RangeViewModel _effStackVsHeroRange;

        public RangeViewModel EffStackVsHeroRange
        {
            get { return this._effStackVsHeroRange; }
            set
            {
                this._effStackVsHeroRange = value;
                RaisePropertyChanged(() => EffStackVsHeroRange);
            }
        }

        /// <summary>
        /// Edits effective stack among next players. Its unit flags are the
        /// IsEffStackAmongNextPlayers pair.
        /// </summary>
        private RangeViewModel _effStackAmongNextPlayersRange;

        public RangeViewModel EffStackAmongNextPlayersRange
        {
            get { return _effStackAmongNextPlayersRange; }
            set
            {
                _effStackAmongNextPlayersRange = value;
                RaisePropertyChanged(() => EffStackAmongNextPlayersRange);
            }
        }


        private bool _isEffStackAmongNextPlayersInBB;

        public bool IsEffStackAmongNextPlayersInBB
        {
            get { return _isEffStackAmongNextPlayersInBB; }
            set
            {
                _isEffStackAmongNextPlayersInBB = value;
                RaisePropertyChanged(() => IsEffStackAmongNextPlayersInBB);
            }
        }

        private bool _isEffStackAmongNextPlayersInM;

        public bool IsEffStackAmongNextPlayersInM
        {
            get { return _isEffStackAmongNextPlayersInM; }
            set
            {
                _isEffStackAmongNextPlayersInM = value;
                RaisePropertyChanged(() => IsEffStackAmongNextPlayersInM);
            }
        }

        private bool _isEffStackVsHeroInBB;

        public bool IsEffStackVsHeroInBB
        {
            get { return this._isEffStackVsHeroInBB; }
            set
            {
                this._isEffStackVsHeroInBB = value;
                RaisePropertyChanged(() => IsEffStackVsHeroInBB);
            }
        }

        private bool _isEffStackVsHeroInM;

        public bool IsEffStackVsHeroInM
        {
            get { return this._isEffStackVsHeroInM; }
            set
            {
                this._isEffStackVsHeroInM = value;
                RaisePropertyChanged(() => IsEffStackVsHeroInM);
            }
        }

        /// <summary>
        /// Hands range editor, loaded with ZeroToInfInstance as its fallback and saved without any
        /// unit logic.
        /// </summary>
        private RangeViewModel _handsRange;

        public RangeViewModel HandsRange
        {
            get { return this._handsRange; }
            set
            {
                this._handsRange = value;
                RaisePropertyChanged(() => HandsRange);
            }
        }

        private bool _considerStacksizeInTheEndOfLastHand;

        public bool ConsiderStacksizeInTheEndOfLastHand
        {
            get { return this._considerStacksizeInTheEndOfLastHand; }
            set
            {
                this._considerStacksizeInTheEndOfLastHand = value;
                RaisePropertyChanged(() => ConsiderStacksizeInTheEndOfLastHand);
            }
        }

        /// <summary>
        /// Replaced on every SetModel call. Its PropertyChanged is what raises Changed for position
        /// edits.
        /// </summary>
        private PositionsDialogViewModel _playersPositions;

        public PositionsDialogViewModel PlayersPositions
        {
            get { return this._playersPositions; }
            set
            {
                this._playersPositions = value;
                RaisePropertyChanged(() => PlayersPositions);
            }
        }

        private PositionsDialogViewModel _herosPositions;

        public PositionsDialogViewModel HerosPositions
        {
            get { return this._herosPositions; }
            set
            {
                this._herosPositions = value;
                RaisePropertyChanged(() => HerosPositions);
            }
        }

        /// <summary>
        /// Filters a hand must hit. Item additions and removals raise Changed through the Items
        /// subscription.
        /// </summary>
        private ListViewModel<Model.Filter, MultiEntityViewModel<Model.Filter>>
            _includingFilters;

        public ListViewModel<Model.Filter, MultiEntityViewModel<Model.Filter>>
            IncludingFilters
        {
            get { return this._includingFilters; }
            set
            {
                _includingFilters = value;
                RaisePropertyChanged(() => IncludingFilters);
            }
        }

        /// <summary>
        /// Filters that exclude a hand. Saved as ids in the model's ExcludingFilters.
        /// </summary>
        private ListViewModel<Model.Filter, MultiEntityViewModel<Model.Filter>>
            _excludingFilters;

        public ListViewModel<Model.Filter, MultiEntityViewModel<Model.Filter>>
            ExcludingFilters
        {
            get { return this._excludingFilters; }
            set
            {
                _excludingFilters = value;
                RaisePropertyChanged(() => ExcludingFilters);
            }
        }

        private bool _isIncludingFiltersOr;

        public bool IsIncludingFiltersOr
        {
            get { return this._isIncludingFiltersOr; }
            set
            {
                this._isIncludingFiltersOr = value;
                RaisePropertyChanged(() => IsIncludingFiltersOr);
            }
        }

        private bool _isExcludingFiltersOr;

        public bool IsExcludingFiltersOr
        {
            get { return this._isExcludingFiltersOr; }
            set
            {
                this._isExcludingFiltersOr = value;
                RaisePropertyChanged(() => IsExcludingFiltersOr);
            }
        }

        /// <summary>
        /// Setting either postflop flag recomputes IsPositionPostlopDoesntMatter before notifying
        /// about itself.
        /// </summary>
        private bool _isInPositionToHeroOnPostflop;

        public bool IsInPositionToHeroOnPostflop
        {
            get { return this._isInPositionToHeroOnPostflop; }
            set
            {
                this._isInPositionToHeroOnPostflop = value;
                TryUpdateIsPositionPostlopDoesntMatter();
                RaisePropertyChanged(() => IsInPositionToHeroOnPostflop);
            }
        }

        private bool _isOutOfPositionToHeroOnPostflop;

        public bool IsOutOfPositionToHeroOnPostflop
        {
            get { return this._isOutOfPositionToHeroOnPostflop; }
            set
            {
                this._isOutOfPositionToHeroOnPostflop = value;
                TryUpdateIsPositionPostlopDoesntMatter();
                RaisePropertyChanged(() => IsOutOfPositionToHeroOnPostflop);
            }
        }

        /// <summary>
        /// Derived flag kept true exactly when both postflop flags are false. It is not saved by
        /// GetModel.
        /// </summary>
        private bool _isPositionPostlopDoesntMatter;

        public bool IsPositionPostlopDoesntMatter
        {
            get { return this._isPositionPostlopDoesntMatter; }
            set
            {
                this._isPositionPostlopDoesntMatter = value;
                RaisePropertyChanged(() => IsPositionPostlopDoesntMatter);
            }
        }

        /// <summary>
        /// Setting either preflop flag recomputes IsActsOnPreflopDoesntMatter before notifying.
        /// </summary>
        private bool _isActsOnPreflopBeforeHero;

        public bool IsActsOnPreflopBeforeHero
        {
            get { return this._isActsOnPreflopBeforeHero; }
            set
            {
                this._isActsOnPreflopBeforeHero = value;
                TryUpdateIsActsOnPreflopDoesntMatter();
                RaisePropertyChanged(() => IsActsOnPreflopBeforeHero);
            }
        }

        private bool _isActsOnPreflopAfterHero;

        public bool IsActsOnPreflopAfterHero
        {
            get { return this._isActsOnPreflopAfterHero; }
            set
            {
                this._isActsOnPreflopAfterHero = value;
                TryUpdateIsActsOnPreflopDoesntMatter();
                RaisePropertyChanged(() => IsActsOnPreflopAfterHero);
            }
        }

        /// <summary>
        /// Derived flag kept true exactly when neither preflop flag is set. It is not written to
        /// the model.
        /// </summary>
        private bool _isActsOnPreflopDoesntMatter;

        public bool IsActsOnPreflopDoesntMatter
        {
            get { return this._isActsOnPreflopDoesntMatter; }
            set
            {
                this._isActsOnPreflopDoesntMatter = value;
                RaisePropertyChanged(() => IsActsOnPreflopDoesntMatter);
            }
        }

        private bool _isReg;

        public bool IsReg
        {
            get { return this._isReg; }
            set
            {
                this._isReg = value;
                RaisePropertyChanged(() => IsReg);
            }
        }


        private bool _isFish;

        public bool IsFish
        {
            get { return this._isFish; }
            set
            {
                this._isFish = value;
                RaisePropertyChanged(() => IsFish);
            }
        }

        private bool _isZoom;

        public bool IsZoom
        {
            get { return this._isZoom; }
            set
            {
                this._isZoom = value;
                RaisePropertyChanged(() => IsZoom);
            }
        }


        private bool _isNotPacific;

        public bool IsNotPacific
        {
            get { return this._isNotPacific; }
            set
            {
                this._isNotPacific = value;
                RaisePropertyChanged(() => IsNotPacific);
            }
        }

        /// <summary>
        /// Chip sum range, loaded from the model's Chipsum and saved back unchanged.
        /// </summary>
        private RangeViewModel _chipsumRange;

        public RangeViewModel ChipsumRange
        {
            get { return _chipsumRange; }
            set
            {
                _chipsumRange = value;
                RaisePropertyChanged(() => ChipsumRange);
            }
        }
        
        /// <summary>
        /// Street setters notify by name and then update IsAllStreetsSelected.
        /// </summary>
        private bool _showOnPreflop;

        public bool ShowOnPreflop
        {
            get { return this._showOnPreflop; }
            set
            {
                this._showOnPreflop = value;
                RaisePropertyChanged(nameof(ShowOnPreflop));
                this.OnShowStreetChanged();
            }
        }

        private bool _showOnFlop;

        public bool ShowOnFlop
        {
            get { return this._showOnFlop; }
            set
            {
                this._showOnFlop = value;
                RaisePropertyChanged(nameof(ShowOnFlop));
                this.OnShowStreetChanged();
            }
        }

        private bool _showOnTurn;

        public bool ShowOnTurn
        {
            get { return this._showOnTurn; }
            set
            {
                this._showOnTurn = value;
                RaisePropertyChanged(nameof(ShowOnTurn));
                this.OnShowStreetChanged();
            }
        }

        private bool _showOnRiver;

        public bool ShowOnRiver
        {
            get { return this._showOnRiver; }
            set
            {
                this._showOnRiver = value;
                RaisePropertyChanged(nameof(ShowOnRiver));
                this.OnShowStreetChanged();
            }
        }

        /// <summary>
        /// Clamped to 2..10 players on load, with no infinite right bound.
        /// </summary>
        private RangeViewModel _playersLeftInHandRange;

        public RangeViewModel PlayersLeftInHandRange
        {
            get { return this._playersLeftInHandRange; }
            set
            {
                this._playersLeftInHandRange = value;
                RaisePropertyChanged(() => this.PlayersLeftInHandRange);
            }
        }

        private bool _hideIfPlayerFolded;

        public bool HideIfPlayerFolded
        {
            get { return this._hideIfPlayerFolded; }
            set
            {
                this._hideIfPlayerFolded = value;
                RaisePropertyChanged(() => HideIfPlayerFolded);
            }
        }

        /// <summary>
        /// Stored as one range plus the BB flag, unlike the paired stack ranges.
        /// </summary>
        private RangeViewModel _effStackOnFirstActionRange;

        public RangeViewModel EffStackOnFirstActionRange
        {
            get { return this._effStackOnFirstActionRange; }
            set
            {
                this._effStackOnFirstActionRange = value;
                RaisePropertyChanged(() => EffStackOnFirstActionRange);
            }
        }

        private bool _isEffStackOnFirstActionInBB;

        public bool IsEffStackOnFirstActionInBB
        {
            get { return this._isEffStackOnFirstActionInBB; }
            set
            {
                this._isEffStackOnFirstActionInBB = value;
                RaisePropertyChanged(() => IsEffStackOnFirstActionInBB);
            }
        }

        private bool _isEffStackOnFirstActionInM;

        public bool IsEffStackOnFirstActionInM
        {
            get { return this._isEffStackOnFirstActionInM; }
            set
            {
                this._isEffStackOnFirstActionInM = value;
                RaisePropertyChanged(() => IsEffStackOnFirstActionInM);
            }
        }
        /// <summary>
        /// Same single-range layout as EffStackOnFirstActionRange, with its own BB/M flags.
        /// </summary>
        private RangeViewModel _effStackOnFirstActionAmongVpipedRange;

        public RangeViewModel EffStackOnFirstActionAmongVpipedRange
        {
            get { return this._effStackOnFirstActionAmongVpipedRange; }
            set
            {
                this._effStackOnFirstActionAmongVpipedRange = value;
                RaisePropertyChanged(() => EffStackOnFirstActionAmongVpipedRange);
            }
        }

        private bool _isEffStackOnFirstActionAmongVpipedInBB;

        public bool IsEffStackOnFirstActionAmongVpipedInBB
        {
            get { return this._isEffStackOnFirstActionAmongVpipedInBB; }
            set
            {
                this._isEffStackOnFirstActionAmongVpipedInBB = value;
                RaisePropertyChanged(() => IsEffStackOnFirstActionAmongVpipedInBB);
            }
        }

        private bool _isEffStackOnFirstActionAmongVpipedInM;

        public bool IsEffStackOnFirstActionAmongVpipedInM
        {
            get { return this._isEffStackOnFirstActionAmongVpipedInM; }
            set
            {
                this._isEffStackOnFirstActionAmongVpipedInM = value;
                RaisePropertyChanged(() => IsEffStackOnFirstActionAmongVpipedInM);
            }
        }

        private bool _isPlayerDidOpenRaise;

        public bool IsPlayerDidOpenRaise
        {
            get { return this._isPlayerDidOpenRaise; }
            set
            {
                this._isPlayerDidOpenRaise = value;
                RaisePropertyChanged(() => IsPlayerDidOpenRaise);
            }
        }

        private bool _isPlayerDid3bet;

        public bool IsPlayerDid3bet
        {
            get { return this._isPlayerDid3bet; }
            set
            {
                this._isPlayerDid3bet = value;
                RaisePropertyChanged(() => IsPlayerDid3bet);
            }
        }

        private bool _isPlayerDidCall3bet;

        public bool IsPlayerDidCall3bet
        {
            get { return this._isPlayerDidCall3bet; }
            set
            {
                this._isPlayerDidCall3bet = value;
                RaisePropertyChanged(() => IsPlayerDidCall3bet);
            }
        }

        private bool _isPlayerDidCallOpenRaise;

        public bool IsPlayerDidCallOpenRaise
        {
            get { return this._isPlayerDidCallOpenRaise; }
            set
            {
                this._isPlayerDidCallOpenRaise = value;
                RaisePropertyChanged(() => IsPlayerDidCallOpenRaise);
            }
        }

        private bool _isHuOnFlop;

        public bool IsHuOnFlop
        {
            get { return this._isHuOnFlop; }
            set
            {
                this._isHuOnFlop = value;
                RaisePropertyChanged(() => IsHuOnFlop);
            }
        }

        /// <summary>
        /// Backing value for IsAllStreetsSelected, kept in step by OnShowStreetChanged.
        /// </summary>
        private bool _isAllStreets;
        /// <summary>
        /// True only while SetModel is filling the editors. It is a public field, so setting it
        /// raises no notification.
        /// </summary>
        public bool IsSettingModel;

        /// <summary>
        /// Derived from the four street flags and not saved to the model. Setting it directly does
        /// not change the street flags.
        /// </summary>
        public bool IsAllStreetsSelected
        {
            get { return this._isAllStreets; }
            set
            {
                this._isAllStreets = value;
                RaisePropertyChanged(() => IsAllStreetsSelected);
            }
        }

        private bool _isIgnored;

        public bool IsIgnored
        {
            get { return this._isIgnored; }
            set
            {
                this._isIgnored = value;
                RaisePropertyChanged(() => IsIgnored);
            }
        }

        /// <summary>
        /// Replaced on each SetModel call and subscribed to right after it is created.
        /// </summary>
        private RangeViewModel _opportunitiesRange;

        public RangeViewModel OpportunitiesRange
        {
            get { return _opportunitiesRange; }
            set
            {
                _opportunitiesRange = value;
                RaisePropertyChanged(() => OpportunitiesRange);
            }
        }

        /// <summary>
        /// Holds the selected opportunity filter. Its PropertyChanged is subscribed, so changing
        /// the selection raises Changed.
        /// </summary>
        public SelectableMultiEntityViewModel<Model.Filter> OpportunitiesFilterDialog
        {
            get { return _opportunitiesFilterDialog; }
            set
            {
                _opportunitiesFilterDialog = value;
                RaisePropertyChanged(() => OpportunitiesFilterDialog);
            }
        }

        /// <summary>
        /// Sets IsAllStreetsSelected to true only when all four streets are shown. The comparison
        /// avoids a notification when the value would not change.
        /// </summary>
        private void OnShowStreetChanged()
        {
            var newValue = (ShowOnFlop && ShowOnRiver && ShowOnTurn && ShowOnPreflop);
            if (IsAllStreetsSelected != newValue)
                IsAllStreetsSelected = newValue;
        }

        /// <summary>
        /// Keeps IsActsOnPreflopDoesntMatter equal to "neither before nor after". Flipping it only
        /// on a mismatch means at most one notification. Example: after true and before false gives
        /// false.
        /// </summary>
        private void TryUpdateIsActsOnPreflopDoesntMatter()
        {
            if (IsActsOnPreflopDoesntMatter != (!IsActsOnPreflopAfterHero && !IsActsOnPreflopBeforeHero))
                IsActsOnPreflopDoesntMatter = !IsActsOnPreflopDoesntMatter;
        }

        /// <summary>
        /// Same rule for postflop: the derived flag is true only when neither in-position nor
        /// out-of-position is set.
        /// </summary>
        private void TryUpdateIsPositionPostlopDoesntMatter()
        {
            if (IsPositionPostlopDoesntMatter != (!IsInPositionToHeroOnPostflop && !IsOutOfPositionToHeroOnPostflop))
                IsPositionPostlopDoesntMatter = !IsPositionPostlopDoesntMatter;
        }

        private SelectableMultiEntityViewModel<Model.Filter> _opportunitiesFilterDialog;

        /// <summary>
        /// Shared handler for every subscribed child editor. It forwards any property change to
        /// Changed without checking which property changed.
        /// </summary>
        private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            Changed();
        }

        /// <summary>
        /// Forwards filter list additions, removals and resets to Changed.
        /// </summary>
        private void OnCollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Changed();
        }


        /// <summary>
        /// Recreated on every SetModel call with the computed initial selection.
        /// </summary>
        private RoomsDialogViewModel _roomsDialog;

        /// <summary>
        ///     Диалог с румами для ДС.
        ///     При сохранении его Get выдает только выбранные румы, а не те, что он получил при установке
        /// </summary>
        public RoomsDialogViewModel RoomsDialog
        {
            get { return this._roomsDialog; }
            set
            {
                _roomsDialog = value;
                RaisePropertyChanged(() => RoomsDialog);
            }
        }

        /// <summary>
        /// Straddle flags below are stored as six independent booleans with no derived state
        /// between them.
        /// </summary>
        private bool _playerPostedStraddle;

        public bool PlayerPostedStraddle
        {
            get { return this._playerPostedStraddle; }
            set
            {
                this._playerPostedStraddle = value;
                RaisePropertyChanged(() => PlayerPostedStraddle);
            }
        }

        private bool _heroPostedStraddle;

        public bool HeroPostedStraddle
        {
            get { return this._heroPostedStraddle; }
            set
            {
                this._heroPostedStraddle = value;
                RaisePropertyChanged(() => HeroPostedStraddle);
            }
        }

        private bool _handHasStraddle;

        public bool HandHasStraddle
        {
            get { return this._handHasStraddle; }
            set
            {
                this._handHasStraddle = value;
                RaisePropertyChanged(() => HandHasStraddle);
            }
        }

        private bool _playerNotPostedStraddle;

        public bool PlayerNotPostedStraddle
        {
            get { return this._playerNotPostedStraddle; }
            set
            {
                this._playerNotPostedStraddle = value;
                RaisePropertyChanged(() => PlayerNotPostedStraddle);
            }
        }

        private bool _heroNotPostedStraddle;

        public bool HeroNotPostedStraddle
        {
            get { return this._heroNotPostedStraddle; }
            set
            {
                this._heroNotPostedStraddle = value;
                RaisePropertyChanged(() => HeroNotPostedStraddle);
            }
        }

        private bool _handHasNotStraddle;

        public bool HandHasNotStraddle
        {
            get { return this._handHasNotStraddle; }
            set
            {
                this._handHasNotStraddle = value;
                RaisePropertyChanged(() => HandHasNotStraddle);
            }
        }

        #endregion
    }

}
