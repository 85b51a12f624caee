/*
 * Notice that an axis setting's type changed; it only sets the action code to
 * AxisSettingTypeChanged.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.Axis.Model.DataChangedAction
{
    public class AxisSettingTypeChanged : AxisSettingChangeAction
    {
        public AxisSettingTypeChanged(IAxisSetting axSetting) : base(axSetting)
        {
            _Action = AxisActionType.AxisSettingTypeChanged;
        }
    }
}
