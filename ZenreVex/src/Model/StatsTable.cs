using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Model
{
    // A grid of cells.
    [ProtoContract]
    public class StatsTable : ProtoObject
    {
        [ProtoMember(1)]
        public List<StatsTableCell> Cells = new List<StatsTableCell>();

        // The cells of the block of columns x rows whose top left cell is (column, row), row by
        // row.
        public IEnumerable<StatsTableCell> GetCellsRange(int column, int row, int columns, int rows)
        {
            return Cells.Where(x => x.Column >= column && x.Column < column + columns && x.Row >= row && x.Row < row + rows)
                        .OrderBy(x => x.Row)
                        .ThenBy(x => x.Column);
        }
    }
}
