/*
 * Backs a device document panel that shows and edits a VFD's parameters: it wraps a
 * VfdParameterSettingBase model, builds a ParameterViewModel over it, and exposes commands that
 * forward compare, import, upload and replace actions to the model. The constructor needs a
 * non-null setting, since it wires the model's events and the view model's monitor events to
 * handlers here; OnDispose and ReloadParameterViewModel remove those subscriptions before a view
 * model is dropped. Every command predicate checks the view model's continuous-update flag, so
 * starting a continuous update disables compare, import, upload and both replace actions together.
 * Monitoring is arbitrated through a shared string list on the device resource: this panel appends
 * its tag, removes index 0, and may monitor only while its tag is first. Uploading configurations
 * runs on a background thread and afterwards reselects the previously selected parameter by Id.
 */
#region Using Directives

using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;

#endregion Using Directives

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    /// <summary>
    /// Vfd function, ParameterSetting viewmodel class
    /// </summary>
    public class VfdParameterSettingViewModel : DeviceDocumentPanel
    {
        #region Private Field
        /// <summary>
        /// VfdParameterSetting
        /// </summary>
        private VfdParameterSettingBase parameterSetting = null;

        /// <summary>
        /// Parameter View Model
        /// </summary>
        private ParameterViewModel parameterViewModel = null;

        /// <summary>
        /// Tree Node Item
        /// </summary>
        private ITreeNodeItem treeNode = null;

        /// <summary>
        /// Compare Command
        /// </summary>
        private ICommand compareCommand = null;

        /// <summary>
        /// Import VFD soft file Command
        /// </summary>
        private ICommand importVFDSoftFileCommand = null;

        /// <summary>
        /// Upload Configurations Command
        /// </summary>
        private ICommand uploadConfigurationsCommand = null;      

        /// <summary>
        /// Replace Selected To ActualItem
        /// </summary>
        private ICommand replaceSelectedToActualCommand = null;

        /// <summary>
        /// Replace All To Actual Command
        /// </summary>
        private ICommand replaceAllToActualCommand = null;

        /// <summary>
        /// To check redundant calls
        /// </summary>
        private bool disposedValue;
        #endregion
        #region Public Property
        /// <summary>
        /// Gets View Model
        /// </summary>
        public ParameterViewModel ParameterViewModel
        {
            get
            {
                // Returns the current instance, which ReloadParameterViewModel can replace;
                // bindings learn of the swap through the property-changed notification raised
                // there.
                return parameterViewModel;
            }
        }

        /// <summary>
        /// Determine if the function of the parameter configuration upload is supported.
        /// </summary>
        public bool IsSupportedParamConfigUpload
        {
            get
            {
                // Reads the model without a null check, so it needs a setting passed to the
                // constructor; with a null setting this getter throws a NullReferenceException
                // instead of returning false.
                return parameterSetting.IsSupportedParamConfigUpload;
            }
        }

        /// <summary>
        /// Determine if the function of importing a VFD soft file is supported.
        /// </summary>
        public bool IsSupportedImportVFDSoftFile
        {
            get
            {
                // Like IsSupportedParamConfigUpload, this reads straight through to the model and
                // has no fallback when the constructor received null.
                return parameterSetting.IsSupportedImportVFDSoftFile;
            }
        }

        /// <summary>
        /// update all params
        /// </summary>
        public bool NeedUpdateAllParams
        {
            get
            {
                // Kept in the base class property store; the constructor seeds it from the model
                // and ParameterSetting_PropertyChanged keeps it in step afterwards.
                return GetProperty(() => NeedUpdateAllParams);
            }
            set
            {
                SetProperty(() => NeedUpdateAllParams, value);
            }
        }

        /// <summary>
        /// Gets the compare command.
        /// </summary>
        public ICommand CompareCommand
        {
            get
            {
                // Created on first read and cached, so repeated reads return one command instance;
                // OnDispose clears the field, and a later read would build a fresh one.
                return compareCommand ?? (compareCommand = DelegateCommandFactory.Create(OnCompare, CanCompareCommadExecute));
            }
        }        

        /// <summary>
        /// Gets the import vfd soft file command.
        /// </summary>
        public ICommand ImportVFDSoftFileCommand
        {
            get
            {
                return importVFDSoftFileCommand ?? (importVFDSoftFileCommand = DelegateCommandFactory.Create(OnImportVFDSoftFile, CanImportVFDSoftFileCommandExecute));
            }
        }

        /// <summary>
        /// Gets the upload configurations command.
        /// </summary>
        public ICommand UploadConfigurationsCommand
        {
            get
            {
                // Unlike the other commands, its predicate also requires the device to report
                // itself connected.
                return uploadConfigurationsCommand ?? (uploadConfigurationsCommand = DelegateCommandFactory.Create(OnUploadConfigurations, CanUploadConfigurationsCommandExecute));
            }
        }      

        /// <summary>
        /// Gets the ReplaceActualItemCommand command.
        /// </summary>
        public ICommand ReplaceSelectedToActualCommand
        {
            get
            {
                return replaceSelectedToActualCommand ?? (replaceSelectedToActualCommand = DelegateCommandFactory.Create(OnReplaceSelectedToActual, CanReplaceSelectedToActualCommandExecute));
            }
        }
        /// <summary>
        /// Gets the replace all to actual command.
        /// </summary>
        public ICommand ReplaceAllToActualCommand
        {
            get
            {
                // Both replace commands share the same enable rule as compare and import, and
                // differ only in which model method they forward to.
                return replaceAllToActualCommand ?? (replaceAllToActualCommand = DelegateCommandFactory.Create(OnReplaceAllToActual, CanReplaceAllToActualCommandExecute));
            }
        }
        #endregion Public Property

        #region Constructor
        /// <summary>
        ///  Initialize instances of the VfdParameterSettingViewModel class.
        /// </summary>
        /// <param name="parameterSetting">
        /// The parameter setting.
        /// </param>
        public VfdParameterSettingViewModel(VfdParameterSettingBase parameterSetting, ITreeNodeItem treeNode = null)
        {
            try
            {
                if (parameterSetting != null)
                {
                    // The setting is stored first because Device, the new ParameterViewModel and
                    // the event wiring below all read this field.
                    this.parameterSetting = parameterSetting;
                    this.NeedUpdateAllParams = parameterSetting.NeedUpdateAllParams;
                    // The key is a fixed resource string, so every instance gets the same key;
                    // ReloadDisplayName uses the same string for the module label.
                    this.Key = "CMS_PARAMETER_SETTING";
                    this.Device = this.parameterSetting.Device;
                    this.parameterViewModel = new ParameterViewModel(this.parameterSetting);
                    this.treeNode = treeNode;
                    // With no tree node, ContentId becomes null through the null-conditional.
                    this.ContentId = this.treeNode?.ContentId;
                    // The delegate is set before ReloadToolTip runs, and GetToolTipReload depends
                    // on treeNode having been assigned just above.
                    this.GetNodeFullPath = GetToolTipReload;
                    ReloadToolTip();

                    // Each subscription here has a matching removal in OnDispose; the four view
                    // model handlers are also moved to the new instance in
                    // ReloadParameterViewModel.
                    this.parameterSetting.OnRemoveToolNode += ParameterSetting_OnRemoveToolNode;
                    this.parameterSetting.DownloadCompleted += ParameterSetting_DownloadCompleted;
                    ParameterViewModel.AddToMonitorManagementList += ParameterViewModel_AddToMonitorManagementList;
                    ParameterViewModel.RemoveFromMonitorManagementList += ParameterViewModel_RemoveFromMonitorManagementList;
                    ParameterViewModel.UpdateCanMonitor += ParameterViewModel_UpdateCanMonitor;
                    ParameterViewModel.UpdateContinuouslyCommunicationFailed += ParameterViewModel_UpdateContinuouslyCommunicationFailed;
                    this.parameterSetting.PropertyChanged += ParameterSetting_PropertyChanged;
                }
                else
                {
                    // A null setting leaves every field null and no handlers attached; the
                    // commands then log or stay disabled, because their predicates see no
                    // ParameterViewModel.
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
                }
            }
            catch (Exception ex)
            {
                // Any exception during wiring is logged and swallowed, so the panel can be left
                // partly initialised, with only the subscriptions made before the failure in
                // place.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Syncs NeedUpdateAllParams when the parameter setting changes it
        /// </summary>
        /// <param name="sender">Trigger source</param>
        /// <param name="e">Related events</param>
        private void ParameterSetting_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the NeedUpdateAllParams change is mirrored; every other property name raised by
            // the model is ignored.
            if (this.parameterSetting != null && e.PropertyName == "NeedUpdateAllParams")
            {
                this.NeedUpdateAllParams = this.parameterSetting.NeedUpdateAllParams;
                RaisePropertyChanged("NeedUpdateAllParams");
            }
        }

        /// <summary>
        /// Deconstructor
        /// </summary>
        ~VfdParameterSettingViewModel()
        {
            // The finalizer runs the same cleanup path, and disposedValue keeps it from repeating
            // work if OnDispose already ran.
            OnDispose();
        }


        /// <summary>
        /// 釋放資源
        /// </summary>
        protected override void OnDispose()
        {
            // disposedValue makes the method idempotent: a second call, for example from the
            // finalizer after an explicit dispose, does nothing.
            if (!this.disposedValue)
            {
                this.compareCommand = null;
                this.importVFDSoftFileCommand = null;
                this.uploadConfigurationsCommand = null;
            
                if (parameterViewModel != null)
                {
                    // Handlers are detached before Dispose, so no event raised during teardown
                    // reaches this panel.
                    parameterViewModel.AddToMonitorManagementList -= ParameterViewModel_AddToMonitorManagementList;
                    parameterViewModel.RemoveFromMonitorManagementList -= ParameterViewModel_RemoveFromMonitorManagementList;
                    parameterViewModel.UpdateCanMonitor -= ParameterViewModel_UpdateCanMonitor;
                    parameterViewModel.UpdateContinuouslyCommunicationFailed -= ParameterViewModel_UpdateContinuouslyCommunicationFailed;
                    this.parameterViewModel.Dispose();
                    this.parameterViewModel = null;
                }
                if (parameterSetting != null)
                {
                    parameterSetting.OnRemoveToolNode -= ParameterSetting_OnRemoveToolNode;
                    parameterSetting.DownloadCompleted -= ParameterSetting_DownloadCompleted;
                    parameterSetting.PropertyChanged -= ParameterSetting_PropertyChanged;
                    // With the field cleared, later command actions see null and take their
                    // logging branches instead of calling into the released model.
                    parameterSetting = null;
                }                
                // Base cleanup runs before the flag is set, so if it throws, the flag stays false
                // and a later call runs the cleanup again.
                base.OnDispose();
                this.disposedValue = true;
            }
        }
        #endregion Constructor

        #region Command Handler
        /// <summary>
        /// Show compare itemSelected View
        /// </summary>
        public void OnCompare()
        {
            if (parameterSetting != null)
            {
                this.parameterSetting.ShowCompareItemSelectedView();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
            }
        }

        /// <summary>
        /// Determine if the compare command will respond.
        /// </summary>
        /// <returns>true - execute; false - not execute</returns>
        public bool CanCompareCommadExecute()
        {
            // This is the shared rule for the command predicates here: no view model, or a
            // continuous update in progress, disables the command. Example: with continuous update
            // on this returns false, and compare stays unavailable until it stops.
            if (this.ParameterViewModel != null && !this.ParameterViewModel.IsUpdateContinuouslyCommandExecute)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// ImportVFDSoftFile
        /// </summary>
        public void OnImportVFDSoftFile()
        {
            if (parameterSetting != null)
            {
                this.parameterSetting.ImportVFDSoftFile();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
            }
            
        }
        /// <summary>
        /// Determine if the import VFD soft file command will respond.
        /// </summary>
        /// <returns>true - execute; false - not execute</returns>
        public bool CanImportVFDSoftFileCommandExecute()
        {
            if (this.ParameterViewModel != null && !this.ParameterViewModel.IsUpdateContinuouslyCommandExecute)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Upload Configurations
        /// </summary>
        public void OnUploadConfigurations()
        {
            try
            {
                // Upload needs the view model for reselection, the model for the call itself, and
                // the model's support flag; failing any of these moves on to the branches below.
                if (this.ParameterViewModel != null && this.parameterSetting != null && this.parameterSetting.IsSupportedParamConfigUpload == true)
                {
                    string message = UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_ONE_DEVICE_CONNECT");
                    string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");

                    // Only a Yes answer starts the upload; any other result leaves the method
                    // without contacting the device.
                    if (MessageBoxService.Show(message, caption, null, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, ButtonType.OkCancel) == MessageBoxResult.Yes)
                    {
                        // Display progress bar.
                        this.SetLoadState(new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));

                        // Captured before the thread starts, so that afterwards the item with the
                        // same Id can be looked up again among the current groups and reselected.
                        var tempSelectedParameter = ParameterViewModel.SelectedParameterItem;
                        Thread uploadConfigurationsThread = new Thread(new ThreadStart(delegate
                        {
                            // Runs the blocking upload off the calling thread; its bool result
                            // decides whether a warning is posted below.
                            bool bResult = this.parameterSetting.UploadConfigurations();
                            if (tempSelectedParameter != null && this.ParameterViewModel?.ParameterGroups != null)
                            {
                                foreach (var item in this.ParameterViewModel.ParameterGroups)
                                {
                                    // Matching is by Id, not by reference, and the first group
                                    // containing that Id wins before the loop breaks. Example: a
                                    // selected item with Id 12 reselects the first item with Id 12
                                    // found. If nothing matches, the selection is left as the
                                    // upload left it.
                                    if (item?.ParameterItems?.FirstOrDefault(x => x.Id == tempSelectedParameter.Id) is IParameterItem selectedItem)
                                    {
                                        this.ParameterViewModel.SetSelectedParameterItem(selectedItem, true);
                                        break;
                                    }
                                }
                            }

                            if (!bResult)
                            {
                                // A failed upload is reported to the main error list as a warning,
                                // and the list is brought into view.
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_FAILED"), string.Empty));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                            }
                            // Hide progress bar.
                            this.SetLoadState(new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
                        })
                        )
                        { IsBackground = true };
                        // As a background thread it will not keep the process alive on exit; Start
                        // returns at once, and the load state stays at LoadBegin until the
                        // thread's last step.
                        uploadConfigurationsThread.Start();
                    }
                }
                else if (this.parameterSetting?.IsSupportedParamConfigUpload != true)
                {
                    // Also reached when the setting is null: null?.IsSupportedParamConfigUpload
                    // yields null, and null != true is true, so a missing model shows the
                    // not-supported warning rather than reaching the logging branch.
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_NOT_SUPPORTED"), string.Empty));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                }
                else
                {
                    // Reached with a setting that reports upload support but no
                    // ParameterViewModel; each missing object is logged separately.
                    if (this.ParameterViewModel == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "ParameterViewModel is null", null);
                    }
                    if (this.parameterSetting == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the dialog or from creating the thread are logged here; the work
                // inside the thread runs after this method has returned.
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", string.Empty, ex);
            }
        }

        /// <summary>
        /// Determine if the upload configurations command will respond.
        /// </summary>
        /// <returns>true - execute; false - not execute</returns>
        public bool CanUploadConfigurationsCommandExecute()
        {
            // The cast reads IsConnected through the IToolNode interface. A disconnected device, a
            // missing model or view model, or a continuous update in progress each disable upload.
            if (this.parameterSetting != null && ((IToolNode)this.parameterSetting).IsConnected && this.ParameterViewModel != null && !this.ParameterViewModel.IsUpdateContinuouslyCommandExecute)
            {
                return true;
            }
            else
            {
                return false;
            }
        }        

        /// <summary>
        /// Replace Selected To Actual
        /// </summary>
        public void OnReplaceSelectedToActual()
        {
            if (parameterSetting != null)
            {
                // Forwards to the model, which decides which items count as selected; this panel
                // only supplies the null check and the logging.
                this.parameterSetting.ReplaceSelectedToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
            }           
        }

        /// <summary>
        /// Determine if the replace selected to actual command will respond.
        /// </summary>
        /// <returns>true - execute; false - not execute</returns>
        public bool CanReplaceSelectedToActualCommandExecute()
        {
            if (this.ParameterViewModel != null && !this.ParameterViewModel.IsUpdateContinuouslyCommandExecute)
            {
                return true;
            }
            else
            {
                return false;
            }            
        }

        /// <summary>
        /// Replace all to Actual
        /// </summary>
        public void OnReplaceAllToActual()
        {
            if (parameterSetting != null)
            {
                this.parameterSetting.ReplaceAllToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
            }           
        }

        /// <summary>
        /// Determine if the replace all to actual command will respond.
        /// </summary>
        /// <returns>true - execute; false - not execute</returns>
        public bool CanReplaceAllToActualCommandExecute()
        {
            if (this.ParameterViewModel != null && !this.ParameterViewModel.IsUpdateContinuouslyCommandExecute)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        #endregion Command Handler

        #region Event Handler

        /// <summary>
        /// The event handler when parameter setting triggers remove tool node.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event argument.
        /// </param>
        private void ParameterSetting_OnRemoveToolNode(object sender, EventArgs e)
        {
            // Closes this document when the model signals that its tool node is being removed.
            Close();
        }

        /// <summary>
        /// The event handler when the parameter setting download status.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event argument.
        /// </param>
        private void ParameterSetting_DownloadCompleted(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// the event handler when ParameterViewModel CanMonitor
        /// </summary>
        /// <param name="sender">
        ///  the object which trigger the event
        /// </param>
        /// <param name="e">
        /// The empty object
        /// </param>
        private void ParameterViewModel_UpdateCanMonitor(object sender, EventArgs e)
        {
            // Monitoring is allowed only when this panel's tag is first in the shared list.
            // Example: the list ["ParameterSetting"] with no oscilloscope capture gives CanMonitor
            // true; an empty or null list, or another owner at index 0, gives false.
            if (this.parameterSetting != null && this.parameterSetting.DeviceResource != null
                 && this.parameterSetting.DeviceResource.MonitorManagementList != null
                 && this.parameterSetting.DeviceResource.MonitorManagementList.Count > 0 && (string)this.parameterSetting.DeviceResource.MonitorManagementList[0] == "ParameterSetting")
            {
                // Even when it is the first owner, the panel refuses monitoring while the
                // execution status is available and reports an oscilloscope capture running.
                if (this.parameterSetting.DeviceResource.FunctionExecutionStatus.IsAvailble && this.parameterSetting.DeviceResource.FunctionExecutionStatus.GetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing) == true)
                {
                    this.ParameterViewModel.CanMonitor = false;
                }
                else
                {
                    this.ParameterViewModel.CanMonitor = true;
                }
            }
            else
            {
                // Any missing resource or list, or another owner at the front, lands here, so
                // CanMonitor defaults to false.
                this.ParameterViewModel.CanMonitor = false;
            }
        }

        /// <summary>
        /// the event handler remove ParameterSetting from DeviceResource  MonitorManagementList
        /// </summary>
        /// <param name="sender">
        ///  the object which trigger the event
        /// </param>
        /// <param name="e">
        /// The empty object
        /// </param>
        private void ParameterViewModel_RemoveFromMonitorManagementList(object sender, EventArgs e)
        {
            if (this.parameterSetting != null && this.parameterSetting.DeviceResource != null && this.parameterSetting.DeviceResource.MonitorManagementList != null && this.parameterSetting.DeviceResource.MonitorManagementList.Count > 0)
            {
                // Removes the entry at index 0, whatever its value; the list reflects the current
                // owner only while adds and removes pair up in first-in order.
                this.parameterSetting.DeviceResource.MonitorManagementList.RemoveAt(0);
            }
        }

        /// <summary>
        /// the event handle add ParameterSetting to DeviceResource  MonitorManagementList
        /// </summary>
        /// <param name="sender">
        ///  the object which trigger the event
        /// </param>
        /// <param name="e">
        /// The empty object
        /// </param>
        private void ParameterViewModel_AddToMonitorManagementList(object sender, EventArgs e)
        {
            if (this.parameterSetting != null && this.parameterSetting.DeviceResource != null && this.parameterSetting.DeviceResource.MonitorManagementList != null)
            {
                // Appends at the end, so the panel becomes the monitoring owner only once earlier
                // entries have been removed; a second add without a remove leaves two tags in the
                // list.
                this.parameterSetting.DeviceResource.MonitorManagementList.Add("ParameterSetting");
            }
        }

        /// <summary>
        /// Event handler. Called by ParameterViewModel for update continuously communication failed events.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event argument.
        /// </param>
        private void ParameterViewModel_UpdateContinuouslyCommunicationFailed(object sender, EventArgs e)
        {
            if (this.parameterSetting != null && this.parameterSetting.DeviceResource != null && this.parameterSetting.DeviceResource.Communication != null)
            {
                // A communication failure during continuous update disconnects the device's whole
                // communication channel, not just this view.
                this.parameterSetting.DeviceResource.Communication.Disconnect();
            }
        }
        #endregion
        /// <summary>
        /// To Re-instantiation ParameterViewModel
        /// </summary>
        /// <param name="parameterSetting">VfdParameterSetting</param>
        public void ReloadParameterViewModel(VfdParameterSettingBase parameterSetting)
        {
            // The old handlers come off before disposal, so the discarded view model can no longer
            // call into this panel.
            ParameterViewModel.AddToMonitorManagementList -= ParameterViewModel_AddToMonitorManagementList;
            ParameterViewModel.RemoveFromMonitorManagementList -= ParameterViewModel_RemoveFromMonitorManagementList;
            ParameterViewModel.UpdateCanMonitor -= ParameterViewModel_UpdateCanMonitor;
            ParameterViewModel.UpdateContinuouslyCommunicationFailed -= ParameterViewModel_UpdateContinuouslyCommunicationFailed;
            ParameterViewModel.Dispose();
            parameterViewModel = null;

            // Built from the argument only; the parameterSetting field and its own subscriptions
            // are left as they are.
            parameterViewModel = new ParameterViewModel(parameterSetting);

            ParameterViewModel.AddToMonitorManagementList += ParameterViewModel_AddToMonitorManagementList;
            ParameterViewModel.RemoveFromMonitorManagementList += ParameterViewModel_RemoveFromMonitorManagementList;
            ParameterViewModel.UpdateCanMonitor += ParameterViewModel_UpdateCanMonitor;
            ParameterViewModel.UpdateContinuouslyCommunicationFailed += ParameterViewModel_UpdateContinuouslyCommunicationFailed;
            // Bindings on ParameterViewModel re-read the property after this notification and pick
            // up the new instance.
            RaisePropertyChanged(() => ParameterViewModel);
        }
        /// <summary>
        /// Get Tooltip FullPath 
        /// </summary>
        /// <returns>The tooltip header</returns>
        private object GetToolTipReload()
        {           
            object toolTipHeaderString = null;
            // With a tree node, the tooltip shows its layered display name; without one it falls
            // back to the panel's DisplayName.
            if (treeNode != null)
            {
                toolTipHeaderString = treeNode.GetTreeNodeLayerDisplayName();
            }
            else
            {
                toolTipHeaderString = this.DisplayName;
            }
            return toolTipHeaderString;
        }

        /// <summary>
        /// Reload DisplayName
        /// </summary>
        protected override void ReloadDisplayName()
        {
            // Plain VFD settings keep the base naming, while module settings build their own name
            // below.
            if (parameterSetting is VfdParameterSetting)
            {
                base.ReloadDisplayName();
            }
            if (parameterSetting is VfdModuleParameterSetting vfdModuleParameterSetting)
            {
                this.DisplayName = vfdModuleParameterSetting.Device.Name + " " + UIFrameworkManager.LanguageManager.GetString("HWC_TBL_SLOT_NO") + "#" + vfdModuleParameterSetting.SlotNumber.ToString() + " " + UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");
            }
        }

        /// <summary>
        /// do print
        /// </summary>
        public override bool PrintDocument(object sender)
        {
            // Printing is delegated to the view model and skipped when there is none; the method
            // returns true either way.
            ParameterViewModel?.PrintDocument(sender);
            return true;
        }

        /// <summary>
        /// return whether CanPrint
        /// </summary>
        public override bool CanPrintDocument(object sender)
        {
            // Printing is always offered, even with no view model, in which case PrintDocument
            // does nothing.
            return true;
        }
    }
}
