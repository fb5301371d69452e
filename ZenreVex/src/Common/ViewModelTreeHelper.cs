using Common;

namespace ZenreVex.Common
{
    public static class ViewModelTreeHelper
    {
        // The nearest view model of type T above vm, following Parent; the search starts at the
        // parent, so an item asking for its own type gets the one that holds it.
        public static T FindParent<T>(object vm) where T : class
        {
            var current = (vm as IHasParent)?.Parent;
            while (current != null)
            {
                if (current is T found)
                    return found;
                current = (current as IHasParent)?.Parent;
            }
            return null;
        }
    }
}
