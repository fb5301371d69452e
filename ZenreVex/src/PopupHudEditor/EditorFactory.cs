/*
 * Picks the editor view model for a content object by its runtime type; anything not matched goes
 * to ProtoObjectViewModel.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    // The editor of each kind of content.
    public static class EditorFactory
    {
        public static ViewModelBase GetViewModel<T>(T model, UndoRedoManager undo, object parent = null)
        {
            // The cases are tried in order, so a type matching two cases gets the first one, and a
            // case for a subclass must come before any case for its base.
            switch (model)
            {
                case StatsTable table:
                    return new StatsTableViewModel(table, undo, parent);
                case TextCellContent text:
                    return new TextCellContentViewModel(text, undo, parent, true);
                case StatCellContent<Filter> filter:
                    return new FilterCellContentViewModel(filter, undo, parent);
                case StatCellContent<ExpressionStat> expressionStat:
                    return new ExpressionStatCellContentViewModel(expressionStat, undo, parent);
                case BadgeCellContent badge:
                    return new BadgeCellContentViewModel(badge, true, parent);
                case HandsCounterCellContent handsCounter:
                    return new HandsCounterCellContentViewModel(handsCounter, parent);
                default:
                    // The cast throws InvalidCastException when the model is not a ProtoObject.
                    return new ProtoObjectViewModel((ProtoObject)(object)model, true, parent);
            }
        }
    }
}
