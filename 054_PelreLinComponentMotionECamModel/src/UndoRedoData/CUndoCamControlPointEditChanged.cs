/*
 * Records every editable value of one control point so that an edit can be reversed: master and
 * slave position, slave velocity, acceleration and jerk, symmetry, curve info and resolution. Undo
 * and Redo run the same swap. It writes the stored values onto the point and keeps the values the
 * point held before, so each call toggles between the edited and the unedited state. Unlike the
 * move record, this class sends no data-changed notice.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using System;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    //this action is revert.
    public class CUndoCamControlPointEditChanged : ICUndoData, IDisposable
    {
        private NodeControlPoint CurrentControlPointPtr;
        private double TmpMasterPosition;
        private double TmpSlavePosition;
        private double TmpSlaveVelocity;
        private double TmpSlaveAcceleration;
        private double TmpSlaveJerk;
        private double TmpSymmetry;
        private CurveInfo TmpCurveInfo;
        private int TmpResolution;
        /// <summary>
        /// A null point leaves the record empty, and RedoAction then returns without doing
        /// anything.
        /// </summary>
        public CUndoCamControlPointEditChanged(NodeControlPoint nodeCp)
        {
            if (nodeCp == null)
            {
                return;
            }
            CurrentControlPointPtr = nodeCp;
            TmpMasterPosition = CurrentControlPointPtr.MasterPositionReally;
            TmpSlavePosition = CurrentControlPointPtr.SlavePositionReally;
            TmpSlaveVelocity = CurrentControlPointPtr.SlaveVelocityReally;
            TmpSlaveAcceleration = CurrentControlPointPtr.SlaveAccelerationReally;
            TmpSlaveJerk = CurrentControlPointPtr.SlaveJerkReally;
            TmpSymmetry = CurrentControlPointPtr.SymmetryReally;
            TmpCurveInfo = CurrentControlPointPtr.CurveInfoReally;
            TmpResolution = CurrentControlPointPtr.ResolutionReally;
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
            // Every current value is read before any value is written. Otherwise the writes below
            // would overwrite what the next swap needs to put back.
            double curMasterPos = CurrentControlPointPtr.MasterPositionReally;
            double curSlavePos = CurrentControlPointPtr.SlavePositionReally;
            double curSlaveVelocity = CurrentControlPointPtr.SlaveVelocityReally;
            double curSlaveAcceleration = CurrentControlPointPtr.SlaveAccelerationReally;
            int curResolution = CurrentControlPointPtr.ResolutionReally;
            CurveInfo curCurveInfo = CurrentControlPointPtr.CurveInfoReally;
            double curSlaveJerk = CurrentControlPointPtr.SlaveJerkReally;
            double curSymmetry = CurrentControlPointPtr.SymmetryReally;
            NodeControlPointManager ctrlPtsMgr = CurrentControlPointPtr.SuperManager;

            //Swap its position
            CurrentControlPointPtr.SlaveVelocityReally = TmpSlaveVelocity;
            CurrentControlPointPtr.SlaveAccelerationReally = TmpSlaveAcceleration;

            CurrentControlPointPtr.CurveInfoReally = TmpCurveInfo;
            CurrentControlPointPtr.ResolutionReally = TmpResolution;

            CurrentControlPointPtr.SlaveJerkReally = TmpSlaveJerk;
            CurrentControlPointPtr.SymmetryReally = TmpSymmetry;
            // The position is restored last, through the manager's MoveTo, so the other values are
            // already back on the point when it moves.
            ctrlPtsMgr.MoveTo(CurrentControlPointPtr, new System.Windows.Vector(TmpMasterPosition, TmpSlavePosition));
            //Save its position for later use
            TmpMasterPosition = curMasterPos;
            TmpSlavePosition = curSlavePos;
            TmpSlaveVelocity = curSlaveVelocity;
            TmpSlaveAcceleration = curSlaveAcceleration;

            TmpResolution = curResolution;
            TmpCurveInfo = curCurveInfo;

            TmpSlaveJerk = curSlaveJerk;
            TmpSymmetry = curSymmetry;
        }

        public void UndoAction()
        {
            (this as ICUndoData).RedoAction();
        }
    }
}
