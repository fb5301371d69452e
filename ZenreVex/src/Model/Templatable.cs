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

        // A shared style; when set, it gives the value instead of CustomValue.
        [ProtoMember(2)]
        public Template<T> Template;

        public T Value => Template != null ? Template.Value : CustomValue;

        public void SetCustomValue(T value)
        {
            CustomValue = value;
            Template = null;
        }

        public bool IsValid()
        {
            return Value != null;
        }
    }
}
