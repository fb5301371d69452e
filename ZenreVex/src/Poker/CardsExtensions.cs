/*
 * Helpers for card lists: suit letters, one-suit and pair checks, and reading cards from text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
    public static class CardsExtensions
    {
        public static string ToAbbreviation(this Suits suit)
        {
            return Card.ToSuitChar(suit).ToString();
        }

        // The suit letters of the cards in their order, e.g. "hsh".
        public static string GetSuitStr(this List<Card> cards)
        {
            return new string(cards.Select(card => Card.ToSuitChar(card.Suit)).ToArray());
        }

        public static bool IsSuit(this List<Card> cards)
        {
            // An empty list is never suited, and a single card always counts as suited.
            return cards.Count > 0 && cards.All(card => card.Suit == cards[0].Suit);
        }

        public static bool IsPair(this List<Card> cards)
        {
            // Only exactly two cards of the same rank count; three of a rank give false.
            return cards.Count == 2 && cards[0].Rank == cards[1].Rank;
        }

        // Reads cards written one after another, with or without spaces: "AhKs7d".
        public static List<Card> ReadCards(this string cards)
        {
            // Spaces are removed first, so "Ah Ks" and "AhKs" read the same.
            var text = cards.Replace(" ", string.Empty);
            var result = new List<Card>();
            // The loop steps two characters at a time. An odd length leaves a final one-character
            // piece, which is passed to Card as it is.
            for (int i = 0; i < text.Length; i += 2)
                result.Add(new Card(text.Substring(i, Math.Min(2, text.Length - i))));
            return result;
        }
    }
}
