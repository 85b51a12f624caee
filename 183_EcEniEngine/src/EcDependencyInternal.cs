using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EcEniEngine
{
    /// <summary>
    /// The dependency detection internally needs a concept of a 'sync unit'.
    /// A sync unit is an entity in between a PDO entry and a sync manager.
    /// One sync unit is always associated with a certain sync manager. 
    /// It represents either a group of 'variable' PDO objects or one 'single'
    /// PDO object.
    /// </summary>
    class EcDependencySyncUnit
    {
        /// <summary>
        /// Holds a variable-size PDO or a single fixed-size PDO
        /// </summary>
        public EcInfoSyncUnit Information { get; private set; }
        /// <summary>
        /// The list of all PDO entries associated with a certain instance of SyncUnit. 
        /// </summary>
        public List<EcDependencyPdo> PdoList { get; set; }
        public EcConfigSlave SlaveConfig { get; protected set; }
        public EcDependencySyncUnitPair SyncUnitPair { get; set; }

        /// <summary>
        /// Information stays null when su is not a valid index into the slave's sync units, so
        /// ToString and CyclicTaskIdx lookups on such a unit will fail.
        /// </summary>
        public EcDependencySyncUnit(EcConfigSlave slave, int su)
        {
            SlaveConfig = slave;
            if (su < slave.Information.SyncUnits.Count)
            {
                Information = slave.Information.SyncUnits[su];
            }

            PdoList = new List<EcDependencyPdo>();
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            if (SlaveConfig != null)
            {
                sb.AppendFormat("'{0}' ({1}) CycTask {2}",
                    SlaveConfig.Information.Type,
                    SlaveConfig.Settings.PhysAddr,
                    Information.CyclicTaskIdx);
            }
            return sb.ToString();
        }

        /// <summary>
        /// The type of the whole unit is taken from the first PDO only; an empty unit reports EBoth
        /// so it matches neither the input nor the output branch of a pair's command type.
        /// </summary>
        public EcPdoType Type
        {
            get
            {
                if (PdoList.Count > 0)
                {
                    return PdoList[0].Information.Type;
                }
                else
                {
                    return EcPdoType.EBoth;
                }
            }
        }

        /// <summary>
        /// Cached total; it is computed once on first read and is not refreshed when PdoList
        /// changes later, so call CalcBitLen again after editing the list.
        /// </summary>
        uint? _bitlen;
        public uint BitLen
        {
            get
            {
                if (!_bitlen.HasValue)
                {
                    CalcBitLen();
                }
                // CalcBitLen always sets the cache, so the 0 fallback is only reached if that
                // changes.
                if (_bitlen.HasValue)
                {
                    return _bitlen.Value;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Sums every PDO regardless of sync manager, e.g. PDOs of 16 and 8 bits give 24.
        /// </summary>
        public void CalcBitLen()
        {
            uint len = 0;
            foreach (var pdo in PdoList)
            {
                len += pdo.Information.BitLen;
            }

            _bitlen = len;
        }

        /// <summary>
        /// Accumulates the bit length of all preceding sync managers with the given type.
        /// </summary>
        /// <returns>The sum of all bit lengths</returns>
        public uint CalcBitOffsetBySm(EcSyncManagerType smType, int smIdx)
        {
            uint sum = 0;
            for (int i = 0; i < SlaveConfig.Information.SyncManagers.Count; i++)
            {
                if (SlaveConfig.Information.SyncManagers[i].Type == smType)
                {
                    // Stops at the first matching sync manager at or after smIdx, so later ones
                    // never contribute.
                    if (i >= smIdx)
                    {
                        break;
                    }
                    else
                    {
                        sum += CalcBitLenBySm(i);
                    }
                }
            }

            return sum;
        }

        /// <summary>
        /// A PDO is counted once for each occurrence of its sync manager in the list, so duplicate
        /// indices are added twice.
        /// </summary>
        public uint CalcBitLenBySmList(List<int> smIdxListOfFmmu)
        {
            uint sum = 0;
            foreach (var smIdx in smIdxListOfFmmu)
            {
                foreach (var pdo in PdoList)
                {
                    // PDOs without an assigned sync manager are skipped.
                    if (pdo.Information.Sm != null && pdo.Information.Sm == smIdx)
                    {
                        sum += pdo.Information.BitLen;
                    }
                }
            }

            return sum;
        }

        public uint CalcBitLenBySm(int smIdx)
        {
            uint sum = 0;
            foreach (var pdo in PdoList)
            {
                if (pdo.Information.Sm != null && pdo.Information.Sm == smIdx)
                {
                    sum += pdo.Information.BitLen;
                }
            }

            return sum;
        }

        /// <summary>
        /// Searches all PDO entries of the current sync unit for the maximum PDO size and
        /// returns it. 
        /// If no PDO entries are available for this sync unit, 0 is returned. Same is true 
        /// if only an empty PDO entry (padding) exists. For empty PDO entries (which can have 
        /// an arbitrarily specified size) are ignored.
        /// </summary>
        public uint SearchMaximumVariableSize()
        {
            var entries = PdoList.SelectMany(pdo => pdo.PdoEntries).ToList();
            if (entries.Count == 0)
            {
                return 0;
            }
            // Entries with index 0 are padding; their declared size is ignored so that padding
            // never sets the maximum.
            var entriesOnlyValid = entries.Where(pdo => pdo.Information.Index != 0).ToList();
            if (entriesOnlyValid.Any())
            {
                return entriesOnlyValid.Max(entry => entry.Information.BitLen);
            }
            else
            {
                // In case of a single empty PDO ignore the PDO (otherwise we would return 0). 
                return 0;
            }
        }

        /// <summary>
        /// Returns whether the sync unit contains PDOs that specify to use the specified
        /// sync manager.
        /// </summary>
        public bool HasSyncManager(int smIdx)
        {
            return PdoList.Any(pdo => pdo.Information.Sm == smIdx);
        }
        /// <summary>
        /// Gets or sets whether an FMMU is configured for the corresponding sync unit.
        /// </summary>
        public bool FmmuPresent { get; set; }

        private uint _offset;
        /// <summary>
        /// Gets or sets the offset of the sync unit within the process data stream. As an 
        /// integral part of the dependency detection algorithm, this property is calculated 
        /// when generating the network configuration. Changing the value afterwards will 
        /// cause the ENI file to be invalid.
        /// </summary>
        public uint Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;

                // Each PDO gets a running bit offset, e.g. unit offset 100 with PDOs of 16 and 8
                // bits gives 100 and 116. Set PdoList before the offset, because PDOs added
                // afterwards get no offset.
                uint offset = _offset;
                foreach (var pdo in PdoList)
                {
                    pdo.Offset = offset;
                    offset += pdo.Information.BitLen;
                }
            }
        }
    }

    /// <summary>
    /// A sync unit pair is used to couple two associated sync units. If two sync units are 
    /// assigned to the same FMMU, they are grouped into a sync unit pair. 
    /// </summary>
    class EcDependencySyncUnitPair
    {
        /// <summary>
        /// EUndefined means no explicit override, so CommandType is derived from the sync units
        /// instead.
        /// </summary>
        EcProcessDataCommandType _commandType;
        uint _offset;
        /// <summary>
        /// Gets the slave configuration of the first sync unit.
        /// </summary>
        public EcConfigSlave SlaveConfig { 
            get
            {
                return Su1.SlaveConfig;
            }
        }
        readonly List<EcDependencySyncUnit> _su = new List<EcDependencySyncUnit>(2);
        /// <summary>
        /// The derived value depends only on Su1: logical commands when an FMMU is present,
        /// fixed-address commands otherwise. It throws when Su1 is of type EBoth, for example when
        /// it is empty.
        /// </summary>
        public EcProcessDataCommandType CommandType 
        {
            get
            {
                if (_commandType != EcProcessDataCommandType.EUndefined)
                {
                    return _commandType;
                }
                if (Su1.FmmuPresent)
                {
                    if (UseLrw)
                    {
                        return EcProcessDataCommandType.ELrw;
                    }

                    if (Su1.Type == EcPdoType.EOutput)
                    {
                        return EcProcessDataCommandType.ELwr;
                    }
                    else if (Su1.Type == EcPdoType.EInput)
                    {
                        return EcProcessDataCommandType.ELrd;
                    }
                }
                else
                {
                    if (Su1.Type == EcPdoType.EOutput)
                    {
                        return EcProcessDataCommandType.EFpwr;
                    }
                    else if (Su1.Type == EcPdoType.EInput)
                    {
                        return EcProcessDataCommandType.EFprd;
                    }
                }
                throw new IndexOutOfRangeException();
            }
            set
            {
                _commandType = value;
            }
        }
        /// <summary>
        /// Without LRW each command counts 1. With LRW, a read adds 1 and a write adds 2, so a pair
        /// with both input and output gives 3.
        /// </summary>
        public uint WkcIncrement
        {
            get
            {
                if (!UseLrw)
                {
                    return 1;
                }

                bool read = Su1.Type == EcPdoType.EInput || (Su2 != null && Su2.Type == EcPdoType.EInput);
                bool write = Su1.Type == EcPdoType.EOutput || (Su2 != null && Su2.Type == EcPdoType.EOutput);

                if (read && write)
                {
                    return 3;
                }
                else if (read)
                {
                    return 1;
                }
                else if (write)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
        }

        public bool UseLogicalCommand
        {
            get
            {
                return CommandType == EcProcessDataCommandType.ELrw ||
                    CommandType == EcProcessDataCommandType.ELwr ||
                    CommandType == EcProcessDataCommandType.ELrd;
            }
        }
        public bool UseLrw { get; set; }
        /// <summary>
        /// Both units of a pair share one offset, so the pair occupies the larger of the two
        /// lengths, e.g. 32 and 16 bits give 32.
        /// </summary>
        public uint BitLen
        {
            get
            {
                var l1 = (Su1 == null ? 0 : Su1.BitLen);
                var l2 = (Su2 == null ? 0 : Su2.BitLen);

                return Math.Max(l1, l2);
            }
        }
        /// <summary>
        /// Gets or sets the offset of the sync unit pair to the process data stream. As an 
        /// integral part of the dependency detection algorithm, this property is calculated 
        /// when generating the network configuration. Changing the value afterwards will 
        /// cause the ENI file to be invalid.
        /// </summary>
        public uint Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
                // Both sync units are placed at the same offset because they share one FMMU area.
                uint offset = _offset;
                if (Su1 != null)
                {
                    Su1.Offset = offset;
                }
                if (Su2 != null)
                {
                    Su2.Offset = offset;
                }
            }
        }
        public EcDependencySyncUnit Su1
        {
            get
            {
                // Null until Add has been called; SlaveConfig, CommandType and ToString depend on
                // it.
                return _su.FirstOrDefault();
            }
        }
        public EcDependencySyncUnit Su2
        {
            get
            {
                if (_su.Count == 2)
                {
                    return _su[1];
                }
                else
                {
                    return null;
                }
            }
        }
        public EcDependencyLogicalAddress LogicalAddress { get; set; }

        public EcDependencySyncUnitPair(bool useLrw)
        {
            UseLrw = useLrw;
            LogicalAddress = new EcDependencyLogicalAddress();
        }

        public override string ToString()
        {
            return string.Format("'{0}' ({1}) {2} CycTask {3}", 
                SlaveConfig.Information.Type, 
                SlaveConfig.Settings.PhysAddr, 
                EcLogicalCommandTypeHelper.GetName(CommandType),
                Su1.Information.CyclicTaskIdx);
        }

        /// <summary>
        /// Sets the back reference on the unit. Only the first two units added are visible through
        /// Su1 and Su2.
        /// </summary>
        public void Add(EcDependencySyncUnit su)
        {
            su.SyncUnitPair = this;
            _su.Add(su);
        }
    }
}
