/*
 * Reports, as an error, a modulo minimum larger than its maximum for one parameter. The message
 * prefix is assembled by ParameterErrorCorner.
 */
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.Model.Errors
{
    public class ModuloMinLargerThenMaxError : ParameterErrorCorner
    {
        public ModuloMinLargerThenMaxError(AxisSetting axis, IDdfParameterValue param)
            : base(ErrorType.Error, ResourceAxisCorner.ModuloMinLargerThenMaxError, axis, param)
        {
        }
    }
}
