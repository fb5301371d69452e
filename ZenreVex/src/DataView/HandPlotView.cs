/*
 * Builds a grid that shows one poker hand as a header, a row per street, a showdown section and a
 * row of buttons. The options object picks the expanded or collapsed layout and holds the
 * highlighted player. Each rebuild clears children, rows and columns first, then fills the chosen
 * layout. Child views get this view passed in, and OnPlayerHighlighted stores the nickname and
 * rebuilds, so the highlight reaches every section. The fonts are static, so every instance shares
 * them.
 */
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public partial class HandPlotView : Grid, IHandPlotViewStateObserver
    {
        /// <summary>
        /// Static fields are shared by every instance; the static constructor below assigns them
        /// once, before first use of the type.
        /// </summary>
        public static FontOptions TextFont;
        public static FontOptions SecondaryTextFont;
        public static FontOptions CaptionFont;
        public static FontOptions HighlightedTextFont;
        public static FontOptions HighlitedNicknameFont;
        public static FontOptions WonTextFont;
        public static FontOptions LostTextFont;

        public static FontOptions TitleFont;
        public static FontOptions ButtonsFont;

        private readonly HandPlotInfo handPlotInfo;
        private readonly HandPlotOptions Options;

        private HandPlotHeaderView Header;
        public bool IsExpandedView = false;

        static HandPlotView()
        {
            TextFont = new FontOptions("white", 16, false, false);
            // Eight-digit colors put alpha first, so this is semi-transparent white.
            SecondaryTextFont = new FontOptions("#50FFFFFF", 16, false, false);
            CaptionFont = new FontOptions("#656565", 14, false, false);
            HighlightedTextFont = new FontOptions("#31c95a", 16, false, false);
            // Same color as the highlighted text, plus a faint underline set 3 units below to mark
            // the highlighted nickname.
            HighlitedNicknameFont = new FontOptions("#31c95a", 16, false, false)
            {
                IsUnderlined = true,
                UnderlineOffset = 3,
                UnderlineOpacity = 0.3
            };

            WonTextFont = new FontOptions("#31c95a", 14, false, false);
            LostTextFont = new FontOptions("#ff1616", 14, false, false);

            TitleFont = new FontOptions("white", 18, false, false)
            {
                IsBold = true
            };
            ButtonsFont = new FontOptions("#80FFFFFF", 14, false, false);
        }

        /// <summary>
        /// Clearing comes first because the layout methods only append rows; without it a rebuild
        /// would stack a second copy under the first.
        /// </summary>
        private void PopulateView()
        {
            this.Children.Clear();
            this.RowDefinitions.Clear();
            this.ColumnDefinitions.Clear();
            if (Options.IsExpandedView)
            {
                this.PopuplateExpandedView();
            }
            else
            {
                this.PopuplateCollapsedView();
            }
        }

        public void PopuplateCollapsedView()
        {
            // The header goes in row 0. Each later section adds a row and takes the last index, so
            // with two streets they land in rows 3 and 4, the showdown in 5 and the buttons in 6.
            this.AddRowsAutoHeight(3);
            Header = new HandPlotHeaderView(handPlotInfo, Options, this);
            this.AddChild(Header, 0, 0).WithMargin(20, 20, 20, 20);
            Header.Populate();

            foreach (var streetInfo in handPlotInfo.StreetInfos)
            {
                this.AddRowAutoHeight();
                var streetView = new HandPlotStreetView(streetInfo, Options, handPlotInfo, this);
                // Count - 1 is the row added just above.
                this.AddChild(streetView, 0, RowDefinitions.Count - 1);
                streetView.Populate();
            }

            var showdownView = new HandPlotShowdownView(handPlotInfo, Options, this).WithMargin(20, 20, 20, 20);
            this.AddRowAutoHeight();
            this.AddChild(showdownView, 0, RowDefinitions.Count - 1);
            showdownView.Populate();

            this.AddRowAutoHeight();
            var buttonsGrid = new Grid().WithMargin(20, 0, 20, 20);
            this.AddChild(buttonsGrid, 0, RowDefinitions.Count - 1);
            // Two auto columns fit the link and copy buttons to their content, and the star column
            // gives the text button the remaining width.
            buttonsGrid.AddColumn(GridUnitType.Auto);
            buttonsGrid.AddColumn(GridUnitType.Auto);
            buttonsGrid.AddColumn(GridUnitType.Star);

            buttonsGrid.AddChild(new HandPlotLinkButton(handPlotInfo), 0, 0);
            buttonsGrid.AddChild(new HandPlotCopyButton(handPlotInfo), 1, 0).WithMargin(8, 0, 0, 0);
            buttonsGrid.AddChild(new HandPlotTextButton(handPlotInfo), 2, 0).WithMargin(8, 0, 0, 0);
        }

        public void SwitchToCollapsedView()
        {
            // Same reset as PopulateView. The layout is kept in the options, so the rebuild after
            // a new highlight keeps it.
            this.Children.Clear();
            this.RowDefinitions.Clear();
            this.ColumnDefinitions.Clear();
            // The flag goes into the options before the rebuild, so a later highlight rebuild in
            // PopulateView keeps this layout.
            Options.IsExpandedView = false;
            this.PopuplateCollapsedView();
        }

        public void SwitchToExpandedView()
        {
            this.RowDefinitions.Clear();
            this.ColumnDefinitions.Clear();
            this.Children.Clear();
            // Storing the layout in the options lets OnPlayerHighlighted rebuild the expanded
            // layout again.
            Options.IsExpandedView = true;
            this.PopuplateExpandedView();
        }

        public static FrameworkElement CreateCardsView(string cards)
        {
            // Parses the card string with ReadCards, then builds the view from the list overload.
            return HandPlotView.CreateCardsView(cards.ReadCards());
        }

        /// <summary>
        /// Lays the cards out in a horizontal row, each 22 wide, with a 5-unit left margin on every
        /// card except the first. On an empty list the select body never runs, so First is never
        /// called and the panel stays empty.
        /// </summary>
        public static FrameworkElement CreateCardsView(List<Card> cards)
        {
            return new StackPanel
            {
                Orientation = Orientation.Horizontal
            }
            .WithChildren(
                (from x
                    in cards
                    select new CardView(x) { CardWidth = 22 }
                        .WithMargin(cards.First() == x ? 0 : 5, 0, 0, 0)).ToArray());
        }

        public void OnPlayerHighlighted(string nickname)
        {
            // Both layouts read the highlighted player from the options, so the full rebuild
            // applies it to every section.
            Options.HighlightedPlayer = nickname;
            PopulateView();
        }
    }
}
