using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageItemViewModel
    {
        // The undo manager is set before SetModel, so the edits it makes of its parts are undoable.
        public StatPageItemViewModel(StatPageItem model, ViewModelBase content, UndoRedoManager undoRedoManager, object parent)
            : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            CopyPageItemCommand = new RelayCommand(CopyItem);
            SetModel(model);
            Content = content;
        }
    }
}
