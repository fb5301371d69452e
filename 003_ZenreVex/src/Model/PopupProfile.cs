using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Statistics popup profile.
    /// </summary>
    [ProtoContract]
    public class PopupProfile : MultiEntity
    {
    }
}
