namespace EcEniEngine.EniGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Diagnostics;

    /// <summary>
    /// Holds one or two sync units of a slave that share a single process-data command and a single
    /// offset.
    /// </summary>
    internal class EcDependencySyncUnitPair
    {
        private readonly List<EcDependencySyncUnit> _su = new List<EcDependencySyncUnit>(2);
        private uint _offset;
        private EcProcessDataCommandType _commandType;

        /// <summary>
        /// Gets the slave configuration object. This Property is not null iff this node is a dependency node.
        /// </summary>
        public EcConfigSlave SlaveConfig
        {
            get { return Su1.SlaveConfig; }
        }
        /// <summary>
        /// A type set explicitly takes priority over the one derived here. Without an FMMU, only
        /// physical addressing (FPWR/FPRD) is used.
        /// </summary>
        public EcProcessDataCommandType CommandType
        {
            get
            {
                if (_commandType != EcProcessDataCommandType.ENone) return _commandType;

                if (Su1.FmmuPresent)
                {
                    if (UseLrw) return EcProcessDataCommandType.ELrw;
                    if (Su1.Type == EcPdoType.EOutput) return EcProcessDataCommandType.ELwr;
                    if (Su1.Type == EcPdoType.EInput) return EcProcessDataCommandType.ELrd;
                }
                else
                {
                    if (Su1.Type == EcPdoType.EOutput) return EcProcessDataCommandType.EFpwr;
                    if (Su1.Type == EcPdoType.EInput) return EcProcessDataCommandType.EFprd;
                }
                
                // Reached when Su1 is EBoth or has no PDOs, since neither case gives a command
                // type.
                throw new IndexOutOfRangeException();
            }
            set
            {
                _commandType = value;
            }
        }
        /// <summary>
        /// When LRW is not used, every command counts once. With LRW, reading adds 1 and writing
        /// adds 2, so having both gives 3, and having neither gives 0.
        /// </summary>
        public uint WkcIncrement
        {
            get
            {
                if (!UseLrw)
                {
                    return 1;
                }

                bool expERunTime = Su1.Type == EcPdoType.EInput || (Su2 != null && Su2.Type == EcPdoType.EInput);
                bool receiveExp = Su1.Type == EcPdoType.EOutput || (Su2 != null && Su2.Type == EcPdoType.EOutput);

                if (expERunTime && receiveExp) return 3;
                if (expERunTime) return 1;
                if (receiveExp) return 2;

                return 0;
            }
        }
        /// <summary>
        /// Returns <c>true</c> if this pair or true when the SU's are in a logical CommandType 
        /// The definition depends on the targets of the SU's. in some case the SU's are mapped on a single CommandType always switching between Input/Output
        /// and sometimes two commands are generated needed cyclic access where the SU's are distributed to them.
        /// </summary>
        public bool UseLogicalCommand
        {
            get
            {
                if (CommandType == EcProcessDataCommandType.ELrw || 
                    CommandType == EcProcessDataCommandType.ELwr ||
                    CommandType == EcProcessDataCommandType.ELrd) return true;
                return false;
            }
        }
        /// <summary>
        /// True iff the SU's are agregated in a LRW. So the command-type is a LRW and the SU's are agregated by a LRW
        /// </summary>
        public bool UseLrw { get; set; }

        /// <summary>
        /// Both units start at the same offset and overlap there, so the pair's length is the
        /// longer of the two, not their sum.
        /// </summary>
        public uint BitLen
        {
            get
            {
                var s1 = Su1 == null ? 0 : Su1.BitLen;
                var s2 = Su2 == null ? 0 : Su2.BitLen;
                return Math.Max(s1, s2);
            }
        }

        public uint Offset
        {
            get
            {
                return _offset;
            }
            // Both sync units get the same start offset, because they share one image area.
            set
            {
                _offset = value;
                var tempOffset = _offset;
                if (Su1 != null) Su1.Offset = tempOffset;
                if (Su2 != null) Su2.Offset = tempOffset;
            }
        }

        public EcDependencySyncUnit Su1
        {
            get { return _su.FirstOrDefault(); }
        }

        public EcDependencySyncUnit Su2
        {
            get { return _su.Count == 2 ? _su[1] : null; }
        }

        public EcDependencyLogicalAddress LogicalAddress { get; set; }

        public EcDependencySyncUnitPair(bool useLrw)
        {
            UseLrw = useLrw;
            LogicalAddress = new EcDependencyLogicalAddress();
        }

        public override string ToString()
        {
            return string.Format("'{0}' ({1}) {2} CycTask {3}", SlaveConfig.Information.Type,
                SlaveConfig.Settings.PhysAddr, CommandType.GetName(), Su1.Information.CyclicTaskIdx);
        }

        /// <summary>
        /// The unit gets a back-reference to this pair. A pair holds at most two units, and this is
        /// checked only in debug builds.
        /// </summary>
        public void Add(EcDependencySyncUnit su)
        {
            su.SyncUnitPair = this;
            _su.Add(su);
            Debug.Assert(_su.Count <= 2);
        }
    }
}
