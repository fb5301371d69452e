/*
 * Tests FiltersToImportHelper collecting the ids of the filters a popup needs. It follows text and
 * stat cells that open other popups by their AssignedPopupId, looked up in the PopupProfile
 * repository registered with Workflow.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Model;

namespace CalsaLia.Tests.Model
{
    public class FiltersToImportTests
    {
        /// <summary>
        /// One page with the given id holding one stats table, with each cell on its own row.
        /// </summary>
        private static Popup NewPopup(int pageId, params ProtoObject[] cells)
        {
            var table = new StatsTable();
            table.Cells.AddRange(cells.Select((x, i) => new StatsTableCell { Row = i, Content = x }));
            var page = new StatPage { Id = pageId };
            page.StatPageItems.Add(new StatPageItem { Content = table });
            return new Popup { StatPages = { page } };
        }

        [Fact]
        public void APopupNeedsTheFiltersOfItsCellsAndOfThePopupsTheyOpen()
        {
            var repository = new Repository<PopupProfile>();
            // Two popups that open each other, and a profile without a popup.
            repository.AddObject(new PopupProfile(NewPopup(8101, new StatCellContent<Filter> { EntityId = 11 }, new TextCellContent("more") { AssignedPopupId = 8002 })) { Id = 8001 });
            repository.AddObject(new PopupProfile(NewPopup(8102, new TextCellContent("back") { AssignedPopupId = 8001 }, new StatCellContent<Filter> { EntityId = 12, AssignedPopupId = 8001 }, new StatCellContent<Filter> { EntityId = 11 })) { Id = 8002 });
            repository.AddObject(new PopupProfile { Id = 8003 });
            // Registered before the helper is called, so the helper finds these profiles through
            // it.
            Workflow.RegisterInstance(repository);

            // 8001 holds filter 11 and opens 8002, which holds 12 and 11 and opens 8001 again; the
            // loop still ends, and each id appears once.
            Assert.Equal(new[] { 11, 12 }, FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(8001, new HashSet<int>()));
            // A stat page id opens that page only.
            Assert.Equal(new[] { 11, 12 }, FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(8102, new HashSet<int>()));
            // An id that matches no profile or page gives an empty result.
            Assert.Empty(FiltersToImportHelper.GetFiltersToImportFromAssignedPopup(8999, new HashSet<int>()));
        }
    }
}
