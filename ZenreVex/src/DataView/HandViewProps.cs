/*
 * Prepares one row of a hand list from a Hand and one player's nickname, given through the
 * Builder. The row holds the date, game number, stakes, the player's cards, the board and his
 * actions street by street.
 */
using System;
using System.Linq;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    // One row of a hand list, seen from one player of the hand.
    public class HandViewProps
    {
        /// <summary>
        /// Indexed by rank minus 2, so rank 2 gives '2' and rank 14 gives 'A'.
        /// </summary>
        private const string RankChars = "23456789TJQKA";

        public Hand Hand { get; private set; }

        public DateTime DatePlayed { get; private set; }

        public long GameNumber { get; private set; }

        public string Stakes { get; private set; }

        public string Cards { get; private set; }

        public string Board { get; private set; }

        public string Actions { get; private set; }

        public static Builder Create(Hand hand)
        {
            return new Builder(hand);
        }

        public class Builder
        {
            private readonly Hand _hand;
            private string _player;

            public Builder(Hand hand)
            {
                _hand = hand;
            }

            /// <summary>
            /// Returns the builder so the call can be chained before Build.
            /// </summary>
            public Builder Player(string nickname)
            {
                _player = nickname;
                return this;
            }

            public HandViewProps Build()
            {
                // Null when no player has that nickname. Cards is then null and Actions is empty.
                var player = _hand.Players.FirstOrDefault(x => x.Nickname == _player);
                // Stakes show up to two decimals, with a T prefix for tournaments, e.g. T 50/100.
                // Cards joins each card's rank character and suit abbreviation.
                return new HandViewProps
                {
                    Hand = _hand,
                    DatePlayed = _hand.DatePlayed,
                    GameNumber = _hand.GameNumber,
                    Stakes = _hand.IsTourney ? $"T {_hand.SBAmount:0.##}/{_hand.BBAmount:0.##}" : $"{_hand.SBAmount:0.##}/{_hand.BBAmount:0.##}",
                    Cards = player?.PocketCards == null ? null
                        : string.Concat(player.PocketCards.ListCards.Select(x => RankChars[x.Rank - 2] + x.Suit.ToAbbreviation())),
                    Board = _hand.Board,
                    // The player's actions street by street, e.g. "Preflop: Raise 3 | Flop: Call 4.5".
                    Actions = string.Join(" | ", _hand.StreetDatas
                        .Select(s => new { s.Street, Actions = s.Actions.Where(a => a.Nickname == _player).ToList() })
                        .Where(s => s.Actions.Count > 0)
                        .Select(s => s.Street + ": " + string.Join(", ", s.Actions.Select(a => a.Amount > 0 ? $"{a.Type} {a.Amount:0.##}" : a.Type.ToString()))))
                };
            }
        }
    }
}
