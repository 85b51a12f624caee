/*
 * Notice that an axis setting's content changed; it only tags the base notice with
 * AxisSettingContentChanged.
 */
using PelreLin.Component.Common.Utils.Interface;

namespace PelreLin.Component.Motion.Axis.Model.DataChangedAction
{
    public class AxisSettingContentChanged : AxisSettingChangeAction
    {
        public AxisSettingContentChanged(IAxisSetting axSetting) : base(axSetting)
        {
            _Action = AxisActionType.AxisSettingContentChanged;
        }
    }
}
