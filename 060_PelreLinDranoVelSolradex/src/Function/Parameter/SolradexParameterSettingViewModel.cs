/*
 * Provides the document panel for one device's parameter setting. It wraps a
 * SolradexParameterSetting and a ParameterViewModel built from it. The constructor stores the
 * setting, builds the inner view model and subscribes to both objects' events, while OnDispose and
 * ReloadParameterViewModel detach those handlers again. Each command is created on first read and
 * calls into the setting, and its can-execute check blocks it while the inner view model runs
 * continuous updates. Monitoring is shared through the MonitorManagementList on the setting's
 * SolradexResource: this panel may monitor only while "ParameterSetting" sits at index 0. Uploads
 * run on a background thread between LoadBegin and LoadComplete load states.
 */
using System;
using System.Windows.Input;

using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Product.Function.Parameter;

namespace PelreLin.DranoVel.Solradex.Function.Parameter
{
    /// <summary>
    /// The document panel view model for the parameter setting.
    /// </summary>
    public class SolradexParameterSettingViewModel : DeviceDocumentPanel
    {
        /// <summary>
        /// The private field for the parameter setting.
        /// </summary>
        private SolradexParameterSetting parameterSetting = null;

        /// <summary>
        /// This inner view model is built from the same setting as the panel and is what the view
        /// binds to. ReloadParameterViewModel can swap it for a new instance, so code should read
        /// it each time rather than caching it.
        /// </summary>
        private ParameterViewModel parameterViewModel = null;
        public ParameterViewModel ParameterViewModel
        {
            get { return parameterViewModel; }
        }

        /// <summary>
        /// The tree node is optional. When present, it supplies ContentId and the tooltip path
        /// through GetToolTipReload. When null, the tooltip falls back to DisplayName.
        /// </summary>
        private ITreeNodeItem treeNode;

        /// <summary>
        /// This flag makes OnDispose run its body once, whether it is reached from the finalizer or
        /// from the base class's disposal.
        /// </summary>
        private bool disposedValue;

        private ICommand compareCommand;
        public ICommand CompareCommand
        {
            get
            {
                // The command is created on the first read and then reused. Its can-execute
                // delegate is CanCompareCommadExecute, so it follows the continuous-update rule.
                return this.compareCommand ?? (this.compareCommand = DelegateCommandFactory.Create(this.OnCompare, this.CanCompareCommadExecute));
            }
        }

        private ICommand importASDASoftFileCommand;
        public ICommand ImportASDASoftFileCommand
        {
            get
            {
                // This command is created lazily and cached, like the other commands, and is
                // enabled by CanImportASDASoftFileCommandExecute.
                return this.importASDASoftFileCommand ?? (this.importASDASoftFileCommand = DelegateCommandFactory.Create(this.OnImportASDASoftFile, this.CanImportASDASoftFileCommandExecute));
            }
        }

        private ICommand uploadConfigurationsCommand;
        public ICommand UploadConfigurationsCommand
        {
            get
            {
                // The upload command is enabled by CanUploadConfigurationsCommandExecute, which
                // also requires a connected device.
                return this.uploadConfigurationsCommand ?? (this.uploadConfigurationsCommand = DelegateCommandFactory.Create(this.OnUploadConfigurations, this.CanUploadConfigurationsCommandExecute));
            }
        }

        private ICommand replaceSelectedToActualCommand;
        public System.Windows.Input.ICommand ReplaceSelectedToActualCommand
        {
            get
            {
                // The replace-selected command is created lazily and shares the continuous-update
                // rule used by compare and import.
                return this.replaceSelectedToActualCommand ?? (this.replaceSelectedToActualCommand = DelegateCommandFactory.Create(this.OnReplaceSelectedToActual, this.CanReplaceSelectedToActualCommandExecute));
            }
        }

        private ICommand replaceAllToActualCommand;
        public System.Windows.Input.ICommand ReplaceAllToActualCommand
        {
            get
            {
                // The replace-all command is built the same way and is enabled under the same rule
                // as the replace-selected command.
                return this.replaceAllToActualCommand ?? (this.replaceAllToActualCommand = DelegateCommandFactory.Create(this.OnReplaceAllToActual, this.CanReplaceAllToActualCommandExecute));
            }
        }

        /// <summary>
        /// Initializes a new instance of the SolradexParameterSettingViewModel class.
        /// </summary>
        public SolradexParameterSettingViewModel(SolradexParameterSetting parameterSetting, ITreeNodeItem treeNode = null)
        {
            // Any exception during setup is logged rather than thrown to the caller. The instance
            // then keeps whatever fields were set before the failure.
            try
            {
                // With a null setting, nothing is stored or subscribed, so parameterViewModel
                // stays null. Every can-execute method then returns false.
                if (parameterSetting != null)
                {
                    this.parameterSetting = parameterSetting;
                    this.Key = "CMS_PARAMETER_SETTING";
                    this.Device = parameterSetting.Device;
                    this.parameterViewModel = new ParameterViewModel(parameterSetting);
                    this.treeNode = treeNode;
                    this.ContentId = treeNode?.ContentId;
                    // The tooltip delegate is assigned before ReloadToolTip is called.
                    this.GetNodeFullPath = GetToolTipReload;
                    this.ReloadToolTip();
                    // When the setting reports that its tool node was removed,
                    // ParameterSetting_OnRemoveToolNode closes this panel.
                    this.parameterSetting.OnRemoveToolNode += this.ParameterSetting_OnRemoveToolNode;
                    // These four handlers connect the inner view model's monitoring and
                    // communication-failure events to the shared SolradexResource of this setting.
                    this.parameterViewModel.AddToMonitorManagementList += ParameterViewModel_AddToMonitorManagementList;
                    this.parameterViewModel.RemoveFromMonitorManagementList += ParameterViewModel_RemoveFromMonitorManagementList;
                    this.parameterViewModel.UpdateCanMonitor += ParameterViewModel_UpdateCanMonitor;
                    this.parameterViewModel.UpdateContinuouslyCommunicationFailed += ParameterViewModel_UpdateContinuouslyCommunicationFailed;
                }
                else
                {
                    ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
                }

            }
            catch (Exception ex)
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }

        }

        /// <summary>
        /// The finalizer falls back to OnDispose, and disposedValue stops a second pass if disposal
        /// already ran.
        /// </summary>
        ~SolradexParameterSettingViewModel()
        {
            this.OnDispose();
        }

        /// <summary>
        /// Teardown clears the cached commands, detaches the handlers, disposes the inner view
        /// model and detaches from the setting. It then calls base.OnDispose and only afterwards
        /// sets the flag.
        /// </summary>
        protected override void OnDispose()
        {
            if (!this.disposedValue)
            {
                this.compareCommand = null;
                this.importASDASoftFileCommand = null;
                this.uploadConfigurationsCommand = null;
                // After disposal both fields are null. Later command calls only log "is null", and
                // every can-execute method returns false.
                if (this.parameterViewModel != null)
                {
                    this.parameterViewModel.AddToMonitorManagementList -= ParameterViewModel_AddToMonitorManagementList;
                    this.parameterViewModel.RemoveFromMonitorManagementList -= ParameterViewModel_RemoveFromMonitorManagementList;
                    this.parameterViewModel.UpdateCanMonitor -= ParameterViewModel_UpdateCanMonitor;
                    this.parameterViewModel.Dispose();
                    this.parameterViewModel = null;
                }
                if (this.parameterSetting != null)
                {
                    this.parameterSetting.OnRemoveToolNode -= this.ParameterSetting_OnRemoveToolNode;
                    this.parameterSetting = null;
                }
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
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
            }
        }

        /// <summary>
        /// Compare, import and both replace commands share one rule: there must be an inner view
        /// model, and it must not be running continuous updates. For example, while
        /// IsUpdateContinuouslyCommandExecute is true, this returns false.
        /// </summary>
        public bool CanCompareCommadExecute()
        {
            if ((this.parameterViewModel != null) && (!this.parameterViewModel.IsUpdateContinuouslyCommandExecute))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void OnImportASDASoftFile()
        {
            if (this.parameterSetting != null)
            {
                this.parameterSetting.ImportASDASoftFile();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
            }
        }

        public bool CanImportASDASoftFileCommandExecute()
        {
            if ((this.parameterViewModel != null) && (!this.parameterViewModel.IsUpdateContinuouslyCommandExecute))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Uploads the configurations on a background thread while the panel shows the loading state.
        /// </summary>
        public void OnUploadConfigurations()
        {
            try
            {
                // Both objects must exist before the upload starts. If either is missing, each
                // missing one is logged separately and no thread is started.
                if ((this.ParameterViewModel != null) && (this.parameterSetting != null))
                {
                    // LoadBegin is set on the calling thread before the worker starts, so the
                    // loading state shows immediately.
                    this.SetLoadState(new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));

                    // The upload runs off the UI thread so the panel stays responsive. The load
                    // state is reset to LoadComplete from the worker once UploadConfigurations returns.
                    System.Threading.Thread thread = new System.Threading.Thread(() =>
                    {
                        // This lambda runs outside the method's try/catch, which covers only
                        // creating and starting the thread. LoadComplete is set only after
                        // UploadConfigurations returns.
                        this.parameterSetting.UploadConfigurations();
                        this.SetLoadState(new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
                    });

                    // As a background thread, the worker does not keep the process alive when the
                    // application exits.
                    thread.IsBackground = true;
                    thread.Start();

                }
                else
                {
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
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "", ex);
            }
        }


        /// <summary>
        ///This method is to execute UploadConfigurations command.
        /// </summary>
        public bool CanUploadConfigurationsCommandExecute()
        {
            // Upload adds a connection check in front of the shared rule. If the device is
            // disconnected, the result is false regardless of the view model. If it is connected
            // but continuous updates are running, the result is also false.
            if ((this.parameterSetting != null) && (this.parameterSetting.IsConnected == true))
            {
                if ((this.parameterViewModel != null) && (!this.parameterViewModel.IsUpdateContinuouslyCommandExecute))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        public void OnReplaceSelectedToActual()
        {
            if (this.parameterSetting != null)
            {
                this.parameterSetting.ReplaceSelectedToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
            }
        }

        public bool CanReplaceSelectedToActualCommandExecute()
        {
            if ((this.parameterViewModel != null) && (!this.parameterViewModel.IsUpdateContinuouslyCommandExecute))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public void OnReplaceAllToActual()
        {
            if (this.parameterSetting != null)
            {
                this.parameterSetting.ReplaceAllToActual();
            }
            else
            {
                ParametersUnitLib.WriteErrorLogMessage(true, true, "[ParameterSetting]", "parameterSetting is null", null);
            }
        }

        public bool CanReplaceAllToActualCommandExecute()
        {
            if ((this.parameterViewModel != null) && (!this.parameterViewModel.IsUpdateContinuouslyCommandExecute))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Closing the panel here is how it follows the removal of its node from the tool tree.
        /// </summary>
        private void ParameterSetting_OnRemoveToolNode(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// CanMonitor is true only when the list exists, is non-empty and holds "ParameterSetting"
        /// at index 0. A null or empty list, or a different entry at the head, gives false.
        /// </summary>
        private void ParameterViewModel_UpdateCanMonitor(object sender, EventArgs e)
        {
            if (this.parameterSetting != null && this.parameterSetting.SolradexResource != null && this.parameterSetting.SolradexResource.MonitorManagementList != null
                && this.parameterSetting.SolradexResource.MonitorManagementList.Count > 0 && this.parameterSetting.SolradexResource.MonitorManagementList[0] == "ParameterSetting")
            {
                this.parameterViewModel.CanMonitor = true;
            }
            else
            {
                this.parameterViewModel.CanMonitor = false;
            }
        }

        /// <summary>
        /// This removes whatever entry is at index 0, not a specific "ParameterSetting" entry. An
        /// empty or null list is left untouched.
        /// </summary>
        private void ParameterViewModel_RemoveFromMonitorManagementList(object sender, EventArgs e)
        {
            if (this.parameterSetting != null && this.parameterSetting.SolradexResource != null && this.parameterSetting.SolradexResource.MonitorManagementList != null)
            {
                if (this.parameterSetting.SolradexResource.MonitorManagementList.Count > 0)
                {
                    this.parameterSetting.SolradexResource.MonitorManagementList.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// The entry is appended at the end, so if another entry already heads the list, this panel
        /// cannot monitor until the entries before it are removed. There is no duplicate check, so
        /// two calls add two entries.
        /// </summary>
        private void ParameterViewModel_AddToMonitorManagementList(object sender, EventArgs e)
        {
            if (this.parameterSetting != null && this.parameterSetting.SolradexResource != null && this.parameterSetting.SolradexResource.MonitorManagementList != null)
            {
                this.parameterSetting.SolradexResource.MonitorManagementList.Add("ParameterSetting");
            }
        }

        /// <summary>
        /// When continuous updates fail to communicate, the device is disconnected only if the
        /// oscilloscope is stopped. While it runs, the connection is kept. If any part of the chain
        /// is null, nothing happens.
        /// </summary>
        private void ParameterViewModel_UpdateContinuouslyCommunicationFailed(object sender, EventArgs e)
        {
            if (this.parameterSetting != null && this.parameterSetting.SolradexResource != null && this.parameterSetting.SolradexResource.Communication != null && this.parameterSetting.SolradexResource.Oscilloscope != null)
            {
                if (this.parameterSetting.SolradexResource.Oscilloscope.IsStop)
                {
                    this.parameterSetting.SolradexResource.Communication.Disconnect();
                }
            }
        }

        /// <summary>
        /// This replaces the inner view model. It detaches all four handlers from the old instance,
        /// builds a new one from the given setting and attaches the handlers to it.
        /// </summary>
        public void ReloadParameterViewModel(SolradexParameterSetting parameterSetting)
        {
            if (this.parameterViewModel != null)
            {
                this.parameterViewModel.AddToMonitorManagementList -= ParameterViewModel_AddToMonitorManagementList;
                this.parameterViewModel.RemoveFromMonitorManagementList -= ParameterViewModel_RemoveFromMonitorManagementList;
                this.parameterViewModel.UpdateCanMonitor -= ParameterViewModel_UpdateCanMonitor;
                this.parameterViewModel.UpdateContinuouslyCommunicationFailed -= ParameterViewModel_UpdateContinuouslyCommunicationFailed;
            }
            // The argument is used only for the new inner view model. The parameterSetting field
            // keeps the constructor's setting, which every command still calls.
            this.parameterViewModel = new ParameterViewModel(parameterSetting);
            this.parameterViewModel.AddToMonitorManagementList += ParameterViewModel_AddToMonitorManagementList;
            this.parameterViewModel.RemoveFromMonitorManagementList += ParameterViewModel_RemoveFromMonitorManagementList;
            this.parameterViewModel.UpdateCanMonitor += ParameterViewModel_UpdateCanMonitor;
            this.parameterViewModel.UpdateContinuouslyCommunicationFailed += ParameterViewModel_UpdateContinuouslyCommunicationFailed;
            // The change notification makes bindings on ParameterViewModel pick up the new
            // instance.
            this.RaisePropertyChanged(() => this.ParameterViewModel);
        }

        /// <summary>
        /// This returns the node's layered display name when a tree node was given, and otherwise
        /// the panel's DisplayName.
        /// </summary>
        private object GetToolTipReload()
        {
            object nodeFullPath = null;
            if (this.treeNode != null)
            {
                nodeFullPath = this.treeNode.GetTreeNodeLayerDisplayName();
            }
            else
            {
                nodeFullPath = this.DisplayName;
            }
            return nodeFullPath;
        }

        /// <summary>
        /// This method is print all data in Parameter Setting panel.
        /// </summary>
        /// <param name="sender">The sender is not be using.</param>
        public override bool PrintDocument(object sender)
        {
            // Printing is handed to the inner view model. When that is null, nothing prints but
            // the method still returns true.
            this.ParameterViewModel?.PrintDocument(sender);

            return true;
        }

        /// <summary>
        /// This method are print document can be execute or not.
        /// </summary>
        /// <param name="sender">The sender is not be using.</param>
        public override bool CanPrintDocument(object sender)
        {
            // This always returns true, so printing stays enabled even when there is no inner view
            // model.
            return true;
        }
    }
}
