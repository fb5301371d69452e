/*
 * Edits one text cell's content. SetModel copies text, font options, alignments and the popup flag
 * from a TextCellContent into bindable properties. GetModel writes them back into a given or new
 * TextCellContent. Color ranges and the color filter are built lazily from Model the first time
 * they are read, so Model must be set before either getter runs. Text edits made outside SetModel
 * push an undo entry to the shared UndoRedoManager.
 */
using System.Collections.Generic;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class TextCellContentViewModel : global::Common.ViewModelBase<TextCellContent>, IHasTemplatableFontOptionsViewModel, IHasAlignment
    
    {
        private readonly UndoRedoManager undo;

        // undo and Model are set before SetModel, which reads both.
        public TextCellContentViewModel(TextCellContent content, UndoRedoManager undo, object parent, bool setModel)
        {
            this.undo = undo;
            Model = content;
            Parent = parent;
            if (setModel)
                SetModel(content);
        }

        public override void SetModel(TextCellContent model)
        {
            // While this flag is true, the Text setter pushes no undo entry, so loading a model
            // does not look like a user edit.
            isSetFromModel = true;
            
            Text = model?.Text;
            try
            {
                // The model's options are used only when IsValid returns true. A null model or
                // null options makes the expression null, which is not true, so default options
                // are used.
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                      model?.TemplatableFontOptions?.IsValid() == true               
                            ? model.TemplatableFontOptions
                            : new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                        x => new FontOptionsViewModel(x), undo);
            }
            catch (System.InvalidOperationException)
            {
                // If building from the model's options throws InvalidOperationException,
                // FontOptions is still set, using default options.
                FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                      new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                        x => new FontOptionsViewModel(x), undo);
            }

            // With a null model, the alignments and popup flag keep their previous values.
            if (model != null)
            {
                HorizontalAlignment = model.HorizontalAlignment;
                VerticalAlignment = model.VerticalAlignment;
                // The IsPopupAssigned setter builds its dialog from Model.AssignedPopupId, not
                // from this method's argument.
                IsPopupAssigned = model.IsPopupAssigned;
            }

            isSetFromModel = false;
        }

        public override TextCellContent GetModel(TextCellContent model)
        {
            // A null argument gets a fresh instance, so callers can either update an existing
            // model or create a new one.
            if (model == null)
                model = new TextCellContent();
            model.Text = Text;
            model.ColorRanges = ColorRanges?.GetModel();
            // An empty list is stored as null, so "no ranges" has one representation.
            if (model.ColorRanges != null && model.ColorRanges.Count == 0)
                model.ColorRanges = null;
            // Stores 0 when no filter is selected or the selection yields no model.
            model.ColorRangesDependancyId= FilterToGetColors?.GetModel()?.Id ?? 0;
            model.TemplatableFontOptions = FontOptions.GetModelOrNull();
            model.VerticalAlignment = VerticalAlignment;
            model.HorizontalAlignment = HorizontalAlignment;
            // The flag survives only with a dialog holding a non-zero id. For example,
            // IsPopupAssigned true with id 0 saves false.
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
            // When not assigned, AssignedPopupId keeps whatever value the passed model already
            // had.
            if (model.IsPopupAssigned)
                model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;
            return model;
        }

        private bool isSetFromModel = false;
        private string text;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;

        private ListViewModel<ColorRange, ColorRangeViewModel> colorRanges=null;
        private SelectableMultiEntityViewModel<Filter> filterToGetColors= null;
        private bool isPopupAssigned;
        private AssignedPopupDialogViewModel assignedPopupDialog;
        private VerticalAlignment verticalAlignment;
        private HorizontalAlignment horizontalAlignment;

        public string Text
        {
            get { return text; }
            set
            {
                // No entry is pushed for an unchanged value or when no undo manager was given.
                if (!isSetFromModel && text != value && undo != null)
                {
                    // The old value is copied to a local so the undo action restores it, instead
                    // of reading the field after it changes.
                    var textBuf = text;
                    undo.Push(x => x.Text = textBuf, this, "");
                }
                text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }
        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            get { return fontOptions; }
            set
            {
                fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }
        
        public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
        {
            get
            {
                // Built from Model.ColorRanges on first access, with an empty list when the model
                // has none.
                if (colorRanges == null)
                    colorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(Model.ColorRanges ?? new List<ColorRange>());
                return colorRanges;
            }
            set
            {
                colorRanges = value;
                RaisePropertyChanged(nameof(ColorRanges));
            }
        }
        public SelectableMultiEntityViewModel<Filter> FilterToGetColors
        {
            get
            {
                // Wraps the Filter entity looked up by the model's stored id on first access.
                if (filterToGetColors == null)
                    filterToGetColors = new SelectableMultiEntityViewModel<Filter>(Model.ColorRangesDependancyId.GetEntity<Filter>(), true);
                return filterToGetColors;
            }
            set
            {
                filterToGetColors = value;
                RaisePropertyChanged(nameof(FilterToGetColors));
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            get { return verticalAlignment; }
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged(nameof(VerticalAlignment));
            }
        }
        public HorizontalAlignment HorizontalAlignment
        {
            get { return horizontalAlignment; }
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }

        public bool IsPopupAssigned
        {
            get { return isPopupAssigned; }
            set
            {
                isPopupAssigned = value;
                // The dialog is created only once, on the first true. Setting false keeps it, and
                // GetModel then ignores it because the flag is false.
                if (value &&AssignedPopupDialog == null)
                {
                    AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
                }

                RaisePropertyChanged(nameof(IsPopupAssigned));
            }
        }

        public AssignedPopupDialogViewModel AssignedPopupDialog
        {
            get { return assignedPopupDialog; }
            set
            {
                assignedPopupDialog = value;
                RaisePropertyChanged(nameof(AssignedPopupDialog));
            }
        }

        public string EditableCharBuf { get; set; }
        
        private bool isInEditMode;
        public bool IsInEditMode
        {
            get { return isInEditMode; }
            set
            {
                // PropertyChanged fires only on an actual change.
                if (value != isInEditMode)
                {
                    isInEditMode = value;
                    RaisePropertyChanged(nameof(IsInEditMode));
                }
            }
        }

        public override string ToString()
        {
            // A null Text shows as the literal "null".
            return Text ?? "null";
        }
    }
}
