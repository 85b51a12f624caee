/*
 * Builds the right-click context menu and the toolbar entries for one controller module in a
 * virtual rack, as DevExpress bar items. The constructor stores the rack, the module and the
 * setting manager. GetContextMenuBarItems or GetToolBarItems then clears one shared list and
 * refills it by calling Add/Create helpers, each deciding from Visibility, the rack type, the
 * module type and the module name whether its entry belongs. Cut, copy, paste, delete and device
 * change bind lazily created ICommands whose Execute and CanExecute forward to the manager. The
 * other entries attach ItemClick handlers that open dialogs or ask the manager to launch an
 * external tool. When the manager's FLAG_StopEdit is set, most entries are still added but
 * disabled.
 */
using System;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Base;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Localization.Resources;
using System.Windows.Media.Imaging;
using DevExpress.Xpf.Bars;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    /// <summary>
    /// Module RightButton Menu View Model
    /// </summary>
    public class PopUpMenuStyleVM
    {
        /// <summary>
        /// Compared for equality against the module's ProdType in CreateRTUSoftwareSubMenu.
        /// </summary>
        private const string ProductType_DVP_SX3 = "DVP-SX3";
        private const string ProductType_DVP_SV3 = "DVP-SV3";
        /// <summary>
        /// Used as a substring test, against module names in CreateWeightSoftwareSubMenu and
        /// against ProdSeries in AddBarButtonItemExtensionModuleMonitor.
        /// </summary>
        private const string ProductSeries_DVP = "DVP";

        #region --Menu Visibility Type (Visibility:Basic -> Basic Menu, Which can execute Cut, Copy, Paste, Delete)
        /// <summary>
        /// Read each time a Get method builds the list, so it must be set before that call. Basic
        /// gives a context menu with only function card, replace and the four clipboard entries,
        /// and an empty toolbar.
        /// </summary>
        public MenuVisibility Visibility { get; set; } = MenuVisibility.Full;

        #endregion

        /// <summary>
        /// Only stores references. Most later helpers dereference the rack, the module and the
        /// manager without their own checks, so these are expected to be non-null once a menu is
        /// built.
        /// </summary>
        public PopUpMenuStyleVM(IVirtualRack selRack, ControllerModule module, IModuleSettingManager moduleManager)
        {
            selectedRack = selRack;
            moduleToBeEdited = module;
            moduleSettingManager = moduleManager;
        }

        #region ----Cut Command ----

        private ICommand onCutCommand;

        public ICommand OnCutCommand
        {
            get
            {
                // Created on the first read and cached in the field, so every menu rebuild binds
                // the same command instance. The other four command properties follow the same
                // pattern.
                return this.onCutCommand ??
                       (this.onCutCommand =
                           DelegateCommandFactory.Create<object>
                               (this.OnCutExecute, this.CanCutExecute));
            }

        }

        #endregion

        #region ----Copy Command ----

        private ICommand onCopyCommand;

        /// <summary>
        /// Copy forwards to ModuleEdit.execuCopyModule; its availability comes from
        /// ModuleEdit.CanExecuteCopy.
        /// </summary>
        public ICommand OnCopyCommand
        {
            get
            {
                return this.onCopyCommand ??
                       (this.onCopyCommand =
                           DelegateCommandFactory.Create<object>
                               (this.OnCopyExecute, this.CanCopyExecute));
            }
        }

        #endregion

        #region ----Paste Command ----

        private ICommand onPasteCommand;


        /// <summary>
        /// Paste forwards to ModuleEdit.execuPasteModule with the selected module as the target.
        /// </summary>
        public ICommand OnPasteCommand
        {
            get
            {
                return this.onPasteCommand ??
                       (this.onPasteCommand =
                           DelegateCommandFactory.Create<object>
                               (this.OnPasteExecute, this.CanPasteExecute));
            }
        }
        #endregion

        #region ----Delete Command ----

        private ICommand onDeleteCommand;

        /// <summary>
        /// Delete forwards to ModuleEdit.execuDeleteModule; CanDeleteExecute passes only the
        /// module, not the rack.
        /// </summary>
        public ICommand OnDeleteCommand
        {
            get
            {
                return this.onDeleteCommand ??
                       (this.onDeleteCommand =
                           DelegateCommandFactory.Create<object>
                               (this.OnDeleteExecute, this.CanDeleteExecute));
            }
        }

        #endregion

        private ICommand onUpdateDeviceCommand;

        /// <summary>
        /// Backs the change-device entry, which AddBarButtonItemChangeDevice adds only for CPU
        /// modules on a VIRTUAL_MAIN rack.
        /// </summary>
        public ICommand OnUpdateDeviceCommand
        {
            get
            {
                return this.onUpdateDeviceCommand ??
                       (this.onUpdateDeviceCommand =
                           DelegateCommandFactory.Create<object>
                               (this.OnUpdateDeviceExecute, this.CanUpdateDeviceExecute));
            }
        }

        /// <summary>
        /// The module whose menu is built; every menu rule and every click handler reads it.
        /// </summary>
        private ControllerModule moduleToBeEdited;
        private readonly IModuleSettingManager moduleSettingManager;
        private IVirtualRack selectedRack;
        /// <summary>
        /// One list reused by both Get methods: each call clears it and returns the same instance,
        /// so a result kept from an earlier call is emptied and refilled by the next build.
        /// </summary>
        private readonly List<BarItem> _barItemList = new List<BarItem>();

        #region ----Execute----

        /// <summary>
        /// Checked again at execution time, so a null or dummy module is never cut even if
        /// CanCutExecute returned true.
        /// </summary>
        private void OnCutExecute(object obj)
        {
            if (this.moduleToBeEdited != null && !this.moduleToBeEdited.IsDummyModule)
            {
                this.moduleSettingManager.ModuleEdit.execuCutModule(moduleToBeEdited, selectedRack);
            }
        }

        /// <summary>
        /// Copy is gated on the module having a DDF, unlike cut and delete, which are gated on
        /// IsDummyModule.
        /// </summary>
        private void OnCopyExecute(object obj)
        {
            if (this.moduleToBeEdited != null && this.moduleToBeEdited.DDF != null)
            {
                this.moduleSettingManager.ModuleEdit.execuCopyModule(moduleToBeEdited, selectedRack);
            }
        }

        private void OnPasteExecute(object obj)
        {
            var index = this.selectedRack.ModuleLists.IndexOf(moduleToBeEdited);
            var cpuIndex = this.selectedRack.RetIndexOfCPUModule();
            // A CPU module is never used as the paste target, whatever CanPasteExecute returned.
            if (moduleToBeEdited != null && moduleToBeEdited.ModuleType != HWProductFunction.CPU)
            {
                this.moduleSettingManager.ModuleEdit.execuPasteModule(moduleToBeEdited, selectedRack);
            }
        }

        private void OnDeleteExecute(object obj)
        {
            if (this.moduleToBeEdited != null && !this.moduleToBeEdited.IsDummyModule)
            {
                this.moduleSettingManager.ModuleEdit.execuDeleteModule(moduleToBeEdited, selectedRack);
            }
        }

        private void OnUpdateDeviceExecute(object obj)
        {
            // Only the manager is null-checked here; Event_ChangeDeviceType itself is invoked
            // directly.
            this.moduleSettingManager?.Event_ChangeDeviceType.Invoke();
        }

        private bool CanCopyExecute(object arg)
        {
            // The availability rules live in ModuleEdit; these predicates only forward the module
            // and the rack.
            return this.moduleSettingManager.ModuleEdit.CanExecuteCopy(moduleToBeEdited, selectedRack);
        }

        private bool CanDeleteExecute(object arg)
        {
            return this.moduleSettingManager.ModuleEdit.CanExecuteDelete(moduleToBeEdited);
        }


        private bool CanPasteExecute(object arg)
        {
            return this.moduleSettingManager.ModuleEdit.CanExecutePaste(moduleToBeEdited, selectedRack);
        }

        private bool CanCutExecute(object arg)
        {
            return this.moduleSettingManager.ModuleEdit.CanExecuteCut(moduleToBeEdited, selectedRack);
        }

        private bool CanUpdateDeviceExecute(object arg)
        {
            // Unlike the clipboard predicates, this ignores the module and asks the manager alone.
            return this.moduleSettingManager.IsAllowToChangeDeviceType();
        }
        #endregion

        /// <summary>
        /// With no module the list comes back empty. Basic adds nothing. Full, and any value
        /// outside the enum (for example a cast 0), falls to the default branch and adds only the
        /// AS-FFTP01 entry, which itself appears only when the module carries such a card.
        /// </summary>
        public IEnumerable<BarItem> GetToolBarItems()
        {
            _barItemList.Clear();

            if (this.moduleToBeEdited == null)
            {
                return _barItemList;
            }

            switch (this.Visibility)
            {
                case MenuVisibility.Basic:
                    break;
                case MenuVisibility.Full:
                default:
                    this.AddBarButtonItemAsFFTP01ParameterEditor();
                    break;
            }

            return _barItemList;
        }

        /// <summary>
        /// Same early return on a null module as the toolbar. Entries are added in display order,
        /// so moving a call changes where the item appears in the menu.
        /// </summary>
        public IEnumerable<BarItem> GetContextMenuBarItems()
        {
            _barItemList.Clear();

            if (this.moduleToBeEdited == null)
            {
                return _barItemList;
            }

            // EMPTY 的模組不會有右鍵功能的 clipboard 
            if (this.moduleToBeEdited.ModuleType == HWProductFunction.Empty)
            {
                return _barItemList;
            }

            switch (this.Visibility)
            {
                // Basic keeps the function card, replace and clipboard entries, with one separator
                // between the two groups.
                case MenuVisibility.Basic:
                        BarItemSeparator barItemSeparator2 = new BarItemSeparator();
                        this.AddBarButtonItemSetFuncCard();
                        this.AddBarButtonItemReplace();
                        this._barItemList.Add(barItemSeparator2);
                        this.AddBarButtonItemCut();
                        this.AddBarButtonItemCopy();
                        this.AddBarButtonItemPaste();
                        this.AddBarButtonItemDelete();
                        break;
                // Full, like the toolbar, also takes any undefined Visibility value.
                case MenuVisibility.Full:
                default:
                        BarItemSeparator barItemSeparator = new BarItemSeparator();

                        // Adds an IO scan entry only for a Communication module on an EtherNetIP
                        // rack; it returns without adding anything otherwise.
                        this.AddBarButtonItemEipRTU();
                        //開啟通訊模組相關子項功能
                        BarSubItem barSubItem = this.CreateCommunicationSoftwareSubMenu();
                        // Each sub-menu creator returns null when the rack or module does not
                        // qualify or no tool matched, so only sub-menus with at least one entry
                        // are added.
                        if (barSubItem != null)
                        {
                            this._barItemList.Add(barSubItem);
                        }

                        //開啟溫度模組相關子項功能
                        BarSubItem tempBarSubItem = this.CreateTemperatureSoftwareSubMenu();
                        if (tempBarSubItem != null)
                        {
                            this._barItemList.Add(tempBarSubItem);
                        }

                        //開啟秤重模組相關子項功能
                        BarSubItem weightBarSubItem = this.CreateWeightSoftwareSubMenu();
                        if (weightBarSubItem != null)
                        {
                            this._barItemList.Add(weightBarSubItem);
                        }

                        // Always added, but its enabled state depends on extension-card support
                        // and the rack type.
                        this.AddBarButtonItemSetFuncCard();

                    // AS04SIL-A 右鍵顯示 IO-Link
                    this.AddBarButtonItemIOLink();

                        // Adds either the LC wizard entry or the parameter editor entry, and in
                        // the second case also the AS-FFTP01 entry right after it.
                        this.AddBarButtonItemParameterEditor();
                        this.AddBarButtonItemReplace();

                        this._barItemList.Add(barItemSeparator);

                        this.AddBarButtonItemCut();
                        this.AddBarButtonItemCopy();
                        this.AddBarButtonItemPaste();
                        this.AddBarButtonItemDelete();


                        this._barItemList.Add(barItemSeparator);
                        // Adds nothing unless the module is a CPU on a VIRTUAL_MAIN rack, so for
                        // other modules the menu ends with the separator.
                        this.AddBarButtonItemChangeDevice();
                        break;
                
            }

            return _barItemList;
        }



        #region ----Create ToolBar Item----
        /// <summary>
        /// Overload for click-handler entries: the glyph is looked up from the action type, and the
        /// handler is attached to a new item, so rebuilding the menu never subscribes the same item
        /// twice.
        /// </summary>
        private BarButtonItem CreateBarButtonItem(string content,
            ItemClickEventHandler itemClickEventHandler, BarButtonActionType barButtonActionType)
        {
            BarButtonItem barButtonItem = new BarButtonItem();

            barButtonItem.BarItemDisplayMode = BarItemDisplayMode.ContentAndGlyph;
            barButtonItem.Content = content;

            barButtonItem.Glyph = GetImageSource(barButtonActionType);

            barButtonItem.ItemClick += itemClickEventHandler;

            return barButtonItem;
        }

        /// <summary>
        /// Overload for command entries: the glyph is taken as given and may be null. IsEnabled and
        /// KeyGesture are left to the caller, which sets them after adding the item.
        /// </summary>
        private BarButtonItem CreateBarButtonItem(string content,
            ICommand command, ImageSource imageSource = null)
        {
            BarButtonItem barButtonItem = new BarButtonItem();

            barButtonItem.BarItemDisplayMode = BarItemDisplayMode.ContentAndGlyph;
            barButtonItem.Content = content;

            barButtonItem.Command = command;
            barButtonItem.Glyph = imageSource;

            return barButtonItem;
        }

        /// <summary>
        /// Maps an action type to an icon in the PelreLin.DranoVel.PI resource assembly through a
        /// WPF pack URI, creating a new BitmapImage on each call. Several types share one icon: all
        /// three parameter-setting types use the same image, and all nine external-tool types use
        /// the same image.
        /// </summary>
        private ImageSource GetImageSource(BarButtonActionType barButtonActionType)
        {
            switch (barButtonActionType)
            {
                case BarButtonActionType.Replace_Module:

                    return new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_ReplaceModule.ico"));
                case BarButtonActionType.IO_SCAN:

                    return new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/ToolBar/HWC_IOScan.ico"));
                case BarButtonActionType.Set_Function_Card:

                    return new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_CommunicationCard.ico"));
                case BarButtonActionType.Open_LC_Wizard:
                case BarButtonActionType.Open_Parameter_Setting:
                case BarButtonActionType.Open_AsFFTP01_Parameter_Setting:

                    return new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_OpenParameterSetting.ico"));
                case BarButtonActionType.Open_ExtSoft_CANopenBuilder:
                case BarButtonActionType.Open_ExtSoft_DciSoft:
                case BarButtonActionType.Open_ExtSoft_DeviceNetBuilder:
                case BarButtonActionType.Open_ExtSoft_LcSoft:
                case BarButtonActionType.Open_ExtSoft_ScmSoft:
                case BarButtonActionType.Open_ExtSoft_NTCWizard:
                case BarButtonActionType.Open_ExtSoft_TUConfig:
                case BarButtonActionType.Open_ExtSoft_TemperatureMonitorWizard:
                case BarButtonActionType.Open_ExtSoft_ExtensionModuleMonitor:

                    return new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_Scm_Tool.ico"));

                // Every declared BarButtonActionType has a case, so null is returned only for a
                // value outside the enum, which gives an item without a glyph.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Selects only the glyph; what a click does comes from the handler passed alongside it to
        /// CreateBarButtonItem.
        /// </summary>
        public enum BarButtonActionType
        {
            Replace_Module,
            IO_SCAN,
            Set_Function_Card,

            Open_LC_Wizard,
            Open_Parameter_Setting,
            Open_AsFFTP01_Parameter_Setting,

            Open_ExtSoft_CANopenBuilder,
            Open_ExtSoft_DciSoft,
            Open_ExtSoft_DeviceNetBuilder,
            Open_ExtSoft_LcSoft,
            Open_ExtSoft_ScmSoft,
            Open_ExtSoft_NTCWizard,
            Open_ExtSoft_TUConfig,
            Open_ExtSoft_TemperatureMonitorWizard,
            Open_ExtSoft_ExtensionModuleMonitor
        }

        /// <summary>
        /// Starts at 1, so the default value 0 is undefined and both Get methods treat it as Full.
        /// </summary>
        public enum MenuVisibility
        {
            Basic = 1,
            Full = 2
        }
        #endregion

        #region ----AddBarButtonItemEipScan----

        /// <summary>
        /// Returns early on a null rack. Past that, it reads the module type without its own null
        /// check, which relies on the Get methods having already returned on a null module.
        /// </summary>
        private void AddBarButtonItemEipRTU()
        {
            if (null == this.selectedRack)
            {
                return;
            }

            if (this.selectedRack.FieldBusType != FieldbusType.EtherNetIP)
            {
                return;
            }

            if (this.moduleToBeEdited.ModuleType != HWProductFunction.Communication)
            {
                return;
            }

            string iOScanString = UIFrameworkManager.LanguageManager.GetString("HWC_IOSCAN");
            BarButtonItem editMenuBarItem = this.CreateBarButtonItem(iOScanString, EIP_RTU_IOScanBtn_ItemClick, BarButtonActionType.IO_SCAN);
            this._barItemList.Add(editMenuBarItem);
            // Set after the item is in the list; a click leads to EIP_RTU_IOScanBtn_ItemClick.
            editMenuBarItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;

        }

        /// <summary>
        /// Qualifies only a CPU module on a VIRTUAL_MAIN rack whose ProdType equals one of the two
        /// product-type constants. The product chain is read through
        /// ModuleDDFHWInfo.DeviceDescription.Product without null checks. The result is a sub-menu
        /// with two tool entries.
        /// </summary>
        private BarSubItem CreateRTUSoftwareSubMenu()
        {
            if (this.selectedRack.RackType != EnumRackType.VIRTUAL_MAIN)
            {
                return null;
            }

            if (this.moduleToBeEdited.ModuleType != HWProductFunction.CPU)
            {
                return null;
            }

            if (moduleToBeEdited.ModuleDDFHWInfo.DeviceDescription.Product.ProdType != ProductType_DVP_SV3 && 
                moduleToBeEdited.ModuleDDFHWInfo.DeviceDescription.Product.ProdType != ProductType_DVP_SX3)
            {
                return null;
            }

            //開啟通訊模組相關子項功能
            string contentString = UIFrameworkManager.LanguageManager.GetString("Config RTU");
            BarSubItem barSubItem = new BarSubItem();
            barSubItem.Content = contentString;
            barSubItem.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_Communication_Software.ico"));
            // The sub-menu is disabled as a whole under FLAG_StopEdit; its child entries keep
            // their default enabled state.
            barSubItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;

            contentString = UIFrameworkManager.LanguageManager.GetString("RTU-EN01");
            BarButtonItem dciMenuBarItem = this.CreateBarButtonItem(contentString, DCISoft_ItemClick, BarButtonActionType.Open_ExtSoft_DciSoft);
            barSubItem.ItemLinks.Add(dciMenuBarItem);

            contentString = UIFrameworkManager.LanguageManager.GetString("RTU-CN01");
            BarButtonItem canMenuBarItem = this.CreateBarButtonItem(contentString, CanopenBuilder_ItemClick, BarButtonActionType.Open_ExtSoft_CANopenBuilder);
            barSubItem.ItemLinks.Add(canMenuBarItem);

            return barSubItem;
        }

        #endregion

        #region ----AddBarButtonItemParameterEditor----

        /// <summary>
        /// Qualifies a Communication module on a VIRTUAL_MAIN rack and picks the tool from
        /// substrings of the module name.
        /// </summary>
        private BarSubItem CreateCommunicationSoftwareSubMenu()
        {
            if (this.selectedRack.RackType != EnumRackType.VIRTUAL_MAIN)
            {
                return null;
            }

            if (this.moduleToBeEdited.ModuleType != HWProductFunction.Communication)
            {
                return null;
            }

            //開啟通訊模組相關子項功能
            string contentString = UIFrameworkManager.LanguageManager.GetString("HWC_COMMUNICATION_MODULE_SOFTWARE");
            BarSubItem barSubItem = new BarSubItem();
            barSubItem.Content = contentString;
            barSubItem.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_Communication_Software.ico"));
            barSubItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;

            // Cases are tested in order and the first match wins, so a name containing both "SCM"
            // and "DNET" gets only the SCM entry. A null name matches no `string s` pattern and
            // leaves the sub-menu empty.
            switch (this.moduleToBeEdited.ModuleName)
            {
                case string s when s.Contains("SCM"):
                    contentString = UIFrameworkManager.LanguageManager.GetString("HWC_COMMUNICATION_MODULE_SCM_NAME");
                    BarButtonItem scmMenuBarItem = this.CreateBarButtonItem(contentString, ScmSoft_ItemClick, BarButtonActionType.Open_ExtSoft_ScmSoft);
                    barSubItem.ItemLinks.Add(scmMenuBarItem);
                    break;
                case string s when s.Contains("DVPEN"):
                    contentString = UIFrameworkManager.LanguageManager.GetString("DCISoft");
                    BarButtonItem dciMenuBarItem = this.CreateBarButtonItem(contentString, DCISoft_ItemClick, BarButtonActionType.Open_ExtSoft_DciSoft);
                    barSubItem.ItemLinks.Add(dciMenuBarItem);
                    break;
                case string s when s.Contains("DVPCOPM"):
                    contentString = UIFrameworkManager.LanguageManager.GetString("CANopen Builder");
                    BarButtonItem canMenuBarItem = this.CreateBarButtonItem(contentString, CanopenBuilder_ItemClick, BarButtonActionType.Open_ExtSoft_CANopenBuilder);
                    barSubItem.ItemLinks.Add(canMenuBarItem);
                    break;
                case string s when s.Contains("DNET"):
                    contentString = UIFrameworkManager.LanguageManager.GetString("DeviceNet Builder");
                    BarButtonItem DeviceNetMenuBarItem = this.CreateBarButtonItem(contentString, DeviceNetBuilder_ItemClick, BarButtonActionType.Open_ExtSoft_DeviceNetBuilder);
                    barSubItem.ItemLinks.Add(DeviceNetMenuBarItem);
                    break;
            }
            // No name matched, so the caller receives null and adds no sub-menu.
            if (barSubItem.ItemLinks.Count == 0)
            {
                return null;
            }

            return barSubItem;
        }

        /// <summary>
        /// Qualifies a TIO module on a VIRTUAL_MAIN rack. Unlike the communication sub-menu, it
        /// matches exact module names through the two static sets.
        /// </summary>
        private BarSubItem CreateTemperatureSoftwareSubMenu()
        {
            if (this.selectedRack.RackType != EnumRackType.VIRTUAL_MAIN)
            {
                return null;
            }

            if (this.moduleToBeEdited.ModuleType != HWProductFunction.TIO)
            {
                return null;
            }

            //開啟溫度模組相關子項功能
            string contentString = UIFrameworkManager.LanguageManager.GetString("HWC_TEMP_MODULE_SOFTWARE");
            BarSubItem barSubItem = new BarSubItem();
            barSubItem.Content = contentString;
            barSubItem.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_Communication_Software.ico"));
            barSubItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;

            switch (this.moduleToBeEdited.ModuleName)
            {
                // HashSet with the default comparer, so the match is exact and case-sensitive: a
                // name must equal a set entry, not merely contain it.
                case string s when NTCWizardModuleList.Contains(s):
                    contentString = UIFrameworkManager.LanguageManager.GetString("HWC_TEMP_MODULE_SOFTWARE_NTCWIZARD");
                    BarButtonItem NCTWizardMenuBarItem = this.CreateBarButtonItem(contentString, NCTWizard_ItemClick, BarButtonActionType.Open_ExtSoft_NTCWizard);
                    barSubItem.ItemLinks.Add(NCTWizardMenuBarItem);
                    break;
                case string s when TUConfigModuleList.Contains(s):
                    contentString = UIFrameworkManager.LanguageManager.GetString("TU_CONFIG");
                    BarButtonItem TUConfigMenuBarItem = this.CreateBarButtonItem(contentString, TUConfig_ItemClick, BarButtonActionType.Open_ExtSoft_TUConfig);
                    barSubItem.ItemLinks.Add(TUConfigMenuBarItem);
                    break;
            }

            if (barSubItem.ItemLinks.Count == 0)
            {
                return null;
            }

            return barSubItem;
        }

        /// <summary>
        /// Qualifies an AIO module on a VIRTUAL_MAIN rack whose name contains both "LC-SL" and the
        /// series constant. Otherwise the sub-menu stays empty and null is returned.
        /// </summary>
        private BarSubItem CreateWeightSoftwareSubMenu()
        {
            if (this.selectedRack.RackType != EnumRackType.VIRTUAL_MAIN)
            {
                return null;
            }

            if (this.moduleToBeEdited.ModuleType != HWProductFunction.AIO)
            {
                return null;
            }

            //開啟秤重模組相關子項功能
            string contentString = UIFrameworkManager.LanguageManager.GetString("HWC_WEIGHT_SOFTWARE");
            BarSubItem barSubItem = new BarSubItem();
            barSubItem.Content = contentString;
            barSubItem.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_Communication_Software.ico"));
            barSubItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;

            switch (this.moduleToBeEdited.ModuleName)
            {
                case string s when s.Contains("LC-SL") && s.Contains(ProductSeries_DVP):
                    contentString = UIFrameworkManager.LanguageManager.GetString("LCSoft");
                    BarButtonItem LcSoftMenuBarItem = this.CreateBarButtonItem(contentString, LcSoft_ItemClick, BarButtonActionType.Open_ExtSoft_LcSoft);
                    barSubItem.ItemLinks.Add(LcSoftMenuBarItem);
                    break;
            }

            if (barSubItem.ItemLinks.Count == 0)
            {
                return null;
            }

            return barSubItem;
        }

        #endregion
        #region ----Add ToolBarItem----

        /// <summary>
        /// Always adds the entry. Under FLAG_StopEdit it stays disabled. Otherwise it needs
        /// IsSupportExtenCard, and a non-dummy Communication module also needs a VIRTUAL_MAIN rack.
        /// </summary>
        private void AddBarButtonItemSetFuncCard()
        {
            string editString = UIFrameworkManager.LanguageManager.GetString("HWC_MENU_SET_FUNCTION_CARD");
            BarButtonItem editButtonItem = this.CreateBarButtonItem(editString, SetFuncCard_ItemClick, BarButtonActionType.Set_Function_Card);
            this._barItemList.Add(editButtonItem);

            //IsEnabled = 是否唯讀 (設定為FALSE就是唯讀，而非TEXT的唯讀)
            bool isEnabled = !this.moduleSettingManager.FLAG_StopEdit;

            if (!this.moduleSettingManager.FLAG_StopEdit)
            {
                // Example: a non-dummy Communication module that supports extension cards is
                // disabled on a non-main rack, while a dummy Communication module falls to the
                // else branch and only its card support counts.
                if (this.moduleToBeEdited.ModuleType == HWProductFunction.Communication &&
                    !this.moduleToBeEdited.IsDummyModule)
                {
                    isEnabled = this.moduleToBeEdited.IsSupportExtenCard &&
                                        this.selectedRack.RackType == EnumRackType.VIRTUAL_MAIN;
                }
                else
                {
                    isEnabled = this.moduleToBeEdited.IsSupportExtenCard;
                }
            }

            editButtonItem.IsEnabled = isEnabled;
        }

        /// <summary>
        /// Added only for one exact module name. It is always disabled, has no click handler, and
        /// its label wraps a localized string in "IO-Link (…)".
        /// </summary>
        private void AddBarButtonItemIOLink()
        {


            if (moduleToBeEdited.ModuleName != "AS04SIL-A")
            {
                return;
            }

            string ioLinkString = "IO-Link (" + UIFrameworkManager.LanguageManager.GetString("NWC_EIP_PARAM_VALUE_SUPERVISORSTATUS_NOTSUPPORTED") + ")";

            BarButtonItem ioLinkBarButtonItem = new BarButtonItem();

            ioLinkBarButtonItem.BarItemDisplayMode = BarItemDisplayMode.ContentAndGlyph;
            ioLinkBarButtonItem.Content = ioLinkString;
            ioLinkBarButtonItem.IsEnabled = false;
       
            ioLinkBarButtonItem.Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Menu/HWC_IOLink.ico"));
           


            this._barItemList.Add(ioLinkBarButtonItem);
        }

        /// <summary>
        /// The LC wizard entry replaces the parameter editor for one exact module name. Each entry
        /// is added before its enabled state is worked out.
        /// </summary>
        private void AddBarButtonItemParameterEditor()
        {
            //Open LC Wizard
            if (moduleToBeEdited.ModuleName == "AS02LC-A")
            {
                
                string lcOpenString = Language.HWC_MODULE_LC_WIZARD;
                BarButtonItem openButtonItem = this.CreateBarButtonItem(lcOpenString, OpenBtn_ItemClick_LCWizard, BarButtonActionType.Open_LC_Wizard);
                this._barItemList.Add(openButtonItem);

                bool isEnabled = !this.moduleSettingManager.FLAG_StopEdit;

                // The LC wizard entry is disabled under FLAG_StopEdit, and also for a dummy module
                // that is not a CPU.
                if (isEnabled && this.moduleToBeEdited.ModuleType != HWProductFunction.CPU && this.moduleToBeEdited.IsDummyModule)
                {
                    isEnabled = false;
                }
                openButtonItem.IsEnabled = isEnabled;
            }
            else //Open Parameter Editor
            {
                string openString = Language.HWC_MENU_OPEN_PARAMETER_EDITOR;
                BarButtonItem openButtonItem = this.CreateBarButtonItem(openString, OpenBtn_ItemClick, BarButtonActionType.Open_Parameter_Setting);
                this._barItemList.Add(openButtonItem);

                //isEnabled 代表keep從Parameter > 0 > isEnabled(true) 反之false
                bool isEnabled = this.moduleToBeEdited.DDF != null && moduleToBeEdited.DDF.Parameter.HasParameter;
                // Called here so that any AS-FFTP01 entry sits directly after the parameter editor
                // entry. It is not reached for the LC wizard module.
                this.AddBarButtonItemAsFFTP01ParameterEditor();


                if (isEnabled && this.moduleToBeEdited.ModuleType != HWProductFunction.CPU && this.moduleToBeEdited.IsDummyModule)
                {
                    isEnabled = false;
                }
                openButtonItem.IsEnabled = isEnabled;
            }
        }

        /// <summary>
        /// Shared by the toolbar and the context menu. The entry never has IsEnabled set, so it
        /// keeps its default enabled state even under FLAG_StopEdit.
        /// </summary>
        private void AddBarButtonItemAsFFTP01ParameterEditor()
        {
            if (this.moduleToBeEdited.FCCardBaseList == null)
            {
                return;
            }

            // The null-conditional chain skips null cards and cards without a DDF or product; one
            // matching card is enough.
            if (!this.moduleToBeEdited.FCCardBaseList.Any(s => s?.DDF?.Product?.ProdType == "AS-FFTP01"))
            {
                return;
            }

            //Open Parameter Editor
            string openString = UIFrameworkManager.LanguageManager.GetString("BOP_OPEN") + " AS-FFTP01 " +
                                UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");
            BarButtonItem openButtonItem = this.CreateBarButtonItem(openString, AsFFTP01Btn_ItemClick,
                BarButtonActionType.Open_AsFFTP01_Parameter_Setting);
            this._barItemList.Add(openButtonItem);
        }

        /// <summary>
        /// Under FLAG_StopEdit the entry is disabled. Otherwise CPU and dummy modules are disabled,
        /// a non-dummy Communication module is enabled only on a VIRTUAL_MAIN rack, and every other
        /// module is enabled.
        /// </summary>
        private void AddBarButtonItemReplace()
        {
            //Replace
            string editString = UIFrameworkManager.LanguageManager.GetString("HWC_MENU_REPLACE_MODULE");
            BarButtonItem editButtonItem = this.CreateBarButtonItem(editString, ReplaceBtn_ItemClick, BarButtonActionType.Replace_Module);
            this._barItemList.Add(editButtonItem);

            //IsEnabled = 是否唯讀 (設定為FALSE就是唯讀，而非TEXT的唯讀)
            bool isEnabled = !this.moduleSettingManager.FLAG_StopEdit;

            if (!this.moduleSettingManager.FLAG_StopEdit)
            {
                // Reached with a null module only if a caller skips the early returns in both Get
                // methods.
                if (this.moduleToBeEdited == null ||
                    this.moduleToBeEdited.ModuleType == HWProductFunction.CPU ||
                    this.moduleToBeEdited.IsDummyModule)
                {
                    isEnabled = false;
                }
                else if (this.moduleToBeEdited.ModuleType == HWProductFunction.Communication &&
                        !this.moduleToBeEdited.IsDummyModule)
                {
                    isEnabled = this.selectedRack.RackType == EnumRackType.VIRTUAL_MAIN;
                }
                else
                {
                    isEnabled = true;
                }
            }

            editButtonItem.IsEnabled = isEnabled;
        }


        /// <summary>
        /// Display name, glyph and key gesture come from the command registry entry for CutCommand,
        /// while clicks run this view model's OnCutCommand. Copy, paste and delete follow the same
        /// pattern with their own command types.
        /// </summary>
        private void AddBarButtonItemCut()
        {
            #region cut cmd

            CommandViewModel commandViewModel =
                UIFrameworkManager.CommandManager.GetCommand(typeof(CutCommand));

            BarButtonItem editButtonItem = this.CreateBarButtonItem(
                commandViewModel.DisplayName,
                this.OnCutCommand,
                commandViewModel.Glyph);

            this._barItemList.Add(editButtonItem);
            editButtonItem.KeyGesture = commandViewModel.KeyGesture;
            // Build-time state from FLAG_StopEdit; whether the command may run is still decided by
            // CanCutExecute.
            editButtonItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;

            #endregion
            
        }

        private void AddBarButtonItemCopy()
        {
            #region copy cmd

            CommandViewModel commandViewModel =
                UIFrameworkManager.CommandManager.GetCommand(typeof(CopyCommand));

            BarButtonItem editButtonItem = this.CreateBarButtonItem(commandViewModel.DisplayName,
                this.OnCopyCommand,
                commandViewModel.Glyph);

            this._barItemList.Add(editButtonItem);
            editButtonItem.KeyGesture = commandViewModel.KeyGesture;
            // Same FLAG_StopEdit rule as cut; CanCopyExecute still decides whether the command may
            // run.
            editButtonItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;
            #endregion
           
        }

        private void AddBarButtonItemPaste()
        {
            #region 貼上

            CommandViewModel commandViewModel =
                UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand));

            BarButtonItem editButtonItem = this.CreateBarButtonItem(
                commandViewModel.DisplayName,
                this.OnPasteCommand,
                commandViewModel.Glyph);

            this._barItemList.Add(editButtonItem);
            editButtonItem.KeyGesture = commandViewModel.KeyGesture;
            // Same FLAG_StopEdit rule as cut; CanPasteExecute still decides whether the command
            // may run.
            editButtonItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;
            #endregion
            
        }

        private void AddBarButtonItemDelete()
        {
            #region 刪除
            CommandViewModel commandViewModel =
                UIFrameworkManager.CommandManager.GetCommand(typeof(DeleteCommand));

            BarButtonItem editButtonItem = this.CreateBarButtonItem(
                commandViewModel.DisplayName,
                this.OnDeleteCommand,
                commandViewModel.Glyph);

            this._barItemList.Add(editButtonItem);
            editButtonItem.KeyGesture = commandViewModel.KeyGesture;
            // Same FLAG_StopEdit rule as cut; CanDeleteExecute still decides whether the command
            // may run.
            editButtonItem.IsEnabled = !this.moduleSettingManager.FLAG_StopEdit;
            #endregion
            
        }

        /// <summary>
        /// Same rack and CPU conditions as the RTU sub-menu, but with no product-type check; it
        /// uses the registry entry for UpdateDeviceCommand.
        /// </summary>
        private void AddBarButtonItemChangeDevice()
        {
            if (this.selectedRack.RackType != EnumRackType.VIRTUAL_MAIN)
            {
                return;
            }

            if (this.moduleToBeEdited.ModuleType != HWProductFunction.CPU)
            {
                return;
            }

            CommandViewModel commandViewModel = UIFrameworkManager.CommandManager.GetCommand(typeof(UpdateDeviceCommand));
            BarButtonItem editButtonItem = CreateBarButtonItem(commandViewModel.DisplayName, OnUpdateDeviceCommand, commandViewModel.Glyph);
            this._barItemList.Add(editButtonItem);
            editButtonItem.KeyGesture = commandViewModel.KeyGesture;

            editButtonItem.IsEnabled = !moduleSettingManager.FLAG_StopEdit;
        }

        private void AddBarButtonItemExtensionModuleMonitor()
        {
            // The null-conditional comparison is false for a null module, so the DDF chain is read
            // only for a non-dummy module, and that chain is read without null checks. It also
            // needs the series constant in ProdSeries and an AIO module type.
            if (this.moduleToBeEdited?.IsDummyModule == false &&
                this.moduleToBeEdited.DDF.Product.ProdSeries.Contains(ProductSeries_DVP) &&
                this.moduleToBeEdited.ModuleType == HWProductFunction.AIO)
            {
                string contentString = UIFrameworkManager.LanguageManager.GetString("HWC_MENU_OPEN_EXTMODULEMONITOR");
                BarButtonItem extModMonitor = this.CreateBarButtonItem(contentString, ExtensionModuleMonitor_ItemClick, BarButtonActionType.Open_ExtSoft_ExtensionModuleMonitor);
                this._barItemList.Add(extModMonitor);
            }
        }

        #endregion

        #region ----Menu Items Handle Click----

        private void ScmSoft_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Each tool handler passes its own ThirdPartyItem together with the rack and the
            // module to the manager's LaunchThirdPartyApp. If that delegate is null, the click
            // does nothing.
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.SCMSoft, this.selectedRack, this.moduleToBeEdited);
        }

        private void DCISoft_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.DCISoft, this.selectedRack, this.moduleToBeEdited);
        }

        private void CanopenBuilder_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.CANopenBuilder, this.selectedRack, this.moduleToBeEdited);
        }

        private void DeviceNetBuilder_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.DeviceNetBuilder, this.selectedRack, this.moduleToBeEdited);
        }

        private void LcSoft_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.LCSoft, this.selectedRack, this.moduleToBeEdited);
        }

        private void TUConfig_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.TUConfig, this.selectedRack, this.moduleToBeEdited);
        }

        private void NCTWizard_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.NTCWizard, this.selectedRack, this.moduleToBeEdited);
        }
        private void TemperatureMonitorWizard_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.TemperatureMonitorWizard, this.selectedRack, this.moduleToBeEdited);
        }

        private void ExtensionModuleMonitor_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.moduleSettingManager.LaunchThirdPartyApp?.Invoke(ThirdPartyItem.ExtensionModuleMonitor, this.selectedRack, this.moduleToBeEdited);
        }

        /// <summary>
        /// Exact module names checked by CreateTemperatureSoftwareSubMenu; a name must appear in
        /// this set or in the TU set below to get a temperature tool entry.
        /// </summary>
        private static readonly ISet<string> NTCWizardModuleList = new HashSet<string>() { "DVP08NTC-S" };
        private static readonly ISet<string> TemperatureMonitorModuleList = new HashSet<string>() { "DVP04PT-S", "DVP06PT-S", "DVP04TC-S" };
        private static readonly ISet<string> TUConfigModuleList = new HashSet<string>() { "DVP02TUN-S", "DVP02TUR-S", "DVP02TUL-S" };

        /// <summary>
        /// Raises the IO scan request only when the manager, its remote-network object, the rack
        /// and the module are all present, passing the network selected there.
        /// </summary>
        private void EIP_RTU_IOScanBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.moduleSettingManager != null &&
                this.moduleSettingManager.ModuleRemoteNetwork != null &&
                this.selectedRack != null &&
                this.moduleToBeEdited != null)
            {
                this.moduleSettingManager.Event_RTURequestToIOScan?.Invoke(this.moduleSettingManager.ModuleRemoteNetwork.SelectedNetwork,
                    this.selectedRack,
                    this.moduleToBeEdited,
                    true);
            }
        }


        /// <summary>
        /// Opens the function-card dialog modally, owned by the main window and sized to its
        /// content. A null or dummy module opens nothing.
        /// </summary>
        private void SetFuncCard_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.moduleToBeEdited != null && !this.moduleToBeEdited.IsDummyModule)
            {
                FuncCardBaseView funcCardView = new FuncCardBaseView(this.moduleToBeEdited);
                funcCardView.SizeToContent = SizeToContent.WidthAndHeight;
                funcCardView.ShowIcon = false;

                funcCardView.Owner = Application.Current.MainWindow;
                funcCardView.ShowDialog();
            }
        }

        private void ReplaceBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.moduleToBeEdited != null && !this.moduleToBeEdited.IsDummyModule)
            {
                // Sets the manager's selected rack before the toolbox opens, so the replacement
                // applies to the rack this menu was built for.
                this.moduleSettingManager.VirtualRackList.SelectedRack = this.selectedRack;

                // Positioned from the full primary screen size: on a 1920×1080 screen, Top = 1080
                // / 6 = 180 and Left = 1920 / 10 = 192.
                ModListToolbox modListToolbox = new ModListToolbox(this.moduleSettingManager, this.moduleToBeEdited, true)
                {
                    Top = SystemParameters.FullPrimaryScreenHeight / 6,
                    Left = SystemParameters.FullPrimaryScreenWidth / 10,
                    Owner = Application.Current.MainWindow,
                    ShowIcon = false
                };

                modListToolbox.ShowDialog();
            }
        }

        private void OpenBtn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.moduleToBeEdited != null && !this.moduleToBeEdited.IsDummyModule)
            {
                // Opens the editor through the same manager call used for a double click on the
                // module.
                this.moduleSettingManager.DoubleClickOnModule(this.moduleToBeEdited);
            }
        }

        private void AsFFTP01Btn_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (this.moduleToBeEdited != null && !this.moduleToBeEdited.IsDummyModule)
            {
                // Uses the same dummy-module guard as the other dialog handlers; the card check
                // was done when the entry was added.
                this.moduleSettingManager.OpenASFFTP01ParameterSetting(moduleToBeEdited);
            }
        }

        private void OpenBtn_ItemClick_LCWizard(object sender, ItemClickEventArgs e)
        {
            // Checks the module name again at click time, in addition to the check made when the
            // entry was added.
            if (moduleToBeEdited != null && !moduleToBeEdited.IsDummyModule && moduleToBeEdited.ModuleName == "AS02LC-A")
            {
                this.moduleSettingManager.OpenLCWizard(moduleToBeEdited);
            }
        }

        #endregion
    }
}
