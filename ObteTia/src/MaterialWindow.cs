using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shell;

namespace ObteTia
{
    /// <summary>
    /// Borderless window drawn as a card with a drop shadow around it; the top 30 px act as the
    /// caption that drags the window.
    /// </summary>
    public class MaterialWindow : Window
    {
        /// <summary>
        /// Transparent margin between the window bounds and the visible card, taken by the shadow.
        /// </summary>
        public static Thickness ShadowMarginShift { get; } = new Thickness(10);

        private static readonly ControlTemplate CardTemplate = CreateTemplate();

        public MaterialWindow()
        {
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            Background = Brushes.White;
            Template = CardTemplate;
            WindowChrome.SetWindowChrome(this, new WindowChrome
            {
                CaptionHeight = 30,
                GlassFrameThickness = new Thickness(0),
                ResizeBorderThickness = ShadowMarginShift,
                CornerRadius = new CornerRadius(0)
            });
        }

        private static ControlTemplate CreateTemplate()
        {
            var card = new FrameworkElementFactory(typeof(Border));
            card.SetValue(FrameworkElement.MarginProperty, ShadowMarginShift);
            card.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(BackgroundProperty));
            card.SetValue(UIElement.EffectProperty, new DropShadowEffect { BlurRadius = ShadowMarginShift.Left, ShadowDepth = 0, Opacity = 0.5 });
            var content = new FrameworkElementFactory(typeof(ContentPresenter));
            card.AppendChild(content);
            return new ControlTemplate(typeof(MaterialWindow)) { VisualTree = card };
        }
    }
}
