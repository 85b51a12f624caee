/*
 * Builds an EtherCAT network configuration (ENI) from an in-memory Network and reads a few items
 * back out of finished ENI XML. OutputEniFile and OutputEniFileDll first turn every reachable
 * slave module into a Structure.Slave inside a Configuration, recording its PDO, init-command, DC,
 * module-slot and option edits. They then write that configuration as config.xml under the project
 * data folder and gather the ESI description folders the slaves need. OutputEniFile runs an
 * external EniBuilder executable on the result, while OutputEniFileDll drives the in-process
 * EniBuilder.Instance. The static cache map holds which ESI files were last used for each ESI
 * cache path, so later in-process runs can reload that cache instead of rebuilding it. The
 * compressed and byte-array outputs wrap OutputEniFile in a throw-away temp folder and compress
 * its XML with LZMA.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.XPath;

using System.Collections.Generic;
using System.Diagnostics;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Network.ProjectConverter.ECAT.Struct;
using SolsaVel.Define.Project;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherCAT.InitCommand;
using SolsaVel.Network.EtherCAT.Pdo;
using SolsaVel.DescriptionFile.Manager;
using EcEniEngine.Xml.Ebi;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Language;
using MoreLinq;
using System.Reflection;
using SolsaVel.Network.EtherCAT.Structure;
using static EcEniEngine.EcEniFile;
using EcEniEngine;
using PelreLin.DIAStudio.Network.EtherCAT;
using ModifySymbol = SolsaVel.Network.EtherCAT.Pdo.ModifySymbol;
using InitCmdModifySymbol = SolsaVel.ProjectFile.V0008.ModifySymbol;
using ESIPaser = SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser;

namespace SolsaVel.Network.EtherCAT.Eni
{
    /// <summary>
    /// Static helpers only; all shared state lives in the two static fields below, which persist
    /// for the life of the AppDomain.
    /// </summary>
    static class EniGenerator
    {
        /// <summary>
        /// Keyed by the full path of an ESI cache file and holding the ESI file set used the last
        /// time that cache was built or loaded; the in-process CreateEni overloads read and replace
        /// the entry on each run to choose between BuildEsiCache and LoadEsiCache.
        /// </summary>
        internal static readonly Dictionary<string, HashSet<string>> CACHE_FILES_BY_CACHE_FILE_PATH = new Dictionary<string, HashSet<string>>();

        /// <summary>
        /// Default location of the external builder, relative to the application base directory;
        /// only the process-launching CreateEni overload reads it, and it checks that the file
        /// exists before every run.
        /// </summary>
        internal static string _eniBuilderExePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Tools", "ENIBuilder", "EniBuilder.exe");


        /// <summary>
        /// Replaces the executable path for all later runs; nothing is validated here, so a wrong
        /// path surfaces later as a "file does not exist" failure from CreateEni.
        /// </summary>
        internal static void SetEniBuilderExePath(string newPath)
        {
            _eniBuilderExePath = newPath;
        }

        #region --- Eni Output

        /// <summary>
        /// Writes the ENI into a private temp folder, compresses it to tmpFileCompressed, and
        /// reports failures as MyResult values rather than exceptions. The caller's compressed file
        /// stays in place, while the uncompressed XML is removed with the temp folder.
        /// </summary>
        internal static MyResult OutputEniCompressedFile(Network network, string tmpFileCompressed, bool layoutEWithProtocolHeaders, bool includeSlaves)
        {
            // A random folder name under the system temp path keeps concurrent calls from sharing
            // the same eni.xml.
            string tmpFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(tmpFolder);

                string tmpFileUncompressed = Path.Combine(tmpFolder, "eni.xml");

                // The folder holding eni.xml also becomes the builder's working folder, so
                // temp/ESI and ESICache.xml are created inside this throw-away folder too and are
                // deleted with it.
                var resultEni = OutputEniFile(network, tmpFileUncompressed, layoutEWithProtocolHeaders, includeSlaves);
                if(resultEni.Result)
                {
                    // The LZMA step only runs after a successful ENI write; its error text is
                    // wrapped in the localized compress-failure message.
                    MyResult resultCompressEni = ThirdPartyExeUtil.CompressWithLzma(tmpFileUncompressed, tmpFileCompressed);
                    if (resultCompressEni.Result)
                    {
                        return MyResult.OK();
                    }
                    else
                    {
                        return MyResult.Failure(string.Format(Message.ECAT_CompressEniFailed_Format, resultCompressEni.ErrorMessage));
                    }
                }
                else
                {
                    return MyResult.Failure(resultEni.ErrorMessage);
                }
            }
            catch (Exception eniError)
            {
                // Any exception from folder creation, ENI generation or compression ends up here,
                // with the full exception text appended to the message.
                return MyResult.Failure($"EniGenerator OutputEniByteArray error{eniError.ToString()}");
            }
            finally
            {
                // Cleanup runs on success, failure and exception alike; a failed delete is ignored
                // so it can never replace the real result.
                try
                {
                    Directory.Delete(tmpFolder, true);
                }
                catch (Exception)
                {
                    // ignore tmp folder deletion error
                }
            }
        }

        /// <summary>
        /// Same pipeline as OutputEniCompressedFile, but the compressed file is also kept inside
        /// the temp folder and its bytes are returned, so nothing is left on disk afterwards.
        /// </summary>
        internal static MyResult<byte[]> OutputEniByteArray(Network network, bool layoutEWithProtocolHeaders, bool includeSlaves)
        {
            string tmpFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(tmpFolder);

                string tmpFileUncompressed = Path.Combine(tmpFolder, "eni.xml");
                // A second random name keeps the compressed output distinct from eni.xml within
                // the same folder.
                string tmpFileCompressed = Path.Combine(tmpFolder, Path.GetRandomFileName());

                var resultEni = OutputEniFile(network, tmpFileUncompressed, layoutEWithProtocolHeaders, includeSlaves);
                if (resultEni.Result)
                {
                    MyResult resultCompressEni = ThirdPartyExeUtil.CompressWithLzma(tmpFileUncompressed, tmpFileCompressed);
                    if (resultCompressEni.Result)
                    {
                        // ReadAllBytes is evaluated before the finally block deletes the folder,
                        // so the returned array is complete even though the file is gone when the
                        // caller receives it.
                        return MyResult<byte[]>.OK(File.ReadAllBytes(tmpFileCompressed));
                    }
                    else
                    {
                        return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressEniFailed_Format, resultCompressEni.ErrorMessage));
                    }

                }
                else
                {
                    return MyResult<byte[]>.Failure(resultEni.ErrorMessage);
                }

            }
            catch (Exception eniError)
            {
                return MyResult<byte[]>.Failure($"EniGenerator OutputEniByteArray error{eniError.ToString()}");
            }
            finally
            {
                try
                {
                    Directory.Delete(tmpFolder, true);
                }
                catch (Exception)
                {
                    // ignore tmp folder deletion error
                }
            }
        }

        #region OutputEniFile

        /// <summary>
        /// Converts the network into config.xml, stages the needed ESI folders next to the ENI
        /// path, checks the cyclic datagram size, and then lets the external builder write
        /// eniFilePath. Each step returns on its first failure, so later files are not touched once
        /// an earlier step fails.
        /// </summary>
        internal static MyResult OutputEniFile(Network network, string eniFilePath, bool layoutEWithProtocolHeaders, bool includeSlaves)
        {
            // Null, empty or whitespace-only paths are rejected before any file-system work.
            if (string.IsNullOrWhiteSpace(eniFilePath))
            {
                return MyResult.Failure("ENI out path not specified");
            }

            var config = new Configuration();
            // The ESI path stored in the configuration is the installed description folder, while
            // the builder itself is given the staged temp/ESI copy further down.
            config.Info.EsiPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH, "ESI");
            config.Info.EniFileName = eniFilePath;
            config.Master.Dc = new Structure.Master.MasterDc();
            // Master DC mode is written as the enum's description text, and the cycle time is
            // copied as the master's sync cycle time in microseconds.
            config.Master.Dc.DcMode = network.MasterNode.DcMode.GetDescription();
            config.Master.CycleTimeUs = network.MasterNode.SyncCycleTime;
            List<NodeInfo_ECAT_DeviceBase> moduleInfoList;
            // Slaves are taken from the master's PortB chain, followed by each non-fixed
            // hot-connect master and the chains on its output (non-input) ports; with
            // includeSlaves false the configuration holds the master only.
            if (includeSlaves)
            {
                moduleInfoList = network.GetAllSlaveConnectedToSpecificPort(network.MasterNode.PortB);
                foreach (var nonfixedMaster in network.NonFixedHotConnectMasters)
                {
                    moduleInfoList.Add(nonfixedMaster);
                    // Null ports and input ports are skipped, so only downstream chains of each
                    // hot-connect master are appended.
                    nonfixedMaster.Ports
                        .Where(x => x != null && !x.Input)
                        .ForEach(x =>
                            {
                                moduleInfoList.AddRange(network.GetAllSlaveConnectedToSpecificPort(x));
                            });
                }
            }
            else
            {
                // An empty list makes every per-slave loop below a no-op and leaves esiPaths
                // empty.
                moduleInfoList = new List<NodeInfo_ECAT_DeviceBase>(0);
            }

            // Local helper giving one failure text for a null entry in the module list.
            MyResult ReturnInternalError()
            {
                return MyResult.Failure("internal error");
            }

            // One Group entry is added per group master, and its members are every listed module
            // with the same group name, the master included. For example, master 1002 and member
            // 1003 in one group give Members "1002;1003". Two masters sharing a name would add two
            // entries with the same member list.
            foreach (var groupMaster in moduleInfoList.Where(x => x.Group != null && x.Group.IsGroupMaster == true))
            {
                var groupMembers = moduleInfoList.Where(x => x.Group != null && x.Group.GroupName == groupMaster.Group.GroupName);
                config.Master.Groups.Add(new Structure.Master.Group()
                {
                    TaskId = default(short),
                    Name = groupMaster.Group.GroupName,
                    HcIdentificationValue = groupMaster.Group.IdentificationValue,
                    Members = string.Join(";", groupMembers.Select(x => x.Information.StationAddress))
                });
            }

            {
                var try2FixPdoInconsistent = new List<NodeInfo_ECAT_DeviceBase>();
                foreach (var module in moduleInfoList)
                {
                    bool consistent = true;
                    if (consistent)
                    {
                        consistent = module.CheckOriginPdoConsistensy();
                    }
                    if (consistent)
                    {
                        consistent = module.CheckOriginInitCmdConsistensy();
                    }
                    if (!consistent)
                    {
                        try2FixPdoInconsistent.Add(module);
                    }
                }
            }

            // A set, so slaves sharing one ESI device folder cause a single copy of it.
            var esiPaths = new HashSet<string>();
            foreach (var module in moduleInfoList)
            {
                // A null module aborts the whole output rather than being skipped.
                if (module == null)
                {
                    return ReturnInternalError();
                }
                // The station address is narrowed to ushort for the slave structure, and it is
                // also the key that group member lists and child slaves refer to.
                var slave = new Structure.Slave((ushort)module.Information.StationAddress);

                slave.Description.VendorId = module.Information.VendorId;
                slave.Description.ProductCode = module.Information.ProductCode;
                slave.Description.RevisionNo = module.Information.RevisionNo;
                // Tx and Rx PDO edits, then init commands, DC operation mode, module-slot (MDP)
                // changes and option settings are all applied to this one slave object before it
                // is added to the configuration.
                SetPdoConfig(module, slave, PdoMappingType.TxPdo);
                SetPdoConfig(module, slave, PdoMappingType.RxPdo);
                SetInitCmdsConfig(module, slave);

                SetOpMode(module, slave);

                SetMdp(slave, module);
                SetEoE(slave, module);
                // Because && binds tighter than ||, this is true when the module is a group master
                // with no upstream connection, or when its PortA links straight to the master
                // node. Either way the slave is added at the top level with parent address 0.
                if (module.Group != null && module.Group.IsGroupMaster && module.PortA.ConnectTo == null || module.PortA.ConnectTo.Node == network.MasterNode)
                {
                    config.AddSlave(true, slave, 0);
                }
                else
                {
                    // Otherwise the slave is attached beneath the upstream module, using that
                    // module's station address and the name of the port it is plugged into.
                    var connectPort = module.PortA.ConnectTo;
                    var masterModule = connectPort.Node as NodeInfo_ECAT_DeviceBase;
                    var port = connectPort.Port;
                    config.AddSlave(false, slave, masterModule.Information.StationAddress, port.ToString());
                }
                // Each slave's ESI device folder must be resolvable; if it is not, the output
                // stops with a message naming the device and asking for the ESI to be reinstalled.
                MyResult<string> esiFolderPathToCopy = EsiReader.GetEsiDeviceFolderPath(module.DeviceInfo.EsiDevice);
                if (!esiFolderPathToCopy.Result)
                {
                    return MyResult.Failure(string.Format(Message.ECAT_Eni_ReinstallEsi,module.Information.DeviceName));
                }
                esiPaths.Add(esiFolderPathToCopy.ReturnValue);
            }

            // The generated config.xml always goes to the same ECATTEMP path under the project
            // data folder, so each run overwrites the previous one.
            var tmpEbiFolder = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "ECATTEMP");
            var tmpEbiFileName = Path.Combine(tmpEbiFolder, "config.xml");
            try
            {
                if (!Directory.Exists(tmpEbiFolder))
                {
                    // The folder is created through CreateAndSetEveryone only when missing, and
                    // any exception becomes a localized failure.
                    tmpEbiFolder.CreateAndSetEveryone();
                }
            }
            catch (Exception err)
            {
                return MyResult.Failure(string.Format(Message.ECAT_Eni_CannotCreateEbiDir, err.Message));
            }

            // CreateXml writes the assembled configuration to the fixed path that CreateEni later
            // passes to the builder.
            if (!config.CreateXml(tmpEbiFileName))
            {
                return MyResult.Failure(string.Format(Message.ECAT_Eni_OutputEbiFailed_Format, "Cannot export config"));
            }

            Log.Debug("Created EBI in " + tmpEbiFileName);

            var eniFileFolder = Path.GetDirectoryName(eniFilePath);
            var configFileFolder = eniFileFolder;
            // ESI folders are staged under temp/ESI beside the ENI output, and ESICache.xml sits
            // directly beside the ENI file.
            var esiFilesTmpFolder = Path.Combine(configFileFolder, "temp", "ESI");
            var esiCacheFilePath = Path.Combine(eniFileFolder, "ESICache.xml");

            // Staged ESI folders whose name matches no folder needed this run are removed, so the
            // builder only sees this network's device descriptions; a failed delete is only
            // logged.
            if (Directory.Exists(esiFilesTmpFolder))
            {
                foreach (var oldEsiFile in Directory.EnumerateDirectories(esiFilesTmpFolder))
                {
                    if (!esiPaths.Any(x => Path.GetFileName(x) == Path.GetFileName(oldEsiFile)))
                    {
                        try
                        {
                            Directory.Delete(oldEsiFile, true);
                        }
                        catch (Exception err)
                        {
                            Log.Debug(err.ToString());
                        }
                    }
                }
            }

            var esiChanged = false;
            // Each needed ESI folder is mirrored into temp/ESI under its own folder name;
            // ReturnValue is ORed into esiChanged, so a single folder reporting true is enough to
            // trigger the cache deletion below.
            foreach (var esiPath in esiPaths)
            {
                var esiPathName = new DirectoryInfo(esiPath).Name;
                var result = esiPath.RoboCopy(Path.Combine(esiFilesTmpFolder, esiPathName));
                if (!result.Result)
                {
                    return MyResult.Failure(string.Format(Message.ECAT_Eni_OutputEbiFailed_Format, result.ErrorMessage));
                }

                esiChanged |= result.ReturnValue;
            }

            // When any staged ESI content changed, the existing ESICache.xml is deleted so the
            // builder is not handed a cache file from the earlier set.
            if (esiChanged)
            {
                MyResult delResult = DeleteESICache(esiCacheFilePath);
                if (!delResult.Result)
                {
                    return delResult;
                }
            }

            // Creates the ENI folder when it does not already exist yet before the size check and
            // the builder run.
            if (!Directory.Exists(eniFileFolder))
            {
                Directory.CreateDirectory(eniFileFolder);
            }
            // The datagram size is computed from the whole network, not from moduleInfoList, so
            // the check applies even when includeSlaves is false; exceeding the limit stops the
            // run and reports the byte count.
            Datagram _datagram = new Datagram(network, layoutEWithProtocolHeaders, config.Master.Dc.SystemTime64Bit);
            // 1536 byte
            if (_datagram.ExceedUpperLimit)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorDatagramExceedLimit1536 + $" ({_datagram.Bytes} Bytes)");
            }

            // Runs the external EniBuilder process on the staged files.
            return CreateEni(tmpEbiFileName, esiFilesTmpFolder, esiCacheFilePath, layoutEWithProtocolHeaders, configFileFolder);
        }

        #endregion

        #region OutputEniFileDll

        /// <summary>
        /// In-process variant of OutputEniFile: it builds the same slave configuration and
        /// config.xml, but hands the individual ESI files to EniBuilder.Instance instead of copying
        /// folders and launching an executable.
        /// </summary>
        internal static MyResult OutputEniFileDll(Network network, string eniFilePath, 
            bool layoutEWithProtocolHeaders, bool includeSlaves)
        {
            if (string.IsNullOrWhiteSpace(eniFilePath))
            {
                return MyResult.Failure("ENI out path not specified");
            }

            var config = new Configuration();
            config.Info.EsiPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH, "ESI");
            config.Info.EniFileName = eniFilePath;
            config.Master.Dc = new Structure.Master.MasterDc();
            config.Master.Dc.DcMode = network.MasterNode.DcMode.GetDescription();
            config.Master.CycleTimeUs = network.MasterNode.SyncCycleTime;
            List<NodeInfo_ECAT_DeviceBase> moduleInfoList;
            if (includeSlaves)
            {
                // Module collection is the same as in OutputEniFile: the master's PortB chain,
                // then each non-fixed hot-connect master and the chains on its non-input ports.
                moduleInfoList = network.GetAllSlaveConnectedToSpecificPort(network.MasterNode.PortB);
                foreach (var nonfixedMaster in network.NonFixedHotConnectMasters)
                {
                    moduleInfoList.Add(nonfixedMaster);
                    nonfixedMaster.Ports
                        .Where(x => x != null && !x.Input)
                        .ForEach(x =>
                        {
                            moduleInfoList.AddRange(network.GetAllSlaveConnectedToSpecificPort(x));
                        });
                }
            }
            else
            {
                moduleInfoList = new List<NodeInfo_ECAT_DeviceBase>(0);
            }

            MyResult ReturnInternalError()
            {
                return MyResult.Failure("internal error");
            }

            // Group entries are built exactly as in OutputEniFile, one per group master with
            // members joined by ";".
            foreach (var groupMaster in moduleInfoList.Where(x => x.Group != null && x.Group.IsGroupMaster == true))
            {
                var groupMembers = moduleInfoList.Where(x => x.Group != null && x.Group.GroupName == groupMaster.Group.GroupName);
                config.Master.Groups.Add(new Structure.Master.Group()
                {
                    TaskId = default(short),
                    Name = groupMaster.Group.GroupName,
                    HcIdentificationValue = groupMaster.Group.IdentificationValue,
                    Members = string.Join(";", groupMembers.Select(x => x.Information.StationAddress))
                });
            }
            var esiPaths = new HashSet<string>();
            // Per-slave configuration and parent attachment follow the same steps and the same &&
            // / || precedence as OutputEniFile.
            foreach (var module in moduleInfoList)
            {
                if (module == null)
                {
                    return ReturnInternalError();
                }
                var slave = new Structure.Slave((ushort)module.Information.StationAddress);

                slave.Description.VendorId = module.Information.VendorId;
                slave.Description.ProductCode = module.Information.ProductCode;
                slave.Description.RevisionNo = module.Information.RevisionNo;
                SetPdoConfig(module, slave, PdoMappingType.TxPdo);
                SetPdoConfig(module, slave, PdoMappingType.RxPdo);
                SetInitCmdsConfig(module, slave);

                SetOpMode(module, slave);

                SetMdp(slave, module);
                SetEoE(slave, module);
                // True for a group master without an upstream link, or for a module whose PortA
                // goes straight to the master node.
                if (module.Group != null && module.Group.IsGroupMaster && module.PortA.ConnectTo == null || module.PortA.ConnectTo.Node == network.MasterNode)
                {
                    config.AddSlave(true, slave, 0);
                }
                else
                {
                    var connectPort = module.PortA.ConnectTo;
                    var masterModule = connectPort.Node as NodeInfo_ECAT_DeviceBase;
                    var port = connectPort.Port;
                    config.AddSlave(false, slave, masterModule.Information.StationAddress, port.ToString());
                }
                // ESI folders are only collected here and are not copied; their files are listed
                // below.
                MyResult<string> esiFolderPathToCopy = EsiReader.GetEsiDeviceFolderPath(module.DeviceInfo.EsiDevice);
                if (!esiFolderPathToCopy.Result)
                {
                    return MyResult.Failure(string.Format(Message.ECAT_Eni_ReinstallEsi, module.Information.DeviceName));
                }
                esiPaths.Add(esiFolderPathToCopy.ReturnValue);
            }

            // Same fixed ECATTEMP/config.xml location as OutputEniFile.
            var tmpEbiFolder = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "ECATTEMP");
            var tmpEbiFileName = Path.Combine(tmpEbiFolder, "config.xml");
            try
            {
                if (!Directory.Exists(tmpEbiFolder))
                {
                    tmpEbiFolder.CreateAndSetEveryone();
                }
            }
            catch (Exception err)
            {
                return MyResult.Failure(string.Format(Message.ECAT_Eni_CannotCreateEbiDir, err.Message));
            }

            // The config is written to tmpEbiFileName, which the CreateEni overload called below
            // loads.
            if (!config.CreateXml(tmpEbiFileName))
            {
                return MyResult.Failure(string.Format(Message.ECAT_Eni_OutputEbiFailed_Format, "Cannot export config"));
            }
            Log.Debug("Created EBI in " + tmpEbiFileName);

            var eniFileFolder = Path.GetDirectoryName(eniFilePath);
            var configFileFolder = eniFileFolder;
            // These paths match OutputEniFile's layout so both variants keep the ESI directory and
            // ESICache.xml beside the ENI file.
            var esiFilesTmpFolder = Path.Combine(configFileFolder, "temp", "ESI");
            var esiCacheFilePath = Path.Combine(eniFileFolder, "ESICache.xml");

            var esiChanged = false;
            // esiChanged is forced to true, so ESICache.xml beside the ENI file is deleted on
            // every call of this variant.
            esiChanged = true;

            // Full paths of ESI files; this set is what the in-process cache map compares against
            // previous runs.
            var esiFiles = new HashSet<string>();

            foreach (var esiPath in esiPaths)
            {
                try
                {
                    DirectoryInfo di = new DirectoryInfo(esiPath);
                    // Every file below each ESI folder, at any depth, is considered.
                    foreach (var file in di.GetFiles("*.*", SearchOption.AllDirectories))
                    {
                        // The extension check is case-insensitive through ToLower, so ".XML" and
                        // ".Sci" files are included as well.
                        if (file.Extension.ToLower().Equals(".xml") ||
                            file.Extension.ToLower().Equals(".sci"))
                        {
                            esiFiles.Add(file.FullName);
                        }
                    }

                }
                catch (Exception err)
                {
                    // An unreadable ESI folder fails the whole output with the localized
                    // EBI-output message.
                    return MyResult.Failure(string.Format(Message.ECAT_Eni_OutputEbiFailed_Format, err.Message));
                }
            }

            string esiCacheFilePath_Old = Path.GetFullPath(esiCacheFilePath);
            if (esiChanged)
            {
                // Deletion also creates the cache folder if it is missing, so the builder's cache
                // path has an existing parent.
                MyResult delResult = DeleteESICache(esiCacheFilePath);
                if (!delResult.Result)
                {
                    return delResult;
                }
            }

            if (!Directory.Exists(eniFileFolder))
            {
                Directory.CreateDirectory(eniFileFolder);
            }
            // Same datagram size limit as the external variant, computed from the full network.
            Datagram _datagram = new Datagram(network, layoutEWithProtocolHeaders, config.Master.Dc.SystemTime64Bit);
            // 1536 byte
            if (_datagram.ExceedUpperLimit)
            {
                return MyResult.Failure(Message_EtherCAT.ErrorDatagramExceedLimit1536 + $" ({_datagram.Bytes} Bytes)");
            }

            // Calls the overload that takes the ESI file list and reads config.xml from
            // tmpEbiFileName.
            return CreateEni(esiFiles, tmpEbiFileName, esiFilesTmpFolder, esiCacheFilePath,
                layoutEWithProtocolHeaders, configFileFolder);
        }

        #endregion

        /// <summary>
        /// Appends one VariableTypeInfo per Variable under ProcessImage/Inputs and
        /// ProcessImage/Outputs of an ENI file. The list must already exist. The result is false
        /// for a missing file or any exception, including a missing Inputs or Outputs node, an
        /// unparsable number or a null list.
        /// </summary>
        internal static bool GetProcessImage(string eniPath, ref List<VariableTypeInfo> processImageList)
        {
            if (!File.Exists(eniPath))
            {
                return false;
            }

            try
            {
                XPathDocument xmlDoc = new XPathDocument(eniPath);
                XPathNavigator navigator = xmlDoc.CreateNavigator();
                // The path is relative to the document root, so the root element must be
                // EtherCATConfig; without a ProcessImage node nothing is added and the method
                // still returns true.
                XPathNavigator rootProcessImageNode = navigator.SelectSingleNode("EtherCATConfig/Config/ProcessImage");

                if (rootProcessImageNode != null)
                {
                    // Inputs are read before Outputs. ParseProcessImage's own false result is not
                    // checked, so a variable missing Name, BitSize or BitOffs stops that section
                    // quietly, and variables already added stay in the list.
                    ParseProcessImage("Inputs", rootProcessImageNode, ref processImageList);
                    ParseProcessImage("Outputs", rootProcessImageNode, ref processImageList);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads every EtherCATConfig/Config/Slave in document order into slaveInfoList. Slaves
        /// without an Info node are skipped. A missing field in any Info returns false, but slaves
        /// appended before it remain in the list.
        /// </summary>
        internal static bool GetSortedSlaves(string eniPath, ref List<SlaveInfo> slaveInfoList)
        {
            if (!File.Exists(eniPath))
            {
                return false;
            }

            try
            {
                XPathDocument xmlDoc = new XPathDocument(eniPath);
                XPathNavigator navigator = xmlDoc.CreateNavigator();
                XPathNodeIterator slaveIter = navigator.Select("EtherCATConfig/Config/Slave");

                if (slaveIter == null)
                {
                    return false;
                }

                // Select returns an iterator positioned before the first match, so MoveNext must
                // be called before Current is read.
                while (slaveIter.MoveNext())
                {
                    if (slaveIter.Current != null)
                    {
                        XPathNavigator infoNode = slaveIter.Current.SelectSingleNode("Info");

                        if (infoNode != null)
                        {
                            SlaveInfo slaveInfo = new SlaveInfo();

                            XPathNavigator nameNode = infoNode.SelectSingleNode("Name");
                            if (nameNode == null)
                            {
                                return false;
                            }
                            slaveInfo.Name = nameNode.Value;

                            nameNode = infoNode.SelectSingleNode("PhysAddr");
                            if (nameNode == null)
                            {
                                return false;
                            }
                            // PhysAddr, VendorId, ProductCode and RevisionNo go through int.Parse,
                            // which only accepts plain integer text; any other form throws, the
                            // catch below turns that into false, and the current slave is not
                            // added.
                            slaveInfo.PhysAddr = int.Parse(nameNode.Value);

                            nameNode = infoNode.SelectSingleNode("Physics");
                            if (nameNode == null)
                            {
                                return false;
                            }
                            slaveInfo.Physics = nameNode.Value;

                            nameNode = infoNode.SelectSingleNode("VendorId");
                            if (nameNode == null)
                            {
                                return false;
                            }
                            slaveInfo.VendorId = int.Parse(nameNode.Value);

                            nameNode = infoNode.SelectSingleNode("ProductCode");
                            if (nameNode == null)
                            {
                                return false;
                            }
                            slaveInfo.ProductCode = int.Parse(nameNode.Value);

                            nameNode = infoNode.SelectSingleNode("RevisionNo");
                            if (nameNode == null)
                            {
                                return false;
                            }
                            slaveInfo.RevisionNo = int.Parse(nameNode.Value);

                            slaveInfoList.Add(slaveInfo);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Parsing errors, XML load errors and a null slaveInfoList all end here as false.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the Variable children of the named section. Only the exact string "Inputs" maps to
        /// TxPdo; every other section name, Outputs included, is tagged RxPdo.
        /// </summary>
        private static bool ParseProcessImage(string str, XPathNavigator inOrOutNode, ref List<VariableTypeInfo> processImageList)
        {
            // SelectSingleNode returns null when the section is absent, and the following Select
            // then throws; the caller's catch handles that.
            inOrOutNode = inOrOutNode.SelectSingleNode(str);
            XPathNodeIterator variableIter = inOrOutNode.Select("Variable");
            if(variableIter == null)
            {
                return false;
            }

            while (variableIter.MoveNext())
            {
                if(variableIter.Current != null)
                {
                    VariableTypeInfo variableInfo = new VariableTypeInfo();

                    if(str == "Inputs")
                    {
                        variableInfo.Type = ESIPaser.PdoType.TxPdo;
                    }
                    else
                    {
                        variableInfo.Type = ESIPaser.PdoType.RxPdo;
                    }

                    XPathNavigator currentNode = variableIter.Current;

                    // The nameNode variable is reused for each child lookup; the first missing
                    // child returns false and leaves the current variable out of the list.
                    XPathNavigator nameNode = currentNode.SelectSingleNode("Name");
                    if(nameNode == null)
                    {
                        return false;
                    }
                    variableInfo.Name = nameNode.Value;

                    nameNode = currentNode.SelectSingleNode("BitSize");
                    if (nameNode == null)
                    {
                        return false;
                    }
                    // BitSize and BitOffs are parsed as decimal integers; a parse failure throws
                    // to the caller rather than returning false here.
                    variableInfo.BitSize = int.Parse(nameNode.Value);

                    nameNode = currentNode.SelectSingleNode("BitOffs");
                    if (nameNode == null)
                    {
                        return false;
                    }
                    variableInfo.BitOffs = int.Parse(nameNode.Value);

                    processImageList.Add(variableInfo);
                }
            }

            return true;
        }

        /// <summary>
        /// Replaces the slave's whole DC structure with one that only carries the module's
        /// distributed-clock operation mode.
        /// </summary>
        private static void SetOpMode(NodeInfo_ECAT_DeviceBase moduleECAT, Structure.Slave configSlave)
        {
            configSlave.Dc = new Structure.Slave.SlaveDc()
            {
                OperationMode = moduleECAT.DistributedClock.OpMode
            };
        }

        /// <summary>
        /// Translates each slot's chosen module against the slot's default into MDP edits. Slots
        /// with no selection and no default are left alone. Slot indexes that do not fit a ushort
        /// are skipped.
        /// </summary>
        private static void SetMdp(Structure.Slave configSlave, NodeInfo_ECAT_DeviceBase moduleECAT)
        {
            if (!moduleECAT.HasSlotsInfo)
            {
                return;
            }
            foreach (var info in moduleECAT.Slots.SlotInfoList)
            {
                ushort index;
                // The index is round-tripped through its text form so that only values that parse
                // as a ushort (0 to 65535) are used.
                if (ushort.TryParse(info.Index.ToString(), out index))
                {
                    // No default module: a selected module is added and named. For example, slot 2
                    // with module "AI4" becomes "Module 2 (AI4)" plus an AddMdp carrying its
                    // ident.
                    if (info.DefaultModule == null)
                    {
                        if (info.Module != null)
                        {
                            configSlave.EditMdpName(index, $"Module {index} ({info.Module.Name})");
                            configSlave.AddMdp(index, info.Module.Ident);
                        }
                    }
                    else if (info.Module == null)
                    {
                        // A default exists but nothing is selected, so the default module is
                        // removed from that slot.
                        configSlave.RemoveMdp(index);
                    }
                    else
                    {
                        // Both are present: the slot is always renamed after the selected module,
                        // but the module itself is only swapped (remove, then add) when the idents
                        // differ.
                        configSlave.EditMdpName(index, $"Module {index} ({info.Module.Name})");
                        if (info.Module.Ident != info.DefaultModule.Ident)
                        {
                            configSlave.RemoveMdp(index);
                            configSlave.AddMdp(index, info.Module.Ident);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the module's options into the slave. The identification offset is only passed for
        /// a group master and is null otherwise.
        /// </summary>
        private static void SetEoE(Structure.Slave configSlave, NodeInfo_ECAT_DeviceBase moduleECAT)
        {
            ulong? HcIdentificationOffset = null;
            if (moduleECAT.Group != null && moduleECAT.Group.IsGroupMaster)
            {
                HcIdentificationOffset = moduleECAT.Group.IdentificationOffset;
            }

            configSlave.WriteSettings(moduleECAT.Options, HcIdentificationOffset);
        }

        /// <summary>
        /// Applies one direction's PDO edit marks to the slave: removes, renames or adds each PDO,
        /// decides whether optional PDOs are excluded, and then applies entry edits. A removed PDO
        /// gets no entry processing.
        /// </summary>
        private static void SetPdoConfig(NodeInfo_ECAT_DeviceBase moduleECAT, Structure.Slave configSlave, PdoMappingType pdoType)
        {
            IEnumerable<PdoInfo> pdos;
            if (pdoType == PdoMappingType.TxPdo)
            {
                pdos = moduleECAT.PdoMapping.TxPdos;
            }
            else
            {
                pdos = moduleECAT.PdoMapping.RxPdos;
            }
            foreach (PdoInfo pdo in pdos)
            {
                // The PDO index is truncated to ushort; every slave call below uses this narrowed
                // value, while the ESI comparisons use the untruncated pdo.Index.
                var index = (ushort)pdo.Index;

                var status = pdo.ModifySymbol;
                // Remove ends the handling of this PDO; the else branch runs for Edit, Add and
                // unmarked PDOs alike.
                if (status == ModifySymbol.Remove)
                {
                    configSlave.RemovePdo(index);
                }
                else//edit add will do the same thing later
                {
                    // Edit renames an existing PDO and Add creates one, both tagged "Tx" or "Rx"
                    // by direction; unmarked PDOs skip both calls but still go through the
                    // exclusion and entry steps.
                    if (status == ModifySymbol.Edit)
                    {
                        var txOrRx = pdoType == PdoMappingType.TxPdo ? "Tx" : "Rx";
                        var pdoName = pdo.Name;
                        configSlave.EditPdo(index, txOrRx, pdoName);
                    }
                    else if (status == ModifySymbol.Add)
                    {
                        var txOrRx = pdoType == PdoMappingType.TxPdo ? "Tx" : "Rx";
                        var pdoName = pdo.Name;
                        configSlave.AddPdo(index, txOrRx, pdoName);
                    }
                    // Only non-mandatory PDOs are checked for exclusion. The matching ESI
                    // definition decides the outcome: with a sync manager (Sm) set, an unassigned
                    // PDO is excluded and an assigned one is left unchanged. Without Sm, an
                    // assigned PDO has any exclusion removed and an unassigned one is left
                    // unchanged.
                    if (pdo.Mandatory == false)
                    {
                        // A slot-dependent PDO is matched against the PDO lists of the module
                        // plugged into that slot, not against the device's own lists.
                        if (pdo.DependingSlotIndex != null)
                        {
                            var slotIndex = (uint)pdo.DependingSlotIndex;
                            var odImpl = moduleECAT.OdImpl;
                            // The module ident comes from the object dictionary by slot index; its
                            // ReturnValue is passed on without checking Result.
                            var moduleIdent = odImpl.GetModuleIdentBySlotIndex(slotIndex);
                            IReadOnlyList<IPdoType> virtualRxPdoList;
                            IReadOnlyList<IPdoType> virtualTxPdoList;
                            EsiReader.GetPdoListsByModuleIdent(moduleECAT.DeviceInfo, moduleIdent.ReturnValue, out virtualRxPdoList, out virtualTxPdoList);

                            var slots = moduleECAT.Slots;
                            var slotInfo = slots.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);

                            var fieldToSearch = pdoType == PdoMappingType.TxPdo ? virtualTxPdoList : virtualRxPdoList;
                            foreach (var info in fieldToSearch)
                            {
                                // Slot-dependent ESI PDO indexes are shifted by an offset derived
                                // from the slot index and the device-level and slot-level
                                // increments. A candidate matches when its base index plus that
                                // offset equals this PDO's index, so with an offset of 0 only
                                // equal indexes match.
                                var offset = OffsetUtility.GetSlotPdoOffset(slotIndex, slots.SlotPdoIncrement, slotInfo.SlotPdoIncrement, slots.SlotGroupPdoIncrement, slotInfo.SlotGroupPdoIncrement, info.Index.DependOnSlot, info.Index.DependOnSlotGroup);
                                if (pdo.Index == info.Index.Value + offset)
                                {
                                    // Sm being present is what makes an unassigned PDO excludable;
                                    // the first matching definition decides, and the loop stops
                                    // there.
                                    bool shouldBeExcluded = info.Sm != null;
                                    if (shouldBeExcluded && !pdo.IsAssigned)
                                    {
                                        configSlave.AddExcludePdo(index);
                                    }

                                    if (shouldBeExcluded || !pdo.IsAssigned)
                                    {
                                        break;
                                    }

                                    // Reached only for an assigned PDO whose ESI definition has no
                                    // sync manager.
                                    configSlave.RemoveExcludePdo(index);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A PDO not tied to a slot is matched by exact index against the
                            // device's own Tx or Rx list, with the same exclusion rules.
                            foreach (var info in pdoType == PdoMappingType.TxPdo ? moduleECAT.DeviceInfo.TxPdoList : moduleECAT.DeviceInfo.RxPdoList)
                            {
                                if (pdo.Index == info.Index.Value)
                                {
                                    bool shouldBeExcluded = info.Sm != null;
                                    if (shouldBeExcluded && !pdo.IsAssigned)
                                    {
                                        configSlave.AddExcludePdo(index);
                                    }

                                    if (shouldBeExcluded || !pdo.IsAssigned)
                                    {
                                        break;
                                    }

                                    configSlave.RemoveExcludePdo(index);
                                    break;
                                }
                            }
                        }
                    }

                    // Entry edits are applied to every PDO that was not removed, whether or not it
                    // was marked itself.
                    SetEntryConfig(pdo, configSlave);
                }
            }
        }

        /// <summary>
        /// Applies per-entry edit marks of one PDO, addressing each entry by the PDO index plus the
        /// entry's index and subindex, all narrowed to ushort; unmarked entries are not touched.
        /// </summary>
        private static void SetEntryConfig(PdoInfo pdoInfo, Structure.Slave configSlave)
        {
            var pdoIndex = (ushort)pdoInfo.Index;
            foreach (PdoEntryInfo pdoEntryInfo in pdoInfo.PdoEntries)
            {
                var index = (ushort)pdoEntryInfo.Index;
                var subindex = (ushort)pdoEntryInfo.Subindex;
                var status = pdoEntryInfo.ModifySymbol;
                if (status == ModifySymbol.Remove)
                {
                    configSlave.RemovePdoEntry(pdoIndex, index, subindex);
                }
                else if (status == ModifySymbol.Edit)
                {
                    var entryName = pdoEntryInfo.Name;
                    configSlave.EditPdoEntry(pdoIndex, index, subindex, entryName);
                }
                else if (status == ModifySymbol.Add)
                {
                    // Only newly added entries carry data type and bit length; edits change the
                    // name alone.
                    var entryType = pdoEntryInfo.Datatype;
                    var entryBitLen = (ushort)pdoEntryInfo.BitLen;
                    var entryName = pdoEntryInfo.Name;
                    configSlave.AddPdoEntry(pdoIndex, index, subindex, entryType, entryBitLen, entryName);
                }
            }
        }

        /// <summary>
        /// Converts each init command's edit mark into an add, edit or remove on the slave. Each
        /// command carries its checked transitions, its value as a string, complete-access flag and
        /// depending slot.
        /// </summary>
        private static void SetInitCmdsConfig(NodeInfo_ECAT_DeviceBase moduleECAT, Structure.Slave configSlave)
        {
            foreach (InitCommand.InitCommand iniCmd in moduleECAT.InitCommandBehavior.InitCommands)
            {
                var index = (ushort)iniCmd.Index;
                var subIndex = (ushort)iniCmd.SubIndex;
                string xsition = string.Empty;
                string depend = string.Empty;
                // Only checked transitions are used. Each keyword is followed by ";" and the
                // trailing separator is then trimmed, so keywords K1 and K2 give "K1;K2", and no
                // checked transition gives an empty string.
                foreach (TransitionItem transItem in iniCmd.TransitionList)
                {
                    if (transItem.Checked)
                    {
                        xsition += transItem.Transition.GetEniGeneratorKeyword() + ";";
                    }
                }
                xsition = xsition.Trim(';');
                // Complete access is passed as the text "1" or "0".
                string completetAccess = iniCmd.CompleteAccess ? "1" : "0";

                // The depending slot is written as its decimal number, and it stays empty when the
                // command depends on no slot.
                if (iniCmd.DependingSlot != null)
                {
                    uint slotChecked = (uint)iniCmd.DependingSlot;
                    depend = slotChecked.ToString();
                }

                InitCmdModifySymbol status = iniCmd.ModifySymbol;
                // Edit, Add and both user-made kinds create a command, ModifyCommandFromESI edits
                // one that came from the ESI, and the two remove kinds delete by index, subindex
                // and direction; any other mark leaves the slave unchanged.
                switch (status)
                {
                    case InitCmdModifySymbol.Edit:
                    case InitCmdModifySymbol.Add:
                    case InitCmdModifySymbol.ModifyCommandByUser:
                    case InitCmdModifySymbol.AddCommandByUser:
                        // For array commands, the element strings are concatenated with no
                        // separator to form the value.
                        var initCmdArray = iniCmd as InitCommandArray;
                        if (initCmdArray != null)
                        {
                            var mergedVal = string.Empty;
                            foreach (var aryVal in initCmdArray.ArrayValue)
                            {
                                mergedVal += aryVal;
                            }

                            configSlave.AddInitCmd(index, subIndex, (ushort)iniCmd.Direction, xsition, mergedVal, iniCmd.Comment, completetAccess, depend);
                        }
                        else
                        {
                            // Scalar values are converted to hex text by data type; if the
                            // conversion fails, the command is left out without any error being
                            // reported.
                            var resultWithHexString = EsiReader.GetHexStringValue(iniCmd.DataType, iniCmd.Value);
                            if (resultWithHexString.Result)
                            {
                                configSlave.AddInitCmd(index, subIndex, (ushort)iniCmd.Direction, xsition,
                                    resultWithHexString.ReturnValue, iniCmd.Comment, completetAccess, depend);
                            }
                        }
                        break;
                    case InitCmdModifySymbol.ModifyCommandFromESI:
                        {
                            // Same value handling as the add branch, but the existing ESI command
                            // is edited instead of added.
                            var initCmdArray2 = iniCmd as InitCommandArray;
                            if (initCmdArray2 != null)
                            {
                                var mergedVal = string.Empty;
                                foreach (var aryVal in initCmdArray2.ArrayValue)
                                {
                                    mergedVal += aryVal;
                                }

                                configSlave.EditInitCmd(index, subIndex, (ushort)iniCmd.Direction, xsition, mergedVal, iniCmd.Comment, completetAccess, depend);
                            }
                            else
                            {
                                var resultWithHexString = EsiReader.GetHexStringValue(iniCmd.DataType, iniCmd.Value);
                                if (resultWithHexString.Result)
                                {
                                    configSlave.EditInitCmd(index, subIndex, (ushort)iniCmd.Direction, xsition,
                                        resultWithHexString.ReturnValue, iniCmd.Comment, completetAccess, depend);
                                }
                            }
                            break;
                        }
                    // Removal ignores value, transitions and comment; only index, subindex and
                    // direction identify the command.
                    case InitCmdModifySymbol.Remove:
                    case InitCmdModifySymbol.DeleteCommandFromESI:
                        configSlave.RemoveInitCmd(index, subIndex, (ushort)iniCmd.Direction);
                        break;

                    default:
                        break;
                }
            }
        }

        #region utility

        /// <summary>
        /// Ensures the cache file's folder exists and deletes the cache file, turning any exception
        /// into a failure. File.Delete does not fail when the file is absent, but it does throw for
        /// a missing directory, which is why the folder is created first.
        /// </summary>
        private static MyResult DeleteESICache(string esiCacheFilePath)
        {
            string esiCacheFileFolder = Path.GetDirectoryName(esiCacheFilePath);
            try
            {
                if (!Directory.Exists(esiCacheFileFolder))
                {
                    esiCacheFileFolder.CreateAndSetEveryone();
                }
                File.Delete(esiCacheFilePath);
            }
            catch (Exception err)
            {
                return MyResult.Failure("Cannot update ESI cache: " + err.Message);
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Wraps a value in double quotes for a Windows command line so that the usual argument
        /// parsing reads it back unchanged. Null becomes an empty quoted argument.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            if (value == null)
            {
                return "\"\"";
            }

            var builder = new StringBuilder("\"");
            int backslashes = 0;
            // Backslashes are counted rather than copied immediately, because how many to emit
            // depends on the character that follows them.
            foreach (char ch in value)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (ch == '"')
                {
                    // Before a quote, each backslash is doubled and one more escapes the quote
                    // itself; for example a"b becomes "a\"b".
                    builder.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    // Backslashes before any other character are literal and are emitted
                    // unchanged.
                    builder.Append('\\', backslashes);
                }
                builder.Append(ch);
                backslashes = 0;
            }
            // Trailing backslashes are doubled so they do not escape the closing quote; for
            // example C:\dir\ becomes "C:\dir\\".
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }
        #endregion

        /// <summary>
        /// In-process ENI generation: sets up the shared EniBuilder instance, builds or reloads the
        /// ESI cache, loads config.xml from configFile, generates the device and writes the ENI to
        /// the file name held in that configuration. Any failure returns the handler's last error
        /// message, or a generic text when none was recorded.
        /// </summary>
        private static MyResult CreateEni(IEnumerable<string> esiPaths, string configFile, string esiDirectoryPath, string esiCacheFilePath, 
            bool layoutEWithProtocolHeaders, string eniBuilderAppDataPath)
        {
            // The error handler collects messages from the builder; its LastErrorMessage becomes
            // the failure text in every branch below.
            var internalErrorHandler = new EcErrorHandler();

            // Initialized EniBuilder
            EniBuilder.Instance.Init(esiPaths, eniBuilderAppDataPath, esiDirectoryPath, esiCacheFilePath, internalErrorHandler);

            // Developer mode logs warnings, while normal runs only log errors.
            if (ProjectInfo.IsDeveloperMode)
            {
                EniBuilder.Instance.SetLogLevel(Define.Enum.Level.Warn);
            }
            else
            {
                EniBuilder.Instance.SetLogLevel(Define.Enum.Level.Error);
            }

            // The cache decision compares file sets per cache path. For example, if the last run
            // for this path used {a.xml, b.xml}, a run with {a.xml} is a subset and reloads the
            // cache, while {a.xml, c.xml} forces a rebuild. The stored set is then replaced, so
            // after {a.xml} a later {a.xml, b.xml} rebuilds again.
            var esiPathsSet = new HashSet<string>(esiPaths);
            var maybeOldKey = Path.GetFullPath(esiCacheFilePath);
            HashSet<string> oldEsiPaths;
            // The key is the full path, so different relative spellings of the same cache file
            // share one entry.
            if (CACHE_FILES_BY_CACHE_FILE_PATH.TryGetValue(maybeOldKey, out oldEsiPaths))
            {
                bool addNewEsi = !esiPathsSet.IsSubsetOf(oldEsiPaths);

                if (addNewEsi)
                {
                    EniBuilder.Instance.BuildEsiCache();
                }
                else
                {
                    EniBuilder.Instance.LoadEsiCache();
                }

                CACHE_FILES_BY_CACHE_FILE_PATH[maybeOldKey] = esiPathsSet;
            }
            else
            {
                // The first run for a cache path always builds the cache and records its file set.
                CACHE_FILES_BY_CACHE_FILE_PATH.Add(maybeOldKey, esiPathsSet);
                EniBuilder.Instance.BuildEsiCache();
            }

            var eniConfiguration = new EcEniBuilderConfig();
            if (!eniConfiguration.LoadConfiguration(configFile, true))
            {
                // A load failure is reported with the handler's last message when one was
                // recorded, otherwise with the config path.
                if (string.IsNullOrEmpty(internalErrorHandler.LastErrorMessage))
                {
                    return MyResult.Failure($"Configuration {configFile} couldn't be loaded");
                }
                else
                {
                    return MyResult.Failure(internalErrorHandler.LastErrorMessage);
                }
            }

            // Reset error stats
            internalErrorHandler.Errors = 0;
            // Counters and messages are cleared after loading, so only errors raised during device
            // generation decide the next check.
            internalErrorHandler.ResetErrorMessage();

            // Generate ENI device
            var eniDevice = EniBuilder.Instance.GenerateEniDevice(eniConfiguration, true);
            // Generation fails on a null device or on any error counted by the handler, even if a
            // device object was returned.
            if (eniDevice == null || internalErrorHandler.Errors > 0)
            {
                if (string.IsNullOrEmpty(internalErrorHandler.LastErrorMessage))
                {
                    return MyResult.Failure("Generate Eni Failed.");
                }
                else
                {
                    return MyResult.Failure(internalErrorHandler.LastErrorMessage);
                }
            }

            // Layout E with protocol headers is switched on only on request, by changing the
            // settings and applying them back to the device.
            if (layoutEWithProtocolHeaders)
            {
                eniDevice.SettingsData.ProcessImageLayout = EcEniDevice.SettingsProcessImageLayout.EWithProtocolHeaders;
                eniDevice.SettingsUpdate(eniDevice.SettingsData);
            }

            // Write new file
            if (eniDevice.GenerateEni(eniConfiguration.EniFileName))
            {
                // Success means GenerateEni reported that the file was written to the path named
                // in the loaded configuration.
                return MyResult.OK();
            }
            else
            {
                if (string.IsNullOrEmpty(internalErrorHandler.LastErrorMessage))
                {
                    return MyResult.Failure("Generate Eni Failed.");
                }
                else
                {
                    return MyResult.Failure(internalErrorHandler.LastErrorMessage);
                }
            }
        }

        /// <summary>
        /// Same flow as the file-based overload, including the per-path ESI cache decision, except
        /// that the configuration XML is read from a StringReader; its load-failure message
        /// therefore names no file.
        /// </summary>
        private static MyResult CreateEni(IEnumerable<string> esiPaths, StringReader configStringReader, string esiDirectoryPath,
            string esiCacheFilePath,bool layoutEWithProtocolHeaders, string eniBuilderAppDataPath)
        {
            var internalErrorHandler = new EcErrorHandler();

            // Initialized EniBuilder
            EniBuilder.Instance.Init(esiPaths, eniBuilderAppDataPath, esiDirectoryPath, esiCacheFilePath, internalErrorHandler);

            if (ProjectInfo.IsDeveloperMode)
            {
                EniBuilder.Instance.SetLogLevel(Define.Enum.Level.Warn);
            }
            else
            {
                EniBuilder.Instance.SetLogLevel(Define.Enum.Level.Error);
            }

            // Same subset rule as the other overload: only an ESI file set not yet seen for this
            // cache path triggers BuildEsiCache.
            var esiFilesHashSet = new HashSet<string>(esiPaths);
            var esiCacheFilePathKey = Path.GetFullPath(esiCacheFilePath);
            HashSet<string> oldEsiFiles;

            if (CACHE_FILES_BY_CACHE_FILE_PATH.TryGetValue(esiCacheFilePathKey, out oldEsiFiles))
            {
                bool addNewEsiFile = !esiFilesHashSet.IsSubsetOf(oldEsiFiles);

                if (addNewEsiFile)
                {
                    EniBuilder.Instance.BuildEsiCache();
                }
                else
                {
                    EniBuilder.Instance.LoadEsiCache();
                }
                CACHE_FILES_BY_CACHE_FILE_PATH[esiCacheFilePathKey] = esiFilesHashSet;
            }
            else
            {
                CACHE_FILES_BY_CACHE_FILE_PATH.Add(esiCacheFilePathKey, esiFilesHashSet);
                EniBuilder.Instance.BuildEsiCache();
            }

            var eniConfiguration = new EcEniBuilderConfig();
            if (!eniConfiguration.LoadConfiguration(configStringReader, true))
            {
                if (string.IsNullOrEmpty(internalErrorHandler.LastErrorMessage))
                {
                    return MyResult.Failure("Configuration couldn't be loaded");
                }
                else
                {
                    return MyResult.Failure(internalErrorHandler.LastErrorMessage);
                }
            }

            // Reset error stats
            internalErrorHandler.Errors = 0;
            // Clearing after loading means only errors from device generation cause the failure
            // below.
            internalErrorHandler.ResetErrorMessage();

            // Generate ENI device
            var eniDevice = EniBuilder.Instance.GenerateEniDevice(eniConfiguration, true);
            if (eniDevice == null || internalErrorHandler.Errors > 0)
            {
                if (string.IsNullOrEmpty(internalErrorHandler.LastErrorMessage))
                {
                    return MyResult.Failure("Generate Eni Failed.");
                }
                else
                {
                    return MyResult.Failure(internalErrorHandler.LastErrorMessage);
                }
            }

            // Layout E is applied through the device settings before the file is written.
            if (layoutEWithProtocolHeaders)
            {
                eniDevice.SettingsData.ProcessImageLayout = EcEniDevice.SettingsProcessImageLayout.EWithProtocolHeaders;
                eniDevice.SettingsUpdate(eniDevice.SettingsData);
            }

            // Write new file
            if (eniDevice.GenerateEni(eniConfiguration.EniFileName))
            {
                return MyResult.OK();
            }
            else
            {
                if (string.IsNullOrEmpty(internalErrorHandler.LastErrorMessage))
                {
                    return MyResult.Failure("Generate Eni Failed.");
                }
                else
                {
                    return MyResult.Failure(internalErrorHandler.LastErrorMessage);
                }
            }
        }

        /// <summary>
        /// External-process ENI generation: checks that the inputs exist, runs EniBuilder.exe with
        /// the config file and paths as quoted arguments, and maps error output or a non-zero exit
        /// code to a failure. Any exception, such as a failed process start, becomes a failure
        /// message.
        /// </summary>
        private static MyResult CreateEni(string configFile, string esiDirectoryPath, string esiCacheFilePath, bool layoutEWithProtocolHeaders, string eniBuilderAppDataPath)
        {
            try
            {
                // The config file must exist before the builder is launched; a missing one is
                // reported as a missing ENI config.
                var configInfo = new FileInfo(configFile);
                if (!configInfo.Exists)
                {
                    return MyResult.Failure(string.Format(Message.FileNotExist, "ENI config"));
                }

                // The configured executable path is checked on every call, so a path changed
                // through SetEniBuilderExePath takes effect immediately.
                var fileInfo = new FileInfo(_eniBuilderExePath);
                if (!fileInfo.Exists)
                {
                    return MyResult.Failure(string.Format(Message.FileNotExist, "ENI Builder"));
                }

                // The staged ESI directory is created when missing and checked again afterwards;
                // if it still does not exist, the run fails.
                if (!Directory.Exists(esiDirectoryPath))
                {
                    esiDirectoryPath.CreateAndSetEveryone();
                    if (!Directory.Exists(esiDirectoryPath))
                    {
                        Log.Debug("Cannot create temporary ESI directory " + esiDirectoryPath);
                        return MyResult.Failure("Cannot create temporary ESI directory");
                    }
                }

                // The config path is the first, positional argument, and each remaining path is
                // quoted with QuoteArgument so spaces and trailing backslashes reach the builder
                // intact.
                string arguments = $"{QuoteArgument(configFile)} /EsiPath={QuoteArgument(esiDirectoryPath)} /EsiCacheFilePath={QuoteArgument(esiCacheFilePath)} /APPDATA={QuoteArgument(eniBuilderAppDataPath)}";
                if (layoutEWithProtocolHeaders)
                {
                    // Layout E is requested from the builder with this flag instead of the
                    // in-process settings call.
                    arguments += " /PROCESSIMAGELAYOUT=1";
                }

                // Both stdout and stderr are redirected. Stdout is drained in the background while
                // stderr is read, so neither pipe can fill and block the child.
                using (var process = Process.Start(new ProcessStartInfo
                {
                    CreateNoWindow = true,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true,
                    FileName = _eniBuilderExePath,
                    Arguments = arguments
                }))
                {
                    var stdoutDrainTask = process.StandardOutput.ReadToEndAsync();
                    // Despite its name, this variable holds the builder's standard-error text,
                    // which is both scanned for errors and included in failure messages.
                    string stdoutReferenceString = process.StandardError.ReadToEnd();
                    // Waiting happens only after stderr reached end of stream, and the stdout task
                    // is awaited so its read completes before the process object is disposed.
                    process.WaitForExit();
                    stdoutDrainTask.Wait();
                    // An "ERR |" marker in the error output counts as failure even when the exit
                    // code is 0.
                    if (stdoutReferenceString.Contains("ERR |"))
                    {
                        return MyResult.Failure("Cannot generate ENI: " + stdoutReferenceString);
                    }
                    // A non-zero exit code fails as well, with whatever the builder wrote to
                    // standard error.
                    if (process.ExitCode != 0)
                    {
                        return MyResult.Failure("ENI Builder does not exit with status 0: " + stdoutReferenceString);
                    }
                }
            }
            catch (Exception err)
            {
                // Only the exception message is returned, not the stack trace.
                return MyResult.Failure("Exception occurred while generating ENI: " + err.Message);
            }

            return MyResult.OK();
        }
        #endregion
    }
}
