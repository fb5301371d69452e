using System.Windows;

namespace ZenreVex.Common
{
    public static class ThicknessHelper
    {
        // 1 on each edge that is asked for, 0 on the others.
        public static Thickness Create(bool left, bool top, bool right, bool bottom)
        {
            return new Thickness(left ? 1 : 0, top ? 1 : 0, right ? 1 : 0, bottom ? 1 : 0);
        }
    }
}
