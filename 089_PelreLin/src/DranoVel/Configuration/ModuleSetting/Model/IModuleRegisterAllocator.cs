using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
// ProjectFile.Latest also declares a RegisterType (log rows of 123); this file means the module's.
using RegisterType = PelreLin.DranoVel.Configuration.CommonModel.EnumData.RegisterType;
using System;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// Assigns register and IO addresses to modules across racks; Event_ChangeRegisterAddress tells
    /// listeners which module's address changed.
    /// </summary>
    public interface IModuleRegisterAllocator : IDisposable
    {
        // Event
        Action<IControllerModuleBase> Event_ChangeRegisterAddress { get; set; }

        /// <summary>
        /// Clears IO allocation for the selected fieldbus, for example when the network changes.
        /// </summary>
        void ResetIO(FieldbusType selFieldbusType);
        /// <summary>
        /// Reallocates addresses after modules are added or removed; the bool result reports
        /// whether the allocation succeeded.
        /// </summary>
        bool AllocateRegisterForAdditionalandRemovalModule(VirtualRackList rackList, ObservableCollection<IVirtualRack> virtualRacksByFieldbus);
        /// <summary>
        /// Moves the start address of one register type in the selected rack; the bool result
        /// reports whether the new start address was accepted.
        /// </summary>
        bool SetRegisterStartAddressOfRack(ObservableCollection<IVirtualRack> srcRackList, IVirtualRack selectedRack, RegisterType regType, int newStartAddr);
        /// <summary>
        /// Tests whether an address for a register type at this rack and slot is free across the
        /// whole rack list.
        /// </summary>
        bool IsVirtualRackListRegisterAddressAvailable(ObservableCollection<IVirtualRack> srcRackList, RegisterType regType, int rackIndex, int slotIndex, int address);
        /// <summary>
        /// Range check only, which depends on the register type and the configuration type; it does
        /// not check for conflicts with other modules.
        /// </summary>
        bool IsRegisterAddressLegal(RegisterType regType, int address, int configType);

        // Check register is first register in a rack
        bool IsFirstRegisterTypeInARack(IVirtualRack rack, int slotIndex, RegisterType regType, bool inout);


        // 主要用於允許遠端模組在遠端機架上時, 用於檢查該模組在想要允許被拷貝到機架的位置上, 是否不會導致超過限制
        // 若模組不允許被拉至機架上放置時, 回傳錯誤ID. 若允許被拉至機架上放置時, 回傳 1
        // moduleRack: 拉某模組的目標機架
        int CanModuleBeAllocatedOnRemoteRack(FieldbusType fieldbusType,
                                             IVirtualRack moduleRack, ObservableCollection<IControllerModuleBase> moduleList, 
                                             IControllerModuleBase module, int rackIdx, int slotIdx,
                                             IControllerModuleBase ignoreModule);

        // 主要用於允許遠端模組在主機上時, 用於檢查該模組在想要允許被拷貝到主機的位置上, 是否不會導致超過限制
        // 若模組不允許被拉至機架上放置時, 回傳錯誤ID. 若允許被拉至機架上放置時, 回傳 1
        int CanModuleBeAllocatedOnMianRack(ObservableCollection<IControllerModuleBase> moduleList, IControllerModuleBase module, int slotIdx);

        // 驗證替換模組後, 是否符合注冊寄存器檢查; 是否符合 Exceed Max Remote / NIO Limit Check
        int CanReplaceModuleOnRemoteRack(IVirtualRack rack, IControllerModuleBase newModule, IControllerModuleBase beReplacedModule);
        // 驗證替換模組後, 是否符合注冊寄存器檢查; 是否符合 Exceed MainRack Max NIO限制
        int CanReplaceModuleOnMainRack(IVirtualRack rack, IControllerModuleBase newModule, IControllerModuleBase beReplacedModule);
    }
}
