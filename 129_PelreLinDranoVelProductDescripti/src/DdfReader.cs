/*
 * Turns device description files into model objects. A .ddf file is decrypted to XML text and a
 * .xml file is loaded as is; each top-level section under the root is then parsed into a
 * dictionary keyed by firmware version. Each version's view is built by copying the OrigVersion
 * element and merging into that copy every Version element up to and including the wanted one, so
 * later versions only carry their changes. GetVersionList gathers all versions in the file, and
 * GetVersionKey maps a requested version to the newest one a section actually defines. Public
 * methods call the Try methods and turn a failed result into null.
 */
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile
{
    /// <summary>
    /// The class has no fields, so every instance behaves the same; the static internal methods
    /// create their own instance to reach the private parsers.
    /// </summary>
    public class DdfReader
    {
        #region PublicMethod
        /// <summary>
        /// 讀入XElement並轉成DdfFileModel
        /// </summary>
        /// <param name="elemDdf">XElement</param>
        /// <returns>DdfFileModel</returns>
        public DdfFileModel ReadElementToDdf(XElement elemDdf)
        {
            // A MyResult is tested as a bool here, true meaning success. On failure null is
            // returned and the failure's message is dropped, though TryReadElementToDdf has
            // already logged the exception.
            DdfReader ddfReader = new DdfReader();
            MyResult<DdfFileModel> result = ddfReader.TryReadElementToDdf(elemDdf);
            return result ? result.ReturnValue : null;
        }

        /// <summary>
        /// 讀檔轉XDocument物件
        /// </summary>
        /// <param name="ddfFilePath">DDF檔路徑</param>
        /// <returns>XDocument</returns>
        public XDocument ReadFileToDoc(string ddfFilePath)
        {
            // Null covers a missing file, an extension other than .ddf or .xml, and a load or
            // decryption error; TryReadFileToDoc logs each of these before returning.
            DdfReader ddfReader = new DdfReader();
            MyResult<XDocument> result = ddfReader.TryReadFileToDoc(ddfFilePath);
            return result ? result.ReturnValue : null;
        }

        /// <summary>
        /// 讀檔並轉DdfFileModel
        /// </summary>
        /// <param name="ddfFilePath">DDF檔路徑</param>
        /// <returns>DdfFileModel</returns>
        public DdfFileModel ReadFileToDdf(string ddfFilePath)
        {
            // Goes through the static TryReadDdf, so both file reading and full parsing of every
            // section happen; a failure at either step yields null.
            MyResult<DdfFileModel> result = TryReadDdf(ddfFilePath);
            return result ? result.ReturnValue : null;
        }

        /// <summary>
        /// 取得參數欄位依ParamControlType的物件
        /// </summary>
        /// <param name="controlType">ParamControlType</param>
        /// <param name="isBitSet">是否為BitSet</param>
        /// <returns>以controlType為control的參數欄位物件列表</returns>
        public List<FieldType> GetParamFieldsByControl(ParamControlType controlType, bool isBitSet = false)
        {
            // Tests every FieldType value against GetParamControlType. For example, BitPar with
            // isBitSet true gives an empty list, because the bit-set mapping never returns BitPar,
            // while ComboPar with isBitSet false gives the field types listed in the second
            // branch.
            return Enum.GetValues(typeof(FieldType)).Cast<FieldType>().Where(f => GetParamControlType(f, isBitSet) == controlType).ToList();
        }

        /// <summary>
        /// 取得該參數欄位的ParamControlType
        /// </summary>
        /// <param name="fieldType">FieldType</param>
        /// <param name="isBitSet">是否為BitSet</param>
        /// <returns>ParamControlType</returns>
        public ParamControlType GetParamControlType(FieldType fieldType, bool isBitSet = false)
        {
            // The same FieldType can map differently for a set inside a bit parameter: ParseSet
            // passes true and ParseParam uses the default false. NumberParameter, for instance,
            // becomes ComboPar for a parameter but Normal for a set.
            if (isBitSet)
            {
                // Inside a bit set only checkbox and the three combobox kinds get their own
                // control, and no value maps to BitPar; ParseSet accordingly has no BitPar case.
                switch (fieldType)
                {
                    case FieldType.Checkbox:
                        return ParamControlType.CheckPar;
                    case FieldType.Combobox:
                    case FieldType.ComboboxItmeFromOther:
                    case FieldType.ComboboxItemShare:
                        return ParamControlType.ComboPar;
                    default:
                        return ParamControlType.Normal;
                }
            }
            else
            {
                switch (fieldType)
                {
                    // BitParameter is the only field type that makes ParseParam build a
                    // BitParamModel.
                    case FieldType.BitParameter:
                        return ParamControlType.BitPar;
                    case FieldType.Checkbox:
                        return ParamControlType.CheckPar;
                    case FieldType.BitNumberParameter:
                    case FieldType.BitStateParameter:
                    case FieldType.Combobox:
                    case FieldType.ComboboxItmeFromOther:
                    case FieldType.ComboboxItemShare:
                    case FieldType.NumberParameter:
                    case FieldType.SocketFunctionAddressParameter:
                    case FieldType.WordNumberParameter:
                    case FieldType.WordStateParameter:
                    case FieldType.BitRTUCorrespondingParameter:
                        return ParamControlType.ComboPar;
                    // Any field type not listed in this branch falls back to Normal, and
                    // ParseParam then builds a plain ParamModel.
                    default:
                        return ParamControlType.Normal;
                }
            }
        }

        /// <summary>
        /// 讀Exception檔並轉成ExceptionModel
        /// </summary>
        /// <param name="filePath">檔案路徑</param>
        /// <returns>ExceptionItemModel</returns>
        public ExceptionModel ReadExceptionFile(string filePath)
        {
            // Null on a missing file, a non-.xml extension or a root with no OrigVersion child. A
            // malformed XML file instead throws, because TryReadExceptionFile loads it outside any
            // try block.
            MyResult<ExceptionModel> result = TryReadExceptionFile(filePath);
            return result ? result.ReturnValue : null;
        }


        /// <summary>
        /// 讀Error Code檔並轉成ErrorItemModel列表
        /// </summary>
        /// <param name="filePath">檔案路徑</param>
        /// <returns>ErrorItemModel</returns>
        public List<ErrorItemModel> ReadErrorCodeFile(string filePath)
        {
            // Null only for a missing file or a wrong extension; a file whose root has no Item-
            // children gives an empty list, not null.
            var result = TryReadErrorCodeFile(filePath);
            return result ? result.ReturnValue : null;
        }

        /// <summary>
        /// 解析ParamRWItem
        /// </summary>
        /// <param name="elemParamRWItem">ParamRWItem xml element</param>
        /// <returns>ParamRWItemModel</returns>
        public ParamRWItemModel ParseParamRWItem(XElement elemParamRWItem)
        {
            // String attributes stay null when absent. The numeric ones go through
            // TypeHelper.ConvertToInt with the true flag before the area code, checksum and write
            // limit conversions, so what those values become for missing input depends on
            // TypeHelper.
            var model = new ParamRWItemModel()
            {
                Name = elemParamRWItem.Attribute("Name")?.Value,
                ParamNo = elemParamRWItem.Attribute("ParamNo")?.Value,
                Address = elemParamRWItem.Attribute("Address")?.Value,
                ReadFunc = TypeHelper.ConvertToInt(elemParamRWItem.Attribute("ReadFunc")?.Value, true),
                WriteFunc = TypeHelper.ConvertToInt(elemParamRWItem.Attribute("WriteFunc")?.Value, true),
                AreaCode = TypeHelper.ToPlcAreaCode(TypeHelper.ConvertToInt(elemParamRWItem.Attribute("AreaCode")?.Value, true)),
                CheckSum = TypeHelper.ToCheckSum(TypeHelper.ConvertToInt(elemParamRWItem.Attribute("CheckSum")?.Value, true)),
                WriteLimit = TypeHelper.ToWriteLimit(TypeHelper.ConvertToInt(elemParamRWItem.Attribute("WriteLimit")?.Value, true)),
            };

            return model;
        }
        #endregion

        #region InternalMethod
        /// <summary>
        /// Two steps in order: get the XDocument, then parse its root into the full multi-version
        /// model. A read failure is passed on with its message; a parse failure comes back from
        /// TryReadElementToDdf already logged.
        /// </summary>
        internal static MyResult<DdfFileModel> TryReadDdf(string ddfFilePath)
        {
            DdfReader ddfReader = new DdfReader();
            var getDoc = ddfReader.TryReadFileToDoc(ddfFilePath);
            // getDoc is tested through MyResult's bool conversion; true means the document was
            // read and ReturnValue holds it.
            if (getDoc)
            {
                // Root is the element whose children are the File, Product, Parameter,
                // Communication, Register, Exception and UserDefine sections.
                XElement ddfElement = getDoc.ReturnValue.Root;
                return ddfReader.TryReadElementToDdf(ddfElement);
            }
            else
            {
                // The read failure's message is reused, so callers see why the file could not be
                // opened.
                return MyResult<DdfFileModel>.Failure(getDoc.ErrorMessage);
            }
        }

        /// <summary>
        /// Parses every section first, then narrows to one version, so a fault in any section fails
        /// the call even if the requested version would not use it. An empty or null version
        /// selects, per section, the last key of that section's dictionary.
        /// </summary>
        internal static MyResult<DdfModel> TryReadDdf(string ddfFilePath, string version)
        {
            var result = TryReadDdf(ddfFilePath);
            if(result)
            {
                DdfFileModel ddfFile = result.ReturnValue;
                DdfReader ddfReader = new DdfReader();
                // Version lookup failures inside GetDdfOfTargetVersion are caught here and
                // returned as a Failure result.
                try
                {
                    return MyResult<DdfModel>.OK(ddfReader.GetDdfOfTargetVersion(ddfFile, version));
                }
                catch (Exception ex)
                {
                    string errmsg = "[DdfReader][TryReadDdf] Fail to get DDF of version: " + version;
                    LogService.Error(errmsg, ex);
                    return MyResult<DdfModel>.Failure(errmsg + ": " + ex.Message);
                }
            }
            else
            {
                return MyResult<DdfModel>.Failure(result.ErrorMessage);
            }
        }

        /// <summary>
        /// Unlike the two-argument overload, only the requested section is parsed, so faults in
        /// other sections do not fail the call; the version list is still collected from the whole
        /// file.
        /// </summary>
        internal static MyResult<IDataModel> TryReadDdf(string ddfFilePath, DdfSection ddfSection, string version)
        {
            DdfReader ddfReader = new DdfReader();
            var getDoc = ddfReader.TryReadFileToDoc(ddfFilePath);
            if (getDoc)
            {
                XElement ddfElement = getDoc.ReturnValue.Root;
                return ddfReader.TryReadElementToDdf(ddfElement, ddfSection, version);
            }
            else
            {
                return MyResult<IDataModel>.Failure(getDoc.ErrorMessage);
            }
        }

        /// <summary>
        /// Reads a plain XML exception file, not an encrypted .ddf. Only the OrigVersion child of
        /// the root is parsed; Version siblings, if any, are not merged in.
        /// </summary>
        internal static MyResult<ExceptionModel> TryReadExceptionFile(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                string errmsg = "[DdfReader][TryReadExceptionFile] Fail to get exception. File does not exist: " + filePath;
                LogService.Info(errmsg);
                return MyResult<ExceptionModel>.Failure(errmsg);
            }

            string ext = System.IO.Path.GetExtension(filePath);
            // The comparison ignores case, so a file ending in .XML also passes.
            if (!ext.Equals(".xml", StringComparison.OrdinalIgnoreCase))
            {
                string errmsg = "[DdfReader][TryReadExceptionFile] Fail to get exception. Extension is not .xml: " + filePath;
                LogService.Info(errmsg);
                return MyResult<ExceptionModel>.Failure(errmsg);
            }

            // XDocument.Load sits outside any try block here, so an unreadable or malformed file
            // throws to the caller instead of returning a Failure.
            XElement elemOrigVersion = XDocument.Load(filePath).Root.Element("OrigVersion");
            if (elemOrigVersion == null)
            {
                string errmsg = "[DdfReader][TryReadExceptionFile] Fail to get exception. Exception node is null: " + filePath;
                LogService.Info(errmsg);
                return MyResult<ExceptionModel>.Failure(errmsg);
            }
            
            DdfReader ddfReader = new DdfReader();
            // The model is built with isOrigVersion false, and its FWVer is left unset because
            // only ParseExceptions assigns FWVer.
            return MyResult<ExceptionModel>.OK(ddfReader.ParseException(elemOrigVersion, false));
        }

        /// <summary>
        /// Reads a plain XML error-code list whose items sit directly under the root, without the
        /// version merging used for DDF sections.
        /// </summary>
        internal static MyResult<List<ErrorItemModel>> TryReadErrorCodeFile(string filePath)
        {
            if (!System.IO.File.Exists(filePath))
            {
                string errmsg = "[DdfReader][TryReadErrorCodeFile] Fail to get Error Code file. File does not exist: " + filePath;
                LogService.Info(errmsg);
                return MyResult<List<ErrorItemModel>>.Failure(errmsg);
            }

            string ext = System.IO.Path.GetExtension(filePath);
            if (!ext.Equals(".xml", StringComparison.OrdinalIgnoreCase))
            {
                string errmsg = "[DdfReader][TryReadErrorCodeFile] Fail to get Error Code file. Extension is not .xml: " + filePath;
                LogService.Info(errmsg);
                return MyResult<List<ErrorItemModel>>.Failure(errmsg);
            }

            // The list starts empty, so a root without Item- children yields an OK result with no
            // items.
            List<ErrorItemModel> itemModels = new List<ErrorItemModel>();

            XElement elemRoot = XDocument.Load(filePath).Root;
            if (elemRoot != null)
            {
                DdfReader ddfReader = new DdfReader();
                // Only direct children whose names start with Item- are read, in document order;
                // other children are skipped. The same ParseErrorItem as the DDF Exception section
                // is used, so Code is required on each item.
                foreach (XElement elemErrorCode in elemRoot.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                {
                    ErrorItemModel model = ddfReader.ParseErrorItem(elemErrorCode);
                    itemModels.Add(model);
                }
            }

            return MyResult<List<ErrorItemModel>>.OK(itemModels);
        }
        #endregion

        #region PrivateMethod
        /// <summary>
        /// 讀入XElement轉成MyResult&lt;IDataModel&gt;
        /// </summary>
        /// <param name="elemDdf">XElement</param>
        /// <returns>MyResult&lt;IDataModel&gt;</returns>
        private MyResult<IDataModel> TryReadElementToDdf(XElement elemDdf, DdfSection ddfSection, string version)
        {
            // Any exception in the steps below, including a missing section element or a failed
            // version lookup, ends in the catch and becomes a Failure.
            try
            {
                // Computed for every section even though only the versioned ones use it, so a
                // version element without FWVer anywhere in the file fails even a File or
                // UserDefine request.
                var versionList = GetVersionList(elemDdf);
                switch (ddfSection)
                {
                    case DdfSection.File:
                        // File has no version elements; its Content is parsed directly, and a
                        // missing File element throws inside ParseFile.
                        return MyResult<IDataModel>.OK(ParseFile(elemDdf.Element("File"))); 
                    case DdfSection.Product:
                    case DdfSection.Parameter:
                    case DdfSection.Communication:
                    case DdfSection.Register:
                    case DdfSection.Exception:
                        // The element name is the enum member's name, so DdfSection.Parameter
                        // reads the Parameter element.
                        var sectionElement = elemDdf.Element(ddfSection.ToString());
                        var sectionData = ParseSectionVersions(sectionElement, ddfSection);
                        // Worked case: file versions 1.0, 1.1, 1.2, Register defines 1.0 and 1.2,
                        // and the request is 1.1. IndexOf gives 1, 1.1 is not a Register key, the
                        // search steps back to 1.0, and that model is returned. An empty request
                        // returns the last Register key instead.
                        version = GetVersionKey(sectionData.Keys.ToList(), versionList, version);
                        return MyResult<IDataModel>.OK(sectionData[version]);
                    case DdfSection.UserDefine:
                        // UserDefine is handed to UserDefineModel as a raw element, without
                        // versions; if the element is absent, null is passed.
                        return MyResult<IDataModel>.OK(new UserDefineModel(elemDdf.Element("UserDefine")));
                    default:
                        // Any DdfSection value without a case here throws, and the catch below
                        // reports it as a parse failure.
                        throw new NotImplementedException();
                }
            }
            catch (Exception ex)
            {
                LogService.Error("[DdfReader][TryReadElementToDdf] Fail to parse DDF", ex);
                return MyResult<IDataModel>.Failure("[DdfReader][TryReadElementToDdf] Fail to parse DDF" + ": " + ex.Message);
            }
        }

        /// <summary>
        /// 讀入XElement轉成MyResult&lt;DdfFileModel&gt;
        /// </summary>
        /// <param name="elemDdf">XElement</param>
        /// <returns>MyResult&lt;DdfFileModel&gt;</returns>
        private MyResult<DdfFileModel> TryReadElementToDdf(XElement elemDdf)
        {
            try
            {
                // Every section parser is called without a null check, so a DDF lacking File,
                // Product, Parameter, Communication, Register or Exception throws and returns a
                // Failure. Only UserDefine may be missing, in which case it stays null.
                var model = new DdfFileModel();
                // VersionList is filled because GetDdfOfTargetVersion later uses it, sorted, as
                // the lookup order for every section.
                model.VersionList = GetVersionList(elemDdf);
                model.File = ParseFile(elemDdf.Element("File"));
                model.Products = ParseProducts(elemDdf.Element("Product"));
                model.Parameters = ParseParameters(elemDdf.Element("Parameter"));
                model.Communications = ParseCommunications(elemDdf.Element("Communication"));
                model.Registers = ParseRegisters(elemDdf.Element("Register"));
                model.Exceptions = ParseExceptions(elemDdf.Element("Exception"));
                // Kept as the raw XElement from the loaded document, not parsed into a model.
                model.UserDefine = elemDdf.Element("UserDefine");
                return MyResult<DdfFileModel>.OK(model);
            }
            catch (Exception ex)
            {
                LogService.Error("[DdfReader][TryReadElementToDdf] Fail to parse DDF", ex);
                return MyResult<DdfFileModel>.Failure("[DdfReader][TryReadElementToDdf] Fail to parse DDF" + ": " + ex.Message);
            }
        }

        /// <summary>
        /// 取得版本清單
        /// </summary>
        /// <param name="elemDdf">XElement</param>
        /// <returns>string[]</returns>
        private List<string> GetVersionList(XElement elemDdf)
        {
            // Worked case: Product has OrigVersion 1.0 and Version 1.1, Parameter has OrigVersion
            // 1.0 and Version 1.2. The loops collect 1.0, 1.1, 1.0, 1.2, and the result is 1.0,
            // 1.1, 1.2.
            List<string> verList = new List<string>();
            // All root children except UserDefine are visited, File included; any of their
            // children whose name ends with Version counts, which covers both OrigVersion and
            // Version.
            foreach (XElement elemDataSet in elemDdf.Elements().Where(w => !w.Name.ToString().Equals("UserDefine")))
            {
                foreach (XElement elemVersion in elemDataSet.Elements().Where(w => w.Name.ToString().EndsWith("Version")))
                {
                    // FWVer is required on every such element; a missing one throws here and fails
                    // the whole parse.
                    verList.Add(elemVersion.Attribute("FWVer").Value);
                }
            }
            // Duplicates across sections are removed. The sort is numeric part by part: "1.9"
            // sorts before "1.10". GetVersionKey's step back relies on this order.
            return verList.Distinct().OrderBy(o => o, Comparer<string>.Create(TypeHelper.CompareVersion)).ToList();
        }

        /// <summary>
        /// 根據版本取得DdfModel
        /// </summary>
        /// <param name="ddfFile">DDF檔的model</param>
        /// <param name="targetVersion">目標版本</param>
        /// <returns>DdfModel</returns>
        private DdfModel GetDdfOfTargetVersion(DdfFileModel ddfFile, string targetVersion)
        {
            // Each section is looked up on its own, so one DdfModel can mix section versions: for
            // target 1.1, Product may come from 1.1 while Parameter falls back to 1.0. File and
            // UserDefine are taken as they are, since they carry no versions.
            return new DdfModel(targetVersion)
            {
                File = ddfFile.File,
                Product = ddfFile.Products[GetVersionKey(ddfFile.Products.Keys.ToList(), ddfFile.VersionList, targetVersion)],
                Parameter = ddfFile.Parameters[GetVersionKey(ddfFile.Parameters.Keys.ToList(), ddfFile.VersionList, targetVersion)],
                Communication = ddfFile.Communications[GetVersionKey(ddfFile.Communications.Keys.ToList(), ddfFile.VersionList, targetVersion)],
                Register = ddfFile.Registers[GetVersionKey(ddfFile.Registers.Keys.ToList(), ddfFile.VersionList, targetVersion)],
                Exception = ddfFile.Exceptions[GetVersionKey(ddfFile.Exceptions.Keys.ToList(), ddfFile.VersionList, targetVersion)],
                UserDefine = ddfFile.UserDefine,
            };
        }

        /// <summary>
        /// 依指定版本取得特定DataSet版本
        /// </summary>
        /// <param name="nodeVersionList">DataSet節點的版本列表</param>
        /// <param name="ddfVersionList">DDF頭部記錄的版本列表</param>
        /// <param name="targetVersion">指定版本</param>
        /// <returns></returns>
        private string GetVersionKey(List<string> nodeVersionList, List<string> ddfVersionList, string targetVersion)
        {
            // An empty or null target means the newest: the last entry of nodeVersionList, which
            // the callers build from a dictionary's keys. With no keys the result is null, and the
            // caller's dictionary lookup then throws.
            if (string.IsNullOrEmpty(targetVersion))
            {
                return nodeVersionList.LastOrDefault();
            }
            else
            {
                // ddfVersionList is the sorted union from GetVersionList, so stepping toward index
                // 0 walks to older versions.
                int i = ddfVersionList.IndexOf(targetVersion);
                // The loop stops at the newest version at or below the target that this section
                // defines. A target missing from ddfVersionList gives index -1, and a section with
                // nothing at or below the target drives i below 0; either way List's indexer
                // throws ArgumentOutOfRangeException, which the callers' try/catch turns into a
                // Failure.
                while (!nodeVersionList.Contains(ddfVersionList[i])) { i--; }
                return ddfVersionList[i];
            }
        }

        /// <summary>
        /// 解析各節指定的版本
        /// </summary>
        /// <param name="elemSection">節點元素</param>
        /// <param name="ddfSection">節點名稱</param>
        private Dictionary<string, IDataModel> ParseSectionVersions(XElement elemSection, DdfSection ddfSection)
        {
            // Casting each value to IDataModel lets the section-only path in TryReadElementToDdf
            // index versions without knowing the concrete model type.
            switch (ddfSection)
            {
                case DdfSection.Product:
                    return ParseProducts(elemSection).ToDictionary(x => x.Key, x => (IDataModel)x.Value);
                case DdfSection.Parameter:
                    return ParseParameters(elemSection).ToDictionary(x => x.Key, x => (IDataModel)x.Value);
                case DdfSection.Communication:
                    return ParseCommunications(elemSection).ToDictionary(x => x.Key, x => (IDataModel)x.Value);
                case DdfSection.Register:
                    return ParseRegisters(elemSection).ToDictionary(x => x.Key, x => (IDataModel)x.Value);
                case DdfSection.Exception:
                    return ParseExceptions(elemSection).ToDictionary(x => x.Key, x => (IDataModel)x.Value);
                default:
                    // File and UserDefine are handled by the caller and never reach here; any
                    // other value without a case throws.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// 讀檔XDocument物件
        /// </summary>
        /// <param name="ddfPath">DDF檔路徑</param>
        /// <returns>MyResult&lt;XDocument&gt;</returns>
        private MyResult<XDocument> TryReadFileToDoc(string ddfPath)
        {
            // Checked first, so a missing file is logged at Info level with no exception involved.
            if (!System.IO.File.Exists(ddfPath))
            {
                string errmsg = "[DdfReader][TryReadFileToDoc] Fail to read DDF file. File does not exist: " + ddfPath;
                LogService.Info(errmsg);
                return MyResult<XDocument>.Failure(errmsg);
            }

            string ext = System.IO.Path.GetExtension(ddfPath);
            // The extension checks ignore case, so .DDF and .Xml are accepted as well.
            if (ext.Equals(".ddf", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // DdfDecryptor.Decrypt takes the path and returns XML text, which
                    // XDocument.Parse turns into a document.
                    DdfDecryptor ddfDecryptor = new DdfDecryptor();
                    // SetLineInfo keeps line and position data on each node, which is reachable
                    // through IXmlLineInfo.
                    return MyResult<XDocument>.OK(XDocument.Parse(ddfDecryptor.Decrypt(ddfPath), LoadOptions.SetLineInfo));
                }
                catch (Exception ex)
                {
                    // Decryption and parse errors share this one message; the exception detail
                    // goes only to the log, not into the Failure.
                    string errmsg = "[DdfReader][TryReadFileToDoc] Fail to read DDF file. File path: " + ddfPath;
                    LogService.Error(errmsg, ex);
                    return MyResult<XDocument>.Failure(errmsg);
                }
            }
            else if (ext.Equals(".xml", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    return MyResult<XDocument>.OK(XDocument.Load(ddfPath, LoadOptions.SetLineInfo));
                }
                catch (Exception ex)
                {
                    string errmsg = "[DdfReader][TryReadFileToDoc] Fail to get DDF data from path: " + ddfPath;
                    LogService.Error(errmsg, ex);
                    return MyResult<XDocument>.Failure(errmsg);
                }
            }
            else
            {
                // Any other extension, including none, is rejected without opening the file.
                string errmsg = "[DdfReader][TryReadFileToDoc] Fail to read DDF. Extension should be .ddf or .xml. File path: " + ddfPath;
                LogService.Info(errmsg);
                return MyResult<XDocument>.Failure(errmsg);
            }
        }

        /// <summary>
        /// 產生指定版本的XML, 參照製作器尚未FINAL的做法
        /// </summary>
        /// <param name="element">元素</param>
        /// <param name="version">版本</param>
        private XElement GenerateXmlOfVersion(XElement element, string version)
        {
            // element is the whole section, for example Product, and OrigVersion is its baseline
            // child. OrigVersion must exist, since its FWVer is read on the next line without a
            // null check.
            XElement origVersion = element.Element("OrigVersion");
            // When the target is OrigVersion's own version, or OrigVersion has an empty FWVer, the
            // baseline element itself is returned, not a copy, and no Version element is merged.
            if (origVersion.Attribute("FWVer").Value.Length > 0 && origVersion.Attribute("FWVer").Value != version)
            {
                // FindIndex gives the position among Version elements in document order. If no
                // Version has this FWVer, index is -1, Take(0) selects nothing, and the result is
                // an unmerged copy of OrigVersion.
                int index = element.Elements("Version").ToList().FindIndex(x => x.Attribute("FWVer").Value == version);
                // Copying first keeps the loaded document's OrigVersion unchanged, so each
                // requested version starts from the same baseline.
                origVersion = new XElement(origVersion);
                // Worked case: Version elements 1.1, 1.2, 1.3 and target 1.2 give index 1, so 1.1
                // is merged and then 1.2, while 1.3 is left out. The order matters because a later
                // merge overwrites attributes set by an earlier one.
                foreach (var neededVersion in element.Elements("Version").Take(index + 1))
                {
                    // The merge writes into a copy of the OrigVersion element. The element
                    // returned is that copy, which carries the merged content.
                    GetUnionContent(origVersion, neededVersion);
                }
            }
            return origVersion;
        }

        /// <summary>
        /// 比較兩版標籤是否相同，若有則刪除，若無則補上
        /// </summary>
        /// <remarks>
        /// 參照DDFFileParser._get_union_content
        /// </remarks>
        /// <param name="oldElement">較舊版標籤</param>
        /// <param name="newElement">較新版標籤</param>
        private void GetUnionContent(XElement oldElement, XElement newElement)
        {
            // Attributes on the newer element win: SetAttributeValue overwrites a same-named
            // attribute or adds it, and attributes found only on the older element are kept.
            if (newElement.HasAttributes)
            {
                foreach (var attr in newElement.Attributes())
                {
                    oldElement.SetAttributeValue(attr.Name, attr.Value);
                }
            }
            // Children are matched by name only. Element(name) returns the first match, so when
            // the newer element has several children with the same name, each is merged into the
            // same first old child.
            if (newElement.HasElements)
            {
                foreach (var childElement in newElement.Elements())
                {
                    string name = childElement.Name.ToString();
                    // Worked case: old has Param-1 with Max 10, and new has Param-1 with Max 20
                    // plus Param-2. Param-1 recurses and ends with Max 20, while Param-2 is absent
                    // in old and gets added.
                    if (oldElement.Element(name) == null)
                    {
                        // childElement still belongs to the newer element, so LINQ to XML attaches
                        // a clone of it and the source Version element is left intact.
                        oldElement.Add(childElement);
                    }
                    else
                    {
                        // Recursion descends one level per nested name; old children that the
                        // newer element does not mention are left as they are.
                        GetUnionContent(oldElement.Element(name), childElement);
                    }
                }
            }
        }

        /// <summary>
        /// 解析Products
        /// </summary>
        private Dictionary<string, ProductModel> ParseProducts(XElement elemProduct)
        {
            Dictionary<string, ProductModel> ps = new Dictionary<string, ProductModel>();
            // Each child whose name ends with Version, OrigVersion included, produces one
            // dictionary entry keyed by its FWVer; a repeated FWVer makes Add throw.
            foreach (XElement elemProductVersion in elemProduct.Elements().Where(w => w.Name.ToString().EndsWith("Version")))
            {
                bool isOrigVersion = elemProductVersion.Name.ToString().Equals("OrigVersion");
                string version = elemProductVersion.Attribute("FWVer").Value;
                // The null-conditional chain tolerates a version without ProdDescr or Documents.
                var documents = elemProductVersion.Element("ProdDescr")?.Element("Documents")?.Elements();
                if (documents != null)
                {
                    foreach (var document in documents)
                    {
                        // Stamps this version's FWVer onto each document item in the loaded
                        // document itself, before merging. ParseDocumentItem requires a Version
                        // attribute, so this must come before GenerateXmlOfVersion. Version
                        // elements merged in precede the target in document order and were stamped
                        // on earlier turns, so a merged view keeps on each item the version it
                        // came from, for example Item-1 from 1.1 and Item-2 from 1.2.
                        document.SetAttributeValue("Version", version);
                    }
                }
                // The full Product element is passed, not this version element, so the baseline
                // and earlier Version elements can be merged in.
                XElement genProductVersion = GenerateXmlOfVersion(elemProduct, version);
                // isOrigVersion comes from the element's name; the element actually parsed is the
                // merged copy for every Version entry.
                ProductModel p = ParseProduct(genProductVersion, isOrigVersion);
                ps.Add(version, p);
            }
            return ps;
        }

        /// <summary>
        /// 解析Parameters
        /// </summary>
        private Dictionary<string, ParameterModel> ParseParameters(XElement elemParameter)
        {
            Dictionary<string, ParameterModel> ps = new Dictionary<string, ParameterModel>();
            // Same per-version loop as ParseProducts but without attribute stamping; each
            // ParameterModel carries the baseline plus all Version changes up to its own.
            foreach (XElement elemParameterVersion in elemParameter.Elements().Where(w => w.Name.ToString().EndsWith("Version")))
            {
                bool isOrigVersion = elemParameterVersion.Name.ToString().Equals("OrigVersion");
                string version = elemParameterVersion.Attribute("FWVer").Value;
                XElement genParameterVersion = GenerateXmlOfVersion(elemParameter, version);
                ParameterModel p = ParseParameter(genParameterVersion, isOrigVersion);
                ps.Add(version, p);
            }
            return ps;
        }

        /// <summary>
        /// 解析Communications
        /// </summary>
        private Dictionary<string, CommunicationModel> ParseCommunications(XElement elemCommunication)
        {
            Dictionary<string, CommunicationModel> ps = new Dictionary<string, CommunicationModel>();
            // A Communication section with no child ending in Version yields an empty dictionary,
            // and any later version lookup on it then fails.
            foreach (XElement elemCommunicationVersion in elemCommunication.Elements().Where(w => w.Name.ToString().EndsWith("Version")))
            {
                bool isOrigVersion = elemCommunicationVersion.Name.ToString().Equals("OrigVersion");
                string version = elemCommunicationVersion.Attribute("FWVer").Value;
                XElement genCommunicationVersion = GenerateXmlOfVersion(elemCommunication, version);
                CommunicationModel p = ParseCommunication(genCommunicationVersion, isOrigVersion);
                ps.Add(version, p);
            }
            return ps;
        }

        /// <summary>
        /// 解析Registers
        /// </summary>
        private Dictionary<string, RegisterModel> ParseRegisters(XElement elemRegister)
        {
            Dictionary<string, RegisterModel> ps = new Dictionary<string, RegisterModel>();
            // Any Register child whose name merely ends in Version is also treated as a version
            // element, so it must carry FWVer.
            foreach (XElement elemRegisterVersion in elemRegister.Elements().Where(w => w.Name.ToString().EndsWith("Version")))
            {
                bool isOrigVersion = elemRegisterVersion.Name.ToString().Equals("OrigVersion");
                string version = elemRegisterVersion.Attribute("FWVer").Value;
                XElement genRegisterVersion = GenerateXmlOfVersion(elemRegister, version);
                RegisterModel p = ParseRegister(genRegisterVersion, isOrigVersion);
                ps.Add(version, p);
            }
            return ps;
        }

        /// <summary>
        /// 解析Exceptions
        /// </summary>
        private Dictionary<string, ExceptionModel> ParseExceptions(XElement elemException)
        {
            Dictionary<string, ExceptionModel> ps = new Dictionary<string, ExceptionModel>();
            // Each entry's FWVer is assigned from the version element after parsing, because
            // ParseException does not read it from the merged element.
            foreach (XElement elemExceptionVersion in elemException.Elements().Where(w => w.Name.ToString().EndsWith("Version")))
            {
                bool isOrigVersion = elemExceptionVersion.Name.ToString().Equals("OrigVersion");
                string version = elemExceptionVersion.Attribute("FWVer").Value;
                XElement genExceptionVersion = GenerateXmlOfVersion(elemException, version);
                var exceptionData = ParseException(genExceptionVersion, isOrigVersion);
                exceptionData.FWVer = version;
                ps.Add(version, exceptionData);
            }
            return ps;
        }

        /// <summary>
        /// 解析File
        /// </summary>
        /// <param name="elemFile">File element</param>
        /// <returns></returns>
        private FileModel ParseFile(XElement elemFile)
        {
            // A missing Content element leaves the model with its defaults; a missing File element
            // throws on the next line.
            var model = new FileModel();
            var elemContent = elemFile.Element("Content");
            if (elemContent != null)
            {
                var elemBuilderDescr = elemContent.Element("BuilderDescr");
                if (elemBuilderDescr != null)
                {
                    model.BuilderVer = elemBuilderDescr.Attribute("BuilderVer")?.Value;
                    model.DDFContentVer = elemBuilderDescr.Attribute("DDFContentVer")?.Value;
                    model.DDFSpecVer = elemBuilderDescr.Attribute("DDFSpecVer")?.Value;
                    model.DescText = elemBuilderDescr.Attribute("DescText")?.Value;
                    model.Revision = elemBuilderDescr.Attribute("Revision")?.Value;
                    // Date and time are stored in separate attributes and are joined with one
                    // space to fit this fixed, culture-independent format of month-day-year with a
                    // 24-hour clock.
                    string format = "MM-dd-yyyy HH:mm:ss";
                    CultureInfo provider = CultureInfo.InvariantCulture;
                    DateTimeStyles styles = DateTimeStyles.None;
                    DateTime createDt, modDt;
                    // If either attribute is absent, the joined text cannot match the format,
                    // TryParseExact returns false, and the property is left unassigned without
                    // failing the parse.
                    if (DateTime.TryParseExact(elemBuilderDescr.Attribute("CreateDate")?.Value + " " + elemBuilderDescr.Attribute("CreateTime")?.Value, format, provider, styles, out createDt))
                    {
                        model.BuilderDescr_CreateDateTime = createDt;
                    }
                    if (DateTime.TryParseExact(elemBuilderDescr.Attribute("ModDate")?.Value + " " + elemBuilderDescr.Attribute("ModTime")?.Value, format, provider, styles, out modDt))
                    {
                        model.BuilderDescr_ModDateTime = modDt;
                    }
                }
                var elemDDFDescr = elemContent.Element("DDFDescr");
                if (elemDDFDescr != null)
                {
                    // Only children named with the Item- prefix are read, in document order.
                    foreach (var elemDDFDescrItem in elemDDFDescr.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                    {
                        model.DDFDescrItems.Add(ParseDDFDescrItem(elemDDFDescrItem));
                    }
                }
                var elemLangSupport = elemContent.Element("LangSupport");
                if (elemLangSupport != null)
                {
                    foreach (var elemLangSupportItem in elemLangSupport.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                    {
                        model.LangSupportItems.Add(ParseLangSupportItem(elemLangSupportItem));
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// 解析DDFDescrItem
        /// </summary>
        /// <param name="elemDDFDescrItem">DDFDescrItem element</param>
        /// <returns></returns>
        private DDFDescrItemModel ParseDDFDescrItem(XElement elemDDFDescrItem)
        {
            var model = new DDFDescrItemModel()
            {
                Name = elemDDFDescrItem.Attribute("Name")?.Value,
                Name_CHS = elemDDFDescrItem.Attribute("Name_CHS")?.Value,
                Name_CHT = elemDDFDescrItem.Attribute("Name_CHT")?.Value,
                ContentName = elemDDFDescrItem.Attribute("ContentName")?.Value,
                ContentName_CHS = elemDDFDescrItem.Attribute("ContentName_CHS")?.Value,
                ContentName_CHT = elemDDFDescrItem.Attribute("ContentName_CHT")?.Value,
            };

            return model;
        }

        /// <summary>
        /// 解析LangSupportItem
        /// </summary>
        /// <param name="elemLangSupportItem">LangSupportItem element</param>
        /// <returns></returns>
        private LangSupportItemModel ParseLangSupportItem(XElement elemLangSupportItem)
        {
            // Unlike most parsers here, Name, Extend and LangID are read without null checks, so
            // an item missing any of them throws and fails the whole DDF parse.
            var model = new LangSupportItemModel()
            {
                Name = elemLangSupportItem.Attribute("Name").Value,
                Extend = elemLangSupportItem.Attribute("Extend").Value,
                LangID = TypeHelper.ConvertToInt(elemLangSupportItem.Attribute("LangID").Value),
            };

            return model;
        }

        /// <summary>
        /// 解析Product
        /// </summary>
        /// <param name="elemProductVersion">Product Version element</param>
        /// <returns></returns>
        private ProductModel ParseProduct(XElement elemProductVersion, bool isOrigVersion)
        {
            var model = new ProductModel(isOrigVersion);
            // FWVer is required on the element parsed; reading it throws when the attribute is
            // absent.
            string version = elemProductVersion.Attribute("FWVer").Value;

            var elemProdIdent = elemProductVersion.Element("ProdIdent");
            if (elemProdIdent != null)
            {
                // ProdCate and ProdClass are required whenever ProdIdent exists; the other
                // identity attributes may be absent.
                model.ProdCate = elemProdIdent.Attribute("ProdCate").Value;
                model.ProdClass = elemProdIdent.Attribute("ProdClass").Value;
                model.ProdCode = elemProdIdent.Attribute("ProdCode")?.Value;
                model.ProdGroup = elemProdIdent.Attribute("ProdGroup")?.Value;
                model.ProdLevel = elemProdIdent.Attribute("ProdLevel")?.Value;
                model.ProdSeries = elemProdIdent.Attribute("ProdSeries")?.Value;
                model.ProdSubseries = elemProdIdent.Attribute("ProdSubseries")?.Value;
                model.ProdType = elemProdIdent.Attribute("ProdType")?.Value;
                model.SerialNumber = elemProdIdent.Attribute("SerialNumber")?.Value;
                model.VendorCode = elemProdIdent.Attribute("VendorCode")?.Value;
                model.CheckUnit = TypeHelper.ConvertToNullableInt(elemProdIdent.Attribute("CheckUnit")?.Value);
                model.ProdaliasLen = TypeHelper.ConvertToNullableInt(elemProdIdent.Attribute("ProdaliasLen")?.Value);
            }

            var elemProdDescr = elemProductVersion.Element("ProdDescr");
            if (elemProdDescr != null)
            {
                model.PowerId = elemProdDescr.Attribute("PowerId")?.Value;
                string extCard = elemProdDescr.Attribute("IsExtCardAble")?.Value;
                // Accepts 1 or true in any letter case. Any other text, or a missing attribute,
                // gives false: True yields true, while yes yields false.
                model.IsExtCardAble = extCard == "1" || string.Equals(extCard, "true", System.StringComparison.OrdinalIgnoreCase);
                model.VoltPhase = elemProdDescr.Attribute("VoltPhase")?.Value;
                model.ProdBriefName = elemProdDescr.Attribute("ProdBriefName")?.Value;
                model.ProdBriefName_CHS = elemProdDescr.Attribute("ProdBriefName_CHS")?.Value;
                model.ProdBriefName_CHT = elemProdDescr.Attribute("ProdBriefName_CHT")?.Value;
                model.ProdClassName = elemProdDescr.Attribute("ProdClassName")?.Value;
                model.ProdClassName_CHS = elemProdDescr.Attribute("ProdClassName_CHS")?.Value;
                model.ProdClassName_CHT = elemProdDescr.Attribute("ProdClassName_CHT")?.Value;
                model.ProdDescrName = elemProdDescr.Attribute("ProdDescrName")?.Value;
                model.ProdDescrName_CHS = elemProdDescr.Attribute("ProdDescrName_CHS")?.Value;
                model.ProdDescrName_CHT = elemProdDescr.Attribute("ProdDescrName_CHT")?.Value;
                model.ProdFuncName = elemProdDescr.Attribute("ProdFuncName")?.Value;
                model.ProdFuncName_CHS = elemProdDescr.Attribute("ProdFuncName_CHS")?.Value;
                model.ProdFuncName_CHT = elemProdDescr.Attribute("ProdFuncName_CHT")?.Value;
                model.ProdSpecName = elemProdDescr.Attribute("ProdSpecName")?.Value;
                model.ProdSpecName_CHS = elemProdDescr.Attribute("ProdSpecName_CHS")?.Value;
                model.ProdSpecName_CHT = elemProdDescr.Attribute("ProdSpecName_CHT")?.Value;
                model.CommentName = elemProdDescr.Attribute("CommentName")?.Value;
                model.CommentName_CHS = elemProdDescr.Attribute("CommentName_CHS")?.Value;
                model.CommentName_CHT = elemProdDescr.Attribute("CommentName_CHT")?.Value;
                model.IOPoint = TypeHelper.ConvertToNullableInt(elemProdDescr.Attribute("IOPoint")?.Value);
                model.ProdAxisNum = TypeHelper.ConvertToInt(elemProdDescr.Attribute("ProdAxisNum")?.Value, 0);
                model.ProdParamBak = TypeHelper.ConvertToNullableInt(elemProdDescr.Attribute("ProdParamBak")?.Value);
                model.ProdProgAble = TypeHelper.ConvertToNullableInt(elemProdDescr.Attribute("ProdProgAble")?.Value);
                model.SlotNumber = TypeHelper.ConvertToInt(elemProdDescr.Attribute("SlotNumber")?.Value, 0);

                var elemDocuments = elemProdDescr.Element("Documents");
                if (elemDocuments != null)
                {
                    foreach (XElement elemDocumentItem in elemDocuments.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                    {
                        model.DocumentItems.Add(ParseDocumentItem(elemDocumentItem));
                    }
                }
                
                var elemDeviceInfo = elemProdDescr.Element("DeviceInfo"); // 2021-06-17 新服務器增加
                if (elemDeviceInfo != null)
                {
                    // Groups are flattened into one InfoGroups list. Each group keeps the Type of
                    // the FunctionType that contains it, null when Type is missing.
                    foreach (XElement elemItem in elemDeviceInfo.Elements().Where(w => w.Name.ToString() == "FunctionType"))
                    {
                        int? type = TypeHelper.ConvertToNullableInt(elemItem.Attribute("Type")?.Value);
                        foreach (XElement elemGroup in elemItem.Elements().Where(w => w.Name.ToString() == "Group"))
                        {
                            model.InfoGroups.Add(ParseDeviceInfoGroup(elemGroup, type));
                        }
                    }
                }
            }

            var elemProdAppear = elemProductVersion.Element("ProdAppear");
            if (elemProdAppear != null)
            {
                model.ProdIcon = elemProdAppear.Attribute("ProdIcon")?.Value;
                model.ProdNetIcon = elemProdAppear.Attribute("ProdNetIcon")?.Value;
                model.ProdSimIcon = elemProdAppear.Attribute("ProdNetIcon")?.Value;
                model.CurrentConsumption = TypeHelper.ConvertToInt(elemProdAppear.Attribute("CurrentConsumption")?.Value, 0);
                model.ExtCurrentConsumption = TypeHelper.ConvertToInt(elemProdAppear.Attribute("ExtCurrentConsumption")?.Value, 0);
                model.ProdHeight = TypeHelper.ConvertToNullableInt(elemProdAppear.Attribute("ProdHeight")?.Value);
                model.ProdLength = TypeHelper.ConvertToNullableInt(elemProdAppear.Attribute("ProdLength")?.Value);
                model.ProdWeight = TypeHelper.ConvertToNullableInt(elemProdAppear.Attribute("ProdWeight")?.Value);
                model.ProdWidth = TypeHelper.ConvertToInt(elemProdAppear.Attribute("ProdWidth")?.Value, 0);
            }

            var elemModuleIO = elemProductVersion.Element("ModuleIO");
            if (elemModuleIO != null)
            {
                model.ASReadBeginAddr = elemModuleIO.Attribute("ASReadBeginAddr")?.Value;
                model.ASWriteBeginAddr = elemModuleIO.Attribute("ASWriteBeginAddr")?.Value;
                model.MaxParamLength = TypeHelper.ConvertToInt(elemModuleIO.Attribute("MaxParamLength")?.Value, 0);
                model.DEReadLen = TypeHelper.ConvertToInt(elemModuleIO.Attribute("DEReadLen")?.Value, 0);
                model.DEReadLenMax = TypeHelper.ConvertToInt(elemModuleIO.Attribute("DEReadLenMax")?.Value, 0);
                model.DEReadLenMin = TypeHelper.ConvertToInt(elemModuleIO.Attribute("DEReadLenMin")?.Value, 0);
                model.DEWriteLen = TypeHelper.ConvertToInt(elemModuleIO.Attribute("DEWriteLen")?.Value, 0);
                model.DEWriteLenMax = TypeHelper.ConvertToInt(elemModuleIO.Attribute("DEWriteLenMax")?.Value, 0);
                model.DEWriteLenMin = TypeHelper.ConvertToInt(elemModuleIO.Attribute("DEWriteLenMin")?.Value, 0);
                model.InDataDescQuan = TypeHelper.ConvertToInt(elemModuleIO.Attribute("InDataDescQuan")?.Value, 0);
                model.OutDataDescQuan = TypeHelper.ConvertToInt(elemModuleIO.Attribute("OutDataDescQuan")?.Value, 0);
            }

            var elemHWDescr = elemProductVersion.Element("HWDescr");
            if (elemHWDescr != null)
            {
                // HWDescr holds both Item- children and a Models child listing Model elements; the
                // two are read into separate lists.
                foreach (XElement elemHWDescrItem in elemHWDescr.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                {
                    model.HWDescrItems.Add(ParseHWDescrItem(elemHWDescrItem));
                }
                var elemHWDescrModels = elemHWDescr.Element("Models");
                if (elemHWDescrModels != null)
                {
                    foreach (XElement elemHWDescrModel in elemHWDescrModels.Elements("Model"))
                    {
                        model.HWDescrModels.Add(ParseHWDescrModel(elemHWDescrModel));
                    }
                }
            }

            var elemInDescr = elemProductVersion.Element("InDescr");
            if (elemInDescr != null)
            {
                // InDescr and OutDescr share ParseIODescrItem; the direction shows only in which
                // list an item lands.
                foreach (XElement elemIODescrItem in elemInDescr.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                {
                    model.InDescrItems.Add(ParseIODescrItem(elemIODescrItem));
                }
            }

            var elemOutDescr = elemProductVersion.Element("OutDescr");
            if (elemOutDescr != null)
            {
                foreach (XElement elemIODescrItem in elemOutDescr.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                {
                    model.OutDescrItems.Add(ParseIODescrItem(elemIODescrItem));
                }
            }
            // DataExch is optional: a missing element or attribute leaves MaxParamToD null.
            model.MaxParamToD = elemProductVersion.Element("DataExch")?.Attribute("MaxParamToD")?.Value;

            var elemInstallLimit = elemProductVersion.Element("InstallLimit");
            if (elemInstallLimit != null)
            {
                // NodeType is required when InstallLimit exists; the other limits tolerate a
                // missing attribute.
                model.NodeType = TypeHelper.ConvertToInt(elemInstallLimit.Attribute("NodeType").Value);
                model.CommModMaxQuan = TypeHelper.ConvertToInt(elemInstallLimit.Attribute("CommModMaxQuan")?.Value, 0);
                model.ExtCard = TypeHelper.ConvertToInt(elemInstallLimit.Attribute("ExtCard")?.Value);
                model.ExtCardMaxQuan = TypeHelper.ConvertToInt(elemInstallLimit.Attribute("ExtCardMaxQuan")?.Value, 0);
                model.FieldDevice = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("FieldDevice")?.Value);
                model.HighSpeedMod = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("HighSpeedMod")?.Value);
                model.HighSpeedModQuan = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("HighSpeedModQuan")?.Value);
                model.InstMainRack = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("InstMainRack")?.Value);
                model.IsRackEnb = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("IsRackEnb")?.Value);
                model.LocationType = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("LocationType")?.Value);
                model.LSlotQuan = TypeHelper.ConvertToInt(elemInstallLimit.Attribute("LSlotQuan")?.Value, 0);
                model.MaxRack = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("MaxRack")?.Value);
                model.RackType = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("RackType")?.Value);
                model.RemModRMaxQuan = TypeHelper.ConvertToInt(elemInstallLimit.Attribute("RemModRMaxQuan")?.Value, 0);
                model.RSlotQuan = TypeHelper.ConvertToInt(elemInstallLimit.Attribute("RSlotQuan")?.Value, 0);
                model.SupportInReg = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("SupportInReg")?.Value);
                model.SupportOutReg = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("SupportOutReg")?.Value);
                model.SetupPos = TypeHelper.ConvertToNullableInt(elemInstallLimit.Attribute("SetupPos")?.Value);
            }

            var elemProdFunSup = elemProductVersion.Element("ProdFunSup");
            if (elemProdFunSup != null)
            {
                // This Monitor is the ProdFunSup child, separate from the Oscilloscope's own
                // Monitor element kept by ParseOscilloscope.
                var elemMonitor = elemProdFunSup.Element("Monitor");
                if (elemMonitor != null)
                {
                    model.MonitorMapping = elemMonitor.Attribute("Mapping")?.Value;
                    model.MonitorValue = elemMonitor.Attribute("Value")?.Value;
                }

                var elemOscilloscope = elemProdFunSup.Element("Oscilloscope");
                if (elemOscilloscope != null)
                {
                    model.Oscilloscope = ParseOscilloscope(elemOscilloscope);
                }

            }

            return model;
        }

        /// <summary>
        /// 解析DeviceInfoGroup
        /// </summary>
        /// <param name="elemGroup">Group Item-N element</param>
        /// <returns></returns>
        private InfoGroupModel ParseDeviceInfoGroup(XElement elemGroup, int? type)
        {
            var model = new InfoGroupModel();
            // Type comes from the enclosing FunctionType, not from the Group element.
            model.Type = type;

            var elemCommunication = elemGroup.Element("Communication");
            if (elemCommunication != null)
            {
                // The exact name Item is matched here, unlike the Item- prefix used by most other
                // lists.
                foreach (var elem in elemCommunication.Elements().Where(x => x.Name.ToString() == "Item"))
                {
                    model.CommunicationItems.Add(ParseDeviceInfoItem(elem));
                }
            }

            var elemStatic = elemGroup.Element("Static");
            if (elemStatic != null)
            {
                foreach (var elem in elemStatic.Elements().Where(x => x.Name.ToString() == "Item"))
                {
                    model.StaticItems.Add(ParseDeviceInfoItem(elem));
                }
            }

            return model;
        }

        /// <summary>
        /// 解析DocumentItem
        /// </summary>
        /// <param name="elemDocumentItem">DocumentItem element</param>
        /// <returns></returns>
        private DocumentItemModel ParseDocumentItem(XElement elemDocumentItem)
        {
            var model = new DocumentItemModel();
            // ItemId is the text after the last hyphen of the element name, so Item-7 gives 7.
            model.ItemId = TypeHelper.ConvertToInt(elemDocumentItem.Name.ToString().Split('-').Last());
            // Title, Version, Type and ProtocolType are read through .Value directly, so a missing
            // one throws.
            model.Title = elemDocumentItem.Attribute("Title").Value;
            // Version is the attribute ParseProducts sets on each document item before the merge.
            model.Version = elemDocumentItem.Attribute("Version").Value;
            model.Type = TypeHelper.ConvertToInt(elemDocumentItem.Attribute("Type").Value);
            model.WorkMode = elemDocumentItem.Attribute("WorkMode")?.Value;
            model.AppSeries = elemDocumentItem.Attribute("AppSeries")?.Value;
            model.ProtocolType = TypeHelper.ConvertToNullableInt(elemDocumentItem.Attribute("ProtocolType").Value);

            return model;
        }

        /// <summary>
        /// 解析DeviceInfoItem
        /// </summary>
        /// <param name="elemItem">Item element</param>
        /// <returns></returns>
        private InfoItemModel ParseDeviceInfoItem(XElement elemItem)
        {
            var model = new InfoItemModel()
            {
                Index = TypeHelper.ConvertToInt(elemItem.Attribute("Index")?.Value),
                Field = TypeHelper.ConvertToInt(elemItem.Attribute("Field")?.Value),
                Name = elemItem.Attribute("Name")?.Value,
                Name_CHS = elemItem.Attribute("Name_CHS")?.Value,
                Name_CHT = elemItem.Attribute("Name_CHT")?.Value,
                ValueName = elemItem.Attribute("ValueName")?.Value,
                ValueName_CHS = elemItem.Attribute("ValueName_CHS")?.Value,
                ValueName_CHT = elemItem.Attribute("ValueName_CHT")?.Value,
            };
            return model;
        }

        /// <summary>
        /// 解析HWDescrItem
        /// </summary>
        /// <param name="elemHWDescrItem">HWDescrItem element</param>
        /// <returns></returns>
        private HWDescrItemModel ParseHWDescrItem(XElement elemHWDescrItem)
        {
            var model = new HWDescrItemModel()
            {
                Location = TypeHelper.ConvertToInt(elemHWDescrItem.Attribute("Location")?.Value),
                Length = TypeHelper.ConvertToInt(elemHWDescrItem.Attribute("Length")?.Value),
                Name = elemHWDescrItem.Attribute("Name")?.Value,
                Name_CHS = elemHWDescrItem.Attribute("Name_CHS")?.Value,
                Name_CHT = elemHWDescrItem.Attribute("Name_CHT")?.Value,
                ContentName = elemHWDescrItem.Attribute("ContentName")?.Value,
                ContentName_CHS = elemHWDescrItem.Attribute("ContentName_CHS")?.Value,
                ContentName_CHT = elemHWDescrItem.Attribute("ContentName_CHT")?.Value,
            };

            return model;
        }

        /// <summary>
        /// 解析HWDescrModel
        /// </summary>
        /// <param name="elemHWDescrModel">Model element</param>
        /// <returns></returns>
        private HWDescrModelModel ParseHWDescrModel(XElement elemHWDescrModel)
        {
            var model = new HWDescrModelModel()
            {
                Index = TypeHelper.ConvertToInt(elemHWDescrModel.Attribute("Index")?.Value),
                ProdWidth = TypeHelper.ConvertToInt(elemHWDescrModel.Attribute("ProdWidth")?.Value),
                CurrentConsumption = TypeHelper.ConvertToInt(elemHWDescrModel.Attribute("CurrentConsumption")?.Value),
                ExtCurrentConsumption = TypeHelper.ConvertToInt(elemHWDescrModel.Attribute("ExtCurrentConsumption")?.Value),
                DI = TypeHelper.ConvertToInt(elemHWDescrModel.Attribute("DI")?.Value),
                DO = TypeHelper.ConvertToInt(elemHWDescrModel.Attribute("DO")?.Value),
                Type = elemHWDescrModel.Attribute("Type")?.Value,
                ExtModuleMaxQuan = TypeHelper.ConvertToNullableInt(elemHWDescrModel.Attribute("ExtModuleMaxQuan")?.Value),
                ExtInPointMaxQuan = TypeHelper.ConvertToNullableInt(elemHWDescrModel.Attribute("ExtInPointMaxQuan")?.Value),
                ExtOutPointMaxQuan = TypeHelper.ConvertToNullableInt(elemHWDescrModel.Attribute("ExtOutPointMaxQuan")?.Value),
                ExtInOutPointMaxQuan = TypeHelper.ConvertToNullableInt(elemHWDescrModel.Attribute("ExtInOutPointMaxQuan")?.Value),
            };

            return model;
        }

        /// <summary>
        /// 解析DescrItem
        /// </summary>
        /// <param name="elemIODescrItem">IODescrItem element</param>
        /// <returns></returns>
        private IODescrItemModel ParseIODescrItem(XElement elemIODescrItem)
        {
            var model = new IODescrItemModel()
            {
                DataUnit = TypeHelper.ConvertToInt(elemIODescrItem.Attribute("DataUnit")?.Value),
                WordBegin = TypeHelper.ConvertToInt(elemIODescrItem.Attribute("WordBegin")?.Value),
                BitBegin = TypeHelper.ConvertToInt(elemIODescrItem.Attribute("BitBegin")?.Value),
                Length = TypeHelper.ConvertToInt(elemIODescrItem.Attribute("Length")?.Value),
                Name = elemIODescrItem.Attribute("Name")?.Value,
                Name_CHS = elemIODescrItem.Attribute("Name_CHS")?.Value,
                Name_CHT = elemIODescrItem.Attribute("Name_CHT")?.Value,
            };
            return model;
        }

        /// <summary>
        /// 解析Oscilloscope
        /// </summary>
        /// <param name="elemOscilloscope">Oscilloscope element</param>
        /// <returns></returns>
        private OscilloscopeModel ParseOscilloscope(XElement elemOscilloscope)
        {
            // Scalar settings become fields, while most nested parts are kept as raw XElement
            // references into the parsed version element, null when absent.
            var model = new OscilloscopeModel();
            model.BandWidth = elemOscilloscope.Attribute("BandWidth")?.Value;
            model.CommunicationFreq = elemOscilloscope.Attribute("CommunicationFreq")?.Value;
            model.ChannelNumber = TypeHelper.ConvertToInt(elemOscilloscope.Attribute("ChannelNumber")?.Value);
            model.RecordTime = TypeHelper.ConvertToInt(elemOscilloscope.Attribute("RecordTime")?.Value);
            model.AuxiliaryFunction = elemOscilloscope.Element("AuxiliaryFunction");
            model.DataLoger = elemOscilloscope.Element("DataLoger");
            model.DataTracer = elemOscilloscope.Element("DataTracer");
            model.DeviceDataTypes = elemOscilloscope.Element("DeviceDataTypes");
            model.Monitor = elemOscilloscope.Element("Monitor");
            model.QuickSettings = elemOscilloscope.Element("QuickSettings");
            model.SamplingFrequencySetting = elemOscilloscope.Element("SamplingFrequencySetting");
            model.SamplingPeriod = elemOscilloscope.Element("SamplingPeriod");
            model.UserArray = elemOscilloscope.Element("UserArray");

            var elemNormalItems = elemOscilloscope.Element("NormalItems");
            if (elemNormalItems != null)
            {
                // Matched by the Item- prefix; AddressItems below use the AddressItem prefix
                // without a hyphen.
                foreach(var elemItem in elemNormalItems.Elements().Where(w => w.Name.ToString().StartsWith("Item-")))
                {
                   model.NormalItems.Add(ParseNormalItem(elemItem));
                }
            }

            var elemAddressItems = elemOscilloscope.Element("AddressItems");
            if (elemAddressItems != null)
            {
                foreach (var elemItem in elemAddressItems.Elements().Where(w => w.Name.ToString().StartsWith("AddressItem")))
                {
                    model.AddressItems.Add(ParseAddressItem(elemItem));
                }
            }

            return model;
        }

        /// <summary>
        /// 解析NormalItem
        /// </summary>
        /// <param name="elemItem">Item element</param>
        /// <returns></returns>
        private NormalItemModel ParseNormalItem(XElement elemItem)
        {
            var model = new NormalItemModel()
            {
                Name = elemItem.Attribute("Name")?.Value,
                Name_CHT = elemItem.Attribute("Name_CHT")?.Value,
                Name_CHS = elemItem.Attribute("Name_CHS")?.Value,
                Scale = elemItem.Attribute("Scale")?.Value,
                Unit = elemItem.Attribute("Unit")?.Value,
                Address = TypeHelper.ConvertToInt(elemItem.Attribute("Address")?.Value)
            };
            return model;
        }

        /// <summary>
        /// 解析AddressItem
        /// </summary>
        /// <param name="elemAddressItem">AddressItem element</param>
        /// <returns></returns>
        private AddressItemModel ParseAddressItem(XElement elemAddressItem)
        {
            var model = new AddressItemModel();
            model.Definition = elemAddressItem.Attribute("Definition")?.Value;
            model.Address = TypeHelper.ConvertToInt(elemAddressItem.Attribute("Address")?.Value);
            // An address item holds RangeBitItem- children, each holding BitItem- children, giving
            // three levels parsed by the methods below.
            foreach(var elemRangeBitItem in elemAddressItem.Elements().Where(w => w.Name.ToString().StartsWith("RangeBitItem-")))
            {
                model.RangeBitItems.Add(ParseRangeBitItem(elemRangeBitItem));
            }
            return model;
        }

        /// <summary>
        /// 解析RangeBitItem
        /// </summary>
        /// <param name="elemRangeBitItem">RangeBitItem element</param>
        /// <returns></returns>
        private RangeBitItemModel ParseRangeBitItem(XElement elemRangeBitItem)
        {
            var model = new RangeBitItemModel();
            model.Definition = elemRangeBitItem.Attribute("Definition")?.Value;
            model.Range = elemRangeBitItem.Attribute("Range")?.Value;
            foreach (var elemBitItem in elemRangeBitItem.Elements().Where(w => w.Name.ToString().StartsWith("BitItem-")))
            {
                model.BitItems.Add(ParseBitItem(elemBitItem));
            }
            return model;
        }

        /// <summary>
        /// 解析BitItem
        /// </summary>
        /// <param name="elemBitItem">BitItem element</param>
        /// <returns></returns>
        private BitItemModel ParseBitItem(XElement elemBitItem)
        {
            var model = new BitItemModel();
            model.Title = elemBitItem.Attribute("Title")?.Value;
            model.Value = elemBitItem.Attribute("Value")?.Value;
            return model;
        }

        /// <summary>
        /// 解析Parameter
        /// </summary>
        /// <param name="elemParameterVersion">Parameter Version element</param>
        /// <returns></returns>
        private ParameterModel ParseParameter(XElement elemParameterVersion, bool isOrigVersion)
        {
            // isOrigVersion marks the model built from OrigVersion; for Version entries the
            // element is the merged copy.
            var model = new ParameterModel(isOrigVersion);
            // FWVer is required here, while MinCompFWVer may be missing.
            model.FWVer = elemParameterVersion.Attribute("FWVer").Value;
            model.MinCompFWVer = elemParameterVersion.Attribute("MinCompFWVer")?.Value;
            var elemGroup = elemParameterVersion.Element("Group");
            // Group is required, because ParseGroupList reads its children without a null check.
            // Level 0 starts the recursion from Group- through Sub1Group- to Sub3Group-.
            model.GroupList = ParseGroupList(elemGroup, model, 0);
            var elemParam = elemParameterVersion.Element("Param");
            // With no Param element, elemParam?. passes null to ConvertToInt, so Endian takes
            // whatever that converter returns for null.
            model.Endian = TypeHelper.ConvertToInt(elemParam?.Attribute("Endian")?.Value);
            if (elemParam != null)
            {
                foreach (XElement elemParamItem in elemParam.Elements().Where(x => x.Name.ToString().StartsWith("Param-")))
                {
                    // The parameter number is the suffix of the element name, so Param-25 gives
                    // 25.
                    int paramId = TypeHelper.ConvertToInt(elemParamItem.Name.ToString().Split('-').Last());
                    model.ParamList.Add(ParseParam(elemParamItem, model, paramId));
                }
            }
            var elemCheckPar = elemParameterVersion.Element("CheckPar");
            if (elemCheckPar != null)
            {
                foreach (XElement elemCheckParParam in elemCheckPar.Elements().Where(x => x.Name.ToString().StartsWith("Param-")))
                {
                    int paramId = TypeHelper.ConvertToInt(elemCheckParParam.Name.ToString().Split('-').Last());
                    model.CheckParList.Add(ParseCheckPar(elemCheckParParam, paramId));
                }
            }
            var elemComboPar = elemParameterVersion.Element("ComboPar");
            if (elemComboPar != null)
            {
                foreach (XElement elemComboParParam in elemComboPar.Elements().Where(x => x.Name.ToString().StartsWith("Param-")))
                {
                    int paramId = TypeHelper.ConvertToInt(elemComboParParam.Name.ToString().Split('-').Last());
                    // ComboPar items from all parameters go into one flat list; each item keeps
                    // its parameter number, so they can be regrouped.
                    foreach (XElement elemComboParParamItem in elemComboParParam.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                    {
                        model.ComboParItemList.Add(ParseComboItem(elemComboParParamItem, paramId));
                    }
                }
            }
            var elemBitPar = elemParameterVersion.Element("BitPar");
            if (elemBitPar != null)
            {
                foreach (XElement elemBitParParam in elemBitPar.Elements().Where(x => x.Name.ToString().StartsWith("Param-")))
                {
                    int paramId = TypeHelper.ConvertToInt(elemBitParParam.Name.ToString().Split('-').Last());
                    // Each Set- child of a bit parameter becomes one SetModel, typed through the
                    // bit-set mapping in ParseSet.
                    foreach (XElement elemSet in elemBitParParam.Elements().Where(x => x.Name.ToString().StartsWith("Set-")))
                    {
                        model.BitParSetList.Add(ParseSet(elemSet, model, paramId));
                    }
                }
            }
            var elemBitComboPar = elemParameterVersion.Element("BitComboPar");
            if (elemBitComboPar != null)
            {
                foreach (XElement elemBitComboParParam in elemBitComboPar.Elements().Where(x => x.Name.ToString().StartsWith("Param-")))
                {
                    int paramId = TypeHelper.ConvertToInt(elemBitComboParParam.Name.ToString().Split('-').Last());
                    foreach (XElement elemBitComboParSet in elemBitComboParParam.Elements().Where(x => x.Name.ToString().StartsWith("ComboSet-")))
                    {
                        // BitComboPar nests one level deeper than ComboPar: items carry both the
                        // parameter number and the ComboSet- number, so Param-4, ComboSet-2,
                        // Item-1 gives paramId 4, setId 2 and ItemId 1.
                        int setId = TypeHelper.ConvertToInt(elemBitComboParSet.Name.ToString().Split('-').Last());
                        foreach (var elemBitComboParSetItem in elemBitComboParSet.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                        {
                            var item = ParseComboItem(elemBitComboParSetItem, paramId, setId);
                            model.BitComboSetItemList.Add(item);
                        }
                    }
                }
            }
            var elemAssocPar = elemParameterVersion.Element("AssocPar");
            if (elemAssocPar != null)
            {
                foreach (XElement elemAssocParItem in elemAssocPar.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                {
                    model.AssocParList.Add(ParseAssocParItem(elemAssocParItem, model));
                }
            }
            return model;
        }

        /// <summary>
        /// 解析GroupList
        /// </summary>
        /// <param name="elemGroup">Group element</param>
        /// <param name="groupLevel">Group等級，0:Group-; 1:Sub1Group-; 2:Sub2Group-; 3:Sub3Group-</param>
        /// <returns></returns>
        private List<GroupModel> ParseGroupList(XElement elemGroup, ParameterModel parameter, int groupLevel)
        {
            string elemName;
            // The level selects the name prefix: 0 gives Group-, 1 gives Sub1Group-, 2 gives
            // Sub2Group-, and 3 or more give Sub3Group-.
            switch (groupLevel)
            {
                case 0:
                    elemName = "Group-";
                    break;
                case 1:
                    elemName = "Sub1Group-";
                    break;
                case 2:
                    elemName = "Sub2Group-";
                    break;
                default:
                    // Levels above 3 keep matching Sub3Group-, so Sub3Group- elements nested
                    // inside each other are also read, one level per recursion.
                    elemName = "Sub3Group-";
                    break;
            }
            List<GroupModel> groups = new List<GroupModel>();
            // Matching is by prefix, so Group-1 is found at level 0 but Sub1Group-1 is not, since
            // its name starts with Sub.
            foreach (XElement elem in elemGroup.Elements().Where(x => x.Name.ToString().StartsWith(elemName)))
            {
                // The recursion ends when an element has no children with the next prefix, which
                // returns an empty list.
                var group = ParseGroup(elem, parameter, groupLevel);
                groups.Add(group);
            }
            return groups;
        }

        /// <summary>
        /// 解析Group
        /// </summary>
        /// <param name="elemGroup">Group Item-N element</param>
        /// <returns></returns>
        private GroupModel ParseGroup(XElement elemGroup, ParameterModel parameter, int groupLevel)
        {
            var group = new GroupModel(parameter, false);
            // Id is the name suffix, so Sub2Group-5 gives 5.
            group.Id = TypeHelper.ConvertToInt(elemGroup.Name.ToString().Split('-').Last());
            group.ParamNo = elemGroup.Attribute("ParamNo")?.Value;
            group.AdvParamNo = elemGroup.Attribute("AdvParamNo")?.Value;
            group.HidParamNo = elemGroup.Attribute("HidParamNo")?.Value;
            group.Name = elemGroup.Attribute("Name")?.Value;
            group.Name_CHS = elemGroup.Attribute("Name_CHS")?.Value;
            group.Name_CHT = elemGroup.Attribute("Name_CHT")?.Value;
            group.GroupAttr = TypeHelper.ConvertToNullableInt(elemGroup.Attribute("GroupAttr")?.Value, true);
            // Sub-groups are searched among this group's own children, one level deeper.
            group.SubGroupList = ParseGroupList(elemGroup, parameter, groupLevel + 1);
            return group;
        }

        /// <summary>
        /// 解析Param
        /// </summary>
        /// <param name="elemParamItem">Param Param-N element</param>
        /// <returns></returns>
        private ParamModel ParseParam(XElement elemParamItem, ParameterModel parameter, int paramId)
        {
            var fieldNo = TypeHelper.ConvertToInt(elemParamItem.Attribute("Field")?.Value);
            ParamModel model;
            // The Field number picks the model subclass through ToFieldType and the non-bit-set
            // mapping; a field that maps to Checkbox, for example, yields a CheckParamModel.
            var controlType = GetParamControlType(TypeHelper.ToFieldType(fieldNo));
            switch (controlType)
            {
                // BitParamModel comes only from this mapping; the sets belonging to it are parsed
                // separately into BitParSetList.
                case ParamControlType.BitPar:
                    model = new BitParamModel(parameter, paramId);
                    break;
                case ParamControlType.CheckPar:
                    model = new CheckParamModel(parameter, paramId);
                    break;
                case ParamControlType.ComboPar:
                    model = new ComboParamModel(parameter, paramId);
                    break;
                default:
                    model = new ParamModel(parameter, paramId);
                    break;
            }
            model.Field = fieldNo;
            model.Size = TypeHelper.ConvertToInt(elemParamItem.Attribute("Size")?.Value);
            model.Address = TypeHelper.ConvertToNullableInt(elemParamItem.Attribute("Address")?.Value, true); // Hex(8) -> Int32
            model.CmdAttr = TypeHelper.ConvertToNullableInt(elemParamItem.Attribute("CmdAttr")?.Value, true); // Hex(8) -> Int32
            model.Type = elemParamItem.Attribute("Type")?.Value;
            model.Max = elemParamItem.Attribute("Max")?.Value;
            model.Min = elemParamItem.Attribute("Min")?.Value;
            model.Default = elemParamItem.Attribute("Default")?.Value;
            model.HlpLink = elemParamItem.Attribute("HlpLink")?.Value;
            model.Name = elemParamItem.Attribute("Name")?.Value;
            model.Name_CHS = elemParamItem.Attribute("Name_CHS")?.Value;
            model.Name_CHT = elemParamItem.Attribute("Name_CHT")?.Value;
            model.UnitName = elemParamItem.Attribute("UnitName")?.Value;
            model.UnitName_CHS = elemParamItem.Attribute("UnitName_CHS")?.Value;
            model.UnitName_CHT = elemParamItem.Attribute("UnitName_CHT")?.Value;
            model.ParamAttr = elemParamItem.Attribute("ParamAttr")?.Value;
            model.FieldAttr = elemParamItem.Attribute("FieldAttr")?.Value;
            return model;
        }

        /// <summary>
        /// 解析CheckPar
        /// </summary>
        /// <param name="elemCheckParParam">CheckPar Param-N element</param>
        /// <returns></returns>
        private CheckParModel ParseCheckPar(XElement elemCheckParParam, int paramId)
        {
            var model = new CheckParModel(paramId)
            {
                Name = elemCheckParParam.Attribute("Name")?.Value,
                Name_CHS = elemCheckParParam.Attribute("Name_CHS")?.Value,
                Name_CHT = elemCheckParParam.Attribute("Name_CHT")?.Value,
            };
            return model;
        }

        /// <summary>
        /// 解析Set
        /// </summary>
        /// <param name="elemSet">Set Set-N element</param>
        /// <returns></returns>
        private SetModel ParseSet(XElement elemSet, ParameterModel parameter, int paramId)
        {
            // setId is taken from the Set- suffix first, since every SetModel subclass needs it in
            // its constructor.
            var setId = TypeHelper.ConvertToInt(elemSet.Name.ToString().Split('-').Last());
            var fieldNo = TypeHelper.ConvertToInt(elemSet.Attribute("Field")?.Value);
            SetModel model;
            // The bit-set mapping is used, so NumberParameter and similar fields become a plain
            // SetModel here; only Checkbox and the combobox kinds get a special subclass.
            var controlType = GetParamControlType(TypeHelper.ToFieldType(fieldNo),true);
            switch (controlType)
            {
                case ParamControlType.CheckPar:
                    model = new CheckSetModel(parameter,paramId,setId);
                    break;
                case ParamControlType.ComboPar:
                    model = new ComboSetModel(parameter, paramId, setId);
                    break;
                default:
                    model = new SetModel(parameter, paramId, setId);
                    break;
            }
            model.Field = fieldNo;
            model.Size = TypeHelper.ConvertToInt(elemSet.Attribute("Size")?.Value);
            model.Address = TypeHelper.ConvertToNullableInt(elemSet.Attribute("Address")?.Value, true); // Hex(8) -> Int32
            model.CmdAttr = TypeHelper.ConvertToNullableInt(elemSet.Attribute("CmdAttr")?.Value, true); // Hex(8) -> Int32
            model.Max = elemSet.Attribute("Max")?.Value;
            model.Min = elemSet.Attribute("Min")?.Value;
            model.Default = elemSet.Attribute("Default")?.Value;
            model.HlpLink = elemSet.Attribute("HlpLink")?.Value;
            model.Name = elemSet.Attribute("Name")?.Value;
            model.Name_CHS = elemSet.Attribute("Name_CHS")?.Value;
            model.Name_CHT = elemSet.Attribute("Name_CHT")?.Value;
            model.LabelName = elemSet.Attribute("LabelName")?.Value;
            model.LabelName_CHS = elemSet.Attribute("LabelName_CHS")?.Value;
            model.LabelName_CHT = elemSet.Attribute("LabelName_CHT")?.Value;
            model.UnitName = elemSet.Attribute("UnitName")?.Value;
            model.UnitName_CHS = elemSet.Attribute("UnitName_CHS")?.Value;
            model.UnitName_CHT = elemSet.Attribute("UnitName_CHT")?.Value;
            model.BitAttr = elemSet.Attribute("BitAttr")?.Value;
            model.FieldAttr = elemSet.Attribute("FieldAttr")?.Value;
            return model;
        }

        /// <summary>
        /// 解析ComboItem
        /// </summary>
        /// <param name="elemComboItem">ComboItem Item element</param>
        /// <returns></returns>
        private ComboItemModel ParseComboItem(XElement elemComboItem, int paramId, int? setId = null)
        {
            // Items from ComboPar come without a setId and use the one-argument constructor;
            // BitComboPar items pass a setId and use the two-argument one.
            var model = setId == null ? new ComboItemModel(paramId) : new ComboItemModel(paramId,(int)setId);
            model.ItemId = TypeHelper.ConvertToInt(elemComboItem.Name.ToString().Split('-').Last());
            // Name and Index are required, and a missing one throws; the other attributes are
            // optional.
            model.Name = elemComboItem.Attribute("Name").Value;
            model.Index = TypeHelper.ConvertToInt(elemComboItem.Attribute("Index").Value);
            model.ItemGrpNo = elemComboItem.Attribute("ItemGrpNo")?.Value;
            model.Name_CHS = elemComboItem.Attribute("Name_CHS")?.Value;
            model.Name_CHT = elemComboItem.Attribute("Name_CHT")?.Value;
            return model;
        }

        /// <summary>
        /// 解析AssocParItem
        /// </summary>
        /// <param name="elemAssocParItem">AssocPar Item element</param>
        /// <returns></returns>
        private AssocParItemModel ParseAssocParItem(XElement elemAssocParItem, ParameterModel parameter)
        {
            // ItemId is the suffix of the Item- name; Condition and Control below are required
            // integers.
            int itemId = TypeHelper.ConvertToInt(elemAssocParItem.Name.ToString().Split('-').Last());
            var model = new AssocParItemModel(parameter,itemId)
            {
                Condition = TypeHelper.ConvertToInt(elemAssocParItem.Attribute("Condition").Value),
                Control = TypeHelper.ConvertToInt(elemAssocParItem.Attribute("Control").Value),
                SrcParamNo = elemAssocParItem.Attribute("SrcParamNo")?.Value,
                SrcBitNo = elemAssocParItem.Attribute("SrcBitNo")?.Value,
                SrcValue1 = elemAssocParItem.Attribute("SrcValue1")?.Value,
                SrcValue2 = elemAssocParItem.Attribute("SrcValue2")?.Value,
                DstGroupNo = elemAssocParItem.Attribute("DstGroupNo")?.Value,
                DstParamNo = elemAssocParItem.Attribute("DstParamNo")?.Value,
                DstBitNo = elemAssocParItem.Attribute("DstBitNo")?.Value,
                ComboGrpNo = elemAssocParItem.Attribute("ComboGrpNo")?.Value,
                DstValue = elemAssocParItem.Attribute("DstValue")?.Value,
            };

            return model;
        }

        /// <summary>
        /// 解析Communication
        /// </summary>
        /// <param name="elemCommunicationVersion">Communication Version element</param>
        /// <returns></returns>
        private CommunicationModel ParseCommunication(XElement elemCommunicationVersion, bool isOrigVersion)
        {
            var model = new CommunicationModel(isOrigVersion);
            model.FWVer = elemCommunicationVersion.Attribute("FWVer").Value;

            var elemPort = elemCommunicationVersion.Element("Port");
            if (elemPort != null)
            {
                // Read before the ports so that each port can be compared with it.
                model.DefPCCommPortId = TypeHelper.ConvertToNullableInt(elemPort.Attribute("DefPCCommPortId")?.Value);
                foreach (XElement elemPortID in elemPort.Elements().Where(x => x.Name.ToString().StartsWith("Port-")))
                {
                    model.Ports.Add(ParsePort(elemPortID, model.DefPCCommPortId));
                }
            }

            var elemBaudrate = elemCommunicationVersion.Element("Baudrate");
            if (elemBaudrate != null)
            {
                foreach (XElement elemBaudID in elemBaudrate.Elements().Where(x => x.Name.ToString().StartsWith("Baud-")))
                {
                    // Baud, Format and ProtMode entries with an empty or missing value are skipped
                    // rather than stored, so the lists hold only non-empty strings.
                    string baudrate = elemBaudID.Attribute("bps")?.Value;
                    if (!string.IsNullOrEmpty(baudrate))
                    {
                        model.Baudrates.Add(baudrate);
                    }
                }
            }

            var elemFormat = elemCommunicationVersion.Element("Format");
            if (elemFormat != null)
            {
                foreach (XElement elemFormatID in elemFormat.Elements().Where(x => x.Name.ToString().StartsWith("Format-")))
                {
                    string format = elemFormatID.Attribute("Type")?.Value;
                    if (!string.IsNullOrEmpty(format))
                    {
                        model.Formats.Add(format);
                    }
                }
            }

            var elemProtocolMode = elemCommunicationVersion.Element("ProtocolMode");
            if (elemProtocolMode != null)
            {
                foreach (XElement elemProtocolModeID in elemProtocolMode.Elements().Where(x => x.Name.ToString().StartsWith("ProtMode-")))
                {
                    string mode = elemProtocolModeID.Attribute("Mode")?.Value;
                    if (!string.IsNullOrEmpty(mode))
                    {
                        model.ProtocolModes.Add(mode);
                    }
                }
            }

            return model;
        }

        /// <summary>
        /// 解析PortId
        /// </summary>
        /// <param name="elemPortId">PortID Port-N element</param>
        /// <param name="defPCCommPortId">DefPCCommPortId</param>
        /// <returns></returns>
        private PortModel ParsePort(XElement elemPortId, int? defPCCommPortId)
        {
            var model = new PortModel();
            // IsFwdEnb and IsPortScanEnb are required on each port; the rest may be absent.
            model.IsFwdEnb = TypeHelper.ConvertToInt(elemPortId.Attribute("IsFwdEnb").Value);
            model.IsPortScanEnb = TypeHelper.ConvertToInt(elemPortId.Attribute("IsPortScanEnb").Value);
            model.Name = elemPortId.Attribute("Name")?.Value;
            model.Name_CHS = elemPortId.Attribute("Name_CHS")?.Value;
            model.Name_CHT = elemPortId.Attribute("Name_CHT")?.Value;
            model.PortId = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("Id")?.Value);
            model.DefItemNum = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("DefItemNum")?.Value);
            model.IsQIPPortEnb = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("IsQIPPortEnb")?.Value);
            model.IsQIPProtEnb = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("IsQIPProtEnb")?.Value);
            model.ScanTableQuan = TypeHelper.ConvertToNullableInt(elemPortId.Attribute("ScanTableQuan")?.Value);

            foreach (var elemItem in elemPortId.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
            {
                model.PortItems.Add(ParsePortItem(elemItem));
            }

            // Both values must be present and equal. With DefPCCommPortId 2, the port with Id 2 is
            // the default; with no DefPCCommPortId no port is. The HasValue test stops a port
            // lacking Id from matching a missing default, since two null ints compare equal in C#.
            model.IsDefPCCommPort = defPCCommPortId.HasValue && defPCCommPortId == model.PortId;
            return model;
        }

        /// <summary>
        /// 解析PortItem
        /// </summary>
        /// <param name="elemPortItem">PortItem element</param>
        /// <returns></returns>
        private PortItemModel ParsePortItem(XElement elemPortItem)
        {
            // InterfaceType and ProtocolType are required; every other attribute is optional.
            var model = new PortItemModel()
            {
                InterfaceType = elemPortItem.Attribute("InterfaceType").Value,
                ProtocolType = elemPortItem.Attribute("ProtocolType").Value,
                DefIPNum = elemPortItem.Attribute("DefIPNum")?.Value,
                DefSubMask = elemPortItem.Attribute("DefSubMask")?.Value,
                DefGateway = elemPortItem.Attribute("DefGateway")?.Value,
                RTUMapping = elemPortItem.Attribute("RTUMapping")?.Value,
                SupportedBauds = elemPortItem.Attribute("SupportedBauds")?.Value,
                DefIPMode = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefIPMode")?.Value),
                DefPortNum = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefPortNum")?.Value),
                DefStationNum = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefStationNum")?.Value),
                TCPConQua1 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("TCPConQua1")?.Value),
                TCPConQua2 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("TCPConQua2")?.Value),
                CIPConQua1 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("CIPConQua1")?.Value),
                CIPConQua2 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("CIPConQua2")?.Value),
                CIPConQuan1 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("CIPConQuan1")?.Value),
                CIPConQuan2 = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("CIPConQuan2")?.Value),
                SlaveRespMaxMs = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("SlaveRespMaxMs")?.Value),
                TCPConQuaGroup = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("TCPConQuaGroup")?.Value),
                RPIMin = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("RPIMin")?.Value),
                PPS = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("PPS")?.Value),
                RPISupport = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("RPISupport")?.Value),
                DefFormat = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefFormat")?.Value),
                DefBaud = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefBaud")?.Value),
                DataExchMaster = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DataExchMaster")?.Value),
                DEMaxItem = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DEMaxItem")?.Value),
                DefMode = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DefMode")?.Value),
                LEDSupport = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("LEDSupport")?.Value),
                DEStructVer = TypeHelper.ConvertToNullableInt(elemPortItem.Attribute("DEStructVer")?.Value),
            };

            return model;
        }

        /// <summary>
        /// 解析Register
        /// </summary>
        /// <param name="elemRegisterVersion">Register Version element</param>
        /// <returns></returns>
        private RegisterModel ParseRegister(XElement elemRegisterVersion, bool isOrigVersion)
        {
            var model = new RegisterModel(isOrigVersion);
            model.FWVer = elemRegisterVersion.Attribute("FWVer").Value;

            // A version without DeviceTable yields a RegisterModel with no devices.
            var elemDeviceTable = elemRegisterVersion.Element("DeviceTable");
            if (elemDeviceTable != null)
            {
                foreach (var elemDevice in elemDeviceTable.Elements().Where(x => x.Name.ToString().StartsWith("Device-")))
                {
                    model.Devices.Add(ParseDevice(elemDevice));
                }
            }

            return model;
        }

        /// <summary>
        /// 解析Device
        /// </summary>
        /// <param name="elemDevice">Device element</param>
        /// <returns></returns>
        private DeviceItemModel ParseDevice(XElement elemDevice)
        {
            var model = new DeviceItemModel();
            model.Name = elemDevice.Attribute("Name")?.Value;
            model.Name_CHS = elemDevice.Attribute("Name_CHS")?.Value;
            model.Name_CHT = elemDevice.Attribute("Name_CHT")?.Value;
            model.DataExchReadLocViStus = TypeHelper.ConvertToNullableInt(elemDevice.Attribute("DataExchReadLocViStus")?.Value);
            model.DataExchWriteLocViStus = TypeHelper.ConvertToNullableInt(elemDevice.Attribute("DataExchWriteLocViStus")?.Value);
            model.IsDotAvbl = TypeHelper.ConvertToNullableInt(elemDevice.Attribute("IsDotAvbl")?.Value);
            model.NumSys = TypeHelper.ConvertToNullableInt(elemDevice.Attribute("NumSys")?.Value);
            model.ObjType = TypeHelper.ConvertToNullableInt(elemDevice.Attribute("ObjType")?.Value);
            model.Visible = TypeHelper.ConvertToNullableInt(elemDevice.Attribute("Visible")?.Value);

            // Address- children are added in document order.
            foreach (var elemAddress in elemDevice.Elements().Where(x => x.Name.ToString().StartsWith("Address-")))
            {
                model.AddressList.Add(ParseAddress(elemAddress));
            }

            return model;
        }

        /// <summary>
        /// 解析Address
        /// </summary>
        /// <param name="elemAddress">Address element</param>
        /// <returns></returns>
        private AddressModel ParseAddress(XElement elemAddress)
        {
            // Address texts stay strings as written; only the two lengths are converted to int.
            var model = new AddressModel()
            {
                AHAddr = elemAddress.Attribute("AHAddr")?.Value,
                DecAddr1 = elemAddress.Attribute("DecAddr1")?.Value,
                DecAddr2 = elemAddress.Attribute("DecAddr2")?.Value,
                HexAddr = elemAddress.Attribute("HexAddr")?.Value,
                UserRange = elemAddress.Attribute("UserRange")?.Value,
                AddrLen = TypeHelper.ConvertToInt(elemAddress.Attribute("AddrLen")?.Value),
                AHAddrLen = TypeHelper.ConvertToInt(elemAddress.Attribute("AHAddrLen")?.Value),
            };

            return model;
        }

        /// <summary>
        /// 解析Exception
        /// </summary>
        /// <param name="elemExceptionVersion">Exception Version element</param>
        /// <returns></returns>
        private ExceptionModel ParseException(XElement elemExceptionVersion, bool isOrigVersion)
        {
            var model = new ExceptionModel(isOrigVersion);
            // The element names come from the enum, so ExceptionType.Warning reads the Warning
            // element and ExceptionType.Error reads Error; renaming either enum member changes
            // which element is read.
            var elemWarnings = elemExceptionVersion.Element(ExceptionType.Warning.ToString());
            if (elemWarnings != null)
            {
                foreach (var elemItem in elemWarnings.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                {
                    // Warnings and errors use the same item parser and model type; only the list
                    // they go into tells them apart.
                    model.WarningItems.Add(ParseErrorItem(elemItem));
                }
            }
            var elemErrors = elemExceptionVersion.Element(ExceptionType.Error.ToString());
            if (elemErrors != null)
            {
                foreach (var elemItem in elemErrors.Elements().Where(x => x.Name.ToString().StartsWith("Item-")))
                {
                    model.ErrorItems.Add(ParseErrorItem(elemItem));
                }
            }
            return model;
        }

        /// <summary>
        /// 解析Item
        /// </summary>
        /// <param name="elemItem">Item element</param>
        /// <returns></returns>
        private ErrorItemModel ParseErrorItem(XElement elemItem)
        {
            // Code is required on every item; the plain, _CHS and _CHT text variants are all
            // optional.
            var model = new ErrorItemModel()
            {
                Code = elemItem.Attribute("Code").Value,
                AlarmContentName = elemItem.Attribute("AlarmContentName")?.Value,
                AlarmContentName_CHS = elemItem.Attribute("AlarmContentName_CHS")?.Value,
                AlarmContentName_CHT = elemItem.Attribute("AlarmContentName_CHT")?.Value,
                AlarmReasonName = elemItem.Attribute("AlarmReasonName")?.Value,
                AlarmReasonName_CHS = elemItem.Attribute("AlarmReasonName_CHS")?.Value,
                AlarmReasonName_CHT = elemItem.Attribute("AlarmReasonName_CHT")?.Value,
                DescrName = elemItem.Attribute("DescrName")?.Value,
                DescrName_CHS = elemItem.Attribute("DescrName_CHS")?.Value,
                DescrName_CHT = elemItem.Attribute("DescrName_CHT")?.Value,
                SolutionName = elemItem.Attribute("SolutionName")?.Value,
                SolutionName_CHS = elemItem.Attribute("SolutionName_CHS")?.Value,
                SolutionName_CHT = elemItem.Attribute("SolutionName_CHT")?.Value,
            };

            return model;
        }
        #endregion
    }
}
