/*
 * Applies a FontOptions' size, colour, weight and underline to WPF runs and text blocks, and adds
 * styled text blocks to grids and styled runs to text blocks. The Add helpers build the element,
 * style it through WithFontOptions and then attach it. The underline is either the stock one or a
 * custom decoration with its own pen, chosen by GetUnderline.
 */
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
            // Unlike the TextBlock overload, fontOptions must not be null here, and a run that is
            // not underlined keeps whatever decorations it already had.
            if (fontOptions.IsUnderlined)
                run.TextDecorations = GetUnderline(fontOptions);
            return run;
        }

        // No font options leave the default font.
        public static TextBlock WithFontOptions(this TextBlock textBlock, FontOptions fontOptions)
        {
            fontOptions = fontOptions ?? FontOptions.Default;
            textBlock.FontSize = fontOptions.FontSize;
            textBlock.Foreground = (fontOptions.Foreground ?? FontOptions.Default.Foreground).ToBrush();
            textBlock.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            // Clearing the decorations when not underlined removes an underline left from earlier
            // styling of a reused text block.
            textBlock.TextDecorations = fontOptions.IsUnderlined ? GetUnderline(fontOptions) : null;
            return textBlock;
        }

        public static TextBlock AddTextBlock(this Grid grid, string text, FontOptions font, int column = 0, int row = 0, int columnSpan = 1, int rowSpan = 1)
        {
            var textBlock = new TextBlock { Text = text }.WithFontOptions(font);
            grid.Add(textBlock, column, row, 0, columnSpan, rowSpan);
            return textBlock;
        }

        public static Run AddRun(this TextBlock textBlock, string text, FontOptions font)
        {
            // The run is styled before it joins the text block; the text block's own settings are
            // not touched.
            var run = new Run(text).WithFontOptions(font);
            textBlock.Inlines.Add(run);
            return run;
        }

        // A value from a small sample is drawn fainter.
        public static Run WithForegroundOpacity(this Run run, double opacity)
        {
            // Rebuilds the brush from the colour's string form through ToBrush with the given
            // opacity. A foreground that is not a solid brush is left as it was.
            run.Foreground = (run.Foreground as SolidColorBrush)?.Color.ToString().ToBrush(opacity) ?? run.Foreground;
            return run;
        }

        // An underline offset moves the line that many pixels down, and an underline opacity
        // draws it in the text's colour that faint.
        private static TextDecorationCollection GetUnderline(FontOptions fontOptions)
        {
            // Zero offset and zero opacity mean no custom settings, so the stock underline is
            // returned.
            if (fontOptions.UnderlineOffset.IsAlmostZero() && fontOptions.UnderlineOpacity.IsAlmostZero())
                return TextDecorations.Underline;

            // An opacity of zero or less means a fully opaque pen; for example, offset 2 with
            // opacity 0 draws an opaque line moved by 2.
            var pen = new Pen((fontOptions.Foreground ?? FontOptions.Default.Foreground).ToBrush(fontOptions.UnderlineOpacity > 0 ? fontOptions.UnderlineOpacity : 1), 1);
            // By the constructor's argument order, the offset is in font-recommended units and the
            // pen thickness of 1 is in pixels.
            return new TextDecorationCollection { new TextDecoration(TextDecorationLocation.Underline, pen, fontOptions.UnderlineOffset, TextDecorationUnit.FontRecommended, TextDecorationUnit.Pixel) };
        }
    }
}
