/*
 * Backs the parameter-setting document panel for one PLC device: it wraps a PlcParameterSetting,
 * exposes its state as bindable properties and commands, and hosts a PlcParameterViewModel that
 * performs the read and write work. When the setting raises "IsOnline", the panel re-raises every
 * property derived from it so bound controls refresh. Password change and factory reset work the
 * same way: subscribe a local handler to a completion event on the communication process manager,
 * start the operation, and let the handler unsubscribe itself and report the result. Disposal
 * removes the setting subscription and disposes the hosted parameter view model, and the finalizer
 * runs the same path.
 */
using static PelreLin.DranoVel.Plc.Resources.Language;
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using PlcDdf = PelreLin.DranoVel.Product.DDF.PlcDdf;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public class PlcParameterSettingViewModel : DeviceDocumentPanel
    {
        #region Field
        /// <summary>
        /// Makes OnDispose run its body once, whether it is reached by an explicit dispose or by
        /// the finalizer.
        /// </summary>
        private bool _isDisposed = false;
        private readonly PlcParameterSetting _parameterSetting;
        /// <summary>
        /// Product series for which replace-to-actual is offered; HashSet.Contains needs an exact,
        /// case-sensitive match, so a series such as "DVP-ES" is not included.
        /// </summary>
        private readonly static HashSet<string> ProdSeries_DVP = new HashSet<string>()
        {
            "DVP-E",
            "DVP-S",
            "DVP",
        };

        /// <summary>
        /// The replace, password and factory-reset can-execute checks read this field directly and
        /// report false while it is null.
        /// </summary>
        private ParameterViewModel _parameterViewModel;
        private readonly ITreeNodeItem _treeNode;
        #endregion

        #region Property
        /// <summary>
        /// Allow hidden parameters
        /// </summary>
        public bool AllowShowHiddenParameters
        {
            get { return _parameterSetting.EnableHiddenParameter; }
            set
            {
                // Writes and notifies only on a real change, so setting the same value twice
                // raises no event.
                if (_parameterSetting.EnableHiddenParameter != value)
                {
                    _parameterSetting.EnableHiddenParameter = value;
                    RaisePropertyChanged("AllowShowHiddenParameters");
                }
            }
        }

        /// <summary>
        /// Compare command
        /// </summary>
        public ICommand CompareCommand { get; }

        /// <summary>
        /// A device is treated as a CPU exactly when the setting does not mark it as a module
        /// device.
        /// </summary>
        public bool IsCPUDevice => !_parameterSetting.IsModuleDevice;

        public bool IsReplaceToActualValueAvailable
        {
            get
            {
                var ddf = _parameterSetting.resource.DeviceDescription as PlcDdf;
                // True only for a module device (not a CPU) whose product series is one of the
                // three entries in ProdSeries_DVP.
                return ProdSeries_DVP.Contains(ddf.Product.ProdSeries) && !this.IsCPUDevice;
            }
        }

        /// <summary>
        /// Current paramter view model
        /// </summary>
        public ParameterViewModel ParameterViewModel
        {
            get { return _parameterViewModel; }
            // Private setter: only the constructor and ReloadParameterViewModel replace the hosted
            // view model.
            private set { Set(ref _parameterViewModel, value); }
        }

        /// <summary>
        /// Replace all parameters to actual
        /// </summary>
        public ICommand ReplaceAllToActualCommand { get; }

        /// <summary>
        /// Replace Selected parameters to actual
        /// </summary>
        public ICommand ReplaceSelectedToActualCommand { get; }

        /// <summary>
        /// 變更密碼的指令
        /// </summary>
        public ICommand PasswordChangeCommand { get; }

        /// <summary>
        /// 重設為出廠設定的指令
        /// </summary>
        public ICommand FactoryResetCommand { get; }

        /// <summary>
        /// 確認是否在線上
        /// </summary>
        public bool IsOnline => _parameterSetting.IsOnline;

        /// <summary>
        /// 確認是否在線上並有可讀取的權限
        /// </summary>
        public bool IsShowOnlineAllowReadInfo => IsOnline & _parameterSetting.AllowRead;


        /// <summary>
        ///  在有連線的狀態下且非在線上模式更新緩衝區數值
        /// </summary>
        public bool IsBufferValueEnable => _parameterSetting.IsBufferValueEnable;


        /// <summary>
        /// 能否變更密碼
        /// </summary>
        public bool AllowChangePassword => string.Equals(((PlcDdf)this._parameterSetting.PlcResource.DeviceDescription).Product.ProdType, "DVPEN02-SL");

        /// <summary>
        /// 能否重設為出廠設定
        /// </summary>
        public bool AllowResetToFactory => string.Equals(((PlcDdf)this._parameterSetting.PlcResource.DeviceDescription).Product.ProdType, "DVPEN02-SL");
        #endregion

        #region Constructor
        /// <summary>
        /// treeNode is optional; without it ContentId stays null and the tooltip falls back to
        /// DisplayName.
        /// </summary>
        public PlcParameterSettingViewModel(PlcParameterSetting parameterSetting, ITreeNodeItem treeNode = null)
        {
            this._parameterSetting = parameterSetting;
            this._treeNode = treeNode;
            // Unlike the other commands, this one receives the bool result of
            // CanCompareCommadExecute, evaluated once here, rather than a delegate to it.
            CompareCommand = DelegateCommandFactory.Create(OnCompare, CanCompareCommadExecute());
            ReplaceAllToActualCommand = DelegateCommandFactory.Create(OnReplaceAllToActual, CanReplaceAllToActualCommandExecute);
            ReplaceSelectedToActualCommand = DelegateCommandFactory.Create(OnReplaceSelectedToActual, CanReplaceSelectedToActualCommandExecute);
            PasswordChangeCommand = DelegateCommandFactory.Create(OnPasswordChange, CanPasswordChange);
            FactoryResetCommand = DelegateCommandFactory.Create(OnFactoryReset, CanFactoryReset);
            // Removed again in OnDispose so the setting does not keep notifying a disposed panel.
            _parameterSetting.PropertyChanged += ParameterSetting_PropertyChanged;
            Key = "CMS_PARAMETER_SETTING";
            Device = parameterSetting.Device;
            ParameterViewModel = new PlcParameterViewModel(parameterSetting);
            ContentId = treeNode?.ContentId;
            // The tooltip provider is assigned before ReloadToolTip is called.
            GetNodeFullPath = GetToolTipReload;
            ReloadToolTip();
        }
        #endregion

        #region Method

        #region IOnline
        /// <summary>
        /// IsShowOnlineAllowReadInfo and IsBufferValueEnable are computed from the setting's online
        /// state, so an "IsOnline" change re-raises all three. Other property names, and null event
        /// args (e?. gives null, which goes to default), are ignored.
        /// </summary>
        private void ParameterSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e?.PropertyName)
            {
                case "IsOnline":
                    RaisePropertyChanged(() => IsOnline);
                    RaisePropertyChanged(() => IsShowOnlineAllowReadInfo);
                    RaisePropertyChanged(() => IsBufferValueEnable);
                    break;

                default:
                    break;
            }
        }
        #endregion

        #region IOnlineUpDownload
        /// <summary>
        /// The finalizer reuses OnDispose. After an explicit dispose, OnDispose calls
        /// GC.SuppressFinalize, so this finalizer does not run.
        /// </summary>
        ~PlcParameterSettingViewModel()
        {
            OnDispose();
        }

        public override bool CanPrintDocument(object sender)
        {
            return true;
        }
        #endregion

        #region Replace to actual value 
        /// <summary>
        /// Query whether the replace to actual command is available
        /// </summary>
        /// <returns>True if replace to actual command is available, otherwise False</returns>
        public bool CanReplaceAllToActualCommandExecute()
        {
            // Disabled while the hosted view model is running its continuous update, and while no
            // view model exists.
            return _parameterViewModel != null && !_parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        /// <summary>
        /// Query whether the selected replace to actual command is available
        /// </summary>
        /// <returns>True if selected replace to actual command is available, otherwise False</returns>
        public bool CanReplaceSelectedToActualCommandExecute()
        {
            return _parameterViewModel != null && !_parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        /// <summary>
        /// Replace all parameters to actual
        /// </summary>
        public void OnReplaceAllToActual()
        {
            // With no setting, the error is logged and nothing is replaced; no exception is
            // thrown.
            if (_parameterSetting != null)
            {
                _parameterSetting.ReplaceAllToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null");
            }
        }

        /// <summary>
        /// Replace selected parameters to actual
        /// </summary>
        public void OnReplaceSelectedToActual()
        {
            if (_parameterSetting != null)
            {
                _parameterSetting.ReplaceSelectedToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null");
            }
        }
        #endregion

        public override bool PrintDocument(object sender)
        {
            // Printing is delegated to the hosted view model. Success is reported even when there
            // is no view model to print.
            ParameterViewModel?.PrintDocument(sender);
            return true;
        }

        /// <summary>
        /// Disposes the old view model before swapping in one built from the given setting. The
        /// _parameterSetting field is not changed, so this panel's own commands still act on the
        /// setting passed to the constructor.
        /// </summary>
        public void ReloadParameterViewModel(PlcParameterSetting parameterSetting)
        {
            ParameterViewModel?.Dispose();
            var plcParameterViewModel = new PlcParameterViewModel(parameterSetting);
            ParameterViewModel = plcParameterViewModel;
        }

        #region Compare

        /// <summary>
        /// Query whether the Compare command is available
        /// </summary>
        /// <returns>True if Compare command is available, otherwise False</returns>
        protected bool CanCompareCommadExecute()
        {
            return true;
        }

        /// <summary>
        /// Compare the current parameters with stored parameters
        /// </summary>
        protected void OnCompare()
        {
            _parameterSetting.ShowCompareItemSelectedView();
        }
        #endregion

        #region Dispose

        /// <summary>
        /// Override of 'OnDispose'
        /// </summary>
        protected override void OnDispose()
        {
            if (_isDisposed)
            {
                return;
            }

            if (_parameterSetting != null)
            {
                _parameterSetting.PropertyChanged -= ParameterSetting_PropertyChanged;
            }
           
            // Disposed after the setting event is detached, then base cleanup runs.
            ParameterViewModel.Dispose();

            base.OnDispose();

            _isDisposed = true;

            // Prevents the finalizer from calling OnDispose a second time.
            GC.SuppressFinalize(this);
        }
        #endregion

        private object GetToolTipReload()
        {
            // Prefers the tree node's layered display name. It falls back to DisplayName when
            // there is no node or the node returns null.
            return _treeNode?.GetTreeNodeLayerDisplayName() ?? this.DisplayName;
        }

        #region Password Change
        /// <summary>
        /// Enabled only when a view model exists and the device is connected but not in online
        /// mode.
        /// </summary>
        private bool CanPasswordChange()
        {
            if (_parameterViewModel == null)
                return false;
            if (_parameterSetting.IsConnected && !_parameterSetting.IsOnline)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Shows a modal password dialog, and on confirmation sends the old and new passwords to
        /// the device. The result arrives later through OnFinishIotPasswordChangeEvent, not from
        /// the call itself.
        /// </summary>
        private void OnPasswordChange()
        {
            var passwordView = new PasswordView(PasswordRequest.Change, null);
            PopupWindowView popupWindowView = new PopupWindowView()
            {
                Title = UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT_PASSWORD_SETTING"),
                CustomContent = passwordView,
                SizeToContent = SizeToContent.WidthAndHeight,
                ResizeMode = ResizeMode.NoResize,
                Owner = Application.Current.MainWindow,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            };
            popupWindowView.ShowIcon = false;
            //ESC關閉對話窗
            popupWindowView.KeyDown += (s, e) =>
            {
                // Setting DialogResult to false closes the modal window and makes ShowDialog
                // return false.
                if (e.Key == System.Windows.Input.Key.Escape)
                {
                    popupWindowView.DialogResult = false;
                    e.Handled = true;
                }
            };

            // ShowDialog returns bool?, so both false and null count as cancel; the view is
            // disposed and nothing is sent.
            if (popupWindowView.ShowDialog() != true)
            {
                passwordView.Dispose();
                return;
            }
            var password = passwordView.GetPassword();
            string newPassword = passwordView.GetNewPassword();

            // Subscribed before the operation starts so the handler is in place when the
            // completion event is raised.
            _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishIotPasswordChangeEvent += ProcessManager_OnFinishIotPasswordChangeEvent;
            (Device as PLCModuleBase).UIModuleInstane.GetModuleLocation(out int location, out  int slocation);
            // The first field is AsIotProcessMgr.CPU_BID plus the secondary location. The primary
            // location from GetModuleLocation is not used here, unlike in factory reset.
            var config = new IiotStructure(AsIotProcessMgr.CPU_BID, slocation, password, newPassword);
            _parameterSetting.PlcResource.Communication.ProcessManager.ExePasswordChangeActDvpEn02(config);
            passwordView.Dispose();

            // Unsubscribes first so each attempt handles exactly one completion and handlers do
            // not pile up across repeated changes.
            void ProcessManager_OnFinishIotPasswordChangeEvent(string messageKey, ResultStatus resultStatus)
            {
                _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishIotPasswordChangeEvent -= ProcessManager_OnFinishIotPasswordChangeEvent;
                if (resultStatus != ResultStatus.Success)
                {
                    MessageBoxService.Show(messageBoxText: UIFrameworkManager.LanguageManager.GetString(messageKey),
                        caption: UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                        topic: "",
                        button: MessageBoxButton.OK,
                        icon: MessageBoxImage.Warning);
                }
                else
                {
                    // The new password is kept in Secret, which OnFactoryReset later sends with
                    // its reset request.
                    _parameterSetting.Secret = newPassword;
                    MessageBoxService.Show(messageBoxText: UIFrameworkManager.LanguageManager.GetString("BOP_UPDATE_SUCCESSFUL"),
                        caption: UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION"),
                        topic: "",
                        button: MessageBoxButton.OK,
                        icon: MessageBoxImage.Asterisk);
                }
            };
        }
        #endregion

        #region Factory Reset
        /// <summary>
        /// Same rule as CanPasswordChange: a view model must exist, and the device must be
        /// connected but not in online mode.
        /// </summary>
        private bool CanFactoryReset()
        {
            if (_parameterViewModel == null)
                return false;
            if (_parameterSetting.IsConnected && !_parameterSetting.IsOnline)
                return true;
            else
                return false;
        }

        private void OnFactoryReset()
        {
            var message = new StringBuilder();
            // Builds the confirmation text: the reset warning formatted with the device name, a
            // note that parameters are kept, a wait notice formatted with 1, and the continue
            // question.
            message.AppendFormat(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_RESET_TO_FACTORY"), _parameterSetting.DeviceName)
                .AppendLine()
                .AppendLine(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_RESET_BUT_KEPT_PARAMETER"))
                .AppendLine()
                .AppendFormat(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_WAIT_MINUTE"), 1)
                .Append(" ")
                .Append(UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_DO_YOU_WANT_TO_CONTINUE"));

            // The default button is No. Any answer other than Yes returns before the completion
            // event is subscribed.
            if (MessageBoxService.Show(message.ToString(),
                UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"),
                "",
                MessageBoxButton.YesNo,
                MessageBoxImage.Question,
                ButtonType.No) != MessageBoxResult.Yes)
                return;

            _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishIotFactoryResetEvent += ProcessManager_OnFinishIotFactoryResetEvent;

            (Device as PLCModuleBase).UIModuleInstane.GetModuleLocation(out int location, out int slocation);
            // Sends both location values and the currently stored Secret, which a successful
            // password change may have updated.
            var config = new IiotStructure(location, slocation, _parameterSetting.Secret);
            _parameterSetting.PlcResource.Communication.ProcessManager.ExeFactoryResetActDvpEn02(config);

            void ProcessManager_OnFinishIotFactoryResetEvent(string messageKey, ResultStatus resultStatus)
            {
                // One-shot handler, like the password change: it detaches itself before handling
                // the result.
                _parameterSetting.PlcResource.Communication.ProcessManager.OnFinishIotFactoryResetEvent -= ProcessManager_OnFinishIotFactoryResetEvent;
                if (resultStatus != ResultStatus.Success)
                {
                    MessageBoxService.Show(messageBoxText: UIFrameworkManager.LanguageManager.GetString(messageKey),
                        caption: UIFrameworkManager.LanguageManager.GetString("BOP_Warning"),
                        topic: "",
                        button: MessageBoxButton.OK,
                        icon: MessageBoxImage.Warning);
                }
                else
                {
                    // On success the stored credential is reset through the setting.
                    _parameterSetting.ResetCredential();
                }
            };
        }
        #endregion

        #endregion
    }
}
