/*
 * Defines small value types that carry EtherCAT device data: a slave identity record, a
 * node-to-port link, an addressing key and a process-data tag. Each one keeps only what its
 * constructor receives, and every property is read-only afterwards. DeviceAddressingInfo and
 * EcatTagInfo define value equality, so instances built from different objects can serve as
 * dictionary keys, or be deduplicated and sorted, when their compared fields match.
 */
using SolsaVel.Communication.EtherCAT;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Define;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT.Structure;
using SolsaVel.Network.ProjectConverter;
using SolsaVel.ProjectFile.V0008;
using PelreLin.DranoVel.Network.EtherCAT.Interface;
using PelreLin.DIAStudio.UIFramework;
using MoreLinq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    #region srvInfo structure

    /// <summary>
    /// Immutable record of one slave's serial number and address plus its vendor, product and
    /// revision identity; being a struct, it is copied on assignment.
    /// </summary>
    public struct CANopenBuilderSlaveInfo
    {
        public CANopenBuilderSlaveInfo(
            uint serNum, 
            uint address, 
            uint vendorId, 
            uint productCode, 
            uint revisionNo)
        {
            SerNum = serNum;
            Address = address;
            VendorId = vendorId;
            ProductCode = productCode;
            RevisionNo = revisionNo;
        }

        public uint SerNum { get; }
        public uint Address { get; }
        public uint VendorId { get; }
        public uint ProductCode { get; }
        public uint RevisionNo { get; }
    }
    #endregion

    #region ConnectTo structure
    /// <summary>
    /// Pairs a node with one of its ports to describe one end of a link; both references are stored
    /// as given, with no null checks.
    /// </summary>
    public class ConnectTo
    {
        public ConnectTo(NodeInfo_ECAT_Base node, SolsaVel.ProjectFile.V0008.Port port)
        {
            Node = node;
            Port = port;
        }

        public NodeInfo_ECAT_Base Node { get; }
        public SolsaVel.ProjectFile.V0008.Port Port { get; }
    }
    #endregion

    #region DeviceAddressingInfo strucure
    /// <summary>
    /// Snapshot of a device's addressing and identity taken at construction; later changes to the
    /// device are not reflected, so a new instance must be built to compare current state.
    /// </summary>
    internal class DeviceAddressingInfo : IEquatable<DeviceAddressingInfo>
    {
        private readonly uint _stationAddress;
        private readonly uint _vendorId;
        private readonly uint _productCode;
        private readonly uint _revisionNo;
        private readonly string _groupName;
        private readonly ushort _identificationValue;
        private readonly ulong _identificationOffset;
        private readonly bool _isGroupMaster;

        /// <summary>
        /// Reads the station address from Information and the identity from DeviceInfo.EsiDevice,
        /// so both must be set on the device passed in.
        /// </summary>
        public DeviceAddressingInfo(NodeInfo_ECAT_DeviceBase device)
        {
            _stationAddress = device.Information.StationAddress;
            _vendorId = device.DeviceInfo.EsiDevice.VendorId;
            _productCode = device.DeviceInfo.EsiDevice.ProductCode;
            _revisionNo = device.DeviceInfo.EsiDevice.RevisionNo;
            // A device without a group gets empty-string, zero and false group fields, so two
            // ungrouped devices with the same station address and identity compare equal.
            if (device.Group != null)
            {
                _groupName = device.Group.GroupName;
                _identificationValue = device.Group.IdentificationValue;
                _identificationOffset = device.Group.IdentificationOffset;
                _isGroupMaster = device.Group.IsGroupMaster;
            }
            else
            {
                _groupName = string.Empty;
                _identificationValue = 0;
                _identificationOffset = 0;
                _isGroupMaster = false;
            }
        }

        public uint StationAddress => _stationAddress;
        public uint VendorId => _vendorId;
        public uint ProductCode => _productCode;
        public uint RevisionNo => _revisionNo;
        public string GroupName => _groupName;
        public ushort IdentificationValue => _identificationValue;
        public ulong IdentificationOffset => _identificationOffset;
        public bool IsGroupMaster => _isGroupMaster;

        public override bool Equals(object obj)
        {
            return obj is DeviceAddressingInfo info && Equals(info);
        }

        public bool Equals(DeviceAddressingInfo other)
        {
            // All eight fields take part, and GroupName is compared with string ==, which is
            // ordinal and case-sensitive.
            return StationAddress == other.StationAddress &&
                   VendorId == other.VendorId &&
                   ProductCode == other.ProductCode &&
                   RevisionNo == other.RevisionNo &&
                   GroupName == other.GroupName &&
                   IdentificationValue == other.IdentificationValue &&
                   IdentificationOffset == other.IdentificationOffset &&
                   IsGroupMaster == other.IsGroupMaster;
        }

        public override int GetHashCode()
        {
            // Combines the same eight fields that Equals compares, so equal instances always
            // produce equal hashes; the seed and multiplier only spread the bits.
            var hashCode = 837386072;
            hashCode = hashCode * -1521134295 + StationAddress.GetHashCode();
            hashCode = hashCode * -1521134295 + VendorId.GetHashCode();
            hashCode = hashCode * -1521134295 + ProductCode.GetHashCode();
            hashCode = hashCode * -1521134295 + RevisionNo.GetHashCode();
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(GroupName);
            hashCode = hashCode * -1521134295 + IdentificationValue.GetHashCode();
            hashCode = hashCode * -1521134295 + IdentificationOffset.GetHashCode();
            hashCode = hashCode * -1521134295 + IsGroupMaster.GetHashCode();
            return hashCode;
        }
    }

    #endregion

    #region EcatTagInfo structure
    /// <summary>
    /// Describes one process-data tag of a unit's node: its name, address, data type, bound
    /// variable and comment, plus index and bit-length values. It sorts and compares by its string
    /// fields only.
    /// </summary>
    public class EcatTagInfo
        : IComparable<EcatTagInfo>, IEquatable<EcatTagInfo>
    {
        public EcatTagInfo(
            string unitName,
            string nodeID,
            string name,
            string address,
            string dataType,
            string variable,
            string comment,
            int mIndex,
            short bIndex,
            int bitLen)
        {
            UnitName = unitName;
            NodeID = nodeID;
            Name = name;
            Address = address;
            DataType = dataType;
            Variable = variable;
            Comment = comment;
            MIndex = mIndex;
            BIndex = bIndex;
            BitLength = bitLen;
        }
        public int MIndex { get; }
        public short BIndex { get; }
        public int BitLength { get; }
        public string UnitName { get; }
        public string NodeID { get; }
        public string Name { get; }
        public string Address { get; }
        public string DataType { get; }
        public string Variable { get; }
        public string Comment { get; }

        /// <summary>
        /// Orders by UnitName, NodeID, Name, Address, DataType, Variable, then Comment, and returns
        /// at the first field that differs; for example, two tags in the same unit and node named
        /// "A" and "B" are ordered by Name alone. NodeID is compared with string.CompareTo, which
        /// is culture-sensitive, while every other field is compared ordinally.
        /// </summary>
        public int CompareTo(EcatTagInfo other)
        {
            int result;
            result = string.CompareOrdinal(UnitName, other.UnitName);
            if (result != 0) return result;

            result = NodeID.CompareTo(other.NodeID);
            if (result != 0) return result;

            result = string.CompareOrdinal(Name, other.Name);
            if (result != 0) return result;

            result = string.CompareOrdinal(Address, other.Address);
            if (result != 0) return result;

            result = string.CompareOrdinal(DataType, other.DataType);
            if (result != 0) return result;

            result = string.CompareOrdinal(Variable, other.Variable);
            if (result != 0) return result;

            result = string.CompareOrdinal(Comment, other.Comment);
            return result;
        }

        /// <summary>
        /// Equality is defined through CompareTo, so tags differing only in MIndex, BIndex or
        /// BitLength are equal; GetHashCode is overridden to match.
        /// </summary>
        public bool Equals(EcatTagInfo other)
        {
            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            // NodeID is left out because it is compared culture-aware, not ordinally.
            unchecked
            {
                int hash = 17;
                hash = (hash * 31) + (UnitName?.GetHashCode() ?? 0);
                hash = (hash * 31) + (Name?.GetHashCode() ?? 0);
                hash = (hash * 31) + (Address?.GetHashCode() ?? 0);
                hash = (hash * 31) + (DataType?.GetHashCode() ?? 0);
                hash = (hash * 31) + (Variable?.GetHashCode() ?? 0);
                hash = (hash * 31) + (Comment?.GetHashCode() ?? 0);
                return hash;
            }
        }
    }
    #endregion
}
