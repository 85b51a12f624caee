/*
 * Runs a dialog that lists hardware products so the user can add a module to a rack or replace one
 * already there. The constructor picks a filtered product list from the selected rack's type and
 * the selected module's dummy type or setup position, loads it as tree nodes, and registers the
 * double-click handler the product list will call. Selecting an item enables OK only when it has
 * both product codes. OK and double-click go through AddorReplaceModule, which builds the module
 * from its codes, confirms a replacement, and writes it into one slot or, with replace-all, into
 * every matching slot that CheckIsReplaceAllowed permits.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Base;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    public class ModListToolBoxViewModel : ToolBoxUseTreeStruct, ICloseable
    {
        /// <summary>
        /// Raised by OnRequestClose so the hosting window can close; nothing is raised if no
        /// handler is attached.
        /// </summary>
        public event EventHandler<EventArgs> RequestClose;
        private ICommand onOKCommand = null;
        private ICommand onCancelCommand = null;
        private ICommand onEscapeKeyCommand = null;

        private bool _isEnableOKButton = false;

        /// <summary>
        /// Rack captured from the manager's selection at construction; every add and single
        /// replacement targets this rack even if the selection changes later.
        /// </summary>
        private IVirtualRack SelectRack = null;
        /// <summary>
        /// Module the dialog was opened on. Its ModuleName is the match key for replace-all, and
        /// its index in SelectRack is the slot for a single replacement.
        /// </summary>
        private IControllerModuleBase moduleToBeReplaced = null;
        private IModuleSettingManager moduleSettingManager = null;

        /// <summary>
        /// Chooses between replace and add in AddorReplaceModule. It also widens the list filters
        /// in GetToolboxItems, so it must be set before that method runs.
        /// </summary>
        private bool isModuleReplaced = false;

        private bool isReplaceAllChecked = false;

        public ICommand OKCommand
        {
            get
            {
                // The command is created on first read and cached in the backing field. A value
                // assigned through the setter replaces it.
                return this.onOKCommand ?? (this.onOKCommand = DelegateCommandFactory.Create<object>(new Action<object>(this.OnOKBtnClick), true));
            }
            set { this.onOKCommand = value; }
        }

        public ICommand CancelCommand
        {
            get
            {
                return this.onCancelCommand ?? (this.onCancelCommand = DelegateCommandFactory.Create<object>(new Action<object>(this.OnCancelBtnClick), true));
            }
            set { this.onCancelCommand = value; }
        }

        public ICommand OnEscapeKeyCommand
        {
            get
            {
                return this.onEscapeKeyCommand ?? (this.onEscapeKeyCommand = DelegateCommandFactory.Create<object>(new Action<object>(this.OnEscapeKeyClick), true));
            }
            set { this.onEscapeKeyCommand = value; }
        }

        /// <summary>
        /// Plain field wrapper with no change notification; AddorReplaceModule reads it only when a
        /// replacement is confirmed.
        /// </summary>
        public bool IsReplaceAllChecked
        {
            get { return isReplaceAllChecked; }
            set { isReplaceAllChecked = value; }
        }

        public bool IsModuleReplaced
        {
            get { return isModuleReplaced; }
            set { isModuleReplaced = value; }
        }

        private HWMsg HWMsg = new HWMsg();

        protected ToolBoxView toolBoxView = null;
        /// <summary>
        /// Builds the toolbox view and its view model on first access and returns the same instance
        /// afterwards.
        /// </summary>
        public FrameworkElement ToolBoxView
        {
            get
            {
                if (toolBoxView == null)
                {
                    var toolBoxVM = new ToolBoxViewModel(new ToolBoxManager());
                    toolBoxView = new ToolBoxView(toolBoxVM)
                    {
                        IsToolboxPreviewVisible = true,
                        IsWebBrowserVisible = true
                    };
                }
                return toolBoxView;
            }
        }

        public bool IsEnableOKButton
        {
            get { return this._isEnableOKButton; }
            // Set raises PropertyChanged so the bound OK button updates its enabled state.
            set { base.Set(ref _isEnableOKButton, value, "IsEnableOKButton"); }
        }

        public ModListToolBoxViewModel(string key, IModuleSettingManager moduleManager, IControllerModuleBase selectModule, bool toBeReplaced) : base(key)
        {
            this.moduleSettingManager = moduleManager;
            // Assigned before GetToolboxItems is called below, because several of that method's
            // branches depend on this flag.
            this.IsModuleReplaced = toBeReplaced;
            SelectRack = moduleManager.VirtualRackList.SelectedRack;
            this.moduleToBeReplaced = selectModule;

            // The main rack is cast to VirtualRackBase to reach its main device module. That
            // module's description-file code chooses which device's product list is loaded.
            this.AddNodes(this.GetToolboxItems(((VirtualRackBase)moduleManager.VirtualRackList.MainRack).MainDeviceModule, this.SelectRack, selectModule));
            // Subscribed only after the nodes are added, so that initial population cannot change
            // the OK button state.
            this.PropertyChanged += ModListToolBoxViewModel_PropertyChanged;//掛上事件
        }

        /// <summary>
        /// Keeps the OK button in step with the selection. A null selection disables it. A
        /// ProdListToolBoxItem enables it only when both ProductClassCode and ProductCode are
        /// non-empty. Any other item type leaves the button state unchanged.
        /// </summary>
        private void ModListToolBoxViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedItem")
            {
                if (this.SelectedItem == null)
                {
                    this.IsEnableOKButton = false;
                    return;
                }
                else
                {
                    //検查是否符合Add Module(Product List Toolbox)的定義
                    if (this.SelectedItem is ProdListToolBoxItem info)
                    {
                        if (string.IsNullOrEmpty(info.ProductClassCode) || string.IsNullOrEmpty(info.ProductCode))
                        {
                            this.IsEnableOKButton = false;
                        }
                        else
                        {
                            this.IsEnableOKButton = true;
                        }
                    }
                }

            }
        }

        private void OnEscapeKeyClick(object obj)
        {
            OnRequestClose();
        }

        /// <summary>
        /// Uses the selected product's setup position to choose between a leftmost add and a normal
        /// add, then always requests close. With no selection, or a selection that is not a product
        /// item, it only closes.
        /// </summary>
        private void OnOKBtnClick(object obj)
        {
            if (this.SelectedItem != null)
            {
                if (this.SelectedItem is ProdListToolBoxItem info)
                {
                    // Only SetupPosition.Left gives true. Every other position, NoSetup included,
                    // goes to the normal add path.
                    bool isLeft = (info.SetupPosition == SetupPosition.Left) ? true : false;
                    AddorReplaceModule(info.ProductClassCode, info.ProductCode, info.LastestVersion, isLeft);
                }
            }

            OnRequestClose();
        }

        private void OnCancelBtnClick(object obj)
        {
            OnRequestClose();
        }

        /// <summary>
        /// Unsubscribes the selection handler first, so selection changes while the dialog closes
        /// no longer toggle the OK button.
        /// </summary>
        private void OnRequestClose()
        {
            this.PropertyChanged -= ModListToolBoxViewModel_PropertyChanged;

            if (this.RequestClose != null)
            {
                this.RequestClose((object)this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Registered in GetToolboxItems for the CPU, normal add and expansion-rack lists; passes
        /// the double-clicked product with isLeft left false.
        /// </summary>
        private void DoubleClickEvent(object sender, ProductListEventArgs e)
        {
            AddorReplaceModule(e.ProdListData.ProductClassCode, e.ProdListData.ProductCode, e.ProdListData.LastestVersion);
        }

        /// <summary>
        /// Registered only for the main rack's leftmost-add list, so double-clicks there add at the
        /// leftmost position.
        /// </summary>
        private void LeftmostModuleDoubleClickEvent(object sender, ProductListEventArgs e)
        {
            AddorReplaceModule(e.ProdListData.ProductClassCode, e.ProdListData.ProductCode, e.ProdListData.LastestVersion,true);
        }

        /// <summary>
        /// Shows the loading icon during the work, and every exit path turns it off again,
        /// including the failure and No-answer returns and the catch. For a replacement, close is
        /// requested before the module is built, so the dialog can go away before the confirmation
        /// box appears.
        /// </summary>
        private void AddorReplaceModule(string productClassCode, string productCode, string version, bool isLeft = false)
        {
            if (this.IsModuleReplaced)
            {
                OnRequestClose();
            }

            moduleSettingManager.PopLoadingIcon = true;

            try
            {
                // Builds the new module from its class code, product code and version. A null
                // result is logged, and nothing changes in any rack.
                var handler = AddModuleManager.CreateModuleByDDFinfo(productClassCode, productCode, version);
                if (handler == null)
                {
                    HWMsg.WriteToLog("Fail to add/replace module, productClassCode = " + productClassCode + "productCode =" + productCode + "version = " + version, null);
                    moduleSettingManager.PopLoadingIcon = false;
                    return;
                }

                if (this.IsModuleReplaced)
                {
                    // Asks the user to confirm the replacement. Answering No leaves every rack
                    // unchanged.
                    if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": "
                        + Environment.NewLine + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_REPLACE_MODULE"),
                        UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"),
                        "", MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.Standard) == MessageBoxResult.No)
                    {
                        moduleSettingManager.PopLoadingIcon = false;
                        return;
                    }
                    if (this.IsReplaceAllChecked)
                    {
                        // Replace-all goes through every rack, not only SelectRack, and matches
                        // modules by ModuleName equal to the module the dialog was opened on.
                        foreach (var rack in moduleSettingManager.VirtualRackList.RackList)
                        {
                            var moduleQuery = rack.ModuleLists.Where(x => { return x.ModuleName == moduleToBeReplaced.ModuleName; });
                            // Slot indexes are collected first, so the lazy Where query has been
                            // enumerated completely before any slot is replaced.
                            var replaceIndex = new List<int>();
                            foreach (var item in moduleQuery)
                            {
                                replaceIndex.Add(rack.ModuleLists.IndexOf(item));
                            }

                            foreach (var index in replaceIndex)
                            {
                                // A new module instance is built for each slot, so no two slots
                                // share the same object. The one built earlier serves only as the
                                // null check.
                                handler = AddModuleManager.CreateModuleByDDFinfo(productClassCode, productCode, version);
                                if (CheckIsReplaceAllowed(rack, handler, index))
                                {
                                    rack.ReplaceModuleBySlotIndex(handler, index);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Single replacement writes into the same slot the selected module
                        // occupies in SelectRack.
                        int index = this.SelectRack.ModuleLists.IndexOf(moduleToBeReplaced);
                        this.SelectRack.ReplaceModuleBySlotIndex(handler, index);
                    }
                }
                else
                {
                    // An add uses the rack's leftmost add icon when isLeft is true and the normal
                    // add icon otherwise.
                    if (isLeft)
                    {
                        SelectRack.AddModuleOnLeftmostAddModuleIcon(handler);
                    }
                    else if (!isLeft)
                    {
                        SelectRack.AddModuleOnAddModuleIcon(handler);
                    }
                    else
                    {
                        HWMsg.WriteToLog("Fail to add/replace module, productClassCode = " + productClassCode + "productCode =" + productCode + "version = " + version, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is only logged. Control then reaches the loading-icon reset below,
                // and the racks keep whatever changes were made before the failure.
                HWMsg.WriteToLog("Fail to add/replace module, productClassCode = " + productClassCode + "productCode =" + productCode + "version = " + version, ex);
            }

            moduleSettingManager.PopLoadingIcon = false;
        }

        /// <summary>
        /// Returns false for four combinations. On an expansion rack: the replaced module is SCM,
        /// the module at slotIndex is SCM, or the replaced module is DIO. On the main rack: the
        /// replaced module is SCM, the module at slotIndex is not, and the rack already holds exactly
        /// four SCM modules. Any other combination returns true.
        /// </summary>
        private bool CheckIsReplaceAllowed(IVirtualRack rack, IControllerModuleBase replacedModule, int slotIndex)
        {
            bool isAllow = true;
            IControllerModuleBase nextModule = rack.ModuleLists.ElementAt(slotIndex);
            // Counts the SCM modules already in this rack, before the replacement, for the
            // main-rack limit check below.
            int count = rack.ModuleLists.Where(x => x.ModuleType == HWProductFunction.SCM).Count();
            if (rack.RackType == EnumRackType.EXTEN_BACKPLANE && replacedModule.ModuleType == HWProductFunction.SCM)
            {
                isAllow = false;
            }
            else if (rack.RackType == EnumRackType.EXTEN_BACKPLANE && nextModule.ModuleType == HWProductFunction.SCM)
            {
                isAllow = false;
            }
            else if (rack.RackType == EnumRackType.VIRTUAL_MAIN && replacedModule.ModuleType == HWProductFunction.SCM && nextModule.ModuleType != HWProductFunction.SCM && count == 4)
            {
                isAllow = false;
            }
            else if (rack.RackType == EnumRackType.EXTEN_BACKPLANE && replacedModule.ModuleType == HWProductFunction.DIO)
            {
                isAllow = false;
            }

            return isAllow;
        }

        /// <summary>
        /// Chooses the product list from the rack type and the selected module. It loads the main
        /// device's description, filters its products, and registers the matching double-click
        /// handler. When no branch applies it reports to the error list and returns null, and a
        /// rack type other than main or expansion also returns null.
        /// </summary>
        public IEnumerable<IToolBoxItem> GetToolboxItems(IControllerModuleBase mainDeviceModule, IVirtualRack selectRack, IControllerModuleBase selectModule)
        {
            DUMMY_MODULE_TYPE dummyType = selectModule.DummyType;
            IEnumerable<IToolBoxItem> items = null;

            // Main Rack
            if (selectRack.RackType == EnumRackType.VIRTUAL_MAIN)
            {
                // A CPU placeholder or an existing CPU module gets a list restricted to the CPU
                // function.
                if (dummyType == DUMMY_MODULE_TYPE.Cpu || selectModule.ModuleType == HWProductFunction.CPU)
                {
                    List<HWProductFunction> filterList = new List<HWProductFunction>();

                    filterList.Add(HWProductFunction.CPU);

                    DeviceModel mainDevice;
                    Product.DescriptionFile.DdfManager.TryGetDevice(mainDeviceModule.DDF.QIPCode, out mainDevice);

                    // Get hardware items of product list.
                    List<ProdListToolBoxItem> moduleItems = ProductListManager.GetSpecifiedFunctionDevices(mainDevice, filterList, ProductNodeType.IndependentNode, SetupPosition.NoSetup);
                    ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
                    items = moduleItems;
                }
                else if (dummyType == DUMMY_MODULE_TYPE.ADD_MODULE_ICON || selectModule.SetupPosition == SetupPosition.NoSetup && this.isModuleReplaced)
                {
                    Dictionary<HWProductFunction, List<string>> removeNodes = new Dictionary<HWProductFunction, List<string>>()
                    {
                        { HWProductFunction.CPU, null },
                        { HWProductFunction.Controller, null }
                    };

                    DeviceModel mainDevice;
                    Product.DescriptionFile.DdfManager.TryGetDevice(mainDeviceModule.DDF.QIPCode, out mainDevice);
                    // Get hardware items of product list.
                    List<ProdListToolBoxItem> moduleItems = ProductListManager.GetAllNodesRemoveItem(mainDevice, removeNodes, ProductNodeType.IndependentNode, SetupPosition.NoSetup);
                    ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
                    items = moduleItems;
                }
                else if (dummyType == DUMMY_MODULE_TYPE.Leftmost_Add_Module || selectModule.SetupPosition == SetupPosition.Left && this.isModuleReplaced)
                {
                    Dictionary<HWProductFunction, List<string>> removeNodes = new Dictionary<HWProductFunction, List<string>>()
                    {
                        { HWProductFunction.CPU, null },
                        { HWProductFunction.Controller, null }
                    };

                    DeviceModel mainDevice;
                    Product.DescriptionFile.DdfManager.TryGetDevice(mainDeviceModule.DDF.QIPCode, out mainDevice);
                    // Get hardware items of product list.
                    List<ProdListToolBoxItem> moduleItems = ProductListManager.GetAllNodesRemoveItem(mainDevice, removeNodes, ProductNodeType.IndependentNode, SetupPosition.Left);
                    ProductListManager.SetDoubleClickEventForHW(LeftmostModuleDoubleClickEvent);
                    items = moduleItems;
                }
                else
                {
                    this.HWMsg.MessageToErrorList(ErrorListItemType.Error, "Fail to init the product list", UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                        this.moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }
            }

            // Expansion Rack
            else if (selectRack.RackType == EnumRackType.EXTEN_BACKPLANE)
            {
                // On an expansion rack every replacement takes this branch whatever the module's
                // position. Only adds from the add-module placeholder also get a list here.
                if (dummyType == DUMMY_MODULE_TYPE.ADD_MODULE_ICON || this.isModuleReplaced)
                {
                    Dictionary<HWProductFunction, List<string>> removeNodes = new Dictionary<HWProductFunction, List<string>>()
                    {
                        { HWProductFunction.CPU, null },
                        { HWProductFunction.Controller, null }
                    };

                    // EtherCAT racks give SCM a null entry, as CPU and Controller have. Other
                    // fieldbus types give SCM a list of two product names.
                    if (selectRack.FieldBusType == FieldbusType.EtherCAT)
                    {
                        removeNodes.Add(HWProductFunction.SCM, null);
                    }
                    else
                    {
                        var nodeRemoveList = new List<string>() { "AS00SCM-A", "AS01DNET-A" };
                        removeNodes.Add(HWProductFunction.SCM, nodeRemoveList);
                    }

                    // DIO is added to the removal map on every expansion-rack list, matching
                    // CheckIsReplaceAllowed, which refuses a DIO module on an expansion rack.
                    removeNodes.Add(HWProductFunction.DIO, null);

                    DeviceModel mainDevice;
                    Product.DescriptionFile.DdfManager.TryGetDevice(mainDeviceModule.DDF.QIPCode, out mainDevice);
                    // Get hardware items of product list.
                    List<ProdListToolBoxItem> moduleItems = ProductListManager.GetAllNodesRemoveItem(mainDevice, removeNodes, ProductNodeType.IndependentNode, SetupPosition.NoSetup);
                    ProductListManager.SetDoubleClickEventForHW(DoubleClickEvent);
                    items = moduleItems;
                }
                else
                {
                    this.HWMsg.MessageToErrorList(ErrorListItemType.Error, "Fail to init the product list", UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                        this.moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }
            }

            return items;
        }
    }
}
