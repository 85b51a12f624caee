/*
 * Backs a dialog that adds devices to a project. The user picks a product category from an XML
 * device catalog and then a series or device node, and the view model copies the type, code and
 * class attributes of the chosen element into its properties. The device name is validated through
 * IDataErrorInfo and Check, which expands the name and count into a batch of names and rejects any
 * name already in the project. OK adds that batch through DeviceOperationManager and raises
 * Created. Two converters turn catalog XML attributes into a '|'-split version list or plain text.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Data;
using System.Windows.Input;
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DIAStudio.DIAStudio.Common.Device;
using PelreLin.DIAStudio.DIAStudio.Common.IO;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Globalization;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.ObjectModel;
using CheckResult = PelreLin.DranoVel.UIFramework.CheckResult;
using System.Windows.Media.Imaging;

namespace PelreLin.DIAStudio.BribeLor.Modules.Solution
{
    #region SelectDeviceViewModel

    /// <summary>
    /// View model of selecting device view.
    /// </summary>
    public class SelectDeviceViewModel : UIViewModelBase, IDataErrorInfo
    {
        #region Fields
        /// <summary>
        /// Set from the Name attribute of the chosen product element; it is the prefix from which
        /// default device names are built.
        /// </summary>
        private string _product = "";
        private string _series = "";
        private string _productClassCode = "";
        private string _productType = "";
        private string _prodTypeCode = "";
        /// <summary>
        /// Initial name until a product is chosen; ProductSelectionChanged, OnOK and
        /// SetProjectForFastCreate replace it with a generated default.
        /// </summary>
        private string _deviceName = "Device";
        /// <summary>
        /// Paired with DeviceName to build the batch of names; reset to 1 after every successful
        /// add.
        /// </summary>
        private int _deviceCount = 1;
        private string _fwVersion = "";
        private BitmapImage _imageFileSideView = null;

        /// <summary>
        /// Filled only by Check, and AddDevice passes it on unchanged, so Check must run just
        /// before AddDevice for the batch to match the current name and count, as OnOK does.
        /// </summary>
        private ObservableCollection<string> batchDevNames;
        /// <summary>
        /// May be null after SetProjectForFastCreate, in which case Check skips the duplicate-name
        /// test.
        /// </summary>
        private IProject project;
        private DeviceOperationManager deviceOperationManager;
        /// <summary>
        /// Built once by the DataProvider getter and cleared in OnDispose.
        /// </summary>
        private XmlDataProvider dataProvider;
        #endregion

        #region Commands
        /// <summary>
        /// Each command is created on first access of its property and reused afterwards.
        /// </summary>
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        private ICommand _closeCommand;
        private ICommand _productSelectionChangeCommand;
        private ICommand _deviceSelectionChangeCommand;
        #endregion

        #region Properties

        public string Product
        {
            get { return _product; }
            set { SetProperty(ref _product, value, "Product"); }
        }

        public string Series
        {
            get { return _series; }
            set { SetProperty(ref _series, value, "Series"); }
        }

        public string ProductClassCode
        {
            get { return _productClassCode; }
            set { SetProperty(ref _productClassCode, value, "ProductClassCode"); }
        }

        public string ProductType
        {
            get { return _productType; }
            set { SetProperty(ref _productType, value, "ProductType"); }
        }

        public string ProductTypeCode
        {
            get { return _prodTypeCode; }
            set { SetProperty(ref _prodTypeCode, value, "ProductTypeCode"); }
        }

        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                // DeviceNameLength is derived from this value, so its change is raised by hand
                // right after.
                SetProperty(ref _deviceName, value, "DeviceName");
                RaisePropertyChanged("DeviceNameLength");
            }
        }

        public int DeviceCount
        {
            get { return _deviceCount; }
            set { SetProperty(ref _deviceCount, value, "DeviceCount"); }
        }

        public string FwVersion
        {
            get { return _fwVersion; }
            set { SetProperty(ref _fwVersion, value, "FwVersion"); }
        }

        public BitmapImage ImageFileSideView
        {
            get { return _imageFileSideView; }
            set { SetProperty(ref _imageFileSideView, value, "ImageFileSideView"); }
        }

        /// <summary>
        /// The getter always derives the text from DeviceName, e.g. "Drive1" gives "6" and null
        /// gives "0"; it does not read what the setter stored.
        /// </summary>
        public string DeviceNameLength
        {
            get
            {
                return DeviceName != null ? DeviceName.Length.ToString() : "0";
            }
            set { SetProperty(() => DeviceNameLength, value); }
        }

        public bool ProductListIsVisibility
        {
            get { return GetProperty(() => ProductListIsVisibility); }
            set { SetProperty(() => ProductListIsVisibility, value); }
        }
        public bool ButtonIsVisibility
        {
            get { return GetProperty(() => ButtonIsVisibility); }
            set { SetProperty(() => ButtonIsVisibility, value); }
        }

        public int SelectedIndex
        {
            get { return GetProperty(() => SelectedIndex); }
            set { SetProperty(() => SelectedIndex, value); }
        }

        public bool CancelButtonVisibility
        {
            get { return GetProperty(() => CancelButtonVisibility); }
            set { SetProperty(() => CancelButtonVisibility, value); }
        }

        /// <summary>
        /// True only while a device-level node (one without a Name attribute) is selected; picking
        /// a series node clears it.
        /// </summary>
        public bool IsDeviceSelected
        {
            get { return GetProperty(() => IsDeviceSelected); }
            set { SetProperty(() => IsDeviceSelected, value); }
        }

        /// <summary>
        /// Lazily builds the catalog provider from a clone of the shared document, so removing
        /// nodes here leaves the document held by DeviceFileReader intact.
        /// </summary>
        public XmlDataProvider DataProvider
        {
            get
            {
                if (dataProvider == null)
                {
                    var source = (System.Xml.XmlDocument)DeviceFileReader.LoadXmlDocument.Clone();

                    // Drops the AS series and the two function-card subseries so they never appear
                    // in the product list.
                    foreach (System.Xml.XmlNode seriesNode in source.SelectNodes("//Series[@Name='AS']"))
                    {
                        seriesNode.ParentNode.RemoveChild(seriesNode);
                    }
                    foreach (System.Xml.XmlNode subseriesNode in source.SelectNodes("//Subseries[@Name='VFD-C-FunctionCard']"))
                    {
                        subseriesNode.ParentNode.RemoveChild(subseriesNode);
                    }
                    foreach (System.Xml.XmlNode subseriesNode in source.SelectNodes("//Subseries[@Name='VFD-M300-FunctionCard']"))
                    {
                        subseriesNode.ParentNode.RemoveChild(subseriesNode);
                    }

                    // The XPath makes the bound items the ProdCate elements under Product.
                    dataProvider = new XmlDataProvider()
                    {
                        Document = source,
                        XPath = "Product/ProdCate"
                    };
                }

                return dataProvider;
            }
        }
        #endregion

        #region Events

        public event EventHandler Created;
        public event EventHandler Canceled;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectDeviceViewModel"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public SelectDeviceViewModel(IProject project)
        {
            Key = "NWC_ADDDEVICE";
            this.project = project;
            // The manager is bound to the same project; SetProjectForFastCreate later updates both
            // together.
            deviceOperationManager = new DeviceOperationManager(project);
            batchDevNames = new ObservableCollection<string>();

            ProductListIsVisibility = true;
            ButtonIsVisibility = true;
            CancelButtonVisibility = true;
        }
        #endregion

        #region Commands

        public ICommand OKCommand
        {
            get
            {
                return _okCommand ?? (_okCommand = DelegateCommandFactory.Create(OnOK));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ?? (_cancelCommand = DelegateCommandFactory.Create(OnCancel));
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ?? (_closeCommand = DelegateCommandFactory.Create(OnClose));
            }
        }

        public ICommand ProductSelectionChangeCommand
        {
            get
            {
                return _productSelectionChangeCommand ?? (_productSelectionChangeCommand = DelegateCommandFactory.Create<object>(ProductSelectionChanged));
            }
        }

        public ICommand DeviceSelectionChangeCommand
        {
            get
            {
                return _deviceSelectionChangeCommand ?? (_deviceSelectionChangeCommand = DelegateCommandFactory.Create<object>(DeviceSelectionChanged));
            }
        }

        #endregion
        #region IDataErrorInfo Members

        /// <summary>
        /// Returns whatever the last indexer call left in error.
        /// </summary>
        string IDataErrorInfo.Error
        {
            get
            {
                return error;
            }
        }

        /// <summary>
        /// Set by the selection handlers; IsValid needs both this flag and an empty error.
        /// </summary>
        private bool isTreeNodeValid;

        public bool IsValid
        {
            get
            {
                return isTreeNodeValid && string.IsNullOrEmpty(error);
            }
            set
            {
                isTreeNodeValid = value;
                RaisePropertyChanged(() => IsValid);
            }
        }

        private string error = string.Empty;

        /// <summary>
        /// Only DeviceName is validated. Because error is shared, a query for any other column
        /// resets it to empty, and IsValid then depends on the tree selection alone until
        /// DeviceName is checked again.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get
            {
                error = string.Empty;
                switch (columnName)
                {
                    case "DeviceName":
                        {
                            error = Check();
                            // Check signals success with the enum name, which is turned into an
                            // empty string so the binding shows no error.
                            if (error == CheckResult.Success.ToString())
                            {
                                error = string.Empty;
                            }
                        }
                        break;
                }
                // Raised on every validation so controls bound to IsValid refresh after each name
                // check.
                RaisePropertyChanged(() => IsValid);
                return error;
            }
        }
        #endregion

        /// <summary>
        /// Loads the device XML from the DDFManager path into the view's deviceDataProvider
        /// resource, removes only the AS series, and binds lbxProduct to the ProdCate elements
        /// under /Product. Nothing changes if the resource is missing or the file does not exist.
        /// Any exception is shown in a message box and then rethrown to the caller.
        /// </summary>
        public void SetXmlDataProvider(SelectDeviceView view)
        {
            try
            {
                var dp = view.Resources["deviceDataProvider"] as XmlDataProvider;
                var path = DDFManager.GetDeviceXMLlPath();
                if (dp != null && System.IO.File.Exists(path))
                {
                    var doc = new System.Xml.XmlDocument();
                    doc.Load(path);
                    foreach (System.Xml.XmlNode node in doc.SelectNodes("//Series[@Name='AS']"))
                    {
                        node.ParentNode.RemoveChild(node);
                    }
                    dp.Document = doc;
                    dp.XPath = "/Product";
                    Binding binding = new Binding { Source = dp, XPath = "ProdCate" };
                    view.lbxProduct.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, binding);
                }
            }
            catch (Exception exception)
            {
                MessageBoxService.Show(exception.Message);
                throw;
            }
        }

        public void OnDoubleClick()
        {
            // A double click acts as OK only when a device node is selected and the name has no
            // error.
            if (IsValid)
            {
                OKCommand.Execute(null);
            }
        }

        /// <summary>
        /// Called when [ok].
        /// </summary>
        protected virtual void OnOK()
        {
            // Check runs again here, and it also rebuilds batchDevNames, which AddDevice consumes
            // next.
            var checkResult = Check();
            if (checkResult == CheckResult.Success.ToString())
            {
                AddDevice();
                // Resetting the count and the name after the add leaves the dialog ready to add
                // another device of the same product.
                DeviceCount = 1;
                DeviceName = GetDefaultDeviceName(Product);
                RaiseCreated();
            }
            else
            {
                // On failure the localized error text from Check is shown and no device is added.
                MessageBoxService.Show(checkResult);
            }
        }

        /// <summary>
        /// Called when [cancel].
        /// </summary>
        protected virtual void OnCancel()
        {
            RaiseCanceled();
        }

        /// <summary>
        /// Called when [close].
        /// </summary>
        protected virtual void OnClose()
        {

        }

        /// <summary>
        /// Only XmlElement items are handled. Product changes only when the element has a Name
        /// attribute, yet the image is cleared, IsValid is set false and DeviceName is regenerated
        /// in every case, so a device must be chosen again under the new product.
        /// </summary>
        public void ProductSelectionChanged(object selectedItem)
        {
            if (selectedItem is System.Xml.XmlElement)
            {
                var selected = selectedItem as System.Xml.XmlElement;
                if (selected != null)
                {
                    if (selected.Attributes["Name"] != null)
                    {
                        Product = selected.Attributes["Name"].Value;
                    }
                    ImageFileSideView = null;
                    IsValid = false;
                }
                DeviceName = GetDefaultDeviceName(Product);
            }
        }

        /// <summary>
        /// A selected element with a Name attribute is treated as a series: Series is recorded, the
        /// selection is marked invalid and the method returns. Any other element is taken as a
        /// device: ProdType also loads its side-view image, ProdClass is trimmed and converted by
        /// DDFManager, and any missing attribute keeps the previous value while the selection still
        /// becomes valid.
        /// </summary>
        public void DeviceSelectionChanged(object selectedItem)
        {
            if (selectedItem is System.Xml.XmlElement)
            {
                var selected = selectedItem as System.Xml.XmlElement;
                if (selected != null)
                {
                    if (selected.Attributes["Name"] != null)
                    {
                        Series = selected.Attributes["Name"].Value;
                        IsValid = false;
                        IsDeviceSelected = false;
                        return;
                    }

                    if (selected.Attributes["ProdType"] != null)
                    {
                        ProductType = selected.Attributes["ProdType"].Value;

                        var deviceInfo = DeviceFileReader.GetAddDeviceParameters(ProductType);
                        ImageFileSideView = deviceInfo.ProductImageSideView;
                    }
                    if (selected.Attributes["ProdCode"] != null)
                    {
                        ProductTypeCode = selected.Attributes["ProdCode"].Value;
                    }
                    if (selected.Attributes["ProdClass"] != null)
                    {
                        ProductClassCode = DDFManager.ProductClassCodeToString(selected.Attributes["ProdClass"].Value.Trim());
                    }
                    IsValid = true;
                    IsDeviceSelected = true;
                }
            }
        }

        /// <summary>
        /// Points both the manager and the local field at the new project; with null it also resets
        /// the count and the default name.
        /// </summary>
        internal void SetProjectForFastCreate(IProject project)
        {
            deviceOperationManager.CurProject = project;
            this.project = project;
            if (project == null)
            {
                DeviceCount = 1;
                DeviceName = GetDefaultDeviceName(Product);
            }
        }

        private void AddDevice()
        {
            // The loading decorator is started before the add and stopped after it returns.
            UIFrameworkManager.LoadingDecoratorManager.Start(null);
            // Uses the codes captured from the last device selection and the names produced by the
            // last Check, with CloneType.NONE.
            deviceOperationManager.AddDevice(ProductClassCode, ProductTypeCode, FwVersion, batchDevNames, PelreLin.DranoVel.DranoVel.Common.Device.CloneType.NONE);
            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }

        /// <summary>
        /// Checks this instance.
        /// </summary>
        /// <returns></returns>
        private string Check()
        {

            // Tests run in order (blank name, special characters, duplicates), and the first
            // failure returns its localized message.
            if (string.IsNullOrWhiteSpace(DeviceName))
            {
                return IoC.Get<ILanguageManager>().GetString("CMS_ERROR_1_DEVICE_NULL");
            }

            //如果包含DiaProjcetPathChecker.SOLLANIA_NAME_INVALID_CHARS中的字符则不储存
            if (SollaNiaPathChecker.IsInValidNameWithSpecialCharacters(DeviceName))
            {
                return IoC.Get<ILanguageManager>().GetString("BOP_ERROR_DEVICE_SPECIAL_CHARACTERS");
            }

            // A side effect: the batch list is replaced here from the name and count, e.g. a count
            // of 3 yields three candidate names from the manager.
            batchDevNames = SetBatchDevNames(DeviceName, DeviceCount);
            if (project != null)
            {
                var items = project.Items;
                foreach (var devName in batchDevNames)
                {
                    // Only items that are IDevice contribute a name; other items give null and
                    // never match. String.Equals on strings is an ordinal, case-sensitive
                    // comparison.
                    var isExist =
                        items.FirstOrDefault(
                            item =>
                            String.Equals((item as IDevice)?.Name, devName)) != null;
                    if (isExist)
                    {
                        return IoC.Get<ILanguageManager>().GetString("CMS_ERROR_1_DEVICE_EXIST");
                    }
                }
            }
            // Success is returned as the enum name string, and callers compare against the same
            // string.
            return CheckResult.Success.ToString();
        }

        private ObservableCollection<string> SetBatchDevNames(string deviceName, int deviceCount)
        {
            return deviceOperationManager.SetBatchDevNames(deviceName, deviceCount);
        }

        private string GetDefaultDeviceName(string devicePrefix)
        {
            // The prefix is simplified by ProductListManager before the manager builds a default
            // name from it.
            devicePrefix = ProductListManager.SimplifyVfdDefaultName(devicePrefix);
            return deviceOperationManager.GetDefaultDeviceName(devicePrefix);
        }

        private void RaiseCreated()
        {
            // Copying the delegate to a local keeps the null check and the call on the same value.
            EventHandler handler = Created;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        private void RaiseCanceled()
        {
            EventHandler handler = Canceled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clearing Document and calling Refresh lets bound controls drop the catalog before the
        /// provider is released. The manager is then disposed, and the null checks make a repeated
        /// call harmless.
        /// </summary>
        protected override void OnDispose()
        {
            if (dataProvider != null)
            {
                dataProvider.Document = null;
                dataProvider.Refresh();
                dataProvider = null;
            }
            if (deviceOperationManager != null)
            {
                deviceOperationManager.Dispose();
                deviceOperationManager = null;
            }

            base.OnDispose();
        }
    }
    #endregion

    #region VersionListConverter

    /// <summary>
    /// VersionListConverter
    /// IValueConverter interface implementation, used for transforming the string of versions to a list of strings which can be applied on Window.Resources
    /// </summary>
    public class VersionListConverter : IValueConverter
    {

        #region IValueConverter 成员

        /// <summary>
        /// Splits an attribute's text on '|', e.g. "1.0|1.1" gives a two-item list; any other value
        /// returns Binding.DoNothing so the target keeps its current value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is System.Xml.XmlAttribute)
            {
                return new ObservableCollection<string>((value as System.Xml.XmlNode).InnerText.Split('|'));
            }
            return Binding.DoNothing;
        }

        /// <summary>
        /// One-way only: nothing is written back to the XML.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        #endregion
    }
    #endregion

    #region LatestVersionConverter

    /// <summary>
    /// LatestVersionConverter
    /// IValueConverter interface implementation, used for transforming a string from Xml attribute data source.
    /// </summary>
    public class LatestVersionConverter : IValueConverter
    {
        #region IValueConverter 成员

        /// <summary>
        /// Returns the attribute text unchanged; values that are not XmlAttribute leave the target
        /// untouched.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is System.Xml.XmlAttribute)
            {
                return (value as System.Xml.XmlNode).InnerText;
            }
            return Binding.DoNothing;
        }

        /// <summary>
        /// One-way only, as in VersionListConverter.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Binding.DoNothing;
        }

        #endregion
    }
    #endregion
}
