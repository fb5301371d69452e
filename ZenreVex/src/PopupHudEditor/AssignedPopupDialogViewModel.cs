using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    // The popup that a click on a text cell opens: a popup profile, or a stat page by its id.
    public class AssignedPopupDialogViewModel : ObservableObject
    {
        private int _popupId;

        public AssignedPopupDialogViewModel(int popupId)
        {
            _popupId = popupId;
        }

        public int AssigenPopupId => _popupId;

        public List<PopupProfile> Popups => Workflow.Get<Repository<PopupProfile>>().ListObjects;

        public PopupProfile Popup
        {
            get { return Popups.FirstOrDefault(x => x.Id == _popupId); }
            set
            {
                _popupId = value?.Id ?? 0;
                RaisePropertyChanged();
            }
        }
    }
}
