using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using DDF = PelreLin.DranoVel.Product.DDF;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// A rack of the virtual hardware view: the main device module, the modules left and right of
    /// it in slot order, and the add-module icon (a dummy module) at its end. Whether a module may
    /// be added is asked of the checking rules through Event_GetIsAllowToAddModule.
    /// </summary>
    public class VirtualRackBase : NotifyPropertyChangedModel, IVirtualRack
    {
        public event Func<IVirtualRack, IControllerModuleBase, int, bool, IControllerModuleBase, bool> Event_GetIsAllowToAddModule;

        /// <summary>
        /// The checking rules for the left side of the main device, where a controller family has
        /// rules of its own; else the left side is asked through Event_GetIsAllowToAddModule.
        /// </summary>
        public event Func<IVirtualRack, IControllerModuleBase, int, bool, IControllerModuleBase, bool> Event_GetIsAllowToAddLeftModule;
        public event NotifyCollectionChangedEventHandler Event_VRModuleLists_CollectionChanged;
        public event Action<IVirtualRack> Event_OnFinishUpdateModuleIndex;
        public event Action<IControllerModuleBase> Event_CallSetUpFunctionCardView;
        public event Action<IControllerModuleBase> Event_ChangeFunctionCard;
        public event Func<IControllerModuleBase, IControllerModuleBase> Event_GetCloneModuleInstance;
        public event Func<IVirtualRack, CommonHWinfo> Event_GetCPUHwInfo;
        public event Action<IVirtualRack, bool, string> Event_AlertModuleCurrentConsumedMoreThanPowerSupply;
        public event Action<IControllerModuleBase> Event_ModuleDIOPointsChanged;
        public event Action<IVirtualRack> Event_OnClickToAddNewRemoteRack;
        public event Func<IVirtualRack, bool> Event_OnClickToRemoveRemoteRack;
        public Action<IControllerModuleBase> MainRackModuleListChangedByManualEvent;

        private readonly bool isExistPowerModuleIcon;
        private readonly bool isExistLeftModuleIcon;
        private ObservableCollection<IControllerModuleBase> moduleLists;

        public VirtualRackBase(string MainDevicePartNumber, bool isExistPowerModuleIcon, bool isExistLeftModuleIcon, EnumRackType rackType)
        {
            this.isExistPowerModuleIcon = isExistPowerModuleIcon;
            this.isExistLeftModuleIcon = isExistLeftModuleIcon;
            RackType = rackType;
            ModuleLists = new ObservableCollection<IControllerModuleBase>();
            if (rackType == EnumRackType.VIRTUAL_MAIN)
            {
                IControllerModuleBase mainDevice = AddModuleManager.CreateModuleByPartNumber(MainDevicePartNumber);
                if (mainDevice != null)
                {
                    MainDeviceModule_Set(mainDevice);
                }
                ModuleLists.Add(new ControllerModule(DUMMY_MODULE_TYPE.ADD_MODULE_ICON));
            }
            else
            {
                ModuleLists.Add(new ControllerModule(DUMMY_MODULE_TYPE.ADD_RACK_ICON));
            }
        }

        #region Property
        public string comment { get; set; }
        public bool CanModifyAddress { get; set; }
        public string DStartAddress { get; set; }
        public string XStartAddress { get; set; }
        public string YStartAddress { get; set; }
        public string DAddressRange { get; set; }
        public string XAddressRange { get; set; }
        public string YAddressRange { get; set; }

        public int IndexLabel
        {
            get { return GetProperty(() => IndexLabel); }
            set { SetProperty(() => IndexLabel, value); }
        }

        public EnumRackType RackType { get; private set; }
        public FieldbusType FieldBusType { get; set; }

        /// <summary>
        /// A remote rack that holds only its add-rack icon.
        /// </summary>
        public bool IsDummyRack
        {
            get { return ModuleLists.All(m => m.IsDummyModule) && ModuleLists.Any(m => m.DummyType == DUMMY_MODULE_TYPE.ADD_RACK_ICON); }
        }

        public string Name { get { return RackType == EnumRackType.VIRTUAL_MAIN ? "Main Rack" : "Remote Rack " + IndexLabel; } }

        /// <summary>
        /// Slots right of the main device that the main device's description file allows.
        /// </summary>
        public int MaxSlotQuantityInModuleList
        {
            get
            {
                string value = "";
                int quantity;
                DDF.DeviceDescription ddf = MainDeviceModule?.DDF;
                ddf?.Parser.GetValueofAttrByXpath(ddf.CurrentVersion, @"//Product//OrigVersion//InstallLimit", "RSlotQuan", out value, LanguageType.ab);
                return int.TryParse(value, out quantity) && quantity > 0 ? quantity : int.MaxValue;
            }
        }

        public int RegisterInputLengthOfModuleList_NoRTU_InByte
        {
            get { return RealModules.Where(m => m != MainDeviceModule).Sum(m => m.RegInputAddressLength) * 2; }
        }

        public int RegisterOutputLengthOfModuleList_NoRTU_InByte
        {
            get { return RealModules.Where(m => m != MainDeviceModule).Sum(m => m.RegOutputAddressLength) * 2; }
        }

        public ObservableCollection<IControllerModuleBase> ModuleLists
        {
            get { return moduleLists; }
            set
            {
                if (moduleLists != null)
                {
                    moduleLists.CollectionChanged -= ModuleLists_CollectionChanged;
                }
                moduleLists = value;
                if (moduleLists != null)
                {
                    moduleLists.CollectionChanged += ModuleLists_CollectionChanged;
                }
                RaisePropertyChanged(nameof(ModuleLists));
            }
        }

        public IControllerModuleBase MainDeviceModule { get; private set; }

        public ControllerModule SelectedModule
        {
            get { return GetProperty(() => SelectedModule); }
            set { SetProperty(() => SelectedModule, value); }
        }

        private System.Collections.Generic.IEnumerable<IControllerModuleBase> RealModules
        {
            get { return ModuleLists.Where(m => !m.IsDummyModule); }
        }

        private IControllerModuleBase AddModuleIcon
        {
            get { return ModuleLists.FirstOrDefault(m => m.IsDummyModule && m.DummyType != DUMMY_MODULE_TYPE.ADD_POWER_ICON); }
        }
        #endregion

        #region Drag and drop
        public Type DataType { get { return typeof(IControllerModuleBase); } }

        public void Remove(object i)
        {
            RemoveModule(i as IControllerModuleBase);
        }

        public void Drop(ProdListToolBoxItem data, IControllerModuleBase targetModule)
        {
            InsertNewModuleIntoModuleList(data, targetModule);
        }
        #endregion

        #region Method
        public void RemoveEntireModuleList()
        {
            foreach (IControllerModuleBase module in RealModules.Where(m => m != MainDeviceModule).ToList())
            {
                ModuleLists.Remove(module);
            }
        }

        public void RemoveModule(IControllerModuleBase targetModule)
        {
            if (targetModule != null && !targetModule.IsDummyModule && targetModule != MainDeviceModule && ModuleLists.Remove(targetModule))
            {
                MainRackModuleListChangedByManualEvent?.Invoke(targetModule);
            }
        }

        public void ReplaceModuleBySlotIndex(IControllerModuleBase insertModule, int slotIdx)
        {
            if (slotIdx >= 0 && slotIdx < ModuleLists.Count)
            {
                ModuleLists[slotIdx] = insertModule;
            }
        }

        public void ReplaceTargetModuelBySrcModule(ControllerModule srcModule, ControllerModule targetModule)
        {
            ReplaceModuleBySlotIndex(srcModule, ModuleLists.IndexOf(targetModule));
        }

        /// <summary>
        /// Puts srcModule into the slot of targetModule; targetModule and those after it move right.
        /// </summary>
        public void InsertModule(IControllerModuleBase srcModule, IControllerModuleBase targetModule)
        {
            int index = ModuleLists.IndexOf(targetModule);
            ModuleLists.Insert(index < 0 ? ModuleLists.Count : index, srcModule);
        }

        /// <summary>
        /// Adds the module before the add-module icon, which stays last.
        /// </summary>
        public void AddModuleToLast(IControllerModuleBase insertModule)
        {
            IControllerModuleBase icon = AddModuleIcon;
            ModuleLists.Insert(icon == null ? ModuleLists.Count : ModuleLists.IndexOf(icon), insertModule);
        }

        public void AddModuleBySlotIndex(IControllerModuleBase insertModule, int slotIdx)
        {
            ModuleLists.Insert(Math.Max(0, Math.Min(slotIdx, ModuleLists.Count)), insertModule);
        }

        public void AddModuleOnAddModuleIcon(IControllerModuleBase insertModule)
        {
            if (IsAllowToAddModule(insertModule, ModuleLists.IndexOf(AddModuleIcon), true, false, null))
            {
                AddModuleToLast(insertModule);
                MainRackModuleListChangedByManualEvent?.Invoke(insertModule);
            }
        }

        public void AddModuleOnLeftmostAddModuleIcon(IControllerModuleBase insertModule)
        {
            if (IsAllowToAddLeftModule(insertModule, 0, true, false, null))
            {
                ModuleLists.Insert(0, insertModule);
                MainRackModuleListChangedByManualEvent?.Invoke(insertModule);
            }
        }

        /// <summary>
        /// Puts the module first in the list, left of all others (the PLC device, 123, rebuilds
        /// the left side of a scanned rack this way, from the CPU outward).
        /// </summary>
        public void AddModuleToLeftmost(IControllerModuleBase insertModule)
        {
            ModuleLists.Insert(0, insertModule);
        }

        /// <summary>The digital input and output points of the rack's modules, as a scan counted them (123).</summary>
        public int ModulesDigitalInputTotalPoints { get; set; }

        public int ModulesDigitalOutputTotalPoints { get; set; }

        /// <summary>
        /// Creates the module of the product list item and puts it into the slot of targetModule;
        /// on the add-module icon it is added at the end.
        /// </summary>
        public void InsertNewModuleIntoModuleList(ProdListToolBoxItem newModuleItem, IControllerModuleBase targetModule)
        {
            IControllerModuleBase newModule = AddModuleManager.CreateModuleByDDFinfo(newModuleItem.ProductClassCode, newModuleItem.ProductCode, newModuleItem.LastestVersion);
            if (newModule == null)
            {
                return;
            }
            if (targetModule == null || targetModule.IsDummyModule)
            {
                AddModuleOnAddModuleIcon(newModule);
            }
            else if (IsAllowToAddModule(newModule, ModuleLists.IndexOf(targetModule), true, false, null))
            {
                InsertModule(newModule, targetModule);
                MainRackModuleListChangedByManualEvent?.Invoke(newModule);
            }
        }

        public void OnClickToAddOneRemoteRack()
        {
            Event_OnClickToAddNewRemoteRack?.Invoke(this);
        }

        public bool Invoke_Event_OnClickToRemoveRemoteRack()
        {
            return Event_OnClickToRemoveRemoteRack?.Invoke(this) ?? false;
        }

        public int RetIndexOfCPUModule()
        {
            return ModuleLists.IndexOf(MainDeviceModule);
        }

        public void MainDeviceModule_Set(IControllerModuleBase insertModule)
        {
            int index = ModuleLists.IndexOf(MainDeviceModule);
            MainDeviceModule = insertModule;
            if (index >= 0)
            {
                ModuleLists[index] = insertModule;
            }
            else if (!ModuleLists.Contains(insertModule))
            {
                ModuleLists.Insert(0, insertModule);
            }
            RaisePropertyChanged(nameof(MainDeviceModule));
        }

        public void SetDeviceModel(IControllerModuleBase module, DeviceModel deviceModel)
        {
            (module as ControllerModuleBase)?.SetDeviceModel(deviceModel);
            Event_ModuleDIOPointsChanged?.Invoke(module);
        }

        public void DisposeModuleListAndLanguageUpdate()
        {
            foreach (IDisposable module in ModuleLists.OfType<IDisposable>().ToList())
            {
                module.Dispose();
            }
        }

        /// <summary>
        /// Takes over the modules of a rack read from a configuration, the main device included.
        /// </summary>
        public void LoadCfgRack(IVirtualRack cfgRack)
        {
            if (cfgRack.MainDeviceModule != null)
            {
                MainDeviceModule_Set(cfgRack.MainDeviceModule);
            }
            LoadCfgRackModuleWithoutMainDevice(cfgRack);
        }

        public void LoadCfgRackModuleWithoutMainDevice(IVirtualRack cfgRack)
        {
            RemoveEntireModuleList();
            int cpuIndex = cfgRack.ModuleLists.IndexOf(cfgRack.MainDeviceModule);
            for (int i = 0; i < cfgRack.ModuleLists.Count; i++)
            {
                IControllerModuleBase module = cfgRack.ModuleLists[i];
                if (module.IsDummyModule || module == cfgRack.MainDeviceModule)
                {
                    continue;
                }
                if (i < cpuIndex)
                {
                    ModuleLists.Insert(RetIndexOfCPUModule(), module);
                }
                else
                {
                    AddModuleToLast(module);
                }
            }
            comment = cfgRack.comment;
        }

        public int RetSumOfDigitalIOPoint()
        {
            return RealModules.Where(m => m.ModuleType == HWProductFunction.DIO).Sum(m => m.IOPoints);
        }

        public int RetSumOfModuleType(HWProductFunction moduleType)
        {
            return RealModules.Count(m => m.ModuleType == moduleType);
        }

        /// <summary>
        /// Counts the modules on the given side of the main device whose type is not in exceptionList.
        /// </summary>
        public int RetSumOfModuleWithExceptionList(ObservableCollection<HWProductFunction> exceptionList, SetupPosition setupPosition)
        {
            return RealModules.Where(m => m != MainDeviceModule && m.SetupPosition == setupPosition && !exceptionList.Contains(m.ModuleType)).Count();
        }

        /// <summary>
        /// A module fits while a slot right of the main device is free and the checking rules
        /// (when asked for) allow it.
        /// </summary>
        public bool IsAllowToAddModule(IControllerModuleBase srcModule, int slotIndex, bool needUseCheckingRule, bool hideMsgToErrorList, IControllerModuleBase skipConfirmModule)
        {
            int rightModules = ModuleLists.Skip(RetIndexOfCPUModule() + 1).Count(m => !m.IsDummyModule && m != skipConfirmModule);
            if (rightModules >= MaxSlotQuantityInModuleList)
            {
                return false;
            }
            return !needUseCheckingRule || Event_GetIsAllowToAddModule == null
                || Event_GetIsAllowToAddModule(this, srcModule, slotIndex, hideMsgToErrorList, skipConfirmModule);
        }

        public bool IsAllowToAddLeftModule(IControllerModuleBase srcModule, int slotIndex, bool needUseCheckingRule, bool hideMsgToErrorList, IControllerModuleBase skipConfirmModule)
        {
            if (!isExistLeftModuleIcon)
            {
                return false;
            }
            var check = Event_GetIsAllowToAddLeftModule ?? Event_GetIsAllowToAddModule;
            return !needUseCheckingRule || check == null
                || check(this, srcModule, slotIndex, hideMsgToErrorList, skipConfirmModule);
        }

        /// <summary>
        /// The power module icon stands before the main device on racks that show one.
        /// </summary>
        public void AddDefaultPowerModule()
        {
            if (isExistPowerModuleIcon && !ModuleLists.Any(m => m.DummyType == DUMMY_MODULE_TYPE.ADD_POWER_ICON))
            {
                ModuleLists.Insert(0, new ControllerModule(DUMMY_MODULE_TYPE.ADD_POWER_ICON));
            }
        }

        public void HideDefaultPowerModule()
        {
            foreach (IControllerModuleBase icon in ModuleLists.Where(m => m.IsDummyModule && m.DummyType == DUMMY_MODULE_TYPE.ADD_POWER_ICON).ToList())
            {
                ModuleLists.Remove(icon);
            }
        }
        #endregion

        #region OnLine, OffLine During Status Behavior
        public void RemoveModuleListDueToAddByOnLine()
        {
            foreach (IControllerModuleBase module in RealModules.Where(m => m.IsSyncBackFromOnLine && m != MainDeviceModule).ToList())
            {
                ModuleLists.Remove(module);
            }
        }

        public void SetOnlineStatusToDefault()
        {
            foreach (IControllerModuleBase module in RealModules)
            {
                module.StatusIndicator.StatusMatch = StatusIndicator.STATUS_MATCH.HIDE_ICON;
                module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.HIDE_ICON;
                module.StatusIndicator.StatusRun = StatusIndicator.STATUS_RUN.HIDE_ICON;
            }
        }

        public void SetOnlineStatusToMismacth()
        {
            foreach (IControllerModuleBase module in RealModules)
            {
                module.StatusIndicator.StatusMatch = StatusIndicator.STATUS_MATCH.MISMATCH;
            }
        }

        public void SyncOnlineEntireRackModuleStatusToMismacthError()
        {
            foreach (IControllerModuleBase module in RealModules)
            {
                module.StatusIndicator.StatusMatch = StatusIndicator.STATUS_MATCH.MISMATCH;
                module.StatusIndicator.StatusError = StatusIndicator.STATUS_ERROR.ERROR;
            }
        }

        /// <summary>
        /// Marks each module as matching when the device reports a module of the same name in the
        /// same slot right of the main device, else as mismatching.
        /// </summary>
        public void SyncOnLineStatusAndModuleArrangement(ProtocolRack onlineRack, DDF.IoAllocationSettingWhenPowerOnMode mode)
        {
            var rightModules = ModuleLists.Skip(RetIndexOfCPUModule() + 1).Where(m => !m.IsDummyModule).ToList();
            for (int i = 0; i < rightModules.Count; i++)
            {
                ProtocolModule online = onlineRack.ModuleLists.ElementAtOrDefault(i);
                rightModules[i].StatusIndicator.StatusMatch = online != null && online.ModuleName == rightModules[i].ModuleName
                    ? StatusIndicator.STATUS_MATCH.NORMAL : StatusIndicator.STATUS_MATCH.MISMATCH;
            }
            if (MainDeviceModule != null)
            {
                MainDeviceModule.StatusIndicator.StatusMatch = onlineRack.MainDevice?.ModuleName == MainDeviceModule.ModuleName
                    ? StatusIndicator.STATUS_MATCH.NORMAL : StatusIndicator.STATUS_MATCH.MISMATCH;
            }
        }

        public void SyncOnLineModuleArrangement_DVP(ProtocolRack compareTargetRack)
        {
            SyncOnLineStatusAndModuleArrangement(compareTargetRack, default(DDF.IoAllocationSettingWhenPowerOnMode));
        }
        #endregion

        /// <summary>
        /// Keeps each module's Index equal to its slot and its rack number to this rack's label,
        /// then tells the listeners. Dummy modules keep the index they were made with.
        /// </summary>
        private void ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            for (int i = 0; i < ModuleLists.Count; i++)
            {
                if (!ModuleLists[i].IsDummyModule)
                {
                    ModuleLists[i].Index = i;
                }
                ModuleLists[i].IdxOfRack = IndexLabel;
                ModuleLists[i].IsInRemoteRack = RackType == EnumRackType.VIRTUAL_REMOTE;
            }
            Event_VRModuleLists_CollectionChanged?.Invoke(this, e);
            Event_OnFinishUpdateModuleIndex?.Invoke(this);
        }

        public void Dispose()
        {
            if (moduleLists != null)
            {
                moduleLists.CollectionChanged -= ModuleLists_CollectionChanged;
            }
        }
    }
}
