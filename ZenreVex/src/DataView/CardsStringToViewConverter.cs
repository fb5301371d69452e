/*
 * Turns a card string into a horizontal panel of CardView elements, one per card read.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // Draws cards written as "AhKs7d" as a row of small cards.
    public static class CardsStringToViewConverter
    {
        public static FrameworkElement Convert(string cards)
        {
            return new StackPanel { Orientation = Orientation.Horizontal }
                .WithChildren(cards.ReadCards().Select(CreateCardView).ToArray());
        }

        /// <summary>
        /// Called through Select's index overload, so every card after the first gets a 2 unit gap
        /// on its left.
        /// </summary>
        private static UIElement CreateCardView(Card card, int index)
        {
            return new CardView(card) { Margin = new Thickness(index == 0 ? 0 : 2, 0, 0, 0) };
        }
    }
}
