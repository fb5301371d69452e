using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    // Something placed on a stat page: a stats table or a single content.
    [ProtoContract]
    public class StatPageItem
    {
        [ProtoMember(1)]
        public Rect Bounds;

        [ProtoMember(2)]
        public ProtoObject Content;

        // Set by LockConfig: the editor does not show the item's display options.
        [ProtoMember(3)]
        public bool IsDisplayOptionsHidden;

        // Null when the item is always shown.
        [ProtoMember(4)]
        public DisplayOptions DisplayOptions;

        [ProtoMember(5)]
        public BorderOptions Border;

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }

        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedFiltersIds)
        {
            return GetFiltersToImport(Content, importedFiltersIds);
        }

        // The filters the content shows, then those of the popups it opens; ids already in
        // importedFiltersIds are skipped.
        private static IEnumerable<int> GetFiltersToImport(ProtoObject content, HashSet<int> importedFiltersIds)
        {
            if (content is StatsTable table)
            {
                foreach (StatsTableCell cell in table.Cells)
                {
                    foreach (int id in GetFiltersToImport(cell.Content, importedFiltersIds))
                        yield return id;
                }

                yield break;
            }

            int filterId = (content as StatCellContent<Filter>)?.EntityId ?? (content as IFilterContainer)?.FilterId ?? 0;
            if (filterId != 0 && importedFiltersIds.Add(filterId))
                yield return filterId;

            // An expression stat's value comes from the filters its formula names.
            var expression = (content as StatCellContent<ExpressionStat>)?.EntityId.GetEntity<ExpressionStat>();
            foreach (var filter in expression?.GetFilters() ?? Enumerable.Empty<Filter>())
            {
                if (importedFiltersIds.Add(filter.Id))
                    yield return filter.Id;
            }

            // A popup already visited is not entered again, so popups that open each other end.
            int popupId = (content as TextCellContent)?.AssignedPopupId ?? (content as StatCellContent)?.AssignedPopupId ?? 0;
            if (!importedFiltersIds.Contains(popupId))
            {
                foreach (int id in FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(popupId, importedFiltersIds))
                    yield return id;
            }
        }
    }
}
