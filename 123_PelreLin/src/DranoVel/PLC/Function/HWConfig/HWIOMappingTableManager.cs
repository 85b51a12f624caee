/*
 * Keeps one IO mapping table model per controller module and at most one open table view per
 * module, both in dictionaries keyed by the same module object. Events from the module setting
 * manager drive the lifecycle. Rack module-list changes create or remove models and views. Open
 * requests open or activate a view. Register address changes refresh a model's register details,
 * online and content-id changes are pushed into models and views, and a finished hardware upload
 * restores register variables. Saved data is applied separately through LoadIOMapSavedVariable and
 * RecoverModulesIOMappingData. Dispose detaches every handler and disposes views before models.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.IspProgramming.Function;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// Owns the models and views it creates, so it must be disposed to release them and to detach
    /// from the module setting manager and the global variable worksheets.
    /// </summary>
    public class HWIOMappingTableManager : IDisposable
    {
        #region 欄位、屬性

        /// <summary> 儲存不同產品的TableModel </summary> 
        private readonly Dictionary<IControllerModuleBase, IOMappingTableModel>
            _ioMappingTableModelDict =
                new Dictionary<IControllerModuleBase, IOMappingTableModel>();

        /// <summary> 儲存不同產品的TableView </summary> 
        private readonly Dictionary<IControllerModuleBase, IOMappingTableView>
            _ioMappingTableViewDict =
                new Dictionary<IControllerModuleBase, IOMappingTableView>();
        /// <summary>
        /// Its SelectDeviceMode follows the product type of the module whose register address last
        /// changed, when that type is not empty.
        /// </summary>
        private ExtraToolGenerator _extraToolGenerator;

        /// <summary>
        /// Passed into every IOMappingTableModel this class creates.
        /// </summary>
        private HWModuleManager _hwModuleManager;
        /// <summary>
        /// Source of every event this class reacts to, and of the ContentId copied into views.
        /// </summary>
        private ModuleSettingManager _moduleSettingManager;


        /// <summary>
        /// Used when models are created from module events, and for watching the global variable
        /// worksheet list.
        /// </summary>
        private IPlcResource _plcResource;
        /// <summary>
        /// Returns the dictionary's live value collection rather than a copy, so later adds and
        /// removes show up in what callers hold.
        /// </summary>
        public IReadOnlyCollection<IOMappingTableModel> Models
        {
            get { return _ioMappingTableModelDict.Values; }
        }


        /// <summary>
        /// Raised whenever any open view's own notifier reports a change. The views' method names
        /// are replaced by one fixed string.
        /// </summary>
        public NotifyHWCfgChange NotifyHWchange { get; }

        #endregion

        /// <summary>
        /// The fields must be assigned before InitEvents runs, because InitEvents dereferences the
        /// module setting manager and the PLC resource.
        /// </summary>
        public HWIOMappingTableManager(IPlcResource plcResource, ModuleSettingManager msManager,
            HWModuleManager hwModuleMgr, ExtraToolGenerator extraToolGenerator)
        {
            NotifyHWchange = new NotifyHWCfgChange(HWFuncList.IO_MAPPING_TABLE_MGR);
            _plcResource = plcResource;
            _moduleSettingManager = msManager;
            _hwModuleManager = hwModuleMgr;
            _extraToolGenerator = extraToolGenerator;
            // Seeds the device mode from the main rack's main device module. The null-conditional
            // chain leaves it null when any link is missing.
            _extraToolGenerator.SelectDeviceMode = msManager?.VirtualRackList?.MainRack?.MainDeviceModule?.SelectedDeviceModel?.ProductType;
            InitEvents();
        }

        #region XML處理

        #region   載入Load
        /// <summary>
        /// For each known module, the saved per-module XML takes priority over the project-level
        /// table. With neither, only a log line is written and the model keeps what it has.
        /// Register item availability is recomputed for every module whichever branch ran. An empty
        /// dictionary does nothing.
        /// </summary>
        public void LoadIOMapSavedVariable()
        {
            if (_ioMappingTableModelDict.Keys.Any())
            {
                foreach (var controllerModule in _ioMappingTableModelDict.Keys)
                {
                    if (controllerModule.IOMappingXmlInfo != null)
                    {
                        _ioMappingTableModelDict[controllerModule].InterpretXmlToIOMappingTableInfo
                            (
                                controllerModule
                                    .IOMappingXmlInfo);
                    }
                    else if (controllerModule.ProjectIOMappingTable != null)
                    {
                        _ioMappingTableModelDict[controllerModule].InterpretXmlToIOMappingTableInfo
                            (controllerModule
                                .ProjectIOMappingTable);
                    }
                    else
                    {
                        HWMsg.WriteToLog($"Hardwareconfig will be reset ModuleName: {controllerModule.ModuleName}.");
                    }
                    _ioMappingTableModelDict[controllerModule]
                        .SetRegisterItemsAvailability(); //電子齒輪DVP14SS.  IOMapping Tbl要可編輯
                }
            }
        }

        /// <summary>
        /// Picks RegisterUnit elements from the saved XML in three sets: units with a VarSheet, the
        /// subset of those that also have a Variable, and all units with a Comment. Every model
        /// receives the same three sets. The queries are lazy, so each model re-enumerates them
        /// against the source. A null source is ignored.
        /// </summary>
        public void RecoverModulesIOMappingData(XElement source)
        {
            if (source != null)
            {
                var fElList = source.Descendants(Node_Name_RegisterUnit).Where(
                    el => !string.IsNullOrEmpty(el.Attribute(Attr_Name_VarSheet)?.Value));
                var fElList1 = fElList.Where(
                    el => !string.IsNullOrEmpty(el.Attribute(Attr_Name_Variable)?.Value));
                var fElList2 = source.Descendants(Node_Name_RegisterUnit).Where(
                    el => !string.IsNullOrEmpty(el.Attribute(Attr_Name_Comment)?.Value));
                foreach (var mapTableModel in _ioMappingTableModelDict.Values)
                {
                    mapTableModel.TransferDeviceXmlToIOMappingTableInfo(
                        fElList, fElList1, fElList2);
                }
            }
        }

        #endregion

        #region 還原
        /// <summary>
        /// The try wraps the whole loop, so an exception from one model ends the loop. Models after
        /// it are not restored, and no error is reported.
        /// </summary>
        public void RestoreAllModulesIOMapVariable()
        {
            try
            {
                foreach (var ioMapModel in _ioMappingTableModelDict.Values)
                {
                    ioMapModel.RestoreRegisterVariable();
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Runs when the online arrangement check changes. On false, every view is detached,
        /// disposed and forgotten while the models are kept. On true nothing happens.
        /// </summary>
        private void SetIOMapOnlineFunc(bool status)
        {
            if (status) return;
            foreach (var ioMapView in _ioMappingTableViewDict.Values)
            {
                ioMapView.ViewModel.Closed -= IoMappingTableVM_Closed;
                ioMapView.ViewModel.NotifyHWchange.NotifyChg -= FunctionConfig_Changed;
                ioMapView.Dispose();
            }
            _ioMappingTableViewDict.Clear();
        }

        #endregion

        #endregion

        #region Method

        /// <summary>
        /// Thin TryGetValue wrapper. ioView is null when the module has no view.
        /// </summary>
        private bool IsIOMapViewinDict(IControllerModuleBase module, out IOMappingTableView ioView)
        {
            return _ioMappingTableViewDict.TryGetValue(module, out ioView);
        }

        /// <summary>
        /// Thin TryGetValue wrapper. ioModel is null when the module has no model.
        /// </summary>
        private bool IsIOMapModelinDict(IControllerModuleBase module, out IOMappingTableModel ioModel)
        {
            return _ioMappingTableModelDict.TryGetValue(module, out ioModel);
        }


        /// <summary>
        /// Creates only the model, not a view, under the same filters as InitIOMapping.
        /// </summary>
        public void InitCPUIOMapping(IPlcResource plcResource, IControllerModuleBase module)
        {
            InitIOMapping(plcResource, module);
        }

        /// <summary>
        /// A view is built on the module's model, so the model is created first when missing. Both
        /// new objects are registered in their dictionaries before the view is shown.
        /// </summary>
        public void OpenIOMappingView(IPlcResource plcResource, IControllerModuleBase module)
        {
            IOMappingTableModel ioMapModel;
            if (!IsIOMapModelinDict(module, out ioMapModel))
            {
                ioMapModel = new IOMappingTableModel(plcResource, module, this._hwModuleManager);
                _ioMappingTableModelDict.Add(module, ioMapModel);
            }
            IOMappingTableView ioMapView;
            if (!IsIOMapViewinDict(module, out ioMapView))
            {
                ioMapView = new IOMappingTableView(ioMapModel);
                _ioMappingTableViewDict.Add(module, ioMapView);
            }

            // 開啟IOMappingTable畫面
            var ioMapVM = ioMapView.ViewModel;
            // These handlers let a closed view remove itself from the view dictionary and let view
            // changes reach NotifyHWchange.
            ioMapVM.Closed += IoMappingTableVM_Closed;
            ioMapVM.NotifyHWchange.NotifyChg += FunctionConfig_Changed;
            // Later ContentId changes reach the view through ModuleSettingManager_PropertyChanged.
            ioMapVM.ContentId = _moduleSettingManager.ContentId;
            // If the view model is already in the layout, it is activated instead of adding a
            // second document panel.
            if (UIFrameworkManager.LayoutManager.Layouts.Contains(ioMapVM))
            {
                ioMapVM.IsActive = true;
                return;
            }
            IoC.Get<ILayoutManager>().AddDocumentPanel(ioMapView, true);
        }

        /// <summary>
        /// Removes the entry before disposing, so Models never returns a disposed model. A module
        /// without a model is ignored.
        /// </summary>
        public void RemoveIOMappingModel(IControllerModuleBase module)
        {
            IOMappingTableModel ioMapModel;
            if (_ioMappingTableModelDict.TryGetValue(module, out ioMapModel))
            {
                _ioMappingTableModelDict.Remove(module);
                ioMapModel.Dispose();
            }
        }

        /// <summary>
        /// Handlers are detached before disposal, so the manager keeps no subscription on a
        /// disposed view model. The model is left in place, so the view can be rebuilt over it.
        /// </summary>
        public void RemoveIOMappingView(IControllerModuleBase module)
        {
            IOMappingTableView ioView;
            if (_ioMappingTableViewDict.TryGetValue(module, out ioView))
            {
                ioView.ViewModel.Closed -= IoMappingTableVM_Closed;
                ioView.ViewModel.NotifyHWchange.NotifyChg -= FunctionConfig_Changed;
                _ioMappingTableViewDict.Remove(module);
                ioView.Dispose();
            }
        }

        /// <summary>
        /// Null, dummy and function-less modules get no model. A module that already has one keeps
        /// its existing model, so repeated calls are harmless.
        /// </summary>
        private void InitIOMapping(IPlcResource plcResource, IControllerModuleBase module)
        {
            if (module != null && !module.IsDummyModule && module.ModuleType != HWProductFunction.None)
                if (!_ioMappingTableModelDict.ContainsKey(module))
                    _ioMappingTableModelDict.Add(module,
                        new IOMappingTableModel(plcResource, module, this._hwModuleManager));
        }

        /// <summary>
        /// Returns true only when the module has a view whose DataContext is a view model currently
        /// in the layout. If the view exists but is not laid out, the method returns false but may
        /// still hand back a non-null view model. If there is no view, the out value is null.
        /// </summary>
        private bool IsIOMapViewOpening(IControllerModuleBase module, out IOMappingTableViewModel ioMappingTableVM)
        {
            var result = false;
            IOMappingTableView ioView;

            if (IsIOMapViewinDict(module, out ioView))
            {
                ioMappingTableVM = ioView?.DataContext as IOMappingTableViewModel;
                if (ioMappingTableVM != null &&
                    UIFrameworkManager.LayoutManager.Layouts.Contains(ioMappingTableVM))
                    result = true;
            }
            else
            {
                ioMappingTableVM = null;
            }
            return result;
        }

        #endregion

        #region 訂閱

        /// <summary>
        /// The main, CANopen, DeviceNet and EIP rack lists all share one collection handler. The
        /// register allocator is subscribed only when present. Every existing worksheet and every
        /// existing variable is hooked here. Later additions are hooked by the collection handlers
        /// below.
        /// </summary>
        private void InitEvents()
        {
            _moduleSettingManager.PropertyChanged += ModuleSettingManager_PropertyChanged;
            // 聯結Hardware採購清單及Hardware Config中被選擇的產品，產生 I/O Mapping Table
            _moduleSettingManager.Event_HW_OpenIOMappingTable += Event_HW_OpenIOMappingTable;
            // 關聯 Hardwarae 選擇產品時更動Module List，更動 Dictionary 中元素
            _moduleSettingManager.Event_MainRack_Module_CollectionChanged += Base_ModuleLists_CollectionChanged;
            _moduleSettingManager.Event_CANopenRack_ModuleLists_CollectionChanged +=
                Base_ModuleLists_CollectionChanged;
            _moduleSettingManager.Event_DeviceNetRack_ModuleLists_CollectionChanged +=
                Base_ModuleLists_CollectionChanged;

            _moduleSettingManager.Event_EIPRack_ModuleLists_CollectionChanged +=
                (Base_ModuleLists_CollectionChanged);



            // The allocator is read once here, so an allocator assigned later is not subscribed.
            if (_moduleSettingManager.ModuleRegisterAllocator != null)
            {
                _moduleSettingManager.ModuleRegisterAllocator.Event_ChangeRegisterAddress +=
                    Method_Event_ChangeRegisterAddress;
            }

            _moduleSettingManager.Event_HW_Upload_ModuleArrangement_Parameter_Done += Method_Event_HW_Upload_Done;
            _plcResource.GlobalVariableManager.GlobalVarWorkSheetList.CollectionChanged +=
                GlobalVarWorkSheetList_CollectionChanged;
            if (_plcResource.GlobalVariableManager.GlobalVarWorkSheetList.Any())
            {
                foreach (var gvWorksheet in _plcResource.GlobalVariableManager.GlobalVarWorkSheetList)
                {
                    gvWorksheet.VariableWorkSheet.CollectionChanged += VariableWorkSheet_CollectionChanged;
                    if (gvWorksheet.VariableWorkSheet.Any())
                    {
                        foreach (var vw in gvWorksheet.VariableWorkSheet)
                        {
                            vw.PropertyChanged += Variable_PropertyChanged;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the worksheet-level subscription in step with added and removed worksheets. For an
        /// added worksheet only its variable collection is hooked, not the variables already inside
        /// it. Replace, Move and Reset are ignored.
        /// </summary>
        private void GlobalVarWorkSheetList_CollectionChanged(
            object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        ((GlobalVarWorkSheet)item).VariableWorkSheet.CollectionChanged +=
                            VariableWorkSheet_CollectionChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        ((GlobalVarWorkSheet)item).VariableWorkSheet.CollectionChanged -=
                            VariableWorkSheet_CollectionChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        /// <summary>
        /// Hooks and unhooks Variable_PropertyChanged as variables enter or leave a worksheet.
        /// Replace, Move and Reset leave subscriptions unchanged.
        /// </summary>
        private void VariableWorkSheet_CollectionChanged(
            object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var item in e.NewItems)
                    {
                        ((Variable)item).PropertyChanged += Variable_PropertyChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var item in e.OldItems)
                    {
                        ((Variable)item).PropertyChanged -= Variable_PropertyChanged;
                    }

                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
            }
        }

        private void Variable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var changedVariable = sender as Variable;
            if (changedVariable != null && e.PropertyName != "Address" && e.PropertyName != "DataType")
            {
            }
        }

        /// <summary>
        /// After module arrangement parameters are uploaded, register variables are restored in
        /// every model.
        /// </summary>
        private void Method_Event_HW_Upload_Done()
        {
            RestoreAllModulesIOMapVariable();
        }
        /// <summary>
        /// CPU modules whose product series is one of these get their register details refreshed
        /// when their address changes. Matching is exact and case-sensitive.
        /// </summary>
        private static readonly ISet<string> ProductSeriesDvp = new HashSet<string> { "DVP", "DVP-E", "DVP-S" };

        /// <summary>
        /// For a non-CPU module with a model, only its register details are refreshed, and a module
        /// missing from the dictionary is just logged. For a CPU module, refresh happens only for
        /// the listed series and only if a model exists. Example: a CPU with ProdSeries "DVP-S" and
        /// a model gets both the detail and availability calls, while any other series gets
        /// neither. The device-mode update then runs in every case, and exceptions are swallowed.
        /// </summary>
        private void Method_Event_ChangeRegisterAddress(IControllerModuleBase srcModule)
        {
            try
            {
                if (!srcModule.IsDummyModule && srcModule != null &&
                    srcModule.ModuleType != HWProductFunction.CPU)
                {
                    //先找到 srcModule對應的MapInfo

                    IOMappingTableModel ioMap;
                    if (IsIOMapModelinDict(srcModule, out ioMap))

                    {
                        ioMap?.SetModuleRegisterDetail();
                    }
                    else
                    {
                        HWMsg.WriteToLog("IOMpaaing: module " + srcModule.ModuleName + @"Label: " + srcModule.ExtensionNo  + @" in not in IOMappingTableModelDict");
                    }
                }
                else if (
                    srcModule.ModuleType == HWProductFunction.CPU &&
                    ProductSeriesDvp.Contains(srcModule.DDF.Product.ProdSeries) &&
                    IsIOMapModelinDict(srcModule, out var ioMap2))
                {
                    ioMap2?.SetModuleRegisterDetail();
                    ioMap2?.SetRegisterItemsAvailability();
                }
                //切換模塊時，調整ExtraToolModel所需機種
                if (_extraToolGenerator != null && !string.IsNullOrEmpty(srcModule?.SelectedDeviceModel?.ProductType))
                    _extraToolGenerator.SelectDeviceMode = srcModule?.SelectedDeviceModel?.ProductType;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// EtherCAT slave modules are excluded here even though InitIOMapping would give them a
        /// model. If the view is already laid out, it is only activated. Otherwise
        /// OpenIOMappingView reuses any existing view and model, or creates them.
        /// </summary>
        private void Event_HW_OpenIOMappingTable(IControllerModuleBase module)
        {
            if (module != null && !module.IsDummyModule && module.ModuleType != HWProductFunction.None &&
                module.ModuleType != HWProductFunction.Delta_Ethercat_Slave) //Controller不打開IOMaping配置頁面
            {
                IOMappingTableViewModel ioMappingTableVM;
                if (IsIOMapViewOpening(module, out ioMappingTableVM))
                {
                    if (ioMappingTableVM != null)
                        ioMappingTableVM.IsActive = true;
                }
                else
                {
                    OpenIOMappingView(_plcResource, module);
                }
            }
        }

        /// <summary>
        /// Closing drops only the view. The model and its data stay, so reopening builds a fresh
        /// view over the same model.
        /// </summary>
        private void IoMappingTableVM_Closed(object sender, EventArgs e)
        {
            var ioMappingTableVM = sender as IOMappingTableViewModel;
            if (ioMappingTableVM != null)
                RemoveIOMappingView(ioMappingTableVM.Module);
        }

        /// <summary>
        /// The funcType and method arguments are ignored. Every view change is reported under the
        /// same fixed name.
        /// </summary>
        private void FunctionConfig_Changed(HWFuncList funcType, string method)
        {
            NotifyHWchange.RaiseConfigChanged("HW_IO_Mapping_TBL_ViewModel_Change");
        }

        /// <summary>
        /// Maps three manager property names to updates. The online flag is copied into every
        /// model. ContentId is copied into every tracked view. The online arrangement check goes to
        /// SetIOMapOnlineFunc. Other property names are ignored.
        /// </summary>
        private void ModuleSettingManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsEnableOnLine":
                    foreach (var ioMapModel in _ioMappingTableModelDict.Values)
                    {
                        ioMapModel.IsHWOnline = _moduleSettingManager.IsEnableOnLine;
                    }

                    break;
                case "ContentId":
                    foreach (var ioMapView in _ioMappingTableViewDict.Values)
                    {
                        ioMapView.ViewModel.ContentId = _moduleSettingManager.ContentId;
                    }

                    break;
                case "IsConsistentHWArrangement_OnlineCheck":
                    SetIOMapOnlineFunc(_moduleSettingManager.IsConsistentHWArrangement_OnlineCheck);
                    break;
            }
        }

        /// <summary>
        /// Serves all four rack lists. Items that are not controller modules are skipped by OfType,
        /// and only modules with a DDF are handled.
        /// </summary>
        private void Base_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    break;
                case NotifyCollectionChangedAction.Add:
                    // Modules that already have a view are skipped. InitIOMapping still applies
                    // its own dummy, type and duplicate checks.
                    foreach (var addModule in e.NewItems.OfType<IControllerModuleBase>()
                        .Where(y => y.DDF != null && !_ioMappingTableViewDict.ContainsKey(y)))
                    {
                        InitIOMapping(_plcResource, addModule);
                    }

                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var removeModule in e.OldItems.OfType<IControllerModuleBase>()
                        .Where(x => x.DDF != null))
                    {
                        // The view is removed before the model, so the view is disposed while its
                        // model is still alive.
                        RemoveIOMappingView(removeModule);
                        //不論硬體有沒有Online，模組都移除掉後就異動了，因此IOMapping要移除模組
                        RemoveIOMappingModel(removeModule);
                    }
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace is handled as a Remove of the old items followed by an Add of the
                    // new ones, reusing the two branches above.
                    Base_ModuleLists_CollectionChanged(sender,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, e.OldItems));
                    Base_ModuleLists_CollectionChanged(sender,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, e.NewItems));
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
            }
        }

        #endregion

        #region IDisposable Support

        /// <summary>
        /// Set after the first Dispose call, so later calls do nothing.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// When disposing is true, handlers are detached from the manager, the allocator, the
        /// worksheets and the variables. Then views are disposed before models, and references are
        /// cleared. When called from the finalizer, only the flag is set, because those other
        /// objects may already be finalized.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    if (_moduleSettingManager != null)
                    {
                        _moduleSettingManager.PropertyChanged -= ModuleSettingManager_PropertyChanged;
                        // 聯結Hardware採購清單及Hardware Config中被選擇的產品，產生 I/O Mapping Table
                        _moduleSettingManager.Event_HW_OpenIOMappingTable -= Event_HW_OpenIOMappingTable;
                        // 關聯 Hardwarae 選擇產品時更動Module List，更動 Dictionary 中元素
                        _moduleSettingManager.Event_MainRack_Module_CollectionChanged -=
                            Base_ModuleLists_CollectionChanged;
                        _moduleSettingManager.Event_CANopenRack_ModuleLists_CollectionChanged -=
                            Base_ModuleLists_CollectionChanged;
                        _moduleSettingManager.Event_DeviceNetRack_ModuleLists_CollectionChanged -=
                            Base_ModuleLists_CollectionChanged;
                        _moduleSettingManager.Event_EIPRack_ModuleLists_CollectionChanged -=
                            (Base_ModuleLists_CollectionChanged);

                        _moduleSettingManager.Event_HW_Upload_ModuleArrangement_Parameter_Done -=
                            Method_Event_HW_Upload_Done;
                        if (_moduleSettingManager.ModuleRegisterAllocator != null)
                        {
                            _moduleSettingManager.ModuleRegisterAllocator.Event_ChangeRegisterAddress -=
                                Method_Event_ChangeRegisterAddress;
                        }
                    }

                    if (_plcResource != null)
                    {
                        _plcResource.GlobalVariableManager.GlobalVarWorkSheetList.CollectionChanged -=
                            GlobalVarWorkSheetList_CollectionChanged;
                        foreach (var gvWorksheet in _plcResource.GlobalVariableManager.GlobalVarWorkSheetList)
                        {
                            gvWorksheet.VariableWorkSheet.CollectionChanged -= VariableWorkSheet_CollectionChanged;
                            foreach (var vw in gvWorksheet.VariableWorkSheet)
                            {
                                vw.PropertyChanged -= Variable_PropertyChanged;
                            }
                        }
                    }

                    foreach (var ioMapView in _ioMappingTableViewDict.Values)
                    {
                        ioMapView.ViewModel.Closed -= IoMappingTableVM_Closed;
                        ioMapView.ViewModel.NotifyHWchange.NotifyChg -= FunctionConfig_Changed;
                        ioMapView.Dispose();
                    }
                    _ioMappingTableViewDict.Clear();

                    foreach (var ioMapModel in _ioMappingTableModelDict.Values)
                    {
                        ioMapModel.Dispose();
                    }

                    _ioMappingTableModelDict.Clear();

                    // Drops every subscriber to this manager's notifier so they are not kept alive
                    // by it.
                    NotifyHWchange.NotifyChg = null;
                    _plcResource = null;
                    _moduleSettingManager = null;
                    _hwModuleManager = null;
                }
            }
            // Set outside the checks, so a finalizer-path call also marks the object as disposed.
            _isDisposed = true;
        }

        /// <summary>
        /// Runs only if Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~HWIOMappingTableManager()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
            // Managed cleanup has already happened, so the finalizer is no longer needed.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region XmlNodeName & AttributeName & 常數

        /// <summary>
        /// Element and attribute names read by RecoverModulesIOMappingData from the saved XML.
        /// </summary>
        private const string Node_Name_RegisterUnit = "RegisterUnit";
        private const string Attr_Name_VarSheet = "VarSheet";
        private const string Attr_Name_Variable = "Variable";
        private const string Attr_Name_Comment = "Comment";

        #endregion
    }
}
