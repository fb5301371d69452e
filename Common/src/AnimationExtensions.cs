using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Common
{
    public static class AnimationExtensions
    {
        public static void AnimateOpacity(this UIElement el, double to, int durationMs, IEasingFunction easing = null,
            FillBehavior fillBehavior = FillBehavior.HoldEnd, Action onCompleted = null, int delayMs = 0)
        {
            var animation = new DoubleAnimation(to, TimeSpan.FromMilliseconds(durationMs))
            {
                EasingFunction = easing,
                FillBehavior = fillBehavior,
                BeginTime = TimeSpan.FromMilliseconds(delayMs)
            };
            // With FillBehavior.Stop the opacity returns to its base value when the animation
            // ends; callers that want the target kept set it in onCompleted.
            if (onCompleted != null)
                animation.Completed += (s, e) => onCompleted();
            el.BeginAnimation(UIElement.OpacityProperty, animation);
        }

        public static T AnimateOpacity<T>(this T el, int durationMs) where T : UIElement
        {
            el.Opacity = 0;
            AnimateOpacity(el, 1d, durationMs);
            return el;
        }
    }
}
