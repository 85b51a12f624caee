/*
 * Manages an EtherCAT network whose slaves are split between two station-address ranges: 1–16 for
 * devices that qualify by their number restriction, and 17–24 for all the others. PrepareDataFlow
 * walks the chain from the master's port B and sorts the devices into those two lists.
 * ResetAddress then numbers each list consecutively from the start of its range. It runs whenever
 * the slave collection changes or a node is reconnected, except while _loadingProject is set.
 * Insertion and the API/NewBuild switch rewire the chain and then call ResetAddress. The network
 * can also be exported as LZMA-compressed bytes and loaded back from them, with the apply step
 * handed back as a deferred function.
 */
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using static SolsaVel.Common.Utility.RangeUtility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.Structure.Node;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using PelreLin.DranoVel.UIFramework;
using System.Text.RegularExpressions;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using System.IO;
using CompressionLevel = System.IO.Compression.CompressionLevel;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    public class Network_ASFECAT : Network_LimitedMaster
    {

        #region Fields

        /// <summary>
        /// Entry names inside the zip archive. GetCompressedProjectNetwork writes the serialized
        /// network and the metadata under these names, and LoadCompressedProjectNetwork requires
        /// both to be present.
        /// </summary>
        public const string ECAT_ZIP_PROJECT_NAME = "j.json";
		public const string ECAT_ZIP_METADATA_NAME = "m.json";

        private const int FIRMWARE_IOMAPPING_OFFSET = 0;

		/// <summary>
		/// Copied from the overwrite restriction's minimum in InitialDeviceAddrList; it keeps its
		/// default of 0 when there is no restriction.
		/// </summary>
		private int _minDeviceCount;
        /// <summary>
        /// Default address pools per device group: Server and VFD share 1–16, and RTU gets 17–24
        /// (Range(17, 8)). InitialDeviceAddrList, called from the constructor, clears this
        /// dictionary, so these values only stand until that call.
        /// </summary>
        private readonly Dictionary<DeviceType, List<uint>> DeviceAddrList = new Dictionary<DeviceType, List<uint>>
        {
            { DeviceType.Server, Enumerable.Range(1, 16).Select(i => (uint)i).ToList() },
            { DeviceType.VFD, Enumerable.Range(1, 16).Select(i => (uint)i).ToList() },
            { DeviceType.RTU, Enumerable.Range(17, 8).Select(i => (uint)i).ToList() },
            { DeviceType.Unknown, new List<uint>() },
        };
        /// <summary>
        /// Replaced by the restriction's maximum in InitialDeviceAddrList when a restriction
        /// exists; otherwise it stays 24, the top of the third-party range.
        /// </summary>
        private int _maxDeviceCount = 24;

        #endregion

        #region Constructor

        public Network_ASFECAT(IECATMasterModuleInfo referenceModule, Guid networkId, Guid masterNodeId, IMessageBoxService messageBoxService, Func<bool, (string rootPath, string stationPath)> getStationDirectoryPath, IIoMappingResetMessageBox ioMappingResetMessageBox)
			: base(referenceModule, networkId, masterNodeId, messageBoxService, getStationDirectoryPath, "01.00.00", "0x00000200010B", true, ioMappingResetMessageBox)
        {
			MasterNode.DcMode = MasterDcMode.MasterShift;

			// The cycle times come from the overwrite manager and are frozen into a read-only
			// array.
			CycleTimes = Array.AsReadOnly(OverwriteManager.CycleTimes.ToArray());
			// Runs after the base constructor because it reads OverwriteManager.Restriction.
			InitialDeviceAddrList();
			// The master takes the first allowed cycle time only when the list is non-empty;
			// otherwise its SyncCycleTime is left as it is.
			if (CycleTimes.Any())
			{
				MasterNode.SyncCycleTime = CycleTimes.First();
			}

			// Both handlers end in ResetAddress, so any add, remove or rewire renumbers every
			// slave.
			Slaves.CollectionChanged += Slaves_CollectionChanged;
			NodeReconnectedEvent += Network_ASFECAT_NodeReconnectedEvent;
		}

        void Network_ASFECAT_NodeReconnectedEvent(Guid arg1, Guid arg2)
        {
            // While a project is loading, this returns early, so the addresses in the loaded data
            // are not renumbered as each node is reconnected.
            if (_loadingProject) { return; }

			ResetAddress();
		}

		void Slaves_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Same guard as the reconnect handler: slaves added during a project load keep their
			// loaded addresses.
			if (_loadingProject) { return; }

			ResetAddress();
		}

		#endregion

		public override bool LayoutWithProtocolHeaders => true;

        public override string MessageSlaveOrderRule =>
            Message_EtherCAT.ECAT_SLAVE_ORDER_RULE_ASFECAT;

        public override string MessageWhiteListHint =>
            Message_EtherCAT.ECAT_WHITE_LIST_HINT_FECAT;

        /// <summary>
        /// White-list (API) devices use 1–16 and third-party devices use 17–24. ResetAddress, the
        /// insert checks and the limit messages all derive their numbers from these four values.
        /// </summary>
        public override uint WhiteListSlaveMinimumStationAddress => 1;
        public override uint WhiteListSlaveMaximumStationAddress => 16;
        public override uint ThirdPartySlaveMinimumStationAddress => 17;
        public override uint ThirdPartySlaveMaximumStationAddress => 24;

        protected override int FirmwareIomappingOffset => 0;

        protected override long FirmwareIomappingMax => 4000;

        #region Private Fields

        /// <summary>
        /// Same value as ThirdPartySlaveMinimumStationAddress. ChangeDeviceToSpecialApiPart
        /// compares a device's current address against it to tell which side of the split the
        /// device is on.
        /// </summary>
        protected override int THIRD_PARTY_SLAVE_ADDRESS_START => 17;

        #endregion

        #region Serialize Helper

        #endregion

        #region Public Method

        /// <summary>
        /// 更改該Device為FECAT_Special API部分或者FECAT_Special NewBuild部分。
        /// </summary>
        /// <param name="nodeId">新建的Device之NodeId</param>
        /// <param name="changeToApi">True，變為FECAT_Special API部分; False，變為FECAT_Special NewBuild部分。 </param>
        public MyResult ChangeDeviceToSpecialApiPart(Guid nodeId, bool changeToApi)
        {
            // The node must be one of the slaves; the master or an unknown id fails here.
            var device = Slaves.FirstOrDefault(x => x.Id == nodeId);
            if (device == null) { return MyResult.Failure(Message.CannotFindSlave); }

            // Only a device whose input port A is MII can be moved between the two segments.
            if (!device.PortA.IsMII) { return MyResult.Failure("Can not change status."); }

            // Addresses the overwrite manager allows for this ESI device between 1 and
            // MAX_DEVICES; the next line drops those already held by any slave.
            var availableOldAddress = OverwriteManager.GetAvailableAddrList(device.DeviceInfo.EsiDevice, 1, (uint)MAX_DEVICES);

            if (!availableOldAddress.Result) { return MyResult.Failure(availableOldAddress.ErrorMessage); }

            var availableNewAddressList = availableOldAddress.ReturnValue.Except(Slaves.Select(x => x.Information.StationAddress)).ToList();
            if (changeToApi)
            {
                // A device below 17 is already on the API side, so nothing changes. Otherwise only
                // free addresses below 17 remain; for example, free {3, 5, 20} becomes {3, 5}.
                if (THIRD_PARTY_SLAVE_ADDRESS_START > device.Information.StationAddress) { return MyResult.OK(); }
                availableNewAddressList = availableNewAddressList.Where(x => x < THIRD_PARTY_SLAVE_ADDRESS_START).ToList();
            }
            else
            {
                // Mirror of the API case: a device at 17 or above is already NewBuild, and only
                // free addresses from 17 upward remain.
                if (THIRD_PARTY_SLAVE_ADDRESS_START <= device.Information.StationAddress) { return MyResult.OK(); }
                availableNewAddressList = availableNewAddressList.Where(x => x >= THIRD_PARTY_SLAVE_ADDRESS_START).ToList();
            }

            if (availableNewAddressList.Any() == false)
            {
                return MyResult.Failure(UIFramework.UIFrameworkManager.LanguageManager.GetString("ECAT_FECAT_STATUS_SWITCHING_OUT_OF_ADDRESS"));
            }

            // Classifies the current chain the same way ResetAddress does, so the checks below
            // agree with how addresses would be assigned.
            PrepareDataFlow(out var deltaAxesDevices, out var nonDeltaAxesDevices);

            var selfNode = device;
			NodeInfo_ECAT_Base targetNextNode;
			if (changeToApi)
            {
                // Even when the address test above passed, a device that PrepareDataFlow already
                // puts in the API list is left untouched.
                if (deltaAxesDevices.Contains(selfNode)) { return MyResult.OK(); }

                // The device will be placed after the last API device that has both an MII input
                // and an MII output; with none, it goes directly after the master.
                targetNextNode = deltaAxesDevices.LastOrDefault(x => x.PortA.IsMII && x.Ports.Any(y => !y.Input && y.IsMII));
                if (targetNextNode == null) { targetNextNode = MasterNode; }
            }
            else
            {
                if (nonDeltaAxesDevices.Contains(selfNode)) { return MyResult.OK(); }

                // A NewBuild device goes after the last qualifying non-API device. Failing that,
                // it goes after the last qualifying API device, and failing that, after the
                // master, so it always lands behind the API segment.
                targetNextNode = nonDeltaAxesDevices.LastOrDefault(x => x.PortA.IsMII && x.Ports.Any(y => !y.Input && y.IsMII));
                if (targetNextNode == null) { targetNextNode = deltaAxesDevices.LastOrDefault(x => x.PortA.IsMII && x.Ports.Any(y => !y.Input && y.IsMII)); }
                if (targetNextNode == null) { targetNextNode = MasterNode; }
            }

            // The device is itself the insertion point, so no rewiring is needed and only its
            // address changes.
            if (targetNextNode == selfNode)
            {
                selfNode.Information.StationAddress = availableNewAddressList.First();
                ResetAddress();
                return MyResult.OK();
            }




            // Neighbours are captured before any link is cut: the node feeding port A, the node on
            // this device's first MII output, and the node currently following the target.
            var selfFormerNode = device.PortA.ConnectTo.Node;
            var selfNextNode = device.Ports.FirstOrDefault(x => !x.Input && x.IsMII).ConnectTo?.Node;
            var targetOriginNextNode = targetNextNode.Ports.FirstOrDefault(x => !x.Input && x.IsMII).ConnectTo?.Node;

            // The device already sits directly after the target, so again only the address
            // changes.
            if (selfFormerNode == targetNextNode)
            {
                selfNode.Information.StationAddress = availableNewAddressList.First();
                ResetAddress();
                return MyResult.OK();
            }

            // Detaches the device from its former predecessor. If a node followed it, that node is
            // wired straight to the former predecessor, which keeps the chain continuous.
            var targetFormerPort = selfFormerNode.Ports.FirstOrDefault(x => x.Input == false && x.ConnectTo != null && x.ConnectTo.Node == selfNode);
            targetFormerPort.ConnectTo = null;
            selfNode.PortA.ConnectTo = null;
            if (selfNextNode != null)
            {
                selfNode.Ports.FirstOrDefault(x => x.Input == false && x.ConnectTo != null && x.ConnectTo.Node == selfNextNode).ConnectTo = null;
                targetFormerPort.ConnectTo = new ConnectTo(selfNextNode, Port.A);
                selfNextNode.PortA.ConnectTo = new ConnectTo(selfFormerNode, targetFormerPort.Port);
            }
            EtherCAT.PortEtherCAT newPreviousPort = null;
            // When the target already had a successor, the device is spliced between them. Its
            // first MII output takes over the successor, and both ends of each link are set.
            if (targetOriginNextNode != null)
            {
                newPreviousPort = targetNextNode.Ports.FirstOrDefault(x => x.Input == false && x.ConnectTo != null && x.ConnectTo.Node == targetOriginNextNode);
                newPreviousPort.ConnectTo = null;
                targetOriginNextNode.PortA.ConnectTo = null;
                var selfPort = selfNode.Ports.FirstOrDefault(x => x.Input == false && x.IsMII);
                selfPort.ConnectTo = new ConnectTo(targetOriginNextNode, Port.A);
                targetOriginNextNode.PortA.ConnectTo = new ConnectTo(selfNode, selfPort.Port);
            }
            else
            {
                // The target had no successor, so its first MII output becomes the link to the
                // moved device.
                newPreviousPort = targetNextNode.Ports.FirstOrDefault(x => x.Input == false && x.IsMII);
            }

            // Links are written on both sides: the target's output points to the device's port A,
            // and port A points back to that output.
            newPreviousPort.ConnectTo = new ConnectTo(selfNode, Port.A);
            selfNode.PortA.ConnectTo = new ConnectTo(targetNextNode, newPreviousPort.Port);

            // The address is set before ResetAddress because PrepareDataFlow partly classifies a
            // device by whether its current address lies in its restriction's range. ResetAddress
            // then renumbers both lists consecutively.
            selfNode.Information.StationAddress = availableNewAddressList.First();
            ResetAddress();

            // Tells subscribers that the node now follows targetNextNode.
            RaiseNodeReconnectedEvent(selfNode.Id, targetNextNode.Id);

			return MyResult.OK();
        }

        /// <summary>
        /// Check if the number of Device type restricted will exceed
        /// </summary>
        /// <param name="insertSlavesCount">Insert slave count</param>
        /// <param name="previousNodeId">Slave previous node id</param>
        /// <param name="newSlaveDeviceId">New slave device id</param>
        /// <param name="previousPortType">Slave previous port type</param>
        /// <param name="isNeedToAskUser">Ask user action</param>
        /// <param name="outPreNode">OUT, outPreNode</param>
        /// <param name="availableAddresses">OUT, availableAddresses</param>
        /// <param name="newInsertSlaveCount">OUT, newInsertSlaveCount</param>
        /// <param name="slaveCount">OUT, slaveCount</param>
        /// <param name="previousPhysicsType">OUT, previousPhysicsType</param>
        /// <param name="deviceInfo">OUT, deviceInfo</param>
        /// <returns>Result</returns>
        public override MyResult CheckInsertMultiSlaves(uint insertSlavesCount, Guid previousNodeId, int newSlaveDeviceId, Port previousPortType, bool isNeedToAskUser,
            out NodeInfo_ECAT_Base outPreNode, out List<uint> availableAddresses, out uint newInsertSlaveCount, out uint slaveCount, out PhysicsType previousPhysicsType, out IDevice deviceInfo)
        {
            // All out values get defaults first, so every early failure leaves them defined. Both
            // counts start at the requested number.
            outPreNode = null;
            availableAddresses = new List<uint>();
            newInsertSlaveCount = insertSlavesCount;
            slaveCount = insertSlavesCount;
            previousPhysicsType = PhysicsType.None;
            deviceInfo = null;

            var preNode = Nodes.FirstOrDefault(x => x.Id == previousNodeId);
            // The previous node can be the master or any ESI-based device; any other node type, or
            // an unknown id, fails.
            if (!(preNode is NodeInfo_ECAT_Base preEsiNode))
            {
                return MyResult<Guid>.Failure(string.Format(Message_EtherCAT.ErrorCannotFindNodeByNodeId, previousNodeId));
            }
            outPreNode = preEsiNode;

            // When the previous node is the master, the address stays 0, so every allowed address
            // counts as lying after it.
            uint previousAddress = 0;
            if (preEsiNode is NodeInfo_ECAT_DeviceBase prevDevice)
            {
                previousAddress = prevDevice.Information.StationAddress;
            }

            var portInfo = preEsiNode.Ports.FirstOrDefault(x => x.Port == previousPortType);
            if (portInfo == null)
            {
                return MyResult<Guid>.Failure(string.Format(Message_EtherCAT.ErrorCannotFindPortInNode, preNode.Id));
            }
            previousPhysicsType = portInfo.PhysicsType;

            deviceInfo = DiaReader.GetEsiDeviceInfo(newSlaveDeviceId);
            if (deviceInfo == null)
            {
                return MyResult<Guid>.Failure(Message_EtherCAT.ErrorCannotFindEsiDeviceIdByDiaDeviceId);
            }

            // Each inserted device uses one address for itself plus one per sub-device. For
            // example, inserting 3 devices with 2 sub-devices each needs slaveCount 9.
            var subDeviceCount = deviceInfo.SubDeviceList.Count() + 1;
            slaveCount = insertSlavesCount * (uint)subDeviceCount;

            var availableCount = GetAvaileCount(deviceInfo);
            if (!availableCount.Result)
            {
                return MyResult<Guid>.Failure(availableCount.ErrorMessage);
            }
            var allAvailableAddresses = GetAvailableAddrList(deviceInfo);
            if (!allAvailableAddresses.Result)
            {
                return MyResult<Guid>.Failure(allAvailableAddresses.ErrorMessage);
            }
            // New devices follow the previous node, so only addresses above its address are
            // candidates.
            availableAddresses = allAvailableAddresses.ReturnValue.Where(x => x > previousAddress).ToList();

            if (!availableAddresses.Any())
            {
                // The limit quoted depends on where the next address would fall: inside the
                // third-party range it is 8 (24 − 17 + 1); otherwise it is 24 (24 − 1 + 1).
                if (previousAddress + 1 >= ThirdPartySlaveMinimumStationAddress)
                {
                    var deviceSlaveMaxCount = 1 + ThirdPartySlaveMaximumStationAddress - ThirdPartySlaveMinimumStationAddress;
                    return MyResult<List<uint>>.Failure(string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, deviceSlaveMaxCount));
                }

                var deviceSlaveMaxCount2 = 1 + ThirdPartySlaveMaximumStationAddress - WhiteListSlaveMinimumStationAddress;
                return MyResult<List<uint>>.Failure(string.Format(Message_EtherCAT.ErrorSlavesCountExceedsLimit, deviceSlaveMaxCount2));
            }

            // The request fits in full only when both the overwrite manager's count and the list
            // of free addresses cover slaveCount.
            if (availableCount.ReturnValue >= slaveCount && availableAddresses.Count >= slaveCount)
            {
                newInsertSlaveCount = insertSlavesCount;
                return MyResult.OK();
            }

            var availableCountPerSlave = (uint)subDeviceCount;
            // Otherwise, only whole devices are offered. For example, with availableCount 10, 7
            // addresses and 3 addresses per device, min(10, 7) / 3 gives 2 devices.
            uint availableSlaveCount = (uint)(Math.Min((long)availableCount.ReturnValue, (long)availableAddresses.Count) / availableCountPerSlave);
            // Accepting reduces newInsertSlaveCount to what fits. Declining returns a failure with
            // an empty message, which callers get when the user cancels.
            if (AskToContinueInsertDevice((int)availableSlaveCount, deviceInfo, preEsiNode) == MyDialogResult.Yes)
            {
                insertSlavesCount = availableSlaveCount;
                newInsertSlaveCount = insertSlavesCount;
                return MyResult.OK();
            }

            return MyResult<Guid>.Failure(string.Empty);
        }
        public override MyResult<Guid> InsertMultiSlaves(uint insertSlavesCount, Guid previousNodeId, int newSlaveDeviceId, Port previousPortType, bool isNeedToAskUser = true)
        {
            // Without a message box service the question counts as answered Yes, so insertion
            // proceeds without prompting.
            MyDialogResult AskUserToContinueAction(string message)
            {
                if (MessageBoxService == null) return MyDialogResult.Yes;
                return MessageBoxService.ShowDialog(message, SolsaVel.Language.Common.Confirm,
                    MyMessageBoxButtons.YesNo, MyMessageBoxIcon.Question, MyMessageBoxDefaultButton.Button1);
            }

            // The check may lower the count after asking the user; newInsertSlaveCount carries the
            // figure to use from here on.
            var checkResult = CheckInsertMultiSlaves(insertSlavesCount, previousNodeId, newSlaveDeviceId, previousPortType, isNeedToAskUser,
                out var preEsiNode, out _, out var newInsertSlaveCount, out var slaveCount, out _, out var deviceInfo);
            if (!checkResult)
            {
                return MyResult<Guid>.Failure(checkResult.ErrorMessage);
            }

            uint previousAddress = 0;
            if (preEsiNode is NodeInfo_ECAT_DeviceBase prevDevice)
            {
                previousAddress = prevDevice.Information.StationAddress;
            }

            // Once the previous device is at 24 or above, no address is left for anything after
            // it.
            if (previousAddress >= ThirdPartySlaveMaximumStationAddress)
            {
                return MyResult<Guid>.Failure($"站號最大值：{ThirdPartySlaveMaximumStationAddress}。");
            }


            var numRes = OverwriteManager.GetNumberRestrictionOfDeviceByEsiInfo(deviceInfo.EsiDevice, out bool hasMarkId);
            // A connected output port means the new devices go into the middle of the chain.
            // Without one they are appended at the end, and the base insertion handles that
            // directly.
            var previousPort = preEsiNode.Ports.FirstOrDefault(x => x.Input == false && x.ConnectTo != null);

            if (previousPort == null)
            {
                return base.InsertMultiSlaves(newInsertSlaveCount, previousNodeId, newSlaveDeviceId, previousPortType, true);
            }

            // Address of the device that will end up right after the inserted ones. The cast
            // expects the connected node to be a device.
            var nextDeviceAddress = ((NodeInfo_ECAT_DeviceBase)previousPort.ConnectTo.Node).Information.StationAddress;
            // 站號連線在非原生費卡段
            if (numRes.ReturnValue.IdIntevals.Any(x => x.StartValue == 1) == false)
            {

                if (nextDeviceAddress <= WhiteListSlaveMaximumStationAddress)
                {
                    return MyResult<Guid>.Failure(
                        string.Format(
                            UIFramework.UIFrameworkManager.LanguageManager.GetString("ECAT_TRY_INSERT_NON_DELTA_DRIVE_TO_API_AREA"),
                            WhiteListSlaveMinimumStationAddress,
                            WhiteListSlaveMaximumStationAddress
                        )
                    );

                }
            }
            // 站號連線在原生費卡段
            else
            {
                // An API-type insert into a network with no API slaves at all needs no address
                // room, so it goes straight to the base.
                var allApiDevice = Slaves.Where(x => x.Information.StationAddress <= WhiteListSlaveMaximumStationAddress).ToList();
                if (!allApiDevice.Any())
                {
                    return base.InsertMultiSlaves(newInsertSlaveCount, previousNodeId, newSlaveDeviceId, previousPortType, true);
                }
                var maxApiAddress = (long)allApiDevice.Max(x => x.Information.StationAddress);
                // Overflow of the API range: highest API address + devices to insert − 16. For
                // example, highest 14 plus 4 new devices gives 2 over the range, which triggers
                // the question below.
                var apiShortageQty = maxApiAddress + newInsertSlaveCount - WhiteListSlaveMaximumStationAddress;

                if (apiShortageQty > 0)
                {
                    var message = string.Format(
                        UIFramework.UIFrameworkManager.LanguageManager.GetString("ECAT_ASK_API_PART_IS_FULL"),
                        WhiteListSlaveMinimumStationAddress,
                        WhiteListSlaveMaximumStationAddress,
                        apiShortageQty
                        ) + Environment.NewLine + Message.ECAT_PDO_REMOVE_WARNING;

                    if (isNeedToAskUser && AskUserToContinueAction(message) != MyDialogResult.Yes)
                    {
                        return MyResult<Guid>.Failure(string.Empty);
                    }
                    // The user has already confirmed, so the base insertion is told not to ask
                    // again.
                    isNeedToAskUser = false;

                    // Makes room by pushing later devices up. tempAddress starts at previous +
                    // count, and each following device at or below it moves to the next number.
                    // For example, previous 5, count 2 and followers 6, 7, 9 become 8, 9, 10; the
                    // loop stops at the first device already above tempAddress.
                    uint tempAddress = previousAddress + newInsertSlaveCount;

                    List<NodeInfo_ECAT_DeviceBase> allDevices =
                        GetAllSlaveConnectedToSpecificPort(MasterNode.PortB)
                            .Where(x => x.Information.StationAddress > previousAddress)
                            .ToList();
                    foreach (var device in allDevices.Where(x => x.Information.StationAddress > previousAddress))
                    {
                        if (device.Information.StationAddress > tempAddress)
                        {
                            break;
                        }
                        tempAddress++;
                        device.Information.StationAddress = tempAddress;
                    }

                }
            }

            // Passes the possibly reduced count and the updated ask flag to the base insertion.
            return base.InsertMultiSlaves(newInsertSlaveCount, previousNodeId, newSlaveDeviceId, previousPortType, isNeedToAskUser);
        }

        internal override MyResult<Guid> InsertSlave(NodeInfo_ECAT_Base previousNode, NodeInfo_ECAT_Device newDevice, Port previousPortType, bool isNeedToAskUser)
        {
            uint previousAddress = 0;
            if (previousNode is NodeInfo_ECAT_DeviceBase prevDevice)
            {
                previousAddress = prevDevice.Information.StationAddress;
            }

            // Same cap as InsertMultiSlaves: nothing can follow a device at 24 or above.
            if (previousAddress >= ThirdPartySlaveMaximumStationAddress)
            {
                return MyResult<Guid>.Failure($"站號最大值：{ThirdPartySlaveMaximumStationAddress}。");
            }


            var previousPort = previousNode.Ports.FirstOrDefault(x => x.Input == false && x.ConnectTo != null);

            // Appending at the chain end returns the base result as it is, without the address
            // assignment below.
            if (previousPort == null)
            {
                return base.InsertSlave(previousNode, newDevice, previousPortType, isNeedToAskUser);
            }
            var nextDeviceAddress = ((NodeInfo_ECAT_DeviceBase)previousPort.ConnectTo.Node).Information.StationAddress;

            var numRes = OverwriteManager.GetNumberRestrictionOfDeviceByEsiInfo(newDevice.DeviceInfo.EsiDevice, out bool hasMarkId);
            // 站號連線在原生費卡段            
            if (numRes.ReturnValue.IdIntevals.Any(x => x.StartValue == 1) == false
                && nextDeviceAddress <= WhiteListSlaveMaximumStationAddress)
            {
                return MyResult<Guid>.Failure(
                    string.Format(
                        UIFramework.UIFrameworkManager.LanguageManager.GetString("ECAT_TRY_INSERT_NON_DELTA_DRIVE_TO_API_AREA"),
                        WhiteListSlaveMinimumStationAddress,
                        WhiteListSlaveMaximumStationAddress
                    )
                );
            }

            // The node is linked in first; its address is only touched once the base insertion has
            // succeeded.
            var result = base.InsertSlave(previousNode, newDevice, previousPortType, isNeedToAskUser);
            if (!result)
            {
                return result;
            }

            // Provisional address right after the predecessor, for example 4 after 3. It matters
            // because PrepareDataFlow checks whether the address is in range; ResetAddress then
            // assigns the final numbers.
            newDevice.Information.StationAddress = previousAddress + 1;
            ResetAddress();

            return result;
        }

        /// <summary>
        /// Puts the slaves back in the order of the slave order rule (asked for by the main
        /// application's network view, 098): drives from the first station address in chain
        /// order, then the other slaves from the third-party range.
        /// </summary>
        public void ReorderTopology()
        {
            ResetAddress();
        }

        private void ResetAddress()
        {
            // Both lists come back in chain order, so the numbering follows the physical order
            // from the master.
            PrepareDataFlow(out var deltaAxesDevices, out var nonDeltaAxesDevices);
            // API devices are numbered from 1 and the rest from 17. For example, a chain A (API),
            // B (other), C (API) gives A=1, C=2, B=17.
            uint apiAddress = WhiteListSlaveMinimumStationAddress;
            foreach (var device in deltaAxesDevices)
            {
                device.Information.StationAddress = apiAddress++;
            }
            apiAddress = ThirdPartySlaveMinimumStationAddress;
            foreach (var device in nonDeltaAxesDevices)
            {
                device.Information.StationAddress = apiAddress++;
            }
        }

        private void PrepareDataFlow(out List<NodeInfo_ECAT_DeviceBase> deltaAxesDevice, out List<NodeInfo_ECAT_DeviceBase> notDeltaAxesDevice)
        {
            // 排序東西
            var allNodesOrdered = GetAllSlaveConnectedToSpecificPort(MasterNode.PortB);

            deltaAxesDevice = new List<NodeInfo_ECAT_DeviceBase>();
            notDeltaAxesDevice = new List<NodeInfo_ECAT_DeviceBase>();
            // Only the first 16 devices in the chain can count as API; each one is cast to
            // NodeInfo_ECAT_DeviceBase.
            foreach (NodeInfo_ECAT_DeviceBase device in allNodesOrdered.Take((int)WhiteListSlaveMaximumStationAddress))
            {
                var numRes = OverwriteManager.GetNumberRestrictionOfDeviceByEsiInfo(device.DeviceInfo.EsiDevice, out bool hasMarkId);
                // A device goes to the non-API list when it carries a mark id, when the
                // restriction lookup fails, or when its current address is outside its
                // restriction's range.
                if (hasMarkId == true || numRes.Result == false || numRes.ReturnValue.IsSlaveAddressInRange(device.Information.StationAddress) == false)
                {
                    notDeltaAxesDevice.Add(device);
                    continue;
                }

                // Only a restriction with an interval starting at address 1 makes a device an API
                // candidate.
                if (numRes.ReturnValue.IdIntevals.Any(x => x.StartValue == 1))
                {
                    // A negative Max means no limit. The test uses <, so with Max = 3 a fourth
                    // device is refused, when the list already holds 3.
                    if (numRes.ReturnValue.Max < 0 || deltaAxesDevice.Count < numRes.ReturnValue.Max)
                    {
                        deltaAxesDevice.Add(device);
                        continue;
                    }
                }
                // This also catches API candidates refused because their restriction's Max was
                // reached.
                notDeltaAxesDevice.Add(device);
            }
            // Every device after the first 16 is non-API regardless of type, and is appended in
            // chain order.
            notDeltaAxesDevice.AddRange(allNodesOrdered.Skip((int)WhiteListSlaveMaximumStationAddress));
        }

        /// <summary>
        /// Classifies the whole chain like PrepareDataFlow, but with no 16-device cut and no Max
        /// limit. Returns the last non-API device with an MII input and an MII output, or null.
        /// </summary>
        private NodeInfo_ECAT_DeviceBase FindLastThirdPartyDeviceIsMiiInAndMiiOut()
        {
            // 排序東西
            var allNodesOrdered = GetAllSlaveConnectedToSpecificPort(MasterNode.PortB);

            List<NodeInfo_ECAT_DeviceBase> apiPartDevices = new List<NodeInfo_ECAT_DeviceBase>();
            List<NodeInfo_ECAT_DeviceBase> nonApiDevices = new List<NodeInfo_ECAT_DeviceBase>();
            foreach (NodeInfo_ECAT_DeviceBase device in allNodesOrdered)
            {
                var numRes = OverwriteManager.GetNumberRestrictionOfDeviceByEsiInfo(device.DeviceInfo.EsiDevice, out bool hasMarkId);
                if (hasMarkId == true || numRes.Result == false || numRes.ReturnValue.IsSlaveAddressInRange(device.Information.StationAddress) == false)
                {
                    nonApiDevices.Add(device);
                    continue;
                }

                if (numRes.ReturnValue.IdIntevals.Any(x => x.StartValue == 1))
                {
                    apiPartDevices.Add(device);
                    continue;
                }
                nonApiDevices.Add(device);
            }
            return nonApiDevices.LastOrDefault(x => x.PortA.IsMII && x.Ports.Any(y => !y.Input && y.IsMII));
        }

        /// <summary>
        /// Same classification as FindLastThirdPartyDeviceIsMiiInAndMiiOut, but returns the last
        /// API device with an MII input and an MII output, or null.
        /// </summary>
        private NodeInfo_ECAT_DeviceBase FindLastApiDeviceIsMiiInAndMiiOut()
        {
            // 排序東西
            var allNodesOrdered = GetAllSlaveConnectedToSpecificPort(MasterNode.PortB);

            List<NodeInfo_ECAT_DeviceBase> apiPartDevices = new List<NodeInfo_ECAT_DeviceBase>();
            List<NodeInfo_ECAT_DeviceBase> nonApiDevices = new List<NodeInfo_ECAT_DeviceBase>();
            foreach (NodeInfo_ECAT_DeviceBase device in allNodesOrdered)
            {
                var numRes = OverwriteManager.GetNumberRestrictionOfDeviceByEsiInfo(device.DeviceInfo.EsiDevice, out bool hasMarkId);
                if (hasMarkId == true || numRes.Result == false || numRes.ReturnValue.IsSlaveAddressInRange(device.Information.StationAddress) == false)
                {
                    nonApiDevices.Add(device);
                    continue;
                }

                if (numRes.ReturnValue.IdIntevals.Any(x => x.StartValue == 1))
                {
                    apiPartDevices.Add(device);
                    continue;
                }
                nonApiDevices.Add(device);
            }
            return apiPartDevices.LastOrDefault(x => x.PortA.IsMII && x.Ports.Any(y => !y.Input && y.IsMII));
        }

		public override MyResult SetDeviceStationAddress(Guid nodeId, uint stationAddress)
        {
	        // Delegates unchanged. The next collection change or reconnection runs ResetAddress,
	        // which renumbers every slave in the chain.
	        return base.SetDeviceStationAddress(nodeId, stationAddress); 
		}

		public override MyResult<byte[]> GetCompressedProjectNetwork(string tempPath)
		{
			// Deletes only files that exist, so it can run before the files are created.
			void DeleteCache(string[] cacheFile)
			{
				foreach (string filePath in cacheFile)
				{
					if (File.Exists(filePath))
					{
						File.Delete(filePath);
					}
				}
			}

			// Works in an ECATTEMP folder beside tempPath, which the finally block at the end
			// removes on every call.
			var dir = Path.GetDirectoryName(tempPath);
			string workDirectory = Path.Combine(dir, "ECATTEMP");
			string tempDirectory = Path.Combine(workDirectory, "ECAT_PROJECT");
			Directory.CreateDirectory(tempDirectory);

			string tempProjectFilePath = Path.Combine(tempDirectory, ECAT_ZIP_PROJECT_NAME);
			string tempCompressedFile = Path.Combine(tempDirectory, "j.lzma");

			// Serialized once and shared by IsProjectChanged and GetProjectContent, so the network
			// is not serialized twice.
			string serializeProjectString = null;

			// Counts as changed when no cached project file can be read or when its text differs
			// from the current serialization.
			bool IsProjectChanged(string projectFilePath)
			{
				serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();
				if (!ReadContentFromFile(projectFilePath, out string cachedContent))
				{
					return true;
				}

				return string.Compare(cachedContent, serializeProjectString) != 0;
			}

			MyResult<byte[]> GetProjectContent()
			{
				serializeProjectString = serializeProjectString ?? GetProjectEcatNetwork().GetSerializeProjectString();

				// Metadata records the project file version and the current UTC time in the
				// sortable "s" format. LoadCompressedProjectNetwork later pulls the version back
				// out with a regex.
				string metadata = $"{{\"PROJECT_FILE_VERSION\":\"{ProjectStructure.PROJECT_FILE_VERSION}\",\"gen-date\":\"{DateTime.UtcNow.ToString("s", System.Globalization.CultureInfo.InvariantCulture)}\"}}";
				var metadataBytes = System.Text.Encoding.UTF8.GetBytes(metadata);
				var serializeProjectBytes = System.Text.Encoding.UTF8.GetBytes(serializeProjectString);

				var files = new Dictionary<string, byte[]>
				{
					{ ECAT_ZIP_METADATA_NAME, metadataBytes },
					{ ECAT_ZIP_PROJECT_NAME, serializeProjectBytes }
				};
				// The zip is stored uncompressed, and the whole archive is then compressed by the
				// LZMA tool through files in a randomly named temp folder.
				ZipUtility.TryZip(files, out var packedContent, CompressionLevel.NoCompression);
				byte[] compressedContent;
				string cacheDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				try
				{
					Directory.CreateDirectory(cacheDirectory);
					string cachedFile = Path.Combine(cacheDirectory, Path.GetRandomFileName());
					string cachedCompressedFile = Path.Combine(cacheDirectory, Path.GetRandomFileName());
					File.WriteAllBytes(cachedFile, packedContent);
					var compress = ThirdPartyExeUtil.CompressWithLzma(cachedFile, cachedCompressedFile);
					if (compress.Result)
					{
						compressedContent = File.ReadAllBytes(cachedCompressedFile);
					}
					else
					{
						return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, compress.ErrorMessage));
					}
				}
				catch (Exception ex)
				{
					return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, ex.Message));
				}
				finally
				{
					// Cleanup errors are swallowed so they cannot replace the result or exception
					// from the try block.
					try
					{
						Directory.Delete(cacheDirectory, true);
					}
					catch (Exception)
					{
					}
				}
				return MyResult<byte[]>.OK(compressedContent);
			}

			bool projectChanged = IsProjectChanged(tempProjectFilePath);
			try
			{
				if (projectChanged)
				{
					// Stale project and compressed files are removed before the fresh
					// serialization is written.
					DeleteCache(new[] { tempProjectFilePath, tempCompressedFile });

					WriteContentToFile(tempProjectFilePath, serializeProjectString);
				}

				byte[] compressedBytes;
				// The compressed bytes are rebuilt when the project changed or no cached
				// compressed file can be read; otherwise the cached bytes are returned.
				if (projectChanged || ReadContentFromFile(tempCompressedFile, out compressedBytes) == false)
				{
					var contentResult = GetProjectContent();
					if (!contentResult.Result)
					{
						return MyResult<byte[]>.Failure(contentResult.ErrorMessage);
					}

					compressedBytes = contentResult.ReturnValue;
					WriteContentToFile(tempCompressedFile, compressedBytes);
				}

				return MyResult<byte[]>.OK(compressedBytes);
			}
			// Dispose file.
			finally
			{
				// Both files and the ECATTEMP folder are removed after every call, on success and
				// on failure.
				DeleteCache(new[] { tempProjectFilePath, tempCompressedFile });
				Directory.Delete(workDirectory, true);
			}
		}

		public override MyResult LoadCompressedProjectNetwork(byte[] projectBytes, bool isUpload, out Func<MyResult> implementResult, bool useAlternativeLzma, out IEnumerable<(Level, string)> returnMessages)
		{
			// The same list is handed out through returnMessages and filled by the local helpers,
			// so callers see each error with its Level.
			var messages = new List<(Level, string)>();
			returnMessages = messages;
			// Records each message as an Error and returns one failure whose text joins them with
			// newlines.
			MyResult messageShow(IEnumerable<string> msgs, out Func<MyResult> implResult)
			{
				implResult = null;
				messages.AddRange(msgs.Select(msg => (Level.Error, msg)));
				return MyResult.Failure(string.Join(Environment.NewLine, msgs));
			}

			MyResult messageShow2(string msg, out Func<MyResult> implResult)
			{
				implResult = null;
				messages.Add((Level.Error, msg));
				return MyResult.Failure(msg);
			}

			// The work happens in messageShow3, declared below the return, which also sets
			// implementResult. A successful result is re-wrapped as a plain OK.
			var projectContent = messageShow3(out implementResult);
			if (projectContent.Result)
			{
				return MyResult.OK();
			}

			return projectContent;

			MyResult messageShow3(out Func<MyResult> implResult)
			{
				byte[] fileContent;
				// The bytes go through a randomly named temp folder: they are written out,
				// decompressed with LZMA (the alternative tool when the flag is set), and read
				// back. The folder is then deleted, with errors ignored.
				string cacheDirectory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
				try
				{
					Directory.CreateDirectory(cacheDirectory);
                    string cachedCompressed = Path.Combine(cacheDirectory, Path.GetRandomFileName());
					string cachedFile = Path.Combine(cacheDirectory, Path.GetRandomFileName());
					File.WriteAllBytes(cachedCompressed, projectBytes);
					if(ThirdPartyExeUtil.DecompressWithLzma(cachedCompressed, cachedFile, useAlternativeLzma))
					{
                        fileContent = File.ReadAllBytes(cachedFile);
					}
					else
					{
						return messageShow2(Message.ECAT_DecompressProjectFailed, out implResult);
					}
                }
				catch (Exception e)
				{
					return messageShow2(string.Format(Message.ECAT_DecompressProjectFailed_Format, e.Message), out implResult);
				}
				finally
				{
					try
					{
						Directory.Delete(cacheDirectory, true);
					}
					catch (Exception)
                    {
					}
				}


				// The unzipped archive must hold the metadata entry; without it, loading stops
				// with the export error message.
				ZipUtility.TryUnZip(fileContent, out var fileDic);
				if (!fileDic.TryGetValue(ECAT_ZIP_METADATA_NAME, out var metadata))
				{
					return messageShow2(Message.ECAT_CannotExportProject, out implResult);
				}

				// Reads the version string from the metadata: hex digits in quotes, with one
				// optional space after the colon.
				var mMatch = Regex.Match(System.Text.Encoding.UTF8.GetString(metadata).Trim(), "\"PROJECT_FILE_VERSION\": ?\"([0-9a-fA-F]+?)\"");
				if (mMatch == null || !mMatch.Success)
				{
					return messageShow2(Message.ECAT_CannotExportProject, out implResult);
				}
				string fileVersion = mMatch.Groups[1].Value;

				// The project entry is required as well; its text is parsed by the loader for the
				// version just read.
				if (!fileDic.TryGetValue(ECAT_ZIP_PROJECT_NAME, out var projectFileBytes))
				{
					return messageShow2(Message.ECAT_CannotExportProject, out implResult);
				}

				// loading process
				var projectEcatNetwork = ProjectEcatNetwork.LoadProjectEcatNetwork(fileVersion, System.Text.Encoding.UTF8.GetString(projectFileBytes));
				if (!projectEcatNetwork.Result)
					return messageShow2(string.Format(Message.ECAT_DecompressProjectFailed_Format, projectEcatNetwork.ErrorMessage), out implResult);

				// Every slave's vendor id, product code and revision must match an installed ESI.
				// Missing ones are collected, and all of them are reported together.
				var esiInfoList = projectEcatNetwork.ReturnValue.GetSlavesNodeEsiInfoList();
				var notExistEsiMsgs = new List<string>();
				if (!Network.CheckEsiExistence(esiInfoList.Select(x => (x.VendorId, x.ProductCode, x.RevisionNo, (string)null)), ref notExistEsiMsgs))
				{
					return messageShow(notExistEsiMsgs, out implResult);
				}

				// Nothing is applied here. The caller runs implementResult to call
				// ImplementEcatProject, with isUpload passed through.
				implResult = () => ImplementEcatProject(projectEcatNetwork.ReturnValue, isUpload);

				return MyResult.OK();
			}
		}
		#endregion
		#region Protected Method

		protected override MyDialogResult AskToContinueInsertDevice(int count, IDevice deviceInfo, NodeInfo_ECAT_Base preNode)
        {
            // Without a message box service the answer is Yes, so callers insert the reduced count
            // without asking.
            if (MessageBoxService == null) return MyDialogResult.Yes;
            if (deviceInfo != null)
            {
                uint previousAddress = 0;
                if (preNode is NodeInfo_ECAT_DeviceBase prevDevice)
                {
                    previousAddress = prevDevice.Information.StationAddress;
                }

                string groupName;
                string message;
                // If the next address falls in the third-party range, the message names the
                // general group with a limit of 8. Otherwise it uses the device's group name, or
                // "Unknown", with a limit of 24.
                if (previousAddress + 1 >= ThirdPartySlaveMinimumStationAddress)
                {
                    groupName = string.Format(UIFramework.UIFrameworkManager.LanguageManager.GetString("ECAT_FECAT_STATUS_GENERAL"), ThirdPartySlaveMinimumStationAddress, ThirdPartySlaveMaximumStationAddress);
                    message =
                        string.Format(Message_EtherCAT.ErrorSlavesCountofDeviceTypeExceedsLimit, groupName,
                            1 + ThirdPartySlaveMaximumStationAddress - ThirdPartySlaveMinimumStationAddress);
                }
                else
                {
                    if (!OverwriteManager.TryGetGroupNameByEsiDevice(deviceInfo.EsiDevice, out groupName))
                    {
                        groupName = "Unknown";
                    }
                    message =
                        string.Format(Message_EtherCAT.ErrorSlavesCountofDeviceTypeExceedsLimit, groupName,
                            1 + ThirdPartySlaveMaximumStationAddress - WhiteListSlaveMinimumStationAddress);
                }

                message += Environment.NewLine;
                // Appends the question offering the count that still fits.
                message += string.Format(Message_EtherCAT.AskToInsertLess, count);
                return MessageBoxService.ShowDialog(message, SolsaVel.Language.Common.Confirm,
                    MyMessageBoxButtons.YesNo, MyMessageBoxIcon.Question, MyMessageBoxDefaultButton.Button1);
            }
            // Without device info, the base class decides.
            return base.AskToContinueInsertDevice(count, deviceInfo, preNode);
        }

        protected override List<ProjectParameter> GetProjectParameters(NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            // No project parameters are produced for devices on this network type.
            var parameters = new List<ProjectParameter>();

            return parameters;
        }

        #endregion

        #region Private Method

        private void InitialDeviceAddrList()
        {
            //Clear
            DeviceAddrList.Clear();
            DeviceAddrList.Add(DeviceType.Unknown, new List<uint>());
            var restriction = OverwriteManager.Restriction;
            // Without a restriction, only the Unknown pool remains and _maxDeviceCount keeps its
            // default of 24.
            if (restriction != null)
            {
                _minDeviceCount = restriction.NumberRestriction.Min;
                _maxDeviceCount = restriction.NumberRestriction.Max;
                foreach (var numRestriction in restriction.NumberRestriction.NumberRestrictionsGroupByDeviceGroupName)
                {
                    // Group names map to DeviceType by name. A group that maps to a type already
                    // present, including Unknown, is skipped, so the first one seen wins.
                    var groupType = numRestriction.Key.ChangeToEnum<DeviceType>();
                    if (DeviceAddrList.ContainsKey(groupType) == false)
                    {
                        var addrList = new List<uint>();
                        foreach (Section interval in numRestriction.Value.IdIntevals)
                        {
                            // Each interval expands to Length consecutive addresses from
                            // StartValue; for example, start 17 with length 8 gives 17–24.
                            // Overlapping intervals are sorted and deduplicated below.
                            addrList.AddRange(Enumerable.Range((int)interval.StartValue, (int)interval.Length).Select(i => (uint)i).ToList());
                        }

                        addrList.Sort();
                        DeviceAddrList.Add(groupType, addrList.Distinct().ToList());
                    }
                }
            }
        }

        /// <summary>
        /// 透過ESI Info判斷device類型
        /// </summary>
        /// <param name="esiInfo"></param>
        /// <returns></returns>
        private DeviceType GetDeviceType(IDevice esiInfo)
        {
            // Returns the type of the first restriction group that has a DeviceAddrList key of the
            // same name and lists a device with the same product code and vendor id; otherwise it
            // returns Unknown.
            foreach (var kp in OverwriteManager.Restriction.SlaveDevicesGroups)
            {
                if (DeviceAddrList.Any(x => x.Key.ToString() == kp.Key))
                {
                    if (kp.Value.Any(x => x.ProductCode == esiInfo.EsiDevice.ProductCode && x.VendorId == esiInfo.EsiDevice.VendorId))
                    {
                        return kp.Key.ChangeToEnum<DeviceType>();
                    }
                }

            }

            return DeviceType.Unknown;
        }

		/// <summary>
		/// Only byte[] and string are read. A missing file or any other T yields false with value
		/// left at its default.
		/// </summary>
		internal static bool ReadContentFromFile<T>(string cacheFile, out T value)
		{
			if (File.Exists(cacheFile))
			{
				if (typeof(T) == typeof(byte[]))
				{
					var content = File.ReadAllBytes(cacheFile);
					value = (T)Convert.ChangeType(content, typeof(T));
					return true;
				}

				if (typeof(T) == typeof(string))
				{
					var content = File.ReadAllText(cacheFile);
					value = (T)Convert.ChangeType(content, typeof(T));
					return true;
				}
			}

			value = default(T);
			return false;
		}

		/// <summary>
		/// Writes byte[] or string content; any other T is ignored without writing a file.
		/// </summary>
		internal static void WriteContentToFile<T>(string cacheFile, T value)
		{
			if (typeof(T) == typeof(byte[]))
			{
				File.WriteAllBytes(cacheFile, value as byte[]);
				return;
			}
			if (typeof(T) == typeof(string))
			{
				File.WriteAllText(cacheFile, value as string);
				return;
			}
		}

		#endregion

		#region Nested

		/// <summary>
		/// Restriction group names are matched against these member names, by ToString in
		/// GetDeviceType and by ChangeToEnum in InitialDeviceAddrList.
		/// </summary>
		private enum DeviceType
        {
            [Display(Name = "RTU")]
            RTU,
            [Display(Name = "VFD")]
            VFD,
            [Display(Name = "Server")]
            Server,
            [Display(Name = "Unknown")]
            Unknown
        }

        #endregion

    }
}
