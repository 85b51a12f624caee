using PelreLin.Component.Motion.ECam.Model;

namespace PelreLin.Component.Motion.ECam.Model.DataChangedAction
{
    /// <summary>
    ///  ECamTappetPointPassPositiveDirectionChanged, Contains the given tapoet point and ECamData.
    /// </summary>
    public class ECamTappetPointPassPositiveDirectionChanged : ECamDataChangeAction
    {
        /// <summary>
        /// This notice carries a single tappet point, not a list.
        /// </summary>
        private NodeTappetData _nodeTp = null;

        /// <summary>
        /// Initialise ECamTappetPointPassPositiveDirectionChanged
        /// </summary>
        /// <param name="camData"></param>
        internal ECamTappetPointPassPositiveDirectionChanged(ECamData camData, NodeTappetData nodeTp) : base(camData)
        {
            // Tags the notice as a change to the point's positive pass direction setting.
            _Action = ECamActionType.TappetPointPassPositiveDirectionChanged;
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
