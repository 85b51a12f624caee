using PelreLin.Component.Motion.ECam.Model;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    ///  ECamTappetGroupInsert, Contains the given tapoet point list and ECamData.
    /// </summary>
    public class ECamTappetGroupInsert : ECamDataChangeAction
    {
        /// <summary>
        /// The inserted tappet groups, stored without copying.
        /// </summary>
        private IEnumerable<NodeTappetDataGroup> _InsertNodeTpGroupList = null;

        /// <summary>
        /// Initialise ECamTappetGroupInsert
        /// </summary>
        /// <param name="camData"></param>
        internal ECamTappetGroupInsert(ECamData camData, IEnumerable<NodeTappetDataGroup> insertTpGroupList) : base(camData)
        {
            // Insert differs from add only in this action type; listeners decide what each means.
            _Action = ECamActionType.TappetGroupInsert;
            _InsertNodeTpGroupList = insertTpGroupList;
        }

        /// <summary>
        /// Get the current insert point list
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeTappetDataGroup> GetInsertNodeTpGroupList()
        {
            return _InsertNodeTpGroupList;
        }
    }
}
