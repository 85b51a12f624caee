/*
 * Builds the view-model record for one CANopen EDS device, or for a grouping node in the
 * installed-library tree. The file-path constructor reads fixed section/key pairs through
 * EdsParser. It derives display names and a subseries from the product name, then assembles the
 * internal archive file name from four identity values written as 8-digit hex blocks. The
 * XDocument constructor turns an index file into a vendor, class and device tree, using the
 * XElement constructor for each Eds entry and the name-only constructor for grouping nodes. Status
 * text and icon are filled by SetDeviceStatusInfo and refreshed when the UI language changes.
 */
using PelreLin.DranoVel.Core.IO;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.FileManager
{
    /// <summary>
    /// CAN EDS（CANopen）的首页
    /// </summary>
    public partial class CANEDSDeviceInfo : ViewModelBase, IDeviceInfo
    {
        /// <summary>
        /// Parser used by the three reads in the file-path constructor; the other constructors
        /// leave it null.
        /// </summary>
        EdsParser edsParser;
        private bool isCompleteFile;
        /// <summary>
        /// WPF pack URIs of the status icons; SetDeviceStatusInfo picks one of them per
        /// DeviceErrorType.
        /// </summary>
        private readonly string IconPath_Correct = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Check.png";
        private readonly string IconPath_Error = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Error_16x16.png";
        private readonly string IconPath_Warning = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Warning_16x16.png";

        private bool canBeSelectedToUninstall = true;
        public bool CanBeSelectedToUninstall => canBeSelectedToUninstall;

        /// <summary>
        /// 厂商ID、料号、修正版本所在的段落及键
        /// </summary>
        private List<string> canopenSections = new List<string>() { "DeviceInfo", "DeviceInfo", "DeviceInfo" };
        /// <summary>
        /// Parallel to canopenSections: entry i names the key read from section i. These values are
        /// used only as a fallback for VendorID, ProductCode and Revision when nameValues has fewer
        /// entries.
        /// </summary>
        private List<string> canopenKeys = new List<string>() { "VendorNumber", "ProductNumber", "RevisionNumber" };
        private List<string> canopenValues = new List<string>();

        /// <summary>
        /// 生成内部文件名所用的段落及键
        /// </summary>
        private List<string> nameSections = new List<string>() { "1018sub1", "1000", "1018sub2", "1018sub3" };
        /// <summary>
        /// The four values, in this order, become VendorID, DeviceType, ProductCode and Revision,
        /// and, as 8-digit hex blocks, the internal file name.
        /// </summary>
        private List<string> nameKeys = new List<string>() { "DefaultValue", "DefaultValue", "DefaultValue", "DefaultValue" };
        private List<string> nameValues = new List<string>();

        /// <summary>
        /// 设备基本信息所在的段落及键
        /// </summary>
        private List<string> sections = new List<string>() { "DeviceInfo", "DeviceInfo", "DeviceInfo", "FileInfo", "FileInfo", "1018sub3" };
        /// <summary>
        /// Indexes used by the constructor: values[0] vendor name, [1] vendor number (parsed into
        /// ProductCategory), [2] product name, [3] modification date, [5] the 1018sub3 default
        /// value shown as Versions.
        /// </summary>
        private List<string> keys = new List<string>() { "VendorName", "VendorNumber", "ProductName", "ModificationDate", "EDSVersion", "DefaultValue" };
        private List<string> values = new List<string>();

        #region 属性
        /// <summary>
        /// 根据文件内容判断是否完善的EDS文件
        /// </summary>
        public bool IsCompleteFile { get { return isCompleteFile; } }

        /// <summary>
        /// 产品类别
        /// </summary>
        public string ProductCategory { get => GetProperty(() => ProductCategory); private set => SetProperty(() => ProductCategory, value); }

        /// <summary>
        /// 产品系列
        /// </summary>
        public string ProductSeriesName { get => GetProperty(() => ProductSeriesName); private set => SetProperty(() => ProductSeriesName, value); }

        /// <summary>
        /// 产品子系列
        /// </summary>
        public string ProductSubseriesName { get => GetProperty(() => ProductSubseriesName); private set => SetProperty(() => ProductSubseriesName, value); }

        /// <summary>
        /// 料号
        /// </summary>
        public string ProductCode { get => GetProperty(() => ProductCode); private set => SetProperty(() => ProductCode, value); }

        /// <summary>
        /// 文件路径
        /// </summary>
        public string FilePath { get => GetProperty(() => FilePath); private set => SetProperty(() => FilePath, value); }

        /// <summary>
        /// 产品名称（文件名）UI卡片上显示的名称
        /// </summary>
        public string Name { get => GetProperty(() => Name); private set => SetProperty(() => Name, value); }

        /// <summary>
        /// 压缩包内部的文件名
        /// </summary>
        public string FileName { get => GetProperty(() => FileName); private set => SetProperty(() => FileName, value); }

        /// <summary>
        /// 外部文件名------选择插件页面使用
        /// </summary>
        public string OuterFileName { get => GetProperty(() => OuterFileName); private set => SetProperty(() => OuterFileName, value); }

        /// <summary>
        /// 厂商名
        /// </summary>
        public string VendorName { get => GetProperty(() => VendorName); private set => SetProperty(() => VendorName, value); }

        /// <summary>
        /// 厂商ID（EDS或DCF文件里的DeviceInfo 段落的VendorNumber）
        /// </summary>
        public string VendorID { get => GetProperty(() => VendorID); private set => SetProperty(() => VendorID, value); }

        /// <summary>
        /// 设备类型
        /// </summary>
        public string DeviceType { get => GetProperty(() => DeviceType); private set => SetProperty(() => DeviceType, value); }

        /// <summary>
        /// 是否支持
        /// </summary>
        public bool IsSupportedFile { get => GetProperty(() => IsSupportedFile); private set => SetProperty(() => IsSupportedFile, value); }

        /// <summary>
        /// 版本
        /// </summary>
        public string Versions { get => GetProperty(() => Versions); private set => SetProperty(() => Versions, value); }

        /// <summary>
        /// 修改日期
        /// </summary>
        public string ModificationDate { get => GetProperty(() => ModificationDate); private set => SetProperty(() => ModificationDate, value); }

        /// <summary>
        /// 修正版本
        /// </summary>
        public string Revision { get => GetProperty(() => Revision); private set => SetProperty(() => Revision, value); }

        /// <summary>
        /// 外部文件里正面图片,NET端存储成BitmapImage类型的path
        /// </summary>
        public object ExternalImagePath_FrontView { get => GetProperty(() => ExternalImagePath_FrontView); set => SetProperty(() => ExternalImagePath_FrontView, value); }

        /// <summary>
        /// 外部文件里侧视图图片,NET端存储成BitmapImage类型的path
        /// </summary>
        public object ExternalImagePath_SideView { get => GetProperty(() => ExternalImagePath_SideView); set => SetProperty(() => ExternalImagePath_SideView, value); }

        /// <summary>
        /// EDS或DCF文件里的正视图图片,UI端存储成string类型的path
        /// </summary>
        public string ImagePath_FrontView { get => GetProperty(() => ImagePath_FrontView); set => SetProperty(() => ImagePath_FrontView, value); }

        /// <summary>
        /// EDS或DCF文件里的侧视图图片,UI端存储成string类型的path
        /// </summary>
        public string ImagePath_SideView { get => GetProperty(() => ImagePath_SideView); set => SetProperty(() => ImagePath_SideView, value); }

        /// <summary>
        /// 文件格式
        /// </summary>
        public FileFormat FileFormat { get => GetProperty(() => FileFormat); set => SetProperty(() => FileFormat, value); }

        /// <summary>
        /// 是否被选中要安装
        /// </summary>
        public bool? IsSelected { get => GetProperty(() => IsSelected); set => SetProperty(() => IsSelected, value); }

        /// <summary>
        /// 小系列
        /// </summary>
        public Series Series { get; set; }

        /// <summary>
        /// 大系列
        /// </summary>
        public Subseries Subseries { get; set; }

        /// <summary>
        /// 属性名及其值的字典
        /// </summary>
        public Dictionary<string, string> AttrDict { get => null; }

        /// <summary>
        /// 设备数据校验状态
        /// </summary>
        public DeviceErrorType DeviceStatus { get; private set; }

        /// <summary>
        /// 设备校验状态图标地址
        /// </summary>
        public string DeviceStatusIconPath { get; private set; }

        /// <summary>
        /// 设备校验状态提示信息
        /// </summary>
        public string DeviceStatusMessage { get => GetProperty(() => DeviceStatusMessage); private set => SetProperty(() => DeviceStatusMessage, value); }

        /// <summary>
        /// 是否用户导入，如果用户正在导入时则阻塞用户的其他UI操作
        /// </summary>
        public bool UserImport { get; set; }

        /// <summary>
        /// 子级设备列表
        /// </summary>
        public List<IDeviceInfo> Devices { get; set; }
        #endregion

        #region 构造方法
        /// <summary>
        /// 安装导入的新EDS文件，解析设备信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="isIndexFileGeneration"></param>
        public CANEDSDeviceInfo(string filePath, bool isIndexFileGeneration)
        {
            // Only this constructor subscribes, so only devices read from a file refresh their
            // status text when the language changes.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;

            FilePath = filePath;
            edsParser = new EdsParser();
            // ProductCategory is compared against this string; the prefix rules that map product
            // names to subseries run only when it matches.
            string newString = "477";
            this.FileFormat = FileFormat.EDS_CANopen;
            // Fills values by index from the section/key lists. If the read fails, every property
            // except FilePath and FileFormat stays unset and no file name is built.
            if (edsParser.ReadMultiKeyInCANopen(filePath, ref this.sections, ref this.keys, ref this.values))
            {
                //厂商名
                OuterFileName = filePath.Split('\\').LastOrDefault();
                // An empty vendor name is shown as "Unknown".
                if (!string.IsNullOrEmpty(this.values[0]))
                    VendorName = this.values[0];
                else
                    VendorName = "Unknown";

                //产品类别
                int tempInt = 0;
                // The vendor number is always read as hex, with or without a 0x prefix: "0x20" and
                // "20" both give "32". The decimal text is stored, and text that does not parse
                // gives "Unknown".
                if (Int32.TryParse(this.values[1].ToLower().Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out tempInt))
                    ProductCategory = tempInt.ToString();
                else
                    ProductCategory = "Unknown";

                // The test ignores case: any product name containing "master" gives "Master", and
                // every other name gives "Slave".
                ProductSeriesName = this.values[2].ToLower().Contains("master") ? "Master" : "Slave";

                if (ProductCategory == newString)
                {
                    // Prefix tests ignore case, and each length check runs before Substring so
                    // short product names do not throw. The SOLRADEX-/ASDA- test must stay ahead of the
                    // PLC branch, because that branch's "AS" prefix would also match these names.
                    if ((this.values[2]?.Length >= 9 && this.values[2].ToUpper().Substring(0, 9) == "SOLRADEX-") || (this.values[2]?.Length >= 5 && this.values[2].ToUpper().Substring(0, 5) == "ASDA-"))
                    {
                        // Prefixes are compared after ToUpper, so "asda-x" and "Solradex-y" both
                        // land here.
                        ProductSubseriesName = "SOLRADEX";
                    }
                    else if (this.values[2]?.Length >= 4 && this.values[2].ToUpper().Substring(0, 4) == "VFD-")
                    {
                        ProductSubseriesName = "VFD";
                    }
                    else if (this.values[2]?.Length >= 2 && this.values[2].ToUpper().Substring(0, 2) == "DT")
                    {
                        ProductSubseriesName = "DT";
                    }
                    else if (this.values[2]?.Length >= 2 && (this.values[2].ToUpper().Substring(0, 2) == "AH" || (this.values[2].Length >= 3 && this.values[2].ToUpper().Substring(0, 3) == "DVP") || this.values[2].ToUpper().Substring(0, 2) == "AS" || this.values[2].ToUpper() == "TP04/DOP"))
                    {
                        // DVP needs three characters, so it has its own length check inside the
                        // two-character guard; TP04/DOP must match the whole name.
                        ProductSubseriesName = "PLC";
                    }
                    else if ((ProductCategory == newString) && (this.values[2].ToUpper().Contains("CUSTOM")))
                    {
                        ProductSubseriesName = "Custom";
                    }
                    else
                    {
                        // A name matching no prefix becomes its own subseries, e.g. "MyNode" stays
                        // "MyNode".
                        ProductSubseriesName = this.values[2];
                    }
                }
                else if ((ProductCategory == newString) && (this.values[2].ToUpper().Contains("CUSTOM")))
                {
                    ProductSubseriesName = "Custom";
                }
                else
                {
                    // Outside the matching category the product name itself is the subseries.
                    ProductSubseriesName = this.values[2];
                }
                ModificationDate = this.values[3].Trim();
                Versions = values[5];
                // The card name is the product name up to its first dot: "Node.A" becomes "Node".
                Name = values[2].Split('.').First();
                // The result is not checked; canopenValues only backs up the identity properties
                // below.
                edsParser.ReadMultiKeyInCANopen(filePath, ref this.canopenSections, ref this.canopenKeys, ref this.canopenValues);
                // DeviceStatus and FileName are set only when this read succeeds; otherwise
                // FileName stays null.
                if (edsParser.ReadMultiKeyInCANopen(filePath, ref this.nameSections, ref this.nameKeys, ref this.nameValues))
                {
                    bool tmpIsHaveName = false;
                    string tmp = string.Empty;

                    // Any empty identity value marks the file incomplete. The loop below also
                    // fails on that value, because an empty string is neither 0x-prefixed nor an
                    // integer, so the status still ends as WARN_LACKCONTENT.
                    if (!this.nameValues.All(x => !string.IsNullOrEmpty(x)))
                    {
                        isCompleteFile = false;
                        DeviceStatus = DeviceErrorType.WARN_LACKCONTENT;
                    }

                    for (int i = 0; i < nameValues.Count; i++)
                    {
                        var itemValue = nameValues[i];
                        // A 0x value keeps its hex digits as written, left-padded to eight: "0x1A"
                        // becomes "0000001A". "0x" alone (length 2) falls through to the integer
                        // test and fails.
                        if (itemValue.Length > 2 && itemValue.ToLower().Substring(0, 2) == "0x")
                        {
                            string tp = itemValue.Substring(2).PadLeft(8, '0');
                            // Longer values keep only their last eight digits: "0x123456789"
                            // becomes "23456789".
                            if (tp.Length > 8)
                                tp = tp.Substring(tp.Length - 8);
                            tmp += tp;
                            tmpIsHaveName = true;
                        }
                        else if (Int32.TryParse(itemValue, out int num))
                        {
                            // Decimal values are converted to hex: "26" becomes "0000001A", and a
                            // negative such as "-1" gives "FFFFFFFF".
                            string tp = num.ToString("X8");
                            tmp += tp;
                            tmpIsHaveName = true;
                        }
                        else
                        {
                            // One unreadable value discards the whole name, so a partial name is
                            // never kept.
                            tmpIsHaveName = false;
                            tmp = null;
                            break;
                        }
                    }

                    // Success needs every value to convert: values 1, 2, 3, 4 give
                    // "00000001000000020000000300000004.eds". An empty nameValues list skips the
                    // loop and lands in the else branch.
                    if (tmpIsHaveName)
                    {
                        tmp += ".eds";
                        DeviceStatus = DeviceErrorType.CORRECT;
                    }
                    else
                    {
                        //如果是生成Idx文件，则文件名 = ZIP destPath 下的部分路径 
                        if (!isIndexFileGeneration)
                            tmp = string.Empty; //插件导入时文件名置空
                        else
                            tmp = filePath.Replace(EdsManager.GetCANFolder(false, true) + "\\", string.Empty); //生成IDX文件使用全路径

                        DeviceStatus = DeviceErrorType.WARN_LACKCONTENT;
                    }

                    // The image lookup below is derived from this name, whether hex, relative path
                    // or empty.
                    this.FileName = tmp;
                }

                // The fallback applies only when nameValues is shorter than the index, since
                // ElementAtOrDefault then gives null. An empty string from a successful read is
                // kept, not replaced.
                this.VendorID = nameValues.ElementAtOrDefault(0)?.Trim() ?? canopenValues.ElementAtOrDefault(0)?.Trim();//厂商ID
                this.DeviceType = nameValues.ElementAtOrDefault(1)?.Trim();//设备类型
                this.ProductCode = nameValues.ElementAtOrDefault(2)?.Trim() ?? canopenValues.ElementAtOrDefault(1)?.Trim();//料号
                this.Revision = nameValues.ElementAtOrDefault(3)?.Trim() ?? canopenValues.ElementAtOrDefault(2)?.Trim();//修正版本

                //读取应用程序路径下的图片文件路径
                string imageName = (this.FileName ?? string.Empty).ToUpper().Contains(".EDS") ? this.FileName.ToUpper().Replace(".EDS", string.Empty) : (FileName ?? string.Empty);
                // The image name is the upper-cased FileName without ".EDS". For example,
                // "0000000A0000000B0000000C0000000D.eds" looks up
                // "0000000A0000000B0000000C0000000D.png", and an empty FileName looks up ".png".
                ExternalImagePath_FrontView = EdsManager.GetCANImagePath(imageName + ".png", false, true);
            }
        }

        /// <summary>
        /// 创建索引文件时使用
        /// </summary>
        /// <param name="indexDoc"></param>
        public CANEDSDeviceInfo(XDocument indexDoc)
        {
            // Builds three levels: one name-only node per ProdVendor, one per ProdClass under it,
            // and Eds devices as leaves. The root's Name is the localized CANopen label.
            this.FileFormat = FileFormat.EDS_CANopen;
            this.Devices = new List<IDeviceInfo>();
            Name = UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN");
            var vendors = indexDoc.Root.Descendants("ProdVendor");
            if (vendors != null && vendors.Any())
            {
                foreach (var vd in vendors)
                {
                    // VendorName must exist, because its Value is read without a null check; the
                    // same holds for ClassName below.
                    var tmpVendor = new CANEDSDeviceInfo((vd.Attribute("VendorName")).Value);
                    this.Devices.Add(tmpVendor);

                    // Descendants finds ProdClass elements at any depth under the vendor, while
                    // the Eds entries of each class are taken only as its direct children.
                    var classes = vd.Descendants("ProdClass");
                    if (classes != null && classes.Any())
                    {
                        foreach (var it in classes)
                        {
                            var tmpClass = new CANEDSDeviceInfo(it.Attribute("ClassName").Value);
                            tmpVendor.Devices.Add(tmpClass);

                            var tmpEdss = it.Elements("Eds");
                            if (tmpEdss != null && tmpEdss.Any())
                            {
                                foreach (var item in tmpEdss)
                                {
                                    var tmpEds = new CANEDSDeviceInfo(item);
                                    tmpClass.Devices.Add(tmpEds);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Reached only when the vendor has no ProdClass. Then every Eds at any
                        // depth under the vendor becomes a direct child of the vendor node.
                        var tmpEdss = vd.Descendants("Eds");
                        if (tmpEdss != null && tmpEdss.Any())
                        {
                            foreach (var item in tmpEdss)
                            {
                                var tmpEds = new CANEDSDeviceInfo(item);
                                tmpVendor.Devices.Add(tmpEds);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An installed file as the index lists it (an Eds element).
        /// </summary>
        public CANEDSDeviceInfo(XElement edsEl)
        {
            // The UserImport and Incomplete flags decide which CAN folder GetCANEdsPath and
            // GetCANImagePath resolve against.
            bool isUserImport = TypeHelper.ConvertToBool(edsEl.Attribute("UserImport")?.Value);
            this.FileFormat = FileFormat.EDS_CANopen;
            this.FileName = edsEl.Attribute("FileName")?.Value;
            this.FilePath = EdsManager.GetCANEdsPath(this.FileName, isUserImport, TypeHelper.ConvertToBool(edsEl.Attribute("Incomplete")?.Value));
            this.Name = edsEl.Attribute("ProdName")?.Value;
            this.Versions = edsEl.Attribute("Version")?.Value;
            this.VendorID = edsEl.Attribute("VendorID")?.Value;
            this.DeviceType = edsEl.Attribute("DeviceType")?.Value;
            this.ProductCode = edsEl.Attribute("ProductCode")?.Value;
            this.Revision = edsEl.Attribute("RevisionNumber")?.Value;
            // FileName must be present, because ToUpper is called on it; "ABC.eds" looks up
            // "ABC.png".
            this.ExternalImagePath_FrontView = EdsManager.GetCANImagePath(this.FileName.ToUpper().Replace(".EDS", string.Empty) + ".png", isUserImport, true);
        }

        /// <summary>
        /// 非设备信息的专用类属性（ents,brand,device）,载入时生成类
        /// </summary>
        /// <param name="name"></param>
        public CANEDSDeviceInfo(string name)
        {
            // Grouping node for a vendor or class level. Devices starts empty so that children can
            // be added.
            this.Name = name;
            this.FileFormat = FileFormat.EDS_CANopen;
            this.Devices = new List<IDeviceInfo>();
        }
        #endregion

        #region 设备状态
        /// <summary>
        /// 设置设备状态
        /// </summary>
        /// <param name="deviceStatus"></param>
        /// <param name="msg"></param>
        public void SetDeviceStatusInfo(DeviceErrorType deviceStatus, string msg = null)
        {
            // The file-path constructor assigns DeviceStatus directly, so the icon and message
            // stay unset until this method runs. The message starts as the enum's localized
            // description, and the warning and error cases below replace it with a
            // CANopen-specific string.
            DeviceStatus = deviceStatus;
            DeviceStatusMessage = new UIFramework.Helpers.EnumToMultiLanguage<DeviceErrorType>(deviceStatus).Description;
            switch (deviceStatus)
            {
                case DeviceErrorType.CORRECT: DeviceStatusIconPath = IconPath_Correct; break;
                case DeviceErrorType.WARN_LACKCONTENT: DeviceStatusIconPath = IconPath_Warning; DeviceStatusMessage = UIFrameworkManager.LanguageManager.GetString("DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_ID"); break;
                case DeviceErrorType.ERR_LACKMUSTFILLED: DeviceStatusIconPath = IconPath_Error;  DeviceStatusMessage = UIFrameworkManager.LanguageManager.GetString("DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_MUSTFILLED"); break;
                case DeviceErrorType.ERR_ID: DeviceStatusIconPath = IconPath_Error;  DeviceStatusMessage = UIFrameworkManager.LanguageManager.GetString("DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_MUSTFILLED"); break;
                // ERR_CONTENT and ERR_NOT_SUPPORTED share the error icon but keep the enum
                // description. Any other status leaves the icon from an earlier call in place.
                case DeviceErrorType.ERR_CONTENT:
                case DeviceErrorType.ERR_NOT_SUPPORTED: DeviceStatusIconPath = IconPath_Error; break;
                default: break;
            }
        }

        /// <summary>
        /// 设备数值更改时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void DeviceInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Used as a device's PropertyChanged handler. After IsSelected changes, the parent
            // subseries becomes true when every sibling is selected and false when every sibling
            // is cleared; a mixed set leaves it unchanged. With no Subseries or DeviceList, "is
            // true" sees null and neither branch runs.
            if (e.PropertyName == nameof(IsSelected))
            {
                //判断所有父级是否均被选中
                if (this.Subseries?.DeviceList?.All(x => x.IsSelected == true) is true)
                {
                    // An empty DeviceList also passes All, so in that case the subseries is set to
                    // true.
                    if (this.Subseries.IsSelected != true)
                        this.Subseries.IsSelected = true;
                }
                //判断所有父级是否均被取消
                else if (this.Subseries?.DeviceList?.All(x => x.IsSelected == false) is true)
                {
                    if (this.Subseries.IsSelected != false)
                        this.Subseries.IsSelected = false;
                }
            }
        }
        #endregion

        #region 其他方法
        /// <summary>
        /// 设置设备文件压缩包内部的文件名
        /// </summary>
        /// <param name="name"></param>
        public void SetFileName(string name)
        {
            // Overrides the name built by the constructor. DeviceStatus and the image path derived
            // from the old name are not recomputed.
            this.FileName = name;
        }

        public void SetDeviceName(string name)
        {
            // Only the card name changes; nothing derived from it is updated.
            this.Name = name;
        }
        #endregion

        #region 事件


        /// <summary>
        /// 语言更改时，重新计算显示的多语言状态信息！
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Re-running with the current status reloads the localized message and icon in the new
            // language.
            SetDeviceStatusInfo(DeviceStatus);
        }
        #endregion
    }
}
