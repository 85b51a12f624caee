/*
 * Backs a parameter panel for one device. It wraps a ParameterViewModel built from an
 * FftpParameterSetting and swaps a log-table view or a certificate view into its side table when
 * the selected group's name matches a node prefix. It also sends device requests through the
 * communication process manager: password change, factory reset, OPC UA certificate clear, upload
 * and download. Each request subscribes a completion handler before calling the matching Exe
 * method, and that handler removes itself first, so it runs once. The shared _parameterSetting is
 * read by every command, replaced by ReloadParameterViewModel and set to null by Dispose.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.Certification;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.LogTable;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Bars;
using System;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Application = System.Windows.Application;
using FileInfo = PelreLin.DranoVel.Communication.AsCommProcessMgr.FileInfo;
namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    /// <summary>
    /// Document panel for a single device; Device comes from the parameter setting passed to the
    /// constructor.
    /// </summary>
    public class FftpParameterSettingViewModel : DeviceDocumentPanel
    {
        /// <summary>
        /// Built once in the constructor with its three toolbar buttons wired to the OPC UA
        /// handlers below, then reused as the side table whenever a certificate node is selected.
        /// </summary>
        private readonly CertificationView _certificationView;
        /// <summary>
        /// One log-table view is shared by every log-table node; selecting another node only moves
        /// its focus to a different table instead of creating a new view.
        /// </summary>
        private readonly LogTableView _currentLogTableView;
        /// <summary>
        /// Not readonly because ReloadParameterViewModel replaces it and Dispose sets it to null;
        /// any command or handler that runs after Dispose would throw a NullReferenceException when
        /// it reads it.
        /// </summary>
        private FftpParameterSetting _parameterSetting;
        /// <summary>
        /// The setter is private; the instance is replaced on reload (with a change notification so
        /// bindings follow) and set to null on Dispose.
        /// </summary>
        public ParameterViewModel ParameterViewModel { get; private set; }

        public bool AllowShowHiddenParameters
        {
            get { return _parameterSetting.EnableHiddenParameter; }
            set
            {
                // Notifies only on a real change, so setting the same value twice raises no
                // PropertyChanged.
                if (_parameterSetting.EnableHiddenParameter != value)
                {
                    _parameterSetting.EnableHiddenParameter = value;
                    RaisePropertyChanged(() => AllowShowHiddenParameters);
                }
            }
        }

        public ICommand PasswordChangeCommand { get; }

        public ICommand FactoryResetCommand { get; }

        public FftpParameterSettingViewModel(FftpParameterSetting parameterSetting)
        {
            _parameterSetting = parameterSetting;
            Key = UIFrameworkResx.CMS_PARAMETER_SETTING;
            // Device must be assigned before the LogTableView below is built, because that view
            // takes Device.Name.
            Device = parameterSetting.Device;

            ParameterViewModel = new ParameterViewModel(parameterSetting);
            // This subscription is what makes a change of selected group swap the side table; it
            // is removed again in Dispose and in ReloadParameterViewModel.
            ParameterViewModel.PropertyChanged += SelectedGroup_PropertyChanged;

            PasswordChangeCommand = DelegateCommandFactory.Create(OnPasswordChange, CanPasswordChange);
            FactoryResetCommand = DelegateCommandFactory.Create(OnFactoryReset, CanFactoryReset);
            ReloadToolTip();
            this._currentLogTableView = new LogTableView(Device.Name);

            this._certificationView = new CertificationView(this._parameterSetting.CertificationManagement);
            this._certificationView.BarButtonItemUpload.ItemClick += OnOpcuaUpload_ItemClick;
            this._certificationView.BarButtonItemDownload.ItemClick += OnOpcuaDownload_ItemClick;
            this._certificationView.BarButtonItemDeleteAll.ItemClick += OnOpcuaClearCertificate_ItemClick;
        }

        /// <summary>
        /// The finalizer forwards to Dispose, so collection runs the same cleanup path as an
        /// explicit call.
        /// </summary>
        ~FftpParameterSettingViewModel()
        {
            Dispose();
        }

        /// <summary>
        /// Declared with new, so it hides the base Dispose: a call through a base-typed reference
        /// runs only the base version and skips the cleanup below.
        /// </summary>
        public new void Dispose()
        {
            base.Dispose();

            // Because ParameterViewModel is set to null after cleanup, a second Dispose call skips
            // this block.
            if (ParameterViewModel != null)
            {
                ParameterViewModel.PropertyChanged -= SelectedGroup_PropertyChanged;
                ParameterViewModel.Dispose();
                ParameterViewModel = null;
            }
            if (this._certificationView != null)
            {
                this._certificationView.BarButtonItemUpload.ItemClick -= OnOpcuaUpload_ItemClick;
                this._certificationView.BarButtonItemDownload.ItemClick -= OnOpcuaDownload_ItemClick;
                this._certificationView.BarButtonItemDeleteAll.ItemClick -= OnOpcuaClearCertificate_ItemClick;
                this._certificationView.Dispose();
            }
            _parameterSetting = null;
        }

        /// <summary>
        /// Requires ParameterViewModel to be non-null, so it cannot be called after Dispose. The
        /// old model is unsubscribed before disposal so its events stop reaching the handler; the
        /// log-table and certificate views are kept as built in the constructor.
        /// </summary>
        public void ReloadParameterViewModel(FftpParameterSetting parameterSetting)
        {
            ParameterViewModel.PropertyChanged -= SelectedGroup_PropertyChanged;
            ParameterViewModel.Dispose();

            _parameterSetting = parameterSetting;

            ParameterViewModel = new ParameterViewModel(parameterSetting);
            ParameterViewModel.PropertyChanged += SelectedGroup_PropertyChanged;

            // Without this notification, views bound to ParameterViewModel would keep showing the
            // disposed instance.
            RaisePropertyChanged(() => ParameterViewModel);
        }

        /// <summary>
        /// Builds the title from the localized Key and, when enabled, prefixes it with the two
        /// device names. For example, Device.Name "A", DeviceName "B" and a localized key
        /// "Settings" give "A B Settings".
        /// </summary>
        protected override void ReloadDisplayName()
        {
            var displayName = (string)null;
            if (!string.IsNullOrEmpty(Key))
            {
                ILanguageManager languageManager = UIFrameworkManager.LanguageManager;
                displayName = string.IsNullOrEmpty(ResourceName) ? languageManager.GetString(Key) : languageManager.GetString(Key, ResourceName);
            }
            if (IsEnableShowDeivceName && Device != null)
                displayName = Device.Name + " " + _parameterSetting.DeviceName + " " + displayName;
            // An empty result leaves the previous DisplayName in place rather than blanking it.
            if (string.IsNullOrEmpty(displayName))
                return;
            DisplayName = displayName;
        }

        /// <summary>
        /// Reacts only to SelectedGroup changes and decides what the side table shows: a log table,
        /// the certificate view or nothing.
        /// </summary>
        private void SelectedGroup_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            ParameterViewModel parameterViewModel = sender as ParameterViewModel;
            if (parameterViewModel == null) return;
            if (e.PropertyName == nameof(ParameterViewModel.SelectedGroup))
            {
                // Clearing the selection hides the side table.
                if (parameterViewModel.SelectedGroup == null)
                {
                    ParameterViewModel.IsShowOtherParameterTable = false;
                    return;
                }
                else if (parameterViewModel.SelectedGroup.Name.StartsWith(this._parameterSetting.LOG_TABLE_NODE))
                {
                    // The first run of digits in the node name picks the log table; for a name
                    // ending in "3", GetLogTable receives 3. Convert.ToByte throws
                    // OverflowException for a number above 255. When no digit is found the
                    // visibility flag is left as it was. When a number is found but no table
                    // matches, the flag is already true and the previous side table stays.
                    string input = parameterViewModel.SelectedGroup.Name;
                    string pattern = "\\d+";
                    var numbersInString = System.Text.RegularExpressions.Regex.Matches(input, pattern);
                    if (numbersInString.Count != 0)
                    {
                        ParameterViewModel.IsShowOtherParameterTable = true;
                        LogTable logTable = this._parameterSetting.LogSettingInformation.GetLogTable(Convert.ToByte(numbersInString[0].Value));
                        if (logTable != null)
                        {
                            this._currentLogTableView.UpdateFocus(logTable);
                            ParameterViewModel.SetOtherParameterTable(this._currentLogTableView);
                            return;
                        }
                    }
                }
                else
                {
                    // Reached only when the name does not start with the log-table prefix.
                    if (parameterViewModel.SelectedGroup.Name.StartsWith(_parameterSetting.OPCUA_CERTIFICATE_NODE))
                    {
                        ParameterViewModel.IsShowOtherParameterTable = true;
                        ParameterViewModel.SetOtherParameterTable(this._certificationView);
                        return;
                    }
                    // Any other group hides the side table.
                    ParameterViewModel.IsShowOtherParameterTable = false;
                }
            }
        }

        /// <summary>
        /// The password-change and factory-reset commands share this rule: connected, and not
        /// online.
        /// </summary>
        private bool CanPasswordChange()
        {
            return _parameterSetting.IsConnected && !_parameterSetting.IsOnline;
        }

        /// <summary>
        /// Asks for the old and new passwords in a modal dialog, then sends a change request to the
        /// function card addressed by CPU_BID and AS300_FUNCTION_CARD_2_SID.
        /// </summary>
        private void OnPasswordChange()
        {
            var passwordView = new PasswordView(PasswordRequest.Change);
            passwordView.ChangePasswordDescription.Text = Language.SEC_Asfftp01PwdDescription;

            var popupWindowView = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.BOP_EXPORT_PASSWORD_SETTING),
                CustomContent = passwordView,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                ShowIcon = false,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner
            };

            // Escape sets DialogResult to false, so it takes the same cancel path as closing the
            // window.
            popupWindowView.KeyDown += (s, e) => { if (e.Key == System.Windows.Input.Key.Escape) { popupWindowView.DialogResult = false; e.Handled = true; } };
            var result = popupWindowView.ShowDialog();
            // ShowDialog returns a nullable bool; both null and false count as cancel.
            if (result != true)
            {
                passwordView.Dispose();
                return;
            }
            var oldPassword = passwordView.GetPassword();
            var newPassword = passwordView.GetNewPassword();
            // A local function, so it can capture newPassword and store it once the device
            // confirms the change.
            void OnFinishIotPasswordChangeEvent(string messageKey, ResultStatus resultStatus)
            {
                // Unsubscribing first makes the handler one-shot, so a later password change will
                // not run this copy again.
                this._parameterSetting.PlcResource.Communication.ProcessManager.OnFinishIotPasswordChangeEvent -= OnFinishIotPasswordChangeEvent;
                if (resultStatus != ResultStatus.Success)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(messageKey), UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.BOP_Warning), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.Default);
                }
                else
                {
                    // Secret is updated only on success; later reset, certificate, upload and
                    // download requests authenticate with the stored Secret.
                    this._parameterSetting.Secret = newPassword;
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.BOP_UPDATE_SUCCESSFUL), UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.BOP_INFORMATION), "", MessageBoxButton.OK, MessageBoxImage.Asterisk, ButtonType.Default);
                }
            }
            // Subscribed before the request is sent, so a completion raised during
            // ExePasswordChangeActFftp still reaches the handler.
            this._parameterSetting.PlcResource.Communication.ProcessManager.OnFinishIotPasswordChangeEvent += OnFinishIotPasswordChangeEvent;
            IiotStructure iiotStructure = new IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, oldPassword, newPassword);
            this._parameterSetting.PlcResource.Communication.ProcessManager.ExePasswordChangeActFftp(iiotStructure);
            // The passwords have already been copied into locals and the request structure, so the
            // dialog can be disposed as soon as the request is sent.
            passwordView.Dispose();
        }

        private bool CanFactoryReset()
        {
            return _parameterSetting.IsConnected && !_parameterSetting.IsOnline;
        }

        /// <summary>
        /// Shows a Yes/No confirmation (default button No) with the device name and a one-minute
        /// wait notice, then sends the reset authenticated with the current Secret.
        /// </summary>
        private void OnFactoryReset()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder
                .AppendFormat(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.HWC_MSG_RESET_TO_FACTORY), _parameterSetting.DeviceName)
                .AppendLine()
                .AppendLine(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.HWC_MSG_RESET_BUT_KEPT_PARAMETER))
                .AppendLine()
                .AppendFormat(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.HWC_MSG_WAIT_MINUTE), 1)
                .Append(" ")
                .Append(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.NWC_DATAEX_MSG_DO_YOU_WANT_TO_CONTINUE));
            // Any answer other than Yes, including closing the box, cancels before anything is
            // sent.
            if (MessageBoxService.Show(stringBuilder.ToString(), UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.EPT_DialogBoxQuestion), "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.No) != MessageBoxResult.Yes)
                return;

            // Same order as the password change: subscribe first, then send.
            _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishIotFactoryResetEvent += OnFinishFftpFactoryResetEvent;
            var iiotStructure = new IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, _parameterSetting.Secret);
            _parameterSetting.PlcResource.Communication.ProcessManager.ExeFactoryResetActFftp(iiotStructure);
        }

        private void OnFinishFftpFactoryResetEvent(string messageKey, ResultStatus resultStatus)
        {
            // Removed first so the handler runs once per request.
            _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishIotFactoryResetEvent -= OnFinishFftpFactoryResetEvent;

            if (resultStatus != ResultStatus.Success)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(messageKey), UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.BOP_Warning), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.Default);
                return;
            }

            // On success the stored credential is reset; unlike the password change, no success
            // message is shown.
            _parameterSetting.ResetCredential();
        }

        /// <summary>
        /// Not bound to a command with a CanExecute rule, so the connection is checked here and a
        /// warning is shown instead.
        /// </summary>
        private void OnOpcuaClearCertificate_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!_parameterSetting.IsConnected)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.COM_E_COMMUNICATION_SETTING_NOT_CONNECTED),
                    UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.EPT_DialogBoxWarning), "",
                    MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Default);
                return;
            }
            // The confirmation reuses the reset texts (parameters kept, one-minute wait) after the
            // certificate-specific first line.
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder
                .AppendFormat(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.CMS_PAR_FFTP_OPCUA_CLEARALL_CERT_MESSAGE), _parameterSetting.DeviceName)
                .AppendLine()
                .AppendLine(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.HWC_MSG_RESET_BUT_KEPT_PARAMETER))
                .AppendLine()
                .AppendFormat(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.HWC_MSG_WAIT_MINUTE), 1)
                .Append(" ")
                .Append(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.NWC_DATAEX_MSG_DO_YOU_WANT_TO_CONTINUE));
            if (MessageBoxService.Show(stringBuilder.ToString(),
                UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.EPT_DialogBoxQuestion), "",
                MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.No) != MessageBoxResult.Yes)
                return;

            _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishFftpOpcuaClearCertificateEvent += OnFinishFftpOpcuaClearCertificateEvent;
            var iiotStructure = new IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, _parameterSetting.Secret);
            _parameterSetting.PlcResource.Communication.ProcessManager.ExeOpcuaClearCertificateActFftp(iiotStructure);
        }

        /// <summary>
        /// Only failures are reported; success is silent.
        /// </summary>
        private void OnFinishFftpOpcuaClearCertificateEvent(string messageKey, ResultStatus resultStatus)
        {
            _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishFftpOpcuaClearCertificateEvent -= OnFinishFftpOpcuaClearCertificateEvent;

            if (resultStatus != ResultStatus.Success)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(messageKey), UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.BOP_Warning), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.Default);
            }
        }

        /// <summary>
        /// Requests the device's current OPC UA archive. The file entry is added with null data,
        /// and the completion handler later reads the Data of the entries in this same structure's
        /// FileInfoList.
        /// </summary>
        private void OnOpcuaUpload_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (!_parameterSetting.IsConnected)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.COM_E_COMMUNICATION_SETTING_NOT_CONNECTED),
                    UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.EPT_DialogBoxWarning), "",
                    MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Default);
                return;
            }

            var iiotStructure = new IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, _parameterSetting.Secret);
            // The request carries a checksum computed from the parameter setting alongside the
            // Secret.
            iiotStructure.Checksum = _parameterSetting.CalculateChecksum();
            iiotStructure.AddFileInfo(FileInfoType.OPCUA_NOW_ZIP, IndustrialInternetOfThingsFactory.UPLOAD_OPCUA_NOW_ZIP_PATH, null);

            void OnFinishUploadFftpSettingEvent(string messageKey, ResultStatus resultStatus)
            {
                _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishUploadFftpSettingEvent -= OnFinishUploadFftpSettingEvent;

                if (resultStatus != ResultStatus.Success)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(messageKey), UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.BOP_Warning), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.Default);
                }
                else
                {
                    byte[] newNowBytes = null;
                    byte[] newZipBytes = null;
                    // CSV_FILE fills newNowBytes; OPCUA_NOW_ZIP and OPCUA_UPLOAD_LIST both fill
                    // newZipBytes. A later entry of the same kind overwrites an earlier one, other
                    // types are ignored, and an absent kind is passed to SetParameter as null.
                    foreach (FileInfo fileInformation in iiotStructure.FileInfoList)
                    {
                        switch (fileInformation.Type)
                        {
                            case FileInfoType.CSV_FILE:
                                newNowBytes = fileInformation.Data;
                                break;
                            case FileInfoType.OPCUA_NOW_ZIP:
                            case FileInfoType.OPCUA_UPLOAD_LIST:
                                newZipBytes = fileInformation.Data;
                                break;
                        }
                    }
                    IndustrialInternetOfThingsFactory.SetParameter(_parameterSetting, newNowBytes, newZipBytes);
                }
                // Runs after both failure and success, so the loading indicator started below
                // always stops once a completion arrives.
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
            _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishUploadFftpSettingEvent += OnFinishUploadFftpSettingEvent;
            // The loading indicator is started before the request, so a completion raised during
            // the send still stops it; it stays up until the completion handler stops it.
            UIFrameworkManager.LoadingDecoratorManager.Start(null, null);
            _parameterSetting.PlcResource.Communication.ProcessManager.ExeUploadFftpSetting(iiotStructure);
        }

        /// <summary>
        /// Sends the locally stored OPC UA archive to the device. The handler is declared first but
        /// subscribed only after the connection check passes.
        /// </summary>
        private void OnOpcuaDownload_ItemClick(object sender, ItemClickEventArgs e)
        {
            void OnFinishDownloadFftpSettingEvent(string messageKey, ResultStatus resultStatus)
            {
                // One-shot, as in the other completion handlers.
                _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishDownloadFftpSettingEvent -= OnFinishDownloadFftpSettingEvent;

                if (resultStatus != ResultStatus.Success)
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(messageKey), UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.BOP_Warning), "", MessageBoxButton.OK, MessageBoxImage.Exclamation, ButtonType.Default);
                }
                UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            }
            if (!_parameterSetting.IsConnected)
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.COM_E_COMMUNICATION_SETTING_NOT_CONNECTED),
                    UIFrameworkManager.LanguageManager.GetString(UIFrameworkResx.EPT_DialogBoxWarning), "",
                    MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Default);
                return;
            }

            var iiotStructure = new IiotStructure(AsIotProcessMgr.CPU_BID, AsIotProcessMgr.AS300_FUNCTION_CARD_2_SID, _parameterSetting.Secret);
            iiotStructure.Checksum = _parameterSetting.CalculateChecksum();
            byte[] currentOpcuaZip = null;
            // When GetOpcuaZip returns false, the request is still sent, with only the checksum
            // and no file entry.
            if (IndustrialInternetOfThingsFactory.GetOpcuaZip(_parameterSetting, ref currentOpcuaZip))
                iiotStructure.AddFileInfo(FileInfoType.OPCUA_UPLOAD_LIST, IndustrialInternetOfThingsFactory.DOWNLOAD_OPCUA_SAVE_ZIP_PATH, currentOpcuaZip);
            _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishDownloadFftpSettingEvent += OnFinishDownloadFftpSettingEvent;
            // Started after subscribing and before sending, so the completion handler's Stop
            // always has a matching Start.
            UIFrameworkManager.LoadingDecoratorManager.Start(null, null);
            _parameterSetting.PlcResource.Communication.ProcessManager.ExeDownloadFftpSetting(iiotStructure);
        }
    }
}
