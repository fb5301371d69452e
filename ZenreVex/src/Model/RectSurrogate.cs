/*
 * Stores a WPF Rect as four protobuf doubles and converts between the two implicitly in both
 * directions.
 */
using System.Windows;
using ProtoBuf;

namespace ZenreVex.Model
{
    // How protobuf stores a Rect (StatPageItem.Bounds).
    [ProtoContract]
    public class RectSurrogate
    {
        [ProtoMember(1)]
        public double X;

        [ProtoMember(2)]
        public double Y;

        [ProtoMember(3)]
        public double Width;

        [ProtoMember(4)]
        public double Height;

        public static implicit operator RectSurrogate(Rect rect)
        {
            // The four values are copied as they are, with no check.
            return new RectSurrogate { X = rect.X, Y = rect.Y, Width = rect.Width, Height = rect.Height };
        }

        public static implicit operator Rect(RectSurrogate surrogate)
        {
            // A null surrogate becomes a Rect at 0,0 with size 0, so data saved without bounds
            // still converts.
            return surrogate == null ? new Rect() : new Rect(surrogate.X, surrogate.Y, surrogate.Width, surrogate.Height);
        }
    }
}
