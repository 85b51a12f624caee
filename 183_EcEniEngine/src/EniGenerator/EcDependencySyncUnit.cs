/*
 * Groups the PDOs a slave assigns to one sync unit and works out their bit sizes and process-image
 * offsets. Sizes come from summing each PDO's Information.BitLen, either over the whole list or
 * only for PDOs on chosen sync managers. Setting Offset passes consecutive offsets down to the
 * PDOs, and an EcDependencySyncUnitPair may hold this unit beside a second one.
 */
namespace EcEniEngine.EniGenerator
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    internal class EcDependencySyncUnit
    {
        /// <summary>
        /// Cached total from CalcBitLen; it stays null until first computed, so later PdoList
        /// changes are not seen by BitLen until CalcBitLen runs again.
        /// </summary>
        private uint? _bitlen;
        private uint _offset;


        /// <summary>
        /// Gets the information from the information tree.
        /// </summary>
        public EcInfoSyncUnit Information { get; private set; }
        /// <summary>
        /// Gets or sets the list of pdo's which belong to this <see cref="EcDependencySyncUnit"/>.
        /// </summary>
        public List<EcDependencyPdo> PdoList { get; set; }
        /// <summary>
        /// Gets the slave configuration, iff this section is a dependency section. If <value>HIDES_DEPENDENCY</value> is true, this property is null.
        /// </summary>
        public EcConfigSlave SlaveConfig { get; protected set; }
        /// <summary>
        /// Gets or sets the su pair.
        /// </summary>
        /// <value>The su pair.</value>
        public EcDependencySyncUnitPair SyncUnitPair { get; set; }
        public EcPdoType Type
        {
            get
            {
                // Direction is taken from the first PDO alone; an empty list reports EBoth.
                if (PdoList.Count > 0) return PdoList[0].Information.Type;
                return EcPdoType.EBoth;
            }
        }
        public uint BitLen
        {
            get
            {
                if (!_bitlen.HasValue) CalcBitLen();
                return _bitlen == null ? 0 : _bitlen.Value;
            }
        }
        public uint Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
                // PDOs are packed back to back in list order: offset 100 with PDOs of 16 and 8
                // bits gives them offsets 100 and 116.
                var tempOffset = _offset;
                foreach (var pdo in PdoList)
                {
                    pdo.Offset = tempOffset;
                    tempOffset += pdo.Information.BitLen;
                }
            }
        }
        public bool FmmuPresent { get; set; }

        public EcDependencySyncUnit(EcConfigSlave slave, int su)
        {
            SlaveConfig = slave; 
            // Information stays null when su is not a valid sync unit index of the slave.
            if(su < slave.Information.SyncUnits.Count) Information = slave.Information.SyncUnits[su];
            PdoList = new List<EcDependencyPdo>();
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            if (SlaveConfig != null)
            {
                sb.AppendFormat("'{0}' ({1}) CycTask {2}", SlaveConfig.Information.Type, SlaveConfig.Settings.PhysAddr, Information.CyclicTaskIdx);
            }
            return sb.ToString();
        }

        public void CalcBitLen()
        {
            uint bits = 0;
            foreach (var pdo in PdoList)
            {
                bits += pdo.Information.BitLen;
            }
            _bitlen = bits;
        }

        /// <summary>
        /// Sums the bits of PDOs on sync managers of the given type that come before smIdx; with
        /// types [Out, In, Out, In], type In and smIdx 3, only SM 1 is counted and the loop stops
        /// at SM 3.
        /// </summary>
        public uint CalcBitOffsetBySm(EcSyncManagerType smType, int smIdx)
        {
            uint bits = 0;
            for (int i = 0; i < SlaveConfig.Information.SyncManagers.Count; i++)
            {
                if(SlaveConfig.Information.SyncManagers[i].Type != smType) continue;
                if(i >= smIdx) break;
                bits += CalcBitLenBySm(i);
            }
            return bits;
        }

        /// <summary>
        /// Adds PDO bits for each listed sync manager index; an index listed twice is counted
        /// twice, and PDOs without a sync manager are skipped.
        /// </summary>
        public uint CalcBitLenBySmList(List<int> smIdxListOfFmmu)
        {
            uint bits = 0;
            foreach (var idx in smIdxListOfFmmu)
            {
                foreach (var pdo in PdoList)
                {
                    if(pdo.Information.Sm == null) continue;
                    if(pdo.Information.Sm != idx) continue;
                    bits += pdo.Information.BitLen;
                }
            }
            return bits;
        }

        public uint CalcBitLenBySm(int smIdx)
        {
            uint bits = 0;
            foreach (var pdo in PdoList)
            {
                if (pdo.Information.Sm == null) continue;
                if (pdo.Information.Sm != smIdx) continue;
                bits += pdo.Information.BitLen;
            }
            return bits;
        }

        public uint SearchMaximumVariableSize()
        {
            // Flattens every PDO's entries and returns the largest bit length among entries whose
            // index is not 0, or 0 when there is none.
            var entryList = PdoList.SelectMany(pdo => pdo.PdoEntries).ToList();
            if (entryList.Count == 0) return 0;
            var testList = entryList.Where(pdo => pdo.Information.Index != 0).ToList();
            if (!testList.Any()) return 0;
            return testList.Max(entry => entry.Information.BitLen);
        }

        public bool HasSyncManager(int smIdx)
        {
            // A PDO with no sync manager (null Sm) never matches.
            return PdoList.Any(pdo => pdo.Information.Sm == smIdx);
        }
    }
}
