using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    ///  ECamTappetPointInsert, Contains the given tapoet point list and ECamData.
    /// </summary>
    public class ECamTappetPointInsert : ECamDataChangeAction
    {
        /// <summary>
        /// The inserted tappet points, stored without copying.
        /// </summary>
        private IEnumerable<NodeTappetData> _InsertNodeTpList = null;

        /// <summary>
        /// Initialise ECamTappetPointInsert
        /// </summary>
        /// <param name="camData"></param>
        internal ECamTappetPointInsert(ECamData camData, IEnumerable<NodeTappetData> insertNodeTpList) : base(camData)
        {
            // Tags the notice as an insertion of tappet points.
            _Action = ECamActionType.TappetPointInsert;
            this._InsertNodeTpList = insertNodeTpList;
        }

        /// <summary>
        /// Get the current insert point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeTappetData> GetInsertNodeTappetList()
        {
            return this._InsertNodeTpList;
        }
    }
}
