using System.Windows;
using System.Windows.Documents;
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
    }
}
