/*
 * Builds the hand-plot header as a WPF grid. Its rows are a game-type title, a caption with player
 * count, date, zoom pool name and room, then one row per player showing position, nickname, stack
 * in currency and in big blinds, and optional VPIP/PFR. The constructor only stores the hand data,
 * the options and the observer, so the grid stays empty until Populate is called. Clicking a
 * nickname that is not highlighted passes that player's nickname to the observer.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Common;
using Common.Helpers;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class HandPlotHeaderView : Grid
	{
		private readonly HandPlotInfo _handPlotInfo;
		private readonly HandPlotOptions _options;
		private readonly IHandPlotViewStateObserver _stateObserver;

		public HandPlotHeaderView(HandPlotInfo handPlotInfo, HandPlotOptions options, IHandPlotViewStateObserver stateObserver)
		{
			_handPlotInfo = handPlotInfo;
			_options = options;
			_stateObserver = stateObserver;
		}

		public void Populate()
		{
			// Two auto rows hold the title and caption. Six columns follow: position, a star-width
			// nickname column, currency stack, bb stack, dot separator and stats, so a span of 6
			// covers the full width.
			this.AddRowsAutoHeight(2);
			this.AddColumn(GridUnitType.Auto);
			ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			this.AddColumn(GridUnitType.Auto);
			this.AddColumn(GridUnitType.Auto);
			this.AddColumn(GridUnitType.Auto);
			this.AddColumn(GridUnitType.Auto);

			this.AddTextBlock(_handPlotInfo.GameTypeString, HandPlotView.TitleFont, 0, 0, 6, 1);

			this.AddTextBlock($"{_handPlotInfo.PlayersCount} {Properties.HandPlot.Player}{_handPlotInfo.PlayersCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language)}, {_handPlotInfo.DatePlayed.ToString(DateTimeHelper.Format_dd_mmmm_yyyy_H_mm_ss)}{(_handPlotInfo.GameType.IsZoom ? ", " + _handPlotInfo.Room.GetZoomName() : null)}, {_handPlotInfo.Room}", HandPlotView.CaptionFont, 0, 1, 6, 1).AlignLeftTop();

			DockPanel detailsContainer = new DockPanel
			{
				VerticalAlignment = System.Windows.VerticalAlignment.Top,
				HorizontalAlignment = System.Windows.HorizontalAlignment.Left
			};
			
			this.AddChild(detailsContainer, 2, 0, 0, 4, 2);

			// A 12-pixel spacer row sits under the caption. Each player row is appended after it,
			// which is why the current row index is RowDefinitions.Count - 1.
			this.AddRow(GridUnitType.Pixel, 12);
			var players = _handPlotInfo.Players.ToList();
			// A straddle gets key 0, and every other player gets its negated position value. For
			// example, positions 2 and 5 give keys -2 and -5.
			players.SortBy(x => x.Position == Positions.Straddle ? 0 : -(int)x.Position);
			foreach (PlayerHandPlotInfo player in players)
			{
				this.AddRowAutoHeight();
				
				int row = RowDefinitions.Count - 1;
				
				// With nicknames hidden, the label becomes the localized "Player on" plus the
				// position abbreviation for this table size.
				string nickname = _options.HideNicknames
					? "Player on".HandPlotViewLoc() + " " + player.Position.ToPosAbbr(_handPlotInfo.GameType.TableSize)
					: player.Nickname;

				// An explicitly highlighted player takes precedence. Only when none is set is the
				// hero highlighted by default.
				bool isHighlighted = _options.HighlightedPlayer != null ? player.Nickname == _options.HighlightedPlayer : player.IsHero;

				this.AddTextBlock(player.Position.ToPosAbbr(_handPlotInfo.GameType.TableSize), isHighlighted ? HandPlotView.HighlightedTextFont : HandPlotView.SecondaryTextFont, column: 0, row: row);
				
				TextBlock nicknameTextBlock;
				if (isHighlighted)
				{
					nicknameTextBlock = this.AddChild(new TextBlock(), 1, row).WithMargin(16, 0, 0, 0);
					// A highlighted hero gets two runs, so the " (Hero)" suffix uses the text font
					// rather than the nickname font.
					if (player.IsHero)
					{
						nicknameTextBlock.WithInlines(new Run { Text = nickname }.WithFontOptions(HandPlotView.HighlitedNicknameFont), new Run { Text = $" ({"Hero".HandPlotViewLoc()})" }.WithFontOptions(HandPlotView.HighlightedTextFont));
					}
					else
					{
						nicknameTextBlock.Text = nickname;
						nicknameTextBlock.WithFontOptions(HandPlotView.HighlitedNicknameFont);
					}
				}
				else
				{
					if (player.IsHero)
					{
						nickname += $" ({"Hero".HandPlotViewLoc()})";
					}

					nicknameTextBlock = this.AddTextBlock(nickname, isHighlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont, column: 1, row: row).WithMargin(16, 0, 0, 0);
				}

				// Only names that are not highlighted are clickable. The handler sends the real
				// nickname even when the displayed label is a position. With no observer, the
				// click does nothing.
				if (!isHighlighted)
				{
					nicknameTextBlock.MouseLeftButtonDown += (s, e) => _stateObserver?.OnPlayerHighlighted(player.Nickname);
					nicknameTextBlock.Cursor = Cursors.Hand;
				}

				this.AddTextBlock($"{_handPlotInfo.Currency.ToAbbreviation()}{player.Stacksize.Rounded(2).ToInvariantString()}", HandPlotView.TextFont, 2, row).WithMargin(20, 0, 0, 0);
				this.AddTextBlock($"{player.StacksizeInBb.RoundAmountInBb().ToInvariantString()} bb", HandPlotView.SecondaryTextFont, 3, row).WithMargin(16, 0, 0, 0);

				if(_options.ShowStats)
				{
					// Players whose VPIP is near zero get neither the dot nor the stats, which
					// leaves columns 4 and 5 empty on their row.
					if (!player.Vpip.IsAlmostZero())
					{
						this.AddTextBlock("·", HandPlotView.SecondaryTextFont, 4, row).WithMargin(8, 0, 0, 0);
						this.AddTextBlock($"{player.Vpip.Rounded(0)}/{player.Pfr.Rounded(0)}", HandPlotView.SecondaryTextFont, 5, row).WithMargin(8, 0, 0, 0);
					}
				}
			}

			// Only direct TextBlock children get a fixed line height of font size + 7, e.g. 14 →
			// 21. Content inside detailsContainer is not affected.
			foreach (TextBlock textBlock in Children.OfType<TextBlock>())
			{
				textBlock.LineStackingStrategy = LineStackingStrategy.BlockLineHeight;
				textBlock.LineHeight = textBlock.FontSize + 7;
			}
		}
	}
}
