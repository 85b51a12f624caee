/*
 * Records one tappet point's position so that a move can be reversed. Undo and Redo run the same
 * swap: the point goes to the stored master/slave position through its SuperManager, the position
 * it left is kept, and the application is then told that the tappet point moved.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using System;
using System.Collections.Generic;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model
{
    public class CUndoCamTappetPointMove : ICUndoData, IDisposable
    {
        private ECamData _ECamData;
        private NodeTappetData CurrentTappetPointPtr;
        /// <summary>
        /// These are the master (X) and slave (Y) values that the next swap applies. Each swap
        /// replaces them with the values the point held just before.
        /// </summary>
        private double MasterPosition;
        private double SlavePosition;
        public CUndoCamTappetPointMove(ECamData camData, NodeTappetData tpNode)
        {
            // If either argument is null, the record stays empty, and RedoAction returns at once.
            if (tpNode == null || camData == null)
            {
                return;
            }
            _ECamData = camData;
            CurrentTappetPointPtr = tpNode;
            MasterPosition = CurrentTappetPointPtr.MasterPositionReally;
            SlavePosition = CurrentTappetPointPtr.SlavePositionReally;
        }

        public void Dispose()
        {
        }

        public void RedoAction()
        {
            if (CurrentTappetPointPtr == null)
            {
                return;
            }
            double curMasterPos = CurrentTappetPointPtr.MasterPositionReally;
            double curSlavePos = CurrentTappetPointPtr.SlavePositionReally;
            // Example: the record was made at (90, 2) and the point is now at (120, 3). This call
            // moves the point to (90, 2) and stores (120, 3) for the following call.
            CurrentTappetPointPtr.SuperManager.MoveTo(CurrentTappetPointPtr, new System.Windows.Vector(MasterPosition, SlavePosition));
            MasterPosition = curMasterPos;
            SlavePosition = curSlavePos;
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamTappetPointMoved(_ECamData, new List<NodeTappetData>() { CurrentTappetPointPtr }));
        }

        public void UndoAction()
        {
            (this as ICUndoData).RedoAction();
        }
    }
}
