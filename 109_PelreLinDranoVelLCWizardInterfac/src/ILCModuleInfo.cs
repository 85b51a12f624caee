/*
 * Describes the connected module: serial number, ID and name are read-only, while BID, SID and
 * ScmModuleID are settable. Its import and export methods key or type their results by nullable
 * bool, so null is a third, distinct outcome.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    /// <summary>
    /// 目前連線的模組資訊
    /// </summary>
    public interface ILCModuleInfo
    {
        int SerialNumber { get; }
        object ModuleID { get; }
        string ModuleName { get; }
        int BID { get; set; }
        int SID { get; set; }
        object ScmModuleID { get; set; }

        #region 創建LC實作方法
        /// <summary>
        /// Import傳回的格式以bool?為Key，其中的List<ILCParameterItem>為對應的參數列表
        /// </summary>
        Dictionary<bool?, List<ILCParameterItem>> ModuleMethod_Param_Import();
        /// <summary>
        /// 用於DI以外的控制器，比如說Temperature、SCM模組
        /// </summary>
        bool? ModuleMethod_Param_Export();
        #endregion
    }
}
