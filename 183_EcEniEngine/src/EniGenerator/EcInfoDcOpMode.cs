namespace EcEniEngine.EniGenerator
{
    using System.Collections.Generic;

    /// <summary>
    /// One distributed-clock operating mode of a slave. Every setter tells the owning EcInfoDc to
    /// recompute, so InformationDc must already be set before any property is assigned.
    /// </summary>
    internal class EcInfoDcOpMode
    {
        public class Sm
        {
            public class Pdo
            {
                public uint Index { get; set; }
                public int? OsFac { get; set; }
            }

            public Sm()
            {
                Pdos = new List<Pdo>();
            }

            /// <summary>
            /// Gets the index of the sync. manager.
            /// </summary>
            public int No { get; set; }
            /// <summary>
            /// Gets the index of the PDO. Only PDO indexes of assigned PDO's are allowed
            /// </summary>
            public List<Pdo> Pdos { get; protected set; }
        }

        /// <summary>
        /// These fields are read through the properties, and every setter calls
        /// InformationDc.Update.
        /// </summary>
        private byte _regLatch;
        private byte _regSyncControl;
        private int? _factorCycleTimeSync0;
        private uint _cycleTimeSync0;
        private int? _factorShiftTimeSync0;
        private bool _inputShiftTimeSync0;
        private int _shiftTimeSync0;
        private int? _factorCycleTimeSync1;
        private uint _cycleTimeSync1;
        private int? _factorShiftTimeSync1;
        private bool _inputShiftTimeSync1;
        private int _shiftTimeSync1;
        private List<Sm> _smList;

        /// <summary>
        /// Back-reference
        /// </summary>
        public EcInfoDc InformationDc { get; set; }
        /// <summary>
        /// Short name of this operational mode
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The Description as it is parsed from the slave information string
        /// </summary>
        public string Desc { get; set; }
        /// <summary>
        /// This Register contains flags for CyclicUnitEnabled/Latch0Enabled/Latch1Enabled and is written out to or out to the slave register
        /// </summary>
        public byte RegLatch
        {
            get { return _regLatch; }
            set
            {
                _regLatch = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// This Register contains flags for SyncOutEnabled/Sync0Enabled/Sync1Enabled and is written out to or out to the slave register
        /// </summary>
        public byte RegSyncControl
        {
            get { return _regSyncControl; }
            set 
            {
                _regSyncControl = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The Cycle Time factor for Sync 0 generation.
        /// The cycle time is specified in multiple of the bus cycle time. 
        /// Read from slave information and stored here for read and save it to the eni in future
        /// </summary>
        public int? FactorCycleTimeSync0
        {
            get { return _factorCycleTimeSync0; }
            set
            {
                _factorCycleTimeSync0 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The absolute Cycle Time for Sync0 generation.
        /// This value is only used when <c>FactorCycleTimeSync0</c> is null
        /// </summary>
        public uint CycleTimeSync0
        {
            get { return _cycleTimeSync0; }
            set
            {
                _cycleTimeSync0 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The factor to the calculated shift time
        /// Read from slave information and stored here for read and save it to the eni in future
        /// </summary>
        public int? FactorShiftTimeSync0
        {
            get { return _factorShiftTimeSync0; }
            set
            {
                _factorShiftTimeSync0 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [input shift time sync0].
        /// Read from slave information and stored here for read and save it to the eni in future
        /// </summary>
        public bool InputShiftTimeSync0
        {
            get { return _inputShiftTimeSync0; }
            set
            {
                _inputShiftTimeSync0 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The abosluter time in nano seconds for the shifting time of Sync0 from the Sync events
        /// The shift time is specified in nano seconds, It may divided by the factor <c>FactorShiftTimeSync0</c> 
        /// when <c>FactorShiftTimeSync0</c> is not null. else this value is abosoutly taken.
        /// Read from slave information and stored here for read and save it to the eni in future
        /// </summary>
        public int ShiftTimeSync0
        {
            get { return _shiftTimeSync0; }
            set
            {
                _shiftTimeSync0 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The Cycle Time factor for Sync 1 generation.
        /// The cycle time is specified in multiple of the bus cycle time. 
        /// Read from slave information and stored here for read and save it to the eni in future
        /// </summary>
        public int? FactorCycleTimeSync1
        {
            get { return _factorCycleTimeSync1; }
            set 
            {
                _factorCycleTimeSync1 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The absoute Cycle Time for Sync 1 generation. This value is only used when <c>FactorCycleTimeSync0</c> is null
        /// Read from slave information and stored here for read and save it to the eni in future.
        /// </summary>
        public uint CycleTimeSync1
        {
            get { return _cycleTimeSync1; }
            set
            {
                _cycleTimeSync1 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The factor to the calculated shift time
        /// </summary>
        public int? FactorShiftTimeSync1
        {
            get { return _factorShiftTimeSync1; }
            set
            {
                _factorShiftTimeSync1 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The Shift time of the Pulse of Sync1 results in a later Sync event. Normally this value is 0.
        /// </summary>
        public bool InputShiftTimeSync1
        {
            get { return _inputShiftTimeSync1; }
            set
            {
                _inputShiftTimeSync1 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The abosluter time in nano seconds for the shifting time of Sync1 from the Sync events
        /// The shift time is specified in nano seconds, It may divided by the factor <c>FactorShiftTimeSync1</c> 
        /// when <c>FactorShiftTimeSync1</c> is not null. else this value is abosoutly taken.
        /// </summary>
        public int ShiftTimeSync1
        {
            get { return _shiftTimeSync1; }
            set 
            {
                _shiftTimeSync1 = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// The calculated or loaded list of sync manager indexes which are mapped in DC synchonous I/O representation
        /// </summary>
        public List<Sm> SmList
        {
            get { return _smList; }
            set
            {
                _smList = value;
                InformationDc.Update();
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether <c>SyncOutEnabled</c> is enabled.
        /// </summary>
        /// <value><c>true</c> if Sync Out Enabled; otherwise, <c>false</c>.</value>
        public bool SyncOutEnabled
        {
            // Bit 0x01 of RegSyncControl. Going through the property setter makes sure each change
            // triggers Update.
            get { return (RegSyncControl & 0x01) != 0; }
            set
            {
                if (value) RegSyncControl |= 0x01;
                else RegSyncControl &= unchecked((byte)~0x01);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether <c>Sync0Enabled</c> is enabled.
        /// </summary>
        /// <value><c>true</c> if [sync0 enabled]; otherwise, <c>false</c>.</value>
        public bool Sync0Enabled
        {
            // Bit 0x02 of RegSyncControl.
            get { return (RegSyncControl & 0x02) != 0; }
            set
            {
                if (value) RegSyncControl |= 0x02;
                else RegSyncControl &= unchecked((byte)~0x02);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether <c>Sync1Enabled</c> is enabled
        /// </summary>
        /// <value><c> Sync1Enabled</c> if [sync1 enabled]; otherwise, <c>false</c>.</value>
        public bool Sync1Enabled
        {
            // Bit 0x04 of RegSyncControl.
            get { return (RegSyncControl & 0x04) != 0; }
            set
            {
                if (value) RegSyncControl |= 0x04;
                else RegSyncControl &= unchecked((byte)~0x04);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether <c>CyclicUnitEnabled</c> is enabled
        /// </summary>
        /// <value>
        /// <c>true</c> if [cyclic unit enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool CyclicUnitEnabled
        {
            // Bit 0x01 of RegLatch.
            get { return (RegLatch & 0x01) != 0; }
            set
            {
                if (value) RegLatch |= 0x01;
                else RegLatch &= unchecked((byte)~0x01);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether <c>Latch0Enabled</c> is enabled
        /// </summary>
        /// <value>
        /// <c>true</c> if [latch0 enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool Latch0Enabled
        {
            // Bit 0x10 of RegLatch. Bits 0x02 to 0x08 are not exposed here.
            get { return (RegLatch & 0x10) != 0; }
            set
            {
                if (value) RegLatch |= 0x10;
                else RegLatch &= unchecked((byte)~0x10);
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether <c>Latch1Enabled</c> is enabled
        /// </summary>
        /// <value>
        /// <c>true</c> if [latch1 enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool Latch1Enabled
        {
            // Bit 0x20 of RegLatch.
            get { return (RegLatch & 0x20) != 0; }
            set
            {
                if (value) RegLatch |= 0x20;
                else RegLatch &= unchecked((byte)~0x20);
            }
        }
        /// <summary>
        /// "UserDefined" is matched by its name alone. Every other mode uses "Name.Desc", for
        /// example "DcSync.Sync0". Name must not be null.
        /// </summary>
        public string SearchKey
        {
            get
            {
                if (Name.Equals("UserDefined"))
                    return Name;
                return Name + "." + Desc;
            }
        }

        /// <summary>
        /// A new mode starts with an empty SM list instead of null.
        /// </summary>
        public EcInfoDcOpMode(EcInfoDc dc)
        {
            InformationDc = dc;
            _smList = new List<Sm>();
        }
    }
}
