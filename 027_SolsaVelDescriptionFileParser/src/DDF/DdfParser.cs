/*
 * Reads a protected device description file, restores its XML, and turns each firmware version it
 * declares into device information. The public entry points check that the file exists, decode and
 * parse it, and require the Product and Parameter sections, plus UserDefine unless the AMBD switch
 * is on. They then confirm that the OrigVersion firmware tags agree and gather every distinct
 * FWVer value across the sections. Each version is built into a DdfInfo or a Parameter, and a
 * failure for any one version fails the whole call. Two static switches, set beforehand through
 * UseLegacyDdf and SetForAmbd, change for every later call which sections are checked and how
 * user-defined data is read.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.Define.Enum;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Text;

using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;

namespace SolsaVel.DescriptionFile.Parser.DDF
{
    public static partial class DdfParser
    {
        #region 公開方法

        /// <summary>
        /// 告知使用IspSoft3.09之前的DDF
        /// </summary>
        /// <param name="isLegacyDdf">string</param>
        public static void UseLegacyDdf(bool isLegacyDdf)
        {
            // The flag is static, so it affects every later parse in the process until it is set
            // again. When true, the UserDefine PLC section is left out of the version checks, and
            // GetDdfInfo reads only its ParamRW block instead of calling GetDdfUserDefine.
            _isLegacyDdf = isLegacyDdf;
        }


        /// <summary>
        /// For AMBD product only.
        /// </summary>
        /// <param name="isForAmbd"></param>
        public static void SetForAmbd(bool isForAmbd)
        {
            // The flag is static and shared by all later calls. When true, GetDdfInfoList accepts
            // a file with no UserDefine element instead of failing.
            _isForAmbd = isForAmbd;
        }
        /// <summary>
        /// 取得DDF檔的DdfInfo( ddf裡的各操作元件有-Product -Basic -Parameter -UserDefine)
        /// ex: GetDdfInfoList : Product(IProduct) -> Basic(IBasic) -> Parameter(IParameter) -> UserDefine (IUserDefine)
        /// DdfInfo的資料集合 (均為List)
        /// </summary>
        /// <param name="filePath">string</param>
        /// <param name="cpuMode">bool</param>
        /// <returns>MyResult<IReadOnlyList<IDdfInfo>></returns>
        public static MyResult<IReadOnlyList<IDdfInfo>> GetDdfInfoList(string filePath, bool cpuMode = true)
        {
            // Passing true for both include flags loads the simulation and network icons and the
            // parameter lists for every version.
            return GetDdfInfoList(filePath, cpuMode, true, true);

        }

        /// <summary>
        /// 取得DDF檔的UserDefine(該ddf檔中有yDefind 為-PLC -VFD)
        /// ex: GetDdfUserDefineList : Product(IProduct) -> Basic(IBasic) -> Parameter(IParameter) -> UserDefine (IUserDefine)
        /// </summary>
        /// <param name="filePath">string</param>
        /// <param name="cpuMode">bool</param>
        /// <returns>((IEnumerable IDdfInfo))</returns>
        public static MyResult<IReadOnlyList<IDdfInfo>> GetDdfUserDefineList(string filePath, bool cpuMode = true)
        {
            // Passing false for both include flags skips icon loading and parameter parsing, so
            // each returned DdfInfo has null icons and a null Parameter, and the user-defined data
            // is built without a parameter list.
            return GetDdfInfoList(filePath, cpuMode, false, false);
        }

        /// <summary>
        /// 取得ISPDeviceData的路徑
        /// </summary>
        /// <param name="ispPath"></param>
        /// <returns></returns>
        public static bool GetIspDeviceDataPath(out string ispPath)
        {
            // The out value starts empty so that callers see an empty string when the lookup fails
            // early.
            ispPath = string.Empty;
            // The first key is read through the registry's default view for this process.
            const string subkey32 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\APP Paths\ISPDeviceData";
            // The second key is the Wow6432Node mirror, tried only when the first lookup is null
            // or blank.
            const string subkey64 = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\APP Paths\ISPDeviceData";
            const string valueName = "Path";

            try
            {
                // Registry.GetValue returns null when the key or the value is absent, since null
                // is passed as the default.
                ispPath = (string)Microsoft.Win32.Registry.GetValue(subkey32, valueName, null);
                ispPath = ispPath?.Trim();

                if (string.IsNullOrWhiteSpace(ispPath))
                {
                    // The value from this second view is trimmed on the next line, just like the
                    // first.
                    ispPath = (string)Microsoft.Win32.Registry.GetValue(subkey64, valueName, null);
                }
                // If neither lookup produced a string, this line throws, and the catch turns that
                // into a false result.
                ispPath = ispPath.Trim();
                if (string.IsNullOrWhiteSpace(ispPath))
                {
                    // A value made only of whitespace counts as not found.
                    return false;
                }
                return true;
            }
            catch
            {
                // Any exception, such as a denied registry read or a value that is not a string,
                // reports failure while ispPath keeps whatever it last held.
                return false;
            }
        }

        /// <summary>
        /// 取得DDF檔的DdfInfo( ddf裡的各操作元件有-Product -Basic -Parameter -UserDefine)
        /// ex: GetDdfInfoList : Product(IProduct) -> Basic(IBasic) -> Parameter(IParameter) -> UserDefine (IUserDefine)
        /// DdfInfo的資料集合 (均為List)
        /// </summary>
        /// <param name="filePath">string</param>
        /// <param name="cpuMode">bool</param>
        /// <returns>MyResult<IReadOnlyList<IDdfInfo>></returns>
        public static MyResult<IReadOnlyList<IDdfInfo>> GetVfdDdfInfoList(string filePath, bool cpuMode = true)
        {
            return MyResult<IReadOnlyList<IDdfInfo>>.OK(null);
        }

        /// <summary>
        /// GetDdfParameter(Version: ver/ Parameter: IParameter)
        /// </summary>
        /// <param name="filePath">string</param>
        /// <param name="cpuMode">bool</param>
        /// <returns>MyResult<IReadOnlyDictionary<string, IParameter>></returns>
        public static MyResult<IReadOnlyDictionary<string, IParameter>> GetDdfParameter(string filePath, bool cpuMode)
        {
            // The bare file name is used as the prefix of every failure message.
            string fileName = Path.GetFileName(filePath);

            if(!File.Exists(filePath))

                return MyResult<IReadOnlyDictionary<string, IParameter>>.Failure(fileName + " is invalid.");
            

            bool doDecoding = true;
            // Decoding is always requested here, and a null result from GetXElement is reported
            // below as a file mismatch.
            var xmlElement = GetXElement(filePath, doDecoding);

            if (xmlElement == null)
            {
                fileName = fileName + " (" + Message.FileNotMatch + ")";
                return MyResult<IReadOnlyDictionary<string, IParameter>>.Failure(fileName);
            }

            var xmlElementProduct = xmlElement.Element(TAG_PRODUCT);
            if (xmlElementProduct == null)
            {
                fileName = fileName + " ([" + TAG_PRODUCT + "] is mandatory.)";
                return MyResult<IReadOnlyDictionary<string, IParameter>>.Failure(fileName);
            }

            var xmlElementParameter = xmlElement.Element(TAG_PARAMETER);
            if (xmlElementParameter == null)
            {
                fileName = fileName + " ([" + TAG_PARAMETER + "] is mandatory.)";
                return MyResult<IReadOnlyDictionary<string, IParameter>>.Failure(fileName);
            }

            XElement xmlElementUserDefinePlc = null;
            // Here the PLC child is taken from the Parameter element, so the version checks below
            // look at Product, Parameter and that child.
            var tmpXmlPlc = xmlElementParameter.Element("PLC");
            if (tmpXmlPlc != null)
            {
                xmlElementUserDefinePlc = tmpXmlPlc;
            }

            // Fails unless the OrigVersion FWVer values agree, and yields the Product one for use
            // as the base version.
            MyResult<string> getorigVersion = CheckOrigVersion(xmlElementProduct, xmlElementParameter, xmlElementUserDefinePlc);
            if (!getorigVersion.Result)
            {
                fileName = fileName + " (" + getorigVersion.ErrorMessage + ")";
                return MyResult<IReadOnlyDictionary<string, IParameter>>.Failure(fileName);
            }

            string origVersion = getorigVersion.ReturnValue;

            //抓取加密檔內有多少版本資訊
            MyResult<IEnumerable<string>> getList = GetAllVersionInDdf(xmlElementProduct, xmlElementParameter, xmlElementUserDefinePlc);
            // A child element with no FWVer attribute stops the call here.
            if (!getList.Result)
            {
                fileName = fileName + " (" + getList.ErrorMessage + ")";
                return MyResult<IReadOnlyDictionary<string, IParameter>>.Failure(fileName);
            }

            IEnumerable<string> getAllVersions = getList.ReturnValue;

            // Keys are the distinct version strings, so Add cannot meet a duplicate key.
            var getList_dict = new Dictionary<string, IParameter>();
            foreach (string version_ in getAllVersions)
            {
                // This calls the per-version overload, which parses the Parameter element for one
                // firmware version against the base version.
                var getResult = GetDdfParameter(version_, origVersion, xmlElementParameter);
                if (!getResult.Result)
                {
                    // A failure for any single version discards the results already gathered.
                    return MyResult<IReadOnlyDictionary<string, IParameter>>.Failure(getResult.ErrorMessage);
                }
                getList_dict.Add(version_, getResult.ReturnValue);
            }

            return MyResult<IReadOnlyDictionary<string, IParameter>>.OK(getList_dict);
        }

        #endregion 公開方法

        #region 內部方法

        /// <summary>
        /// Shared worker for the public list methods. It decodes the file, validates its sections,
        /// and builds one DdfInfo per declared version, with includeImage and includeParameter
        /// deciding whether icons and parameter lists are loaded.
        /// </summary>
        internal static MyResult<IReadOnlyList<IDdfInfo>> GetDdfInfoList(string filePath, bool cpuMode, bool includeImage, bool includeParameter)
        {
            // Counts the characters 'I', 'a' and 'n' in the text; that count is where ReadFile
            // expects to find the embedded length marker. For example, "QIa3nZ" holds one of each,
            // so the count is 3.
            int GetCheckSum(string protectedXmlContent)
            {
                int n = 0;
                for (int i = 0; i < protectedXmlContent.Length; i++)
                {
                    if ((protectedXmlContent[i] == 'I') || (protectedXmlContent[i] == 'a') || (protectedXmlContent[i] == 'n'))
                    {
                        n++;
                    }
                }

                return n;
            }

            string fileName = Path.GetFileName(filePath);
            if (!File.Exists(filePath))
            {
                return MyResult<IReadOnlyList<IDdfInfo>>.Failure(fileName + " is invalid.");
            }

            // The flag is captured by the local ReadFile; it is always true here, so the throw in
            // ReadFile is not reached.
            bool doDecoding = true;

            // Returns null both when ReadFile yields an empty string and when the decoded text is
            // not well-formed XML, so callers see a single failure case.
            XElement GetXElement()
            {
                string xmlContent = ReadFile();
                if (xmlContent.Equals(string.Empty))
                {
                    return null;
                }

                try
                {
                    XElement xmlElement = XElement.Parse(xmlContent);
                    if (xmlElement == null)
                    {
                        return null;
                    }

                    return xmlElement;
                }
                catch (Exception)
                {
                    return null;
                }
            }

            // Decodes the file body. The first line is a format header, and the rest is Base64
            // text with a decimal length marker inserted at the checksum position. The marker is
            // cut out and the remaining text is decoded as UTF-8.
            string ReadFile()
            {
                string xmlContent = string.Empty;


                // The file is checked again because the read happens after the outer existence
                // check.
                if (!File.Exists(filePath))
                {
                    return xmlContent;
                }
                try
                {
                    // When decoding is off, the throw is caught below and the read yields an empty
                    // string, so the file is treated as not matching.
                    if (!doDecoding)
                    {
                        throw new InvalidOperationException();
                    }

                    string fileContent;
                    using (StreamReader sr = new StreamReader(filePath))
                    {
                        // ReadLine consumes only the header line, so fileContent starts at the
                        // second line.
                        string versionStr = sr.ReadLine();
                        fileContent = sr.ReadToEnd();

                        // 確認版本
                        if (versionStr != "0.6")
                        {
                            // A header other than the expected format string is logged as an
                            // error, and the file is rejected.
                            Common.Logger.Log.Write(Define.Enum.Level.Error, "File : " + Path.GetFileName(filePath) + " version is wrong.");
                            return string.Empty;
                        }

                        int length;
                        // The marker digits are not among the counted characters, so inserting
                        // them does not change the count.
                        length = GetCheckSum(fileContent);

                        // Worked example: for "QIa3nZ" the length is 3, so beforeStr is "QIa",
                        // strLength is "3" and afterStr is "nZ". Rejoined, this gives "QIanZ".
                        string beforeStr = fileContent.Substring(0, length);
                        // The marker's width equals the number of digits in the length, so a count
                        // of 12 reads two characters.
                        string strLength = fileContent.Substring(length, length.ToString().Length);
                        string afterStr = fileContent.Substring(length + length.ToString().Length);

                        // If the text at that position does not spell the count, the file is
                        // treated as damaged and rejected.
                        if (strLength == length.ToString())
                        {
                            fileContent = beforeStr + afterStr;
                        }
                        else
                        {
                            return string.Empty;
                        }
                    }

                    // Convert.FromBase64String skips whitespace such as trailing line breaks, and
                    // throws on invalid text, which the catch turns into an empty result.
                    byte[] xmlStream = Convert.FromBase64String(fileContent);
                    xmlContent = Encoding.UTF8.GetString(xmlStream);

                    return xmlContent;
                }
                catch
                {
                    // Substring throws when the body is shorter than the checksum position needs,
                    // and that case ends here as an empty result too.
                    return string.Empty;
                }
            }

            XElement xmlElement = GetXElement();
            if (xmlElement == null)
            {
                fileName = fileName + " (" + Message.FileNotMatch + ")";
                return MyResult<IReadOnlyList<IDdfInfo>>.Failure(fileName);
            }

            var xmlElementProduct = xmlElement.Element(TAG_PRODUCT);
            if (xmlElementProduct == null)
            {
                fileName = fileName + " ([" + TAG_PRODUCT + "] is mandatory.)";
                return MyResult<IReadOnlyList<IDdfInfo>>.Failure(fileName);
            }

            var xmlElementParameter = xmlElement.Element(TAG_PARAMETER);
            if (xmlElementParameter == null)
            {
                fileName = fileName + " ([" + TAG_PARAMETER + "] is mandatory.)";
                return MyResult<IReadOnlyList<IDdfInfo>>.Failure(fileName);
            }

            var xmlElementUserDefine = xmlElement.Element(TAG_USERDEFINE);
            // UserDefine may be missing only when the AMBD switch is on; then the PLC and VFD
            // elements below stay null.
            if ((xmlElementUserDefine == null) && (_isForAmbd == false))
            {
                fileName = fileName + " ([" + TAG_USERDEFINE + "] is mandatory.)";
                return MyResult<IReadOnlyList<IDdfInfo>>.Failure(fileName);
            }

            XElement xmlElementUserDefinePlc = null;
            if (xmlElementUserDefine != null)
            {
                var tmpXmlPlc = xmlElementUserDefine.Element("PLC");
                if (tmpXmlPlc != null)
                {
                    xmlElementUserDefinePlc = tmpXmlPlc;
                }
            }

            XElement xmlElementUserDefineVfd = null;
            if (xmlElementUserDefine != null)
            {
                var tmpXmlVfd = xmlElementUserDefine.Element("VFD");
                if (tmpXmlVfd != null)
                {
                    xmlElementUserDefineVfd = tmpXmlVfd;
                }
            }

            // The PLC child from UserDefine joins the OrigVersion agreement check unless the
            // legacy switch is on.
            MyResult<string> getorigVersion = CheckOrigVersion(xmlElementProduct, xmlElementParameter, xmlElementUserDefinePlc);
            if (!getorigVersion.Result)
            {
                fileName = fileName + " (" + getorigVersion.ErrorMessage + ")";
                return MyResult<IReadOnlyList<IDdfInfo>>.Failure(fileName);
            }

            string origVersion = getorigVersion.ReturnValue;

            //抓取加密檔內有多少版本資訊
            MyResult<IEnumerable<string>> getList = GetAllVersionInDdf(xmlElementProduct, xmlElementParameter, xmlElementUserDefinePlc);
            if (!getList.Result)
            {
                fileName = fileName + " (" + getList.ErrorMessage + ")";
                return MyResult<IReadOnlyList<IDdfInfo>>.Failure(fileName);
            }

            // The versions come sorted as text, so the returned list keeps that order.
            IEnumerable<string> getAllVersions = getList.ReturnValue;

            var getList_dict = new List<DdfInfo>();
            foreach (string version_ in getAllVersions)
            {
                // Each version gets its own DdfInfo bound to the same file path, so entries share
                // no mutable state.
                DdfInfo ddfInfo = new DdfInfo(filePath);
                // The same parsed XML elements are reused for every version; only the version
                // string and the include flags steer what is extracted.
                MyResult<DdfInfo> getResult = GetDdfInfo(version_, filePath, origVersion, ddfInfo, cpuMode, includeImage, includeParameter, xmlElementProduct, xmlElementParameter, xmlElementUserDefinePlc, xmlElementUserDefineVfd);
                if (!getResult.Result)
                {
                    // The error from the failing version is wrapped with the file name, and the
                    // entries already built are dropped.
                    fileName = fileName + " (" + getResult.ErrorMessage + ")";
                    return MyResult<IReadOnlyList<IDdfInfo>>.Failure(fileName);
                }
                getList_dict.Add(getResult.ReturnValue);
            }

            return MyResult<IReadOnlyList<IDdfInfo>>.OK(getList_dict);
        }


        /// <summary>
        /// Requires an OrigVersion child with an FWVer attribute in Product and in Parameter, and
        /// requires both values to match exactly as strings. When a PLC element is passed and the
        /// legacy switch is off, its OrigVersion must match as well. The Product value is returned
        /// as the base version.
        /// </summary>
        private static MyResult<string> CheckOrigVersion(XElement xmlElementProduct, XElement xmlElementParameter, XElement xmlElementUserDefinePlc)
        {
            XElement xmlElementOrigVersion = xmlElementProduct.Element("OrigVersion");
            if (xmlElementOrigVersion == null)
            {
                return MyResult<string>.Failure("[" + TAG_PRODUCT + "] -> [OrigVersion] is mandatory.");
            }

            XAttribute xAttribute = xmlElementOrigVersion.Attribute("FWVer");
            if (xAttribute == null)
            {
                return MyResult<string>.Failure("[" + TAG_PRODUCT + "] -> [OrigVersion] -> \"FWVer\" is mandatory.");
            }

            string nominalFWVer = xAttribute.Value;

            xmlElementOrigVersion = xmlElementParameter.Element("OrigVersion");
            if (xmlElementOrigVersion == null)
            {
                return MyResult<string>.Failure("[" + TAG_PARAMETER + "] -> [OrigVersion] is mandatory.");
            }

            xAttribute = xmlElementOrigVersion.Attribute("FWVer");
            if (xAttribute == null)
            {
                return MyResult<string>.Failure("[" + TAG_PARAMETER + "] -> [OrigVersion] -> \"FWVer\" is mandatory.");
            }

            // The comparison is ordinal and case-sensitive, so "1.0" and "1.00" count as
            // inconsistent.
            if (!nominalFWVer.Equals(xAttribute.Value))
            {
                return MyResult<string>.Failure("version inconsistency.");
            }


            // In legacy mode, or when no PLC element is passed, the third check is skipped and the
            // two-way match is enough.
            if (xmlElementUserDefinePlc != null && _isLegacyDdf == false)
            {
                xmlElementOrigVersion = xmlElementUserDefinePlc.Element("OrigVersion");
                if (xmlElementOrigVersion == null)
                {
                    return MyResult<string>.Failure("[" + TAG_USERDEFINE + "] -> [PLC] -> [OrigVersion] is mandatory.");
                }

                xAttribute = xmlElementOrigVersion.Attribute("FWVer");
                if (xAttribute == null)
                {
                    return MyResult<string>.Failure("[" + TAG_USERDEFINE + "] -> [PLC] -> [OrigVersion]  -> \"FWVer\" is mandatory.");
                }

                if (!nominalFWVer.Equals(xAttribute.Value))
                {
                    return MyResult<string>.Failure("version inconsistency.");
                }
            }

            return MyResult<string>.OK(nominalFWVer);
        }

        /// <summary>
        /// 抓取加密檔內所有有幾個版本
        /// </summary>
        /// <param name="xmlElementProduct"></param>
        /// <param name="xmlElementParameter"></param>
        /// <param name="xmlElementUserDefinePlc"></param>
        /// <returns></returns>
        private static MyResult<IEnumerable<string>> GetAllVersionInDdf(XElement xmlElementProduct, XElement xmlElementParameter, XElement xmlElementUserDefinePlc)
        {

            //先去取Version
            List<string> getList = new List<string>();

            // Product
            foreach (XElement xmlElementProductVersion in xmlElementProduct.Elements())
            {
                // Every direct child must carry FWVer, including the OrigVersion child, so the
                // base version always appears in the list.
                XAttribute xAttributeVersion_ = xmlElementProductVersion.Attribute("FWVer");
                if (xAttributeVersion_ == null)
                {
                    return MyResult<IEnumerable<string>>.Failure(string.Format("[{0}]-> [{1}] -> \"FWVer\" is mandatory.", TAG_PRODUCT, xmlElementProductVersion.Name));
                }
                getList.Add(xAttributeVersion_.Value);
            }

            // Parameter
            foreach (XElement xmlElementParameterVersion in xmlElementParameter.Elements())
            {
                XAttribute xAttributeVersion_ = xmlElementParameterVersion.Attribute("FWVer");
                if (xAttributeVersion_ == null)
                {
                    return MyResult<IEnumerable<string>>.Failure(string.Format("[{0}] -> [{1}] -> \"FWVer\" is mandatory.", TAG_PARAMETER, xmlElementParameterVersion.Name));
                }
                getList.Add(xAttributeVersion_.Value);
            }

            // UserDefine
            if (xmlElementUserDefinePlc != null && _isLegacyDdf == false)
            {
                // The PLC section adds its versions only under the same condition that
                // CheckOrigVersion uses to check it.
                foreach (XElement xmlElementUserDfineVersion in xmlElementUserDefinePlc.Elements())
                {
                    XAttribute xAttributeVersion_ = xmlElementUserDfineVersion.Attribute("FWVer");
                    if (xAttributeVersion_ == null)
                    {
                        return MyResult<IEnumerable<string>>.Failure(string.Format("[{0}] -> [{1}] -> \"FWVer\" is mandatory.", TAG_USERDEFINE, xmlElementUserDfineVersion.Name));
                    }
                    getList.Add(xAttributeVersion_.Value);
                }
            }

            // Duplicates across sections collapse to one entry, and the sort is by string rather
            // than by number, so "1.10" comes before "1.9".
            getList = getList.Distinct().OrderBy(x => x).ToList();

            return MyResult<IEnumerable<string>>.OK(getList);
        }


        /// <summary>
        /// Builds one DdfInfo for a single firmware version in these steps: product data, then
        /// Basic with device and icons, then parameters if requested, then user-defined data. The
        /// results are stored into the passed ddfInfo only after every step succeeds.
        /// </summary>
        private static MyResult<DdfInfo> GetDdfInfo(string version, string filePath, string origVersion, DdfInfo ddfInfo, bool cpuFirst, bool includeImage, bool includeParameter, XElement xmlElementProduct, XElement xmlElementParameter, XElement xmlElementUserDefinePlc, XElement xmlElementUserDefineVfd)
        {
            var getResult = GetDdfProduct(version, cpuFirst, origVersion, xmlElementProduct);
            if (!getResult.Result)
            {
                return MyResult<DdfInfo>.Failure(getResult.ErrorMessage);
            }

            // The product's class and code feed both the device identity below and the file name
            // check for PLC products.
            var ddfProduct = getResult.ReturnValue;

            // Basic

            DdfDevice ddfDevice = new DdfDevice
            {
                ProdClass = ddfProduct.ProductInformation.ProdClass,
                ProdCode = ddfProduct.ProductInformation.ProdCode,
            };

            Basic ddfBasic = new Basic
            {
                Device = ddfDevice,
                FWVer = version,
            };

            // Only PLC-class products must have a file name matching their class and code; other
            // classes skip this check.
            if (ddfProduct.ProductInformation.ProdClass.Equals("PLC", StringComparison.OrdinalIgnoreCase))
            {
                string fileName = Path.GetFileNameWithoutExtension(ddfInfo.FilePath);
                // Example: class "PLC" with code "0x12AB" gives "000112AB", so the file must be
                // named 000112AB with any extension, compared without regard to case.
                string fileName2 = GenerateValidFileName(ddfProduct.ProductInformation.ProdClass, ddfProduct.ProductInformation.ProdCode);
                if (!string.Equals(fileName, fileName2, StringComparison.OrdinalIgnoreCase))
                {
                    // The message shows the expected name together with the file's actual
                    // extension.
                    return MyResult<DdfInfo>.Failure(string.Format(Message.InvalidFileName, fileName2 + Path.GetExtension(ddfInfo.FilePath)));
                }
            }

            if (includeImage)
            {
                string iconFileName = Path.GetFileNameWithoutExtension(ddfInfo.FilePath);
                // Icon loading goes through this shared static folder path, so it must be set
                // before each LoadIcon call; a parse of another file replaces it.
                _iconFolderPath = Path.GetDirectoryName(ddfInfo.FilePath);

                // 開啟檔案資料(模擬頁面 Icon)
                ddfBasic.SimulateIcon = LoadIcon("ProdSimIcon", iconFileName);
                // The simulation icon has already been loaded with the plain name, so the suffix
                // added here changes only the network icon.
                if ((ddfProduct.ProductInformation.ProdType == "AH10EMC-5A") ||
                (ddfProduct.ProductInformation.ProdType == "AH20EMC-5A") ||
                (ddfProduct.ProductInformation.ProdType == "AH08EMC-5A"))
                {
                //更新圖檔, 依據AH10/20EMC-5A 有不同新圖檔
                    if (ddfProduct.ProductInformation.ProdFuncName == DetailModuleType.IO_12Din_4Door_Ext)
                    {
                        // For these product types, a module whose function is IO_12Din_4Door_Ext
                        // gets its network icon from a file name ending in an underscore and the
                        // function's primary keyword.
                        iconFileName = iconFileName + "_" + ddfProduct.ProductInformation.ProdFuncName.GetPrimaryKeyword();
                    }
                }
                // 開啟檔案資料(模擬頁面 Icon)
                ddfBasic.NetworkIcon = LoadIcon("ProdNetIcon", iconFileName);

            }
            else
            {
                // Without images, both icons are set to null explicitly.
                ddfBasic.SimulateIcon = null;
                ddfBasic.NetworkIcon = null;
            }

            // GetDdfParameter
            IEnumerable<IParameterInfo> getList;
            Parameter ddfParameter;
            // The parameter list gathered here is passed on so that user-defined entries can be
            // tied to parameters; without it, null is passed and includeParameter tells the callee
            // so.
            if (includeParameter)
            {
                var getDdfParameter = GetDdfParameter(version, origVersion, xmlElementParameter);
                if (!getDdfParameter.Result)
                {
                    return MyResult<DdfInfo>.Failure(getDdfParameter.ErrorMessage);
                }

                ddfParameter = getDdfParameter.ReturnValue;
                getList = ddfParameter.ParameterList;
            }
            else
            {
                ddfParameter = null;
                getList = null;
            }

            // Userdefine
            if (_isLegacyDdf == false)
            {
                // Outside legacy mode, any failure building the user-defined data fails this
                // version.
                MyResult<UserDefine> getUserDinfe = GetDdfUserDefine(version, getList, ddfProduct.ProductInformation.ProdSeries, ddfProduct.ProductInformation.ProdFuncName, includeParameter,
                                                                     xmlElementUserDefinePlc, xmlElementUserDefineVfd);
                if (!getUserDinfe.Result)
                {
                    return MyResult<DdfInfo>.Failure(getUserDinfe.ErrorMessage);
                }

                UserDefine ddfUserDefine = getUserDinfe.ReturnValue;

                ddfInfo.UserDefine = ddfUserDefine;
            }
            else
            {
                // for legacy DDF
                var ddfUserDefinePlc = xmlElementUserDefinePlc;
                // Legacy mode reads only the ParamRW block of the PLC section and ignores the rest
                // of UserDefine.
                if (ddfUserDefinePlc != null)
                {
                    var paramRW = ddfUserDefinePlc.Elements().FirstOrDefault(x => x.Name == "ParamRW");
                    if (paramRW != null)
                    {
                        var childs = paramRW.Elements();
                        if (childs.Any())
                        {
                            // The first ParamRW child whose FWVer DetailModuleInfo.Checkversion
                            // accepts for the requested version is used.
                            var target = childs.FirstOrDefault(x => DetailModuleInfo.Checkversion(version, x.Attribute("FWVer").Value));

                            if (target == null)
                            {
                                // Only version entries that have child elements are candidates for
                                // the fallback.
                                var targetVersionList = childs.Where(x => x.Elements().Any()).Select(x => x.Attribute("FWVer").Value).ToList();
                                // The fallback starts from the first candidate, so a version below
                                // every entry still resolves to that first entry.
                                string maxVersion = targetVersionList.ToList().First();
                                // This walk keeps the last entry before the first one equal to the
                                // version or ranked above it by CompareVersion, so the entries are
                                // read in document order. Example: entries "1.00", "1.20", "2.00"
                                // and version "1.50" give "1.20".
                                foreach (string targetVersion in targetVersionList.ToList())
                                {
                                    if (targetVersion == version)
                                        break;
                                    if (CompareVersion(targetVersion, version) > 0)
                                        break;
                                    maxVersion = targetVersion;
                                }

                                // Only this local copy of the version changes; Basic was already
                                // built with the requested version.
                                version = maxVersion;
                                target = childs.FirstOrDefault(x => DetailModuleInfo.Checkversion(version, x.Attribute("FWVer").Value));
                            }

                            if (target != null)
                            {
                                Structure.PLC plc = new Structure.PLC();
                                // The PLC data is attached only when the ParamRW list builds; a
                                // failure here is dropped silently and does not fail the version.
                                var getListAll = GetDdfUserDefineParamRW(target.Elements(), ddfParameter?.ParameterList, includeParameter);
                                if (getListAll.Result)
                                {
                                    plc.ParamRWList = getListAll.ReturnValue;
                                    ddfInfo.UserDefine.PLC = plc;
                                }

                            }
                        }
                    }
                }
            }

            // These three parts are assigned only after every step has passed, so a failed version
            // leaves them unset.
            ddfInfo.Product = ddfProduct;
            ddfInfo.Basic = ddfBasic;
            ddfInfo.Parameter = ddfParameter;

            return MyResult<DdfInfo>.OK(ddfInfo);
        }

        /// <summary>
        /// Builds the expected file name: a four-character prefix picked from the product class,
        /// followed by the product code with every "0x" or "0X" removed. Unknown classes get the
        /// prefix "0000".
        /// </summary>
        private static string GenerateValidFileName(string prodClass, string prodCode)
        {
            string v;
            // The class is upper-cased, so matching ignores case.
            switch (prodClass.ToUpper())
            {
                case "PLC":
                    v = "0001";
                    break;
                case "TC":
                    v = "0002";
                    break;
                case "DRIVER":
                    v = "0003";
                    break;
                case "HMI":
                    v = "0004";
                    break;
                case "TP":
                    v = "0005";
                    break;
                case "INVERTER":
                    v = "0006";
                    break;
                case "POWER QUALITY":
                    v = "0007";
                    break;
                case "DVS":
                    v = "0008";
                    break;
                case "POWER METER":
                    v = "000B";
                    break;
                default:
                    v = "0000";
                    break;
            }

            // The removal runs on the joined string, so a "0x" anywhere in the code is dropped as
            // well as one at its start.
            return (v + prodCode).Replace("0x", string.Empty).Replace("0X", string.Empty);
        }

        #endregion 內部方法
    }
}
