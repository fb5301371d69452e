using System.Windows;

namespace ZenreVex.Common
{
    public interface IMessageDialogService
    {
        void ShowOkDialog(string text);

        MessageBoxResult ShowYesNoCancelDialog(string text, bool withCancel);
    }

    /// <summary>
    /// Asks the user in a message box over the program's active window.
    /// </summary>
    public class MessageDialogService : IMessageDialogService
    {
        public void ShowOkDialog(string text)
        {
            MessageBox.Show(text, "CalsaLia", MessageBoxButton.OK);
        }

        public MessageBoxResult ShowYesNoCancelDialog(string text, bool withCancel)
        {
            return MessageBox.Show(text, "CalsaLia", withCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo);
        }
    }
}
