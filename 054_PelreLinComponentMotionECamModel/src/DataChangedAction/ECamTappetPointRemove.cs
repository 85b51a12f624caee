using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    /// ECamTappetPointRemove, Contains the given tapoet point list and ECamData.
    /// </summary>
    public class ECamTappetPointRemove : ECamDataChangeAction
    {
        /// <summary>
        /// The removed tappet points, stored without copying.
        /// </summary>
        private IEnumerable<NodeTappetData> _RemoveNodeTpList = null;

        /// <summary>
        /// Initialise ECamTappetPointRemove
        /// </summary>
        /// <param name="camData"></param>
        internal ECamTappetPointRemove(ECamData camData, IEnumerable<NodeTappetData> removeNodeTpList) : base(camData)
        {
            // Tags the notice as a removal of tappet points.
            _Action = ECamActionType.TappetPointRemove;
            _RemoveNodeTpList = removeNodeTpList;
        }

        /// <summary>
        /// Get the current remove point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeTappetData> GetRemoveNodeTappetList()
        {
            return _RemoveNodeTpList;
        }
    }
}
