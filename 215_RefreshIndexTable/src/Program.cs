/*
 * Console tool that rebuilds device-description index files under a device data folder. Main first
 * fills shared static flags, from the arguments or from console prompts: the root folder, a
 * bitmask of formats (DDF, CANopen EDS, EIP EDS) and which version part to increment. Outside
 * engineering mode it then copies user EDS and PNG files into the device data folder. Only after
 * that does it rebuild each selected index in its own concurrent task. Each task reads the index's
 * current Version attribute, computes the new version and hands it to the DDF manager or to
 * ReorganizeDeviceData. Progress and failures go to the event log, and Main returns 1 on
 * completion or -1 when the folder is missing or an exception reaches it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DIAStudio.Resources;

namespace RefreshIndexTable
{
    static class Program
    {
        /// <summary>
        /// Resource path
        /// 1. Default device data folder from the InstalledModule registry value
        /// IsEngineeringMode == false
        /// 2. First argument "9"
        /// IsEngineeringMode == true
        /// 3. Custom root path, e.g. "RefreshIndexTable.exe 0 C:\MyTestFile"
        /// IsEngineeringMode == true
        /// </summary>
        private static bool isEngineeringMode = false;

        /// <summary>
        /// First install refresh flag.
        /// </summary>
        private static bool isFirstInstall = false;

        /// <summary>
        /// Folder path for refreshing device data file
        /// </summary>
        private static string deviceDataFolder;

        /// <summary>
        /// Refresh flag for DDF
        /// </summary>
        private static bool doRunDDF;

        /// <summary>
        /// Refresh flag for EDS_CANopen
        /// </summary>
        private static bool doRunEDSCAN;

        /// <summary>
        /// Refresh flag for EDS_EIP
        /// </summary>
        private static bool doRunEDSEIP;

        /// <summary>
        /// Version update flag
        /// </summary>
        private static int versionItemNum;

        /// <summary>
        /// Default folder path from the InstalledModule registry value
        /// </summary>
        private static string defaultDeviceDataFolder = DeviceData.GetDeviceDataPath();

        /// <summary>
        /// args[0] selects the mode ("9" engineering, "1" first install), args[1] the folder,
        /// args[2] the format mask and args[3] the version item. A lone "9" prompts for all three
        /// values, and exactly two arguments prompt for format and version. Every other case fills
        /// missing values with defaults, so running with no arguments means the registry folder,
        /// all formats and no version change.
        /// </summary>
        static int Main(string[] args)
        {
            isEngineeringMode = args.Length > 0 && args[0] == "9";
            // First install is recognised only outside engineering mode, and SetRootPath can still
            // clear it when a custom folder is given.
            isFirstInstall = !isEngineeringMode && args.Length > 0 && args[0] == "1";

            if (args.Length == 1 && isEngineeringMode)
            {
                SetRootPathFromConsole();
                SetFileFormatFromConsole();
                SetVersionFromConsole();
            }
            else if (args.Length == 2)
            {
                // A custom path in args[1] switches on engineering mode even though args[0] was
                // not "9".
                SetRootPath(args[1]);
                SetFileFormatFromConsole();
                SetVersionFromConsole();
            }
            else
            {
                SetRootPath((args.Length > 1) ? args[1] : "0");                   // use setup path from registry is "0"
                SetFileFormat((args.Length > 2) ? args[2] : "7");                 // 1(0001) = DDF; 2(0010) = EDS_CAN; 4(0100) = EDS_EIP; 7(0111)
                SetVersion((args.Length > 3) ? args[3] : "0");                    // 0 = None; 1 = Major; 2 = Minor; 3 = Build; 4 = Revision
            }

            // Settings are logged before validation, so a run that aborts on a missing folder
            // still records how its arguments were read.
            Log.WriteEventLog(string.Format("Refresh starts.\nargs: {0}\nContoso Controls\\BribeLor\\InstalledModule: {1}\nEngineeringMode: {2}\nIsFirstInstall: {3}\nResourceFolder: {4}\nRunDDF: {5}\nRunEDSCanopen: {6}\nRunEDSEIP: {7}\nVersionUpdate: {8}",
                string.Join(" ", args), RegistryValue.GetInstalledModule(), isEngineeringMode, isFirstInstall, deviceDataFolder, doRunDDF, doRunEDSCAN, doRunEDSEIP, versionItemNum));

            // A null folder, for example from end of console input, also fails here, because
            // Directory.Exists returns false for null.
            if (!Directory.Exists(deviceDataFolder))
            {
                Log.WriteEventLog(string.Format("Folder path {0} does not exist, skip refreshing", deviceDataFolder), EventLogEntryType.Error);
                return -1;
            }

            try
            {
                // The copy finishes before any index task starts, so the copied files are present
                // when the folders are scanned.
                CopyDeviceDataUserFiles();                // Run before refreshing index files !!!!
                RefreshIndexFiles();
            }
            catch(Exception ex)
            {
                // Per-format refresh errors are logged inside RefreshIndexFileAsync and never
                // reach this catch. It catches failures from the copy step or from resolving index
                // paths.
                Log.WriteEventLog(string.Format("Refresh failed. {0}", ex.Message), EventLogEntryType.Error);
                return -1;
            }

            Log.WriteEventLog("Refresh ends", EventLogEntryType.Information);

            Console.WriteLine("All done. Please feel free to close.");
            return 1;
        }

        private static void SetRootPath(string args1)
        {
            // "0" picks the registry default. Any other string counts as custom, even one that
            // differs only in case or a trailing separator, and forces engineering mode with first
            // install off.
            deviceDataFolder = (args1 == "0") ? defaultDeviceDataFolder : args1;
            if (deviceDataFolder != defaultDeviceDataFolder) 
            {
                isEngineeringMode = true;
                isFirstInstall = false;
            }
        }
        
        private static void SetFileFormat(string args2)
        {
            int iArgs2;
            // The number is read as a bitmask. For example "5" selects DDF and EIP, "0" selects
            // nothing, and unparsable text becomes 0xffff, which sets all three bits.
            iArgs2 = int.TryParse(args2, out iArgs2) ? iArgs2 : 0xffff;

            doRunDDF = ((1 & iArgs2) != 0);
            doRunEDSCAN = ((2 & iArgs2) != 0);
            doRunEDSEIP = ((4 & iArgs2) != 0);
        }

        private static void SetVersion(string args3)
        {
            // Unparsable text gives 0, meaning no change. Values other than 1 and 4 are accepted
            // here but leave the version unchanged in GetUpdatedVersion.
            versionItemNum = int.TryParse(args3, out versionItemNum) ? versionItemNum : 0;
        }

        private static void SetRootPathFromConsole()
        {
            Console.WriteLine("Please input root path:");
            SetRootPath(Console.ReadLine());
        }

        private static void SetFileFormatFromConsole()
        {
            Console.WriteLine("Please input the number: [DDF = 1; EDS_CANOpen = 2; EDS_EIP = 4; DDF & EDS_CANOpen & EDS_EIP = 7]");
            SetFileFormat(Console.ReadLine());
        }

        private static void SetVersionFromConsole()
        {
            Console.WriteLine("Please input the number: [None = 0; Major = 1; Revision = 4]");
            SetVersion(Console.ReadLine());
        }

        /// <summary>
        /// Runs only in normal mode, so a custom folder receives no copies. The four copies run in
        /// parallel, and WaitAll rethrows any task exception wrapped in an AggregateException.
        /// </summary>
        private static void CopyDeviceDataUserFiles()
        {
            if (!isEngineeringMode)
            {
                List<Task> tasks = new List<Task>
                {
                    CopyFolderFilesAsync(EdsManager.GetCANFolder(true, false), "*.eds"),
                    CopyFolderFilesAsync(EdsManager.GetCANImageFolder(true), "*.png"),
                    CopyFolderFilesAsync(EdsManager.GetEIPFolder(true, false), "*.eds"),
                    CopyFolderFilesAsync(EdsManager.GetEIPImageFolder(true), "*.png")
                };
                Task.WaitAll(tasks.ToArray());
            }
        }

        /// <summary>
        /// Starts one task for each selected format and logs a skip for each unselected one, then
        /// blocks until all started tasks end. With nothing selected, WaitAll returns at once.
        /// </summary>
        private static void RefreshIndexFiles()
        {
            var tasks = new List<Task>();

            // DDF
            if (doRunDDF)
            {
                // The DDF index is looked up under the subfolder named after the enum member,
                // deviceDataFolder\DDF.
                var indexPath = DdfManager.GetDeviceXmlPath(Path.Combine(deviceDataFolder, FileFormat.DDF.ToString()));
                tasks.Add(RefreshIndexFileAsync(FileFormat.DDF, indexPath));
            }
            else
            {
                Log.WriteEventLog(string.Format("DDF - Skip refresh index"));
            }

            // EDS_CAN
            if (doRunEDSCAN)
            {
                var indexPath = EdsManager.GetCANIndexPath(deviceDataFolder);
                tasks.Add(RefreshIndexFileAsync(FileFormat.EDS_CANopen, indexPath));
            }
            else
            {
                Log.WriteEventLog(string.Format("EDS_CANopen - Skip refresh index"));
            }

            // EDS_EIP
            if (doRunEDSEIP)
            {
                var indexPath = EdsManager.GetEIPIndexPath(deviceDataFolder);
                tasks.Add(RefreshIndexFileAsync(FileFormat.EDS_EIP, indexPath));
            }
            else
            {
                Log.WriteEventLog(string.Format("EDS_EIP - Skip refresh index"));
            }

            Task.WaitAll(tasks.ToArray());
        }

        /// <summary>
        /// Each matching file's destination is found by replacing the user counterpart of
        /// deviceDataFolder ("DeviceData" changed to "DeviceDataUser") with deviceDataFolder. For
        /// example, with C:\P\DeviceData, the file C:\P\DeviceDataUser\x.eds is copied over
        /// C:\P\DeviceData\x.eds.
        /// </summary>
        private static async Task CopyFolderFilesAsync(string folderPath, string searchPattern, SearchOption searchOption = SearchOption.TopDirectoryOnly)
        {
            await Task.Run(() => 
            {
                // Device data folder check
                if (!Directory.Exists(folderPath))
                {
                    return;
                }

                var filePaths = Directory.GetFiles(folderPath, searchPattern, searchOption);
                if (filePaths == null || filePaths.Count() == 0)
                {
                    return;
                }

                // A failed copy is only logged, so the remaining files are still copied and the
                // run does not fail.
                Parallel.ForEach(filePaths, filePath =>
                {
                    var copyPath = filePath.Replace(deviceDataFolder.Replace("DeviceData", "DeviceDataUser"), deviceDataFolder);
                    try
                    {
                        File.Copy(filePath, copyPath, true);
                    }
                    catch (Exception ex)
                    {
                        Log.WriteEventLog(string.Format("Copy file failed. {0}", ex.Message), EventLogEntryType.Error);
                    }
                });
            });
        }

        /// <summary>
        /// A missing index file and any caught exception are logged, and the method still returns
        /// normally, so Main still returns 1.
        /// </summary>
        private static async Task RefreshIndexFileAsync(FileFormat fileFormat, string indexPath)
        {
            if (!File.Exists(indexPath))
            {
                Log.WriteEventLog(string.Format("{0} - Unable to refresh index. File does not exist: {1}", fileFormat, indexPath), EventLogEntryType.Error);
                return;
            }

            Log.WriteEventLog(string.Format("{0} - Start refreshing index: {1}", fileFormat, indexPath));
            try
            {
                var isSucceeded = false;
                var oriVersion = GetCurrentVersion(fileFormat, indexPath);
                var newVersion = GetUpdatedVersion(oriVersion, versionItemNum);
                Log.WriteEventLog(string.Format("{0} - New version: {1}", fileFormat, newVersion));

                // isSucceeded is set inside the lambda and read after the await, which makes the
                // write visible.
                await Task.Run(() =>
                {
                    var organizer = new ReorganizeDeviceData();
                    switch (fileFormat)
                    {
                        case FileFormat.DDF:
                            // In normal mode the DDF refresh gets only the first-install flag, so
                            // indexPath and newVersion are not passed to it.
                            isSucceeded = isEngineeringMode
                                ? DdfManager.RefreshDeviceDbAndXml(indexPath, newVersion)
                                : DdfManager.RefreshDeviceDbAndXml(isFirstInstall);
                            break;
                        case FileFormat.EDS_CANopen:
                            isSucceeded = organizer.GenerateEDSIdxXml(indexPath, newVersion, true);
                            break;
                        case FileFormat.EDS_EIP:
                            isSucceeded = organizer.GenerateEDSIdxXml(indexPath, newVersion, false);
                            break;
                        default:
                            break;
                    }
                });

                if (isSucceeded)
                {
                    Log.WriteEventLog(string.Format("{0} - Index file generation succeeded", fileFormat));
                }
                else
                {
                    Log.WriteEventLog(string.Format("{0} - Index file generation failed", fileFormat), EventLogEntryType.Error);
                }
            }
            catch (Exception ex)
            {
                Log.WriteEventLog(string.Format("{0} - Refresh Index Failed. ", fileFormat) + ex.Message, EventLogEntryType.Error);
            }
        }

        #region Version related
        /// <summary>
        /// Reads the root element's Version attribute. A missing or empty attribute, an unreadable
        /// file or invalid XML all give null with a warning, never an exception.
        /// </summary>
        private static string GetCurrentVersion(FileFormat fileFormat, string indexXmlPath)
        {
            try
            {
                var xml = XElement.Load(indexXmlPath);
                var idxVersion = xml.Attribute("Version")?.Value;
                if (!string.IsNullOrEmpty(idxVersion))
                {
                    Log.WriteEventLog(string.Format("{0} - Current version: ", fileFormat) + $"{idxVersion}");
                    return idxVersion;
                }

                Log.WriteEventLog(string.Format("{0} - Unable to get current version. No version found in XML", fileFormat), EventLogEntryType.Warning);
                return null;
            }
            catch (Exception ex)
            {
                Log.WriteEventLog(string.Format("{0} - Unable to get current version. ", fileFormat) + ex.Message, EventLogEntryType.Warning);
                return null;
            }
        }

        private static string GetUpdatedVersion(string oriVersionStr, int versionItemNum)
        {
            var oriVersion = !string.IsNullOrEmpty(oriVersionStr) ? new Version(oriVersionStr) : new Version("1.0.0.0");
            var major = oriVersion.Major;
            var minor = oriVersion.Minor;
            var build = oriVersion.Build;
            var revision = oriVersion.Revision;

            switch (versionItemNum)
            {
                case (int)IndexVersionItem.MAJOR:
                    major++;
                    minor = 0;
                    build = 0;
                    revision = 0;
                    break;
                case (int)IndexVersionItem.REVISION:
                    revision++;
                    break;
                default:
                    break;
            }

            var newVersion = new Version(major, minor, build, revision);
            return newVersion.ToString();
        }
        #endregion Version related
    }
}
