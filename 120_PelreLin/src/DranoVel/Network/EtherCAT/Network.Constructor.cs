// 120's version of 038's Network.Constructor (Network's constructor and Network_LimitedMaster), on 120's own types.
using System;
using System.Collections.Generic;
using SolsaVel.Common.Utility;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public partial class Network
    {
        public Network(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath, IIoMappingResetMessageBox ioMappingResetMessageBox)
            : base(networkId, messageBoxService, getStationDirectoryPath)
        {
            _ioMappingResetMessageBox = ioMappingResetMessageBox;
            _ecatTagInfosBySecName = new Dictionary<int, EcatTagInfo>();
            _slaves = new ObservableCollectionExEx<NodeInfo_ECAT_DeviceBase>();
            _nonFixedHotConnectMasters = new List<NodeInfo_ECAT_DeviceBase>();
            Slaves = _slaves;
            _slaves.CollectionChanged += Slaves_CollectionChanged;
            MasterNode = new NodeInfo_ECAT_Master(referenceModule, masterNodeId, MasterDcMode.BusShift, this);
            Nodes.Add(MasterNode);
        }
    }

    public abstract class Network_LimitedMaster : Network
    {
        private readonly ICustomizedEtherCATRuleManager _overwriteManager;

        /// <param name="allowTriggerSlaveDetailedChanged">Kept for the callers; 120's network raises no per-slave detail changes.</param>
        protected Network_LimitedMaster(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged, IIoMappingResetMessageBox ioMappingResetMessageBox)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, ioMappingResetMessageBox)
        {
        }

        protected Network_LimitedMaster(ICustomizedEtherCATRuleManager manager, IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath, IIoMappingResetMessageBox ioMappingResetMessageBox)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, ioMappingResetMessageBox)
        {
            _overwriteManager = manager;
        }

        protected Network_LimitedMaster(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath, string masterFirmwareVersion, string masterProductCode, bool allowTriggerSlaveDetailedChanged, IIoMappingResetMessageBox ioMappingResetMessageBox)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, ioMappingResetMessageBox)
        {
            MasterFirmwareVersion = masterFirmwareVersion;
            MasterProductCode = masterProductCode;
            // As 038's version: the master's rule file (chosen by its firmware and product code) is not in the tree, the default rules stand.
            _overwriteManager = ECatSettingOverwriteManagerDefault.Instance;
        }

        public override ICustomizedEtherCATRuleManager OverwriteManager => _overwriteManager ?? base.OverwriteManager;

        public string MasterFirmwareVersion { get; }

        public string MasterProductCode { get; }

        /// <summary>The rule of the slaves' order, shown when the user sets a device position.</summary>
        public abstract string MessageSlaveOrderRule { get; }

        /// <summary>The hint on the station addresses of the white-listed slaves.</summary>
        public abstract string MessageWhiteListHint { get; }

        /// <summary>White-listed slaves: station addresses 1 to 64 unless the master's table says less.</summary>
        public virtual uint WhiteListSlaveMinimumStationAddress => 1;

        public virtual uint WhiteListSlaveMaximumStationAddress => 0x40;

        public abstract uint ThirdPartySlaveMinimumStationAddress { get; }

        public abstract uint ThirdPartySlaveMaximumStationAddress { get; }

        protected abstract int THIRD_PARTY_SLAVE_ADDRESS_START { get; }
    }
}
