/*
 * Builds the showdown or result section of a hand plot: a title, then a two-column grid with one
 * bordered cell per player result, filled left then right, row by row. Each cell holds the pocket
 * cards when known, the nickname, the hand value and a won/lost line. Clicking a nickname that is
 * not highlighted reports it to the view state observer. The constructor only stores its inputs;
 * Populate builds the content.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Annotations;
using ZenreVex.Common;
using Grid = System.Windows.Controls.Grid;
using StackPanel = System.Windows.Controls.StackPanel;
using TextBlock = System.Windows.Controls.TextBlock;
using UserControl = System.Windows.Controls.UserControl;

namespace ZenreVex.DataView
{
	public class HandPlotShowdownView : StackPanel
	{
		private readonly HandPlotInfo           hand;
		private readonly HandPlotOptions        options;
		private readonly IHandPlotViewStateObserver viewStateObserver;

		public HandPlotShowdownView(HandPlotInfo hand, HandPlotOptions options, IHandPlotViewStateObserver viewStateObserver)
		{
			this.hand = hand;
			this.options = options;
			this.viewStateObserver = viewStateObserver;
		}

		public void Populate()
		{
			// Reads "Showdown" when cards were shown, otherwise "Result", localized and
			// uppercased.
			Children.Add(new TextBlock
			                  {
				                  Text = (hand.Showdown.HasShowdown ? "Showdown" : "Result").HandPlotViewLoc().ToUpper()
			                  }
			             .WithFontOptions(HandPlotView.TitleFont));

			var showdownGrid = new Grid().WithMargin(0, 12, 0, 0);
			Children.Add(showdownGrid);
			showdownGrid.AddColumn(GridUnitType.Star);
			showdownGrid.AddColumn(GridUnitType.Star);
			for (var i = 0; i < hand.Showdown.PlayerResults.Count; i++)
			{
			   var player = hand.Showdown.PlayerResults[i];

                // A new Auto row starts at every even index, so 5 players get rows at indices 0, 2
                // and 4, and the last row holds one cell.
                if (i % 2 == 0)
                {
                    showdownGrid.AddRow(GridUnitType.Auto);
                }
                var playerBorder = new Border();
				// i%2 picks the left or right cell, and RowDefinitions.Count-1 is the row just
				// added.
				showdownGrid.AddChild(playerBorder, i%2, showdownGrid.RowDefinitions.Count-1);
				// Thickness is left, top, right, bottom: a left line only in the right column, a
				// top line from the second row on, a right line in the left column unless there is
				// a single player, and a bottom line unless index i+2 is past the end. With 3
				// players, index 0 gets right and bottom, index 1 gets only left, and index 2 gets
				// top and right.
				playerBorder.BorderThickness = new Thickness(i % 2 == 0 ? 0 : 1,
					                                         i / 2 == 0 ? 0 : 1,
					                                         i % 2 == 1||hand.Showdown.PlayerResults.Count==1 ? 0 : 1,
					                                         i + 2 >= hand.Showdown.PlayerResults.Count ? 0 : 1);
                playerBorder.BorderBrush = "#2F2F2F".ToBrush();
                // Padding follows the same pattern, keeping text 23 from a left separator and 20
                // from the others; the right padding of the left column does not check for a
                // single player.
                playerBorder.Padding     = new Thickness(i % 2 == 0 ? 0 : 23, i / 2 == 0 ? 0 : 20, i % 2 == 1 ? 0 : 20,
                                                         i + 2 >= hand.Showdown.PlayerResults.Count ? 0 : 20);

				var container = new StackPanel();
				playerBorder.Child = container;
				AddPlayerResult(player, container);
			}
		}

		[NotNull]
		private StackPanel AddPlayerResult([NotNull] PlayerResultHandPlotInfo player, [NotNull] StackPanel container)
		{
			StackPanel			captionContainer;

			// With known cards the cell lays out horizontally: cards on the left, captions stacked
			// in a nested panel to the right. Otherwise the captions go straight into the cell.
			if(player.HasKnownCards)
			{
				container.Orientation = Orientation.Horizontal;
				container.AddChild(HandPlotView.CreateCardsView(player.PocketCards).WithMargin(0, 5, 0, 0)).AlignLeftTop();
				captionContainer = container.AddChild(new StackPanel()).WithMargin(8, 0, 0, 0);
			}
			else
			{
				captionContainer = container;
			}

			// A name match selects the highlighted font and also skips the click handler below.
			var isHighlitedPlayer = options.HighlightedPlayer==player.Nickname;
			TextBlock nicknameTextBlock = captionContainer.AddChild(new TextBlock {Text = player.Nickname})
			                                              .WithFontOptions(isHighlitedPlayer
			                                                               ? HandPlotView.HighlitedNicknameFont
			                                                               : HandPlotView.SecondaryTextFont);

			if (player.HandValue.HasValue)
			{
				captionContainer.AddChild(new TextBlock {Text = player.HandValue.ToString().HandPlotViewLoc()}
				                .WithFontOptions(HandPlotView.CaptionFont));
			}

			if (!isHighlitedPlayer)
			{
				nicknameTextBlock.MouseLeftButtonDown += (s, e) => viewStateObserver.OnPlayerHighlighted(player.Nickname);
				nicknameTextBlock.Cursor = Cursors.Hand;
			}

			// The sign is dropped because Won or Lost carries the direction. An almost-zero amount
			// shows the word alone. In big blinds, -3 with a 0.5 big blind reads "Lost 6 bb"
			// before RoundAmountInBb. Otherwise the currency abbreviation is followed by the
			// amount rounded to 2 places.
			var wonLost = (player.IsWinner
			               ? "Won"
			               : "Lost").HandPlotViewLoc();
			if(!player.AmountWon.IsAlmostZero())
			{
				if(options.AmountsInBigBlinds)
				{
				    wonLost = $"{wonLost} {(Math.Abs(player.AmountWon)/hand.GameType.BBAmount).RoundAmountInBb().ToInvariantString()} bb";
                }
				else
				{
                    wonLost = $"{wonLost} {hand.Currency.ToAbbreviation()}{Math.Abs(player.AmountWon).Rounded(2).ToInvariantString()}";
				}
			}
			captionContainer.AddTextBlock(wonLost)
			                .WithFontOptions(player.IsWinner
			                                 ? HandPlotView.WonTextFont
			                                 : HandPlotView.LostTextFont);

            // Runs after all captions are added, giving each TextBlock a fixed line height of its
            // font size plus 5 so that lines space evenly across fonts.
            foreach (TextBlock tb in captionContainer.Children.OfType<TextBlock>())
			{
			    tb.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
			    tb.LineHeight = tb.FontSize + 5;
			}

			return container;
		}
	}
}
