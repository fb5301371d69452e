using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    // What the mass clone dialog asked for: a copy of an item for the players of Position.
    public class MassCloneDialogResult
    {
        // The copy is shown only to the players of Position.
        public bool ApplyDisplayConditions { get; set; }

        // The copy's filters count only the hands of the players of Position.
        public bool CloneByParameters { get; set; }

        public PositionsDialogViewModel Position { get; } = new PositionsDialogViewModel(Positions.None);
    }

    // Clones the filters of one mass clone, each filter once.
    public class MassCloneHelper
    {
        private readonly Dictionary<int, Filter> _clones = new Dictionary<int, Filter>();

        public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogResult)
        {
            if (_clones.TryGetValue(filter.Id, out var clone))
                return clone;

            clone = filter.CloneByProto();
            clone.Id = IdHelper.GenerateUniqueId();
            clone.IsBase = false;
            clone.Name = filter.Name + " (copy)";
            if (dialogResult.CloneByParameters)
            {
                var position = dialogResult.Position.GetModel();
                clone.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (double)position);
                clone.Name = filter.Name + " (" + position + ")";
            }

            var repository = Workflow.Get<Repository<Filter>>();
            repository.AddObject(clone);
            repository.SaveObject(clone);
            _clones.Add(filter.Id, clone);
            return clone;
        }

        public void SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogResult)
        {
            displayOptions.Position = dialogResult.Position.GetModel();
        }
    }

    public class CreateTableCommandParameter
    {
        public int Columns { get; set; } = 2;

        public int Rows { get; set; } = 2;
    }
}
