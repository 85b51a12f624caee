/*
 * Builds an EtherCAT network information (ENI) file from an EcEniBuilderConfig. A lazily created
 * singleton wraps an EcEniFile, receives its engine notifications and logs through a LogManager.
 * Callers must run Init, and normally LoadEsiCache or AddEsi, before GenerateEni. GenerateEni
 * resets the error counter and calls GenerateEniDevice, which configures the master, creates each
 * slave from the ESI data, wires the slaves into the bus topology, and applies per-slave
 * configuration through ConfigureSlave and its Parse helpers. It then adds groups and sync-unit
 * pairs and checks the topology. The Parse helpers read attributes through ReadValue and its typed
 * variants, and the first helper that returns false stops the run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Xml.XPath;

using EcEniEngine;
using EcEniEngine.Xml.Ebi;
using static EcEniEngine.EcEniSlaveInitCmd;
using DraneZa.Logger;

namespace EniBuilderCSharp
{
    /// <summary>
    /// EtherCAT network information (ENI) builder. 
    /// </summary>
    /// <remarks>This is a singleton class. Only one instance of it exists in this application</remarks>
    public class EniBuilder : EcEniFile.IErrorHandler
    {
        /// <summary>
        /// EniBuilder singleton instance
        /// </summary>
        private static EniBuilder _instance;

        /// <summary>
        /// Get or create EniBuilder singleton instance
        /// </summary>
        public static EniBuilder Instance { get { return _instance ?? (_instance = new EniBuilder()); } }

        #region ENI File Generator specific functions
        /// <summary>
        /// EcEniFile object to generate and manipulate the ENI file.
        /// </summary>
        public EcEniFile EniFile { get; private set; }

        /// <summary>
        /// Log manager object to print out errors and debug information
        /// </summary>
        public LogManager Logger { get; private set; }

        /// <summary>
        /// Error counter for EniEngine warnings and errors
        /// </summary>
        private UInt32 _errors;

        /// <summary>
        /// Private, so Instance is the only way to obtain a builder; all real setup happens in
        /// Init.
        /// </summary>
        private EniBuilder()
        {
            
        }

        /// <summary>
        /// Get command line version string.
        /// </summary>
        public static string CmdLineVersionInfo
        {
            get
            {
                // The string is passed to the engine unchanged and names the tool in the version
                // text. The log file set up in Init uses the same name.
                return EcEniEngineApp.GetCmdLineVersionInfo("EniBuilderForCpp");
            }
        }

        /// <summary>
        /// Initialize the EniBuilder, especially EcEniFile and log manager.
        /// </summary>
        /// <param name="appDataDir">Application data directory</param>
        /// <param name="indentXmlFiles">Indentation activation for ENI files</param>
        public void Init (string appDataDir, bool indentXmlFiles)
        {
            // The file handler fixes where the engine looks for ESI files, where it keeps the ESI
            // cache and where log output goes. EsiPath gets a trailing directory separator. The
            // cache file and the ESI folder sit under appDataDir, while the log file goes into the
            // directory returned by GetInstallDir.
            EcDefaultFileIo eniFileHandler = new EcDefaultFileIo
            {
                EsiPath = Path.Combine(appDataDir, "EtherCAT") + Path.DirectorySeparatorChar,
                EsiCacheFilename = Path.Combine(appDataDir, "ESICache.xml"),
                LogFileName = Path.Combine(EcDefaultFileIo.GetInstallDir(), "EniBuilderForCpp.log")
            };

            // The builder passes itself as the first constructor argument. It implements
            // EcEniFile.IErrorHandler, whose notification method is HandleEniEngineNotification
            // below.
            EniFile = new EcEniFile(this, eniFileHandler);
            // Logger stays null until this call, so SetLogLevel and the error paths that use the
            // Logger property only work after Init. InitLogger reads the log file name from
            // EcEniFile.GlobalIoManager, not from the local handler, and runs after the EcEniFile
            // above has been constructed.
            InitLogger();

            // Define if XML files should be indented
            EcEniEngineDefaults.IndentXmlFiles = indentXmlFiles;
        }

        /// <summary>
        /// Load PDO cache of ESIs.
        /// </summary>
        public void LoadEsiCache()
        {
            // Loads the cache for the identifier "1033" with false as the second argument. AddEsi
            // builds the cache with the same identifier, so the two calls must be changed
            // together.
            EniFile.EsiManager.LoadCache("1033", false);
        }

        /// <summary>
        /// Setup loglevel of EniBuilder log manager.
        /// </summary>
        /// <param name="logLevel">Log level to set</param>
        public void SetLogLevel(string logLevel)
        {
            // LogLevelHelper.Parse receives EInfo as its first argument alongside the text, and
            // the parsed level goes to the LogManager. The file and console loggers were given
            // their own levels in InitLogger.
            Logger.SetLogLevel(LogLevelHelper.Parse(LogLevel.EInfo, logLevel));
        }

        /// <summary>
        /// Redirect notifications from EniEngine to log files.
        /// </summary>
        /// <param name="code">EniEngine notification code</param>
        /// <param name="args">Variables to add to message</param>
        public void HandleEniEngineNotification(EcEniEngineCode code, params object[] args)
        {
            // skip info texts
            if (code != EcEniEngineCode.EDebug && (int)code < 200)
            {
                // Codes below 200 are dropped unless they are EDebug. EDebug is tested in the same
                // condition, so it survives whatever its numeric value is. For example, code 150
                // returns here without logging anything.
                return;
            }

            // The remaining codes are mapped by range. EDebug is logged at Info level, 200 to 299
            // at Debug level, 300 to 399 as warnings, and everything from 400 up as errors. A code
            // of 350 therefore becomes a warning and leaves the error count alone.
            if (code == EcEniEngineCode.EDebug)
            {
                // The engine's text for the code is used as a String.Format template filled with
                // args. The placeholders in that text must match what the caller passes, because
                // String.Format throws when a placeholder index has no argument.
                Instance.Logger.LogMsg(LogLevel.EInfo, "EniEngine: " + String.Format(EcEniEngineCodeHelper.GetName(code), args));
            }
            else if ((int)code >= 200 &&
                     (int)code < 300)
            {
                Instance.Logger.LogMsg(LogLevel.EDebug, "EniEngine: " + String.Format(EcEniEngineCodeHelper.GetName(code), args));
            }
            else if ((int)code >= 300 &&
                     (int)code < 400)
            {
                Instance.Logger.LogMsg(LogLevel.EWarn, "EniEngine: " + String.Format(EcEniEngineCodeHelper.GetName(code), args)); 
            }
            else
            {
                Instance.Logger.LogMsg(LogLevel.EError, "EniEngine: " + String.Format(EcEniEngineCodeHelper.GetName(code), args)); 
                // Only this branch counts errors. GenerateEni resets _errors to zero, and any
                // error-level notification raised while the device is generated makes GenerateEni
                // return false, even when a device object was produced.
                _errors++;
            }
        }


        #endregion


        /// <summary>
        /// Add ESI files to the cache.
        /// </summary>
        /// <param name="path">Path to directory of file(s)</param>
        /// <returns></returns>
        public bool AddEsi(string path)
        {
            // A false result from the ESI manager is returned directly, and the cache is not
            // rebuilt.
            if (!EniFile.EsiManager.AddEsi(path))
            {
                return false;
            }

            // The cache is rebuilt after every successful AddEsi, so adding several paths one by
            // one rebuilds it once per call.
            EniFile.EsiManager.BuildCache("1033");
            return true;
        }

        /// <summary>
        /// Generate EniDevice in EniEngine.
        /// </summary>
        /// <param name="cfg">EtherCAT builder configuration XML file object</param>
        /// <param name="ignoreRevision">Ignore EtherCAT device revison information</param>
        /// <returns>Successfully generated device object or default "blank" device if an error occurred</returns>
        /// <remarks>The "blank" device contains information about the master. It does not contain any slave information</remarks>
        public EcEniDevice GenerateEniDevice(EcEniBuilderConfig cfg, bool ignoreRevision)
        {
            // Note: EcbiDevice == cfg.Device

            // define master device 
            EcEniDevice device = CreateDevice(EniFile, cfg.Device);
            // CreateDevice hands back the EcEniFile's existing device object, configured from
            // cfg.Device. A null result ends generation before any slave is created.
            if (device == null)
            {
                return null;
            }

            // Create slaves
            Dictionary<EcEbiSlave, EcEniSlave> slavesDict = new Dictionary<EcEbiSlave, EcEniSlave>();
            // First pass: one ENI slave is created for each configured slave and stored in
            // slavesDict, keyed by the configuration node, so the later passes can find it. The
            // first slave whose vendor, product and revision cannot be created aborts the whole
            // method with null.
            foreach (EcEbiSlave slaveNode in cfg.Slaves)
            {
                if (ignoreRevision)
                {
                    // With ignoreRevision set, the exact revision is tried first. The search falls
                    // back to other revisions of the same vendor and product only when the ESI
                    // data has no device with that exact revision.
                    EcEsiManager.Device[] esiDevices = EniFile.EsiManager.GetDevices(slaveNode.VendorId, slaveNode.ProductCode, slaveNode.RevisionNo);
                    if (esiDevices.Length == 0)
                    {
                        // Candidate revisions are sorted highest first, so the first candidate
                        // accepted by one of the rules below wins.
                        List<EcEsiManager.Device> esiDevs = EniFile.EsiManager.GetDevices(slaveNode.VendorId, slaveNode.ProductCode).OrderByDescending(d => d.RevisionNo).ToList();
                        if (esiDevs.Count > 0)
                        {
                           foreach (EcEsiManager.Device esiDevice in esiDevs)
                            {
                                // A trial slave is created for each candidate only to read its
                                // CheckRevisionNo setting. That setting decides whether the
                                // candidate may stand in for the configured revision.
                                EcEniSlave eniSlave = device.CreateSlave(slaveNode.VendorId, slaveNode.ProductCode, esiDevice.RevisionNo);
                                if (eniSlave != null)
                                {
                                    // ENone accepts the highest revision outright.
                                    // slaveNode.RevisionNo is overwritten, so the configuration
                                    // object itself changes, and the creation after this loop uses
                                    // the substituted revision.
                                    if (eniSlave.SettingsData.Settings.CheckRevisionNo == EcEniSlaveSettings.CheckType.ENone)
                                    {
                                        slaveNode.RevisionNo = esiDevice.RevisionNo;
                                        break;
                                    }

                                    // EHwEq compares only the upper 16 bits. Example: configured
                                    // 0x00120005 with candidates 0x00130000 and 0x00120003 skips
                                    // the first (0x0013 against 0x0012) and takes 0x00120003.
                                    if (eniSlave.SettingsData.Settings.CheckRevisionNo == EcEniSlaveSettings.CheckType.EHwEq &&
                                        (UInt16)(slaveNode.RevisionNo >> 16) == (UInt16)(esiDevice.RevisionNo >> 16))
                                    {
                                        slaveNode.RevisionNo = esiDevice.RevisionNo;
                                        break;
                                    }

                                    // ELwEq compares only the lower 16 bits, so configured
                                    // 0x00010007 matches candidate 0x00050007. If no candidate
                                    // passes any rule, RevisionNo keeps its configured value.
                                    if (eniSlave.SettingsData.Settings.CheckRevisionNo == EcEniSlaveSettings.CheckType.ELwEq &&
                                        (UInt16)(slaveNode.RevisionNo) == (UInt16)(esiDevice.RevisionNo))
                                    {
                                        slaveNode.RevisionNo = esiDevice.RevisionNo;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }

                // This call tests whether a slave can be created for the final identity. Only on
                // success is the slave created again with the extra false argument, and that
                // second object is the one kept.
                EcEniSlave slave = device.CreateSlave(slaveNode.VendorId, slaveNode.ProductCode, slaveNode.RevisionNo);
                if (slave != null)
                {
                    slave = device.CreateSlave(slaveNode.VendorId, slaveNode.ProductCode, slaveNode.RevisionNo, false);
                }
                else
                {
                    // not found
                    device.AppInstance.EniEngine.Notify(EcEniEngineCode.EErrCreateSlaveEsiHasNoDevice, slaveNode.StationAddress, slaveNode.VendorId,
                                                                      slaveNode.ProductCode, slaveNode.RevisionNo);
                    // Creation stops at the first slave that has no ESI device, and null is
                    // returned without building the rest of the slaves.
                    return null;
                }

                // The configured station address becomes the slave's Address. The later passes
                // find slaves by this value with FirstOrDefault, so with two configured slaves on
                // the same address those lookups return the first one.
                slave.Address = slaveNode.StationAddress;
                slave.Name = slaveNode.Name;

                // The key is the configuration node object, so Add throws ArgumentException only
                // if the same node object is enumerated twice.
                slavesDict.Add(slaveNode, slave);
            }

            // Add all slaves to slave-to-slave network topology
            List<EcEniSlave> slaves = new List<EcEniSlave>();
            // Second pass: the slaves are placed into the bus in configuration order. A slave that
            // names a previous port is looked up in the slaves list, which holds only slaves
            // handled earlier in this loop, so a slave's predecessor must appear before it in
            // cfg.Slaves.
            foreach (EcEbiSlave slaveNode in cfg.Slaves)
            {
                EcEniSlave slave = slavesDict[slaveNode];

                // check if the slave is an head of a hot connect group
                bool headOfHcGroup = false;
                // A slave is the head of a hot connect group when its address equals the first
                // entry of a group's Members list. Groups without Members or HcIdentificationValue
                // are ignored for this test.
                foreach (Dictionary<string, string> group in cfg.Device.Groups)
                {
                    // skip node if a attribute is mandatory or not set
                    if (!group.ContainsKey("Members") || !group.ContainsKey("HcIdentificationValue"))
                    {
                        continue;
                    }
                    // Members is a semicolon-separated list, so "1001;1002;1003" makes 1001 the
                    // head. The first entry is parsed with UInt32.Parse, which reads decimal text
                    // and throws on anything else, such as a value with a hex prefix.
                    string[] groupMembers = group["Members"].Split(';');
                    if (groupMembers.Length == 0)
                    {
                        continue;
                    }

                    // first element in group member list is the head
                    if (slave.Address == UInt32.Parse(groupMembers[0]))
                    {
                        headOfHcGroup = true;
                        break;
                    }
                }

                // Three cases. With no previous port and no head role, the slave is added directly
                // to the device. With no previous port but a head role, it is only detached as a
                // hot connect node. Otherwise it is attached behind the slave and port named in
                // PreviousPort.
                if (slaveNode.PreviousPort == null && headOfHcGroup == false)
                {
                    // regular slaves
                    device.AddSlave(slave, false);
                    // Every placed slave, detached heads included, goes into slaves so that later
                    // slaves can name it as their predecessor.
                    slaves.Add(slave);
                } else if (slaveNode.PreviousPort == null && headOfHcGroup != false)
                {
                    // head of a hot connect group (is added to the bus during the creation of the hot connect group)
                    // head is not added here, because hot connect group requires on operational EtherCAT system (see 'GroupAdd')

                    // we have to apply the configured port B or C or D here to this slave even if we do not add the head to the bus
                    // (maybe also hot connect jumper nodes will require it)
                    slave.AddAsDetachedHcNode(); 
                    
                    // In the master-slave network topology this HC head slave is only exists as a placeholder 
                    // in the 'Other'-subtree of the 'DetachedHotConnectGroupsRoot' (below the real master slave)
                    // 'DetachedHotConnectGroup'-->'DetachedHcHeadRoot'-->'RealMaster'-->'HcHead'

                    slaves.Add(slave);
                }
                else
                {
                    if (slaveNode.PreviousPort == null)
                    {
                        LogSlaveError(slave, "Previous port is missing.");
                        return null;
                    }

                    // The predecessor is found by comparing the configured PhysAddr with the
                    // Address of slaves already placed. With no match, the whole device generation
                    // fails.
                    EcEniSlave prevSlave = slaves.FirstOrDefault(s => s.Address == slaveNode.PreviousPort.PhysAddr);
                    if (prevSlave == null)
                    {
                        LogSlaveError(slave, "Previous slave not found.");
                        return null;
                    }

                    ReadOnlyCollection<EcEniSlave.SlavePort> devicePorts = prevSlave.Ports;
                    // The port text from the configuration is converted with ParseShortName and
                    // matched against the predecessor's own port list, so a port the predecessor
                    // does not have is reported as not found.
                    EcEniSlave.SlavePort devicePort = devicePorts.FirstOrDefault(p => p.Name == EcEniSlave.SlavePort.ParseShortName(slaveNode.PreviousPort.Port));
                    if (devicePort == null)
                    {
                        LogSlaveError(slave, "Previous port not found.");
                        return null;
                    }
                    
                    // Port A is refused as an attachment point; the error text lists B, C and D as
                    // the accepted ports.
                    if (devicePort.Name == EcEniSlave.SlavePort.PortName.EPortA)
                    {
                        LogSlaveError(slave, "Previous port is invalid (possible entries are: B, C, D).");
                        return null;
                    }

                    // Connects the new slave behind devicePort of prevSlave, then records it so
                    // that following slaves can chain behind it.
                    device.AddSlave(prevSlave, devicePort, slave, false);
                    slaves.Add(slave);
                }

            }

            // When duplicate-variable renaming is enabled, dependency updates run once in EDefault
            // mode and the mode is switched to ENoVerifications. VerifyUniqueVariableNames then
            // processes all slaves of the device. The mode stays ENoVerifications after this
            // block, and ParseMdpList repeats the same sequence for a single slave.
            if (EcEniEngineDefaults.EnableAutoRenamingDuplicateVariables)
            {
                device.UpdateDependencyMode = EcEniDevice.EUpdateDependencyMode.EDefault;
                device.VerifyUpdateDependencies(false);
                device.UpdateDependencyMode = EcEniDevice.EUpdateDependencyMode.ENoVerifications;
                device.VerifyUniqueVariableNames(device.Slaves, false);
            }

            // VerifyUpdateDependencies is called after groups of changes throughout this class;
            // here it runs once the whole topology is in place and before any per-slave
            // configuration.
            device.VerifyUpdateDependencies(false);

            // Generate final list of slaves 
            foreach (EcEbiSlave slaveNode in cfg.Slaves)
            {
                // Third pass: each dictionary entry is replaced by the slave object that
                // device.Slaves holds for the same address, so ConfigureSlave works on the
                // instance the device owns. When the device has no slave with that address, the
                // object from the first pass is kept.
                EcEniSlave slave = slavesDict[slaveNode];
                EcEniSlave s = device.Slaves.FirstOrDefault(ss => ss.Address == slave.Address);
                if (s != null)
                {
                    slavesDict[slaveNode] = s;
                }
            }

            // HideErrors is switched on for the whole configuration loop and switched off again,
            // both on the failure return and after the loop, so this section never exits with it
            // left on.
            EniFile.HideErrors = true;
            foreach (EcEbiSlave slaveNode in cfg.Slaves)
            {
                // Slaves are configured in configuration order, and the first one that fails ends
                // generation with null. Slaves configured before it keep their changes in the
                // device.
                if (!ConfigureSlave(slaveNode, slavesDict[slaveNode]))
                {
                    EniFile.HideErrors = false;
                    return null;
                }
            }
            EniFile.HideErrors = false;

            // Groups and sync-unit pairs come after slave configuration and look slaves up by
            // address in device.Slaves.
            device.VerifyUpdateDependencies(false);

            // 6.4.3 Configuring Overlapping PDOs <#500 Draft 0.1>
            if (cfg.Device.Groups.Count > 0)
            {
                // Each group is validated on its own. A problem is logged and that group is
                // skipped with continue, without failing the device. IndexOf in the messages gives
                // the group's position in cfg.Device.Groups.
                foreach (Dictionary<string, string> group in cfg.Device.Groups)
                {
                    if (!group.ContainsKey("Members"))
                    {
                        Logger.LogError($"Master: Members not found for Group[{cfg.Device.Groups.IndexOf(group)}]");
                        continue;
                    }

                    EcEniSlave groupHeadSlave = null;
                    UInt32 gropuMembersCnt = 0;
                    // Members are matched as text against slave.Address.ToString(), that is,
                    // against decimal addresses. Counting starts at the first member met in device
                    // order and stops at the first non-member after it, so members must be
                    // contiguous in device.Slaves. Example: Members "1001;1002" with device order
                    // 1001, 1002, 1003 counts 2 and is accepted; order 1001, 1003, 1002 stops at
                    // 1003 with a count of 1.
                    string[] groupMembers = group["Members"].Split(';');
                    foreach (var slave in device.Slaves)
                    {   
                        if (groupMembers.Any(m => m.Equals(slave.Address.ToString())))
                        {
                            if (groupHeadSlave == null)
                            {
                                // The first member met in device order becomes the head, which
                                // need not be the first entry of Members.
                                groupHeadSlave = slave;
                                gropuMembersCnt++;
                            }
                            else
                            {
                                gropuMembersCnt++;
                            }
                        }
                        else
                        {
                            if (groupHeadSlave != null)
                            {
                                // detect missing member in group
                                break;
                            }
                        }
                    }

                    // A count that differs from the number of listed members rejects the group. A
                    // gap, an unknown address or a repeated entry such as "1001;1001" each cause
                    // this.
                    if (groupMembers.Length != gropuMembersCnt)
                    {
                        Logger.LogError($"Master: Members is invalid for Group[{cfg.Device.Groups.IndexOf(group)}]");
                        continue;
                    }

                    EcEniDevice.GroupMember groupSettings = new EcEniDevice.GroupMember();
                    groupSettings.HeadSlave = groupHeadSlave;
                    groupSettings.GroupMemberCnt = gropuMembersCnt;

                    if (group.ContainsKey("Name"))
                    {
                        groupSettings.Name = group["Name"]; // optional
                    }

                    if (group.ContainsKey("TaskId"))
                    {
                        // Failure is detected by comparing the result with UInt32.MaxValue. An
                        // accepted value is cut to 16 bits by the cast in the default unchecked
                        // context, so 0x12345 becomes 0x2345.
                        UInt32 taskId = EcXmlUtility.ParseHexInt(group["TaskId"]);
                        if (taskId == UInt32.MaxValue)
                        {
                            Logger.LogError($"Master: TaskId not found for Groups[{cfg.Device.Groups.IndexOf(group)}]");
                            continue;
                        }
                       
                        groupSettings.TaskId = (UInt16)taskId;
                    }

                    // Pin offsets are applied only when both PinInputOffset and PinOutputOffset
                    // are present. With only one of them, the group gets no pin settings at all.
                    if (group.ContainsKey("PinInputOffset") && group.ContainsKey("PinOutputOffset"))
                    {
                        UInt32 pinInputOffset  = EcXmlUtility.ParseHexInt(group["PinInputOffset"]);
                        if (pinInputOffset == UInt32.MaxValue)
                        {
                            Logger.LogError($"Master: PinInputOffset not found for Groups[{cfg.Device.Groups.IndexOf(group)}]");
                            continue;
                        }

                        UInt32 pinOutputOffset = EcXmlUtility.ParseHexInt(group["PinOutputOffset"]);
                        if (pinOutputOffset == UInt32.MaxValue)
                        {
                            Logger.LogError($"Master: PinOutputOffset not found for Groups[{cfg.Device.Groups.IndexOf(group)}]");
                            continue;
                        }

                        // definition of PIN user offset
                        groupSettings.PinGroup = true;

                        // definition of DATA user offset
                        if (pinInputOffset == pinOutputOffset)
                        {
                            // Equal offsets are stored once as PdiOffset, so 0x100 for both gives
                            // one shared offset. Offsets of 0x100 and 0x200 take the else branch
                            // and are stored separately for input and output.
                            groupSettings.UseSeparateInOutOffset = false;
                            groupSettings.PdiOffset = pinInputOffset;
                        } 
                        else
                        {
                            // special offsets for output and input process data
                            groupSettings.UseSeparateInOutOffset = true;
                            groupSettings.PdiInOffset = pinInputOffset;
                            groupSettings.PdiOutOffset = pinOutputOffset;
                        }
                    }

                    if (group.ContainsKey("HcIdentificationValue"))
                    {
                        // HcIdentificationValue goes through the same MaxValue failure check and
                        // 16-bit cast as TaskId.
                        UInt32 hcIdentificationValue = EcXmlUtility.ParseHexInt(group["HcIdentificationValue"]);
                        if (hcIdentificationValue == UInt32.MaxValue)
                        {
                            Logger.LogError($"Master: HcIdentificationValue not found for Groups[{cfg.Device.Groups.IndexOf(group)}]");
                            continue;
                        }

                        groupSettings.HcIdentificationValue = (UInt16)hcIdentificationValue;
                    }

                    // Each group is added and followed by its own dependency update, so every
                    // group sees the state left by the previous one.
                    device.GroupAdd(groupSettings, false);
                    device.VerifyUpdateDependencies(false);
                }
            }

            // 6.6.7 Configuring Additional Master Sync Units <#509 Draft 0.3>
            if (cfg.Device.SyncUnitPairs.Count > 0)
            {
                // Each pair is checked before use. MsuId must name a master sync unit known to the
                // device, PhysAddr must name a slave of the device, and an optional SlaveSu is
                // compared with the slave's sync-unit count. A failed check logs an error and
                // skips only that pair.
                foreach (Dictionary<string, string> syncUnitPair in cfg.Device.SyncUnitPairs)
                {
                    // check if sync unit is available
                    if (!syncUnitPair.ContainsKey("MsuId") ||
                        device.CyclicTasksData.MasterSyncUnits.All(m => m.SyncUnitId != ParseUint(syncUnitPair["MsuId"])))
                    {
                        Logger.LogError($"Master: MsuId not found for SyncUnitPair[{cfg.Device.SyncUnitPairs.IndexOf(syncUnitPair)}]");
                        continue;
                    }

                    // check if slave is available
                    if (!syncUnitPair.ContainsKey("PhysAddr") ||
                        device.Slaves.All(s => s.Address != ParseUint(syncUnitPair["PhysAddr"])))
                    {
                        Logger.LogError($"Master: PhysAddr not found for SyncUnitPair[{cfg.Device.SyncUnitPairs.IndexOf(syncUnitPair)}]");
                        continue;
                    }

                    // check if slave sync unit is available
                    if (syncUnitPair.ContainsKey("SlaveSu"))
                    {
                        // SlaveSu is rejected when the slave is missing or its SyncUnits count is
                        // smaller than the number given.
                        EcEniSlave slave = device.Slaves.FirstOrDefault(s => s.Address == ParseUint(syncUnitPair["PhysAddr"]));
                        if (slave == null ||
                            slave.PdosData.SyncUnits.Count < ParseUint(syncUnitPair["SlaveSu"]))
                        {
                            Logger.LogError($"Master: SlaveSu not found for SyncUnitPair[{cfg.Device.SyncUnitPairs.IndexOf(syncUnitPair)}]");
                            continue;
                        }
                    }

                    // MsuId and PhysAddr are read with ParseUint here, while the group fields
                    // above go through ParseHexInt, so the two sections read their numbers with
                    // different parsers.
                    EcEniDeviceCyclicTasks.SyncUnitPair newSyncUnitPair = new EcEniDeviceCyclicTasks.SyncUnitPair 
                    { 
                        SyncUnit = ParseUint(syncUnitPair["MsuId"]),
                        SlaveAddress = ParseUint(syncUnitPair["PhysAddr"])
                    };
                    if (syncUnitPair.ContainsKey("SlaveSu"))
                    {
                        newSyncUnitPair.SlaveSu = (int)ParseUint(syncUnitPair["SlaveSu"]);
                    }
                        
                    // remove duplicates
                    List<EcEniDeviceCyclicTasks.SyncUnitPair> duplicates = device.CyclicTasksData.SyncUnitPairs.Where(s =>
                        s.SlaveAddress == newSyncUnitPair.SlaveAddress && s.SlaveSu == newSyncUnitPair.SlaveSu).ToList();
                    // Existing pairs with the same slave address and SlaveSu are removed before
                    // the new pair is added, so a later entry for the same slave sync unit
                    // replaces an earlier one. A pair without SlaveSu is compared using the
                    // SlaveSu value a new SyncUnitPair starts with.
                    foreach (var duplicate in duplicates)
                    {
                        device.CyclicTasksData.SyncUnitPairs.Remove(duplicate);
                    }

                    device.CyclicTasksData.SyncUnitPairs.Add(newSyncUnitPair);
                }

                // The master sync units and all collected pairs are written back in one call after
                // every entry is processed. This write is skipped when there are no SyncUnitPairs
                // entries.
                device.CyclicTasksData.Write(device.CyclicTasksData.MasterSyncUnits, device.CyclicTasksData.SyncUnitPairs, false);
            }

            // Check topology
            device.VerifyUpdateDependencies(false);
            EcEniSlave problemSlave;
            string problemString;
            // VerifyValidTopology reports the offending slave and a description through out
            // parameters. A failing topology is logged and turns the whole result into null.
            if (device.VerifyValidTopology(out problemSlave, out problemString) == false)
            {
                LogError($"Invalid topology from Slave '{problemSlave.Address}' ({problemString}).");
                return null;
            }

            // The returned device is the EcEniFile's own device object, now fully configured,
            // which GenerateEni writes out.
            return device;
        }

        /// <summary>
        /// Generate ENI file, main method.
        /// </summary>
        /// <param name="cfg">EtherCAT builder configuration XML file object</param>
        /// <param name="ignoreRevision">true: Ignore EtherCAT device revison information</param>
        /// <returns>true: Generating ENI file successful</returns>
        /// <remarks>Handling of file input is moved outside of this DLL. In this method is just information given from the config file</remarks>
        public bool GenerateEni(EcEniBuilderConfig cfg, bool ignoreRevision)
        {
            // The counter must be reset before each run because HandleEniEngineNotification only
            // ever increments it.
            _errors = 0;

            EcEniDevice device = GenerateEniDevice(cfg, ignoreRevision);
            // A null device, or at least one error-level engine notification, stops the run before
            // any file is written.
            if (device == null || _errors > 0)
            {
                return false;
            }

            // The output file name comes from the configuration, and the device's write result is
            // returned as it is.
            return device.GenerateEni(cfg.EniFileName);
        }

        /// <summary>
        /// Initialize the log manager.
        /// </summary>
        /// <remarks>The log manager is used to log and print out debug messages</remarks>
        private void InitLogger()
        {
            // A new LogManager replaces any earlier one, so calling Init again builds a fresh set
            // of loggers.
            Logger = new LogManager();

                // The file logger is set to Info level, and the console logger, registered second,
                // to Debug level. The file logger's other two constructor arguments are passed as
                // false and 0.
                FileLogger fileLogger = new FileLogger(EcEniFile.GlobalIoManager.GetLogFileName(), false, 0);
                fileLogger.SetLogLevel(LogLevel.EInfo);
                Logger.RegisterLogger(fileLogger);
                ConsoleLogger consoleLogger = new ConsoleLogger();
                consoleLogger.SetLogLevel(LogLevel.EDebug);
                Logger.RegisterLogger(consoleLogger);

        }

        /// <summary>
        /// Applies one configuration node to one slave in a fixed order and stops at the first step
        /// that returns false. DC comes first and MDP next, followed by PDOs, PDO entries, excluded
        /// PDOs, CoE and SoE init commands, copy links, EoE, general settings and type-specific
        /// values.
        /// </summary>
        private bool ConfigureSlave(EcEbiSlave slaveNode, EcEniSlave slave)
        {
            // DC settings are processed only when the node has DcInfo. A slave without DC support,
            // or without an operation mode of the given name, fails configuration.
            if (slaveNode.DcInfo != null)
            {
                // check if DC and DC operation modes are supported
                if (!slave.IsSupported(EcEniSlave.EFeature.EDc))
                {
                    LogSlaveError(slave, "No DC or DC operation modes available.");
                    return false;
                }

                ReadOnlyCollection<EcEniSlaveDc.OpModeEntry> opModes = slave.DcData.OpModes;
                // The operation mode is matched by Name against DcInfo.OperationMode using exact,
                // case-sensitive string comparison.
                EcEniSlaveDc.OpModeEntry opMode = opModes.FirstOrDefault(opModeEntry => opModeEntry.Name == slaveNode.DcInfo.OperationMode);
                if (opMode == null)
                {
                    LogSlaveError(slave, "No DC operation mode with ID '" + slaveNode.DcInfo.OperationMode + "' found. Using default operation mode!");
                    return false;
                }

                // The chosen mode is stored in the settings, written back through DcData.Write,
                // and followed by a dependency update.
                slave.DcData.Settings.OpMode = opMode;
                slave.DcData.Write(slave.DcData.Settings, false);
                slave.Device.VerifyUpdateDependencies(false);
            }

            // MDP requires to be the first parameter in this sequence because
            // it influences some of the following parameter types
            if (!ParseMdpList(slave, slaveNode))
            {
                return false;
            }
            
            if (!ParsePdoList(slave, slaveNode))
            {
                return false;
            }

            if (!ParsePdoEntryList(slave, slaveNode))
            {
                return false;
            }

            // parsing of exclude PDO should be done after parsing the MDP configuration
            if (!ParseExcludePdoList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseInitCmdList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseSoeInitCmdList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseCopyLinkList(slave, slaveNode))
            {
                return false;
            }

            if (!ParseEoeParameters(slave, slaveNode))
            {
                return false;
            }

            if (!ParseSettingsParameters(slave, slaveNode))
            {
                return false;
            }

            if (!ParseTypeSpecificParameters(slave, slaveNode))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Handles two lists. ExcludePdo/Add entries call ChangeAssignment with false, and
        /// ExcludePdo/Remove entries call it with a sync manager index. Each entry's Index may
        /// first be relocated through an MDP slot, and a missing attribute, slot or PDO fails the
        /// slave.
        /// </summary>
        private bool ParseExcludePdoList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            // id counts the entries processed in the current list. It numbers the entries in error
            // messages, and a dependency update follows only when it is above zero.
            int id = 0;

            // Remove PDOs
            foreach (Dictionary<string, string> ereDictionary in slaveNode.ExcludePdos.DataToAdd)
            {
                UInt32 excludePdoIndex, excludePdoIndexTmp;
                // Index is mandatory. ReadValueAsHexInt logs and returns false when it is absent
                // or cannot be parsed.
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "ExcludePdo/Add", "Index", false, out excludePdoIndex))
                {
                    return false;
                }

                // The entry index is set to zero, so GeneratePdoIndex relocates only the PDO
                // index. Entry relocation runs only for non-zero entry indices.
                excludePdoIndexTmp = 0;
                if (!GeneratePdoIndex(ereDictionary, "ExcludePdo/Add", id, slave, slaveNode, ref excludePdoIndex, ref excludePdoIndexTmp))
                {
                    return false;
                }

                // The lookup runs over all PDOs of the slave after relocation, so for an MDP slave
                // with a SlotNr the index compared is the slot-relocated one.
                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == excludePdoIndex);
                if (pdo == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo not found for ExcludePdo/Add/Entry[{id}]");
                    return false;
                }

                slave.PdosData.ChangeAssignment(pdo, false, false);
                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.ExcludePdos.DataToRemove)
            {
                UInt32 excludePdoIndex, excludePdoIndexTmp;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "ExcludePdo/Remove", "Index", false, out excludePdoIndex))
                {
                    return false;
                }

                excludePdoIndexTmp = 0;
                if (!GeneratePdoIndex(ereDictionary, "ExcludePdo/Remove", id, slave, slaveNode, ref excludePdoIndex, ref excludePdoIndexTmp))
                {
                    return false;
                }

                UInt32 syncManager;
                UInt32? itmp = null;
                // SyncManager is optional. When it is absent or cannot be parsed, itmp stays null
                // and the sync manager is chosen below from the PDO's direction.
                if (ReadValueAsHexInt(slaveNode, ereDictionary, "ExcludePdo/Remove", "SyncManager", true, out syncManager))
                {
                    itmp = syncManager;
                }

                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == excludePdoIndex);
                if (pdo == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo not found for ExcludePdo/Remove/Entry[{id}]");
                    return false;
                }

                if (itmp == null)
                {
                    if (slave.PdosData.SyncManagers == null)
                    {
                        return false; // should never happen
                    }

                    // The first sync manager of the matching type is picked: EOutputs for an
                    // output PDO, EInputs otherwise. Its position in the SyncManagers list becomes
                    // the index, so the third entry gives 2.
                    EcEniSlavePdo.SyncManager sm = slave.PdosData.SyncManagers.FirstOrDefault(s => s.Type == (pdo.IsOutput ? EcEniSlavePdo.ESyncManagerType.EOutputs : EcEniSlavePdo.ESyncManagerType.EInputs));
                    if (sm == null)
                    {
                        Logger.LogError($"Slave PhysAddr={slave.Address}: SyncManager not found for ExcludePdo/Remove/Entry[{id}]");
                        return false;
                    }

                    itmp = (uint)slave.PdosData.SyncManagers.IndexOf(sm);
                }

                // A failed reassignment is logged and fails the whole slave.
                if (!slave.PdosData.ChangeAssignment(pdo, itmp, false))
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Change PDO assignment failed for ExcludePdo/Remove/Entry[{id}]");
                    return false;
                }

                id++;
            }           
            
            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            return true;
        }

        /// <summary>
        /// Runs three lists in the order Remove, Add, Edit, with a dependency update after each
        /// list that had entries, and then optionally sorts. A later list sees the PDOs added or
        /// removed by an earlier one, so an Edit can rename a PDO added by the same node.
        /// </summary>
        private bool ParsePdoList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            bool mdpSupported = slave.IsSupported(EcEniSlave.EFeature.EMdp);

            // Remove PDOs during "Pdo/Remove"
            int id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.Pdos.DataToRemove)
            {
                UInt32 pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "Pdo/Remove", "Index", false, out pdoIndex))
                {
                    return false;
                }

                // On an MDP-capable slave, PDOs created from MDP modules cannot be removed here.
                // On other slaves the MdpGenerated flag is ignored.
                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo != null)
                {
                    if (pdo.MdpGenerated)
                    {
                        if (mdpSupported) // error if MDP PDO
                        {
                            Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo is generated from MDP for Pdo/Remove[{id}]");
                            return false;
                        }
                    }
                }
                    
                if (pdo == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo not found for Pdo/Remove[{id}]");
                    return false;
                }

                // The PDO itself is deleted; the dependency update after the loop accounts for all
                // removals together.
                slave.PdosData.Delete(pdo);
                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Add PDOs during "Pdo/Add"
            id = 0;
            // Add takes Index, Name and Type, all mandatory, and its Index is used without MDP
            // relocation. Only the exact text "Rx" makes an output PDO; any other Type, including
            // "rx" or "Tx", makes an input PDO. The new PDO is added and then assigned with
            // ChangeAssignment.
            foreach (Dictionary<string, string> ereDictionary in slaveNode.Pdos.DataToAdd)
            {
                UInt32 pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "Pdo/Add", "Index", false, out pdoIndex))
                {
                    return false;
                }

                string pdoName;
                if (!ReadValue(slaveNode, ereDictionary, "Pdo/Add", "Name", false, out pdoName))
                {
                    return false;
                }

                string pdoType;
                if (!ReadValue(slaveNode, ereDictionary, "Pdo/Add", "Type", false, out pdoType))
                {
                    return false;
                }

                EcEniSlavePdo.Pdo pdo = new EcEniSlavePdo.Pdo
                {
                    Index = pdoIndex,
                    Name = pdoName,
                    IsOutput = pdoType.Equals("Rx")
                };
                slave.PdosData.Add(pdo, null, null, pdo.IsOutput, false);
                slave.PdosData.ChangeAssignment(pdo, true, false);
                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Edit PDOs during "Pdo/Edit"
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.Pdos.DataToEdit)
            {
                UInt32 pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "Pdo/Edit", "Index", false, out pdoIndex))
                {
                    return false;
                }

                UInt32 pdoTypeEntryIndex = 0;    // not required, but the function requires it
                // Edit relocates the index through an MDP slot when SlotNr is given. The entry
                // index passed is zero, so only the PDO index can change.
                if (!GeneratePdoIndex(ereDictionary, "Pdo/Edit", id, slave, slaveNode, ref pdoIndex, ref pdoTypeEntryIndex))
                {
                    return false;
                }

                string pdoType;
                if (!ReadValue(slaveNode, ereDictionary, "Pdo/Edit", "Type", false, out pdoType))
                {
                    return false;
                }

                string pdoName;
                if (!ReadValue(slaveNode, ereDictionary, "Pdo/Edit", "Name", false, out pdoName))
                {
                    return false;
                }

                // Type selects the list searched: exactly "Tx" searches InputPdos, anything else
                // searches OutputPdos. A PDO of the other direction with the same index is
                // therefore not found.
                ReadOnlyCollection<EcEniSlavePdo.Pdo> pdos = (pdoType.Equals("Tx")) ? slave.PdosData.InputPdos :
                                                             slave.PdosData.OutputPdos;
                EcEniSlavePdo.Pdo pdo = pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo not found for Pdo/Edit[{id}]");
                    return false;
                }

                // Only the name is edited, and the PDO is written back with null for the two
                // middle arguments.
                pdo.Name = pdoName;
                slave.PdosData.Write(pdo, null, null, false);
                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // 6.3.2 <#244: Draft 0.1>
            bool pdoSorting;
            // parameter settings is required for all settings tags and has to be present in ENI file!
            if (ReadValueAsBoolean(slaveNode, slaveNode.Pdos.Settings, "Pdo", "Sorting", true, out pdoSorting))
            {
                // Sorting is read from the Pdo settings dictionary as an optional flag, and absent
                // means no sorting. When it is true, both sorts run, Sort(true) first and
                // Sort(false) second.
                if (pdoSorting)
                {
                    slave.PdosData.Sort(true); // order is key, subindex
                    slave.PdosData.Sort(false); // order is objects with SM assignment first
                }
            }

            return true;
        }

        /// <summary>
        /// Turns a PDO index, and optionally a PDO entry index, given relative to an MDP module
        /// into the index used on the slave. It succeeds without change when the slave lacks MDP
        /// support or the element has no SlotNr. Otherwise the slot must exist and RelocatePdoIndex
        /// must return non-zero. Both refs are overwritten only after every relocation step has
        /// succeeded.
        /// </summary>
        private bool GeneratePdoIndex(Dictionary<string, string> dictionary, string tag, int i, EcEniSlave slave, EcEbiSlave slaveNode, ref UInt32 pdoIndex, ref UInt32 pdoEntryIndex, bool pdoEntryIsOptional = false)
        {
            bool mdpSupported = slave.IsSupported(EcEniSlave.EFeature.EMdp);
            if (!mdpSupported)
            {
                return true;
            }

            UInt32 mdpSlotNr;
            if (!ReadValueAsHexInt(slaveNode, dictionary, tag, "SlotNr", true, out mdpSlotNr))
            {
                return true;
            }

            EcEniSlaveMdp.SlotModule slotModule = slave.MdpData.SlotModulePairs.FirstOrDefault(s => s.Slot.Nr == mdpSlotNr);
            if (slotModule == null)
            {
                Logger.LogError($"Slave PhysAddr={slave.Address}: Slot not found for {tag}[{i}]");
                return false;
            }

            // Zero from RelocatePdoIndex means no mapping exists, so the element fails with a
            // logged error.
            UInt32 pdoIndexTmp = EcEniSlaveMdp.RelocatePdoIndex(slotModule.Slot, slotModule.ModuleEntry, pdoIndex);
            if (pdoIndexTmp == 0)
            {
                Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo index not found for {tag}[{i}]");
                return false;
            }

            UInt32 pdoEntryIndexTmp = 0;
            // An entry index of zero is not relocated and stays zero. Callers that need only the
            // PDO index pass 0 for that reason.
            if (pdoEntryIndex > 0)
            {
                pdoEntryIndexTmp = EcEniSlaveMdp.RelocatePdoEntryIndex(slotModule.Slot, slotModule.ModuleEntry, pdoIndex, pdoEntryIndex);
                if (pdoEntryIndexTmp == 0)
                {
                    // With pdoEntryIsOptional, a failed entry relocation keeps the caller's
                    // original entry index instead of failing. PdoEntry/Add uses this; Remove and
                    // Edit do not.
                    if (!pdoEntryIsOptional)
                    {
                        Logger.LogError($"Slave PhysAddr={slave.Address}: PdoEntry index not found for {tag}[{i}]");
                        return false;
                    }

                    pdoEntryIndexTmp = pdoEntryIndex;
                }
            }

            pdoIndex = pdoIndexTmp;
            pdoEntryIndex = pdoEntryIndexTmp;

            return true;
        }

        /// <summary>
        /// Removes, adds and renames entries inside existing PDOs. Each change copies the PDO's
        /// entries into a list, modifies that list and writes it back with PdosData.Write. Every
        /// PDO is looked up after MDP relocation of its index.
        /// </summary>
        private bool ParsePdoEntryList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            // Remove PdoEntry during "PdoEntry/Remove" from PDO
            int id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.PdoEntries.DataToRemove)
            {
                UInt32 pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Remove", "PdoIndex", false, out pdoIndex))
                {
                    return false;
                }

                // For a TwinCAT like entry...
                // <PdoEntry>
                //     <Index>7001</Index>
                //     <SubIndex>1</SubIndex>
                //     <Name>Channel 3</Name>
                //     <DataType>BOOL</DataType>
                //     <BitLen>1</BitLen>
                // </PdoEntry>

                // ...that entry will be recognized if only in the ereDictionary "Name" and "Index" attributes
                // are available (what is not mandatory, means vendor dependent).
                // Maybe "Name" and "Type" needs to be added as well if that is not enough in future.

                UInt32 pdoEntryIndex;
                // Both indices may be relocated through an MDP slot in the call after this read.
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Remove", "Index", false, out pdoEntryIndex))
                {
                    return false;
                }

                if (!GeneratePdoIndex(ereDictionary, "PdoEntry/Remove", id, slave, slaveNode, ref pdoIndex, ref pdoEntryIndex))
                {
                    return false;
                }

                UInt32 pdoEntrySubIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Remove", "SubIndex", false, out pdoEntrySubIndex))
                {
                    return false;
                }

                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo not found for PdoEntry/Remove/Entry[{id}]");
                    return false;
                }

                bool pdoEntryRemoved = false;
                // Only the first entry that matches both index and subindex is removed.
                foreach (EcEniSlavePdo.PdoEntry pdoEntry in pdo.PdoEntries)
                {
                    if (pdoEntry.Index != pdoEntryIndex)
                    {
                        continue;
                    }
                    // A null Subindex is compared as 0, so an entry without a subindex is matched
                    // by SubIndex 0.
                    if ((pdoEntry.Subindex ?? 0) != pdoEntrySubIndex)
                    {
                        continue;
                    }

                    // The removal is written and followed by a dependency update at once, before
                    // the next element is processed.
                    var pdoEntries = pdo.PdoEntries.ToList();
                    pdoEntries.Remove(pdoEntry);
                    slave.PdosData.Write(pdo, null, pdoEntries, false);
                    slave.Device.VerifyUpdateDependencies(false);
                    pdoEntryRemoved = true;

                    break;
                }

                // A missing entry is logged but does not fail the slave, and processing continues
                // with the next element.
                if (!pdoEntryRemoved)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: PdoEntry not found for PdoEntry/Remove[{id}]");
                }

                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Add PdoEntry during "PdoEntry/Add" to PDO
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.PdoEntries.DataToAdd)
            {
                UInt32 pdoIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Add", "PdoIndex", false, out pdoIndex))
                {
                    return false;
                }

                string pdoEntryName;
                if (!ReadValue(slaveNode, ereDictionary, "PdoEntry/Add", "Name", false, out pdoEntryName))
                {
                    return false;
                }
                
                UInt32 pdoEntryIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Add", "Index", false, out pdoEntryIndex))
                {
                    return false;
                }

                // For Add, the entry index is relocated only when a mapping exists; otherwise the
                // given index is kept.
                if (!GeneratePdoIndex(ereDictionary, "PdoEntry/Add", id, slave, slaveNode, ref pdoIndex, ref pdoEntryIndex,
                    pdoEntryIsOptional:true))
                {
                    return false;
                }

                UInt32 pdoEntrySubIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Add", "SubIndex", false, out pdoEntrySubIndex))
                {
                    return false;
                }

                string pdoEntryDataType;
                if (!ReadValue(slaveNode, ereDictionary, "PdoEntry/Add", "DataType", false, out pdoEntryDataType))
                {
                    return false;
                }

                UInt32 pdoEntrySize;
                // Size goes through the same hex reader as the indices and is stored as the
                // entry's BitLen.
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Add", "Size", false, out pdoEntrySize))
                {
                    return false;
                }

                // The new entry is appended after the PDO's existing entries. Nothing here checks
                // for an existing entry with the same index and subindex.
                EcEniSlavePdo.PdoEntry pdoEntry = new EcEniSlavePdo.PdoEntry
                {
                    Index = pdoEntryIndex,
                    Subindex = pdoEntrySubIndex,
                    BitLen = pdoEntrySize,
                    Name = pdoEntryName,
                    Datatype = pdoEntryDataType
                };

                // The PDO is looked up only after the entry has been built, so a missing PDO is
                // reported after all attributes were validated.
                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo not found for PdoEntry/Add/Entry[{id}]");
                    return false;
                }

                var pdoEntries = pdo.PdoEntries.ToList();
                pdoEntries.Add(pdoEntry);
                slave.PdosData.Write(pdo, null, pdoEntries, false);
                // Each added entry is written and verified at once, so a second Add to the same
                // PDO starts from a list that already holds the first.
                slave.Device.VerifyUpdateDependencies(false);
                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Edit PdoEntry during "PdoEntry/Edit" from PDO
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.PdoEntries.DataToEdit)
            {
                UInt32 pdoIndex, pdoEntryIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Edit", "PdoIndex", false, out pdoIndex))
                {
                    return false;
                }
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Edit", "Index", false, out pdoEntryIndex))
                {
                    return false;
                }
                if (!GeneratePdoIndex(ereDictionary, "PdoEntry/Edit", id, slave, slaveNode, ref pdoIndex, ref pdoEntryIndex))
                {
                    return false;
                }

                UInt32 pdoEntrySubIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "PdoEntry/Edit", "SubIndex", false, out pdoEntrySubIndex))
                {
                    return false;
                }

                string pdoEntryName;
                if (!ReadValue(slaveNode, ereDictionary, "PdoEntry/Edit", "Name", false, out pdoEntryName))
                {
                    return false;
                }

                EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.Index == pdoIndex);
                if (pdo == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo not found for PdoEntry/Edit/Entry[{id}]");
                    return false;
                }

                var pdoEntries = pdo.PdoEntries.ToList();
                // The new name is set on an element of the copied list, and that list is what
                // Write receives. As with Remove, a null Subindex counts as 0.
                EcEniSlavePdo.PdoEntry pdoEntry = pdoEntries.FirstOrDefault(e => e.Index == pdoEntryIndex &&
                                                                                                  (e.Subindex ?? 0) == pdoEntrySubIndex);

                if (pdoEntry == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: PdoEntry not found for PdoEntry/Edit/Entry[{id}]");
                    return false;
                }

                pdoEntry.Name = pdoEntryName;
                slave.PdosData.Write(pdo, null, pdoEntries, false);
                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            return true;
        }        

        /// <summary>
        /// Applies module changes to the slave's MDP slots in the order Remove, Add, Edit, and does
        /// nothing for slaves without MDP support. A missing or unparsable mandatory attribute
        /// returns false. A missing slot, an occupied slot or an unknown module is only logged, and
        /// the method still returns true.
        /// </summary>
        private bool ParseMdpList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                // Slave does not support MDP. Therefore no MDP parameters should appear
                return true;
            }

            // Remove modules during "Mdp/Remove"
            UInt32 id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.Mdp.DataToRemove)
            {
                UInt32 slotNumber;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "Mdp/Remove", "SlotNr", false, out slotNumber))
                {
                    return false;
                }

                bool controllerFound = false;
                // The slot number is first searched among SlotModulePairs and then fetched again
                // with FindSlot. ClearSlot runs only when both searches find it.
                foreach (EcEniSlaveMdp.SlotModule s in slave.MdpData.SlotModulePairs)
                {
                    if (s.Slot.Nr != slotNumber)
                    {
                        continue;
                    }

                    EcEniSlaveMdp.Slot slot = slave.MdpData.FindSlot(slotNumber);
                    if (slot == null)
                    {
                        break;
                    }

                    slave.MdpData.ClearSlot(slot,null, false);
                    controllerFound = true;
                    break;
                }

                if (!controllerFound)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Slot number not found for Mdp/Remove[{id}]");
                }

                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Add modules during "Mdp/Add"
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.Mdp.DataToAdd)
            {
                UInt32 slotNumber;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "Mdp/Add", "SlotNr", false, out slotNumber))
                {
                    return false;
                }

                UInt32 moduleIdent;
                // ModuleIdent is parsed with ReadValueAsHexIntB, whose failure signal is a null
                // result rather than UInt32.MaxValue, so every UInt32 value, including 0xFFFFFFFF,
                // is accepted as an identity.
                if (!ReadValueAsHexIntB(slaveNode, ereDictionary, "Mdp/Add", "ModuleIdent", false, out moduleIdent))
                {
                    return false;
                }

                string controllerName;
                // Name is optional. Without it, no custom name is set and the module keeps
                // whatever name ApplySlotAndMoveSubsequentAssignments gives it.
                if (!ReadValue(slaveNode, ereDictionary, "Mdp/Add", "Name", true, out controllerName))
                {
                    controllerName = "";
                }

                // init slot/module pair
                EcEniSlaveMdp.Slot slot = slave.MdpData.FindSlot(slotNumber);
                EcEniSlaveMdp.ModuleEntry moduleEntry = slave.MdpData.FindModuleEntry(moduleIdent);
                // A module is placed only into an existing, empty slot, and only when its identity
                // is known. The else branches report which of these three conditions failed,
                // tested in that order.
                if (slot != null && !slot.IsModuleAssigned && moduleEntry != null)
                {
                    slave.MdpData.ApplySlotAndMoveSubsequentAssignments(slot, moduleEntry, null);
                    if (!string.IsNullOrEmpty(controllerName))
                    {
                        slave.MdpData.SetCustomModuleName(slot, controllerName);
                    }
                } 
                else if (slot == null)
                {  
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Slot not found for Mdp/Add[{id}]");
                }
                else if (slot.IsModuleAssigned)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Slot is not empty for Mdp/Add[{id}]");
                }
                else
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Module not found for Mdp/Add[{id}]");
                }

                id++;
            }

            if (id > 0)
            {
                // After modules were added, the renaming sequence from GenerateEniDevice runs for
                // this slave alone. That is one update in EDefault mode, then ENoVerifications
                // before VerifyUniqueVariableNames.
                if (EcEniEngineDefaults.EnableAutoRenamingDuplicateVariables)
                {
                    slave.Device.UpdateDependencyMode = EcEniDevice.EUpdateDependencyMode.EDefault;
                    slave.Device.VerifyUpdateDependencies(false);
                    slave.Device.UpdateDependencyMode = EcEniDevice.EUpdateDependencyMode.ENoVerifications;                

                    EcEniSlave[] s = new EcEniSlave[1];
                    s[0] = slave;
                    slave.Device.VerifyUniqueVariableNames(s, false);
                }
                slave.Device.VerifyUpdateDependencies(false);
            }

            // 6.3.2 Mdp Section <#244: Draft 0.1>
            // Edit modules during "Mdp/Edit"
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.Mdp.DataToEdit)
            {
                UInt32 slotNumber;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "Mdp/Edit", "SlotNr", false, out slotNumber))
                {
                    return false;
                }

                string controllerName;
                if (!ReadValue(slaveNode, ereDictionary, "Mdp/Edit", "Name", false, out controllerName))
                {
                    return false;
                }

                EcEniSlaveMdp.Slot slot = slave.MdpData.FindSlot(slotNumber);
                // Edit only renames. The slot must exist and hold a module, and Name must be
                // non-empty; each failure is logged separately without stopping the list.
                if (slot != null && slot.IsModuleAssigned && !string.IsNullOrEmpty(controllerName))
                {
                    slave.MdpData.SetCustomModuleName(slot, controllerName);
                }
                else if (slot == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: Slot not found for Mdp/Edit[{id}]");
                }
                else
                {
                    if (!slot.IsModuleAssigned)
                    {
                        Logger.LogError($"Slave PhysAddr={slave.Address}: Slot is not assigned for Mdp/Edit[{id}]");
                    }
                    else
                    {
                        Logger.LogError($"Slave PhysAddr={slave.Address}: Name is empty for Mdp/Edit[{id}]");
                    }
                }

                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            return true;
        }

        /// <summary>
        /// Follows the same pattern as GeneratePdoIndex for a CoE init command index. Without MDP
        /// support or without SlotNr, the index is left as it is. Otherwise it is replaced by
        /// RelocateInitCmdIndex's result, and a zero result fails the element.
        /// </summary>
        private bool GenerateInitCmdIndex(Dictionary<string, string> dictionary, string tag, int i, EcEniSlave slave, EcEbiSlave slaveNode, ref UInt32 initCmdIndex)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.EMdp))
            {
                return true;
            }

            UInt32 mdpSlotNr;
            if (!ReadValueAsHexInt(slaveNode, dictionary, tag, "SlotNr", true, out mdpSlotNr))
            {
                return true;
            }

            EcEniSlaveMdp.SlotModule slotModule = slave.MdpData.SlotModulePairs.FirstOrDefault(s => s.Slot.Nr == mdpSlotNr);
            if (slotModule == null)
            {
                Logger.LogError($"Slave PhysAddr={slave.Address}: Slot not found for Pdo/Remove[{i}]");
                return false;
            }

            UInt32 pdoIndexTmp = EcEniSlaveMdp.RelocateInitCmdIndex(slotModule.Slot, slotModule.ModuleEntry, initCmdIndex);
            if (pdoIndexTmp == 0)
            {
                Logger.LogError($"Slave PhysAddr={slave.Address}: Pdo index not found for Pdo/Remove[{i}]");
                return false;
            }

            initCmdIndex = pdoIndexTmp;

            return true;
        }

        /// <summary>
        /// Handles CoE init commands only for slaves with CoE support, in the order Remove, Add,
        /// Edit. Commands are identified by Index, SubIndex and Ccs together. Remove and Edit act
        /// on the first command that matches all three, and only log when none matches.
        /// </summary>
        private bool ParseInitCmdList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.ECoe))
            {
                // Slave does not support InitCmds. Therefore no InitCmds parameters should appear
                return true;
            }

            // Remove init commands during "InitCmd/Remove"
            int id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.InitCmds.DataToRemove)
            {
                UInt32 index;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Remove", "Index", false, out index))
                {
                    return false;
                }

                // Index is relocated through an MDP slot for Remove and Edit, while the Add list
                // below stores its Index as read.
                if (!GenerateInitCmdIndex(ereDictionary, "InitCmd/Remove", id, slave, slaveNode, ref index))
                {
                    return false;
                }

                UInt32 subIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Remove", "SubIndex", false, out subIndex))
                {
                    return false;
                }

                UInt32 ccs;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Remove", "Ccs", false, out ccs))
                {
                    return false;
                }

                bool initCmdRemoved = false;
                foreach (EcEniSlaveCoe.InitCmd initCmd in slave.CoeData.InitCmds)
                {
                    if (initCmd.Index != index || initCmd.SubIndex != subIndex || initCmd.Ccs != ccs)
                    {
                        continue;
                    }

                    // The loop breaks right after RemoveInitCmd, so the collection being
                    // enumerated is not touched again by this loop.
                    slave.CoeData.RemoveInitCmd(initCmd);
                    initCmdRemoved = true;
                    break;
                }

                if (!initCmdRemoved)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: InitCommand not found for InitCmds/Remove[{id}]");
                }

                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Add init commands during "InitCmd/Add"
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.InitCmds.DataToAdd)
            {
                // The command is filled attribute by attribute. Index, SubIndex, Ccs and
                // Transitions are mandatory; Data, Comment and CompleteAccess are optional.
                EcEniSlaveCoe.InitCmd initCmd = new EcEniSlaveCoe.InitCmd();
                UInt32 iTmp;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Add", "Index", false, out iTmp))
                {
                    return false;
                }
                initCmd.Index = iTmp;

                UInt32 sITmp;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Add", "SubIndex", false, out sITmp))
                {
                    return false;
                }
                initCmd.SubIndex = sITmp;

                UInt32 cTmp;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Add", "Ccs", false, out cTmp))
                {
                    return false;
                }
                initCmd.Ccs = cTmp;

                string transitionsTmp;
                if (!ReadValue(slaveNode, ereDictionary, "InitCmd/Add", "Transitions", false, out transitionsTmp))
                {
                    return false;
                }

                // Transitions is a semicolon list. Each token goes through
                // ETransitionHelper.Parse, and tokens that give EUndef are dropped without a
                // message, so text in which every token is dropped leaves the command with no
                // transition.
                string[] transitions = transitionsTmp.Split(';');
                foreach (string s in transitions)
                {
                    ETransition transitionTmp = ETransitionHelper.Parse(s);
                    if (transitionTmp != ETransition.EUndef)
                    {
                        initCmd.Transition.Add(transitionTmp);
                    }
                }

                string dataTmp;
                if (ReadValue(slaveNode, ereDictionary, "InitCmd/Add", "Data", true, out dataTmp))
                {
                    // Data is hex text converted to bytes by EcXmlUtility.ParseHexBinary.
                    initCmd.Data = EcXmlUtility.ParseHexBinary(dataTmp);
                }

                string commentTmp;
                if (ReadValue(slaveNode, ereDictionary, "InitCmd/Add", "Comment", true, out commentTmp))
                {
                    initCmd.Comment = commentTmp;
                }

                bool completeAccess;
                if (ReadValueAsBoolean(slaveNode, ereDictionary, "InitCmd/Add", "CompleteAccess", true, out completeAccess))
                {
                    initCmd.CompleteAccess = completeAccess;
                }

                // AddInitCmd is called without checking for an existing command with the same
                // Index, SubIndex and Ccs.
                slave.CoeData.AddInitCmd(initCmd);
                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Edit init commands during "InitCmd/Edit" 
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.InitCmds.DataToEdit)
            {
                UInt32 index;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Edit", "Index", false, out index))
                {
                    return false;
                }

                if (!GenerateInitCmdIndex(ereDictionary, "InitCmd/Edit", id, slave, slaveNode, ref index))
                {
                    return false;
                }

                UInt32 subIndex;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Edit", "SubIndex", false, out subIndex))
                {
                    return false;
                }

                UInt32 ccs;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "InitCmd/Edit", "Ccs", false, out ccs))
                {
                    return false;
                }

                string data;
                if (!ReadValue(slaveNode, ereDictionary, "InitCmd/Edit", "Data", false, out data))
                {
                    return false;
                }

                bool initCmdFound = false;
                foreach (EcEniSlaveCoe.InitCmd s in slave.CoeData.InitCmds)
                {
                    if (s.Index != index || s.SubIndex != subIndex || s.Ccs != ccs)
                    {
                        continue;
                    }

                    // Data is mandatory for Edit, and the new bytes replace the old ones
                    // completely before the changed object goes to EditInitCmd.
                    s.Data = EcXmlUtility.ParseHexBinary(data);

                    slave.CoeData.EditInitCmd(s);
                    initCmdFound = true;
                    break;
                }

                if (!initCmdFound)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: InitCommand not found for InitCmds/Edit[{id}]");
                }

                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            return true;
        }

        /// <summary>
        /// Uses the same structure for SoE init commands, only on slaves with SoE support. Commands
        /// are identified by Idn together with Chn, and Idn is never relocated through MDP slots.
        /// </summary>
        private bool ParseSoeInitCmdList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.ESoe))
            {
                // Slave does not support SoeInitCmds. Therefore no SoeInitCmds parameters should appear
                return true;
            }

            // Remove SoE init commands during "SoeInitCmd/Remove"
            int id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.SoeInitCmds.DataToRemove)
            {
                // <SoeInitCmd>
                //   <Idn>1234</Idn>
                //   ....
                // </SoeInitCmd> 

                UInt32 idn;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "SoeInitCmd/Remove", "Idn", false, out idn))
                {
                    return false;
                }

                UInt32 chn;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "SoeInitCmd/Remove", "Chn", false, out chn))
                {
                    return false;
                }

                bool initCmdRemoved = false;
                foreach (EcEniSlaveSoe.InitCmd initCmd in slave.SoeData.InitCmds)
                {
                    if (initCmd.Idn != idn || initCmd.Chn != chn)
                    {
                        continue;
                    }

                    slave.SoeData.RemoveInitCmd(initCmd);
                    initCmdRemoved = true;
                    break;
                }

                if (!initCmdRemoved)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: InitCommand not found for SoeInitCmds/Remove[{id}]");
                }

                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Add SoE init commands during "SoeInitCmd/Add"
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.SoeInitCmds.DataToAdd)
            {
                EcEniSlaveSoe.InitCmd initCmd = new EcEniSlaveSoe.InitCmd();
                UInt32 idn;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "SoeInitCmd/Add", "Idn", false, out idn))
                {
                    return false;
                }
                initCmd.Idn = idn;

                UInt32 chn;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "SoeInitCmd/Add", "Chn", false, out chn))
                {
                    return false;
                }
                initCmd.Chn = chn;

                string transitionStr;
                if (!ReadValue(slaveNode, ereDictionary, "SoeInitCmd/Add", "Transitions", false, out transitionStr))
                {
                    return false;
                }

                // As for CoE, the Transitions text is split on semicolons and EUndef results are
                // skipped.
                string[] transitions = transitionStr.Split(';');
                foreach (string s in transitions)
                {
                    ETransition transition = ETransitionHelper.Parse(s);
                    if (transition != ETransition.EUndef)
                    {
                        initCmd.Transition.Add(transition);
                    }
                }

                string data;
                if (ReadValue(slaveNode, ereDictionary, "SoeInitCmd/Add", "Data", true, out data))
                {
                    initCmd.Data = EcXmlUtility.ParseHexBinary(data);
                }

                string comment;
                if (ReadValue(slaveNode, ereDictionary, "SoeInitCmd/Add", "Comment", true, out comment))
                {
                    initCmd.Comment = comment;
                }

                slave.SoeData.AddInitCmd(initCmd);
                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Edit init commands during "SoeInitCmd/Edit" 
            id = 0;
            foreach (Dictionary<string, string> ereDictionary in slaveNode.SoeInitCmds.DataToEdit)
            {
                UInt32 idn;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "SoeInitCmd/Edit", "Idn", false, out idn))
                {
                    return false;
                }

                UInt32 chn;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "SoeInitCmd/Edit", "Chn", false, out chn))
                {
                    return false;
                }

                string data;
                if (!ReadValue(slaveNode, ereDictionary, "SoeInitCmd/Edit", "Data", false, out data))
                {
                    return false;
                }

                bool initCmdModified = false;
                foreach (EcEniSlaveSoe.InitCmd s in slave.SoeData.InitCmds)
                {
                    if (s.Idn != idn || s.Chn != chn)
                    {
                        continue;
                    }

                    s.Data = EcXmlUtility.ParseHexBinary(data);
                    // Only Data changes. The first command that matches Idn and Chn is edited, and
                    // the loop stops there.
                    slave.SoeData.EditInitCmd(s);
                    initCmdModified = true;
                    break;
                }

                if (!initCmdModified)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: InitCommand not found for SoeInitCmds/Edit[{id}]");
                }

                id++;
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            return true;
        }

        /// <summary>
        /// Every CopyLink/Add entry needs all four attributes. The destination slave is looked up
        /// by PhysAddr among the device's slaves, and a link from this slave to it is registered
        /// with the given bit offsets and bit size. There is no Remove or Edit list here.
        /// </summary>
        private bool ParseCopyLinkList(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            // Add copy link
            foreach (Dictionary<string, string> ereDictionary in slaveNode.CopyLinks.DataToAdd)
            {
                UInt32 physAddr;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "CopyLink/Add", "PhysAddr", false, out physAddr))
                {
                    return false;
                }

                UInt32 bitSize;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "CopyLink/Add", "BitSize", false, out bitSize))
                {
                    return false;
                }

                UInt32 srcBitOffs;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "CopyLink/Add", "SrcBitOffs", false, out srcBitOffs))
                {
                    return false;
                }

                UInt32 dstBitOffs;
                if (!ReadValueAsHexInt(slaveNode, ereDictionary, "CopyLink/Add", "DstBitOffs", false, out dstBitOffs))
                {
                    return false;
                }

                // PhysAddr is hex-parsed and compared with each slave's Address. At this point all
                // slaves are already in the device, so the destination may be a slave that is
                // configured later.
                EcEniSlave dstSlave = slave.Device.Slaves.FirstOrDefault(s => s.Address == physAddr);
                if (dstSlave == null)
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: CopyLink parameter PhysAddr is invalid");
                    return false;
                }

                slave.Device.SlaveToSlaveData.ApplyLinkWithRelativeOffsets(slave, dstSlave, srcBitOffs, dstBitOffs, bitSize, false, false);
            }

            return true;
        }

        /// <summary>
        /// Takes the slave's current EoE settings, applies each optional attribute that is present
        /// and writes the settings once at the end; absent attributes keep their values. Invalid
        /// MAC or IP text fails the slave before Write is reached.
        /// </summary>
        private bool ParseEoeParameters(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!slave.IsSupported(EcEniSlave.EFeature.EEoe))
            {
                // Slave does not support Eoe. Therefore no Eoe parameters should appear
                return true;
            }

            // Start with default settings
            EcEniSlaveEoe.EoeSettings settings = slave.EoeData.Settings;

            // Configure EoE
            bool eoeEnabled;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "Enable", true, out eoeEnabled))
            {
                settings.VirtualSwitchPortEnabled = eoeEnabled;
            }

            string eoeMacAddressStr;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "VirtualMacAddress", true, out eoeMacAddressStr))
            {
                // The exact text "Auto" switches to an address generated from the slave address
                // and written into settings.MacAddress. Any other text is a user-defined address
                // that must parse to exactly six bytes.
                if (eoeMacAddressStr.Equals("Auto"))
                {
                    settings.UserdefinedMacAddress = false;
                    EcEoEHelper.GenerateDefaultMacAddress(slave.Address, settings.MacAddress);

                }
                else
                {
                    settings.UserdefinedMacAddress = true;
                    byte[] eoeMacAddress = EcEoEHelper.MacAddressFromString(eoeMacAddressStr);
                    if (eoeMacAddress == null ||eoeMacAddress.Length != 6)
                    {
                        Logger.LogError($"Slave PhysAddr={slave.Address}: Eoe parameter VirtualMacAddress is invalid");                       
                        return false;
                    }

                    // The copy loop runs over settings.MacAddress.Length, filling the existing
                    // array from the six parsed bytes.
                    for (int i = 0; i < settings.MacAddress.Length; i++)
                    {
                        settings.MacAddress[i] = eoeMacAddress[i];
                    }
                }
            }

            bool eoeTimeStampRequested;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "TimeStampRequested", true, out eoeTimeStampRequested))
            {
                settings.TimeStampSupported = eoeTimeStampRequested;
            }

            bool eoePortMode;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "PortMode", true, out eoePortMode))
            {
                settings.IpAddressAssigned = eoePortMode;
            }

            bool eoeOverwriteIpAssignment;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Eoe, "EoE", "OverwriteIpSettings", true, out eoeOverwriteIpAssignment))
            {
                settings.EoESetIpRequest = eoeOverwriteIpAssignment;
            }

            string eoeIpAddressStr;
            IPAddress eoeIpAddress;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "IpAddress", true, out eoeIpAddressStr))
            {
                // IPAddress.TryParse accepts IPv4 and IPv6 text. A failure returns false before
                // the settings are written, and the subnet mask, gateway and DNS server below
                // follow the same rule.
                if (!IPAddress.TryParse(eoeIpAddressStr, out eoeIpAddress))
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: EoE parameter IpAddress is invalid");
                    return false;
                }
                settings.IpAddress = eoeIpAddress;
            }

            string eoeSubnetMaskStr;
            IPAddress eoeSubnetMask;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "SubnetMask", true, out eoeSubnetMaskStr))
            {
                if (!IPAddress.TryParse(eoeSubnetMaskStr, out eoeSubnetMask))
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: EoE parameter SubnetMask is invalid");
                    return false;
                }
                settings.SubnetMask = eoeSubnetMask;
            }

            string eoeDefaultGatewayStr;
            IPAddress eoeDefaultGateway;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DefaultGateway", true, out eoeDefaultGatewayStr))
            {
                if (!IPAddress.TryParse(eoeDefaultGatewayStr, out eoeDefaultGateway))
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: EoE parameter DefaultGateway is invalid");
                    return false;
                }
                settings.DefaultGateway = eoeDefaultGateway;
            }

            string eoeDnsServerStr;
            IPAddress eoeDnsServer;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DnsServer", true, out eoeDnsServerStr))
            {
                if (!IPAddress.TryParse(eoeDnsServerStr, out eoeDnsServer))
                {
                    Logger.LogError($"Slave PhysAddr={slave.Address}: EoE parameter DnsServer is invalid");
                    return false;
                }
                settings.DnsServerIpAddress = eoeDnsServer;
            }

            string eoeDnsName;
            if (ReadValue(slaveNode, slaveNode.Eoe, "EoE", "DnsName", true, out eoeDnsName))
            {
                settings.DnsName = eoeDnsName;
            }

            // All EoE changes are written here in a single call.
            slave.EoeData.Write(settings);

            return true;
        }

        /// <summary>
        /// Each optional Settings attribute that is present is stored and written back immediately,
        /// one Write per attribute, while absent attributes leave the current setting alone. The
        /// method never returns false, because optional reads only skip values that are absent or
        /// cannot be parsed.
        /// </summary>
        private bool ParseSettingsParameters(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            // 6.3.3 Slave -  Overall Configuration Settings <#250 Draft 0.1>
            // 6.3.4 Reduced LRD/LWR Service Usage <#266 Draft 0.2>          
            bool disableLrwService;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "DisableLRW", true, out disableLrwService))
            {
                // DisableLRW is stored as UseLrdLwr only when the slave supports changing its
                // process data mode. Write still runs without that support, with the settings
                // unchanged.
                if (slave.IsSupported(EcEniSlave.EFeature.EChangeProcessDataMode))
                {
                    slave.SettingsData.Settings.UseLrdLwr = disableLrwService;
                }
                slave.SettingsData.Write(slave.SettingsData.Settings,false);
            }

            bool checkVendorId;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "CheckVendorId", true, out checkVendorId))
            {
                slave.SettingsData.Settings.CheckVendorId = checkVendorId;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            bool checkProductCode;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "CheckProductCode", true, out checkProductCode))
            {
                slave.SettingsData.Settings.CheckProductCode = checkProductCode;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            string checkRevisionNoStr;
            if (ReadValue(slaveNode, slaveNode.Settings, "Settings", "CheckRevisionNo", true, out checkRevisionNoStr))
            {
                // The text is converted by EcEniBuilderConfig.ConvertCheckType into the
                // CheckRevisionNo property that GenerateEniDevice reads from trial slaves when it
                // looks for a substitute revision.
                slave.SettingsData.Settings.CheckRevisionNo = EcEniBuilderConfig.ConvertCheckType(checkRevisionNoStr);
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            bool checkSerialNo;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "CheckSerialNo", true, out checkSerialNo))
            {
                slave.SettingsData.Settings.CheckSerialNo = checkSerialNo;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            UInt32 identificationAdo;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "IdentificationAdo", true, out identificationAdo))
            {
                // The parsed value is cut to 16 bits by the cast, so 0x12345 is stored as 0x2345.
                slave.SettingsData.Settings.IdentificationAdo = (UInt16)identificationAdo;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }


            UInt32 watchdogMultiplier;
            // The watchdog, timeout and mailbox size attributes from here on follow the same
            // pattern and are read through ReadValueAsHexInt. A value that fails to parse is
            // skipped without a message, because the read is optional.
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "WatchdogMultiplier", true, out watchdogMultiplier))
            {
                slave.SettingsData.Settings.WatchdogMultiplier = watchdogMultiplier;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            UInt32 pdiWatchdog;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "PdiWatchdog", true, out pdiWatchdog))
            {
                slave.SettingsData.Settings.PdiWatchdog = pdiWatchdog;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            UInt32 smWatchdog;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "SmWatchdog", true, out smWatchdog))
            {
                slave.SettingsData.Settings.SmWatchdog = smWatchdog;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            bool potRefClock;
            if (ReadValueAsBoolean(slaveNode, slaveNode.Settings, "Settings", "PotentialRefClock", true, out potRefClock))
            {
                slave.SettingsData.Settings.ActivatedAsPotentialRefClock = potRefClock;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            // 6.5.1 Generic Mailbox Section Elements <#358: Draft 0.4>
            UInt32 mailBoxAccessTimout;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "MailboxAccessTimout", true, out mailBoxAccessTimout))
            {
                slave.SettingsData.Settings.MailboxAccessTimout = mailBoxAccessTimout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            // 6.5.2 CoE Communication Section Elements <#359: Draft 0.4>
            UInt32 preopTimeout;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "PreopTimeout", true, out preopTimeout))
            {
                slave.SettingsData.Settings.PreopTimeout = preopTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            UInt32 safopOpTimeout;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "SafeopOpTimeout", true, out safopOpTimeout))
            {
                slave.SettingsData.Settings.SafeopOpTimeout = safopOpTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            UInt32 backInitTimeout;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "BackToInitTimeout", true, out backInitTimeout))
            {
                slave.SettingsData.Settings.BackToInitTimeout = backInitTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            UInt32 backSafeopTimeout;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "BackToSafeopTimeout", true, out backSafeopTimeout))
            {
                slave.SettingsData.Settings.BackToSafeopTimeout = backSafeopTimeout;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            UInt32 mbxSyncMsizeOut;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "MailBoxOutputSize", true, out mbxSyncMsizeOut))
            {
                slave.SettingsData.Settings.MailBoxOutputSize = mbxSyncMsizeOut;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            UInt32 mbxSyncMsizeIn;
            if (ReadValueAsHexInt(slaveNode, slaveNode.Settings, "Settings", "MailBoxInputSize", true, out mbxSyncMsizeIn))
            {
                slave.SettingsData.Settings.MailBoxInputSize = mbxSyncMsizeIn;
                slave.SettingsData.Write(slave.SettingsData.Settings, false);
            }

            return true;
        }

        /// <summary>
        /// Sets gateway-slave XML values and adds variables to the slave's virtual PDOs, but only
        /// when gateway support is enabled and the slave has XML data. Settings elements name an
        /// entry and a sub-entry by Name and SubName. Inputs and Outputs elements add a variable of
        /// a named data type to the first virtual input or output PDO.
        /// </summary>
        private bool ParseTypeSpecificParameters(EcEniSlave slave, EcEbiSlave slaveNode)
        {
            if (!EcEniEngineDefaults.EnableGatewaySlavesSupport)
            {
                // don't show anything if the XML slave support should be ignored
                return true;
            }

            if (!slave.XmlSlaveData.IsSupported)
            {
                // don't show anything if the XML data is not supported
                return true;
            }
            slave.Device.VerifyUpdateDependencies(false);

            // Configure XML variables
            int id = 0;
            if (slaveNode.TypeSpecific.Settings.Count > 0)
            {
                foreach (Dictionary<string, string> ereDictionary in slaveNode.TypeSpecific.Settings)
                {
                    string name;
                    if (!ReadValue(slaveNode, ereDictionary, "TypeSpecific/Settings", "Name", false, out name))
                    {
                        return false;
                    }

                    string subName;
                    if (!ReadValue(slaveNode, ereDictionary, "TypeSpecific/Settings", "SubName", false, out subName))
                    {
                        return false;
                    }

                    string value;
                    // Value is optional, and an absent value is written as an empty string.
                    if (!ReadValue(slaveNode, ereDictionary, "TypeSpecific/Settings", "Value", true, out value))
                    {
                        value = "";
                    }

                    // Names are matched with case-sensitive Equals, and an unknown entry or
                    // sub-entry fails the slave.
                    EcEniSlaveXml.Entry entry = slave.XmlSlaveData.Entries.FirstOrDefault(e => e.Name.Equals(name));
                    if (entry == null)
                    {
                        LogError($"Slave PhysAddr={slave.Address}: Name of type specific setting not found TypeSpecific/Settings[{id}]");
                        return false;
                    }

                    EcEniSlaveXml.SubEntry subEntry = entry.SubEntries.FirstOrDefault(e => e.Name.Equals(subName));
                    if (subEntry == null)
                    {
                        LogError($"Slave PhysAddr={slave.Address}: SubName of type specific setting not found TypeSpecific/Settings[{id}]");
                        return false;
                    }
                    // The value text is written to the sub-entry, and a dependency update follows
                    // each setting.
                    slave.XmlSlaveData.Write(subEntry, value, false);
                    slave.Device.VerifyUpdateDependencies(false);

                    id++;
                }
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Configure XML input variables
            id = 0;
            // The first input PDO whose Virtual flag is true hosts all input variables, and a null
            // Virtual counts as false. Without such a PDO, the Inputs list is ignored entirely.
            EcEniSlavePdo.Pdo pdoInput = slave.PdosData.Pdos.FirstOrDefault(p => p.IsOutput == false && (p.Virtual ?? false));
            if (pdoInput != null)
            {
                foreach (Dictionary<string, string> ereDictionary in slaveNode.TypeSpecific.Inputs)
                {
                    string name;
                    if (!ReadValue(slaveNode, ereDictionary, "TypeSpecific/Inputs", "Name", false, out name))
                    {
                        return false;
                    }

                    string typeStr;
                    if (!ReadValue(slaveNode, ereDictionary, "TypeSpecific/Inputs", "Type", false, out typeStr))
                    {
                        return false;
                    }

                    EcEniSlaveCoe.OdDataType type = null;
                    List<EcEniSlaveCoe.OdDataType> dataTypes = slave.XmlSlaveData.GetDataTypes();
                    // The data type is found by exact name among the types returned by
                    // XmlSlaveData.GetDataTypes.
                    foreach (EcEniSlaveCoe.OdDataType t in dataTypes)
                    {
                        if (!t.Name.Equals(typeStr))
                        {
                            continue;
                        }

                        type = t;
                        break;
                    }

                    if (type == null)
                    {
                        LogError($"Slave PhysAddr={slave.Address}: Type specific data type not found TypeSpecific/Inputs[{id}]");
                        return false;
                    }

                    // The PDO is looked up again by the index of pdoInput. When it is found, the
                    // variable is added with the type's name and bit size, and id counts only
                    // variables that were actually added.
                    EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.IsOutput == false && p.Index == pdoInput.Index);
                    if (pdo != null)
                    {
                        slave.VariablesData.AddVariable(pdo, name, type.Name, type.BitSize, 0, false);
                        // Call VerifyUpdateDependencies to make sure that the input variables known to the master
                        slave.Device.VerifyUpdateDependencies(false);
                        id++;
                    }
                }
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            // Configure XML output variables
            id = 0;
            // Outputs mirror the input handling, using the first virtual output PDO.
            EcEniSlavePdo.Pdo pdoOutput = slave.PdosData.Pdos.FirstOrDefault(p => p.IsOutput == true && (p.Virtual ?? false));
            if (pdoOutput != null)
            {
                foreach (Dictionary<string, string> ereDictionary in slaveNode.TypeSpecific.Outputs)
                {
                    string name;
                    if (!ReadValue(slaveNode, ereDictionary, "TypeSpecific/Outputs", "Name", false, out name))
                    {
                        return false;
                    }

                    string type;
                    if (!ReadValue(slaveNode, ereDictionary, "TypeSpecific/Outputs", "Type", false, out type))
                    {
                        return false;
                    }

                    EcEniSlaveCoe.OdDataType dataType = slave.XmlSlaveData.GetDataTypes().FirstOrDefault(d =>
                    {
                        return d.Name.Equals(type);
                    });
                    if (dataType == null)
                    {
                        LogError($"Slave PhysAddr={slave.Address}: Type specific data type not found TypeSpecific/Outputs[{id}]");
                        return false;
                    }

                    EcEniSlavePdo.Pdo pdo = slave.PdosData.Pdos.FirstOrDefault(p => p.IsOutput == true && p.Index == pdoOutput.Index);
                    if (pdo != null)
                    {
                        slave.VariablesData.AddVariable(pdo, name, dataType.Name, dataType.BitSize, 0, false);

                        // Call VerifyUpdateDependencies to make sure that the output variables known to the master
                        slave.Device.VerifyUpdateDependencies(false);
                        id++;
                    }
                }
            }

            if (id > 0)
            {
                slave.Device.VerifyUpdateDependencies(false);
            }

            return true;
        }

        /// <summary>
        /// Base reader for every attribute. A missing key sets val to null and returns false,
        /// logging only when the attribute is mandatory. A present key returns its text unchanged,
        /// even when it is empty.
        /// </summary>
        private static bool ReadValue(EcEbiSlave slave, Dictionary<string, string> dictionary, string path,
            string name, bool optional, out string val)
        {
            val = null;

            if (!dictionary.ContainsKey(name))
            {
                if (!optional)
                {
                    // The message gives the slave's station address, the path, the key's position
                    // from DictionaryIndexOf and the attribute name.
                    LogError($"Slave PhysAddr={slave.StationAddress}: Attribute not found [{path}][{DictionaryIndexOf(dictionary,name)}]@{name}");
                }

                return false;
            }
            val = dictionary[name];

            return true;
        }

        /// <summary>
        /// Adds hex parsing on top of ReadValue. UInt32.MaxValue from ParseHexInt is treated as a
        /// format error, so this reader never returns true with that value. The error is logged
        /// only for mandatory attributes, but false is returned in both cases.
        /// </summary>
        private static bool ReadValueAsHexInt(EcEbiSlave slave, Dictionary<string, string> dictionary, string path, string name, bool optional, out UInt32 val)
        {
            val = 0;

            string tmp;
            if (!ReadValue(slave, dictionary, path, name, optional, out tmp))
            {
                return false;
            }

            val = ParseHexInt(tmp);

            if (val >= UInt32.MaxValue)
            {
                if (!optional)
                {
                    LogError($"Slave PhysAddr={slave.StationAddress}: Wrong format for attribute [{path}][{DictionaryIndexOf(dictionary, name)}]@{name}");
                }

                return false;
            }

            return true;
        }

        private static bool ReadValueAsHexIntB(EcEbiSlave slave, Dictionary<string, string> dictionary, string path, string name, bool optional, out UInt32 val)
        {
            val = 0;

            string tmp;
            if (!ReadValue(slave, dictionary, path, name, optional, out tmp))
            {
                return false;
            }

            // ParseHexIntB signals failure with null, so this variant accepts every UInt32 value,
            // including 0xFFFFFFFF. Mdp/Add uses it for ModuleIdent.
            UInt32? inttmp = EcXmlUtility.ParseHexIntB(tmp);

            if (inttmp == null)
            {
                if (!optional)
                {
                    LogError($"Slave PhysAddr={slave.StationAddress}: Wrong format for attribute [{path}][{DictionaryIndexOf(dictionary, name)}]@{name}");
                }

                return false;
            }

            val = (UInt32)inttmp;

            return true;
        }


        /// <summary>
        /// Only a missing attribute can make this read fail. Whatever text is present goes to
        /// ParseBoolean, and its result is returned together with true.
        /// </summary>
        private static bool ReadValueAsBoolean(EcEbiSlave slave, Dictionary<string, string> dictionary, string path, string name, bool optional, out bool val)
        {
            val = false;

            string tmp;
            if (!ReadValue(slave, dictionary, path, name, optional, out tmp))
            {
                return false;
            }

            val = ParseBoolean(tmp);
            return true;
        }

        /// <summary>
        /// Returns the position of a key in the dictionary's enumeration order, or 0 when the key
        /// is absent, for use in error messages.
        /// </summary>
        private static int DictionaryIndexOf(Dictionary<string, string> dictionary, string name)
        {
            int i = 0;
            foreach (KeyValuePair<string, string> keyValuePair in dictionary)
            {
                if (keyValuePair.Key.Equals(name))
                {
                    return i;
                }
                i++;
            }

            return 0;
        }

        /// <summary>
        /// Configures the EcEniFile's master device from the master node. Name, cycle time, DC
        /// settings and cyclic tasks are written with SettingsUpdate. Master sync units are then
        /// created or renamed and written with CyclicTasksData.Write. The cyclic tasks are set up
        /// first, because each sync unit's TaskId is checked against the CyclicTasks list built
        /// here; invalid entries are logged and skipped.
        /// </summary>
        private EcEniDevice CreateDevice(EcEniFile eniFile, EcEbiDevice masterNode)
        {
            // get the master device
            EcEniDevice device = eniFile.Device;
            if (masterNode == null)
            {
                // Without a master node, the device is returned untouched.
                return device;
            }

            device.Name = masterNode.Name;

            // Configure Settings
            device.SettingsData.CycleTimeUs = masterNode.CycleTimeUs;

            // Configure Dc parameters
            if (masterNode.DcInfo != null)
            {
                // DcMode accepts exactly "BusShift", "MasterShift" or "ExternalSync". Any other
                // non-empty text logs a warning and keeps the current mode, and an empty value is
                // ignored.
                if (!String.IsNullOrEmpty(masterNode.DcInfo.DcMode))
                {
                    if (masterNode.DcInfo.DcMode.Equals("BusShift"))
                    {
                        device.SettingsData.DcMode = EcEniDevice.SettingsDcMode.EDcModeBusShift;
                    }
                    else if (masterNode.DcInfo.DcMode.Equals("MasterShift"))
                    {
                        device.SettingsData.DcMode = EcEniDevice.SettingsDcMode.EDcModeMasterShift;
                    }
                    else if (masterNode.DcInfo.DcMode.Equals("ExternalSync"))
                    {
                        device.SettingsData.DcMode = EcEniDevice.SettingsDcMode.EDcModeExternalSync;
                    }
                    else
                    {
                        Logger.LogWarn("Wrong format for attribute Master/Dc@Mode. Using default mode");
                    }
                }

                // The two flags are copied whenever DcInfo exists, even when DcMode was empty or
                // not recognized.
                device.SettingsData.SyncWindowMonitoring = masterNode.DcInfo.SyncWindowMonitoring;
                device.SettingsData.SystemTime64Bit = masterNode.DcInfo.SystemTime64Bit;
            }

            // Configure cyclic tasks
            foreach (Dictionary<string, string> ereDictionary in masterNode.CyclicTasks)
            {
                // A cyclic task entry without TaskId is skipped with an error.
                if (!ereDictionary.ContainsKey("TaskId"))
                {
                    Logger.LogError($"Master: TaskId not found for CyclicTask[{masterNode.CyclicTasks.IndexOf(ereDictionary)}]");
                    continue;
                }

                if (ereDictionary.ContainsKey("SlaveSyncUnits") && ereDictionary["SlaveSyncUnits"].Length > 0)
                {
                    Logger.LogWarn($"Master: Deprecated tag 'SlaveSyncUnits' found for CyclicTask[{masterNode.CyclicTasks.IndexOf(ereDictionary)}]. Please use 'SyncUnitPairs'.");
                }

                // TaskId "0" never creates a task; it only updates the comment of CyclicTasks[0],
                // which must already exist. Any other TaskId is appended as a new task, with no
                // check for a duplicate TaskId.
                if (ereDictionary["TaskId"].Equals("0"))
                {
                    // special case: setup of task 0
                    if (ereDictionary.ContainsKey("Comment"))
                    {
                        device.SettingsData.CyclicTasks[0].Comment = ereDictionary["Comment"]; // optional
                    }
                }
                else
                {
                    EcEniDevice.Settings.CyclicTask newCyclicTask = new EcEniDevice.Settings.CyclicTask
                    {
                        TaskId = ereDictionary["TaskId"]
                    };

                    if (ereDictionary.ContainsKey("CycleTime"))
                    {
                        // CycleTime is parsed with ParseUint and set only when it is given.
                        newCyclicTask.CycleTime = ParseUint(ereDictionary["CycleTime"]);
                    }

                    if (ereDictionary.ContainsKey("Comment"))
                    {
                        newCyclicTask.Comment = ereDictionary["Comment"];
                    }

                    device.SettingsData.CyclicTasks.Add(newCyclicTask);
                }
            }

            // write settings back to device
            device.SettingsUpdate(device.SettingsData, false);

            // Configure Master Sync Units
            foreach (Dictionary<string, string> masterSyncUnit in masterNode.MasterSyncUnits)
            {
                // check if sync unit ID is available
                if (!masterSyncUnit.ContainsKey("MsuId"))
                {
                    Logger.LogError($"Master: MsuId not found for MasterSyncUnit[{masterNode.MasterSyncUnits.IndexOf(masterSyncUnit)}]");
                    continue;
                }

                // check if task ID is available
                if (masterSyncUnit.ContainsKey("TaskId") &&
                    device.SettingsData.CyclicTasks.All(t => !t.TaskId.Equals(masterSyncUnit["TaskId"])))
                {
                    // A TaskId that is given must equal, as text, the TaskId of a cyclic task,
                    // counting task 0 and the tasks just appended.
                    Logger.LogError($"Master: TaskId not found for MasterSyncUnit[{masterNode.MasterSyncUnits.IndexOf(masterSyncUnit)}]");
                    continue;
                }

                // check if sync unit is not yet availalbe
                if (masterSyncUnit.ContainsKey("MsuId"))
                {
                    // An MsuId that already exists is not created again. If Name is given, only
                    // the existing unit's name changes; otherwise the entry has no effect.
                    EcEniDeviceCyclicTasks.MasterSyncUnit muSync = device.CyclicTasksData.MasterSyncUnits.FirstOrDefault(
                        t => (t.SyncUnitId == ParseUint(masterSyncUnit["MsuId"])));
                    if (muSync != null)
                    {
                        if (!masterSyncUnit.ContainsKey("Name"))
                        {
                            continue;
                        }
                        muSync.Name = masterSyncUnit["Name"];
                        continue;
                    }
                }

                // create new one
                UInt16 syncUnitId = (UInt16)ParseUint(masterSyncUnit["MsuId"]);
                // A new unit starts with the first cyclic task's TaskId and the name
                // "MasterSyncUnit " followed by its id, so MsuId 3 gives "MasterSyncUnit 3".
                // TaskId and Name from the entry override these defaults, and the id is cut to 16
                // bits by the cast.
                EcEniDeviceCyclicTasks.MasterSyncUnit newMasterSyncUnit = new EcEniDeviceCyclicTasks.MasterSyncUnit
                {
                    SyncUnitId = syncUnitId,
                    TaskId = device.SettingsData.CyclicTasks[0].TaskId, //first cyclic task per default,
                    Name = "MasterSyncUnit " + syncUnitId
                };

                if (masterSyncUnit.ContainsKey("TaskId"))
                {
                    newMasterSyncUnit.TaskId = masterSyncUnit["TaskId"];
                }

                if (masterSyncUnit.ContainsKey("Name"))
                {
                    newMasterSyncUnit.Name = masterSyncUnit["Name"];
                }

                // Fixed offsets are used only when both InputOffset and OutputOffset are present;
                // one of them alone is ignored.
                if (masterSyncUnit.ContainsKey("InputOffset") && masterSyncUnit.ContainsKey("OutputOffset"))
                {
                    newMasterSyncUnit.UseFixedOffsets = true;
                    newMasterSyncUnit.InputOffset = ParseUint(masterSyncUnit["InputOffset"]);
                    newMasterSyncUnit.OutputOffset = ParseUint(masterSyncUnit["OutputOffset"]);
                }

                device.CyclicTasksData.MasterSyncUnits.Add(newMasterSyncUnit);
            }

            // write settings back to device
            device.CyclicTasksData.Write(device.CyclicTasksData.MasterSyncUnits, device.CyclicTasksData.SyncUnitPairs, false);

            // The device object returned here is the one GenerateEniDevice goes on to fill with
            // slaves.
            return device;
        }

        /// <summary>
        /// Function for printing out errors for a slave.
        /// </summary>
        /// <param name="slave">Invalid slave</param>
        /// <param name="errStr">Error message</param>
        private static void LogSlaveError(EcEniSlave slave, string errStr)
        {
            // Slave errors go to LogManager.GlobalLogger, not to the Logger property created in
            // Init, prefixed with the slave address, as in "Slave PhysAddr=1001: Previous port is
            // missing.".
            LogManager.GlobalLogger.LogError(String.Format("Slave PhysAddr={0}: {1}", slave.Address, errStr));
        }

        public static void LogError(string message)
        {
            // Static, so the static readers above can report errors; it writes to the same global
            // logger as LogSlaveError.
            LogManager.GlobalLogger.LogError(message);
        }

        public static void LogWarn(string message)
        {
            LogManager.GlobalLogger.LogWarn(message);
        }

        public static UInt32 ParseHexInt(string str)
        {
            // Callers in this class treat UInt32.MaxValue from this parser as a failed parse.
            return EcXmlUtility.ParseHexInt(str);
        }

        public static UInt32 ParseUint(string str)
        {
            // ParseUint serves sync unit ids, physical addresses in sync unit pairs, cycle times
            // and fixed offsets, while the slave attribute readers go through ParseHexInt.
            return EcXmlUtility.ParseUint(str);
        }

        public static bool ParseBoolean(string str)
        {
            return EcXmlUtility.ParseBoolean(str);
        }

        public static string FixPlatformPath(string path)
        {
            return EcXmlUtility.FixPlatformPath(path);
        }
    }
}
