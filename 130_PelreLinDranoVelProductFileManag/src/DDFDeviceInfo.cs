/*
 * Wraps one DDF device description, or one grouping level above devices, as a bindable node for
 * the device lists. The file-path constructor fills a node from a parsed description file. The
 * DeviceModel constructor fills one from an already registered device. The list constructor builds
 * a whole category, series, subseries and device tree out of name-only nodes and device nodes.
 * Most values sit behind the base class's GetProperty and SetProperty with private setters, so the
 * constructor that ran fixes them. Status, name, selection and image paths can still change later
 * through SetDeviceStatusInfo, SetDeviceName and the public setters.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.FileManager
{
    /// <summary>
    /// DDF 設備描述檔資訊
    /// </summary>
    public partial class DDFDeviceInfo : ViewModelBase, IDeviceInfo
    {
        #region ========== 變數宣告 ==========

        private Dictionary<string, string> attrList;
        private List<EdsInfo> attrEdsList;
        /// <summary>
        /// Pack URIs for the status icon; SetDeviceStatusInfo picks one of them by status.
        /// </summary>
        private readonly string IconPath_Correct
            = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Check.png";
        private readonly string IconPath_Error
            = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Error_16x16.png";
        private readonly string IconPath_Warning
            = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Warning_16x16.png";
        /// <summary>
        /// Vendor name given to every node built from a file or a device record; the tree and
        /// name-only constructors leave VendorName unset.
        /// </summary>
        private readonly string VENDOR_COMPANY = "Northwind Controls Corp.";

        /// <summary>
        /// Starts as true and is exposed read-only through CanBeSelectedToUninstall.
        /// </summary>
        private bool canBeSelectedToUninstall = true;

        #endregion

        #region ========== 建構式 ==========

        /// <summary>
        /// Builds a node for a description file on disk, where ddf is its parsed content and may be
        /// null. With null, only the path-based names, the DDF format, the vendor and an unselected
        /// state are filled, and every product value stays unset; the importer passes null this way
        /// for files it could not read.
        /// </summary>
        public DDFDeviceInfo(string filePath, DdfFileModel ddf)
        {
            this.FilePath = filePath;
            // OuterFileName keeps the name the file has on disk, while FileName below is rebuilt
            // from the content, so the two can differ.
            this.OuterFileName = Path.GetFileName(filePath);
            this.FileFormat = FileFormat.DDF;
            this.IsSelected = false;
            this.VendorName = VENDOR_COMPANY;

            if (ddf != null)
            {
                FileModel fileInfo = ddf.File;
                // Only the first entry of Products is used for all product values.
                ProductModel product = ddf.Products.FirstOrDefault().Value;

                this.ProductCategory = product.ProdCate;
                // Class, series and subseries strings are turned into enums through EnumParser,
                // and the raw series and subseries names are kept alongside them.
                this.ProductClass = EnumParser.ParseProductClass(product.ProdClass);
                this.ProductSeriesName = product.ProdSeries;
                this.ProductSeries = EnumParser.ParseProductSeries(this.ProductSeriesName);
                this.ProductSubseriesName = product.ProdSubseries;
                this.ProductSubseries = EnumParser.ParseProductSubseries(this.ProductSubseriesName);
                this.Name = product.ProdType;
                // Both the date and the time of day are kept.
                this.ModificationDate = fileInfo.BuilderDescr_ModDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                this.Revision = fileInfo.DDFContentVer;
                this.ProductCode = product.ProdCode;

                // Code used for the file name and image lookups: the product class as four
                // upper-case hex digits, followed by the product code upper-cased with every "0X"
                // removed. For example, class value 0x12 and code "0x1a2b" give "0012" + "1A2B" =
                // "00121A2B". Upper-casing first makes a lower-case "0x" prefix match too.
                string prodClassCodeString = ((byte)this.ProductClass).ToString("X4") + this.ProductCode.ToUpper().Replace("0X", string.Empty);
                // FileName and FullQIPCode get the same string, e.g. "00121A2B.ddf".
                this.FileName = this.FullQIPCode = prodClassCodeString + ".ddf";
                // Image lookups take the code without the extension.
                this.ExternalImagePath_FrontView = DdfManager.GetDeviceImagePath(prodClassCodeString, ImageType.FrontView);
                this.ExternalImagePath_SideView = DdfManager.GetDeviceImagePath(prodClassCodeString, ImageType.SideView);
            }
        }

        /// <summary>
        /// Builds a node for one installed device, from its record in the device list.
        /// </summary>
        public DDFDeviceInfo(DeviceModel device)
        {
            // Only the path out value is used; the success flag is discarded, so FilePath takes
            // whatever the lookup hands back even when it fails.
            DdfManager.TryGetDdfFilePath(device.DdfName, out string path, out _);
            this.FilePath = path;
            // Unlike the file constructor, this one leaves OuterFileName, ModificationDate and
            // IsSelected unset.
            this.FileFormat = FileFormat.DDF;
            this.VendorName = VENDOR_COMPANY;
            this.ProductCategory = device.ProdCate;
            this.ProductClass = EnumParser.ParseProductClass(device.ProdClass);
            this.ProductSeriesName = device.ProdSeries;
            this.ProductSeries = EnumParser.ParseProductSeries(this.ProductSeriesName);
            this.ProductSubseriesName = device.ProdSubseries;
            this.ProductSubseries = EnumParser.ParseProductSubseries(this.ProductSubseriesName);
            this.Name = device.ProdType;
            this.Revision = device.DDFContentVer;
            this.ProductCode = device.ProdCode;
            // The stored DdfName serves directly as the code, so FileName and FullQIPCode are that
            // name plus ".ddf".
            this.FileName = this.FullQIPCode = device.DdfName + ".ddf";
            // The device's IsUserImport flag goes to the image lookup as a third argument, which
            // the file constructor does not pass.
            this.ExternalImagePath_FrontView = DdfManager.GetDeviceImagePath(device.DdfName, ImageType.FrontView, device.IsUserImport);
            this.ExternalImagePath_SideView = DdfManager.GetDeviceImagePath(device.DdfName, ImageType.SideView, device.IsUserImport);
        }

        /// <summary>
        /// Builds the root of the device tree, named by the localized "BOP_DDF" string. Its Devices
        /// hold one name-only node per category. Each category holds its series nodes, and each
        /// series holds its subseries nodes and then its own devices. Each subseries holds its
        /// devices, built with the DeviceModel constructor.
        /// </summary>
        public DDFDeviceInfo(List<ProdCateModel> prodcateXmls)
        {
            this.FileFormat = FileFormat.DDF;
            this.Devices = new List<IDeviceInfo>();
            this.Name = UIFrameworkManager.LanguageManager.GetString("BOP_DDF");
            var tree = prodcateXmls;
            // A null or empty list at any level is skipped, because null?.Count > 0 evaluates to
            // false; with no categories the root keeps an empty Devices list.
            if (tree?.Count > 0)
            {
                foreach (ProdCateModel p in tree)
                {
                    // Grouping nodes come from the name-only constructor, so they carry only a
                    // name and an empty child list.
                    DDFDeviceInfo prodcategoryInfo = new DDFDeviceInfo(p.Name);
                    this.Devices.Add(prodcategoryInfo);
                    var series = p.SeriesList;
                    if (series?.Count > 0)
                    {
                        foreach (SeriesModel s in series)
                        {
                            DDFDeviceInfo seriesInfo = new DDFDeviceInfo(s.Name);
                            prodcategoryInfo.Devices.Add(seriesInfo);
                            var subseries = s.SubseriesList;
                            if (subseries?.Count > 0)
                            {
                                foreach (SubseriesModel ss in subseries)
                                {
                                    DDFDeviceInfo subseriesInfo = new DDFDeviceInfo(ss.Name);
                                    seriesInfo.Devices.Add(subseriesInfo);
                                    var devices = ss.DeviceList;
                                    if (devices?.Count > 0)
                                    {
                                        foreach (DeviceModel d in devices)
                                        {
                                            DDFDeviceInfo deviceInfo = new DDFDeviceInfo(d);
                                            subseriesInfo.Devices.Add(deviceInfo);
                                        }
                                    }
                                }
                            }
                            // Devices attached directly to the series are appended after all of
                            // its subseries nodes. For example, a series with subseries A and B
                            // and one direct device X ends with children A, B, X.
                            var sDevices = s.DeviceList;
                            if (sDevices?.Count > 0)
                            {
                                foreach (DeviceModel d in sDevices)
                                {
                                    DDFDeviceInfo deviceInfo = new DDFDeviceInfo(d);
                                    seriesInfo.Devices.Add(deviceInfo);
                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Name-only grouping node with an empty child list; path, codes, vendor and selection stay
        /// unset.
        /// </summary>
        public DDFDeviceInfo(string deviceName)
        {
            this.Name = deviceName;
            this.FileFormat = FileFormat.DDF;
            this.Devices = new List<IDeviceInfo>();
        }

        #endregion

        #region ========== 資料屬性 ==========

        /// <summary>
        /// Product values below have private setters, so within this class only the constructors
        /// fill them.
        /// </summary>
        public string ProductCategory
        {
            get { return this.GetProperty(() => this.ProductCategory); }
            private set { this.SetProperty(() => this.ProductCategory, value); }
        }

        public string ProductSeriesName
        {
            get { return this.GetProperty(() => this.ProductSeriesName); }
            private set { this.SetProperty(() => this.ProductSeriesName, value); }
        }

        public string ProductSubseriesName
        {
            get { return this.GetProperty(() => this.ProductSubseriesName); }
            private set { this.SetProperty(() => this.ProductSubseriesName, value); }
        }

        public ProductClass ProductClass
        {
            get { return this.GetProperty(() => this.ProductClass); }
            private set { this.SetProperty(() => this.ProductClass, value); }
        }

        public ProductSeries ProductSeries
        {
            get { return this.GetProperty(() => this.ProductSeries); }
            private set { this.SetProperty(() => this.ProductSeries, value); }
        }

        public ProductSubseries ProductSubseries
        {
            get { return this.GetProperty(() => this.ProductSubseries); }
            private set { this.SetProperty(() => this.ProductSubseries, value); }
        }

        public string ProductCode
        {
            get { return this.GetProperty(() => this.ProductCode); }
            private set { this.SetProperty(() => this.ProductCode, value); }
        }

        /// <summary>
        /// Set together with FileName in both device constructors and holds the same string.
        /// </summary>
        public string FullQIPCode
        {
            get { return this.GetProperty(() => this.FullQIPCode); }
            private set { this.SetProperty(() => this.FullQIPCode, value); }
        }

        public string FilePath
        {
            get { return this.GetProperty(() => this.FilePath); }
            private set { this.SetProperty(() => this.FilePath, value); }
        }

        /// <summary>
        /// Holds the product type for device nodes, the group name for grouping nodes and the
        /// localized title for the root; SetDeviceName is the public way to change it.
        /// </summary>
        public string Name
        {
            get { return this.GetProperty(() => this.Name); }
            private set { this.SetProperty(() => this.Name, value); }
        }

        /// <summary>
        /// 不含路徑的檔名
        /// </summary>
        public string FileName
        {
            get { return this.GetProperty(() => this.FileName); }
            private set { this.SetProperty(() => this.FileName, value); }
        }
        
        /// <summary>
        /// 外部檔名
        /// </summary>
        public string OuterFileName
        {
            get { return this.GetProperty(() => this.OuterFileName); }
            private set { this.SetProperty(() => this.OuterFileName, value); }
        }

        public string VendorName
        {
            get { return this.GetProperty(() => this.VendorName); }
            private set { this.SetProperty(() => this.VendorName, value); }
        }

        /// <summary>
        /// Settable from outside, unlike the other identity values; every constructor sets it to
        /// DDF.
        /// </summary>
        public FileFormat FileFormat
        {
            get { return this.GetProperty(() => this.FileFormat); }
            set { this.SetProperty(() => this.FileFormat, value); }
        }

        public bool IsSupportedFile
        {
            get { return this.GetProperty(() => this.IsSupportedFile); }
            private set { this.SetProperty(() => this.IsSupportedFile, value); }
        }

        public string LatestVer
        {
            get { return this.GetProperty(() => this.LatestVer); }
            private set { this.SetProperty(() => this.LatestVer, value); }
        }

        public string Versions
        {
            get { return this.GetProperty(() => this.Versions); }
            private set { this.SetProperty(() => this.Versions, value); }
        }

        public List<string> VersionList
        {
            get { return this.GetProperty(() => this.VersionList); }
            private set { this.SetProperty(() => this.VersionList, value); }
        }

        public string ModificationDate
        {
            get { return this.GetProperty(() => this.ModificationDate); }
            private set { this.SetProperty(() => this.ModificationDate, value); }
        }

        public string Revision
        {
            get { return this.GetProperty(() => this.Revision); }
            private set { this.SetProperty(() => this.Revision, value); }
        }

        public XElement DeviceCommInfo
        {
            get { return this.GetProperty(() => this.DeviceCommInfo); }
            private set { this.SetProperty(() => this.DeviceCommInfo, value); }
        }

        public Dictionary<string, string> AttrDict
        {
            get { return attrList; }
        }

        public List<EdsInfo> EdsAttrList
        {
            get { return attrEdsList; }
        }

        /// <summary>
        /// Typed object and filled with what DdfManager.GetDeviceImagePath returns; only the two
        /// device constructors set them.
        /// </summary>
        public object ExternalImagePath_FrontView
        {
            get { return this.GetProperty(() => this.ExternalImagePath_FrontView); }
            set { this.SetProperty(() => this.ExternalImagePath_FrontView, value); }
        }

        public object ExternalImagePath_SideView
        {
            get { return this.GetProperty(() => this.ExternalImagePath_SideView); }
            set { this.SetProperty(() => this.ExternalImagePath_SideView, value); }
        }

        public string ImagePath_FrontView
        {
            get { return this.GetProperty(() => this.ImagePath_FrontView); }
            set { this.SetProperty(() => this.ImagePath_FrontView, value); }
        }

        public string ImagePath_SideView
        {
            get { return this.GetProperty(() => this.ImagePath_SideView); }
            set { this.SetProperty(() => this.ImagePath_SideView, value); }
        }

        /// <summary>
        /// Nullable. The subseries sync below treats null as neither selected nor unselected.
        /// </summary>
        public bool? IsSelected
        {
            get { return this.GetProperty(() => this.IsSelected); }
            set { this.SetProperty(() => this.IsSelected, value); }
        }

        public bool CanBeSelectedToUninstall
        {
            get { return this.canBeSelectedToUninstall; }
        }

        /// <summary>
        /// 設備所屬系列
        /// </summary>
        public Series Series { get; set; }

        /// <summary>
        /// 設備所屬子系列
        /// </summary>
        public Subseries Subseries { get; set; }
        
        /// <summary>
        /// 設備狀態
        /// </summary>
        public DeviceErrorType DeviceStatus { get; private set; }

        /// <summary>
        /// 設備狀態 icon 路徑
        /// </summary>
        public string DeviceStatusIconPath { get; private set; }

        /// <summary>
        /// 設備狀態訊息
        /// </summary>
        public string DeviceStatusMessage
        {
            // Unlike DeviceStatus and DeviceStatusIconPath, which are plain auto-properties, the
            // message goes through SetProperty.
            get { return this.GetProperty(() => this.DeviceStatusMessage); }
            private set { this.SetProperty(() => this.DeviceStatusMessage, value); }
        }

        public bool UserImport { get; set; }

        /// <summary>
        /// Child nodes. The tree and name-only constructors set this to an empty list, and the two
        /// device constructors leave it null.
        /// </summary>
        public List<IDeviceInfo> Devices { get; set; }
        #endregion

        #region ========== 函式 ==========

        #region ----- 公開 -----

        /// <summary>
        /// 設定設備狀態與訊息
        /// </summary>
        /// <param name="deviceStatus">設備狀態</param>
        /// <param name="msg">訊息</param>
        public void SetDeviceStatusInfo(DeviceErrorType deviceStatus, string msg = null)
        {
            this.DeviceStatus = deviceStatus;
            // The message is taken from the enum value's multi-language description on each call,
            // so calling again after a language switch refreshes it.
            this.DeviceStatusMessage = new EnumToMultiLanguage<DeviceErrorType>(deviceStatus).Description;

            // CORRECT gives the check icon and the four listed error kinds give the error icon;
            // any other value keeps the icon path that was there before.
            switch (deviceStatus)
            {
                case DeviceErrorType.CORRECT:
                    this.DeviceStatusIconPath = this.IconPath_Correct;
                    break;
                case DeviceErrorType.ERR_ID:
                case DeviceErrorType.ERR_CONTENT:
                case DeviceErrorType.ERR_NOT_SUPPORTED:
                case DeviceErrorType.ERR_NOT_INSTALLED_MODULE:
                    this.DeviceStatusIconPath = this.IconPath_Error;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Public way to rename a node, since the Name setter is private.
        /// </summary>
        public void SetDeviceName(string name)
        {
            this.Name = name;
        }


        #endregion

        #region ----- 虛擬 -----

        /// <summary>
        /// PropertyChanged事件處理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void DeviceInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only selection changes matter. The handler works on this node's Subseries, not on
            // sender.
            if (e.PropertyName == "IsSelected")
            {
                // The subseries is marked selected when every device in it is selected, and
                // unselected when every one is unselected. A mixed list such as true, false, or
                // one holding null, leaves it as it is. All returns true on an empty list, so an
                // empty DeviceList sets the subseries to true. A null Subseries or DeviceList
                // makes both comparisons fail, so nothing happens.
                if (this.Subseries?.DeviceList?.All(x => x.IsSelected == true) == true)
                {
                    // Writes only when the value differs, so an already matching subseries is not
                    // set again.
                    if (this.Subseries.IsSelected != true)
                        this.Subseries.IsSelected = true;
                }
                else
                {
                    if (this.Subseries?.DeviceList?.All(x => x.IsSelected == false) == true)
                    {
                        if (this.Subseries.IsSelected != false)
                            this.Subseries.IsSelected = false;
                    }
                }
            }
        }


        #endregion

        #region ----- 私用 -----

        /// <summary>
        /// Picks the unpacking scheme by the version line: "0.5" and "0.6" each have their own
        /// method, and any other value, null included, yields the literal "Error" instead of text.
        /// </summary>
        private static string GetOriginalCode(string protectedXmlContent, string code_version)
        {
            if (code_version == "0.5")
                return GetOriginalCode05(protectedXmlContent);
            else if (code_version == "0.6")
                return GetOriginalCode06(protectedXmlContent);
            else
                return "Error";

        }

        private static string GetOriginalCode05(string protectedXmlContent)
        {
            try
            {
                int position = 0;

                // The marker position is the count of the characters 'I', 'a' and 'n' anywhere in
                // the content; e.g. content with 12 such characters gives position 12.
                for (int j = 0; j < protectedXmlContent.Length; j++)
                {
                    if ((protectedXmlContent[j] == 'I') || (protectedXmlContent[j] == 'a') || (protectedXmlContent[j] == 'n'))
                    {
                        position++;
                    }
                }

                // The decimal form of position is expected at that index and is cut out. For
                // position 12, the characters at indexes 12 and 13 must read "12"; before is the
                // first 12 characters and after starts at index 14.
                string before = protectedXmlContent.Substring(0, position);
                string after = protectedXmlContent.Substring(position + position.ToString().Length);

                // If the digits at that index do not match, the content is rejected with "Error"
                // and not decoded.
                if (protectedXmlContent.Substring(position, position.ToString().Length) == position.ToString())
                {
                    protectedXmlContent = before + after;
                }
                else
                {
                    //處理解密出錯
                    return "Error";
                }

                // What remains is read as Base64 of UTF-8 text. A bad Base64 string, or a
                // Substring running past the end on short input, throws, and the catch turns it
                // into "Error".
                byte[] bytes = Convert.FromBase64String(protectedXmlContent);
                return Encoding.UTF8.GetString(bytes);
            }
            catch
            {
                return "Error";
            }
        }

        /// <summary>
        /// Same steps as the 0.5 scheme, kept as a separate method for its version.
        /// </summary>
        private static string GetOriginalCode06(string protectedXmlContent)
        {
            try
            {
                int position = 0;

                for (int j = 0; j < protectedXmlContent.Length; j++)
                {
                    if ((protectedXmlContent[j] == 'I') || (protectedXmlContent[j] == 'a') || (protectedXmlContent[j] == 'n'))
                    {
                        position++;
                    }
                }

                string before = protectedXmlContent.Substring(0, position);
                string after = protectedXmlContent.Substring(position + position.ToString().Length);

                if (protectedXmlContent.Substring(position, position.ToString().Length) == position.ToString())
                {
                    protectedXmlContent = before + after;
                }
                else
                {
                    //處理解密出錯
                    return "Error";
                }

                byte[] bytes = Convert.FromBase64String(protectedXmlContent);
                return Encoding.UTF8.GetString(bytes);
            }
            catch
            {
                return "Error";
            }
        }

        /// <summary>
        /// Reads a file whose first line names the scheme version and whose remaining text holds
        /// the protected content, and returns the unpacked text or "Error".
        /// </summary>
        private string Decryption(string ddfPath)
        {
            string xmlContent;
            string verInfo;
            using (StreamReader sr = new StreamReader(ddfPath))
            {
                //讀取第一行資訊
                verInfo = sr.ReadLine();
                //讀取剩下部分
                xmlContent = sr.ReadToEnd();
            }

            // An empty file gives a null version, and a file with only the version line gives
            // empty content, where Substring(1) throws; both end as "Error".
            return GetOriginalCode(xmlContent, verInfo);
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Re-applies the current status so the message is looked up again in the new language;
            // the icon stays the same for the same status.
            this.SetDeviceStatusInfo(this.DeviceStatus);
        }

        #endregion

        #endregion
    }
}
