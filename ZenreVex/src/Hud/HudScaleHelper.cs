using System.Windows;
using ZenreVex.Entities;

namespace ZenreVex.Hud
{
    // The HUD is laid out over a table of the reference size and scaled to the real one.
    public static class HudScaleHelper
    {
        private const double PrescaledClientWidth = 800;
        private const double PrescaledClientHeight = 600;

        // Room around the table client area where panels may still sit, in reference units.
        private const double PrescaledGap = 10;

        // The reference area is centred on the client area and scaled about its centre, so the
        // scaled area covers the client area with the scaled gap on every side.
        public static HudTableArea GetHudTableArea(Rect clientArea)
        {
            double width = PrescaledClientWidth + 2 * PrescaledGap;
            double height = PrescaledClientHeight + 2 * PrescaledGap;
            double centreX = clientArea.Left + clientArea.Width / 2;
            double centreY = clientArea.Top + clientArea.Height / 2;

            return new HudTableArea
            {
                PrescaledGapX = PrescaledGap,
                PrescaledGapY = PrescaledGap,
                PrescaledArea = new Rect(centreX - width / 2, centreY - height / 2, width, height),
                ScaleX = clientArea.Width / PrescaledClientWidth,
                ScaleY = clientArea.Height / PrescaledClientHeight
            };
        }
    }
}
