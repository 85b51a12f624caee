/*
 * Notice that one parameter of an axis setting changed, carrying the parameter value object
 * alongside the setting.
 */
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Component.Motion.Axis.Model.DataChangedAction
{
    public class AxisSettingParamChanged : AxisSettingChangeAction
    {
        private IDdfParameterValue tParam;

        public AxisSettingParamChanged(IAxisSetting axSetting, IDdfParameterValue param) : base(axSetting)
        {
            _Action = AxisActionType.AxisSettingParamChanged;
            this.tParam = param;
        }

        /// <summary>
        /// Returns the parameter's Param_N as text, or an empty string when a null parameter was
        /// passed in.
        /// </summary>
        public string GetParamN()
        {
            if (this.tParam != null)
                return this.tParam.Param_N.ToString();
            else
                return string.Empty;
        }

        public IDdfParameterValue GetParam()
        {
            return tParam;
        }
    }
}
