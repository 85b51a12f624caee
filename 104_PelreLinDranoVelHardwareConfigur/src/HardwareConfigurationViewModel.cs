/*
 * Acts as the document panel behind the hardware configuration screen and wraps one module setting
 * manager. That manager is shared with a graphic designer view and a table designer view, both
 * built from its CPU hardware info. Cut, copy, paste and delete are routed to handler objects
 * bound to the same manager. The panel also supplies toolbox module items for the CPU's device,
 * and a double-click on one of them inserts a module relative to the selected rack's selected
 * module. Property changes flow both ways: open and close state goes to the manager, and the
 * manager's loading flag and content id come back to the panel.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Collections.Generic;

using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;

using PelreLin.DranoVel.Configuration.ModuleSetting.Designer;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using static PelreLin.DranoVel.Configuration.CommonModel.Hardware.CommandHandler;

using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Hardware.Configuration
{
    public class HardwareConfigurationViewModel : DeviceDocumentPanel, IToolBoxFunction, IDisposable, ICommandRerouter, IShowToolBox
    {
        #region Readonly Field
        /// <summary>
        /// Used by DoubleClickEvent to show a warning message box together with an error-list
        /// entry.
        /// </summary>
        private readonly HWMsg _hwMsg = new HWMsg();
        #endregion

        #region Private Fields
        private bool _isDisposed;
        /// <summary>
        /// Holds the concrete manager cast from the interface in the constructor. Every handler,
        /// designer view and event subscription in this class uses this one instance.
        /// </summary>
        private ModuleSettingManager _moduleSettingManager;
        #endregion

        #region [Public Properties]
        public Boolean IsTableViewVisible { get; } = true;
        public ModuleSettingDesignerTableView ModuleSettingDesignerTableView { get; }
        public String ToolBoxKey { get; } = "BOP_TB_NW_Devicelist_tab1";
        public ModuleSettingDesignerView ModuleSettingDesignerView { get; }
        #endregion

        #region [Constructor]
        public HardwareConfigurationViewModel(IModuleSettingManager IModuleSettingManager)
        {
            this.IsEnableDisposeWhenClosed = false;
            this.DisplayName = "HWConfig";
            // The argument must be a ModuleSettingManager, or this explicit cast throws
            // InvalidCastException.
            this._moduleSettingManager = (ModuleSettingManager)IModuleSettingManager;
            this.ModuleSettingDesignerView = new ModuleSettingDesignerView(this._moduleSettingManager.CpuHWinfo, this._moduleSettingManager);
            this.ModuleSettingDesignerTableView = new ModuleSettingDesignerTableView(this._moduleSettingManager.CpuHWinfo, this._moduleSettingManager);
            this.ContentId = (this._moduleSettingManager.ContentId);
            // Both subscriptions are removed again in Dispose(true). Without that, the manager's
            // event would keep this view model reachable.
            this.PropertyChanged += HardwareConfigurationViewModel_PropertyChanged;
            this._moduleSettingManager.PropertyChanged += ModuleSettingManager_PropertyChanged;

            // The default remote network view is loaded only when the selected network equals the
            // default or is FieldbusType.DLink. Otherwise the current network selection is left as
            // it is.
            if (_moduleSettingManager.ModuleRemoteNetwork.IsSelectedNetworkSameToDefault() || _moduleSettingManager.ModuleRemoteNetwork.SelectedNetwork == FieldbusType.DLink)
            {
                _moduleSettingManager.ModuleRemoteNetwork.LoadDefaultRemoteNetworkView();
            }
        }
        #endregion

        #region [Destructor]
        ~HardwareConfigurationViewModel()
        {
            this.Dispose(false);
        }
        #endregion

        #region [IDocument]
        public override Boolean CanPrintDocument(Object sender)
        {
            // Printing is always offered; PrintDocument does the actual work.
            return true;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // Each call returns a new handler bound to the shared manager. Any command type other
            // than these four gets null.
            if (command is CutCommand)
            {
                return new CutCommandHandler(this._moduleSettingManager);
            }
            else if (command is CopyCommand)
            {
                return new CopyCommandHandler(this._moduleSettingManager);

            }
            else if (command is PasteCommand)
            {
                return new PasteCommandHandler(this._moduleSettingManager);
            }
            else if (command is DeleteCommand)
            {
                return new DeleteCommandHandler(this._moduleSettingManager);
            }
            return null;
        }

        public IEnumerable<IToolBoxItem> GetToolboxItems()
        {
            // Module 
            List<ProdListToolBoxItem> HardwareModuleList = new List<ProdListToolBoxItem>();
            DeviceModel CPUDeviceModel = null;
            // The return value is not checked, so whatever TryGetDevice writes to CPUDeviceModel
            // is what GetAllNodes receives.
            DdfManager.TryGetDevice(_moduleSettingManager.CpuHWinfo.Ddf.QIPCode, out CPUDeviceModel);
            // Module-position items are added first and Special-position items after them, so the
            // returned list keeps that order.
            HardwareModuleList.AddRange(ProductListManager.GetAllNodes(CPUDeviceModel, ProductNodeType.Module, SetupPosition.Module));
            // Hooks DoubleClickEvent so a double-click on a toolbox item reaches this panel's
            // manager.
            ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
            HardwareModuleList.AddRange(ProductListManager.GetAllNodes(CPUDeviceModel, ProductNodeType.Module, SetupPosition.Special));
            ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
            return HardwareModuleList;
        }

        public override Boolean PrintDocument(Object sender)
        {
            // If the designer view's DataContext is not a ModuleSettingDesignerViewModel, nothing
            // is printed, but true is still returned.
            var printData = ModuleSettingDesignerView.DataContext as ModuleSettingDesignerViewModel;
            printData?.PrintDocument();
            return true;
        }
        #endregion

        #region [Private Functions]
        protected virtual void Dispose(Boolean disposing)
        {
            if (this._isDisposed)
            {
                return;
            }
            if (disposing)
            {
                // Close is called before the handlers are detached and the designer views
                // disposed.
                this.Close();
                this.PropertyChanged -= HardwareConfigurationViewModel_PropertyChanged;
                this._moduleSettingManager.PropertyChanged -= ModuleSettingManager_PropertyChanged;
                this.ModuleSettingDesignerView.Dispose();
                this.ModuleSettingDesignerTableView.Dispose();
            }
            this._isDisposed = true;

        }
        /// <summary>
        /// Handles a double-click on a toolbox item. When the selected rack has a selected module,
        /// it inserts e.ProdListData through that rack. Otherwise it shows a warning whose text
        /// depends on whether online mode is on.
        /// </summary>
        private void DoubleClickEvent(object sender, ProductListEventArgs e)
        {
            try
            {
                if (_moduleSettingManager != null && _moduleSettingManager.VirtualRackList != null
                    && _moduleSettingManager.VirtualRackList.SelectedRack != null && _moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule != null)
                {
                    // Setting PopLoadingIcon starts the panel's load state through
                    // ModuleSettingManager_PropertyChanged. The flag is cleared after the try
                    // block, so the load state also ends when an exception is caught.
                    _moduleSettingManager.PopLoadingIcon = true;
                    IControllerModuleBase selectModule = _moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule;
                    if (selectModule == null)
                    {
                        if (this._moduleSettingManager.IsEnableOnLine)
                        {
                            String strMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_ONLINE_NOT_ALLOW_CHG_MODULE");
                            _hwMsg.MessageBoxAndErrorList(ErrorListItemType.Warning, strMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), _moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        }
                        else
                        {
                            String strMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CLICK_FOR_ADD_NEW_MODULE");
                            _hwMsg.MessageBoxAndErrorList(ErrorListItemType.Warning, strMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), _moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        }
                    }
                    else
                    {
                        // The new product data is inserted by the selected rack, with the selected
                        // module passed as the reference point.
                        _moduleSettingManager.VirtualRackList.SelectedRack.InsertNewModuleIntoModuleList(e.ProdListData, selectModule);
                    }
                }
                else
                {
                    // With no selected rack or module, online mode gets the online-not-allowed
                    // message key and offline mode gets the click-to-add message key.
                    if (this._moduleSettingManager.IsEnableOnLine)
                    {
                        String strMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_ONLINE_NOT_ALLOW_CHG_MODULE");
                        _hwMsg.MessageBoxAndErrorList(ErrorListItemType.Warning, strMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), _moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    }
                    else
                    {
                        String strMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CLICK_FOR_ADD_NEW_MODULE");
                        _hwMsg.MessageBoxAndErrorList(ErrorListItemType.Warning, strMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), _moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so a failed insert does not escape the
                // event handler.
                HWMsg.WriteToLog(ex.ToString());
            }
            this._moduleSettingManager.PopLoadingIcon = false;
        }

        private void HardwareConfigurationViewModel_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change to either IsShowOnScreen or IsOpened copies IsOpened to the manager. So
                // an IsShowOnScreen change alone still pushes the IsOpened value.
                case "IsShowOnScreen":
                case "IsOpened":
                    this._moduleSettingManager.IsViewShowOnScreen = this.IsOpened;
                    return;
                case "IsClosed":
                    {
                        // Only a transition to closed clears both loading-done flags on the
                        // manager; this handler never sets them back to true.
                        if (IsClosed)
                        {
                            this._moduleSettingManager.IsViewLoadingDone_ModuleSettingBaseView =
                           this._moduleSettingManager.IsViewLoadingDone_ModuleSettingBaseTableView = false;
                        }
                        return;
                    }
                default:
                    return;
            }
        }
        private void ModuleSettingManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "PopLoadingIcon":
                    {
                        // True begins and false completes the panel's load state under the same
                        // BOP_Loading key, so the load state mirrors PopLoadingIcon.
                        if (_moduleSettingManager.PopLoadingIcon)
                        {
                            this.SetLoadState(new LoadStateEventArgs(LoadState.LoadBegin, "BOP_Loading"));
                        }
                        else
                        {
                            this.SetLoadState(new LoadStateEventArgs(LoadState.LoadComplete, "BOP_Loading"));
                        }
                        break;
                    }
                case "ContentId":
                    // Keeps the panel's ContentId equal to the manager's after the constructor's
                    // initial copy.
                    this.ContentId = this._moduleSettingManager.ContentId;
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
