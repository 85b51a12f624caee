using CoreConfigModel = PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using CoreProject = PelreLin.DranoVel.ProjectFile.Latest;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// PLC 機構插槽:
	/// A. 實體.
    /// </summary>
    public interface IEntityRack
    {
        /// <summary>
        /// Product class code and product code identify the rack hardware, and partNumber is the
        /// orderable number.
        /// </summary>
        string productClassCode { set; get; }

        string productCode { set; get; }

        string partNumber { set; get; }

        /// <summary>
        /// 對應 ztAutomation.Rack.EntityRack "xml:id".
        /// </summary>
        int Id { set; get; }

        /// <summary>
        /// ztAutomation.Rack.EntityRack.value {Master rack, Extension rack, Backplane ..}
        /// </summary>
        CoreConfigModel.EnumRackType RackType { set; get; }

        /// <summary>
        /// 周邊機構位置
        /// </summary>
        int RackIndex { set; get; }

        /// <summary>
        /// 編輯時出現在 UI 機構的名稱樣式
        /// </summary>
        string Name { set; get; }

        /// <summary>
        /// The MaxSlotQuantityInModuleList.
        /// </summary>
        int MaxSlotQuantityInModuleList { set; get; }

        /// <summary>
        /// 緩衝 CPU 模組的韌體版本
        /// </summary>
        string RackVersion { set; get; }

        /// <summary>
        /// 對應 ztAutomation.ComponentModule.ComponentModuleCollection.Module.slotPosition
        /// 的0是 CPU module 1-7是擴充模組
        /// </summary>
        int Position { set; get; }

        //----Property----

        /// <summary>
        /// 機構內的模組清單
        /// </summary>
        ObservableCollection<ControllerModule> ModuleLists {set; get;}

        /// <summary>
        ///  機構裡面的CPU也是模組只是以CPU_model物件來呼叫  modulelists裡面 SLOT_0也存了CPU 但以ControllerModul物件來呼叫
        /// </summary>
        ControllerModule CPUModule { set; get; }

       

        /// <summary>
        /// 機構內的電源模組清單
        /// </summary>
        ObservableCollection<ControllerModule> PowerModules {set; get;}

    }
}
