/*
 * Derives a slave's DC timing values and PDO layout from its selected operation mode, builds the
 * identification commands for a hot-connect group, and writes both as XML elements. For DC, Update
 * must run before GenerateXml. It computes intermediate cycle and shift times from the device
 * cycle time and the mode's factors, copies them into CycleTime0, CycleTime1 and ShiftTime, and
 * rebuilds the output and input PDO lists per Sm entry, expanding oversampled PDOs. For hot
 * connect, Update rebuilds IdentifyInitCommands: either a write-then-read pair through the AL
 * status code register or a single read of another address. GenerateXml then emits those commands
 * as IdentifyCmd elements. Both writers leave out some elements when the process image layout is
 * set as compatible with ENI spec V100.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace EcEniEngine
{
    /// <summary>
    /// Holds the computed DC values for one slave. The public timing properties are meaningful only
    /// after Update, and the underscored properties are intermediates written by CalcIntermediates.
    /// </summary>
    internal class EcDependencyDc
    {
        public EcInfoDc Information { get; set; }
        public bool ReferenceClock { get; set; }
        public uint CycleTime0 { get; set; }
        public int CycleTime1 { get; set; }
        public int ShiftTime { get; set; }

        /// <summary>
        /// Intermediates filled by CalcIntermediates. Update may raise _CycleTime1 to _CycleTime0
        /// before deriving the public values from them.
        /// </summary>
        public uint _CycleTime0 { get; set; }
        public int _ShiftTime0 { get; set; }
        public uint _CycleTime1 { get; set; }
        public int _ShiftTime1 { get; set; }

        /// <summary>
        /// Rebuilt by Update from the slave's own PDOs, filtered and ordered by the selected mode's
        /// SmList, and passed as the target list to UpdatePdoListIfChanged.
        /// </summary>
        public List<EcInfoPdo> OutputPdos { get; protected set; }
        public List<EcInfoPdo> InputPdos { get; protected set; }

        public EcDependencyDc(EcInfoDc cfg)
        {
            Information = cfg;
            OutputPdos = new List<EcInfoPdo>();
            InputPdos = new List<EcInfoPdo>();
        }

        public bool DcEnabled()
        {
            return Information.DcEnabled();
        }

        /// <summary>
        /// An unset TimeLoopControlOnly counts as false.
        /// </summary>
        public bool TimeLoopControlOnlyEnabled()
        {
            if (Information.TimeLoopControlOnly.HasValue)
            {
                return (bool)Information.TimeLoopControlOnly;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Without DC support this returns at once, so the timing values and PDO lists from an
        /// earlier call stay as they were.
        /// </summary>
        public void Update()
        {
            if (!Information.InformationSlave.DcSupported)
            {
                return;
            }

            CalcIntermediates();

            // Update always clears ReferenceClock, and nothing in this class sets it to true.
            ReferenceClock = false;
            // Clamping keeps the unsigned subtraction below from wrapping. For example,
            // _CycleTime0 = 1000000 and _CycleTime1 = 250000 make _CycleTime1 1000000, so
            // CycleTime1 becomes 0 + _ShiftTime1.
            if (_CycleTime1 < _CycleTime0)
            {
                _CycleTime1 = _CycleTime0;
            }
            CycleTime0 = _CycleTime0;
            // CycleTime1 is how far the second cycle exceeds the first, plus its shift. For
            // example, 3000000 and 1000000 with a shift of 500 give 2000500.
            CycleTime1 = (int)(_CycleTime1 - _CycleTime0) + _ShiftTime1;
            // A factor set explicitly to 0 takes the mode's raw CycleTimeSync0 even when DC is
            // disabled or that value is 0. In those cases CalcIntermediates would have fallen back
            // to tCycle.
            if (Information.SelectedOpMode.FactorCycleTimeSync0 != null && Information.SelectedOpMode.FactorCycleTimeSync0 == 0)
            {
                CycleTime0 = Information.SelectedOpMode.CycleTimeSync0;
            }
            else
            {
                CycleTime0 = _CycleTime0;
            }
            ShiftTime = _ShiftTime0;

            // The PDO lists are rebuilt after the timing values, from the currently selected mode.
            SwitchPdosForDcOperationMode(Information.InformationSlave.OutputPdos, OutputPdos);
            SwitchPdosForDcOperationMode(Information.InformationSlave.InputPdos, InputPdos);
        }

        private void CalcIntermediates()
        {
            // The device CycleTimeUs is scaled by 1000, so 1000 becomes 1000000.
            uint tCycle = Information.InformationSlave.Configuration.ConfigurationDevice.Settings.CycleTimeUs * 1000;

            int? factor = Information.SelectedOpMode.FactorCycleTimeSync0;
            // A nonzero factor scales tCycle: a positive factor multiplies and a negative one
            // divides by its magnitude. With tCycle 1000000, factor 4 gives 4000000, and factor -4
            // gives 250000 by integer division.
            if (factor != null && factor != 0)
            {
                _CycleTime0 = 0;
                if (factor > 0)
                {
                    _CycleTime0 = tCycle * (uint)Math.Abs((int)factor);
                }
                else if (factor < 0)
                {
                    _CycleTime0 = tCycle / (uint)Math.Abs((int)factor);
                }
            }
            else if (DcEnabled() && Information.SelectedOpMode.CycleTimeSync0 > 0)
            {
                // Without a factor, an explicit positive CycleTimeSync0 is used only when DC is
                // enabled; otherwise tCycle is used.
                _CycleTime0 = Information.SelectedOpMode.CycleTimeSync0;
            }
            else
            {
                _CycleTime0 = tCycle;
            }

            // The shift starts from the mode's absolute ShiftTimeSync0 and adds a part relative to
            // the cycle; a null or 0 factor adds nothing. With a shift of 100, factor -2 and
            // tCycle 1000000, the result is 500100.
            _ShiftTime0 = Information.SelectedOpMode.ShiftTimeSync0;
            factor = Information.SelectedOpMode.FactorShiftTimeSync0;
            if (factor != null)
            {
                if (factor > 0)
                {
                    _ShiftTime0 += (int)(tCycle * Math.Abs((int)factor));
                }
                else if (factor < 0)
                {
                    _ShiftTime0 += (int)(tCycle / Math.Abs((int)factor));
                }
            }

            // For sync 1, a positive factor multiplies the already computed _CycleTime0, while a
            // negative one multiplies tCycle by its magnitude. A null or 0 factor takes
            // CycleTimeSync1 directly.
            factor = Information.SelectedOpMode.FactorCycleTimeSync1;
            if (factor != null && factor != 0)
            {
                _CycleTime1 = 0;
                if (factor > 0)
                {
                    _CycleTime1 = _CycleTime0 * (uint)Math.Abs((int)factor);
                }
                else if (factor < 0)
                {
                    _CycleTime1 = tCycle * (uint)Math.Abs((int)factor);
                }
            }
            else
            {
                _CycleTime1 = Information.SelectedOpMode.CycleTimeSync1;
            }

            _ShiftTime1 = Information.SelectedOpMode.ShiftTimeSync1;
        }

        /// <summary>
        /// Expands one template PDO into osFactor copies, one per step. It returns an empty list
        /// when no factor is given by the mode or the template, or when the template has no
        /// OsIndexInc, and the caller then keeps the template as is.
        /// </summary>
        private List<EcInfoPdo> GenerateOversamplingPdos(EcInfoDcOpMode.Sm smDesc, EcInfoDcOpMode.Sm.Pdo pdoDesc, EcInfoPdo templatePdo)
        {
            List<EcInfoPdo> pdoList = new List<EcInfoPdo>();
            // The mode's per-PDO factor takes precedence over the template's.
            int? osFactor = pdoDesc.OsFac != null ? pdoDesc.OsFac : templatePdo.OsFac;
            if (!(osFactor != null && templatePdo.OsIndexInc != null))
            {
                return pdoList;
            }

            for (int index = 0; index < osFactor; index++)
            {
                // Each copy gets its step number appended to its name, gets the Sm number, and has
                // its Index raised by the step. Its entries move by step * OsIndexInc; with
                // OsIndexInc 1 at step 2, PDO 0x1A00 becomes 0x1A02 and entry 0x6000 becomes
                // 0x6002.
                EcInfoPdo pdo = templatePdo.Clone();
                pdo.Name = string.Format("{0} {1}", pdo.Name, index);
                pdo.Sm = (uint)smDesc.No;
                pdo.Index += (uint)index;

                if (pdo.PdoEntries != null && pdo.PdoEntries.Count > 0)
                {
                    // The entries are copied to an array before the list is cleared, so the loop
                    // never enumerates the list it is adding to.
                    EcInfoPdoEntry[] pdoEntryArray = pdo.PdoEntries.ToArray();
                    pdo.PdoEntries.Clear();
                    foreach (EcInfoPdoEntry pdoEntryIn in pdoEntryArray)
                    {
                        var pdoEntryOut = pdoEntryIn.Clone();
                        pdoEntryOut.Index = (pdoEntryOut.Index + (uint)(index * (int)templatePdo.OsIndexInc));
                        pdo.PdoEntries.Add(pdoEntryOut);
                    }
                }
                pdoList.Add(pdo);
            }

            return pdoList;
        }

        /// <summary>
        /// Walks the mode's PDO descriptors in order and picks the first PDO in pdoList with a
        /// matching Index; descriptors with no match are skipped. Sm is set on the matched object
        /// itself, not on a copy.
        /// </summary>
        private List<EcInfoPdo> ProcessPdosForSm(EcInfoDcOpMode.Sm smDesc, List<EcInfoPdo> pdoList)
        {
            List<EcInfoPdo> outPdoList = new List<EcInfoPdo>();
            foreach (EcInfoDcOpMode.Sm.Pdo pdoDesc in smDesc.Pdos)
            {
                EcInfoPdo ecpdo = pdoList.FirstOrDefault(candidate => candidate.Index == pdoDesc.Index);
                if (ecpdo != null)
                {
                    ecpdo.Sm = (uint)smDesc.No;

                    var oversamplingPdos = GenerateOversamplingPdos(smDesc, pdoDesc, ecpdo);
                    if (oversamplingPdos.Count > 0)
                    {
                        outPdoList.AddRange(oversamplingPdos);
                    }
                    else
                    {
                        outPdoList.Add(ecpdo);
                    }
                }
            }
            return outPdoList;
        }

        /// <summary>
        /// Concatenates the results for every Sm entry in SmList order, then passes the combined
        /// list to UpdatePdoListIfChanged with the property list as the target.
        /// </summary>
        private void SwitchPdosForDcOperationMode(List<EcInfoPdo> pdoList, List<EcInfoPdo> newPdoList)
        {
            List<EcInfoPdo> outPdoList = new List<EcInfoPdo>();
            foreach (EcInfoDcOpMode.Sm smDesc in Information.SelectedOpMode.SmList)
            {
                List<EcInfoPdo> processedPdoList = ProcessPdosForSm(smDesc, pdoList);
                outPdoList.AddRange(processedPdoList);
            }

            EcDependencyPdo.UpdatePdoListIfChanged(outPdoList, newPdoList);
        }

        /// <summary>
        /// Without DC support, or with DC disabled, only a PotentialReferenceClock flag is written,
        /// and nothing at all is written in the V100-compatible layout. Invisible slaves always
        /// report 0.
        /// </summary>
        public void GenerateXml(EcConfigDevice configDevice, XmlWriter writer)
        {
            if (!Information.InformationSlave.DcSupported || !Information.DcEnabled())
            {
                if (!configDevice.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100))
                {
                    writer.WriteStartElement("DC");
                    if (!Information.InformationSlave.Invisible)
                    {
                        writer.WriteElementString("PotentialReferenceClock", Information.ActivatedAsPotentialRefClock ? "1" : "0");
                    }
                    else
                    {
                        writer.WriteElementString("PotentialReferenceClock", "0");
                    }
                    writer.WriteEndElement();
                }
                return;
            }

            // The timing values come from the last Update, so it must have run first.
            writer.WriteStartElement("DC");
            if (!configDevice.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100))
            {
                writer.WriteElementString("PotentialReferenceClock", Information.ActivatedAsPotentialRefClock ? "1" : "0");
            }
            writer.WriteElementString("ReferenceClock", ReferenceClock ? "1" : "0");
            writer.WriteElementString("CycleTime0", CycleTime0.ToString());
            writer.WriteElementString("CycleTime1", CycleTime1.ToString());
            writer.WriteElementString("ShiftTime", ShiftTime.ToString());
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Builds and writes the identification commands for a hot-connect group's slave. GenerateXml
    /// writes no IdentifyCmd until Update has filled the list.
    /// </summary>
    internal class EcDependencyHotConnect
    {
        /// <summary>
        /// Choosing this address as IdentificationAdo switches Update to the request-then-read
        /// sequence.
        /// </summary>
        private const ushort AlStatusCodeReg = 0x134;

        public EcConfigHotConnectGroupSettings Settings { get; set; }
        public List<EcDependencyInitCommand> IdentifyInitCommands { get; private set; }

        public EcDependencyHotConnect(EcConfigHotConnectGroupSettings settings)
        {
            Settings = settings;
            IdentifyInitCommands = new List<EcDependencyInitCommand>();
        }

        public void Update()
        {
            // Clearing first makes repeated Update calls replace the commands rather than add to
            // them.
            IdentifyInitCommands.Clear();

            ushort identificationAdo = Settings.GroupSettings.SlaveSettings.Slave.Information.IdentificationAdo;
            uint retries = Settings.GroupSettings.SlaveSettings.Slave.ConfigurationDevice.Settings.InitCmdsRetries;
            if (identificationAdo == AlStatusCodeReg)  // device identification via al status code
            {
                EcDependencyInitCommand idCmd;

                // The first command writes the two-byte request to Ado 0x0120, with Requires set
                // to ECycle.
                idCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>(),
                    Comment = "request device identification",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EApwr,
                    Adp = 0,

                    Ado = 0x0120,
                    Data = new byte[] { 0x21, 0x00 }, // 0x21 = device identification
                    DataLength = 2,
                    Cnt = 1,
                    Retries = retries
                };
                IdentifyInitCommands.Add(idCmd);

                // Reads six bytes from Ado 0x0130. The mask checks the 0x2f bits of byte 0 against
                // 0x21 and compares IdentificationValue, low byte first, in bytes 4 and 5,
                // ignoring bytes 1-3; for example, 0x1234 is expected as 34 12.
                idCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>(),
                    Comment = "read hot connect identity",
                    Cmd = EcCommandType.EAprd,
                    Adp = 0,
                    Ado = 0x0130,
                    DataLength = 6,
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] { 0x21, 0x00, 0x00, 0x00, (byte)Settings.IdentificationValue, (byte)(Settings.IdentificationValue >> 8) },
                        DataMask = new byte[] { 0x2f, 0x00, 0x00, 0x00, 0xff, 0xff },
                        Timeout = 5000
                    }
                };
                IdentifyInitCommands.Add(idCmd);
            }
            else
            {
                EcDependencyInitCommand idCmd;

                // For any other address, a single two-byte read is compared with
                // IdentificationValue, low byte first, with no mask.
                idCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>(),
                    Comment = "read hot connect identity",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EAprd,
                    Adp = 0,
                    Ado = identificationAdo,
                    DataLength = 2,
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] { (byte)Settings.IdentificationValue, (byte)(Settings.IdentificationValue >> 8) },
                        Timeout = 5000
                    }
                };
                IdentifyInitCommands.Add(idCmd);
            }
        }

        /// <summary>
        /// GroupName is written only outside the V100-compatible layout and only when it is
        /// non-empty. GroupMemberCnt is always written, followed by each identification command in
        /// the order Update created it.
        /// </summary>
        public void GenerateXml(EcConfigDevice configDevice, XmlWriter writer)
        {
            writer.WriteStartElement("HotConnect");

            if (!configDevice.Settings.IsProcessImageLayoutFeatureSet(EcConfigDeviceSettings.EProcessImageLayout.ECompatibleToEniSpecV100))
            {
                if (!String.IsNullOrEmpty(Settings.GroupSettings.Name))
                {
                    writer.WriteElementString("GroupName", Settings.GroupSettings.Name);
                }
            }

            writer.WriteElementString("GroupMemberCnt", Settings.GroupSettings.GroupMemberCnt.ToString());

            foreach (EcDependencyInitCommand cmd in IdentifyInitCommands)
            {
                cmd.GenerateXml(configDevice, writer, "IdentifyCmd");
            }

            writer.WriteEndElement();  // </HotConnect>
        }
    }
}
