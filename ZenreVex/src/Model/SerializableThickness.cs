/*
 * Lets protobuf store a WPF Thickness as four doubles, with extension methods that convert in each
 * direction.
 */
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Model
{
    // A Thickness as protobuf stores it (cell padding and border widths).
    [ProtoContract]
    public class SerializableThickness
    {
        [ProtoMember(1)]
        public double Left;

        [ProtoMember(2)]
        public double Top;

        [ProtoMember(3)]
        public double Right;

        [ProtoMember(4)]
        public double Bottom;
    }

    public static class SerializableThicknessExtensions
    {
        public static SerializableThickness ToSerializableThickness(this Thickness thickness)
        {
            // All four sides are copied separately, so uneven edges such as 1,2,3,4 come back
            // unchanged.
            return new SerializableThickness { Left = thickness.Left, Top = thickness.Top, Right = thickness.Right, Bottom = thickness.Bottom };
        }

        // A cell saved without one has none.
        public static Thickness ToThickness(this SerializableThickness thickness)
        {
            // Null is accepted without throwing, so callers can pass a cell's stored field
            // directly; the result is zero on every side.
            return thickness == null ? new Thickness() : new Thickness(thickness.Left, thickness.Top, thickness.Right, thickness.Bottom);
        }
    }
}
