namespace ZenreVex.PopupHudEditor
{
    // A change of bounds: of the position and of the size.
    public class DeltaSize
    {
        public DeltaSize(double x, double y, double width, double height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }

        public double X { get; }

        public double Y { get; }

        public double Width { get; }

        public double Height { get; }

        public DeltaSize GetMultiplied(double k)
        {
            return new DeltaSize(X * k, Y * k, Width * k, Height * k);
        }
    }
}
