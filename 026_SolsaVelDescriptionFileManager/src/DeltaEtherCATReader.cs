/*
 * Loads a customized settings XML file of master-device overwriting info, keeps it in static
 * caches keyed by product code, and checks those settings against ESI device descriptions. The
 * static constructor fixes the default folder and seeds it from the folder beside the executing
 * assembly. FolderPath can later be redirected, and FullPath joins the current folder with the
 * file name. A lookup that misses the master cache triggers the private loader, and Reload only
 * empties both caches so the next lookup re-reads the file. The check methods match ESI devices to
 * each restriction by vendor and product, pick the newest applicable revision setting, then
 * validate op modes, PDO entries and init commands.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.DescriptionFile.Parser.DeltaECAt;
using SolsaVel.Define.Project;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SolsaVel.DescriptionFile.Manager
{
    public static class ObledexEtherCATReader
    {
        private static readonly string RELATIVE_PATH = @"Data/Description File/DeltaEcat/";
        private static readonly string DEFAULT_FOLDER_PATH;
        private static readonly string FILE_NAME = "CustomizedSetting.xml";
        private static readonly string VERSION = "1.6";
        /// <summary>
        /// Maps a numeric product code to its parsed master device. It is filled by the loader and
        /// emptied only by Reload. While it holds any entry, GetAllMasters returns its values
        /// without reading the file.
        /// </summary>
        private static Dictionary<uint, IMasterDevice> _cacheOverwritingInfoMap = new Dictionary<uint, IMasterDevice>();

        /// <summary>
        /// Maps a product-code string to its parsed value. Each code is stored both with and
        /// without the "0x" prefix, so either spelling hits on a later call.
        /// </summary>
        private static Dictionary<string, uint> _cacheParsedProdCode = new Dictionary<string, uint>();

        /// <summary>
        /// On first use, the bundled settings folder is copied into the default data folder only
        /// when the bundled file exists and the target file does not, so an existing user copy is
        /// never replaced. The existence check and the copy source both use the assembly location.
        /// </summary>
        static ObledexEtherCATReader()
        {
            DEFAULT_FOLDER_PATH = ProjectInfo.DESCRIPTION_PATH_DELTA_ETHERCAT;
            // Starting at the default folder means FullPath resolves before any SetFolderPath
            // call.
            FolderPath = DEFAULT_FOLDER_PATH;
            var filePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), RELATIVE_PATH, FILE_NAME);
            var realPath = Path.Combine(DEFAULT_FOLDER_PATH, FILE_NAME);

            bool isExistFile = false;
            if (File.Exists(realPath))
            {
                isExistFile = true;
            }
            if (!File.Exists(filePath))
                return;
            if (isExistFile)
                return;
            var sourceDirectory = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), RELATIVE_PATH);
            var destinationPath = DEFAULT_FOLDER_PATH;
            sourceDirectory.Copy(destinationPath, false);
           
        }

        public static string FolderPath { get; private set; }
        /// <summary>
        /// Recomputed on every read, so a folder change takes effect at the next load.
        /// </summary>
        public static string FullPath => Path.Combine(FolderPath, FILE_NAME);

        /// <summary>
        /// Nothing is read here. The next GetAllMasters or product-code lookup reloads from the
        /// current FullPath. The method always returns true.
        /// </summary>
        public static bool Reload()
        {
            _cacheOverwritingInfoMap.Clear();
            _cacheParsedProdCode.Clear();
            return true;
        }

        /// <summary>
        /// Only the directory's existence is checked, not the settings file. On a missing folder
        /// the current path stays. The caches are not cleared, so call Reload to see the new
        /// folder's data.
        /// </summary>
        public static bool SetFolderPath(string newFolderPath)
        {
            if (Directory.Exists(newFolderPath))
            {
                FolderPath = newFolderPath;
                return true;
            }
            return false;
        }
        public static void ResetFolderPath()
        {
            FolderPath = DEFAULT_FOLDER_PATH;
        }

        /// <summary>
        /// After a fresh load the returned sequence is the parse result's own list. If the file
        /// repeats a product code, that code appears more than once here, while the cache keeps
        /// only the last entry.
        /// </summary>
        public static MyResult<IEnumerable<IMasterDevice>> GetAllMasters()
        {
            if (_cacheOverwritingInfoMap.Any())
            {
                return MyResult<IEnumerable<IMasterDevice>>.OK(_cacheOverwritingInfoMap.Values);
            }
            var loadResult = LoadDeltaECAT();
            if (!loadResult.Result)
            {
                return MyResult<IEnumerable<IMasterDevice>>.Failure(loadResult.ErrorMessage);
            }
            return MyResult<IEnumerable<IMasterDevice>>.OK(loadResult.ReturnValue.MasterDevices);
        }

        /// <summary>
        /// Parse and lookup failures are passed on with their message. Otherwise the master's
        /// nearest-previous-firmware lookup supplies the result.
        /// </summary>
        public static MyResult<IRestriction> GetRestrictionByProdCodeAndFWVer(string prodCodeStr, string fWVer)
        {
            var loadResult = GetMasterDeviceOverwritingInfoByProdCode(prodCodeStr);
            if (!loadResult.Result)
            {
                return MyResult<IRestriction>.Failure(loadResult.ErrorMessage);
            }
            return loadResult.ReturnValue.GetOverwritingInfoForNearestPreviousFWVer(fWVer);
        }

        public static MyResult<IMasterDevice> GetMasterDeviceOverwritingInfoByProdCode(string prodCodeStr)
        {
            if (!TryParseProdCode(prodCodeStr, out uint prodCode))
            {
                var errorMsg = $@"Can not parse the product code from ddf. The product code ""{prodCodeStr}"" in the code or ddf cause error.";
                Log.Error(errorMsg);
                return MyResult<IMasterDevice>.Failure(errorMsg);
            }
            return GetMasterDeviceOverwritingInfoByProdCode(prodCode);
        }

        /// <summary>
        /// On a cache miss the whole file is loaded into the cache and the key is checked again.
        /// The load result is not inspected, so a parse error surfaces as the generic not-found
        /// failure. An unknown code re-reads the file on every call.
        /// </summary>
        public static MyResult<IMasterDevice> GetMasterDeviceOverwritingInfoByProdCode(uint prodCode)
        {
            if (_cacheOverwritingInfoMap.ContainsKey(prodCode))
            {
                return MyResult<IMasterDevice>.OK(_cacheOverwritingInfoMap[prodCode]);
            }

            LoadDeltaECAT();
            if (_cacheOverwritingInfoMap.ContainsKey(prodCode))
            {
                return MyResult<IMasterDevice>.OK(_cacheOverwritingInfoMap[prodCode]);
            }
            return MyResult<IMasterDevice>.Failure("找不到主站的設定檔，請聯繫開發人員以取得更多資訊。");
        }

        /// <summary>
        /// ESI devices are grouped by vendor and product code. Each group is checked under every
        /// restriction of every master. The first failing check ends the whole walk and is
        /// returned.
        /// </summary>
        public static MyResult CheckMastersEsiDevice(IEnumerable<IMasterDevice> masterDevices, List<IDevice> esiDevices)
        {
            foreach (var masterDevice in masterDevices)
            {
                foreach (var restriction in masterDevice.RestrictionsByFWVer.Values)
                {
                    // 以下比較設定檔中設定的開啟方式找尋相符的設備並檢查設定檔中的設定描述有幾項條文不相符於 xml esi
                    foreach (var deviceGroup in esiDevices.ToLookup(x => new EsiVendorAndDevice(x.EsiDevice.VendorId, x.EsiDevice.ProductCode)))
                    {
                        // A restriction that has no entry for an ESI vendor and product pair in
                        // the list is skipped for that pair.
                        if (!restriction.DeviceLookUpbyVendorIdAndProdId.TryGetValue(deviceGroup.Key, out var device))
                        {
                            continue;
                        }
                        foreach (var esiDevice in deviceGroup)
                        {
                            // Keeps the settings whose revision key is at or below the ESI
                            // revision. For example, keys 1, 3 and 5 with ESI revision 4 keep 1
                            // and 3.
                            var overwriteInfosNotEarlierThanEsiDevice = device.CustomizedSettingByRevision
                            .Where(x => x.Key <= esiDevice.EsiDevice.RevisionNo);

                            if (!overwriteInfosNotEarlierThanEsiDevice.Any())
                            {
                                continue;
                            }

                            // Picks the setting with the highest key among those kept, which is
                            // key 3 in that example.
                            var latestOverwritingInfo = overwriteInfosNotEarlierThanEsiDevice
                            .Aggregate((i1, i2) => i1.Key > i2.Key ? i1 : i2).Value;

                            // The ESI revision must fall inside at least one allowed range, with
                            // both ends inclusive. For example, a range of 2 to 6 accepts revision
                            // 4. A device outside every range is not checked.
                            if (!latestOverwritingInfo.AllowRevisionRanges.Any(y => y.StartValue <= esiDevice.EsiDevice.RevisionNo && esiDevice.EsiDevice.RevisionNo <= y.EndValue))
                            {
                                continue;
                            }
                            // Check OpMode
                            MyResult checkResult = CheckEsiDevice(device, latestOverwritingInfo, esiDevice);
                            if (!checkResult.Result)
                            {
                                return checkResult;
                            }
                        }
                    }
                }
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Passes when neither the ESI device nor the setting lists any op mode. A mode that exists
        /// only in the ESI file never fails the check. Only setting modes missing from ESI do.
        /// </summary>
        public static MyResult CheckOpMode(IDevice esiFirstRevision, IDeviceCustomizedSetting revision, string deviceName)
        {
            if (esiFirstRevision.Dc == null || esiFirstRevision.Dc.OpModeList == null || !esiFirstRevision.Dc.OpModeList.Any())
            {
                if (revision.OpModes == null || !revision.OpModes.OpModes.Any())
                {   // none opmode in both file.
                    return MyResult.OK();
                }
            }
            // A missing list on either side becomes empty, so the set differences below need no
            // null checks.
            var opmodeListEsi = esiFirstRevision.Dc != null && esiFirstRevision.Dc.OpModeList != null ? esiFirstRevision.Dc.OpModeList.Select(x => x.Name).ToList() : new List<string>();
            var opModesDeltaEcat = revision.OpModes != null ? revision.OpModes.OpModes.ToList() : new List<string>();
            // Find the different opmode between each file.
            var opModesNotInDeltaEcat = opmodeListEsi.Except(opModesDeltaEcat, StringComparer.CurrentCulture);
            var opModesNotInEsi = opModesDeltaEcat.Except(opmodeListEsi, StringComparer.CurrentCulture);
            // Setting-only names that equal some ESI-only name when case and symbols are ignored
            // are treated as similar. For example, "Cyclic-Pos" matches "cyclicpos". Such names
            // are only logged at debug level and are removed from the failing set.
            var similarNames = opModesNotInEsi.Where(x => opModesNotInDeltaEcat.Any(y => string.Compare(x, y, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.IgnoreSymbols) == 0));
            opModesNotInEsi = opModesNotInEsi.Except(similarNames);
            if (similarNames.Any())
            {
                List<string> opModePairs = new List<string>();
                foreach (var similarMode in similarNames)
                {
                    // Each similar name was matched against an ESI name, so this search finds that
                    // ESI spelling for the log line.
                    var modeNameInEsi = esiFirstRevision.Dc.OpModeList.First(y => string.Compare(y.Name, similarMode, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase | CompareOptions.IgnoreSymbols) == 0).Name;
                    opModePairs.Add($"({similarMode}, {modeNameInEsi}");
                }
                var log = $@"Below (OpMode in esi, OpMode in Contoso's custom overwriting info) pairs " +
                 $@"{string.Join(", ", opModePairs)}) look similar in {deviceName}(revision: {esiFirstRevision.EsiDevice.RevisionNo}). Is they are same op mode?";
                Log.Debug(log);
            }
            // Whatever remains are setting op modes with no exact or similar ESI counterpart.
            if (opModesNotInEsi.Any())
            {
                return MyResult.Failure($"Below op modes are not in esi file: {string.Join(", ", opModesNotInEsi)}.");
            }
            return MyResult.OK();
        }

        /// <summary>
        /// Entries with index 0 are skipped. A missing index or sub-index is only logged as an
        /// error. The method returns OK in every case.
        /// </summary>
        public static MyResult CheckXxPdos(IEnumerable<IOverwritePdo> pdoSettings, List<ObjectInformation> objList, string deviceName)
        {
            foreach (var pdoSetting in pdoSettings)
            {
                foreach (var overwriteEntry in pdoSetting.EntryList)
                {
                    if (overwriteEntry.Index != 0)
                    {
                        // Takes the first object-dictionary entry with the same index.
                        var object1 = objList.FirstOrDefault(x => x.ObjectItem.Index == overwriteEntry.Index);
                        if (object1 == null)
                        {
                            Log.Error(string.Format("{0} not found CoE:index({1:X2}).", deviceName, overwriteEntry.Index));
                        }
                        else
                        {
                            if (object1.ObjectSubItem != null && object1.ObjectSubItem.Any())
                            {
                                var subObject1 = object1.ObjectSubItem.FirstOrDefault(x => x.SubIndex == overwriteEntry.SubIndex);
                                if (subObject1 == null)
                                {
                                    Log.Error(string.Format("{0} CoE:index({1:X4}) not found  SubIndex({2:X2}).", deviceName, overwriteEntry.Index, overwriteEntry.SubIndex));
                                }
                            }
                            else //就沒有必要判斷了 ，幾乎全都是有SubItems 
                            {
                                // An object without sub-items accepts only sub-index 0.
                                if (overwriteEntry.SubIndex > 0)
                                {
                                    Log.Error(string.Format("{0} CoE:index({1:X4}) doesn't have SubIndex({2:X2}).", deviceName, overwriteEntry.Index, overwriteEntry.SubIndex));
                                }
                            }
                        }
                    }
                }
            }
            return MyResult.OK();
        }
        public static bool CheckVersionCorrect(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            var lines = 1;
            foreach (var item in File.ReadLines(path, System.Text.Encoding.UTF8))
            {
                if (lines > 4)
                {
                    break;
                }
                var currentLine = item.TrimStart();
                if (currentLine.Contains(@"Version=""" + VERSION + @"""") && currentLine.Contains("<DeltaEtherCAT"))
                {
                    return true;
                }
                lines++;
            }
            return false;
        }
        /// <summary>
        /// Parses the file at FullPath. On failure the cache is left as it was. On success each
        /// master is added or replaced by product code. Masters from an earlier load that are
        /// absent from the new file stay until Reload.
        /// </summary>
        private static MyResult<IObledexEtherCAT> LoadDeltaECAT()
        {
            var parseResult = DeltaEtherCATParser.GetDeltaEtherCAT(FullPath);
            if (!parseResult.Result)
            {
                return MyResult<IObledexEtherCAT>.Failure(parseResult.ErrorMessage);
            }
            foreach (var masterDevice in parseResult.ReturnValue.MasterDevices)
            {
                // Within one file, a later master with the same product code replaces an earlier
                // one.
                if (!_cacheOverwritingInfoMap.ContainsKey(masterDevice.ProdCode))
                {
                    _cacheOverwritingInfoMap.Add(masterDevice.ProdCode, masterDevice);
                }
                else
                {
                    _cacheOverwritingInfoMap[masterDevice.ProdCode] = masterDevice;
                }
            }

            return MyResult<IObledexEtherCAT>.OK(parseResult.ReturnValue);
        }
        /// <summary>
        /// Op modes are checked first. Then the Rx and Tx PDO settings and the init commands are
        /// checked against the ESI object dictionary. Because CheckXxPdos always returns OK and the
        /// init-command loop only logs, the result is decided by CheckOpMode.
        /// </summary>
        private static MyResult CheckEsiDevice(ISlaveDevice device, IDeviceCustomizedSetting revision, IDevice esiFirstRevision)
        {
            var checkOp = CheckOpMode(esiFirstRevision, revision, esiFirstRevision.DisplayName);
            if (!checkOp.Result)
            {
                return checkOp;
            }
            var objInfos = EsiReader.GetObjectInfoDictionaryByDevice(esiFirstRevision);
            checkOp = CheckXxPdos(revision.OverwriteRxPdos.PdoSettings, objInfos, esiFirstRevision.DisplayName);
            if (!checkOp.Result)
            {
                return checkOp;
            }
            checkOp = CheckXxPdos(revision.OverwriteTxPdos.PdoSettings, objInfos, esiFirstRevision.DisplayName);
            if (!checkOp.Result)
            {
                return checkOp;
            }
            foreach (var overwriteInitCmd in revision.OverwriteInitCmds.InitCmds)
            {
                if (overwriteInitCmd.Index != 0)
                {
                    var object1 = objInfos.FirstOrDefault(x => x.ObjectItem.Index == overwriteInitCmd.Index);
                    if (object1 == null)
                    {
                        // A missing index is logged, at debug level, only for init commands whose
                        // Deletable level is Internal.
                        if (overwriteInitCmd.Deletable == ModifiableLevel.Internal)
                            Log.Debug(string.Format("{0} not found CoE:index({1:X4}) for init cmd.",
                            esiFirstRevision.DisplayName, overwriteInitCmd.Index));
                    }
                    else
                    {
                        if (object1.ObjectSubItem != null && object1.ObjectSubItem.Any())
                        {
                            var subObject1 = object1.ObjectSubItem.FirstOrDefault(x => x.SubIndex == overwriteInitCmd.SubIndex);
                            if (subObject1 == null)
                            {
                                if (overwriteInitCmd.Deletable == ModifiableLevel.Internal)
                                    Log.Debug(string.Format("{0}  CoE:index({1:X4}) Not found  SubIndex({2:X2}) for init cmd.",
                                    esiFirstRevision.DisplayName, overwriteInitCmd.Index, overwriteInitCmd.SubIndex));
                            }
                        }
                        else //就沒有必要判斷了 ，幾乎全都是有SubItems 
                        {
                            // A sub-index on an object without sub-items is logged as an error
                            // whatever the Deletable level.
                            if (overwriteInitCmd.SubIndex > 0)
                            {
                                Log.Error(string.Format("{0} CoE:index({1:X4}) doesn't have SubIndex({2:X2}) for init cmd.",
                                     esiFirstRevision.DisplayName, overwriteInitCmd.Index, overwriteInitCmd.SubIndex));
                            }
                        }
                    }
                }
            }
            return MyResult.OK();
        }

        /// <summary>
        /// The cache is tried with the raw string first, then again after a case-insensitive "0x"
        /// prefix is stripped. For example, "0X1A" misses, becomes "1A", and then hits if "1A" was
        /// parsed before.
        /// </summary>
        private static bool TryParseProdCode(string prodCodeStr, out uint prodCode)
        {
            if (_cacheParsedProdCode.ContainsKey(prodCodeStr))
            {
                prodCode = _cacheParsedProdCode[prodCodeStr];
                return true;
            }

            // The hex number style does not accept a prefix, so it has to be removed before
            // parsing.
            if (prodCodeStr.StartsWith("0x", StringComparison.CurrentCultureIgnoreCase))
            {
                prodCodeStr = prodCodeStr.Substring(2);
            }

            if (_cacheParsedProdCode.ContainsKey(prodCodeStr))
            {
                prodCode = _cacheParsedProdCode[prodCodeStr];
                return true;
            }

            // The bare text is parsed as hexadecimal, so "1A" gives 26.
            if (uint.TryParse(prodCodeStr, NumberStyles.HexNumber, null, out uint tmp))
            {
                // Both keys are always added together, and this point is reached only when the
                // bare key is absent, so neither Add meets an existing key.
                _cacheParsedProdCode.Add(prodCodeStr, tmp);
                _cacheParsedProdCode.Add("0x" + prodCodeStr, tmp);
                prodCode = tmp;
                return true;
            }
            // On failure the out value is set to 0, and nothing is cached.
            prodCode = 0;
            return false;
        }
    }
}
