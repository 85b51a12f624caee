using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    ///  ECamTappetGroupAdd, Contains the given tapoet point list and ECamData.
    /// </summary>
    public class ECamTappetGroupAdd : ECamDataChangeAction
    {
        /// <summary>
        /// Takes the concrete ECamData, not IECamData, so only that type can raise tappet group
        /// notices.
        /// </summary>
        private IEnumerable<NodeTappetDataGroup> _AddNodeTpGroupList = null;

        /// <summary>
        /// Initialise ECamTappetGroupAdd
        /// </summary>
        /// <param name="camData"></param>
        internal ECamTappetGroupAdd(ECamData camData, IEnumerable<NodeTappetDataGroup> addTpGroupList) : base(camData)
        {
            // Tags the notice as an addition of tappet groups.
            _Action = ECamActionType.TappetGroupAdd;
            this._AddNodeTpGroupList = addTpGroupList;
        }

        /// <summary>
        /// Get the current add point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeTappetDataGroup> GetAddNodeTpGroupList()
        {
            return this._AddNodeTpGroupList;
        }

    }
}
