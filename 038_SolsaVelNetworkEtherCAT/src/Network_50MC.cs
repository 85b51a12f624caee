/*
 * Specializes the limited-master EtherCAT network with a firmware I/O-mapping offset of zero,
 * which the base class obtains through an overridden property. Instances come either from the
 * public constructor, which passes its arguments straight to the base, or from the static factory.
 * The factory reaches the private constructor and adds the default setting-overwrite manager
 * singleton as the customized-rule manager.
 */
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT.OverwriteSettingFromXml;
using SolsaVel.Network.Interface;
using System;

namespace SolsaVel.Network.EtherCAT
{
    public class Network_50MC : Network_LimitedMaster
    {
        private const string ECAT_ZIP_PROJECT_NAME = "j.json";
        private const string ECAT_ZIP_METADATA_NAME = "m.json";
        private const int FIRMWARE_IOMAPPING_OFFSET = 0;

        /// <summary>
        /// Differs from the public constructor only in supplying
        /// ECatSettingOverwriteManagerDefault.Instance as the rule manager, so callers need not
        /// pass one.
        /// </summary>
        public static Network_50MC GenerateNetwork_15MC(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string networkPath, string networkName)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged)
        {
            return new Network_50MC(ECatSettingOverwriteManagerDefault.Instance, referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, allowTriggerSlaveDetailedChanged);
        }

        public Network_50MC(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string networkPath, string networkName)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged) : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, allowTriggerSlaveDetailedChanged)
        {
        }

        private Network_50MC(ICustomizedEtherCATRuleManager manager, IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string networkPath, string networkName)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged) :
            base(manager, referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, allowTriggerSlaveDetailedChanged)
        {

        }

        /// <summary>
        /// Fixed at zero for this network type through the constant above.
        /// </summary>
        protected override int FirmwareIomappingOffset => FIRMWARE_IOMAPPING_OFFSET;
    }
}
