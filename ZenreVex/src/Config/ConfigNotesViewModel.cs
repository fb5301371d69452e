/*
 * Moves the notes display settings between a ConfigNotes model and editable properties. SetModel
 * copies the two font sizes and wraps each of the five stored colors in a new
 * ColorPickerViewModel. GetModel writes the sizes and every picker's SelectedColor back into the
 * model it is given. SetModel therefore has to run before GetModel, because the pickers are null
 * until then. AvailableFontSizes and Preview are touched by neither method, so their values never
 * reach the model.
 */
using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.Config
{
    /// <summary>
    /// Viewmodel данных конфига для нотиков
    /// </summary>
    public class ConfigNotesViewModel : ConfigViewModelBase<ZenreVex.DataView.ConfigNotes>
    {
        #region Members

        /// <summary>
        /// Offered choices for the two font sizes; unlike the other properties, its setter raises
        /// no change notification.
        /// </summary>
        private List<double> _availableFontSizes;
        private double _notesFontSize;
        private Common.ColorPickerViewModel _notesForeground;
        private Common.ColorPickerViewModel _dateForeground;
        private double _dateFontSize;
        private Common.ColorPickerViewModel _background;
        private Common.ColorPickerViewModel _separatorBrush;
        /// <summary>
        /// A UI element kept on the view-model, separate from the model mapping.
        /// </summary>
        private FrameworkElement _preview;
        private Common.ColorPickerViewModel _statNoteMarkerBrush;
        
        #endregion

        #region Public Methods

        /// <summary>
        /// Each call replaces every picker with a fresh instance, and each property setter
        /// announces the change so bound views switch to the new pickers.
        /// </summary>
        public override void SetModel(ZenreVex.DataView.ConfigNotes model)
        {
            NotesFontSize = model.NotesFontSize;
            NotesForeground = new Common.ColorPickerViewModel(model.NotesForeground);
            DateFontSize = model.DateFontSize;
            DateForeground = new Common.ColorPickerViewModel(model.DateForeground);
            Background = new Common.ColorPickerViewModel(model.Background);
            SeparatorBrush = new Common.ColorPickerViewModel(model.SeparatorBrush);
            StatNoteMarkerBrush = new Common.ColorPickerViewModel(model.StatNoteMarkerBrush);
        }

        /// <summary>
        /// Fills and returns the same instance that was passed in rather than a copy; a null
        /// argument fails at the first assignment.
        /// </summary>
        public override ZenreVex.DataView.ConfigNotes GetModel(ZenreVex.DataView.ConfigNotes model)
        {
            model.NotesFontSize = NotesFontSize;
            // Colors are read from the pickers only here, so edits made in a picker reach the
            // model only when GetModel runs.
            model.NotesForeground = NotesForeground.SelectedColor;
            model.DateFontSize = DateFontSize;
            model.DateForeground = DateForeground.SelectedColor;
            model.Background = Background.SelectedColor;
            model.SeparatorBrush = SeparatorBrush.SelectedColor;
            model.StatNoteMarkerBrush = StatNoteMarkerBrush.SelectedColor;
            return model;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Доступные размеры шрифта
        /// </summary>
        public List<double> AvailableFontSizes
        {
            get { return _availableFontSizes; }
            set { _availableFontSizes = value; }
        }

        /// <summary>
        /// Размер шрифта для нотиков
        /// </summary>
        public double NotesFontSize
        {
            get { return _notesFontSize; }
            set 
            { 
                _notesFontSize = value;
                RaisePropertyChanged("NotesFontSize");
            }
        }

        /// <summary>
        /// Цвет текста нотиков
        /// </summary>
        public Common.ColorPickerViewModel NotesForeground
        {
            get { return _notesForeground; }
            set 
            { 
                _notesForeground = value;
                RaisePropertyChanged("NotesForeground");
            }
        }

        /// <summary>
        /// Размер шрифта для даты
        /// </summary>
        public double DateFontSize
        {
            get { return _dateFontSize; }
            set 
            { 
                _dateFontSize = value;
                RaisePropertyChanged("DateFontSize");
            }
        }

        /// <summary>
        /// Цвет текста для даты
        /// </summary>
        public Common.ColorPickerViewModel DateForeground
        {
            get { return _dateForeground; }
            set 
            { 
                _dateForeground = value;
                RaisePropertyChanged("DateForeground");
            }
        }

        /// <summary>
        /// Цвет фона
        /// </summary>
        public Common.ColorPickerViewModel Background
        {
            get { return _background; }
            set 
            { 
                _background = value;
                RaisePropertyChanged("Background");
            }
        }

        /// <summary>
        /// Цвет разделительной полоски
        /// </summary>
        public Common.ColorPickerViewModel SeparatorBrush
        {
            get { return _separatorBrush; }
            set 
            { 
                _separatorBrush = value;
                RaisePropertyChanged("SeparatorBrush");
            }
        }

        public Common.ColorPickerViewModel StatNoteMarkerBrush
        {
            get { return _statNoteMarkerBrush; }
            set 
            { 
                _statNoteMarkerBrush = value; 
                RaisePropertyChanged("StatNoteMarkerBrush");
            }
        }

        public FrameworkElement Preview
        {
            get { return _preview; }
            set 
            { 
                _preview = value;
                RaisePropertyChanged("Preview");
            }
        }

        #endregion
    }
}
