using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// HUD layout profile.
    /// </summary>
    [ProtoContract]
    public class HudProfile : MultiEntity
    {
        [ProtoMember(1)]
        public Popup Popup;
    }
}
