using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    // The rendered size of a view, given back to its view model by the view.
    public interface IActualSizeObserver
    {
        double ActualWidth { get; set; }

        double ActualHeight { get; set; }
    }

    // Follows a page item while it is moved or resized.
    public interface IDragObserver
    {
        void OnDragStarted();

        void OnDragDelta();

        void OnDragCompleted();
    }

    public interface IDragObserverViewModel
    {
    }

    public interface IFocusable<T>
    {
    }

    public interface IHasAlignment
    {
        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }
    }

    public interface IHasDisplayOptionsViewModel
    {
    }

    // Content whose text has a font: its style can be copied to other cells.
    public interface IHasFontOptionsViewModel
    {
    }

    public interface IHasTemplatableFontOptionsViewModel : IHasFontOptionsViewModel
    {
        TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions { get; }
    }

    public interface IHasIsDisplayOptionsHidden
    {
    }

    // A view model whose view takes the keyboard while it is selected.
    public interface IKeyboardScope
    {
    }

    // Content that holds stats of several filters.
    public interface IMultipleFiltersContainer
    {
    }

    public interface IMassCloneable
    {
        ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
    }

    // Content showing a saved entity.
    public interface IMultiEntityContainer
    {
        int EntityId { get; }
    }

    public interface IMultiEntityContainer<T> : IMultiEntityContainer
    {
    }

    // A drag source that hands on several objects; a drop target takes the first it accepts.
    public interface IMultipleDragSource
    {
        List<object> GetDragDatas();
    }
}
