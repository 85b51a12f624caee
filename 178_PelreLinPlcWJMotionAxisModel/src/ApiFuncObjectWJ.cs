/*
 * Runs an externally triggered encoder-setting update on every axis that the manager holds.
 */
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Plc.WJ.Motion.Axis.Model;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    public class ApiFuncObjectWJ : AxisAPIFuncObject
    {
        internal ApiFuncObjectWJ(AxisPoolManagerWJ manager)
            : base(manager)
        {
        }

        public void UpdateEncoderAxisServoSetting()
        {
            foreach (var item in this.Manager.GetAxes())
            {
                // Only AxisSettingWJ instances get the update, which includes the CANopen and
                // EtherCAT subclasses; other axis types are skipped.
                if (item is AxisSettingWJ)
                {
                    (item as AxisSettingWJ).UpdateEncoderAxisSettingByExternalApplication();
                }
            }
        }
    }
}
