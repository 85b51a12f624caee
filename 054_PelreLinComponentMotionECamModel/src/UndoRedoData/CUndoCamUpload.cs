/*
 * Undo entry that restores a cam's control-point list and slave position range. The constructor
 * snapshots the current list and the slave maximum and minimum. UndoAction swaps that snapshot
 * with the live state, so each call toggles between the two states. After each swap the axis
 * callback runs and the application is told that the cam's content changed.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.CommunicationStruct;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.UndoRedoData
{
    public class CUndoCamUpload : ICUndoData
    {
        private ECamData _camData;
        private NodeControlPointManager _manager;
        private double _slaveMax;
        private double _slaveMin;
        private Action _updateAxis;
        private List<NodeControlPoint> _TmpNodeControlPointList = new List<NodeControlPoint>();

        public CUndoCamUpload(ECamData camdata, Action updateAction)
        {
            _camData = camdata;
            _manager = _camData.ControlPointManager;
            _updateAxis = updateAction;
            _TmpNodeControlPointList.AddRange(_camData.ControlPointManager.NodeControlPointList);

            _slaveMax = camdata.MaxSlavePosition;
            _slaveMin = camdata.MinSlavePosition;
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Because the swap is symmetric, Redo just swaps again: the first call restores the
        /// snapshot, and the next brings back the state that was replaced.
        /// </summary>
        public void RedoAction()
        {
            UndoAction();
        }

        public void UndoAction()
        {
            // The live values are kept so they can become the new snapshot. For example, with a
            // stored max of 100 and a live max of 200, Undo sets the cam to 100 and stores 200,
            // and Redo restores 200.
            double tmpSlaveMax = _camData.MaxSlavePosition;
            double tmpSlaveMin = _camData.MinSlavePosition;
            
            List<NodeControlPoint> Tmp = new List<NodeControlPoint>();
            Tmp.AddRange(_camData.ControlPointManager.NodeControlPointList);
            _camData.MaxSlavePosition = _slaveMax;
            _camData.MinSlavePosition = _slaveMin;
            _slaveMax = tmpSlaveMax;
            _slaveMin = tmpSlaveMin;

            // List-change events are switched off while the list is cleared and refilled, so
            // listeners get no per-node events. ResetBindings then raises a single reset.
            _camData.ControlPointManager.NodeControlPointList.RaiseListChangedEvents = false;
            _camData.ControlPointManager.NodeControlPointList.Clear();

            foreach (NodeControlPoint node in _TmpNodeControlPointList)
            {
                _camData.ControlPointManager.NodeControlPointList.Add(node);
            }

            _camData.ControlPointManager.NodeControlPointList.RaiseListChangedEvents = true;
            _camData.ControlPointManager.NodeControlPointList.ResetBindings();

            _TmpNodeControlPointList.Clear();
            _TmpNodeControlPointList.AddRange(Tmp);
            // The callback runs only after the list and range are fully swapped, and a null
            // callback is skipped.
            _updateAxis?.Invoke();

            // 通知Application
            (_camData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(
                new ECamDataContentChanged(_camData));
        }
    }
}
