// Members of ICustomizedEtherCATRuleManager that no file of XmlCustomizedEtherCATRuleManager held, written from the
// interface's comments and the manager's rule model (Restriction).
using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public partial class XmlCustomizedEtherCATRuleManager
    {
        /// <summary>The ESI products the rules name (all of them when the rules are no white list).</summary>
        public MyResult<IEnumerable<IEsiNetworkViewProductInfo>> GetSupportEsiDevice()
        {
            var all = DiaReader.GetEsiNetworkViewProductList();
            if (!Restriction.IsWhiteListMode)
                return MyResult<IEnumerable<IEsiNetworkViewProductInfo>>.OK(all);
            return MyResult<IEnumerable<IEsiNetworkViewProductInfo>>.OK(all.Where(x => Restriction.SlaveDevicesGroups.Any(g => g.Value.Any(d => d.VendorId == x.VendorId && d.ProductCode == x.ProductCode))).ToList());
        }

        /// <summary>The master changed: the rules are chosen again from its product code and firmware.</summary>
        public void MasterModuleBaseChanged()
        {
            MasterNode_OnMasterModuleChanged(this, EventArgs.Empty);
            OnPropertyChanged(nameof(Restriction));
        }

        /// <summary>All PDOs were placed: the device's rule PDOs replace the ESI's where the rules say so.</summary>
        public void AfterResetPdo(NodeInfo_ECAT_DeviceBase device, PdoMappingType pdoMappingType)
        {
            if (device?.DeviceInfo == null)
                return;
            var setting = GetDeviceCustomizedSettingByEsiDevice(device.DeviceInfo.EsiDevice);
            if (!setting.Result || !setting.ReturnValue.ShouldOverwrite)
                return;
            var objList = device.ObjectDictionary.Device().ToList();
            if ((pdoMappingType == PdoMappingType.RxPdo || pdoMappingType == PdoMappingType.TxOrRxPdo) && !setting.ReturnValue.OverwriteRxPdos.UseOriginalSettingOfEsi)
                SetPdos(setting.ReturnValue.OverwriteRxPdos, device.DeviceInfo.RxPdoList, device.PdoMapping, PdoMappingType.RxPdo, device.PdoMapping.RxPdos, null, device.Slots, null, objList);
            if ((pdoMappingType == PdoMappingType.TxPdo || pdoMappingType == PdoMappingType.TxOrRxPdo) && !setting.ReturnValue.OverwriteTxPdos.UseOriginalSettingOfEsi)
                SetPdos(setting.ReturnValue.OverwriteTxPdos, device.DeviceInfo.TxPdoList, device.PdoMapping, PdoMappingType.TxPdo, device.PdoMapping.TxPdos, null, device.Slots, null, objList);
        }

        /// <summary>A module went into a slot: its rule PDOs replace the ESI's where the rules say so.</summary>
        public void AfterSlotPdosAdded(NodeInfo_ECAT_DeviceBase device, uint slotIndex, SlotInfo slotInfo, PdoMappingType pdoMappingType)
        {
            if (device?.DeviceInfo == null || slotInfo?.Module == null)
                return;
            var setting = GetDeviceCustomizedSettingByEsiDevice(device.DeviceInfo.EsiDevice);
            if (!setting.Result || !setting.ReturnValue.ShouldOverwrite)
                return;
            ResetPdoBySlotNo(device, setting.ReturnValue, slotIndex, device.Slots, slotInfo, pdoMappingType);
        }

        /// <summary>A device the rules name gets I/O mapping only when its setting has one; others always.</summary>
        public bool CanSlaveAllocateIoMapping(NodeInfo_ECAT_DeviceBase device)
        {
            if (device?.DeviceInfo == null)
                return true;
            var setting = GetDeviceCustomizedSettingByEsiDevice(device.DeviceInfo.EsiDevice);
            return !setting.Result || setting.ReturnValue.HasIOMapping;
        }

        /// <summary>Read-only rule init commands make the device's init commands read-only; no I/O mapping makes it read-only too.</summary>
        public void OverwriteEditability(NodeInfo_ECAT_DeviceBase device)
        {
            if (device?.DeviceInfo == null)
                return;
            var setting = GetDeviceCustomizedSettingByEsiDevice(device.DeviceInfo.EsiDevice);
            var overwrite = setting.Result && setting.ReturnValue.ShouldOverwrite;
            if (device.InitCommandBehavior is InitCommand.InitCommandBehavior initCommandBehavior)
                initCommandBehavior.IsEditable = !(overwrite && setting.ReturnValue.OverwriteInitCmds != null && setting.ReturnValue.OverwriteInitCmds.IsReadonly);
            device.IoMappingImpl.IsEditable = CanSlaveAllocateIoMapping(device);
        }

        /// <summary>Watches the device's information, so a change of it applies the editability again.</summary>
        public void AddObservingDevice(NodeInfo_ECAT_DeviceBase device)
        {
            new DeviceInformationObserver(this, device);
            OverwriteEditability(device);
        }

        /// <summary>The maximum count of such devices: that of the device's number-restriction group, else the network's.</summary>
        public MyResult GetMaxCountOfEsiDevice(IEsiDevice esiDevice, int maxNetworkDevicesCount, out int maxCount, out bool isNoRestriction)
        {
            var group = GetNumberRestrictionOfDeviceByEsiInfo(esiDevice, out isNoRestriction);
            maxCount = isNoRestriction || !group.Result || group.ReturnValue == null ? maxNetworkDevicesCount : Math.Min(group.ReturnValue.Max, maxNetworkDevicesCount);
            return MyResult.OK();
        }

        /// <summary>The number restriction of the device's group; none (isNoRestriction) when the rules set none for it.</summary>
        public MyResult<IGroupNumberRestriction> GetNumberRestrictionOfDeviceByEsiInfo(IEsiDevice esiDevice, out bool isNoRestriction)
        {
            var numberRestriction = Restriction.NumberRestriction;
            if (numberRestriction == null || numberRestriction.NoRestriction)
            {
                isNoRestriction = true;
                return MyResult<IGroupNumberRestriction>.OK(null);
            }
            TryGetGroupNameByEsiDevice(esiDevice, out var groupName);
            var esiInfo = EsiReader.GetEsiDeviceInfoByEsiDevice(esiDevice);
            var profileNo = esiInfo.Result ? GetEsiInfoProfileNo(esiInfo.ReturnValue) : ProfileNo.None;
            var group = numberRestriction.GetGroupNumberRestrictionByProfileNoOrDeviceGroupName(groupName, (int)profileNo)
                ?? numberRestriction.NumberRestrictionForDeviceNotInDefinedGroup;
            isNoRestriction = group == null || group.NoConstraint;
            return MyResult<IGroupNumberRestriction>.OK(group);
        }

        public MyResult<IDeviceCustomizedSetting> GetDeviceCustomizedSetting(IDevice device)
        {
            return GetDeviceCustomizedSettingByEsiDevice(device.EsiDevice);
        }

        /// <summary>A white list admits only the devices it names; otherwise every device is valid.</summary>
        public bool CheckIsValidDevice(IEsiDevice esiDevice)
        {
            return !Restriction.IsWhiteListMode || IsDeviceInCustomizedSetting(esiDevice);
        }

        /// <summary>True when the device's rule setting names this init command.</summary>
        public bool IsCustomizedSetting(IEsiDevice esiDevice, uint index, uint subIndex)
        {
            var setting = GetDeviceCustomizedSettingByEsiDevice(esiDevice);
            return setting.Result && setting.ReturnValue.OverwriteInitCmds != null
                && setting.ReturnValue.OverwriteInitCmds.InitCmds.Any(x => x.Index == index && x.SubIndex == subIndex);
        }

        /// <summary>The ESI's default of this init command for the device; null when it has none.</summary>
        public InitCommand.InitCommand GetDefaultInitCommand(NodeInfo_ECAT_DeviceBase device, uint index, uint subindex)
        {
            return device?.InitCommandBehavior.GetEsiDefaultInitCommands().FirstOrDefault(x => x.Index == index && x.SubIndex == subindex);
        }

        /// <summary>The network's slaves that the rules show in the motion-axis builder.</summary>
        public IEnumerable<NodeInfo_ECAT_DeviceBase> GetAllCANopenBuilderMotionAxisSupportSlave()
        {
            var network = GetWeakNetwork();
            if (network == null)
                return Enumerable.Empty<NodeInfo_ECAT_DeviceBase>();
            return network.Slaves.Where(x => x.DeviceInfo != null)
                .Where(x =>
                {
                    var setting = GetDeviceCustomizedSettingByEsiDevice(x.DeviceInfo.EsiDevice);
                    return setting.Result && setting.ReturnValue.IsCANopenBuilderMotionVisibleDevice;
                })
                .ToList();
        }
    }
}
