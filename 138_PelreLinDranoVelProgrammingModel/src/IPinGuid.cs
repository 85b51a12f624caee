using System;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 紀錄對照給Compiler DB使用的GUID
    /// </summary>
    public interface IPinGuid
    {
        /// <summary>
        /// Compiler GUID
        /// </summary>
        Guid CompilerRefGuid { get; set; }

        /// <summary>
        /// 指定輸出或輸入PIN於Function Group的物件屬性
        /// </summary>
        string ReferencePinName { get; set; }

        /// <summary>
        /// 是否為變數或者位址
        /// </summary>
        bool IsVarOrAddr { get; set; }
    }
}
