/*
 * Parses an EDS file into an EdsInfo object and finds the icons for the device it describes.
 * GetEdsInfo turns the file into standard INI text, loads it, and keeps the loaded Ini and the
 * path in static fields. The private section readers then read from those fields in a fixed order.
 * Each reader returns a MyResult, and the first failure stops the whole parse with that reader's
 * message. Later readers receive earlier results, such as Device and Params, so that order must be
 * kept. Icon lookup for the program's own vendor code uses icon files in folders beside the EDS
 * file rather than the IconContents field.
 */
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Define;
using SolsaVel.DescriptionFile.Structure.EDS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using File = System.IO.File;

namespace SolsaVel.DescriptionFile.Parser.EDS
{
    public static partial class EdsParser
    {
        #region 全域變數
        /// <summary>
        /// Loaded INI content of the file most recently parsed by GetEdsInfo. Every section reader
        /// reads it, so none of them is usable before GetEdsInfo assigns it.
        /// </summary>
        static Ini _edsIni = null;

        /// <summary>
        /// The EtherNet/IP vendor code of the program's own devices; their icons are files next to
        /// the EDS file instead of the icon contents in it.
        /// </summary>
        public const ushort OBLEDEX_EDS_VENDOR_CODE = 0x0FFF;
        /// <summary>
        /// Path of the EDS file being parsed. GetBasic uses its folder and its file name to locate
        /// the ProdIcon and ProdNetIcon files.
        /// </summary>
        static string _filePath = null;
        #endregion

        /// <summary>
        /// 取得 EDS 資訊
        /// </summary>
        /// <param name="filePath">EDS 檔路徑</param>
        /// <returns></returns>
        public static MyResult<IEdsInfo> GetEdsInfo(string filePath)
        {
            MyResult<IEdsInfo> retVal = new MyResult<IEdsInfo>();

            // A missing file fails before either static field is touched, and the message carries
            // only the file name, not the folder.
            if (!File.Exists(filePath))
            {
                retVal.Result = false;
                retVal.ErrorMessage = Language.Message.FileNotFound + "：" + Path.GetFileName(filePath);
                return retVal;
            }

            // The path must be stored before the section readers run, because GetBasic builds its
            // icon paths from this field rather than from a parameter.
            _filePath = filePath;
            // EdsConvert.ToStandardIni receives the path and produces text that Ini.LoadText can
            // parse. A load failure passes the Ini error message straight to the caller.
            MyResult<Ini> iniRetVal = Ini.LoadText(EdsConvert.ToStandardIni(_filePath));
            if (!iniRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = iniRetVal.ErrorMessage;
                return retVal;
            }

            _edsIni = iniRetVal.ReturnValue;

            // The EdsInfo is filled section by section. A failing section returns early, and the
            // partly filled object is discarded.
            EdsInfo edsInfo = new EdsInfo()
            {
                FilePath = filePath
            };

            // [Device Classification]
            MyResult<DeviceClassification> deviceClassificationRetVal = GetDeviceClassification();
            // Every section result follows the same pattern: on failure, copy that section's
            // message and stop, leaving all later sections unread.
            if (!deviceClassificationRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = deviceClassificationRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.DeviceClassification = deviceClassificationRetVal.ReturnValue;

            // [File]
            MyResult<SolsaVel.DescriptionFile.Structure.EDS.File> fileRetVal = GetFile();
            if (!fileRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = fileRetVal.ErrorMessage;
                return retVal;
            }
            else if (!string.IsNullOrWhiteSpace(fileRetVal.ErrorMessage))
            {
                // [File] can succeed and still carry a message. It is kept as a warning in
                // ErrorMessage while parsing continues. A later failure overwrites it; otherwise
                // it is returned together with Result true.
                retVal.ErrorMessage = fileRetVal.ErrorMessage;
            }
            edsInfo.File = fileRetVal.ReturnValue;

            // [Device]
            MyResult<Device> deviceRetVal = GetDevice();
            if (!deviceRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = deviceRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.Device = deviceRetVal.ReturnValue;

            // [Basic]
            MyResult<IBasic> basicRetVal = GetBasic(edsInfo.Device);
            // GetBasic depends on the Device parsed just above, because it copies the identity
            // fields and the IconContents from it.
            if (!basicRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = basicRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.Basic = basicRetVal.ReturnValue;

            // [Param X]
            MyResult<Params> dependencyRetVal = GetParameters();
            // Params is parsed before Assembly, Modular, Groups and ConnectionManager because each
            // of those receives edsInfo.Params as an argument.
            if (!dependencyRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = dependencyRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.Params = dependencyRetVal.ReturnValue;

            // [Assembly]
            MyResult<Assembly> assemblyRetVal = GetAssembly(edsInfo.Params);
            if (!assemblyRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = assemblyRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.Assembly = assemblyRetVal.ReturnValue;

            // [Modular]
            MyResult<Modular> modularRetVal = GetModular(edsInfo.Params);
            if (!modularRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = modularRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.Modular = modularRetVal.ReturnValue;

            // [Capacity]
            MyResult<Capacity> capacityRetVal = GetCapacity();
            if (!capacityRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = capacityRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.Capacity = capacityRetVal.ReturnValue;

            // [Groups]
            MyResult<Groups> groupsRetVal = GetGroups(edsInfo.Assembly, edsInfo.Params);
            if (!groupsRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = groupsRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.Groups = groupsRetVal.ReturnValue;

            // [DLR Class]
            MyResult<DlrClass> dlrClassRetVal = GetDlrClass();
            if (!dlrClassRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = dlrClassRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.DlrClass = dlrClassRetVal.ReturnValue;

            // [Ethernet Link Class]
            MyResult<EthernetLinkClass> ethernetLinkClassRetVal = GetEthernetLinkClass();
            if (!ethernetLinkClassRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = ethernetLinkClassRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.EthernetLinkClass = ethernetLinkClassRetVal.ReturnValue;

            // [TCPIP Interface Class]
            MyResult<TcpIpInterfaceClass> tcpIpInterfaceClassRetVal = GetTcpIpInterfaceClass();
            if (!tcpIpInterfaceClassRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = tcpIpInterfaceClassRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.TcpIpInterfaceClass = tcpIpInterfaceClassRetVal.ReturnValue;

            // [Port]
            MyResult<Port> portRetVal = GetPort();
            if (!portRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = portRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.Port = portRetVal.ReturnValue;

            // [Connection Manager]
            MyResult<ConnectionManager> connectionManagerRetVal = GetConnectionManager(edsInfo.Assembly, edsInfo.Params);
            if (!connectionManagerRetVal.Result)
            {
                retVal.Result = false;
                retVal.ErrorMessage = connectionManagerRetVal.ErrorMessage;
                return retVal;
            }
            edsInfo.ConnectionManager = connectionManagerRetVal.ReturnValue;

            // Reaching this point means every section reader succeeded.
            retVal.Result = true;
            retVal.ReturnValue = edsInfo;
            return retVal;
        }

        /// <summary>
        /// 取得產品網路 ICON
        /// 
        /// 第一優先：使用檔名比對 ProdNetIcon 資料夾下的 png 檔
        /// 第二優先：若檔名長度為 20，取出檔名的前 16 碼，取 ProdNetIcon 資料夾下第一個符合此字頭的 png 檔
        /// 第三優先：取出檔名的前 12 碼，取 ProdNetIcon 資料夾下第一個符合此字頭的 png 檔
        /// 
        /// vendCode：vendor code 廠商代碼
        /// edsFileFolder：eds 檔所在資料夾
        /// fileName：eds 檔名
        /// </summary>
        /// <returns></returns>
        public static Image GetProductNetworkIcon(ushort vendCode, string edsFileFolder, string fileName)
        {
            // The Unknown resource is returned when the vendor code is not the program's own or
            // when no matching png is found.
            Image image = SolsaVel.Common.Utility.Properties.Resources.Unknown;

            // Only the program's own vendor code looks for icon files. Every other vendor code
            // gets the Unknown image from this method.
            if(vendCode == OBLEDEX_EDS_VENDOR_CODE)
            {
                string fileNameWithoutExt = Path.GetFileNameWithoutExtension(fileName);
                string iconPath = Path.Combine(edsFileFolder, "ProdNetIcon", $"{fileNameWithoutExt}.png");
                if (File.Exists(iconPath))
                {
                    image = ImageExtension.GetImage(iconPath);
                }
                else if(fileNameWithoutExt.Length == 20 && Directory.Exists(Path.Combine(edsFileFolder, "ProdNetIcon")))
                {
                    // For example, "0FFF000C000100010002" gives s16 = "0FFF000C00010001", which
                    // keeps the vendor, type, code and major revision. It gives s12 =
                    // "0FFF000C0001", which keeps only the vendor, type and code.
                    string s16 = fileNameWithoutExt.Substring(0, 16);
                    string s12 = fileNameWithoutExt.Substring(0, 12);

                    // Directory.GetFiles does not promise any ordering, so when several png files
                    // share the prefix, First picks whichever one the file system lists first.
                    string[] fileInS16Files = Directory.GetFiles(Path.Combine(edsFileFolder, "ProdNetIcon"), $"{s16}*.png");
                    if (fileInS16Files.Any())
                    {
                        image = ImageExtension.GetImage(fileInS16Files.First());
                    }
                    else
                    {
                        // This is reached only when no file matches the 16-character prefix. The
                        // match then ignores both revision fields.
                        string[] fileInS12Files = Directory.GetFiles(Path.Combine(edsFileFolder, "ProdNetIcon"), $"{s12}*.png");
                        if (fileInS12Files.Any())
                        {
                            image = ImageExtension.GetImage(fileInS12Files.First());
                        }
                    }
                }
            }

            return image;
        }

        /// <summary>
        /// 產生設備 EDS 檔合法的檔名
        /// </summary>
        /// <param name="vendCode">VendCode</param>
        /// <param name="prodType">ProdType</param>
        /// <param name="prodCode">ProdCode</param>
        /// <param name="majRev">MajRev</param>
        /// <param name="minRev">MinRev</param>
        /// <returns></returns>
        static string GenerateValidFileName(ushort vendCode, ushort prodType, ushort prodCode, byte majRev, byte minRev)
        {
            // Each value is formatted as four uppercase hex digits, including the byte revisions,
            // so the result is always 20 characters. For example, vendCode 0x0FFF, prodType 12,
            // prodCode 1, majRev 1 and minRev 2 give "0FFF000C000100010002".
            return $"{vendCode:X4}{prodType:X4}{prodCode:X4}{majRev:X4}{minRev:X4}";
        }

        static MyResult<DeviceClassification> GetDeviceClassification()
        {
            const string section = "Device Classification";
            // An empty key list is treated as a missing section, so [Device Classification] is
            // effectively required.
            IList<string> allKeys = _edsIni.GetAllKeys(section);
            if (!allKeys.Any())
            {
                return MyResult<DeviceClassification>.Failure($"[{section}] does not exist.");
            }

            DeviceClassification deviceClassification = new DeviceClassification();
            // Keeps only keys that start with "Class" followed by digits, and captures those
            // digits. For example, "Class1" yields "1", and keys not starting with "Class" are
            // ignored.
            List<string> classes = allKeys
                .Where(x => Regex.Match(x, @"^Class([\d]+)") is Match match && match.Success && match.Groups.Count == 2)
                .Select(y => Regex.Match(y, @"^Class([\d]+)").Groups[1].Value)
                .ToList();

            string fieldName = null;
            List<ClassN> classNList = new List<ClassN>();
            IReadOnlyList<string> fieldList = null;
            foreach (string classValue in classes)
            {
                // uint.Parse throws on a digit run larger than uint can hold. The key name is then
                // rebuilt from the parsed number.
                uint classN = uint.Parse(classValue);
                fieldName = $"Class{classN}";

                // The entry value is split into fields by EdsConvert.GetFieldList, and at least
                // one field is required.
                fieldList = EdsConvert.GetFieldList(_edsIni.ReadString(section, fieldName, string.Empty));
                if (fieldList.Count < 1)
                {
                    return MyResult<DeviceClassification>.Failure($"[{section}] - {fieldName} - This required field size is less than 1.");
                }

                // ClassN
                ClassN classNObj = new ClassN(classN);
                List<Classification> classificationList = new List<Classification>();
                for (int i = 0; i < fieldList.Count; i++)
                {
                    string field = fieldList[i];

                    // A blank field at any position fails the whole section. The position is
                    // reported counting from 1.
                    if (string.IsNullOrWhiteSpace(field))
                    {
                        return MyResult<DeviceClassification>.Failure($"[{section}] - {fieldName} - Required field keyword in field {i + 1} is missing.");
                    }

                    // A public keyword is mapped to the ClassificationField enum by its primary
                    // keyword. Anything else must use the vendor-specific form: a vendor id, an
                    // underscore, then the rest.
                    bool isPublicClass = EdsConvert.IsPublicClassification(field);
                    Classification classification = new Classification();
                    if (isPublicClass)
                    {
                        classification.ClassificationField = field.GetEnumValueFromPrimaryKeyword<ClassificationField>();
                    }
                    else
                    {
                        classification.ClassificationField = ClassificationField.VendorSpecific;

                        // For example, "1234_Net" gives index 4, vendorId "1234", which passes the
                        // digit and 1..65535 checks. "Net" has no underscore, "ABC_Net" fails the
                        // digit check, and "0_Net" fails the range check.
                        int index = field.IndexOf("_");
                        if (index < 0)
                        {
                            return MyResult<DeviceClassification>.Failure($"[{section}] - {fieldName} - {field} - Invalid Vendor Specific Field Keyword.");
                        }

                        string vendorId = field.Substring(0, index);
                        Regex regex = new Regex(@"^[0-9]+$");
                        if (!regex.IsMatch(vendorId))
                        {
                            return MyResult<DeviceClassification>.Failure($"[{section}] - {fieldName} - {field} - Invalid Vendor Specific Field Keyword.");
                        }

                        if (!EdsConvert.ToEdsUint(vendorId, 1, 65535).Result)
                        {
                            return MyResult<DeviceClassification>.Failure($"[{section}] - {fieldName} - Invalid Vendor Specific Field Keyword.");
                        }

                        // The full keyword is stored, not just the vendor id cut out above.
                        classification.VendorID_VendorSpecificField = field;
                    }
                    classificationList.Add(classification);
                }

                classNObj.ClassificationList = classificationList;
                classNList.Add(classNObj);
            }

            // ClassN entries keep the order in which GetAllKeys returned the matching keys.
            deviceClassification.ClasseList = classNList;
            return MyResult<DeviceClassification>.OK(deviceClassification);
        }

        static MyResult<Device> GetDevice()
        {
            const string section = "Device";
            // A missing or empty [Device] section fails immediately.
            IList<string> allKeys = _edsIni.GetAllKeys(section);
            if (!allKeys.Any())
            {
                return MyResult<Device>.Failure($"[{section}] does not exist. This section is required.");
            }

            Device device = new Device();
            string strValue = null, fieldName = null;
            MyResult<string> strRetVal = null;

            // VendCode
            fieldName = "VendCode";
            // VendCode must lie in 1..65535, so 0 is rejected. ProdType and ProdCode below accept
            // 0.
            MyResult<ushort> vendCodeRetVal = EdsConvert.ToEdsUint(_edsIni.ReadString(section, fieldName, string.Empty), 1, 65535);
            if (!vendCodeRetVal.Result)
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - {vendCodeRetVal.ErrorMessage}");
            }
            device.VendCode = vendCodeRetVal.ReturnValue;
            
            // VendName
            fieldName = "VendName";
            // VendName and ProdTypeStr go through ToEdsString even when absent, so their
            // acceptance of an empty value depends on ToEdsString. ProdName, by contrast, is
            // rejected when blank before conversion.
            strRetVal = EdsConvert.ToEdsString(_edsIni.ReadString(section, fieldName, string.Empty));
            if (!strRetVal.Result)
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - {strRetVal.ErrorMessage}");
            }
            device.VendName = strRetVal.ReturnValue;

            // ProdType
            fieldName = "ProdType";
            MyResult<ushort> prodTypeRetVal = EdsConvert.ToEdsUint(_edsIni.ReadString(section, fieldName, string.Empty), 0, 65535);
            if (!prodTypeRetVal.Result)
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - {prodTypeRetVal.ErrorMessage}");
            }
            device.ProdType = prodTypeRetVal.ReturnValue;

            // ProdTypeStr
            fieldName = "ProdTypeStr";
            strRetVal = EdsConvert.ToEdsString(_edsIni.ReadString(section, fieldName, string.Empty));
            if (!strRetVal.Result)
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - {strRetVal.ErrorMessage}");
            }
            device.ProdTypeStr = strRetVal.ReturnValue;

            // ProdCode
            fieldName = "ProdCode";
            MyResult<ushort> prodCodeRetVal = EdsConvert.ToEdsUint(_edsIni.ReadString(section, fieldName, string.Empty), 0, 65535);
            if (!prodCodeRetVal.Result)
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - {prodCodeRetVal.ErrorMessage}");
            }
            device.ProdCode = prodCodeRetVal.ReturnValue;

            // ProdName
            fieldName = "ProdName";
            strValue = _edsIni.ReadString(section, fieldName, string.Empty);
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - This required field is empty.");
            }

            strRetVal = EdsConvert.ToEdsString(strValue);
            if (!strRetVal.Result)
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - {strRetVal.ErrorMessage}");
            }
            device.ProdName = strRetVal.ReturnValue;

            // MajRev
            fieldName = "MajRev";
            // MajRev is limited to 1..127 and MinRev to 1..255, and both are stored as bytes.
            MyResult<byte> majorRevRetVal = EdsConvert.ToEdsUsint(_edsIni.ReadString(section, fieldName, string.Empty), 1, 127);
            if (!majorRevRetVal.Result)
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - {majorRevRetVal.ErrorMessage}");
            }
            device.MajRev = majorRevRetVal.ReturnValue;

            // MinRev
            fieldName = "MinRev";
            MyResult<byte> minorRevRetVal = EdsConvert.ToEdsUsint(_edsIni.ReadString(section, fieldName, string.Empty), 1, 255);
            if (!minorRevRetVal.Result)
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - {minorRevRetVal.ErrorMessage}");
            }
            device.MinRev = minorRevRetVal.ReturnValue;

            // Catalog
            fieldName = "Catalog";
            // Catalog is optional, and the property stays unset when the entry is blank.
            strValue = _edsIni.ReadString(section, fieldName, string.Empty);
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                strRetVal = EdsConvert.ToEdsString(strValue);
                if (!strRetVal.Result)
                {
                    return MyResult<Device>.Failure($"[{section}] - {fieldName} - {strRetVal.ErrorMessage}");
                }
                device.Catalog = strRetVal.ReturnValue;
            }

            // IconContents and Icon
            bool isExistIconContents = false;
            fieldName = "IconContents";
            strValue = _edsIni.ReadString(section, fieldName, string.Empty);
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                // All double quotes are removed before the emptiness check. A value made only of
                // quotes is non-blank on read but blank after stripping, and therefore fails. The
                // stripped text is what GetBasic Base64-decodes.
                strValue = strValue.Replace("\"", string.Empty);
                if (string.IsNullOrWhiteSpace(strValue))
                {
                    return MyResult<Device>.Failure($"[{section}] - {fieldName} - Field value is empty.");
                }

                device.IconContents = strValue;
                isExistIconContents = true;
            }

            fieldName = "Icon";
            strValue = _edsIni.ReadString(section, fieldName, string.Empty);
            // Icon becomes required once IconContents is present. Without IconContents, Icon is
            // optional and validated only when given.
            if (isExistIconContents && string.IsNullOrWhiteSpace(strValue))
            {
                return MyResult<Device>.Failure($"[{section}] - {fieldName} - This required field is empty.");
            }
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                strRetVal = EdsConvert.ToEdsString(strValue);
                if (!strRetVal.Result)
                {
                    return MyResult<Device>.Failure($"[{section}] - {fieldName} - {strRetVal.ErrorMessage}");
                }
                device.Icon = strRetVal.ReturnValue;
            }

            // ExcludeFromAdapterRackConnection
            fieldName = "ExcludeFromAdapterRackConnection";
            // ExcludeFromAdapterRackConnection is optional and is validated as Yes/No only when
            // present.
            strValue = _edsIni.ReadString(section, fieldName, string.Empty);
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                MyResult<bool> boolRetVal = EdsConvert.ToEdsYesNo(strValue);
                if (!boolRetVal.Result)
                {
                    return MyResult<Device>.Failure($"[{section}] - {fieldName} - {boolRetVal.ErrorMessage}");
                }
                device.ExcludeFromAdapterRackConnection = boolRetVal.ReturnValue;
            }

            // DeviceStatusAssembly
            fieldName = "DeviceStatusAssembly";
            // A missing entry reads as -1. Only positive values are stored, so a value of 0, a
            // negative value or a missing entry leaves DeviceStatusAssembly unset;
            // DeviceStatusAssembly2 below follows the same rule.
            int key = _edsIni.ReadInteger(section, fieldName, -1);
            if (key > 0)
            {
                device.DeviceStatusAssembly = (uint)key;
            }

            // DeviceStatusAssembly2
            fieldName = "DeviceStatusAssembly2";
            int key2 = _edsIni.ReadInteger(section, fieldName, -1);
            if (key2 > 0)
            {
                device.DeviceStatusAssembly2 = (uint)key2;
            }

            return MyResult<Device>.OK(device);
        }

        static MyResult<IBasic> GetBasic(IDevice device)
        {
            Basic basic = new Basic();

            // Copies only the five identity fields of the parsed Device into an EdsDevice.
            EdsDevice edsDevice = new EdsDevice()
            {
                VendCode = device.VendCode,
                ProdType = device.ProdType,
                ProdCode = device.ProdCode,
                MajRev = device.MajRev,
                MinRev = device.MinRev
            };
            basic.Device = edsDevice;

            string fileNameWithoutExt = string.Empty, iconPath = string.Empty;
            // The Unknown resource is the default icon whenever no lookup below succeeds.
            Image icon = SolsaVel.Common.Utility.Properties.Resources.Unknown;
            // For the program's own vendor code, the embedded IconContents is ignored. The icon
            // comes from .ico files in a ProdIcon folder beside the EDS file, using the same
            // three-step search as GetProductNetworkIcon: exact name, then the 16-character
            // prefix, then the 12-character prefix.
            if(device.VendCode == OBLEDEX_EDS_VENDOR_CODE)
            {
                string prodIconFolder = Path.Combine(Path.GetDirectoryName(_filePath), "ProdIcon");
                fileNameWithoutExt = Path.GetFileNameWithoutExtension(_filePath);
                iconPath = Path.Combine(prodIconFolder, $"{fileNameWithoutExt}.ico");

                if (File.Exists(iconPath))
                {
                    icon = ImageExtension.GetImage(iconPath);
                }
                else if(fileNameWithoutExt.Length == 20 && Directory.Exists(prodIconFolder))
                {
                    string s16 = fileNameWithoutExt.Substring(0, 16);
                    string s12 = fileNameWithoutExt.Substring(0, 12);

                    string[] fileInS16Files = Directory.GetFiles(prodIconFolder, $"{s16}*.ico");
                    if (fileInS16Files.Any())
                    {
                        icon = ImageExtension.GetImage(fileInS16Files.First());
                    }
                    else
                    {
                        string[] fileInS12Files = Directory.GetFiles(prodIconFolder, $"{s12}*.ico");
                        if (fileInS12Files.Any())
                        {
                            icon = ImageExtension.GetImage(fileInS12Files.First());
                        }
                    }
                }
            }
            else
            {
                // Other vendors decode IconContents as Base64. Invalid Base64, or bytes that
                // ImageExtension.GetImage cannot read, fall back to Unknown through the catch.
                // Blank contents leave Unknown as well.
                if (!string.IsNullOrWhiteSpace(device.IconContents))
                {
                    try
                    {
                        icon = ImageExtension.GetImage(Convert.FromBase64String(device.IconContents));
                    }
                    catch
                    {
                        icon = SolsaVel.Common.Utility.Properties.Resources.Unknown;
                    }
                }
            }

            basic.DeviceIcon = icon;

            #region GetProductNetworkIcon
            // The network icon search is handed the EDS file's folder and its name without
            // extension, so it applies the same own-vendor rule using png files.
            basic.NetworkIcon = GetProductNetworkIcon(device.VendCode, Path.GetDirectoryName(_filePath), Path.GetFileNameWithoutExtension(_filePath));
            #endregion

            // Every path that completes returns success, so the failure check on this result in
            // GetEdsInfo is reached only through an exception.
            return MyResult<IBasic>.OK(basic);
        }
    }
}
