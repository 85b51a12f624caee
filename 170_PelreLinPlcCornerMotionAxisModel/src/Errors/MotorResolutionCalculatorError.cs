namespace PelreLin.Plc.Corner.Motion.Axis.Model.Errors
{
    using SolsaVel.Common.Interface.DeviceBase;
    using PelreLin.Component.Common.Utils.Error;
    using PelreLin.Component.Motion.Axis.Model;

    /// <summary>
    /// Parameter error for positionwithstroke.
    /// </summary>
    public class MotorResolutionCalculatorError : ParameterErrorCorner
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MotorResolutionCalculatorError" /> class.
        /// </summary>
        /// <param name="axis">the axis</param>
        /// <param name="param">the parameter</param>
        public MotorResolutionCalculatorError(AxisSetting axis, IDdfParameterValue param) :
            base(ErrorType.Error, ResourceAxisCorner.StrokeDoesNotComputed, axis, param)
        {
        }
    }
}
