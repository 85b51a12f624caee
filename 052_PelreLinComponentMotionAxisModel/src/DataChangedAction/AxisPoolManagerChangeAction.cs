/*
 * Base for change notices tied to the axis pool manager. GetAction returns _Action, which stays 0,
 * not a named AxisActionType, unless a derived constructor sets it.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.Axis.Model.DataChangedAction
{
    public class AxisPoolManagerChangeAction : IAxisChangedAction
    {
        protected AxisActionType _Action;

        private IAxisPoolManager _Manager;

        public AxisPoolManagerChangeAction(IAxisPoolManager manager)
        {
            this._Manager = manager;
        }

        public AxisActionType GetAction()
        {
            return this._Action;
        }
    }
}
