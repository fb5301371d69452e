using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common;

namespace ZenreVex.Common
{
    public static class FontOptionsExtensions
    {
        // A font without a colour takes the default font's.
        public static Run WithFontOptions(this Run run, FontOptions fontOptions)
        {
            run.FontSize = fontOptions.FontSize;
            run.Foreground = (fontOptions.Foreground ?? FontOptions.Default.Foreground).ToBrush();
            run.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            if (fontOptions.IsUnderlined)
                run.TextDecorations = TextDecorations.Underline;
            return run;
        }

        // No font options leave the default font.
        public static TextBlock WithFontOptions(this TextBlock textBlock, FontOptions fontOptions)
        {
            fontOptions = fontOptions ?? FontOptions.Default;
            textBlock.FontSize = fontOptions.FontSize;
            textBlock.Foreground = (fontOptions.Foreground ?? FontOptions.Default.Foreground).ToBrush();
            textBlock.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            textBlock.TextDecorations = fontOptions.IsUnderlined ? TextDecorations.Underline : null;
            return textBlock;
        }

        // A value from a small sample is drawn fainter.
        public static Run WithForegroundOpacity(this Run run, double opacity)
        {
            run.Foreground = (run.Foreground as SolidColorBrush)?.Color.ToString().ToBrush(opacity) ?? run.Foreground;
            return run;
        }
    }
}
