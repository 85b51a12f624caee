/*
 * Models process data object (PDO) descriptions read from ESI XML and the per-sync-manager
 * arithmetic built on them. Convert copies an ESI PDO node field by field, resolves display names
 * through EcEsiText.Get and rebuilds the entry and exclude lists. BitLen is summed lazily from the
 * entries and cached in _bitlen, and computing it can also drop Dependency. Static helpers count
 * or sum the PDOs assigned to a given sync manager index. A small extension class maps the swap
 * enum to its text names and back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EcEniEngine.Xml.Esi;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    internal static class EcPdoEntrySwapDataTypeHelper
    {
        /// <summary>
        /// Any value other than the three swap kinds, including ENoSwap, yields "??".
        /// </summary>
        public static string GetName(this EcPdoEntrySwapDataType input)
        {
            switch (input)
            {
                case EcPdoEntrySwapDataType.ESwapHbLb:
                    return "Swap_HB_LB";
                case EcPdoEntrySwapDataType.ESwapHwLw:
                    return "Swap_HW_LW";
                case EcPdoEntrySwapDataType.ESwapBoth:
                    return "Swap_HB_LB_HW_LW";
                default:
                    return "??";
            }
        }
        /// <summary>
        /// The input argument is ignored, and only value decides the result. Unmatched strings,
        /// including null, give ENoSwap, so the three names produced by GetName round-trip.
        /// </summary>
        public static EcPdoEntrySwapDataType Parse(this EcPdoEntrySwapDataType input, string value)
        {
            switch (value)
            {
                case "Swap_HB_LB":
                    return EcPdoEntrySwapDataType.ESwapHbLb;
                case "Swap_HW_LW":
                    return EcPdoEntrySwapDataType.ESwapHwLw;
                case "Swap_HB_LB_HW_LW":
                    return EcPdoEntrySwapDataType.ESwapBoth;
                default:
                    return EcPdoEntrySwapDataType.ENoSwap;
            }
        }
    }

    internal class EcInfoPdo
    {
        /// <summary>
        /// A null value means not yet computed. Once set, it stays cached until CalcBitLen runs
        /// again, so changes to PdoEntries afterwards are not reflected automatically.
        /// </summary>
        private uint? _bitlen;

        public EcDependencyPdo Dependency { get; set; }
        public List<EcInfoPdoEntry> PdoEntries { get; set; }
        public List<uint> ExcludedSm { get; set; }

        public bool           Fixed { get; set; }
        public bool?          Mandatory { get; set; }
        public bool?          Virtual { get; set; }

        public uint?          Sm { get; set; }
        public uint?          Su { get; set; }
        public int?           OsFac { get; set; }
        public int?           OsIndexInc { get; set; }

        public bool           OverwrittenByModule { get; set; }
        public EcPdoType      Type { get; set; }

        public uint           Index { get; set; }
        public bool           DependOnSlot  { get; set; }
        public bool           DependOnSlotGroup  { get; set; }

        public string         Name { get; set; }

        public List<EcInfoPdoExclude> Exclude { get; set; }

        public uint BitLen
        {
            get
            {
                if (_bitlen == null)
                    CalcBitLen();
                return _bitlen.GetValueOrDefault();
            }
        }

        public bool MdpGenerated { get; set; }

        public EcInfoPdo(EcPdoType type)
        {
            Type = type;
            PdoEntries = new List<EcInfoPdoEntry>();
            Fixed = false;
            Exclude = new List<EcInfoPdoExclude>();
            ExcludedSm = new List<uint>();
        }

        public override string ToString()
        {
            // Reading BitLen here can trigger CalcBitLen, which may clear Dependency as a side
            // effect.
            return "Sm" + Sm + ", '" + Name + "', " + Type + ", BitLen " + BitLen;
        }

        /// <summary>
        /// calculates the variable _bitlen
        /// </summary>
        public void CalcBitLen()
        {
            // When the dependency's entry count differs from this PDO's, the dependency is
            // discarded before the length is recalculated.
            if (Dependency != null && Dependency.PdoEntries.Count != PdoEntries.Count) // if not all entries are shown, Dependency is wrong
            {
                Dependency = null;
            }

            // Plain sum of entry lengths. For example, entries of 16, 8 and 1 bits give 25.
            uint sum = 0;
            foreach (var pdo in PdoEntries)
                sum += pdo.BitLen;
            _bitlen = sum;
        }

        internal EcInfoPdo Clone()
        {
            // MemberwiseClone is a shallow copy. Only PdoEntries and Exclude are rebuilt with
            // cloned items, while ExcludedSm, Dependency and the cached _bitlen are carried over
            // as they are.
            EcInfoPdo clone = (EcInfoPdo)MemberwiseClone();
            clone.PdoEntries = new List<EcInfoPdoEntry>();
            foreach (EcInfoPdoEntry entry in PdoEntries)
            {
                clone.PdoEntries.Add(entry.Clone());
            }
            clone.Exclude = new List<EcInfoPdoExclude>();
            foreach (EcInfoPdoExclude exclude in Exclude)
            {
                clone.Exclude.Add(exclude.Clone());
            }
            return clone;
        }

        /// <summary>
        /// Because of the break, the result is 0 or 1: whether any qualifying PDO is assigned to
        /// smIdx. For a virtual sync manager, virtual PDOs are skipped; otherwise PDOs with zero
        /// bit length are skipped.
        /// </summary>
        internal static uint CountPdoBySm(List<EcInfoPdo> pdoList, EcInfoSyncManager sm, uint smIdx)
        {
            uint ret = 0;
            foreach (var pdo in pdoList)
            {
                if (sm.Virtual != null && (bool)sm.Virtual)
                {
                    if (pdo.Virtual != null && (bool) pdo.Virtual)
                        continue;
                }
                else
                {
                    if (pdo.BitLen == 0)
                        continue;
                }

                // When pdo.Sm is null, the lifted comparison is false and the PDO is not counted.
                if (pdo.Sm == smIdx)
                {
                    ret++;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Sums the bit lengths of the PDOs on smIdx, passes the total through
        /// EcPdiUtils.ByteAlignUp, then divides by 8 to get bytes. A null list gives 0.
        /// </summary>
        internal static uint CalcByteLength(List<EcInfoPdo> pdoList, uint smIdx)
        {
            uint ret = 0;
            if (pdoList == null) return ret;

            foreach (EcInfoPdo pdo in pdoList)
            {
                if (pdo.Sm == smIdx)
                {
                    ret += pdo.BitLen;
                }
            }

            return EcPdiUtils.ByteAlignUp(ret) / 8;
        }

        internal static List<EcInfoPdo> DeserializeXml(EcSerializationInfo serInfo, List<EcEsiInfoPdo> pdos)
        {
            // A null input list returns null rather than an empty list.
            if (pdos == null)
                return null;

            return pdos.Select(p => Convert(serInfo, p)).ToList();
        }

        internal static EcInfoPdo Convert(EcSerializationInfo serInfo, EcEsiInfoPdo pdo)
        {
            // The numeric type is cast straight to EcPdoType. A missing Fixed becomes false, while
            // the other nullable flags keep null.
            var ecPdo = new EcInfoPdo((EcPdoType)pdo.Type)
                            {
                                Fixed = pdo.Fixed.GetValueOrDefault(),
                                Mandatory = pdo.Mandatory,
                                Virtual = pdo.Virtual,
                                Sm = pdo.Sm,
                                Su = pdo.Su,
                                OsFac = pdo.OsFac,
                                OsIndexInc = pdo.OsIndexInc,
                                OverwrittenByModule = pdo.OverwrittenByModule,
                                Index = pdo.Index,
                                DependOnSlot = pdo.DependOnSlot,
                                DependOnSlotGroup = pdo.DependOnSlotGroup,
                                Name = EcEsiText.Get(serInfo, pdo.Name)
                            };
            foreach (uint value in pdo.ExcludedSm)
            {
                ecPdo.ExcludedSm.Add(value);
            }
            
            foreach (EcEsiInfoPdoExclude exclude in pdo.Exclude)
            {
                var ecExclude = new EcInfoPdoExclude
                                    {
                                        Index = exclude.Index,
                                        DependOnSlot = exclude.DependOnSlot,
                                        DependOnSlotGroup = exclude.DependOnSlotGroup
                                    };
                ecPdo.Exclude.Add(ecExclude);
            }

            foreach (EcEsiInfoPdoEntry pdoEntry in pdo.PdoEntries)
            {
                var ecPdoEntry = new EcInfoPdoEntry
                                     {
                                         DependOnSlot = pdoEntry.DependOnSlot,
                                         DependOnSlotGroup = pdoEntry.DependOnSlotGroup,
                                         Index = pdoEntry.Index,
                                         Subindex = pdoEntry.Subindex,
                                         BitLen = pdoEntry.BitLen,
                                         Name = EcEsiText.Get(serInfo, pdoEntry.Name),
                                         Comment = pdoEntry.Comment,
                                         DScale = pdoEntry.DScale,
                                         Datatype = pdoEntry.Datatype
                                     };
                // Swap data is copied only when DisablePdoSwap is off; otherwise the entry keeps
                // its default SwapData.
                if(!EcEniEngineDefaults.DisablePdoSwap)
                {
                    ecPdoEntry.SwapData = (EcPdoEntrySwapDataType)pdoEntry.SwapData;
                }
                ecPdo.PdoEntries.Add(ecPdoEntry);
            }

            return ecPdo;
        }
    }
}
