/*
 * One popup tab: an id and the items placed on it, both stored by protobuf.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.Model
{
    // One tab of a popup.
    [ProtoContract]
    public class StatPage
    {
        /// <summary>
        /// NewPopup in the editor gives a new page an id from IdHelper.GenerateUniqueId.
        /// </summary>
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public List<StatPageItem> StatPageItems = new List<StatPageItem>();
    }
}
