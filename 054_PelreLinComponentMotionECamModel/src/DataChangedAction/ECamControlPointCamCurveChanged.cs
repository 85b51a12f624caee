/*
 * Packages the cam-curve-changed change type with the control points the change affects. Only code
 * in the same assembly can create it, because the constructor is internal.
 */
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction {

    public class ECamControlPointCamCurveChanged : ECamDataChangeAction {
        private IEnumerable<NodeControlPoint> _NodeCpList;

        internal ECamControlPointCamCurveChanged(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList)
            : base(camData) {
            _Action = ECamActionType.ControlPointCamCurveChanged;
            _NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Returns the same enumerable reference passed to the constructor.
        /// </summary>
        public IEnumerable<NodeControlPoint> GetControlPointList() {
            return _NodeCpList;
        }
    }
}
