/*
 * Describes a WPF TextBlock by its text and font options, building a new one or updating a given
 * one, with SetProperties applied in both cases.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class TextBlockLogical : FrameworkElementLogical
    {
        public string Text;
        public FontOptions FontOptions;

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // rootView must be a TextBlock; the direct cast throws otherwise.
            var textBlock = (TextBlock)rootView;
            textBlock.Text = Text;
            return SetProperties(textBlock.WithFontOptions(FontOptions));
        }

        public override FrameworkElement GetRootView()
        {
            return SetProperties(new TextBlock { Text = Text }.WithFontOptions(FontOptions));
        }
    }
}
