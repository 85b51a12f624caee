/*
 * Records one control point's position so that a move can be reversed. Undo and Redo run the same
 * swap: the point moves to the stored master/slave position and the position it left is kept, so
 * each call toggles between the two. After every swap the application is told that the point
 * moved.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model
{
    public class CUndoCamControlPointMove : ICUndoData, IDisposable
    {
        private ECamData _ECamData;
        private NodeControlPoint CurrentControlPointPtr;
        /// <summary>
        /// These are the master (X) and slave (Y) values that the next swap moves the point to.
        /// Each swap replaces them with the values the point held before that swap.
        /// </summary>
        private double MasterPosition;
        private double SlavePosition;
        public CUndoCamControlPointMove(ECamData camData, NodeControlPoint nodeCp)
        {
            // If either argument is null, every field stays empty, and RedoAction then does
            // nothing because the point is null.
            if (nodeCp == null || camData == null)
            {
                return;
            }
            _ECamData = camData;
            CurrentControlPointPtr = nodeCp;
            MasterPosition = CurrentControlPointPtr.MasterPositionReally;
            SlavePosition = CurrentControlPointPtr.SlavePositionReally;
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
            double curMasterPos = CurrentControlPointPtr.MasterPositionReally;
            double curSlavePos = CurrentControlPointPtr.SlavePositionReally;
            // Example: the record was made at (10, 5) and the point now sits at (20, 8). This call
            // moves the point to (10, 5) and stores (20, 8), so the next call moves it back to
            // (20, 8).
            CurrentControlPointPtr.SuperManager?.MoveTo(CurrentControlPointPtr, new Vector(MasterPosition, SlavePosition));
            MasterPosition = curMasterPos;
            SlavePosition = curSlavePos;
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamControlPointMoved(_ECamData, new List<NodeControlPoint>() { CurrentControlPointPtr }));
        }

        public void UndoAction()
        {
            (this as ICUndoData).RedoAction();
        }
    }
}
