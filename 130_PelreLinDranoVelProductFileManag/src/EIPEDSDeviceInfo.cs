/*
 * Wraps one EtherNet/IP EDS device description as a selectable view-model node, built along one of
 * four paths. The file-path constructor reads the "Device Classification" section and a fixed set
 * of keys through EdsParser. It fills the name, vendor, category, series, version and attribute
 * fields, and replaces the file name with one built from five identifying numbers. The XDocument
 * constructor builds a vendor → class → device tree from an index, using the name-only constructor
 * for group nodes and the XElement constructor for each installed file. SetDeviceStatusInfo sets
 * the status text and icon, and the file-path constructor subscribes to language changes so that
 * text is rebuilt. DeviceInfo_PropertyChanged pushes a unanimous device selection up to the parent
 * Subseries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Core.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
namespace PelreLin.DranoVel.Product.FileManager
{
    using PelreLin.DranoVel.Core.IO;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Helpers;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public partial class EIPEDSDeviceInfo : ViewModelBase, IDeviceInfo
    {
        #region Fields

        private readonly string IconPath_Correct = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Check.png";
        private readonly string IconPath_Error = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Error_16x16.png";
        private readonly string IconPath_Warning = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/Warning_16x16.png";

        /// <summary>
        /// Created only by the file-path constructor and used there for every section and key read,
        /// so it stays null in instances built from XML or a name.
        /// </summary>
        private EdsParser edsParser;
        /// <summary>
        /// Holds six attributes keyed by their EDS key names and is exposed as AttrDict; it stays
        /// null when the file read fails or when the instance is a name-only or index-tree node.
        /// </summary>
        private Dictionary<string, string> attrList;
        private bool canBeSelectedToUninstall = true;

        #endregion Fields

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the EIPEDSDeviceInfo class.
        /// </summary>
        /// <param name="filePath">edsFilePath</param>
        public EIPEDSDeviceInfo(string filePath, bool isIndexFileGeneration)
        {
            // The language-changed handler re-runs SetDeviceStatusInfo so the status message is
            // rebuilt in the new language; only this constructor subscribes.
            UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
            this.FilePath = filePath;

            this.edsParser = new EdsParser();
            List<string> classNameEIP = new List<string>()
            {
                "Device",
                "Device",
                "Device",
                "Device",
                "Device",
                "Device",
                "Device",
                "Modular",
                "Modular",
                "File",
                "File",
                "Device"
            };

            // Paired index by index with classNameEIP as section/key pairs; the code below reads
            // attrValueList_EIP by position, expecting 0 VendName, 1 VendCode, 2 ProdType, 3
            // ProdName, 4 ProdCode, 5 MajRev, 6 MinRev, 7 DefineSlotsInRack, 8 Width, 9 ModDate,
            // 10 Revision, 11 ProdTypeStr.
            List<string> attrNameEIP = new List<string>()
            {
                "VendName",
                "VendCode",
                "ProdType",
                "ProdName",
                "ProdCode",
                "MajRev",
                "MinRev",
                "DefineSlotsInRack",
                "Width",
                "ModDate",
                "Revision",
                 "ProdTypeStr"
            };

            List<string> deviceClassificationList = new List<string>();
            List<string> attrValueList_EIP = new List<string>();

            this.FileFormat = FileFormat.EDS_EIP;
            // Keeps the last backslash-separated segment, e.g. "C:\eds\a.eds" gives "a.eds"; it is
            // not overwritten later, so it preserves the user's name when FileName is replaced.
            OuterFileName = filePath.Split('\\').LastOrDefault();
            // Only an EtherNetIP Device Classification entry marks the file supported; the match
            // also ends the loop early.
            edsParser.ReadSection(filePath, "Device Classification", ref deviceClassificationList);
            // When the section is missing or empty, IsSupportedFile is not assigned here at all.
            if (deviceClassificationList != null)
            {
                string categoryStr = string.Empty;
                if (deviceClassificationList?.Count > 0)
                {
                    foreach (var deviceClassificationKey in deviceClassificationList)
                    {
                        edsParser.ReadString(filePath, "Device Classification", deviceClassificationKey, string.Empty, out categoryStr);
                        // Both sides are lower-cased after trimming, so " ETHERNETIP " matches.
                        if (categoryStr.Trim().ToLower() == "EtherNetIP".ToLower())
                        {// use category format to check
                            this.FileFormat = FileFormat.EDS_EIP;
                            IsSupportedFile = true;
                            break;
                        }

                        // Each non-matching entry clears the flag, but a later matching entry
                        // still sets it and breaks, so the result depends only on whether some
                        // entry matches.
                        IsSupportedFile = false;
                    }
                }
            }
            // Identity fields are filled only when this read succeeds; otherwise Name, VendorName,
            // Versions and attrList stay unset.
            if (edsParser.ReadMultiKeyInEip(filePath, ref classNameEIP, ref attrNameEIP, ref attrValueList_EIP) == true)
            {
                // Starts as the outer name and is replaced below only if every Device value
                // parses.
                this.FileName = filePath.Split('\\').Last();
                this.VendorName = attrValueList_EIP[0].Trim();
                var VendCodeValue = attrValueList_EIP[1];
                // fix prodcut category format only show interger eg. 0x0009
                if (VendCodeValue != null && VendCodeValue.ToLower()?.Contains("0x") == true)
                {
                    int categoryTemp = 0;
                    // A hex vendor code becomes decimal text, e.g. "0x0009" gives "9" and "0x1A"
                    // gives "26"; if the hex parse fails, ProductCategory is left unset.
                    if (int.TryParse(attrValueList_EIP[1].ToLower().Replace("0x", string.Empty), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out categoryTemp))
                    {
                        ProductCategory = categoryTemp.ToString();
                    }
                }
                else
                {
                    int categoryTemp = 0;
                    // Both outcomes store the raw text, so "12" and a non-numeric "abc" are kept
                    // exactly as read.
                    if (int.TryParse(attrValueList_EIP[1], out categoryTemp))
                    {
                        ProductCategory = attrValueList_EIP[1];
                    }
                    else
                    {
                        ProductCategory = attrValueList_EIP[1];
                    }
                }

                this.ModificationDate = attrValueList_EIP[9];
                this.Revision = attrValueList_EIP[10];
                int tempProdType;
                // A ProdType that does not parse falls back to -999, so Enum.IsDefined is always
                // given a boxed int; when the number is not an EIPProdType value, the ProdTypeStr
                // text is used instead.
                object convertResult = int.TryParse(attrValueList_EIP[2].Trim(), out tempProdType) ? (object)tempProdType : -999;
                if (Enum.IsDefined(typeof(EIPProdType), convertResult))
                {
                    ProductSeriesName = attrValueList_EIP[2].Trim(); //EIP protocol common attribute
                }
                else
                {
                    ProductSeriesName = attrValueList_EIP[11].Trim(); //EIP protocol common attribute
                }

                this.Name = attrValueList_EIP[3].Trim(); //EIP protocol common attribute
                // Joins the trimmed revisions with a dot, e.g. MajRev "2" and MinRev "5" give
                // "2.5".
                this.Versions = $"{attrValueList_EIP[5].Trim()}.{attrValueList_EIP[6].Trim()}";
                this.canBeSelectedToUninstall = true;

                // These six keys are the same ones the XElement constructor reads from index
                // attributes, so both routes give AttrDict the same key set.
                this.attrList = new Dictionary<string, string>();
                this.attrList.Add("ProdName", attrValueList_EIP[3].Trim()); //EIP protocol common attribute
                this.attrList.Add("ProdCode", attrValueList_EIP[4].Trim()); //EIP protocol common attribute
                this.attrList.Add("MajRev", attrValueList_EIP[5].Trim()); //EIP protocol common attribute
                this.attrList.Add("MinRev", attrValueList_EIP[6].Trim()); //EIP protocol common attribute
                this.attrList.Add("DefineSlotsInRack", attrValueList_EIP[7].Trim()); //EIP protocol common attribute
                this.attrList.Add("Width", attrValueList_EIP[8].Trim()); //EIP protocol common attribute
                // A second read of five Device keys whose values, concatenated as four-digit hex,
                // form the stored file name.
                List<string> classNameDevice = new List<string>()
                    {"Device", "Device", "Device", "Device", "Device"};
                List<string> attrNameDevice = new List<string>()
                    {"VendCode", "ProdType", "ProdCode", "MajRev", "MinRev"};
                List<string> attrValueList_Device = new List<string>();

                if (edsParser.ReadMultiKeyInEip(filePath, ref classNameDevice, ref attrNameDevice, ref attrValueList_Device) == true)
                {
                    // Holds the outcome of the last item; any value that is neither hex nor a
                    // decimal integer clears it and stops the loop, leaving FileName unchanged.
                    bool canCreateFileName = false;
                    string uniqueName_Device = string.Empty;

                    foreach (var item in attrValueList_Device)
                    {
                        if (item.ToLower().Contains("0x"))
                        {
                            // Hex values are padded to four digits and cut to the last four, e.g.
                            // "0x1" gives "0001" and "0x12345" gives "2345". The "0x" is stripped
                            // in either case, so "0X1" also gives "0001".
                            var text = item.Substring(item.ToLower().IndexOf("0x") + 2).PadLeft(4, '0');
                            if (text.Length > 4)
                            {
                                text = text.Substring(text.Length - 4);
                            }

                            uniqueName_Device += text;
                            canCreateFileName = true;
                        }
                        else if (int.TryParse(item, out var value))
                        {
                            // A decimal value becomes uppercase hex padded to four digits, e.g.
                            // "9" gives "0009" and "300" gives "012C"; it is not cut, so 70000
                            // gives the five digits "11170".
                            var text = value.ToString("X4");
                            uniqueName_Device += text;
                            canCreateFileName = true;
                        }
                        else
                        {
                            canCreateFileName = false;
                            break;
                        }
                    }

                    if (canCreateFileName)
                    {
                        // E.g. VendCode "0x1", ProdType "12", ProdCode "0x0A", MajRev "1", MinRev
                        // "2" give "0001000C000A00010002.eds".
                        uniqueName_Device = uniqueName_Device + ".eds";
                        this.FileName = uniqueName_Device;
                    }
                }

                // Replace removes every ".eds" occurrence and is case-sensitive, so a name ending
                // in ".EDS" keeps it before ".png" is appended; false is passed where the
                // index-entry constructor passes its UserImport flag.
                string imageName = FileName.Contains(".eds") ? FileName.Replace(".eds", string.Empty) : FileName;
                this.ExternalImagePath_FrontView = EdsManager.GetEIPImagePath(imageName + ".png", false, true);
            }
        }
        #region CANOPEN add multicategory format
        /// <summary>
        /// Root node named by the localized "BOP_EDS_EIP" string; ProdVendor and ProdClass are
        /// matched at any depth, but Eds only as direct children of a ProdClass. A vendor or class
        /// element without its name attribute makes .Value throw.
        /// </summary>
        public EIPEDSDeviceInfo(XDocument indexDoc)
        {
            this.FileFormat = FileFormat.EDS_EIP;
            Devices = new List<IDeviceInfo>();
            this.Name = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP");
            IEnumerable<XElement> prodVendors = indexDoc.Root.Descendants("ProdVendor");
            if (prodVendors != null && prodVendors.Any())
            {
                foreach (var prodVendorEl in prodVendors)
                {
                    EIPEDSDeviceInfo prodVendor = new EIPEDSDeviceInfo(prodVendorEl.Attribute("VendorName").Value);

                    this.Devices.Add(prodVendor);
                    IEnumerable<XElement> prodClasses = prodVendorEl.Descendants("ProdClass");
                    if (prodClasses != null && prodClasses.Any())
                    {
                        foreach (var prodClassesEl in prodClasses)
                        {
                            EIPEDSDeviceInfo prodClass = new EIPEDSDeviceInfo(prodClassesEl.Attribute("ClassName").Value);

                            prodVendor.Devices.Add(prodClass);
                            IEnumerable<XElement> prodClassEls = prodClassesEl.Elements("Eds");
                            if (prodClassEls != null && prodClassEls.Any())
                            {
                                foreach (XElement prodClassEl in prodClassEls)
                                {
                                    EIPEDSDeviceInfo device = new EIPEDSDeviceInfo(prodClassEl);
                                    prodClass.Devices.Add(device);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Grouping node used for vendor and class levels; only Name, FileFormat and an empty
        /// Devices list are set.
        /// </summary>
        public EIPEDSDeviceInfo(string name)
        {
            this.Name = name;
            this.FileFormat = FileFormat.EDS_EIP;
            Devices = new List<IDeviceInfo>();
        }

        /// <summary>
        /// An installed file as the index lists it (an Eds element of a class node).
        /// </summary>
        public EIPEDSDeviceInfo(XElement edsEl)
        {
            // The UserImport attribute is passed to both EdsManager lookups below, for the file
            // path and the image path.
            bool isUserImport = TypeHelper.ConvertToBool(edsEl.Attribute("UserImport")?.Value);
            this.FileFormat = FileFormat.EDS_EIP;
            // A missing FileName attribute leaves this null, and the Replace call in the
            // image-path line then throws.
            this.FileName = edsEl.Attribute("FileName")?.Value;
            this.FilePath = EdsManager.GetEIPEdsPath(this.FileName, isUserImport);
            this.Name = edsEl.Attribute("ProdName")?.Value;
            // Missing revision attributes interpolate as empty text, so an element with neither
            // gives ".".
            this.Versions = $"{edsEl.Attribute("MajRev")?.Value}.{edsEl.Attribute("MinRev")?.Value}";
            this.attrList = new Dictionary<string, string>();
            foreach (var key in new[] { "ProdName", "ProdCode", "MajRev", "MinRev", "DefineSlotsInRack", "Width" })
            {
                // Every key is added even when its attribute is missing, in which case the value
                // is null.
                this.attrList.Add(key, edsEl.Attribute(key)?.Value);
            }
            this.ExternalImagePath_FrontView = EdsManager.GetEIPImagePath(this.FileName.Replace(".eds", string.Empty) + ".png", isUserImport, true);
        }
        #endregion CANOPEN
        #endregion Constructors
        #region Properties
        /// <summary>
        /// Gets productCategory
        /// - 9.
        /// </summary>
        public string ProductCategory
        {
            // Holds decimal text converted from a hex VendCode, or the VendCode text as read.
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
        public string ProductCode
        {
            get { return this.GetProperty(() => this.ProductCode); }
            private set { this.SetProperty(() => this.ProductCode, value); }
        }

        public string FilePath
        {
            get { return this.GetProperty(() => this.FilePath); }
            private set { this.SetProperty(() => this.FilePath, value); }
        }

        public string Name
        {
            get { return this.GetProperty(() => this.Name); }
            private set { this.SetProperty(() => this.Name, value); }
        }

        /// <summary>
        /// Gets fileName
        /// - "name". 
        /// </summary>
        public string FileName
        {
            get { return this.GetProperty(() => this.FileName); }
            private set { this.SetProperty(() => this.FileName, value); }
        }

        /// <summary>
        /// Gets Outside Name
        /// - for the customer to distinguish.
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

        public string Versions
        {
            get { return this.GetProperty(() => this.Versions); }
            private set { this.SetProperty(() => this.Versions, value); }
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

        /// <summary>
        /// Returns the field itself rather than a copy, so callers see and can change the stored
        /// attributes; it is null where attrList was never built.
        /// </summary>
        public Dictionary<string, string> AttrDict
        {
            get { return attrList; }
        }

        public object ExternalImagePath_FrontView
        {
            get { return this.GetProperty(() => ExternalImagePath_FrontView); }
            set { this.SetProperty(() => ExternalImagePath_FrontView, value); }
        }

        public object ExternalImagePath_SideView
        {
            get { return this.GetProperty(() => ExternalImagePath_SideView); }
            set { this.SetProperty(() => ExternalImagePath_SideView, value); }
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
        /// Gets a value indicating whether device can be selected to uninstall.
        /// </summary>
        public bool CanBeSelectedToUninstall
        {
            get { return this.canBeSelectedToUninstall; }
        }

        /// <summary>
        /// Gets device's parent Series
        /// </summary>
        public Series Series
        {
            // Assigned from outside; DeviceInfo_PropertyChanged reads it and does nothing while it
            // is null.
            get;
            set;
        }

        /// <summary>
        /// Gets device's parent Subseries
        /// </summary>
        public Subseries Subseries
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether device is selected
        /// </summary>
        public bool? IsSelected
        {
            get { return this.GetProperty(() => this.IsSelected); }
            set { this.SetProperty(() => this.IsSelected, value); }
        }

        /// <summary>
        /// Gets device status
        /// </summary>
        public DeviceErrorType DeviceStatus
        {
            // Keeps the enum's default value until SetDeviceStatusInfo is first called, and the
            // language-change handler re-applies whatever is stored here.
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets device status icon path
        /// </summary>
        public string DeviceStatusIconPath
        {
            // A plain auto-property, so unlike DeviceStatusMessage it is not set through
            // SetProperty.
            get;
            set;
        }

        /// <summary>
        /// Gets device status message
        /// </summary>
        public string DeviceStatusMessage
        {
            get { return this.GetProperty(() => this.DeviceStatusMessage); }
            private set { this.SetProperty(() => this.DeviceStatusMessage, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether device is imported by user
        /// </summary>
        public bool UserImport
        {
            get;
            set;
        }
        /// <summary>
        /// CANOPEN FIX
        /// </summary>
        public List<IDeviceInfo> Devices
        {
            // Child nodes of the index tree; only the XDocument and name-only constructors create
            // it, so it is null for instances from a file path or an Eds element.
            get;
            set;
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Set device file format
        /// </summary>
        /// <param name="fileFomat">File format</param>
        public void SetFileFormat(FileFormat fileFomat)
        {
            this.FileFormat = fileFomat;
        }

        public void SetDeviceName(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// Set device status info, called by DevReposChecker class
        /// </summary>
        /// <param name="deviceStatus">Device status type</param>
        /// <param name="msg">Additional messages</param>
        public void SetDeviceStatusInfo(DeviceErrorType deviceStatus, string msg = null)
        {
            // The message starts as the enum's localized description; ERR_ID and
            // ERR_LACKMUSTFILLED replace it. WARN_LACKCONTENT and unlisted values leave
            // DeviceStatusIconPath as it was.
            this.DeviceStatus = deviceStatus;
            this.DeviceStatusMessage = new EnumToMultiLanguage<DeviceErrorType>(deviceStatus).Description;
            switch (deviceStatus)
            {
                case DeviceErrorType.CORRECT:
                    this.DeviceStatusIconPath = this.IconPath_Correct;
                    break;
                case DeviceErrorType.ERR_ID:
                    this.DeviceStatusIconPath = this.IconPath_Error;
                    // Builds two lines: the CANopen label followed by its ID error text, then the
                    // EIP label, a space and the EIP ID error text.
                    this.DeviceStatusMessage = UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN") + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_ID") + "\n"
                        + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP") + " " + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_ERRORTYPE_EIP_EDS_ERROR_ID");
                    break;
                case DeviceErrorType.ERR_LACKMUSTFILLED:
                    this.DeviceStatusIconPath = this.IconPath_Error;
                    // Composed from the same four language keys as the ERR_ID case.
                    this.DeviceStatusMessage = UIFrameworkManager.LanguageManager.GetString("BOP_EDS_CANOPEN") + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_ERRORTYPE_CANOPEN_EDS_ERROR_ID") + "\n"
                        + UIFrameworkManager.LanguageManager.GetString("BOP_EDS_EIP") + " " + UIFrameworkManager.LanguageManager.GetString("DEVREPOS_ERRORTYPE_EIP_EDS_ERROR_ID");
                    break;
                case DeviceErrorType.ERR_CONTENT:
                case DeviceErrorType.ERR_NOT_SUPPORTED:
                    this.DeviceStatusIconPath = this.IconPath_Error;
                    break;
                case DeviceErrorType.WARN_LACKCONTENT:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Parent subseries select rule.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="e">Arguments</param>
        public virtual void DeviceInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // If all devices in the subseries are selected it becomes true, and if all are
            // unselected it becomes false; a mix, or a device whose value is null, leaves the
            // subseries unchanged. An empty DeviceList satisfies All, so the subseries becomes
            // true. Each value is compared first so it is only assigned when it differs.
            if (e.PropertyName == "IsSelected")
            {
                if (this.Subseries?.DeviceList?.All(x => x.IsSelected == true) == true)
                {
                    if (this.Subseries.IsSelected != true)
                    {
                        this.Subseries.IsSelected = true;
                    }
                }
                else if (this.Subseries?.DeviceList?.All(x => x.IsSelected == false) == true)
                {
                    if (this.Subseries.IsSelected != false)
                    {
                        this.Subseries.IsSelected = false;
                    }
                }
            }
        }
        #region Override Functions
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Passes no message, so the text comes only from the stored status and the current
            // language.
            this.SetDeviceStatusInfo(this.DeviceStatus);
        }
        #endregion

        #endregion Methods
    }
}
