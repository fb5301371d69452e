/*
 * Helpers that make HUD elements draggable and move them by fractions of the table's client area.
 * BindToMovingEvents sets up MovingHelper on an element. GetDeltaRelativeSize divides a pixel
 * delta by the table size, and ShiftByRelativeDelta multiplies it back for another table.
 * IsOutParentGrid and ShiftToVisibleArea detect when a dragged element has left its Grid ancestor
 * and clamp it back inside.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Config;
using Common;

namespace ZenreVex.Hud.Helpers
{
    public class HudMovingHelper
    {
        public static void BindToMovingEvents(UIElement el, MovingHelper.MovedEventHandler handler)
        {
            MovingHelper.SetEnabled(el, true);

            MovingHelper.SetMoveByLeftMouse(el, true);
            MovingHelper.SetMoveByRightMouse(el, true);

            MovingHelper.SetContainerType(el, MovingHelper.ContainerTypes.Grid);
            // The lambda reads the lock setting each time it runs, so dragging follows the current
            // lock state.
            MovingHelper.SetCondition(el, () => !ConfigHudGeneral.I.IsHudLocked);
            MovingHelper.SetPublishBoolEventContinuosly(el, true);
            MovingHelper.AddMovedHandler(el, handler);
        }

        public static Point GetDeltaRelativeSize(Rect tableArea, Point delta)
        {
            // These are double divisions, so a table area with zero width or height gives infinity
            // or NaN.
            return new Point(
                    delta.X / tableArea.Width,
                    delta.Y / tableArea.Height
                    );
        }

        public static bool IsOutParentGrid(FrameworkElement el)
        {
            Grid parentGrid = el.FindParent<Grid>();
            if (parentGrid == null)
                throw new InvalidOperationException("Parent grid can't be null");

            Thickness margin = el.Margin;

            if (margin.Left < 0)
                return true;

            if (margin.Top < 0)
                return true;

            // The -1 lets an element touch the edge: margin 100, width 50 and grid 149 give 149,
            // which is not above 149, so it counts as inside.
            if (margin.Left + el.ActualWidth - 1 > parentGrid.ActualWidth)
                return true;

            return margin.Top + el.ActualHeight - 1 > parentGrid.ActualHeight;
        }

        /// <summary>
        /// Return shift, that needed to make el visible on the screen in table pre scale setting
        /// </summary>
        public static Point ShiftToVisibleArea(FrameworkElement el, Rect tableArea)
        {
            Grid parentGrid = el.FindParent<Grid>();
            if (parentGrid == null)
                throw new InvalidOperationException("Parent grid can't be null");

            Thickness margin = el.Margin;

            // Clamps the margin and writes it back to the element, and sets the right and bottom
            // margins to 0. For example, a left margin of -20 becomes 0.
            el.Margin = new Thickness(
                    Math.Min(parentGrid.ActualWidth - el.ActualWidth - 2, Math.Max(0, el.Margin.Left)),
                    Math.Min(parentGrid.ActualHeight - el.ActualHeight - 2, Math.Max(0, el.Margin.Top)),
                    0,
                    0
                    );

            // The correction is returned as a fraction of the table area: 20 pixels on a 1000-wide
            // area gives 0.02.
            var dX = (el.Margin.Left - margin.Left)/tableArea.Width;
            var dY = (el.Margin.Top - margin.Top)/tableArea.Height;

            return new Point(dX, dY);
        }

        public static void ShiftByRelativeDelta(FrameworkElement el, Rect tableArea, Point delta)
        {
            // A null element is ignored, which covers a peer whose root view is not built.
            if (el == null)
                return;

            el.ShiftMargin(tableArea.Width*delta.X, tableArea.Height*delta.Y);
        }
    }
}
