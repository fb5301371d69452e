using ProtoBuf;

namespace ZenreVex.Model
{
    // A named style that several elements share (see Templatable).
    [ProtoContract]
    public class Template<T>
    {
        [ProtoMember(1)]
        public string Name;

        [ProtoMember(2)]
        public T Value;
    }
}
