/*
 * Undo entry for removing one tappet point. Redo removes it and marks the point as owned by the
 * entry, Undo puts it back at the recorded position and clears that mark, and Dispose destroys the
 * point only while it is in the removed state.
 */
using PelreLin.Component.Common.Utils;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamTappetPointRemove : ICUndoData
    {
        private NodeTappetData CurrentTappetPointPtr;
        private int RemovePosition;
        private bool NeedKillNode = false;
        public CUndoCamTappetPointRemove(int position, NodeTappetData nodeTp)
        {
            CurrentTappetPointPtr = nodeTp;
            RemovePosition = position;
        }
        public void Dispose()
        {
            if (NeedKillNode && CurrentTappetPointPtr != null)
                CurrentTappetPointPtr.Dispose();
        }
        public void RedoAction()
        {
            // The manager is read from the point at call time, not captured when the entry is
            // built.
            CurrentTappetPointPtr.SuperManager.RemoveNodeTappetData(CurrentTappetPointPtr);
            NeedKillNode = true;
        }

        public void UndoAction()
        {
            CurrentTappetPointPtr.SuperManager.InsertNodeTappetDataAt(RemovePosition, CurrentTappetPointPtr);
            NeedKillNode = false;
        }
    }
}
