/*
 * Models a CANopen network of one master and a list of slaves, and keeps that list consistent when
 * nodes are added, removed or swapped with the master. CANopenMaster holds the master's node ID,
 * baud rate, sync settings and heartbeat settings, and Reset restores their defaults.
 * CANopenNetwork builds a slave in one of two ways: from an EDS file (the identity is read first,
 * then InitByEds runs), or from given identity data without parsing. It finds slaves by the string
 * form of their device ID. On deletion it can also drop the heartbeat consumers that refer to the
 * removed device. ChangeMaster promotes a slave to master and can turn the old master into a
 * slave.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Core.IO;
using PelreLin.DranoVel.Communication.Commgr;
using Math = System.Math;

namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class CANopenMaster
    {
        /// <summary>
        /// Used only when SyncCobId is first created; Reset then assigns the same ID again.
        /// </summary>
        private static readonly uint SYNC_COBID = 0x80;
        // Device Node Info
        public object DeviceId { get; set; }
        public uint NodeId { get; set; }
        public string Name { get; set; }

        public IdentityObject IdentityObj { get; set; }

        // NMT state machine
        public uint Baudrate { get; set; } //default:3, it is 250K

        // Sync Protocl
        public uint SyncPeriod { get; set; }
        public COBID SyncCobId { get; set; }

        // Heartbeat
        public ushort HBProducerTime { get; set; }
        public bool CheckedHeartbeat { get; set; }

        public CANopenMaster()
        {
            Reset();
        }

        /// <summary>
        /// Reuses IdentityObj and SyncCobId when they already exist, so any other holder of those
        /// objects sees the reset values; they are created only on the first call. Heartbeat
        /// producer time becomes 0xC8, which is 200. The sync COB-ID becomes 0x80 without a node
        /// offset.
        /// </summary>
        public void Reset()
        {
            IdentityObj = IdentityObj ?? new IdentityObject();
            SyncCobId = SyncCobId ?? new COBID(SYNC_COBID);
            DeviceId = null;
            NodeId = 1;
            IdentityObj.Reset();

            Baudrate = 3;
            SyncPeriod = 50;
            SyncCobId.ID = 0x0080;
            SyncCobId.IsOffset = false;

            HBProducerTime = 0xC8;
            CheckedHeartbeat = true;

            Name = string.Empty;
        }

        /// <summary>
        /// Compares only node ID, heartbeat producer time and sync COB-ID. A null argument counts
        /// as equal, and name, baud rate and sync period play no part.
        /// </summary>
        public bool Equals(CANopenMaster master)
        {
            bool result = true;

            if (master != null)
            {
                if (NodeId != master.NodeId || HBProducerTime != master.HBProducerTime || SyncCobId.ID != master.SyncCobId.ID ||
                    SyncCobId.IsOffset != master.SyncCobId.IsOffset)
                {
                    result = false;
                }
            }


            return result;
        }
    }

    public class CANopenNetwork
    {
        public CANopenMaster Master { get; set; }
        public List<CANopenSlave> Slaves { get; }

        public CANopenNetwork()
        {
            Slaves = new List<CANopenSlave>();
        }

        /// <summary>
        /// Keeps the Master instance but resets its settings, and empties the slave list without
        /// calling Clear on each slave.
        /// </summary>
        public void Reset()
        {
            Master?.Reset();
            Slaves?.Clear();
        }

        public void AddMaster(object deviceId, uint nodeId)
        {
            AddMaster(deviceId, nodeId, string.Empty);
        }

        /// <summary>
        /// There is at most one master: an existing one is reset and reused rather than replaced,
        /// so its IdentityObj instance survives with reset content.
        /// </summary>
        public void AddMaster(object deviceId, uint nodeId, string name)
        {
            if (Master == null)
                Master = new CANopenMaster();
            else
                Master.Reset();

            Master.DeviceId = deviceId;
            Master.NodeId = nodeId;
            Master.Name = name;
        }

        /// <summary>
        /// A null baudrate keeps the value 3 set by Reset.
        /// </summary>
        public void AddMaster(object deviceId, uint nodeId, string name, uint? baudrate)
        {
            AddMaster(deviceId, nodeId, name);
            if (baudrate.HasValue)
            {
                Master.Baudrate = baudrate.Value;
            }
        }

        /// <summary>
        /// Used by ChangeMaster so that the promoted slave takes its identity from the new master
        /// EDS file.
        /// </summary>
        private void AddMaster(object deviceId, uint nodeId, string name, string edsFileName)
        {
            AddMaster(deviceId, nodeId, name);
            Master.IdentityObj.Set(edsFileName);
        }

        public void DeleteMaster()
        {
            Master = null;
        }

        /// <summary>
        /// This public form always turns the old master into a slave built from newSlaveEds.
        /// </summary>
        public bool ChangeMaster(object deviceID, string newMasterEds, string newSlaveEds)
        {
            return ChangeMaster(deviceID, true, newMasterEds, newSlaveEds);
        }
        public bool AddSlave(object deviceId, uint nodeId, string edsFileName)
        {
            return AddSlave(deviceId, nodeId, string.Empty, edsFileName);
        }

        /// <summary>
        /// Adds nothing and returns false when the identity cannot be read from the EDS file.
        /// Otherwise the slave is created and fully set up from that file.
        /// </summary>
        public bool AddSlave(object deviceId, uint nodeId, string name, string edsFileName)
        {
            var identity = new IdentityObject();
            bool result = identity.Set(edsFileName);
            if (!result)
                return false;

            return AddSlave(deviceId, nodeId, name, ref identity, true, edsFileName);
        }

        /// <summary>
        /// fullInit decides whether InitByEds reads the guard, heartbeat, emergency and PDO
        /// settings from the EDS. Without it, the slave keeps its constructor defaults. The slave
        /// is always appended and true returned; a duplicate node or device ID is not rejected.
        /// </summary>
        public bool AddSlave(object deviceId, uint nodeId, string name, ref IdentityObject info, bool fullInit, string edsFileName)
        {
            var slaveIdx = new CANopenSlave(deviceId, nodeId, name, ref info);
            slaveIdx.EdsFileName = edsFileName;
            if (fullInit)
                slaveIdx.InitByEds();
            Slaves.Add(slaveIdx);
            return true;
        }

        /// <summary>
        /// Adds a slave without EDS parsing, then sets HasIdentityObj on it. This relies on the new
        /// slave being the last entry in the list.
        /// </summary>
        public bool AddSlave(object deviceId, uint nodeId, ref IdentityObject info, ref IdentityObjectExistence hasIdentityObj)
        {
            AddSlave(deviceId, nodeId, string.Empty, ref info, false, string.Empty);
            Slaves[Slaves.Count - 1].HasIdentityObj = hasIdentityObj;
            return true;
        }

        /// <summary>
        /// Appends the caller's instance itself, so later changes made through the caller's
        /// reference show up in the network.
        /// </summary>
        public bool AddSlave(ref CANopenSlave slave)
        {
            Slaves.Add(slave);
            return true;
        }

        /// <summary>
        /// Two device IDs match when their ToString results are equal, so an int 5 and the string
        /// "5" match. A slave with a null DeviceId never matches. When nothing is found,
        /// targetedSlave is left as passed in.
        /// </summary>
        public bool GetSlave(object targetDeviceId, ref CANopenSlave targetedSlave)
        {
            if (targetDeviceId == null)
                return false;

            foreach (var slave in Slaves)
            {
                if (slave.DeviceId?.ToString() == targetDeviceId?.ToString())
                {
                    targetedSlave = slave;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same matching as the public overload, but returns the list position of the
        /// first match, or -1.
        /// </summary>
        private int GetSlave(object targetDeviceId)
        {
            if (targetDeviceId == null)
                return -1;

            int result = -1;
            for (int loop = 0; loop < Slaves.Count; loop++)
            {
                if (Slaves[loop].DeviceId?.ToString() == targetDeviceId?.ToString())
                {
                    result = loop;
                    break;
                }
            }

            return result;
        }

        public bool DeleteSlave(object targetDeviceId)
        {
            return DeleteSlave(targetDeviceId, true);
        }

        /// <summary>
        /// Master must not be null. Returns true at once when deviceID is the same object as the
        /// master's DeviceId. Otherwise the old master's device ID, node ID, name and baud rate are
        /// saved before AddMaster resets them. The found slave becomes master and keeps its node
        /// ID, name, heartbeat producer time and baud rate. It is then removed from the list
        /// without touching anyone's heartbeat consumers. Returns false when no slave has deviceID.
        /// </summary>
        private bool ChangeMaster(object deviceID, bool masterToSlave, string newMasterEds, string newSlaveEds)
        {
            if (deviceID == Master.DeviceId)
                return true;

            var lastMasterDeviceId = Master.DeviceId;
            var lastMasterNodeID = Master.NodeId;
            var lastMasterName = Master.Name;
            var lastMasterBaudRate = Master.Baudrate;

            CANopenSlave targetedSlave = new CANopenSlave();
            if (!GetSlave(deviceID, ref targetedSlave))
                return false;

            AddMaster(deviceID, targetedSlave.NodeId, targetedSlave.Name, newMasterEds);

            Master.HBProducerTime = targetedSlave.HBProducerTime;
            Master.Baudrate = targetedSlave.Baudrate;
            DeleteSlave(deviceID, false);

            if (!masterToSlave)
                return true;

            // The old master gets a fresh EDS-based slave setup, and only its saved baud rate is
            // carried over. If this slave cannot be found afterwards, false is returned, but the
            // master has already been replaced by then.
            AddSlave(lastMasterDeviceId, lastMasterNodeID, lastMasterName, newSlaveEds);
            CANopenSlave lastMaster = null;
            if (!GetSlave(lastMasterDeviceId, ref lastMaster))
                return false;
            lastMaster.Baudrate = lastMasterBaudRate;

            return true;
        }


        /// <summary>
        /// Clears the slave's collections before removing it. With removeConsumers, each remaining
        /// slave loses at most its first heartbeat consumer whose DeviceId is == to the removed
        /// slave's DeviceId, compared as object references.
        /// </summary>
        private bool DeleteSlave(object targetDeviceId, bool removeConsumers)
        {
            var targetIndex = GetSlave(targetDeviceId);
            if (targetIndex == -1)
                return false;

            var targetedId = Slaves[targetIndex].DeviceId;
            Slaves[targetIndex].Clear();
            Slaves.RemoveAt(targetIndex);
            if (!removeConsumers)
                return true;

            foreach (var slave in Slaves)
            {
                for (int loop = 0; loop < slave.Consumers.Count; loop++)
                {
                    if (slave.Consumers[loop].DeviceId == targetedId)
                    {
                        slave.Consumers.RemoveAt(loop);
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns false on any null mismatch of master or slave list, and then on differing master
        /// settings. On this side, only slaves with EnableDataExchangement set are compared,
        /// against every slave of the other network. Counts must match; then both lists are sorted
        /// by NodeId and compared pair by pair. The sort reorders the other network's Slaves list
        /// in place.
        /// </summary>
        public bool Equals(CANopenNetwork network)
        {
            bool result = true;

            if (Master == null && network.Master != null || Master != null && network.Master == null || (Slaves == null && network.Slaves != null ||
                Slaves != null && network.Slaves == null))
            {
                result = false;
                return result;
            }

            if (Master != null && !Master.Equals(network.Master))
            {
                result = false;
                return result;
            }

            var commProcessMgrSlaveList = Slaves.Where(s => s.EnableDataExchangement).ToList();
            if (commProcessMgrSlaveList != null && network.Slaves != null)
            {
                if (commProcessMgrSlaveList.Count != network.Slaves.Count)
                {
                    result = false;
                    return result;
                }

                if (commProcessMgrSlaveList != null && network.Slaves != null && commProcessMgrSlaveList.Count == network.Slaves.Count)
                {
                    commProcessMgrSlaveList.Sort((a, b) => a.NodeId.CompareTo(b.NodeId));
                    network.Slaves.Sort((a, b) => a.NodeId.CompareTo(b.NodeId));

                    for (int loop = 0; loop < commProcessMgrSlaveList.Count; loop++)
                    {
                        if (!(commProcessMgrSlaveList[loop].Equals(network.Slaves[loop])))
                        {
                            result = false;
                            return result;
                        }
                    }
                }

            }


            return result;
        }
    }
}
