/*
 * Reports, as an error, a software limit minimum larger than the maximum. It passes the axis and
 * the offending parameter to ParameterErrorCorner to build the message.
 */
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.Model.Errors
{
    public class SoftwareLimitMinLargerThenMaxError : ParameterErrorCorner
    {
        public SoftwareLimitMinLargerThenMaxError(AxisSetting axis, IDdfParameterValue param)
            : base(ErrorType.Error, ResourceAxisCorner.SoftwareLimitMinLargerThenMaxError, axis, param)
        {
        }
    }
}
