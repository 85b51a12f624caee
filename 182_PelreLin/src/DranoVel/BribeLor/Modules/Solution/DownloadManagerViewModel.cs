/*
 * Builds the download items shown by a download dialog, one for each offline device, and keeps
 * device-side settings in step with what the user changes on those items. The constructor walks
 * the device list. For each offline device it fetches the device's item, attaches a change
 * handler, then runs the Initial* steps. Those steps read the shared downloadItem and
 * CurrentDevice fields, so they must come after both are assigned. They derive each node's enabled
 * state from its check status, restore the remembered password and after-download state, and reset
 * progress. Later changes on an item pass through DownloadItem_PropertyChanged, which writes
 * remembered values back to matching devices or calls the owner's callbacks.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.PLC.Devices;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    public class DownloadManagerViewModel : UIViewModelBase
    {
        private const byte PASSWORD_UNLOCK = 0x00;
        private const byte PASSWORD_LOCK = 0x10;
        /// <summary>
        /// deviceList is the source for every later lookup by name. selectedDevices decides which
        /// items start selected. The two actions are called back when an item's progress or
        /// controller status changes.
        /// </summary>
        public DownloadManagerViewModel(IEnumerable<IDevice> deviceList, IDevice selectedDevices, System.Action CheckIsSelectedItemStatus, System.Action IsControllerStatusRun)
        {
            this.deviceList = deviceList;
            this.CheckIsSelectedItemStatus = CheckIsSelectedItemStatus;
            this.IsControllerStatusRun = IsControllerStatusRun;
            //只能新增離線設備
            foreach (var dev in deviceList)
            {
                if (dev.IsOnLine == false)
                {
                    // ErrorListManager is only assigned inside this branch, so it stays unset when
                    // no device is offline.
                    this.ErrorListManager = UIFrameworkManager.ErrorListManager;
                    // CurrentDevice and downloadItem are overwritten for each offline device. The
                    // Initial* calls below act on whichever pair is current, so they must run
                    // after these assignments.
                    this.CurrentDevice = dev;
                    dev.InitialDownloadItem();
                    this.downloadItem = dev.DownloadItem;
                    // The handler is attached before the initial values are set, so any change
                    // notifications those assignments raise already reach
                    // DownloadItem_PropertyChanged.
                    this.downloadItem.PropertyChanged += this.DownloadItem_PropertyChanged;
                    this.downloadItem.Name = dev.Name;
                    // Order: enabled state first, then password, then after-download state, then
                    // progress reset.
                    this.InitialDeviceCheck();
                    this.InitialDownloadItemPassword();
                    this.InitialDownloadItemDeviceStatusAfterDownload();
                    this.InitialDownloadItemProgress(this.downloadItem);
                    // With no preselected device, every offline item starts selected. Otherwise
                    // only the item whose name equals the selected device's name does. Child nodes
                    // are looked up by localized display name, so the lookups depend on the
                    // language strings matching the tree's names.
                    if (selectedDevices == null)
                    {
                        downloadItem.IsSelected = true;
                        // For PLC devices, the initial-value, real-time-calendar and password-sync
                        // nodes start unselected even though the device item is selected.
                        if (dev is PLCDeviceBase)
                        {
                            downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_INITIAL_VALUE")).IsSelected = false;
                            downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_REAL_TIME_CALENDAR")).IsSelected = false;
                            downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_SYNCHRONIZE_PROJECT_AND_PLC_PASSWORD")).IsSelected = false;
                        }
                    }
                    else
                    {
                        if (dev.Name.Equals(selectedDevices.Name))
                        {
                            downloadItem.IsSelected = true;
                            if (dev is PLCDeviceBase)
                            {
                                downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_INITIAL_VALUE")).IsSelected = false;
                                downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_REAL_TIME_CALENDAR")).IsSelected = false;
                                downloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_SYNCHRONIZE_PROJECT_AND_PLC_PASSWORD")).IsSelected = false;
                            }
                           
                        }
                        
                    }
                    // Items are added whether selected or not, so the list holds every offline
                    // device.
                    this.downloadItems.Add(downloadItem);
                }
            }
        }

        public IErrorListManager ErrorListManager { get; set; }

        private List<DownloadItem> downloadItems = new List<DownloadItem>();

        public List<DownloadItem> DownloadItems
        {
            get { return this.downloadItems; }
        }

        /// <summary>
        /// True as soon as one enabled top-level item passes CheckDownloadItem. Disabled top-level
        /// items are skipped even if their children would pass. An empty list gives false.
        /// </summary>
        public bool ItemIsCheckedAndCheckStatusIsSuccess
        {
            get
            {
                foreach (var item in this.downloadItems)
                {
                    if(item.IsEnabled)
                    {
                        if (CheckDownloadItem(item))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// The item being set up by the constructor. After construction it refers to the last
        /// offline device's item.
        /// </summary>
        private DownloadItem downloadItem;

        /// <summary>
        /// Owner callback, run whenever an item's progress text differs from the localized
        /// ready-for-download text.
        /// </summary>
        private System.Action CheckIsSelectedItemStatus;

        /// <summary>
        /// Owner callback, run when an item's IsWrongStatus becomes true.
        /// </summary>
        private System.Action IsControllerStatusRun;

        ICommand setPasswordCommand;

        /// <summary>
        /// Created on first access and then reused. The command parameter is the DownloadItem whose
        /// password dialog should open.
        /// </summary>
        public ICommand SetPasswordCommand
        {
            get
            {
                if (this.setPasswordCommand == null)
                    this.setPasswordCommand = DelegateCommandFactory.Create<DownloadItem>(OnPasswordView, true);
                return this.setPasswordCommand;
            }
        }

        /// <summary>
        /// Opens a modal, non-resizable popup centered on screen, hosting
        /// DevicePasswordMainViewModel for the given item. Confirm or cancel closes it, and the
        /// window's key presses are forwarded to the view model. ShowDialog blocks until the popup
        /// closes.
        /// </summary>
        public void OnPasswordView(object parameter)
        {
            DownloadItem _downloadItem = parameter as DownloadItem;
            DevicePasswordMainView devicePasswordMainView = new DevicePasswordMainView();
            PopupWindowView popWindow = new PopupWindowView();
            popWindow.Title = UIFrameworkManager.LanguageManager.GetString("SEC_DOWNLOAD_DEVICE_PASSWORD");
            popWindow.CustomContent = devicePasswordMainView;
            popWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
            popWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            popWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            DevicePasswordMainViewModel devicePasswordMainViewModel = new DevicePasswordMainViewModel(_downloadItem, this.deviceList);
            devicePasswordMainView.DataContext = devicePasswordMainViewModel;
            devicePasswordMainViewModel.Confirmed += (s, e) => { popWindow.Close(); };
            devicePasswordMainViewModel.Cancel += (s, e) => { popWindow.Close(); };
            popWindow.KeyDown += (s, args) => { devicePasswordMainViewModel.OnKeyDown(args); };
            popWindow.ShowIcon = false;
            popWindow.ShowDialog();
        }

        ICommand setDeviceStatusCommand;

        /// <summary>
        /// Same lazy creation as SetPasswordCommand, for the after-download state dialog.
        /// </summary>
        public ICommand SetDeviceStatusCommand
        {
            get
            {
                if (setDeviceStatusCommand == null)
                    setDeviceStatusCommand = DelegateCommandFactory.Create<DownloadItem>(OnDeviceStatusView, true);
                return setDeviceStatusCommand;
            }
        }

        /// <summary>
        /// Mirrors OnPasswordView, but hosts DeviceStatusAfterDownloadViewModel under the
        /// device-status title.
        /// </summary>
        private void OnDeviceStatusView(object parameter)
        {
            DownloadItem _downloadItem = parameter as DownloadItem;
            DeviceStatusAfterDownloadView deviceDeviceStatusDownloadView = new DeviceStatusAfterDownloadView();
            PopupWindowView popWindow = new PopupWindowView();
            popWindow.Title = UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_STATUS_AFTER_DOWNLOAD");
            popWindow.CustomContent = deviceDeviceStatusDownloadView;
            popWindow.ResizeMode = System.Windows.ResizeMode.NoResize;
            popWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
            popWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            DeviceStatusAfterDownloadViewModel deviceDeviceStatusViewModel = new DeviceStatusAfterDownloadViewModel(_downloadItem, this.deviceList);
            deviceDeviceStatusDownloadView.DataContext = deviceDeviceStatusViewModel;
            deviceDeviceStatusViewModel.Confirmed += (s, e) => { popWindow.Close(); };
            deviceDeviceStatusViewModel.Cancel += (s, e) => { popWindow.Close(); };
            popWindow.KeyDown += (s, args) => { deviceDeviceStatusViewModel.OnKeyDown(args); };
            popWindow.ShowIcon = false;
            popWindow.ShowDialog();
        }

        /// <summary>
        /// The signature matches an EventHandler so it can be attached to an event of the owner.
        /// The items come from the devices, and while subscribed they hold a reference to this view
        /// model; detaching here breaks that link.
        /// </summary>
        public void ReleasePropertyChanged(object sender, System.EventArgs e)
        {
            foreach (var item in this.downloadItems)
            {
                item.PropertyChanged -= this.DownloadItem_PropertyChanged;
            }
        }

       /// <summary>
       /// Routes item changes by property name. Names not listed here are ignored.
       /// </summary>
       private void DownloadItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            DownloadItem downloadItem = sender as DownloadItem;
            if (string.Compare(e.PropertyName, "Password") == 0)
            {
                this.SetDevicePassword(downloadItem);
            }
            else if (string.Compare(e.PropertyName, "DeviceStatusAfterDownloadAdapter") == 0)
            {
                this.SetDeviceStatusAfterDownload(downloadItem);
            }
            else if (string.Compare(e.PropertyName, "Progress") == 0)
            {
                if (downloadItem.Progress != UIFrameworkManager.LanguageManager.GetString("COM_DOWNLOAD_READY_FOR_DOWNLOAD"))
                {
                    this.CheckIsSelectedItemStatus();
                }
            }
            else if (string.Compare(e.PropertyName, "IsWrongStatus") == 0)
            {
                // Only a change to true notifies; going back to false does nothing.
                if (downloadItem.IsWrongStatus)
                {
                    this.IsControllerStatusRun();
                }
            }
        }

        /// <summary>
        /// Writes the item's password to every device with the same name, but only where that
        /// device has remember-password switched on. Otherwise the value lives only on the item.
        /// </summary>
        private void SetDevicePassword(DownloadItem downloadItem)
        {
            foreach (var dev in this.deviceList)
            {
                if (dev.Name.Equals(downloadItem.Name))
                {
                    if (dev.UpDownloadInfo.DownloadDevicePasswordRememberIsChecked)
                    {
                        dev.UpDownloadInfo.DownloadDevicePassword = downloadItem.Password.ToString();
                    }
                }
            }  
        }

        /// <summary>
        /// Same rule for the after-download state, converted through ToRemembered before storing.
        /// </summary>
        private void SetDeviceStatusAfterDownload(DownloadItem downloadItem)
        {
            foreach (var dev in this.deviceList)
            {
                if (dev.Name.Equals(downloadItem.Name))
                {
                    if (dev.UpDownloadInfo.DeviceStatusAfterDownloadRememberIsChecked)
                    {
                        dev.UpDownloadInfo.DeviceStatusAfterDownload = ToRemembered(downloadItem.DeviceStatusAfterDownload);
                    }
                }
            }
        }

        /// <summary>
        /// Invokes the handler with this view model as sender and empty args when one is attached.
        /// </summary>
        private void RaiseEvent(System.EventHandler notification)
        {
             if (notification != null)
               notification(this, System.EventArgs.Empty);
        }

        private void InitialDeviceCheck()
        {
            this.SetDownloadItemCheckStatus(this.downloadItem);
        }

        /// <summary>
        /// Works depth-first. A child with children is handled first, and that recursive call ends
        /// with SetDeviceCheckStatus on the child. So the child's CheckStatus tested below is
        /// already the roll-up of its own children.
        /// </summary>
        private void SetDownloadItemCheckStatus(DownloadItem downloadItem)
        {
            foreach (var item in downloadItem.ChildItems)
            {
                if(item.ChildItems.ToList().Count() > 0)
                {
                    this.SetDownloadItemCheckStatus(item);
                }

                // HasNoData always disables a node. Statuses other than the three tested here
                // leave IsEnabled as it was.
                if (item.CheckStatus.Equals(CheckStatus.HasNoData))
                {
                    item.IsEnabled = false;
                }
                else if (item.CheckStatus.Equals(CheckStatus.HasData))
                {
                    if (item.ParentNode != null)
                    {
                        // A HasData node is disabled only when it sits under a parameter-setting
                        // node that itself sits under Config. Every other HasData node is enabled,
                        // including nodes with no parent.
                        if (item.ParentNode.Name.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING")))
                        {
                            if (item.ParentNode.ParentNode != null && item.ParentNode.ParentNode.Name.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_Config")))
                            {
                                item.IsEnabled = false;
                            }
                            else
                            {
                                item.IsEnabled = true;
                            }
                        }
                        else
                        {
                            item.IsEnabled = true;
                        }
                    }
                    else
                    {
                        item.IsEnabled = true;
                    }
                    
                }
                else if (item.CheckStatus.Equals(CheckStatus.Checked))
                {
                    // && binds tighter than ||, so this reads: object code, or Ethernet/IP table,
                    // or parameter setting under Config, or data-exchange table under Config.
                    // Those Checked nodes are disabled and all other Checked nodes are enabled.
                    if (item.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"))
                        || item.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_ETHERNET_IP_TABLE"))
                        || (item.Name.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING")) 
                        && item.ParentNode != null && item.ParentNode.Name.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_Config"))
                        || (item.Name.Equals(UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable")) &&
                        item.ParentNode != null && item.ParentNode.Name.Equals(UIFrameworkManager.LanguageManager.GetString("CMS_Config")))))
                    {
                        item.IsEnabled = false;
                    }
                    else
                    {
                        item.IsEnabled = true;
                    }
                    
                }
            }
            // Once all children are set, the node's own status is rolled up from them.
            this.SetDeviceCheckStatus(downloadItem);
        }

        /// <summary>
        /// Rolls up direct children only. Three children all Checked gives Checked; two Checked and
        /// one HasData gives PartialChecked. A node with no children matches the first test (0
        /// equals 0) and becomes Checked and enabled.
        /// </summary>
        private void SetDeviceCheckStatus(DownloadItem downloadItem)
        {
            var item = from child in downloadItem.ChildItems
                       where child.CheckStatus == CheckStatus.Checked
                       select child;

            var item1 = from child in downloadItem.ChildItems
                       where child.CheckStatus == CheckStatus.HasNoData
                       select child;

            var item2 = from child in downloadItem.ChildItems
                        where child.CheckStatus == CheckStatus.HasData
                        select child;

            if (item.Count() == downloadItem.ChildItems.Count())
            {
                downloadItem.CheckStatus = CheckStatus.Checked;
                downloadItem.IsEnabled = true;
            }
            else if (item1.Count() == downloadItem.ChildItems.Count())
            {
                downloadItem.CheckStatus = CheckStatus.HasNoData;
                downloadItem.IsEnabled = false;
            }
            else if (item2.Count() == downloadItem.ChildItems.Count())
            {
                // When every child is HasData, the node keeps its current status. It is disabled
                // only if that status was already HasNoData.
                if (downloadItem.CheckStatus == CheckStatus.HasNoData)
                {
                    downloadItem.IsEnabled = false;
                }
                else
                {
                    downloadItem.IsEnabled = true;
                }
            }
            else
            {
                downloadItem.CheckStatus = CheckStatus.PartialChecked;
                downloadItem.IsEnabled = true;
            }
        }

        /// <summary>
        /// The item takes the device's remembered password only when remembering is on; otherwise
        /// its password is cleared.
        /// </summary>
        private void InitialDownloadItemPassword()
        {
            foreach (var dev in this.deviceList)
            {
                if (dev.Name.Equals(this.CurrentDevice.Name))
                {
                    if (dev.UpDownloadInfo.DownloadDevicePasswordRememberIsChecked)
                    {
                        this.downloadItem.Password = dev.UpDownloadInfo.DownloadDevicePassword;
                    }
                    else
                    {
                        this.downloadItem.Password = string.Empty;
                    }
                }
                // Child nodes always start with no password and hidden device settings, which
                // leaves the password on the top-level item only.
                this.InitialDeviceChildPassword(this.downloadItem);
            }
        }

        /// <summary>
        /// Recurses into deeper levels before clearing a node's own fields.
        /// </summary>
        private void InitialDeviceChildPassword(DownloadItem downloadItem)
        {
            foreach (var item in downloadItem.ChildItems)
            {
                if (item.ChildItemCount > 0)
                {
                    this.InitialDeviceChildPassword(item);
                }

                item.DeviceSettingVisible = false;
                item.Password = string.Empty;
            }
        }

        /// <summary>
        /// Restores the remembered after-download state through FromRemembered, or sets None when
        /// nothing is remembered.
        /// </summary>
        private void InitialDownloadItemDeviceStatusAfterDownload()
        {
            foreach (var dev in this.deviceList)
            {
                if (dev.Name.Equals(this.CurrentDevice.Name))
                {
                    if (dev.UpDownloadInfo.DeviceStatusAfterDownloadRememberIsChecked)
                    {
                        this.downloadItem.DeviceStatusAfterDownload = FromRemembered(dev.UpDownloadInfo.DeviceStatusAfterDownload);
                    }
                    else
                    {
                        this.downloadItem.DeviceStatusAfterDownload = DeviceStatusAfterDownload.None;
                    }
                }
            }
        }

        /// <summary>
        /// Resets every descendant to DownloadStatus.None, children before their parent, and
        /// finally the node passed in.
        /// </summary>
        private void InitialDownloadItemProgress(DownloadItem downloadItem)
        {
            foreach (var item in downloadItem.ChildItems)
            {
                if (item.ChildItemCount > 0)
                {
                    this.InitialDownloadItemProgress(item);
                }
                item.SetStatus(DownloadStatus.None);
            }
            downloadItem.SetStatus(DownloadStatus.None);
        }

        /// <summary>
        /// Recursive: a node counts when selected, enabled and Checked or HasData. The object code
        /// and Ethernet/IP table nodes also count when selected and Checked even though
        /// SetDownloadItemCheckStatus disables them.
        /// </summary>
        /// <summary>
        /// The device remembers the state in its own enum (Stop, Run, Same); the item shows the
        /// download dialog's (STOP, RUN, PriorToDownload): each is mapped to the one of the same meaning.
        /// </summary>
        private static PelreLin.DranoVel.Product.Function.UpDownloadInfo.DeviceStatusAfterDownload ToRemembered(DeviceStatusAfterDownload status)
        {
            switch (status)
            {
                case DeviceStatusAfterDownload.RUN: return PelreLin.DranoVel.Product.Function.UpDownloadInfo.DeviceStatusAfterDownload.Run;
                case DeviceStatusAfterDownload.STOP: return PelreLin.DranoVel.Product.Function.UpDownloadInfo.DeviceStatusAfterDownload.Stop;
                default: return PelreLin.DranoVel.Product.Function.UpDownloadInfo.DeviceStatusAfterDownload.Same;
            }
        }

        /// <summary>
        /// The inverse of ToRemembered for Run and Stop. Any other stored value, including Same,
        /// becomes PriorToDownload. So a None on the item is saved as Same and comes back as
        /// PriorToDownload on the next restore.
        /// </summary>
        private static DeviceStatusAfterDownload FromRemembered(PelreLin.DranoVel.Product.Function.UpDownloadInfo.DeviceStatusAfterDownload status)
        {
            switch (status)
            {
                case PelreLin.DranoVel.Product.Function.UpDownloadInfo.DeviceStatusAfterDownload.Run: return DeviceStatusAfterDownload.RUN;
                case PelreLin.DranoVel.Product.Function.UpDownloadInfo.DeviceStatusAfterDownload.Stop: return DeviceStatusAfterDownload.STOP;
                default: return DeviceStatusAfterDownload.PriorToDownload;
            }
        }

        /// <summary>
        /// Checks run in order: the node itself, then the object-code and Ethernet/IP-table
        /// exception, then each child depth-first. The first true ends the search, so a HasNoData
        /// or PartialChecked node can still succeed through a child.
        /// </summary>
        private bool CheckDownloadItem(DownloadItem downloadItem)
        {
            if (downloadItem.IsSelected == true && (downloadItem.CheckStatus == CheckStatus.Checked || downloadItem.CheckStatus == CheckStatus.HasData))
            {
                if (downloadItem.IsEnabled)
                {
                    return true;
                }
            }

            if (downloadItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE")) || downloadItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_ETHERNET_IP_TABLE")))
            {
                if (downloadItem.CheckStatus == CheckStatus.Checked)
                {
                    if (downloadItem.IsSelected == true)
                    {
                        return true;
                    }
                }
                
            }

            foreach (var item in downloadItem.ChildItems)
            {
                if (this.CheckDownloadItem(item))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every name lookup in this class scans this whole list and acts on each device whose Name
        /// matches.
        /// </summary>
        private IEnumerable<IDevice> deviceList;

        private IDevice CurrentDevice;
    }
}
