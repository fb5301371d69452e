using ProtoBuf;

namespace ZenreVex.Model
{
    // A value that an element sets for itself.
    [ProtoContract]
    public class Templatable<T>
    {
        [ProtoMember(1)]
        public T CustomValue;

        public Templatable()
        {
        }

        public Templatable(T value)
        {
            CustomValue = value;
        }

        public T Value => CustomValue;

        public void SetCustomValue(T value)
        {
            CustomValue = value;
        }
    }
}
