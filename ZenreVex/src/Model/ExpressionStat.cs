using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.Model
{
    // A stat the user writes as a formula over other stats.
    [ProtoContract]
    public class ExpressionStat : MultiEntity
    {
        [ProtoMember(1)]
        public string Expression;

        public bool DependsOnBoard()
        {
            return GetFilters().Any(x => x.DependsOnBoard());
        }

        public bool DependsOnHoleCardsPs()
        {
            return GetFilters().Any(x => x.DependsOnHoleCardsPs());
        }

        // The saved filters the formula names.
        public IEnumerable<Filter> GetFilters()
        {
            var filters = Workflow.Get<Repository<Filter>>().ListObjects;
            return ExpressionHelper.GetStatNames(Expression).Select(name => filters.FirstOrDefault(x => x.Name == name)).NotNull();
        }
    }
}
