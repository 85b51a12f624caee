/*
 * Converts the controller's virtual rack setup, meaning the main rack plus remote racks grouped by
 * fieldbus, to and from two save forms: an XElement tree and the project-file Cfg* object tree.
 * Saving walks moduleManager.VirtualRackList rack by rack and module by module, writing each
 * module's identity, register ranges, IO mapping and function card slots. Loading builds new
 * VirtualRack, CANopenRack, EIPRack or DeviceNetRack instances from Cfg* nodes and passes them to
 * the rack list through LoadCfgRack and LoadCfgRemoteRackList. Loading also switches the remote
 * network's selected fieldbus to match the saved data. All of these paths read or write rack state
 * through moduleManager, which is set in the constructor and cleared by Dispose, so they belong
 * before Dispose. CloneControllerModule copies a module by running the XML writer and then the
 * module rebuild.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using static PelreLin.DranoVel.Configuration.CommonModel.Hardware.ConfigFormat;
using CfgFieldbusType = PelreLin.DranoVel.ProjectFile.Latest.CfgFieldbusType;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    public class ModuleConfigInfo : IModuleConfigInfo, IDisposable
    {
        /// <summary>
        /// Log sink for this class. Each catch block below writes the exception here and does not
        /// rethrow, so callers of AppendXml, ParserXml and LoadProjectStructure never see an
        /// exception from them.
        /// </summary>
        private HWMsg HWMsg = new HWMsg();
        private IModuleSettingManager moduleManager;
        /// <summary>
        /// Series names that List.Contains matches exactly and case-sensitively. On load, they make
        /// empty main-rack slots transparent, and they exclude communication modules of these
        /// series from function card recovery.
        /// </summary>
        private readonly List<string> ProductSeries_DVP = new List<string>() { "DVP-E", "DVP-S", "DVP" };

        /// <summary>
        /// Slot that holds a remote rack's main device. The XML writer takes the rack PartNumber
        /// from this slot, and the remote rack loader makes the module at this position the main
        /// device. The literal 0 in GetRemoteRackListCollectionSaveStructure refers to the same
        /// slot.
        /// </summary>
        private const int _REMOTE_RACK_MAIN_DEVICE_INDEX = 0;
        /// <summary>
        /// Compared against the main device's ProdSeries when the main rack is loaded, to decide
        /// slot transparency.
        /// </summary>
        private const string ProductSeries_AS100 = "AS100";
        private const string MODULE_NAME_AS04SIL_A = "AS04SIL-A";
        private const string MODULE_NAME_AS00SCM_A = "AS00SCM-A";
        private const string ProductType_DVP_ES3 = "DVP-ES3";
        private const string ProductType_DVP_EX3 = "DVP-EX3";

        /// <summary>
        /// Every read and write of rack, CPU and network state goes through this manager, so it has
        /// to stay non-null until Dispose.
        /// </summary>
        public ModuleConfigInfo(IModuleSettingManager moduleMgr)
        {
            this.moduleManager = moduleMgr;
        }

        #region Save format

        /// <summary>
        /// Append the Virtual rack Xml. (Struture : Project Info element => VirtualRackList element)
        /// </summary>
        /// <param name="source">Xml Root node</param>
        public void AppendXml(XElement source, CFG_TYPE configType)
        {
            // ProjectInfo is appended in every rack mode, but VirtualRackList only in virtual rack
            // mode. Any exception is logged and swallowed, so source can end up with ProjectInfo
            // and no VirtualRackList, and the caller is not told.
            try
            {
                XElement nodeProjectInfo = new XElement("ProjectInfo");

                XElement nodeHwFileInfo = new XElement("HWFileInfo");
                // The format version is written as a fixed value and does not depend on
                // configType.
                nodeHwFileInfo.Add(new XAttribute("FormatVersion", "V1.0.01"));
                nodeProjectInfo.Add(nodeHwFileInfo);

                XElement nodeParentTreeNode = new XElement("ParentTreeNode");
                // ParserXml compares the parentPartNumber that CfgHWConfig reads back with the
                // current main device part number, and it loads nothing if they differ. This
                // attribute ties a saved file to its CPU.
                nodeParentTreeNode.Add(new XAttribute("NodeID", moduleManager.CpuHWinfo.mainDeviceProjectTreeNodeID));
                nodeParentTreeNode.Add(new XAttribute("NodeName", moduleManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName));
                nodeParentTreeNode.Add(new XAttribute("PartNumber", moduleManager.CpuHWinfo.mainDevicePartNumber));
                nodeProjectInfo.Add(nodeParentTreeNode);

                source.Add(nodeProjectInfo);

                // Entity rack mode only logs a message, and any other mode writes nothing beyond
                // ProjectInfo.
                if (moduleManager.DevRackMode == DevUseRackMode.ENUM_VIRTUAL_RACK_MODE)
                {
                    XElement nodeVirtualRackList = new XElement("VirtualRackList");

                    // Both child nodes are built before anything is added to source. An exception
                    // while building either one skips the whole VirtualRackList.
                    XElement nodeMainRack = ConvVirtualMainRackIntoXml(moduleManager.VirtualRackList.MainRack);
                    XElement nodeRemoteRackList = ConvVirtualRemoteRackListIntoXml(configType);

                    nodeVirtualRackList.Add(nodeMainRack);
                    nodeVirtualRackList.Add(nodeRemoteRackList);
                  source.Add(nodeVirtualRackList);
                }
                else if (moduleManager.DevRackMode == DevUseRackMode.ENUM_ENTITY_RACK_MODE)
                {
                    HWMsg.WriteToLog("This version don't support the entity rack.");
                }
            }
            catch (Exception ex)
            {
                HWMsg.WriteToLog("AppendXml error.", ex);
            }
        }
        private XElement ConvVirtualRemoteRackListIntoXml(CFG_TYPE configType)
        {
            XElement nodeRemoteRackListCollection = new XElement("RemoteRackListCollection");

            // Each FieldbusType name is parsed back into its value, and the rack list is asked for
            // its racks of that type. Types the rack list reports as unsupported get no element. A
            // supported type other than CANopen, EtherNetIP or DeviceNet falls into the default
            // branch, whose continue ends the iteration before the node is added to the
            // collection.
            foreach (var item in Enum.GetNames(typeof(FieldbusType)))
            {
                FieldbusType fieldBusType = (FieldbusType)Enum.Parse(typeof(FieldbusType), item, true);

                ObservableCollection<IVirtualRack> remoteRackList = moduleManager.VirtualRackList.RetRemoteRackInstaceByType(fieldBusType, out bool isSupportFieldBus);

                if (isSupportFieldBus == true)
                {
                    XElement nodeRemoteRackList = new XElement("RemoteRackList");

                    switch (fieldBusType)
                    {
                        case FieldbusType.CANopen:
                            nodeRemoteRackList.Add(new XAttribute("FieldBusType", CfgFieldbusType.CANOpen.ToString()));
                            break;
                        case FieldbusType.EtherNetIP:
                            nodeRemoteRackList.Add(new XAttribute("FieldBusType", CfgFieldbusType.EIP.ToString()));
                            break;
                        case FieldbusType.DeviceNet:
                            nodeRemoteRackList.Add(new XAttribute("FieldBusType", CfgFieldbusType.DeviceNet.ToString()));
                            break;
                        default:
                            nodeRemoteRackList.Add(new XAttribute("FieldBusType", CfgFieldbusType.NOTSUPPORT.ToString()));
                            continue;
                    }

                    // SAVE writes every non-dummy rack. VALIDATE, like any other CFG_TYPE, leaves
                    // the count at 0, so each supported fieldbus still gets a RemoteRackList
                    // element but it holds no racks.
                    int rackListCount = 0;
                    if (configType == CFG_TYPE.SAVE)
                    {
                        rackListCount = remoteRackList.Count;
                    }
                    else if (configType == CFG_TYPE.VALIDATE)
                    {
                        rackListCount = 0;// only of remote have main device can be validate.
                    }

                    // i is the rack's position in the full list, dummies included, so saved
                    // indexes can have gaps. For racks [real, dummy, real], Index 0 and Index 2
                    // are written.
                    for (int i = 0; i < rackListCount; i++)
                    {
                        if (remoteRackList[i].IsDummyRack == false)
                        {
                            XElement nodeRemoteRack = ConvVirtualRemoteRackIntoXml(remoteRackList[i], i);

                            nodeRemoteRackList.Add(nodeRemoteRack);
                        }
                    }

                    nodeRemoteRackListCollection.Add(nodeRemoteRackList);
                }
            }

            return nodeRemoteRackListCollection;
        }
        /// <summary>
        /// MainRack has no attributes of its own and only wraps the module list.
        /// </summary>
        private XElement ConvVirtualMainRackIntoXml(IVirtualRack rack)
        {
            XElement nodeMainRack = new XElement("MainRack");
            XElement nodeModuleList = ConvVirtualRackModuleListIntoXml(rack);
            nodeMainRack.Add(nodeModuleList);
            return nodeMainRack;
        }
        /// <summary>
        /// PartNumber is read from the module in the main-device slot, so the rack needs at least
        /// one module.
        /// </summary>
        private XElement ConvVirtualRemoteRackIntoXml(IVirtualRack rack, int index)
        {
            XElement cfgRemoteRackNode = new XElement("RemoteRack");

            cfgRemoteRackNode.Add(new XAttribute("Index", index));
            cfgRemoteRackNode.Add(new XAttribute("PartNumber", rack.ModuleLists[_REMOTE_RACK_MAIN_DEVICE_INDEX].ModuleName));

            XElement cfgRemoteModuleListNode = ConvVirtualRackModuleListIntoXml(rack);

            cfgRemoteRackNode.Add(cfgRemoteModuleListNode);

            return cfgRemoteRackNode;
        }
        /// <summary>
        /// Every module is written in list order, dummies included, and Index is its position in
        /// ModuleLists.
        /// </summary>
        private XElement ConvVirtualRackModuleListIntoXml(IVirtualRack rack)
        {
            XElement nodeModuleList = new XElement("ModuleList");
            for (int i = 0, moduleCount = rack.ModuleLists.Count(); i < moduleCount; i++)
            {
                XElement nodeModule = ConvVirtualModuleIntoXml(rack.ModuleLists[i], i);
                nodeModuleList.Add(nodeModule);
            }
            return nodeModuleList;
        }

        /// <summary>
        /// Index and IsDummy are written for every module. A dummy gets only its dummy type, and
        /// any reader has to use this exact attribute name. An entry module gets its identity
        /// attributes, and Empty-type modules stop after ModuleEnable. If an exception occurs
        /// partway, the partly filled element is still returned, and the error is only logged.
        /// </summary>
        private XElement ConvVirtualModuleIntoXml(IControllerModuleBase module, int index)
        {
            XElement nodeModule = new XElement("Module");

            try
            {
                nodeModule.Add(new XAttribute("Index", index));
                nodeModule.Add(new XAttribute("IsDummy", module.IsDummyModule));

                if (module.IsDummyModule)
                {
                    //dummy module
                    nodeModule.Add(new XAttribute("DumyModuleType", module.DummyType));
                }
                else
                {
                    //Entry Module
                    nodeModule.Add(new XAttribute("PartNumber", module.ModuleName));
                    nodeModule.Add(new XAttribute("DDFVersion", module.DDFversion));
                    nodeModule.Add(new XAttribute("Comment", module.Comment ?? ""));
                    nodeModule.Add(new XAttribute("ModuleID", module.ID));
                    nodeModule.Add(new XAttribute("ModuleType", module.ModuleType));

                    nodeModule.Add(new XAttribute("ModuleEnable", module.ModuleEnable));
                    // Register ranges, the IO mapping child and the function card data exist only
                    // for modules whose type is not Empty.
                    if (module.ModuleType != HWProductFunction.Empty)
                    {
                        nodeModule.Add(new XAttribute("InputRegRange", module.RegInputAddressRange));

                        nodeModule.Add(new XAttribute("OutputRegRange", module.RegOutputAddressRange));
                        // The element returned by the module itself is added as a child, so its
                        // layout is set by the module, not by this class.
                        XElement mainDeviceProjectSetting = module.SaveIOMappingInfo();
                        nodeModule.Add(mainDeviceProjectSetting);

                        nodeModule.Add(new XAttribute("IsSupFuncCard", module.IsSupportExtenCard));

                        // Function cards are written for modules that support extension cards, and
                        // also for communication modules other than AS00SCM-A.
                        // LoadModuleListSaveStructure uses the same rule, so both save forms carry
                        // cards for the same modules.
                        if (module.IsSupportExtenCard)
                        {
                            XElement regModuleFCNode = ConvVirtualRackModuleFunctionCardIntoXml(module);
                            nodeModule.Add(regModuleFCNode);
                        }
                        else if (module.ModuleType == HWProductFunction.Communication && module.ModuleName != "AS00SCM-A")
                        {
                            XElement regModuleFCNode = ConvVirtualRackModuleFunctionCardIntoXml(module);
                            nodeModule.Add(regModuleFCNode);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                HWMsg.WriteToLog(ex.ToString());
            }

            return nodeModule;
        }

        /// <summary>
        /// One FuncCard element is written for each slot from 0 to CardSlotQuan-1, even when no
        /// card is selected. Such a slot gives a FuncCard with no attributes. With two slots where
        /// slot 1 is empty, the result is a FuncCard with Index 0 followed by an empty FuncCard. A
        /// null manager gives an empty FuncCardList.
        /// </summary>
        private XElement ConvVirtualRackModuleFunctionCardIntoXml(IControllerModuleBase module)
        {
            XElement functionCardListNode = new XElement("FuncCardList");
            IFuncCardManagercs fcMgr = module.FunctionCardManager;

            if (fcMgr != null)
            {

                for (int i = 0; i < fcMgr.CardSlotQuan; i++)
                {
                    XElement functionCardNode = new XElement("FuncCard");
                    // The slot info from GetFCInfoBySlot is dereferenced directly, so every index
                    // below CardSlotQuan must return one.
                    IFunctionCardBase fc = fcMgr.GetFCInfoBySlot(i).UserSelectItem;

                    if (fc != null)
                    {
                        functionCardNode.Add(new XAttribute("Index", i));
                        functionCardNode.Add(new XAttribute("IsDummy", fc.IsDummyModule));
                        if (!fc.IsDummyModule)
                        {
                            functionCardNode.Add(new XAttribute("PartNumber", fc.ModuleName));
                            functionCardNode.Add(new XAttribute("DDFVersion", fc.DDFversion));
                            // A null comment is written as an empty string, because XAttribute
                            // does not accept null.
                            functionCardNode.Add(new XAttribute("Comment", fc.Comment ?? ""));
                        }
                        else
                        {
                            // Dummy cards keep only their comment. PartNumber and DDFVersion are
                            // not written for them.
                            functionCardNode.Add(new XAttribute("Comment", fc.Comment ?? ""));
                        }
                    }

                    functionCardListNode.Add(functionCardNode);
                }
            }

            return functionCardListNode;
        }

        /// <summary>
        /// Maps the save-format enum to the runtime enum: CANOpen to CANopen, DeviceNet to
        /// DeviceNet and EIP to EtherNetIP. Any other value, including NOTSUPPORT, gives NONE, and
        /// the load paths react to NONE by resetting the remote network view.
        /// </summary>
        private FieldbusType CfgFieldbusConverter(CfgFieldbusType cfgFieldbusType)
        {
            FieldbusType fieldbusType = FieldbusType.NONE;
            switch (cfgFieldbusType)
            {
                case CfgFieldbusType.CANOpen:
                    fieldbusType = FieldbusType.CANopen;
                    break;
                case CfgFieldbusType.DeviceNet:
                    fieldbusType = FieldbusType.DeviceNet;
                    break;
                case CfgFieldbusType.EIP:
                    fieldbusType = FieldbusType.EtherNetIP;
                    break;
            }

            return fieldbusType;
        }

        #endregion

        /// <summary>
        /// Reading the vcs file to recover the data.
        /// </summary>
        /// <param name="source"></param>
        public void ParserXml(XElement source)
        {

            // Parses source with CfgHWConfig, then replaces the main rack, then loads each
            // non-empty remote rack list in the order it was saved. Any exception is logged, and
            // loading stops at that point, so the main rack may already be replaced while the
            // remote racks are not.
            try
            {
                CfgHWConfig cfgHWConfig = new CfgHWConfig(source, moduleManager.CpuHWinfo);
                // When the part numbers differ, only a log line is written and the current racks
                // stay as they are.
                if (moduleManager.CpuHWinfo.mainDevicePartNumber == cfgHWConfig.projInfoNode.parentPartNumber)
                {
                    if (moduleManager.DevRackMode == DevUseRackMode.ENUM_VIRTUAL_RACK_MODE)
                    {
                        IVirtualRack tempRack = GetVirtualMainRackFromConfig(cfgHWConfig.virtualRackListNode.mainRackNode, cfgHWConfig.projInfoNode.parentPartNumber,
                            moduleManager.VirtualRackList.CanConfigPowerModule, moduleManager.VirtualRackList.CanConfigLeftSideModuleOfCPU);
                        moduleManager.VirtualRackList.MainRack.LoadCfgRack(tempRack);
                        FieldbusType fieldBusType = FieldbusType.NONE;
                        // Lists with no racks are skipped, so they neither change the selected
                        // network nor load anything.
                        foreach (CfgRemoteRackList remoteRackList in cfgHWConfig.virtualRackListNode.remoteRackListCollectionNode.rackListLists)
                        {
                            if (remoteRackList.rackLists.Count > 0)
                            {
                                fieldBusType = CfgFieldbusConverter(remoteRackList.fieldBusType);

                                // NONE resets the network view, and any other fieldbus becomes the
                                // selected network if it is not already. With several non-empty
                                // lists the last one wins: if both a CANOpen list and an EIP list
                                // hold racks, the selection ends on EtherNetIP.
                                if (fieldBusType == FieldbusType.NONE)
                                {
                                    //If the fieldbus was not support on the config. Must be reset to default.
                                    moduleManager.ModuleRemoteNetwork.LoadDefaultRemoteNetworkView();
                                }
                                else if (moduleManager.ModuleRemoteNetwork.SelectedNetwork != fieldBusType)
                                {
                                    //If the fieldbus not match the current RemoteNetwork.SelectedNetwork. It must be match by reset the current RemoteNetwork.SelectedNetwork.
                                    moduleManager.ModuleRemoteNetwork.Set_SelectedNetwork(fieldBusType);
                                }

                                // Racks are handed over only when the remote network lists this
                                // fieldbus as supported. Otherwise the list is read but dropped.
                                if (moduleManager.ModuleRemoteNetwork.SupportNetworkList.ContainsKey(fieldBusType))
                                {
                                    // Remote racks are rebuilt with register allocation recovered,
                                    // because GetVirtualRackListFromConfig always passes true.
                                    var remoteRackLstInst = GetVirtualRackListFromConfig(remoteRackList);
                                    moduleManager.VirtualRackList.LoadCfgRemoteRackList(remoteRackLstInst, fieldBusType);
                                }
                            }
                        }
                    }
                    else if (moduleManager.DevRackMode == DevUseRackMode.ENUM_ENTITY_RACK_MODE)
                    {
                    }
                }
                else
                {
                    HWMsg.WriteToLog("HWConfig: The config file don't match to current device");
                }
            }
            catch(Exception ex)
            {
                HWMsg.WriteToLog(ex.ToString());
            }
        }

        /// <summary>
        /// Performs the same load as ParserXml, but from a Project_VirtualRack object instead of
        /// XML. There is no part-number check, and the main rack is built with the current CPU's
        /// part number.
        /// </summary>
        public void LoadProjectStructure(Project_VirtualRack projectVirtualRack)
        {

            try
            {
                CfgHWConfig cfgHWConfig = new CfgHWConfig();
                cfgHWConfig.Load(projectVirtualRack, moduleManager.CpuHWinfo);
                if (moduleManager.DevRackMode == DevUseRackMode.ENUM_VIRTUAL_RACK_MODE)
                {
                    IVirtualRack tempRack = GetVirtualMainRackFromConfig(cfgHWConfig.virtualRackListNode.mainRackNode, moduleManager.CpuHWinfo.mainDevicePartNumber,
                        moduleManager.VirtualRackList.CanConfigPowerModule, moduleManager.VirtualRackList.CanConfigLeftSideModuleOfCPU);
                    moduleManager.VirtualRackList.MainRack.LoadCfgRack(tempRack);
                    FieldbusType fieldBusType = FieldbusType.NONE;
                    foreach (CfgRemoteRackList remoteRackList in cfgHWConfig.virtualRackListNode.remoteRackListCollectionNode.rackListLists)
                    {
                        if (remoteRackList.rackLists.Count > 0)
                        {
                            fieldBusType = CfgFieldbusConverter(remoteRackList.fieldBusType);

                            if (fieldBusType == FieldbusType.NONE)
                            {
                                //If the fieldbus was not support on the config. Must be reset to default.
                                moduleManager.ModuleRemoteNetwork.LoadDefaultRemoteNetworkView();
                            }
                            else if (moduleManager.ModuleRemoteNetwork.SelectedNetwork != fieldBusType)
                            {
                                //If the fieldbus not match the current RemoteNetwork.SelectedNetwork. It must be match by reset the current RemoteNetwork.SelectedNetwork.
                                moduleManager.ModuleRemoteNetwork.Set_SelectedNetwork(fieldBusType);
                            }

                            if (moduleManager.ModuleRemoteNetwork.SupportNetworkList.ContainsKey(fieldBusType))
                            {
                                var remoteRackLstInst = GetVirtualRackListFromConfig(remoteRackList);
                                moduleManager.VirtualRackList.LoadCfgRemoteRackList(remoteRackLstInst, fieldBusType);
                            }
                        }
                    }
                }
                else if (moduleManager.DevRackMode == DevUseRackMode.ENUM_ENTITY_RACK_MODE)
                {
                }
            }
            catch (Exception ex)
            {
                HWMsg.WriteToLog(ex.ToString());
            }
        }

        /// <summary>
        /// Builds the Cfg* tree from the live racks and lets CfgVirtualRackList convert it. Unlike
        /// AppendXml this method has no try/catch, so exceptions reach the caller.
        /// </summary>
        public Project_VirtualRack GetLatestProjectStructure()
        {
            CfgMainRack mainRack = GetMainRackSaveStructure(moduleManager.VirtualRackList.MainRack);
            CfgRemoteRackListCollection localRackListCollect = GetRemoteRackListCollectionSaveStructure();


            CfgVirtualRackList cfgVirtualRackList = new CfgVirtualRackList
            {
                mainRackNode = mainRack,
                remoteRackListCollectionNode = localRackListCollect,
            };

            return cfgVirtualRackList.GetLatestProjectStructure();
        }

        /// <summary>
        /// The new CfgModuleList is filled in place by LoadModuleListSaveStructure before it is
        /// returned.
        /// </summary>
        public CfgMainRack GetMainRackSaveStructure(VirtualRack virtualRack)
        {
            CfgMainRack cfgMainRack = new CfgMainRack
            {
                moduleListNode = new CfgModuleList(),
            };

            LoadModuleListSaveStructure(cfgMainRack.moduleListNode, virtualRack);

            return cfgMainRack;
        }

        /// <summary>
        /// Adds one CfgModule per module, in rack order, to the caller's list. Every field is
        /// copied whether the module is a dummy or Empty, unlike the XML writer, which leaves those
        /// fields out. Index comes from module.Index, not from the loop position the XML writer
        /// uses.
        /// </summary>
        public void LoadModuleListSaveStructure(CfgModuleList moduleList, IVirtualRack virtualRack)
        {

            foreach (IControllerModuleBase module in virtualRack.ModuleLists)
            {
                // An absent device model is saved as an empty string. On load, that matches no
                // HWModels ProductType unless a model uses an empty ProductType, and otherwise the
                // default model stays.
                CfgModule cfgModule = new CfgModule()
                {
                    Index = module.Index,
                    IsDummy = module.IsDummyModule,
                    DummyType = module.DummyType,

                    PartNumber = module.ModuleName,
                    DDFVersion = module.DDFversion,
                    Comment = module.Comment,
                    ModuleID = module.ID.ToString(),
                    ModuleType = module.ModuleType,

                    InputRegRange = module.RegInputAddressRange,
                    OutputRegRange = module.RegOutputAddressRange,

                    SelectedDeviceModelName = module.SelectedDeviceModel == null ? string.Empty : module.SelectedDeviceModel.ProductType,
                    ModuleEnable = module.ModuleEnable,
                    ProjectIOMappingTable = module.SaveIOMappingTableLatestSaveStructure(),
                    IsSupFuncCard = module.IsSupportExtenCard,
                };

                // Uses the same function card rule as ConvVirtualModuleIntoXml, so both save forms
                // include cards for the same modules.
                if (module.IsSupportExtenCard)
                {
                    cfgModule.functionCardListNode = GetModuleFunctionCardListSaveStructure(module);
                }
                else if (module.ModuleType == HWProductFunction.Communication && module.ModuleName != "AS00SCM-A")
                {
                    cfgModule.functionCardListNode = GetModuleFunctionCardListSaveStructure(module);
                }

                moduleList.moduleLists.Add(cfgModule);
            }
        }

        /// <summary>
        /// Unlike the XML writer, slots with no selected card are left out, and each entry keeps
        /// its slot number as Index. With three slots where only slots 0 and 2 are filled, two
        /// entries are written with Index 0 and 2, and the loader's lookup by Index still finds the
        /// right slots. A null manager gives an empty list.
        /// </summary>
        public CfgModuleFunctionCardList GetModuleFunctionCardListSaveStructure(IControllerModuleBase module)
        {

            CfgModuleFunctionCardList funcCardList = new CfgModuleFunctionCardList();

            IFuncCardManagercs fcMgr = module.FunctionCardManager;
            if (fcMgr != null)
            {
                for (int i = 0; i < fcMgr.CardSlotQuan; i++)
                {
                    IFunctionCardBase fc = fcMgr.GetFCInfoBySlot(i).UserSelectItem;
                    if (fc != null)
                    {
                        CfgModuleFunctionCard cfgFuncCard = new CfgModuleFunctionCard()
                        {
                            Index = i,
                            IsDummy = fc.IsDummyModule,
                            PartNumber = fc.ModuleName,
                            DDFVersion = fc.DDFversion,
                            Comment = fc.Comment,
                        };

                        funcCardList.functionCardList.Add(cfgFuncCard);
                    }
                }
            }

            return funcCardList;
        }


        /// <summary>
        /// Performs the same walk as the XML remote rack writer in SAVE mode, but produces Cfg*
        /// objects. A supported fieldbus whose racks are all dummies still gets a list with no
        /// racks, which the loaders then skip.
        /// </summary>
        public CfgRemoteRackListCollection GetRemoteRackListCollectionSaveStructure()
        {

            CfgRemoteRackListCollection remoteRackList = new CfgRemoteRackListCollection();

            // Loop all support remote rack by DVC file
            foreach (var item in Enum.GetNames(typeof(FieldbusType)))
            {
                FieldbusType fieldBusType = (FieldbusType)Enum.Parse(typeof(FieldbusType), item, true);

                ObservableCollection<IVirtualRack> remoteRackLstInst = moduleManager.VirtualRackList.RetRemoteRackInstaceByType(fieldBusType, out bool isSupportFieldBus);

                if (isSupportFieldBus == true)
                {
                    CfgRemoteRackList remoteRackLst = new CfgRemoteRackList();
                    switch (fieldBusType)
                    {
                        case FieldbusType.CANopen:
                            remoteRackLst.fieldBusType = CfgFieldbusType.CANOpen;
                            break;
                        case FieldbusType.EtherNetIP:
                            remoteRackLst.fieldBusType = CfgFieldbusType.EIP;
                            break;
                        case FieldbusType.DeviceNet:
                            remoteRackLst.fieldBusType = CfgFieldbusType.DeviceNet;
                            break;
                        default:
                            remoteRackLst.fieldBusType = CfgFieldbusType.NOTSUPPORT;
                            continue;
                    }

                    // As in the XML writer, Index is the position in the full list, so dummy racks
                    // leave gaps in the saved indexes.
                    for (int i = 0, remoteRackLstInstCount = remoteRackLstInst.Count; i < remoteRackLstInstCount; i++)
                    {
                        if (remoteRackLstInst[i].IsDummyRack == false)
                        {
                            CfgModuleList mainRackSaveStructure = new CfgModuleList();

                            LoadModuleListSaveStructure(mainRackSaveStructure, remoteRackLstInst[i]);

                            CfgRemoteRack remoteRack = new CfgRemoteRack()
                            {
                                Index = i,
                                PartNumber = remoteRackLstInst[i].ModuleLists[0].ModuleName,
                                moduleListNode = mainRackSaveStructure
                            };
                            remoteRackLst.rackLists.Add(remoteRack);
                        }
                    }
                    remoteRackList.rackListLists.Add(remoteRackLst);
                }
            }

            return remoteRackList;
        }

        #region IVirtualRack

        /// <summary>
        /// Rebuilds the saved racks in list order. Each rack's position in the returned collection
        /// follows that order, not its saved Index: saved Index 0 and 2 end up at positions 0 and
        /// 1.
        /// </summary>
        private ObservableCollection<IVirtualRack> GetVirtualRackListFromConfig(CfgRemoteRackList srcRackList)
        {
            var collect = new ObservableCollection<IVirtualRack>();

            for (int i = 0, rackListCount = srcRackList.rackLists.Count(); i < rackListCount; i++)
            {
                string mainDevPartNumber = srcRackList.rackLists[i].PartNumber;
                IVirtualRack rack = GetVirtualRemoteRackFromConfig(srcRackList.rackLists[i], srcRackList.fieldBusType, mainDevPartNumber, doRecoverRegisterAllocate: true);
                collect.Add(rack);
            }

            return collect;
        }

        /// <summary>
        /// The rack class is chosen by fieldbus. For an unsupported fieldbus, a log line is written
        /// and a new CANopenRack is returned without loading any of srcRack's modules.
        /// </summary>
        public IVirtualRack GetVirtualRemoteRackFromConfig(CfgRemoteRack srcRack, CfgFieldbusType fieldBusType, string mainDevPartNumber, bool doRecoverRegisterAllocate = true)
        {
            IVirtualRack vRemoteRack;

            if (fieldBusType == CfgFieldbusType.CANOpen)
            {
                vRemoteRack = new CANopenRack(mainDevPartNumber);
            }
            else if (fieldBusType == CfgFieldbusType.EIP)
            {
                vRemoteRack = new EIPRack(mainDevPartNumber);
            }
            else if (fieldBusType == CfgFieldbusType.DeviceNet)
            {
                vRemoteRack = new DeviceNetRack(mainDevPartNumber);
            }
            else
            {
                HWMsg.WriteToLog("Load Cfg: Don't support this fieldBus" + fieldBusType.ToString());
                vRemoteRack = new CANopenRack(mainDevPartNumber);
                return vRemoteRack;
            }

            if (vRemoteRack != null)
            {
                int moduleCount = srcRack.moduleListNode.moduleLists.Count;
                // The modules the constructor added are removed, so the rack ends up with exactly
                // the saved modules in the saved order.
                vRemoteRack.ModuleLists.Clear();
                for (int i = 0; i < moduleCount; i++)
                {
                    CfgModule cfgModule = srcRack.moduleListNode.moduleLists[i];

                    var module = GetRecoverModuleFromCfgModule(cfgModule, doRecoverRegisterAllocate);

                    vRemoteRack.AddModuleToLast(module);

                    // The first saved module becomes the main device, whatever its type.
                    if (i == _REMOTE_RACK_MAIN_DEVICE_INDEX)
                    {
                        vRemoteRack.MainDeviceModule_Set(module);
                    }
                }
            }

            return vRemoteRack;
        }

        /// <summary>
        /// Builds a new main rack with the caller's power-module and left-side-module flags, clears
        /// its constructor modules, and adds the saved modules in order. Each CPU-type module is
        /// set as the main device as it is added, so if the save holds several, the last one stays.
        /// </summary>
        private VirtualRack GetVirtualMainRackFromConfig(CfgMainRack srcMainRack, string parentPartNumber, bool doConfigPowerModule, bool doConfigLeftModule)
        {
            int moduleCount = srcMainRack.moduleListNode.moduleLists.Count;

            VirtualRack vMainRack = new VirtualRack(parentPartNumber, doConfigPowerModule, doConfigLeftModule)
            {
                comment = "Cfg-MainRack"
            };

            vMainRack.ModuleLists.Clear();

            for (int i = 0; i < moduleCount; i++)
            {
                CfgModule cfgModule = srcMainRack.moduleListNode.moduleLists[i];

                var module = GetRecoverModuleFromCfgModule(cfgModule, true);

                vMainRack.AddModuleToLast(module);

                var mainDeviceModule = vMainRack.MainDeviceModule;
                if (module.ModuleType == HWProductFunction.CPU)
                {
                    vMainRack.MainDeviceModule_Set(module);
                }
                else
                {
                    // Runs only for steps after the main device is placed; the series check uses
                    // that device, not the module being added. With an AS100 or DVP series main
                    // device, Empty modules and EmptySlot dummies get Transparency 0. If the main
                    // device is still null here, both tests are false.
                    if (mainDeviceModule?.DDF?.Product?.ProdSeries == ProductSeries_AS100 || ProductSeries_DVP.Contains(mainDeviceModule?.DDF?.Product?.ProdSeries))
                    {
                        //Configurator just only support User Manual default behavior.
                        //If DIA-Studio add the feature that can disable the empty slot transparency.
                        //It can remove the ProdSeries limit.
                        if (module.ModuleType == HWProductFunction.Empty || module.DummyType == DUMMY_MODULE_TYPE.EmptySlot)
                        {
                            module.Transparency = 0;
                        }
                    }
                }
            }

            return vMainRack;
        }

        /// <summary>
        /// A dummy entry gives a bare ControllerModule of the saved dummy type. An entry module is
        /// created from its part number and DDF version, and then its comment, ID, saved
        /// ModuleType, enable flag and device model are restored. For non-Empty types, IO mapping
        /// and function cards are restored as well. The saved ModuleType replaces the one set when
        /// the module was created.
        /// </summary>
        public IControllerModuleBase GetRecoverModuleFromCfgModule(CfgModule srcModule, bool doRecoverRegisterAllocate = true)
        {
            ControllerModule module = null;

            if (srcModule.IsDummy == true)
            {
                //Dummy module
                module = new ControllerModule(srcModule.DummyType);
            }
            else if (srcModule.IsDummy == false)
            {
                //EntryModule
                module = AddModuleManager.CreateModuleByPartNumber(srcModule.PartNumber, srcModule.DDFVersion);

                // An empty or null saved comment leaves the comment the created module already
                // has.
                if (!string.IsNullOrEmpty(srcModule.Comment))
                {
                    module.Comment = srcModule.Comment;
                }
                module.ID = srcModule.ModuleID;
                module.ModuleType = srcModule.ModuleType;
                module.ModuleEnable = srcModule.ModuleEnable;

                //Recover the combo box selected model.
                var selectDeviceModel = module.HWModels.FirstOrDefault(x => x.ProductType == srcModule.SelectedDeviceModelName);
                if (selectDeviceModel != null)
                {
                    module.SetDeviceModel(selectDeviceModel);
                }

                if (module.ModuleType != HWProductFunction.Empty)
                {
                    //Recover the IO mapping info.
                    if (doRecoverRegisterAllocate)
                    {
                        module.IOMappingXmlInfo = srcModule.IOmappingInfo;
                        module.ProjectIOMappingTable = srcModule.ProjectIOMappingTable;
                        bool inRegModValid = module.InterpreteRegisterRangeToRegisterInfo(srcModule.InputRegRange, isInput: true);
                        bool outRegModValid = module.InterpreteRegisterRangeToRegisterInfo(srcModule.OutputRegRange, isInput: false);
                        // If either saved range cannot be interpreted, the module adds one warning
                        // to the status error list.
                        if (inRegModValid == false || outRegModValid == false)
                        {
                            string message = UIFrameworkManager.LanguageManager.GetString("HWC_IOMAP_MSG_REGISTER_REALLOCATED");
                            string moduleName = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_IO_MAPPING");
                            string topic = null;
                            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Status, ErrorListItemType.Warning, message, moduleName, topic, null);
                        }
                    }

                    //Recover the function card info.
                    if (module.IsSupportExtenCard)
                    {
                        for (int i = 0; i < module.CardSlotQuan; i++)
                        {
                            // Saved cards are matched by their Index field, not by list position.
                            // Slots with no saved card keep their defaults.
                            if (srcModule.functionCardListNode != null && srcModule.functionCardListNode.functionCardList.Count > 0)
                            {
                                // If several saved cards share an Index, FirstOrDefault uses the
                                // first of them.
                                CfgModuleFunctionCard srcCard = srcModule.functionCardListNode.functionCardList.FirstOrDefault(x => x.Index == i);
                                if (srcCard != null && srcCard.IsDummy == false)
                                {
                                    FuncCardPortInfo fcInfo = module.FunctionCardManager.GetFCInfoBySlot(i);
                                    IFunctionCardBase fcInstaceCnt = fcInfo.GetFCInstanceByPartNumberFromSupportList(srcCard.PartNumber);
                                    // A part number that is not in the slot's support list leaves
                                    // the slot as it was created.
                                    if (fcInstaceCnt != null)
                                    {
                                        fcInfo.SetUserSelectFunctinCard(fcInstaceCnt);
                                        fcInstaceCnt.Comment = srcCard?.Comment;
                                    }
                                }
                                else if (srcCard?.IsDummy == true)
                                {
                                    FuncCardPortInfo fcInfo = module.FunctionCardManager.GetFCInfoBySlot(i);
                                    IFunctionCardBase fcInstaceCnt = fcInfo.GetNoneItemInSupportList();
                                    fcInfo.SetUserSelectFunctinCard(fcInstaceCnt);

                                    if (fcInstaceCnt != null)
                                    {
                                        fcInstaceCnt.Comment = srcCard?.Comment;
                                    }
                                }
                            }
                        }
                    }
                    else if (module.ModuleType == HWProductFunction.Communication && module.ModuleName != "AS00SCM-A" && ProductSeries_DVP.Contains(module.DDF.Product.ProdSeries) == false)
                    {
                        if (srcModule.functionCardListNode != null && srcModule.functionCardListNode.functionCardList.Count > 0)
                        {
                            CfgModuleFunctionCard srcCard = srcModule.functionCardListNode.functionCardList[0];
                            if (srcCard.IsDummy == true)
                            {
                                FuncCardPortInfo fcInfo = module.FunctionCardManager.GetFCInfoBySlot(0);
                                IFunctionCardBase fcInstaceCnt = fcInfo.UserSelectItem;
                                fcInfo.SetUserSelectFunctinCard(fcInstaceCnt);

                                if (fcInstaceCnt != null)
                                {
                                    fcInstaceCnt.Comment = srcCard?.Comment;
                                }
                            }
                        }
                    }
                }
            }

            return module;
        }

        /// <summary>
        /// Matches saved cards to slots by list position, not by Index, so srcFCList must hold at
        /// least CardSlotQuan entries. Non-dummy cards found in the slot's support list are
        /// selected, and dummy cards select the none item. Comments are not restored.
        /// </summary>
        private void ReloadFunctionCardFromConfig(IFuncCardManagercs fcMgr, CfgModuleFunctionCardList srcFCList)
        {
            if (srcFCList != null)
            {
                for (int i = 0; i < fcMgr.CardSlotQuan; i++)
                {
                    CfgModuleFunctionCard srcCard = srcFCList.functionCardList[i];
                    if (srcCard.IsDummy == false)
                    {
                        FuncCardPortInfo fcInfo = fcMgr.GetFCInfoBySlot(i);
                        IFunctionCardBase fcInstaceCnt = fcInfo.GetFCInstanceByPartNumberFromSupportList(srcCard.PartNumber);
                        if (fcInstaceCnt != null)
                        {
                            fcInfo.SetUserSelectFunctinCard(fcInstaceCnt);
                        }
                    }
                    else if (srcCard.IsDummy == true)
                    {
                        FuncCardPortInfo fcInfo = fcMgr.GetFCInfoBySlot(i);
                        IFunctionCardBase fcInstaceCnt = fcInfo.GetNoneItemInSupportList();
                        fcInfo.SetUserSelectFunctinCard(fcInstaceCnt);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the given manager's slots by list position. A non-dummy card is newly created from
        /// its part number, with isInRemoteRack passed through, and a dummy card selects the none
        /// item. The same manager object is returned after being changed in place, and srcFCList
        /// must hold at least CardSlotQuan entries.
        /// </summary>
        public IFuncCardManagercs GetVirtualFunctionCardMgrFromConfig(IFuncCardManagercs fcMgr, CfgModuleFunctionCardList srcFCList, bool isInRemoteRack)
        {
            if (srcFCList != null)
            {
                for (int i = 0; i < fcMgr.CardSlotQuan; i++)
                {
                    CfgModuleFunctionCard srcCard = srcFCList.functionCardList[i];
                    if (srcCard.IsDummy == false)
                    {
                        IFunctionCardBase fcInstaceCnt = AddModuleManager.CreateFunctionCardByPartNumber(srcCard.PartNumber, isInRemoteRack);
                        fcMgr.GetFCInfoBySlot(i).SetUserSelectFunctinCard(fcInstaceCnt);
                    }
                    else if (srcCard.IsDummy == true)
                    {
                        FuncCardPortInfo fcInfo = fcMgr.GetFCInfoBySlot(i);
                        IFunctionCardBase fcInstaceCnt = fcInfo.GetNoneItemInSupportList();
                        fcInfo.SetUserSelectFunctinCard(fcInstaceCnt);
                    }
                }
            }

            return fcMgr;
        }
        #endregion

        /// <summary>
        /// Don't call the MainDeviceModule_Set method.
        /// </summary>
        /// <param name="srcModule"></param>
        /// <returns></returns>
        public IControllerModuleBase CloneControllerModule(IControllerModuleBase srcModule)
        {
            // The copy is made by writing the module to XML, parsing that into a CfgModule and
            // rebuilding it. The clone gets the same ID, part number, DDF version and comment.
            // Because register recovery is off, the clone keeps its own default register
            // allocation instead of copying the source's ranges.
            XElement srcModuleNode = ConvVirtualModuleIntoXml(srcModule, srcModule.Index);
            CfgModule cfgModule = new CfgModule(srcModuleNode);
            return GetRecoverModuleFromCfgModule(cfgModule, doRecoverRegisterAllocate: false);
        }

        #region IDisposable Support

        /// <summary>
        /// Guards against repeated disposal, so only the first call clears the manager.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Both by managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">true by managed and unmanaged resources，false by unmanaged resources</param>
        protected virtual void Dispose(bool disposing)
        {
            // The only resource released is the manager reference. The disposing flag is not
            // checked, so both values do the same thing.
            if (!disposedValue)
            {
                moduleManager = null;

                disposedValue = true;
            }
        }

        // This code add to implement can dispose mode.
        public void Dispose()
        {
            
            // The class has no finalizer, so this public method is the only route into
            // Dispose(bool).
            Dispose(true);
        }

        #endregion
    }
}
