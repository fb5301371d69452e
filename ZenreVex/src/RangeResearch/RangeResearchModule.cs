/*
 * Registers RangeResearchDbServiceOnlyPlayers as the shared IRangeResearchDbService, which
 * RangeReportBuilder resolves through Workflow.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchModule
    {
        public void Init()
        {         
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbServiceOnlyPlayers());
        }
    }
}
