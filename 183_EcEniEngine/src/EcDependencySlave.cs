/*
 * Derives, for one configured EtherCAT slave, what the engine writes into that slave's XML
 * section: the process data layouts, the alias offsets and an ordered list of init commands. Each
 * init command names its state transitions, its command, address and payload, and an optional
 * read-back validation. Work happens in two phases. UpdateNoPdi creates, refreshes or drops the
 * MDP, DC, mailbox and hot-connect helpers from the configuration. UpdateWithPdi needs
 * ProcessImage set; it builds the layouts and then regenerates InitCommands from scratch. The
 * Generate helpers all append to the shared InitCommands list, so the order of their calls is the
 * order of the commands, and GenerateXml writes the Slave element from that state.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

#endregion // Using Directives

namespace EcEniEngine
{
    /// <summary>
    /// Implements the <see cref="EcDependencySlave"/> class.
    /// </summary>
    internal class EcDependencySlave
    {
        #region Inner types

        /// <summary>
        /// Implements the <see cref="EcCheckType"/> enumeration.
        /// </summary>
        private enum EcCheckType
        {
            /// <summary>
            /// The value type <see cref="EEq"/>.
            /// </summary>
            EEq = 0,
            /// <summary>
            /// The value type <see cref="ELwEq"/>.
            /// </summary>
            ELwEq,
            /// <summary>
            /// The value type <see cref="EHwEq"/>.
            /// </summary>
            EHwEq,
            /// <summary>
            /// The value type <see cref="EEqOrG"/>.
            /// </summary>
            EEqOrG,
            /// <summary>
            /// The value type <see cref="ELwEqOrG"/>.
            /// </summary>
            ELwEqOrG,
            /// <summary>
            /// The value type <see cref="EHwEqOrG"/>.
            /// </summary>
            EHwEqOrG,
        }

        #endregion // Inner types

        #region For "Configuration" property

        /// <summary>
        /// Initializes the <see cref="Configuration"/> property with the given parameter <paramref name="cfg"/>.
        /// </summary>
        /// <param name="cfg">The slave whose configuration will be used.</param>
        public EcDependencySlave(EcConfigSlave cfg)
        {
            Configuration = cfg;   // must be assigned here. Needed for proper behaviour.

            // InitCommands stays empty until UpdateWithPdi runs GenerateInitCommands, which clears
            // and refills it on every call.
            InitCommands = new List<EcDependencyInitCommand>();
            AliasList    = new List<EcDependencyVariableAlias>();
            // ProcessData is built from the same configuration here; UpdateWithPdi later refreshes
            // it and replaces its send and receive layouts.
            ProcessData  = new EcDependencyProcessData(cfg);
            // The patch helper receives this instance while construction is still running.
            // ProcessImage, Mailbox, Dc, HotConnect and ModularDeviceConfig are all still null at
            // this point and are only set later.
            DepPatchSlave = new EcDependencyPatchSlave(this);
        }

        /// <summary>
        /// Rebuilds InitCommands for the whole state machine in a fixed order: INIT requests and
        /// checks, identity checks, station address and watchdogs, mailbox sync managers and DC
        /// setup, then PREOP, process-data sync managers and FMMUs, and SAFEOP. After that come the
        /// EEPROM hand-over, BOOT and finally OP. GenerateXml writes the list in exactly this
        /// order, so moving a block changes the emitted sequence within each transition. Helpers
        /// called in between append to the same list.
        /// </summary>
        private void GenerateInitCommands()
        {
            // Clearing first makes the method repeatable: a second UpdateWithPdi replaces the list
            // instead of appending a second copy.
            InitCommands.Clear();
            // One retry count from the device settings is shared by most commands below; the two
            // PREOP requests use a fixed 300 instead.
            uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            // The first entry writes the INIT value 0x01 to Ec.AlControl on the EPi, EBi, ESi and
            // EOi transitions. It is addressed by position through AutoIncrementAddress rather
            // than by phyAddr.
            var tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPi,
                    EcTransitionType.EBi,
                    EcTransitionType.ESi,
                    EcTransitionType.EOi,
                },
                Comment = "set device state to INIT",
                Requires = EcRequiresType.ECycle,
                Cmd  = EcCommandType.EApwr,
                Adp  = (ushort)AutoIncrementAddress,
                Ado  = Ec.AlControl,
                Data = new byte[] { 0x01, 0x00 },
                Timeout = Configuration.Information.BackToInitTimeout,
            };

            // Device Emulation?
            // If yes, Don't acknowledge the "STATION ALIAS" !!!
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                // With the bit added, the first data byte becomes 0x11. A slave with no EEPROM
                // info at all counts as not emulated and also gets the bit.
                tempInitCmd.Data[0] |= 0x10; // Acknowledge Station Alias Adress !!!
            }

            tempInitCmd.Retries = initCmdRetries;
            InitCommands.Add(tempInitCmd);

            // The DC activation clear is emitted only when DC is configured, enabled and not
            // limited to time-loop control. GenerateDcInitCmds and the later ESp/EOp clear use the
            // same three-part test, so the DC activation commands appear together or not at all.
            if (Configuration.Dependency.Dc != null
                && Configuration.Dependency.Dc.DcEnabled()
                && !Configuration.Dependency.Dc.TimeLoopControlOnlyEnabled())
            {
                // Writes two zero bytes to 0x0980 for ESi and EOi; this is the same register that
                // the 'set DC activation' command in GenerateDcInitCmds fills.
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.ESi,
                        EcTransitionType.EOi,
                    },
                    Comment = "clear DC activation",
                    Requires = EcRequiresType.ECycle,
                    Cmd  = EcCommandType.EApwr,
                    Adp  = (ushort)AutoIncrementAddress,
                    Ado  = 0x0980,
                    Data = new byte[2],
                };
                tempInitCmd.Retries = initCmdRetries;
                InitCommands.Add(tempInitCmd);
            }

            // Reads Ec.AlStatus and compares it with 0x01 under mask 0x0F, so only the low four
            // bits decide. For example, a read of 0x11 still matches while 0x02 does not.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPi,
                    EcTransitionType.ESi,
                    EcTransitionType.EOi,
                },
                Comment  = "check device state for INIT",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EAprd,
                Adp      = (ushort)AutoIncrementAddress,
                Ado      = Ec.AlStatus,
                Data     = new byte[] { 0x00, 0x00 },
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data = new byte[] { 0x01, 0 },
                    DataMask = new byte[] { 0x0F, 0 },
                    Timeout = Configuration.Information.BackToInitTimeout,
                }
            };
            InitCommands.Add(tempInitCmd);

            // Same INIT check, but for EBi only and with twice the BackToInitTimeout: a
            // BackToInitTimeout of 5000 gives a validation timeout of 10000.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EBi,
                },
                Comment  = "check device state for INIT",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EAprd,
                Adp      = (ushort)AutoIncrementAddress,
                Ado      = Ec.AlStatus,
                Data     = new byte[] { 0x00, 0x00 },
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data = new byte[] { 0x01, 0 },
                    DataMask = new byte[] { 0x0F, 0 },
                    Timeout = 2 * Configuration.Information.BackToInitTimeout,
                }
            };
            InitCommands.Add(tempInitCmd);

            // INIT request for EIp and EIb, again addressed by position, since the station address
            // is only written further down the list. It uses Cnt = 1 and takes its timeout from
            // PreopTimeout rather than BackToInitTimeout.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EIb,
                },
                Comment  = "set device state to INIT",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EApwr,
                Adp      = (ushort)AutoIncrementAddress,
                Ado      = Ec.AlControl,
                Data     = new byte[] { 0x01, 0x00 },
                Cnt      = 1,
                Retries  = initCmdRetries,
                Timeout  = Configuration.Information.PreopTimeout,
            };

            // Device Emulation?
            // If yes, Don't acknowledge the "STATION ALIAS" !!!
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                tempInitCmd.Data[0] |= 0x10; // Acknowledge Station Alias Adress !!!
            }

            InitCommands.Add(tempInitCmd);

            // Confirms INIT for EIp and EIb with the low-nibble mask, using PreopTimeout as the
            // validation timeout.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EIb,
                },
                Comment  = "check device state for INIT",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EAprd,
                Adp      = (ushort)AutoIncrementAddress,
                Ado      = Ec.AlStatus,
                Data     = new byte[] { 0x00, 0x00 },
                Cnt      = 1,
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data          = new byte[] { 0x01, 0 },
                    DataMask      = new byte[] { 0x0F, 0 },
                    Timeout       = Configuration.Information.PreopTimeout,
                },
            };
            InitCommands.Add(tempInitCmd);

            // Writes 0x00 to Ec.EepromConfig for EIp. In list order it precedes every
            // identity-check command of the EIp group.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                },
                Comment  = "assign EEPROM to ECAT",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EApwr,
                Adp      = (ushort)AutoIncrementAddress,
                Ado      = Ec.EepromConfig,
                Data     = new byte[] { 0x00 },
                Cnt      = 1,
                Retries  = initCmdRetries,
            };
            InitCommands.Add(tempInitCmd);

            // The vendor id check is a pair: a six-byte write to 0x0502, then a four-byte read
            // from 0x0508 that is validated against the expected id. The third byte of the write
            // is the only one that differs between the vendor, product, revision and serial checks
            // (0x08, 0x0A, 0x0C or 0x0D, 0x0E).
            if (Configuration.Settings.CheckVendorId == true)
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment  = "check vendor id",
                    Cmd      = EcCommandType.EApwr,
                    Adp      = (ushort)AutoIncrementAddress,
                    Ado      = 0x0502,
                    Data     = new byte[] { 0x00, 0x01, 0x08, 00, 00, 00 },
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);

                // The vendor id is cast to uint and split little-endian, so 0x12345678 gives the
                // expected bytes 78 56 34 12.
                uint vendorId = (uint)Configuration.Id.VendorId;
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment  = "check vendor id",
                    Requires = EcRequiresType.ECycle,
                    Cmd      = EcCommandType.EAprd,
                    Adp      = (ushort)AutoIncrementAddress,
                    Ado      = 0x0508,
                    Data     = new byte[4],
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                    Validate  = new EcDependencyValidate()
                    {
                        Data      = new byte[] { ((byte)(vendorId >> 00)), ((byte)(vendorId >> 8)), ((byte)(vendorId >> 16)), ((byte)(vendorId >> 24)) },
                        Timeout  = 100,
                    }
                };
                InitCommands.Add(tempInitCmd);
            }

            // Product code check, built the same way as the vendor id pair but gated by
            // CheckProductCode in the information block instead of a setting.
            if (Configuration.Information.CheckProductCode == true)
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment  = "check product code",
                    Cmd      = EcCommandType.EApwr,
                    Adp      = (ushort)AutoIncrementAddress,
                    Ado      = 0x0502,
                    Data     = new byte[] { 0x00, 0x01, 0x0A, 00, 00, 00 },
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);

                // Same little-endian split as the vendor id. Unlike the state checks, no DataMask
                // is set on this validation.
                uint productCode = Configuration.Information.ProductCode;
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment  = "check product code",
                    Requires = EcRequiresType.ECycle,
                    Cmd      = EcCommandType.EAprd,
                    Adp      = (ushort)AutoIncrementAddress,
                    Ado      = 0x0508,
                    Data     = new byte[4],
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                    Validate = new EcDependencyValidate()
                    {
                        Data  = new byte[] { ((byte)(productCode >> 00)), ((byte)(productCode >> 8)), ((byte)(productCode >> 16)), ((byte)(productCode >> 24)) },
                        Timeout = 100,
                    }
                };

                InitCommands.Add(tempInitCmd);
            }

            // (2) device revision number
            if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.EEq)
            {
                // The first chain covers the exact-match modes EEq, ELwEq and EHwEq; each produces
                // one write/read pair.
                GenerateCheckRevisionInitCmds(EcCheckType.EEq);
            }
            else if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.ELwEq)
            {
                GenerateCheckRevisionInitCmds(EcCheckType.ELwEq);
            }
            else if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.EHwEq)
            {
                GenerateCheckRevisionInitCmds(EcCheckType.EHwEq);
            }

            // This is a separate if chain, but CheckRevisionNo holds a single value, so at most
            // one branch of the two chains runs. Any other value emits no revision check at all.
            if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.EEqOrG)
            {
                GenerateCheckRevisionInitCmds(EcCheckType.EEqOrG);
            }
            else if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.ELwEqHwEqOrG)
            {
                // ELwEqHwEqOrG emits two pairs: an exact low-word check, then a high-word check
                // labelled with the >= comment.
                GenerateCheckRevisionInitCmds(EcCheckType.ELwEq);
                GenerateCheckRevisionInitCmds(EcCheckType.EHwEqOrG);
            }
            else if (Configuration.Information.CheckRevisionNo == EcVersionCheckType.EHwEqLwEqOrG)
            {
                // EHwEqLwEqOrG emits the low-word pair with the >= comment first, then the exact
                // high-word pair, so the low word is always checked first in the list.
                GenerateCheckRevisionInitCmds(EcCheckType.ELwEqOrG);
                GenerateCheckRevisionInitCmds(EcCheckType.EHwEq);
            }

            // (3) device serial number
            if (Configuration.Information.CheckSerialNo == true)
            {
                // Serial number check with the same write/read pattern as the vendor id, emitted
                // only when CheckSerialNo is true.
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment = "check serial number",
                    Cmd = EcCommandType.EApwr,
                    Adp = (ushort)AutoIncrementAddress,
                    Ado = 0x0502,
                    Data = new byte[] { 0x00, 0x01, 0x0E, 00, 00, 00 },
                    Cnt = 1,
                    Retries = initCmdRetries,

                };
                InitCommands.Add(tempInitCmd);

                // Little-endian split again: serial 0x00000102 is expected as 02 01 00 00.
                uint serialNo = Configuration.Information.SerialNo;
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment  = "check serial number",
                    Requires = EcRequiresType.ECycle,
                    Cmd      = EcCommandType.EAprd,
                    Adp      = (ushort)AutoIncrementAddress,
                    Ado      = 0x0508,
                    Data     = new byte[4],
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                    Validate = new EcDependencyValidate()
                    {
                        Data  = new byte[] { (byte)(serialNo >> 00), (byte)(serialNo >> 8), (byte)(serialNo >> 16), (byte)(serialNo >> 24) },
                        Timeout  = 100,
                    },
                };
                InitCommands.Add(tempInitCmd);
            }

            // phyAddr is read once here and used for every later command that addresses the slave
            // by station address instead of by position.
            uint phyAddr = Configuration.Settings.PhysAddr;
            
            // (10) device phys address
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EIb,
                },
                Comment  = "set physical address",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EApwr,
                Adp      = (ushort)AutoIncrementAddress,
                Ado      = Ec.StationAddr,
                Data     = new byte[] { (byte)(phyAddr >> 0), (byte)(phyAddr >> 8) },
                Cnt      = 1,
                Retries  = initCmdRetries,
            };
            // Writes only the low 16 bits of phyAddr (1001 becomes E9 03) on EIp and EIb. It comes
            // before every command that uses phyAddr as Adp.
            InitCommands.Add(tempInitCmd);

            // The three watchdog writes are optional: each one is emitted only when its nullable
            // value is set, and only its low 16 bits are sent. A WatchdogMultiplier of 1000
            // (0x03E8) becomes E8 03.
            if (Configuration.Information.WatchdogMultiplier != null)
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment  = "set watchdog divider",
                    Cmd      = EcCommandType.EFpwr,
                    Adp      = phyAddr,
                    Ado      = Ec.WatchdogDivider,
                    Data     = new byte[]
                                    {
                                        (byte)(Configuration.Information.WatchdogMultiplier.Value >> 0),
                                        (byte)(Configuration.Information.WatchdogMultiplier.Value >> 8)
                                    },
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }

            // PDI watchdog, using the same two-byte little-endian layout written to
            // Ec.PdiWatchdog, for EIp only.
            if (Configuration.Information.PdiWatchdog != null)
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment  = "set PDI watchdog",
                    Cmd      = EcCommandType.EFpwr,
                    Adp      = phyAddr,
                    Ado      = Ec.PdiWatchdog,
                    Data     = new byte[]
                                    {
                                        (byte)(Configuration.Information.PdiWatchdog.Value >> 0),
                                        (byte)(Configuration.Information.PdiWatchdog.Value >> 8)
                                    },
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }

            // SM watchdog, using the same layout written to Ec.SmWatchdog; like the other two
            // watchdog writes, it belongs to EIp only.
            if (Configuration.Information.SmWatchdog != null)
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                    },
                    Comment  = "set SM watchdog",
                    Cmd      = EcCommandType.EFpwr,
                    Adp      = phyAddr,
                    Ado      = Ec.SmWatchdog,
                    Data     = new byte[]
                                    {
                                        (byte)(Configuration.Information.SmWatchdog.Value >> 0),
                                        (byte)(Configuration.Information.SmWatchdog.Value >> 8)
                                    },
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }

            // Mailbox sync manager and DC setup are placed here, after the station address and
            // watchdogs and before the PREOP request. Both helpers address the slave mostly by
            // phyAddr.
            GenerateMailboxSmInitCmd();
            // Adds nothing when DC is missing, disabled or limited to time-loop control.
            GenerateDcInitCmds();

            // (14) enter PREOP
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.ESp,
                    EcTransitionType.EOp,
                },
                Comment  = "set device state to PREOP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = phyAddr,
                Ado      = Ec.AlControl,
                Data     = new byte[] { 0x02, 0x00 },
                Timeout  = Configuration.Information.BackToInitTimeout,
            };
            // Device Emulation?
            // If yes, Don't acknowledge the "STATION ALIAS" !!!
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                tempInitCmd.Data[0] |= 0x10; // Acknowledge Station Alias Adress !!!
            }

            // This ESp/EOp PREOP request uses a fixed 300 retries instead of the configured count;
            // the EIp PREOP request further down does the same.
            tempInitCmd.Retries = 300;
            InitCommands.Add(tempInitCmd);

            // Clears the process-data sync managers for EIp, ESp, ESi, EOp and EOi before the
            // per-sync-manager set commands for EPs or ESo are appended.
            GenerateClearProcessDataSmInitCmd();

            // (9) set sync managers (Not main PD yet)
            GenerateInitCmdsProcessDataSm();

            // With the vendor patch active, the EPs SAFEOP request and check are placed here,
            // directly after the process-data sync manager commands and before the FMMU commands.
            // Otherwise the same pair is added after the BOOT check further down.
            if (IsOmronSlaveWithChangedInitCmdOrder)
            {
                GenerateInitCmdSetDeviceStateToSafeOp();
            }

            // (10) set fmmu
            GenerateInitCmdsProcessDataFmmu();

            // enter OPSAFE
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EOs,
                },
                Comment  = "set device state to SAFEOP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = phyAddr,
                Ado      = Ec.AlControl,
                Data     = new byte[] { 0x04, 0x00 },
                Retries  = initCmdRetries,
                Timeout  = Configuration.Information.BackToSafeopTimeout
            };
            // SAFEOP request for EOs with BackToSafeopTimeout. Its matching EOs status check is
            // only added later, after the BOOT commands.
            InitCommands.Add(tempInitCmd);

            // Clears every FMMU in the information block, one sixteen-byte zero write each.
            GenerateClearFmmuInitCmds();

            // Clears DC activation again for ESp and EOp, under the same condition as the clear
            // for ESi and EOi above.
            if (Configuration.Dependency.Dc != null
                && Configuration.Dependency.Dc.DcEnabled()
                && !Configuration.Dependency.Dc.TimeLoopControlOnlyEnabled())
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.ESp,
                        EcTransitionType.EOp,
                    },
                    Comment  = "clear DC activation",
                    Requires = EcRequiresType.ECycle,
                    Cmd      = EcCommandType.EFpwr,
                    Adp      = phyAddr,
                    Ado      = 0x0980,
                    Data     = new byte[2],
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }

            // PREOP check for ESp and EOp. Six bytes are read from Ec.AlStatus, but only the first
            // byte has a nonzero mask, so only that byte takes part in the comparison.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.ESp,
                    EcTransitionType.EOp,
                },
                Comment  = "check device state for PREOP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFprd,
                Adp      = phyAddr,
                Ado      = Ec.AlStatus,
                Data     = new byte[6],
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data          = new byte[] { 0x02, 0, 0, 0, 0, 0 },
                    DataMask      = new byte[] { 0x0F, 0, 0, 0, 0, 0 },
                    Timeout       = Configuration.Information.BackToInitTimeout,
                },
            };
            InitCommands.Add(tempInitCmd);

            // Writes 0x01 to Ec.EepromConfig for EIp and EIb, the counterpart of the earlier 0x00
            // write. At this point in the EIp list, the identity checks have already run.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EIb,
                },
                Comment  = "assign EEPROM to PDI",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = phyAddr,
                Ado      = Ec.EepromConfig,
                Data     = new byte[] { 0x01 },
                Cnt      = 1,
                Retries  = initCmdRetries,
            };
            InitCommands.Add(tempInitCmd);

            // When the EEPROM is meant to stay with the PDI, it is handed back with 0x00 on the
            // EBi, EPi, ESi and EOi transitions, addressed by phyAddr.
            if ((Configuration.Information.Eeprom != null) && (Configuration.Information.Eeprom.AssignToPdi == true))
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EBi,
                        EcTransitionType.EPi,
                        EcTransitionType.ESi,
                        EcTransitionType.EOi,
                    },
                    Comment  = "assign EEPROM back to ECAT",
                    Requires = EcRequiresType.ECycle,
                    Cmd      = EcCommandType.EFpwr,
                    Adp      = phyAddr,
                    Ado      = Ec.EepromConfig,
                    Data     = new byte[] { 0x00 },
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }

            // EIi always gets an assign-back write. It is addressed through
            // Configuration.Dependency.AutoIncrementAddress, not through this object's
            // AutoIncrementAddress property.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIi,
                },
                Comment  = "assign EEPROM back to ECAT",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EApwr,
                Adp      = (ushort)Configuration.Dependency.AutoIncrementAddress,
                Ado      = Ec.EepromConfig,
                Data     = new byte[] { 0x00 },
                Retries  = initCmdRetries,
            };
            InitCommands.Add(tempInitCmd);

            // (14) enter PREOP
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                },
                Comment  = "set device state to PREOP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = phyAddr,
                Ado      = Ec.AlControl,
                Data     = new byte[] { 0x02, 0x00 },
                Cnt      = 1,
                Retries  = 300,
                Timeout  = Configuration.Information.PreopTimeout
            };
            // Device Emulation?
            // If yes, Don't acknowledge the "STATION ALIAS" !!!
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                // As in the other state requests, the PREOP value 0x02 becomes 0x12 once the bit
                // is added.
                tempInitCmd.Data[0] |= 0x10; // Acknowledge Station Alias Adress !!!
            }

            // This EIp PREOP request comes after the EEPROM hand-over write of 0x01 and uses
            // PreopTimeout with the fixed 300 retries.
            InitCommands.Add(tempInitCmd);

            // check the mask
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                },
                Comment  = "check device state for PREOP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFprd,
                Adp      = phyAddr,
                Ado      = Ec.AlStatus,
                Data     = new byte[6],
                Cnt      = 1,
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data          = new byte[] { 0x02, 0, 0, 0, 0, 0 },
                    DataMask      = new byte[] { 0x1F, 0, 0, 0, 0, 0 },
                    Timeout       = Configuration.Information.PreopTimeout
                }
            };
            // The EIp PREOP check uses mask 0x1F, so bit 0x10 must also read as zero: 0x02 passes
            // but 0x12 does not, unlike the 0x0F checks above.
            InitCommands.Add(tempInitCmd);

            // Without the stay-with-PDI flag, the EEPROM goes back with 0x00 for EIp after PREOP
            // is confirmed, and also on EBi. With the flag set, the EEPROM stays assigned after
            // EIp and only the back-transitions above return it.
            if ((Configuration.Information.Eeprom == null) ||
                (Configuration.Information.Eeprom.AssignToPdi == false))
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                        EcTransitionType.EBi,
                    },
                    Comment  = "assign EEPROM back to ECAT",
                    Requires = EcRequiresType.ECycle,
                    Cmd      = EcCommandType.EApwr,
                    Adp      = (ushort)Configuration.Dependency.AutoIncrementAddress,
                    Ado      = Ec.EepromConfig,
                    Data     = new byte[] { 0x00 },
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }

            // (12) enter BOOT if supported
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIb,
                },
                Comment  = "set device state to BOOT",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = phyAddr,
                Ado      = Ec.AlControl,
                Data     = new byte[] { 0x03, 0x00 },
                Cnt      = 1,
                Retries  = initCmdRetries,
                Timeout  = Configuration.Information.PreopTimeout,
            };
            // Device Emulation?
            // If yes, Don't acknowledge the "STATION ALIAS" !!!
            if (Configuration.Information.Eeprom == null || !Configuration.Information.Eeprom.DeviceEmulation)
            {
                tempInitCmd.Data[0] |= 0x10; // Acknowledge Station Alias Adress !!!
            }

            // BOOT request for EIb with PreopTimeout; the value 0x03 becomes 0x13 when the bit is
            // added.
            InitCommands.Add(tempInitCmd);

            // check if we are realy in boot
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIb,
                },
                Comment  = "check device state for BOOT",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFprd,
                Adp      = phyAddr,
                Ado      = Ec.AlStatus,
                Data     = new byte[6],
                Cnt      = 1,
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data          = new byte[] { 0x03, 0, 0, 0, 0, 0 },
                    DataMask      = new byte[] { 0x1F, 0, 0, 0, 0, 0 },
                    Timeout       = Configuration.Information.PreopTimeout
                }
            };
            // BOOT check with mask 0x1F; like the EIp PREOP check, it also requires bit 0x10 to be
            // clear.
            InitCommands.Add(tempInitCmd);

            // Without the vendor patch, the EPs SAFEOP request and check are appended here, after
            // all EIb entries, instead of before the FMMU commands.
            if (!IsOmronSlaveWithChangedInitCmdOrder)
            {
                GenerateInitCmdSetDeviceStateToSafeOp();
            }

            // check if we are really save op
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EOs,
                },
                Comment  = "check device state for SAFEOP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFprd,
                Adp      = phyAddr,
                Ado      = Ec.AlStatus,
                Data     = new byte[6],
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data          = new byte[] { 0x04, 0, 0, 0, 0, 0 },
                    DataMask      = new byte[] { 0x0F, 0, 0, 0, 0, 0 },
                    Timeout       = Configuration.Information.BackToSafeopTimeout
                }
            };
            // EOs SAFEOP check with mask 0x0F and BackToSafeopTimeout, pairing with the EOs
            // request added before the FMMU clear commands.
            InitCommands.Add(tempInitCmd);

            // (15) enter OP
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.ESo,
                },
                Comment  = "set device state to OP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = phyAddr,
                Ado      = Ec.AlControl,
                Data     = new byte[] { 0x08, 0x00 },
                Cnt      = 1,
                Retries  = initCmdRetries,
                Timeout  = Configuration.Information.SafeopOpTimeout
            };
            // OP request for ESo writes 0x08 with SafeopOpTimeout. There is no device-emulation
            // branch here, so the bit is never added.
            InitCommands.Add(tempInitCmd);

            // check if we are really in op
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.ESo,
                },
                Comment  = "check device state for OP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFprd,
                Adp      = phyAddr,
                Ado      = Ec.AlStatus,
                Data     = new byte[6],
                Cnt      = 1,
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data          = new byte[] { 0x08, 0, 0, 0, 0, 0 },
                    DataMask      = new byte[] { 0x1F, 0, 0, 0, 0, 0 },
                    Timeout=Configuration.Information.SafeopOpTimeout
                }
            };
            // The OP check with mask 0x1F is the final ESo entry and closes the list.
            InitCommands.Add(tempInitCmd);
        }

        /// <summary>
        /// Appends one write/read pair for a single revision-number check. The switch only chooses
        /// the comment text, and unknown values return before anything is added. The two hi-word
        /// variants write 0x0D as the third request byte and all others write 0x0C; the word
        /// variants read and compare two bytes instead of four. Apart from the comment, the EqOrG
        /// variants produce the same command bytes as their exact-match counterparts here.
        /// </summary>
        private void GenerateCheckRevisionInitCmds(EcCheckType checkRevisionNo)
        {
            uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            string comment;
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
                // Returning here leaves InitCommands unchanged for any value outside the six
                // listed.
                default:
                    return;
            }

            var tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                },
                Comment  = comment,
                Cmd      = EcCommandType.EApwr,
                Adp      = (ushort)AutoIncrementAddress,
                Ado      = 0x0502,
                Data     = new byte[] { 0x00, 0x01, (checkRevisionNo == EcCheckType.EHwEq || checkRevisionNo == EcCheckType.EHwEqOrG ? (byte)0x0D : (byte)0x0C), 00, 00, 00 },
                Cnt      = 1,
                Retries  = initCmdRetries,
            };
            InitCommands.Add(tempInitCmd);

            // A missing RevisionNo counts as 0, so the expected bytes become all zeros rather than
            // the call failing.
            uint revision = Configuration.Information.RevisionNo ?? default(uint);
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                },
                Comment  = comment,
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EAprd,
                Adp      = (ushort)AutoIncrementAddress,
                Ado      = 0x0508,
                Validate = new EcDependencyValidate()
            };
            // Word checks read two bytes. For revision 0x00020011, a lo-word check expects 11 00;
            // a hi-word check, after the 16-bit shift, expects 02 00.
            if (checkRevisionNo == EcCheckType.ELwEq || checkRevisionNo == EcCheckType.ELwEqOrG || checkRevisionNo == EcCheckType.EHwEq || checkRevisionNo == EcCheckType.EHwEqOrG)
            {
                tempInitCmd.Data = new byte[2];
                ushort val = (ushort)revision;
                if (checkRevisionNo == EcCheckType.EHwEq || checkRevisionNo == EcCheckType.EHwEqOrG)
                {
                    val = (ushort)((uint)revision >> 16);
                }
                tempInitCmd.Validate.Data = new byte[] { (byte)(val >> 00), (byte)(val >> 8) };
            }
            else
            {
                // Full checks read four bytes, so 0x00020011 is expected as 11 00 02 00.
                tempInitCmd.Data = new byte[4];
                tempInitCmd.Validate.Data = new byte[] { (byte)(revision >> 00), (byte)(revision >> 8), (byte)(revision >> 16), (byte)(revision >> 24) };
            }

            // Cnt, Retries and the validation timeout of 100 are set after the branch, so both
            // layouts share them.
            tempInitCmd.Cnt = 1;
            tempInitCmd.Retries = initCmdRetries;
            tempInitCmd.Validate.Timeout = 100;
            InitCommands.Add(tempInitCmd);

            // end device revision number
        }

        /// <summary>
        /// Appends the SAFEOP request and its check for the EPs transition only; the caller decides
        /// where in the list the pair lands. Both commands use SafeopOpTimeout, and the check's
        /// mask 0x1F also requires bit 0x10 to be clear.
        /// </summary>
        private void GenerateInitCmdSetDeviceStateToSafeOp()
        {
            uint phyAddr = Configuration.Settings.PhysAddr;
            uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            // enter OPSAFE
            var tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPs,
                },
                Comment  = "set device state to SAFEOP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp  = phyAddr,
                Ado  = Ec.AlControl,
                Data = new byte[] { 0x04, 0x00 },
                Cnt  = 1,
                Retries = initCmdRetries,
                Timeout = Configuration.Information.SafeopOpTimeout,
            };
            InitCommands.Add(tempInitCmd);

            // check if we are really save op
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPs,
                },
                Comment  = "check device state for SAFEOP",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFprd,
                Adp      = phyAddr,
                Ado      = Ec.AlStatus,
                Data     = new byte[6],
                Cnt      = 1,
                Retries  = initCmdRetries,
                Validate = new EcDependencyValidate()
                {
                    Data     = new byte[] { 0x04, 0, 0, 0, 0, 0 },
                    DataMask = new byte[] { 0x1F, 0, 0, 0, 0, 0 },
                    Timeout  = Configuration.Information.SafeopOpTimeout
                }
            };
            InitCommands.Add(tempInitCmd);
        }

        // helper to generate clear commands instead of passing them from eni
        // clear the process data sync managers
        private void GenerateClearProcessDataSmInitCmd()
        {
            // Scans all sync managers for the index of the first input or output one and for how
            // many such sync managers there are. Nothing is emitted when there are none.
            uint? indexOfFirst = null;
            uint cntInputOutputSms = 0;
            uint smIdx = 0;

            foreach (var curSyncManager in Configuration.Information.SyncManagers)
            {
                if (curSyncManager.Type == EcSyncManagerType.EInputs ||
                    curSyncManager.Type == EcSyncManagerType.EOutputs)
                {
                    if (!indexOfFirst.HasValue)
                    {
                        indexOfFirst = smIdx;
                    }
                    cntInputOutputSms++;
                }

                smIdx++;
            }

            // A single write using DataLength instead of Data clears a block that starts at the
            // first input/output sync manager, eight bytes per counted sync manager. For example,
            // first index 2 with two such sync managers gives Ado 0x0810 and 16 bytes.
            if (cntInputOutputSms > 0)
            {
                uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

                var tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EIp,
                        EcTransitionType.ESp,
                        EcTransitionType.ESi,
                        EcTransitionType.EOp,
                        EcTransitionType.EOi,
                    },
                    Comment = "clear sms",
                    Cmd = EcCommandType.EFpwr,
                    Adp = Configuration.Settings.PhysAddr,
                    Ado = 0x0800u + indexOfFirst.Value * 8u,
                    DataLength = cntInputOutputSms * 8u,
                    Retries = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }
        }

        /// <summary>
        /// Emits the set command for one process-data sync manager, plus a clear on EOs for
        /// non-virtual output sync managers of emulated devices. Virtual sync managers and other
        /// types get no set command. A computed length outside MinSize or MaxSize only raises a
        /// warning; the command is still emitted with the computed length.
        /// </summary>
        private void GenerateInitCmdsProcessDataSm(uint smIdx)
        {
            // The loop that calls this method passes only indices below the list count, so this
            // lookup stays in range.
            var infoSyncManager = Configuration.Information.SyncManagers[(int)smIdx];

            uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            if (Configuration.Information.Eeprom != null
                && Configuration.Information.Eeprom.DeviceEmulation
                && infoSyncManager.Type == EcSyncManagerType.EOutputs
                && infoSyncManager.Virtual != true)
            {
                // Eight zero bytes at this sync manager's register block, for EOs only, added just
                // before the set command for the same index.
                var clrOutputSmInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EOs,
                    },

                    Comment = "clear output sm",
                    Cmd = EcCommandType.EFpwr,
                    Adp = Configuration.Settings.PhysAddr,
                    Ado = 0x0800u + smIdx * 8u,
                    Data = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 },
                    Retries = initCmdRetries,
                };
                InitCommands.Add(clrOutputSmInitCmd);
            }

            if (infoSyncManager.Virtual != true)
            {
                if (infoSyncManager.Type == EcSyncManagerType.EInputs ||
                    infoSyncManager.Type == EcSyncManagerType.EOutputs)
                {
                    var tempInitCmd = new EcDependencyInitCommand();

                    // Input sync managers take the input PDO list; the only other type reaching
                    // here, outputs, takes the output list.
                    var pdoses = infoSyncManager.Type == EcSyncManagerType.EInputs
                        ? Configuration.Settings.InputPdos
                        : Configuration.Settings.OutputPdos;
                    uint bytelen = EcInfoPdo.CalcByteLength(pdoses, smIdx);

                    if (infoSyncManager.MaxSize != null)
                    {
                        if (bytelen > (uint)infoSyncManager.MaxSize)
                        {
                            Configuration.ConfigurationDevice.EniEngine.Notify(EcEniEngineCode.EWrnMaxSyncManagerSize, Configuration.Settings.PhysAddr, smIdx, bytelen, infoSyncManager.MaxSize.Value);
                        }
                    }

                    if (infoSyncManager.MinSize != null)
                    {
                        if (bytelen < infoSyncManager.MinSize.Value)
                        {
                            Configuration.ConfigurationDevice.EniEngine.Notify(EcEniEngineCode.EWrnMinSyncManagerSize, Configuration.Settings.PhysAddr, smIdx, bytelen, infoSyncManager.MinSize.Value);
                        }
                    }

                    int enSmByte;
                    // The enable byte is 1 only when the length is nonzero and at least one PDO is
                    // mapped to this sync manager. An empty sync manager is still written, but
                    // with enable 0.
                    if ((bytelen > 0) && (EcInfoPdo.CountPdoBySm(pdoses, infoSyncManager, smIdx) > 0))
                    {
                        enSmByte = 1;
                    }
                    else
                    {
                        enSmByte = 0;
                    }

                    // Sync managers marked OpOnly are set on ESo; all others are set on EPs.
                    tempInitCmd.Transition = new List<EcTransitionType>
                    {
                        infoSyncManager.OpOnly ? EcTransitionType.ESo : EcTransitionType.EPs,
                    };
                    tempInitCmd.Comment = "set sm " + smIdx + " (" + (infoSyncManager.Type == EcSyncManagerType.EOutputs ? "outputs" : "inputs") + ")";
                    tempInitCmd.Cmd = EcCommandType.EFpwr;
                    tempInitCmd.Adp = Configuration.Settings.PhysAddr;
                    // Each sync manager has an eight-byte register block, so index 3 gives Ado
                    // 0x0818.
                    tempInitCmd.Ado = 0x0800u + smIdx * 8u;
                    // Layout is start address (2 bytes), length (2 bytes), control byte, a zero,
                    // the enable byte and a final zero, all little-endian. A start of 0x1100 with
                    // length 6 begins 00 11 06 00.
                    tempInitCmd.Data = new byte[]
                    {
                        (byte)(infoSyncManager.StartAddress >> 0),
                        (byte)(infoSyncManager.StartAddress >> 8),
                        (byte)(bytelen >> 0),
                        (byte)(bytelen >> 8),
                        infoSyncManager.ControlByte,
                        0,
                        (byte)enSmByte,
                        0
                    };
                    tempInitCmd.Retries = initCmdRetries;
                    tempInitCmd.Cnt = 1;

                    InitCommands.Add(tempInitCmd);
                }
            }
        }

        /// <summary>
        /// Public entry for the mailbox-state FMMU at one index. It adds nothing unless the slave
        /// has a mailbox, the mailbox state mode is not off and this FMMU has the mailbox-state
        /// type. The command is written for EIp and EIb.
        /// </summary>
        public void GenerateInitCmdsMBoxStateFmmu(uint fmmuIdx)
        {
            var app = Configuration.ConfigurationDevice.EniEngine;
            var infoFmmu = Configuration.Information.Fmmus[(int)fmmuIdx];

            // The mailbox state FMMU is only written when the slave has a mailbox and the mailbox
            // state mode is not off.
            if (Mailbox != null && Configuration.Settings.MailboxStateMode != EcMailboxState.EOff)
            {
                // perform mailbox-state mapping
                if (infoFmmu.Type == EcFmmuType.EMboxstate)
                {
                    // The status bit address defaults to 0 when unset and is offset by the
                    // constant 0x48000000 bits. Because stop equals start, the mapping covers a
                    // single bit and bytestatuslen comes out as 1.
                    ulong bitstartstatusread = ((ulong)(Mailbox.Recv.StatusBitAddr ?? 0)) + 0x48000000UL;
                    ulong bitstopstatusread = bitstartstatusread + 1U - 1U;

                    uint bytestatusstarta = (uint)(EcDependencyProcessImage.ByteAlignDown(bitstopstatusread) / 8);
                    uint bytestatusstart = (uint)(EcDependencyProcessImage.ByteAlignDown(bitstartstatusread) / 8);
                    uint bytestatuslen = bytestatusstarta - bytestatusstart + 1;
                    // Bit positions are remainders modulo 8; because the constant is a multiple of
                    // 8, a status bit address of 3 gives 3 for both start and stop bit.
                    uint bitstatusstart = (uint)(bitstartstatusread % 8);
                    uint bitstatusstop = (uint)(bitstopstatusread % 8);

                    // Only the presence of a mailbox-in sync manager is checked. Without one, an
                    // error is reported and no FMMU command is added.
                    if (EcInfoSyncManager.LookupFirstOf(Configuration.Information.SyncManagers, EcSyncManagerType.EMboxIn) == -1)
                    {
                        app.Notify(EcEniEngineCode.EErrMailBoxInSyncMgrNotDef, Configuration.Settings.PhysAddr);
                        return;
                    }
                    // The physical address is fixed at 0x080D, five bytes into the block at 0x0808
                    // that the mailbox-in sync manager command writes.
                    uint inSmAdp = 0x080D;

                    uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

                    // Data layout is logical start byte (4 bytes), byte length (2), start bit,
                    // stop bit, physical address (2), then the fixed bytes 00 01 01 00 00 00.
                    var tempInitCmd = new EcDependencyInitCommand
                    {
                        Transition = new List<EcTransitionType>
                        {
                            EcTransitionType.EIp,
                            EcTransitionType.EIb,
                        },
                        Comment = "set fmmu " + fmmuIdx + " (mailbox state)",
                        Cmd = EcCommandType.EFpwr,
                        Adp = Configuration.Settings.PhysAddr,
                        Ado = Ec.Fmmu0 + fmmuIdx * Ec.FmmuLength,
                        Data = new byte[]
                        {
                            (byte)(bytestatusstart >> 00),
                            (byte)(bytestatusstart >> 8),
                            (byte)(bytestatusstart >> 16),
                            (byte)(bytestatusstart >> 24),
                            (byte)(bytestatuslen >> 00),
                            (byte)(bytestatuslen >> 8),
                            (byte)(bitstatusstart >> 00),
                            (byte)(bitstatusstop >> 00),
                            (byte)(inSmAdp >> 00),
                            (byte)(inSmAdp >> 8),
                            0x00,
                            0x01,
                            0x01,
                            0x00,
                            0x00,
                            0x00,
                        },
                        Retries = initCmdRetries,
                        Cnt = 1,
                    };
                    InitCommands.Add(tempInitCmd);
                }
            }
        }

        /// <summary>
        /// Emits the set command for one input or output FMMU, written for EPs; other FMMU types
        /// return at once. The sync manager comes from the FMMU's own Sm index when one is given,
        /// otherwise from the FMMU's position among FMMUs of the same type. If ProcessImage has no
        /// sync unit for it, the command is still emitted with zero addresses, zero lengths and a
        /// zero sync-manager byte.
        /// </summary>
        private void GenerateInitCmdsProcessDataFmmu(uint fmmuIdx)
        {
            var app = Configuration.ConfigurationDevice.EniEngine;
            var pi  = ProcessImage;
            var infoFmmu = Configuration.Information.Fmmus[(int)fmmuIdx];

            if (infoFmmu.Type != EcFmmuType.EOutputs && infoFmmu.Type != EcFmmuType.EInputs)
            {
                return;
            }

            // Output FMMUs pair with output sync managers; the only other type reaching here,
            // inputs, pairs with input sync managers.
            EcSyncManagerType smType = (EcSyncManagerType)(infoFmmu.Type == EcFmmuType.EOutputs ? EcSyncManagerType.EOutputs : EcSyncManagerType.EInputs);

            var fmmuAssignedSmIndices = new List<int>();
            int smIdx = -1;
            // An explicit Sm index past the end of the sync manager list reports an error and adds
            // nothing. An index in range is used directly.
            if (infoFmmu.Sm != null)
            {
                if (infoFmmu.Sm >= Configuration.Information.SyncManagers.Count)
                {
                    app.Notify(EcEniEngineCode.EErrSyncMgrIdxOfFmmuIsOutOfBounds, Configuration.Settings.PhysAddr);
                    return;
                }

                smIdx = (int)infoFmmu.Sm.Value;
                fmmuAssignedSmIndices.Add(smIdx);
            }
            else
            {
                // Without an explicit index, the nth FMMU of a type pairs with the nth sync
                // manager of the matching type, and all sync managers of that type are kept for
                // the length calculation. For example, with output FMMUs at 0 and 2 and a single
                // output sync manager at index 2, FMMU 0 gets sync manager 2 and FMMU 2 gets none.
                var allfmmusOfSameType = Configuration.Information.Fmmus.Where(curFmmu => curFmmu.Type == infoFmmu.Type).ToList();
                var allSmsOfSameType = Configuration.Information.SyncManagers.Where(curSm => curSm.Type == smType).ToList();

                fmmuAssignedSmIndices.AddRange(allSmsOfSameType.Select(s => Configuration.Information.SyncManagers.IndexOf(s)));

                int fmmuIdxOfSameType = allfmmusOfSameType.IndexOf(infoFmmu);

                if (fmmuIdxOfSameType < allSmsOfSameType.Count)
                {
                    smIdx = Configuration.Information.SyncManagers.IndexOf(allSmsOfSameType[fmmuIdxOfSameType]);
                }

                // When no pairing exists, an error is reported, but generation continues with
                // smIdx -1 and no sync manager.
                if (smIdx == -1)
                {
                    if (infoFmmu.Type == EcFmmuType.EOutputs)
                    {
                        app.Notify(EcEniEngineCode.EErrNoOutputSyncMgrDefined, Configuration.Settings.PhysAddr);
                    }
                    else
                    {
                        app.Notify(EcEniEngineCode.EErrNoInputSyncMgrDefined, Configuration.Settings.PhysAddr);
                    }
                }
            }

            var infoSyncManager = smIdx == -1 ? null : Configuration.Information.SyncManagers[smIdx];

            var tempInitCmd = new EcDependencyInitCommand();

            // The FMMU type byte is 1 for inputs and 2 for outputs.
            int enFmmuByte = (infoFmmu.Type == EcFmmuType.EInputs ? 1 : 2);
            int enSmByte = 0; // also used for error reports

            // local variables needed for setting the fmmu values
            uint lbitstartread = 0;
            uint lbitstopread = 0;
            uint lbytestartread = 0;
            uint lbytelenread = 0;

            EcDependencySyncUnit syncUnit = null;

            // A found sync unit sets the sync-manager byte to 1 and supplies the logical area.
            // Without one, all four values above stay 0.
            if ((syncUnit = pi.LookupSyncUnit(Configuration.Settings.PhysAddr, smIdx)) != null)
            {
                enSmByte = 1;

                uint bloff = syncUnit.CalcBitOffsetBySm(smType, smIdx);
                // With an explicit Sm, the length covers that sync manager alone; otherwise it
                // covers every sync manager of the type collected above.
                uint bllen = syncUnit.CalcBitLenBySmList(fmmuAssignedSmIndices);

                // Addresses here are in bits. A sync unit starting at bit 8000 with offset 4 and
                // length 12 gives start bit 8004 and stop bit 8015, so the start and stop bits
                // written are 4 and 7.
                ulong processdatastart = syncUnit.SyncUnitPair.LogicalAddress.StartAddress + bloff;
                ulong processdatastop = processdatastart + bllen - 1;

                uint bytestart = (uint)(EcDependencyProcessImage.ByteAlignDown(processdatastop) / 8);

                lbitstartread = (uint)(processdatastart % 8);
                lbitstopread = (uint)(processdatastop % 8);
                lbytestartread = (uint)(EcDependencyProcessImage.ByteAlignDown(processdatastart) / 8);
                // The byte length is inclusive: equal start and end bytes give 1, and adjacent
                // ones give 2.
                lbytelenread = bytestart - lbytestartread + 1;
            }

            // now use the data we collected to set the fmmu!

            uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;
            tempInitCmd.Transition = new List<EcTransitionType>
            {
                EcTransitionType.EPs,
            };
            tempInitCmd.Comment = "set fmmu " + fmmuIdx + " (" + (infoFmmu.Type == EcFmmuType.EOutputs ? "outputs" : "inputs") + ")";
            tempInitCmd.Cmd = EcCommandType.EFpwr;
            tempInitCmd.Adp = Configuration.Settings.PhysAddr;
            tempInitCmd.Ado = Ec.Fmmu0 + fmmuIdx * Ec.FmmuLength;
            // Same sixteen-byte layout as the mailbox-state FMMU: logical start byte, byte length,
            // start and stop bit, and the sync manager start address as physical address. These
            // are followed by a zero, the type byte, the enable byte and three zeros.
            tempInitCmd.Data = new byte[]
            {
                (byte)(lbytestartread >> 00),
                (byte)(lbytestartread >> 8),
                (byte)(lbytestartread >> 16),
                (byte)(lbytestartread >> 24),
                (byte)lbytelenread,
                (byte)(lbytelenread >> 8),
                (byte)lbitstartread,
                (byte)lbitstopread,
                (byte)(infoSyncManager == null ? 0 : infoSyncManager.StartAddress),
                (byte)(infoSyncManager == null ? 0 : (infoSyncManager.StartAddress >> 8)),
                0,
                (byte)(enFmmuByte),
                (byte)(enSmByte),
                0,
                0,
                0
            };
            tempInitCmd.Retries = initCmdRetries;
            tempInitCmd.Cnt = 1;
            InitCommands.Add(tempInitCmd);

            // end generating init command for actual fmmu
        }

        /// <summary>
        /// Appends a clear for every FMMU in the information block, without the limit of eight used
        /// by the set loop. Each FMMU gets sixteen zero bytes at its register block.
        /// </summary>
        private void GenerateClearFmmuInitCmds()
        {
            uint fmmuIdx = 0;

            uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            foreach (var curFmmu in Configuration.Information.Fmmus)
            {
                var tempInitCmd = new EcDependencyInitCommand();

                // Mailbox-state FMMUs are cleared on EPi, EBi, ESi and EOi; all other FMMUs on
                // ESp, ESi, EOp and EOi.
                if (curFmmu.Type == EcFmmuType.EMboxstate)
                    tempInitCmd.Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EPi, 
                        EcTransitionType.EBi, 
                        EcTransitionType.ESi, 
                        EcTransitionType.EOi, 
                    };
                else
                    tempInitCmd.Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.ESp, 
                        EcTransitionType.ESi, 
                        EcTransitionType.EOp, 
                        EcTransitionType.EOi,
                    };
                tempInitCmd.Comment = "clear fmmu " + fmmuIdx;
                tempInitCmd.Cmd = EcCommandType.EFpwr;
                tempInitCmd.Adp = Configuration.Settings.PhysAddr;
                // fmmuIdx counts in list order, so the nth FMMU is cleared at Ec.Fmmu0 plus n
                // times Ec.FmmuLength.
                tempInitCmd.Ado = Ec.Fmmu0 + fmmuIdx * Ec.FmmuLength;
                tempInitCmd.Data = new byte[]{
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                };
                tempInitCmd.Retries = initCmdRetries;
                InitCommands.Add(tempInitCmd);

                ++fmmuIdx;
            }
        }

        // perform all necessary init commands according to controller application manual
        private void GenerateInitCmdsProcessDataSm()
        {
            // maximum 8 possible
            for (uint i = 0; i < 8; ++i)
            {
                // Only the first eight sync managers are considered; a ninth or later one gets no
                // set command from this loop.
                if (i < Configuration.Information.SyncManagers.Count)
                {
                    GenerateInitCmdsProcessDataSm(i);
                }
            }
        }

        /// <summary>
        /// Walks at most the first eight FMMUs and offers each to the mailbox-state helper and the
        /// process-data helper. Each helper ignores FMMUs of the other type.
        /// </summary>
        private void GenerateInitCmdsProcessDataFmmu()
        {
            // maximum 8 possible
            for (uint i = 0; i < 8; ++i)
            {
                if (i < Configuration.Information.Fmmus.Count)
                {
                    GenerateInitCmdsMBoxStateFmmu(i);
                    GenerateInitCmdsProcessDataFmmu(i);

                    // Omron fix
                    // detect Omron slave; read an SM status byte
                    // to activate the "watchdog" by the EtherCAT master
                    if (i == 0 && IsOmronSlaveWithCheckSmStatusInitCmd)
                    {
                        // Under the vendor patch, one extra EPs read of 0x081D is added right
                        // after FMMU 0. That address is five bytes into the block 0x0800 + 3 × 8 =
                        // 0x0818, and the read expects bit 0x08 set under mask 0x08, with a
                        // validation timeout of 1000.
                        uint phyAddr = Configuration.Settings.PhysAddr;
                        uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

                        var tempInitCmd = new EcDependencyInitCommand
                        {
                            Transition = new List<EcTransitionType>
                            {
                                EcTransitionType.EPs,
                            },
                            Comment = "check sm status",
                            Requires = EcRequiresType.ECycle,
                            Cmd = EcCommandType.EFprd,
                            Adp = phyAddr,
                            Ado = 0x081D,
                            Data = new byte[1],
                            Cnt = 1,
                            Retries = initCmdRetries,
                            Validate = new EcDependencyValidate
                            {
                                Data = new byte[] { 0x08 },
                                DataMask = new byte[] { 0x08 },
                                Timeout = 1000,
                            },
                        };
                        InitCommands.Add(tempInitCmd);
                    }
                }
            }
        }

        /// <summary>
        /// Configures the two mailbox sync managers. Whenever either mailbox type exists,
        /// mailbox-out must sit at index 0 and mailbox-in at index 1; otherwise an error is
        /// reported and nothing is added. Slaves with neither type get nothing. Both sync managers
        /// are cleared first, then set for EIp, and also for EIb unless the EEPROM holds bootstrap
        /// data; in that case EIb receives separate bootstrap settings.
        /// </summary>
        private void GenerateMailboxSmInitCmd()
        {
            var app = Configuration.ConfigurationDevice.EniEngine;
            uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            // set sync managers (Mailbox out mailbox)
            uint? outMboxIdx = null;
            uint? inMboxIdx = null;
            uint smIdx = 0;

            EcInfoEeprom eeprom = Configuration.Information.Eeprom;

            // Bootstrap mode depends only on the BootStrap array being non-null.
            bool isBootStrapMode = eeprom == null ? false : eeprom.BootStrap != null;

            // The loop keeps the last index of each mailbox type, so a duplicate mailbox sync
            // manager moves the stored index and fails the check below.
            foreach (var curSyncManager in Configuration.Information.SyncManagers)
            {
                if (curSyncManager.Type == EcSyncManagerType.EMboxOut)
                {
                    outMboxIdx = smIdx;
                }
                else if (curSyncManager.Type == EcSyncManagerType.EMboxIn)
                {
                    inMboxIdx = smIdx;
                }
                smIdx++;
            }

            // For example, mailbox-out at 0 with mailbox-in at 2 fails here. Neither type present
            // passes this test and is caught by the null check that follows.
            if ((null != outMboxIdx || null != inMboxIdx) && !(outMboxIdx == 0 && inMboxIdx == 1))
            {
                app.Notify(EcEniEngineCode.EErrInvalidSyncMgrConfig, Configuration.Settings.PhysAddr);
                return;
            }
            if (outMboxIdx == null)
                return;

            // The sixteen zero bytes at 0x0800 span the blocks of sync managers 0 and 1, for EIp,
            // EIb, EPi, ESi and EOi, addressed by phyAddr.
            var tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EIb,
                    EcTransitionType.EPi,
                    EcTransitionType.ESi,
                    EcTransitionType.EOi,
                },
                Comment = "clear sm 0/1 (mailbox out/in)",
                Cmd = EcCommandType.EFpwr,
                Adp = Configuration.Settings.PhysAddr,
                Ado = 0x0800,
                Data = new byte[]
                {
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                },
                Retries = initCmdRetries,
            };
            InitCommands.Add(tempInitCmd);

            // EIb gets a second clear, addressed by position through AutoIncrementAddress instead
            // of by phyAddr.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EBi,
                },
                Comment = "clear sm 0/1 (mailbox out/in)",
                Cmd = EcCommandType.EApwr,
                Adp = (ushort)AutoIncrementAddress,
                Ado = 0x0800,
                Data = new byte[]
                {
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                    0x00,
                },
                Retries = initCmdRetries,
            };
            InitCommands.Add(tempInitCmd);

            // generate out
            var outInfoSM = Configuration.Information.SyncManagers[0];
            // Mailbox sizes come from the settings, then fall back to the sync manager's default
            // size, then to 0.
            uint mboxOutSize = Configuration.Settings.MailBoxOutputSize ?? outInfoSM.DefaultSize ?? 0;
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                },
                Comment = "set sm 0 (mailbox out)",
                Cmd = EcCommandType.EFpwr,
                Adp = Configuration.Settings.PhysAddr,
                Ado = 0x0800,
                Data = new byte[]
                {
                    (byte)(outInfoSM.StartAddress >> 0),
                    (byte)(outInfoSM.StartAddress >> 8),
                    (byte)(mboxOutSize >> 0),
                    (byte)(mboxOutSize >> 8),
                    outInfoSM.ControlByte,
                    0x00,
                    (byte)(((outInfoSM.Enable == false) ? 0 : 1)),
                    0x00,
                },
                Cnt = 1,
                Retries = initCmdRetries,
            };
            // Without bootstrap data, the normal mailbox settings also serve EIb.
            if (!isBootStrapMode)
                tempInitCmd.Transition.Add(EcTransitionType.EIb);

            InitCommands.Add(tempInitCmd);

            // generate in (sm1)
            var inInfoSM = Configuration.Information.SyncManagers[1];
            uint mboxIn_Adr = inInfoSM.StartAddress;
            // Mailbox-in is moved only when an output size is set, that size differs from the in
            // sync manager's default size, and the out area would reach past the in start. For
            // example, out at 0x1000 with size 0x200 and in at 0x1100 moves the in start to
            // 0x1200.
            if (Configuration.Settings.MailBoxOutputSize.HasValue
                && Configuration.Settings.MailBoxOutputSize != (inInfoSM.DefaultSize ?? 0)
                && ((mboxOutSize + outInfoSM.StartAddress) > inInfoSM.StartAddress))
            {
                mboxIn_Adr = mboxOutSize + outInfoSM.StartAddress;
            }

            // The in size is taken from the settings or defaults independently of any move of the
            // in start address.
            uint mboxInSize = Configuration.Settings.MailBoxInputSize ?? inInfoSM.DefaultSize ?? 0;
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                },
                // set sm  1 (Mailbox in)
                Comment = "set sm 1 (mailbox in)",
                Cmd = EcCommandType.EFpwr,
                Adp = Configuration.Settings.PhysAddr,
                Ado = 0x0808,
                Data = new byte[]
                {
                    (byte)(mboxIn_Adr >> 0),
                    (byte)(mboxIn_Adr >> 8),
                    (byte)(mboxInSize >> 0),
                    (byte)(mboxInSize >> 8),
                    inInfoSM.ControlByte,
                    0x00,
                    (byte)(((inInfoSM.Enable == false) ? 0 : 1)),
                    0x00,
                },
                Cnt = 1,
                Retries = initCmdRetries,
            };
            if (!isBootStrapMode)
                tempInitCmd.Transition.Add(EcTransitionType.EIb);

            InitCommands.Add(tempInitCmd);

            // The rest runs only in bootstrap mode and adds EIb-only settings taken from the
            // BootStrap bytes.
            if (!isBootStrapMode)
                return;

            // boot strap data
            outInfoSM = Configuration.Information.SyncManagers[0];
            // Indexing up to BootStrap[7] throws if the array has fewer than eight entries.
            tempInitCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIb,
                },
                Comment = "set sm 0 (bootstrap out)",
                Cmd = EcCommandType.EFpwr,
                Adp = Configuration.Settings.PhysAddr,
                Ado = 0x0800,
                Data = new byte[]
                {
                    eeprom.BootStrap[0], //outstart lo
                    eeprom.BootStrap[1], //outstart hi
                    eeprom.BootStrap[2], //outlen  lo
                    eeprom.BootStrap[3], //outlen  hi
                    outInfoSM.ControlByte, //control byte
                    0x00, //'Status byte (driver)
                    (byte)(((outInfoSM.Enable == false) ? 0 : 1)),
                    0x00,
                },
                Cnt = 1,
                Retries = initCmdRetries,
            };
            InitCommands.Add(tempInitCmd);

            // generate in
            inInfoSM = Configuration.Information.SyncManagers[1];
            tempInitCmd = new EcDependencyInitCommand()
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIb,
                },
                Comment = "set sm 1 (bootstrap in)",
                Cmd = EcCommandType.EFpwr,
                Adp = Configuration.Settings.PhysAddr,
                Ado = 0x0808,
                Data = new byte[]
                {
                    eeprom.BootStrap[4], //instart lo
                    eeprom.BootStrap[5], //instart hi
                    eeprom.BootStrap[6], //inlen  lo
                    eeprom.BootStrap[7], //inlen  hi
                    inInfoSM.ControlByte, //control byte	
                    0x00, //'Status byte (driver)
                    (byte)(((inInfoSM.Enable == false) ? 0 : 1)),
                    0x00,
                },
                Cnt = 1,
                Retries = initCmdRetries,
            };
            InitCommands.Add(tempInitCmd);
        }

        /// <summary>
        /// Adds the DC setup for EPs: cycle times, start time, activation, and a latch
        /// configuration that depends on the latch settings. It finishes with an activation clear
        /// for EIp and EPp. The guard and the times come from Configuration.Dependency.Dc, while
        /// the activation and latch values come from Configuration.Information.Dc.
        /// </summary>
        private void GenerateDcInitCmds()
        {
            EcDependencyDc depdc = Configuration.Dependency.Dc;
            uint initCmdRetries = Configuration.ConfigurationDevice.Settings.InitCmdsRetries;

            if (depdc == null ||
                !depdc.DcEnabled() ||
                depdc.TimeLoopControlOnlyEnabled())
            {
                return;
            }

            // Both cycle times go into one eight-byte write: CycleTime0 in the first four bytes
            // and CycleTime1 in the next four, little-endian.
            var tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPs,
                },
                Comment  = "set DC cycle time",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = Configuration.Settings.PhysAddr,
                Ado      = Ec.DcSyncCycleTime,
                Data     = new byte[] {
                                    (byte)(depdc.CycleTime0 >> 00),
                                    (byte)(depdc.CycleTime0 >> 8),
                                    (byte)(depdc.CycleTime0 >> 16),
                                    (byte)(depdc.CycleTime0 >> 24),
                                    (byte)(depdc.CycleTime1 >> 00),
                                    (byte)(depdc.CycleTime1 >> 8),
                                    (byte)(depdc.CycleTime1 >> 16),
                                    (byte)(depdc.CycleTime1 >> 24)
                               },
                Retries  = initCmdRetries,
                Cnt      = 1,
            };
            InitCommands.Add(tempInitCmd);

            // calc start time
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPs,
                },
                Comment  = "set DC start time",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = Configuration.Settings.PhysAddr,
                Ado      = Ec.DcSyncStartTime,
                Data     = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 },
            };
            // The start value is ShiftTime, plus _CycleTime0 when _CycleTime1 is larger. For
            // example, shift 1000 with cycle times 500000 and 1000000 gives 501000.
            int value = depdc.ShiftTime;

            if (depdc._CycleTime1 > depdc._CycleTime0)
            {
                value += (int)depdc._CycleTime0;
            }

            // A negative value first fills all eight bytes with 0xFF, so the four low bytes
            // written next form a 64-bit two's-complement value; -1000 gives 18 FC FF FF FF FF FF
            // FF.
            if (value < 0)
            {
                for (int i = 0; i < tempInitCmd.Data.Length; i++)
                {
                    tempInitCmd.Data[i] = 0xFF;
                }
            }

            // Only the low 32 bits come from value; for non-negative values the upper four bytes
            // stay 0.
            tempInitCmd.Data[0] = (byte)(value >> 00);
            tempInitCmd.Data[1] = (byte)(value >> 8);
            tempInitCmd.Data[2] = (byte)(value >> 16);
            tempInitCmd.Data[3] = (byte)(value >> 24);

            tempInitCmd.Retries = initCmdRetries;
            tempInitCmd.Cnt     = 1;
            InitCommands.Add(tempInitCmd);

            // The activation writes two bytes to 0x0980: the selected mode's RegLatch value first,
            // then RegSyncControl.
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EPs,
                },
                Comment  = "set DC activation",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = Configuration.Settings.PhysAddr,
                Ado      = 0x0980,
                Data     = new byte[] {
                                    (byte)Configuration.Information.Dc.SelectedOpMode.RegLatch,
                                    (byte)Configuration.Information.Dc.SelectedOpMode.RegSyncControl
                               },
                Retries  = initCmdRetries,
                Cnt      = 1,
            };
            InitCommands.Add(tempInitCmd);

            // generate the cfg latch, if latch used  and defined
            if (!Configuration.Information.Dc.SelectedOpMode.Latch0Enabled
                &&
                !Configuration.Information.Dc.SelectedOpMode.Latch1Enabled)
            {
                // With neither latch enabled, two zero bytes go to Ec.SyncLatch0Config. With only
                // latch 1 enabled, a single zero byte is written; with latch 0 enabled, no latch
                // command is added at all.
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EPs,
                    },
                    Comment  = "set DC latch cfg",
                    Requires = EcRequiresType.ECycle,
                    Cmd      = EcCommandType.EFpwr,
                    Adp      = Configuration.Settings.PhysAddr,
                    Ado      = Ec.SyncLatch0Config,
                    Data     = new byte[] { 0x00, 0x00 },
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }
            else if (!Configuration.Information.Dc.SelectedOpMode.Latch0Enabled
                     && Configuration.Information.Dc.SelectedOpMode.Latch1Enabled)
            {
                tempInitCmd = new EcDependencyInitCommand
                {
                    Transition = new List<EcTransitionType>
                    {
                        EcTransitionType.EPs,
                    },
                    Comment  = "set DC latch0 cfg",
                    Requires = EcRequiresType.ECycle,
                    Cmd      = EcCommandType.EFpwr,
                    Adp      = Configuration.Settings.PhysAddr,
                    Ado      = Ec.SyncLatch0Config,
                    Data     = new byte[] { 0x00 },
                    Cnt      = 1,
                    Retries  = initCmdRetries,
                };
                InitCommands.Add(tempInitCmd);
            }

            // release DC sync actavation
            tempInitCmd = new EcDependencyInitCommand
            {
                Transition = new List<EcTransitionType>
                {
                    EcTransitionType.EIp,
                    EcTransitionType.EPp,
                },
                Comment  = "clear DC activation",
                Requires = EcRequiresType.ECycle,
                Cmd      = EcCommandType.EFpwr,
                Adp      = Configuration.Settings.PhysAddr,
                Ado      = 0x0980,
                Data     = new byte[2],
                Retries  = initCmdRetries,
            };
            // The activation clear for EIp and EPp is appended last, after all EPs setup commands.
            InitCommands.Add(tempInitCmd);
        }
        #endregion // For "Configuration" property

        #region For "Dependency" property

        /// <summary>
        /// Gets the configuration of the slave.
        /// </summary>
        /// <value>The configuration of the slave.</value>
        public EcConfigSlave Configuration
        {
            // Set in the constructor; every generation method dereferences it without a null
            // check.
            get;
            set;
        }

        #endregion // For "Dependency" property

        #region For "ProcessImage" property

        /// <summary>
        /// Gets and sets the reference to the process image of the slave.
        /// </summary>
        /// <value>The reference to the process image of the slave.</value>
        public EcDependencyProcessImage ProcessImage
        {
            // Must be set before UpdateWithPdi, because the layout and FMMU helpers look up sync
            // units in it.
            get;
            set;
        }

        #endregion // For "ProcessImage" property

        #region For "AutoIncrementAddress" property

        /// <summary>
        /// Gets and sets the auto increment address for the slave.
        /// </summary>
        /// <value>The auto increment address for the slave.</value>
        public int AutoIncrementAddress
        {
            // Stored as int but cast to ushort for the Adp of position-addressed commands and for
            // the XML, so -1 becomes 65535.
            get;
            set;
        }

        #endregion // For "AutoIncrementAddress" property

        #region For "ProcessData" property

        /// <summary>
        /// Gets and sets the reference to the process data of the slave.
        /// </summary>
        /// <value>The reference to the process data of the slave.</value>
        public EcDependencyProcessData ProcessData
        {
            get;
            set;
        }

        #endregion // For "ProcessData" property

        #region For "Mailbox" property

        /// <summary>
        /// Gets and sets the reference to the mailbox of the slave.
        /// </summary>
        /// <value>The reference to the mailbox of the slave.</value>
        public EcDependencyMailbox Mailbox
        {
            // Set or cleared by UpdateNoPdi; the mailbox-state FMMU command is generated only
            // while it is non-null.
            get;
            set;
        }

        #endregion // For "Mailbox" property

        #region For "InitCommands" collection

        /// <summary>
        /// Gets the list with the references to the commands for initialization.
        /// </summary>
        /// <value>The list with the references to the commands for initialization.</value>
        public List<EcDependencyInitCommand> InitCommands
        {
            // Its contents are replaced on each GenerateInitCommands call, and GenerateXml writes
            // the entries in list order.
            get;
            set;
        }

        #endregion // For "InitCommands" collection

        #region For "AliasList"

        /// <summary>
        /// Gets the list with the names of the variables to build the alias names.
        /// </summary>
        /// <value>The list with the names of the variables to build the alias names.</value>
        public List<EcDependencyVariableAlias> AliasList
        {
            get;
            set;
        }

        #endregion // For "AliasList"

        #region For "HotConnect" property

        /// <summary>
        /// Gets and sets the reference to the hot connect settings.
        /// </summary>
        /// <value>The reference to the hot connect settings.</value>
        public EcDependencyHotConnect HotConnect
        {
            // Created by UpdateNoPdi only for group members that have hot-connect group settings;
            // otherwise it is null.
            get;
            set;
        }

        #endregion // For "HotConnect" property

        #region For "Dc" property

        /// <summary>
        /// Gets and sets the reference to distributed clock settings.
        /// </summary>
        /// <value>The reference to distributed clock settings.</value>
        public EcDependencyDc Dc
        {
            // Set by UpdateNoPdi when the information block has DC data;
            // DcOperationModeDependentPdos and GenerateXml read it.
            get;
            set;
        }

        #endregion // For "Dc" property

        #region For "ModularDeviceConfig" property

        /// <summary>
        /// Gets and sets the reference to the modular device config settings.
        /// </summary>
        /// <value>The reference to the modular device config settings.</value>
        public EcDependencyMdp ModularDeviceConfig
        {
            // Kept only while the MDP feature is enabled; UpdateNoPdi clears it otherwise.
            get;
            set;
        }

        #endregion // For "ModularDeviceConfig" property

        #region For "DcOperationModeDependentPdos" property

        /// <summary>
        /// True only when the slave supports DC, Dc exists, and Dc lists at least one input or
        /// output PDO; a null list counts the same as an empty one.
        /// </summary>
        public bool DcOperationModeDependentPdos
        {
            get
            {
                if (!Configuration.Information.DcSupported)
                {
                    return false;
                }

                if (Dc == null)
                {
                    return false;
                }

                return (Dc.InputPdos != null && Dc.InputPdos.Count > 0)
                    || (Dc.OutputPdos != null && Dc.OutputPdos.Count > 0);
            }
        }

        #endregion // For "DcOperationModeDependentPdos" property

        #region For "GroupNo" property

        public uint GroupNo
        {
            get;
            set;
        }

        #endregion // For "GroupNo" property

        #region For "GroupInfo" property

        public EcSyncUnitGroup GroupInfo
        {
            get;
            set;
        }

        #endregion // For "GroupInfo" property

        #region For "ActualVoltageUs" property

        public double ActualVoltageUs
        {
            get;
            set;
        }

        #endregion // For "ActualVoltageUs" property

        #region For "ActualVoltageUp" property

        public double ActualVoltageUp
        {
            get;
            set;
        }

        #endregion // For "ActualVoltageUp" property

        #region For "ActualCurrentUs" property

        public double ActualCurrentUs
        {
            get;
            set;
        }

        #endregion // For "ActualCurrentUs" property

        #region For "DisplayCurrentUs" property

        public double DisplayCurrentUs
        {
            get;
            set;
        }

        #endregion // For "DisplayCurrentUs" property

        #region For "ActualCurrentUp" property

        public double ActualCurrentUp
        {
            get;
            set;
        }

        #endregion // For "ActualCurrentUp" property

        #region For "DisplayCurrentUp" property

        public double DisplayCurrentUp
        {
            get;
            set;
        }

        #endregion // For "DisplayCurrentUp" property

        #region For "DepPatchSlave" property

        /// <summary>
        /// Created in the constructor with this instance and updated as the last step of
        /// UpdateWithPdi, after InitCommands has been rebuilt.
        /// </summary>
        public EcDependencyPatchSlave DepPatchSlave { get; private set; }

        #endregion // For "DepPatchSlave" property

        /// <summary>
        /// Vendor-specific switch: true when the engine-wide patch default is on and the vendor id
        /// equals the vendor constant in Ec. It moves the EPs SAFEOP pair ahead of the FMMU
        /// commands.
        /// </summary>
        private bool IsOmronSlaveWithChangedInitCmdOrder
        {
            get { return EcEniEngineDefaults.EnableOmronSlavesPatch && Configuration.Id.VendorId == Ec.Omron; }
        }

        /// <summary>
        /// Narrower vendor check that also needs the first input sync manager's control byte to
        /// have bit 0x02 set: 0x20 fails and 0x22 passes. It drives the extra status read after
        /// FMMU 0.
        /// </summary>
        private bool IsOmronSlaveWithCheckSmStatusInitCmd
        {
            get
            {
                if (!EcEniEngineDefaults.EnableOmronSlavesPatch || Configuration.Id.VendorId != Ec.Omron)
                {
                    return false;
                }

                var infoSyncManager = Configuration.Information.SyncManagers.FirstOrDefault(s => s.Type == EcSyncManagerType.EInputs);
                return infoSyncManager != null && (infoSyncManager.ControlByte & 0x02) != 0;
            }
        }

        #region For "UpdateNoPdi" method

        /// <summary>
        /// First update phase, independent of the process image. Each helper is created when first
        /// needed, kept and refreshed on later calls, and set back to null once its precondition no
        /// longer holds.
        /// </summary>
        public void UpdateNoPdi()
        {
            // MDP must be calculated before DC, because of modular I/O modules processing shift time and the master do not
            if (!Configuration.Settings.IsMdpFeatureDisabled())
            {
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

            if (Configuration.Information.Dc != null)
            {
                if (Dc == null)
                {
                    Dc = new EcDependencyDc(Configuration.Information.Dc);
                }

                Dc.Update();
            }
            else
            {
                Dc = null;
            }

            if (Configuration.Information.MailboxSupported)
            {
                // Mailboxsupported is already in fact: supports mailbox and has sync managers for in and out
                if (Mailbox == null)
                {
                    Mailbox = new EcDependencyMailbox(Configuration.Information.Mailbox);
                }
                Mailbox.Update();
            }
            else
            {
                Mailbox = null;
            }

            // Determine hot connect settings
            if (Configuration.Settings.GroupSettings.GroupMemberCnt > 0
                && Configuration.Settings.GroupSettings.HotConnectGroupSettings != null)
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

        #endregion // For "UpdateNoPdi" method

        #region For "UpdateWithPdi()" method

        /// <summary>
        /// Second update phase. It needs ProcessImage and expects UpdateNoPdi to have run first,
        /// since init command generation reads Mailbox.
        /// </summary>
        public void UpdateWithPdi()
        {
            // Everything below dereferences ProcessImage, so the method returns early when the
            // assertion helper returns true for this check.
            if (DraneZa.Logger.InternalError.AssertArgument(
                ProcessImage != null,
                "EcDependencySlave.UpdateWithPdi: ProcessImage is null."))
            {
                return;
            }

            // Order matters here: the process data layouts come first, then the alias offsets,
            // then InitCommands, and the patch helper last.
            GenerateProcessData();

            // generate the process data layout
            EcDependencyVariableAlias.GenerateAliasOffsets(this);

            GenerateInitCommands();

            DepPatchSlave.Update();
        }

        #endregion // For "UpdateWithPdi()" method

        #region For "Helper-Methods for UpdateWithPdi()"

        // helper to get process data layout for an direction
        private List<EcDependencyProcessDataLayout> GenerateProcessData(EcSyncManagerType direction)
        {
            // Builds the layout for one direction, with one entry per sync manager of that type
            // that has a sync unit in ProcessImage. Sync managers sharing a sync unit are laid out
            // back to back: with unit offset 100 and two 16-bit sync managers, the entries start
            // at bits 100 and 116.
            var depPdLayout = new List<EcDependencyProcessDataLayout>();
            var unitOffsets = new Dictionary<EcDependencySyncUnit, uint>();

            for (int i = 0; i < Configuration.Information.SyncManagers.Count; i++)
            {
                if (Configuration.Information.SyncManagers[i].Type == direction)
                {
                    var depSU = ProcessImage.LookupSyncUnit(Configuration.Settings.PhysAddr, i);
                    if (depSU != null)
                    {
                        // The BitStart set here is overwritten below by the running offset for its
                        // unit.
                        var depPDL = new EcDependencyProcessDataLayout { BitStart = depSU.Offset };

                        // Check whether a free bit offset exists for the actual sync unit.
                        if (!unitOffsets.ContainsKey(depSU))
                        {
                            unitOffsets.Add(depSU, depSU.Offset);
                        }

                        depPDL.BitStart = unitOffsets[depSU];
                        depPDL.BitLength = depSU.CalcBitLenBySm(i);
                        unitOffsets[depSU] += depPDL.BitLength;

                        depPdLayout.Add(depPDL);
                    }
                }
            }

            return depPdLayout;
        }

        // helper to get process data layout from master process image
        private void GenerateProcessData()
        {
            // ProcessData is refreshed before its layouts are replaced: outputs become the send
            // layout and inputs the receive layout.
            ProcessData.Update();
            ProcessData.SendLayout = GenerateProcessData(EcSyncManagerType.EOutputs);
            ProcessData.RecvLayout = GenerateProcessData(EcSyncManagerType.EInputs);
        }
        #endregion // For "Helper-Methods for UpdateWithPdi()"

        #region For "UpdateWithPdi()" method

        /// <summary>
        /// Writes the Info element. Invisible slaves omit the physical and auto-increment
        /// addresses, the physics entry and the address in the comment.
        /// </summary>
        private void GenerateSlaveInfoXml(XmlWriter writer)
        {
            writer.WriteStartElement("Info");
            if (!Configuration.Information.Invisible)
            {
                // PhysAddr is zero-padded to four digits, so name Axis with address 5 gives the
                // comment 'Axis (0005)'.
                writer.WriteComment(string.Format("{0} ({1:D4})", Configuration.Settings.CustomName, Configuration.Settings.PhysAddr));
            }
            else
            {
                writer.WriteComment(string.Format("{0}", Configuration.Settings.CustomName));
            }
            writer.WriteStartElement("Name");
            writer.WriteCData(Configuration.Settings.CustomName);
            writer.WriteEndElement();
            if (!Configuration.Information.Invisible)
            {
                writer.WriteElementString("PhysAddr", Configuration.Settings.PhysAddr.ToString());
                // The address is cast to ushort, so -2 is written as 65534.
                writer.WriteElementString("AutoIncAddr", ((ushort)AutoIncrementAddress).ToString());
            }

            if (Configuration.Information.IdentificationActive)
            {
                writer.WriteStartElement("Identification");
                writer.WriteAttributeString("Value", Configuration.Information.IdentValue.ToString());
                writer.WriteElementString("Ado", EcXmlUtility.ToHexDec(Configuration.Information.IdentificationAdo));
                writer.WriteEndElement();
            }
            if (!Configuration.Information.Invisible)
            {
                writer.WriteElementString("Physics", Configuration.Information.Physics);
            }
            writer.WriteElementString("VendorId", Configuration.Id.VendorId.ToString());
            writer.WriteElementString("ProductCode", Configuration.Information.ProductCode.ToString());
            // RevisionNo is written only when set; SerialNo and the other ids always appear.
            if (Configuration.Information.RevisionNo != null)
            {
                writer.WriteElementString("RevisionNo", Configuration.Information.RevisionNo.ToString());
            }
            writer.WriteElementString("SerialNo", Configuration.Information.SerialNo.ToString());
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the Slave element: Info, process data, mailbox, init commands (unless invisible),
        /// previous port, hot connect and DC. Each optional part is written only when present.
        /// </summary>
        public void GenerateXml(XmlWriter writer)
        {
            writer.WriteStartElement("Slave");

            GenerateSlaveInfoXml(writer);

            if (ProcessData != null)
            {
                ProcessData.GenerateXml(writer);
            }

            if (Mailbox != null)
            {
                Mailbox.GenerateXml(writer);
            }

            if (!Configuration.Information.Invisible)
            {
                writer.WriteStartElement("InitCmds");
                foreach (var de in InitCommands)
                {
                    de.GenerateXml(Configuration.ConfigurationDevice, writer, "InitCmd");
                }
                writer.WriteEndElement();
            }

            // If the previous slave is invisible, its own previous port address is used instead,
            // or 0 when it has none; only one invisible level is skipped. For example, a slave
            // after invisible 1002, which itself follows 1001, writes 1001.
            if (Configuration.Settings.HasPreviousPort)
            {
                uint prevPortPhysAddr = Configuration.Settings.PreviousPort.PhysAddr;
                // A previous address with no matching slave is written unchanged.
                var prevSlave = Configuration.ConfigurationDevice.Slaves.FirstOrDefault(s => s.Settings.PhysAddr == prevPortPhysAddr);
                if (prevSlave != null && prevSlave.Information.Invisible)
                {
                    if (prevSlave.Settings.PreviousPort == null)
                    {
                        prevPortPhysAddr = 0;
                    }
                    else
                    {
                        prevPortPhysAddr = prevSlave.Settings.PreviousPort.PhysAddr;
                    }
                }
                writer.WriteStartElement("PreviousPort");
                writer.WriteAttributeString("Selected", "1");
                writer.WriteElementString("Port", EcPortNumberHelper.GetName(Configuration.Settings.PreviousPort.Port));
                writer.WriteElementString("PhysAddr", prevPortPhysAddr.ToString());
                writer.WriteEndElement();
            }

            if (HotConnect != null)
            {
                HotConnect.GenerateXml(Configuration.ConfigurationDevice, writer);
            }

            if (Dc != null)
            {
                Dc.GenerateXml(Configuration.ConfigurationDevice, writer);
            }

            writer.WriteEndElement();
        }

        #endregion // For "UpdateWithPdi()" method
    }
}
