/*
 * View model for one item placed on a stat page. It holds rounded bounds, display options, a
 * border and a single child content view model, and converts to and from a StatPageItem model. A
 * resize or move handle drives OnDragStarted, then any number of OnDragDelta calls, then
 * OnDragCompleted. The start opens an undo transaction and a drag observer. Each delta turns the
 * handle's position into a DeltaSize that Shift applies and records as an undo step. Other helpers
 * walk the parent chain to place the item relative to the root, clip it against its ancestors'
 * visible areas, and build a detached copy for mass cloning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageItemViewModel : ViewModelBase<StatPageItem>, IHasDisplayOptionsViewModel, ISelectable<StatPageItemViewModel>, ISelectable, IParent, IDragObserverViewModel, IMassCloneable, IHasIsDisplayOptionsHidden
    {
        public readonly UndoRedoManager UndoRedoManager;

        public event Action<StatPageItemViewModel> Selected;

        public event Action<StatPageItemViewModel> Unselected;

        /// <summary>
        /// Content is not rebuilt here; it is assigned through the Content setter. A null
        /// DisplayOptions in the model becomes a fresh default instance, so the view model always
        /// has one to bind to.
        /// </summary>
        public override void SetModel(StatPageItem model)
        {
            Bounds = new RectViewModel(model.Bounds.Rounded());

            DisplayOptions = new DisplayOptionsViewModel(model.DisplayOptions ?? new DisplayOptions());
            // The marker shows only when the options differ from the defaults. The Changed handler
            // below keeps it in step with later edits.
            IsDisplayOptionsMarkerShown = model.DisplayOptions != null && !model.DisplayOptions.IsDefault();
            DisplayOptions.Changed += delegate
            {
                IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault();
            };

            Border = new BorderOptionsViewModel(model.Border);
            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
        }

        public override StatPageItem GetModel(StatPageItem model)
        {
            // SetCloneToModel writes everything except Content. Content is added here from its own
            // view model, which must therefore be non-null.
            SetCloneToModel(model);

            model.Content = (ProtoObject) Content.GetModelBase();

            return model;
        }

        /// <summary>
        /// This mirrors SetModel: options equal to the defaults are stored as null, and the bounds
        /// are rounded again on the way out.
        /// </summary>
        private StatPageItem SetCloneToModel(StatPageItem clone)
        {
            clone.DisplayOptions = DisplayOptions.GetModel();
            if (clone.DisplayOptions.IsDefault())
                clone.DisplayOptions = null;

            clone.Bounds = Bounds.GetModel().Rounded();

            clone.Border = Border.GetModel();

            clone.IsDisplayOptionsHidden = IsDisplayOptionsHidden;

            return clone;
        }

        public System.Guid IdInPage { get; set; }

        private double minWidth;

        public double MinWidth
        {
            get => minWidth;
            set
            {
                minWidth = value;
                RaisePropertyChanged();
            }
        }

        private double minHeight;

        public double MinHeight
        {
            get => minHeight;
            set
            {
                minHeight = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// These are lower limits used only by the plain-move branch of OnDragDelta. A move must
        /// leave X and Y strictly greater than them.
        /// </summary>
        public double MinXPosition;
        public double MinYPosition;

        private RectViewModel bounds;

        public RectViewModel Bounds
        {
            get => bounds;
            set
            {
                bounds = value;
                RaisePropertyChanged();
            }
        }

        private DisplayOptionsViewModel displayOptions;

        public DisplayOptionsViewModel DisplayOptions
        {
            get => displayOptions;
            set
            {
                displayOptions = value;
                RaisePropertyChanged();
            }
        }

        private bool isDisplayOptionsHidden;

        public bool IsDisplayOptionsHidden
        {
            get => isDisplayOptionsHidden;
            set
            {
                isDisplayOptionsHidden = value;
                RaisePropertyChanged();
            }
        }

        private ViewModelBase content;

        public ViewModelBase Content
        {
            get => content;
            set
            {
                // Setting Parent first links the child into the tree, so FindParent lookups
                // starting from the content can reach this item.
                if (value != null)
                    value.Parent = this;

                content = value;
                RaisePropertyChanged();
            }
        }

        private bool isSelected;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                // The early return keeps repeated assignments of the same value from raising
                // Selected, Unselected or the editor notification again.
                if (isSelected == value)
                    return;

                isSelected = value;
                RaisePropertyChanged();

                if (value)
                {
                    Selected?.Invoke(this);
                    // The editor is found by walking up the parent chain, and it is given the
                    // Content rather than this wrapper. Nothing happens if no EditorViewModel is
                    // above.
                    ViewModelTreeHelper.FindParent<EditorViewModel>(this)?.OnItemInWorkingAreaSelected(Content);
                }
                else
                {
                    Unselected?.Invoke(this);
                }
            }
        }

        public void Select()
        {
            IsSelected = true;
        }

        private bool isEdgeResizingAllowed;

        public bool IsEdgeResizingAllowed
        {
            get => isEdgeResizingAllowed;
            set
            {
                isEdgeResizingAllowed = value;
                RaisePropertyChanged();
            }
        }

        private bool isDisplayOptionsMarkerShown;

        public bool IsDisplayOptionsMarkerShown
        {
            get => isDisplayOptionsMarkerShown;
            set
            {
                isDisplayOptionsMarkerShown = value;
                RaisePropertyChanged();
            }
        }

        private BorderOptionsViewModel border;

        public BorderOptionsViewModel Border
        {
            get => border;
            set
            {
                border = value;
                RaisePropertyChanged();
            }
        }

        public ICommand CopyPageItemCommand { get; set; }

        private void CopyItem()
        {
            // The clipboard-style buffer receives a one-element list holding this view model
            // itself, not a model copy.
            Common.Buffer.SetData(new List<StatPageItemViewModel> {this});
        }

        /// <summary>
        /// Bounds captured when a drag starts. IsBoundsNan records whether auto (NaN) size was
        /// replaced for the drag, so OnDragCompleted can restore it.
        /// </summary>
        protected Rect PreviewDragBounds;
        protected bool IsBoundsNan;
        public IDragObserver DragObserver;

        private UndoTransaction undoDragTransaction;

        /// <summary>
        /// This must run before OnDragDelta and OnDragCompleted, because both use the DragObserver
        /// created here and OnDragCompleted ends the undo transaction opened here.
        /// </summary>
        public virtual void OnDragStarted(double actualWidth, double actualHeight)
        {
            DragObserver = new StatPageItemDragObserver(this);
            DragObserver.OnDragStarted();

            PreviewDragBounds = Bounds.GetModel();

            // Если широта или высота пустуют, устанавливаем текущие значения.
            if (double.IsNaN(Bounds.Width) || double.IsNaN(Bounds.Height))
            {
                IsBoundsNan = true;

                Bounds.Width = actualWidth;
                Bounds.Height = actualHeight;
            }

            undoDragTransaction = new UndoTransaction("");
            UndoRedoManager.StartTransaction(undoDragTransaction);
        }

        public virtual void OnDragCompleted()
        {
            // Putting NaN back lets an auto-sized item stay auto-sized after a move, even though
            // it had real sizes during the drag.
            DragObserver.OnDragCompleted();

            if (IsBoundsNan)
            {
                Bounds.Width = double.NaN;
                Bounds.Height = double.NaN;
                IsBoundsNan = false;
            }

            UndoRedoManager.EndTransaction(undoDragTransaction);
        }

        /// <summary>
        /// The handle's alignment picks how the shift maps to X, Y, Width and Height. For example,
        /// a Left/Top handle dragged by (10, 5) moves X by +10 and Y by +5 and shrinks Width by 10
        /// and Height by 5, so the bottom-right corner stays put.
        /// </summary>
        public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            DeltaSize delta;
            {
                if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Top)
                {
                    delta = new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
                }
                else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
                {
                    delta = new DeltaSize(shiftX, 0, -shiftX, shiftY);
                }
                else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
                {
                    delta = new DeltaSize(0, shiftY, shiftX, -shiftY);
                }
                else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Bottom)
                {
                    delta = new DeltaSize(0, 0, shiftX, shiftY);
                }
                else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Center)
                {
                    // Edge handles reject a shift that would take the size below its minimum.
                    // Corners do not check here and rely on the clamp in Shift.
                    delta = null;
                    if (Bounds.Width - shiftX >= MinWidth)
                        delta = new DeltaSize(shiftX, 0, -shiftX, 0);
                }
                else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Top)
                {
                    delta = null;
                    if (Bounds.Height - shiftY >= MinHeight)
                        delta = new DeltaSize(0, shiftY, 0, -shiftY);
                }
                else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Bottom)
                {
                    delta = null;
                    if (Bounds.Height + shiftY >= MinHeight)
                        delta = new DeltaSize(0, 0, 0, shiftY);
                }
                else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Center)
                {
                    delta = null;
                    if (Bounds.Width + shiftX >= MinWidth)
                        delta = new DeltaSize(0, 0, shiftX, 0);
                }
                else
                {
                    // Any other combination, such as Center/Center or a Stretch alignment, is
                    // treated as a plain move that changes only the position.
                    delta = null;
                    var newX = Bounds.X + shiftX;
                    var newY = Bounds.Y + shiftY;

                    if (newX > MinXPosition && newY > MinYPosition)
                        delta = new DeltaSize(shiftX, shiftY, 0, 0);
                }
            }

            // A rejected delta leaves the bounds alone and does not notify the observer.
            if (delta != null && CanShift(delta))
            {
                Shift(delta);
                DragObserver.OnDragDelta();
            }
        }

        /// <summary>
        /// Derived classes can override this to veto a shift. The base class accepts every shift.
        /// </summary>
        public virtual bool CanShift(DeltaSize delta)
        {
            return true;
        }

        /// <summary>
        /// The current size is captured before the change so the undo step can refill an auto (NaN)
        /// size while it reverts.
        /// </summary>
        public virtual void Shift(DeltaSize delta)
        {
            var curWidth = Bounds.Width;
            var curheight = Bounds.Height;

            // The lambda captures the variables curWidth, curheight and delta, not their values.
            // Reassigning delta at the end of this method therefore changes what undo applies.
            // Undo fills a NaN dimension, shifts by the negated delta, then sets NaN back.
            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x =>
            {
                bool widthNaNSet = false, heightNaNSet = false;

                if (double.IsNaN(x.Bounds.Width))
                {
                    x.Bounds.Width = curWidth;
                    widthNaNSet = true;
                }

                if (double.IsNaN(x.Bounds.Height))
                {
                    x.Bounds.Height = curheight;
                    heightNaNSet = true;
                }

                x.Shift(delta.GetMultiplied(-1));

                if (widthNaNSet)
                    x.Bounds.Width = double.NaN;

                if (heightNaNSet)
                    x.Bounds.Height = double.NaN;
            }), this, "");

            Bounds.X += delta.X;
            Bounds.Y += delta.Y;
            Bounds.Width += delta.Width;
            Bounds.Height += delta.Height;

            // Corner drags skip the minimum checks in OnDragDelta and rely on this clamp. For
            // example, a width of 30 after the delta with MinWidth 40 becomes 40, and undo gives
            // back the width before the shift.
            Bounds.Width = Math.Max(Bounds.Width, MinWidth).RoundDeviation();
            Bounds.Height = Math.Max(Bounds.Height, MinHeight).RoundDeviation();

            // Position is rounded after the size, so all four values are rounded whichever way the
            // delta went.
            Bounds.X = Bounds.X.RoundDeviation();
            Bounds.Y = Bounds.Y.RoundDeviation();

            // The undo step reverts the size change made, which the clamp may have cut short.
            if (!double.IsNaN(curWidth) && !double.IsNaN(curheight))
                delta = new DeltaSize(delta.X, delta.Y, Bounds.Width - curWidth, Bounds.Height - curheight);
        }

        /// <summary>
        /// The current state is captured through Bounds.GetModel(bounds) before the new rectangle
        /// is applied. Undo calls SetBounds with that captured rectangle.
        /// </summary>
        public void SetBounds(Rect bounds)
        {
            var boundsBuf = Bounds.GetModel(bounds);

            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x => x.SetBounds(boundsBuf)), this, "SetBounds");

            Bounds.SetModel(bounds);
        }

        public IEnumerable<object> GetChildren()
        {
            yield return Content;
        }

        /// <summary>
        /// A popup reports its own non-working-area thickness. Any other content gets a fixed 2 on
        /// every side, which matches the +2 offset used in GetBoundsRelativeToRoot.
        /// </summary>
        public Thickness GetGapBetweenContent()
        {
            if (Content is PopupViewModel)
                return Content.Cast<PopupViewModel>().GetNonWorkingAreaThickness();

            return new Thickness(2);
        }

        /// <summary>
        /// Bounds are relative to the direct container. Each ancestor item adds its X and Y plus
        /// the 2-unit gap, and each popup adds its left and top non-working thickness. The walk
        /// stops at a null parent or at a parent that is not IHasParent.
        /// </summary>
        public Rect GetBoundsRelativeToRoot()
        {
            var rect = Bounds.GetModel();

            object curParent = Parent;

            while (true)
            {
                if (curParent == null)
                    break;

                if (curParent is StatPageItemViewModel parent)
                {
                    var parentBounds = parent.Bounds;
                    rect = rect.Shift(parentBounds.X + 2, parentBounds.Y + 2); // 2 - расстояние между PopupViewModel и содержимым StatPageItemViewModel
                }

                if (curParent is PopupViewModel popup)
                {
                    var thickness = popup.GetNonWorkingAreaThickness();
                    rect = rect.Shift(thickness.Left, thickness.Top);
                }

                if (curParent is IHasParent hasParent)
                    curParent = hasParent.Parent;
                else
                    curParent = null;
            }

            return rect;
        }

        /// <summary>
        /// The position comes from the unclipped root-relative bounds, while the size comes from
        /// the clipped visible bounds. A fully hidden item yields a default rectangle.
        /// </summary>
        public Rect GetVisibleBoundsRelativeToRoot()
        {
            var boundsRelativeToRoot = GetBoundsRelativeToRoot();

            var visibleBounds = GetVisibleBounds();

            if (visibleBounds.IsDefault())
                return default(Rect);

            return new Rect(boundsRelativeToRoot.X, boundsRelativeToRoot.Y, visibleBounds.Width, visibleBounds.Height);
        }

        /// <summary>
        /// This recurses up through item ancestors, clipping the size to what fits inside each
        /// parent's visible area. For example, with a parent visible width of 100, X 80 and Width
        /// 50, the visible width is min(50, 100 - 80) = 20. A zero or negative result on either
        /// axis returns a default rectangle.
        /// </summary>
        public Rect GetVisibleBounds()
        {
            var parentItem = ViewModelTreeHelper.FindParent<StatPageItemViewModel>(this);

            if (parentItem == null)
                return Bounds.GetModel();

            var parentVisibleBounds = parentItem.GetVisibleBounds();

            var width = Math.Min(Bounds.Width, parentVisibleBounds.Width - Bounds.X);
            var height = Math.Min(Bounds.Height, parentVisibleBounds.Height - Bounds.Y);

            if (height > 0 && width > 0)
            {
                return new Rect(Bounds.X, Bounds.Y, width, height);
            }

            return default(Rect);
        }

        /// <summary>
        /// A default Rect equals new Rect(), so this is false exactly when GetVisibleBounds found
        /// nothing visible.
        /// </summary>
        public bool HasVisibleBounds()
        {
            return GetVisibleBounds() != new Rect();
        }

        /// <summary>
        /// Content is cloned in one of three ways. Mass-cloneable content clones itself with no
        /// parent. Filter-bearing content is prototype-cloned and then pointed at a cloned filter
        /// when its filter exists. Anything else is prototype-cloned as is.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            ViewModelBase createdContentViewModel;
            if (Content is IMassCloneable massCloneable)
            {
                createdContentViewModel = massCloneable.MassClone(dialogResult, null, massCloneHelper);
            }
            else if (Content is IFilterContainer filterContainer)
            {
                createdContentViewModel = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager);
                var filter = MultyEntityExtensions.GetFilter(((IFilterContainer) createdContentViewModel).FilterId);
                if (filter != null)
                    ((IFilterContainer) createdContentViewModel).FilterId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
            }
            else
            {
                createdContentViewModel = EditorFactory.GetViewModel(Content.GetModelBase().CloneByProto(), UndoRedoManager);
            }

            // The item's own settings are written into a fresh StatPageItem, without Content, and
            // then prototype-cloned. The cloned content view model is supplied separately to the
            // constructor.
            var thisModelClone = SetCloneToModel(new StatPageItem()).CloneByProto();

            // Display options are changed only when both dialog flags are set.
            // GetOrCreateDisplayOptions supplies an options object when the clone stored null for
            // defaults.
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
                massCloneHelper.SetDisplayOptions(thisModelClone.GetOrCreateDisplayOptions(), dialogResult);

            return new StatPageItemViewModel(thisModelClone, createdContentViewModel, UndoRedoManager, parent);
        }
    }
}
