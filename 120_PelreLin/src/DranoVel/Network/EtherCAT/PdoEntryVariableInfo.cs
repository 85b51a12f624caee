/*
 * Identifies one PDO entry by its device, PDO index, entry index and subindex, bit length and data
 * type, and gives it value equality. Equals compares all six values, the device through its own
 * Equals, while the hash uses the device's vendor ID, product code and revision instead of the
 * device's own hash.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.ESI;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    internal class PdoEntryVariableInfo : IEquatable<PdoEntryVariableInfo>
    {
        #region Constructor
        public PdoEntryVariableInfo(IEsiDevice esiDevice,
            ulong pdoIndex,
            ulong entryIndex, uint entrySubindex, int bitLen, string datatype)
        {
            EsiDevice = esiDevice;
            PdoIndex = pdoIndex;
            EntryIndex = entryIndex;
            EntrySubindex = entrySubindex;
            BitLen = bitLen;
            Datatype = datatype;
        }
        #endregion Constructor
        #region Property
        public ulong PdoIndex { get => _pdoIndex; set => _pdoIndex = value; }
        public ulong EntryIndex { get => _entryIndex; set => _entryIndex = value; }
        public uint EntrySubindex { get => _entrySubindex; set => _entrySubindex = value; }
        public int BitLen { get => _bitLen; set => _bitLen = value; }
        public string Datatype { get => _datatype; set => _datatype = value; }
        public IEsiDevice EsiDevice { get => _esiDevice; set => _esiDevice = value; }
        #endregion Property
        #region Method
        public override bool Equals(object obj)
        {
            // Null, and any object that is not a PdoEntryVariableInfo, compares unequal.
            return Equals(obj as PdoEntryVariableInfo);
        }

        public bool Equals(PdoEntryVariableInfo other)
        {
            // other != null is checked first, so the remaining comparisons only run on a real
            // instance.
            return other != null &&
                   EsiDevice.Equals(other.EsiDevice) &&
                   PdoIndex == other.PdoIndex &&
                   EntryIndex == other.EntryIndex &&
                   EntrySubindex == other.EntrySubindex &&
                   BitLen == other.BitLen &&
                   Datatype == other.Datatype;
        }

        /// <summary>
        /// Stays consistent with Equals only while devices that compare equal share vendor ID,
        /// product code and revision. Every property has a setter, so changing one after the object
        /// is used as a hash key means that key can no longer be found.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = -1944213742;
            hashCode = hashCode * -1521134295 + EsiDevice.VendorId.GetHashCode();
            hashCode = hashCode * -1521134295 + EsiDevice.ProductCode.GetHashCode();
            hashCode = hashCode * -1521134295 + EsiDevice.RevisionNo.GetHashCode();
            hashCode = hashCode * -1521134295 + PdoIndex.GetHashCode();
            hashCode = hashCode * -1521134295 + EntryIndex.GetHashCode();
            hashCode = hashCode * -1521134295 + EntrySubindex.GetHashCode();
            hashCode = hashCode * -1521134295 + BitLen.GetHashCode();
            // The default comparer gives a null Datatype the hash 0 instead of throwing.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Datatype);
            return hashCode;
        }
        #endregion Method
        #region Variable
        IEsiDevice _esiDevice;
        ulong _pdoIndex;
        ulong _entryIndex;
        uint _entrySubindex;
        int _bitLen;
        string _datatype;
        #endregion Variable
    }
}
