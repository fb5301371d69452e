using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Layout of a statistics popup: its tabs and their look.
    /// </summary>
    [ProtoContract]
    public class Popup
    {
        [ProtoMember(1)]
        public string Background;

        [ProtoMember(2)]
        public PopupTabsPlacement TabsPlacement;

        [ProtoMember(3)]
        public bool IsSmallerTabsSize;

        [ProtoMember(4)]
        public List<StatPage> StatPages = new List<StatPage>();

        public Popup()
        {
        }

        public Popup(IEnumerable<StatPage> statPages)
        {
            StatPages = statPages.ToList();
        }

        public Popup Clone()
        {
            return this.CloneByProto();
        }

        public List<StatPageItem> GetAllStatPageItems()
        {
            return StatPages.SelectMany(x => x.StatPageItems).ToList();
        }

        // The cells of all the stats tables on the popup's pages.
        public List<StatsTableCell> GetAllCells()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>().SelectMany(x => x.Cells).ToList();
        }

        // The filters whose stats the popup shows, with those of the popups its cells open.
        public IEnumerable<int> GetFiltersToImport(HashSet<int> importedFiltersIds)
        {
            return StatPages.SelectMany(x => x.StatPageItems).SelectMany(x => x.GetFiltersToImport(importedFiltersIds));
        }
    }

    public enum PopupTabsPlacement
    {
        Top,
        LeftTop,
        Bottom
    }
}
