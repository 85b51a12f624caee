/*
 * Turns every Device element under a project XML element into a Project_Device and appends it to
 * the project's DeviceList. Each device's Path attribute is resolved against the solution path.
 * When the resolved path has no extension, the product class picks a companion file. Tc devices
 * get ".tc", which is decrypted and handed to LoadXml_Device_Tc. Plc devices get ".plc", which is
 * read as plain XML and handed to LoadXml_Device_Plc. A missing companion file is looked for again
 * under the application startup directory. The first failure stops the loop and returns false, and
 * devices already added stay in DeviceList.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Security.Cryption;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_Device
    {
        #region Constants
        private static readonly string DEVICE_NODENAME = "Device";
        private static readonly string RELATIVEPATH = "Path";
        #endregion

        #region Variables
        private readonly Project_Project _projectProject;
        private readonly List<XElement> _xmlDevices;
        private readonly string _solutionDictionaryPath;

        private readonly string TC_FILE_EXTENSION = "tc";
        private readonly string Plc_FILE_EXTENSION = "plc";
        /// <summary>
        /// Both separators are split on, so stored relative paths may use either slash; for
        /// example, ../dev/a and ..\dev\a give the same segments.
        /// </summary>
        private readonly char[] SEPARATORS = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        #endregion Variables

        #region Constructors
        public LoadXml_Device(Project_Project projectProject, XElement xmlProject, string solutionDictionaryPath)
        {
            _projectProject = projectProject;
            // Descendants matches Device elements at any depth below xmlProject, not only direct
            // children, in document order, and that order becomes the order of DeviceList.
            _xmlDevices = xmlProject.Descendants(DEVICE_NODENAME).ToList();
            _solutionDictionaryPath = solutionDictionaryPath;
        }
        #endregion Constructors

        #region Methods
        public bool LoadXmlDevice()
        {
            if (_xmlDevices == null)
            {
                LogService.Error($"[ProjectManagement] _xmlDevices is null");
                return false;
            }

            try
            {
                foreach (var xmlDevice in _xmlDevices)
                {
                    #region 取出XML的每個屬性資料（順序依照存檔的順序)
                    var productClass = xmlDevice.Attribute("ProductClass")?.Value;
                    var path = xmlDevice.Attribute(RELATIVEPATH)?.Value;
                    #endregion 取出XML的每個屬性資料

                    #region 存入輸出的Project_Device
                    Project_Device projectDevice = new Project_Device();

                    // This runs before any path work. A ProductClass value that is not hex, or
                    // does not fit in a byte, throws here, and the catch below turns that into
                    // false.
                    projectDevice.ProductClass = GetProductClassEnum(productClass);
                    projectDevice.ProductCode = xmlDevice.Attribute("ProductCode")?.Value;
                    projectDevice.Name = xmlDevice.Attribute("Name")?.Value;
                    projectDevice.ID = xmlDevice.Attribute("ID")?.Value;
                    projectDevice.CurrentVersion = xmlDevice.Attribute("CurrentVersion")?.Value;
                    // The extension of this resolved path decides below whether a companion file
                    // is loaded at all.
                    projectDevice.AbsolutePath = GetAbsolutePath(_solutionDictionaryPath, path);
                    projectDevice.RelativePath = path;
                    #endregion 存入輸出的Project_Device

                    string fullFileName = projectDevice.AbsolutePath;
                    // Only an extensionless path loads a companion file; a path that already has
                    // an extension is added to DeviceList without one.
                    if (!(Path.HasExtension(projectDevice.AbsolutePath)))
                    {
                        switch (projectDevice.ProductClass)
                        {
                            case ProductClassCode.Tc:
                                fullFileName = fullFileName + "." + TC_FILE_EXTENSION;
                                // The .tc file is decrypted, and the first TcDevice element found
                                // anywhere in it is passed on.
                                XElement tcXmlElement = GetDecryptXmlElementByDeviceNode(fullFileName, LoadXml_Device_Tc.TC_DEVICE_NODENAME);
                                if (tcXmlElement == null) { return false; }
                                LoadXml_Device_Tc loadxml_Device_Tc = new LoadXml_Device_Tc(projectDevice, tcXmlElement);
                                if (!(loadxml_Device_Tc.LoadXmlDeviceTc())) { return false; }
                                // Tc devices set both flags, while Plc devices set only
                                // IsNotLoadFromXML.
                                projectDevice.IsNotLoadFromXML = true;
                                projectDevice.IsProgrammingNotLoadFromXML = true;
                                break;
                            case ProductClassCode.Plc:
                                fullFileName = fullFileName + "." + Plc_FILE_EXTENSION;
                                // The .plc file is read without decryption, and the root element
                                // of that file is passed on as it is.
                                XElement plcXmlElement = GetNormalXmlElementByDeviceNode(fullFileName, LoadXml_Device_Plc.PLC_DEVICE_NODENAME);
                                if (plcXmlElement == null) { return false; }
                                LoadXml_Device_Plc loadxml_Device_Plc = new LoadXml_Device_Plc(projectDevice, plcXmlElement);
                                if (!(loadxml_Device_Plc.LoadXmlDevicePlc())) { return false; }
                                projectDevice.IsNotLoadFromXML = true;
                                break;
                            // Other classes are logged, but the device is still added, without
                            // companion data.
                            default:
                                LogService.Error($"[ProjectManagement] Not implement device: {projectDevice.ProductClass.ToString()}");
                                break;
                        }
                    }

                    _projectProject.DeviceList.Add(projectDevice);
                }

                return true;
            }
            catch (Exception e)
            {
                LogService.Error($"[ProjectManagement] LoadXmlDevice failed", e);
                return false;
            }
        }

        /// <summary>
        /// Resolves the file through IsExist_File, which may redirect fullName to the startup
        /// directory. It then decrypts the file and returns the first element named nodeName at any
        /// depth. It returns null after logging when the file, the decrypted document or the
        /// element is missing.
        /// </summary>
        private XElement GetDecryptXmlElementByDeviceNode(string fullName, string nodeName)
        {
            if (IsExist_File(ref fullName) == false)
            {
                LogService.Error($"[ProjectManagement] GetDecryptXmlElement file not exist {fullName}");
                return null;
            }

            XDocument xmlFile = CryptionService.DecryptXml(fullName, null);
            if (xmlFile == null)
            {
                LogService.Error($"[ProjectManagement] GetDecryptXmlElement is null {fullName}");
                return null;
            }

            XElement XmlElement = xmlFile.Descendants(nodeName).FirstOrDefault();
            if (XmlElement == null)
            {
                LogService.Error($"[ProjectManagement] GetDecryptXmlElement can not find PLC. {fullName}");
                return null;
            }

            return XmlElement;
        }

        /// <summary>
        /// Resolves the file the same way, without decryption, and returns the root element of the
        /// loaded file. Malformed XML makes XElement.Load throw, and the catch in LoadXmlDevice
        /// handles that.
        /// </summary>
        private XElement GetNormalXmlElementByDeviceNode(string fullName, string nodeName)
        {
            if (IsExist_File(ref fullName) == false)
            {
                LogService.Error($"[ProjectManagement] GetNormalXmlElement file not exist {fullName}");
                return null;
            }

            return XElement.Load(fullName);
        }

        /// <summary>
        /// With an empty base, the relative path is returned unresolved. Otherwise a base that
        /// exists as a file is replaced by its folder, and leading ".." segments climb parents. The
        /// remaining segments are then combined and normalized.
        /// </summary>
        private string GetAbsolutePath(string basePath, string relativePath)
        {
            if (string.IsNullOrEmpty(basePath)) return relativePath;

            if (!(IsDirectory(basePath)) && IsFile(basePath))
            {
                //如果是相對路徑且為檔案路徑 => 取出檔案路徑
                basePath = Path.GetDirectoryName(basePath);
            }

            string[] dstMasks;
            if (relativePath == ".")
            {
                // A lone "." means the base folder itself, which the length check below returns.
                dstMasks = new string[] { };
            }
            else
            {
                // A null relativePath, which comes from a missing Path attribute, throws here and
                // ends LoadXmlDevice with false.
                dstMasks = relativePath.Split(SEPARATORS);
            }

            if (dstMasks.Length == 0) return basePath;
            int skip;
            // Only the leading ".." segments are counted. A ".." that comes after a normal segment
            // stays in the remainder, and GetFullPath resolves it.
            for (skip = 0; skip < dstMasks.Length; skip++)
            {
                if (dstMasks[skip] != "..") break;
            }

            string preDirectoryName = basePath;

            // ./ 代表同一路徑不需要改變, 沒有考慮第一個字元為broot目錄
            for (int idx = 0; idx < skip; idx++)
            {
                // Each leading ".." is applied here, so Path.Combine below receives only the
                // remaining parts. For example, base C:\a\b with "..\x" gives C:\a here, and
                // GetFullPath then yields C:\a\x. A null parent, such as at a drive root, throws.
                preDirectoryName = System.IO.Directory.GetParent(preDirectoryName).FullName;
            }

            // Example: base C:\sol with ./dev/a gives the segments ".", "dev" and "a", with skip
            // 0. They combine to C:\sol\.\dev\a, which normalizes to C:\sol\dev\a. A rooted
            // remainder replaces the base, because Path.Combine keeps the rooted part.
            var dstPath = Path.GetFullPath(Path.Combine(preDirectoryName, string.Join(Path.DirectorySeparatorChar.ToString(), dstMasks.Skip(skip))));
            return dstPath;
        }

        /// <summary>
        /// Returns true only for a path that exists and carries the Directory attribute; a missing
        /// path gives false rather than an error.
        /// </summary>
        private bool IsDirectory(string path)
        {
            if (!System.IO.Directory.Exists(path))
            {
                return false;
            }
            else
            {
                FileAttributes attrub = File.GetAttributes(path);
                return (attrub & FileAttributes.Directory) == FileAttributes.Directory;
            }
        }

        private bool IsFile(string path)
        {
            if (File.Exists(path))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The attribute is read as hex, so "1A" becomes 26. Values above 255 make Convert.ToByte
        /// throw, and so does hex that wraps to a negative Int16, such as "FFFF". A null attribute
        /// converts to 0. A byte with no named member still casts without error.
        /// </summary>
        private ProductClassCode GetProductClassEnum(string productClass)
        {
            Int16 productClassInt = Convert.ToInt16(productClass, 16);
            byte productClassByte = Convert.ToByte(productClassInt);
            return (ProductClassCode)Enum.ToObject(typeof(ProductClassCode), productClassByte);
        }

        /// <summary>
        /// When path is not found, looks again under the application startup directory. The path
        /// gets a leading backslash, doubled backslashes are collapsed, and the result is appended
        /// to StartupPath, so dev\a.plc becomes StartupPath\dev\a.plc. Only a hit rewrites the ref
        /// argument, so callers then open and log the resolved path.
        /// </summary>
        private bool IsExist_File(ref string path)
        {
            var result = File.Exists(path);
            if (result == false)
            {
                // 使用絕對路徑為被引用專案找不到，專案路徑超過260字元?
                string existPath = "\\" + path;
                existPath = existPath.Replace(@"\\", @"\");
                // If a doubled separator is still left after the collapse, one backslash is
                // dropped before appending.
                if (existPath.Length > 1 && existPath.Substring(1, 1) == @"\")
                {
                    existPath = System.Windows.Forms.Application.StartupPath + existPath.Substring(1, existPath.Length - 1);
                }
                else
                {
                    existPath = System.Windows.Forms.Application.StartupPath + existPath;
                }

                result = File.Exists(existPath);
                if (result == true) path = existPath;
            }

            return result;
        }
        #endregion Methods
    }
}
