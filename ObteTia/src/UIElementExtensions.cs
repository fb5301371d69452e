/*
 * Starts an opacity animation on an element, replacing any running one; FillBehavior decides
 * whether the final value stays or reverts when the time is up.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace ObteTia
{
    public static class UIElementExtensions
    {
        public static void AnimateOpacity(UIElement el, int durationMs, double from, double to, IEasingFunction easing, FillBehavior fillBehavior)
        {
            el.BeginAnimation(UIElement.OpacityProperty, new DoubleAnimation(from, to, TimeSpan.FromMilliseconds(durationMs))
            {
                EasingFunction = easing,
                FillBehavior = fillBehavior
            });
        }
    }
}
