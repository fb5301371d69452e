using ProtoBuf;

namespace ZenreVex.Model
{
    // When a HUD or popup element is shown.
    [ProtoContract]
    public class DisplayOptions
    {
        // The element is never shown.
        [ProtoMember(1)]
        public bool IsIgnored;
    }
}
