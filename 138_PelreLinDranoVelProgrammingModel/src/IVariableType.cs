using System.Collections.Generic;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Indicates that a class has accept variable type list
    /// </summary>
    public interface IVariableType
    {
        /// <summary>
        /// 接受的變數型態清單
        /// </summary>
        List<BaseType> AcceptVarTypeList { get; }
    }
}
