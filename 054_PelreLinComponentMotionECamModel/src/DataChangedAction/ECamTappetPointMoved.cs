using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    ///<summary>
    ///  ECamTappetPointMoved, Contains the given tapoet point list and ECamData.
    /// </summary>
    public class ECamTappetPointMoved : ECamDataChangeAction
    {
        /// <summary>
        /// Despite the field name, these are the moved tappet points.
        /// </summary>
        private IEnumerable<NodeTappetData> _AddNodeTpList = null;

        /// <summary>
        /// Initialise ECamTappetPointMoved
        /// </summary>
        /// <param name="camData"></param>
        public ECamTappetPointMoved(ECamData camData, IEnumerable<NodeTappetData> addNodeTpList) : base(camData)
        {
            // Tags the notice as a move of the listed tappet points.
            _Action = ECamActionType.TappetPointMoved;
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
