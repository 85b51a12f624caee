using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Microsoft.Win32;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig.GUI
{
    /// <summary>
    /// DS 機種設定 View 的 ViewModel
    /// </summary>
    /// <seealso cref="PelreLin.DranoVel.Product.Modules.Layouts.DeviceDocumentPanel" />
    /// <seealso cref="System.IDisposable" />
    public class VfdCardSettingViewModel : DeviceDocumentPanel, IDisposable
    {
        #region Constant, Enum
        /// <summary>The regist path</summary>
        private const string REGIST_PATH = @"Software\Microsoft\Windows\CurrentVersion\App Paths\DCISoft.exe";
        /// <summary>The DCI Version support</summary>
        private const string SUPPORT_DCI_VERSION = "1.22.03";


        #endregion

        #region Field

        /// <summary>通訊卡管理員</summary>
        private VfdHWCardManager vfdCardManager = null;

        /// <summary>訊息框架器</summary>
        private VfdHWMsg messageWrapper;

        /// <summary>The apply command</summary>
        private ICommand applyCommand;

        /// <summary>套用按鈕是否需要啟用</summary>
        private bool isApplyButtonNeedEnable = false;

        /// <summary>The setting command</summary>
        private ICommand settingCommand;

        /// <summary>The process ID</summary>
        private int processID;

        /// <summary>The qipCode</summary>
        private string qipCode;

        /// <summary>The toolbar view</summary>
        private VfdCardSettingToolBarView toolBarView;

        /// <summary>The dci process</summary>
        private Process _dciProcess;

        /// <summary>The language manager</summary>
        private ILanguageManager languageManager;

        /// <summary>是否已經釋放</summary>
        private bool _isDisposed;
        #endregion

        #region Property

        /// <summary>Gets or sets the tool bar view.</summary>
        /// <value>The tool bar view.</value>
        public VfdCardSettingToolBarView ToolBarView
        {
            get { return toolBarView; }
            set { toolBarView = value; }
        }

        /// <summary>
        /// Gets the message wrapper.
        /// </summary>
        /// <value>
        /// The message wrapper.
        /// </value>
        public VfdHWMsg MessageWrapper
        {
            get
            {
                // Created on first access, so the message wrapper is only built when a message or
                // dialog is actually needed.
                if (null == messageWrapper)
                {
                    messageWrapper = new VfdHWMsg();
                }
                return messageWrapper;
            }
        }

        /// <summary>
        /// The get IP event.<br />
        /// 600 板卡會需要透過此事件獲取 IP
        /// </summary>
        public Func<Tuple<bool, string>> GetIPEvent;

        /// <summary>
        /// Gets or sets a value indicating whether this instance is apply button need enable.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is apply button need enable; otherwise, <c>false</c>.
        /// </value>
        public bool IsApplyButtonNeedEnable
        {
            get
            {
                return isApplyButtonNeedEnable;
            }
            private set
            {
                isApplyButtonNeedEnable = value;
                RaisePropertyChanged(() => IsApplyButtonNeedEnable);
                // Setting-button visibility is derived from this flag. Without this notification
                // the button would keep its old visibility after a selection or apply.
                RaisePropertyChanged("IsSettingButtonVisible");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is setting button visible.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is setting button visible; otherwise, <c>false</c>.
        /// </value>
        public bool IsSettingButtonVisible
        {
            get
            {
                // The setting button shows only when no unapplied change is pending and the
                // selected card supports the setting function. SelectedModule must be non-null
                // here.
                return !IsApplyButtonNeedEnable && vfdCardManager.IsSupportComCardSettingFunction(SelectedModule.ID);
            }
        }

        /// <summary>
        /// Gets the card manager.
        /// </summary>
        /// <value>
        /// The card manager.
        /// </value>
        public VfdHWCardManager CardManager
        {
            get
            {
                return vfdCardManager;
            }
            private set
            {
                vfdCardManager = value;
                RaisePropertyChanged(() => CardManager);
            }
        }

        /// <summary>
        /// Gets the DS card collection.
        /// </summary>
        /// <value>
        /// The DS card collection.
        /// </value>
        public ObservableCollection<VfdHWCard> VfdCardCollection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is exist any vfdhwcard].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [is exist any vfdhwcard]; otherwise, <c>false</c>.
        /// </value>
        public bool IsExistAnyVfdHWCard { get; set; }

        /// <summary>
        /// Gets or sets the selected module.
        /// </summary>
        /// <value>
        /// The selected module.
        /// </value>
        public VfdHWCard SelectedModule
        {
            get
            {
                return GetProperty(() => SelectedModule);
            }
            set
            {
                SetProperty(() => SelectedModule, value);
                // Every selection change recomputes the apply state. Choosing the in-use card
                // again disables Apply.
                IsApplyButtonNeedEnable = IsUserChangeUsingCard();
            }
        }

        /// <summary>
        /// Gets the apply command.
        /// </summary>
        /// <value>
        /// The apply command.
        /// </value>
        public ICommand ApplyCommand
        { get { return applyCommand ?? (applyCommand = DelegateCommandFactory.Create(ApplyExecute, CanApplyExecute())); } }

        /// <summary>
        /// Gets the setting command.
        /// </summary>
        /// <value>
        /// The setting command.
        /// </value>
        public ICommand SettingCommand
        { get { return settingCommand ?? (settingCommand = DelegateCommandFactory.Create(SettingExecute, CanSettingExecute)); } }
        #endregion
        #region Method

        /// <summary>
        /// Determinates whether this instance can apply execute.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if this instance can apply execute; otherwise, <c>false</c>.
        /// </returns>
        private bool CanApplyExecute()
        {
            return true;
        }

        /// <summary>
        /// Determinates whether this instance can setting execute.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance can setting execute; otherwise, <c>false</c>.
        /// </returns>
        private bool CanSettingExecute()
        {
            return true;
        }

        /// <summary>
        /// Determines whether [is user change using card].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is user change using card]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsUserChangeUsingCard()
        {
            bool isUserChange = false;
            // A change means the combo selection differs from the card the manager reports as in
            // use.
            if (SelectedModule != CardManager.CommunicationCard_UserSelectedInUsing)
            {
                isUserChange = true;
            }
            return isUserChange;
        }

        /// <summary>
        /// Applies the execute.
        /// </summary>
        private void ApplyExecute()
        {
            // Nothing happens unless the selection differs from the in-use card. On "No" the
            // selection reverts to the in-use card.
            if (IsUserChangeUsingCard())
            {
                //確認是否需要使用者是否需要儲存
                if (ConfirmExecute())
                {
                    //儲存使用事件
                    CardManager.ApplyCardSettingFromComboBoxValueInView(SelectedModule);
                }
                else 
                {
                    //復原成原本的值
                    SelectedModule = CardManager.CommunicationCard_UserSelectedInUsing;
                }
            }
            
            // Recomputed on every path, so Apply reflects whatever the manager now reports as in
            // use.
            IsApplyButtonNeedEnable = IsUserChangeUsingCard();
        }

        /// <summary>
        /// Settings the execute.
        /// </summary>
        private void SettingExecute()
        {
            // Any failure while finding, killing or starting the utility is only logged, with no
            // message to the user.
            try
            {
                Process[] checkProcess = Process.GetProcessesByName("DCISoft");
                Process dciProcess = (checkProcess != null && checkProcess.Count() > 0) ? checkProcess.First() : null;
                //check when off on the software and init use process same as before
                if (dciProcess != null && processID == dciProcess.Id)
                {
                    // The utility is already running as the instance launched here, for the same
                    // QIP code, so the user is told and nothing is restarted. processID is 0 until
                    // a launch succeeds.
                    if (SelectedModule?.DDF?.QIPCode == qipCode)
                    {
                        MessageWrapper.MessageBox(languageManager.GetString("VIEW_HAS_OPEN"), languageManager.GetString("BOP_INFORMATION"), MessageBoxImage.Asterisk);
                        return;
                    }
                }
                // The process list is read again after the check above, so the restart decision
                // uses a fresh list.
                Process[] dciSoft = Process.GetProcessesByName("DCISoft");
                string ip = null;
                //判斷IP是否正確
                if (IsIPSettingCorrect(out ip))
                {
                    // With no instance running, the utility is launched directly. Otherwise the
                    // user must confirm a restart.
                    if (dciSoft.Count() == 0)
                    {
                        OpenDCISoft(ip);
                    }
                    else
                    {
                        if (MessageBoxService.Show(languageManager.GetString("HWC_COMMUNICATION_CARD_DCI_REOPEN"),
                                                    languageManager.GetString("BOP_Confirmation"),
                                                    string.Empty,
                                                    MessageBoxButton.OKCancel,
                                                    MessageBoxImage.Question) == MessageBoxResult.OK)
                        {
                            foreach (Process p in dciSoft)
                            {
                                // Every process named DCISoft is terminated, including ones not
                                // launched from this panel.
                                p.Kill();
                            }
                            OpenDCISoft(ip);
                        }
                    }
                }
                else
                {
                    // Reached when the IP source reports failure or returns something that is not
                    // IPv4.
                    MessageWrapper.MessageBox(languageManager.GetString("VFD_COMM_CARD_SET_GUIDE"), languageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                }
            }
            catch (Exception ex)
            {
                VfdHWMsg.WriteToLog("Failure to run DCISoft", ex);
            }
        }

        /// <summary>
        /// Confirms the execute.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is user confirm]; otherwise, <c>false</c>.
        /// </returns>
        private bool ConfirmExecute()
        {
            bool isUserConfirm = false;
            string title = UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": ";
            string message = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_REMOVE_CARD_ALERT") + "\r\n" +
                UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology") + "\r\n" +
                UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable") + "\r\n" +
                UIFrameworkManager.LanguageManager.GetString("COM_CommunicationSetting") + "\r\n\r\n" +
               UIFrameworkManager.LanguageManager.GetString("BOP_APPLY_CONFIRM");

            // "No" is the default button, so pressing Enter declines the change.
            MessageBoxResult mbRes = MessageBoxService.Show(title + "\r\n" + message, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.No);
            if (mbRes == MessageBoxResult.Yes)
            {
                isUserConfirm = true;
            }
            return isUserConfirm;
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="VfdCardSettingViewModel"/> class.
        /// </summary>
        /// <param name="cardManager">The card manager.</param>
        public VfdCardSettingViewModel(VfdHWCardManager cardManager)
        {
            languageManager = UIFrameworkManager.LanguageManager;
            // Must be set before OnOpened. Assigning SelectedModule calls IsUserChangeUsingCard,
            // which reads CardManager.
            CardManager = cardManager;
            toolBarView = new VfdCardSettingToolBarView(cardManager);
            // Closing the panel re-syncs the combo box, so an unapplied choice is discarded.
            Closed += OnClosed;
            // Called directly so the manager's combo selection and SelectedModule start from the
            // in-use card.
            OnOpened();
            // Subscribed after the initial sync. From here on, changes to the in-use or temporary
            // card move the selection.
            CardManager.PropertyChanged += CardManager_PropertyChanged;
            SetUpComboBox();
        }

        /// <summary>
        /// Executes the invoked instance of this view model was not shown to the user and displayed for the first time.
        /// </summary>
        protected virtual void OnOpened()
        {
            SyncBackComboBoxSetting();
        }

        /// <summary>
        /// Event listener - 當 instance of this view model is closed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void OnClosed(object sender, EventArgs e)
        {
            // Discards any unapplied combo choice when the panel closes.
            SyncBackComboBoxSetting();
        }

        /// <summary>
        /// Synchronizes the back combo box setting.
        /// </summary>
        internal void SyncBackComboBoxSetting()
        {
            if (null != CardManager)
            {
                VfdHWCard cardInUsing = CardManager.CommunicationCard_UserSelectedInUsing;
                // Pushes the in-use card into the manager's temporary combo selection before
                // reading it back into SelectedModule.
                CardManager.SetComboBoxSelectedCommunicationCard(cardInUsing);
                SelectedModule = CardManager.CommunicationCard_UserSelectedInUsing;
            }
        }

        /// <summary>
        /// Events the listener - CardManager 綁定為 Configuration 中描述的值 - 當屬性改變時觸發
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void CardManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // These strings must match the manager's property names exactly, or the selection
            // stops following the manager.
            if (e.PropertyName == "CommunicationCard_UserSelectedInUsing")
            {
                SelectedModule = CardManager.CommunicationCard_UserSelectedInUsing;
            }
            else if(e.PropertyName == "CommunicationCard_TempSettingInComboBox")
            {
                SelectedModule = CardManager.CommunicationCard_TempSettingInComboBox;
            }
        }

        /// <summary>
        /// Sets up combo box.
        /// </summary>
        private void SetUpComboBox()
        {
            // VfdCardCollection and IsExistAnyVfdHWCard raise no change notification. They are
            // filled here in the constructor, before the view assigns DataContext, so the bindings
            // see them.
            VfdCardCollection = new ObservableCollection<VfdHWCard>();
            // The combo box lists cards in the order the manager's support list enumerates them.
            foreach (var item in CardManager.DicCommunicationCardID_InstanceSupportList)
            {
                VfdCardCollection.Add(item.Value);
            }
            SelectedModule = CardManager.CommunicationCard_UserSelectedInUsing;
            // A single entry named "None" means no real card, so the combo box is disabled. An
            // empty list leaves it enabled.
            if ((VfdCardCollection.Count == 1) && (VfdCardCollection[0].ModuleName == "None"))
            {
                IsExistAnyVfdHWCard = false;
            }
            else
            {
                IsExistAnyVfdHWCard = true;
            }
        }

        /// <summary>
        /// Opens the DCI soft.
        /// </summary>
        /// <param name="ip">The ip.</param>
        private void OpenDCISoft(string ip)
        {
            // The launch arguments come from the DDF. Without it, the method only logs and shows
            // no message.
            if (SelectedModule?.DDF == null)
            {
                VfdHWMsg.WriteToLog("Selected Module DDF is null");
                return;
            }
            // Opened read-only from HKLM. The using block releases the key on every return path.
            using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(REGIST_PATH))
            {
                if (registryKey != null)
                {
                    // Path is used as a directory prefix and joined to "DCISoft.exe" with no
                    // separator, so it must end with a backslash.
                    string registryPath = registryKey.GetValue("Path")?.ToString();
                    string version = registryKey.GetValue("Version")?.ToString();
                    // If the key exists but Path or Version is empty, nothing is launched and no
                    // message is shown.
                    if (!string.IsNullOrEmpty(registryPath) && !string.IsNullOrEmpty(version))
                    {
                        // Versions that cannot be parsed, or are older than SUPPORT_DCI_VERSION,
                        // are rejected before any process starts.
                        if (!IsVersionSupport(version))
                        {
                            MessageWrapper.MessageBox(languageManager.GetString("HWC_COMMUNICATION_CARD_DCI_NOT_SUPPORT"), languageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                            return;
                        }
                        _dciProcess = new Process();
                        ProcessStartInfo startInfo = new ProcessStartInfo(registryPath + "DCISoft.exe");
                        // The LCID of the current UI culture, for example 1033 for en-US.
                        int lang = languageManager.CurrentCulture.LCID;
                        startInfo.Arguments = string.Format("\"{0} 0 1 {1} {2} {3} {4} \"", lang, ip, SelectedModule.DDF.QIPCode, SelectedModule.DDF.Product.ProdType, SelectedModule.DDF.CurrentVersion);
                        _dciProcess.StartInfo = startInfo;

                        // Exited is only raised when EnableRaisingEvents is true, so this is set
                        // before Start.
                        _dciProcess.EnableRaisingEvents = true;
                        _dciProcess.Exited += _dciProcess_Exited;
                        _dciProcess.Start();

                        // The PID is taken from the first process found by name, not from
                        // _dciProcess. It is -1 if none is found yet.
                        Process[] dciSoft = Process.GetProcessesByName("DCISoft");
                        processID = dciSoft.Count() > 0 ? dciSoft.First().Id : -1;
                        // Together with processID, this lets a later Setting click detect that the
                        // same card's view is already open.
                        qipCode = SelectedModule.DDF.QIPCode;
                        return;
                    }
                }
                else
                {
                    // Shown only when the App Paths key is missing.
                    MessageWrapper.MessageBox(languageManager.GetString("HWC_COMMUNICATION_CARD_DCI_NOT_INSTALL"), languageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Handles the Exited event of the _dciProcess control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void _dciProcess_Exited(object sender, EventArgs e)
        {
            // Clearing the field lets OnDispose skip killing a process that has already exited.
            // Exited can be raised on a thread-pool thread.
            if (_dciProcess != null)
            {
                _dciProcess = null;
            }
        }

        /// <summary>
        /// Determines whether [is iP v4 valid] [the specified IP address].
        /// </summary>
        /// <param name="ipAddress">The ip address.</param>
        /// <returns>
        ///   <c>true</c> if [is iP v4 valid] [the specified IP address]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsIPV4Valid(string ipAddress)
        {
            IPAddress ipV4;
            // TryParse also accepts short forms: "1" parses to 0.0.0.1. The family check rejects
            // IPv6 addresses.
            return IPAddress.TryParse(ipAddress, out ipV4)
                && ipV4.AddressFamily == AddressFamily.InterNetwork;
        }

        /// <summary>
        /// Determines whether [is iP setting correct] [the specified ip].
        /// </summary>
        /// <param name="ip">The ip.</param>
        /// <returns>
        ///   <c>true</c> if [is iP setting correct] [the specified ip]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsIPSettingCorrect(out string ip)
        {
            // GetIPEvent must be assigned before the setting command runs. Otherwise reading Item2
            // throws, and SettingExecute only logs it.
            var getIPEventResult = GetIPEvent?.Invoke();
            ip = getIPEventResult.Item2;
            // Item1 false means the IP source reports no usable address, whatever Item2 holds.
            if (!getIPEventResult.Item1 || !IsIPV4Valid(ip))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Determines whether [is version support] [the specified version].
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        private bool IsVersionSupport(string version)
        {
            // "1.22.03" parses to 1.22.3. Components compare numerically, so 1.3 is older than
            // 1.22.
            Version supportVersion = new Version(SUPPORT_DCI_VERSION);
            Version dciVersion;
            // A single-component value such as "1" fails to parse and counts as unsupported.
            if (Version.TryParse(version, out dciVersion))
            {
                if (dciVersion.CompareTo(supportVersion) < 0)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Executes additional disposing.
        /// </summary>
        protected override void OnDispose()
        {
            // OnDispose may run more than once. Only the first call releases anything.
            if (_isDisposed)
            {
                return;
            }
            if (_dciProcess != null)
            {
                // The handler is detached before Kill, so it cannot clear the field during
                // disposal.
                _dciProcess.Exited -= _dciProcess_Exited;
                _dciProcess.Kill();
                _dciProcess = null;
            }
            // Unhooked before Close, so closing during disposal does not re-sync the combo box.
            Closed -= OnClosed;
            Close();
            _isDisposed = true;
            // The base disposal runs last, after this class has released its own resources.
            base.OnDispose();
        }
    }
}
