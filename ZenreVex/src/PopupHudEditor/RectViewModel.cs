using System.Windows;
using Common;

namespace ZenreVex.PopupHudEditor
{
    // Bounds of a page item; a NaN width or height means the size follows the content.
    public class RectViewModel : ViewModelBase<Rect>
    {
        private double _x;
        private double _y;
        private double _width;
        private double _height;

        public RectViewModel(Rect model) : base(model)
        {
        }

        public override void SetModel(Rect model)
        {
            base.SetModel(model);
            X = model.X;
            Y = model.Y;
            Width = model.Width;
            Height = model.Height;
        }

        // The current bounds; a Rect is a value, so the one given is not written to.
        public override Rect GetModel(Rect model)
        {
            return new Rect(X, Y, Width, Height);
        }

        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                RaisePropertyChanged();
            }
        }

        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                RaisePropertyChanged();
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged();
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged();
            }
        }
    }
}
