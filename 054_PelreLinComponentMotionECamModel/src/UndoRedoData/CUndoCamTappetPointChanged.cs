/*
 * Reverses an edit of one tappet point: its master and slave position and its two pass-direction
 * settings. Undo and Redo run the same swap. It writes the stored values onto the point and keeps
 * the values the point held, so each call toggles between them. The values are set directly on the
 * point's properties rather than through a manager, and no change notice is sent.
 */
using PelreLin.Component.Common.Utils;
using static PelreLin.Component.Motion.ECam.Model.TappetPoint.TappetTypeCollection;
using System;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    //this action is revert.
    public class CUndoCamTappetPointChanged : ICUndoData, IDisposable
    {
        private NodeTappetData CurrentTappetPointPtr;
        private double TmpMasterPosition;
        private double TmpSlavePosition;
        private ECamTappetPassPositiveDirection TmpPassInPositiveDirectionReally;
        private ECamTappetPassNegativeDirection TmpPassInNegativeDirectionReally;
        public CUndoCamTappetPointChanged(NodeTappetData tpNode)
        {
            // A null point leaves the record empty, and RedoAction then returns without doing
            // anything.
            if (tpNode == null)
            {
                return;
            }
            this.CurrentTappetPointPtr = tpNode;
            TmpMasterPosition = CurrentTappetPointPtr.MasterPositionReally;
            TmpSlavePosition = CurrentTappetPointPtr.SlavePositionReally;
            TmpPassInPositiveDirectionReally = CurrentTappetPointPtr.PassInPositiveDirectionReally;
            TmpPassInNegativeDirectionReally = CurrentTappetPointPtr.PassInNegativeDirectionReally;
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
            // All four current values are read before any is written, so the writes below cannot
            // lose them. Example: the record holds master 30 and the point now sits at 45. This
            // call sets 30 and stores 45, and the next call sets 45 again.
            double curMasterPos = CurrentTappetPointPtr.MasterPositionReally;
            double curSlavePos = CurrentTappetPointPtr.SlavePositionReally;
            ECamTappetPassPositiveDirection curPassInPositiveDirectionReally = CurrentTappetPointPtr.PassInPositiveDirectionReally;
            ECamTappetPassNegativeDirection curPassInNegativeDirectionReally = CurrentTappetPointPtr.PassInNegativeDirectionReally;

            //Swap its position
            CurrentTappetPointPtr.MasterPositionReally = TmpMasterPosition;
            CurrentTappetPointPtr.SlavePositionReally = TmpSlavePosition;
            CurrentTappetPointPtr.PassInPositiveDirectionReally = TmpPassInPositiveDirectionReally;
            CurrentTappetPointPtr.PassInNegativeDirectionReally = TmpPassInNegativeDirectionReally;
            //Save its position for later use
            TmpMasterPosition = curMasterPos;
            TmpSlavePosition = curSlavePos;
            TmpPassInPositiveDirectionReally = curPassInPositiveDirectionReally;
            TmpPassInNegativeDirectionReally = curPassInNegativeDirectionReally;
        }

        public void UndoAction()
        {
            (this as ICUndoData).RedoAction();
        }
    }
}
