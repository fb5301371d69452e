/*
 * Styles a text box from a font editor's current values rather than from a saved FontOptions, with
 * the stock underline only. The text box is passed as a plain argument.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public static class TextBoxExtensions
    {
        // A font without a colour takes the default font's.
        public static void SetFontOptions(TextBox textBox, FontOptionsViewModel fontOptions)
        {
            textBox.FontSize = fontOptions.FontSize;
            textBox.Foreground = (fontOptions.Foreground ?? FontOptions.Default.Foreground).ToBrush();
            textBox.FontWeight = fontOptions.IsBold ? FontWeights.Bold : FontWeights.Normal;
            // Clearing the decorations removes an underline left from earlier styling.
            textBox.TextDecorations = fontOptions.IsUnderlined ? TextDecorations.Underline : null;
        }
    }
}
