// 203's version of 039's EtherCATCommunication_AS (which works on 038's network), on 120's network types; its callers are 203's factory (157's station).
#region Using Directives

using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using PelreLin.DranoVel.Network.EtherCAT.Eni;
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
using AccessType = SolsaVel.Common.Interface.DescriptionFile.ESI.AccessType;
using EsiValueType = SolsaVel.Common.Interface.DescriptionFile.ESI.ValueType;

#endregion

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public class EtherCATCommunication_AS : IEtherCATCommunication
    {
        private const string COMM_HEADER_HWCONFIG4_ECAT_PROJECT_NAME = "ECATPROJ_HW4";
        private const string ECAT_ZIP_PROJECT_NAME = "j.json";
        private const string ECAT_ZIP_METADATA_NAME = "m.json";

        private readonly Network_LimitedMaster _network;
        private readonly Func<IConnector> _getConnector;
        private readonly Func<bool> _isConnectorSettingVaild;

        public EtherCATCommunication_AS(short slaveId, Func<IConnector> getConnector, Network_LimitedMaster network, Func<bool> isConnectorSettingVaild)
        {
            SlaveID = slaveId;
            this._getConnector = getConnector;
            this._network = network;
            this._isConnectorSettingVaild = isConnectorSettingVaild;
        }

        #region Properties
        public short SlaveID { get; private set; }
        #endregion

        #region Scan

        // The scan area of the CPU and its layout, as the AH CPU has them: word 0 starts a scan, word 2 is
        // the scan state (0 = done), bytes 4..7 the node count, the 48-byte node records from byte 8.
        private const int ECAT_SCAN_AREA = 256;
        private const int SCAN_DATA_BEGIN_ADDR = 8;
        private const int MAX_SCAN_COUNT = 20;

        public MyResult<IEnumerable<Scan_VM>> ScanSlaves(Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            if (!this._network.MasterNode.IsMasterModuleExists)
            {
                return MyResult<IEnumerable<Scan_VM>>.Failure(Message.EcatUnknownMasterDevice);
            }
            progressNotify?.Invoke(0);

            var currentDeviceData = this.GetDataForModuleMatching();
            var asseriesLogic = this.GetAsBusinessLogic(this._getConnector(), this._isConnectorSettingVaild, out var resultLogic);
            if (!asseriesLogic.Result)
            {
                return MyResult<IEnumerable<Scan_VM>>.Failure(asseriesLogic.ErrorMessage);
            }

            // The words come high byte first; the records are parsed from the bytes as the CPU sends them.
            byte[] raw(List<ushort> words) => words.SelectMany(x => new[] { (byte)(x >> 8), (byte)x }).ToArray();
            MyResult<IEnumerable<Scan_VM>> fail() => MyResult<IEnumerable<Scan_VM>>.Failure(resultLogic.LastErrorMessage);

            var scanInfos = new List<SolsaVel.Communication.EtherCAT.ScanInfo>();
            resultLogic.IsKeepCommunication = true;
            try
            {
                if (!resultLogic.CheckEcatMachineCode(SlaveID, currentDeviceData))
                {
                    return fail();
                }
                if (!resultLogic.IoModuleDataWrite(SlaveID, 1, 0, ECAT_SCAN_AREA, 0, 1, new List<ushort> { 1 }))
                {
                    return fail();
                }
                List<ushort> words;
                do
                {
                    Thread.Sleep(100);
                    if (!resultLogic.IoModuleDataRead(SlaveID, 1, 0, ECAT_SCAN_AREA, 2, 1, out words))
                    {
                        return fail();
                    }
                } while (words[0] != 0);

                if (!resultLogic.IoModuleDataRead(SlaveID, 1, 0, ECAT_SCAN_AREA, 4, 2, out words))
                {
                    return fail();
                }
                uint nodeCount = BitConverter.ToUInt32(raw(words), 0);
                int address = SCAN_DATA_BEGIN_ADDR;
                int recordLength = SolsaVel.Communication.EtherCAT.ScanInfo.SCAN_NODE_INFO_LENGTH;
                while (nodeCount > 0)
                {
                    uint count = Math.Min(nodeCount, MAX_SCAN_COUNT);
                    if (!resultLogic.IoModuleDataRead(SlaveID, 1, 0, ECAT_SCAN_AREA, address, (int)count * recordLength / 2, out words))
                    {
                        return fail();
                    }
                    foreach (var record in raw(words).FragmentPacket((uint)recordLength))
                    {
                        var scanInfo = new SolsaVel.Communication.EtherCAT.ScanInfo();
                        if (scanInfo.Parse(record))
                        {
                            scanInfos.Add(scanInfo);
                        }
                    }
                    address += (int)count * recordLength;
                    nodeCount -= count;
                    progressNotify?.Invoke(Math.Min(90, scanInfos.Count));
                }
            }
            finally
            {
                resultLogic.IsKeepCommunication = false;
                resultLogic.CloseCommunication();
            }

            progressNotify?.Invoke(100);
            return MyResult<IEnumerable<Scan_VM>>.OK(scanInfos.Select(x => new Scan_VM(x)).ToList());
        }

        #endregion

        #region Upload/Download

        public MyResult UploadUiProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            if (!this._network.MasterNode.ReferenceModule.IsMasterModuleExist)
            {
                return ReturnFalse(Message.EcatUnknownMasterDevice, out implementResult);
            }

            //AS社專用參數
            var currentDeviceData = GetDataForModuleMatching();
            var asseriesLogic = GetAsBusinessLogic(this._getConnector(), this._isConnectorSettingVaild, out var resultLogic);
            if (!asseriesLogic.Result)
            {
                return ReturnFalse(asseriesLogic.ErrorMessage, out implementResult);
            }
            progressNotify?.Invoke(0);

            //使用AS通訊方式上傳ECAT專案
            if (!resultLogic.UploadEcatProject(SlaveID, currentDeviceData, progressNotify, isTaskCanceled, out var getTotalData))
            {
                implementResult = null;
                return MyResult.Failure(resultLogic.LastErrorMessage);
            }
            if (getTotalData == null) //EMPTY PROJECT
            {
                // An empty project on the controller still succeeds. The caller runs
                // implementResult later to clear the local network so that it mirrors the
                // controller.
                implementResult = () =>//上傳空專案時等待上位機的實作動作提供下位機清除上位機專案
                {
                    this._network.Clear();
                    return MyResult.OK();
                };
                return MyResult.OK();
            }

            //確保下位機傳下來的專案版本與上位機一致
            byte[] uiProjectNameByteArr = getTotalData.Skip(8).Take(18).ToArray();
            string uiProjectName = Encoding.ASCII.GetString(uiProjectNameByteArr).TrimEnd('\0');
            if (uiProjectName == COMM_HEADER_HWCONFIG4_ECAT_PROJECT_NAME)
            {
                // Skips the fixed 32-byte header (8 length + 18 name + 2 header checksum + 4 data
                // checksum). The length and both checksums are not checked here.
                byte[] totalData = getTotalData.Skip(32).ToArray();

                // Each call uses its own random folder under the temp path, so parallel runs do
                // not collide, and the finally block removes the whole folder.
                string zipDataCache = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(zipDataCache);
                    string compressedFilePath = Path.Combine(zipDataCache, Path.GetRandomFileName());
                    string decompressedFilePath = Path.Combine(zipDataCache, Path.GetRandomFileName());
                    File.WriteAllBytes(compressedFilePath, totalData);
                    if (ThirdPartyExeUtil.DecompressWithLzma(compressedFilePath, decompressedFilePath, false))
                    {
                        totalData = File.ReadAllBytes(decompressedFilePath);
                    }
                    else
                    {
                        return ReturnFalse(Message.ECAT_DecompressProjectFailed, out implementResult);
                    }
                }
                catch (Exception ex)
                {
                    return ReturnFalse(String.Format(Message.ECAT_DecompressProjectFailed_Format, ex.Message), out implementResult);
                }
                finally
                {
                    // A failed cleanup of the temp folder is swallowed so that it cannot replace
                    // the real success or failure result.
                    try
                    {
                        Directory.Delete(zipDataCache, true);
                    }
                    catch (Exception)
                    {

                    }
                }

                _ = ZipUtility.TryUnZip(totalData, out var zipData);

                if (!zipData.TryGetValue(ECAT_ZIP_METADATA_NAME, out var metadata))
                {
                    return ReturnFalse(Message.ECAT_CannotExportProject, out implementResult);
                }

                string metadataString = Encoding.UTF8.GetString(metadata).Trim();
                string projectEcatNetworkVersion;
                // Older metadata starts with this exact prefix and has no quotes around the key,
                // so the regex below would not match it; in that case the version is fixed to
                // "0005".
                if (metadataString.StartsWith(@"{PROJECT_FILE_VERSION:""0005"""))  // 比較爛的約定格式，驅動沒辦法自己升級舊專案轉新專案格式，因此先暫時這樣
                {
                    projectEcatNetworkVersion = "0005";
                }
                else
                {
                    // Takes the hex-digit version value from the quoted key, for example
                    // "PROJECT_FILE_VERSION":"0008" gives "0008". Without a match the project
                    // cannot be loaded.
                    var matchObj = Regex.Match(metadataString, "\"PROJECT_FILE_VERSION\":\"([0-9a-fA-F]+?)\"");
                    if (matchObj == null || !matchObj.Success)
                    {
                        return ReturnFalse(Message.ECAT_CannotExportProject, out implementResult);
                    }
                    projectEcatNetworkVersion = matchObj.Groups[1].Value;
                }
                JsonExtension.DeserializeObject<Dictionary<string, string>>(metadataString);

                if (!zipData.TryGetValue(ECAT_ZIP_PROJECT_NAME, out var projectEcatNetworkData))
                {
                    return ReturnFalse(Message.ECAT_CannotExportProject, out implementResult);
                }
                var projectEcatNetwork =
                    ProjectEcatNetwork.LoadProjectEcatNetwork(projectEcatNetworkVersion, Encoding.UTF8.GetString(projectEcatNetworkData));
                if (!projectEcatNetwork.Result)
                {
                    return ReturnFalse(String.Format(Message.ECAT_DecompressProjectFailed_Format, projectEcatNetwork.ErrorMessage), out implementResult);
                }

                List<(uint vendorId, uint productCode, uint revisionNo)> slavesNodeEsiInfoList = projectEcatNetwork.ReturnValue.GetSlavesNodeEsiInfoList();
                List<string> errMsgs = new List<string>();
                // Every slave's vendor, product and revision must resolve to a known ESI device.
                // Otherwise the upload fails before implementResult is set, so the local network
                // is not touched.
                CheckEsi(slavesNodeEsiInfoList, ref errMsgs);
                if (errMsgs.Any())
                {
                    return ReturnFalse(string.Join(Environment.NewLine, errMsgs), out implementResult);
                }

                // The local network is changed only when the caller invokes this delegate. It
                // clears the network first so the uploaded project replaces it rather than being
                // merged into it.
                implementResult = () =>
                {
                    this._network.Clear();
                    return this._network.ImplementEcatProject(projectEcatNetwork.ReturnValue, true);
                };
            }
            else
            {
                return ReturnFalse(Message.ECAT_UploadProjectUnknownFormat, out implementResult);
            }

            // 100 is reported only on the non-empty path. The empty-project return above leaves
            // progress at the last value the controller upload reported.
            progressNotify?.Invoke(100);
            return MyResult.OK();
        }

        public MyResult DownloadProject(Action<int> progressNotify, out Func<MyResult> implementResult, ReferenceBool isTaskCanceled)
        {
            implementResult = null;
            if (!this._network.MasterNode.ReferenceModule.IsMasterModuleExist)
            {
                return ReturnFalse(Message.EcatUnknownMasterDevice, out implementResult);
            }

            Directory.CreateDirectory(PROJECT_TEMP_PATH);
            string cacheJsonFilePath = Path.Combine(PROJECT_TEMP_PATH, ECAT_ZIP_PROJECT_NAME);
            string cacheProjectFilePath = Path.Combine(PROJECT_TEMP_PATH, "j.lzma");
            string cacheENIFilePath = Path.Combine(PROJECT_TEMP_PATH, "eni.lzma");

            //AS社專用參數
            var asseriesLogic = GetAsBusinessLogic(this._getConnector(), this._isConnectorSettingVaild, out var resultLogic);
            if (!asseriesLogic.Result)
            {
                return ReturnFalse(asseriesLogic.ErrorMessage, out implementResult);
            }

            //檢查MachineCode
            var currentDeviceData = GetDataForModuleMatching();
            // The machine code is checked against the controller before anything is generated or
            // sent, so a mismatched device receives nothing.
            if (!resultLogic.CheckEcatMachineCode(SlaveID, currentDeviceData))
            {
                return MyResult.Failure(resultLogic.LastErrorMessage);
            }

            //確認下位機版本支援的韌體版本
            if (!resultLogic.GetSystemData(SlaveID, out AsSystemData cpuType))
            {
                return MyResult.Failure("取得機器韌體版本失敗");
            }
            // Firmware older than the supported minimum is rejected here, and its failure result
            // is returned as is.
            var supportFwVre = resultLogic.CheckSupportEcatFcCpuMinVersion(cpuType.CPUModuleVer);
            if (!supportFwVre.Result)
            {
                return supportFwVre;
            }

            //讀取專案快取，與目前的使用者專案比較，若一致直接從快取取出下載結果，若不一致則產生壓縮後的專案快取
            byte[] uiFileData, eniFileData;
            progressNotify?.Invoke(0);
            progressNotify?.Invoke(5);
            string serializeProjectString = null;
            // IsProjectChanged fills serializeProjectString as a side effect, so the ExportFile
            // call below writes the freshly serialized project rather than null.
            bool isProjectChanged = IsProjectChanged(cacheJsonFilePath);
            if (isProjectChanged)
            {
                // All three cache files are removed together so a stale compressed UI file or ENI
                // file can never be paired with a new project string.
                DeleteCache(new string[] { cacheJsonFilePath, cacheProjectFilePath, cacheENIFilePath });
                ExportFile<string>(cacheJsonFilePath, serializeProjectString);
            }

            // 取得UI檔案
            if (isProjectChanged || !GetFile<byte[]>(cacheProjectFilePath, out uiFileData))
            {
                var projectData = GetCompressedProject();
                if (!projectData.Result)
                {
                    return MyResult.Failure(projectData.ErrorMessage);
                }
                uiFileData = projectData.ReturnValue;
                ExportFile<byte[]>(cacheProjectFilePath, uiFileData);
            }

            // The size limit applies to the compressed payload only; the 32-byte header is not
            // counted.
            if ((ulong)uiFileData.Length > AsSeriesBusinessLogic.ECAT_UI_PROJECT_MAX_SIZE)
            {
                return MyResult.Failure(Message.ECAT_DownloadSizeTooLarge);
            }

            //合併UI檔標頭+UI檔，下載
            //AS-UI header (32 bytes) takes the following form:-

            //Name             Offset  Size  Type      Description
            //----------------------------------------------------
            //ui_lzma_length      0     8    uint64    Length of the data following
            //                                         this header in big-endian
            //                                         format.
            //ui_file_name        8     18   uint8[18] Project name in ASCII,
            //                                         padded with 0.
            //header_checksum    26     2    uint16    16-bit checksum of the
            //                                         header in big-endian format.
            //                                         Calculated by taking two's
            //                                         complement of the unsigned sum
            //                                         of the first 26 bytes of the
            //                                         header.
            //ui_data_checksum   28     4    uint32    32-bit checksum of content
            //                                         following this header in big-
            //                                         endian format. Calculated by
            //                                         taking two's complement of the
            //                                         unsigned sum of uiFileData
            var uiData = FormatUiHeader(COMM_HEADER_HWCONFIG4_ECAT_PROJECT_NAME, uiFileData).Concat(uiFileData).ToArray();
            if (!resultLogic.DownloadEcatProjectUiFileContent(SlaveID, currentDeviceData,
                uiData, isTaskCanceled,
                (p) =>
                {
                    // Maps the UI transfer onto 5–50% of overall progress, for example p=100 gives
                    // 5 + 45 = 50.
                    progressNotify?.Invoke((int)(5 + (p * 0.45)));
                }))
            {
                return MyResult.Failure(resultLogic.LastErrorMessage);
            }

            //取得ENI檔
            if (isProjectChanged || !GetFile<byte[]>(cacheENIFilePath, out eniFileData))
            {
                var generatedENI = EniGenerator.OutputEniByteArray(this._network, this._network.LayoutWithProtocolHeaders, true);
                if (generatedENI.Result)
                {
                    eniFileData = generatedENI.ReturnValue;
                    ExportFile<byte[]>(cacheENIFilePath, eniFileData);
                }
                else
                {
                    return MyResult.Failure(generatedENI.ErrorMessage);
                }
            }

            // The gap from 50 to 60 covers ENI generation, which has no finer progress of its own.
            progressNotify?.Invoke(60);

            //合併ENI檔標頭+ENI檔，下載
            //AS-ENI-header (32 bytes) takes the following form:-

            //Name                Offset  Size  Type     Description
            //------------------------------------------------------
            //eni_lzma_length        0     8    uint64  Length of the data
            //                                          following this header
            //                                          in big-endian format.
            //master_cycle_time      8     2     uint16  EtherCAT master cycle
            //                                          time in big-endian
            //                                          format.
            //reserved              10     16    uint8[16] Reserved. Set to 0.
            //header_checksum       26     2     uint16    16-bit checksum of the
            //                                          header in big-endian
            //                                          format. Calculated by
            //                                          taking two's complement
            //                                          of the unsigned sum of
            //                                          the first 26 bytes of the
            //                                          header.
            //eni_data_checksum     28     4     uint32    32-bit checksum of content
            //                                          following this header in big-
            //                                          endian format. Calculated by
            //                                          taking two's complement of
            //                                          the unsigned sum of
            //                                          eniFileData

            var eniData = FormatEniHeader((ushort)this._network.MasterNode.SyncCycleTime, eniFileData).Concat(eniFileData).ToArray();
            if ((ulong)eniFileData.Length > AsSeriesBusinessLogic.ECAT_ENI_FILE_MAX_SIZE)
            {
                return MyResult.Failure(Message.ECAT_DownloadSizeTooLarge);
            }
            if (!resultLogic.DownloadEcatEniFile(SlaveID, currentDeviceData, eniData, isTaskCanceled,
                (p) =>
                {
                    // Maps the ENI transfer onto 60–100%, for example p=50 gives 60 + 20 = 80.
                    progressNotify?.Invoke((int)(60 + (p * 0.4)));
                }))
            {
                return MyResult.Failure(resultLogic.LastErrorMessage);
            }

            return MyResult.OK();

            bool IsProjectChanged(string projectFilePath)
            {
                if (serializeProjectString == null)
                {
                    // Computed once and shared with GetCompressedProject, so the string compared
                    // against the cache is the same one that gets zipped and later written to the
                    // cache.
                    serializeProjectString = this._network.GetProjectEcatNetwork().GetSerializeProjectString();
                }
                if (!GetFile<string>(projectFilePath, out var cachedProjectString))
                {
                    return true;
                }
                // An ordinal, culture-sensitive compare of the whole serialized project; any
                // difference at all, even whitespace, counts as a change and rebuilds both cached
                // files.
                return string.Compare(cachedProjectString, serializeProjectString) != 0;
            }

            MyResult<byte[]> GetCompressedProject()
            {
                if (serializeProjectString == null)
                {
                    serializeProjectString = this._network.GetProjectEcatNetwork().GetSerializeProjectString();
                }
                // The metadata carries the current project file version, which UploadUiProject
                // later reads back with its regex to choose the loader.
                var metadata = $@"{{""PROJECT_FILE_VERSION"":""{ProjectStructure.PROJECT_FILE_VERSION}"",""gen-date"":""{DateTime.UtcNow.ToString("s", CultureInfo.InvariantCulture)}""}}";
                byte[] metadataData = Encoding.UTF8.GetBytes(metadata);
                byte[] projectEcatNetworkData = Encoding.UTF8.GetBytes(serializeProjectString);
                // The zip is stored without compression because LZMA compresses the whole archive
                // afterwards.
                _ = ZipUtility.TryZip(new Dictionary<string, byte[]>
                {
                    { ECAT_ZIP_METADATA_NAME, metadataData },
                    { ECAT_ZIP_PROJECT_NAME, projectEcatNetworkData }
                }, out byte[] projectContent, CompressionLevel.NoCompression);
                // 52 is reported during the UI stage, after zipping and before LZMA runs.
                progressNotify?.Invoke(52);

                //取得壓縮後的專案
                byte[] totalData;
                string zipDataCache = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                try
                {
                    Directory.CreateDirectory(zipDataCache);
                    string compressedFilePath = Path.Combine(zipDataCache, Path.GetRandomFileName());
                    string decompressedFilePath = Path.Combine(zipDataCache, Path.GetRandomFileName());
                    File.WriteAllBytes(compressedFilePath, projectContent);
                    var result = ThirdPartyExeUtil.CompressWithLzma(compressedFilePath, decompressedFilePath);
                    if (result.Result)
                    {
                        totalData = File.ReadAllBytes(decompressedFilePath);
                    }
                    else
                    {
                        return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, result.ErrorMessage));
                    }
                }
                catch (Exception ex)
                {
                    return MyResult<byte[]>.Failure(string.Format(Message.ECAT_CompressProjectFailed_Format, ex.Message));
                }
                finally
                {
                    try
                    {
                        Directory.Delete(zipDataCache, true);
                    }
                    catch (Exception)
                    {

                    }
                }

                return MyResult<byte[]>.OK(totalData);
            }

            // Builds the 32-byte UI header. The header checksum covers only the first 26 bytes
            // written so far (8 length + 18 name). Names longer than 18 ASCII bytes are cut to 18.
            byte[] FormatUiHeader(string fileName, byte[] fileData)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        ulong dataLength = (ulong)fileData.Length;
                        byte[] fileNameBytes = Encoding.ASCII.GetBytes(fileName);
                        byte[] fileNameField = new byte[18];
                        Array.Copy(fileNameBytes, 0, fileNameField, 0, Math.Min(fileNameBytes.Length, fileNameField.Length));
                        // Multi-byte fields are byte-reversed, assuming BinaryWriter's
                        // little-endian output, so the controller receives them big-endian.
                        bw.Write(dataLength.ReverseBytes());
                        bw.Write(fileNameField, 0, fileNameField.Length);
                        // The 32-bit two's-complement sum is cut to 16 bits, for example a sum of
                        // 3 gives 0xFFFFFFFD, which becomes 0xFFFD.
                        ushort headerChecksum = (ushort)GetChecksum(ms.ToArray());
                        bw.Write(headerChecksum.ReverseBytes());
                        uint dataChecksum = GetChecksum(fileData);
                        bw.Write(dataChecksum.ReverseBytes());
                        return ms.ToArray();
                    }
                }
            }

            // Builds the 32-byte ENI header: 8 length + 2 cycle time + 16 zero bytes make the 26
            // bytes covered by the header checksum, followed by 2 checksum bytes and 4
            // data-checksum bytes.
            byte[] FormatEniHeader(ushort masterCycleTime, byte[] fileData)
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        ulong dataLength = (ulong)fileData.Length;
                        bw.Write(dataLength.ReverseBytes());
                        bw.Write(masterCycleTime.ReverseBytes());
                        byte[] reserved = new byte[16];
                        bw.Write(reserved, 0, reserved.Length);
                        ushort headerChecksum = (ushort)GetChecksum(ms.ToArray());
                        bw.Write(headerChecksum.ReverseBytes());
                        uint dataChecksum = GetChecksum(fileData);
                        bw.Write(dataChecksum.ReverseBytes());
                        return ms.ToArray();
                    }
                }
            }

            // Two's complement of the unsigned byte sum, wrapping modulo 2^32. Bytes 0x01 and 0x02
            // sum to 3 and give 0xFFFFFFFD, so adding the checksum back to the sum yields 0. An
            // empty array gives 0.
            uint GetChecksum(byte[] data)
            {
                uint sum = 0u;
                for (int i = 0; i < data.Length; i++)
                {
                    sum += data[i];
                }
                sum = ~sum + 1;
                return sum;
            }

            // Missing files are skipped, and a delete that fails throws out of DownloadProject.
            void DeleteCache(string[] cacheFiles)
            {
                foreach (string cacheFile in cacheFiles)
                {
                    if (File.Exists(cacheFile))
                    {
                        File.Delete(cacheFile);
                    }
                }
            }
        }

        public MyResult DownloadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            MyResult result = MyResult.OK();
            try
            {
                descriptionNotify?.Invoke(Message.DownloadingCoeObjectDictionary);
                progressNotify?.Invoke(0);
                if (!this._network.MasterNode.IsMasterModuleExists)
                {
                    result = MyResult.Failure(Message.EcatUnknownMasterDevice);
                    return result;
                }

                var currentDeviceData = this.GetDataForModuleMatching();
                var asParameterDataPackage = new AsEcatParameterData();
                // One slave, or every slave of the bus when the master node is given.
                var slaves = nodeId != this._network.MasterNode.Id
                    ? this._network.Slaves.Where(x => x.Id == nodeId).ToList()
                    : this._network.Slaves.OrderBy(x => x.Information.StationAddress).ToList();
                if (slaves.Count == 0)
                {
                    result = MyResult.Failure(Message.CannotFindSlave);
                    return result;
                }
                foreach (var slave in slaves)
                {
                    var packRes = this.AsEcatParameterDataPackage(slave, false);
                    if (!packRes.Result)
                    {
                        result = MyResult.Failure(packRes.ErrorMessage);
                        return result;
                    }
                    asParameterDataPackage.ParameterDataItemList.AddRange(packRes.ReturnValue);
                }
                if (asParameterDataPackage.ParameterDataItemList.Count == 0)
                {
                    result = MyResult.Failure(Message.NoAnyItemToDownload);
                    return result;
                }
                SetParameterDataChecksums(asParameterDataPackage);

                progressNotify?.Invoke(5);
                var asseriesLogic = this.GetAsBusinessLogic(this._getConnector(), this._isConnectorSettingVaild, out var resultLogic);
                if (!asseriesLogic.Result)
                {
                    result = MyResult.Failure(asseriesLogic.ErrorMessage);
                    return result;
                }
                if (!resultLogic.EcatParameterDownload(SlaveID, currentDeviceData, asParameterDataPackage,
                    descriptionNotify, progressNotify, isTaskCanceled, out var confirmData))
                {
                    result = MyResult.Failure(resultLogic.LastErrorMessage);
                    return result;
                }
                // State 2 marks an object the device refused; it is logged and the download still succeeds.
                foreach (var item in confirmData.ParameterDataItemList.Where(x => x.ReadWriteStatue == 2))
                {
                    Log.Write(SolsaVel.Define.Enum.Level.Warn, string.Format(Message.DownloadCoEObjectDictionaryFailed, item.NodeId.ToString(),
                        "0x" + item.ObjectIndex.ToString("X") + ":" + item.ObjectSubindex.ToString("000")));
                }

                progressNotify?.Invoke(100);
                Thread.Sleep(1000);
                return result;
            }
            finally
            {
                if (!result.Result)
                {
                    if (!result.ErrorMessage.Equals(Message.CancelDownload))
                    {
                        Log.Write(SolsaVel.Define.Enum.Level.Error, Message.DownloadFailed + Environment.NewLine + result.ErrorMessage);
                    }
                }
                else
                {
                    Log.Write(SolsaVel.Define.Enum.Level.Info, Message.DownloadCompleted);
                }
            }
        }

        /// <summary>
        /// Count, header checksum (count and reserve bytes, 16 bits) and data checksum (the items in the
        /// order the controller expects), each the two's complement of the byte sum.
        /// </summary>
        private static void SetParameterDataChecksums(AsEcatParameterData package)
        {
            uint getChecksum(byte[] data)
            {
                var checksum = 0u;
                foreach (var b in data)
                {
                    checksum += b;
                }
                return ~checksum + 1;
            }
            package.ParameterNumber = (ulong)package.ParameterDataItemList.Count;
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                bw.Write(package.ParameterNumber.ReverseBytes());
                bw.Write(package.Reserve);
                package.HeaderChecksum = (ushort)getChecksum(ms.ToArray());
            }
            using (var ms = new MemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                foreach (var item in package.ParameterDataItemList)
                {
                    bw.Write(item.NodeId.ReverseBytes());
                    bw.Write(item.ObjectIndex.ReverseBytes());
                    bw.Write(item.ObjectSubindex.ReverseBytes());
                    bw.Write(item.Data);
                    bw.Write(item.BaseDataTypes.ReverseBytes());
                    bw.Write(item.ReadWriteCommand);
                    bw.Write(item.ReadWriteStatue);
                }
                package.ParameterDataChecksum = getChecksum(ms.ToArray());
            }
        }

        public MyResult UploadParameter(Guid nodeId, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled)
        {
            MyResult result = MyResult.OK();
            try
            {
                descriptionNotify?.Invoke(Message.UploadingCoeObjectDictionary);
                progressNotify?.Invoke(0);
                if (!this._network.MasterNode.IsMasterModuleExists)
                {
                    result = MyResult.Failure(Message.EcatUnknownMasterDevice);
                    return result;
                }

                //AS社專用參數
                var currentDeviceData = this.GetDataForModuleMatching();
                var asParameterDataPackage = new AsEcatParameterData();
                //從PC上傳整張表的參數
                if (nodeId != this._network.MasterNode.Id)
                {
                    var prjSlaveNode = this._network.Slaves.FirstOrDefault(x => x.Id == nodeId);
                    if (prjSlaveNode == null)
                    {
                        result = MyResult.Failure(Message.CannotFindSlave);
                        return result;
                    }
                    var packRes = this.AsEcatParameterDataPackage(prjSlaveNode, true);
                    if (!packRes.Result)
                    {
                        result = MyResult.Failure(packRes.ErrorMessage);
                        return result;
                    }
                    asParameterDataPackage.ParameterDataItemList.AddRange(packRes.ReturnValue);
                }
                else
                {
                    foreach (var item in this._network.Slaves
                        .OrderBy((x) => x.Information.StationAddress))
                    {
                        var packRes = this.AsEcatParameterDataPackage(item, true);
                        if (!packRes.Result)
                        {
                            result = MyResult.Failure(packRes.ErrorMessage);
                            return result;
                        }
                        asParameterDataPackage.ParameterDataItemList.AddRange(packRes.ReturnValue);
                    }
                }

                if (asParameterDataPackage.ParameterDataItemList.Count == 0)
                {
                    result = MyResult.Failure(Message.NoAnyItemToDownload);
                    return result;
                }
                // The count goes into the 8-byte big-endian ParameterNumber field of the package
                // header.
                asParameterDataPackage.ParameterNumber = (ulong)asParameterDataPackage.ParameterDataItemList.Count;
                uint getChecksum(byte[] data)
                {
                    var checksum = 0u;
                    for (var i = 0; i < data.Length; ++i)
                    {
                        checksum = checksum + data[i];
                    }
                    checksum = ~checksum + 1;
                    return checksum;
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        bw.Write(asParameterDataPackage.ParameterNumber.ReverseBytes());
                        bw.Write(asParameterDataPackage.Reserve);
                        var msByte = ms.ToArray();
                        // The header checksum covers only the count and the reserve bytes, and is
                        // cut to 16 bits like the file headers.
                        asParameterDataPackage.HeaderChecksum = (ushort)getChecksum(msByte);
                    }
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    using (BinaryWriter bw = new BinaryWriter(ms))
                    {
                        // The item layout here must match the order the controller expects. The
                        // data checksum is computed over exactly these bytes in this order.
                        foreach (var item in asParameterDataPackage.ParameterDataItemList)
                        {
                            bw.Write(item.NodeId.ReverseBytes());
                            bw.Write(item.ObjectIndex.ReverseBytes());
                            bw.Write(item.ObjectSubindex.ReverseBytes());
                            bw.Write(item.Data);
                            bw.Write(item.BaseDataTypes.ReverseBytes());
                            bw.Write(item.ReadWriteCommand);
                            bw.Write(item.ReadWriteStatue);
                        }
                        var msByte = ms.ToArray();
                        asParameterDataPackage.ParameterDataChecksum = getChecksum(msByte);
                    }
                }

                progressNotify?.Invoke(5);
                var asseriesLogic = this.GetAsBusinessLogic(
                    this._getConnector(), this._isConnectorSettingVaild, out var resultLogic);
                if (!asseriesLogic.Result)
                {
                    result = MyResult.Failure(asseriesLogic.ErrorMessage);
                    return result;
                }
                if (!resultLogic.EcatParameterUpload(
                    SlaveID, currentDeviceData,
                    asParameterDataPackage,
                    descriptionNotify, progressNotify, isTaskCanceled,
                    ref asParameterDataPackage))
                {
                    result = MyResult.Failure(resultLogic.LastErrorMessage);
                    return result;
                }
                // A cancel that the business logic did not report as a failure is still turned
                // into a failure here, so the values are not written into the project.
                if (isTaskCanceled.Value)
                {
                    result = MyResult.Failure(Message.CancelUpload);
                    return result;
                }

                //AS社資料轉換成library用資料
                NodeInfo_ECAT_DeviceBase currentSlave = null;
                foreach (var parameterDataItem in asParameterDataPackage.ParameterDataItemList)
                {
                    // The matching slave is searched again only when the station address changes
                    // between items, and a slave with that address stays current for the following
                    // items.
                    if (currentSlave == null || currentSlave.Information.StationAddress != parameterDataItem.NodeId)
                    {
                        foreach (var slave in this._network.Slaves)
                        {
                            if (slave.Information.StationAddress == parameterDataItem.NodeId)
                            {
                                currentSlave = slave;
                                break;
                            }
                        }
                    }
                    // Items whose address matches no slave are logged at Debug level and skipped,
                    // so one unknown node does not fail the whole upload.
                    if (currentSlave == null)
                    {
                        Log.Write(SolsaVel.Define.Enum.Level.Debug, Message.CannotFindSlaveAddress);
                        continue;
                    }
                    // The object is matched by index only. The subindex is resolved separately
                    // below, where 0 means the object itself.
                    var parameter = currentSlave.Parameter.ParameterList.FirstOrDefault(x => x.Index == parameterDataItem.ObjectIndex);
                    if (parameter == null)
                    {
                        string errMessage = string.Format(Message.CannotFindCoEObjectDictionary,
                                    parameterDataItem.NodeId.ToString(),
                                    "0x" + parameterDataItem.ObjectIndex.ToString("X") + ":" + parameterDataItem.ObjectSubindex.ToString("000"));
                        Log.Write(SolsaVel.Define.Enum.Level.Debug, errMessage);
                        continue;
                    }
                    var parameterInfo = parameter;
                    if (parameterDataItem.ObjectSubindex != 0)
                    {
                        var subParam = parameter.ParameterSubInfo.FirstOrDefault(x => x.Index == parameterDataItem.ObjectIndex && x.SubIndex == parameterDataItem.ObjectSubindex);
                        if (subParam == null)
                        {
                            string errMessage = string.Format(Message.CannotFindCoEObjectDictionary,
                                    parameterDataItem.NodeId.ToString(),
                                    "0x" + parameterDataItem.ObjectIndex.ToString("X") + ":" + parameterDataItem.ObjectSubindex.ToString("000"));
                            Log.Write(SolsaVel.Define.Enum.Level.Debug, errMessage);
                            continue;
                        }
                        parameterInfo = subParam;
                    }
                    // A nonzero status marks a read that failed on the device; the value is
                    // cleared to null rather than keeping an old one.
                    if (parameterDataItem.ReadWriteStatue != 0) //讀取失敗
                    {
                        var index = parameterInfo.SubIndex == 0 && parameterInfo.ParameterSubInfo.Count == 0 ?
                            "0x" + parameterInfo.Index.ToString("X") :
                            "0x" + parameterInfo.Index.ToString("X") + ":" + parameterInfo.SubIndex.ToString("000");
                        var detail = string.Format(Message.UploadValueOfCoEObjectDictionaryFailed, parameterDataItem.NodeId.ToString(), index);
                        Log.Write(SolsaVel.Define.Enum.Level.Debug, detail);
                        parameterInfo.Value = null;
                    }
                    else //讀取成功
                    {
                        // Raw bytes are decoded into a decimal string; data that cannot be decoded
                        // also clears the value and is logged with its hex bytes.
                        var value = parameterInfo.GetValueByCommunicationValue(parameterDataItem.Data, true, EsiValueType.Decimal);
                        if (!value.Result)
                        {
                            string sendingData = parameterDataItem.Data.ToArray().ByteArrayToHexString();
                            var index =
                             parameterInfo.SubIndex == 0 && parameterInfo.ParameterSubInfo.Count == 0 ?
                             "0x" + parameterInfo.Index.ToString("X") :
                             "0x" + parameterInfo.Index.ToString("X") + ":" + parameterInfo.SubIndex.ToString("000");
                            var detail = String.Format(Message.SetCoEObjectDictionaryValueFailed, parameterDataItem.NodeId.ToString(), index, sendingData);
                            Log.Write(SolsaVel.Define.Enum.Level.Debug, detail);
                            parameterInfo.Value = null;
                        }
                        else
                        {
                            parameterInfo.Value = value.ReturnValue;
                        }
                    }
                }

                progressNotify?.Invoke(100);
                // One-second pause after progress reaches 100, before the result is returned.
                Thread.Sleep(1000);
                result = MyResult.OK();
                return result;
            }
            finally
            {
                // Cancellation is the only failure that is not logged as an error; success is
                // always logged as completed.
                if (!result.Result)
                {
                    if (!result.ErrorMessage.Equals(Message.CancelUpload)) //取消上傳不用跳訊息
                    {
                        Log.Write(SolsaVel.Define.Enum.Level.Error, Message.UploadFailed + Environment.NewLine + result.ErrorMessage);
                    }
                }
                else
                {
                    Log.Write(SolsaVel.Define.Enum.Level.Info, Message.UploadCompleted);
                }
            }
        }

        #endregion

        #region private function

        /// <summary>
        /// Picks which objects are packed. Reads skip write-only and ARRAY types; writes skip
        /// read-only, ARRAY and STRING types and objects without a value. The top-level object and
        /// its sub-entries are filtered the same way. The first item that fails to pack fails the
        /// whole slave.
        /// </summary>
        private MyResult<List<AsEcatParameterDataItem>> AsEcatParameterDataPackage(NodeInfo_ECAT_DeviceBase slave, bool isRead)
        {
            var data = new List<AsEcatParameterDataItem>();
            foreach (var param in slave.Parameter.ParameterList)
            {
                if (isRead)
                {
                    if (param.IsEnabled
                    && param.FlagAccess != AccessType.WO
                    && !param.Type.Contains("ARRAY")
                    )
                    {
                        var packageRes = this.AsEcatParameterDataItemPackage(param, slave.Information.StationAddress, isRead);
                        if (!packageRes.Result)
                        {
                            return MyResult<List<AsEcatParameterDataItem>>.Failure(packageRes.ErrorMessage);
                        }
                        data.Add(packageRes.ReturnValue);
                    }

                    foreach (var subParam in param.ParameterSubInfo)
                    {
                        if (subParam.IsEnabled
                        && subParam.FlagAccess != AccessType.WO
                        && !subParam.Type.Contains("ARRAY")
                        )
                        {
                            var packageRes = this.AsEcatParameterDataItemPackage(subParam, slave.Information.StationAddress, isRead);
                            if (!packageRes.Result)
                            {
                                return MyResult<List<AsEcatParameterDataItem>>.Failure(packageRes.ErrorMessage);
                            }
                            data.Add(packageRes.ReturnValue);
                        }
                    }
                }
                else
                {
                    if (param.IsEnabled
                    && param.FlagAccess != AccessType.RO
                    && !param.Type.Contains("ARRAY")
                    && !param.Type.Contains("STRING")
                    && !String.IsNullOrEmpty(param.Value)
                    )
                    {
                        var packageRes = this.AsEcatParameterDataItemPackage(param, slave.Information.StationAddress, isRead);
                        if (!packageRes.Result)
                        {
                            return MyResult<List<AsEcatParameterDataItem>>.Failure(packageRes.ErrorMessage);
                        }
                        data.Add(packageRes.ReturnValue);
                    }

                    foreach (var subParam in param.ParameterSubInfo)
                    {
                        if (subParam.IsEnabled
                        && subParam.FlagAccess != AccessType.RO
                        && !subParam.Type.Contains("ARRAY")
                        && !subParam.Type.Contains("STRING")
                        && !String.IsNullOrEmpty(subParam.Value)
                        )
                        {
                            var packageRes = this.AsEcatParameterDataItemPackage(subParam, slave.Information.StationAddress, isRead);
                            if (!packageRes.Result)
                            {
                                return MyResult<List<AsEcatParameterDataItem>>.Failure(packageRes.ErrorMessage);
                            }
                            data.Add(packageRes.ReturnValue);
                        }
                    }
                }
            }
            return MyResult<List<AsEcatParameterDataItem>>.OK(data);
        }
        /// <summary>
        /// Every item carries a fixed 16-byte data field: zeros for a read, the encoded value
        /// padded or cut to 16 bytes for a write.
        /// </summary>
        private MyResult<AsEcatParameterDataItem> AsEcatParameterDataItemPackage(ParameterInfo parameterInfo, uint stationAddress, bool isRead)
        {
            var data = new AsEcatParameterDataItem();
            data.NodeId = stationAddress;
            data.ObjectIndex = parameterInfo.Index;
            data.ObjectSubindex = parameterInfo.SubIndex;
            var packRes = new byte[16];
            if (!isRead)
            {
                var fromValueToByte = parameterInfo.GetCommunicationValue(parameterInfo.Value, true);
                if (!fromValueToByte.Result)
                {
                    var index = parameterInfo.SubIndex == 0 && parameterInfo.ParameterSubInfo.Count == 0 ?
                        "0x" + parameterInfo.Index.ToString("X") :
                        "0x" + parameterInfo.Index.ToString("X") + ":" + parameterInfo.SubIndex.ToString("000");
                    return MyResult<AsEcatParameterDataItem>.Failure(string.Format(Message.GetValueOfCoEObjectDictionaryFailed, stationAddress.ToString(), index));
                }
                packRes = fromValueToByte.ReturnValue;
            }
            // Resizing pads short encodings with zeros and truncates anything longer than 16
            // bytes.
            Array.Resize(ref packRes, 16);
            data.Data = packRes;
            var baseDataType = parameterInfo.GetCommunicationDataType();
            if (!baseDataType.Result)
            {
                var index = parameterInfo.SubIndex == 0 && parameterInfo.ParameterSubInfo.Count == 0 ?
                        "0x" + parameterInfo.Index.ToString("X") :
                        "0x" + parameterInfo.Index.ToString("X") + ":" + parameterInfo.SubIndex.ToString("000");
                return MyResult<AsEcatParameterDataItem>.Failure(string.Format(Message.GetTypeOfCoEObjectDictionaryFailed, stationAddress.ToString(), index));
            }
            data.BaseDataTypes = baseDataType.ReturnValue;
            // Command 1 means read and 2 means write. The status starts at 1, and the conversion
            // loop treats any nonzero status still present on return as a failed read.
            data.ReadWriteCommand = isRead ? (ushort)1 : (ushort)2;
            data.ReadWriteStatue = 1;
            return MyResult<AsEcatParameterDataItem>.OK(data);
        }
        /// <summary>
        /// Collects the master module identity the controller checks against. It throws when the
        /// reference module is not an ECATMasterModuleInfo, for example when it is null.
        /// </summary>
        private AsStructureGetDeviceDataAndCheck GetDataForModuleMatching()
        {
            var masterModuleInfo = (this._network.MasterNode.ReferenceModule as ECATMasterModuleInfo);

            if (masterModuleInfo == null)
            {
                throw new InvalidOperationException();
            }
            ModuleBase masterModuleBase = masterModuleInfo.ModuleBase;
            HardwareConfiguration masterModuleBaseHwConfig = masterModuleBase.FieldBus.HardwareConfiguration;

            var currentDdfInfo = new AsStructureGetDeviceDataAndCheck(masterModuleBaseHwConfig.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                                               masterModuleBaseHwConfig.ProductInfo.Name, masterModuleBaseHwConfig.CurrentDdfVersion,
                                               masterModuleBaseHwConfig.ProductInfo.GetModuleLabelName(), masterModuleBaseHwConfig.ParameterBehavior.GetPLCLabelParamN(),
                                               masterModuleBaseHwConfig.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == masterModuleBaseHwConfig.ParameterBehavior.GetPLCLabelParamN()),
                                               masterModuleBaseHwConfig.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => (long)x.Param_N == masterModuleBaseHwConfig.ParameterBehavior.GetPLCLabelParamN()));

            // A module that is not the main module and has no CPU code uses its module code
            // instead.
            if (currentDdfInfo.CpuCode == null && !masterModuleBase.IsMainModule)
            {
                currentDdfInfo.CpuCode = masterModuleBaseHwConfig.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;
            }
            return currentDdfInfo;
        }
        /// <summary>
        /// The connector setting is validated before any business logic is created; on failure
        /// businessLogic is null and must not be used.
        /// </summary>
        private MyResult GetAsBusinessLogic(IConnector connector, Func<bool> isSettingValid, out AsSeriesBusinessLogic businessLogic)
        {
            if (!isSettingValid())
            {
                businessLogic = null;
                return MyResult.Failure(Message.InvalidCommunicationSetting);
            }
            businessLogic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.ConnectToIPC, connector);
            return MyResult.OK();
        }
        #endregion

        #region func

        /// <summary>
        /// Duplicate identities are reported once. All unknown devices are gathered into a single
        /// message, and nothing is added to the list when every device resolves.
        /// </summary>
        internal static void CheckEsi(IEnumerable<(uint vendorId, uint productCode, uint revisionNo)> identifications, ref List<string> errMsgs)
        {
            if (!identifications.Any())
            {
                return;
            }
            identifications = identifications.Distinct();

            string invalidDevices = string.Empty;

            foreach (var identification in identifications)
            {
                var vendorId = identification.vendorId;
                var productCode = identification.productCode;
                var revisionNo = identification.revisionNo;

                if (!DiaReader.GetDiaDeviceIdByIDevice(SolsaVel.Define.Enum.FileTypeCode.ESI, new EsiDevice { VendorId = vendorId, ProductCode = productCode, RevisionNo = revisionNo }).Result)
                {
                    invalidDevices += Environment.NewLine + String.Format(Message.ESIIdentifications, "0x" + vendorId.ToString("X"), "0x" + productCode.ToString("X"), "0x" + revisionNo.ToString("X"));
                }
            }

            if (!string.IsNullOrEmpty(invalidDevices))
            {
                errMsgs.Add(Message.CannotRestoreECATAndRetryCommunication + invalidDevices + Environment.NewLine);
            }
        }

        /// <summary>
        /// 輸入檔案，View ByteArray or String a type of value  
        /// 不可把驅動專用的檔案以這個格式輸出!!
        /// </summary>
        /// <typeparam name="T">只有提供 byte[] 與 string 兩類型</typeparam>
        public static bool GetFile<T>(string cacheFile, out T value)
        {
            // Only byte[] and string are read. Any other T, or a missing file, returns false with
            // a default value.
            if (File.Exists(cacheFile))
            {
                if (typeof(T) == typeof(byte[]))
                {
                    byte[] downloadData = File.ReadAllBytes(cacheFile);
                    value = (T)Convert.ChangeType(downloadData, typeof(T));
                    return true;
                }
                else if (typeof(T) == typeof(string))
                {
                    string downloadData = File.ReadAllText(cacheFile);
                    value = (T)Convert.ChangeType(downloadData, typeof(T));
                    return true;
                }
            }
            value = default;
            return false;
        }
        /// <summary>
        /// 將 byte[] 或 string 寫入快取檔
        /// 不可把驅動專用的檔案以這個格式輸出!!
        /// </summary>
        /// <typeparam name="T">只有提供 byte[] 與 string 兩類型</typeparam>
        internal static void ExportFile<T>(string cacheFile, T value)
        {
            // Any other T is silently ignored, so nothing is written.
            if (typeof(T) == typeof(byte[]))
            {
                File.WriteAllBytes(cacheFile, value as byte[]);
            }
            else if (typeof(T) == typeof(string))
            {
                File.WriteAllText(cacheFile, value as string);
            }
        }

        /// <summary>
        /// Clears the out delegate on every failure, so callers can rely on implementResult being
        /// null whenever the result fails.
        /// </summary>
        private MyResult ReturnFalse(string msg, out Func<MyResult> implResult)
        {
            implResult = null;
            return MyResult.Failure(msg);
        }

        /// <summary>
        /// All cache files live in this one fixed folder, so the cache is shared by every instance.
        /// </summary>
        private static readonly string PROJECT_TEMP_PATH =
            Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "ECATTEMP", "ECAT_PROJECT");

        #endregion
    }
}
