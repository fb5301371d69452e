/*
 * Clips the child with a rounded rectangle that is recomputed on each render.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ObteTia
{
    /// <summary>
    /// A Border that clips its child to the inside of its rounded corners.
    /// </summary>
    public class ClippingBorder : Border
    {
        private readonly RectangleGeometry _clip = new RectangleGeometry();

        protected override void OnRender(DrawingContext dc)
        {
            var child = Child;
            if (child != null)
            {
                // The inner radius is the top-left corner radius less half the thicker of the left
                // and top borders, and it is used for every corner; radius 8 with border 2 gives
                // 7, and the result never goes below 0.
                var radius = Math.Max(0.0, CornerRadius.TopLeft - Math.Max(BorderThickness.Left, BorderThickness.Top) * 0.5);
                _clip.RadiusX = radius;
                _clip.RadiusY = radius;
                _clip.Rect = new Rect(child.RenderSize);
                child.Clip = _clip;
            }

            base.OnRender(dc);
        }
    }
}
