using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.Hud.Controls.StatPageItems;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    // One page of a popup: its items where the editor put them.
    public class StatPageViewLogical : FrameworkElementLogical
    {
        public StatPageViewLogical(StatPage page, StatisticsViewData data, StatisticsViewContext context)
        {
            foreach (var item in page.StatPageItems.Where(x => IsShown(x.DisplayOptions, data)))
            {
                var itemLogical = new StatPageItemViewLogical(item, data, context, null)
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(item.Bounds.X, item.Bounds.Y, 0, 0)
                };
                Children.Add(itemLogical);
            }
        }

        public override FrameworkElement GetRootView()
        {
            return new Grid();
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            return rootView;
        }

        /// <summary>
        /// Display options are decided on the view's hand: at its start with what is known then,
        /// during it with what the player has done so far, and after it (a stored hand) for the
        /// next hand. Without the player's hand only the options that need none count. Every
        /// player counts as a fish (RegHelper_EveryoneFish).
        /// </summary>
        public static bool IsShown(DisplayOptions options, StatisticsViewData data)
        {
            if (options == null)
                return true;
            var hand = data.CurrentHand;
            var player = hand?.FindPlayer(data.Nickname);
            if (player == null)
                return !options.IsIgnored && options.HandsRange.Contains(data.HandsCount);

            var hero = hand.HeroPlayer;
            if (!hand.IsDynamic && !hand.IsLive)
                return DisplayOptionsHelper.HitsInitialOptionsBasedOnPreviousHand(hand, player, hero, options, data.HandsCount, true, data.GameTypeStatData, 0);
            if (hand.IsInInitialState)
                return DisplayOptionsHelper.HitsOnHandStart(hand, player, hero, options, data.HandsCount, true, data.GameTypeStatData, 0);
            var displayFilters = options.FiltersToHit.Concat(options.ExcludingFilters).GetEntities<Filter>();
            return DisplayOptionsHelper.HitsInitialOptions(hand, player, hero, options, data.HandsCount, true, data.GameTypeStatData, 0)
                   && DisplayOptionsHelper.HitsDynamicOptions(options, PlayerDynamicDisplayData.Create(hand, player, displayFilters, data.GameTypeOption));
        }
    }
}
