/*
 * Builds the derived data for one configured slave: optional mailbox, DC, modular-device and
 * hot-connect helpers, the bit layouts of its process data, and an ordered list of init commands
 * that take the slave through its state transitions. UpdateNoPdi creates, refreshes or drops the
 * helper objects from the slave's configuration. UpdateWithPdi needs the device's process image
 * and then rebuilds, in this order, the process data layouts, the alias offsets, InitCommands and
 * the patch helper. GenerateInitCommands clears InitCommands and appends commands in a fixed
 * sequence; the helpers for mailbox and process-data sync managers, DC registers, FMMUs and
 * revision checks all append to that same list. Each command names the transitions it belongs to,
 * a register offset and its payload bytes, with multi-byte values written least significant byte
 * first. A reads can also carry a validation of the data read back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EcEniEngine.EniGenerator;
using EcEniEngine.Xml.Eni;

namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// One instance serves one EcConfigSlave. The constructor wires ProcessData and DepPatchSlave
    /// to it. Mailbox, Dc, ModularDeviceConfig and HotConnect stay null until UpdateNoPdi creates
    /// them, and InitCommands stays empty until UpdateWithPdi runs.
    /// </summary>
    internal class EcDependencySlave
    {
        #region Properties

        /// <summary>
        /// Gets or sets the configuration of the slave.
        /// </summary>
        public EcConfigSlave Configuration { get; set; }

        /// <summary>
        /// Gets or sets the auto increment address of the slave.
        /// </summary>
        public int AutoIncrementAddress { get; set; }

        /// <summary>
        /// Gets or sets the process data of the slave.
        /// </summary>
        public EcDependencyProcessData ProcessData { get; set; }

        /// <summary>
        /// Gets or sets the mailbox of the slave.
        /// </summary>
        public EcDependencyMailbox Mailbox { get; set; }

        /// <summary>
        /// Gets or sets the init commands of the slave.
        /// </summary>
        public List<EcDependencyInitCommand> InitCommands { get; set; }

        /// <summary>
        /// Gets or sets the alias list of the slave.
        /// </summary>
        public List<EcDependencyVariableAlias> AliasList { get; set; }

        ///<summary>
        /// Gets or sets the hot-connect data.
        ///</summary>
        public EcDependencyHotConnect HotConnect { get; set; }

        /// <summary>
        /// Gets or sets the dependency dc.
        /// </summary>
        public EcDependencyDc Dc { get; set; }

        /// <summary>
        /// Gets or sets the Modular Device Profile configuration of the slave.
        /// </summary>
        public EcDependencyMdp ModularDeviceConfig { get; set; }

        /// <summary>
        /// Gets or sets the group number if a slave is member of a group.
        /// If a slave is no member of a group the group number is not set.
        /// </summary>
        public uint GroupNo { get; set; }

        /// <summary>
        /// Gets or sets information about the sync unit group that a member of the group can provide (ESI).
        /// </summary>
        public EcSyncUnitGroup GroupInfo { get; set; }

        /// <summary>
        /// Gets the operation mode dependent
        /// </summary>
        public bool DcOperationModeDependentPdos
        {
            get
            {
                // Returns true only when the slave information reports DC support, a Dc helper
                // exists, and at least one of its input or output PDO lists has entries; a null
                // list counts as empty. Dc is assigned in UpdateNoPdi, so before that call the
                // property is false. Example: InputPdos null and OutputPdos with two entries gives
                // true, while both empty gives false.
                if (!Configuration.Information.DcSupported || Dc == null) return false;
                // returns true if there is an input or output PDO
                return !(Dc.InputPdos == null || Dc.InputPdos.Count <= 0) ||
                       (Dc.OutputPdos != null && Dc.OutputPdos.Count > 0);
            }
        }

        /// <summary>
        /// Gets or sets information about the EtherCat P part in slaves.xx.yy.CoE.ScannedXmlConfig.Slave.EtherCatP
        /// </summary>
        public EcDependencyEtherCatP EtherCatP { get; set; }

        /// <summary>
        /// Gets the dependency patch slave.
        /// </summary>
        /// <value>
        /// The dependency patch slave.
        /// </value>
        public EcDependencyPatchSlave DepPatchSlave { get; private set; }

        private bool IsOmronSlaveWithChangedInitCmdOrder
        {
            get
            {
                // True when the global patch switch is on and the vendor id is exactly 0x00000083.
                // GenerateInitCommands reads it twice, and exactly one of those two places emits
                // the EPs SAFEOP request and check. With the flag set they come before the FMMU
                // commands; without it they come after the BOOT check.
                return EcEniEngineDefaults.EnableOmronSlavesPatch && Configuration.Id.VendorId == 0x00000083;
            }
        }

        private bool IsOmronSlaveWithCheckSmStatusInitCmd
        {
            get
            {
                if (EcEniEngineDefaults.EnableOmronSlavesPatch && Configuration.Id.VendorId == 0x00000083)
                {
                    // Only the first sync manager of type EInputs is inspected, even if there are
                    // several.
                    var inputManager =
                         Configuration.Information.SyncManagers.FirstOrDefault<EcInfoSyncManager>(
                             s => s.Type == EcSyncManagerType.EInputs);
                    // Bit 0x02 of that sync manager's control byte must be set. For example, 0x26
                    // gives true and 0x24 gives false. When the slave has no input sync manager,
                    // the result is false.
                    return inputManager != null && (inputManager.ControlByte & 2) != 0;
                }

                // Without the patch switch or with another vendor id, no sync manager status check
                // is generated.
                return false;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="cfg"></param>
        public EcDependencySlave(EcConfigSlave cfg)
        {
            Configuration = cfg;
            // Both lists start empty rather than null, because the generators call Add and Clear
            // on InitCommands directly. GenerateInitCommands clears and refills that list on each
            // UpdateWithPdi.
            InitCommands = new List<EcDependencyInitCommand>();
            AliasList = new List<EcDependencyVariableAlias>();
            // ProcessData is built from the same configuration object. GenerateProcessData later
            // refreshes it and replaces its send and receive layouts.
            ProcessData = new EcDependencyProcessData(cfg);
            // The patch helper receives this instance. It is refreshed last in UpdateWithPdi,
            // after InitCommands has been rebuilt.
            DepPatchSlave = new EcDependencyPatchSlave(this);
            EtherCatP = new EcDependencyEtherCatP();
        }

        /// <summary>
        /// Generates the init commands.
        /// </summary>
        private void GenerateInitCommands()
        {
            // Clearing first makes each call rebuild the whole sequence instead of appending
            // duplicates. The order of the Add calls below is the order of commands in
            // InitCommands. Moving a block therefore changes its position relative to other
            // commands that share a transition, such as the many EIp steps.
            InitCommands.Clear();
            // Almost every command takes this device-wide retry count. The PREOP request for
            // ESp/EOp and the later PREOP request for EIp are the exceptions; each sets a fixed
            // 300.
            uint retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            EcDependencyInitCommand cmd;
            uint phyAddr;
            // This is the INIT request on every transition back to INIT (EPi, EBi, ESi, EOi). It
            // is written by auto-increment position to register 0x120 and starts from 0x01, 0x00.
            // Its timeout is BackToInitTimeout. It is the first command in the list.
            var resetErrorCountersCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPi,
                    EcTransitionType.EBi,
                    EcTransitionType.ESi,
                    EcTransitionType.EOi
                },
                Comment = "set device state to INIT",
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EApwr,
                Adp = (UInt16)AutoIncrementAddress,
                Ado = 0x120, // 0x120 AL control register
                Data = new byte[] { 0x01, 0x00 },
                Timeout = Configuration.Information.BackToInitTimeout
            };
            cmd = resetErrorCountersCmd;
            // Bit 0x10 is ORed into the first byte unless the EEPROM info exists and marks device
            // emulation; a null Eeprom counts as not emulating. With that bit the first byte
            // becomes 0x11. The same rule is applied to the two PREOP requests and the BOOT
            // request below.
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                cmd.Data[0] |= 0x10;
            }
            // Retries is set here rather than in the initializer, so the value still comes from
            // the device-wide setting.
            cmd.Retries = retries;
            InitCommands.Add(cmd);

            // On ESi and EOi the two bytes at 0x980 are cleared, but only when a DC helper exists,
            // DC is enabled and it is not limited to time-loop control. GenerateDcInitCmds uses
            // the same test, so every slave whose DC activation is written later also gets it
            // cleared on the way back to INIT.
            if (Configuration.Dependency.Dc != null &&
                Configuration.Dependency.Dc.DcEnabled() &&
                !Configuration.Dependency.Dc.TimeLoopControlOnlyEnabled())
            {
                var clearDcActivationCmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.ESi,
                            EcTransitionType.EOi
                        },
                        Comment = "clear DC activation",
                        Requires = EcRequiresType.ECycle,
                        Cmd = EcCommandType.EApwr,
                        Adp = (UInt16)AutoIncrementAddress,
                        Ado = 0x980, // DC sync/latch Control
                        Data = new byte[2],
                        Retries = retries
                    };
                cmd = clearDcActivationCmd;
                InitCommands.Add(cmd);
            }

            // This is the INIT status check for EPi, ESi and EOi. It reads two bytes from 0x130
            // and expects 0x01, 0x00 under mask 0x0F, 0x00, within BackToInitTimeout. EBi gets its
            // own copy below.
            var waitForInitCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPi,
                    EcTransitionType.ESi,
                    EcTransitionType.EOi
                },
                Comment = "check device state for INIT",
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EAprd,
                Adp = (UInt16)AutoIncrementAddress,
                Ado = 0x130, // 0x130 AL status register
                Data = new byte[] { 0x00, 0x00 },
                Retries = retries,
                Validate = new EcDependencyValidate
                {
                    Data = new byte[] { 0x01, 0x00 },
                    DataMask = new byte[] { 0x0F, 0x00 },
                    Timeout = Configuration.Information.BackToInitTimeout
                }
            };
            cmd = waitForInitCmd;
            InitCommands.Add(cmd);

            // This is the same INIT check for EBi alone, with twice BackToInitTimeout. For
            // example, a timeout of 5000 becomes 10000 in the same unit.
            waitForInitCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EBi
                },
                Comment = "check device state for INIT",
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EAprd,
                Adp = (UInt16)AutoIncrementAddress,
                Ado = 0x130, // 0x130 AL status register
                Data = new byte[] { 0x00, 0x00 },
                Retries = retries,
                Validate = new EcDependencyValidate
                {
                    Data = new byte[] { 0x01, 0x00 },
                    DataMask = new byte[] { 0x0F, 0x00 },
                    Timeout = 2 * Configuration.Information.BackToInitTimeout
                }
            };
            cmd = waitForInitCmd;
            InitCommands.Add(cmd);

            // At the start of EIp and EIb the INIT request (0x01) is written again with Cnt 1 and
            // PreopTimeout as its timeout. The 0x10 rule below applies to it as to the first INIT
            // request.
            var sendToPreopCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EIb,
                },
                Comment = "set device state to INIT",
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EApwr,
                Adp = (UInt16)AutoIncrementAddress,
                Ado = 0x120, // 0x120 AL control register
                Data = new byte[] { 0x01, 0x00 },
                Cnt = 1,
                Retries = retries,
                Timeout = Configuration.Information.PreopTimeout
            };
            cmd = sendToPreopCmd;
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                cmd.Data[0] |= 0x10;
            }
            InitCommands.Add(cmd);

            // This is the matching INIT status check for EIp and EIb. It expects 0x01 under mask
            // 0x0F within PreopTimeout before any identity check or address write follows.
            waitForInitCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EIb
                },
                Comment = "check device state for INIT",
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EAprd,
                Adp = (UInt16)AutoIncrementAddress,
                Ado = 0x130, // 0x130 AL status register
                Data = new byte[] { 0x00, 0x00 },
                Cnt = 1,
                Retries = retries,
                Validate = new EcDependencyValidate
                {
                    Data = new byte[] { 0x01, 0x00 },
                    DataMask = new byte[] { 0x0F, 0x00 },
                    Timeout = Configuration.Information.PreopTimeout
                }
            };
            cmd = waitForInitCmd;
            InitCommands.Add(cmd);

            // For EIp one zero byte is written at 0x500 by auto-increment position. The vendor,
            // product, revision and serial checks that use 0x502 and 0x508 follow it. The later
            // write of 0x01 to 0x500 for EIp and EIb comes after all of them, so these checks sit
            // between the two writes.
            var assignEepromCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment = "assign EEPROM to ECAT",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EApwr,
                    Adp = (UInt16)AutoIncrementAddress,
                    Ado = 0x500,
                    Data = new byte[] { 0x00 },
                    Cnt = 1,
                    Retries = retries
                };
            cmd = assignEepromCmd;
            InitCommands.Add(cmd);

            // Each identity check is a pair of EIp commands addressed by auto-increment position.
            // The first writes six bytes to 0x502, and its third byte differs per check: 0x08
            // here, 0x0a for product code, 0x0e for serial number, and 0x0c or 0x0d for revision.
            // The second reads four bytes at 0x508 and validates them with a timeout of 100.
            if (Configuration.Settings.CheckVendorId)
            {
                // The write command of the pair has no Requires value, unlike the read that
                // follows it.
                var vendorIdCheckCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "check vendor id",
                    Cmd = EcCommandType.EApwr,
                    Adp = (UInt16)AutoIncrementAddress,
                    Ado = 0x502,
                    Data = new byte[] { 0x00, 0x01, 0x08, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries
                };
                cmd = vendorIdCheckCmd;
                InitCommands.Add(cmd);

                var vendorId = Configuration.Id.VendorId;
                // The expected bytes are laid out least significant byte first. For example,
                // vendor id 0x00000002 gives 0x02, 0x00, 0x00, 0x00. No DataMask is set, so the
                // expected value is given for all four bytes.
                var vendorIdCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "check vendor id",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EAprd,
                    Adp = (UInt16)AutoIncrementAddress,
                    Ado = 0x508,
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] {
                            (byte)(vendorId), 
                            (byte)(vendorId >>  8), 
                            (byte)(vendorId >> 16),
                            (byte)(vendorId >> 24)
                        },
                        Timeout = 100
                    }
                };
                cmd = vendorIdCmd;
                InitCommands.Add(cmd);
            }

            // This check is gated by the slave information's CheckProductCode, whereas the vendor
            // check is gated by Settings.CheckVendorId. Either check can be present without the
            // other.
            if (Configuration.Information.CheckProductCode)
            {
                var productCodeCheckCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "check product code",
                    Cmd = EcCommandType.EApwr,
                    Adp = (UInt16)AutoIncrementAddress,
                    Ado = 0x502,
                    Data = new byte[] { 0x00, 0x01, 0x0a, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries
                };
                cmd = productCodeCheckCmd;
                InitCommands.Add(cmd);

                var productCode = Configuration.Information.ProductCode;
                // The product code is split the same way. For example, 0x044C2C52 is expected as
                // 0x52, 0x2C, 0x4C, 0x04.
                var productCodeCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "check product code",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EAprd,
                    Adp = (UInt16)AutoIncrementAddress,
                    Ado = 0x508,
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] {
                            (byte)(productCode), 
                            (byte)(productCode >>  8), 
                            (byte)(productCode >> 16),
                            (byte)(productCode >> 24)
                        },
                        Timeout = 100
                    }
                };
                cmd = productCodeCmd;
                InitCommands.Add(cmd);
            }

            // check revision number
            if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.EEq)
            {
                // The two if-chains test the same CheckRevisionNo value, so at most one branch of
                // either chain runs. A value matching none of the six listed modes produces no
                // revision commands.
                GenerateCheckRevisionInitCmds(EcCheckType.EEq);
            }
            else
            if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.ELwEq)
            {
                GenerateCheckRevisionInitCmds(EcCheckType.ELwEq);
            }
            else if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.EHwEq)
            {
                GenerateCheckRevisionInitCmds(EcCheckType.EHwEq);
            }

            if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.EEqOrG)
            {
                GenerateCheckRevisionInitCmds(EcCheckType.EEqOrG);
            }
            else if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.ELwEqHwEqOrG)
            {
                // ELwEqHwEqOrG emits two pairs: the low word must be equal and the high word must
                // be equal or greater. Both pairs are for EIp, in this order.
                GenerateCheckRevisionInitCmds(EcCheckType.ELwEq);
                GenerateCheckRevisionInitCmds(EcCheckType.EHwEqOrG);
            }
            else if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.EHwEqLwEqOrG)
            {
                // EHwEqLwEqOrG also emits two pairs, in the other sense: the low word must be
                // equal or greater and the high word must be equal.
                GenerateCheckRevisionInitCmds(EcCheckType.ELwEqOrG);
                GenerateCheckRevisionInitCmds(EcCheckType.EHwEq);
            }

            // Serial number checking is optional and follows the same write-then-read pattern,
            // with 0x0e as the third byte of the 0x502 write.
            if (Configuration.Information.CheckSerialNo)
            {
                var serialNoCheckCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "check serial number",
                    Cmd = EcCommandType.EApwr,
                    Adp = (UInt16)AutoIncrementAddress,
                    Ado = 0x502,
                    Data = new byte[] { 0x00, 0x01, 0x0e, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries
                };
                cmd = serialNoCheckCmd;
                InitCommands.Add(cmd);

                var serialNo = Configuration.Information.SerialNo;
                // For example, serial number 0x00012345 is expected at 0x508 as 0x45, 0x23, 0x01,
                // 0x00.
                var serialNoCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "check serial number",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EAprd,
                    Adp = (UInt16)AutoIncrementAddress,
                    Ado = 0x508,
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] {
                            (byte)(serialNo), 
                            (byte)(serialNo >>  8), 
                            (byte)(serialNo >> 16),
                            (byte)(serialNo >> 24)
                        },
                        Timeout = 100
                    }
                };
                cmd = serialNoCmd;
                InitCommands.Add(cmd);
            }

            // phyAddr is used by every later fixed-address command in this method and in the
            // helpers it calls. The write to offset 0x0010 below is the EIp/EIb step that sends
            // this value to the slave by auto-increment position. The watchdog, mailbox, DC, sync
            // manager and FMMU writes that address the slave by phyAddr must therefore stay after
            // it.
            phyAddr = Configuration.Settings.PhysAddr;
            // Only the low 16 bits of the address are written, least significant first. For
            // example, 1001 (0x03E9) becomes 0xE9, 0x03.
            cmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EIb
                },
                Comment = "set physical address",
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EApwr,
                Adp = (UInt16)AutoIncrementAddress,
                Ado = 0x0010,
                Data = new byte[] { (byte)(phyAddr), (byte)(phyAddr >> 8) },
                Cnt = 1,
                Retries = retries
            };
            InitCommands.Add(cmd);

            // Each of the three watchdog writes is added only when its nullable value is set. Each
            // writes the low 16 bits least significant first, so 2498 (0x09C2) becomes 0xC2, 0x09
            // and any higher bits are dropped. None of them has a Requires value.
            if (Configuration.Information.WatchdogMultiplier.HasValue)
            {
                cmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "set watchdog divider",
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x0400,
                    Data = new byte[] { (byte)(Configuration.Information.WatchdogMultiplier.Value), 
                                        (byte)(Configuration.Information.WatchdogMultiplier.Value >> 8) },
                    Cnt = 1,
                    Retries = retries
                };
                InitCommands.Add(cmd);
            }

            // Same pattern as the divider, targeting 0x0410 with the PDI watchdog value.
            if (Configuration.Information.PdiWatchdog.HasValue)
            {
                cmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "set PDI watchdog",
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x0410,
                    Data = new byte[] { (byte)(Configuration.Information.PdiWatchdog.Value), 
                                        (byte)(Configuration.Information.PdiWatchdog.Value >> 8) },
                    Cnt = 1,
                    Retries = retries
                };
                InitCommands.Add(cmd);
            }

            // Same pattern again at 0x0420 with the SM watchdog value.
            if (Configuration.Information.SmWatchdog.HasValue)
            {
                cmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "set SM watchdog",
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x0420,
                    Data = new byte[] { (byte)(Configuration.Information.SmWatchdog.Value), 
                                        (byte)(Configuration.Information.SmWatchdog.Value >> 8) },
                    Cnt = 1,
                    Retries = retries
                };
                InitCommands.Add(cmd);
            }

            // Both helpers append to InitCommands. Mailbox sync manager commands come before the
            // DC commands, and both come after the physical address write they rely on.
            GenerateMailboxSmInitCmd();
            GenerateDcInitCmds();

            // This is the PREOP request for ESp and EOp, sent to the physical address. It gets the
            // 0x10 rule and a fixed 300 retries instead of the device-wide count. Its timeout is
            // BackToInitTimeout.
            var resetErrorCounters2Cmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.ESp,
                        EcTransitionType.EOp
                    },
                    Comment = "set device state to PREOP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x120, // 0x120 AL control register
                    Data = new byte[] { 0x02, 0x00 },
                    Timeout = Configuration.Information.BackToInitTimeout
                };
            cmd = resetErrorCounters2Cmd;
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                cmd.Data[0] |= 0x10;
            }
            cmd.Retries = 300;
            InitCommands.Add(cmd);

            // First, one write clears the whole block of process-data sync manager registers. Then
            // one set command is added per process-data sync manager, for EPs or ESo.
            GenerateClearProcessDataSmInitCmd();
            GenerateInitCmdsProcessDataSm();

            // With the vendor patch, the EPs SAFEOP request and check are placed here, ahead of
            // every FMMU command. Without it, the call near the end places them after all other
            // EPs commands this method generates.
            if (IsOmronSlaveWithChangedInitCmdOrder)
                GenerateInitCmdSetDeviceStateToSafeOp();

            // FMMUs are set up after the sync managers, so in the EPs sequence the sync manager
            // set commands precede the FMMU commands.
            GenerateInitCmdsProcessDataFmmu();

            // This is the SAFEOP request for EOs with BackToSafeopTimeout. Its status check is
            // appended much later, after the FMMU clears, the PREOP, EEPROM and BOOT commands, and
            // the default position of the EPs SAFEOP pair.
            var sendSafeOpCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EOs
                    },
                    Comment = "set device state to SAFEOP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x120, // 0x120 AL control register
                    Data = new byte[] { 0x04, 0x00 },
                    Retries = retries,
                    Timeout = Configuration.Information.BackToSafeopTimeout
                };
            cmd = sendSafeOpCmd;
            InitCommands.Add(cmd);

            // Every FMMU gets a zero write on the transitions back to PREOP or INIT. Mailbox-state
            // FMMUs are cleared only on transitions to INIT.
            GenerateClearFmmuInitCmds();

            // This is the DC activation clear for ESp and EOp, under the same DC condition as the
            // ESi/EOi clear near the start but addressed by physical address.
            if (Configuration.Dependency.Dc != null &&
                Configuration.Dependency.Dc.DcEnabled() &&
                !Configuration.Dependency.Dc.TimeLoopControlOnlyEnabled())
            {
                var clearDcActivationCmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.ESp,
                            EcTransitionType.EOp,
                        },
                        Comment = "clear DC activation",
                        Requires = EcRequiresType.ECycle,
                        Cmd = EcCommandType.EFpwr,
                        Adp = phyAddr,
                        Ado = 0x980, // DC sync/latch Control
                        Data = new byte[2],
                        Retries = retries
                    };
                cmd = clearDcActivationCmd;
                InitCommands.Add(cmd);
            }

            // The PREOP status check for ESp and EOp reads six bytes from 0x130. Only the first
            // byte has a non-zero mask (0x0F), expecting 0x02.
            waitForInitCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.ESp,
                        EcTransitionType.EOp
                    },
                    Comment = "check device state for PREOP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFprd,
                    Adp = phyAddr,
                    Ado = 0x130, // 0x130 AL status register
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x00 },
                        DataMask = new byte[] { 0x0f, 0x00, 0x00, 0x00, 0x00, 0x00 },
                        Timeout = Configuration.Information.BackToInitTimeout
                    }
                };
            cmd = waitForInitCmd;
            InitCommands.Add(cmd);

            // For EIp and EIb, 0x01 is written to 0x500 by physical address. Coming after the
            // PREOP check, it lands in the EIp sequence after the identity checks and the sync
            // manager and DC setup.
            assignEepromCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                        EcTransitionType.EIb
                    },
                    Comment = "assign EEPROM to PDI",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x500,
                    Data = new byte[] { 0x01 },
                    Cnt = 1,
                    Retries = retries
                };
            cmd = assignEepromCmd;
            InitCommands.Add(cmd);

            // When the EEPROM info asks for PDI assignment, the zero write to 0x500 is added on
            // every transition to INIT. In that case the value 0x01 written during EIp stays in
            // place until the slave returns to INIT.
            if (Configuration.Information.Eeprom != null &&
                Configuration.Information.Eeprom.AssignToPdi)
            {
                assignEepromCmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EBi,
                            EcTransitionType.EPi,
                            EcTransitionType.ESi,
                            EcTransitionType.EOi
                        },
                        Comment = "assign EEPROM back to ECAT",
                        Requires = EcRequiresType.ECycle,
                        Cmd = EcCommandType.EFpwr,
                        Adp = phyAddr,
                        Ado = 0x500,
                        Data = new byte[] { 0x00 },
                        Cnt = 1,
                        Retries = retries
                    };
                cmd = assignEepromCmd;
                InitCommands.Add(cmd);
            }

            // This zero write to 0x500 for EIi is always added. It uses
            // Configuration.Dependency.AutoIncrementAddress rather than this object's
            // AutoIncrementAddress, and has no Cnt.
            assignEepromCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIi,
                    },
                    Comment = "assign EEPROM back to ECAT",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EApwr,
                    Adp = (UInt16)Configuration.Dependency.AutoIncrementAddress,
                    Ado = 0x500,
                    Data = new byte[] { 0x00 },
                    Retries = retries
                };
            cmd = assignEepromCmd;
            InitCommands.Add(cmd);

            // This is the PREOP request for EIp, with a fixed 300 retries and PreopTimeout. The
            // 0x10 rule is applied below. It follows the EEPROM write of 0x01.
            sendToPreopCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "set device state to PREOP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x120, // 0x120 AL control register
                    Data = new byte[] { 0x02, 0x00 },
                    Cnt = 1,
                    Retries = 300,
                    Timeout = Configuration.Information.PreopTimeout
                };
            cmd = sendToPreopCmd;
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                cmd.Data[0] |= 0x10;
            }
            InitCommands.Add(cmd);

            // The EIp PREOP check masks the first byte with 0x1F instead of 0x0F, so bit 0x10 of
            // the status also takes part in the comparison with 0x02.
            waitForInitCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp
                    },
                    Comment = "check device state for PREOP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFprd,
                    Adp = phyAddr,
                    Ado = 0x130, // 0x130 AL status register
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] { 0x02, 0x00, 0x00, 0x00, 0x00, 0x00 },
                        DataMask = new byte[] { 0x1f, 0x00, 0x00, 0x00, 0x00, 0x00 },
                        Timeout = Configuration.Information.PreopTimeout
                    }
                };
            cmd = waitForInitCmd;
            InitCommands.Add(cmd);

            // When there is no EEPROM info, or it does not ask for PDI assignment, 0x500 is set
            // back to 0x00 at the end of EIp (after the PREOP check) and on EBi. This undoes the
            // earlier 0x01 write before the slave settles in PREOP.
            if (Configuration.Information.Eeprom == null || 
                !Configuration.Information.Eeprom.AssignToPdi)
            {
                assignEepromCmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIp,
                            EcTransitionType.EBi
                        },
                        Comment = "assign EEPROM back to ECAT",
                        Requires = EcRequiresType.ECycle,
                        Cmd = EcCommandType.EApwr,
                        Adp = (UInt16)Configuration.Dependency.AutoIncrementAddress,
                        Ado = 0x500,
                        Data = new byte[] { 0x00 },
                        Retries = retries
                    };
                cmd = assignEepromCmd;
                InitCommands.Add(cmd);
            }

            // This is the BOOT request (0x03) for EIb. It uses PreopTimeout and gets the same 0x10
            // rule as the INIT and PREOP requests.
            var sendToBootCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIb
                    },
                    Comment = "set device state to BOOT",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x120, // 0x120 AL control register
                    Data = new byte[] { 0x03, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Timeout = Configuration.Information.PreopTimeout
                };
            cmd = sendToBootCmd;
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                cmd.Data[0] |= 0x10;
            }
            InitCommands.Add(cmd);

            // The BOOT check reads six bytes and expects 0x03 under mask 0x1F in the first byte,
            // within PreopTimeout.
            waitForInitCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIb
                    },
                    Comment = "check device state for BOOT",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFprd,
                    Adp = phyAddr,
                    Ado = 0x130, // 0x130 AL status register
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] { 0x03, 0x00, 0x00, 0x00, 0x00, 0x00 },
                        DataMask = new byte[] { 0x1f, 0x00, 0x00, 0x00, 0x00, 0x00 },
                        Timeout = Configuration.Information.PreopTimeout
                    }
                };
            cmd = waitForInitCmd;
            InitCommands.Add(cmd);

            // This is the default position of the EPs SAFEOP pair. It is the exact complement of
            // the patched call before the FMMU setup, so the pair is emitted exactly once.
            if (!IsOmronSlaveWithChangedInitCmdOrder)
                GenerateInitCmdSetDeviceStateToSafeOp();

            // This is the SAFEOP check for EOs, pairing with the request added after the FMMU
            // setup. It uses mask 0x0F and BackToSafeopTimeout.
            waitForInitCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EOs
                    },
                    Comment = "check device state for SAFEOP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFprd,
                    Adp = phyAddr,
                    Ado = 0x130, // 0x130 AL status register
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] { 0x04, 0x00, 0x00, 0x00, 0x00, 0x00 },
                        DataMask = new byte[] { 0x0F, 0x00, 0x00, 0x00, 0x00, 0x00 },
                        Timeout = Configuration.Information.BackToSafeopTimeout
                    }
                };
            cmd = waitForInitCmd;
            InitCommands.Add(cmd);

            // This is the OP request for ESo, written as 0x08, 0x00 to 0x0120 with
            // SafeopOpTimeout.
            var sendToOpCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.ESo
                    },
                    Comment = "set device state to OP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFpwr,
                    Adp = phyAddr,
                    Ado = 0x0120, // 0x0120 AL control register
                    Data = new byte[] { 0x08, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Timeout = Configuration.Information.SafeopOpTimeout
                };
            cmd = sendToOpCmd;
            InitCommands.Add(cmd);

            // The OP check reads six bytes and expects 0x08 under mask 0x1F. These two commands
            // are the last ones in the list.
            waitForInitCmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.ESo
                    },
                    Comment = "check device state for OP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFprd,
                    Adp = phyAddr,
                    Ado = 0x130, // 0x130 AL status register
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] {0x08, 0x00, 0x00, 0x00, 0x00, 0x00},
                        DataMask = new byte[] {0x1f, 0x00, 0x00, 0x00, 0x00, 0x00},
                        Timeout = Configuration.Information.SafeopOpTimeout
                    }
                };
            cmd = waitForInitCmd;
            InitCommands.Add(cmd);
        }

        /// <summary>
        /// Generates the init commands for CheckRevisionNo check in the ESC info of a slave.
        /// </summary>
        /// <param name="checkRevisionNo">The check revision no.</param>
        private void GenerateCheckRevisionInitCmds(EcCheckType checkRevisionNo)
        {
            // Revision commands use the same device-wide retry count as the other identity checks.
            uint retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            EcDependencyInitCommand cmdAccessMode, cmd;
            string comment;

            // The switch only chooses the comment text. The default branch returns without adding
            // commands for any value outside the six enum members.
            switch (checkRevisionNo)
            {
                case EcCheckType.EEq:
                    comment = "check revision number";
                    break;
                case EcCheckType.ELwEq:
                    comment = "check revision number (lo word)";
                    break;
                case EcCheckType.EHwEq:
                    comment = "check revision number (hi word)";
                    break;
                case EcCheckType.EEqOrG:
                    comment = "check revision number (>=)";
                    break;
                case EcCheckType.ELwEqOrG:
                    comment = "check revision number (lo word >=)";
                    break;
                case EcCheckType.EHwEqOrG:
                    comment = "check revision number (hi word >=)";
                    break;
                default:
                    return;
            }

            // This write matches the other identity checks except for the third byte. That byte is
            // 0x0d for the two high-word checks and 0x0c for every other kind, including the full
            // 32-bit checks.
            cmdAccessMode = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp
                },
                Comment = comment,
                Cmd = EcCommandType.EApwr,
                Adp = (UInt16)AutoIncrementAddress,
                Ado = 0x502,
                Data = new byte[] { 0x00, 0x01, (byte)(checkRevisionNo == EcCheckType.EHwEq || checkRevisionNo == EcCheckType.EHwEqOrG ? 0x0d : 0x0c), 0x00, 0x00, 0x00 }, // Rev
                Cnt = 1,
                Retries = retries
            };
            cmd = cmdAccessMode;
            InitCommands.Add(cmd);

            // A missing RevisionNo is treated as 0, so the read is then validated against zero
            // bytes.
            var revision = Configuration.Information.RevisionNo.GetValueOrDefault();
            cmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp
                },
                Comment = comment,
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EAprd,
                Adp = (UInt16)AutoIncrementAddress,
                Ado = 0x508,
                Validate = new EcDependencyValidate()
            };

            // Word checks read two bytes. The low-word value is the revision truncated to 16 bits
            // and the high-word value is the revision shifted right by 16. For example, 0x00120005
            // gives 0x05, 0x00 for the low word and 0x12, 0x00 for the high word.
            if (checkRevisionNo == EcCheckType.ELwEq || checkRevisionNo == EcCheckType.ELwEqOrG || checkRevisionNo == EcCheckType.EHwEq || checkRevisionNo == EcCheckType.EHwEqOrG)
            {
                cmd.Data = new byte[] { 0x00, 0x00 };
                ushort revisionNo = (ushort)revision;
                if (checkRevisionNo == EcCheckType.EHwEq || checkRevisionNo == EcCheckType.EHwEqOrG) revisionNo = (ushort)(revision >> 16);

                cmd.Validate.Data = new byte[]
                {
                     (byte)(revisionNo), 
                     (byte)(revisionNo >>  8)
                };
            }
            else
            {
                // Full checks read four bytes and expect the whole revision, least significant
                // byte first.
                cmd.Data = new byte[] { 0x00, 0x00, 0x00, 0x00 };
                cmd.Validate.Data = new byte[]
                    {
                        (byte)(revision), 
                        (byte)(revision >>  8), 
                        (byte)(revision >> 16),
                        (byte)(revision >> 24)
                    };
            }

            // Only the three equal-or-greater kinds set Validate.Type. The equality kinds keep the
            // Type that a new EcDependencyValidate has.
            if (checkRevisionNo == EcCheckType.EEqOrG || checkRevisionNo == EcCheckType.EHwEqOrG || checkRevisionNo == EcCheckType.ELwEqOrG)
                cmd.Validate.Type = EcEniValidateType.EEqualOrGreater;

            cmd.Cnt = 1;
            cmd.Retries = retries;
            // No DataMask is set. Every revision read has Cnt 1 and a validation timeout of 100,
            // like the vendor, product and serial reads.
            cmd.Validate.Timeout = 100;
            InitCommands.Add(cmd);
        }

        /// <summary>
        /// Generates the init commands.
        /// </summary>
        private void GenerateInitCmdSetDeviceStateToSafeOp()
        {
            var phyAddr = Configuration.Settings.PhysAddr;
            var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            // Emits the SAFEOP request (0x04) and its status check (mask 0x1F) for EPs, both using
            // SafeopOpTimeout and the physical address. Only GenerateInitCommands calls it, from
            // one of two places depending on the vendor patch flag.
            EcDependencyInitCommand safeopCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType> { EcTransitionType.EPs },
                Comment = "set device state to SAFEOP",
                Requires = EcRequiresType.ECycle,
                Cmd = EcCommandType.EFpwr,
                Adp = phyAddr,
                Ado = 0x120, // 0x120 AL control register
                Data = new byte[] { 0x04, 0x00 },
                Cnt = 1,
                Retries = retries,
                Timeout = Configuration.Information.SafeopOpTimeout
            };
            InitCommands.Add(safeopCmd);

            safeopCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType> { EcTransitionType.EPs },
                    Comment = "check device state for SAFEOP",
                    Requires = EcRequiresType.ECycle,
                    Cmd = EcCommandType.EFprd,
                    Adp = phyAddr,
                    Ado = 0x130, // 0x130 AL status register
                    Data = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 },
                    Cnt = 1,
                    Retries = retries,
                    Validate = new EcDependencyValidate
                    {
                        Data = new byte[] {0x04, 0x00, 0x00, 0x00, 0x00, 0x00},
                        DataMask = new byte[] {0x1f, 0x00, 0x00, 0x00, 0x00, 0x00},
                        Timeout = Configuration.Information.SafeopOpTimeout
                    }
                };
            InitCommands.Add(safeopCmd);
        }

        /// <summary>
        /// Generates the init commands for the access of process data for the given sync manager.
        /// </summary>
        private void GenerateInitCmdsProcessDataSm(uint smIdx)
        {
            EcDependencyInitCommand cmd;
            // smIdx must be below SyncManagers.Count, or the indexer throws. The parameterless
            // overload only passes indices that satisfy this.
            EcInfoSyncManager sm = Configuration.Information.SyncManagers[(int)smIdx];
            var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            // For device-emulating slaves, each non-virtual output sync manager also gets an EOs
            // command that writes 8 zero bytes over its register block at 0x800 + 8 * smIdx. For
            // example, smIdx 2 gives 0x810. A null Virtual counts as not virtual.
            if (Configuration.Information.Eeprom != null &&
                Configuration.Information.Eeprom.DeviceEmulation &&
                sm.Type == EcSyncManagerType.EOutputs &&
                (!sm.Virtual.HasValue ||
                 sm.Virtual.GetValueOrDefault() == false))
            {
                InitCommands.Add(
                    cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EOs
                        },
                        Comment = "clear output sm",
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x800 + smIdx * 0x8,
                        Data = new byte[8],
                        Retries = retries
                    });
            }

            // Check if this  sync manager is a process data sync manager
            if ((!sm.Virtual.HasValue ||
                 sm.Virtual.GetValueOrDefault() == false) &&
                (sm.Type == EcSyncManagerType.EInputs ||
                 sm.Type == EcSyncManagerType.EOutputs))
            {
                // Only non-virtual input and output sync managers reach this point. Mailbox and
                // other types get no set command from this method.
                cmd = new EcDependencyInitCommand();

                // determine pdo list
                List<EcInfoPdo> pdos = (sm.Type == EcSyncManagerType.EInputs ?
                                         Configuration.Settings.InputPdos :
                                         Configuration.Settings.OutputPdos);

                // process data len
                uint processDataLen = EcInfoPdo.CalcByteLength(pdos, smIdx);
                // The size limits only raise warnings through Notify. The set command is still
                // built with the computed length, even when the length lies outside the limits.
                if (sm.MaxSize.HasValue && processDataLen > sm.MaxSize.Value)
                {
                    Configuration.ConfigurationDevice.EniEngine.Notify(EcEniEngineCode.EWrnMaxSyncManagerSize, Configuration.Settings.PhysAddr, smIdx, processDataLen, sm.MaxSize.Value);
                }
                if (sm.MinSize.HasValue && processDataLen < sm.MinSize.Value)
                {
                    Configuration.ConfigurationDevice.EniEngine.Notify(EcEniEngineCode.EWrnMinSyncManagerSize, Configuration.Settings.PhysAddr, smIdx, processDataLen, sm.MinSize.Value);
                }

                // check if there is at least on pdo
                int containsPdoCnt = (processDataLen > 0 && EcInfoPdo.CountPdoBySm(pdos, sm, smIdx) > 0 ? 1 : 0);

                // set transition mask
                bool opOnly = (sm.OpOnly || 
                       (sm.Type == EcSyncManagerType.EOutputs && Configuration.Information.Eeprom != null && Configuration.Information.Eeprom.DeviceEmulation));
                // opOnly comes from the sync manager's own flag, or is true for every output sync
                // manager of a device-emulating slave. It moves the set command from EPs to ESo,
                // matching the EOs clear added above for the same case.
                cmd.Transition = new List<EcTransitionType> { (opOnly ? EcTransitionType.ESo : EcTransitionType.EPs) };

                cmd.Comment = String.Format("set sm {0} ({1})", smIdx, (sm.Type == EcSyncManagerType.EOutputs ? "outputs" : "inputs"));
                cmd.Cmd = EcCommandType.EFpwr;
                cmd.Adp = Configuration.Settings.PhysAddr;
                // Each sync manager owns 8 bytes of registers from 0x800, so index 3 is written at
                // 0x818.
                cmd.Ado = 0x800 + smIdx * 0x8;
                // The eight bytes are: start address and length (both low byte first), the control
                // byte from GetControlByte, 0, then 1 when the length is non-zero and at least one
                // PDO maps to this sync manager (otherwise 0), and a final 0. For example, start
                // 0x1100 with 6 bytes of data and one PDO gives 0x00, 0x11, 0x06, 0x00, control,
                // 0x00, 0x01, 0x00.
                cmd.Data = new byte[] { 
                    (byte)(sm.StartAddress), 
                    (byte)(sm.StartAddress >>  8), 
                    (byte)(processDataLen), 
                    (byte)(processDataLen >>  8), 
                    EcInfoSyncManager.GetControlByte(Configuration, sm),
                    0x00,
                    (byte)(containsPdoCnt), 
                    0x00 };
                cmd.Retries = retries;
                cmd.Cnt = 1;

                InitCommands.Add(cmd);
            }
        }

        /// <summary>
        /// Generates the init commands.
        /// </summary>
        public void GenerateInitCmdsMBoxStateFmmu(uint fmmuIdx)
        {
            var eeniEngineApp = Configuration.ConfigurationDevice.EniEngine;
            // fmmuIdx must be below Fmmus.Count. GenerateInitCmdsProcessDataFmmu only calls this
            // with indices that satisfy this.
            EcInfoFmmu fmmu = Configuration.Information.Fmmus[(int)fmmuIdx];

            // Check if the scanned slave is able to provide mailbox communication and the Slaves.Config.Settings.xml file doesn't state mailbox polling
            if (Mailbox != null &&
                Configuration.Settings.MailboxStateMode == EcMboxStateModeType.EMboxState &&
                fmmu.Type == EcFmmuType.EMboxstate)
            {
                // A null StatusBitAddr is treated as bit 0. The added constant is a multiple of 8,
                // so the bit position within a byte is that of StatusBitAddr alone; for example,
                // 0x13 gives bit 3.
                var mailboxBitStartLog = Mailbox.Recv.StatusBitAddr.GetValueOrDefault() + 0x48000000ul;
                // The status occupies one bit, so the end equals the start. Both byte positions
                // are therefore derived from the same value, and mailboxByteCnt is always 1.
                var mailboxBitEndLog = mailboxBitStartLog + 1 - 1;
                var mailboxEndBytePos = (uint)(EcPdiUtils.ByteAlignDown(mailboxBitEndLog) / 8);
                var mailboxStartBytePos = (uint)(EcPdiUtils.ByteAlignDown(mailboxBitStartLog) / 8);
                var mailboxByteCnt = mailboxEndBytePos - mailboxStartBytePos + 1;

                var mailboxWaitStartBit = (uint)(mailboxBitStartLog % 8);
                var mailboxWaitEndBit = (uint)(mailboxBitEndLog % 8);

                // A mailbox-in sync manager is required. Without one, an error is reported and no
                // command is added for this FMMU. The rest of the init sequence is still
                // generated.
                var sm = EcInfoSyncManager.LookupFirstOf(Configuration.Information.SyncManagers, EcSyncManagerType.EMboxIn);
                if (sm == -1)
                {
                    eeniEngineApp.Notify(EcEniEngineCode.EErrMailBoxInSyncMgrNotDef, Configuration.Settings.PhysAddr);
                }
                else
                {
                    var mailboxWaitRegList = new uint[] { 0x080D };
                    var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;
                    // The sixteen bytes go to 0x600 + 16 * fmmuIdx: logical start byte (4 bytes,
                    // low first), length 1, start and end bit equal, 0x0D, 0x08 (the low and high
                    // bytes of 0x080D), then 0x00, 0x01, 0x01, 0x00, 0x00, 0x00. For example,
                    // fmmuIdx 2 gives 0x620. The command applies to EIp and EIb.
                    var cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIp,
                            EcTransitionType.EIb
                        },
                        Comment = "set fmmu " + fmmuIdx + " (mailbox state)",
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x600 + fmmuIdx * 0x10,
                        Data = new byte[] { 
                            (byte)(mailboxStartBytePos), (byte)(mailboxStartBytePos >> 8), (byte)(mailboxStartBytePos >> 16), (byte)(mailboxStartBytePos >> 24), 
                            (byte)(mailboxByteCnt), (byte)(mailboxByteCnt >> 8), 
                            (byte)(mailboxWaitStartBit), (byte)(mailboxWaitEndBit), 
                            (byte)(mailboxWaitRegList[0]), (byte)(mailboxWaitRegList[0] >> 8), 0x00, 0x01, 
                            0x01, 0x00, 0x00, 0x00 },
                        Retries = retries,
                        Cnt = 1
                    };
                    InitCommands.Add(cmd);
                }
            }
        }

        /// <summary>
        /// Generates the init commands for the access of process data for the given fmmu.
        /// </summary>
        /// <param name="fmmuIdx">Index of the fmmu.</param>
        private void GenerateInitCmdsProcessDataFmmu(uint fmmuIdx)
        {
            var eeniEngineApp = Configuration.ConfigurationDevice.EniEngine;
            // The device's process image must be set. UpdateWithPdi checks that before init
            // command generation calls this method.
            var pdi = Configuration.ConfigurationDevice.Dependency.ProcessImage;
            EcInfoFmmu fmmu = Configuration.Information.Fmmus[(int)fmmuIdx];

            // Only input and output FMMUs are handled here. Mailbox-state FMMUs were already
            // handled by GenerateInitCmdsMBoxStateFmmu, and other types add nothing.
            if (fmmu.Type != EcFmmuType.EOutputs && fmmu.Type != EcFmmuType.EInputs)
                return;

            EcSyncManagerType smType = (fmmu.Type == EcFmmuType.EOutputs ? EcSyncManagerType.EOutputs : EcSyncManagerType.EInputs);
            List<int> idxOfrelatedSms = new List<int>();
            int smIdx = -1;

            // Determine the sync manager index of the related sync manager
            if (fmmu.Sm.HasValue)
            {
                // Take the given Sm index as related sync manager index
                if (fmmu.Sm >= Configuration.Information.SyncManagers.Count)
                {
                    // An explicit sync manager index outside the list reports an error and adds no
                    // command for this FMMU.
                    eeniEngineApp.Notify(EcEniEngineCode.EErrSyncMgrIdxOfFmmuIsOutOfBounds, Configuration.Settings.PhysAddr);
                    return;
                }
                smIdx = (int)fmmu.Sm.Value;
                // With an explicit Sm, only that one sync manager counts toward the data length
                // calculated below.
                idxOfrelatedSms.Add(smIdx);
            }
            else
            {
                // The sm index is calculated by determination the index of the given fmmu within the fmmu list based on the related fmmu type (i.e. input, output)
                // and lookupt the sync manager that has the same idx as the idx of the fmmu within the fmmu list.
                var relatedFmmus = Configuration.Information.Fmmus.Where(curFmmu => curFmmu.Type == fmmu.Type).ToList();  
                // Without an explicit Sm, this FMMU's position among FMMUs of its type picks the
                // sync manager at the same position among sync managers of the matching type. For
                // example, FMMUs [Outputs, Inputs] and SMs [MboxOut, MboxIn, Outputs, Inputs] map
                // the Inputs FMMU to SM 3.
                var sms = Configuration.Information.SyncManagers.Where(curSm => curSm.Type == smType).ToList();
                var idxOfrelatedFmmu = relatedFmmus.IndexOf(fmmu);
                // Every sync manager of the matching type is listed here, not only the chosen one,
                // so the data length below spans all of them.
                idxOfrelatedSms.AddRange(sms.Select(s => Configuration.Information.SyncManagers.IndexOf(s)));
                if (idxOfrelatedFmmu < sms.Count)
                {
                    smIdx = Configuration.Information.SyncManagers.IndexOf(sms[idxOfrelatedFmmu]);
                }
                // When there are fewer matching sync managers than FMMUs of that type, smIdx stays
                // -1. Only a warning is raised, and a command is still built with zero in the sync
                // manager address bytes.
                if (smIdx == -1)
                {
                    eeniEngineApp.Notify(fmmu.Type == EcFmmuType.EOutputs ? EcEniEngineCode.EWrnOutSyncMgrNotDef : EcEniEngineCode.EWrnInSyncMgrNotDef, Configuration.Settings.PhysAddr);
                }
            }

            EcInfoSyncManager sm = (smIdx == -1 ? null : Configuration.Information.SyncManagers[smIdx]);

            var cmd = new EcDependencyInitCommand();
            // The FMMU type byte is 1 for inputs and 2 for outputs.
            var typeFmmu = (fmmu.Type == EcFmmuType.EInputs ? 1 : 2);
            var typeSm = 0;
            var logStart = 0u;
            var logByteCnt = 0u;
            var waitStartBit = 0u;
            var waitEndBit = 0u;

            // Calculate the process data size...
            Debug.Assert(pdi != null, "pdi != null");
            // When no sync unit covers this slave and sync manager, all logical fields and typeSm
            // stay 0, but the FMMU command is still added.
            EcDependencySyncUnit syncUnit = pdi.LookupSyncUnit(Configuration.Settings.PhysAddr, smIdx);
            if (syncUnit != null)
            {
                typeSm = 1;

                var bitOffset = syncUnit.CalcBitOffsetBySm(smType, smIdx);
                var dataLen = syncUnit.CalcBitLenBySmList(idxOfrelatedSms);
                // Addresses here are bit addresses. The start is the sync unit's logical start
                // plus this sync manager's bit offset, and the end is start + length - 1. The two
                // bit fields are positions within their bytes. For example, start 100 with length
                // 20 gives end 119, start bit 4 and end bit 7.
                var startAddrLog = syncUnit.SyncUnitPair.LogicalAddress.StartAddress + bitOffset;
                var endAddrLog = startAddrLog + dataLen - 1;

                var EndBytePos = (uint)(EcPdiUtils.ByteAlignDown(endAddrLog) / 8);
                var StartBytePos = (uint)(EcPdiUtils.ByteAlignDown(startAddrLog) / 8);
                logStart = StartBytePos;
                // The byte count includes both end bytes. For example, byte positions 12 and 14
                // give 3.
                logByteCnt = EndBytePos - StartBytePos + 1;
                waitStartBit = (uint)(startAddrLog % 8);
                waitEndBit = (uint)(endAddrLog % 8);
            }

            // Determine some parameters of the command...
            var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            // Unlike mailbox-state FMMUs, which are set on EIp and EIb, process-data FMMUs are set
            // only on EPs.
            cmd.Transition = new List<EcTransitionType> { EcTransitionType.EPs };
            cmd.Comment = "set fmmu " + fmmuIdx + " (" + (fmmu.Type == EcFmmuType.EOutputs ? "outputs" : "inputs") + ")";
            cmd.Cmd = EcCommandType.EFpwr;
            cmd.Adp = Configuration.Settings.PhysAddr;
            cmd.Ado = 0x600 + fmmuIdx * 0x10;
            // The sixteen bytes are: logical start byte (4), byte count (2), start and end bit,
            // the related sync manager's start address (0 when none), 0x00, the FMMU type byte,
            // typeSm (1 only when a sync unit was found), then three zeros.
            cmd.Data = new byte[] {
                (byte)(logStart), (byte)(logStart >> 8), (byte)(logStart >> 16), (byte)(logStart >> 24), 
                (byte)(logByteCnt), (byte)(logByteCnt >> 8), 
                (byte)(waitStartBit), (byte)(waitEndBit), 
                (byte)(sm == null ? 0 : sm.StartAddress), (byte)(sm == null ? 0 : sm.StartAddress >> 8), 0x00, (byte)(typeFmmu), 
                (byte)(typeSm), 0x00, 0x00, 0x00 };
            cmd.Retries = retries;
            cmd.Cnt = 1;

            InitCommands.Add(cmd);
        }

        /// <summary>
        /// Generates the clear fmmu init commands.
        /// </summary>
        private void GenerateClearFmmuInitCmds()
        {
            var fmmuIdx = 0u;
            var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            EcDependencyInitCommand cmd;

            // Every FMMU in the list gets a clear command, with no cap of 8 as in the setup loop.
            // The index grows with each entry, so the register offset is 0x600 + 16 * position.
            foreach (var fmmu in Configuration.Information.Fmmus)
            {
                cmd = new EcDependencyInitCommand();

                // Mailbox-state FMMUs are cleared on each transition to INIT. The others are
                // cleared on transitions to PREOP or INIT.
                if (fmmu.Type == EcFmmuType.EMboxstate)
                {
                    cmd.Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EPi,
                        EcTransitionType.EBi,
                        EcTransitionType.ESi,
                        EcTransitionType.EOi
                    };
                }
                else
                {
                    cmd.Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.ESp,
                        EcTransitionType.ESi,
                        EcTransitionType.EOp,
                        EcTransitionType.EOi
                    };
                }

                cmd.Comment = "clear fmmu " + fmmuIdx;
                cmd.Cmd = EcCommandType.EFpwr;
                cmd.Adp = Configuration.Settings.PhysAddr;
                cmd.Ado = 0x600 + fmmuIdx * 0x10;
                // All sixteen FMMU bytes are zeroed.
                cmd.Data = new byte[] { 
                0x00, 0x00, 0x00, 0x00, 
                0x00, 0x00, 
                0x00, 0x00, 
                0x00, 0x00, 0x00, 0x00, 
                0x00, 0x00, 0x00, 0x00 };
                cmd.Retries = retries;

                InitCommands.Add(cmd);

                fmmuIdx++;
            }
        }

        /// <summary>
        /// Generates the clear smS  init commands.
        /// </summary>
        private void GenerateClearProcessDataSmInitCmd()
        {
            uint? lowestSmIdx = null;
            var processDataSmCnt = 0u;
            var smIdx = 0u;

            // Finds the index of the first input or output sync manager and counts all of them.
            // For example, [MboxOut, MboxIn, Outputs, Inputs] gives lowest 2 and count 2.
            foreach (var sm in Configuration.Information.SyncManagers)
            {
                if (sm.Type == EcSyncManagerType.EInputs ||
                    sm.Type == EcSyncManagerType.EOutputs)
                {
                    if (!lowestSmIdx.HasValue)
                        lowestSmIdx = smIdx;
                    processDataSmCnt++;
                }
                smIdx++;
            }

            // No command is added when there are no process-data sync managers. This also
            // guarantees lowestSmIdx has a value in the offset computation.
            if (processDataSmCnt != 0)
            {
                var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

                // One write covers count * 8 bytes from the lowest one's block. In the example
                // above that is 16 bytes from 0x810. The command gives DataLength instead of a
                // Data array, and it applies to EIp as well as the transitions back to PREOP or
                // INIT.
                var cmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType> { EcTransitionType.EIp, EcTransitionType.ESp, EcTransitionType.ESi, EcTransitionType.EOp, EcTransitionType.EOi },
                    Comment = "clear sms",
                    Cmd = EcCommandType.EFpwr,
                    Adp = Configuration.Settings.PhysAddr,
                    Ado = 0x800 + lowestSmIdx * 0x8,
                    DataLength = processDataSmCnt * 0x8,
                    Retries = retries
                };

                InitCommands.Add(cmd);
            }
        }

        /// <summary>
        /// Generates the init commands for the access of process data of sync managers.
        /// </summary>
        private void GenerateInitCmdsProcessDataSm()
        {
            // At most the first 8 sync managers are visited, and fewer when the list is shorter.
            // Entries from index 8 onward get no set command.
            for (uint smIdx = 0; smIdx < 8; smIdx++)
            {
                if (smIdx < Configuration.Information.SyncManagers.Count)
                {
                    GenerateInitCmdsProcessDataSm(smIdx);
                }
            }
        }

        /// <summary>
        /// Generates the init commands for the access of process data.
        /// </summary>
        private void GenerateInitCmdsProcessDataFmmu()
        {
            // At most the first 8 FMMUs get setup commands. The clear loop, by contrast, covers
            // the whole list.
            for (uint fmmuIdx = 0; fmmuIdx < 8; fmmuIdx++)
            {
                if (fmmuIdx < Configuration.Information.Fmmus.Count)
                {
                    // For each FMMU, the mailbox-state command is tried before the process-data
                    // command. Each returns without adding anything when the FMMU type or
                    // conditions don't match.
                    GenerateInitCmdsMBoxStateFmmu(fmmuIdx);
                    GenerateInitCmdsProcessDataFmmu(fmmuIdx);

                    // Generate the init command that checks the status of the input SM in this special case (Omron slaves with active watchdog and handshake)
                    // according to the Omron Users Manual.
                    if (fmmuIdx == 0 && IsOmronSlaveWithCheckSmStatusInitCmd)
                    {
                        var phyAddr = Configuration.Settings.PhysAddr;
                        var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;
                        // With the vendor patch, an EPs read is added right after FMMU 0's
                        // commands. It reads one byte at 0x081D and waits up to 1000 for bit 0x08
                        // under mask 0x08. Without FMMUs it is never added.
                        var waitForInitCmd = new EcDependencyInitCommand()
                        {
                            Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs
                            },
                            Comment = "check sm status",
                            Requires = EcRequiresType.ECycle,
                            Cmd = EcCommandType.EFprd,
                            Adp = phyAddr,
                            Ado = 0x081D,
                            Data = new byte[] { 0x00 },
                            Cnt = 1,
                            Retries = retries,
                            Validate = new EcDependencyValidate
                            {
                                Data = new byte[] { 0x08 },
                                DataMask = new byte[] { 0x08 },
                                Timeout = 1000
                            }
                        };
                        InitCommands.Add(waitForInitCmd);
                    }
                }
            }
        }

        /// <summary>
        /// Generates the mailbox sync manager init cmd.
        /// </summary>
        private void GenerateMailboxSmInitCmd()
        {
            var eeniEngineApp = Configuration.ConfigurationDevice.EniEngine;
            var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            uint? outBoxIdx = null;
            uint? inBoxIdx = null;

            var i = 0u;
            // When several sync managers share a mailbox type, the last one in the list sets the
            // index.
            foreach (var sm in Configuration.Information.SyncManagers)
            {
                if (sm.Type == EcSyncManagerType.EMboxOut)
                    outBoxIdx = i;
                else if (sm.Type == EcSyncManagerType.EMboxIn)
                    inBoxIdx = i;
                i++;
            }

            // Any mailbox sync manager requires the mailbox-out one at index 0 and the mailbox-in
            // one at index 1, and both must exist. For example, only a MboxOut at 0 still fails,
            // because inBoxIdx is null. On failure an error is reported and no mailbox commands
            // are added. With no mailbox sync managers, nothing is added and no error is raised.
            if ((outBoxIdx.HasValue || inBoxIdx.HasValue) &&
                (outBoxIdx != 0 || inBoxIdx != 1))
            {
                eeniEngineApp.Notify(EcEniEngineCode.EErrInvalidSyncMgrConfig, Configuration.Settings.PhysAddr);
                return;
            }

            if (outBoxIdx.HasValue)
            {
                // Sixteen zero bytes from 0x800 clear the register blocks of sync managers 0 and 1
                // together. Most listed transitions address the slave by physical address; EBi, in
                // the next command, uses the auto-increment position.
                EcDependencyInitCommand cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIp,
                            EcTransitionType.EIb,
                            EcTransitionType.EPi,
                            EcTransitionType.ESi,
                            EcTransitionType.EOi
                        },
                        Comment = "clear sm 0/1 (mailbox out/in)",
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x800,
                        Data = new byte[16],
                        Retries = retries
                    };
                InitCommands.Add(cmd);

                cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EBi
                        },
                        Comment = "clear sm 0/1 (mailbox out/in)",
                        Cmd = EcCommandType.EApwr,
                        Adp = (UInt16)AutoIncrementAddress,
                        Ado = 0x800,
                        Data = new byte[16],
                        Retries = retries
                    };
                InitCommands.Add(cmd);

                // Mailbox master to slave
                var mboxOutSm = Configuration.Information.SyncManagers[0];
                // A configured MailBoxOutputSize overrides the sync manager's default size. A
                // missing default with no override gives 0.
                var mboxOutSize = Configuration.Settings.MailBoxOutputSize ?? mboxOutSm.DefaultSize.GetValueOrDefault();

                cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIp,
                        },
                        Comment = "set sm 0 (mailbox out)",
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x800,
                        Data = new byte[] {
                            (byte)(mboxOutSm.StartAddress), (byte)(mboxOutSm.StartAddress >> 8), (byte)(mboxOutSize), (byte)(mboxOutSize >> 8), 
                            (mboxOutSm.ControlByte), 0x00, (byte)((mboxOutSm.Enable.HasValue && mboxOutSm.Enable.Value == false) ? 0 : 1), 0x00 },
                        Cnt = 1,
                        Retries = retries
                    };
                // Without bootstrap data, the same set command also serves EIb. With bootstrap
                // data, EIb gets the separate bootstrap commands below instead.
                if (Configuration.Information.Eeprom == null ||
                    Configuration.Information.Eeprom.BootStrap == null)
                {
                    cmd.Transition.Add(EcTransitionType.EIb);
                }
                InitCommands.Add(cmd);

                // Mailbox slave to master
                var mboxInSm = Configuration.Information.SyncManagers[1];
                var mboxInStart = mboxInSm.StartAddress;
                var mboxInSize = Configuration.Settings.MailBoxInputSize ?? mboxInSm.DefaultSize.GetValueOrDefault();

                // The input start moves only when an output size is configured, it differs from
                // the input sync manager's default size, and the output area runs past the input
                // start. For example, out start 0x1000 with size 0x200 and in start 0x1100 gives a
                // new in start of 0x1200. The input size is not changed.
                if (Configuration.Settings.MailBoxOutputSize != null &&
                    Configuration.Settings.MailBoxOutputSize != mboxInSm.DefaultSize.GetValueOrDefault())
                {
                    if ((mboxOutSize + mboxOutSm.StartAddress) > mboxInSm.StartAddress)
                    {
                        mboxInStart = mboxOutSize + mboxOutSm.StartAddress;
                    }
                }

                cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIp,
                        },
                        Comment = "set sm 1 (mailbox in)",
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x808,
                        Data = new byte[] {
                            (byte)(mboxInStart), (byte)(mboxInStart >> 8), (byte)(mboxInSize), (byte)(mboxInSize >> 8), 
                            (mboxInSm.ControlByte), 0x00, (byte)((mboxInSm.Enable.HasValue && mboxInSm.Enable.Value == false) ? 0 : 1), 0x00 },
                        Cnt = 1,
                        Retries = retries
                    };
                if (Configuration.Information.Eeprom == null || 
                    Configuration.Information.Eeprom.BootStrap == null)
                {
                    cmd.Transition.Add(EcTransitionType.EIb);
                }
                InitCommands.Add(cmd);

                // Returns here when there is no bootstrap data. Otherwise BootStrap must hold at
                // least 8 bytes: bytes 0 to 3 replace start address and length for sync manager 0,
                // and bytes 4 to 7 do the same for sync manager 1.
                if (Configuration.Information.Eeprom == null || 
                    Configuration.Information.Eeprom.BootStrap == null)
                    return;

                // Bootstrap mode mailbox master to slave
                mboxOutSm = Configuration.Information.SyncManagers[0];
                cmd = new EcDependencyInitCommand()
                {
                    Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIb
                        },
                    Comment = "set sm 0 (bootstrap out)",
                    Cmd = EcCommandType.EFpwr,
                    Adp = Configuration.Settings.PhysAddr,
                    Ado = 0x800,
                    Data = new byte[] {
                            Configuration.Information.Eeprom.BootStrap[0], Configuration.Information.Eeprom.BootStrap[1], 
                            Configuration.Information.Eeprom.BootStrap[2], Configuration.Information.Eeprom.BootStrap[3], 
                            (mboxOutSm.ControlByte), 0x00, (byte)((mboxOutSm.Enable.HasValue && mboxOutSm.Enable.Value == false) ? 0 : 1), 0x00 },
                    Cnt = 1,
                    Retries = retries
                };
                InitCommands.Add(cmd);

                // Mailbox bootstrap mode slave to master
                mboxInSm = Configuration.Information.SyncManagers[1];
                cmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIb
                        },
                    Comment = "set sm 1 (bootstrap in)",
                    Cmd = EcCommandType.EFpwr,
                    Adp = Configuration.Settings.PhysAddr,
                    Ado = 0x808,
                    Data = new byte[] {
                            Configuration.Information.Eeprom.BootStrap[4], Configuration.Information.Eeprom.BootStrap[5], 
                            Configuration.Information.Eeprom.BootStrap[6], Configuration.Information.Eeprom.BootStrap[7],
                            (mboxInSm.ControlByte), 0x00, (byte)((mboxInSm.Enable.HasValue && mboxInSm.Enable.Value == false) ? 0 : 1), 0x00 },
                    Cnt = 1,
                    Retries = retries
                };
                InitCommands.Add(cmd);
            }
        }

        /// <summary>
        /// Generates the dc init cmds.
        /// </summary>
        private void GenerateDcInitCmds()
        {
            EcDependencyInitCommand cmd;
            EcDependencyDc dc = Configuration.Dependency.Dc;
            var retries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            // Returns without commands when there is no DC helper, DC is off, or only time-loop
            // control is enabled. This is the same condition that adds the DC activation clears in
            // GenerateInitCommands.
            if (dc == null ||
                !dc.DcEnabled() ||
                dc.TimeLoopControlOnlyEnabled())
                return;

            // check if dc sync out is enabled
            if (dc.Information.SelectedOpMode.SyncOutEnabled)
            {
                // The cycle times are written only when the selected operation mode enables sync
                // output. CycleTime0 and CycleTime1 are written as two 32-bit values, low byte
                // first, at 0x9a0.
                cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EPs
                        },
                        Comment = "set DC cycle time",
                        Requires = EcRequiresType.ECycle,
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x9a0,
                        Data = new byte[] {
                        (byte)(dc.CycleTime0), (byte)(dc.CycleTime0 >> 8), (byte)(dc.CycleTime0 >> 16), (byte)(dc.CycleTime0 >> 24),
                        (byte)(dc.CycleTime1), (byte)(dc.CycleTime1 >> 8), (byte)(dc.CycleTime1 >> 16), (byte)(dc.CycleTime1 >> 24)},
                        Retries = retries,
                        Cnt = 1
                    };
                InitCommands.Add(cmd);
            }

            // The start time is written as 8 bytes at 0x910 on EPs. Only the low 4 bytes come from
            // the computed value; the upper 4 are all 0x00 or all 0xff.
            cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EPs
                        },
                        Comment = "set DC start time",
                        Requires = EcRequiresType.ECycle,
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x910,
                        Data = new byte[8],
                        Retries = retries,
                        Cnt = 1
                    };

            var startTime = dc.ShiftTime;
            // The shift time is increased by the first internal cycle time only when the second
            // internal cycle time is larger. For example, shift 1000 with cycles 500000 and
            // 1000000 gives 501000.
            if (dc.IntCycleTime1 > dc.IntCycleTime0)
                startTime += (int)dc.IntCycleTime0;

            // A negative start time fills all 8 bytes with 0xff before the low 4 are written,
            // which yields the 64-bit two's complement form. For example, -1000 becomes 0x18,
            // 0xFC, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, and 5000 becomes 0x88, 0x13 followed by
            // zeros.
            if (startTime < 0)
            {
                for (var i = 0; i < cmd.Data.Length; i++)
                    cmd.Data[i] = 0xff;
            }
            cmd.Data[0] = (byte)(startTime);
            cmd.Data[1] = (byte)(startTime >> 8);
            cmd.Data[2] = (byte)(startTime >> 16);
            cmd.Data[3] = (byte)(startTime >> 24);

            InitCommands.Add(cmd);

            // enable dc sync/latch
            cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EPs
                        },
                        Comment = "set DC activation",
                        Requires = EcRequiresType.ECycle,
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x980,
                        Data = new byte[] { 
                        Configuration.Information.Dc.SelectedOpMode.RegLatch, 
                        Configuration.Information.Dc.SelectedOpMode.RegSyncControl
                    },
                        Retries = retries,
                        Cnt = 1
                    };
            InitCommands.Add(cmd);

            // enable latch unit
            if (Configuration.Information.Dc.SelectedOpMode.Latch0Enabled == false &&
                Configuration.Information.Dc.SelectedOpMode.Latch1Enabled == false)
            {
                // With both latches disabled, two zero bytes are written at 0x09A8. With only
                // latch 1 enabled, one zero byte is written there. Any case with latch 0 enabled
                // adds no latch command.
                cmd = new EcDependencyInitCommand()
                        {
                            Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs
                            },
                            Comment = "set DC latch cfg",
                            Requires = EcRequiresType.ECycle,
                            Cmd = EcCommandType.EFpwr,
                            Adp = Configuration.Settings.PhysAddr,
                            Ado = 0x09A8,
                            Data = new byte[2],
                            Retries = retries
                        };
                InitCommands.Add(cmd);
            }
            else if (Configuration.Information.Dc.SelectedOpMode.Latch0Enabled == false &&
                     Configuration.Information.Dc.SelectedOpMode.Latch1Enabled == true)
            {
                cmd = new EcDependencyInitCommand()
                        {
                            Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs
                            },
                            Comment = "set DC latch0 cfg",
                            Requires = EcRequiresType.ECycle,
                            Cmd = EcCommandType.EFpwr,
                            Adp = Configuration.Settings.PhysAddr,
                            Ado = 0x09A8,
                            Data = new byte[1],
                            Cnt = 1,
                            Retries = retries
                        };
                InitCommands.Add(cmd);
            }

            // The DC activation at 0x980 is also cleared on EIp and EPp. On EIp this clear follows
            // the DC setup commands in the list.
            cmd = new EcDependencyInitCommand()
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIp,
                            EcTransitionType.EPp
                        },
                        Comment = "clear DC activation",
                        Requires = EcRequiresType.ECycle,
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = 0x980,
                        Data = new byte[2],
                        Retries = retries
                    };
            InitCommands.Add(cmd);
        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <returns></returns>
        public void UpdateNoPdi()
        {
            // Generate the dependency for the modular device profile
            if (Configuration.Settings.IsMdpFeatureDisabled() == false)
            {
                // Each helper follows one pattern. It is created only when missing, so an existing
                // instance is reused and refreshed through Update, and it is set to null when the
                // feature is absent. Callers therefore see a null helper exactly when the feature
                // does not apply.
                if (ModularDeviceConfig == null)
                {
                    ModularDeviceConfig = new EcDependencyMdp(Configuration);
                }
                ModularDeviceConfig.Update();
            }
            else
            {
                ModularDeviceConfig = null;
            }
            // Generate the dependency for DC data of a slave
            if (Configuration.Information.Dc != null)
            {
                if (Dc == null)
                {
                    // The DC helper is built from the slave information's DC data.
                    // DcOperationModeDependentPdos stays false while this is null.
                    Dc = new EcDependencyDc(Configuration.Information.Dc);
                }
                Dc.Update();
            }
            else
            {
                Dc = null;
            }

            // Generate the dependency for the mailbox capabilities of a slave
            if (Configuration.Information.MailboxSupported)
            {
                if (Mailbox == null)
                {
                    // Init command generation reads this Mailbox. When UpdateNoPdi has not run, or
                    // the slave has no mailbox, no mailbox-state FMMU command is produced.
                    Mailbox = new EcDependencyMailbox(Configuration.Information.Mailbox);
                }
                Mailbox.Update();
            }
            else
            {
                Mailbox = null;
            }

            // A hot-connect helper exists only when the group has at least one member and
            // hot-connect group settings are present.
            if (Configuration.Settings.GroupSettings.GroupMemberCnt > 0 && Configuration.Settings.GroupSettings.HotConnectGroupSettings != null)
            {
                if (HotConnect == null)
                {
                    HotConnect = new EcDependencyHotConnect(Configuration.Settings.GroupSettings.HotConnectGroupSettings);
                }
                HotConnect.Update();
            }
            else
            {
                HotConnect = null;
            }

        }

        /// <summary>
        /// Updates this instance.
        /// </summary>
        /// <returns></returns>
        public void UpdateWithPdi()
        {
            // The process image is needed by the process data layouts and the FMMU setup. When the
            // AssertArgument call, given the non-null test, returns true, nothing below runs and
            // the previous InitCommands and layouts stay as they were.
            if (DraneZa.Logger.InternalError.AssertArgument(Configuration.ConfigurationDevice.Dependency.ProcessImage != null, "EcDependencySlave.UpdateWithPdi: ProcessImage is null.")) return;

            // The process data layouts are rebuilt first, alias offsets next, then the init
            // commands. The patch helper, which holds this instance, is updated last, on the fresh
            // InitCommands.
            GenerateProcessData();
            EcDependencyVariableAlias.GenerateAliasOffsets(this);
            GenerateInitCommands();
            DepPatchSlave.Update();
        }

        /// <summary>
        /// Generates the process data layout and complexity for a given direction.
        /// </summary>
        /// <param name="direction">The direction.</param>
        /// <returns></returns>
        private List<EcDependencyProcessDataLayout> GenerateProcessData(EcSyncManagerType direction)
        {
            var layout = new List<EcDependencyProcessDataLayout>();
            // Tracks the next free bit per sync unit, so several sync managers mapped into one
            // sync unit get consecutive ranges.
            var bitStartPerSyncUnit = new Dictionary<EcDependencySyncUnit, uint>();

            for (int smIdx = 0; smIdx < Configuration.Information.SyncManagers.Count; smIdx++)
            {
                var sm = Configuration.Information.SyncManagers[smIdx];
                // Only sync managers of the requested type contribute. Their list order decides
                // the order of the layout entries.
                if (sm.Type != direction)
                {
                    continue;
                }
                var pdi = Configuration.ConfigurationDevice.Dependency.ProcessImage;
                Debug.Assert(pdi != null, "pdi != null");
                EcDependencySyncUnit syncUnit = pdi.LookupSyncUnit(Configuration.Settings.PhysAddr, smIdx);
                // Sync managers without a sync unit in the process image get no layout entry.
                if (syncUnit == null)
               {
                    continue;
                }
                var curLayout = new EcDependencyProcessDataLayout
                    {
                        BitStart = syncUnit.Offset
                    };
                // The first sync manager of a sync unit starts at the unit's offset; later ones
                // continue where the previous one ended.
                if (!bitStartPerSyncUnit.ContainsKey(syncUnit))
                    bitStartPerSyncUnit.Add(syncUnit, syncUnit.Offset);
                curLayout.BitStart = bitStartPerSyncUnit[syncUnit];
                curLayout.BitLength = syncUnit.CalcBitLenBySm(smIdx);

                // For example, two output sync managers in one unit with offset 64 and lengths 16
                // and 8 give entries (64, 16) and (80, 8). A sync manager in another unit starts
                // at that unit's own offset.
                bitStartPerSyncUnit[syncUnit] += curLayout.BitLength;

                layout.Add(curLayout);
            }

            return layout;
        }

        private void GenerateProcessData()
        {
            // ProcessData is refreshed before its layouts are replaced. Outputs become the send
            // layout and inputs the receive layout.
            ProcessData.Update();
            ProcessData.SendLayout = GenerateProcessData(EcSyncManagerType.EOutputs);
            ProcessData.RecvLayout = GenerateProcessData(EcSyncManagerType.EInputs);
        }

        #endregion Methods

        #region Enums

        /// <summary>
        /// These are the revision comparison kinds used only inside this class: full 32-bit value,
        /// low word or high word, each compared for equality or for equal-or-greater.
        /// GenerateInitCommands maps each configured check mode to one or two of them.
        /// </summary>
        private enum EcCheckType
        {
            EEq,
            ELwEq,
            EHwEq,

            EEqOrG,
            ELwEqOrG,
            EHwEqOrG,
        }

        #endregion Enums
    }
}
