/*
 * Base for the corner axis parameter errors. After the shared ParameterError constructor runs, it
 * rebuilds the full message as an area tag, an optional parameter name and the description.
 * Whether the name appears depends only on the parameter's number being in a fixed list.
 */
using PelreLin.Component.Motion.Axis.Model.Errors;
using System;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Common.Utils.Error;
using SolsaVel.Common.Interface.DeviceBase;
using System.Collections.Generic;
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.MultiLangMsg;
using System.Linq;

namespace PelreLin.Plc.Corner.Motion.Axis.Model.Errors
{
    /// <summary>
    /// Abstract class of parameter error. All parameter error should inherit from this class.
    /// </summary>
    /// <seealso cref="PelreLin.Component.Motion.Axis.Model.Errors.ParameterError" />
    public abstract class ParameterErrorCorner : ParameterError
    {
        public ParameterErrorCorner(ErrorType errorType, string description, AxisSetting axis, IDdfParameterValue param) :
            base(errorType, description, axis, param)
        {

            // This runs after the base constructor, so it replaces any full description set there.
            // For example, area A with listed parameter P gives "[A] " + PositionAt + "P" + Comma
            // + description. An unlisted parameter drops PositionAt and the name.
            if (string.IsNullOrEmpty(GetParameterDescription(param)))
                _FullDescription = "[" + Area + "] " + ResourceGeneral.Comma + _Description;
            else
                _FullDescription = "[" + Area + "] " + ResourceGeneral.PositionAt + GetParameterDescription(param) + ResourceGeneral.Comma + _Description;

        }

        /// <summary>
        /// 取得不同參數的說明。
        /// </summary>
        /// <param name="param">參數</param>
        /// <returns></returns>
        private string GetParameterDescription(IDdfParameterValue param)
        {
            string xDefaultString = string.Empty;
            List<UInt32> ItemList = new List<uint>()
            {
                3, 11, 13, 15, 17, 19, 55, 56, 51, 52,
                53, 54, 27, 29, 31, 33, 35, 37, 39, 41,
                20027, 21, 22, 23, 24, 25, 26, 20023, 6, 7,
            };
            if (ItemList.Contains(param.Param_N))
            {
                xDefaultString = param.Parameter.Name;
            }

            return xDefaultString;
        }
    }

}
