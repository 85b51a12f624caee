/*
 * Computes an aggregated physics string for each ESI-cache device that lists sub devices with a
 * product code. It joins Device and SubDevice rows by DeviceId and resolves each sub device row to
 * a cached device. It then wires those devices into a port tree, either from the ESI
 * PreviousDevice and PreviousPortNo values or by guessing the first compatible free port. Walking
 * the finished tree, it appends the physics characters of every port that has no child. The result
 * is written into the device row's AggregatePhysics, and EcEniPortUtility translates between ESI
 * physics positions and tree child slots throughout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EcEniEngine.EniGenerator;
using DraneZa;


namespace EcEniEngine
{
    class EcEsiSubDeviceManager
    {
        /// <summary>
        /// Taken from the shared cache instance once, at construction; every lookup and the
        /// AggregatePhysics write go through this instance.
        /// </summary>
        private readonly EcEsiCache _esiMgr;
        
        public EcEsiSubDeviceManager()
        {
            _esiMgr = EcEsiCache.Instance;
        }

        public void ProcessSubDevices()
        {
            // join device and sub device entries by device Id
            var subDeviceSlaves = (from dev in _esiMgr.Devices.Device.Cast<EcEsiCacheDb.DeviceRow>()
                                   join subDevJoin in _esiMgr.Devices.SubDevice.Cast<EcEsiCacheDb.SubDeviceRow>() on dev.DeviceId equals subDevJoin.DeviceId
                                   select new
                                   {
                                       dev,
                                       subDevJoin
                                   } into a
                                   group a.subDevJoin by a.dev into g
                                   select new SubDeviceSlave
                                   {
                                       // Each group holds one device row together with all of its
                                       // sub device rows, so a device without sub device rows
                                       // drops out of the inner join.
                                       Device = g.Key,
                                       SubDevices = g.ToList()
                                   }).ToList();

            // find slaves that are sub devices of others
            var subDeviceSlave = subDeviceSlaves.Where(s => s.SubDevices.Any(a => !a.IsProductCodeNull())).ToList();

            // for each slave that is probably a super slave of other slaves (contains at least one slave in the sub device list of the actual slave) 
            foreach (SubDeviceSlave uSlave in subDeviceSlave)
            {
                // build tree
                SubDeviceTreeNode node = BuildSubSlaveTree(subDeviceSlaves, uSlave);

                // calculate a physical aggregate
                string phy = "";
                // Physics position 0 has no child slot, so it is read here directly, with a space
                // standing in when Physics is empty.
                phy += (node.Value.Device.Physics.Length > 0) ? node.Value.Device.Physics[0] : ' ';
                // For example, with master Physics "YYK" and no children, slot 0 maps to position
                // 3 and is skipped because it is out of range. Slots 1 and 2 append 'Y' and 'K',
                // giving "YYK".
                node.GetConnectablePortPhysics(ref phy);
                node.Value.Device.AggregatePhysics = phy;
            }
        }

        /// <summary>
        /// The list and subDeviceRows are kept in parallel: index 0 is the master with a null row,
        /// and index k is the k-th sub device that resolved. Skipped rows therefore shift the
        /// indices that PreviousDevice refers to.
        /// </summary>
        private SubDeviceTreeNode BuildSubSlaveTree(List<SubDeviceSlave> allSubSlaves, SubDeviceSlave masterSlave)
        {
            var list = new List<SubDeviceTreeNode>();
            var subDeviceRows = new List<EcEsiCacheDb.SubDeviceRow>();
            list.Add(new SubDeviceTreeNode(masterSlave, null));
            subDeviceRows.Add(null);

            foreach (EcEsiCacheDb.SubDeviceRow a in masterSlave.SubDevices)
            {
                // The DeviceId of each row is the master's own id from the join, so this finds the
                // master's row, and its VendorId is used for the sub device lookup.
                EcEsiCacheDb.DeviceRow device = _esiMgr.Devices.FindByDeviceId(a.DeviceId);
                if (device == null)
                {
                    continue;
                }
                // A missing ProductCode is looked up as 0.
                EcEsiCacheDb.DeviceRow subDevice = _esiMgr.FindFirstDevice(device.VendorId, (uint)(a.ProductCode.HasValue ? (int)a.ProductCode.Value : 0), a.RevisionNo);
                if (subDevice == null)
                {
                    continue;
                }

                // An existing entry is reused so the node keeps its own SubDevices; a new entry
                // leaves SubDevices null.
                SubDeviceSlave subDeviceSlave = allSubSlaves.FirstOrDefault(s => s.Device == subDevice) ?? new SubDeviceSlave()
                {
                    Device = subDevice
                };
                list.Add(new SubDeviceTreeNode(subDeviceSlave, null));
                subDeviceRows.Add(a);
            }

            // connect slaves: create tree
            for (int uSlaveNum = 1; uSlaveNum < list.Count; uSlaveNum++)
            {
                SubDeviceTreeNode curSlaveTreeNode = list[uSlaveNum];

                EcEsiCacheDb.SubDeviceRow _curSubDeviceAt = null;
                if (subDeviceRows[uSlaveNum] != null)
                {
                    // The master's sub device row for this node is read. Its PreviousDevice and PreviousPortNo
                    // describe where this node attaches.
                    _curSubDeviceAt = subDeviceRows[uSlaveNum];
                }

                SubDeviceTreeNode preSlaveTreeNode;
                int nextPortIdx;
                // Both PreviousDevice and PreviousPortNo must be set to use the explicit
                // placement; otherwise the code falls back to the guessing branch.
                if (_curSubDeviceAt != null && !_curSubDeviceAt.IsPreviousDeviceNull() && !_curSubDeviceAt.IsPreviousPortNoNull())
                {
                    // use EtherCATInfo PreviousPort settings for port detection
                    int subDevicePreIdx = (_curSubDeviceAt.PreviousDevice.HasValue) ? (int)_curSubDeviceAt.PreviousDevice.Value : 0;
                    // A node whose target index is out of range stays unattached, so its ports add
                    // nothing to the aggregate.
                    if (subDevicePreIdx >= list.Count)
                    {
                        continue; // error?: said subDevice does not exists!
                    }
                    preSlaveTreeNode = list[subDevicePreIdx];

                    // ESI port 1 maps to slot 1, port 2 to slot 2 and port 3 to slot 0; port 0 or
                    // a missing value gives -1 and the node is skipped.
                    nextPortIdx = EcEniPortUtility.MapPortIdxEsi2Node(_curSubDeviceAt.PreviousPortNo.HasValue ? (int)_curSubDeviceAt.PreviousPortNo.Value : 0);
                    if (nextPortIdx < 0)
                    {
                        continue; // error?: said port not known from esi!
                    }
                }
                else
                {
                    // guess port in order 1 2 0 3
                    preSlaveTreeNode = list[uSlaveNum - 1];
                    // The node attaches to the list entry just before it, on the first free port
                    // of that entry whose physics character equals this node's position-0
                    // character.
                    nextPortIdx = preSlaveTreeNode.GetFirstCompatiblePortIdx((curSlaveTreeNode.Value.Device.Physics.Length > 0) ? curSlaveTreeNode.Value.Device.Physics[0] : ' ', true);
                    if (nextPortIdx < 0)
                    {
                        continue; // no free and compatible port found!
                    }
                }

                // connect slaves
                preSlaveTreeNode.AppendChildNode(curSlaveTreeNode, nextPortIdx);
            }

            // connected slaves can be accessed via returned master slave value
            return list[0];
        }
    }
    class SubDeviceSlave : IDisposable
    {
        public EcEsiCacheDb.DeviceRow Device;
        public List<EcEsiCacheDb.SubDeviceRow> SubDevices;
        public void Dispose()
        {
        }
    }

    /// <summary>
    /// The three child slots passed to the base correspond to node indices 0 to 2, which is the
    /// range EcEniPortUtility maps.
    /// </summary>
    class SubDeviceTreeNode : EcTreeNode<SubDeviceSlave>
    {
        public SubDeviceTreeNode(SubDeviceSlave payload, EcTreeNode<SubDeviceSlave> parent)
            : base(payload, 3, parent)
        {
        }

        /// <summary>
        /// This scans ESI positions 1 to 3 in order and returns a node slot. For example, with
        /// Physics "YYK", matching 'K' with the slot free returns slot 2. A Physics string too
        /// short for the next position ends the scan with -1, so later ports are not checked.
        /// </summary>
        public int GetFirstCompatiblePortIdx(char matchPhysics, bool unusedOnly)
        {
            string defaultPhysics = Value.Device.Physics;
            for (int i = 0; i < 3; i++)
            {
                if (i + 1 >= defaultPhysics.Length)
                {
                    return -1; // Physics is too short
                }
                if (defaultPhysics[i + 1] == matchPhysics && (!unusedOnly || Children[EcEniPortUtility.MapPortIdxEsi2Node(i + 1)] == null))
                {
                    return EcEniPortUtility.MapPortIdxEsi2Node(i + 1);
                }
            }
            return -1; // not found
        }

        /// <summary>
        /// Filled slots recurse into the child, so the appended characters follow slot order 0, 1,
        /// 2 at every level.
        /// </summary>
        public void GetConnectablePortPhysics(ref string physics)
        {
            for (int i = 0; i < Children.Count; i++)
            {
                SubDeviceTreeNode subDeviceNode = (SubDeviceTreeNode)Children[i];
                int physicsIdx = EcEniPortUtility.MapPortIdxNode2Esi(i);
                if (subDeviceNode == null)
                {
                    if (physicsIdx > 0 && physicsIdx < Value.Device.Physics.Length)
                    {
                        char val = Value.Device.Physics[physicsIdx];
                        if (val != ' ') physics += val;
                    }
                    continue;
                }
                subDeviceNode.GetConnectablePortPhysics(ref physics);
            }
        }
    }
    /// <summary>
    /// The two maps are inverse on ESI positions 1 to 3 and node slots 0 to 2; any other input
    /// gives -1.
    /// </summary>
    class EcEniPortUtility
    {
        public static int MapPortIdxEsi2Node(int esiIdx)
        {
            switch (esiIdx) // 1 2 0 3
            {
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 0;
                default:
                    return -1;
            }
        }
        public static int MapPortIdxNode2Esi(int nodeIdx)
        {
            switch (nodeIdx) // 0 1 2 3
            {
                case 0:
                    return 3;
                case 1:
                    return 1;
                case 2:
                    return 2;
                default:
                    return -1;
            }
        }
    }
}
