/*
 * Stat cell content for blinds-versus-steal stats that stores an action type as protobuf member 1
 * and gets the stats to import for that action type.
 */
using System.Collections.Generic;
using Common;
using ProtoBuf;
using ZenreVex.Poker;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class BlindsVsStealCellContent : StatCellContent, IHasRequiredStatsToImport
    {
        [ProtoMember(1)]
        public ActionTypes ActionType { get; set; }

        /// <summary>
        /// This content is never treated as default.
        /// </summary>
        public override bool IsDefault()
        {
            return false;
        }

        public IEnumerable<RequiredStats> GetRequiredStatsToImport()
        {
            return RequiredStatsHelper.GetBlindsVsStealStats(ActionType);
        }
    }
}
