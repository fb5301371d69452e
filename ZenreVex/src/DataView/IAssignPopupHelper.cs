using System.Windows;

namespace ZenreVex.DataView
{
    // A cell content whose view opens popups: its container calls AssignPopup once the view is built.
    public interface IAssignPopupHelper
    {
        void AssignPopup(FrameworkElement element);
    }
}
