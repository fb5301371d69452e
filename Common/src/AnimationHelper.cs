/*
 * Stores a Guid on any dependency object and fades elements in when they load. WithSessionId sets
 * that Guid on an animation timeline and returns the same timeline, so tagging can be chained
 * where the animation is built. Setting AnimateOpacityOnLoaded to true attaches a Loaded handler
 * that calls AnimateOpacity with 1 and 150 each time the element loads.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Common
{
    public static class AnimationHelper
    {
        #region Гуид для сохранения при закрытии вкладок
        public static readonly DependencyProperty GuidProperty =
            DependencyProperty.RegisterAttached("Guid", typeof(System.Guid), typeof(AnimationHelper), new PropertyMetadata(System.Guid.Empty));

        public static System.Guid GetGuid(DependencyObject obj)
        {
            return (System.Guid)obj.GetValue(GuidProperty);
        }

        public static void SetGuid(DependencyObject obj, System.Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        public static T WithSessionId<T>(this T anim, System.Guid sessionId) where T : AnimationTimeline
        {
            SetGuid(anim, sessionId);

            return anim;
        }
        #endregion

        #region Анимация появления
        public static readonly DependencyProperty AnimateOpacityOnLoadedProperty =
            DependencyProperty.RegisterAttached("AnimateOpacityOnLoaded", typeof(bool), typeof(AnimationHelper), new PropertyMetadata(false, (a, b) =>
            {
                // Only a change to true does anything: setting it back to false leaves the Loaded
                // handler attached, and each new change to true adds another handler.
                if ((bool)b.NewValue)
                {
                    // The direct cast throws if the property is set on something that is not a
                    // FrameworkElement.
                    var el = (FrameworkElement)a;

                    el.Loaded += (s, e1) =>
                    {
                        el.AnimateOpacity(1d, 150);
                    };
                }
            }));

        public static bool GetAnimateOpacityOnLoaded(DependencyObject obj)
        {
            return (bool)obj.GetValue(AnimateOpacityOnLoadedProperty);
        }

        public static void SetAnimateOpacityOnLoaded(DependencyObject obj, bool value)
        {
            obj.SetValue(AnimateOpacityOnLoadedProperty, value);
        }
        #endregion
    }
}
