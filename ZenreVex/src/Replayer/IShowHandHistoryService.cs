using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.Replayer
{
    public interface IShowHandHistoryService
    {
        void ShowHandHistory(string handHistory, bool isModal);
    }

    // Shows a hand history as plain text that can be selected and copied.
    public class ShowHandHistoryService : IShowHandHistoryService
    {
        public void ShowHandHistory(string handHistory, bool isModal)
        {
            var window = new Window
            {
                Title = "Hand history",
                Width = 640,
                Height = 480,
                WindowStartupLocation = WindowStartupLocation.CenterScreen,
                Content = new TextBox
                {
                    Text = handHistory,
                    IsReadOnly = true,
                    FontFamily = new FontFamily("Consolas"),
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto,
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto
                }
            };
            if (isModal)
                window.ShowDialog();
            else
                window.Show();
        }
    }
}
