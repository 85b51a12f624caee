namespace EcEniEngine.EniGenerator
{
    using System.Collections.Generic;
    using Xml.Esi;

    /// <summary>
    /// Represents the Information of Distributed Clocks (DC) features of a slave
    /// </summary>
    internal class EcInfoDc
    {
        public EcInfoSlave InformationSlave { get; set; }

        /// <summary>
        /// Flag to indicate that the slave shall not receive fixedly read write to the FRMW
        /// </summary>
        public bool UnknownFrmw { get; set; }
        /// <summary>
        /// Flag to indicate that the slave shall be forced to 64Bit DC mode
        /// </summary>
        public bool Unknown64Bit { get; set; }

        /// <summary>
        /// This flag is needed when the slave shall be configured for an external reference clock (ECAT reads the internal clock for the first phase but not configures its sync pulse generation)
        /// </summary>
        public bool ExternalRefClock { get; set; }
        /// <summary>
        /// Indicates that the slave is used for Time Loop control only. This slave is activated as external reference clock generator for the DC Sync I/O
        /// Meanwhile the slave is not used for synchronous operation in Sync Manager representation.
        /// </summary>
        public bool? TimeLoopControlOnly { get; set; }
        /// <summary>
        /// When not null and true, the slave is used for control of the EtherCAT Phase
        /// Meanwhile with <c>TimeLoopControlOnly</c> false the slave is used for normal DC synchronous operation in Sync Manager representation
        /// </summary>
        public bool? PotentialRefClock { get; set; }
        /// <summary>
        /// transient. If slave is a potential reference clock, this flag is a preference for having the slave activated as reference clock.
        /// </summary>
        public bool ActivatedAsPotentialRefClock { get; set; }
        /// <summary>
        /// The List of operational modes. This list may all the opeational modes that are announced by the SII and the UserDefined mode.
        /// </summary>
        public List<EcInfoDcOpMode> OpModes { get; set; }
        /// <summary>
        /// The mode that is selected for configuration and will be written to the ENI on Save
        /// The selected operational mode does not depend on the information content given here as the active status of each type of generated Pulse.
        /// </summary>
        public EcInfoDcOpMode SelectedOpMode
        {
            get { return _selectedOpMode; }
            set
            {
                _selectedOpMode = value;
                Update();
            }
        }
        private EcInfoDcOpMode _selectedOpMode;

        // constructor
        public EcInfoDc(EcInfoSlave slave)
        {
            InformationSlave = slave;
        }

        /// <summary>
        /// Sync0Enabled and Sync1Enabled alone do not count as enabled. One of SyncOut, the cyclic
        /// unit or a latch must be set.
        /// </summary>
        public bool DcEnabled()
        {
            if (SelectedOpMode != null)
            {
                return SelectedOpMode.SyncOutEnabled || SelectedOpMode.CyclicUnitEnabled || SelectedOpMode.Latch0Enabled ||
                       SelectedOpMode.Latch1Enabled;
            }
            return false;
        }

        /// <summary>
        /// Passes the change on to the dependency DC of the slave's configuration, if there is one.
        /// Nothing happens when it is absent.
        /// </summary>
        public void Update()
        {
            var info = InformationSlave.Configuration.Dependency;
            if (info != null && info.Dc != null)
            {
                info.Dc.Update();
            }
        }

        /// <summary>
        /// Returns null when the slave description has no DC section. If there are no op modes,
        /// OpModes stays null.
        /// </summary>
        public static EcInfoDc DeserializeXml(EcSerializationInfo serInfo, EcInfoSlave slave)
        {
            if (slave.EsiInformation.Dc == null) return null;
            var info = new EcInfoDc(slave)
                           {
                               UnknownFrmw = slave.EsiInformation.Dc.UnknownFrmw,
                               Unknown64Bit = slave.EsiInformation.Dc.Unknown64Bit,
                               ExternalRefClock = slave.EsiInformation.Dc.ExternalRefClock,
                               TimeLoopControlOnly = slave.EsiInformation.Dc.TimeLoopControlOnly,
                               PotentialRefClock = slave.EsiInformation.Dc.PotentialRefClock
                           };

            if (slave.EsiInformation.Dc.OpModes != null)
            {
                info.OpModes = new List<EcInfoDcOpMode>();
                foreach (var opMode in slave.EsiInformation.Dc.OpModes)
                {
                    // InformationDc is set through the constructor before the initializer runs the
                    // setters, because each setter calls Update. Missing cycle and shift times
                    // become 0.
                    var opModeInfo = new EcInfoDcOpMode(info)
                                         {
                                             Name = opMode.Name,
                                             Desc = opMode.Desc,
                                             RegLatch = opMode.RegLatch,
                                             RegSyncControl = opMode.RegSyncControl,
                                             FactorCycleTimeSync0 = opMode.FactorCycleTimeSync0,
                                             CycleTimeSync0 = opMode.CycleTimeSync0.GetValueOrDefault(),
                                             FactorShiftTimeSync0 = opMode.FactorShiftTimeSync0,
                                             InputShiftTimeSync0 = opMode.InputShiftTimeSync0,
                                             ShiftTimeSync0 = opMode.ShiftTimeSync0.GetValueOrDefault(),
                                             FactorCycleTimeSync1 = opMode.FactorCycleTimeSync1,
                                             CycleTimeSync1 = opMode.CycleTimeSync1.GetValueOrDefault(),
                                             FactorShiftTimeSync1 = opMode.FactorShiftTimeSync1,
                                             InputShiftTimeSync1 = opMode.InputShiftTimeSync1,
                                             ShiftTimeSync1 = opMode.ShiftTimeSync1.GetValueOrDefault()
                                         };

                    if (opMode.SmList != null)
                    {
                        opModeInfo.SmList = new List<EcInfoDcOpMode.Sm>();
                        foreach (var esiSm in opMode.SmList)
                        {
                            var sm = new EcInfoDcOpMode.Sm { No = esiSm.No};
                            foreach (var esiPdo in esiSm.Pdos)
                            {
                                var pdo = new EcInfoDcOpMode.Sm.Pdo { Index = esiPdo.Index, OsFac = esiPdo.OsFac};
                                sm.Pdos.Add(pdo);
                            }
                            opModeInfo.SmList.Add(sm);
                        }
                    }

                    // The first listed mode is selected by default, found by comparing references.
                    var defaultOpMode = slave.EsiInformation.Dc.OpModes != null && slave.EsiInformation.Dc.OpModes.Count > 0 ? slave.EsiInformation.Dc.OpModes[0] : null;
                    if (defaultOpMode == opMode) info.SelectedOpMode = opModeInfo;
                    info.OpModes.Add(opModeInfo);
                }
            }
            
            return info;
        }
    }
}
