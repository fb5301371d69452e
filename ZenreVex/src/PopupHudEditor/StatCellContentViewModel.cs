/*
 * View models for what a table cell can show. Saved expression stats and filters are kept only as
 * an EntityId and looked up again on every read of Entity. The filter cell can also edit that
 * filter's steps, and it saves the filter when its model is taken. Badge, hands-counter and
 * built-in contents wrap their models with little state of their own. The diagram content is
 * parented to the cell it sits on.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    // A cell showing the value of the saved entity EntityId.
    public class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IMultiEntityContainer<T> where T : MultiEntity
    {
        private int _entityId;

        public StatCellContentViewModel(StatCellContent<T> content, UndoRedoManager undo, object parent) : base(content, true, parent)
        {
        }

        public int EntityId
        {
            get { return _entityId; }
            set
            {
                _entityId = value;
                RaisePropertyChanged();
                // Name is derived from EntityId, so its binding is refreshed here as well.
                RaisePropertyChanged(nameof(Name));
            }
        }

        /// <summary>
        /// This is looked up afresh on each read, with nothing cached; Name and the filter steps
        /// treat a null result as a missing entity.
        /// </summary>
        public T Entity => EntityId.GetEntity<T>();

        public string Name => Entity?.Name ?? "not found";

        public override void SetModel(StatCellContent<T> model)
        {
            base.SetModel(model);
            EntityId = model.EntityId;
        }

        public override StatCellContent<T> GetModel(StatCellContent<T> model)
        {
            model.EntityId = EntityId;
            return model;
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class ExpressionStatCellContentViewModel : StatCellContentViewModel<ExpressionStat>
    {
        public ExpressionStatCellContentViewModel(StatCellContent<ExpressionStat> content, UndoRedoManager undo, object parent)
            : base(content, undo, parent)
        {
        }
    }

    // The stat of a filter; the filter's steps are edited here too and saved with the profile.
    public class FilterCellContentViewModel : StatCellContentViewModel<Filter>, IFilterContainer
    {
        private ObservableCollection<ActionInFilterViewModel> _steps;

        public FilterCellContentViewModel(StatCellContent<Filter> content, UndoRedoManager undo, object parent)
            : base(content, undo, parent)
        {
        }

        public int FilterId
        {
            get { return EntityId; }
            set
            {
                EntityId = value;
                // Dropping the built steps makes Steps rebuild them from the newly chosen filter
                // on its next read.
                _steps = null;
                RaisePropertyChanged(nameof(Steps));
            }
        }

        // The steps of every street, in street order; made when first shown.
        public ObservableCollection<ActionInFilterViewModel> Steps
        {
            get
            {
                var filter = Entity;
                // Steps stays null while the filter can't be found, so bindings show no steps.
                if (_steps == null && filter != null)
                {
                    _steps = new ObservableCollection<ActionInFilterViewModel>(new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River }
                        .SelectMany(filter.GetActions)
                        .Select(x => new ActionInFilterViewModel(x, this)));
                }
                return _steps;
            }
        }

        // The steps' edits are written into the filter, which is saved.
        public override StatCellContent<Filter> GetModel(StatCellContent<Filter> model)
        {
            var filter = Entity;
            // This is skipped when Steps was never read, so a profile saved without touching the
            // steps leaves the filter unsaved. The base writes EntityId either way.
            if (_steps != null && filter != null)
            {
                _steps.ForEach(x => x.GetModel());
                Workflow.Get<Repository<Filter>>().SaveObject(filter);
            }
            return base.GetModel(model);
        }
    }

    public class BadgeCellContentViewModel : ViewModelBase<BadgeCellContent>, IMultiEntityContainer<Badge>
    {
        public BadgeCellContentViewModel(BadgeCellContent content, bool setModel, object parent) : base(content, setModel, parent)
        {
        }

        /// <summary>
        /// The id is read straight from the model, so this view model keeps no copy that could
        /// drift.
        /// </summary>
        public int EntityId => Model.EntityId;

        public override string ToString()
        {
            return EntityId.GetEntity<Badge>()?.Name ?? "not found";
        }
    }

    public class HandsCounterCellContentViewModel : ViewModelBase<HandsCounterCellContent>, IFilterContainer
    {
        public HandsCounterCellContentViewModel(HandsCounterCellContent content, object parent) : base(content, true, parent)
        {
        }

        // The filter whose hands are counted.
        public SelectableMultiEntityViewModel<Filter> Filter { get; private set; }

        /// <summary>
        /// This needs Filter, which SetModel creates, so it works only once the model has been
        /// loaded.
        /// </summary>
        public int FilterId
        {
            get { return Filter.GetId(); }
            set { Filter.Entity = value.GetEntity<Filter>(); }
        }

        public override void SetModel(HandsCounterCellContent model)
        {
            base.SetModel(model);
            // The selectable wrapper is rebuilt around whatever entity is found for the saved id,
            // which may be null.
            Filter = new SelectableMultiEntityViewModel<Filter>(model.FilterId.GetEntity<Filter>(), true, this);
        }

        public override HandsCounterCellContent GetModel(HandsCounterCellContent model)
        {
            model.FilterId = FilterId;
            return model;
        }
    }

    // Content the editor shows and keeps as it is (the built-in stats).
    public class ProtoObjectViewModel : ViewModelBase<ProtoObject>
    {
        public ProtoObjectViewModel(ProtoObject model, bool setModel, object parent) : base(model, setModel, parent)
        {
        }

        public override string ToString()
        {
            return Model.ToString();
        }
    }

    // A postflop diagram placed over merged cells.
    public class PostflopDiagramCellContentViewModel : ProtoObjectViewModel
    {
        /// <summary>
        /// The master cell of the merged area becomes the parent in the view-model tree.
        /// </summary>
        public PostflopDiagramCellContentViewModel(ProtoObject diagram, StatsTableCellViewModel masterCell, UndoRedoManager undo, bool setModel)
            : base(diagram, setModel, masterCell)
        {
        }
    }

    // A diagram dragged onto a table, with the cells it needs.
    public class PostflopDiagramDragInfo
    {
        public ProtoObject Diagram { get; set; }

        /// <summary>
        /// A dragged diagram asks for a 2 by 2 block of cells unless the caller sets other sizes.
        /// </summary>
        public int Columns { get; set; } = 2;

        public int Rows { get; set; } = 2;
    }
}
