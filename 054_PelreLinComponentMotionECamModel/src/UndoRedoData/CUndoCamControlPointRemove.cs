/*
 * Undo record for removing one control point. Redo removes the point through its manager, and Undo
 * reinserts it at the index it had. Dispose disposes the point only when the last step left it
 * removed.
 */
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamControlPointRemove : ICUndoData, IDisposable
    {
        private NodeControlPoint CurrentControlPointPtr;
        private int InsertPosition;
        /// <summary>
        /// This starts as false, so a record disposed before any Redo leaves the point alone. Redo
        /// sets it to true and Undo clears it.
        /// </summary>
        private bool NeedKillNode;
        public CUndoCamControlPointRemove(int posIndex, NodeControlPoint nodeCp)
        {
            this.CurrentControlPointPtr = nodeCp;
            this.InsertPosition = posIndex;
        }
        public void Dispose()
        {
            if (NeedKillNode && CurrentControlPointPtr != null)
            {
                CurrentControlPointPtr.Dispose();
            }
        }

        public void RedoAction()
        {
            this.CurrentControlPointPtr.SuperManager?.RemoveNodeControlPoint(
                this.CurrentControlPointPtr);
            NeedKillNode = true;
        }
        public void UndoAction()
        {
            this.CurrentControlPointPtr.SuperManager?.InsertNodeControlPointAt(
                this.InsertPosition,
                this.CurrentControlPointPtr);
            NeedKillNode = false;
        }

    }
}
