/*
 * Contract for EtherCAT configuration rules that can be customized. It covers cycle-time
 * overrides, placement restrictions, station address ranges, device count limits, group names, and
 * customized settings looked up by ESI device or object entry. It also declares void hooks that
 * callers invoke during editing: after PDO resets or slot changes, on init command resets, when
 * the master module changes and after project implementation. A Compile step returns messages.
 * Implementations must raise property change notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using static SolsaVel.Common.Utility.RangeUtility;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public interface ICustomizedEtherCATRuleManager : INotifyPropertyChanged
    {
        /// <summary>
        ///     是否覆蓋 固定的 XCycleIterationCount
        /// </summary>
        bool IsOverwriteCycleTimeList { get; }

        /// <summary>
        ///     可選的 XCycleIterationCount
        /// </summary>
        IEnumerable<uint> CycleTimes { get; }

        /// <summary>
        /// The default implementation returns the library's default restriction here and also from
        /// GetCurrentRestriction.
        /// </summary>
        IRestriction Restriction { get; }

        /// <summary>
        /// Products offered for the network view, wrapped in a MyResult.
        /// </summary>
        MyResult<IEnumerable<IEsiNetworkViewProductInfo>> GetSupportEsiDevice();

        /// <summary>
        ///     取得允許的滑鼠拖拉數量
        /// </summary>
        MyResult<IRestriction> GetCurrentRestriction();

        /// <summary>
        ///     當主站 前進 網路狀態 都要本方法通知，以便把當前限制動態調整成正確值
        /// </summary>
        void MasterModuleBaseChanged();

        /// <summary>
        ///     所有PDO都已經置放在裝置上時
        /// </summary>
        void AfterResetPdo(NodeInfo_ECAT_DeviceBase device, SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType pdoMappingType);

        /// <summary>
        ///     當插槽切換後，置放進插槽的PDO配置後
        /// </summary>
        void AfterSlotPdosAdded(NodeInfo_ECAT_DeviceBase device, uint slotIndex, SlotInfo slotInfo, SolsaVel.Common.Interface.DescriptionFile.ESI.PdoMappingType pdoMappingType);

        /// <summary>
        ///     裝置是否可配置IoMapping
        /// </summary>
        bool CanSlaveAllocateIoMapping(NodeInfo_ECAT_DeviceBase device);

        /// <summary>
        /// 額外處理需要設定覆寫可編輯的項目
        /// </summary>
        void OverwriteEditability(NodeInfo_ECAT_DeviceBase device);

        /// <summary>
        ///     初始化裝置的初始化命令內容
        /// </summary>
        void InitCmds_Reset(NodeInfo_ECAT_DeviceBase device);

        /// <summary>
        ///     初始化裝置的初始化命令內容
        /// </summary>
        void ModuleInitCmds_Reset(NodeInfo_ECAT_DeviceBase device, SlotInfo slotInfo);

        /// <summary>
        ///     Supported Operation Mode List
        /// </summary>
        void SetSupportOpModeList(NodeInfo_ECAT_DeviceBase device);

        /// <summary>
        /// Reports through the returned MyResult as well as an out flag and an out message list.
        /// The default implementation fails with the flag false and no messages.
        /// </summary>
        MyResult Compile(out List<string> messages, out bool result);

        void AddObservingDevice(NodeInfo_ECAT_DeviceBase device);

        /// <summary>
        /// 獲取裝置所有可以設定的站號資訊
        /// </summary>
        MyResult<IEnumerable<uint>> GetAvailableAddrList(SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice, uint minValue, uint maxValue);

        /// <summary>
        /// Allowed device ID ranges, expressed as RangeUtility sections.
        /// </summary>
        MyResult<IEnumerable<Section>> GetDeviceIdAvailableRangeByEsiDevice(SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice);

        /// <summary>
        /// Two out values accompany the MyResult: maxCount and isNoRestriction. The default
        /// implementation sets them to 0 and false.
        /// </summary>
        MyResult GetMaxCountOfEsiDevice(SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice, int maxNetworkDevicesCount, out int maxCount, out bool isNoRestriction);

        /// <summary>
        /// Follows the Try pattern, where the bool says whether groupName holds a found name. The
        /// default still sets "Unknown" when it returns false.
        /// </summary>
        bool TryGetGroupNameByEsiDevice(SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice, out string groupName);

        void AfterProjectImplemented();

        IEnumerable<NodeInfo_ECAT_DeviceBase> GetAllCANopenBuilderMotionAxisSupportSlave();

        /// <summary>
        /// May return null; the default implementation always does.
        /// </summary>
        InitCommand.InitCommand GetDefaultInitCommand(NodeInfo_ECAT_DeviceBase device, uint index, uint subindex);

        /// <summary>
        /// Returns a count as a uint inside a MyResult, given the existing slaves and a maximum
        /// device count.
        /// </summary>
        MyResult<uint> GetAvailableCount(SolsaVel.Common.Interface.DescriptionFile.ESI.IDevice deviceInfo, IEnumerable<NodeInfo_ECAT_DeviceBase> slaves ,int maxDeviceCount);

        /// <summary>
        /// 取得裝置客製化的組態規則 (基於TreeView中相依節點所包含的裝置)
        ///     Ex: EtherCat => xx group => xx device => ... (假設全部的 device 為 yy)
        /// 
        ///     => 1. 對應xx group 客製化的規則
        ///        2. 對應 EtherCat 客製化的規則
        /// 
        /// </summary>
        MyResult<IDeviceCustomizedSetting> GetDeviceCustomizedSetting(SolsaVel.Common.Interface.DescriptionFile.ESI.IDevice device);

        /// <summary>
        /// The default implementation returns true for every device.
        /// </summary>
        bool CheckIsValidDevice(SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice);


        /// <summary>
        /// Same result type as GetDeviceCustomizedSetting, but looked up by ESI device instead of
        /// by IDevice.
        /// </summary>
        MyResult<IDeviceCustomizedSetting> GetDeviceCustomizedSettingByEsiDevice(SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice);

        /// <summary>
        /// The default implementation sets isNoRestriction to true and returns one shared
        /// restriction object.
        /// </summary>
        MyResult<IGroupNumberRestriction> GetNumberRestrictionOfDeviceByEsiInfo(
            SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice,
            out bool isNoRestriction);

        /// <summary>
        /// Asks about a single object entry of a device, addressed by index and subindex.
        /// </summary>
        bool IsCustomizedSetting(SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice,uint index, uint subIndex);

        /// <summary>
        /// Device-level counterpart of IsCustomizedSetting, taking no index or subindex.
        /// </summary>
        bool IsDeviceInCustomizedSetting(SolsaVel.Common.Interface.DescriptionFile.ESI.IEsiDevice esiDevice);
    }
}
