using PelreLin.DranoVel.Product.DDF.Parser;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    /// In the DevicelistClass (the dictionary to store devicelist information during startup scan)
    /// </summary>
    public class DeviceInfo : IDisposable
    {
        #region Members

        /// <summary>
        /// ProductClass.
        /// </summary>
        private ProductClassCode productClass;

        /// <summary>
        /// ProductClassCode.
        /// </summary>
        private string productClassCode;

        /// <summary>
        /// ProductCode.
        /// </summary>
        private string productCode;

        /// <summary>
        /// ProductType.
        /// </summary>
        private string productType;

        /// <summary>
        /// NodeType.
        /// </summary>
        private ProductNodeType prodNodeType;

        /// <summary>
        /// SEcondary ddf's function value.
        /// </summary>
        private ProductFunction productFunc;

        /// <summary>
        /// ProdDescrName
        /// </summary>
        private string productDescription;

        /// <summary>
        /// ProdBrief
        /// </summary>
        private string productBriefDescr;

        /// <summary>
        /// ProdSpec
        /// </summary>
        private string productSpecDescr;

        /// <summary>
        /// latest ddf version.
        /// </summary>
        private string latestVer;

        /// <summary>
        /// ProductClassCode + productCode(without 0x)
        /// </summary>
        private string fullQIP;

        /// <summary>
        /// Product SideView image.
        /// </summary>
        private BitmapImage productImageSV;

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool disposedValue = false;

        #endregion Members

        /// <summary>
        /// ProductClass.
        /// </summary>
        public ProductClassCode ProductClass { get { return this.productClass; } }

        /// <summary>
        /// ProductSeries of this device.
        /// </summary>
        public string ProductSeries { get; private set; }

        /// <summary>
        /// AS350 模组型产品大类目增加到三层结构.
        /// ProductSubseries of this device.
        /// </summary>
        public string ProductSubseries { get; private set; }

        /// <summary>
        /// ProductClassCode.
        /// </summary>
        public string ProductClassCode { get { return this.productClassCode; } }

        /// <summary>
        /// ProductCode.
        /// </summary>
        public string ProductCode { get { return this.productCode; } }

        /// <summary>
        /// ProductType.
        /// </summary>
        public string ProductType { get { return this.productType; } }

        /// <summary>
        /// NodeType.
        /// </summary>
        public ProductNodeType ProdNodeType { get { return this.prodNodeType; } }

        /// <summary>
        /// SEcondary ddf's function value.
        /// </summary>
        public ProductFunction ProductFunction { get { return this.productFunc; } }

        /// <summary>
        /// ProdDescrName
        /// </summary>
        public string ProductDescription { get { return this.productDescription; } }

        /// <summary>
        /// Language Names list.
        /// </summary>
        public Dictionary<string, string> ProductDescriptionLangDict { get; set; }

        /// <summary>
        /// Language Names list.
        /// </summary>
        public Dictionary<string, string> ProductBriefDescriptionLangDict { get; set; }

        /// <summary>
        /// ProdBrief
        /// </summary>
        public string ProductBriefDescription { get { return this.productBriefDescr; } }

        /// <summary>
        /// ProdSpec
        /// </summary>
        public string ProductSpecDescription { get { return this.productSpecDescr; } }

        /// <summary>
        /// latest ddf version.
        /// </summary>
        public string LatestVersion { get { return this.latestVer; } }

        /// <summary>
        /// ProductClassCode + productCode(without 0x)
        /// </summary>
        public string FullQIPCode { get { return this.fullQIP; } }

        /// <summary>
        /// Ser_num is used to mark this product's Product type + Product Code.
        /// </summary>
        public string SerialNumber { get; private set; }

        /// <summary>
        /// Product SideView image.
        /// </summary>
        public BitmapImage ProductImageSideView { get { return this.productImageSV; } }

        /// <summary>
        /// DDF INDF version list.
        /// </summary>
        private List<string> ddfVersions = new List<string>();

        /// <summary>
        /// DDF INDF version list.
        /// </summary>
        public List<string> DDFVersions { get { return this.ddfVersions; } }

        /// <summary>
        /// For startup scan.
        /// Constructor.
        /// </summary>
        public DeviceInfo(XElement DeviceNode)
        {
            // A ProdClass that is missing or not recognized leaves productClass at its default of
            // zero, except for the "ASDA" spelling, which maps to Solradex.
            if (!Enum.TryParse(DeviceNode?.Attribute(NodeAttrName.Prodclass)?.Value, true, out this.productClass))
            {
                // to solve the compatibility issue,
                // waiting for the related department to update the naming in DDF
                if (DeviceNode?.Attribute(NodeAttrName.Prodclass)?.Value == "ASDA")
                {
                    this.productClass = (ProductClassCode)Enum.Parse(typeof(ProductClassCode), "SOLRADEX", true);
                }
            }

            // ToString("0000") - product_class formate - 00
            byte productClassByte = (byte)this.productClass;
            // The class byte is written with four digits, for example Vfd 6 gives "0006".
            this.productClassCode = productClassByte.ToString("0000");

            // AS350 模组型产品大类目增加到三层结构.
            if (DeviceNode?.Parent?.Name == "Series")
            {
                // The Series attribute and element names are written here as literals, though the
                // element test matches the NodeAttrName constants.
                this.ProductSeries = DeviceNode.Parent.Attribute("Name")?.Value;
                this.ProductSubseries = null;
            }
            else if (DeviceNode?.Parent?.Name == "Subseries")
            {
                this.ProductSeries = DeviceNode.Parent.Parent.Attribute("Name")?.Value;
                this.ProductSubseries = DeviceNode.Parent.Attribute("Name")?.Value;
            }

            string prodFuncName = DeviceNode?.Attribute(NodeAttrName.Prodfuncname)?.Value?.Replace(".", "_")?.Replace(" ", "")?.Replace("&", "");
            this.productFunc = Enum.TryParse(prodFuncName, true, out this.productFunc)
                   ? this.productFunc : ProductFunction.Unknown;
            this.productCode = DeviceNode?.Attribute(NodeAttrName.Prodcode)?.Value;
            // A Device without a ProdType attribute throws here.
            this.productType = DeviceNode?.Attribute(NodeAttrName.Prodtype).Value;
            this.prodNodeType = Enum.TryParse(DeviceNode?.Attribute(NodeAttrName.Nodetype)?.Value, true, out this.prodNodeType)
                                       ? this.prodNodeType : ProductNodeType.None;
            this.productDescription = DeviceNode?.Attribute("ProdDescrName")?.Value;
            this.productBriefDescr = DeviceNode?.Attribute("ProdBriefName")?.Value;
            this.productSpecDescr = DeviceNode?.Attribute("ProdSpecName")?.Value;

            this.ProductBriefDescriptionLangDict = new Dictionary<string, string>();
            this.ProductDescriptionLangDict = new Dictionary<string, string>();
            // appy multi-language setting for both dictionary.
            foreach (var langName in Enum.GetNames(typeof(LanguageType)))
            {
                // Every LanguageType name gets an entry, which falls back to the plain attribute
                // when the language-specific one is missing or empty.
                this.ProductDescriptionLangDict.Add(langName, this.GetXelemAttrValue(DeviceNode, "ProdDescrName", langName));
                this.ProductBriefDescriptionLangDict.Add(langName, this.GetXelemAttrValue(DeviceNode, "ProdBriefName", langName));
            }

            string noImgPath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/noimg.png";
            BitmapImage logoImage = null;
            logoImage = new BitmapImage(new Uri(noImgPath));

            // Class code plus product code in upper case with "0X" removed, for example "0006" and
            // "0x1A" give "00061A"; a missing ProdCode throws here.
            this.fullQIP = this.productClassCode + this.productCode.ToUpper().Replace("0X", "");

            this.SerialNumber = DeviceNode?.Attribute("SerialNumber")?.Value;

            string devImgPath = Path.Combine(DDFManager.DeviceDataPath, "DDF", this.productClassCode, "image", "ProdSV", this.fullQIP + "_ProdSV.png");
            // A device without its side-view file under DeviceDataPath shows the packaged
            // placeholder image.
            this.productImageSV = File.Exists(devImgPath) ? new BitmapImage(new Uri(devImgPath)) : logoImage;

            // 照design的要求，只取最大版本
            string versionList = DeviceNode?.Attribute("VersionList")?.Value;
            // A missing VersionList leaves no version. With "1.0|1.2|" or "1.2|1.0" the latest
            // version is "1.2", and the list keeps only "1.0" and "1.2".
            if (versionList != null && versionList.Contains('|'))
            {
                string[] versions = versionList.Split('|');
                this.latestVer = GetMaxVersion(versions);
                foreach (string item in versions)
                {
                    if (!string.IsNullOrEmpty(item))
                    {
                        this.ddfVersions.Add(item);
                    }
                }
            }
            else if (versionList != null)
            {
                this.latestVer = versionList;
                this.ddfVersions.Add(versionList);
            }
        }

        /// <summary>
        /// For DDF install wizard.
        /// Constructor.
        /// </summary>
        public DeviceInfo(XElement DeviceNode, ProductNodeType nodeType, string mainCateName, string mainCateValue)
        {
            this.ddfVersions = new List<string>();
            // A Device without a NodeType attribute counts as None.
            ProductNodeType localNodeType = Enum.TryParse(DeviceNode?.Attribute(NodeAttrName.Nodetype)?.Value, true, out localNodeType) ? localNodeType : ProductNodeType.None;

            // A device that fails the filter keeps every field at its default, ProductType
            // included, and callers discard it for that reason.
            if (DeviceNode?.Attribute(mainCateName)?.Value == mainCateValue && localNodeType == nodeType)
            {
                if (!Enum.TryParse(DeviceNode?.Attribute(NodeAttrName.Prodclass)?.Value, true, out this.productClass))
                {
                    // to solve the compatibility issue,
                    // waiting for the related department to update the naming in DDF
                    if (DeviceNode?.Attribute(NodeAttrName.Prodclass)?.Value == "ASDA")
                    {
                        this.productClass = (ProductClassCode)Enum.Parse(typeof(ProductClassCode), "SOLRADEX", true);
                    }
                }

                // ToString("0000") - product_class formate - 00
                byte productClassByte = (byte)this.productClass;
                this.productClassCode = productClassByte.ToString("0000");

                string prodFuncName = DeviceNode?.Attribute(NodeAttrName.Prodfuncname)?.Value?.Replace(".", "_")?.Replace(" ", "")?.Replace("&", "");
                this.productFunc = Enum.TryParse(prodFuncName, true, out this.productFunc)
                                       ? this.productFunc : ProductFunction.Unknown;
                this.productCode = DeviceNode?.Attribute(NodeAttrName.Prodcode)?.Value;
                this.productType = DeviceNode?.Attribute(NodeAttrName.Prodtype).Value;
                this.prodNodeType = Enum.TryParse(DeviceNode?.Attribute(NodeAttrName.Nodetype)?.Value, true, out this.prodNodeType)
                                           ? this.prodNodeType : ProductNodeType.None;
                this.productDescription = DeviceNode?.Attribute("ProdDescrName")?.Value;
                this.productBriefDescr = DeviceNode?.Attribute("ProdBriefName")?.Value;
                this.productSpecDescr = DeviceNode?.Attribute("ProdSpecName")?.Value;

                this.ProductBriefDescriptionLangDict = new Dictionary<string, string>();
                this.ProductDescriptionLangDict = new Dictionary<string, string>();
                // appy multi-language setting for both dictionary.
                foreach (var langName in Enum.GetNames(typeof(LanguageType)))
                {
                    this.ProductDescriptionLangDict.Add(langName, this.GetXelemAttrValue(DeviceNode, "ProdDescrName", langName));
                    this.ProductBriefDescriptionLangDict.Add(langName, this.GetXelemAttrValue(DeviceNode, "ProdBriefName", langName));
                }

                // 照design的要求，只取最大版本
                string versionList = DeviceNode?.Attribute("VersionList")?.Value;
                if (versionList != null && versionList.Contains('|'))
                {
                    string[] versions = versionList.Split('|');
                    this.latestVer = GetMaxVersion(versions);
                    foreach (string item in versions)
                    {
                        if (!string.IsNullOrEmpty(item))
                        {
                            this.ddfVersions.Add(item);
                        }
                    }
                }
                else if (versionList != null)
                {
                    this.latestVer = versionList;
                    this.ddfVersions.Add(versionList);
                }
            }
        }

        /// <summary>
        /// The largest of the non-empty versions, compared part by part ("1.9|1.10" gives
        /// "1.10"); empty when there is none.
        /// </summary>
        private static string GetMaxVersion(IEnumerable<string> versions)
        {
            return versions.Where(v => !string.IsNullOrEmpty(v))
                .OrderBy(v => v, Comparer<string>.Create(PelreLin.DranoVel.Product.DescriptionFile.TypeHelper.CompareVersion))
                .LastOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Multi-Language support for <attrName>, also for <attrName> + "_CHT" or "_CHS"
        /// </summary>
        /// <param name="xelem">Current xml element.</param>
        /// <param name="attrName">Attribute value name.</param>
        /// <param name="langType">Current selected language.</param>
        private string GetXelemAttrValue(XElement xelem, string attrName, string langType = "en_us")
        {
            string attrNameLang = attrName;
            if (Enum.TryParse<LanguageType>(langType, true, out LanguageType langVal))
            {
                // Only attribute names ending in "name" get a language suffix; a name shorter than
                // four characters throws here.
                if (attrName.Substring(attrName.Length - 4, 4).ToLower() == "name")
                {
                    switch (langVal)
                    {
                        case LanguageType.en_us:
                            attrNameLang = attrName;
                            break;
                        // zh_TW reads the "_CHT" attribute and zh_CN reads "_CHS", for example
                        // ProdDescrName_CHT.
                        case LanguageType.zh_tw:
                            attrNameLang = attrName + "_CHT";
                            break;
                        case LanguageType.zh_cn:
                            attrNameLang = attrName + "_CHS";
                            break;
                        default:
                            attrNameLang = attrName;
                            break;
                    }
                }
            }

            string value = xelem?.Attribute(attrNameLang)?.Value;
            if (string.IsNullOrEmpty(value))
            {
                // An empty or missing localized value falls back to the attribute with no suffix.
                value = xelem?.Attribute(attrName)?.Value;
            }

            return value;
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Drops only references; BitmapImage has nothing to release, and once disposed
            // DDFVersions returns null.
            if (!this.disposedValue)
            {
                this.productImageSV = null;
                this.ddfVersions = null;
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
    };
}
