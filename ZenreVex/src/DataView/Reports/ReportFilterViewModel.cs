/*
 * Wraps a report filter for editing in view models: the filter itself, its hand data part with its
 * ranges, seats and table flags, and its action part. The top view model copies the filter in
 * SetModel and builds child view models over the copy's parts, so edits go straight into the copy.
 * The range view models are flushed back when the model is asked for. Seats travel as text and are
 * parsed back into the positions enum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView.Reports
{
    // Editor of a report filter. It edits a copy: the given filter stays as it was, and GetModel
    // gives a copy of the edits.
    public class ReportFilterViewModel : ViewModelBase<ReportFilter>
    {
        public ReportFilterViewModel(ReportFilter model, bool setModel)
            : base(model, setModel)
        {
        }

        /// <summary>
        /// A null entry comes first and stands for any room.
        /// </summary>
        public static List<Rooms?> AvailableRooms { get; } = new List<Rooms?> { null }.Concat(Enum.GetValues(typeof(Rooms)).Cast<Rooms?>()).ToList();

        public ReportHandDataFilterViewModel ReportHandDataFilter { get; private set; }

        public RangeViewModel RebuysRange { get; private set; }

        public RangeViewModel BuyIn { get; private set; }

        public RangeViewModel InitialStacksizeInBb { get; private set; }

        public RangeViewModel TournamentTableSize { get; private set; }

        public RangeViewModel TotalPlayers { get; private set; }

        /// <summary>
        /// The tournament fields read and write the copy's tournament part directly.
        /// </summary>
        public bool HasBounty
        {
            get => Model.TournamentInfoFilter.HasBounty;
            set => Model.TournamentInfoFilter.HasBounty = value;
        }

        public Rooms? TournamentRoom
        {
            get => Model.TournamentInfoFilter.Room;
            set => Model.TournamentInfoFilter.Room = value;
        }

        /// <summary>
        /// Usable only after SetModel has built every part; before that the range properties are
        /// null.
        /// </summary>
        private IEnumerable<RangeViewModel> Ranges => ReportHandDataFilter.Ranges.Concat(new[] { RebuysRange, BuyIn, InitialStacksizeInBb, TournamentTableSize, TotalPlayers });

        public override void SetModel(ReportFilter model)
        {
            // The child view models must be rebuilt after the copy is set, since they hold the
            // copy's parts directly.
            base.SetModel(model.CloneByProto());
            var trnyFilter = Model.TournamentInfoFilter;
            ReportHandDataFilter = new ReportHandDataFilterViewModel(Model.ReportHandDataFilter);
            RebuysRange = new RangeViewModel(Model.RebuysRange);
            BuyIn = new RangeViewModel(trnyFilter.BuyIn);
            InitialStacksizeInBb = new RangeViewModel(trnyFilter.InitialStacksizeInBb);
            // Table size is also given a range of 2 to 10.
            TournamentTableSize = new RangeViewModel(trnyFilter.TableSize, new Range(2, 10));
            TotalPlayers = new RangeViewModel(trnyFilter.TotalPlayers);
            // An empty property name tells bindings that every property changed, as all the child
            // view models are new objects.
            RaisePropertyChanged(string.Empty);
        }

        public override ReportFilter GetModel(ReportFilter model)
        {
            // Each range writes its pending value back first, so the model holds them before it is
            // copied.
            foreach (var range in Ranges)
                range.GetModel();
            // Returns a proto copy of the model passed in, so the caller never holds the instance
            // being edited.
            return model.CloneByProto();
        }
    }

    public class ReportHandDataFilterViewModel : ObservableObject
    {
        private readonly ReportHandDataFilter _model;

        public ReportHandDataFilterViewModel(ReportHandDataFilter model)
        {
            // Holds the given model itself, not a copy, so the setters write into it at once.
            _model = model;
            ActionFilter = new ReportHandDataActionFilterViewModel(model.ActionFilter);
            // Each assignment both sets its property and adds the same view model to Ranges, so
            // the two stay in step.
            Ranges = new[]
            {
                FishCount = new RangeViewModel(model.FishCount), BbAmount = new RangeViewModel(model.BbAmount),
                PlayersInHand = new RangeViewModel(model.PlayersInHand), TableSize = new RangeViewModel(model.TableSize),
                InitialStacksize = new RangeViewModel(model.InitialStacksize), MaxFishVpip = new RangeViewModel(model.MaxFishVpip),
                CurrentSessionLengthMinutes = new RangeViewModel(model.CurrentSessionLengthMinutes)
            };
        }

        public ReportHandDataActionFilterViewModel ActionFilter { get; }

        public IEnumerable<RangeViewModel> Ranges { get; }

        public RangeViewModel FishCount { get; }
        public RangeViewModel BbAmount { get; }
        public RangeViewModel PlayersInHand { get; }
        public RangeViewModel TableSize { get; }
        public RangeViewModel InitialStacksize { get; }
        public RangeViewModel MaxFishVpip { get; }
        public RangeViewModel CurrentSessionLengthMinutes { get; }

        /// <summary>
        /// These read and write the wrapped model directly, without raising change notifications.
        /// </summary>
        public Rooms? Room { get => _model.Room; set => _model.Room = value; }
        public bool IsZoom { get => _model.IsZoom; set => _model.IsZoom = value; }
        public bool IsCap { get => _model.IsCap; set => _model.IsCap = value; }
        public bool IsRegularTable { get => _model.IsRegularTable; set => _model.IsRegularTable = value; }
        public bool IsLimit { get => _model.IsLimit; set => _model.IsLimit = value; }
        public bool IsPotLimit { get => _model.IsPotLimit; set => _model.IsPotLimit = value; }
        public bool IsNoLimit { get => _model.IsNoLimit; set => _model.IsNoLimit = value; }
        public bool IsHoldem { get => _model.IsHoldem; set => _model.IsHoldem = value; }
        public bool IsOmaha { get => _model.IsOmaha; set => _model.IsOmaha = value; }
        public bool IsInPositionFlop { get => _model.IsInPositionFlop; set => _model.IsInPositionFlop = value; }
        public bool IsOutOfPositionFlop { get => _model.IsOutOfPositionFlop; set => _model.IsOutOfPositionFlop = value; }
        public bool WonHand { get => _model.WonHand; set => _model.WonHand = value; }
        public bool SomeonePostedBlindsOutOfQueue { get => _model.SomeonePostedBlindsOutOfQueue; set => _model.SomeonePostedBlindsOutOfQueue = value; }
        public bool? WentToShowdown { get => _model.WentToShowdown; set => _model.WentToShowdown = value; }
        public int? DistanceToFish { get => _model.DistanceToFish; set => _model.DistanceToFish = value; }
        public int DatePlayedHourLeft { get => _model.DatePlayedHourLeft; set => _model.DatePlayedHourLeft = value; }
        public int DatePlayedHourRight { get => _model.DatePlayedHourRight; set => _model.DatePlayedHourRight = value; }

        // Seats as text, e.g. "BTN, CO"; empty for any seat.
        public string PlayerPositions
        {
            get => ToText(_model.PlayerPositions);
            set => _model.PlayerPositions = FromText(value);
        }

        public string PositionsOfFirstRaiser
        {
            get => ToText(_model.PositionsOfFirstRaiser);
            set => _model.PositionsOfFirstRaiser = FromText(value);
        }

        private static string ToText(Positions positions)
        {
            // None shows as empty text; any other value uses the enum's own names.
            return positions == Positions.None ? string.Empty : positions.ToString();
        }

        private static Positions FromText(string text)
        {
            // Parsing ignores case and accepts the comma-separated form that ToString writes. Any
            // text that fails to parse, empty text included, becomes None, so a typo clears the
            // seats.
            return Enum.TryParse(text, true, out Positions positions) ? positions : Positions.None;
        }
    }

    public class ReportHandDataActionFilterViewModel : ObservableObject
    {
        private readonly ReportHandDataActionFilter _model;

        public ReportHandDataActionFilterViewModel(ReportHandDataActionFilter model)
        {
            _model = model;
        }

        public static List<Streets> AvailableStreets { get; } = Enum.GetValues(typeof(Streets)).Cast<Streets>().ToList();

        /// <summary>
        /// A null entry comes first and stands for any action.
        /// </summary>
        public static List<ActionTypes?> AvailableActionTypes { get; } = new List<ActionTypes?> { null }.Concat(Enum.GetValues(typeof(ActionTypes)).Cast<ActionTypes?>()).ToList();

        public Streets Street { get => _model.Street; set => _model.Street = value; }

        public ActionTypes? ActionType { get => _model.ActionType; set => _model.ActionType = value; }

        /// <summary>
        /// Builds cells from the filter passed in, not from the wrapped model.
        /// </summary>
        public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
        {
            // A cell appears only while an action type is set. Its label joins the street and the
            // action, and removing it clears only the action type of the filter it is given.
            if (filter.ActionType != null)
                yield return new ReportFilterCellViewModel($"{filter.Street}: {filter.ActionType}", x => x.ReportHandDataFilter.ActionFilter.ActionType = null);
        }
    }
}
