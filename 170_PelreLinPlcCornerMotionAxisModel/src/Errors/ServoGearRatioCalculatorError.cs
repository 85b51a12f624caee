using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.Model.Errors
{
    /// <summary>
    /// Parameter error for positionwithstroke.
    /// </summary>
    public class ServoGearRatioCalculatorError : ParameterErrorCorner
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ServoGearRatioCalculatorError" /> class.
        /// </summary>
        /// <param name="axis">the axis</param>
        /// <param name="param">the parameter</param>
        public ServoGearRatioCalculatorError(AxisSetting axis, IDdfParameterValue param) :
            base(ErrorType.Error, ResourceAxisCorner.StrokeDoesNotComputed, axis, param)
        {
        }
    }
}
