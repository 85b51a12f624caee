using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    ///<summary>
    /// ECamTappetPointAdd, Contains the given tapoet point list and ECamData
    /// </summary>
    public class ECamTappetPointAdd : ECamDataChangeAction
    {
        /// <summary>
        /// The added tappet points, stored without copying.
        /// </summary>
        private IEnumerable<NodeTappetData> _AddNodeTpList = null;

        /// <summary>
        /// Initialise ECamTappetPointAdd
        /// </summary>
        /// <param name="camData"></param>
        internal ECamTappetPointAdd(ECamData camData, IEnumerable<NodeTappetData> addNodeTpList) : base(camData)
        {
            // Tags the notice as an addition of tappet points.
            _Action = ECamActionType.TappetPointAdd;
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
