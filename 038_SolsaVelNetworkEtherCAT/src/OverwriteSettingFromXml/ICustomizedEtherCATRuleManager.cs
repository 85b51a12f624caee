/*
 * Applies customized EtherCAT rules to a network. It can override the cycle-time list, expose
 * restrictions and supported ESI devices, and adjust each device's editability, init commands,
 * operation modes and PDOs after a reset. It also answers address, count and group queries per ESI
 * device, and compiles the rules into messages and a result. Property changes are announced
 * through INotifyPropertyChanged.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT.InitCommand;
using System.Collections.Generic;
using System.ComponentModel;

namespace SolsaVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public interface ICustomizedEtherCATRuleManager : INotifyPropertyChanged
    {
        bool IsOverwriteCycleTimeList { get; }

        IEnumerable<uint> CycleTimes { get; }

        IRestriction Restriction { get; }

        /// <summary>針對UI 和 FW 走不同規格的，目前只有EtherCAT Network View選取device時需要這個 function
        /// 使用property上會生成很多判斷的地方，所以找其他method得到資料
        /// </summary>
        /// <returns></returns>
        MyResult<IEnumerable<IEsiNetworkViewProductInfo>> GetSupportEsiDevice();

        MyResult<IRestriction> GetCurrentRestriction();

        void MasterModuleBaseChanged();

        void AfterResetPdo(NodeInfo_ECAT_DeviceBase device, PdoMappingType pdoMappingType);

        /// <summary>
        /// 主要給DeviceBase更改可編輯性使用
        /// </summary>
        /// <param name="device"></param>
        void OverwriteEditability(NodeInfo_ECAT_DeviceBase device);

        void InitCmds_Reset(NodeInfo_ECAT_DeviceBase device);

        /// <summary>
        /// 根據每個Slave判斷支援的OpMode以及字串表示
        /// </summary>
        /// <param name="device"></param>
        void SetSupportOpModeList(NodeInfo_ECAT_DeviceBase device);

        /// <summary>
        /// Reports through two outputs, the messages and a pass flag, which are separate from the
        /// MyResult of the call itself.
        /// </summary>
        MyResult Compile(out List<string> messages, out bool result);

        MyResult<IEnumerable<uint>> GetAvailableAddrList(IEsiDevice esiDevice, uint minValue, uint maxValue);

        /// <summary>
        /// Outputs the highest allowed count for the ESI device within maxNetworkDevicesCount, and
        /// flags the case where no restriction applies.
        /// </summary>
        MyResult GetMaxCountOfEsiDevice(IEsiDevice esiDevice, int maxNetworkDevicesCount, out int maxCount, out bool isNoRestriction);

        /// <summary>
        /// Returns whether the ESI device belongs to a group and passes its name out.
        /// </summary>
        bool TryGetGroupNameByEsiDevice(IEsiDevice esiDevice, out string groupName);

        void AfterProjectImplemented();

        IEnumerable<NodeInfo_ECAT_DeviceBase> GetAllCANopenBuilderMotionAxisSupportSlave();

        InitCommand.InitCommand GetDefaultInitCommand(NodeInfo_ECAT_DeviceBase device, uint index, uint subindex);

        /// <summary>
        /// Keys the given slaves by their group name.
        /// </summary>
        Dictionary<string, IEnumerable<NodeInfo_ECAT_DeviceBase>> GroupSlaveByGroupName(IEnumerable<NodeInfo_ECAT_DeviceBase> slaves);

        MyResult<uint> GetAvailableCount(IDevice deviceInfo, IEnumerable<NodeInfo_ECAT_DeviceBase> slaves, int maxDeviceCount);

        MyResult<IDeviceCustomizedSetting> GetDeviceCustomizedSetting(IDevice device);

        MyResult<IDeviceCustomizedSetting> GetDeviceCustomizedSettingByEsiDevice(IEsiDevice esiDevice);
    }
}
