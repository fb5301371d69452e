/*
 * Defines a concrete WPF Selector subclass that adds no members of its own.
 */
using System.Windows.Controls.Primitives;

namespace ZenreVex.PopupHudEditor
{
    public class MySelector : Selector
    {
    }
}
