using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // Draws cards written as "AhKs7d" as a row of small cards: rank and suit sign on white, in the
    // four-colour deck.
    public static class CardsStringToViewConverter
    {
        private const string RankChars = "23456789TJQKA";
        private static readonly string[] SuitSigns = { "\u2660", "\u2665", "\u2666", "\u2663" };
        private static readonly Brush[] SuitBrushes = { Brushes.Black, Brushes.Red, Brushes.Blue, Brushes.Green };

        public static FrameworkElement Convert(string cards)
        {
            return new StackPanel { Orientation = Orientation.Horizontal }
                .WithChildren(cards.ReadCards().Select(CreateCardView).ToArray());
        }

        private static UIElement CreateCardView(Card card, int index)
        {
            return new Border
            {
                Width = 22,
                Height = 28,
                Margin = new Thickness(index == 0 ? 0 : 2, 0, 0, 0),
                Background = Brushes.White,
                CornerRadius = new CornerRadius(3),
                Child = new TextBlock
                {
                    Text = RankChars[card.Rank - 2] + SuitSigns[(int)card.Suit],
                    Foreground = SuitBrushes[(int)card.Suit],
                    FontSize = 13,
                    FontWeight = FontWeights.Bold,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
        }
    }
}
