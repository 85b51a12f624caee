using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    ///<summary>
    ///  ECamTappetGroupRemove, Contains the given tapoet point list and ECamData.
    /// </summary>
    public class ECamTappetGroupRemove : ECamDataChangeAction
    {
        /// <summary>
        /// The removed tappet groups, stored without copying.
        /// </summary>
        private IEnumerable<NodeTappetDataGroup> _RemoveNodeTpGroupList = null;

        /// <summary>
        /// Initialise ECamTappetGroupRemove
        /// </summary>
        /// <param name="camData"></param>
        internal ECamTappetGroupRemove(ECamData camData, IEnumerable<NodeTappetDataGroup> removeTpGroupList) : base(camData)
        {
            // Tags the notice as a removal of tappet groups.
            _Action = ECamActionType.TappetGroupRemove;
            _RemoveNodeTpGroupList = removeTpGroupList;
        }

        /// <summary>
        /// Get the current remove point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeTappetDataGroup> GetRemoveNodeTpGroupList()
        {
            return _RemoveNodeTpGroupList;
        }
    }
}
