/*
 * Works like the plain tappet point insert record, except that the group is read from the point's
 * SuperManager once, at construction. That same group is then used for every later Redo and Undo,
 * so the point always returns to it at the recorded index.
 */
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamTappetPointInsertOnGroup : ICUndoData, IDisposable
    {
        private NodeTappetData CurrentTappetPointPtr;
        private NodeTappetDataGroup CurrentTappetGroupPtr;
        private int AddPosition;
        /// <summary>
        /// This is true only after Undo has taken the point out of the group, and Redo clears it.
        /// </summary>
        private bool NeedKillNode;
        public CUndoCamTappetPointInsertOnGroup(int position, NodeTappetData nodeTp)
        {
            this.CurrentTappetGroupPtr = nodeTp.SuperManager;
            this.CurrentTappetPointPtr = nodeTp;
            this.AddPosition = position;
        }


        public void Dispose()
        {
            // While the step is undone, Dispose only drops the reference to the group and
            // disposes the removed point.
            if (NeedKillNode && CurrentTappetGroupPtr != null)
            {
                CurrentTappetGroupPtr = null;
            }
            if (NeedKillNode && CurrentTappetPointPtr != null)
            {
                CurrentTappetPointPtr.Dispose();
            }
        }

        public void RedoAction()
        {
            // This uses the group captured at construction, not the point's current SuperManager.
            this.CurrentTappetGroupPtr.InsertNodeTappetDataAt(
                this.AddPosition,
                this.CurrentTappetPointPtr);

            NeedKillNode = false;
        }
        public void UndoAction()
        {
            this.CurrentTappetGroupPtr.RemoveNodeTappetData(
                this.CurrentTappetPointPtr);
            NeedKillNode = true;
        }

    }
}
