using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    ///  ECamTappetPointPassNegativeDirectionChanged, Contains the given tapoet point and ECamData.
    /// </summary>
    public class ECamTappetPointPassNegativeDirectionChanged : ECamDataChangeAction
    {
        /// <summary>
        /// This notice carries a single tappet point, not a list.
        /// </summary>
        private NodeTappetData _nodeTp = null;

        /// <summary>
        /// Initialise ECamTappetPointPassNegativeDirectionChanged
        /// </summary>
        /// <param name="camData"></param>
        internal ECamTappetPointPassNegativeDirectionChanged(ECamData camData, NodeTappetData nodeTp) : base(camData)
        {
            // Tags the notice as a change to the point's negative pass direction setting.
            _Action = ECamActionType.TappetPointPassNegativeDirectionChanged;
            this._nodeTp = nodeTp;
        }

        /// <summary>
        /// Get the current tappet point
        /// </summary>
        /// <returns></returns>
        public NodeTappetData GetNodeTappetPoint()
        {
            return this._nodeTp;
        }
    }
}
