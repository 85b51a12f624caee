/*
 * Abstract base for notices about one axis setting. It holds that setting and the action code;
 * each subclass sets the code in its constructor, and otherwise it stays 0.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.Axis.Model.DataChangedAction
{
    public abstract class AxisSettingChangeAction : IAxisChangedAction
    {
        protected AxisActionType _Action;

        private IAxisSetting _axSettingData;

        public AxisSettingChangeAction(IAxisSetting axData)
        {
            this._axSettingData = axData;
        }

        public AxisActionType GetAction()
        {
            return this._Action;
        }

        public IAxisSetting GetAxisSetting()
        {
            return this._axSettingData;
        }
    }
}
