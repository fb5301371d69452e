/*
 * A WPF grid cell that mirrors a StatsTableCellViewModel from its DataContext, showing the model's
 * content in a ContentPresenter and adding or removing extra children for the background and
 * border, the selection borders and a display-options marker. OnInitialized builds the first
 * children and subscribes to the view model. ViewModel_PropertyChanged then sends each property
 * name to an Update method that changes one child. The background border is inserted below the
 * content presenter, and the selection borders get Z-index 100. Two flags keep the focused and
 * unfocused selection borders from being added together, and the actual size is pushed back to the
 * view model.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableCellViewManual : SimpleGrid
    {
        #region Public Fields
        /// <summary>
        /// Created only while a background or non-default border thickness is needed, and set back
        /// to null when it is removed.
        /// </summary>
        public Border RootBorder;
        #endregion Public Fields

        #region Private Fields
        private Border _focusedSelectionBorder;
        private Border _unfocusedSelectionBorder;
        private Rectangle _displayOptionsMarker;
        private ContentPresenter _contentPresenter;
        private StatsTableCellViewModel _vm;

        /// <summary>
        /// These flags, not Children, decide whether the Add and Remove selection methods act.
        /// </summary>
        private bool _isFocusedSelectionBorderVisible = false;
        private bool _isUnfocusedSelectionBorderVisible = false;
        /// <summary>
        /// Static, so one converter instance serves every cell.
        /// </summary>
        private static StringOrNullToBrushConverter _borderBrushConvertor = new StringOrNullToBrushConverter();
        #endregion Private Fields

        #region Private Properties

        /// <summary>
        /// Casts DataContext on the first read and caches it. A null result is retried on the next
        /// read, but once a view model is cached, later DataContext changes are not picked up.
        /// </summary>
        private StatsTableCellViewModel _ViewModel
        {
            get
            {
                if (_vm == null)
                {
                    _vm = DataContext as StatsTableCellViewModel;
                }
                return _vm;
            }
        }

        #endregion Private Properties

        #region Protected Methods
        /// <summary>
        /// Expects DataContext to already be a StatsTableCellViewModel with a non-null Background,
        /// since both are dereferenced here without checks.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            DragDropController.SetIsDragSource(this, true);
            Background = Brushes.Transparent;
            // Runs while Children is still empty, so any RootBorder goes in first and the content
            // presenter added below sits above it.
            UpdateBackgroundBorder();

            MinWidth = _ViewModel.MinWidth;
            MinHeight = _ViewModel.MinHeight;

            // Subscribed here and again in the Loaded handler, which detaches first so the
            // handlers are attached only once.
            _ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            _ViewModel.Background.ValueChanged += Background_ValueChanged;
            Unloaded += StatsTableCellView_Unloaded;
            Loaded += StatsTableCellView_Loaded;

            DragDropController.SetIsDropTarget(this, true);
            AllowDrop = true;

            _contentPresenter = new ContentPresenter();
            // The margin follows the view model Padding and is updated later by UpdatePadding.
            _contentPresenter.Margin = _ViewModel.Padding;
            Children.Add(_contentPresenter);

            // The issue was that initially stats cell has empty content presenter and
            // while running editor with this cell selected and changing stat
            // editor was showing old stat because content presenter was not updated
            // The reason for updating later from view model is that hud view model and
            // editor view model are binded directly
            _contentPresenter.Content = _ViewModel.Content;

            // Wired last, after the children exist, so layout passes report the final size.
            SizeChanged += StatsTableCellView_SizeChanged;
        }
        private void Background_ValueChanged(CellBackgroundViewModel obj)
        {
            UpdateBackgroundBorder();
        }
        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Writes the laid-out size back on each size change, so the view model always holds the
        /// rendered size.
        /// </summary>
        private void StatsTableCellView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            _ViewModel.ActualHeight = ActualHeight;
            _ViewModel.ActualWidth = ActualWidth;
        }
        /// <summary>
        /// Matches property names as plain strings. A name not listed here, or a misspelled one, is
        /// silently ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Content")
            {
                UpdateContentPresenter(_ViewModel.Content);
            }
            else if (e.PropertyName == "IsFocused")
            {
                UpdateFocusedSelection(_ViewModel.IsFocused);
            }
            else if (e.PropertyName == "IsSelected")
            {
                UpdateUnFocusedVisibleSelection(_ViewModel.IsSelected);
            }
            else if (e.PropertyName == "IsDisplayOptionsMarkerShown")
            {
                UpdateDisplayOptionsMarker();
            }
            else if (e.PropertyName == "Padding")
            {
                UpdatePadding();
            }
            else if (e.PropertyName == "IsHighLighted")
            {
                UpdateHighLight();
            }
            else if (e.PropertyName == "Background" || e.PropertyName == "BorderThickness")
            {
                UpdateBackgroundBorder();
            }
            else if (e.PropertyName == "MinWidth")
            {
                MinWidth = _ViewModel.MinWidth;
            }
            else if (e.PropertyName == "MinHeight")
            {
                MinHeight = _ViewModel.MinHeight;
            }
            // force redraw connection line
            else if (e.PropertyName == "ColumnSpan" || e.PropertyName == "RowSpan")
            {
                // A span change only needs the enclosing StatsTableGrid to repaint. Outside such a
                // grid nothing happens.
                var grid = this.FindParent<StatsTableGrid>();

                if (grid == null)
                {
                    return;
                }

                grid.InvalidateVisual();
            }
        }

        // The highlight and the selection share one border, so it stays while the cell is selected.
        private void UpdateHighLight()
        {
            UpdateUnFocusedVisibleSelection(_ViewModel.IsHighLighted || _ViewModel.IsSelected);
        }

        private void UpdatePadding()
        {
            // Uses the current presenter, which UpdateContentPresenter sets to null when the
            // content is null.
            _contentPresenter.Margin = _ViewModel.Padding;
        }

        /// <summary>
        /// The marker is built once and kept while it stays shown. A repeated show does nothing,
        /// and hiding removes it and clears the field.
        /// </summary>
        private void UpdateDisplayOptionsMarker()
        {
            if (_ViewModel.IsDisplayOptionsMarkerShown)
            {
                if (_displayOptionsMarker != null)
                {
                    return;
                }
                _displayOptionsMarker = CreateDisplayOptionsMarker();
                Children.Add(_displayOptionsMarker);
            }
            else
            {
                if (_displayOptionsMarker != null)
                {
                    Children.Remove(_displayOptionsMarker);
                    _displayOptionsMarker = null;
                }
            }
        }

        /// <summary>
        /// A null content removes the presenter. When new content arrives, a presenter is created
        /// again with the view model padding.
        /// </summary>
        private void UpdateContentPresenter(ViewModelBase newContent)
        {
            if (newContent != null)
            {
                if (_contentPresenter == null)
                {
                    _contentPresenter = new ContentPresenter { Margin = _ViewModel.Padding };
                    Children.Add(_contentPresenter);
                }
                _contentPresenter.Content = newContent;
            }
            else
            {
                if (_contentPresenter != null)
                {
                    Children.Remove(_contentPresenter);
                    _contentPresenter = null;
                }
            }
        }

        /// <summary>
        /// When focus is lost, a cell that is still selected falls back to the unfocused border,
        /// which has a background fill.
        /// </summary>
        private void UpdateFocusedSelection(bool addShape)
        {
            if (addShape)
            {
                AddFocusedSelection();
            }
            else
            {
                RemoveFocusedSelection();
                if (_ViewModel.IsSelected)
                {
                    AddUnfocusedVisibleSelection();
                }
            }
        }

        private void UpdateUnFocusedVisibleSelection(bool addSelectionShape)
        {
            if (addSelectionShape)
            {
                AddUnfocusedVisibleSelection();
            }
            else
            {
                RemoveUnfocusedVisibleSelection();
            }
        }

        /// <summary>
        /// The focused border has no fill (hasBackground false). The unfocused one is filled with
        /// SelectedCellBrush.
        /// </summary>
        private Border GetSelectionBorder(bool hasBackground)
        {
            Border border = new Border
            {
                BorderThickness = _ViewModel.SelectionBorderThickness,
                BorderBrush = FindResource("Accent400") as Brush,
                Background = hasBackground ? FindResource("SelectedCellBrush") as Brush : null,
                IsHitTestVisible = false
            };

            // This two-way binding to SelectionBorderThickness on the DataContext replaces the
            // thickness set in the initializer and keeps it in sync afterwards.
            border.SetBinding(
                Border.BorderThicknessProperty,
                new Binding
                {
                    Path = new PropertyPath("SelectionBorderThickness"),
                    Source = DataContext,
                    Mode = BindingMode.TwoWay
                });

            // Z-index 100 keeps the selection border above the content and the background border.
            Panel.SetZIndex(border, 100);
            return border;
        }
        /// <summary>
        /// An 11 by 11 square at the top right. The negative margins move it 5 units past the top
        /// and right edges.
        /// </summary>
        private Rectangle CreateDisplayOptionsMarker()
        {
            Rectangle displayOptionsMarker = new Rectangle
            {
                Width = 11,
                Height = 11,
                Margin = new Thickness(0, -5, -5, 0),
                Fill = FindResource("Accent400") as Brush,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Right,
                VerticalAlignment = System.Windows.VerticalAlignment.Top,
            };
            // A cell with hidden display options gets the plain text "Locked" as its tooltip, and
            // any other cell gets a DisplayOptionsDescriptionView.
            displayOptionsMarker.ToolTip = _ViewModel.IsDisplayOptionsHidden
                ? "Locked"
                : (object)new DisplayOptionsDescriptionView(_ViewModel.DisplayOptions);

            // need to make 1000 because othwervise when stat is moved to another cell position stat tooltip could be hidden
            // by another cell
            Panel.SetZIndex(
                this.FindParent<ItemsControl>().ItemContainerGenerator.ContainerFromItem(DataContext).Cast<UIElement>(),
                1000);
            // The item container holding this cell has just been raised to Z-index 1000.
            return displayOptionsMarker;
        }

        private void UpdateBackgroundBorder()
        {
            // Since && binds tighter than ||, this reads as (background set and not "Transparent")
            // or non-default thickness. For example, "Transparent" with a default thickness gives
            // false and removes RootBorder, while "Transparent" with a thickness of 2 keeps it.
            bool needBorderDisplay = _ViewModel.Background?.Value?.Background != "Transparent"
                                     && _ViewModel?.Background?.Value?.Background != null
                                     || !_ViewModel.BorderThickness.IsDefault();
            if (needBorderDisplay)
            {
                RootBorder = RootBorder ?? new Border();
                if (!Children.Contains(RootBorder))
                {
                    // Appended at the end by default. If the presenter is a child, the border
                    // takes the presenter's index and pushes it up one. With Children [presenter,
                    // marker], the border goes to 0.
                    int index = Children.Count;
                    if (_contentPresenter != null && Children.Contains(_contentPresenter))
                    {
                        index = Children.IndexOf(_contentPresenter);
                    }

                    Children.Insert(index, RootBorder); // stat item will always be on top
                }
                // These bindings have no Source, so they resolve against the inherited
                // DataContext. The brush is taken from Border.Value.BorderBrush through the shared
                // converter.
                RootBorder.SetBinding(Panel.BackgroundProperty, new Binding("Background.Value.Background"));
                RootBorder.SetBinding(
                    Border.BorderBrushProperty,
                    new Binding { Path = new PropertyPath("Border.Value.BorderBrush"), Converter = _borderBrushConvertor });

                // A default thickness becomes 0.2, which draws a hairline when only the background
                // caused the border to be shown.
                RootBorder.BorderThickness = _ViewModel.BorderThickness.IsDefault()
                         ? new Thickness(0.2)
                         : _ViewModel.BorderThickness;
            }
            else
            {
                // Removing it and clearing the field means the next call that needs a border
                // builds a fresh Border.
                if (RootBorder != null)
                {
                    if (Children.Contains(RootBorder))
                    {
                        Children.Remove(RootBorder);
                    }
                    RootBorder = null;
                }
            }
        }
        /// <summary>
        /// Sets _isFocusedSelectionBorderVisible once the border is shown. The unfocused border is
        /// removed first, so at most one selection border is on screen.
        /// </summary>
        private void AddFocusedSelection()
        {
            if (_isFocusedSelectionBorderVisible)
            {
                return;
            }

            RemoveUnfocusedVisibleSelection();
            _focusedSelectionBorder = _focusedSelectionBorder ?? GetSelectionBorder(false);
            Children.Add(_focusedSelectionBorder);
            _isFocusedSelectionBorderVisible = true;
        }
        /// <summary>
        /// The flag and field are reset only if the border is actually a child. A border already
        /// removed some other way leaves _isFocusedSelectionBorderVisible set, and later calls to
        /// AddFocusedSelection do nothing.
        /// </summary>
        private void RemoveFocusedSelection()
        {
            if (_isFocusedSelectionBorderVisible)
            {
                if (Children.Contains(_focusedSelectionBorder))
                {
                    Children.Remove(_focusedSelectionBorder);
                    _isFocusedSelectionBorderVisible = false;
                    _focusedSelectionBorder = null;
                }
            }
        }
        /// <summary>
        /// Does nothing while either border is shown, so the focused border always wins over the
        /// unfocused one.
        /// </summary>
        private void AddUnfocusedVisibleSelection()
        {
            if (_isUnfocusedSelectionBorderVisible || _isFocusedSelectionBorderVisible)
            {
                return;
            }

            // The unfocused border is created with a background, unlike the focused one.
            _unfocusedSelectionBorder = _unfocusedSelectionBorder ?? GetSelectionBorder(true);
            Children.Add(_unfocusedSelectionBorder);
            _isUnfocusedSelectionBorderVisible = true;
        }
        private void RemoveUnfocusedVisibleSelection()
        {
            // Like RemoveFocusedSelection, this resets the flag only if the border is still a
            // child.
            if (_isUnfocusedSelectionBorderVisible)
            {
                if (Children.Contains(_unfocusedSelectionBorder))
                {
                    Children.Remove(_unfocusedSelectionBorder);
                    _isUnfocusedSelectionBorderVisible = false;
                    _unfocusedSelectionBorder = null;
                }
            }
        }
        /// <summary>
        /// Handlers are detached on unload so the view model does not keep this view alive, and
        /// attached again when the cell is loaded again.
        /// </summary>
        private void StatsTableCellView_Unloaded(object sender, RoutedEventArgs e)
        {
            // Assumes the cached view model and its Background are still non-null when the cell
            // unloads.
            _ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
            _ViewModel.Background.ValueChanged -= Background_ValueChanged;
        }

        // Detached first, so the first Loaded after OnInitialized does not subscribe twice.
        private void StatsTableCellView_Loaded(object sender, RoutedEventArgs e)
        {
            StatsTableCellView_Unloaded(sender, e);
            // Reattaches to the same cached view model, not to any new DataContext.
            _ViewModel.PropertyChanged += ViewModel_PropertyChanged;
            _ViewModel.Background.ValueChanged += Background_ValueChanged;
        }

        #endregion Private Methods
    }
}
