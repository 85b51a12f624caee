/*
 * A document-panel view model for a module settings table, showing the rack's modules and a
 * register range summary picked from the product series. The constructor wires the right-click and
 * double-click grid commands, keeps the module manager, fills the range strings and reads the
 * device model of the main rack's main device module. The grid's selected rows drive both
 * commands: right click builds a context menu for the first selected module, and double click
 * opens its IO mapping table. Firmware changes for a module or function card go through a Yes/No
 * prompt before they are applied.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;

using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;

using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;

using PelreLin.DranoVel.Configuration.ModuleSetting.Model;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    public class ModuleSettingBaseTableViewModel : DocumentPanelViewModel
    {
        #region Constant Value

        /// <summary>
        /// Image URIs for the DIO picture, chosen by DIOImagePath from the main device module's
        /// name.
        /// </summary>
        private const string ES3EX3ImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/DVP-ES3_EX3_module.png";
        private const string SV3SX3ImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/DefaultHWImage/DVP-SV3_SX3_module.png";
        /// <summary>
        /// Register range texts joined into the range summaries; the DVP main group already holds
        /// two D ranges separated by "/".
        /// </summary>
        private const string DVP_REG_X_RANGE = "X0~X377";
        private const string DVP_REG_Y_RANGE = "Y0~Y377";
        private const string AS_REG_X_RANGE = "X0.0~X63.15";
        private const string AS_REG_Y_RANGE = "Y0.0~Y63.15";
        private const string DVP_REG_D_RANGE_MAINGROUP = "D28000~D28079/D29000~D29079";
        private const string AS_REG_D_RANGE_MAINGROUP = "D28000~D28999";
        private const string AS_REG_D_RANGE_REMOTEGROUP = "D29000~D29999";

        #endregion

        #region Members
        #region Member - Dispose

        /// <summary>
        /// Set by OnDispose so that a second dispose call does nothing.
        /// </summary>
        private bool _isDisposed;

        #endregion Member - Dispose
        #region Member - Property

        private bool _isRegisterSettingChecked = false;
        //210210_HW_B_BUG#27011 For IOU002范围编辑
        private string _generalRackRangeMainGroup;
        private string _generalRackRangeRemoteGroup;
        private ControllerModule _selectedProduct;

        #endregion Member - Property
        #endregion Members

        #region Properties

        #region Properties - Public

        public string DIOImagePath
        {
            get
            {
                // Reads the name from the main rack's main device module, not from the selected
                // rack.
                string virtualRackName = ((VirtualRackBase)this.ModuleManager.VirtualRackList.MainRack).MainDeviceModule.ModuleName;
                // ES3/EX3 is tested before SV3/SX3, so a name holding both kinds of marker gets
                // the ES3/EX3 image; a name matching neither gives an empty path.
                if (virtualRackName.Contains("ES3") || virtualRackName.Contains("EX3"))
                {
                    return ModuleSettingBaseTableViewModel.ES3EX3ImagePath;
                }
                else if (virtualRackName.Contains("SV3") || virtualRackName.Contains("SX3"))
                {
                    return ModuleSettingBaseTableViewModel.SV3SX3ImagePath;
                }
                return string.Empty;
            }
        }

        //210210_HW_B_BUG#27011 For IOU002范围编辑
        public string GeneralRackRange_MainGroup
        {
            get { return _generalRackRangeMainGroup; }
            set { this.Set(ref _generalRackRangeMainGroup, value); }
        }
        public string GeneralRackRange_RemoteGroup
        {
            get { return _generalRackRangeRemoteGroup; }
            set { this.Set(ref _generalRackRangeRemoteGroup, value); }
        }

        //210210_HW_B_BUG#27011 End For IOU002范围编辑

        public bool IsRegisterSettingChecked
        {
            get { return _isRegisterSettingChecked; }
            set { this.Set(ref _isRegisterSettingChecked, value); }
        }
        public IModuleSettingManager ModuleManager { get; }

        public ICommand OnRightClick { get; }

        public ICommand OnRowDoubleClick { get; }

        public DeviceModel SelectedDeviceModel
        {
            // The null-conditional chain returns null while the manager, rack list, main rack or
            // main device module is missing.
            get { return this.ModuleManager?.VirtualRackList?.MainRack?.MainDeviceModule?.SelectedDeviceModel; }
            set
            {
                // Null values and values equal to the current model are ignored; otherwise the
                // model is applied to the main rack's main device module through SetDeviceModel,
                // and the change is raised by hand because there is no backing field.
                if (this.SelectedDeviceModel != value && value != null)
                {
                    ((VirtualRackBase)this.ModuleManager.VirtualRackList.MainRack).SetDeviceModel(((VirtualRackBase)this.ModuleManager.VirtualRackList.MainRack).MainDeviceModule, value);
                    this.RaisePropertyChanged("SelectedDeviceModel");
                }
            }
        }
        public ControllerModule SelectedProduct
        {
            get { return _selectedProduct; }
            set { this.Set(ref _selectedProduct, value); }
        }
        #endregion Properties - Public

        #endregion Properties

        //210210_HW_B_BUG#27011 For IOU002范围编辑
        private void InitialGeneralRackRange(string prodseries)
        {
            // "DVP" is checked before "AS". For "AS" the main group becomes "D28000~D28999/
            // X0.0~X63.15/ Y0.0~Y63.15" and the remote group becomes "D29000~D29999/ X0.0~X63.15/
            // Y0.0~Y63.15". A series matching neither leaves both strings null.
            if (prodseries.Contains("DVP"))
            {
                this.GeneralRackRange_MainGroup = $"{DVP_REG_D_RANGE_MAINGROUP}/ {DVP_REG_X_RANGE}/ {DVP_REG_Y_RANGE}";
              
            }
            else if (prodseries.Contains("AS"))
            {
                this.GeneralRackRange_MainGroup = $"{AS_REG_D_RANGE_MAINGROUP}/ {AS_REG_X_RANGE}/ {AS_REG_Y_RANGE}";
                this.GeneralRackRange_RemoteGroup = $"{AS_REG_D_RANGE_REMOTEGROUP}/ {AS_REG_X_RANGE}/ {AS_REG_Y_RANGE}";
            }
        }//210210_HW_B_BUG#27011 End For IOU002范围编辑

        // Methods
        public ModuleSettingBaseTableViewModel(CommonHWinfo hwInfo, ModuleSettingManager moduleManager)
        {
            //Initializer-PopUp menu right click command
            this.OnRightClick = DelegateCommandFactory.Create<object>(ModuleRightClick);
            this.OnRowDoubleClick = DelegateCommandFactory.Create<object>(RowDoubleClickCmd);
            // ModuleManager must be assigned before the last line, which reads the main rack
            // through it.
            this.ModuleManager = moduleManager;

            // Keeps the panel from being disposed when it is closed.
            this.IsEnableDisposeWhenClosed = false;
            this.IsRegisterSettingChecked = false;
            InitialGeneralRackRange(hwInfo.Ddf.Product.ProdSeries);//210210_HW_B_BUG#27011 For IOU002范围编辑   
            this.SelectedDeviceModel = ((VirtualRackBase)this.ModuleManager.VirtualRackList.MainRack).MainDeviceModule.SelectedDeviceModel;
        }

        public bool FWVersionChanging(ControllerModule module, string newVersion)
        {
            // Because of short-circuit evaluation, the prompt appears only for a non-null module
            // whose version differs and whose type is not CleanSlot, DummyModule or VC_VM32_TG. It
            // returns true only after the user answers Yes and the new version has been applied.
            if (module != null && module.DDFversion != newVersion && module.ModuleType != HWProductFunction.CleanSlot && module.ModuleType!= HWProductFunction.DummyModule && module.ModuleType != HWProductFunction.VC_VM32_TG && 
                MessageBoxService.Show(module.ExtensionNo + " " + Language.HWC_MSG_TBL_CONFIRM_FIRMWARE_CHANGED + " (" + newVersion + ")", Language.HWC_TBL_FIRMWARE_CHANGED, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                module.Method_EventChangeFirmwareVersion(newVersion);
                return true;
            }
            return false;
        }

        public bool FWVersionChanging(FunctionCardBase functionCard, string newVersion)
        {
            // Same flow as the module overload, but with no module-type filter and no extension
            // number in the prompt text.
            if (functionCard != null && functionCard.DDFversion != newVersion && MessageBoxService.Show(Language.HWC_MSG_TBL_CONFIRM_FIRMWARE_CHANGED + " (" + newVersion + ")", Language.HWC_TBL_FIRMWARE_CHANGED, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                functionCard.ChangeDdfVersion(newVersion);
                return true;
            }
            return false;
        }


        public void ModuleRightClick(object buttonTag)
        {
            TreeListView moduleGridCtrl = buttonTag as TreeListView;
            // With no grid or no selection, no menu is built and any menu attached earlier stays
            // in place.
            if (moduleGridCtrl?.SelectedRows == null || moduleGridCtrl?.SelectedRows.Count == 0)
            {
                return;
            }
            // The rack comes from the grid's own data context and its SelectedRack, while the
            // popup model gets this instance's ModuleManager.
            IVirtualRack virtualRack = (moduleGridCtrl?.DataContext as ModuleSettingBaseTableViewModel).ModuleManager.VirtualRackList.SelectedRack;
            // Only the first selected row is used; a row that is not a ControllerModule gives
            // null.
            ControllerModule controllerModule = moduleGridCtrl?.SelectedRows[0] as ControllerModule;
            PopUpMenuStyleVM popMunuVM = new PopUpMenuStyleVM(virtualRack, controllerModule, this.ModuleManager);
            //Construct the DevExpress PopupMenu
            PopupMenu devExpressMenu = new PopupMenu();
            IEnumerable<BarItem> barItems = popMunuVM.GetContextMenuBarItems();
            foreach (BarItem item in barItems)
            {
                devExpressMenu.Items.Add(item);
            }
            // Each right click attaches a newly built menu to the grid, replacing the previous
            // one.
            BarManager.SetDXContextMenu(moduleGridCtrl, devExpressMenu);
        }

        public void RowDoubleClickCmd(object buttonTag)
        {
            // Only the first selected row is opened; a non-ControllerModule row is passed on as
            // null.
            IList selected = (buttonTag as TreeListView).SelectedRows;
            if (selected.Count > 0)
            {
                this.ModuleManager.OpenIOMappingTable(selected[0] as ControllerModule);
            }
        }

        protected override void OnDispose()
        {
            // The close runs before the flag is set, so a reentrant dispose during Close would run
            // the close again; base cleanup runs last.
            if (this._isDisposed)
                return;
            this.Close();
            this._isDisposed = true;
            base.OnDispose();
        }
    }
}
