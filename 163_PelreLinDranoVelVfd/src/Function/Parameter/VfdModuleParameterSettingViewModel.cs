/*
 * A document panel that lets the user view and edit the parameters of one drive module, wrapping a
 * VfdModuleParameterSetting model and a ParameterViewModel built from it. The constructor wires
 * events in both directions: the child view model raises monitor and communication events that
 * this class turns into changes on the device's shared resources, and the model's property and
 * removal events update or close this panel. Commands for compare, import, upload and replace
 * forward to the model, and each is disabled while the child view model runs its continuous
 * update. OnDispose undoes every subscription, so it must stay in step with the constructor and
 * ReloadParameterViewModel.
 */
using System;
using System.ComponentModel;
using System.Drawing.Printing;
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

namespace PelreLin.DranoVel.Vfd.Function.Parameter
{
    public class VfdModuleParameterSettingViewModel : DeviceDocumentPanel
    {
        #region Field

        /// <summary>
        /// The model every command forwards to; stays null if the constructor received null, which
        /// leaves the panel inert.
        /// </summary>
        private VfdModuleParameterSetting parameterSetting = null;
        /// <summary>
        /// Built from parameterSetting and replaced as a whole by ReloadParameterViewModel, which
        /// re-subscribes the same four handlers.
        /// </summary>
        private ParameterViewModel parameterViewModel;
        /// <summary>
        /// Optional tree node that supplies ContentId and the tooltip path; when null the tooltip
        /// falls back to DisplayName.
        /// </summary>
        private ITreeNodeItem treeNode = null;

        private ICommand compareCommand = null;

        private ICommand importVFDSoftFileCommand = null;

        private ICommand uploadConfigurationsCommand = null;

        private ICommand replaceSelectedToActualCommand = null;

        private ICommand replaceAllToActualCommand = null;

        /// <summary>
        /// Set at the end of OnDispose so that later calls, including the one from the finalizer,
        /// do nothing.
        /// </summary>
        private bool disposedValue;

        #endregion

        #region Property

        public ParameterViewModel ParameterViewModel
        {
            get { return this.parameterViewModel; }
        }

        /// <summary>
        /// Reads straight through to the model, so it throws if the constructor was given null.
        /// </summary>
        public bool IsSupportedParamConfigUpload
        {
            get { return parameterSetting.IsSupportedParamConfigUpload; }
        }

        /// <summary>
        /// Mirrors the model's flag; kept current by ParameterSetting_PropertyChanged.
        /// </summary>
        public bool NeedUpdateAllParams
        {
            get { return this.GetProperty(() => NeedUpdateAllParams); }
            set { this.SetProperty(() => NeedUpdateAllParams, value); }
        }

        #endregion

        #region Command

        public ICommand CompareCommand
        {
            get
            {
                if (this.compareCommand == null)
                {
                    // Each command is created once on first read and cached; OnDispose clears
                    // three of these caches so a later read would build a new command.
                    this.compareCommand = DelegateCommandFactory.Create(this.OnCompare, this.CanCompareCommadExecute);
                }
                return this.compareCommand;
            }
        }

        public ICommand ImportVFDSoftFileCommand
        {
            get
            {
                if (this.importVFDSoftFileCommand == null)
                {
                    this.importVFDSoftFileCommand = DelegateCommandFactory.Create(this.OnImportVFDSoftFile, this.CanImportVFDSoftFileCommandExecute);
                }
                return this.importVFDSoftFileCommand;
            }
        }

        public ICommand UploadConfigurationsCommand
        {
            get
            {
                if (this.uploadConfigurationsCommand == null)
                {
                    this.uploadConfigurationsCommand = DelegateCommandFactory.Create(this.OnUploadConfigurations, this.CanUploadConfigurationsCommandExecute);
                }
                return this.uploadConfigurationsCommand;
            }
        }

        public ICommand ReplaceSelectedToActualCommand
        {
            get
            {
                if (this.replaceSelectedToActualCommand == null)
                {
                    this.replaceSelectedToActualCommand = DelegateCommandFactory.Create(this.OnReplaceSelectedToActual, this.CanReplaceSelectedToActualCommandExecute);
                }
                return this.replaceSelectedToActualCommand;
            }
        }

        public ICommand ReplaceAllToActualCommand
        {
            get
            {
                if (this.replaceAllToActualCommand == null)
                {
                    this.replaceAllToActualCommand = DelegateCommandFactory.Create(this.OnReplaceAllToActual, this.CanReplaceAllToActualCommandExecute);
                }
                return this.replaceAllToActualCommand;
            }
        }

        #endregion

        #region Constructor

        public VfdModuleParameterSettingViewModel(VfdModuleParameterSetting parameterSetting, ITreeNodeItem treeNode = null)
        {
            // Any exception here is logged and swallowed, so a half-built panel can survive with
            // only some events wired.
            try
            {
                if (parameterSetting != null)
                {
                    this.parameterSetting = parameterSetting;
                    // Copied once here; later changes arrive through the model's PropertyChanged
                    // event hooked below.
                    this.NeedUpdateAllParams = this.parameterSetting.NeedUpdateAllParams;
                    this.Key = "CMS_PARAMETER_SETTING";
                    this.Device = this.parameterSetting.Device;
                    this.parameterViewModel = new ParameterViewModel(this.parameterSetting);
                    this.treeNode = treeNode;
                    this.ContentId = treeNode?.ContentId;
                    // The delegate must be in place before ReloadToolTip runs, since the tooltip
                    // text is produced by GetToolTipReload.
                    this.GetNodeFullPath = this.GetToolTipReload;
                    this.ReloadToolTip();

                    // Removing the tool node closes this panel through
                    // ParameterSetting_OnRemoveToolNode.
                    parameterSetting.OnRemoveToolNode += ParameterSetting_OnRemoveToolNode;
                    parameterSetting.DownloadCompleted += this.ParameterSetting_DownloadCompleted;

                    // These four handlers are the bridge from the child view model to the device
                    // resources; OnDispose and ReloadParameterViewModel detach exactly this set.
                    this.parameterViewModel.AddToMonitorManagementList += this.ParameterViewModel_AddToMonitorManagementList;
                    this.parameterViewModel.RemoveFromMonitorManagementList += this.ParameterViewModel_RemoveFromMonitorManagementList;
                    this.parameterViewModel.UpdateCanMonitor += this.ParameterViewModel_UpdateCanMonitor;
                    this.parameterViewModel.UpdateContinuouslyCommunicationFailed += ParameterViewModel_UpdateContinuouslyCommunicationFailed;

                    this.parameterSetting.PropertyChanged += ParameterSetting_PropertyChanged;
                }
                else
                {
                    // With a null model nothing is wired, ParameterViewModel stays null and every
                    // can-execute check below returns false.
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"parameterSetting is null");
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        private void ParameterSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts to one property name only; every other change on the model is ignored.
            if (this.parameterSetting != null && e.PropertyName == "NeedUpdateAllParams")
            {
                this.NeedUpdateAllParams = this.parameterSetting.NeedUpdateAllParams;
                this.RaisePropertyChanged("NeedUpdateAllParams");
            }
        }

        /// <summary>
        /// Finalizer path into OnDispose; the disposedValue flag keeps a second run from
        /// unsubscribing or disposing again.
        /// </summary>
        ~VfdModuleParameterSettingViewModel()
        {
            this.OnDispose();
        }

        #endregion

        #region Method

        protected override void OnDispose()
        {
            // Handlers are detached before the child view model is disposed and before references
            // are dropped, so neither object keeps calling into this panel.
            if (!this.disposedValue)
            {
                this.compareCommand = null;
                this.importVFDSoftFileCommand = null;
                this.uploadConfigurationsCommand = null;

                if (this.parameterViewModel != null)
                {
                    this.parameterViewModel.AddToMonitorManagementList -= ParameterViewModel_AddToMonitorManagementList;
                    this.parameterViewModel.RemoveFromMonitorManagementList -= ParameterViewModel_RemoveFromMonitorManagementList;
                    this.parameterViewModel.UpdateCanMonitor -= ParameterViewModel_UpdateCanMonitor;
                    this.parameterViewModel.UpdateContinuouslyCommunicationFailed -= ParameterViewModel_UpdateContinuouslyCommunicationFailed;
                    this.parameterViewModel.Dispose();
                    this.parameterViewModel = null;
                }
                if (this.parameterSetting != null)
                {
                    parameterSetting.OnRemoveToolNode -= ParameterSetting_OnRemoveToolNode;
                    this.parameterSetting.DownloadCompleted -= this.ParameterSetting_DownloadCompleted;
                    this.parameterSetting.PropertyChanged -= ParameterSetting_PropertyChanged;
                    this.parameterSetting = null;
                }

                // Base cleanup runs after this class has released its own objects, and the flag is
                // set only once all of it has finished.
                base.OnDispose();

                this.disposedValue = true;
            }
        }

        public void OnCompare()
        {
            if (this.parameterSetting != null)
            {
                this.parameterSetting.ShowCompareItemSelectedView();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"parameterSetting is null");
            }
        }

        public bool CanCompareCommadExecute()
        {
            // Compare is blocked while the parameter view runs its continuous update, and also
            // when no parameter view exists.
            return this.parameterViewModel != null && !this.parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        public void OnImportVFDSoftFile()
        {
            if (this.parameterSetting != null)
            {
                this.parameterSetting.ImportVFDSoftFile();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"parameterSetting is null");
            }
        }

        public bool CanImportVFDSoftFileCommandExecute()
        {
            return this.parameterViewModel != null && !this.parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        public void OnUploadConfigurations()
        {
            try
            {
                // Upload proceeds only with both objects present and a model that reports upload
                // support; otherwise one of the branches below reports why.
                if (this.ParameterViewModel != null && this.parameterSetting != null && this.parameterSetting.IsSupportedParamConfigUpload)
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_ONE_DEVICE_CONNECT");
                    string title = UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation");

                    // The dialog defaults to No, so the upload starts only on an explicit Yes.
                    if (MessageBoxService.Show(msg, title, null, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, ButtonType.No) == MessageBoxResult.Yes)
                    {
                        // Shows the loading state; the worker thread below resets it to
                        // LoadComplete whether or not the upload succeeded.
                        this.SetLoadState(new LoadStateEventArgs(LoadState.Processing, "BOP_Loading"));

                        var selectedItem = this.ParameterViewModel.SelectedGroup;

                        // The selected parameter is captured before the upload so the selection
                        // can be restored afterwards by matching Id.
                        IParameterItem tempSelectedParameter = this.ParameterViewModel.SelectedParameterItem;

                        // The upload runs on a background thread, so this method returns at once
                        // and the dialog does not wait for the device.
                        Thread thread = new Thread(() =>
                        {
                            var result = this.parameterSetting.UploadConfigurations();

                            if(tempSelectedParameter != null)
                            {
                                // Finds the first group holding an item with the saved Id, then
                                // takes that item from it; for example, with Id 7 in groups A and
                                // B, A wins.
                                var group = this.ParameterViewModel?.ParameterGroups?.FirstOrDefault(x => x?
                                .ParameterItems?.FirstOrDefault(item => item.Id == tempSelectedParameter.Id) is IParameterItem);

                                var target = group?.ParameterItems?.FirstOrDefault(x => x.Id == tempSelectedParameter.Id);

                                if (target != null)
                                {
                                    // Re-selects the matching item; nothing is selected when no
                                    // item with that Id is found.
                                    this.ParameterViewModel.SetSelectedParameterItem(target, true);
                                }
                            }

                            // A failed upload is reported through the error list, not a message
                            // box, and the loading state is still cleared.
                            if (!result)
                            {
                                var failedMsg = UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_FAILED");
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, failedMsg, ""));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main); 
                            }

                            this.SetLoadState(new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
                        })
                        { IsBackground = true };

                        thread.Start();
                    }
                }
                else if (this.parameterSetting?.IsSupportedParamConfigUpload != true)
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_UPDATE_CONFIGURATIONS_NOT_SUPPORTED");
                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, msg, ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                }
                else
                {
                    // Reached only when the model supports upload but the parameter view model is
                    // null.
                    if (this.ParameterViewModel == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"ParameterViewModel is null");
                    }
                    if (this.parameterSetting == null)
                    {
                        ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"parameterSetting is null");
                    }
                }
            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }

        public bool CanUploadConfigurationsCommandExecute()
        {
            // Upload additionally needs a live connection, read through the model's IToolNode
            // view.
            return this.parameterSetting != null && ((IToolNode)this.parameterSetting).IsConnected && this.parameterViewModel != null && !this.parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        public void OnReplaceSelectedToActual()
        {
            if (this.parameterSetting != null)
            {
                this.parameterSetting.ReplaceSelectedToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"parameterSetting is null");
            }
        }

        public bool CanReplaceSelectedToActualCommandExecute()
        {
            // Both replace commands share the same rule as compare and import: disabled during the
            // continuous update.
            return this.parameterViewModel != null && !this.parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        public void OnReplaceAllToActual()
        {
            if (this.parameterSetting != null)
            {
                this.parameterSetting.ReplaceAllToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", $"parameterSetting is null");
            }
        }

        public bool CanReplaceAllToActualCommandExecute()
        {
            return this.parameterViewModel != null && !this.parameterViewModel.IsUpdateContinuouslyCommandExecute;
        }

        private void ParameterSetting_OnRemoveToolNode(object sender, EventArgs e)
        {
            // The panel closes itself once its tool node is removed from the model.
            this.Close();
        }

        private void ParameterSetting_DownloadCompleted(object sender, EventArgs e)
        {
        }

        private void ParameterViewModel_UpdateCanMonitor(object sender, EventArgs e)
        {
            // MonitorManagementList acts as a queue of monitoring requests; this panel may monitor
            // only when its own entry is at the head.
            if (this.parameterSetting != null && this.parameterSetting.DeviceResource != null && this.parameterSetting.DeviceResource.MonitorManagementList != null && this.parameterSetting.DeviceResource.MonitorManagementList.Count > 0 && this.parameterSetting.DeviceResource.MonitorManagementList[0] == "ParameterSetting")
            {
                // Even at the head, monitoring is refused while the function status is available
                // and reports oscilloscope capture; for example, head "ParameterSetting" with
                // capture running gives CanMonitor false.
                if (this.parameterSetting.DeviceResource.FunctionExecutionStatus.IsAvailble && this.parameterSetting.DeviceResource.FunctionExecutionStatus.GetFunctionExecutionStatus(FuncExe.OscilloscopeCapturing))
                {
                    this.parameterViewModel.CanMonitor = false;
                }
                else
                {
                    this.parameterViewModel.CanMonitor = true;
                }
            }
            else
            {
                // An empty, missing or foreign-headed list always disables monitoring.
                this.parameterViewModel.CanMonitor = false;
            }
        }

        private void ParameterViewModel_RemoveFromMonitorManagementList(object sender, EventArgs e)
        {
            // Removes whatever entry is at the head of the queue; an empty or missing list is left
            // alone.
            if (this.parameterSetting != null && this.parameterSetting.DeviceResource != null && this.parameterSetting.DeviceResource.MonitorManagementList != null && this.parameterSetting.DeviceResource.MonitorManagementList.Count > 0)
            {
                this.parameterSetting.DeviceResource.MonitorManagementList.RemoveAt(0);
            }
        }

        private void ParameterViewModel_AddToMonitorManagementList(object sender, EventArgs e)
        {
            if (this.parameterSetting != null && this.parameterSetting.DeviceResource != null && this.parameterSetting.DeviceResource.MonitorManagementList != null)
            {
                // Appends this panel's request at the tail, so it waits behind any entries already
                // queued.
                this.parameterSetting.DeviceResource.MonitorManagementList.Add("ParameterSetting");
            }
        }

        private void ParameterViewModel_UpdateContinuouslyCommunicationFailed(object sender, EventArgs e)
        {
            // A failed continuous update drops the device connection, which in turn disables the
            // upload command through its IsConnected check.
            if (this.parameterSetting != null && this.parameterSetting.DeviceResource != null && this.parameterSetting.DeviceResource.Communication != null)
            {
                this.parameterSetting.DeviceResource.Communication.Disconnect();
            }
        }

        public void ReloadParameterViewModel(VfdModuleParameterSetting parameterSetting)
        {
            // The old view model is detached and disposed before the new one is created, so events
            // from it no longer reach this panel.
            this.parameterViewModel.AddToMonitorManagementList -= ParameterViewModel_AddToMonitorManagementList;
            this.parameterViewModel.RemoveFromMonitorManagementList -= ParameterViewModel_RemoveFromMonitorManagementList;
            this.parameterViewModel.UpdateCanMonitor -= this.ParameterViewModel_UpdateCanMonitor;
            this.parameterViewModel.UpdateContinuouslyCommunicationFailed -= ParameterViewModel_UpdateContinuouslyCommunicationFailed;
            this.parameterViewModel.Dispose();
            this.parameterViewModel = null;
            // The new view model is built from the stored field, and the same four handlers are
            // attached as in the constructor.
            this.parameterViewModel = new ParameterViewModel(this.parameterSetting);
            this.parameterViewModel.AddToMonitorManagementList += ParameterViewModel_AddToMonitorManagementList;
            this.parameterViewModel.RemoveFromMonitorManagementList += ParameterViewModel_RemoveFromMonitorManagementList;
            this.parameterViewModel.UpdateCanMonitor += ParameterViewModel_UpdateCanMonitor;
            this.parameterViewModel.UpdateContinuouslyCommunicationFailed += ParameterViewModel_UpdateContinuouslyCommunicationFailed;
            // Raising the change lets bindings pick up the new ParameterViewModel instance.
            this.RaisePropertyChanged(() => this.ParameterViewModel);
        }

        /// <summary>
        /// Builds the tooltip text: the tree node's layered display name when a node was given,
        /// else this panel's DisplayName.
        /// </summary>
        private object GetToolTipReload()
        {
            object tmpGetNodeFullPath = null;
            if (this.treeNode != null)
            {
                tmpGetNodeFullPath = this.treeNode.GetTreeNodeLayerDisplayName();
            }
            else
            {
                tmpGetNodeFullPath = this.DisplayName;
            }
            return tmpGetNodeFullPath;
        }

        public override bool PrintDocument(object sender)
        {
            // Printing is handed to the parameter view model; the method reports true even when
            // that view model is null.
            this.ParameterViewModel?.PrintDocument(sender);
            return true;
        }

        public override bool CanPrintDocument(object sender)
        {
            // Printing is always offered, regardless of the panel's state.
            return true;
        }

        #endregion
    }
}
