// ReSharper disable once CheckNamespace
namespace SolsaVel.Network.EtherCAT
{
    using System;

    /// <summary>
    /// Immutable description of one EtherCAT tag that is ordered and compared only by its seven
    /// text fields, so two tags differing only in MIndex, BIndex or BitLength sort and compare as
    /// equal.
    /// </summary>
    public class EcatTagInfo : IComparable<EcatTagInfo>, IEquatable<EcatTagInfo>
    {
        /// <summary>
        /// Stores every argument exactly as given, without validation; bitLen becomes BitLength.
        /// </summary>
        public EcatTagInfo(string unitName, string nodeID, string name, string address, string dataType, string variable, string comment, int mIndex, short bIndex, int bitLen)
        {
            this.UnitName = unitName;
            this.NodeID = nodeID;
            this.Name = name;
            this.Address = address;
            this.DataType = dataType;
            this.Variable = variable;
            this.Comment = comment;
            this.MIndex = mIndex;
            this.BIndex = bIndex;
            this.BitLength = bitLen;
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
        /// Compares field by field in the fixed order UnitName, NodeID, Name, Address, DataType,
        /// Variable, Comment and returns the first nonzero result. Every field but NodeID is
        /// compared ordinally by code point, so a UnitName of "Z" (0x5A) sorts before "a" (0x61),
        /// and a null field sorts before any string. NodeID goes through the instance CompareTo,
        /// which is culture-sensitive, so other and this.NodeID must be non-null.
        /// </summary>
        public int CompareTo(EcatTagInfo other)
        {
            int result = string.CompareOrdinal(this.UnitName, other.UnitName);
            if (result != 0) return result;
            result = this.NodeID.CompareTo(other.NodeID);
            if (result != 0) return result;
            result = string.CompareOrdinal(this.Name, other.Name);
            if (result != 0) return result;
            result = string.CompareOrdinal(this.Address, other.Address);
            if (result != 0) return result;
            result = string.CompareOrdinal(this.DataType, other.DataType);
            if (result != 0) return result;
            result = string.CompareOrdinal(this.Variable, other.Variable);
            if (result != 0) return result;
            result = string.CompareOrdinal(this.Comment, other.Comment);
            return result;
        }

        /// <summary>
        /// GetHashCode is overridden to match this equality, so hash-based collections group
        /// equal tags together.
        /// </summary>
        public bool Equals(EcatTagInfo other)
        {
            return 0 == this.CompareTo(other);
        }

        public override int GetHashCode()
        {
            // NodeID is left out because it is compared culture-aware, not ordinally.
            unchecked
            {
                // Starts at 17 and folds in each field by multiplying by 31 and adding its hash,
                // with a null field adding 0; unchecked lets the value wrap on overflow instead of
                // throwing.
                int hash = 17;
                hash = (hash * 31) + (this.UnitName?.GetHashCode() ?? 0);
                hash = (hash * 31) + (this.Name?.GetHashCode() ?? 0);
                hash = (hash * 31) + (this.Address?.GetHashCode() ?? 0);
                hash = (hash * 31) + (this.DataType?.GetHashCode() ?? 0);
                hash = (hash * 31) + (this.Variable?.GetHashCode() ?? 0);
                hash = (hash * 31) + (this.Comment?.GetHashCode() ?? 0);
                return hash;
            }
        }
    }
}
