// 203's version of 039's EtherCATCommunication_EMC (which works on 038's network), on 120's network types; its callers are 203's factory (157's station).
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Communication.AhSeries;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.Network.ProjectConverter.ECAT;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using EsiDevice = SolsaVel.DescriptionFile.Structure.ESI.EsiDevice;
using IScanModule = SolsaVel.Communication.EtherCAT.ScanModuleInfo.Module;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public class EtherCATCommunication_EMC : IEtherCATCommunication
    {
        private static readonly string PROJECT_TEMP_PATH =
            Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "ECATTEMP", "ECAT_PROJECT");

        private const string COMM_HEADER_ECAT_BUILDER_PROJECT_NAME = "ECAT_PROJECT";
        private const string COMM_HEADER_HWCONFIG4_ECAT_PROJECT_NAME = "ECATPROJ_HW4";
        private const string ECAT_ZIP_PROJECT_NAME = "j.json";
        private const string ECAT_ZIP_METADATA_NAME = "m.json";

        private readonly Network _network;
        private readonly ConnectorSetting _connectorSetting;
        private readonly Func<ModuleBase, MyResult<(int bid, int sid)>> _getModuleLocationFunc;

        public EtherCATCommunication_EMC(ConnectorSetting connectorSetting,
            Func<ModuleBase, MyResult<(int bid, int sid)>> getModuleLocationFunc, Network network)
        {
            _connectorSetting = connectorSetting;
            _getModuleLocationFunc = getModuleLocationFunc;
            _network = network;
        }

        #region - SCAN -

        private int Bid
        {
            get
            {
                if (_getModuleLocationFunc != null)
                {
                    if (_network.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatMasterModuleInfo)
                    {
                        var location = _getModuleLocationFunc(ecatMasterModuleInfo.ModuleBase);
                        if (location.Result)
                        {
                            return location.ReturnValue.bid;
                        }
                    }
                    else
                    {
                        return 1;
                    }
                }

                return 1;
            }
        }

        private int Sid
        {
            get
            {
                if (_getModuleLocationFunc != null)
                {
                    if (_network.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatMasterModuleInfo)
                    {
                        var location = _getModuleLocationFunc(ecatMasterModuleInfo.ModuleBase);
                        if (location.Result)
                        {
                            return location.ReturnValue.sid;
                        }
                    }
                    else
                    {
                        return 0;
                    }
                }

                return 0;
            }
        }

        public MyResult<IEnumerable<Scan_VM>> ScanSlaves(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            bool IsSupportedModules(uint vendorId, uint productCode, uint revisionNo)
            {
                return SolsaVel.DescriptionFile.Manager.EsiReader.IsSupportedSlots(new EsiDevice
                    { VendorId = vendorId, ProductCode = productCode, RevisionNo = revisionNo });
            }

            if (!_network.MasterNode.IsMasterModuleExists)
            {
                return MyResult<IEnumerable<Scan_VM>>.Failure(Message.EcatUnknownMasterDevice);
            }

            progressNotify?.Invoke(0);

            var dataForModuleMatching = GetDataForModuleMatching();
            var r = new List<Scan_VM>();
            var connectorSetting = _connectorSetting;
            var ah = new AhSeries(connectorSetting.GetConnector());
            var info = ah.ScanECATNetwork((short)connectorSetting.SlaveID, Bid, Sid, IsSupportedModules,
                dataForModuleMatching);
            if (!string.IsNullOrWhiteSpace(ah.LastErrorMessage))
            {
                return MyResult<IEnumerable<Scan_VM>>.Failure(ah.LastErrorMessage);
            }

            foreach (var slave in info)
            {
                var nodeScanInfo = new Scan_VM(slave);

                foreach (var module in slave.Modules)
                {
                    var im = new IScanModule { ModuleIdent = module.ModuleIdent, SlotIndex = module.SlotIndex };
                    if (im.ModuleIdent != 0)
                    {
                        var esiModule = new EsiDevice
                            { VendorId = slave.VendorId, ProductCode = slave.ProductCode, RevisionNo = slave.RevisionNo };
                        nodeScanInfo.Modules.Add(new Scan_VM_Module(im, esiModule));
                    }
                }

                r.Add(nodeScanInfo);
            }

            progressNotify?.Invoke(100);

            return MyResult<IEnumerable<Scan_VM>>.OK(r);
        }

        internal static MyResult FailWithoutImplementResult(string msg, out Func<MyResult> implResult)
        {
            implResult = null;
            return MyResult.Failure(msg);
        }

        internal static void CollectUnsupportedIdentifications(
            IEnumerable<(uint vendorId, uint productCode, uint revisionNo)> identifications,
            ref List<string> errMsgs)
        {
            if (!identifications.Any())
            {
                return;
            }

            identifications = identifications.Distinct();

            string additionalMsg = string.Empty;
            foreach (var identification in identifications)
            {
                var vendorId = identification.vendorId;
                var productCode = identification.productCode;
                var revisionNo = identification.revisionNo;
                var esiDeviceResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI,
                    new EsiDevice { VendorId = vendorId, ProductCode = productCode, RevisionNo = revisionNo });
                if (!esiDeviceResult.Result)
                {
                    additionalMsg += Environment.NewLine + string.Format(Message.ESIIdentifications, "0x" + vendorId.ToString("X"), "0x" + productCode.ToString("X"), "0x" + revisionNo.ToString("X"));
                }
            }

            if (!string.IsNullOrEmpty(additionalMsg))
            {
                errMsgs.Add(Message.CannotRestoreECATAndRetryCommunication + additionalMsg + Environment.NewLine);
            }
        }

        #endregion

        #region - UPLOAD / DOWNLOAD -

        public MyResult UploadUiProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            if (!_network.MasterNode.IsMasterModuleExists)
                return FailWithoutImplementResult(Message.EcatUnknownMasterDevice, out implementResult);

            if ((_network.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatMasterModuleInfo))
            {
                if (!(ecatMasterModuleInfo.ModuleBase.FieldBus.HardwareConfiguration is AhXxEmc))
                    throw new NotSupportedException();
            }
            else
                throw new NotSupportedException();

            var dataForModuleMatching = GetDataForModuleMatching();
            var ahSeries = new AhSeries(_connectorSetting.GetConnector());

            progressNotify?.Invoke(0);

            if (!ahSeries.UploadEcatProject((short)_connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, progressNotify, isTaskCanceled, out var getTotalData))
            {
                implementResult = null;
                return MyResult.Failure(ahSeries.LastErrorMessage);
            }

            if (getTotalData == null)
            {
                implementResult = () =>
                {
                    _network.Clear();
                    return MyResult.OK();
                };
                return MyResult.OK();
            }

            var projectNameByteArray = getTotalData.Skip(8).Take(18).ToArray();
            var projectName = Encoding.ASCII.GetString(projectNameByteArray).TrimEnd('\0');

            if (projectName == COMM_HEADER_ECAT_BUILDER_PROJECT_NAME)
            {
                EcatBuilderProjectConverter converter;
                try
                {
                    converter = new EcatBuilderProjectConverter(getTotalData);
                    if (!converter.IsConversionSuccess)
                    {
                        return FailWithoutImplementResult(Message.ECAT_CannotResolveUploadData, out implementResult);
                    }
                }
                catch (Exception e)
                {
                    Log.Debug(e.ToString());
                    return FailWithoutImplementResult(string.Format(Message.ECAT_CannotResolveUploadData_Format, e.Message), out implementResult);
                }

                var slaveEsiInfoList = converter.GetSlavesNodeEsiInfoList()
                    .Select(x => (x.Item1, x.Item2, x.Item3));
                List<string> errMsgs = new List<string>();
                CollectUnsupportedIdentifications(slaveEsiInfoList, ref errMsgs);
                if (errMsgs.Any())
                {
                    return FailWithoutImplementResult(string.Join(Environment.NewLine, errMsgs), out implementResult);
                }

                implementResult = () =>
                {
                    _network.Clear();
                    return _network.LoadEcatBuilderProject(converter);
                };
            }
            else if (projectName == COMM_HEADER_HWCONFIG4_ECAT_PROJECT_NAME)
            {
                var hwc4EcatZipByteArray = getTotalData.Skip(32).ToArray();
                byte[] projectBytes;

                var tempFolderName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                
                try
                {
                    Directory.CreateDirectory(tempFolderName);
                    var inputFileName = Path.Combine(tempFolderName, Path.GetRandomFileName());
                    var outputFileName = Path.Combine(tempFolderName, Path.GetRandomFileName());
                    File.WriteAllBytes(inputFileName, hwc4EcatZipByteArray);
                    if (ThirdPartyExeUtil.DecompressWithLzma(inputFileName, outputFileName, false))
                    {
                        projectBytes = File.ReadAllBytes(outputFileName);
                    }
                    else
                    {
                        return FailWithoutImplementResult(Message.ECAT_DecompressProjectFailed, out implementResult);
                    }
                }
                catch (Exception e)
                {
                    return FailWithoutImplementResult(string.Format(Message.ECAT_DecompressProjectFailed_Format, e.Message), out implementResult);
                }
                finally
                {
                    try
                    {
                        Directory.Delete(tempFolderName, true);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }

                _ = ZipUtility.TryUnZip(projectBytes, out var unzippedFileDictionary);
                if (!unzippedFileDictionary.TryGetValue(ECAT_ZIP_METADATA_NAME, out var metaData))
                    return FailWithoutImplementResult(Message.ECAT_CannotExportProject, out implementResult);

                string versionStr;
                var metaDataStr = Encoding.UTF8.GetString(metaData).Trim();
                if (metaDataStr.StartsWith("{PROJECT_FILE_VERSION:\"0005\""))
                {
                    versionStr = "0005";
                }
                else
                {
                    var match = Regex.Match(metaDataStr, "\"PROJECT_FILE_VERSION\":\"([0-9a-fA-F]+?)\"");
                    if (match == null || !match.Success)
                    {
                        return FailWithoutImplementResult(Message.ECAT_CannotExportProject, out implementResult);
                    }

                    versionStr = match.Groups[1].Value;
                }

                metaDataStr.DeserializeObject<Dictionary<string, string>>();

                if (!unzippedFileDictionary.TryGetValue(ECAT_ZIP_PROJECT_NAME, out var projectStr))
                    return FailWithoutImplementResult(Message.ECAT_CannotExportProject, out implementResult);

                var result2 = ProjectEcatNetwork.LoadProjectEcatNetwork(
                    versionStr, Encoding.UTF8.GetString(projectStr));
                if (!result2.Result)
                {
                    return FailWithoutImplementResult(string.Format(Message.ECAT_DecompressProjectFailed_Format, result2.ErrorMessage), out implementResult);
                }
                var slaveEsiInfoList = result2.ReturnValue.GetSlavesNodeEsiInfoList();
                List<string> errMsgs = new List<string>();
                CollectUnsupportedIdentifications(slaveEsiInfoList, ref errMsgs);
                if (errMsgs.Any())
                {
                    return FailWithoutImplementResult(string.Join(Environment.NewLine, errMsgs), out implementResult);
                }

                implementResult = () =>
                {
                    _network.Clear();
                    return _network.ImplementEcatProject(result2.ReturnValue, true);
                };
            }
            else
            {
                return FailWithoutImplementResult(Message.ECAT_UploadProjectUnknownFormat, out implementResult);
            }

            progressNotify?.Invoke(100);
            return MyResult.OK();
        }

        public MyResult DownloadProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            byte[] FormatUiHeader(string fileName, byte[] uiFileData)
            {
                using (var stream = new MemoryStream())
                using (var writer = new BinaryWriter(stream))
                {
                    var projectLength = (ulong)uiFileData.Length;
                    var fileNameBytes = Encoding.ASCII.GetBytes(fileName);
                    var projectNameArray = new byte[18];
                    if (fileNameBytes.Length > 18)
                        Array.Copy(fileNameBytes, 0, projectNameArray, 0, projectNameArray.Length);
                    else
                        Array.Copy(fileNameBytes, 0, projectNameArray, 0, fileNameBytes.Length);

                    writer.Write(projectLength.ReverseBytes());
                    writer.Write(projectNameArray, 0, projectNameArray.Length);

                    var backupChecksum16 = (ushort)GetChecksum(stream.ToArray());
                    writer.Write(backupChecksum16.ReverseBytes());

                    var backupChecksum32 = GetChecksum(uiFileData);
                    writer.Write(backupChecksum32.ReverseBytes());

                    var r = stream.ToArray();
                    writer.Close();
                    stream.Close();

                    return r;
                }
            }

            byte[] FormatEniHeader(ushort masterCycleTime, byte[] eniFileData)
            {
                using (var stream = new MemoryStream())
                using (var writer = new BinaryWriter(stream))
                {
                    var projectLength = (ulong)eniFileData.Length;
                    writer.Write(projectLength.ReverseBytes());
                    writer.Write(masterCycleTime.ReverseBytes());
                    var reserved = new byte[16];
                    writer.Write(reserved, 0, reserved.Length);

                    var backupChecksum16 = (ushort)GetChecksum(stream.ToArray());
                    writer.Write(backupChecksum16.ReverseBytes());

                    var backupChecksum32 = GetChecksum(eniFileData);
                    writer.Write(backupChecksum32.ReverseBytes());

                    var r = stream.ToArray();
                    writer.Close();
                    stream.Close();

                    return r;
                }
            }

            uint GetChecksum(byte[] data)
            {
                uint checksum = 0;

                for (var i = 0; i < data.Length; i++)
                {
                    checksum += data[i];
                }

                checksum = ~checksum + 1; // 2's complement

                return checksum;
            }

            void DeleteCache(string[] cacheFile)
            {
                foreach (var s in cacheFile)
                {
                    if (File.Exists(s))
                    {
                        File.Delete(s);
                    }
                }
            }

            implementResult = null;

            if (!_network.MasterNode.IsMasterModuleExists)
            {
                return MyResult.Failure(Message.EcatUnknownMasterDevice);
            }

            if ((_network.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatMasterModuleInfo))
            {
                if (!(ecatMasterModuleInfo.ModuleBase.FieldBus.HardwareConfiguration is AhXxEmc))
                    throw new NotSupportedException();
            }
            else
                throw new NotSupportedException();

            Directory.CreateDirectory(PROJECT_TEMP_PATH);
            var projectFileFullName = Path.Combine(PROJECT_TEMP_PATH, ECAT_ZIP_PROJECT_NAME);
            var compressedUiFileFullName = Path.Combine(PROJECT_TEMP_PATH, "j.lzma");
            var compressedEniFileFullName = Path.Combine(PROJECT_TEMP_PATH, "eni.lzma");

            var connectorSetting = _connectorSetting;
            var ah = new AhSeries(connectorSetting.GetConnector());
            var dataForModuleMatching = GetDataForModuleMatching();

            progressNotify?.Invoke(0);


            if (!_network.Slaves.Any())
            {
                var checkNewApRemoteFunctionResult = ah.IsSupportClearEniSetting((short)connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, Message.NotSupportDownloadEmptyProject);
                if (!checkNewApRemoteFunctionResult.Result)
                {
                    return checkNewApRemoteFunctionResult;
                }

                if (!ah.ClearEniSetting((short)connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, isTaskCanceled, progressNotify))
                {
                    return MyResult.Failure(ah.LastErrorMessage);
                }

                return MyResult.OK();
            }

            if (_network.MasterNode.IsDisableAllSlaves)
            {
                var checkNewApRemoteFunctionResult = ah.IsSupportClearEniSetting((short)connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, Message.NotSupportDisableSlaves);
                if (!checkNewApRemoteFunctionResult.Result)
                {
                    return checkNewApRemoteFunctionResult;
                }
            }

            progressNotify?.Invoke(5);
            string serializeProjectString = null;
            bool isCacheExists = false;
            var isUiCache = IsNeedRegenerateProjectFile(projectFileFullName);
            if (isUiCache)
            {
                isCacheExists = true;
                DeleteCache(new[] { projectFileFullName, compressedUiFileFullName, compressedEniFileFullName });
                WriteCache(projectFileFullName, serializeProjectString);
            }

            if (isUiCache || !TryReadCache(compressedUiFileFullName, out byte[] compressedUiFileBytes))
            {
                var uiFileDataResult = GenerateUiFileContent();
                if (!uiFileDataResult.Result)
                {
                    return MyResult.Failure(uiFileDataResult.ErrorMessage);
                }

                compressedUiFileBytes = uiFileDataResult.ReturnValue;
                WriteCache(compressedUiFileFullName, compressedUiFileBytes);
            }

            if ((ulong)compressedUiFileBytes.Length > AhSeries.ECAT_UI_PROJECT_MAX_SIZE)
            {
                return MyResult.Failure(Message.ECAT_DownloadSizeTooLarge);
            }

            var uiFileBytes = FormatUiHeader(COMM_HEADER_HWCONFIG4_ECAT_PROJECT_NAME, compressedUiFileBytes)
                .Concat(compressedUiFileBytes)
                .ToArray();

            if (!ah.DownloadEcatProjectUiFileContent((short)connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, uiFileBytes, isTaskCanceled, (p) => progressNotify?.Invoke((int)(5 + (p * 0.45)))))
            {
                return MyResult.Failure(ah.LastErrorMessage);
            }

            if (_network.MasterNode.IsDisableAllSlaves)
            {
                if (!ah.ClearEniSetting((short)connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, isTaskCanceled, (p) => progressNotify?.Invoke((int)(50 + (p * 0.5)))))
                {
                    return MyResult.Failure(ah.LastErrorMessage);
                }
            }
            else
            {
                if (isCacheExists || !TryReadCache(compressedEniFileFullName, out byte[] eniFile))
                {
                    var eniFileResult = Eni.EniGenerator.OutputEniByteArray(_network, false, true);
                    if (eniFileResult.Result)
                    {
                        eniFile = eniFileResult.ReturnValue;
                        WriteCache(compressedEniFileFullName, eniFile);
                    }
                    else
                    {
                        return MyResult.Failure(eniFileResult.ErrorMessage);
                    }
                }

                progressNotify?.Invoke(60);
                var eniFileBytes = FormatEniHeader((ushort)_network.MasterNode.SyncCycleTime, eniFile).Concat(eniFile).ToArray();

                if (!ah.DownloadEcatEniFile((short)connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, eniFileBytes, isTaskCanceled,
                    (p) => progressNotify?.Invoke((int)(60 + (p * 0.4)))))
                {
                    return MyResult.Failure(ah.LastErrorMessage);
                }
            }

            return MyResult.OK();

            bool IsNeedRegenerateProjectFile(string projectFilePath)
            {
                serializeProjectString = serializeProjectString ?? _network.GetProjectEcatNetwork().GetSerializeProjectString();

                if (!TryReadCache(projectFilePath, out string pjFileStr))
                    return true;
                return string.Compare(pjFileStr, serializeProjectString) != 0;
            }

            MyResult<byte[]> GenerateUiFileContent()
            {
                serializeProjectString = serializeProjectString ?? _network.GetProjectEcatNetwork().GetSerializeProjectString();
                var versionString =
                    $"{{\"PROJECT_FILE_VERSION\":\"{ProjectStructure.PROJECT_FILE_VERSION}\",\"gen-date\":\"{DateTime.UtcNow.ToString(format: "s", provider: CultureInfo.InvariantCulture)}\"}}";
                var metaData = Encoding.UTF8.GetBytes(versionString);
                var projectData = Encoding.UTF8.GetBytes(serializeProjectString);
                ZipUtility.TryZip(new Dictionary<string, byte[]> { { ECAT_ZIP_METADATA_NAME, metaData }, { ECAT_ZIP_PROJECT_NAME, projectData } }, out var projectFile, CompressionLevel.NoCompression);

                progressNotify?.Invoke(52);

                var tempFolderName = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(tempFolderName);
                    var inputFileName = Path.Combine(tempFolderName, Path.GetRandomFileName());
                    var outputFileName = Path.Combine(tempFolderName, Path.GetRandomFileName());
                    File.WriteAllBytes(inputFileName, projectFile);
                    var result = ThirdPartyExeUtil.CompressWithLzma(inputFileName, outputFileName);
                    if (result.Result)
                    {
                        return MyResult<byte[]>.OK(File.ReadAllBytes(outputFileName));
                    }

                    return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, result.ErrorMessage));
                }
                catch (Exception e)
                {
                    return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, e.Message));
                }
                finally
                {
                    try
                    {
                        Directory.Delete(tempFolderName, true);
                    }
                    catch (Exception)
                    {
                        // ignored
                    }
                }
            }
        }
        #endregion

        #region - PARAMETER -

        public MyResult UploadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var uploadResult = MyResult.OK();
            try
            {
                if (descriptionNotify != null)
                {
                    descriptionNotify.Invoke(Message.UploadingCoeObjectDictionary);
                }
                if (progressNotify != null)
                {
                    progressNotify.Invoke(0);
                }

                if (!_network.MasterNode.IsMasterModuleExists)
                {
                    uploadResult = MyResult.Failure(Message.EcatUnknownMasterDevice);
                    return uploadResult;
                }

                var dataForModuleMatching = GetDataForModuleMatching();

                var ecatParameterData = new AhEcatParameterData();

                //parameter
                if (nodeId != _network.MasterNode.Id)
                {
                    var slave = _network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (slave == null)
                    {
                        uploadResult = MyResult.Failure(Message.CannotFindSlave);
                        return uploadResult;
                    }

                    var ahEcatParameterDataPackageResult = AhEcatParameterDataPackage(slave, true);
                    if (!ahEcatParameterDataPackageResult.Result)
                    {
                        uploadResult = MyResult.Failure(ahEcatParameterDataPackageResult.ErrorMessage);
                        return uploadResult;
                    }
                    ecatParameterData.ParameterDataItemList.AddRange(ahEcatParameterDataPackageResult.ReturnValue);
                }
                else //Bus slave
                {
                    var slaves = _network.Slaves.OrderBy(x => x.Information.StationAddress);
                    foreach (var slave in slaves)
                    {
                        var parameterPackageResult = AhEcatParameterDataPackage(slave, true);
                        if (!parameterPackageResult.Result)
                        {
                            uploadResult = MyResult.Failure(parameterPackageResult.ErrorMessage);
                            return uploadResult;
                        }
                        ecatParameterData.ParameterDataItemList.AddRange(parameterPackageResult.ReturnValue);
                    }
                }

                if (ecatParameterData.ParameterDataItemList.Count == 0)
                {
                    uploadResult = MyResult.Failure(Message.NoAnyItemToDownload);
                    return uploadResult;
                }

                ecatParameterData.ParameterNumber = (ulong)ecatParameterData.ParameterDataItemList.Count;

                using (var stream = new MemoryStream())
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(ecatParameterData.ParameterNumber.ReverseBytes());
                    writer.Write(ecatParameterData.Reserve);
                    var ecatParameterDataHeader = stream.ToArray();
                    ecatParameterData.HeaderChecksum = (ushort)GetChecksum(ecatParameterDataHeader);
                }

                using (var stream = new MemoryStream())
                using (var writer = new BinaryWriter(stream))
                {
                    foreach (var parameterDataItem in ecatParameterData.ParameterDataItemList)
                    {
                        writer.Write(parameterDataItem.NodeId.ReverseBytes());
                        writer.Write(parameterDataItem.ObjectIndex.ReverseBytes());
                        writer.Write(parameterDataItem.ObjectSubindex.ReverseBytes());
                        writer.Write(parameterDataItem.Data);
                        writer.Write(parameterDataItem.BaseDataTypes.ReverseBytes());
                        writer.Write(parameterDataItem.ReadWriteCommand);
                        writer.Write(parameterDataItem.ReadWriteStatue);
                    }
                    var ecatParameterDataContent = stream.ToArray();
                    ecatParameterData.ParameterDataChecksum = GetChecksum(ecatParameterDataContent);
                }

                if (progressNotify != null)
                {
                    progressNotify.Invoke(5);
                }
                var ah = new AhSeries(_connectorSetting.GetConnector());
                AhEcatParameterData ahEcatParameterDataResult = default(AhEcatParameterData);
                if (!ah.EcatParameterUpload((short)_connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, ecatParameterData,
                                                descriptionNotify, progressNotify, isTaskCanceled, out ahEcatParameterDataResult))
                {
                    uploadResult = MyResult.Failure(ah.LastErrorMessage);
                    return uploadResult;
                }
                if (isTaskCanceled.Value)
                {
                    uploadResult = MyResult.Failure(Message.CancelUpload);
                    return uploadResult;
                }

                //Slave
                NodeInfo_ECAT_DeviceBase slaveItem = null;
                foreach (var parameterDataItem in ahEcatParameterDataResult.ParameterDataItemList)
                {
                    if (slaveItem == null || slaveItem.Information.StationAddress != parameterDataItem.NodeId)
                    {
                        slaveItem = null;
                        foreach (var slaveNode in _network.Slaves)
                        {
                            if (slaveNode.Information.StationAddress == parameterDataItem.NodeId)
                            {
                                slaveItem = slaveNode;
                                break;
                            }
                        }
                    }

                    if (slaveItem == null)
                    {
                        Log.Write(Level.Warn, Message.CannotFindSlaveAddress);
                        continue;
                    }

                    //Parameter
                    var parameterItem = slaveItem.Parameter.ParameterList.FirstOrDefault(x => x.Index == parameterDataItem.ObjectIndex);
                    if (parameterItem == null)
                    {
                        var errorMessage = string.Format(Message.CannotFindCoEObjectDictionary, parameterDataItem.NodeId.ToString(), "0x" + parameterDataItem.ObjectIndex.ToString("X") + ":" + parameterDataItem.ObjectSubindex.ToString("000"));
                        Log.Write(Level.Warn, errorMessage);
                        continue;
                    }
                    var targetParameterObject = parameterItem;
                    if (parameterDataItem.ObjectSubindex != 0)
                    {
                        var parameterSubItem = parameterItem.ParameterSubInfo.FirstOrDefault(x => x.Index == parameterDataItem.ObjectIndex && x.SubIndex == parameterDataItem.ObjectSubindex);
                        if (parameterSubItem == null)
                        {
                            var errorMessage = string.Format(Message.CannotFindCoEObjectDictionary, parameterDataItem.NodeId.ToString(), "0x" + parameterDataItem.ObjectIndex.ToString("X") + ":" + parameterDataItem.ObjectSubindex.ToString("000"));
                            Log.Write(Level.Warn, errorMessage);
                            continue;
                        }
                        targetParameterObject = parameterSubItem;
                    }

                    //Value
                    if (parameterDataItem.ReadWriteStatue != 0)
                    {
                        var coEObject = targetParameterObject.SubIndex == 0 && targetParameterObject.ParameterSubInfo.Count == 0
                                        ? "0x" + targetParameterObject.Index.ToString("X")
                                        : "0x" + targetParameterObject.Index.ToString("X") + ":" + targetParameterObject.SubIndex.ToString("000");
                        var errorMessage = string.Format(Message.UploadValueOfCoEObjectDictionaryFailed, parameterDataItem.NodeId.ToString(), coEObject);
                        Log.Write(Level.Warn, errorMessage);
                        targetParameterObject.Value = null;
                    }
                    else
                    {
                        var newValueResult = targetParameterObject.GetValueByCommunicationValue(parameterDataItem.Data, true, SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType.Decimal);
                        if (!newValueResult.Result)
                        {
                            var valueString = parameterDataItem.Data.ToArray().ByteArrayToHexString();
                            var coEObject = targetParameterObject.SubIndex == 0 && targetParameterObject.ParameterSubInfo.Count == 0
                                            ? "0x" + targetParameterObject.Index.ToString("X")
                                            : "0x" + targetParameterObject.Index.ToString("X") + ":" + targetParameterObject.SubIndex.ToString("000");
                            var errorMessage = string.Format(Message.SetCoEObjectDictionaryValueFailed, parameterDataItem.NodeId.ToString(), coEObject, valueString);
                            Log.Write(Level.Warn, errorMessage);
                            targetParameterObject.Value = null;
                        }
                        else
                        {
                            targetParameterObject.Value = newValueResult.ReturnValue;
                        }
                    }
                }

                if (progressNotify != null)
                {
                    progressNotify.Invoke(100);
                }

                Thread.Sleep(1000);

                return MyResult.OK();
            }
            finally
            {
                if (!uploadResult.Result)
                {
                    if (!uploadResult.ErrorMessage.Equals(Message.CancelUpload))
                    {
                        Log.Write(Level.Error, Message.UploadFailed + Environment.NewLine + uploadResult.ErrorMessage);
                    }
                }
                else
                {
                    Log.Write(Level.Info, Message.UploadCompleted);
                }
            }

            uint GetChecksum(byte[] data)
            {
                uint checksum = 0;

                for (var i = 0; i < data.Length; i++)
                {
                    checksum += data[i];
                }

                checksum = ~checksum + 1; // 2's complement

                return checksum;
            }
        }

        public MyResult DownloadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            var downloadResult = MyResult.OK();
            try
            {
                if (descriptionNotify != null)
                {
                    descriptionNotify.Invoke(Message.DownloadingCoeObjectDictionary);
                }
                if (progressNotify != null)
                {
                    progressNotify.Invoke(0);
                }

                if (!_network.MasterNode.IsMasterModuleExists)
                {
                    downloadResult = MyResult.Failure(Message.EcatUnknownMasterDevice);
                    return downloadResult;
                }

                var dataForModuleMatching = GetDataForModuleMatching();

                var ecatParameterData = new AhEcatParameterData();

                //parameter
                if (nodeId != _network.MasterNode.Id)
                {
                    var slave = _network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (slave == null)
                    {
                        downloadResult = MyResult.Failure(Message.CannotFindSlave);
                        return downloadResult;
                    }

                    var ahEcatParameterDataPackageResult = AhEcatParameterDataPackage(slave, false);
                    if (!ahEcatParameterDataPackageResult.Result)
                    {
                        downloadResult = MyResult.Failure(ahEcatParameterDataPackageResult.ErrorMessage);
                        return downloadResult;
                    }
                    ecatParameterData.ParameterDataItemList.AddRange(ahEcatParameterDataPackageResult.ReturnValue);
                }
                else //Bus slave
                {
                    var slaves = _network.Slaves.OrderBy(x => x.Information.StationAddress);
                    foreach (var slave in slaves)
                    {
                        var parameterPackageResult = AhEcatParameterDataPackage(slave, false);
                        if (!parameterPackageResult.Result)
                        {
                            downloadResult = MyResult.Failure(parameterPackageResult.ErrorMessage);
                            return downloadResult;
                        }
                        ecatParameterData.ParameterDataItemList.AddRange(parameterPackageResult.ReturnValue);
                    }
                }

                if (ecatParameterData.ParameterDataItemList.Count == 0)
                {
                    downloadResult = MyResult.Failure(Message.NoAnyItemToDownload);
                    return downloadResult;
                }

                ecatParameterData.ParameterNumber = (ulong)ecatParameterData.ParameterDataItemList.Count;

                using (var stream = new MemoryStream())
                using (var writer = new BinaryWriter(stream))
                {
                    writer.Write(ecatParameterData.ParameterNumber.ReverseBytes());
                    writer.Write(ecatParameterData.Reserve);
                    var ecatParameterDataHeader = stream.ToArray();
                    ecatParameterData.HeaderChecksum = (ushort)GetChecksum(ecatParameterDataHeader);
                }

                using (var stream = new MemoryStream())
                using (var writer = new BinaryWriter(stream))
                {
                    foreach (var parameterDataItem in ecatParameterData.ParameterDataItemList)
                    {
                        writer.Write(parameterDataItem.NodeId.ReverseBytes());
                        writer.Write(parameterDataItem.ObjectIndex.ReverseBytes());
                        writer.Write(parameterDataItem.ObjectSubindex.ReverseBytes());
                        writer.Write(parameterDataItem.Data);
                        writer.Write(parameterDataItem.BaseDataTypes.ReverseBytes());
                        writer.Write(parameterDataItem.ReadWriteCommand);
                        writer.Write(parameterDataItem.ReadWriteStatue);
                    }
                    var ecatParameterDataContent = stream.ToArray();
                    ecatParameterData.ParameterDataChecksum = GetChecksum(ecatParameterDataContent);
                }

                if (progressNotify != null)
                {
                    progressNotify.Invoke(5);
                }
                var ah = new AhSeries(_connectorSetting.GetConnector());
                AhEcatParameterData ahEcatParameterDataResult = default(AhEcatParameterData);
                if (!ah.EcatParameterDownload((short)_connectorSetting.SlaveID, Bid, Sid, dataForModuleMatching, ecatParameterData,
                                           descriptionNotify, progressNotify, isTaskCanceled, out ahEcatParameterDataResult))
                {
                    downloadResult = MyResult.Failure(ah.LastErrorMessage);
                    return downloadResult;
                }

                if (ahEcatParameterDataResult.ParameterDataItemList.All(x => x.ReadWriteStatue == 0))
                {
                    return MyResult.OK();
                }

                if (ahEcatParameterDataResult.ParameterDataItemList.Any(x => x.ReadWriteStatue != 0))
                {
                    //Show failed msg
                    foreach (var parameterDataItem in ahEcatParameterDataResult.ParameterDataItemList)
                    {
                        if (parameterDataItem.ReadWriteStatue == 2)
                        {
                            var errorMsg = string.Format(Message.DownloadCoEObjectDictionaryFailed, parameterDataItem.NodeId.ToString(), "0x" + parameterDataItem.ObjectIndex.ToString("X") + ":" + parameterDataItem.ObjectSubindex.ToString("000"));
                            Log.Write(Level.Warn, errorMsg);
                        }
                    }
                }

                if (progressNotify != null)
                {
                    progressNotify.Invoke(100);
                }

                Thread.Sleep(1000);

                return MyResult.OK();
            }
            finally
            {
                if (!downloadResult.Result)
                {
                    if (!downloadResult.ErrorMessage.Equals(Message.CancelDownload))
                    {
                        Log.Write(Level.Error, Message.DownloadFailed + Environment.NewLine + downloadResult.ErrorMessage);
                    }
                }
                else
                {
                    Log.Write(Level.Info, Message.DownloadCompleted);
                }
            }

            uint GetChecksum(byte[] data)
            {
                uint checksum = 0;

                for (var i = 0; i < data.Length; i++)
                {
                    checksum += data[i];
                }

                checksum = ~checksum + 1; // 2's complement

                return checksum;
            }
        }

        public MyResult<List<AhEcatParameterDataItem>> AhEcatParameterDataPackage(NodeInfo_ECAT_DeviceBase slave, bool isRead)
        {
            var r = new List<AhEcatParameterDataItem>();

            foreach (var parameterItem in slave.Parameter.ParameterList)
            {
                if (isRead)
                {
                    if (parameterItem.IsEnabled && parameterItem.FlagAccess != SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.WO
                        && !parameterItem.Type.Contains("ARRAY"))
                    {
                        var dataItemResult = AhEcatParameterDataItemPackage(parameterItem, slave.Information.StationAddress, isRead);
                        if (!dataItemResult.Result)
                        {
                            return MyResult<List<AhEcatParameterDataItem>>.Failure(dataItemResult.ErrorMessage);
                        }
                        r.Add(dataItemResult.ReturnValue);
                    }
                    foreach (var parameterSubItem in parameterItem.ParameterSubInfo)
                    {
                        if (parameterSubItem.IsEnabled && parameterSubItem.FlagAccess != SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.WO
                            && !parameterSubItem.Type.Contains("ARRAY"))
                        {
                            var dataItemResult = AhEcatParameterDataItemPackage(parameterSubItem, slave.Information.StationAddress, isRead);
                            if (!dataItemResult.Result)
                            {
                                return MyResult<List<AhEcatParameterDataItem>>.Failure(dataItemResult.ErrorMessage);
                            }
                            r.Add(dataItemResult.ReturnValue);
                        }
                    }
                }
                else
                {
                    //Download
                    if (parameterItem.IsEnabled && parameterItem.FlagAccess != SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.RO
                        && !parameterItem.Type.Contains("ARRAY")
                        && !parameterItem.Type.Contains("STRING")
                        && !string.IsNullOrEmpty(parameterItem.Value))
                    {
                        var dataItemResult = AhEcatParameterDataItemPackage(parameterItem, slave.Information.StationAddress, isRead);
                        if (!dataItemResult.Result)
                        {
                            return MyResult<List<AhEcatParameterDataItem>>.Failure(dataItemResult.ErrorMessage);
                        }
                        r.Add(dataItemResult.ReturnValue);
                    }
                    foreach (var parameterSubItem in parameterItem.ParameterSubInfo)
                    {
                        if (parameterSubItem.IsEnabled && parameterSubItem.FlagAccess != SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType.RO
                            && !parameterSubItem.Type.Contains("ARRAY")
                            && !parameterSubItem.Type.Contains("STRING")
                            && !string.IsNullOrEmpty(parameterSubItem.Value))
                        {
                            var dataItemResult = AhEcatParameterDataItemPackage(parameterSubItem, slave.Information.StationAddress, isRead);
                            if (!dataItemResult.Result)
                            {
                                return MyResult<List<AhEcatParameterDataItem>>.Failure(dataItemResult.ErrorMessage);
                            }
                            r.Add(dataItemResult.ReturnValue);
                        }
                    }
                }
            }

            return MyResult<List<AhEcatParameterDataItem>>.OK(r);
        }

        public MyResult<AhEcatParameterDataItem> AhEcatParameterDataItemPackage(ParameterInfo parameterInfo, uint stationAddress, bool isRead)
        {
            var r = new AhEcatParameterDataItem();
            r.NodeId = stationAddress;
            r.ObjectIndex = parameterInfo.Index;
            r.ObjectSubindex = parameterInfo.SubIndex;
            var data = new byte[16];
            if (!isRead)
            {
                var dataResult = parameterInfo.GetCommunicationValue(parameterInfo.Value, true);
                if (!dataResult.Result)
                {
                    var coEObject = parameterInfo.SubIndex == 0 && parameterInfo.ParameterSubInfo.Count == 0
                                    ? "0x" + parameterInfo.Index.ToString("X")
                                    : "0x" + parameterInfo.Index.ToString("X") + ":" + parameterInfo.SubIndex.ToString("000");
                    return MyResult<AhEcatParameterDataItem>.Failure(string.Format(Message.GetValueOfCoEObjectDictionaryFailed, stationAddress.ToString(), coEObject));
                }
                data = dataResult.ReturnValue;
            }
            Array.Resize(ref data, 16);
            r.Data = data;
            var typeResult = parameterInfo.GetCommunicationDataType();
            if (!typeResult.Result)
            {
                var coEObject = parameterInfo.SubIndex == 0 && parameterInfo.ParameterSubInfo.Count == 0
                                ? "0x" + parameterInfo.Index.ToString("X")
                                : "0x" + parameterInfo.Index.ToString("X") + ":" + parameterInfo.SubIndex.ToString("000");
                return MyResult<AhEcatParameterDataItem>.Failure(string.Format(Message.GetTypeOfCoEObjectDictionaryFailed, stationAddress.ToString(), coEObject));
            }
            r.BaseDataTypes = typeResult.ReturnValue;
            r.ReadWriteCommand = isRead ? (ushort)1 : (ushort)2;//1: Read 2: Write
            r.ReadWriteStatue = 1;

            return MyResult<AhEcatParameterDataItem>.OK(r);
        }
        #endregion

        #region - PRIVATE METHOD -

        private AhStructureGetDeviceDataAndCheck GetDataForModuleMatching()
        {
            HardwareConfiguration masterModuleBaseHwConfig;
            ModuleBase moduleBase;
            if (_network.MasterNode.ReferenceModule is ECATMasterModuleInfo ecatMasterModuleInfo)
            {
                moduleBase = ecatMasterModuleInfo.ModuleBase;
                masterModuleBaseHwConfig = moduleBase.FieldBus.HardwareConfiguration;
            }
            else
            {
                throw new NotSupportedException();
            }

            var dataForModuleMatching = new AhStructureGetDeviceDataAndCheck(
                masterModuleBaseHwConfig.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                masterModuleBaseHwConfig.ProductInfo.Name,
                masterModuleBaseHwConfig.CurrentDdfVersion,
                masterModuleBaseHwConfig.ProductInfo.GetModuleLabelName(),
                masterModuleBaseHwConfig.ParameterBehavior.GetPLCLabelParamN(),
                masterModuleBaseHwConfig.DdfInfo.Parameter.ParameterList
                    .FirstOrDefault(x => x.Id == masterModuleBaseHwConfig.ParameterBehavior.GetPLCLabelParamN()),
                masterModuleBaseHwConfig.ParameterBehavior.DdfParameterValueList
                    .FirstOrDefault(x => x.Param_N == masterModuleBaseHwConfig.ParameterBehavior.GetPLCLabelParamN()));

            if (dataForModuleMatching.CpuCode == null && !moduleBase.IsMainModule)
            {
                dataForModuleMatching.CpuCode = masterModuleBaseHwConfig.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;
            }

            return dataForModuleMatching;
        }

        internal static bool TryReadCache<T>(string cacheFile, out T value)
        {
            if (File.Exists(cacheFile))
            {
                if (typeof(T) == typeof(byte[]))
                {
                    var bytes = File.ReadAllBytes(cacheFile);
                    value = (T)Convert.ChangeType(bytes, typeof(T));
                    return true;
                }

                if (typeof(T) == typeof(string))
                {
                    var bytes = File.ReadAllText(cacheFile);
                    value = (T)Convert.ChangeType(bytes, typeof(T));
                    return true;
                }
            }

            value = default(T);
            return false;
        }

        internal static void WriteCache<T>(string cacheFile, T value)
        {
            if (typeof(T) == typeof(byte[]))
            {
                File.WriteAllBytes(cacheFile, value as byte[]);
                return;
            }

            if (typeof(T) == typeof(string))
            {
                File.WriteAllText(cacheFile, value as string);
            }
        }
        #endregion
    }
}
