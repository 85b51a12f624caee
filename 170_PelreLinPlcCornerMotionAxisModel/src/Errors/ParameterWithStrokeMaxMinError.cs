using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils.Error;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Plc.Corner.Motion.Axis.Model.Errors
{
    /// <summary>
    /// Parameter error for positionwithstroke.
    /// </summary>
    public class ParameterWithStrokeMaxMinError : ParameterErrorCorner
    {
        #region Fields

        private string _Minimum;

        private string _MaxiMum;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterWithStrokeMaxMinError" /> class.
        /// </summary>
        /// <param name="axis">the axis.</param>
        /// <param name="param">the parameter.</param>
        /// <param name="minmum">the minmum.</param>
        /// <param name="maxmum">the maxmum.</param>
        public ParameterWithStrokeMaxMinError(AxisSetting axis, IDdfParameterValue param, string minmum, string maxmum) :
            base(ErrorType.Error, ResourceAxisCorner.OutOfStrokeDefinitionRange, axis, param)
        {
            _Minimum = minmum;
            _MaxiMum = maxmum;
            // Adds a line stating the range, "[min - max]". The strings are shown as given, with
            // no numeric check.
            _Description += "\n" + ResourceAxis.TheRangeIs + string.Format("[{0} - {1}]", _Minimum, _MaxiMum);
        }

        #endregion Constructors
    }
}
