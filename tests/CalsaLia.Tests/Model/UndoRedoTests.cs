using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace CalsaLia.Tests.Model
{
    public class UndoRedoTests
    {
        [Fact]
        public void EditsUndoAndRedoAndATransactionIsOneStep()
        {
            var undo = new UndoRedoManager();
            var range = new RangeViewModel(new Range(1, 10), null, undo);

            using (new UndoTransaction(undo, "both bounds"))
            {
                range.Left = 2;
                range.Right = 5;
            }
            range.Left = 3;

            undo.Undo();
            Assert.Equal(new Range(2, 5), range.GetModel());
            undo.Undo();
            Assert.Equal(new Range(1, 10), range.GetModel());
            Assert.False(undo.CanUndo);

            undo.Redo();
            Assert.Equal(new Range(2, 5), range.GetModel());
            undo.Redo();
            Assert.Equal(new Range(3, 5), range.GetModel());
            Assert.False(undo.CanRedo);

            // A new edit drops what was undone.
            undo.Undo();
            range.Right = 7;
            Assert.False(undo.CanRedo);
            undo.Undo();
            Assert.Equal(new Range(2, 5), range.GetModel());
        }
    }
}
