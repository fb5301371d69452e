using ProtoBuf;

namespace ZenreVex.Model
{
    // When a HUD or popup element is shown.
    [ProtoContract]
    public class DisplayOptions
    {
        // The element is left out of the layout checks (e.g. the preflop chart detection).
        [ProtoMember(1)]
        public bool IsIgnored;
    }
}
