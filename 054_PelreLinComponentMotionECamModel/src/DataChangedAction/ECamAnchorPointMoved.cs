/*
 * Packages the anchor-point-moved change type with the control points handed to the constructor,
 * so a listener can read them back.
 */
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction {

    public class ECamAnchorPointMoved : ECamDataChangeAction {
        private IEnumerable<NodeControlPoint> _NodeCpList;

        public ECamAnchorPointMoved(IECamData camData, IEnumerable<NodeControlPoint> nodeCpList) : base(camData) {
            _Action = ECamActionType.AnchorPointMoved;
            _NodeCpList = nodeCpList;
        }

        /// <summary>
        /// Returns the same enumerable reference passed to the constructor.
        /// </summary>
        public IEnumerable<NodeControlPoint> GetInsertControlPointList() {
            return _NodeCpList;
        }
    }
}
