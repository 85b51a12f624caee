using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// ==============================TASK(檢查-增加機架, 切割模組, 轉換模組) Interface==============================
    /// </summary>
    public interface IModuleCheckRule : IDisposable
    {
        /// <summary>
        /// Answers whether a new rack may be added for this fieldbus with the given RTU module
        /// name; callers should make this check before creating the rack.
        /// </summary>
        bool RetEvent_GetIsAllowToAddRack(FieldbusType fieldBusType, string rtuModuleName);
        /// <summary>
        /// Check Constraint On Fieldbus and IO Points.
        /// Check Is Allowed To Add Module In Selected Rack
        /// Check Is Correct Slot Index
        /// Check IsSpecialSlotModule
        /// 檢查是否可增加模組至指定機架 - 匯整上面四個檢查
        /// </summary>
        /// <param name="selectRack">selected virtual rack</param>
        /// <param name="chkModule">Module need to be checked</param>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        bool RetEvent_GetIsAllowToAddModule(IVirtualRack selectRack, IControllerModuleBase chkModule, int slotIndex,
                                            bool hideMsgToErrorList, IControllerModuleBase skipConfirmModule);
    }
}
