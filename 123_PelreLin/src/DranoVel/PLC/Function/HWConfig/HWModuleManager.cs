/*
 * Keeps one runtime module instance, with its parameter setting, for every hardware module that
 * the configuration UI places in the main rack or in a CANopen, DeviceNet or EtherNetIP remote
 * rack, keyed by the UI module's ID. The ModuleSettingManager drives it through events the
 * constructor subscribes to: each add creates an instance, hooks its change notification and, for
 * AS02LC-A modules, creates an LC wizard manager, and each remove undoes those steps. The same
 * dictionary feeds saving and loading parameter data, as XML or as the latest project structure.
 * The CPU instance is also kept in its own field, so remote rack counts, CANopen work frequency
 * and function-card changes can reach the CPU's parameters. Dispose releases instances, wizards
 * and the AS-FFTP01 card settings, and removes every subscription made in the constructor.
 */
using static PelreLin.DranoVel.Configuration.CommonModel.Hardware.HWinfo;
using static PelreLin.DranoVel.Configuration.CommonModel.Hardware.ConfigFormat;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Devices.Module.DVP_Module;
using PelreLin.DranoVel.Plc.Function.Communication;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Programming.UI.Utility.TreeNode;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// Holds the UI-module-ID-to-instance dictionary, the CPU instance and its parameter setting,
    /// the LC wizard managers and the AS-FFTP01 card settings. The constructor reads CpuHWinfo and
    /// VirtualRackList from the ModuleSettingManager, so both must be set before it runs.
    /// </summary>
    public class HWModuleManager : IDisposable
    {
        #region EventPart


        #region EventAppendToUI-NetworkTreeNodeList
        /// <summary>
        /// 當UI Rack module在main rack裡有任何新增或移除時觸發
        /// newParameterIns == null代表要移除UI-NetworkTreeList裡的TreeNode移除，反之要新增Remote Node,Transfer Node
        /// parameter parameterList (Action:  Add/Remove), 新增model的UIRackModule, null,  
        /// 移除model的UIRackModule, 移除model的對應的新模組ParameterUnit
        /// </summary>
        public Action<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit> Event_SyncNW_MainRack_NIO_Module_Change;

        /// <summary>
        /// Raised when an AS00SCM-A network module is added to a remote rack, with the network
        /// items read from its parameters (only for EtherNetIP, null otherwise) and the rack found
        /// for it. Also raised for any network module removed from a remote rack, with null items;
        /// it is raised before the instance is disposed.
        /// </summary>
        public Action<NotifyCollectionChangedEventArgs, FieldbusType, IControllerModuleBase, Dictionary<int, IParameterItem>, IVirtualRack> Event_SyncNW_RemoteRack_RTU_Module_Change;
        #endregion

        #region Event_LC Wizard Part

        /// <summary>
        /// Upload handler for LC wizards; LCModule_Event_UploadProcess forwards to it and returns
        /// null while nothing is attached. The download, online-monitor, user-command and
        /// connection-status handlers below are forwarded the same way by their own LCModule_Event_
        /// methods.
        /// </summary>
        public Func<ILCCommDataInfo, ILCCommDataInfo> Event_LCWizard_ModuleUpload;
        public Func<ILCCommDataInfo, ILCCommDataInfo> Event_LCWizard_ModuleDownload;
        public Func<bool, List<ILCCommDataInfo>, List<ILCCommDataInfo>> Event_LCWizard_ModuleOnlineMonitor;

        public Func<ILCCommDataInfo, ILCCommDataInfo> Event_LCWizard_ModuleUserCommand;

        public Func<ILCCommDataInfo, ILCCommDataInfo> Event_LCWizard_ModuleCheckConnectionStatus;
        #endregion


        #endregion

        /// <summary>
        /// Supplies the CPU parameter unit, the communication object handed to every module and the
        /// resource passed to FftpParameterSetting; it is set to null on Dispose.
        /// </summary>
        private IPlcResource plcResource;
        private ModuleSettingManager moduleSettingManager;
        /// <summary>
        /// Maps each UI module's ID to its runtime instance across the main rack and all remote
        /// racks, the CPU included. Entries are added only through PhyModuleInstanceList_Add and
        /// removed only through PhyModuleInstanceList_Remove, so the event hooks and LC wizard
        /// entries stay paired with them. Adding an ID that is already present throws, because
        /// Dictionary.Add rejects duplicate keys.
        /// </summary>
        private Dictionary<object, PLCModuleBase> moduleInstanceList = new Dictionary<object, PLCModuleBase>();
        /// <summary>
        /// Tree node keyed by the CPU product type and appended to the CPU parameter unit;
        /// double-clicking the CPU module raises this node's DoubleClick.
        /// </summary>
        private ITreeNodeItem cpuNode;
        /// <summary>
        /// Set only when the CPU module is added to the main rack; it stays null until then, so the
        /// CPU-related methods check it or test it with 'is ASModule' before use.
        /// </summary>
        private PLCModuleBase CPUPhyModule;
        /// <summary>
        /// Taken from plcResource.ParameterUnit in the constructor and handed to the CPU module
        /// instance. Parameter_SetASRemoteAmount writes the remote rack amount through this
        /// reference.
        /// </summary>
        private PlcParameterSetting cpuParameterInstance;
        /// <summary>
        /// Exists only while the CPU's last function card is an AS-FFTP01; it is created and
        /// disposed by the AsFFTP01_ methods.
        /// </summary>
        private FftpParameterSetting fftpParameterSetting;

        /// <summary>
        /// One LCWizardManager per AS02LC-A module, keyed by the same UI module ID as
        /// moduleInstanceList; other module types get no entry.
        /// </summary>
        private Dictionary<object, LCWizardManager> lcWizardManagerDict;

        /// <summary>
        /// 為了holdon 編輯model 時的temp parameter setting, 方便之後復原
        /// </summary>
        private XElement backupModuleParamerter;

        /// <summary>
        /// A UI module whose DDF product series is in this list gets an ASModule instance; a series
        /// in the DVP list below gets a DVPModule. A series in neither list gets no instance.
        /// </summary>
        private List<string> Product_Series_AS = new List<string>() { "AS300", "AS200", "AS100", "AS" };
        private List<string> Product_Series_DVP = new List<string>() { "DVP", "DVP-E", "DVP-S" };

        /// <summary>
        /// Module Part Number名稱
        /// </summary>
        private string MODULE_NAME_AS04SIL_A = "AS04SIL-A";
        private string MODULE_NAME_AS00SCM_A = "AS00SCM-A";


        #region Dispose相關
        // 偵測多餘的呼叫
        private bool disposedValue = false;
        #endregion Dispose

        /// <summary>
        /// For Debug print information
        /// </summary>
        private HWMsg HWMsg = new HWMsg();
        /// <summary>
        /// Raised with "Parameter_Chg" whenever any registered module's parameter data changes.
        /// </summary>
        public NotifyHWCfgChange notifyHWchange = new NotifyHWCfgChange(HWFuncList.Parameter);

        /// <summary>
        /// The CPU parameter setting must be taken from the resource first, because
        /// InitNewHWModule_MainRack hands it to the CPU instance when the CPU module arrives
        /// through the events hooked next.
        /// </summary>
        public HWModuleManager(IPlcResource plcResource, ModuleSettingManager msManager)
        {
            this.plcResource = plcResource;
            moduleSettingManager = msManager;
            cpuParameterInstance = this.plcResource.ParameterUnit as PlcParameterSetting;
            InitEventOfModuleSettingManager();

            #region For UI部分初始化
            // The remaining arguments are passed as null; only the CPU product type is used, both
            // as the node's label and as its key.
            cpuNode = GeneralMotherNode.Create(moduleSettingManager.CpuHWinfo.Ddf.Product.ProdType, null, null, null, null, null, null);
            ((IKeyword)cpuNode).Key = moduleSettingManager.CpuHWinfo.Ddf.Product.ProdType;
            // Attaching the node here puts the CPU's parameter editor in the tree before any
            // module instance exists.
            this.plcResource.ParameterUnit.AppendTreeNode(cpuNode);
            #endregion
            lcWizardManagerDict = new Dictionary<object, LCWizardManager>();
        }


        #region For HW Part
        /// <summary>
        /// 由VM/MD檔 Generate Module Instance 與對應的Parameter Instance
        /// </summary>
        /// <param name="IsRTU">用主要是來辨別，AS-SCM的，模擬成RTU，但它還是main rack module</param>
        /// <param name="RTUFieldbusType">用來辨別此module 是屬於哪個fieldbus</param>
        /// <param name="Communication"></param>
        /// <param name="UIModule"></param>
        /// <param name="CPUParameterSetting"></param>
        /// <returns></returns>
        public PLCModuleBase GeneratePLCModule(bool IsRTU, FieldbusType RTUFieldbusType, IPlcCommunication Communication, IControllerModuleBase UIModule, PlcParameterSetting CPUParameterSetting = null)
        {
            // Returns null when the product series is neither AS nor DVP; callers then add a null
            // instance to the dictionary.
            PLCModuleBase plumbModule = null;
            if (Product_Series_AS.Contains(UIModule.DDF.Product.ProdSeries))
            {
                // Both module constructors receive plcResource.Communication. For the CPU the
                // caller passes its PlcParameterSetting; for every other module this argument is
                // null.
                plumbModule = new ASModule(IsRTU, RTUFieldbusType, plcResource.Communication, UIModule, CPUParameterSetting);
            }
            else if (Product_Series_DVP.Contains(UIModule.DDF.Product.ProdSeries))
            {
                plumbModule = new DVPModule(IsRTU, RTUFieldbusType, plcResource.Communication, UIModule, CPUParameterSetting);

                #region DVP SA Use
                // A null CPUParameterSetting means a non-CPU DVP module. Such modules get their
                // index from Event_GetDVPModuleIndex, which works it out from the module's place
                // relative to the CPU in the main rack.
                if (CPUParameterSetting == null && plumbModule.ParameterSetting!= null)
                {
                    plumbModule.ParameterSetting.EventGetModuleIndex += Event_GetDVPModuleIndex;
                }
                #endregion
            }

            return plumbModule;
        }

        /// <summary>
        /// ModuleSettingManager 註冊事件
        /// </summary>
        private void InitEventOfModuleSettingManager()
        {
            // Delegate.Combine appends these handlers to any already attached, so the
            // ModuleSettingManager's other subscribers keep working; Dispose detaches each one
            // with a matching Delegate.Remove.
            moduleSettingManager.Event_MainRack_Module_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Combine(moduleSettingManager.Event_MainRack_Module_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(MainRack_ModuleLists_CollectionChanged));
            moduleSettingManager.Event_CANopenRack_ModuleLists_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Combine(moduleSettingManager.Event_CANopenRack_ModuleLists_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(CANopenRack_ModuleLists_CollectionChanged));
            moduleSettingManager.Event_DeviceNetRack_ModuleLists_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Combine(moduleSettingManager.Event_DeviceNetRack_ModuleLists_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(DeviceNetRack_ModuleLists_CollectionChanged));
            moduleSettingManager.Event_EIPRack_ModuleLists_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Combine(moduleSettingManager.Event_EIPRack_ModuleLists_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(EIPRack_ModuleLists_CollectionChanged));

            moduleSettingManager.Event_DoubleClickOnModule = (Action<IControllerModuleBase>)Delegate.Combine(moduleSettingManager.Event_DoubleClickOnModule, new Action<IControllerModuleBase>(DoubleClickOnModule));
            moduleSettingManager.Event_OpenASFFTP01ParameterSetting = (Action<IControllerModuleBase>)Delegate.Combine(moduleSettingManager.Event_OpenASFFTP01ParameterSetting, new Action<IControllerModuleBase>(OpenASFFTP01ParameterSetting));

            moduleSettingManager.Event_HW_OpenLCWizard = (Action<IControllerModuleBase>)Delegate.Combine(moduleSettingManager.Event_HW_OpenLCWizard, new Action<IControllerModuleBase>(OpenLCWizard));

            // These three rack-list events fire when whole remote racks are added or removed; each
            // one leads to a recount of the remote rack amount in the CPU parameters.
            moduleSettingManager.VirtualRackList.Event_CanopenRackList_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Combine(moduleSettingManager.VirtualRackList.Event_CanopenRackList_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(Method_Event_CanopenRackList_CollectionChanged));

            moduleSettingManager.VirtualRackList.Event_DeviceNetRackList_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Combine(moduleSettingManager.VirtualRackList.Event_DeviceNetRackList_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(Method_Event_DeviceNetRackList_CollectionChanged));

            moduleSettingManager.VirtualRackList.Event_EipRackList_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Combine(moduleSettingManager.VirtualRackList.Event_EipRackList_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(Method_Event_EipRackList_CollectionChanged));

            // The copy and restore hooks act as a pair around a module edit: copy saves the
            // focused module's parameters to backupModuleParamerter and restore parses that saved
            // copy back.
            moduleSettingManager.Event_HW_ModuleEdit_Copy_FocusModuleParameter = (Func<IControllerModuleBase, IVirtualRack, bool>)Delegate.Combine(moduleSettingManager.Event_HW_ModuleEdit_Copy_FocusModuleParameter, new Func<IControllerModuleBase, IVirtualRack, bool>(Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter));
            moduleSettingManager.Event_HW_ModuleEdit_Restore_FocusModuleParameter = (Func<IControllerModuleBase, IVirtualRack, bool>)Delegate.Combine(moduleSettingManager.Event_HW_ModuleEdit_Restore_FocusModuleParameter, new Func<IControllerModuleBase, IVirtualRack, bool>(Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter));

            // Lets a change of the online flag reach every module's parameter setting.
            moduleSettingManager.PropertyChanged += ModuleSettingManager_PropertyChanged;

        }
        private void ModuleSettingManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts only to IsEnableOnLine and pushes the new value to every instance that has a
            // parameter setting; other property changes are ignored.
            if (e.PropertyName == nameof(moduleSettingManager.IsEnableOnLine))
            {
                foreach (KeyValuePair<object, PLCModuleBase> kv in moduleInstanceList.Where(s => s.Value.ParameterSetting != null))
                {
                    if (kv.Value.ParameterSetting != null)
                    {
                        kv.Value.ParameterSetting.UpdateIsOnlineState(moduleSettingManager.IsEnableOnLine);
                    }
                }
            }
        }
        /// <summary>
        /// 當model copy時還原之前編輯的parameter data
        /// </summary>
        /// <param name="UImodule"></param>
        /// <param name="moduleRack"></param>
        /// <returns></returns>
        private bool Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(IControllerModuleBase UImodule, IVirtualRack moduleRack)
        {
            // Parses whatever the latest copy call stored, so the copy handler must run first for
            // the same module. Returns false when the ID has no instance.
            bool result = false;

            PLCModuleBase plcInstance = GetModuleInstanceByModuleID(UImodule.ID);
            if (plcInstance != null)
            {
                plcInstance.ParameterSetting.ParserXml(backupModuleParamerter);
                result = true;
            }

            return result;
        }
        /// <summary>
        /// 當model copy時先back up focus module的parameter data
        /// </summary>
        /// <param name="UImodule"></param>
        /// <param name="moduleRack"></param>
        /// <returns></returns>
        private bool Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(IControllerModuleBase UImodule, IVirtualRack moduleRack)
        {
            // A fresh backup element is created even when the module has no instance; a later
            // restore then parses this empty element instead of older data.
            bool result = false;

            PLCModuleBase plcInstance = GetModuleInstanceByModuleID(UImodule.ID);
            backupModuleParamerter = new XElement("BackupModuleParameter");
            if (plcInstance != null)
            {
                plcInstance.ParameterSetting.AppendXml(backupModuleParamerter);
                result = true;
            }

            return result;
        }

        /// <summary>
        /// 依UIModuleID來取得對應的parameter setting工具，為了方便EX2的parameter unit的指定使用
        /// </summary>
        /// <param name="uiModule"></param>
        /// <returns></returns>
        public IPlcParameterSetting GetParameterByModule(IControllerModuleBase uiModule)
        {
            // Returns null for a null UI module, for an ID with no instance, or for an instance
            // whose parameter setting is null.
            IPlcParameterSetting result = null;
            if (uiModule != null)
            {
                PLCModuleBase plcInstane = GetModuleInstanceByModuleID(uiModule.ID);
                if (plcInstane != null)
                {
                    result = plcInstane.ParameterSetting;
                }
            }
            return result;
        }

        /// <summary>
        /// 依ModuleID取得PLCModuleBase instance 包含虛擬空置模組
        /// </summary>
        /// <param name="moduleID"></param>
        /// <returns></returns>
        public PLCModuleBase GetModuleInstanceByModuleID(object moduleID)
        {
            // A null moduleID makes ContainsKey throw ArgumentNullException; the catch logs it and
            // the method returns null, just as it does for an unknown ID.
            PLCModuleBase instance = null;
            try
            {
                if (moduleInstanceList.ContainsKey(moduleID))
                {
                    instance = moduleInstanceList[moduleID];
                }
            }
            catch (Exception e)
            {
                string errorMsg = HardwareConfiguration.GetCurrentMethodInfo();
                errorMsg = errorMsg + "Can't find the moduleID in the moduleInstanceList ";
                HardwareConfiguration.WriteToLog(errorMsg, e);
            }

            return instance;
        }

        /// <summary>
        /// 取得IParameterUnit instance by 虛擬空置模組的model
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="isExist"></param>
        /// <returns></returns>
        public IPlcParameterSetting GetParameterByModuleID(object moduleID, out bool isExist)
        {
            // isExist reports only whether an instance is registered; the returned setting can
            // still be null when the instance has no parameter setting.
            PLCModuleBase moduleInstane = GetModuleInstanceByModuleID(moduleID);
            if (moduleInstane == null)
            {
                isExist = false;
            }
            else
            {
                isExist = true;
            }
            return moduleInstane?.ParameterSetting;
        }

        /// <summary>
        /// Returns true whenever an instance is registered, even if its ParameterSetting is null.
        /// </summary>
        public bool TryGetParameterByModuleId(object moduleId, out IPlcParameterSetting parameterSetting)
        {
            PLCModuleBase module = GetModuleInstanceByModuleID(moduleId);

            if (module == null)
            {
                parameterSetting = null;
                return false;
            }

            parameterSetting = module.ParameterSetting;
            return true;
        }

        /// <summary>
        /// 依moduleID找到對應的PLCModuleBase instance， 然後執行add parameter editor到該module
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="sourceNode"></param>
        public void AppendParameterEditorFuncByModuleID(object moduleID, ITreeNodeItem sourceNode)
        {
            // The tree node is appended to the parameter setting of the instance registered under
            // moduleID. A null moduleID or a null sourceNode is only logged.
            if (moduleID != null && sourceNode != null)
            {
                GetModuleInstanceByModuleID(moduleID).ParameterSetting.AppendTreeNode(sourceNode);
            }
            else
            {
                string WriteLogStringStart = HardwareConfiguration.GetCurrentMethodInfo();
                string errorMsg = "Can't append parameter editor";
                HardwareConfiguration.WriteToLog(WriteLogStringStart + errorMsg, null);
            }
        }
        #endregion

        #region For Save / Load module Config && HW parameter config
        /// <summary>
        /// Writes one ParameterInfoList element into source: a Module-CPU entry first, then one
        /// Module entry per non-CPU module. Any other configType gives an element holding no
        /// modules.
        /// </summary>
        public void AppendModuleAndParameterIntoXml(XElement source, CFG_TYPE configType)
        {
            XElement moduleParameterList = new XElement("ParameterInfoList");

            // A project config takes every non-CPU instance in the dictionary, remote rack modules
            // included, in dictionary enumeration order.
            if (configType == CFG_TYPE.PROJECT_CONFIG)
            {
                XElement prePlcParameterData = ConvPlcCPUParameterIntoXml();
                moduleParameterList.Add(prePlcParameterData);

                // The index counts only written modules, so it runs 0, 1, 2 without gaps even
                // though the CPU entries are skipped.
                int index = 0;
                foreach (KeyValuePair<object, PLCModuleBase> kv in moduleInstanceList)
                {
                    if (kv.Value.DDF.Product.ProductFunction != HWProductFunction.CPU)
                    {
                        XElement PlcModuleParameterData = ConvPlcModuleAndParameterIntoXml(kv.Key.ToString(), kv.Value, index);
                        index++;
                        moduleParameterList.Add(PlcModuleParameterData);
                    }
                }
            }
            else if (configType == CFG_TYPE.HW_CONFIG)
            {
                XElement prePlcParameterData = ConvPlcCPUParameterIntoXml();
                moduleParameterList.Add(prePlcParameterData);

                int index = 0;
                // A hardware config takes only the main rack, in rack order, and skips empty
                // slots, dummy modules, the CPU and motion controller bases. Example: a rack of
                // CPU, A, dummy, B writes A as index 0 and B as index 1.
                if (moduleSettingManager != null && moduleSettingManager.VirtualRackList != null && moduleSettingManager.VirtualRackList.MainRack != null)
                {
                    int mainRackModuleAmount = moduleSettingManager.VirtualRackList.MainRack.ModuleLists.Count();
                    for (int i = 0; i < mainRackModuleAmount; i++)
                    {
                        IControllerModuleBase controllerModuleBase = moduleSettingManager.VirtualRackList.MainRack.ModuleLists[i];
                        if (controllerModuleBase != null && controllerModuleBase.IsDummyModule == false && controllerModuleBase.ModuleType != HWProductFunction.CPU && controllerModuleBase.ModuleType != HWProductFunction.TypeMotionControllerBase)
                        {
                            PLCModuleBase phyModule = GetModuleInstanceByModuleID(controllerModuleBase.ID);
                            XElement PlcModuleParameterData = ConvPlcModuleAndParameterIntoXml(controllerModuleBase.ID.ToString(), phyModule, index);
                            index++;
                            moduleParameterList.Add(PlcModuleParameterData);
                        }
                    }
                }
            }

            source.Add(moduleParameterList);
        }

        private XElement ConvPlcCPUParameterIntoXml()
        {
            // The CPU entry carries no attributes, only its ParameterEditor data;
            // LoadConfigFromFile reads it back through CfgHWModuleCPU.
            XElement moudleInstanceSaveXml = new XElement("Module-CPU");

            XElement ParameterEditorXml = new XElement("ParameterEditor");
            ((plcResource.ParameterUnit as PlcParameterSetting)).AppendXml(ParameterEditorXml);
            moudleInstanceSaveXml.Add(ParameterEditorXml);

            return moudleInstanceSaveXml;

        }

        /// <summary>
        /// 將Xml檔裡的每個模組的parameter data
        /// </summary>
        /// <param name="moduleID"></param>
        /// <param name="moduleIns"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        private XElement ConvPlcModuleAndParameterIntoXml(string moduleID, PLCModuleBase moduleIns, int index)
        {
            // Index, part number, DDF version, UI module ID and the instance's own ID are written
            // as attributes; CfgHWModuleParaInfoList reads them back when loading.
            XElement moudleInstanceSaveXml = new XElement("Module");
            moudleInstanceSaveXml.Add(new XAttribute("Index", index));
            moudleInstanceSaveXml.Add(new XAttribute("PartNumber", moduleIns.DDF.Product.ProdType));
            moudleInstanceSaveXml.Add(new XAttribute("DDFVersion", moduleIns.DDF.CurrentVersion));
            moudleInstanceSaveXml.Add(new XAttribute("ModuleID", moduleID));
            moudleInstanceSaveXml.Add(new XAttribute("ModulePhyID", moduleIns.ID));

            XElement ParameterEditorXml = new XElement("ParameterEditor");
            moduleIns.ParameterSetting.AppendXml(ParameterEditorXml);
            moudleInstanceSaveXml.Add(ParameterEditorXml);

            return moudleInstanceSaveXml;
        }

        #region to solve Project History  dependency problem 
        /// <summary>
        /// return a Dictionary
        /// </summary>
        /// <returns></returns>
        public Dictionary<object, PLCModuleBase> GetModuleListInstance() => moduleInstanceList;

        /// <summary>
        /// 取得CPU module的FCOPM Working Mode
        /// </summary>
        /// <returns></returns>
        public ENUM_AS_FCOPM_WORK_MODE GetCpuAsFcopmWorkMode()
        {
            // Returns None when no CPU has been added or when the CPU instance is not an ASModule.
            if (CPUPhyModule is ASModule asModule)
            {
                return asModule.AS_CANOPEN_WORK_MODE;
            }
            return ENUM_AS_FCOPM_WORK_MODE.None;
        }
        /// <summary>
        /// 為project history 紀錄所有模組的Xml parameter data
        /// </summary>
        /// <param name="source"></param>
        public void CloneModulesParameterData(XElement source)
        {
            // Builds the same Module layout as ConvPlcModuleAndParameterIntoXml, but its parameter
            // content comes from CloneSpecificData rather than AppendXml.
            // RecoverModulesParameterData reads this output back. A null source writes nothing.
            if (source != null)
            {
                XElement moudleinstanceParameterList = new XElement("ParameterInfoList");

                int index = 0;
                foreach (KeyValuePair<object, PLCModuleBase> kv in moduleInstanceList)
                {
                    string moduleID = kv.Key.ToString();
                    PLCModuleBase moduleIns = kv.Value;

                    //排除left-most cpu，因為parameterData那部分有寫到
                    if (moduleIns.DDF.Product.ProductFunction != HWProductFunction.CPU)
                    {
                        //模仿ConvPlcModuleAndParameterIntoXml寫法
                        XElement moudleInstanceSaveXml = new XElement("Module");
                        moudleInstanceSaveXml.Add(new XAttribute("Index", index));
                        moudleInstanceSaveXml.Add(new XAttribute("PartNumber", moduleIns.DDF.Product.ProdType));
                        moudleInstanceSaveXml.Add(new XAttribute("DDFVersion", moduleIns.DDF.CurrentVersion));
                        moudleInstanceSaveXml.Add(new XAttribute("ModuleID", moduleID));
                        moudleInstanceSaveXml.Add(new XAttribute("ModulePhyID", moduleIns.ID));

                        XElement ParameterEditorXml = new XElement("ParameterEditor");
                        // CloneSpecificData receives the ParameterEditor element, and its return
                        // value is then added to that element as a child.
                        XElement subElement = moduleIns.ParameterSetting.CloneSpecificData(ParameterEditorXml);
                        ParameterEditorXml.Add(subElement);

                        moudleInstanceSaveXml.Add(ParameterEditorXml);

                        moudleinstanceParameterList.Add(moudleInstanceSaveXml);

                        index++;
                    }

                }

                source.Add(moudleinstanceParameterList);
            }
        }
        #endregion

        /// <summary>
        /// Save Load for Latest_project structure file Method
        /// </summary>
        /// <param name="projectVirtualRack"></param>
        public void GetLatestProjectStructure_ParameterSetting(Project_VirtualRack projectVirtualRack)
        {
            // Fills each non-CPU project module's ParameterSetting from its matching instance.
            // Matching compares the dictionary key's ToString() with the module's ModuleID text;
            // modules without a match keep their current value.
            List<Project_CfgModule> moudleList = GetAllModuleList(projectVirtualRack);
            foreach (var module in moudleList)
            {
                if (module.ModuleType != HWProductFunction.CPU)
                {
                    var plcInstance = moduleInstanceList.FirstOrDefault(x => x.Key.ToString() == module.ModuleID).Value;
                    if (plcInstance != null)
                    {
                        // The 'as' cast leaves ParameterSetting null when
                        // GetLatestProjectStructure returns some other type.
                        module.ParameterSetting = plcInstance.ParameterSetting.GetLatestProjectStructure() as Project_ParameterSetting;
                    }
                }
            }
        }


        /// <summary>
        /// 由config xml載入CPU與各模組的parameter data
        /// </summary>
        /// <param name="source"></param>
        public void LoadConfigFromFile(XElement source)
        {
            // First() throws InvalidOperationException when the XML has no ParameterInfoList
            // element, so the source must come from AppendModuleAndParameterIntoXml output or
            // something laid out the same way.
            XElement innerProduct = source.Descendants("ParameterInfoList").First();      // target node on the config xml
            CfgHWModuleParaInfoList cfgHWModuleParaInfoList = new CfgHWModuleParaInfoList(innerProduct);

            // The CPU parameters are applied before the module parameters, and only when the file
            // holds CPU parameter data.
            if (cfgHWModuleParaInfoList.CfgHWModuleCPU.ParameterSaveXml != null)
            {
                (plcResource.ParameterUnit as PlcParameterSetting).ParserXml(cfgHWModuleParaInfoList.CfgHWModuleCPU.ParameterSaveXml);
            }

            // Parameter data can only be applied to modules that already have instances; the main
            // rack and remote racks must be rebuilt from the same file before this runs, and IDs
            // with no instance are only logged.
            foreach (CfgHWModule cfgHWModule in cfgHWModuleParaInfoList.CfgHWModuleList)
            {
                PLCModuleBase phyModule = GetModuleInstanceByModuleID(cfgHWModule.ModuleID);
                try
                {
                    if (phyModule != null)                                                               // 先找有沒有這個已存在於實體model list裡的phyModule
                    {
                        // 有這個phymodule時, 直接從ParameterSaveXml get parameter data
                        phyModule.ParameterSetting.ParserXml(cfgHWModule.ParameterSaveXml);
                    }
                    else
                    {
                        HWMsg.WriteToLog("HWConfig: Append the parameter editor data error. Module Name = " + cfgHWModule.PartNumber + " ModuleID = " + cfgHWModule.ModuleID, null);
                    }
                }
                catch (Exception)
                {
                    // Any exception from ParserXml propagates to the caller unchanged, and the
                    // remaining modules are not loaded.
                    throw;
                }
            }

        }


        #region Save Load for Latest_project structure file
        /// <summary>
        /// Save Load for Latest_project structure file Method
        /// </summary>
        /// <param name="projectVirtualRack"></param>
        public void LoadProjectStructure(Project_VirtualRack projectVirtualRack)
        {
            // Uses the same module list as the save path, but also skips dummy modules, which
            // never get instances here.
            List<Project_CfgModule> moudleList = GetAllModuleList(projectVirtualRack);
            foreach (var module in moudleList)
            {
                if (module.IsDummy == false && module.ModuleType != HWProductFunction.CPU)
                {
                    PLCModuleBase phyModule = GetModuleInstanceByModuleID(module.ModuleID);
                    if (phyModule != null)
                    {
                        // The instance's own parameter setting is passed as the target together
                        // with the project's stored setting as the source.
                        phyModule.ParameterSetting.LoadProjectStructureForHWModule(phyModule.ParameterSetting, module.ParameterSetting);
                    }
                    else
                    {
                        HWMsg.WriteToLog("HWConfig: Append parameter editor data error. Module Name = " + module.PartNumber + " ModuleID = " + module.ModuleID, null);
                    }
                }
            }
        }

        /// <summary>
        /// Get latest project structure的所有module list(main rack與remote rack)
        /// </summary>
        /// <param name="projectVirtualRack"></param>
        /// <returns></returns>
        private List<Project_CfgModule> GetAllModuleList(Project_VirtualRack projectVirtualRack)
        {
            // Main rack modules come first, then each remote rack's items in list order. A null
            // main rack is skipped, but RemoteRackList must not be null.
            List<Project_CfgModule> moduleList = new List<Project_CfgModule>();
            if (projectVirtualRack.MainRack != null)
            {
                foreach (var moduleIns in projectVirtualRack.MainRack.ModuleList)
                {
                    moduleList.Add(moduleIns);
                }
            }

            foreach (var remoteRack in projectVirtualRack.RemoteRackList)
            {
                foreach (var rackItem in remoteRack.RackItemList)
                {
                    foreach (var moduleIns in rackItem.ModuleList)
                    {
                        moduleList.Add(moduleIns);
                    }
                }
            }
            return moduleList;
        }

        /// <summary>
        /// Save Load for History project structure Method
        /// </summary>
        /// <param name="oldDeviceInfo"></param>
        /// <param name="source"></param>
        public void RecoverModulesParameterData(OldDeviceInfo oldDeviceInfo, XElement source)
        {
            // Counterpart of CloneModulesParameterData for project history. Modules whose IDs no
            // longer have instances are skipped silently, with no log entry.
            if (source != null)
            {
                CfgHWModuleParaInfoList cfgHWModuleParaInfoList = new CfgHWModuleParaInfoList(source.Descendants("ParameterInfoList").First());      // target node on the config xml
                if (cfgHWModuleParaInfoList != null)
                {
                    foreach (CfgHWModule cfgHWModule in cfgHWModuleParaInfoList.CfgHWModuleList)
                    {
                        PLCModuleBase phyModule = GetModuleInstanceByModuleID(cfgHWModule.ModuleID);
                        if (phyModule != null)
                        {
                            // for History Project
                            phyModule.ParameterSetting.RecoverSpecificData(oldDeviceInfo, cfgHWModule.ParameterSaveXml);
                        }
                    }
                }
            }
        }
        #endregion

        #endregion


        #region Module instance 管理
        /// <summary>
        /// 依main rack的UI module建立對應的PLCModuleBase instance，CPU module會另外註冊相關事件
        /// </summary>
        /// <param name="UIModule"></param>
        /// <returns></returns>
        public PLCModuleBase InitNewHWModule_MainRack(IControllerModuleBase UIModule)
        {
            // The CPU is the only module that receives cpuParameterInstance and the only one
            // recorded in CPUPhyModule; its CANopen and function-card events are hooked only when
            // it is an ASModule.
            PLCModuleBase plumbModule = null;
            if (UIModule.ModuleType == HWProductFunction.CPU)
            {
                plumbModule = GeneratePLCModule(false, FieldbusType.NONE, plcResource.Communication, UIModule, cpuParameterInstance);
                ASModule asModule = plumbModule as ASModule;
                if (asModule != null)
                {
                    // Both handlers are removed again in RemvoePhyModuleInstance, which takes the
                    // same ASModule path for CPU modules.
                    asModule.Event_ChangeCANOpen_MaxRemoteRackAmount += Event_Method_CANOpen_ChangeMaxRemoteRackAmount;
                    asModule.Event_ToUpdateRTUFreqDueCPUFreqIsChange += Event_Method_ToUpdateRTUFreqDueCPUFreqIsChange;
                    // Function card changes are followed only for CPUs that have a
                    // FunctionCardManager; RemvoePhyModuleInstance checks the same condition
                    // before unhooking.
                    if (UIModule.FunctionCardManager != null)
                    {
                        UIModule.Event_ChangeFunctionCard += Event_CPU_ChangeFunctionCard;
                    }
                }
                PhyModuleInstanceList_Add(UIModule.ID, plumbModule);
                CPUPhyModule = plumbModule;
            }
            else
            {
                plumbModule = GeneratePLCModule(false, FieldbusType.NONE, plcResource.Communication, UIModule);
                PhyModuleInstanceList_Add(UIModule.ID, plumbModule);
            }
            return plumbModule;
        }

        private void PhyModuleInstanceList_Add(object UIModuleID, PLCModuleBase phyModule)
        {
            // The entry must exist before AddLCWizardInstance runs, because that method finds the
            // module by looking up this same ID.
            moduleInstanceList.Add(UIModuleID, phyModule);
            if (phyModule.ParameterSetting != null)
            {
                // Every parameter change on a registered module becomes a "Parameter_Chg"
                // notification through ParameterSetting_OnParameterDataChanged.
                phyModule.ParameterSetting.OnParameterDataChanged += ParameterSetting_OnParameterDataChanged;
            }
            AddLCWizardInstance(UIModuleID);
        }

        private void PhyModuleInstanceList_Remove(object UIModuleID)
        {
            // An unknown ID does nothing, so a second removal of the same module is harmless.
            if (moduleInstanceList.ContainsKey(UIModuleID))
            {
                PLCModuleBase phyModule = moduleInstanceList[UIModuleID];
                if (phyModule.ParameterSetting != null)
                {
                    phyModule.ParameterSetting.OnParameterDataChanged -= ParameterSetting_OnParameterDataChanged;
                    // Removing the DVP index handler is harmless for modules that never had it
                    // attached, because removing a handler that is not attached has no effect.
                    phyModule.ParameterSetting.EventGetModuleIndex -= Event_GetDVPModuleIndex;
                }
                // The LC wizard is removed before the dictionary entry, because
                // RemoveLCWizardInstance looks up the module through this same ID.
                RemoveLCWizardInstance(UIModuleID);
                moduleInstanceList.Remove(UIModuleID);
            }
        }

        private void ParameterSetting_OnParameterDataChanged(object sender, EventArgs e)
        {
            notifyHWchange.RaiseConfigChanged("Parameter_Chg");
        }

        /// <summary>
        /// CPU的CANopen頻率改變時，同步更新各CANopen remote rack主模組的頻率
        /// </summary>
        /// <param name="CPUFrequency"></param>
        private void Event_Method_ToUpdateRTUFreqDueCPUFreqIsChange(string CPUFrequency)
        {
            // Pushes the CPU's new frequency text to the main device of every non-dummy CANopen
            // remote rack that has an ASModule instance. Modules whose instance is missing, or is
            // not an ASModule, are skipped.
            foreach (IVirtualRack rack in moduleSettingManager?.VirtualRackList?.CANopenRackList)
            {
                if (rack != null && !rack.IsDummyRack && rack.MainDeviceModule != null)
                {
                    PLCModuleBase rtuModule = GetModuleInstanceByModuleID(rack.MainDeviceModule.ID);
                    if (rtuModule != null)
                    {
                        ASModule asModule = rtuModule as ASModule;
                        if (asModule != null)
                        {
                            asModule.Parameter_Set_CANopen_WorkFrequency(CPUFrequency);
                        }
                    }
                }
            }
        }

        private void Event_Method_CANOpen_ChangeMaxRemoteRackAmount(int maxAmount, IControllerModuleBase module)
        {
            // Only a change raised for a CPU module is handled. The new limit is stored on the
            // rack list first, and then the CPU parameter is recounted from the current CANopen
            // rack amount.
            if (module != null && module.ModuleType == HWProductFunction.CPU && moduleSettingManager != null && moduleSettingManager.VirtualRackList != null)
            {
                FieldbusType fieldbusType = FieldbusType.CANopen;
                moduleSettingManager.VirtualRackList.SetMaxRemoteRackAmountByFieldbus(fieldbusType, maxAmount);
                Update_Parameter_RackAmount(fieldbusType);
            }
        }

        private void RemvoePhyModuleInstance(IControllerModuleBase UImodule)
        {
            if (UImodule != null)
            {
                // The instance is read before the dictionary entry is removed, so its event
                // handlers can still be detached and it can be disposed afterwards.
                PLCModuleBase phyModule = GetModuleInstanceByModuleID(UImodule.ID);
                if (UImodule.ModuleType == HWProductFunction.CPU)
                {
                    ASModule cpuModule = phyModule as ASModule;
                    if (cpuModule != null)
                    {
                        cpuModule.Event_ChangeCANOpen_MaxRemoteRackAmount -= Event_Method_CANOpen_ChangeMaxRemoteRackAmount;
                        cpuModule.Event_ToUpdateRTUFreqDueCPUFreqIsChange -= Event_Method_ToUpdateRTUFreqDueCPUFreqIsChange;
                        if (UImodule.FunctionCardManager != null)
                        {
                            UImodule.Event_ChangeFunctionCard -= Event_CPU_ChangeFunctionCard;
                            // Losing the CPU also disposes any AS-FFTP01 card settings, because
                            // they belong to the CPU's function card.
                            AsFFTP01_RemoveParameterSetting();
                        }
                    }
                }
                if (phyModule != null)
                {
                    ASModule asModule = phyModule as ASModule;
                    if (asModule != null)
                    {
                        // Detaches the frequency query attached to AS00SCM-A modules in CANopen
                        // racks; for any other ASModule the removal has no effect.
                        asModule.Event_GetCPU_FCOPM_WorkFrequency -= Method_Event_GetCPU_FCOPM_WorkFrequency;
                    }
                }
                PhyModuleInstanceList_Remove(UImodule.ID);
                if (phyModule != null)
                {
                    // Dispose runs after the dictionary removal, so the disposed instance can no
                    // longer be found by ID.
                    phyModule.Dispose();
                    phyModule = null;
                }
            }
        }
        #endregion


        #region 事件
        /// <summary>
        /// mainRack UI module(不會包含remote rack內的UI module)在module list有變化時會觸發
        /// 目前主要觸發來源就是 ModuleConfigurationView -> MainrackUI_ChangeCountEvent的部分
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset actions fall into the
            // default case and change nothing.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var addItem in e.NewItems)
                    {
                        if (addItem is IControllerModuleBase)
                        {
                            IControllerModuleBase uiModule = addItem as IControllerModuleBase;
                            // Items with no DDF are ignored, because the product series and type
                            // needed to build an instance come from it.
                            if (uiModule != null && uiModule.DDF != null)
                            {
                                PLCModuleBase createIntance = InitNewHWModule_MainRack(uiModule);

                                // 特別針對ASFS00X_A特別去觸發與AutoSelectProtocol之間的Sync事件
                                if (uiModule.ModuleType == HWProductFunction.NETWORK)
                                {
                                    Event_SyncNW_MainRack_NIO_Module_Change?.Invoke(e, uiModule, createIntance.ParameterSetting);
                                }
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var removeItem in e.OldItems)
                    {
                        if (removeItem is IControllerModuleBase)
                        {
                            IControllerModuleBase uiModule = (removeItem as IControllerModuleBase);
                            if (uiModule != null && uiModule.DDF != null)
                            {
                                // A removed module with no instance is only logged, and no log is
                                // written for the CPU or a motion controller base.
                                if (moduleInstanceList.ContainsKey(uiModule.ID))
                                {
                                    // 特別針對ASFS00X_A, AS00SCM-A中的FCOPM mode特別去觸發與AutoSelectProtocol之間的Sync事件
                                    if (uiModule.ModuleType == HWProductFunction.NETWORK)
                                    {
                                        // The sync event is raised before RemvoePhyModuleInstance,
                                        // while the instance and its parameter setting still
                                        // exist.
                                        PLCModuleBase moduleInstaance = GetModuleInstanceByModuleID(uiModule.ID);
                                        Event_SyncNW_MainRack_NIO_Module_Change?.Invoke(e, uiModule, moduleInstaance.ParameterSetting);
                                    }
                                    RemvoePhyModuleInstance(uiModule);
                                }
                                else
                                {
                                    if (uiModule.ModuleType != HWProductFunction.CPU &&
                                        uiModule.ModuleType != HWProductFunction.TypeMotionControllerBase)
                                    {
                                        HWMsg.WriteToLog("HWConfig: Don't find the PLCModule instance :" + uiModule.ModuleName, null);
                                    }
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Returns the CPU's CANopen bit-rate parameter text, or an empty string when no CPU exists
        /// or the CPU is not an ASModule.
        /// </summary>
        private string Method_Event_GetCPU_FCOPM_WorkFrequency() => (CPUPhyModule is ASModule asModule) ? asModule.Parameter_GetCPU_CANOpen_PARAM_NO_AS_FCOPM_BIT_RATE() : "";

        /// <summary>
        /// Shared by every remote rack type; the per-fieldbus wrappers below pass in which fieldbus
        /// the changed rack belongs to, and this value is passed on to each new instance.
        /// </summary>
        private void RemoteRack_ModuleLists_CollectionChanged(FieldbusType fieldbusType, object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (var addItem in e.NewItems)
                    {
                        if (addItem is IControllerModuleBase)
                        {
                            IControllerModuleBase uiModule = addItem as IControllerModuleBase;
                            if (uiModule != null && uiModule.DDF != null)
                            {
                                PLCModuleBase plumbModule = null;
                                //特別針對AS-SCM04進行差異化的module instane設定，用來額外擷取AS-FS1/2的parameter data
                                if (uiModule.ModuleType == HWProductFunction.NETWORK &&
                                    uiModule.ModuleName == MODULE_NAME_AS00SCM_A)
                                {
                                    plumbModule = GeneratePLCModule(true, fieldbusType, plcResource.Communication, uiModule);
                                }
                                else
                                {
                                    plumbModule = GeneratePLCModule(false, fieldbusType, plcResource.Communication, uiModule);
                                }

                                // The instance must be registered before the sync event below,
                                // because subscribers may look it up by ID.
                                PhyModuleInstanceList_Add(uiModule.ID, plumbModule);

                                // 雙網合一改寫, 方便存取Left-most CPU的oart數是否有超過, 所以須傳左邊的cpu to AS00SCM
                                if (uiModule.ModuleType == HWProductFunction.NETWORK &&
                                     uiModule.ModuleName == MODULE_NAME_AS00SCM_A)
                                {
                                    if (plumbModule is ASModule scmModule)
                                    {
                                        // In a CANopen rack the AS00SCM-A is hooked to the CPU
                                        // frequency query and then given the current CPU frequency
                                        // at once, so it matches the CPU from the start rather
                                        // than only after the next CPU frequency change.
                                        if (fieldbusType == FieldbusType.CANopen)
                                        {
                                            scmModule.Event_GetCPU_FCOPM_WorkFrequency += Method_Event_GetCPU_FCOPM_WorkFrequency;
                                            string freqArg = Method_Event_GetCPU_FCOPM_WorkFrequency();
                                            scmModule.Parameter_Set_CANopen_WorkFrequency(freqArg);
                                        }

                                        var rackInstane = moduleSettingManager.VirtualRackList.FindRackByUIModule(fieldbusType, uiModule);
                                        // Only EtherNetIP racks get network items; for CANopen and
                                        // DeviceNet the event carries null.
                                        Dictionary<int, IParameterItem> networkItems = GetNetworkItemListFromParameter(scmModule, fieldbusType);

                                        // 必須事件來同步attach IO tags
                                        Event_SyncNW_RemoteRack_RTU_Module_Change?.Invoke(e, fieldbusType, uiModule, networkItems, rackInstane);
                                    }
                                }
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var removeItem in e.OldItems)
                    {
                        if (removeItem is IControllerModuleBase)
                        {
                            var uiModule = (removeItem as IControllerModuleBase);
                            if (uiModule != null && uiModule.DDF != null)
                            {
                                // AS-SCM04特別有事件來同步attach IO tags
                                if (uiModule.ModuleType == HWProductFunction.NETWORK)
                                {
                                    var removingRackInstane = moduleSettingManager.VirtualRackList.FindRackByUIModule(fieldbusType, uiModule);
                                    Event_SyncNW_RemoteRack_RTU_Module_Change?.Invoke(e, fieldbusType, uiModule, null, removingRackInstane);
                                }
                                RemvoePhyModuleInstance(uiModule);
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        private void DeviceNetRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RemoteRack_ModuleLists_CollectionChanged(FieldbusType.DeviceNet, sender, e);
        private void ModBusTCPRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RemoteRack_ModuleLists_CollectionChanged(FieldbusType.Modbus, sender, e);
        private void CANopenRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RemoteRack_ModuleLists_CollectionChanged(FieldbusType.CANopen, sender, e);
        private void EIPRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => RemoteRack_ModuleLists_CollectionChanged(FieldbusType.EtherNetIP, sender, e);
        /// <summary>
        /// Returns null for non-AS modules and for every fieldbus except EtherNetIP.
        /// </summary>
        private Dictionary<int, IParameterItem> GetNetworkItemListFromParameter(PLCModuleBase phyModule, FieldbusType fieldbusType)
        {
            Dictionary<int, IParameterItem> result = null;
            if (phyModule is ASModule asInstance)
            {
                if (fieldbusType == FieldbusType.EtherNetIP)
                {
                    result = asInstance.GetNetworkItemListFromParameter();
                }
                else
                {
                    result = null;
                }
            }

            return result;
        }

        /// <summary>
        /// 中要用來更新remote rack amount. 由於是remote rack有任何變化，都應該重新更新remote amount，因此不區分新增or 刪除。
        /// </summary>
        /// <param name="fieldbusType"></param>
        private void Update_Parameter_RackAmount(FieldbusType fieldbusType)
        {
            if (moduleSettingManager != null && moduleSettingManager.VirtualRackList != null)
            {
                int rackAmount = 0;
                rackAmount = moduleSettingManager.VirtualRackList.GetRackAmountByFieldBusType(fieldbusType);

                // CANopen writes the actual rack count and EtherNetIP always writes 0; DeviceNet
                // and any other fieldbus leave the CPU parameter untouched.
                if (fieldbusType == FieldbusType.CANopen)
                {
                    Parameter_SetASRemoteAmount(rackAmount);
                }
                else if (fieldbusType == FieldbusType.EtherNetIP)
                {
                    Parameter_SetASRemoteAmount(0);
                }
            }
        }
        /// <summary>
        /// The rack list event arguments are not used; any change simply leads to a recount for the
        /// given fieldbus.
        /// </summary>
        private void Method_RemoteRackList_CollectionChanged(FieldbusType fieldbusType, object sender, NotifyCollectionChangedEventArgs e) => Update_Parameter_RackAmount(fieldbusType);
        private void Method_Event_DeviceNetRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Method_RemoteRackList_CollectionChanged(FieldbusType.DeviceNet, sender, e);
        private void Method_Event_CanopenRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Method_RemoteRackList_CollectionChanged(FieldbusType.CANopen, sender, e);
        private void Method_Event_EipRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Method_RemoteRackList_CollectionChanged(FieldbusType.EtherNetIP, sender, e);


        /// <summary>
        /// Only the last card in FCCardBaseList counts: an AS-FFTP01 there creates new card
        /// settings and replacing the previous ones, while any other last card disposes them. A
        /// null or empty list changes nothing.
        /// </summary>
        public void Event_CPU_ChangeFunctionCard(IControllerModuleBase controllerModule)
        {
            if (controllerModule == null)
            {
                return;
            }
            if (controllerModule.FCCardBaseList == null)
            {
                return;
            }
            var lastFcContainedInCpu = controllerModule.FCCardBaseList.LastOrDefault();

            if (lastFcContainedInCpu == null) return;
            if (string.Equals(lastFcContainedInCpu.ModuleName, "AS-FFTP01"))
            {
                AsFFTP01_InitParameterSetting(lastFcContainedInCpu);
            }
            else
            {
                AsFFTP01_RemoveParameterSetting();
            }
        }

        /// <summary>
        /// 當UI圖示被雙擊時會call這，以選到cpu tree node方式打開parameter editor
        /// </summary>
        /// <param name="clickedModule"></param>
        public void DoubleClickOnModule(IControllerModuleBase clickedModule)
        {
            if (clickedModule != null)
            {
                // The CPU editor is opened through its tree node rather than through a document
                // panel, so it follows the same path as a double-click in the tree.
                if (clickedModule.ModuleType == HWProductFunction.CPU)
                {
                    //觸發CPU node的double click事件
                    cpuNode.DoubleClick();
                }
                else
                {
                    PLCModuleBase plumbModule = GetModuleInstanceByModuleID(clickedModule.ID);
                    try
                    {
                        // Modules with no instance or no parameter setting give a null view and
                        // nothing opens.
                        FrameworkElement view = plumbModule?.ParameterSetting?.GetView();
                        if (view != null)
                        {
                            (view.DataContext as PlcParameterSettingViewModel).ContentId = moduleSettingManager.ContentId;

                            UIFrameworkManager.LayoutManager.AddDocumentPanel(view, true);
                        }
                    }
                    catch (Exception e)
                    {
                        string WriteLogStringStart = HardwareConfiguration.GetCurrentMethodInfo();
                        string errorMsg = "Can't open the parameter editor";
                        HardwareConfiguration.WriteToLog(WriteLogStringStart + errorMsg, e);
                    }
                }
            }


        }


        /// <summary>
        /// 開啟fftpParameterSetting的list view
        /// </summary>
        /// <param name="controllerModule"></param>
        public void OpenASFFTP01ParameterSetting(IControllerModuleBase controllerModule)
        {
            // Does nothing when the CPU has no AS-FFTP01 card, because the settings object exists
            // only while that card is the last function card.
            if (fftpParameterSetting == null)
            {
                return;
            }
            fftpParameterSetting.GetView();

        }

        /// <summary>
        /// 用於close掉module端目前開啟的parameter editor視窗用的
        /// </summary>
        public void CloseAllParameterEditorView()
        {
            // Only parameter settings of type PlcParameterSetting have their views closed; the
            // AS-FFTP01 card view is closed separately after the loop.
            foreach (KeyValuePair<object, PLCModuleBase> kvPair in moduleInstanceList)
            {
                PlcParameterSetting wrk = (kvPair.Value).ParameterSetting as PlcParameterSetting;
                if (wrk != null)
                {
                    wrk.ClosePlcParameterSettingView();
                }
            }
            if (fftpParameterSetting != null)
            {
                FftpParameterSetting wfrk2 = fftpParameterSetting;
                wfrk2.CloseParameterSettingView();
            }
        }


        /// <summary>
        /// Public entry to the same recount used by the rack event handlers, for callers that
        /// change remote racks outside those events.
        /// </summary>
        public void UpdateUIASRemoteRTUAmoutToParameter(FieldbusType cfgRemoteFieldbus)
        {
            Update_Parameter_RackAmount(cfgRemoteFieldbus);
        }

        /// <summary>
        /// Update AS-CPU Parameter value about max remote rack value
        /// </summary>
        /// <param name="value"></param>
        private void Parameter_SetASRemoteAmount(int value)
        {
            // Negative values are ignored, and nothing is written until both the CPU instance and
            // its parameter setting exist.
            if (value >= 0 && this.CPUPhyModule != null && this.cpuParameterInstance != null)   //只要有cpu module to set max remote rack amount
            {
                ASModule asModule = CPUPhyModule as ASModule;
                if (asModule != null)
                {
                    PlcParameterSetting parameterEditor = cpuParameterInstance;
                    string valueString = "";
                    // The target parameter depends on the CPU's FCOPM work mode: the AS remote
                    // mode uses Param-617, scanner and auto-select both use Param-625, and any
                    // other mode leaves the ID empty, so no parameter should be found.
                    switch (asModule.AS_CANOPEN_WORK_MODE)
                    {
                        case ENUM_AS_FCOPM_WORK_MODE.PARAM_AS_FCOPM_WORKING_MODE_VALUE_AS_REMOTE: //Work Mode = 0
                            valueString = string.Format("Param-{0}", 617);
                            break;
                        case ENUM_AS_FCOPM_WORK_MODE.AS_SCANNER: //Work Mode = 1
                            valueString = string.Format("Param-{0}", 625);
                            break;
                        case ENUM_AS_FCOPM_WORK_MODE.AUTOSELECT_PROTOCOL:
                            valueString = string.Format("Param-{0}", 625);
                            break;
                    }
                    var plumbParameter = parameterEditor.GetParameterById(valueString, false);

                    if (plumbParameter != null)
                    {
                        #region 改Param LIMIT IN RANGE ( accord to parameter definiton)
                        // int.TryParse leaves 0 on failure, so unreadable limit text becomes 0.
                        // Example: limits "0" and "8" accept 3, which is written as the buffer
                        // text "3", while 9 is only logged; if both texts fail to parse, only 0 is
                        // accepted.
                        int max = 0;
                        int.TryParse(plumbParameter.MaximumText, out max);
                        int min = 0;
                        int.TryParse(plumbParameter.MinimumText, out min);

                        if (value >= min && value <= max)
                        {
                            plumbParameter.BufferValueText = value.ToString();
                        }
                        else
                        {
                            HWMsg.WriteToLog("ASRemote Amount" + value.ToString() + " is out of range. ", null);
                        }
                        #endregion
                    }
                }
            }
        }

        /// <summary>
        /// 用來讓CPU module instance更新parameter value accrord to function card
        /// 已提供給product connect xml config command使用
        /// </summary>
        /// <param name="idx_card1"></param>
        /// <param name="idx_card2"></param>
        /// <param name="fcopmWorkingMode"></param>
        public void Parameter_SetCPUUsingFunctionCard(int idx_card1, int idx_card2, int fcopmWorkingMode)
        {
            ASModule asModule = CPUPhyModule as ASModule;
            if (asModule != null)
            {
                // The card indices are applied only when the CPU supports extension cards, while
                // the FCOPM work mode is applied to any AS CPU.
                if (CPUPhyModule.UIModuleInstane.IsSupportExtenCard == true)
                {
                    asModule.Parameter_SetCPUUsingFunctionCard(idx_card1, idx_card2, fcopmWorkingMode);
                }
                asModule.Parameter_Set_AS_FCOPM_WORKING_MODE_FromIOScan(fcopmWorkingMode);
            }
        }

        public void Parameter_SetCPURemoteWorkModeToDefault()
        {
            if (CPUPhyModule != null)
            {
                ASModule asModule = CPUPhyModule as ASModule;
                if (asModule != null)
                {
                    // Has no effect before a CPU is added or when the CPU is not an ASModule.
                    asModule.Parameter_Set_AS_FCOPM_WORKING_MODE_ToDefault_AS_REMOTE();
                }
            }
        }

        public void Parameter_Set_AS_SCM_UsingFunctionCard(IControllerModuleBase uiModule, bool isRTU, int idx_card1, int idx_card2)
        {
            // Modules without an instance, and non-AS modules, are skipped without a log entry.
            PLCModuleBase plumbodule = GetModuleInstanceByModuleID(uiModule.ID);
            if (plumbodule != null)
            {
                ASModule asModule = plumbodule as ASModule;
                if (asModule != null)
                {
                    asModule.Parameter_Set_AS_SCM_UsingFunctionCard(isRTU, idx_card1, idx_card2);
                }
            }
        }
        #endregion


        #region 資源釋放
        //實作 IDisposable。
        /// <summary>
        /// 釋放module instance、LC wizard instance與已註冊的事件
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes a second call do nothing. From the finalizer, disposing
            // is false, so nothing is released and only the flag is set.
            if (!this.disposedValue)
            {
                {
                    if (disposing)
                    {
                        // ToList takes a snapshot first, because each removal deletes its entry
                        // from moduleInstanceList and changing a dictionary while enumerating it
                        // throws.
                        foreach (var i in moduleInstanceList.Values.ToList())
                        {
                            RemvoePhyModuleInstance(i.UIModuleInstane);
                        }
                        CPUPhyModule = null;
                        cpuParameterInstance = null;
                        moduleInstanceList.Clear();

                        // Disposes whatever wizards remain after the module removals above, which
                        // already disposed the wizards of AS02LC-A modules that were still
                        // registered.
                        foreach (KeyValuePair<object, LCWizardManager> kv in lcWizardManagerDict)
                        {
                            var lcInstance = kv.Value as LCWizardManager;
                            if (lcInstance != null)
                            {
                                lcInstance.Dispose();
                                lcInstance = null;
                            }
                        }
                        lcWizardManagerDict?.Clear();
                        lcWizardManagerDict = null;

                        plcResource = null;
                        if (moduleSettingManager != null)
                        {
                            // Delegate.Remove matches by target and method, so the new delegate
                            // built here removes the one Delegate.Combine added in
                            // InitEventOfModuleSettingManager.
                            moduleSettingManager.Event_MainRack_Module_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Remove(moduleSettingManager.Event_MainRack_Module_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(MainRack_ModuleLists_CollectionChanged));
                            moduleSettingManager.Event_CANopenRack_ModuleLists_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Remove(moduleSettingManager.Event_CANopenRack_ModuleLists_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(CANopenRack_ModuleLists_CollectionChanged));
                            moduleSettingManager.Event_DeviceNetRack_ModuleLists_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Remove(moduleSettingManager.Event_DeviceNetRack_ModuleLists_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(DeviceNetRack_ModuleLists_CollectionChanged));
                            moduleSettingManager.Event_EIPRack_ModuleLists_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Remove(moduleSettingManager.Event_EIPRack_ModuleLists_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(EIPRack_ModuleLists_CollectionChanged));

                            moduleSettingManager.Event_DoubleClickOnModule = (Action<IControllerModuleBase>)Delegate.Remove(moduleSettingManager.Event_DoubleClickOnModule, new Action<IControllerModuleBase>(DoubleClickOnModule));
                            moduleSettingManager.Event_OpenASFFTP01ParameterSetting = (Action<IControllerModuleBase>)Delegate.Remove(moduleSettingManager.Event_OpenASFFTP01ParameterSetting, new Action<IControllerModuleBase>(OpenASFFTP01ParameterSetting));

                            moduleSettingManager.Event_HW_OpenLCWizard = (Action<IControllerModuleBase>)Delegate.Remove(moduleSettingManager.Event_HW_OpenLCWizard, new Action<IControllerModuleBase>(OpenLCWizard));


                            moduleSettingManager.VirtualRackList.Event_CanopenRackList_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Remove(moduleSettingManager.VirtualRackList.Event_CanopenRackList_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(Method_Event_CanopenRackList_CollectionChanged));

                            moduleSettingManager.VirtualRackList.Event_DeviceNetRackList_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Remove(moduleSettingManager.VirtualRackList.Event_DeviceNetRackList_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(Method_Event_DeviceNetRackList_CollectionChanged));

                            moduleSettingManager.VirtualRackList.Event_EipRackList_CollectionChanged = (Action<object, NotifyCollectionChangedEventArgs>)Delegate.Remove(moduleSettingManager.VirtualRackList.Event_EipRackList_CollectionChanged, new Action<object, NotifyCollectionChangedEventArgs>(Method_Event_EipRackList_CollectionChanged));

                            moduleSettingManager.Event_HW_ModuleEdit_Copy_FocusModuleParameter = (Func<IControllerModuleBase, IVirtualRack, bool>)Delegate.Remove(moduleSettingManager.Event_HW_ModuleEdit_Copy_FocusModuleParameter, new Func<IControllerModuleBase, IVirtualRack, bool>(Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter));
                            moduleSettingManager.Event_HW_ModuleEdit_Restore_FocusModuleParameter = (Func<IControllerModuleBase, IVirtualRack, bool>)Delegate.Remove(moduleSettingManager.Event_HW_ModuleEdit_Restore_FocusModuleParameter, new Func<IControllerModuleBase, IVirtualRack, bool>(Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter));

                            moduleSettingManager.PropertyChanged -= new PropertyChangedEventHandler(ModuleSettingManager_PropertyChanged);
                            moduleSettingManager = null;
                        }
                        // The AS-FFTP01 settings are disposed last, after the module removals and
                        // after the ModuleSettingManager events are detached.
                        if (fftpParameterSetting != null)
                        {
                            fftpParameterSetting.Dispose();
                            fftpParameterSetting = null;
                        }
                    }

                }
                this.disposedValue = true;
            }
        }


        /// <summary>
        /// Calls Dispose(false), which releases nothing and only marks the object as disposed.
        /// </summary>
        ~HWModuleManager()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            this.Dispose(false);
        }

        // 加入這個程式碼的目的在正確實作可處置的模式。
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            this.Dispose(true);
        }
        #endregion





        #region LCWizard
        private void AddLCWizardInstance(object uiModuleID)
        {
            // Runs from PhyModuleInstanceList_Add right after the dictionary entry is added; only
            // an AS02LC-A module gets a wizard manager.
            PLCModuleBase lcModule = GetModuleInstanceByModuleID(uiModuleID);
            if (lcModule != null)
            {
                if (lcModule.UIModuleInstane.ModuleName == "AS02LC-A")
                {
                    LCWizardManager lcWizardManagerIns = null;
                    ILCModuleInfo lcModuleInfoIns = null;
                    Dictionary<int, List<ILCParameterItem>> lcParameterDicts = null;
                    ILCCommunication lcIoInterface = null;

                    #region Create LC module Info
                    // The DDF serial number is parsed as hexadecimal, so a serial text of "1A"
                    // gives the product ID 26; text that is not hex throws.
                    int productID = Convert.ToInt32(lcModule.UIModuleInstane.DDF.Product.SerialNumber, 16);
                    object UID = lcModule.UIModuleInstane.ID;
                    string ModuleName = lcModule.UIModuleInstane.ModuleName;
                    // BID and SID start from the module's rack index and slot index, and
                    // LCModuleUIInfo_PropertyChanged keeps them in step when the module moves.
                    int BID = lcModule.UIModuleInstane.IdxOfRack;
                    int SID = lcModule.UIModuleInstane.Index;
                    lcModule.UIModuleInstane.PropertyChanged += LCModuleUIInfo_PropertyChanged;
                    lcModuleInfoIns = new LCModuleInfo(productID, UID, ModuleName, BID, SID, LCModule_ParameterImportAndReload, LCModule_ParameterExport);
                    // LC modules in an EtherNetIP remote rack also record the ID of that rack's
                    // main UI module; elsewhere ScmModuleID is left unset.
                    if (lcModule.RTUFieldbusType == FieldbusType.EtherNetIP)
                    {
                        object scmId = moduleSettingManager.VirtualRackList.GetRemoteRackMainUIModuleByUIModule(FieldbusType.EtherNetIP, lcModule.UIModuleInstane)?.ID;
                        lcModuleInfoIns.ScmModuleID = scmId;
                    }
                    #endregion

                    #region Create LC Parameter Item list
                    lcParameterDicts = LCModule_GetAllLCParameterDicts(lcModule.ParameterSetting);
                    #endregion

                    #region Create LC Comm
                    // Each callback passes wizard communication through to the matching public
                    // Event_LCWizard_ handler, which decides how the request is carried out.
                    lcIoInterface = new LCCommunication(LCModule_Event_UploadProcess, LCModule_Event_DownloadProcess, LCModule_Event_OnlineMonitorProcess, LCModule_Event_UserCommandProcess, LCModule_Event_CheckConnectionStatus);
                    #endregion

                    lcWizardManagerIns = new LCWizardManager(new LCWizardResource(lcModuleInfoIns, lcParameterDicts, lcIoInterface));
                    // When the wizard closes, its parameter list is copied back into the module's
                    // own parameter setting, because the wizard edits separate LCParameterItem
                    // copies.
                    lcWizardManagerIns.SyncDataBackOnClosed += allParameterList => LCModule_HandleSyncBackData(lcModule.ParameterSetting, allParameterList);
                    // Throws if the ID already has a wizard, which cannot happen while each ID is
                    // added to moduleInstanceList only once.
                    lcWizardManagerDict.Add(uiModuleID, lcWizardManagerIns);
                }
            }
        }
        private void RemoveLCWizardInstance(object uiModuleID)
        {
            PLCModuleBase lcModule = GetModuleInstanceByModuleID(uiModuleID);

            if (lcModule != null)
            {
                // The module-name check matches AddLCWizardInstance, so only modules that received
                // a wizard try to remove one.
                if (lcModule.UIModuleInstane.ModuleName == "AS02LC-A")
                {
                    if (lcWizardManagerDict != null && lcWizardManagerDict.Count > 0 && lcWizardManagerDict.ContainsKey(uiModuleID))
                    {
                        LCWizardManager subInstance = lcWizardManagerDict[uiModuleID];
                        if (subInstance != null)
                        {
                            // The PropertyChanged handler is detached here, before the manager is
                            // disposed, so later moves of the UI module no longer write to the
                            // disposed wizard's module info.
                            lcModule.UIModuleInstane.PropertyChanged -= LCModuleUIInfo_PropertyChanged;
                            subInstance.Dispose();
                            subInstance = null;
                        }
                        lcWizardManagerDict.Remove(uiModuleID);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the wizard's BID in step with IdxOfRack and its SID in step with Index; all other
        /// property changes are ignored.
        /// </summary>
        private void LCModuleUIInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var module = sender as IControllerModuleBase;
            LCWizardManager lcWizardManager = null; ;

            if (module != null)
            {
                lcWizardManager = GetLCWizardManagerByModuleID(module.ID);
            }

            if (string.Compare(e.PropertyName, nameof(module.IdxOfRack)) == 0)
            {
                if (lcWizardManager != null)
                {
                    lcWizardManager.LCResource.LCModuleInfo.BID = module.IdxOfRack;
                }
            }
            else if (string.Compare(e.PropertyName, nameof(module.Index)) == 0)
            {
                if (lcWizardManager != null)
                {
                    lcWizardManager.LCResource.LCModuleInfo.SID = module.Index;
                }
            }
        }

        /// <summary>
        /// Returns null for any module without a wizard, including every module that is not
        /// AS02LC-A.
        /// </summary>
        public LCWizardManager GetLCWizardManagerByModuleID(object uiModuleID)
        {
            LCWizardManager lcWizardManagerIns = null;
            if (lcWizardManagerDict != null && lcWizardManagerDict.Count > 0 && lcWizardManagerDict.ContainsKey(uiModuleID))
            {
                lcWizardManagerIns = lcWizardManagerDict[uiModuleID];
            }
            return lcWizardManagerIns;
        }

        /// <summary>
        /// Runs DownloadModelPreProcess on every wizard manager and returns them all; with no LC
        /// modules the list is empty.
        /// </summary>
        public List<LCWizardManager> LCModule_DownloadModelPreProcess()
        {
            List<LCWizardManager> lcManagerInstanceList = new List<LCWizardManager>();

            if (lcWizardManagerDict != null && lcWizardManagerDict.Count > 0)
            {
                lcManagerInstanceList.AddRange(lcWizardManagerDict.Values);
            }



            if (lcManagerInstanceList?.Count > 0)
            {
                foreach (var lcManager in lcManagerInstanceList)
                {
                    lcManager.DownloadModelPreProcess();
                }
            }

            return lcManagerInstanceList;
        }

        public bool IsContainsLCModule()
        {
            bool result = false;
            // Checks every registered instance, in any rack, for an AS02LC-A module name.
            if (moduleInstanceList.FirstOrDefault(x => x.Value.UIModuleInstane.ModuleName == "AS02LC-A").Value != null)
            {
                result = true;
            }
            return result;
        }

        public void OpenLCWizard(IControllerModuleBase clickedModule)
        {
            if (clickedModule != null)
            {
                // The parameter groups are rebuilt from the module's current settings each time,
                // so the wizard opens with the latest values rather than those from its creation.
                LCWizardManager lcmanager = GetLCWizardManagerByModuleID(clickedModule.ID);
                if (lcmanager != null)
                {
                    var lcIns = GetModuleInstanceByModuleID(clickedModule.ID);
                    var lcParameterDicts = LCModule_GetAllLCParameterDicts(lcIns?.ParameterSetting);

                    lcmanager.OpenLCWizard(lcParameterDicts);
                }
            }
        }

        /// <summary>
        /// Get AS02LC-A module LC_ParameterList_Dicts(Paging Command)
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, List<ILCParameterItem>> LCModule_GetAllLCParameterDicts(PlcParameterSetting moduleParameterUnit)
        {
            // Keys are positions in the group path list, not group names. Example: paths for
            // groups A and B give key 0 for A's parameters and key 1 for B's. No groups gives an
            // empty dictionary.
            Dictionary<int, List<ILCParameterItem>> retTotalParamDict = new Dictionary<int, List<ILCParameterItem>>();
            List<string> groupList = moduleParameterUnit.GetGroupNamePathList();

            if (groupList != null && groupList.Count() > 0)
            {
                for (int GID = 0; GID < groupList.Count; GID++)
                {
                    IParameterGroup groupIns = moduleParameterUnit.GetGroupbyNamePath(groupList[GID]);
                    List<ILCParameterItem> retParams = new List<ILCParameterItem>();
                    foreach (var paramIns in groupIns.Parameters)
                    {
                        ILCParameterItem lcParameterItem = LCModule_ConvertParameterModel(paramIns);
                        retParams.Add(lcParameterItem);
                    }
                    retTotalParamDict.Add(GID, retParams);
                }
            }
            return retTotalParamDict;
        }

        private ILCParameterItem LCModule_ConvertParameterModel(IParameterItem param)
        {
            // The item must be a PlcParameter; its value, limits, address, type and state flags
            // are copied into a new LCParameterItem.
            var subParam = param as PlcParameter;
            string id = subParam.Id;
            string description = subParam.Description;
            string defaultValueText = subParam.DefaultValueText;
            double value = subParam.Value;
            double bufferValue = subParam.BufferValue;
            double minimum = subParam.Minimum;
            double maximum = subParam.Maximum;
            int address = subParam.Address;
            ParameterType parameterType = subParam.ParameterType;
            int size = param.Size;
            FieldType fieldType = subParam.FieldType;

            // The combobox items are copied into a new dictionary, so adding or removing entries
            // on the wizard side does not change the module's own collection.
            Dictionary<string, object> comboboxItem = new Dictionary<string, object>((Dictionary<string, object>)subParam.ComboboxItem);
            string checkboxName = subParam.CheckboxName;


            ObservableCollection<PelreLin.DranoVel.LCWizard.Interface.IAssociationGroup> associationItemsList = new ObservableCollection<PelreLin.DranoVel.LCWizard.Interface.IAssociationGroup>();
            // Association groups and their items are rebuilt as LCWizard types field by field, so
            // the wizard holds its own copies.
            foreach (var group in param.AssociationItemsList)
            {
                PelreLin.DranoVel.LCWizard.AssociationGroup groupTemp = new PelreLin.DranoVel.LCWizard.AssociationGroup();
                groupTemp.SrcParamNo = group.SrcParamNo;
                groupTemp.SrcBitNo = group.SrcBitNo;
                groupTemp.SrcValueText1 = group.SrcValueText1;
                groupTemp.SrcValueText2 = group.SrcValueText2;
                groupTemp.DstValueText = group.DstValueText;
                groupTemp.Condition = group.Condition;
                groupTemp.Control = group.Control;
                groupTemp.AssociationItemsList = new List<PelreLin.DranoVel.LCWizard.Interface.IAssociationItem>();
                foreach (var item in group.AssociationItemsList)
                {
                    PelreLin.DranoVel.LCWizard.AssociationItem itemTemp = new PelreLin.DranoVel.LCWizard.AssociationItem();
                    itemTemp.DstGroupNo = item.DstGroupNo;
                    itemTemp.DstParamNo = item.DstParamNo;
                    itemTemp.DstBitNo = item.DstBitNo;
                    groupTemp.AssociationItemsList.Add(itemTemp);
                }
                associationItemsList.Add(groupTemp);
            }

            int fieldAttribute = param.FieldAttribute;
            bool isBufferValueModified = param.IsBufferValueModified;
            bool isNotEqualToDefaultValue = param.IsNotEqualToDefaultValue;
            bool isBufferValueTextFormatErrorOrOutOfRange = param.IsBufferValueTextFormatErrorOrOutOfRange;
            string bufferValueTextVerifyErrorMessage = param.BufferValueTextVerifyErrorMessage;
            return new LCParameterItem(id, description, value, bufferValue, defaultValueText, minimum, maximum, address, parameterType, size, fieldType, fieldAttribute, comboboxItem, checkboxName, associationItemsList, isBufferValueModified, isNotEqualToDefaultValue, isBufferValueTextFormatErrorOrOutOfRange, bufferValueTextVerifyErrorMessage);
        }

        private bool LCModule_HandleSyncBackData(PlcParameterSetting parameterSetting, List<ILCParameterItem> lcParameters)
        {
            bool result = false;
            try
            {
                // Copies back only BufferValueText, matching each module parameter to the wizard
                // item with the same Id. Any exception during the copy, such as a module parameter
                // with no matching wizard item, makes the method return false.
                List<ILCParameterItem> iCModule_Parameters = new List<ILCParameterItem>();
                iCModule_Parameters.AddRange(lcParameters);
                var allIcModule_Parameters = lcParameters.OrderBy(x => x.Id);

                // NOTE: Because of original structue instance != edit structue Instance
                //copy back to structure instance, convert ICmodule param to param
                foreach (KeyValuePair<string, IParameterItem[]> groupKv in parameterSetting.TotalParameter)       // match the items 
                {
                    IParameterItem[] paraGroup = groupKv.Value;
                    if (paraGroup != null)
                    {
                        for (int i = 0; i < paraGroup.Length; i++)
                        {
                            var param = paraGroup[i];
                            var matchedParam = allIcModule_Parameters.FirstOrDefault(x => x.Id == param.Id);
                            param.BufferValueText = matchedParam.BufferValueText;
                        }
                    }
                }

                result = true;
            }
            catch (Exception e)
            {
                result = false;
            }
            return result;
        }


        private Dictionary<bool?, List<ILCParameterItem>> LCModule_ParameterImportAndReload(object lcModuleId)
        {
            // The single key is the import dialog's result. Only a true result comes with a list,
            // flattened from every parameter group; any other result is stored with a null list.
            // An unknown module ID returns an empty dictionary.
            Dictionary<bool?, List<ILCParameterItem>> resultDicts = new Dictionary<bool?, List<ILCParameterItem>>();

            List<ILCParameterItem> lcParameterItemList = null;
            PLCModuleBase plumbModule = GetModuleInstanceByModuleID(lcModuleId);

            if (plumbModule != null)
            {

                bool? importResult = plumbModule.ParameterSetting.ImportParametersWithDialogResult();
                if (importResult == true)
                {
                    lcParameterItemList = new List<ILCParameterItem>();
                    Dictionary<int, List<ILCParameterItem>> lcModelParamsDictTask = LCModule_GetAllLCParameterDicts(plumbModule.ParameterSetting);
                    if (lcModelParamsDictTask != null)
                    {
                        if (lcModelParamsDictTask.Values?.Count() > 0)
                        {
                            foreach (var subListValue in lcModelParamsDictTask.Values)
                            {
                                lcParameterItemList.AddRange(subListValue);
                            }
                        }
                    }
                    resultDicts.Add(importResult, lcParameterItemList);
                }
                else
                {
                    resultDicts.Add(importResult, lcParameterItemList);
                }
            }

            return resultDicts;
        }

        private bool? LCModule_ParameterExport(object lcModuleId)
        {
            // Returns false when the module ID has no instance, without opening any dialog.
            bool? retDialogResult = false;
            PLCModuleBase plumbModule = GetModuleInstanceByModuleID(lcModuleId);

            if (plumbModule != null)
            {
                retDialogResult = plumbModule.ParameterSetting.ExportParametersWithDialogResult();
            }
            return retDialogResult;
        }

        private ILCCommDataInfo LCModule_Event_UploadProcess(ILCCommDataInfo lcCommDataInfo)
        {
            // Returns null while no upload handler is attached, so the wizard must cope with a
            // null reply.
            ILCCommDataInfo result = null;

            if (Event_LCWizard_ModuleUpload != null)
            {
                result = Event_LCWizard_ModuleUpload(lcCommDataInfo);
            }

            return result;
        }

        private ILCCommDataInfo LCModule_Event_DownloadProcess(ILCCommDataInfo lcCommDataInfo)
        {
            // Returns null while no download handler is attached.
            ILCCommDataInfo result = null;

            if (Event_LCWizard_ModuleDownload != null)
            {
                result = Event_LCWizard_ModuleDownload(lcCommDataInfo);
            }

            return result;
        }

        private List<ILCCommDataInfo> LCModule_Event_OnlineMonitorProcess(bool isOnline, List<ILCCommDataInfo> lcCommDataInfoList)
        {
            // Returns null while no online-monitor handler is attached; the online flag and data
            // list are passed through unchanged.
            List<ILCCommDataInfo> result = null;

            if (Event_LCWizard_ModuleOnlineMonitor != null)
            {
                result = Event_LCWizard_ModuleOnlineMonitor(isOnline, lcCommDataInfoList);
            }

            return result;
        }

        private ILCCommDataInfo LCModule_Event_UserCommandProcess(ILCCommDataInfo lcCommDataInfo)
        {
            // Returns null while no user-command handler is attached.
            ILCCommDataInfo result = null;

            if (Event_LCWizard_ModuleUserCommand != null)
            {
                result = Event_LCWizard_ModuleUserCommand(lcCommDataInfo);
            }

            return result;
        }

        private ILCCommDataInfo LCModule_Event_CheckConnectionStatus(ILCCommDataInfo lcCommDataInfo)
        {
            // Returns null while no connection-status handler is attached.
            ILCCommDataInfo result = null;

            if (Event_LCWizard_ModuleCheckConnectionStatus != null)
            {
                result = Event_LCWizard_ModuleCheckConnectionStatus(lcCommDataInfo);
            }

            return result;
        }
        #endregion

        #region for DVP event
        /// <summary>
        /// Modules to the right of the CPU count from 0; modules to the left count from 100
        /// outward. Example: CPU at slot 2, a module at slot 5 gets 5-2-1 = 2, and a module at slot
        /// 0 gets 100+(2-0)-1 = 101.
        /// </summary>
        private int Event_GetDVPModuleIndex(PlcParameterSetting plcParameterSetting)
        {
            int moduleIndex = 0;
            PLCModuleBase module = moduleInstanceList.Values.FirstOrDefault((x) => x.ParameterSetting == plcParameterSetting);
            int cpuIndex = moduleSettingManager.VirtualRackList.MainRack.ModuleLists.FindIndex(x => x.ModuleType == HWProductFunction.CPU);
            int moduleLogicIndex = moduleSettingManager.VirtualRackList.MainRack.ModuleLists.FindIndex(x => x == module.UIModuleInstane);


            // Throws when no CPU or no matching module is in the main rack, or when the module is
            // the CPU itself, because no index can be worked out then.
            if (cpuIndex < 0 || moduleLogicIndex < 0 || cpuIndex == moduleLogicIndex)
            {

                throw new InvalidOperationException("Module ID list is in invalid state.");
            }

            if (moduleLogicIndex > cpuIndex)
            {
                moduleIndex = moduleLogicIndex - cpuIndex - 1;
            }
            else
            {
                moduleIndex = 100 + (cpuIndex - moduleLogicIndex) - 1;
            }

            return moduleIndex;
        }
        #endregion

        private void AsFFTP01_InitParameterSetting(IFunctionCardBase functionCard)
        {
            // Any earlier card settings are disposed first, so at most one FftpParameterSetting
            // exists at a time.
            AsFFTP01_RemoveParameterSetting();
            fftpParameterSetting = new FftpParameterSetting(plcResource, functionCard);
        }

        private void AsFFTP01_RemoveParameterSetting()
        {
            if (fftpParameterSetting != null)
            {
                fftpParameterSetting.Dispose();
                fftpParameterSetting = null;
            }
        }

        /// <summary>
        /// Returns null whenever the CPU's last function card is not an AS-FFTP01.
        /// </summary>
        public FftpParameterSetting GetFftpParameterSetting()
        {
            if (this == null)
            {
                return null;
            }
            return fftpParameterSetting;
        }
    }
}
