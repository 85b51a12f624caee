/*
 * Turns a project's EtherCAT network model into an ENI file, and reads slave and process-image
 * data back out of an ENI. Each generation builds its own Configuration. Slaves come from the
 * chain behind the master's port B and from each non-fixed hot-connect master. Each slave receives
 * PDO, init-command, DC, MDP and EoE settings. The configuration then goes either to an external
 * EniBuilder process, which reads it from a config file, or to the in-process EniBuilder
 * singleton, which gets it as a string. The output wrappers run generation in a throwaway temp
 * folder, LZMA-compress the XML, and return it as a file, a byte array, or a file with a 32-byte
 * checksummed header in front. A static map records, per ESI cache file, which ESI files that
 * cache was last built or loaded for.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.XPath;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.ProjectConverter.ECAT.Struct;
using PelreLin.DranoVel.Network.EtherCAT.InitCommand;
using PelreLin.DranoVel.Network.EtherCAT.Pdo;
using static EcEniEngine.EcEniFile;
using MoreLinq;
using SolsaVel.Network.EtherCAT.Structure;
using static SolsaVel.ProjectFile.V0008.TransitionExtension;
using ESIPaser = SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser;
using Group = SolsaVel.Network.EtherCAT.Structure.Master.Group;
using ProjectModifySymbol = SolsaVel.ProjectFile.V0008.ModifySymbol;

namespace PelreLin.DranoVel.Network.EtherCAT.Eni
{
    /// <summary>
    /// Calls share the two static fields, the EniBuilder singleton, and the fixed config.xml and
    /// ESI folders on disk; everything else is built fresh on each call.
    /// </summary>
    internal static class EniGenerator
    {
        /// <summary>
        /// Keyed by the full path of an ESI cache file; the value is the set of ESI file paths the
        /// in-process builder last built or loaded that cache for. The in-process CreateEni reads
        /// it to choose between rebuilding and loading, then overwrites the entry with the current
        /// set. It lives for the whole process and starts empty, so the first in-process generation
        /// for any cache path always rebuilds.
        /// </summary>
        internal static readonly Dictionary<string, HashSet<string>> CACHE_FILES_BY_CACHE_FILE_PATH =
            new Dictionary<string, HashSet<string>>();

        // 以下 _eniBuilderExePath = ... 是 "EniBuilder.exe"
        internal static string _eniBuilderExePath = Path.Combine(
            AppDomain.CurrentDomain.BaseDirectory, "Tools",
            "ENIBuilder", "EniBuilder.exe");

        /// <summary>
        /// Replaces the builder path for all later calls in the process. No existence check happens
        /// here; CreateEni does that when it runs.
        /// </summary>
        internal static void SetEniBuilderExePath(string newPath)
        {
            _eniBuilderExePath = newPath;
        }

        /// <summary>
        /// Produces the on-disk ENI package: a header followed by the LZMA-compressed ENI XML. The
        /// three out values are reset first, and only BuildEniHeader assigns them, so they stay
        /// zero on any failure before the header is built.
        /// </summary>
        internal static MyResult OutputEniCompressedFileWithAHEniHeader(Network network, string targetFileName,
            bool layoutEWithProtocolHeaders, bool includeSlaves,
            out ulong eniLzmaFileSize, out ushort eniHeaderChecksum, out uint eniDataChecksum)
        {
            // The random name under the system temp folder keeps this call's eni.xml and
            // compressed file apart from other calls. The finally block deletes the whole folder,
            // so nothing inside it may be returned by path.
            var tmpOutputDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            eniLzmaFileSize = 0;
            eniHeaderChecksum = 0;
            eniDataChecksum = 0;

            try
            {
                Directory.CreateDirectory(tmpOutputDir);

                var tmpFile = Path.Combine(tmpOutputDir, "eni.xml");
                var tmpFileCompressed = Path.Combine(tmpOutputDir, Path.GetRandomFileName());

                // Uses the external-process generator with the ModifySymbol-driven PDO and
                // init-command handling (last argument false).
                var eniOutputResult = OutputEniFile(network, tmpFile, layoutEWithProtocolHeaders, includeSlaves, false);
                if (eniOutputResult.Result)
                {
                    // The compressed file only has to live until its bytes are read below, so it
                    // also gets a random name inside the temp folder.
                    var eniCompressingResult = ThirdPartyExeUtil.CompressWithLzma(tmpFile, tmpFileCompressed);
                    if (eniCompressingResult.Result)
                    {
                        byte[] compressedBuffer = File.ReadAllBytes(tmpFileCompressed);
                        // SyncCycleTime is narrowed to 16 bits for the header, so only its low 16
                        // bits survive; a cycle time of 1000 is written unchanged.
                        byte[] eniHeader = BuildEniHeader(
                            (ushort)network.MasterNode.SyncCycleTime,
                            compressedBuffer,
                            out eniLzmaFileSize,
                            out eniHeaderChecksum,
                            out eniDataChecksum);
                        // The header comes first, then the compressed payload; with the 32-byte
                        // header, a 5000-byte payload gives a 5032-byte file.
                        var fileBytes = eniHeader.Concat(compressedBuffer).ToArray();

                        // The target is written directly and any existing file there is
                        // overwritten; only the random temp folder is removed afterwards.
                        File.WriteAllBytes(targetFileName, fileBytes);
                        return MyResult.OK();

                    }
                    else
                    {
                        return MyResult.Failure(
                            string.Format(Message.ECAT_CompressEniFailed_Format, eniCompressingResult.Result));
                    }
                }

                // Reached only when ENI generation itself failed; its message is passed through
                // unchanged.
                return MyResult.Failure(eniOutputResult.ErrorMessage);
            }
            catch (Exception e)
            {
                // Any exception, including from creating the temp folder or reading and writing
                // files, becomes a failure result instead of propagating.
                return MyResult.Failure("EniGenerator OutputEniByteArray error" + e.ToString());
            }
            finally
            {
                // Cleanup runs on every path, including early returns. A failed delete, such as a
                // file still in use, is swallowed so it cannot replace the method's real result.
                try
                {
                    Directory.Delete(tmpOutputDir, true);
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        ///     Generate the ENI file content in train
        /// </summary>
        /// <returns></returns>
        internal static MyResult OutputEniCompressedFile(Network network, string tmpFileCompressed,
            bool layoutEWithProtocolHeaders, bool includeSlaves)
        {
            // Same flow as the header variant but without a header. The compressor writes straight
            // to the caller's path, and only this random folder is deleted afterwards.
            var tmpOutputDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            try
            {
                Directory.CreateDirectory(tmpOutputDir);

                var tmpFile = Path.Combine(tmpOutputDir, "eni.xml");

                // As in the header variant, this uses the external builder with the
                // ModifySymbol-driven PDO and init-command handling.
                var eniOutputResult = OutputEniFile(network, tmpFile, layoutEWithProtocolHeaders, includeSlaves, false);
                if (eniOutputResult.Result)
                {
                    var eniCompressingResult = ThirdPartyExeUtil.CompressWithLzma(tmpFile, tmpFileCompressed);
                    if (eniCompressingResult.Result)
                    {
                        return MyResult.OK();

                    }
                    else
                    {
                        return MyResult.Failure(
                            string.Format(Message.ECAT_CompressEniFailed_Format, eniCompressingResult.Result));
                    }
                }

                return MyResult.Failure(eniOutputResult.ErrorMessage);
            }
            catch (Exception e)
            {
                return MyResult.Failure("EniGenerator OutputEniByteArray error" + e.ToString());
            }
            finally
            {
                try
                {
                    Directory.Delete(tmpOutputDir, true);
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        ///     Generate the ENI file content in train
        /// </summary>
        /// <returns></returns>
        internal static MyResult<byte[]> OutputEniByteArray(Network network, bool layoutEWithProtocolHeaders,
            bool includeSlaves, bool usingDll = false)
        {
            // Returns the compressed ENI in memory. The temp folder holds both the XML and the
            // compressed file and is removed in finally, after the bytes have been read.
            var tmpOutputDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            try
            {
                Directory.CreateDirectory(tmpOutputDir);

                var tmpFile = Path.Combine(tmpOutputDir, "eni.xml");
                var tmpFileCompressed = Path.Combine(tmpOutputDir, Path.GetRandomFileName());

                MyResult eniOutputResult;
                // Both branches pass usingNewMethod true, so PDOs and init commands are written as
                // differences against the ESI defaults. usingDll only chooses the in-process
                // builder over the external executable.
                if (usingDll)
                {
                    eniOutputResult = OutputEniFileDll(network, tmpFile, layoutEWithProtocolHeaders, includeSlaves, true);
                }
                else
                {
                    eniOutputResult = OutputEniFile(network, tmpFile, layoutEWithProtocolHeaders, includeSlaves, true);
                }
                if (eniOutputResult.Result)
                {
                    var eniCompressingResult = ThirdPartyExeUtil.CompressWithLzma(tmpFile, tmpFileCompressed);

                    if (eniCompressingResult.Result)
                    {
                        // ReadAllBytes runs before finally deletes the folder, so the returned
                        // array does not depend on the temp files.
                        return MyResult<byte[]>.OK(File.ReadAllBytes(tmpFileCompressed));
                    }
                    else
                    {
                        return MyResult<byte[]>.Failure(
                            string.Format(Message.ECAT_CompressEniFailed_Format, eniCompressingResult.Result));
                    }
                }

                return MyResult<byte[]>.Failure(eniOutputResult.ErrorMessage);
            }
            catch (Exception e)
            {
                return MyResult<byte[]>.Failure("EniGenerator OutputEniByteArray error" + e.ToString());
            }
            finally
            {
                try
                {
                    Directory.Delete(tmpOutputDir, true);
                }
                catch (Exception e)
                {
                }
            }
        }

        /// <summary>
        /// Builds the EniBuilder configuration for the network and runs the external builder. The
        /// steps run in this order: gather slaves and groups, configure and attach every slave,
        /// write the config XML, and sync the ESI folders in the working directory (delete stale
        /// ones, copy used ones). It then drops the ESI cache if anything was copied, checks the
        /// datagram size, and only then starts the executable. Any failure returns at once with a
        /// message. The ENI is written to eniFilePath, whose directory also holds temp/ESI and
        /// ESICache.xml.
        /// </summary>
        internal static MyResult OutputEniFile(Network network, string eniFilePath, bool layoutEWithProtocolHeaders,
            bool includeSlaves, bool usingNewMethod)
        {
            List<NodeInfo_ECAT_DeviceBase> moduleInfoList;

            // Checked first because the working directory, ESI copy folder and cache path are all
            // derived from this path's directory.
            if (string.IsNullOrWhiteSpace(eniFilePath))
            {
                return MyResult.Failure("ENI out path not specified");
            }

            var configuration = new Configuration();
            // 輸出的ENI暫存路徑
            configuration.Info.EsiPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH, "ESI");
            configuration.Info.EniFileName = eniFilePath;
            configuration.Master.Dc = new Master.MasterDc();
            configuration.Master.Dc.DcMode = network.MasterNode.DcMode.GetDescription();
            // The master DC mode comes from the enum's description text, and the cycle time is
            // copied unchanged into CycleTimeUs.
            configuration.Master.CycleTimeUs = network.MasterNode.SyncCycleTime;

            // Without slaves the list stays empty, so no groups or slaves are added and no ESI
            // folder counts as used. The cleanup below then deletes every folder under temp/ESI.
            if (includeSlaves)
            {
                // Collection order sets slave order in the configuration. The chain behind the
                // master's port B comes first. Then each non-fixed hot-connect master follows,
                // with the devices behind each of its non-null ports whose Input is false.
                moduleInfoList = network.GetAllSlaveConnectedToSpecificPort(network.MasterNode.PortB);
                foreach (var nonFixedHotConnectMaster in network.NonFixedHotConnectMasters)
                {
                    moduleInfoList.Add(nonFixedHotConnectMaster);
                    nonFixedHotConnectMaster.Ports.Where(x => x is not null && x.Input == false)
                        .ForEach(x => { moduleInfoList.AddRange(network.GetAllSlaveConnectedToSpecificPort(x)); });
                }
            }
            else
            {
                moduleInfoList = new List<NodeInfo_ECAT_DeviceBase>(0);
            }

            // Adds one Group per group master. Its members are all collected modules with the same
            // group name, group master included, joined by ';'. With members at stations 1001 and
            // 1002 the string is "1001;1002". TaskId is always 0.
            foreach (var groupMaster in moduleInfoList.Where(x => x.Group != null && x.Group.IsGroupMaster))
            {
                var g = moduleInfoList.Where(x => x.Group != null && x.Group.GroupName == groupMaster.Group.GroupName);
                configuration.Master.Groups.Add(
                    new Group
                    {
                        TaskId = 0,
                        Name = groupMaster.Group.GroupName,
                        HcIdentificationValue = groupMaster.Group.IdentificationValue,
                        Members = string.Join(";", g.Select(x => x.Information.StationAddress))
                    });
            }

            // Local helper, used only when the slave list holds a null entry.
            MyResult ReturnInternalError()
            {
                return MyResult.Failure("internal error");
            }

            var usedEsiFolders = new HashSet<string>();
            // Each module becomes one Slave keyed by its station address cast to ushort. All the
            // setters below change that same Slave before it is attached.
            foreach (var moduleECAT in moduleInfoList)
            {
                if (moduleECAT == null)
                {
                    return ReturnInternalError();
                }

                var slave = new Slave((ushort)moduleECAT.Information.StationAddress);
                slave.Description.VendorId = moduleECAT.Information.VendorId;
                slave.Description.ProductCode = moduleECAT.Information.ProductCode;
                slave.Description.RevisionNo = moduleECAT.Information.RevisionNo;

                // Tx is set before Rx, then init commands. usingNewMethod picks, for both PDOs and
                // init commands, between applying ModifySymbol edits and diffing against the ESI
                // defaults.
                SetPdoConfig(moduleECAT, slave, PdoMappingType.TxPdo, usingNewMethod);
                SetPdoConfig(moduleECAT, slave, PdoMappingType.RxPdo,usingNewMethod);
                SetInitCmdsConfig(moduleECAT, slave,usingNewMethod);
                SetOpMode(moduleECAT, slave);
                SetMdp(slave, moduleECAT);
                SetEoE(slave,moduleECAT);

                // Three kinds of module are attached with true and parent 0: group masters,
                // modules with nothing on port A, and modules directly on the master. Every other
                // module is attached under the station address of the device on its port A, with
                // that device's port name.
                if ((moduleECAT.Group != null && moduleECAT.Group.IsGroupMaster) || moduleECAT.PortA.ConnectTo == null ||
                    moduleECAT.PortA.ConnectTo.Node == network.MasterNode)
                {
                    configuration.AddSlave(true, slave, 0);
                }
                else
                {
                    var connectInfo = moduleECAT.PortA.ConnectTo;
                    if (connectInfo != null)
                    {
                        var theOtherDevice = connectInfo.Node as NodeInfo_ECAT_DeviceBase;
                        var theOtherPort = connectInfo.Port;

                        configuration.AddSlave(false, slave, theOtherDevice.Information.StationAddress,
                            theOtherPort.ToString());
                    }
                }

                // Add used ESI folder
                var folderResult = EsiReader.GetEsiDeviceFolderPath(moduleECAT.DeviceInfo.EsiDevice);
                // An ESI that cannot be located aborts the whole generation with a reinstall
                // message naming the device. The set removes duplicates when several devices share
                // a folder.
                if (folderResult.Result == false)
                {
                    return MyResult.Failure(string.Format(Message.ECAT_Eni_ReinstallEsi,
                        moduleECAT.Information.DeviceName));
                }

                usedEsiFolders.Add(folderResult.ReturnValue);
            }

            // config.xml always goes to the same ECATTEMP folder under the project data path, so
            // each generation overwrites the previous one.
            var esiPath = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, DirectoryName.ECATTEMP);
            var tmpConfigFileName = Path.Combine(esiPath, "config.xml");
            try
            {
                if (!Directory.Exists(esiPath))
                {
                    // The folder is created with permissions for everyone through the shared
                    // extension. An exception here becomes a failure result instead of
                    // propagating.
                    DirectoryExtension.CreateAndSetEveryone(esiPath);
                }
            }
            catch (Exception ex)
            {
                return MyResult.Failure(string.Format(Message.ECAT_Eni_CannotCreateEbiDir, ex.Message));
            }

            // Writes the configuration to config.xml, which is the file the external builder is
            // given.
            if (configuration.CreateXml(tmpConfigFileName) == false)
            {
                return MyResult.Failure(string.Format(Message.ECAT_Eni_OutputEbiFailed_Format, "Cannot export config"));
            }

            Log.Debug("Created EBI in " + tmpConfigFileName);
            // The working directory is the ENI's own folder. The ESI copies (temp/ESI) and
            // ESICache.xml live there and are reused across runs.
            var directoryPath = Path.GetDirectoryName(eniFilePath);
            var workingDir = directoryPath;
            var tmpESIPath = Path.Combine(workingDir, "temp", "ESI");
            var esiCacheFilePath = Path.Combine(directoryPath, "ESICache.xml");

            // 刪除非本次網路架構使用的ESIs
            if (Directory.Exists(tmpESIPath))
            {
                // Folders are matched by folder name only. Delete failures are logged and
                // generation continues with the leftover folder in place.
                foreach (var oldEsiFile in Directory.EnumerateDirectories(tmpESIPath))
                {
                    if (!usedEsiFolders.Any(x => Path.GetFileName(x) == Path.GetFileName(oldEsiFile)))
                    {
                        try
                        {
                            Directory.Delete(oldEsiFile, true);
                        }
                        catch (Exception ex)
                        {
                            Log.Debug(ex.ToString());
                        }
                    }
                }
            }

            var esiFileUpdated = false;
            // RoboCopy copies each used ESI folder into temp/ESI under the same folder name. Its
            // ReturnValue is OR-ed into esiFileUpdated, so a single reported change is enough to
            // invalidate the cache.
            foreach (var usedEsiPath in usedEsiFolders)
            {
                var esiFolderName = new DirectoryInfo(usedEsiPath).Name;
                var copyResult =
                    DirectoryExtension.RoboCopy(usedEsiPath, Path.Combine(tmpESIPath, esiFolderName));

                if (!copyResult.Result)
                {
                    return MyResult.Failure(string.Format(Message.ECAT_Eni_OutputEbiFailed_Format, copyResult.ErrorMessage));
                }

                esiFileUpdated |= copyResult.ReturnValue;
            }

            // The cache is dropped only when a copy reported a change, so an unchanged set of ESI
            // folders reuses the existing ESICache.xml.
            if (esiFileUpdated)
            {
                // ESI cache需要重建
                var deleteEsiCacheResult = DeleteESICache(esiCacheFilePath);
                if (!deleteEsiCacheResult.Result)
                {
                    return deleteEsiCacheResult;
                }
            }

            if (!Directory.Exists(workingDir))
            {
                Directory.CreateDirectory(workingDir);
            }

            // The datagram size check runs after all the file work but before the builder starts.
            // When the network is over the limit, the check's own result is returned and no ENI is
            // written.
            var datagram = new Datagram(network, layoutEWithProtocolHeaders, configuration.Master.Dc.SystemTime64Bit);
            var checkResult = datagram.IsUnderUpperLimit();
            if (checkResult.Result == false)
            {
                return checkResult;
            }

            // Passes the config file, ESI copy folder, cache file and working directory to the
            // external builder.
            return CreateEni(tmpConfigFileName, tmpESIPath, esiCacheFilePath, layoutEWithProtocolHeaders, workingDir);
        }

        // DLL版本
        internal static MyResult OutputEniFileDll(Network network, string eniFilePath, bool layoutEWithProtocolHeaders,
            bool includeSlaves, bool usingNewMethod)
        {
            // Uses the same slave collection and per-slave configuration as OutputEniFile, but
            // serialises the configuration to a string for the in-process EniBuilder. No ESI files
            // are copied into temp/ESI here. The builder receives the full list from
            // EsiReader.GetEsiFilesPath(), and the cache is invalidated by comparing timestamps
            // rather than copy results.
            List<NodeInfo_ECAT_DeviceBase> moduleInfoList;

            if (string.IsNullOrWhiteSpace(eniFilePath))
            {
                return MyResult.Failure("ENI out path not specified");
            }

            var configuration = new Configuration();
            // 輸出的ENI暫存路徑
            configuration.Info.EsiPath = Path.Combine(ProjectInfo.DESCRIPTION_PATH, "ESI");
            configuration.Info.EniFileName = eniFilePath;
            configuration.Master.Dc = new Master.MasterDc();
            configuration.Master.Dc.DcMode = network.MasterNode.DcMode.GetDescription();
            configuration.Master.CycleTimeUs = network.MasterNode.SyncCycleTime;

            if (includeSlaves)
            {
                moduleInfoList = network.GetAllSlaveConnectedToSpecificPort(network.MasterNode.PortB);
                foreach (var nonFixedHotConnectMaster in network.NonFixedHotConnectMasters)
                {
                    moduleInfoList.Add(nonFixedHotConnectMaster);
                    nonFixedHotConnectMaster.Ports.Where(x => x is not null && x.Input == false)
                        .ForEach(x => { moduleInfoList.AddRange(network.GetAllSlaveConnectedToSpecificPort(x)); });
                }
            }
            else
            {
                moduleInfoList = new List<NodeInfo_ECAT_DeviceBase>(0);
            }

            foreach (var groupMaster in moduleInfoList.Where(x => x.Group != null && x.Group.IsGroupMaster))
            {
                var g = moduleInfoList.Where(x => x.Group != null && x.Group.GroupName == groupMaster.Group.GroupName);
                configuration.Master.Groups.Add(
                    new Group
                    {
                        TaskId = 0,
                        Name = groupMaster.Group.GroupName,
                        HcIdentificationValue = groupMaster.Group.IdentificationValue,
                        Members = string.Join(";", g.Select(x => x.Information.StationAddress))
                    });
            }

            MyResult ReturnInternalError()
            {
                return MyResult.Failure("internal error");
            }

            var usedEsiFolders = new HashSet<string>();
            foreach (var moduleECAT in moduleInfoList)
            {
                if (moduleECAT == null)
                {
                    return ReturnInternalError();
                }

                var slave = new Slave((ushort)moduleECAT.Information.StationAddress);
                slave.Description.VendorId = moduleECAT.Information.VendorId;
                slave.Description.ProductCode = moduleECAT.Information.ProductCode;
                slave.Description.RevisionNo = moduleECAT.Information.RevisionNo;

                SetPdoConfig(moduleECAT, slave, PdoMappingType.TxPdo, usingNewMethod);
                SetPdoConfig(moduleECAT, slave, PdoMappingType.RxPdo, usingNewMethod);
                SetInitCmdsConfig(moduleECAT, slave, usingNewMethod);
                SetOpMode(moduleECAT, slave);
                SetMdp(slave, moduleECAT);
                SetEoE(slave, moduleECAT);

                if ((moduleECAT.Group != null && moduleECAT.Group.IsGroupMaster) || moduleECAT.PortA.ConnectTo == null ||
                    moduleECAT.PortA.ConnectTo.Node == network.MasterNode)
                {
                    configuration.AddSlave(true, slave, 0);
                }
                else
                {
                    var connectInfo = moduleECAT.PortA.ConnectTo;
                    if (connectInfo != null)
                    {
                        var theOtherDevice = connectInfo.Node as NodeInfo_ECAT_DeviceBase;
                        var theOtherPort = connectInfo.Port;

                        configuration.AddSlave(false, slave, theOtherDevice.Information.StationAddress,
                            theOtherPort.ToString());
                    }
                }

                // Add used ESI folder
                var folderResult = EsiReader.GetEsiDeviceFolderPath(moduleECAT.DeviceInfo.EsiDevice);
                if (folderResult.Result == false)
                {
                    return MyResult.Failure(string.Format(Message.ECAT_Eni_ReinstallEsi,
                        moduleECAT.Information.DeviceName));
                }

                usedEsiFolders.Add(folderResult.ReturnValue);
            }

            var esiPath = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, DirectoryName.ECATTEMP);
            var tmpConfigFileName = Path.Combine(esiPath, "config.xml");
            try
            {
                if (!Directory.Exists(esiPath))
                {
                    DirectoryExtension.CreateAndSetEveryone(esiPath);
                }
            }
            catch (Exception ex)
            {
                return MyResult.Failure(string.Format(Message.ECAT_Eni_CannotCreateEbiDir, ex.Message));
            }

            // The string overload of CreateXml fills exportResult. The reader is created before
            // the check but is only used when the export succeeded.
            var canExport = configuration.CreateXml(out var exportResult);
            var configStringReader = new StringReader(exportResult);
            if (!canExport)
            {
                return MyResult.Failure(string.Format(Message.ECAT_Eni_OutputEbiFailed_Format, "Cannot export config"));
            }

            var directoryPath = Path.GetDirectoryName(eniFilePath);
            var workingDir = directoryPath;
            var tmpESIPath = Path.Combine(workingDir, "temp", "ESI");
            var esiCacheFilePath = Path.Combine(directoryPath!, "ESICache.xml");

            // 清除esi Cache
            var esiFileUpdated = false;
            HashSet<string> hSetESIPaths = new HashSet<string>();
            // Every ESI file known to EsiReader is passed, not only those used by this network's
            // devices. CreateEni compares this set with the set the cache was last built for.
            hSetESIPaths = new HashSet<string>(EsiReader.GetEsiFilesPath());
            // This time is compared with the cache file's last write time to decide whether the
            // cache is stale.
            var lastModified = DiaReader.GetLastWriteTime();
            DateTime esiCacheLastModifyTime;

            // The helper reads the last write time of the cache file.
            // File.GetLastWriteTime returns a 1601 placeholder for a missing file rather than
            // throwing, so a missing cache normally lands here, compares as older, and triggers a
            // rebuild.
            if (GetESICacheLastModifyTime(esiCacheFilePath, out esiCacheLastModifyTime))
            {
                // A cache written before this time counts as stale; an equal or later write time
                // keeps it. With this time at 10:05 and the cache written at 10:00, esiFileUpdated
                // becomes true.
                esiFileUpdated = lastModified > esiCacheLastModifyTime;
            }
            else
            {
                // Only an exception while reading the cache timestamp lands here, and it forces
                // deletion as well.
                esiFileUpdated = true;
            }
                                                                        
            var canName = Path.GetFullPath(esiCacheFilePath);
            // Deleting only removes the file. Whether the builder then rebuilds or loads the cache
            // is decided again in CreateEni from the static cache map.
            if (esiFileUpdated)
            {
                // ESIs files modified since last ESI cache 
                // ESI cache需要重建
                var deleteEsiCacheResult = DeleteESICache(esiCacheFilePath);
                if (!deleteEsiCacheResult.Result)
                {
                    return deleteEsiCacheResult;
                }
            }


            if (!Directory.Exists(workingDir))
            {
                Directory.CreateDirectory(workingDir);
            }
           
            // Same datagram limit check as the file-based path, run before the builder is touched.
            var datagram = new Datagram(network, layoutEWithProtocolHeaders, configuration.Master.Dc.SystemTime64Bit);
            var checkResult = datagram.IsUnderUpperLimit();
            if (checkResult.Result == false)
            {
                return checkResult;
            }
            // Passes the ESI file set and the in-memory config to the in-process CreateEni
            // overload.
            return CreateEni(hSetESIPaths, configStringReader, tmpESIPath, esiCacheFilePath, layoutEWithProtocolHeaders, workingDir);
        }

        /// <summary>
        /// Appends the ENI's ProcessImage variables to the caller's list, Inputs first, then
        /// Outputs. Returns false if the file is missing or parsing throws; a file with no
        /// ProcessImage element returns true with nothing added. ParseProcessImage's false result
        /// is ignored, so a variable missing Name, BitSize or BitOffs ends that section without
        /// failing the call. Anything appended before a failure stays in the list.
        /// </summary>
        internal static bool GetProcessImage(string eniPath, ref List<VariableTypeInfo> processImageList)
        {
            if (!File.Exists(eniPath))
            {
                return false;
            }

            try
            {
                var xmlDoc = new XPathDocument(eniPath);
                var xmlNode = xmlDoc.CreateNavigator().SelectSingleNode("EtherCATConfig/Config/ProcessImage");
                if (xmlNode != null)
                {
                    ParseProcessImage("Inputs", xmlNode, ref processImageList);
                    ParseProcessImage("Outputs", xmlNode, ref processImageList);
                }
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends one SlaveInfo for each EtherCATConfig/Config/Slave, in document order. Slaves
        /// with no Info child are skipped. An Info missing any of Name, PhysAddr, Physics,
        /// VendorId, ProductCode or RevisionNo ends the call with false, and slaves appended so far
        /// stay in the list. The numeric fields go through int.Parse, so a value it cannot parse
        /// throws and is reported as false.
        /// </summary>
        internal static bool GetSortedSlaves(string eniPath, ref List<SlaveInfo> slaveInfoList)
        {
            if (!File.Exists(eniPath))
            {
                return false;
            }

            try
            {
                var doc = new XPathDocument(eniPath);
                var xmlNodes = doc.CreateNavigator().Select("EtherCATConfig/Config/Slave");
                if (xmlNodes == null)
                {
                    return false;
                }

                while (xmlNodes.MoveNext())
                {
                    if (xmlNodes.Current == null)
                    {
                        continue;
                    }

                    var infoNode = xmlNodes.Current.SelectSingleNode("Info");
                    if (infoNode == null)
                    {
                        continue;
                    }

                    var slaveInfo = new SlaveInfo();
                    var nameNode = infoNode.SelectSingleNode("Name");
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
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads one ProcessImage section (str is "Inputs" or "Outputs") and appends a
        /// VariableTypeInfo for each Variable child. Inputs map to TxPdo and anything else to
        /// RxPdo. Returns false at the first variable missing Name, BitSize or BitOffs, leaving
        /// earlier ones appended. A missing section leaves inOrOutNode null, so the Select call
        /// throws and the caller catches it.
        /// </summary>
        private static bool ParseProcessImage(string str, XPathNavigator inOrOutNode,
            ref List<VariableTypeInfo> processImageList)
        {
            inOrOutNode = inOrOutNode.SelectSingleNode(str);
            var variables = inOrOutNode.Select("Variable");
            if (variables == null)
            {
                return false;
            }

            while (variables.MoveNext())
            {
                if (variables.Current == null)
                {
                    continue;
                }

                var variable = new VariableTypeInfo();
                variable.Type = str == "Inputs" ? ESIPaser.PdoType.TxPdo : ESIPaser.PdoType.RxPdo;
                var variableNode = variables.Current;
                var infoNode = variableNode.SelectSingleNode("Name");
                if (infoNode == null)
                {
                    return false;
                }

                variable.Name = infoNode.Value;

                infoNode = variableNode.SelectSingleNode("BitSize");
                if (infoNode == null)
                {
                    return false;
                }

                variable.BitSize = int.Parse(infoNode.Value);

                infoNode = variableNode.SelectSingleNode("BitOffs");
                if (infoNode == null)
                {
                    return false;
                }

                variable.BitOffs = int.Parse(infoNode.Value);

                processImageList.Add(variable);
            }

            return true;
        }

        /// <summary>
        /// A blank OpMode still sets a SlaveDc carrying that blank mode. A non-blank mode is
        /// written only when it appears among the SupportOpModeList keys; otherwise the Slave's Dc
        /// is left as it was.
        /// </summary>
        private static void SetOpMode(NodeInfo_ECAT_DeviceBase moduleECAT, Slave configSlave)
        {
            if (string.IsNullOrWhiteSpace(moduleECAT.DistributedClock.OpMode))
            {
                configSlave.Dc = new Slave.SlaveDc { OperationMode = moduleECAT.DistributedClock.OpMode };
            }
            else
            {
                if (moduleECAT.DistributedClock.SupportOpModeList.Any(x =>
                        x.Key == moduleECAT.DistributedClock.OpMode))
                {
                    configSlave.Dc = new Slave.SlaveDc { OperationMode = moduleECAT.DistributedClock.OpMode };
                }
            }
        }

        /// <summary>
        /// Applies modular-device slot choices; slots whose Index text does not parse as ushort are
        /// skipped. No default but a chosen module: name and add it. A default but no module:
        /// remove the MDP. Both present: rename, and swap the MDP only if the idents differ. For
        /// slot 2 with default ident X and chosen ident Y, MDP 2 is named after Y's module,
        /// removed, then added again with Y. A slot with neither a default nor a module is left
        /// alone.
        /// </summary>
        private static void SetMdp(Slave configSlave, NodeInfo_ECAT_DeviceBase moduleECAT)
        {
            if (!moduleECAT.HasSlotsInfo)
            {
                return;
            }

            foreach (var slotInfo in moduleECAT.Slots.SlotInfoList)
            {
                if (ushort.TryParse(slotInfo.Index.ToString(), out var mdpOffset) == false)
                {
                    continue;
                }

                if (slotInfo.DefaultModule == null)
                {
                    // No default module at this slot
                    if (slotInfo.Module != null)
                    {
                        configSlave.EditMdpName(mdpOffset, $"Module {mdpOffset} ({slotInfo.Module.Name})");
                        configSlave.AddMdp(mdpOffset, slotInfo.Module.Ident);
                    }
                }
                else
                {
                    // Had a default module at this slot
                    if (slotInfo.Module == null)
                    {
                        // remove the default MDP configuration and recover to default state
                        configSlave.RemoveMdp(mdpOffset);
                    }
                    else
                    {
                        configSlave.EditMdpName(mdpOffset, $"Module {mdpOffset} ({slotInfo.Module.Name})");
                        if (slotInfo.Module.Ident != slotInfo.DefaultModule.Ident)
                        {
                            configSlave.RemoveMdp(mdpOffset);
                            configSlave.AddMdp(mdpOffset, slotInfo.Module.Ident);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the module's options through WriteSettings. Only a group master also passes its
        /// group's IdentificationOffset; every other module passes null.
        /// </summary>
        private static void SetEoE(Slave configSlave, NodeInfo_ECAT_DeviceBase moduleECAT)
        {
            ulong? groupInputIdentOffset = null;
            if (moduleECAT.Group != null && moduleECAT.Group.IsGroupMaster)
            {
                groupInputIdentOffset = moduleECAT.Group.IdentificationOffset;
            }

            configSlave.WriteSettings(moduleECAT.Options, groupInputIdentOffset);
        }

        /// <summary>
        /// Only dispatches; both variants change configSlave in place.
        /// </summary>
        private static void SetPdoConfig(NodeInfo_ECAT_DeviceBase moduleECAT, Slave configSlave, PdoMappingType pdoType,bool usingNewMethod)
        {
            if (usingNewMethod)
            {
                SetPdoConfig_new(moduleECAT, configSlave, pdoType);
            }
            else
            {
                SetPdoConfig_Old(moduleECAT, configSlave, pdoType);
            }
        }

        /// <summary>
        /// Applies each PDO's ModifySymbol. Remove drops the PDO and skips its entries, Edit
        /// renames it, Add creates it, and any other symbol leaves the PDO and its name as they
        /// are. Optional PDOs then get exclude handling, and every PDO that was not removed has its
        /// entries applied by SetEntryConfig.
        /// </summary>
        private static void SetPdoConfig_Old(NodeInfo_ECAT_DeviceBase moduleECAT, Slave configSlave, PdoMappingType pdoType)
        {
            foreach (var pdo in (pdoType == PdoMappingType.TxPdo
                ? moduleECAT.PdoMapping.TxPdos
                : moduleECAT.PdoMapping.RxPdos))
            {
                // PDO indices are cast to ushort, and the same offset addresses the PDO in every
                // later call for it.
                var pdoOffset = (ushort)pdo.Index;

                if (pdo.ModifySymbol == ModifySymbol.Remove)
                {
                    // Remove PDO
                    configSlave.RemovePdo(pdoOffset);
                    continue;
                }

                if (pdo.ModifySymbol == ModifySymbol.Edit)
                {
                    // Comment PDO
                    var direction = pdoType == PdoMappingType.TxPdo ? "Tx" : "Rx";
                    var comment = pdo.Name;
                    configSlave.EditPdo(pdoOffset, direction, comment);

                }
                else if (pdo.ModifySymbol == ModifySymbol.Add)
                {
                    // Add PDO
                    var direction = pdoType == PdoMappingType.TxPdo ? "Tx" : "Rx";
                    var comment = pdo.Name;
                    configSlave.AddPdo(pdoOffset, direction, comment);
                }

                // Exclude handling for non-mandatory PDOs. A PDO that depends on a slot is matched
                // against the slot module's ESI PDOs with the slot offset added; otherwise it is
                // matched directly against the device's PDO list. Only the first match is acted
                // on.
                if (pdo.Mandatory == false)
                {
                    // Mandatory=false, should specify DependingSlotIndex
                    if (pdo.DependingSlotIndex != null)
                    {
                        var slotIndex = (uint)pdo.DependingSlotIndex;

                        //When ESI file having multiple slots but CoE DataProvider not supporting it, So here we need to call below function with optional parameters,
                        MyResult<uint> moduleIdent =
                            moduleECAT.OdImpl.GetModuleIdentBySlotIndex(slotIndex);

                        // Loads the PDO lists of the module ident reported for that slot, using
                        // the result's ReturnValue directly.
                        EsiReader.GetPdoListsByModuleIdent(
                            moduleECAT.DeviceInfo,
                            moduleIdent.ReturnValue,
                            out var txPdoList,
                            out var rxPdoList);

                        var slots = moduleECAT.Slots;
                        var oneSlot = slots.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
                        foreach (var slotPdoType in
                                 (pdoType == PdoMappingType.TxPdo ? rxPdoList : txPdoList))
                        {
                            // The index to match is the ESI base index plus an offset built from
                            // the slot and slot-group increments. If the offset comes out as 0x10
                            // for a base of 0x1A00, only a PDO at 0x1A10 matches.
                            var incroment = OffsetUtility.GetSlotPdoOffset(
                                slotIndex: slotIndex,
                                slotPdoIncrementFromSlots: slots.SlotPdoIncrement,
                                slotPdoIncrementFromSlot: oneSlot.SlotPdoIncrement,
                                slotGroupPdoIncrementFromSlots: slots.SlotGroupPdoIncrement,
                                slotGroupPdoIncrementFromSlot: oneSlot.SlotGroupPdoIncrement,
                                dependOnSlot: slotPdoType.Index.DependOnSlot,
                                dependOnSlotGroup: slotPdoType.Index.DependOnSlotGroup);

                            if (pdo.Index == slotPdoType.Index.Value + incroment)
                            {
                                // The ESI PDO's sync manager decides the action. With a sync
                                // manager and not assigned: AddExcludePdo. With a sync manager and
                                // assigned, or without one and not assigned: nothing. Without a
                                // sync manager and assigned: RemoveExcludePdo.
                                var isExclude = slotPdoType.Sm.HasValue;
                                if (isExclude && pdo.IsAssigned == false)
                                {
                                    configSlave.AddExcludePdo(pdoOffset);
                                    break;
                                }

                                if (isExclude || pdo.IsAssigned == false)
                                {
                                    break;
                                }

                                configSlave.RemoveExcludePdo(pdoOffset);
                                break;
                            }
                        }
                    }
                    else
                    {
                        foreach (var txPdoIndex in pdoType == PdoMappingType.TxPdo
                                     ? moduleECAT.DeviceInfo.TxPdoList
                                     : moduleECAT.DeviceInfo.RxPdoList)
                        {
                            if (pdo.Index == txPdoIndex.Index.Value)
                            {
                                // Same decision table as the slot branch, matched on the raw ESI
                                // index with no slot offset.
                                var isExclude = txPdoIndex.Sm.HasValue;
                                if (isExclude && pdo.IsAssigned == false)
                                {
                                    configSlave.AddExcludePdo(pdoOffset);
                                    break;
                                }

                                if (isExclude || pdo.IsAssigned == false)
                                {
                                    break;
                                }

                                configSlave.RemoveExcludePdo(pdoOffset);
                                break;
                            }
                        }
                    }
                }

                // Reached for every PDO not removed above, including PDOs whose symbol is none of
                // Remove, Edit or Add.
                SetEntryConfig(pdo, configSlave);
            }
        }

        /// <summary>
        /// Derives the slave's PDO changes by comparing the mapping table with the ESI defaults
        /// instead of relying on ModifySymbol. Table PDOs marked Remove count as absent. For each
        /// ESI default PDO: if it is absent from the table, RemovePdo; if present, rename when the
        /// names differ, apply exclude handling, then diff its entries. Finally every table PDO
        /// with no ESI default is added with its non-removed entries.
        /// </summary>
        private static void SetPdoConfig_new(NodeInfo_ECAT_DeviceBase moduleECAT, Slave configSlave, PdoMappingType pdoType)
        {
            var pdoMappingsInTable = pdoType == PdoMappingType.TxPdo
                ? moduleECAT.PdoMapping.TxPdos
                : moduleECAT.PdoMapping.RxPdos;

            //從EsiReader取得正確的Pdo Mapping
            var defaultPdoMappingsInESI =
                moduleECAT.PdoMapping.GetEsiDefaultPdoMappings(pdoType);
            // 將這些不需要Remove的Pdo Mapping抓出來
            var actualPdoWithoutRemove = pdoMappingsInTable
                .Where(x => !(x.ModifySymbol == ModifySymbol.Remove)).ToList();
            var newPdos = new List<PdoInfo>();
            var normalPdos = new List<PdoInfo>();
            var renamedPdos = new List<PdoInfo>();
            // 以ESI的Pdo Mapping為主體來一個一個對table上的Pdo Mapping做比較，並做出相對反應
            foreach (var defaultPdo in defaultPdoMappingsInESI)
            {
                var pdoOffset = (ushort)defaultPdo.Index;
                // Matching uses the PDO index only. A table PDO marked Remove never matches, so
                // its default is removed.
                var inMyTable = actualPdoWithoutRemove.FirstOrDefault(x => x.Index == defaultPdo.Index);
                // 如果在Table上的Pdo Mapping 不存在於 正確的Pdo Mapping裡
                // 則這個Pdo 需要移除
                if (inMyTable == null)
                {
                    configSlave.RemovePdo(pdoOffset);
                    newPdos.Add(defaultPdo);
                }
                else
                {
                    // 如果 table上的Pdo 與正確的Pdo 同時存在
                    // 則需要做rename，Exclude等檢查工作
                    // 檢查是否需要Rename
                    if (inMyTable.Name != defaultPdo.Name)
                    {
                        var direction = pdoType == PdoMappingType.TxPdo ? "Tx" : "Rx";
                        // The table's name is written as the PDO comment. When only the name
                        // differs, the PDO is edited, not removed or added.
                        var comment = inMyTable.Name;
                        configSlave.EditPdo(pdoOffset, direction, comment);
                        renamedPdos.Add(defaultPdo);

                    }
                    //PDO mapping檢查通過後會確認該PDO屬性是否需要exclude 並更新ExcludePdo(....)函式
                    //在原本檢查Pdo Mapping之後再加入 PDO屬性
                    var i = inMyTable;
                    {
                        if (i.Mandatory == false)
                        {
                            // Mandatory=false, should specify DependingSlotIndex
                            if (i.DependingSlotIndex != null)
                            {
                                var slotIndex = (uint)i.DependingSlotIndex;

                                MyResult<uint> moduleIdent =
                                    moduleECAT.OdImpl.GetModuleIdentBySlotIndex(slotIndex);
                                EsiReader.GetPdoListsByModuleIdent(
                                    moduleECAT.DeviceInfo,
                                    moduleIdent.ReturnValue,
                                    out var txPdoList,
                                    out var rxPdoList);

                                var slots = moduleECAT.Slots;
                                var oneSlot = slots.SlotInfoList.FirstOrDefault(x => x.Index == slotIndex);
                                foreach (var slotPdoType in
                                         (pdoType == PdoMappingType.TxPdo ? rxPdoList : txPdoList))
                                {
                                    var incroment = OffsetUtility.GetSlotPdoOffset(
                                        slotIndex: slotIndex,
                                        slotPdoIncrementFromSlots: slots.SlotPdoIncrement,
                                        slotPdoIncrementFromSlot: oneSlot.SlotPdoIncrement,
                                        slotGroupPdoIncrementFromSlots: slots.SlotGroupPdoIncrement,
                                        slotGroupPdoIncrementFromSlot: oneSlot.SlotGroupPdoIncrement,
                                        dependOnSlot: slotPdoType.Index.DependOnSlot,
                                        dependOnSlotGroup: slotPdoType.Index.DependOnSlotGroup);

                                    if (i.Index == slotPdoType.Index.Value + incroment)
                                    {
                                        var isExclude = slotPdoType.Sm.HasValue;
                                        if (isExclude && i.IsAssigned == false)
                                        {
                                            configSlave.AddExcludePdo(pdoOffset);
                                            break;
                                        }

                                        if (isExclude || i.IsAssigned == false)
                                        {
                                            break;
                                        }

                                        configSlave.RemoveExcludePdo(pdoOffset);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                foreach (var txPdoIndex in pdoType == PdoMappingType.TxPdo
                                             ? moduleECAT.DeviceInfo.TxPdoList
                                             : moduleECAT.DeviceInfo.RxPdoList)
                                {
                                    if (i.Index == txPdoIndex.Index.Value)
                                    {
                                        var isExclude = txPdoIndex.Sm.HasValue;
                                        if (isExclude && i.IsAssigned == false)
                                        {
                                            configSlave.AddExcludePdo(pdoOffset);
                                            break;
                                        }

                                        if (isExclude || i.IsAssigned == false)
                                        {
                                            break;
                                        }

                                        configSlave.RemoveExcludePdo(pdoOffset);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // 這一段實作傳值至函式
                    var inMytableEntry = inMyTable.PdoEntries.ToList();
                    // Both entry lists are copies consumed from the front in lockstep. If the
                    // heads differ in index or subindex, the ESI head is removed from the slave
                    // and dropped, and the table head is kept. If they match, the name is edited
                    // when it differs and both heads are consumed. Leftover ESI entries are then
                    // removed and leftover table entries added. ESI [A,B,C] against table [A,C,D]
                    // gives: keep A, remove B, keep C, add D.
                    var defaultTableEntey = defaultPdo.PdoEntries.ToList();

                    var inMytableEntryWithoutRemove = inMytableEntry
                        .Where(x => !(x.ModifySymbol == ModifySymbol.Remove)).ToList();

                    // 以ESI的Pdo Mapping为主体来一個一个对table上的Pdo Mapping做比较，并做出相対反应
                    while (inMytableEntryWithoutRemove.Any() && defaultTableEntey.Any())
                    {
                        var pdoEntryInTable = inMytableEntryWithoutRemove.First();
                        var defaultPdoEntry = defaultTableEntey.First();
                        var index = (ushort)pdoEntryInTable.Index;
                        var subIndex = (ushort)pdoEntryInTable.Subindex;
                        // 判斷 index&subIndex是否位置相同個個數
                        if (pdoEntryInTable.Index != defaultPdoEntry.Index
                            || pdoEntryInTable.Subindex != defaultPdoEntry.Subindex)
                        {
                            // A table entry placed before its ESI position does not stop the loop.
                            // With ESI [A,B] and table [X,A,B], A and then B are removed, and X,
                            // A, B are all added afterwards, so an order difference ends as remove
                            // and re-add.
                            defaultTableEntey.RemoveAt(0);
                            configSlave.RemovePdoEntry(pdoOffset,
                                (ushort)defaultPdoEntry.Index, (ushort)defaultPdoEntry.Subindex);
                        }
                        else
                        {
                            if (pdoEntryInTable.Name != defaultPdoEntry.Name)
                            {
                                var comment = pdoEntryInTable.Name;
                                configSlave.EditPdoEntry(pdoOffset, index, subIndex, comment);
                            }

                            inMytableEntryWithoutRemove.RemoveAt(0);
                            defaultTableEntey.RemoveAt(0);
                        }
                    }

                    // 刪除mapping table上不存在的預設Pdo Entry
                    foreach (var defaultPdoEntry in defaultTableEntey)
                    {
                        var index = (ushort)defaultPdoEntry.Index;
                        var subIndex = (ushort)defaultPdoEntry.Subindex;
                        configSlave.RemovePdoEntry(pdoOffset, index, subIndex);
                    }

                    // Added with the table's datatype and bit length, in table order, after the
                    // matched entries.
                    foreach (var pdoEntryInTable in inMytableEntryWithoutRemove)
                    {
                        var index = (ushort)pdoEntryInTable.Index;
                        var subIndex = (ushort)pdoEntryInTable.Subindex;
                        var datatype = pdoEntryInTable.Datatype;
                        var bitLen = (ushort)pdoEntryInTable.BitLen;
                        var comment = pdoEntryInTable.Name;
                        configSlave.AddPdoEntry(pdoOffset, index, subIndex, datatype, bitLen, comment);
                    }
                }
            }

            // 透過PdoType的傳值邏輯添加mapping table上存在差異化的Pdo Mapping
            foreach (var actualPdo in actualPdoWithoutRemove)
            {
                // A table PDO with no ESI default at the same index is new. The PDO is added with
                // its table name, then each of its entries not marked Remove.
                var inDefault = defaultPdoMappingsInESI.FirstOrDefault(x => x.Index == actualPdo.Index);
                var pdoOffset = (ushort)actualPdo.Index;
                if (inDefault == null)
                {
                    var direction = pdoType == PdoMappingType.TxPdo ? "Tx" : "Rx";
                    var comment = actualPdo.Name;
                    configSlave.AddPdo(pdoOffset, direction, comment);
                    foreach (var entry in actualPdo.PdoEntries.Where(x =>
                                 !(x.ModifySymbol == ModifySymbol.Remove)))
                    {
                        var index = (ushort)entry.Index;
                        var subIndex = (ushort)entry.Subindex;
                        var datatype = entry.Datatype;
                        var bitLen = (ushort)entry.BitLen;
                        var comment2 = entry.Name;
                        configSlave.AddPdoEntry(pdoOffset, index, subIndex, datatype, bitLen, comment2);
                    }
                }
            }
        }

        /// <summary>
        /// Applies each entry's own ModifySymbol under the PDO's index; any other symbol leaves the
        /// entry untouched. Only the ModifySymbol-driven path uses this.
        /// </summary>
        private static void SetEntryConfig(PdoInfo pdoInfo, Slave configSlave)
        {
            foreach (var pdoEntryInfo in pdoInfo.PdoEntries)
            {
                var pdoOffset = (ushort)pdoInfo.Index;
                var pdoEntryOffset = (ushort)pdoEntryInfo.Index;
                var pdoEntrySubOffset = (ushort)pdoEntryInfo.Subindex;

                switch (pdoEntryInfo.ModifySymbol)
                {
                    case ModifySymbol.Remove:
                        configSlave.RemovePdoEntry(pdoOffset,pdoEntryOffset,pdoEntrySubOffset);

                        break;
                    case ModifySymbol.Edit:
                        var comment = pdoEntryInfo.Name;
                        configSlave.EditPdoEntry(pdoOffset, pdoEntryOffset, pdoEntrySubOffset, comment);

                        break;
                    case ModifySymbol.Add:
                        var dataType = pdoEntryInfo.Datatype;
                        var bitLen = (ushort)pdoEntryInfo.BitLen;
                        var comment2 = pdoEntryInfo.Name;
                        configSlave.AddPdoEntry(pdoOffset, pdoEntryOffset, pdoEntrySubOffset, dataType, bitLen, comment2);

                        break;
                }
            }
        }

        private static void SetInitCmdsConfig(NodeInfo_ECAT_DeviceBase moduleECAT, Slave configSlave,bool usingNewMethod)
        {
            if (usingNewMethod)
            {
                SetInitCmdsConfig_New(moduleECAT, configSlave);
            }
            else
            {
                SetInitCmdsConfig_Old(moduleECAT, configSlave);
            }
        }

        /// <summary>
        /// Applies each table init command by its ModifySymbol. None and Add both add, Edit and
        /// ModifyCommandFromESI both edit, and Remove removes by index, subindex and direction.
        /// </summary>
        private static void SetInitCmdsConfig_Old(NodeInfo_ECAT_DeviceBase moduleECAT, Slave configSlave)
        {
            foreach (var mailboxCommand in moduleECAT.InitCommandBehavior.InitCommands)
            {
                var pdoOffset = (ushort)mailboxCommand.Index;
                var pdoSubOffset = (ushort)mailboxCommand.SubIndex;
                var transitionString = string.Empty;
                var dependingSlotIndexString = string.Empty;

                // Builds the ';'-separated list of checked transition keywords. With two checked
                // transitions whose keywords are k1 and k2 the result is "k1;k2"; with none
                // checked it is empty.
                foreach (var transition in mailboxCommand.TransitionList)
                {
                    if (transition.Checked == false)
                    {
                        continue;
                    }

                    transitionString +=
                        transition.Transition.GetEniGeneratorKeyword() + ";";
                }

                transitionString = transitionString.Trim(';');

                // Complete access is sent as "1" or "0", and a missing depending slot becomes an
                // empty string.
                var isCompleteAccessString = mailboxCommand.CompleteAccess ? "1" : "0";
                if (mailboxCommand.DependingSlot != null)
                {
                    dependingSlotIndexString = mailboxCommand.DependingSlot.Value.ToString();
                }

                // 現在的傳值是先傳入ModifySymbol再傳入SlaveInitTable.CS上的TransitionList若下一次修改到這個函式就可以在這修改ModifySymbol的邏輯
                switch (mailboxCommand.ModifySymbol)
                {
                    case ProjectModifySymbol.None:
                    case ProjectModifySymbol.Add:

                        // An array command sends the string forms of its elements joined with no
                        // separator. A scalar command goes through GetHexStringValue and is
                        // skipped without a message if that conversion fails.
                        if (mailboxCommand is InitCommandArray initCommandArray)
                        {
                            var value = string.Empty;

                            foreach (var t in initCommandArray.ArrayValue)
                            {
                                value += t;
                            }
                            configSlave.AddInitCmd(pdoOffset, pdoSubOffset, (ushort)mailboxCommand.Direction,
                            transitionString, value, mailboxCommand.Comment, isCompleteAccessString,
                            dependingSlotIndexString);
                        }
                        else
                        {
                            var hexResult = EsiReader.GetHexStringValue(mailboxCommand.DataType, mailboxCommand.Value);
                            if (hexResult.Result)
                            {
                                configSlave.AddInitCmd(pdoOffset, pdoSubOffset, (ushort)mailboxCommand.Direction,
                                    transitionString, hexResult.ReturnValue, mailboxCommand.Comment, isCompleteAccessString,
                                    dependingSlotIndexString);
                            }
                        }

                        break;
                    case ProjectModifySymbol.Edit:
                    case ProjectModifySymbol.ModifyCommandFromESI:

                        if (mailboxCommand is InitCommandArray initCommandArray2)
                        {
                            var value = string.Empty;

                            foreach (var t in initCommandArray2.ArrayValue)
                            {
                                value += t;
                            }
                            configSlave.EditInitCmd(pdoOffset, pdoSubOffset, (ushort)mailboxCommand.Direction,
                            transitionString, value, mailboxCommand.Comment, isCompleteAccessString,
                            dependingSlotIndexString);
                        }
                        else
                        {
                            var hexResult =
                                EsiReader.GetHexStringValue(mailboxCommand.DataType, mailboxCommand.Value);
                            if (hexResult.Result)
                            {
                                configSlave.EditInitCmd(pdoOffset, pdoSubOffset, (ushort)mailboxCommand.Direction,
                                    transitionString, hexResult.ReturnValue, mailboxCommand.Comment, isCompleteAccessString,
                                    dependingSlotIndexString);
                            }
                        }

                        break;

                    case ProjectModifySymbol.Remove:
                        // Removal needs only index, subindex and direction; no value or
                        // transitions are sent.
                        configSlave.RemoveInitCmd(pdoOffset, pdoSubOffset, (ushort)mailboxCommand.Direction);

                        break;
                }
            }
        }

        /// <summary>
        /// Derives init-command changes by walking the ESI defaults and the table (entries marked
        /// Remove left out) in lockstep, both taken as sorted by index and subindex. Matching heads
        /// with equal sets of checked transitions are consumed, and a differing value queues the
        /// table command for EditInitCmd. The loop stops at the first index or subindex mismatch,
        /// which queues that ESI head for removal, or at a transition mismatch, which consumes
        /// nothing. Every ESI default left over is then removed and every table command left over
        /// is added, so one mismatch turns the rest of both lists into remove and re-add.
        /// </summary>
        private static void SetInitCmdsConfig_New(NodeInfo_ECAT_DeviceBase moduleECAT, Slave configSlave)
        {
            // 拿ESI文件解析後的預設InitCommands
            var defaultInitCommandsInESI =
                moduleECAT.InitCommandBehavior.GetEsiDefaultInitCommands();

            var initCommandsInTable = moduleECAT.InitCommandBehavior.InitCommands
                .Where(x => x.ModifySymbol != ProjectModifySymbol.Remove)
                .ToList();

            var newInitCmd = new List<InitCommand.InitCommand>();
            var renamedInitCmd = new List<InitCommand.InitCommand>();
            var effectiveInitCmd = new List<InitCommand.InitCommand>();
            // table上面初始化命令(SDO)和預設的SDO一對一比較
            while (defaultInitCommandsInESI.Any() && initCommandsInTable.Any())
            {
                var esiSDO = defaultInitCommandsInESI.FirstOrDefault();
                var tableSDO = initCommandsInTable.FirstOrDefault();

                // 因為ESI跟initCommandsInTable兩list中sdo的index和subindex是由小排到大，
                // 當3個數字不完全一樣時(list可能要刪掉)，就需要跳出。
                if (esiSDO.Index != tableSDO.Index || esiSDO.SubIndex != tableSDO.SubIndex)
                {
                    newInitCmd.Add(esiSDO);
                    defaultInitCommandsInESI.RemoveAt(0);
                    break;
                 }
                 else
                 {
                     // 轉換ESI的TransitionList成HashSet
                     var esiTransitionType = Enumerable.ToHashSet(esiSDO.TransitionList.Where(x => x.Checked == true)
                         .Select(x => x.Transition));

                     // 轉換初始化命令表格中的TransitionList成HashSet
                     var tableTransitionType = Enumerable.ToHashSet(tableSDO.TransitionList.Where(x => x.Checked == true)
                         .Select(x => x.Transition));

                     // 兩TransitionList的HashSet數值比較
                     if (esiTransitionType.SetEquals(tableTransitionType) == false)
                     {
                         // Neither head is consumed, so both land in the leftover lists: the ESI
                         // command is removed and the table command is added with its own
                         // transitions.
                         break;
                     }

                     // 讀取ESI設定Command值和表格設定Command值進行比較
                     if (esiSDO.Value != tableSDO.Value)
                     {
                         // Only the value is compared here; differences in comment, direction or
                         // complete access do not queue an edit.
                         renamedInitCmd.Add(tableSDO);
                     }

                     defaultInitCommandsInESI.RemoveAt(0);
                     initCommandsInTable.RemoveAt(0);
                 }
            }
            // Example: ESI [a,b,c] and table [a,b',d], where b' has b's index but another value. a
            // is consumed, b' is queued for edit, c against d mismatches so c is queued for
            // removal and the loop ends. d is left over and is added.
            newInitCmd.AddRange(defaultInitCommandsInESI);
            effectiveInitCmd.AddRange(initCommandsInTable);
            defaultInitCommandsInESI.Clear();
            initCommandsInTable.Clear();
            // Removals for every queued ESI command are issued before any table command is added
            // or edited.
            foreach (var item_del in newInitCmd)
            {
                // Removal is keyed by the ESI command's index, subindex and direction.
                var pdoOffset = (ushort)item_del.Index;
                var pdoSubOffset = (ushort)item_del.SubIndex;
                configSlave.RemoveInitCmd(pdoOffset, pdoSubOffset, (ushort)item_del.Direction);

            }

            // Additions use the same transition, complete-access, depending-slot and value
            // formatting as SetInitCmdsConfig_Old.
            foreach (var item_add in effectiveInitCmd)
            {
                var pdoOffset = (ushort)item_add.Index;
                var pdoSubOffset = (ushort)item_add.SubIndex;
                var transitionString = string.Empty;
                var dependingSlotIndexString = string.Empty;

                foreach (var transition in item_add.TransitionList)
                {
                    if (!transition.Checked)
                    {
                        continue;
                    }
                    transitionString += transition.Transition.GetEniGeneratorKeyword() + ";";
                }
                transitionString = transitionString.Trim(';');

                var isCompleteAccessString = item_add.CompleteAccess ? "1" : "0";
                if (item_add.DependingSlot != null)
                {
                    dependingSlotIndexString = item_add.DependingSlot.Value.ToString();
                }

                if (item_add is InitCommandArray initCommandArray)
                {
                    var value = string.Empty;

                    foreach (var t in initCommandArray.ArrayValue)
                    {
                        value += t;
                    }

                    configSlave.AddInitCmd(pdoOffset, pdoSubOffset, (ushort)item_add.Direction,
                                            transitionString, value, item_add.Comment,
                                            isCompleteAccessString, dependingSlotIndexString);


                }
                else
                {
                    var hexResult = EsiReader.GetHexStringValue(item_add.DataType, item_add.Value);
                    if (hexResult.Result)
                    {
                        configSlave.AddInitCmd(pdoOffset, pdoSubOffset, (ushort)item_add.Direction,
                                               transitionString, hexResult.ReturnValue, item_add.Comment,
                                               isCompleteAccessString, dependingSlotIndexString);
                    }
                }
            }

            // Edits are issued last, for table commands whose value differed from the matching ESI
            // default.
            foreach(var item_edit in renamedInitCmd)
            {
                var pdoOffset = (ushort)item_edit.Index;
                var pdoSubOffset = (ushort)item_edit.SubIndex;
                var transitionString = string.Empty;
                var dependingSlotIndexString = string.Empty;

                var isCompleteAccessString = item_edit.CompleteAccess ? "1" : "0";
                if(item_edit is InitCommandArray initCommandArray)
                {
                    var value = string.Empty;
                    foreach(var t in initCommandArray.ArrayValue)
                    {
                        value += t;
                    }
                    configSlave.EditInitCmd(pdoOffset, pdoSubOffset, (ushort)item_edit.Direction,
                                            transitionString, value, item_edit.Comment, isCompleteAccessString,
                                            dependingSlotIndexString);
                }
                else
                {
                    var hexResult =
                        EsiReader.GetHexStringValue(item_edit.DataType, item_edit.Value);
                    if(hexResult.Result)
                    {
                        configSlave.EditInitCmd(pdoOffset, pdoSubOffset, (ushort)item_edit.Direction,
                                                transitionString, hexResult.ReturnValue, item_edit.Comment,
                                                isCompleteAccessString, dependingSlotIndexString);
                    }
                }
            }
        }

        /// <summary>
        /// Returns false only when File.GetLastWriteTime throws, for example on an invalid path;
        /// the caller treats that as a stale cache.
        /// </summary>
        private static bool GetESICacheLastModifyTime(string esiCacheFilePath, out DateTime dateTime)
        {
            try
            {
                dateTime = File.GetLastWriteTime(esiCacheFilePath);

                return true;
            }
            catch
            {
                dateTime = DateTime.MinValue;
                return false;
            }
        }

        /// <summary>
        /// Makes sure the cache file's folder exists first, because File.Delete throws when the
        /// directory is missing but not when only the file is. Any exception becomes a failure
        /// result.
        /// </summary>
        private static MyResult DeleteESICache(string esiCacheFilePath)
        {
            var dir = Path.GetDirectoryName(esiCacheFilePath);
            try
            {
                
                if (Directory.Exists(dir) == false)
                {
                    DirectoryExtension.CreateAndSetEveryone(dir);
                }

                File.Delete(esiCacheFilePath);
            }
            catch (Exception ex)
            {
                return MyResult.Failure("Cannot update ESI cache: " + ex.Message);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Runs the in-process builder. It initialises the singleton, sets the log level, loads or
        /// rebuilds the ESI cache, and loads the configuration string. It then generates the device
        /// model, switches the process-image layout if asked, and writes the ENI.
        /// </summary>
        private static MyResult CreateEni(IEnumerable<string> esiPaths, StringReader configStringReader, string esiDirectoryPath, string esiCacheFilePath,
            bool layoutEWithProtocolHeaders, string eniBuilderAppDataPath)
        {
            var errorHandler = new EcErrorHandler();
            
            // The builder is a shared singleton, so Init runs again on the same instance for every
            // call, with this call's ESI list, folders, cache path and error handler.
            EniBuilder.Instance.Init(esiPaths, eniBuilderAppDataPath, esiDirectoryPath, esiCacheFilePath, errorHandler);

            if (ProjectInfo.IsDeveloperMode)
            {
                ((EniBuilderBase)EniBuilder.Instance).SetLogLevel(SolsaVel.Define.Enum.Level.Debug);
            }
            else
            {
                ((EniBuilderBase)EniBuilder.Instance).SetLogLevel(SolsaVel.Define.Enum.Level.Information);
            }   

            var esiFileHashSet = new HashSet<string>(esiPaths);

            // The full path is used as the key so different spellings of the same cache file share
            // one entry.
            var esiCacheFilePathFullName = Path.GetFullPath(esiCacheFilePath);

            // Cache reuse rule: if this cache path was seen before in this process and every
            // requested ESI file is in the recorded set, the cache is loaded; otherwise it is
            // rebuilt. The entry is then replaced with the current set, not merged. Recorded
            // {a,b,c} and requested {a,b} loads; a following request for {a,b,c} rebuilds, because
            // only {a,b} is recorded by then.
            if (CACHE_FILES_BY_CACHE_FILE_PATH.TryGetValue(esiCacheFilePathFullName, out var cacheFiles))
            {
                if (!esiFileHashSet.IsSubsetOf(cacheFiles))
                {
                    // ESI 快取檔中紀錄的 ESI 檔案不包括這次輸出所需要的, 重新建立
                    ((EniBuilderBase)EniBuilder.Instance).BuildEsiCache();
                }
                else
                {
                    ((EniBuilderBase)EniBuilder.Instance).LoadEsiCache();
                }

                CACHE_FILES_BY_CACHE_FILE_PATH[esiCacheFilePathFullName] = esiFileHashSet;
            }
            else
            {
                CACHE_FILES_BY_CACHE_FILE_PATH.Add(esiCacheFilePathFullName, esiFileHashSet);
                ((EniBuilderBase)EniBuilder.Instance).BuildEsiCache();
            }

            var configOnDisk = new EcEniEngine.Xml.Ebi.EcEniBuilderConfig();
            // On failure, the handler's last message is preferred over the generic one.
            var configLoadingResult = configOnDisk.LoadConfiguration(configStringReader, true);
            if (configLoadingResult == false)
            {
                if (string.IsNullOrEmpty(errorHandler.LastErrorMessage))
                {
                    return MyResult.Failure("Configuration couldn't be loaded");
                }
                else
                {
                    return MyResult.Failure(errorHandler.LastErrorMessage);
                }
            }

            // Errors counted during cache work and configuration loading are cleared, so only
            // GenerateEniDevice decides the check below.
            errorHandler.Errors = 0;
            errorHandler.ResetErrorMessage();

            EcEniEngine.EcEniDevice eniDevice = ((EniBuilderBase)EniBuilder.Instance).GenerateEniDevice(configOnDisk, true);
            // A null device, or any error counted during generation, fails the call even when a
            // device was returned.
            if (eniDevice == null || errorHandler.Errors > 0)
            {
                if (string.IsNullOrEmpty(errorHandler.LastErrorMessage))
                {
                    return MyResult.Failure("Generate Eni Failed.");
                }
                else
                {
                    return MyResult.Failure(errorHandler.LastErrorMessage);
                }
            }

            // 看起來是決定ELNK/Process Image/FMMU 在OP state下是否啟用
            if (layoutEWithProtocolHeaders)
            {
                // Applied only when requested; otherwise the device keeps the layout its settings
                // already have.
                eniDevice.SettingsData.ProcessImageLayout = EcEniEngine.EcEniDevice.SettingsProcessImageLayout.EWithProtocolHeaders;
                eniDevice.SettingsUpdate(eniDevice.SettingsData, false);
            }

            // Writes to the ENI file name carried in the loaded configuration.
            if (eniDevice.GenerateEni(configOnDisk.EniFileName))
            {
                return MyResult.OK();
            }
            else
            {
                if (string.IsNullOrEmpty(errorHandler.LastErrorMessage))
                {
                    return MyResult.Failure("Generate Eni Failed.");
                }
                else
                {
                    return MyResult.Failure(errorHandler.LastErrorMessage);

                }
            }
        }

        /// <summary>
        /// Runs the external builder on config.xml and waits for it to finish. The config file and
        /// the executable must exist. The ESI folder is created if missing and checked again
        /// afterwards. The run is judged by its stderr and exit code.
        /// </summary>
        private static MyResult CreateEni(string configFile, string esiDirectoryPath, string esiCacheFilePath,
            bool layoutEWithProtocolHeaders, string eniBuilderAppDataPath)
        {
            try
            {
                // Configuration file 存在時才做
                if (!File.Exists(configFile))
                {
                    return MyResult.Failure(string.Format(Message.FileNotExist, "ENI config"));
                }

                if (!File.Exists(_eniBuilderExePath))
                {
                    return MyResult.Failure(string.Format(Message.FileNotExist, "ENI Builder"));
                }

                // ESI 位置必須存在
                if (!Directory.Exists(esiDirectoryPath))
                {
                    DirectoryExtension.CreateAndSetEveryone(esiDirectoryPath);
                    if (!Directory.Exists(esiDirectoryPath))
                    {
                        Log.Debug("Cannot create temporary ESI directory " + esiDirectoryPath);
                        return MyResult.Failure("Cannot create temporary ESI directory");
                    }
                }

                // eni file arguments
                var args = "\"" + configFile + "\" /EsiPath=\"" + esiDirectoryPath + "\" /EsiCacheFilePath=\"" +
                           esiCacheFilePath + "\" /APPDATA=\"" + eniBuilderAppDataPath + "\"";
                // Each path is wrapped in double quotes, so a path containing spaces stays one
                // argument. The layout switch is appended only when requested.
                if (layoutEWithProtocolHeaders)
                {
                    args = args + " /PROCESSIMAGELAYOUT=1";
                }

                // Start the eni builder process
                using (var process = System.Diagnostics.Process.Start(
                           new System.Diagnostics.ProcessStartInfo
                           {
                               CreateNoWindow = true,
                               WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden,
                               UseShellExecute = false,
                               RedirectStandardOutput = true,
                               RedirectStandardError = true,
                               FileName = _eniBuilderExePath,
                               Arguments = args
                           }))
                {
                    // Stderr is read fully before waiting, and stdout is drained in the background,
                    // so neither full pipe can block the child.
                    var stdoutDrainTask = process.StandardOutput.ReadToEndAsync();
                    var processErrorOutput = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    stdoutDrainTask.Wait();

                    // Any "ERR |" text on stderr fails the run even with exit code 0. Otherwise a
                    // nonzero exit code fails it, with whatever stderr held.
                    if (processErrorOutput.Contains("ERR |"))
                    {
                        return MyResult.Failure("Cannot generate ENI: " + processErrorOutput);
                    }

                    if (process.ExitCode != 0)
                    {
                        return MyResult.Failure("ENI Builder does not exit with status 0: " + processErrorOutput);
                    }
                }
            }
            catch (Exception ex)
            {
                return MyResult.Failure("Exception occurred while generating ENI: " + ex.Message);
            }

            return MyResult.OK();
        }

        /// <summary>
        /// Builds the 32-byte header: 8-byte payload size, 2-byte cycle time, 16 zero bytes, a
        /// 2-byte checksum over the first 26 bytes, then a 4-byte checksum over the payload. Each
        /// numeric field passes through ReverseBytes before BinaryWriter's little-endian write. The
        /// size and both checksums are also returned through the out parameters.
        /// </summary>
        internal static byte[] BuildEniHeader(ushort masterCycleTime, byte[] eniFileData, out ulong fileSize,
            out ushort headerChecksum, out uint dataChecksum)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(memoryStream))
                {
                    fileSize = (ulong)eniFileData.Length;
                    writer.Write(fileSize.ReverseBytes());
                    writer.Write(masterCycleTime.ReverseBytes());
                    var reserved = new byte[16];
                    writer.Write(reserved, 0, reserved.Length);
                    // Snapshot of the 26 bytes written so far; the header checksum covers exactly
                    // these, not itself or the data checksum.
                    var headerBytes = memoryStream.ToArray();

                    // Truncated to 16 bits: a byte sum of 0x0123 gives 0xFFFFFEDD, stored as
                    // 0xFEDD, and 0x0123 + 0xFEDD is 0 modulo 2^16.
                    headerChecksum = (ushort)CalculateChecksum(headerBytes);
                    writer.Write(headerChecksum.ReverseBytes());

                    dataChecksum = CalculateChecksum(eniFileData);
                    writer.Write(dataChecksum.ReverseBytes());

                    // ToArray copies all 32 bytes before the writer and stream are closed.
                    var returnBytes = memoryStream.ToArray();

                    writer.Close();
                    memoryStream.Close();

                    return returnBytes;
                }
            }
        }

        /// <summary>
        /// Two's complement of the byte sum, so the sum of all bytes plus the checksum is 0 modulo
        /// 2^32. For {0x01, 0x02} the sum is 3 and the result 0xFFFFFFFD; an empty array gives 0.
        /// The uint sum wraps without error on very large inputs.
        /// </summary>
        internal static uint CalculateChecksum(byte[] data)
        {
            uint num = 0;
            for (var index = 0; index < data.Length; index++)
            {
                num += data[index];
            }
            num = ~num + 1u;
            return num;
        }
    }
}
