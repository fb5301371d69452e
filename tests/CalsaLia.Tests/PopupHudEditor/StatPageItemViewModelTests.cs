/*
 * Tests how a stat page item's bounds move and resize through an UndoRedoManager. Shifts between
 * OnDragStarted and OnDragCompleted form one undo step, and a resize cut by MinWidth undoes to the
 * size before. An item whose NaN width and height leave it sized by its content stays that way
 * through a drag.
 */
using System.Windows;
using Xunit;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;

namespace CalsaLia.Tests.PopupHudEditor
{
    public class StatPageItemViewModelTests
    {
        private static StatPageItemViewModel NewItem(Rect bounds, UndoRedoManager undo)
        {
            var content = new StatCellContent<Filter> { EntityId = 1 };
            return new StatPageItemViewModel(new StatPageItem { Bounds = bounds, Content = content }, new ProtoObjectViewModel(content, true, null), undo, null);
        }

        [Fact]
        public void ADragIsUndoneInOneStepAndRedone()
        {
            var undo = new UndoRedoManager();
            var item = NewItem(new Rect(10, 10, 50, 30), undo);

            item.OnDragStarted(50, 30);
            item.Shift(new DeltaSize(5, 0, 0, 0));
            item.Shift(new DeltaSize(5, 2, 0, 0));
            item.Shift(new DeltaSize(0, 0, 10, 5));
            item.OnDragCompleted();
            // The shifts add up: X is 10+5+5=20, Y is 10+2=12, width is 50+10=60 and height is
            // 30+5=35.
            Assert.Equal(new Rect(20, 12, 60, 35), item.Bounds.GetModel());

            undo.Undo();
            Assert.Equal(new Rect(10, 10, 50, 30), item.Bounds.GetModel());
            // One undo removes all three shifts, leaving nothing further to undo.
            Assert.False(undo.CanUndo);
            undo.Redo();
            item.IsDisplayOptionsHidden = true;
            Assert.Equal((new Rect(20, 12, 60, 35), true), (item.GetModel().Bounds, item.GetModel().IsDisplayOptionsHidden));
        }

        [Fact]
        public void UndoOfAResizeCutByTheMinimumGivesBackTheSizeBefore()
        {
            var undo = new UndoRedoManager();
            var item = NewItem(new Rect(0, 0, 50, 30), undo);
            item.MinWidth = 40;

            item.Shift(new DeltaSize(0, 0, -20, 0));
            // A width of 30 is raised to MinWidth 40, and undo still returns the 50 held before.
            Assert.Equal(40, item.Bounds.Width);

            undo.Undo();
            Assert.Equal(50, item.Bounds.Width);
        }

        [Fact]
        public void AnItemSizedByItsContentKeepsASizeSetAfterADrag()
        {
            var undo = new UndoRedoManager();
            var item = NewItem(new Rect(10, 10, double.NaN, double.NaN), undo);

            item.OnDragStarted(60, 20);
            item.Shift(new DeltaSize(5, 5, 0, 0));
            item.OnDragCompleted();
            // Content sizing survives the drag: X moves by 5 while the width stays NaN.
            Assert.True(double.IsNaN(item.Bounds.Width));
            Assert.Equal(15, item.Bounds.X);

            item.SetBounds(new Rect(15, 15, 80, 20));
            item.OnDragStarted(80, 20);
            item.OnDragCompleted();
            Assert.Equal(80, item.Bounds.Width);

            // After the bounds are set explicitly, a drag keeps width 80, and one undo brings back
            // the content-driven NaN width.
            undo.Undo();
            Assert.True(double.IsNaN(item.Bounds.Width));
        }
    }
}
