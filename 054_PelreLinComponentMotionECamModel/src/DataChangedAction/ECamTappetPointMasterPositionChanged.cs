using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    /// Contains the given tapoet point list and ECamData.
    /// </summary>
    public class ECamTappetPointMasterPositionChanged : ECamDataChangeAction
    {
        /// <summary>
        /// Despite the field name, these are the points whose master position changed.
        /// </summary>
        private IEnumerable<NodeTappetData> _AddNodeTpList = null;

        /// <summary>
        /// Initialise ECamTappetPointMasterPositionChanged
        /// </summary>
        /// <param name="camData"></param>
        public ECamTappetPointMasterPositionChanged(ECamData camData, IEnumerable<NodeTappetData> addNodeTpList) : base(camData)
        {
            // Tags the notice as a change to the master position of the listed tappet points.
            _Action = ECamActionType.TappetPointMasterPositionChanged;
            this._AddNodeTpList = addNodeTpList;
        }

        /// <summary>
        /// Get the current add point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeTappetData> GetAddNodeTappetList()
        {
            return this._AddNodeTpList;
        }

    }
}
