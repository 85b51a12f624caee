/*
 * Reverses a change to one control point's slave velocity. Undo and Redo share one swap: it sets
 * the stored velocity through the manager and keeps the velocity the point had.
 */
using PelreLin.Component.Common.Utils;
using System;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    //this action is revert.
    public class CUndoCamControlPointVelocityChanged : ICUndoData, IDisposable
    {
        private NodeControlPoint CurrentControlPointPtr;
        private double SlaveVelocity;
        public CUndoCamControlPointVelocityChanged(NodeControlPoint nodeCp)
        {
            if (nodeCp == null)
            {
                return;
            }
            this.CurrentControlPointPtr = nodeCp;
            SlaveVelocity = CurrentControlPointPtr.SlaveVelocityReally;
        }
        public void Dispose()
        {
        }
        public void RedoAction()
        {
            if (CurrentControlPointPtr == null)
            {
                return;
            }
            double curSlaveVelocity = CurrentControlPointPtr.SlaveVelocityReally;
            // Example: the record holds 5 and the point is now at 7. This call sets 5 and stores
            // 7, so the next call restores 7.
            CurrentControlPointPtr.SuperManager.SetNodeControlPointVelocity(CurrentControlPointPtr, SlaveVelocity);
            SlaveVelocity = curSlaveVelocity;
        }

        public void UndoAction()
        {
            (this as ICUndoData).RedoAction();
        }
    }
}
