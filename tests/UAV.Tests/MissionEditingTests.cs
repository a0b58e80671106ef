using UAV;
using Xunit;
using static UAV.OperationHistory;

namespace UAV.Tests
{
    public class MissionEditingTests
    {
        [Fact]
        public void NewEditAfterUndoDropsTheRedoTail()
        {
            var h = new OperationHistory();
            h.addHistoryItem(OperationObject.Waypoint, OperationType.CHANGE, 1, 2);
            h.addHistoryItem(OperationObject.Waypoint, OperationType.CHANGE, 2, 3);
            Assert.Equal(3, h.Undo().newHistory);
            // A new edit after an Undo discards the undone step, so Redo has nothing left to
            // return.
            h.addHistoryItem(OperationObject.StartPoint, OperationType.CHANGE, 2, 9);
            Assert.Null(h.Redo());
            Assert.Equal(9, h.Undo().newHistory);
            Assert.Equal(2, h.Undo().newHistory);
            Assert.Null(h.Undo());
            // With both steps undone, Redo starts again from the oldest one.
            Assert.Equal(2, h.Redo().newHistory);
        }
    }
}
