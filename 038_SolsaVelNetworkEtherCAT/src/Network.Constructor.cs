using System;
using System.Collections.Generic;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT.DistributedClock;
using SolsaVel.Network.EtherCAT.OverwriteSettingFromXml;
using SolsaVel.Network.Interface;

namespace SolsaVel.Network.EtherCAT
{
    public partial class Network
    {
        /// <summary>
        /// A network of the master that referenceModule stands for: the master node is the first
        /// node; Nodes holds it and every slave (Slaves_CollectionChanged keeps them in step).
        /// </summary>
        public Network(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged)
            : base(networkId, messageBoxService, getStationDirectoryPath)
        {
            _allowTriggerSlaveDetailedChanged = allowTriggerSlaveDetailedChanged;
            _ecatTagInfosBySecName = new Dictionary<int, EcatTagInfo>();
            Slaves = _slaves;
            _slaves.CollectionChanged += Slaves_CollectionChanged;
            MasterNode = new NodeInfo_ECAT_Master(referenceModule, masterNodeId, MasterDcMode.BusShift, this);
            Nodes.Add(MasterNode);
        }
    }

    /// <summary>
    /// A network of a master that takes a limited set of slaves (a motion controller or a
    /// controller's EtherCAT port): it may carry its own rule manager, and the master's firmware
    /// version and product code.
    /// </summary>
    public abstract class Network_LimitedMaster : Network
    {
        private readonly ICustomizedEtherCATRuleManager _overwriteManager;

        protected Network_LimitedMaster(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, allowTriggerSlaveDetailedChanged)
        {
        }

        protected Network_LimitedMaster(ICustomizedEtherCATRuleManager manager, IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath, bool allowTriggerSlaveDetailedChanged)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, allowTriggerSlaveDetailedChanged)
        {
            _overwriteManager = manager;
        }

        protected Network_LimitedMaster(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string, string)> getStationDirectoryPath, string masterFirmwareVersion, string masterProductCode, bool allowTriggerSlaveDetailedChanged)
            : base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, allowTriggerSlaveDetailedChanged)
        {
            MasterFirmwareVersion = masterFirmwareVersion;
            MasterProductCode = masterProductCode;
            // The master's rule file (chosen by its firmware and product code) is not in the tree: the default rules stand.
            _overwriteManager = ECatSettingOverwriteManagerDefault.Instance;
        }

        public override ICustomizedEtherCATRuleManager OverwriteManager => _overwriteManager ?? base.OverwriteManager;

        /// <summary>The compile of a limited master, its failure as a list of messages (the EtherCAT network view, 009, logs each).</summary>
        public bool Compile(out List<string> messages)
        {
            var result = Compile();
            messages = result.Result ? new List<string>() : new List<string> { result.ErrorMessage };
            return result.Result;
        }

        public string MasterFirmwareVersion { get; }

        public string MasterProductCode { get; }
    }
}
