/*
 * Neutral implementation of the EtherCAT rule manager, reached as a singleton. Every member
 * returns a fixed value: one cycle time, the default restriction, empty lists and dictionaries,
 * zero counts, the no-customized-setting object and OK results. The hooks have empty bodies.
 * Compile is the one member that reports failure, naming an unknown device.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.Utility;
using static SolsaVel.Common.Utility.RangeUtility;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;

namespace PelreLin.DranoVel.Network.EtherCAT.OverwriteSettingFromXml
{
    public class ECatSettingOverwriteManagerDefault : PropertyObservable, ICustomizedEtherCATRuleManager
    {
        /// <summary>
        /// Created eagerly by the static initializer. Instance returns this single object.
        /// </summary>
        private static readonly ICustomizedEtherCATRuleManager _instance = new ECatSettingOverwriteManagerDefault();

        /// <summary>
        /// A shared restriction returned by GetNumberRestrictionOfDeviceByEsiInfo. It is built with
        /// the name "Unknown", -1 for both numeric arguments, no sections and true.
        /// </summary>
        private static readonly IGroupNumberRestriction _groupNumberRestriction =
            new SolsaVel.DescriptionFile.Structure.ObledexECAT.GroupNumberRestriction("Unknown", -1, -1,
                Enumerable.Empty<Section>(), true);

        /// <summary>
        /// The sole entry in CycleTimes, paired with IsOverwriteCycleTimeList returning true.
        /// </summary>
        private readonly List<uint> _cycleTime = new List<uint> {1000};

        /// <summary>
        /// The constructor is private, so code outside this class obtains the manager through
        /// Instance.
        /// </summary>
        private ECatSettingOverwriteManagerDefault()
        {
        }

        public static ICustomizedEtherCATRuleManager Instance => _instance;

        public bool IsOverwriteCycleTimeList => true;

        public IEnumerable<uint> CycleTimes => _cycleTime;

        public IRestriction Restriction => SolsaVel.DescriptionFile.Structure.ObledexECAT.Restriction.DEFAULT_RESTRICTION;

        /// <summary>
        /// This hook and the other void hooks below have empty bodies, so calling them on this
        /// class changes nothing.
        /// </summary>
        public void AfterProjectImplemented()
        {
        }

        public void AfterResetPdo(NodeInfo_ECAT_DeviceBase device, PdoMappingType pdoMappingType)
        {
        }

        /// <summary>
        /// Both out values are set before returning: result is false and messages is an empty list.
        /// The returned MyResult carries the not-supported message formatted with "unknown device".
        /// </summary>
        public MyResult Compile(out List<string> messages, out bool result)
        {
            result = false;
            messages = new List<string>();
            return MyResult.Failure(string.Format(Message.NotSupportDevice, "unknown device"));
        }

        public IEnumerable<NodeInfo_ECAT_DeviceBase> GetAllCANopenBuilderMotionAxisSupportSlave()
        {
            return Enumerable.Empty<NodeInfo_ECAT_DeviceBase>();
        }

        /// <summary>
        /// Returns OK with no addresses, whatever the device and bounds.
        /// </summary>
        public MyResult<IEnumerable<uint>> GetAvailableAddrList(IEsiDevice esiDevice, uint minValue, uint maxValue)
        {
            return MyResult<IEnumerable<uint>>.OK(Enumerable.Empty<uint>());
        }

        /// <summary>
        /// Reports zero available, as a success.
        /// </summary>
        public MyResult<uint> GetAvailableCount(SolsaVel.Common.Interface.DescriptionFile.ESI.IDevice deviceInfo,
            IEnumerable<NodeInfo_ECAT_DeviceBase> slaves, int maxDeviceCount)
        {
            return MyResult<uint>.OK(0);
        }

        /// <summary>
        /// The only virtual member of this class. The base version returns OK with no sections.
        /// </summary>
        public virtual MyResult<IEnumerable<Section>> GetDeviceIdAvailableRangeByEsiDevice(IEsiDevice esiDevice)
        {
            return MyResult<IEnumerable<Section>>.OK(Enumerable.Empty<Section>());
        }

        public MyResult<IRestriction> GetCurrentRestriction()
        {
            return MyResult<IRestriction>.OK(SolsaVel.DescriptionFile.Structure.ObledexECAT.Restriction
                .DEFAULT_RESTRICTION);
        }

        /// <summary>
        /// Returns null, so callers must cope with there being no default init command.
        /// </summary>
        public InitCommand.InitCommand GetDefaultInitCommand(NodeInfo_ECAT_DeviceBase device, uint index, uint subindex)
        {
            return null;
        }

        public bool IsCustomizedSetting(IEsiDevice esiDevice, uint index, uint subIndex)
        {
            return false;
        }

        public bool IsDeviceInCustomizedSetting(IEsiDevice esiDevice)
        {
            return false;
        }

        public MyResult<IDeviceCustomizedSetting> GetDeviceCustomizedSetting(
            SolsaVel.Common.Interface.DescriptionFile.ESI.IDevice device)
        {
            // "No setting" is expressed as an OK result holding the library's
            // no-customized-setting object, not as a failure.
            return MyResult<IDeviceCustomizedSetting>.OK(
                SolsaVel.DescriptionFile.Structure.ObledexECAT.DeviceCustomizedSetting.GetNoCustomizedSetting());
        }


        /// <summary>
        /// Accepts every device.
        /// </summary>
        public bool CheckIsValidDevice(IEsiDevice esiDevice)
        {
            return true;
        }

        public MyResult<IDeviceCustomizedSetting> GetDeviceCustomizedSettingByEsiDevice(IEsiDevice esiDevice)
        {
            return MyResult<IDeviceCustomizedSetting>.OK(
                SolsaVel.DescriptionFile.Structure.ObledexECAT.DeviceCustomizedSetting.GetNoCustomizedSetting());
        }

        /// <summary>
        /// Sets maxCount to 0 and isNoRestriction to false, then returns OK.
        /// </summary>
        public MyResult GetMaxCountOfEsiDevice(IEsiDevice esiDevice, int maxNetworkDevicesCount, out int maxCount,
            out bool isNoRestriction)
        {
            maxCount = 0;
            isNoRestriction = false;
            return MyResult.OK();
        }

        public MyResult<IEnumerable<IEsiNetworkViewProductInfo>> GetSupportEsiDevice()
        {
            return MyResult<IEnumerable<IEsiNetworkViewProductInfo>>.OK(Enumerable.Empty<IEsiNetworkViewProductInfo>());
        }

        /// <summary>
        /// Creates a fresh empty dictionary on each call, so adding to one result does not affect
        /// later calls.
        /// </summary>
        public Dictionary<string, IEnumerable<NodeInfo_ECAT_DeviceBase>> GroupSlaveByGroupName(
            IEnumerable<NodeInfo_ECAT_DeviceBase> slaves)
        {
            return new Dictionary<string, IEnumerable<NodeInfo_ECAT_DeviceBase>>();
        }

        public void InitCmds_Reset(NodeInfo_ECAT_DeviceBase device)
        {
        }

        public void ModuleInitCmds_Reset(NodeInfo_ECAT_DeviceBase device, SlotInfo slotInfo)
        {
        }

        public void MasterModuleBaseChanged()
        {
        }

        public void AddObservingDevice(NodeInfo_ECAT_DeviceBase device)
        {
        }

        /// <summary>
        /// Every device may allocate IO mapping.
        /// </summary>
        public bool CanSlaveAllocateIoMapping(NodeInfo_ECAT_DeviceBase device)
        {
            return true;
        }

        public void OverwriteEditability(NodeInfo_ECAT_DeviceBase device)
        {
        }

        public void SetSupportOpModeList(NodeInfo_ECAT_DeviceBase device)
        {
        }


        /// <summary>
        /// groupName is set to "Unknown" even though the method returns false.
        /// </summary>
        public bool TryGetGroupNameByEsiDevice(IEsiDevice esiDevice, out string groupName)
        {
            groupName = "Unknown";
            return false;
        }


        /// <summary>
        /// Unlike GetMaxCountOfEsiDevice, this sets isNoRestriction to true and returns the shared
        /// _groupNumberRestriction.
        /// </summary>
        public MyResult<IGroupNumberRestriction> GetNumberRestrictionOfDeviceByEsiInfo(IEsiDevice esiDevice,
            out bool isNoRestriction)
        {
            isNoRestriction = true;
            return MyResult<IGroupNumberRestriction>.OK(_groupNumberRestriction);
        }

        public void AfterSlotPdosAdded(NodeInfo_ECAT_DeviceBase device, uint slotIndex, SlotInfo slotInfo,
            PdoMappingType pdoMappingType)
        {
        }
    }
}
