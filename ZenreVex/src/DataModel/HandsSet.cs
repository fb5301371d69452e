/*
 * A protobuf-serialized, named set of hand ids tied to a filter; it builds a SQL query returning
 * each hand's id, room and history.
 */
using System.Collections.Generic;
using System.Text;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class HandsSet
    {
        /// <summary>
        /// Protobuf tags, not field names, identify fields in serialized data.
        /// </summary>
        [ProtoMember(1)]
        public int Id;
        [ProtoMember(2)]
        public string Name;
        [ProtoMember(3)]
        public int FilterId;
        [ProtoMember(4)]
        public List<int> HandsIds;

        [ProtoMember(5)]
        public string ProgressDescription;

        public override string ToString()
        {
            return Name;
        }

        public string GetHandsQuery()
        {
            var sb = new StringBuilder("SELECT hh_id, room_id, hh FROM handhistory WHERE hh_id in (");

            for (int i = 0; i < HandsIds.Count; i++)
            {
                // Commas go only between ids, so ids 5 and 7 give "in (5,7)".
                sb.Append(HandsIds[i] + (i == (HandsIds.Count - 1) ? "" : ","));
            }
            sb.Append(")");

            return sb.ToString();
        }
    }
}
