/*
 * View model for one cell of a stats table in the popup HUD editor. It loads a StatsTableCell
 * through SetModel, keeps grid position, spans, padding, border, background, content and display
 * options as bindable properties, and writes them back with GetModel. Most mutating methods record
 * the previous value and push an inverse operation to UndoRedoManager before changing anything.
 * Focus, selection and highlight flags drive the selection border and the display-options marker.
 * Drag-and-drop hooks let filters, badges, expression stats and other cells of equal span be
 * dropped into the cell, replacing its content.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using static ZenreVex.PopupHudEditor.EditorViewModel;

namespace ZenreVex.PopupHudEditor
{
    using Common = global::Common;
    /// <summary>
    /// The alignment dialog and display options view models are created lazily on first access,
    /// from the current Model, and GetModel reads them only if they were created.
    /// </summary>
    public class StatsTableCellViewModel : Common.ViewModelBase<StatsTableCell>, IFocusable<StatsTableCellViewModel>, IDropReceiver<Filter>, IDropReceiver<Badge>, IDropReceiver<ExpressionStat>, IHasDisplayOptionsViewModel, ISelectable<StatsTableCellViewModel>, IMultipleDragSource, IDropReceiver<StatsTableCellViewModel>, IHasIsDisplayOptionsHidden
    {
        /// <summary>
        /// Passed into child view models when they are created, and used without a null check by
        /// every undoable method here, so it has to be assigned before SetModel or any edit.
        /// </summary>
        [CompareIgnore]
        public UndoRedoManager UndoRedoManager;

        public int Column
        {
            get { return column; }
            set
            {
                column = value;
                RaisePropertyChanged(nameof(Column));
            }
        }
        public int Row
        {
            get { return row; }
            set
            {
                row = value;
                RaisePropertyChanged(nameof(Row));
            }
        }
        /// <summary>
        /// Setting the span recomputes MinWidth from the current padding field.
        /// </summary>
        public int ColumnSpan
        {
            get { return columnSpan; }
            set
            {
                columnSpan = value;
                SetMinWidth();
                RaisePropertyChanged(nameof(ColumnSpan));
            }
        }
        /// <summary>
        /// Setting the span recomputes MinHeight from the current padding field.
        /// </summary>
        public int RowSpan
        {
            get { return rowSpan; }
            set
            {
                rowSpan = value;
                SetMinHeight();
                RaisePropertyChanged(nameof(RowSpan));
            }
        }
        public bool IsFocused
        {
            get { return isFocused; }
            set
            {
                // Gaining focus raises GotFocus, shows a 1-pixel selection border and shows the
                // display-options marker only when the options differ from the default; reading
                // DisplayOptions here builds its view model if it does not exist yet.
                if (isFocused != value)
                {
                    isFocused = value;
                    RaisePropertyChanged(nameof(IsFocused));
                    if (value)
                    {
                        GotFocus?.Invoke(this);
                        SelectionBorderThickness = new Thickness(1);
                        if (!DisplayOptions.GetModel().IsDefault())
                            IsDisplayOptionsMarkerShown = true;
                    }
                    else
                    {
                        // Losing focus also clears HasKeyboardFocus and hides both the marker and
                        // the selection border.
                        HasKeyboardFocus = false;
                        LostFocus?.Invoke(this);
                        IsDisplayOptionsMarkerShown = false;
                        SelectionBorderThickness = new Thickness(0);
                    }
                }
            }
        }
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                {
                    return;
                }

                // The field is updated before Selected or Unselected fire, so handlers read the
                // new value.
                isSelected = value;

                if (value)
                {
                    Selected?.Invoke(this);
                    // The editor is found by walking up the view-model tree; when the cell is not
                    // attached under an EditorViewModel, the notification is skipped.
                    EditorViewModel editorViewModel = ViewModelTreeHelper.FindParent<EditorViewModel>(this);
                    if (editorViewModel != null)
                        editorViewModel.OnItemInWorkingAreaSelected(this);
                }
                else
                {
                    Unselected?.Invoke(this);
                }

                // An unselected cell keeps its marker only while it still has focus.
                if (!IsSelected)
                {
                    if (!IsFocused)
                        IsDisplayOptionsMarkerShown = false;
                }

                RaisePropertyChanged(nameof(IsSelected));
            }
        }
        public bool HasKeyboardFocus
        {
            get { return hasKeyboardFocus; }
            set
            {
                if (hasKeyboardFocus != value)
                {
                    hasKeyboardFocus = value;
                    RaisePropertyChanged(nameof(HasKeyboardFocus));
                }
            }
        }
        public void Select()
        {
            IsSelected = true;
        }
        /// <summary>
        /// Assigning content links it back to this cell through its Parent; a null value is stored
        /// without linking.
        /// </summary>
        public ViewModelBase Content
        {
            get { return content; }
            set
            {
                content = value;
                if (value != null)
                    value.Parent = this;
                RaisePropertyChanged(nameof(Content));
            }
        }
        public double MinWidth
        {
            get { return minWidth; }
            set
            {
                minWidth = value;
                RaisePropertyChanged(nameof(MinWidth));
            }
        }
        public double MinHeight
        {
            get { return minHeight; }
            set
            {
                minHeight = value;
                RaisePropertyChanged(nameof(MinHeight));
            }
        }
        public StatsTableViewModel ParentTable
        {
            get { return parentTable; }
            set
            {
                parentTable = value;
                RaisePropertyChanged(nameof(ParentTable));
            }
        }
        /// <summary>
        /// Padding feeds both minimum sizes, so they are recomputed before the change is announced.
        /// </summary>
        public Thickness Padding
        {
            get { return padding; }
            set
            {
                padding = value;
                SetMinWidthAndHeight();
                RaisePropertyChanged(nameof(Padding));
            }
        }

        public event Action<StatsTableCellViewModel> GotFocus;
        public event Action<StatsTableCellViewModel> LostFocus;
        public event Action<StatsTableCellViewModel> Unselected;
        public event Action<StatsTableCellViewModel> Selected;
        public event Action<StatsTableCellViewModel> DisplayOptionsChanged;
        public event Action<StatsTableCellViewModel> IsHighLightedChanged;

        /// <summary>
        /// Minimum content size per spanned column and per spanned row, before padding is added.
        /// </summary>
        public const double MinContentWidth = 25;
        public const double MinContentHeight = 19;
        public Thickness SelectionBorderThickness
        {
            get { return selectionBorderThickness; }
            set
            {
                selectionBorderThickness = value;
                RaisePropertyChanged(nameof(SelectionBorderThickness));
            }
        }
        /// <summary>
        /// On first read the dialog starts from the model's alignment; its preview event records
        /// undo before a change and its changed event applies the new alignment to the content.
        /// </summary>
        public ZenreVex.Common.AlignmentDialogViewModel AlignmentDialog
        {
            get
            {
                if (_alignmentDialog == null)
                {
                    _alignmentDialog = new AlignmentDialogViewModel(Model.VerticalAlignment, Model.HorizontalAlignment);
                    _alignmentDialog.PreviewAlignmentChanged += OnPreviewAlignmentChanged;
                    _alignmentDialog.AlignmentChanged += OnAlignmentChanged;
                }
                return _alignmentDialog;
            }
            set
            {
                _alignmentDialog = value;
                RaisePropertyChanged(nameof(AlignmentDialog));
            }
        }
        /// <summary>
        /// Built from the model's options, or from a fresh DisplayOptions when the model has none,
        /// so the getter never returns null.
        /// </summary>
        public DisplayOptionsViewModel DisplayOptions
        {
            get
            {
                if (_displayOptions == null)
                {
                    _displayOptions = new DisplayOptionsViewModel(Model.DisplayOptions ?? new DisplayOptions());
                    // Two handlers are attached to Changed; DisplayOptionsChangedEvent is attached
                    // after OnDisplayOptionsChanged.
                    _displayOptions.Changed += OnDisplayOptionsChanged;
                    _displayOptions.ModelUpdated += DisplayOptions_ModelUpdated;
                    _displayOptions.Changed += DisplayOptionsChangedEvent;
                }
                return _displayOptions;
            }
            set
            {
                _displayOptions = value;
                RaisePropertyChanged(nameof(DisplayOptions));
            }
        }
        public bool IsDisplayOptionsHidden
        {
            get { return isDisplayOptionsHidden; }
            set
            {
                isDisplayOptionsHidden = value;
                RaisePropertyChanged(nameof(IsDisplayOptionsHidden));
            }
        }
        public bool IsDisplayOptionsMarkerShown
        {
            get { return isDisplayOptionsMarkerShown; }
            set
            {
                isDisplayOptionsMarkerShown = value;
                RaisePropertyChanged(nameof(IsDisplayOptionsMarkerShown));
            }
        }
        [UndoRedoTestIgnore]
        public double ActualWidth
        {
            get { return actualWidth; }
            set
            {
                actualWidth = value;
                RaisePropertyChanged(nameof(ActualWidth));
            }
        }
        [UndoRedoTestIgnore]
        public double ActualHeight
        {
            get { return actualHeight; }
            set
            {
                actualHeight = value;
                RaisePropertyChanged(nameof(ActualHeight));
            }
        }

        /// <summary>
        /// IsHighLightedChanged fires only on an actual change.
        /// </summary>
        public bool IsHighLighted
        {
            get { return isHighLightened; }
            set
            {
                if (isHighLightened != value)
                {
                    isHighLightened = value;
                    RaisePropertyChanged(nameof(IsHighLighted));
                    IsHighLightedChanged?.Invoke(this);
                }
            }
        }

        public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background
        {
            get { return background; }
            set
            {
                background = value;
                RaisePropertyChanged(nameof(Background));
            }
        }
        public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border
        {
            get { return border; }
            set
            {
                border = value;
                RaisePropertyChanged(nameof(Border));
            }
        }
        public Thickness BorderThickness
        {
            get { return borderThickness; }
            set
            {
                borderThickness = value;
                RaisePropertyChanged(nameof(BorderThickness));
            }
        }

        /// <summary>
        /// Example: ColumnSpan 2 with left and right padding 3 gives 25 * 2 + 3 + 3 = 56.
        /// </summary>
        private void SetMinWidth()
        {
            MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
        }
        /// <summary>
        /// Example: RowSpan 1 with top and bottom padding 2 gives 19 * 1 + 2 + 2 = 23.
        /// </summary>
        private void SetMinHeight()
        {
            MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
        }
        private void SetMinWidthAndHeight()
        {
            MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
            MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
        }

        public bool ShowOnlyOnHero
        {
            get { return showOnlyOnHero; }
            set
            {
                showOnlyOnHero = value;
                RaisePropertyChanged(nameof(ShowOnlyOnHero));
            }
        }
        private void OnAlignmentChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs args)
        {
            // Undo for this change was already pushed by the preview handler; SetAlignment may
            // push its own entry as well when the content supports alignment.
            SetAlignment(args.HorizontalAlignment, args.VerticalAlignment);
        }
        private void OnPreviewAlignmentChanged(AlignmentDialogViewModel sender, AlignmentDialogChangedEventArgs args)
        {
            // Runs before the dialog takes the new values, so the alignment captured here is the
            // one to return to.
            PushSetAlignmentUndo();
        }
        private void OnDisplayOptionsChanged()
        {
            // Changes made while the options view model loads its model are ignored, so loading
            // does not raise DisplayOptionsChanged.
            if (!DisplayOptions.IsSettingModel)
            {
                DisplayOptionsChanged?.Invoke(this);
                IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
            }
        }
        // OnDisplayOptionsChanged has already raised DisplayOptionsChanged for this change.
        private void DisplayOptionsChangedEvent()
        {
            if (DisplayOptions.IsSettingModel)
                return;
            // Unlike OnDisplayOptionsChanged, this also shows the marker on a cell that is the
            // only selected cell of its table; it needs ParentTable to be set.
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && (IsFocused || (IsSelected && ParentTable.SelectedCells.Count == 1));
        }
        /// <summary>
        /// Reacts to a model update without the IsSettingModel check, so it fires for model
        /// replacements too.
        /// </summary>
        private void DisplayOptions_ModelUpdated()
        {
            DisplayOptionsChanged?.Invoke(this);
            IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
        }

        private void PushSetAlignmentUndo()
        {
            // The alignment pair is copied into a struct local that the undo lambda captures, and
            // the undo restores it through the dialog's Align.
            AlignmentBuf buf;
            buf.verticalAlignBuf = AlignmentDialog.VerticalAlignment;
            buf.horizontalAlignBuf = AlignmentDialog.HorizontalAlignment;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.AlignmentDialog.Align(buf.verticalAlignBuf, buf.horizontalAlignBuf)), this);
        }

        public StatsTableCellViewModel()
        {
        }

        public override void SetModel(StatsTableCell model)
        {
            // Spans are set before Padding, so the minimum sizes are computed once with the old
            // padding and again with the new one when Padding is assigned.
            Column = model.Column;
            Row = model.Row;
            ColumnSpan = model.ColumnSpan;
            RowSpan = model.RowSpan;
            // Also sets BorderThickness from the model.
            SetCellBackgrounFromModelOrDefault(model);
            SetBorderFromModelOrDefault(model);
            Padding = model.Padding.ToThickness();
            // Content is created last, after layout and styling are in place.
            SetContentWithFactory(model);
            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
            ShowOnlyOnHero = model.ShowOnlyOnHero;
        }
        private void SetContentWithFactory(StatsTableCell model)
        {
            // A model without content gets an empty TextCellContent, so after SetModel the cell
            // always has content.
            Content = EditorFactory.GetViewModel<ProtoObject>(model.Content ?? new TextCellContent(), UndoRedoManager, this);
        }
        private void SetCellBackgrounFromModelOrDefault(StatsTableCell model)
        {
            try
            {
                // The model's background is used only if it exists and IsValid() returns true;
                // otherwise the default cell background is used.
                Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(model.Background?.IsValid() == true ? model.Background : new Templatable<CellBackground>(CellBackground.Default), x => new CellBackgroundViewModel(x), UndoRedoManager, null);
            }
            catch (InvalidOperationException)
            {
                // If wrapping the model's background throws InvalidOperationException, the cell
                // falls back to the default background instead of failing to load.
                Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(new Templatable<CellBackground>(CellBackground.Default), x => new CellBackgroundViewModel(x), UndoRedoManager, null);
            }
            BorderThickness = model.BorderThickness.ToThickness();
        }
        private void SetBorderFromModelOrDefault(StatsTableCell model)
        {
            try
            {
                // Same fallback as for the background: a missing or invalid border, or an
                // InvalidOperationException, yields default BorderOptions.
                Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(model.Border != null && model.Border.IsValid() ? model.Border : new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), UndoRedoManager, null);
            }
            catch (InvalidOperationException)
            {
                Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), UndoRedoManager, null);
            }
        }

        /// <summary>
        /// Writes the cell's current state into the passed model and returns that same instance.
        /// </summary>
        public override StatsTableCell GetModel(StatsTableCell model)
        {
            model.Column = Column;
            model.Row = Row;
            model.RowSpan = RowSpan;
            model.ColumnSpan = ColumnSpan;
            model.Background = Background.GetModelOrNull();
            model.Border = Border.GetModelOrNull();
            model.BorderThickness = BorderThickness.ToSerializableThickness();
            model.Padding = Padding.ToSerializableThickness();

            model.Content = Content.GetModelBase() as ProtoObject;

            // If the alignment dialog was never opened, the model's alignment fields are left as
            // they were.
            if (_alignmentDialog != null)
            {
                model.VerticalAlignment = _alignmentDialog.VerticalAlignment;
                model.HorizontalAlignment = _alignmentDialog.HorizontalAlignment;
            }

            // Without a display-options view model, the options of the cell's current Model are
            // written back.
            model.DisplayOptions = _displayOptions?.GetModel() ?? Model.DisplayOptions;

            // When the opportunities range is restricted and its filter id was not chosen by hand,
            // the id follows the filter of the content.
            if (model.DisplayOptions != null && !model.DisplayOptions.Opportunities.IsZeroToInf && !model.DisplayOptions.IsOpportunityFilterIdSetManually && model.Content is IFilterContainer)
            {
                model.DisplayOptions.OpportuniesFilterId = (model.Content as IFilterContainer).FilterId;
            }
            // Default options, or content that reports itself as default, are stored as null
            // rather than as an options object.
            if ((model.DisplayOptions != null && model.DisplayOptions.IsDefault())
                || (model.Content is IHasIsDefault && (model.Content as IHasIsDefault).IsDefault()))
            {
                model.DisplayOptions = null;
            }

            model.ShowOnlyOnHero = ShowOnlyOnHero;
            return model;
        }

        public bool IsHightlightedUntilMouseLeave;

        private int column;
        private int row;
        private int columnSpan;
        private int rowSpan;
        private bool isFocused;
        private bool isSelected;
        private bool hasKeyboardFocus;
        private ViewModelBase content;
        private double minWidth;
        private double minHeight;
        private StatsTableViewModel parentTable;
        private Thickness padding;
        private Thickness selectionBorderThickness;
        private AlignmentDialogViewModel _alignmentDialog;
        DisplayOptionsViewModel _displayOptions;
        private bool isDisplayOptionsHidden;
        private bool isDisplayOptionsMarkerShown;
        private double actualWidth;
        private double actualHeight;
        private bool isHighLightened;
        private TemplatableViewModel<CellBackground, CellBackgroundViewModel> background;
        private TemplatableViewModel<BorderOptions, BorderOptionsViewModel> border;
        private Thickness borderThickness;
        private bool showOnlyOnHero;

        /// <summary>
        /// Holds an alignment pair captured for an undo operation.
        /// </summary>
        struct AlignmentBuf
        {
            public VerticalAlignment verticalAlignBuf;
            public HorizontalAlignment horizontalAlignBuf;
        }

        /// <summary>
        /// For a single query cell the check is a direct inclusive range test; example: a cell at
        /// column 2 with ColumnSpan 3 covers columns 2 to 4, so column 4 intersects and column 5
        /// does not. Larger query areas are tested with OverlayedBy on the two grid rectangles.
        /// </summary>
        public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            if (columnSpan == 1 && rowSpan == 1)
            {
                return  Column <= column
                    && column <= Column + ColumnSpan - 1
                    && Row <= row
                    && row <= Row + RowSpan - 1;
            }
            else
                return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(Column, Row, ColumnSpan, RowSpan));
        }

        public void IncrementColumnSpan(int delta)
        {
            // The inverse delta is pushed before the change; example: delta 2 on span 1 gives 3,
            // and undo runs IncrementColumnSpan(-2) to return to 1. The span is not clamped here.
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementColumnSpan(-delta)), this);
            ColumnSpan += delta;
        }
        public void IncrementRowSpan(int delta)
        {
            // Same scheme as IncrementColumnSpan, applied to rows.
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementRowSpan(-delta)), this);
            RowSpan += delta;
        }
        /// <summary>
        /// Only the top-left position is tested, with inclusive bounds, and spans are ignored;
        /// example: a cell at column 3 spanning 2 columns counts as inside a rectangle whose
        /// maxColumn is 3.
        /// </summary>
        public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow)
        {
            return minColumn <= Column && minRow <= Row && Column <= maxColumn && Row <= maxRow;
        }

        public void SetColumnSpan(int columnSpan)
        {
            // The old value is read from the field before the property changes, so undo returns to
            // it.
            int buf = this.columnSpan;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => SetColumnSpan(buf)), this);
            ColumnSpan = columnSpan;
        }
        public void SetRownSpan(int rowSpan)
        {
            int buf = this.rowSpan;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => SetRownSpan(buf)), this);
            RowSpan = rowSpan;
        }

        /// <summary>
        /// Null content, or text content that is blank or whitespace, counts as empty; any other
        /// content type counts as non-empty.
        /// </summary>
        public bool IsEmpty()
        {
            return Content == null || Content is TextCellContentViewModel && string.IsNullOrWhiteSpace((Content as TextCellContentViewModel).Text);
        }

        public CellStyle GetStyle()
        {
            // Font options are included only when the content exposes templatable font options;
            // otherwise the style keeps its own FontOptions value.
            CellStyle style = new CellStyle();
            if (Content is IHasTemplatableFontOptionsViewModel)
                style.FontOptions = (Content as IHasTemplatableFontOptionsViewModel).FontOptions.GetModel().CloneByProto();

            // Alignment comes from the dialog when it exists, otherwise from the model.
            style.VerticalAlignment = _alignmentDialog?.VerticalAlignment ?? Model.VerticalAlignment;
            style.HorizontalAlignment = _alignmentDialog?.HorizontalAlignment ?? Model.HorizontalAlignment;
            style.Background = Background.GetModel().CloneByProto();
            return style;
        }

        public bool HasStyle()
        {
            return Content is IHasFontOptionsViewModel || Content is IHasAlignment;
        }

        public void ApplyStyle(CellStyle style)
        {
            // The current style is captured before any change, so a single undo step reapplies the
            // whole previous style.
            CellStyle styleBuf = GetStyle();
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.ApplyStyle(styleBuf)), this);
            // Style font options are skipped when the style has none or the content cannot take
            // them.
            if (style.FontOptions != null && Content is IHasTemplatableFontOptionsViewModel)
            {
                Content.Cast<IHasTemplatableFontOptionsViewModel>().FontOptions.SetModel(style.FontOptions);
            }
            AlignmentDialog.Align(style.VerticalAlignment, style.HorizontalAlignment);
            Background.SetModel(style.Background);
        }

        public void SetTextContent(string text)
        {
            SetContent(new TextCellContentViewModel(new TextCellContent(text), UndoRedoManager, this, true));
        }
        public void SetContent(Common.ViewModelBase content)
        {
            // The previous content, which may be null, is captured for undo.
            var contentBuf = Content;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetContent(contentBuf)), this);

            // The argument must not be null: the next line dereferences it.
            Content = content;
            content.Parent = this;
        }
        public void SetAlignment(HorizontalAlignment horizontal, VerticalAlignment vertical)
        {
            // Content without alignment support is left unchanged and no undo is pushed.
            if (Content is IHasAlignment)
            {
                var alignedContent = Content.Cast<IHasAlignment>();
                HorizontalAlignment horizontalBuf = alignedContent.HorizontalAlignment;
                VerticalAlignment verticalBuf = alignedContent.VerticalAlignment;
                UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetAlignment(horizontalBuf, verticalBuf)), this, "Cell.SetAlignment");

                alignedContent.HorizontalAlignment = horizontal;
                alignedContent.VerticalAlignment = vertical;
            }
        }

        /// <summary>
        /// Each size is the larger of the cell's minimum and the total of the table's spanned
        /// columns or rows; ParentTable must be set.
        /// </summary>
        public void SetActualSizeToDefault()
        {
            ActualWidth = Math.Max(MinWidth, ParentTable.GetColumnsActualWidth(Column, ColumnSpan));
            ActualHeight = Math.Max(MinHeight, ParentTable.GetRowsActualHeight(Row, RowSpan));
        }

        /// <summary>
        /// Expressed relative to the cell's own origin: X and Y are the table origin, and the size
        /// is that of the first spanned column and row. Example: a cell at (100, 40) in a first
        /// column 60 wide and a row 20 high gives (-100, -40, 60, 20).
        /// </summary>
        public Rect GetMinResizingContainerBounds()
        {
            var rect = ParentTable.GetCellBounds(this);
            return new Rect(
                -rect.X,
                -rect.Y,
                ParentTable.GetColumnActualWidth(Column),
                ParentTable.GetRowActualHeight(Row));
        }

        /// <summary>
        /// The origin sits where the last spanned column and row begin inside the cell, and the
        /// size reaches to the table's far edges. Example: a cell at x 100 and 150 wide whose last
        /// column is 50 wide, in a table 400 wide, gives X 100 and width 300.
        /// </summary>
        public Rect GetMaxResizingContainerBounds()
        {
            var rect = ParentTable.GetCellBounds(this);
            return new Rect(
                 rect.Width - ParentTable.GetColumnActualWidth(Column + ColumnSpan - 1),
                rect.Height - ParentTable.GetRowActualHeight(Row + RowSpan - 1),
                ParentTable.ActualWidth - rect.X,
                ParentTable.ActualHeight - rect.Y
                );
        }

        public void SetPadding(Thickness padding)
        {
            Thickness paddingBuf = Padding;
            // The Padding setter recomputes the minimum sizes after the undo entry is pushed.
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetPadding(paddingBuf)), this, "SetCellPadding");
            Padding = padding;          
        }

        public override string ToString()
        {
            return $"{Column},{Row} : { (Content?.ToString() ?? "null")}";
        }

        /// <summary>
        /// Empty cells return null, so they offer nothing to drag.
        /// </summary>
        public object GetDragData()
        {
            if (!IsEmpty())
                return this;

            return null;
        }

        public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, Template<BorderOptions> template)
        {
            // Both changes are pushed inside one UndoTransaction, which the using block ends after
            // the second call.
            using (var ignored = new UndoTransaction(UndoRedoManager))
            {
                SetBorderThickness(borderThicknes);
                Border.SetValuesUndoable(customBorderOptions, template);
            }
        }

        public void SetBorderThickness(Thickness borderThickness)
        {
            var buf = BorderThickness;
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetBorderThickness(buf)), this);
            BorderThickness = borderThickness;
        }

        /// <summary>
        /// Keeps which edges are currently drawn, that is, have a thickness above zero, and
        /// rebuilds the thickness from those edges and borderOptions.EdgeValue. No undo is pushed.
        /// </summary>
        public void UpdateBorder(BorderOptions borderOptions)
        {
            BorderThickness = ThicknessHelper.Create(BorderThickness.Left > 0, BorderThickness.Top > 0,
                BorderThickness.Right > 0, BorderThickness.Bottom > 0).Multiply(borderOptions.EdgeValue);
        }

        public bool ContainsMultiEntity()
        {
            return Content is IMultiEntityContainer;
        }

        /// <summary>
        /// Returns 0 when the content is not a filter container; callers read 0 as no filter.
        /// </summary>
        public int GetFilterId()
        {
            if (Content is IMultiEntityContainer<Filter>)
                return (Content as IMultiEntityContainer<Filter>).EntityId;
            return 0;
        }

        private void SetModelUndoable(StatsTableCell model)
        {
            // The snapshot is the view model's current state written into a copy of Model, so undo
            // restores unsaved edits too.
            var buf = this.Model.CloneByProto();
            buf = GetModel(buf).CloneByProto();
            UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetModelUndoable(buf)), this, "StatsTableCell.SetModelUndoable");
            SetModel(model);
        }
        public bool IsPostflopDiagramCellType => Content is PostflopDiagramCellContentViewModel;

        public void Reset()
        {
            IsDisplayOptionsMarkerShown = false;
        }

        // Marks the cell as one a dragged diagram would cover.
        public void NoDiagramInsertAvailable()
        {
            IsHighLighted = true;
        }

        public void NoDragOver()
        {
            IsHighLighted = false;
        }

        public bool IsWide()
        {
            return (ColumnSpan > 1 || RowSpan > 1);
        }

        /// <summary>
        /// The list may hold the cell, the cell's filter, both, or nothing when the cell is empty
        /// and has no filter.
        /// </summary>
        public List<object> GetDragDatas()
        {
            var datas = new List<object>();
            if (!IsEmpty())
                datas.Add(this);
            var filterId = GetFilterId();
            if (filterId != 0)
                datas.Add(MultyEntityExtensions.GetEntity<Filter>(filterId));
            return datas;
        }
        public bool OnDragOver(Filter filter)
        {
            // Null filters, the filter already shown and filters with a default Id are rejected
            // before the cell highlights.
            if (filter == null)
                return false;
            if (filter.Id == GetFilterId())
                return false;
            if (filter.Id == default)
                return false;
            return OnMultiEntityDragOver(filter);
        }

        public bool OnDragOver(Badge badge)
        {
            // Dropping the badge the cell already shows is rejected.
            if (Content is BadgeCellContentViewModel && (Content as BadgeCellContentViewModel).EntityId == badge?.Id)
                return false;
            return OnMultiEntityDragOver(badge);
        }

        public bool OnDragOver(ExpressionStat expressionStat)
        {
            // Dropping the expression stat the cell already shows is rejected.
            if (Content is ExpressionStatCellContentViewModel && (Content as ExpressionStatCellContentViewModel).EntityId == expressionStat?.Id)
                return false;
            return OnMultiEntityDragOver(expressionStat);
        }
        public bool OnDragOver(StatsTableCellViewModel cell)
        {
            // The cell highlights even when the drop is going to be rejected; clearing the table
            // first leaves this cell as the only highlighted one.
            if (!IsHighLighted)
            {
                ParentTable.UnhighlightAllCells();
                IsHighLighted = true;
            }

            // Only another cell with the same column and row spans is accepted, which Receive
            // checks again.
            return cell != this
                && cell.ColumnSpan == ColumnSpan
                && cell.RowSpan == RowSpan;
        }

        public bool OnMultiEntityDragOver(MultiEntity entity)
        {
            // The table's highlights are cleared before this cell highlights, so only one cell
            // stays lit.
            if (!IsHighLighted)
            {
                ParentTable.UnhighlightAllCells();
                IsHighLighted = true;
            }
            return true;
        }

        public void Receive(Badge badge)
        {
            // The highlight is cleared and the content replaced through SetContent, so the drop
            // can be undone.
            IsHighLighted = false;
            SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, this));
        }

        public void Receive(ExpressionStat expressionStat)
        {
            IsHighLighted = false;
            SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, this));
        }

        public void Receive(Filter filter)
        {
            IsHighLighted = false;
            SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, this));
        }
        public void Receive(StatsTableCellViewModel cell)
        {
            // Same acceptance rule as OnDragOver; a mismatched cell is ignored without any change.
            if (cell == this || cell.ColumnSpan != ColumnSpan || cell.RowSpan != RowSpan)
                return;

            IsHighLighted = false;
            // Takes the source cell's live state, including unsaved edits, and places it at this
            // cell's position.
            var model = cell.GetModel(cell.Model.CloneByProto()).CloneByProto();

            model.Column = Column;
            model.Row = Row;
            // Snapshot of this cell's current state, taken before anything changes.
            var buf = this.Model.CloneByProto();
            buf = GetModel(buf).CloneByProto();
            using (var ignored = new UndoTransaction(UndoRedoManager))
            {
                // The snapshot is pushed first, and the changes below happen inside the same
                // transaction.
                UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetModelUndoable(buf)), this, "StatsTableCell.SetModelUndoableReceiveCell");

                // A copy without a background keeps this cell's background.
                if (model.Background != null)
                {
                    Background.SetModel(model.Background);
                    Background.Model = model.Background;
                }

                // Content is replaced without its own undo entry; the snapshot covers it.
                SetContentWithFactory(model);
                IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
                // Applied after the new content is in place, so it sets the alignment of the
                // received content.
                SetAlignment(model.HorizontalAlignment, model.VerticalAlignment);
            }
        }
    }
}
