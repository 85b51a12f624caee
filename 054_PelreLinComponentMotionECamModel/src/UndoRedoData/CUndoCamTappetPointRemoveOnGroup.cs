/*
 * Undo entry for removing a tappet point from a group. The group is captured from the point at
 * construction, and both Redo and Undo go through that captured group rather than the point's
 * current SuperManager. Ownership of the point moves between the entry and the group as in the
 * plain remove entry.
 */
using PelreLin.Component.Common.Utils;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamTappetPointRemoveOnGroup : ICUndoData
    {
        private NodeTappetData CurrentTappetPointPtr;
        private NodeTappetDataGroup CurrentTappetGroupPtr;
        private int RemovePosition;
        private bool NeedKillNode = false;
        public CUndoCamTappetPointRemoveOnGroup(int position, NodeTappetData nodeTp)
        {
            CurrentTappetGroupPtr = nodeTp.SuperManager;
            CurrentTappetPointPtr = nodeTp;
            RemovePosition = position;
        }
        public void Dispose()
        {
            // Once the point is removed, disposing this entry drops the reference to the captured
            // group and disposes the point.
            if (NeedKillNode && CurrentTappetGroupPtr != null)
                CurrentTappetGroupPtr = null;
            if (NeedKillNode && CurrentTappetPointPtr != null)
                CurrentTappetPointPtr.Dispose();
        }
        /// <summary>
        /// Redo and Undo both dereference the captured group, and Dispose in the removed state
        /// nulls it, so the entry must not be replayed after it is disposed.
        /// </summary>
        public void RedoAction()
        {
            CurrentTappetGroupPtr.RemoveNodeTappetData(CurrentTappetPointPtr);
            NeedKillNode = true;
        }

        public void UndoAction()
        {
            CurrentTappetGroupPtr.InsertNodeTappetDataAt(RemovePosition, CurrentTappetPointPtr);
            NeedKillNode = false;
        }
    }
}
