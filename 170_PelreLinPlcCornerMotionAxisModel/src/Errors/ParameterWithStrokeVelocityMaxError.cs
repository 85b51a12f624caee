namespace PelreLin.Plc.Corner.Motion.Axis.Model.Errors
{
    using SolsaVel.Common.Interface.DeviceBase;
    using PelreLin.Component.Common.MultiLangMsg;
    using PelreLin.Component.Common.Utils.Error;
    using PelreLin.Component.Motion.Axis.Model;

    /// <summary>
    /// Parameter error for positionwithstroke.
    /// </summary>
    public class ParameterWithStrokeVelocityMaxError : ParameterErrorCorner
    {
        #region Fields

        private string _Minimum;

        private string _MaxiMum;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterWithStrokeVelocityMaxError" /> class.
        /// </summary>
        /// <param name="axis">the axis.</param>
        /// <param name="param">the parameter.</param>
        /// <param name="minmum">the minmum.</param>
        /// <param name="maxmum">the maxmum.</param>
        public ParameterWithStrokeVelocityMaxError(AxisSetting axis, IDdfParameterValue param, string minmum, string maxmum) :
            base(ErrorType.Error, ResourceAxisCorner.OutOfStrokeDefineMaxVelocityRange, axis, param)
        {
            _Minimum = minmum;
            _MaxiMum = maxmum;
            // The range line goes only into _Description, which is appended after the base
            // constructor has already built the full message.
            _Description += "\n" + ResourceAxis.TheRangeIs + string.Format("[{0} - {1}]", _Minimum, _MaxiMum);
        }

        #endregion Constructors
    }
}
