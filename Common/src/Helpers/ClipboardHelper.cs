/*
 * Puts text on the clipboard, turning null into an empty string because Clipboard.SetText rejects
 * null.
 */
using System.Windows;

namespace Common.Helpers
{
    public static class ClipboardHelper
    {
        public static void Copy(string text)
        {
            Clipboard.SetText(text ?? string.Empty);
        }
    }
}
