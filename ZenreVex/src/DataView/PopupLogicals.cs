using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    // The main statistics popup of a player: the pages of the profile under a header with the
    // player, his hands and the menu that switches the game type, the profile or to the hero's
    // statistics.
    public class MainPopupLogical : PopupViewLogical
    {
        private readonly MainPopupViewModel _viewModel;

        public MainPopupLogical(StatisticsViewData data, StatisticsViewContext context, PopupProfile profile)
            : base(profile.Popup, data, context)
        {
            _viewModel = new MainPopupViewModel
            {
                Data = data,
                Context = context,
                Nickname = data.Nickname,
                HandsString = data.HandsCount + " hands" + (context.IsHerosStatisticsMode ? ", " + context.HeroPlayer.Nickname + "'s statistics against him" : "")
            };
            _viewModel.SwitchGametypeProfileDialog = new SwitchGametypeProfileDialogViewModel<PopupProfile>(data.GameTypeOption, profile.Id, _viewModel);
        }

        public FrameworkElement GetHeaderView()
        {
            return new MainPopupHeaderView { DataContext = _viewModel };
        }
    }

    // The window of a popup; a main popup's header goes above its tabs.
    public class PopupWindowLogical : FrameworkElementLogical
    {
        public bool PinOnMoved;

        public PopupWindowLogical(FrameworkElementLogical content)
        {
            Children.Add(content);
        }

        public override FrameworkElement GetRootView()
        {
            return new PopupWindow().ToMoveWindowByLeftMouse().ToPinOnMoved(PinOnMoved);
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            var header = (FirstChild as MainPopupLogical)?.GetHeaderView();
            if (header != null)
            {
                DockPanel.SetDock(header, Dock.Top);
                child = new DockPanel().WithChildren(header, child);
            }
            ((Window)rootView).Content = child;
        }
    }

    // A border around one child (an assigned popup's pages, a table cell's content...); a
    // content that opens popups gets them once its view is in.
    public class BorderLogical : FrameworkElementLogical
    {
        public BorderLogical(FrameworkElementLogical child)
        {
            if (child != null)
                Children.Add(child);
        }

        public override FrameworkElement GetRootView()
        {
            return new Border();
        }

        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((Border)rootView).Child = child;
            (ManualTreeHelper.GetLogicalView(child) as IAssignPopupHelper)?.AssignPopup(child);
        }

        public override void RemoveChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((Border)rootView).Child = null;
        }

        public override IEnumerable<FrameworkElement> GetChildrenViews(FrameworkElement rootView)
        {
            return ((Border)rootView).Child is FrameworkElement child ? new[] { child } : Enumerable.Empty<FrameworkElement>();
        }
    }
}
