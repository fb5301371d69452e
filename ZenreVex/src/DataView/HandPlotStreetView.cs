/*
 * Renders one street of a hand plot as a vertical panel. It shows a top separator, a header grid
 * with the street name, player count and pot, then the hero's cards and a logo on preflop or the
 * board on later streets, followed by a wrapped paragraph of actions. Populate fills the panel
 * from the street data and draws on the whole hand for currency, players, big blind and hero
 * cards. Clicking a nickname run that is not highlighted passes that player's real nickname to the
 * observer.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ZenreVex.Config;
using System;

namespace ZenreVex.DataView
{
	public class HandPlotStreetView : StackPanel
	{
		private readonly StreetHandPlotInfo _streetHandPlotInfo;
		private readonly HandPlotOptions _options;
		private readonly HandPlotInfo _handPlotInfo;
		private readonly IHandPlotViewStateObserver _stateObserver;

		public HandPlotStreetView(StreetHandPlotInfo streetHandPlotInfo, HandPlotOptions options, HandPlotInfo handPlotInfo, IHandPlotViewStateObserver stateObserver)
		{
			_streetHandPlotInfo = streetHandPlotInfo;
			_options = options;
			_handPlotInfo = handPlotInfo;
			_stateObserver = stateObserver;
		}

		public void Populate()
		{
			this.Children.Add(new Separator { Background = "#424242".ToBrush(), Height = 1 });
			Background = "#2C2C2C".ToBrush();

			StackPanel mainPanel = new StackPanel { Margin = new System.Windows.Thickness(20, 12, 20, 12) };
			Children.Add(mainPanel);


			Grid container = new Grid();
			mainPanel.Children.Add(container);
			// Column 0 sizes to the street title and caption. The star column 1 holds the cards,
			// which span both rows.
			container.AddColumn(GridUnitType.Auto, 1).AddColumn(GridUnitType.Star, 1).AddRows(2);
			container.AddTextBlock(_streetHandPlotInfo.Street.ToString().HandPlotViewLoc().ToUpper(), HandPlotView.TitleFont, 0);

			// The pot is shown either as rounded big blinds or as currency rounded to 2 decimals,
			// depending on AmountsInBigBlinds.
			string pot = _options.AmountsInBigBlinds
				? _streetHandPlotInfo.PotInBb.RoundAmountInBb().ToInvariantString()
				: _handPlotInfo.Currency.ToAbbreviation() + _streetHandPlotInfo.Pot.Rounded(2).ToInvariantString();
			
			container.AddTextBlock($"{_streetHandPlotInfo.PlayersCount} {"player".HandPlotViewLoc()}{_streetHandPlotInfo.PlayersCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language)}, {pot}", HandPlotView.CaptionFont, 0, 1, 1, 1);

			// Preflop has no board, so this area shows the hero's cards docked left and the logo
			// image docked right.
			if (_streetHandPlotInfo.Street == Streets.Preflop)
			{
				DockPanel cardsPanel = new DockPanel();
				container.Add(cardsPanel.WithMargin(32, 0, 0, 0), 1, 0, 0, 1, 2);

				string herosCards = _handPlotInfo.GetHerosCards();
				// When the hero's cards are unknown, only the logo is added.
				if (herosCards != null)
				{
					FrameworkElement cardsView = HandPlotView.CreateCardsView(herosCards);
					cardsPanel.Children.Add(cardsView.AlignLeftCenter());
					DockPanel.SetDock(cardsView, Dock.Left);
				}

				var img = new Image
				{
					Source = new BitmapImage(new Uri("pack://application:,,,/ZenreVex;component/Resources/Icons/AltaNor/h2n-logo-handview_preview.png")),
					Width = 106,
					Height = 22
				}
					.AlignRightCenter()
					.WithMargin(32, 0, 0, 0);

				cardsPanel.Children.Add(img);
				DockPanel.SetDock(img, Dock.Right);
			}
			else
			{
				container.Add(HandPlotView.CreateCardsView(_streetHandPlotInfo.Board).WithMargin(32, 0, 0, 0), 1, 0, 0, 1, 2);
			}

			// When Actions is null or empty, no action text block is created.
			if (_streetHandPlotInfo.Actions?.Count > 0)
			{
				TextBlock actionsView = new TextBlock
				{
					TextWrapping = TextWrapping.Wrap,
					LineStackingStrategy = LineStackingStrategy.BlockLineHeight,
					LineHeight = HandPlotView.TextFont.FontSize + 7
				}.WithMargin(0, 12, 0, 0);

				mainPanel.Children.Add(actionsView);

				for (int i = 0; i < _streetHandPlotInfo.Actions.Count; i++)
				{
					IActionHandPlotInfo action = _streetHandPlotInfo.Actions[i];

					// The last action omits the trailing ", " separator.
					bool isLastAction = i == _streetHandPlotInfo.Actions.Count - 1;

					// A group of folds is written as a single count with a pluralising suffix,
					// e.g. 3 folds.
					if (action is MultipleFoldsActionHandPlotInfo multipleFoldsAction)
					{
						actionsView.AddRun($"{multipleFoldsAction.FoldsCount} {"fold".HandPlotViewLoc().ToLower()}{multipleFoldsAction.FoldsCount.GetNumericSuffix(NumericStringKeys.Players, ConfigLanguage.I.Language)}{(isLastAction ? null : ", ")}", HandPlotView.SecondaryTextFont);
						continue;
					}

					if (action is SingleActionHandPlotInfo singleAction)
					{
						string nickname = singleAction.Nickname;
						if (_options.HideNicknames)
						{
							// GetPlayer looks the player up by the action's nickname. The hero is
							// shown as the localized "Hero" and everyone else as a position
							// abbreviation.
							PlayerHandPlotInfo player = _handPlotInfo.GetPlayer(nickname);
							nickname = player.IsHero ? "Hero".HandPlotViewLoc() : player.Position.ToPosAbbr(_handPlotInfo.GameType.TableSize);
						}

						string betSizing;

						// An amount appears only when it is non-zero and bet sizings are enabled.
						// In big-blind mode the amount is divided by the big blind, e.g. 3.0 with
						// BB 0.5 gives 6 before rounding.
						if (!singleAction.Amount.IsAlmostZero() && _options.ShowBetSizings)
						{
							betSizing = _options.AmountsInBigBlinds
								? (singleAction.Amount / _handPlotInfo.GameType.BBAmount).RoundAmountInBb().ToInvariantString() + " bb"
								: _handPlotInfo.Currency.ToAbbreviation() + singleAction.Amount.Rounded(2).ToInvariantString();

							if (singleAction.IsAllin)
							{
								betSizing += " " + "and is all-in".HandPlotViewLoc();
							}
						}
						else
						{
							// A null bet sizing interpolates as an empty string in the run text
							// below.
							betSizing = null;
						}

						// The enum name plus "s" forms the localization key, e.g. Call gives
						// "Calls" and Raise gives "Raises to".
						string actionType = singleAction.Type.ToString() + "s";

						if (singleAction.Type == ActionTypes.Raise)
						{
							actionType += " to";
						}
						actionType = actionType.HandPlotViewLoc();

						// Unlike the header, the hero is not highlighted by default here; only the
						// HighlightedPlayer option counts.
						bool isHighlighted = _options.HighlightedPlayer == singleAction.Nickname;
						
						Run nicknameRun = actionsView.AddRun(nickname, isHighlighted ? HandPlotView.HighlitedNicknameFont : HandPlotView.SecondaryTextFont);
						if (!isHighlighted)
						{
							nicknameRun.MouseLeftButtonDown += (s, e) => _stateObserver?.OnPlayerHighlighted(singleAction.Nickname);
							nicknameRun.Cursor = Cursors.Hand;
						}
						// The action text takes the highlighted text font when its player is
						// highlighted.
						actionsView.AddRun($" {actionType} {betSizing}{(isLastAction ? null : ", ")}", isHighlighted ? HandPlotView.HighlightedTextFont : HandPlotView.TextFont);
					}
				}
			}
		}
	}
}
