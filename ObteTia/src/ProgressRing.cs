/*
 * Draws one arc Path as the control's only visual child, with its stroke bound to Foreground and
 * its rotation animated while IsActive is true. The IsActive callback and the constructor both
 * call UpdateState, and layout places the arc inside Padding.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ObteTia
{
    /// <summary>
    /// Busy indicator: an arc that turns while IsActive is true and is hidden otherwise.
    /// </summary>
    public class ProgressRing : Control
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(ProgressRing),
                new PropertyMetadata(false, (d, e) => ((ProgressRing)d).UpdateState()));

        private readonly Path _arc;
        private readonly RotateTransform _rotation = new RotateTransform();

        public ProgressRing()
        {
            _arc = new Path
            {
                Stretch = Stretch.Uniform,
                StrokeThickness = 2,
                RenderTransformOrigin = new Point(0.5, 0.5),
                RenderTransform = _rotation,
                Data = Geometry.Parse("M 10,1 A 9,9 0 1 1 1,10")
            };
            _arc.SetBinding(Shape.StrokeProperty, new System.Windows.Data.Binding(nameof(Foreground)) { Source = this });
            // AddVisualChild together with the two overrides below is what lets WPF render and
            // hit-test the arc.
            AddVisualChild(_arc);
            // The property callback fires only on a change, so the default false state is applied
            // here.
            UpdateState();
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _arc;

        protected override Size MeasureOverride(Size constraint)
        {
            _arc.Measure(Deflate(constraint));
            // Padding 4 on every side with 40 by 40 offered gives the arc 32 by 32.
            return new Size(Padding.Left + Padding.Right + _arc.DesiredSize.Width, Padding.Top + Padding.Bottom + _arc.DesiredSize.Height);
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            var inner = Deflate(arrangeBounds);
            _arc.Arrange(new Rect(new Point(Padding.Left, Padding.Top), inner));
            return arrangeBounds;
        }

        private Size Deflate(Size size)
        {
            return new Size(Math.Max(0, size.Width - Padding.Left - Padding.Right), Math.Max(0, size.Height - Padding.Top - Padding.Bottom));
        }

        private void UpdateState()
        {
            // Hidden rather than collapsed keeps the ring's space in layout.
            _arc.Visibility = IsActive ? Visibility.Visible : Visibility.Hidden;
            // A null animation removes the running one and leaves the angle at its base value, so
            // each activation starts from 0.
            _rotation.BeginAnimation(RotateTransform.AngleProperty, IsActive
                ? new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1)) { RepeatBehavior = RepeatBehavior.Forever }
                : null);
        }
    }
}
