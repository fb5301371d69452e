/*
 * Editor view model of a cell background. SetModel copies the colour text in, it is bound for
 * editing, and GetModel writes it back.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class CellBackgroundViewModel : ViewModelBase<CellBackground>
    {
        private string _background;

        /// <summary>
        /// Unlike BorderOptionsViewModel, this passes the model on as it is, including null.
        /// </summary>
        public CellBackgroundViewModel(CellBackground model) : base(model)
        {
        }

        public override void SetModel(CellBackground model)
        {
            base.SetModel(model);
            Background = model.Background;
        }

        /// <summary>
        /// Writes into the object passed in and returns that same object.
        /// </summary>
        public override CellBackground GetModel(CellBackground model)
        {
            model.Background = Background;
            return model;
        }

        public string Background
        {
            get { return _background; }
            set
            {
                _background = value;
                RaisePropertyChanged();
            }
        }
    }
}
