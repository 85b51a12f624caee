/*
 * Reports that an axis's unit numerator is outside its allowed range, as a warning rather than an
 * error, using the localized ResourceAxis message.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Errors;

namespace PelreLin.Plc.Corner.Motion.Axis.Model.Errors
{
    public class AxisUnitNumeratorOutOfRangeError : AxisSettingError
    {
        public AxisUnitNumeratorOutOfRangeError(AxisSetting axis) :
            base(ErrorType.Warning, ResourceAxis.UnitNumeratorOutOfRangeError, axis)
        {
        }
    }
}
