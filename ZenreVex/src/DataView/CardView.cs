/*
 * Draws one card as a white rounded border holding a bold, centred rank and suit sign, sized
 * through CardWidth.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // One card: rank and suit sign on white, in the four-colour deck. It keeps the proportions of
    // a 22 by 28 card with a 13 point sign.
    public class CardView : Border
    {
        /// <summary>
        /// Both arrays are indexed by the card's Suit value, so their order must follow that enum.
        /// </summary>
        private static readonly string[] SuitSigns = { "\u2660", "\u2665", "\u2666", "\u2663" };
        private static readonly Brush[] SuitBrushes = { Brushes.Black, Brushes.Red, Brushes.Blue, Brushes.Green };

        private readonly TextBlock _sign;

        public CardView(Card card)
        {
            Background = Brushes.White;
            CornerRadius = new CornerRadius(3);
            // Only the first character of the abbreviation is taken as the rank.
            Child = _sign = new TextBlock
            {
                Text = card.Abbreviation[0] + SuitSigns[(int)card.Suit],
                Foreground = SuitBrushes[(int)card.Suit],
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            // Setting CardWidth also sizes the height and the font, which is why the sign block
            // must exist first.
            CardWidth = 22;
        }

        public double CardWidth
        {
            get { return Width; }
            set
            {
                Width = value;
                // A width of 44 gives a height of 56 and a font of 26.
                Height = value * 28 / 22;
                _sign.FontSize = value * 13 / 22;
            }
        }
    }
}
