/*
 * Pairs a profile entity with the one Popup it shows, stored under protobuf tag 1.
 */
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Statistics popup profile.
    /// </summary>
    [ProtoContract]
    public class PopupProfile : MultiEntity
    {
        [ProtoMember(1)]
        public Popup Popup;

        /// <summary>
        /// Protobuf creates objects through this parameterless constructor.
        /// </summary>
        public PopupProfile()
        {
        }

        public PopupProfile(Popup popup)
        {
            Popup = popup;
        }
    }
}
