/*
 * Builds a bindable description of one device from one of three sources. The first constructor
 * reads an XML device description element. The second reads a catalogue node, with a flag that
 * switches to EDS-style node attributes. The third reads an EDS file on disk through EdsParser,
 * switching on the file format. Each constructor fills only its own subset of the shared fields,
 * such as category, class, series names, type, versions and the attribute dictionary, and leaves
 * the rest at their defaults. A PropertyChanged handler pushes a cleared selection up to the
 * owning Subseries, and Dispose unhooks that handler and empties the collections. EdsInfo carries
 * the attributes of one entry in a description's Documents list.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using PelreLin.DIAStudio.Core.Helper;
using PelreLin.DranoVel.Core.IO;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;

#endregion

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    /// <summary>
    /// Only members that go through GetProperty/SetProperty use the ViewModelBase store; prodCate,
    /// prodClass, prodSeries and the auto-properties are plain values assigned in the constructors.
    /// </summary>
    public class DeviceInfo : ViewModelBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// These are internal so EdsInfo reads Title, Type and ProtocolType with the same spelling;
        /// AttrTitle also decides whether the document scan runs when it is the last rule path.
        /// </summary>
        internal static readonly string AttrProdCate = "ProdCate";
        internal static readonly string AttrProdClass = "ProdClass";
        internal static readonly string AttrProdSeries = "ProdSeries";
        internal static readonly string AttrProdSubSeries = "ProdSubseries";
        internal static readonly string AttrProdType = "ProdType";
        internal static readonly string AttrProtocolType = "ProtocolType";
        internal static readonly string AttrTitle = "Title";
        internal static readonly string AttrType = "Type";
        internal static readonly string AttrModDate = "ModDate";
        internal static readonly string AttrDDFContentVer = "DDFContentVer";
        /// <summary>
        /// A leading // in XPath searches from the root of the tree that holds the element, so the
        /// first matching ProdIdent anywhere in that tree is used, not only one under eachXmlDDF.
        /// </summary>
        private static readonly string nodeProdIdentPath = "//Product//OrigVersion//ProdIdent";
        private static readonly string nodeBuilderDescrPath = "//File//Content//BuilderDescr";
        /// <summary>
        /// Evaluated once when the type is first used, so it keeps the DeviceDataPath resolved at
        /// that moment.
        /// </summary>
        private static readonly string EDSDefaultImagePath = Path.Combine(FilePath.DeviceDataPath, "EDS", "Image", "ProdNetIcon", "unknown.png");
        /// <summary>
        /// WPF pack URI to an image inside another assembly; used as the default by the XML
        /// constructor, while the EDS branches use the on-disk icon above.
        /// </summary>
        private static readonly string DDFDefaultImagePath = "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Hardware/noimg.png";
        /// <summary>
        /// The parser and both collections are created here and again at the start of the file
        /// constructor, so every instance starts with empty collections.
        /// </summary>
        private EdsParser EDSParser = new EdsParser();
        /// <summary>
        /// Filled from version info, rule paths or EIP keys; Dictionary.Add throws on a repeated
        /// key, so each key can be added only once per instance.
        /// </summary>
        private Dictionary<string, string> attrList = new Dictionary<string, string>();
        private List<EdsInfo> attrEdsList = new List<EdsInfo>();

        /// <summary>
        /// 產品類別
        /// </summary>
        private string prodCate;
        /// <summary>
        /// 產品子系列
        /// </summary>
        private string prodSubseries;
        /// <summary>
        /// 產品型號代號
        /// </summary>
        private string prodType;
        /// <summary>
        /// 最新的版本
        /// </summary>
        private string latestVer;
        /// <summary>
        /// 所有的版本
        /// </summary>
        private string versions;
        /// <summary>
        /// 產品類別Code，共四碼
        /// </summary>
        private string prodClassCode;
        /// <summary>
        /// Both are set through Enum.TryParse, so a value that does not parse leaves the enum's
        /// default (zero) member.
        /// </summary>
        private ProductClass prodClass;
        private ProductSeries prodSeries;
        /// <summary>
        /// 裝置支援的Baudrate等資訊
        /// </summary>
        private XElement devCommXml;
        /// <summary>
        /// Filled only by the catalogue-node constructor from the pipe-separated VersionList.
        /// </summary>
        private List<string> ddfVersions = new List<string>();

        #endregion Fields

        #region Properties

        #region External 產品設備圖檔

        /// <summary>
        /// The XML constructor defaults both external views to the no-image picture, and both EDS
        /// branches set only the front view, to the unknown icon.
        /// </summary>
        public string ExternalImagePath_FrontView
        {
            get
            {
                return GetProperty(() => ExternalImagePath_FrontView);
            }
            set
            {
                SetProperty(() => ExternalImagePath_FrontView, value);
            }
        }

        public string ExternalImagePath_SideView
        {
            get
            {
                return GetProperty(() => ExternalImagePath_SideView);
            }
            set
            {
                SetProperty(() => ExternalImagePath_SideView, value);
            }
        }

        public string ImagePath_FrontView
        {
            get
            {
                return GetProperty(() => ImagePath_FrontView);
            }
            set
            {
                SetProperty(() => ImagePath_FrontView, value);
            }
        }

        public string ImagePath_SideView
        {
            get
            {
                return GetProperty(() => ImagePath_SideView);
            }
            set
            {
                SetProperty(() => ImagePath_SideView, value);
            }
        }

        #endregion

        public FileFormat FileFormat
        {
            get
            {
                return GetProperty(() => FileFormat);
            }
            set
            {
                SetProperty(() => FileFormat, value);
            }
        }

        /// <summary>
        /// 是否為可支援的檔案
        /// </summary>
        public bool IsSupportedFile { get; private set; }

        /// <summary>
        /// Tri-state: true, false or null; constructors start it at false, and only a change to
        /// false makes the handler touch Subseries.
        /// </summary>
        public bool? IsSelected
        {
            get
            {
                return GetProperty(() => IsSelected);
            }
            set
            {
                SetProperty(() => IsSelected, value);
            }
        }

        /// <summary>
        /// 檔案名稱
        /// </summary>
        public string FileName
        {
            get
            {
                return GetProperty(() => FileName);
            }
            set
            {
                SetProperty(() => FileName, value);
            }
        }

        /// <summary>
        /// 裝置業者
        /// </summary>
        public string VendorName
        {
            get
            {
                return GetProperty(() => VendorName);
            }
            private set
            {
                SetProperty(() => VendorName, value);
            }
        }

        /// <summary>
        /// 產品類別
        /// </summary>
        public string ProductCategory
        {
            // Holds the ProdCate text for XML sources, or for EDS files the vendor number
            // converted to decimal text.
            get
            {
                return prodCate;
            }
        }

        /// <summary>
        /// 系列
        /// </summary>
        public ProductClass ProductClass
        {
            get
            {
                return prodClass;
            }
        }

        /// <summary>
        /// Product Series
        /// </summary>
        public ProductSeries ProductSeries
        {
            get
            {
                return prodSeries;
            }
        }

        /// <summary>
        /// For XML it is the raw ProdSeries text, for catalogue nodes the parent Series name, for
        /// CANopen "Master" or "Slave", and for EIP the numeric ProdType or else ProdTypeStr.
        /// </summary>
        public string ProductSeriesName { get; private set; }

        public string ProductSubseriesName { get; private set; }

        /// <summary>
        /// Trimmed for XML and CANopen sources, stored as read for EIP files.
        /// </summary>
        public string ModificationDate { get; private set; }

        public string Revision { get; private set; }

        public string ProductType
        {
            get
            {
                return GetProperty(() => ProductType);
            }
            private set
            {
                SetProperty(() => ProductType, value);
            }
        }

        /// <summary>
        /// 產品型號代號
        /// </summary>
        public string ProductCode { get; private set; }

        /// <summary>
        /// 所有的版本
        /// </summary>
        public string Versions
        {
            // DDF sources hold a pipe-separated list, e.g. "1.00|1.02"; EDS sources hold a single
            // version string.
            get
            {
                return GetProperty(() => Versions);
            }
            set
            {
                SetProperty(() => Versions, value);
            }
        }

        /// <summary>
        /// Key為TagName，Value為TagValue
        /// </summary>
        public Dictionary<string, string> AttrDict
        {
            get
            {
                return attrList;
            }
        }

        /// <summary>
        /// EDS檔屬性列表，紀錄多組屬性
        /// </summary>
        public List<EdsInfo> EdsAttrList
        {
            get
            {
                return attrEdsList;
            }
        }

        /// <summary>
        /// Assigned from outside; the handler reads Subseries.IsSelected whenever IsSelected
        /// becomes false, so Subseries must be set before that happens.
        /// </summary>
        public Series Series { get; set; }
        public Subseries Subseries { get; set; }

        /// <summary>
        /// 裝置支援的Baudrate等資訊
        /// </summary>
        public XElement DeviceCommInfo
        {
            get
            {
                return devCommXml;
            }
        }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// DIAStudio DDF
        /// </summary>
        /// <param name="eachXmlDDF"></param>
        /// <param name="rulePaths"></param>
        /// <param name="getVersionInfo"></param>
        /// <param name="getDevCommInfo"></param>
        public DeviceInfo(XElement eachXmlDDF, string[,] rulePaths, bool getVersionInfo, bool getDevCommInfo)
        {
            ExternalImagePath_FrontView = DDFDefaultImagePath;
            ExternalImagePath_SideView = DDFDefaultImagePath;

            IsSelected = false;
            PropertyChanged += DeviceInfo_PropertyChanged;
            // FWVer is taken from grandchildren of eachXmlDDF; the query is lazy and runs only
            // when getVersionInfo is true.
            IEnumerable<XAttribute> attrList_FWVer =
                from el in eachXmlDDF.Elements().Elements().Attributes("FWVer") select el;

            #region 設備版本資訊

            if (getVersionInfo)
            {
                List<string> vers = new List<string>();
                foreach (XAttribute item in attrList_FWVer)
                {
                    // item.Parent is the element carrying FWVer, so Parent.Parent is the top-level
                    // child of eachXmlDDF; only versions under the five named sections are kept.
                    string nodeName = item.Parent.Parent.Name.ToString();
                    if (nodeName == "Parameter" || nodeName == "Product"  || nodeName == "Communication" ||
                        nodeName == "Register" || nodeName == "Exception")
                    {
                        vers.Add(item.Value);
                    }
                }
                // Duplicates are dropped before sorting. The sort is numeric part by part, so
                // "1.9" sorts before "1.10" and "1.10" becomes the latest.
                vers = vers.Distinct().ToList();
                vers = vers.OrderBy(x => x, Comparer<string>.Create(PelreLin.DranoVel.Product.DescriptionFile.TypeHelper.CompareVersion)).ToList();
                latestVer = vers.Last();
                // Joins with "|", so ["1.00", "1.02"] becomes "1.00|1.02", the same format the
                // catalogue constructor later splits.
                for (int i = 0; i < vers.Count(); i++)
                {
                    if (i == 0)
                    {
                        versions = vers[i];
                    }
                    else
                    {
                        versions = versions + "|" + vers[i];
                    }
                }
                // These keys are added before the rule-path loop, so a rule naming an attribute
                // LatestVer or VersionList would make that later Add throw.
                attrList.Add("LatestVer", latestVer);
                attrList.Add("VersionList", versions);
                this.Versions = versions;
            }

            #endregion 設備版本資訊

            // The vendor name is a fixed string for this source and is not read from the XML.
            this.VendorName = "Sample Automation Co.";
            // These three lookups use no null-conditional access, so ProdIdent and its ProdCate,
            // ProdClass and ProdSeries attributes must exist.
            this.prodCate = eachXmlDDF.XPathSelectElement(nodeProdIdentPath).Attribute(AttrProdCate).Value;
            // Hyphens become underscores so a value such as "A-B" can match an enum member named
            // A_B.
            Enum.TryParse<ProductClass>(eachXmlDDF.XPathSelectElement(nodeProdIdentPath).Attribute(AttrProdClass).Value.ToString().Replace("-", "_"), out prodClass);
            Enum.TryParse<ProductSeries>(eachXmlDDF.XPathSelectElement(nodeProdIdentPath).Attribute(AttrProdSeries).Value.ToString().Replace("-", "_"), out prodSeries);
            // Keeps the raw text with hyphens, unlike the enum parse above; missing nodes leave
            // this and the next properties null.
            this.ProductSeriesName = eachXmlDDF.XPathSelectElement(nodeProdIdentPath)?.Attribute(AttrProdSeries)?.Value;
            this.ProductSubseriesName = eachXmlDDF.XPathSelectElement(nodeProdIdentPath)?.Attribute(AttrProdSubSeries)?.Value;
            this.ProductType = eachXmlDDF.XPathSelectElement(nodeProdIdentPath)?.Attribute(AttrProdType)?.Value;
            this.ModificationDate = eachXmlDDF.XPathSelectElement(nodeBuilderDescrPath)?.Attribute(AttrModDate)?.Value?.Trim();
            this.Revision = eachXmlDDF.XPathSelectElement(nodeBuilderDescrPath)?.Attribute(AttrDDFContentVer)?.Value?.Trim();

            // Each row of rulePaths is (attribute name, XPath): column 1 finds the element, column
            // 0 names the attribute, and a found value is stored under that attribute name.
            if (rulePaths != null)
            {
                for (int i = 0; i < rulePaths.GetLength(0); i++)
                {
                    string value = eachXmlDDF?.XPathSelectElement(rulePaths[i, 1])?.Attribute(rulePaths[i, 0])?.Value;
                    if (value != null)
                    {
                        attrList.Add(rulePaths[i, 0], value);
                    }

                    #region 裝置附帶多個EDS文件屬性檢索

                    // The scan runs only when the last row asks for Title and its element exists;
                    // every child of any Documents element whose name contains "Item-" becomes one
                    // EdsInfo.
                    if (i == rulePaths.GetLength(0) - 1 && rulePaths[i, 0] == AttrTitle)
                    {
                        if (eachXmlDDF?.XPathSelectElement(rulePaths[i, 1]) != null)
                        {
                            IEnumerable<XElement> edsList =
                                from el in eachXmlDDF.Descendants("Documents").Elements()
                                where el.Name.ToString().Contains("Item-")
                                select el;
                            foreach (XElement edsAttr in edsList)
                            {
                                EdsInfo eds = new EdsInfo(edsAttr);
                                attrEdsList.Add(eds);
                            }
                        }
                    }

                    #endregion 裝置附帶多個EDS文件屬性檢索
                }
            }

            if (getDevCommInfo)
            {
                // This relative XPath takes the Communication child of eachXmlDDF; the lines below
                // assume that element and an OrigVersion node exist.
                this.devCommXml = eachXmlDDF.XPathSelectElement("Communication");
                // Because of the leading //, this finds the first Communication/OrigVersion in the
                // whole tree, not only under devCommXml.
                XElement origVersionNode = this.devCommXml.XPathSelectElement("//Communication//OrigVersion");
                XElement portNode = origVersionNode.XPathSelectElement("Port");
                XElement oldBaudrateNode = origVersionNode.XPathSelectElement("Baudrate");
                XElement oldFormatNode = origVersionNode.XPathSelectElement("Format");
                XElement oldProtocolModeNode = origVersionNode.XPathSelectElement("ProtocolMode");

                //刪除以前DDF舊版的結構
                if (oldBaudrateNode != null)
                {
                    // The removals edit the tree in place; devCommXml is an element of the
                    // caller's tree, so the caller's XML loses these old children as well.
                    oldBaudrateNode.Remove();
                }
                if (oldFormatNode != null)
                {
                    oldFormatNode.Remove();
                }
                if (oldProtocolModeNode != null)
                {
                    oldProtocolModeNode.Remove();
                }

                // Walks every descendant of each Port that has descendants of its own and strips
                // the localized name attributes from it; a descendant with no children is left
                // untouched.
                foreach (XElement port in origVersionNode.Descendants("Port"))
                {
                    foreach (XElement item1 in port.Descendants())
                    {
                        foreach (XElement item2 in item1.Descendants())
                        {
                            //將Name_CHT、Name_CHS強制刪除
                            XAttribute attr = item1.Attribute("Name_CHT");
                            if (attr != null)
                            {
                                attr.Remove();
                            }
                            attr = item1.Attribute("Name_CHS");
                            if (attr != null)
                            {
                                attr.Remove();
                            }

                            // Each inner descendant must carry InterfaceType, because .Value is
                            // read without a null check.
                            string interfaceType = item2.Attribute("InterfaceType").Value;
                            string itemName1 = item1.Name.ToString();
                            string itemName2 = item2.Name.ToString();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// EtherNetIP
        /// </summary>
        /// <param name="DeviceNode"></param>
        /// <param name="isDDF"></param>
        public DeviceInfo(XElement DeviceNode, bool isDDF)
        {
            IsSelected = false;
            PropertyChanged += DeviceInfo_PropertyChanged;
            if (isDDF)
            {
                // Parsed case-insensitively; a missing attribute passes null, and prodClass keeps
                // its default.
                Enum.TryParse<ProductClass>(DeviceNode?.Attribute(NodeAttrName.Prodclass)?.Value, true, out this.prodClass);
                // The class is cast to byte and padded to four digits, e.g. class value 5 gives
                // "0005"; values over 255 are cut by the cast.
                this.prodClassCode = ((byte)this.prodClass).ToString("0000");
                // The parent decides the naming: directly under Series gives only a series name,
                // and under Subseries gives both by climbing one more level.
                if (DeviceNode?.Parent?.Name == "Series")
                {
                    this.ProductSeriesName = DeviceNode.Parent.Attribute("Name")?.Value;
                    this.ProductSubseriesName = null;
                }
                else if (DeviceNode?.Parent?.Name == "Subseries")
                {
                    this.ProductSeriesName = DeviceNode.Parent.Parent.Attribute("Name")?.Value;
                    this.ProductSubseriesName = DeviceNode.Parent.Attribute("Name")?.Value;
                }
                this.ProductCode = DeviceNode?.Attribute(NodeAttrName.Prodcode)?.Value.Trim();
                string prodfuncname = DeviceNode?.Attribute(NodeAttrName.Prodfuncname)?.Value?.Replace(".", "_")?.Replace(" ", "")?.Replace("&", "");
                this.ProductType = DeviceNode?.Attribute(NodeAttrName.Prodtype).Value;
                // Joins the class code with the upper-cased product code after every "0X" is
                // removed, e.g. "0005" and "0x1a2" give "00051A2"; ProductCode must not be null
                // here.
                this.FileName = prodClassCode + this.ProductCode.ToUpper().Replace("0X", "");
                this.Versions = DeviceNode?.Attribute("VersionList")?.Value;
                // "1.00|1.02" gives latestVer "1.02" and both entries in ddfVersions; with a
                // trailing "|" the last piece is empty, so latestVer becomes empty while the list
                // skips that piece.
                if (Versions != null && Versions.Contains('|'))
                {
                    string[] versions = this.Versions.Split('|');
                    this.latestVer = versions.Last();
                    foreach (var item in versions)
                        if (!string.IsNullOrEmpty(item))
                            ddfVersions.Add(item);
                }
                else if (this.Versions != null)
                {
                    this.latestVer = this.Versions;
                    this.ddfVersions.Add(this.Versions);
                }
            }
            else
            {
                // Non-DDF nodes take the file name from the element's own name with "EdsName"
                // removed, and they require a ProdName attribute.
                this.ProductType = DeviceNode.Attribute("ProdName").Value;
                this.FileName = DeviceNode.Name.ToString().Replace("EdsName", "");
                this.Versions = DeviceNode.Attribute("MajRev")?.Value;
                string minorVer = DeviceNode.Attribute("MinRev")?.Value;
                // A one-character minor revision is zero-padded, so MajRev 1 with MinRev 3 gives
                // "1.03", while "12" is appended as is; with no MinRev only the major part
                // remains.
                if (!string.IsNullOrEmpty(minorVer))
                {
                    if (minorVer.Length <= 1)
                    {
                        this.Versions = this.Versions + "." + minorVer.PadLeft(2, '0');
                    }
                    else
                    {
                        this.Versions += "." + minorVer;
                    }
                }
            }
        }

        /// <summary>
        /// Reads an EDS file from disk; for DDF and any other format, nothing is set beyond the
        /// fresh collections.
        /// </summary>
        public DeviceInfo(FileFormat fileFormat, string filePath)
        {
            EDSParser = new EdsParser();
            attrList = new Dictionary<string, string>();
            attrEdsList = new List<EdsInfo>();
            ddfVersions = new List<string>();
            switch (fileFormat)
            {
                case FileFormat.EDS_CANopen:

                    #region EDS_CANopen

                    this.ExternalImagePath_FrontView = EDSDefaultImagePath;
                    string deltaAutomation = "477";
                    // section1 and key1 are parallel lists: entry i asks for key1[i] in
                    // section1[i], and values1 gets the answers in the same order, which the
                    // indices 0–5 below rely on.
                    List<string> section1 = new List<string>() { "DeviceInfo", "DeviceInfo", "DeviceInfo", "FileInfo", "FileInfo", "1018sub3" };
                    List<string> key1 = new List<string>() { "VendorName", "VendorNumber", "ProductName", "ModificationDate", "EDSVersion", "DefaultValue" };
                    List<string> values1 = new List<string>();
                    if (EDSParser.ReadMultiKeyInCANopen(filePath, ref section1, ref key1, ref values1))
                    {
                        // Keeps the text after the last backslash, so only backslash-separated
                        // paths are reduced to a bare name.
                        this.FileName = filePath.Split('\\').Last();
                        this.VendorName = values1[0];
                        int prodNoVal;
                        // VendorNumber is read as hex after removing "0x", so "0x1DD" becomes 477
                        // and prodCate holds "477"; if parsing fails, prodCate stays null and the
                        // subseries falls to the final else.
                        if (int.TryParse(values1[1].ToLower().Replace("0x", ""), NumberStyles.HexNumber,
                                         CultureInfo.InvariantCulture, out prodNoVal))
                        {
                            this.prodCate = prodNoVal.ToString();
                        }
                        this.prodSeries = ProductSeries.Unknown;
                        // A product name containing "master" in any case is labelled Master; every
                        // other name is labelled Slave.
                        ProductSeriesName = values1[2].ToLower().Contains("master") ? "Master" : "Slave";
                        // Order matters: "SOLRADEX-" and "ASDA-" also start with "AS", so they must be
                        // tested before the PLC branch.
                        if (this.prodCate == deltaAutomation &&
                            (values1[2].ToUpper().StartsWith("SOLRADEX-", StringComparison.Ordinal) || values1[2].ToUpper().StartsWith("ASDA-", StringComparison.Ordinal)))
                        {
                            this.ProductSubseriesName = "SOLRADEX";
                        }
                        else if (this.prodCate == deltaAutomation && values1[2].ToUpper().StartsWith("VFD-", StringComparison.Ordinal))
                        {
                            this.ProductSubseriesName = "VFD";
                        }
                        else if (this.prodCate == deltaAutomation && values1[2].ToUpper().StartsWith("DT", StringComparison.Ordinal))
                        {
                            this.ProductSubseriesName = "DT";
                        }
                        else if (this.prodCate == deltaAutomation && (values1[2].ToUpper().StartsWith("AH", StringComparison.Ordinal)
                            || values1[2].ToUpper().StartsWith("DVP", StringComparison.Ordinal)
                            || values1[2].ToUpper().StartsWith("AS", StringComparison.Ordinal)
                            || values1[2].ToUpper() == "TP04/DOP"))
                        {
                            this.ProductSubseriesName = "PLC";
                        }
                        else if (this.prodCate == deltaAutomation && values1[2].ToUpper().Contains("CUSTOM"))
                        {
                            this.ProductSubseriesName = "Custom";
                        }
                        else
                        {
                            // Names that match no prefix, and products of any other vendor number,
                            // keep the full product name as their subseries.
                            this.ProductSubseriesName = values1[2];
                        }

                        this.ModificationDate = values1[3].Trim();
                        this.Revision = values1[4].Trim();
                        this.Versions = values1[5];
                        // ProductType is the product name up to the first ".", e.g. "ABC.v2" gives
                        // "ABC".
                        this.ProductType = values1[2].Split('.').First();
                    }

                    break;

                    #endregion EDS_CANopen

                case FileFormat.EDS_EIP:
                    #region EDS_EIP

                    this.ExternalImagePath_FrontView = EDSDefaultImagePath;

                    // Twelve parallel section/key pairs; the values list comes back in the same
                    // order, so indices 0–11 below map to these keys.
                    List<string> section = new List<string>() { "Device", "Device", "Device", "Device", "Device", "Device", "Device", "Modular", "Modular", "File", "File", "Device" };
                    List<string> key = new List<string>() { "VendName", "VendCode", "ProdType", "ProdName", "ProdCode", "MajRev", "MinRev", "DefineSlotsInRack", "Width", "ModDate", "Revision", "ProdTypeStr" };
                    List<string> values = new List<string>();
                    List<string> sections = new List<string>();

                    // The file is marked supported as soon as one Device Classification entry
                    // reads EtherNetIP in any case; if none do, IsSupportedFile ends false, and
                    // with an empty section neither it nor FileFormat is set.
                    EDSParser.ReadSection(filePath, "Device Classification", ref sections);
                    if (sections?.Count > 0)
                    {
                        string val = string.Empty;
                        foreach (var item in sections)
                        {
                            EDSParser.ReadString(filePath, "Device Classification", item, "", out val);
                            if (val.Trim().ToLower() == "EtherNetIP".ToLower())
                            {
                                this.FileFormat = FileFormat.EDS_EIP;
                                this.IsSupportedFile = true;
                                break;
                            }
                            else
                            {
                                this.IsSupportedFile = false;
                            }
                        }
                    }

                    if (EDSParser.ReadMultiKeyInEip(filePath, ref section, ref key, ref values))
                    {
                        this.FileName = filePath.Split('\\').Last();
                        this.VendorName = values[0].Trim();
                        int prodNo;
                        // A vendor code with "0x" is converted from hex to decimal text; otherwise
                        // both remaining branches store the text exactly as read.
                        if (values[1]?.ToLower()?.Contains("0x") == true)
                        {
                            if (int.TryParse(values[1].ToLower().Replace("0x", ""), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out prodNo))
                            {
                                this.prodCate = prodNo.ToString();
                            }
                        }
                        else if (int.TryParse(values[1], out prodNo))
                        {
                            this.prodCate = values[1];
                        }
                        else
                        {
                            this.prodCate = values[1];
                        }
                        this.ModificationDate = values[9];
                        this.Revision = values[10];
                        this.prodSeries = ProductSeries.Unknown;

                        // ProdType becomes the series name only if it parses to an int defined in
                        // EIPProdType; text that fails to parse turns into -999, and that or any
                        // undefined number falls back to ProdTypeStr at index 11.
                        var test = int.TryParse(values[2].Trim(), out int result) ? result : -999;

                        if (Enum.IsDefined(typeof(EIPProdType), test))
                        {
                            ProductSeriesName = values[2].Trim();
                        }
                        else
                        {
                            ProductSeriesName = values[11].Trim();
                        }
                        this.ProductType = values[3].Trim();
                        // Major and minor are joined unpadded, so "2" and "5" give "2.5", unlike
                        // the padded form in the catalogue constructor.
                        this.Versions = values[5].Trim() + "." + values[6].Trim();
                        // The raw EDS key names are used as dictionary keys.
                        this.attrList.Add("ProdName", values[3].Trim());
                        this.attrList.Add("ProdCode", values[4].Trim());
                        this.attrList.Add("MajRev", values[5].Trim());
                        this.attrList.Add("MinRev", values[6].Trim());
                        this.attrList.Add("DefineSlotsInRack", values[7].Trim());
                        this.attrList.Add("Width", values[8].Trim());
                    }

                    #endregion EDS_EIP

                    break;

                // DDF files get no data from this constructor.
                case FileFormat.DDF:
                    break;

                default:
                    break;
            }
        }

        #endregion Constructors

        #region Methods

        #region Acticve Property

        /// <summary>
        /// 當IsSelected屬性值為false時，保證Parent也是false
        /// IsSelected為true時，就不做任何事
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeviceInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts on every property change, but only when IsSelected has just turned false and
            // Subseries is true does it set Subseries to null, so the parent no longer shows as
            // fully selected.
            if (e.PropertyName == nameof(this.IsSelected))
            {
                if (this.IsSelected == false)
                {
                    if (this.Subseries.IsSelected == true)
                    {
                        this.Subseries.IsSelected = null;
                    }
                }
            }
        }

        #endregion Acticve Property

        #region Dispose

        private bool disposedValue = false;

        // This code added to correctly implement the disposable pattern.
        protected virtual void Dispose(bool disposing)
        {
            // Runs once when called from Dispose(); later calls and the finalizer do nothing.
            if (!disposedValue && disposing)
            {
                // Unhooked first so the instance stops reacting to its own property changes once
                // disposed.
                this.PropertyChanged -= DeviceInfo_PropertyChanged;
                this.EDSParser = null;
                this.devCommXml = null;

                // The collections are cleared before being dropped, so any caller that kept the
                // object returned by AttrDict or EdsAttrList sees it empty.
                if (attrList != null)
                {
                    attrList.Clear();
                    attrList = null;
                }

                if (attrEdsList != null)
                {
                    attrEdsList.Clear();
                    attrEdsList = null;
                }

                if (this.ddfVersions != null)
                {
                    this.ddfVersions.Clear();
                    this.ddfVersions = null;
                }

                if (this.AttrDict != null)
                {
                    this.AttrDict.Clear();
                }

                if (this.EdsAttrList != null)
                {
                    this.EdsAttrList.Clear();
                }

                if (this.Subseries != null)
                {
                    this.Subseries = null;
                }

                if (this.Series != null)
                {
                    this.Series = null;
                }

                this.devCommXml = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer calls Dispose(false), which leaves managed state untouched.
        /// </summary>
        ~DeviceInfo()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
        }

        #endregion Dispose

        #endregion Methods
    }

    /// <summary>
    /// Copies the attributes of one document entry at construction, trimmed; later edits to the XML
    /// do not change it.
    /// </summary>
    public class EdsInfo
    {
        public EdsInfo(XElement edsXml)
        {
            this.Title = edsXml.Attribute(DeviceInfo.AttrTitle)?.Value?.Trim();
            // FWVer is taken from the nearest OrigVersion ancestor when one exists, otherwise from
            // the nearest Version ancestor; Ancestors walks outward from the parent, so "nearest"
            // means the closest enclosing one.
            this.Version = edsXml.Ancestors("OrigVersion")?.Count() > 0 ?
                edsXml.Ancestors("OrigVersion")?.First()?.Attribute("FWVer")?.Value :
                edsXml?.Ancestors("Version")?.First()?.Attribute("FWVer")?.Value;
            this.Type = edsXml.Attribute(DeviceInfo.AttrType)?.Value?.Trim();
            this.ProtocolType = edsXml.Attribute(DeviceInfo.AttrProtocolType)?.Value?.Trim();
            this.WorkMode = edsXml.Attribute("WorkMode")?.Value?.Trim();
            this.AppSeries = edsXml.Attribute("AppSeries")?.Value?.Trim();
        }

        public string Title { get; set; }

        public string AppSeries { get; set; }

        public string Version { get; set; }

        public string Type { get; set; }

        public string ProtocolType { get; set; }

        public string WorkMode { get; set; }
    }
}
