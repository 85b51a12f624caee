/*
 * Reads the hardware configuration, network allocation and network device sections of a project's
 * XML into project model objects that the caller passes in. The hardware path runs from the
 * virtual rack list to the main rack and remote rack lists, then to module lists and modules, and
 * on to each module's function cards and its recursive IO mapping register units. A second pass
 * then attaches parameter settings to modules found in the first pass. Each loader returns false
 * on failure instead of throwing, and objects filled before the failure stay attached to the
 * model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// Fills a Project_HardwareConfiguration from one XElement. Each instance keeps its own module
    /// lookup table, so use a new instance for each load.
    /// </summary>
    public class LoadXml_HardwareConfiguration
    {
        private readonly Project_HardwareConfiguration _projectHardwareConfiguration;

        private readonly XElement _hardwareConfigElement;

        /// <summary>
        /// Element and attribute names matched by name (case-sensitive, no namespace) against the
        /// XML; the loaders below read them on every call.
        /// </summary>
        public static readonly string _HWConfig = "HWConfig";

        public static readonly string _PROJ_INFO = "ProjectInfo";

        public static readonly string _HWFILE_INFO = "HWFileInfo";

        public static readonly string _PROJ_TREE_NODE = "ParentTreeNode";

        public static readonly string _FORMAT_VERSION = "FormatVersion";

        public static readonly string _PART_NUMBER = "PartNumber";

        public static readonly string _MAIN_RACK = "MainRack";

        public static readonly string _NODE_ID = "NodeID";

        public static readonly string _NODE_NAME = "NodeName";

        public static readonly string _VIRTUAL_RACK_LIST = "VirtualRackList";

        public static readonly string _REMOTE_RACK_LIST_COLLECTION = "RemoteRackListCollection";

        public static readonly string _REMOTE_RACK_LIST = "RemoteRackList";

        public static readonly string _BUS_TYPE = "FieldBusType";

        public static readonly string _IOMAPPING = "IOMappingTable";

        public static readonly string _FUNCCARD = "FuncCard";

        public static readonly string _FUNCCARD_LIST = "FuncCardList";

        public static readonly string _REMOTE_RACK = "RemoteRack";

        public static readonly string _MODULE_LIST = "ModuleList";

        public static readonly string _MODULE = "Module";

        public static readonly string _INDEX = "Index";

        public static readonly string _IS_DUMMY_MODULE = "IsDummy";

        public static readonly string _DUMMY_MODULE_TYPE = "DumyModuleType";

        public static readonly string _DDF_VER = "DDFVersion";

        public static readonly string _INPUT_REG_RANGE = "InputRegRange";

        public static readonly string _OUTPUT_REG_RANGE = "OutputRegRange";

        public static readonly string _COMMENT = "Comment";

        public static readonly string _MODULE_ID = "ModuleID";

        public static readonly string _MODULE_TYPE = "ModuleType";

        public static readonly string _TREE_NODE_ID = "TreeNodeID";

        public static readonly string _IS_SUP_FC = "IsSupFuncCard";

        public static readonly string _MODULE_CPU = "Module-CPU";

        public static readonly string _PARAMETER_EDITOR = "ParameterEditor";

        public static readonly string _PARAMETER_INFO_LIST = "ParameterInfoList";

        public static readonly string _MODULE_PHY_ID = "ModulePhyID";

        /// <summary>
        /// Unlike the names above, these are not readonly; LoadRegisterUnit reads VarSheetXml,
        /// VariableXml and AddressXml on each call, so assigning them changes which attribute names
        /// are looked up.
        /// </summary>
        public static string IOMappingTableXml = "IOMappingTable";

        public static string RegisterUnitXml = "RegisterUnit";

        public static string AddressXml = "Address";

        public static string VarSheetXml = "VarSheet";

        public static string VariableXml = "Variable";

        public static string CommentXml = "Comment";

        /// <summary>
        /// Maps ModuleID to module for every non-dummy module loaded from any rack.
        /// LoadModuleListXml fills it and LoadParameterInfoListXml reads it, so the rack pass must
        /// run first. A duplicate ModuleID makes Add throw, and that module list load returns
        /// false.
        /// </summary>
        private readonly Dictionary<string, Project_CfgModule> moduleDictionary = new Dictionary<string, Project_CfgModule>();

        /// <summary>
        /// Member names are the accepted DumyModuleType attribute texts. ADD_POWER_ICON is the zero
        /// member, so a failed Enum.TryParse yields ADD_POWER_ICON, not NOT_DUMMY.
        /// </summary>
        public enum DUMMY_TYPE
        {
            ADD_POWER_ICON,
            ADD_MODULE_ICON,
            ADD_RACK_ICON,
            NOT_DUMMY
        }

        /// <summary>
        /// Member names are the accepted ModuleType attribute texts, matched case-sensitively;
        /// ConvertProductFunctionToHWProductFunction maps each one onto the HWProductFunction
        /// member of the same name.
        /// </summary>
        public enum ProductFunction
        {
            CPU,
            DIO,
            AIO,
            NIO,
            MIO,
            PIO,
            TIO,
            RIO,
            MBD,
            EBD,
            PMBD,
            PWR,
            MIO_CPU,
            Comm_Card,
            ACServoDrive,
            Inverter,
            Unknown
        }

        public LoadXml_HardwareConfiguration(Project_HardwareConfiguration projectHardwareConfiguration, XElement hardwareConfigElement)
        {
            _projectHardwareConfiguration = projectHardwareConfiguration;
            _hardwareConfigElement = hardwareConfigElement;
        }

        /// <summary>
        /// Runs the rack pass and then the parameter pass; this order is required because parameter
        /// lookup depends on moduleDictionary. With no VirtualRackList the dictionary stays empty,
        /// so any Module under ParameterInfoList throws a missing-key exception and the method
        /// returns false. An absent ParameterInfoList still returns true.
        /// </summary>
        public bool LoadHardwareConfigurationXml()
        {
            // Descendants searches every depth, so the first VirtualRackList anywhere below the
            // element is used and any later ones are ignored.
            XElement virtualRackListElement = _hardwareConfigElement.Descendants(_VIRTUAL_RACK_LIST).FirstOrDefault();
            if (virtualRackListElement != null)
            {
                // The rack object is attached before loading, so on failure the caller's
                // configuration keeps a partly filled VirtualRack.
                _projectHardwareConfiguration.VirtualRack = new Project_VirtualRack();
                if (!LoadVirtualRackListXml(_projectHardwareConfiguration.VirtualRack, virtualRackListElement))
                {
                    return false;
                }
            }
            if (!LoadParameterInfoListXml())
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gives each Module listed under ParameterInfoList a new parameter setting, found by
        /// ModuleID, and then gives the CPU module one for each Module-CPU element. Only loader
        /// failures are logged; a missing attribute, an unknown ID or a missing ParameterEditor
        /// throws, and the catch returns false without logging.
        /// </summary>
        private bool LoadParameterInfoListXml()
        {
            try
            {
                XElement parameterInfoList = _hardwareConfigElement.Descendants(_PARAMETER_INFO_LIST).FirstOrDefault();
                if (parameterInfoList != null)
                {
                    // The name "Module" does not match "Module-CPU", so CPU entries are left to
                    // the second loop.
                    foreach (XElement item in parameterInfoList.Descendants(_MODULE))
                    {
                        string moduleId = item.Attribute(_MODULE_ID).Value;
                        // Indexing throws KeyNotFoundException when the ID belongs to no non-dummy
                        // rack module. Each match replaces any earlier setting, so a repeated
                        // ModuleID keeps only its last entry.
                        moduleDictionary[moduleId].ParameterSetting = new Project_ParameterSetting();
                        // First() requires a ParameterEditor below the entry; its first one
                        // anywhere in the subtree is used.
                        LoadXml_ParameterSetting loadXML_parameterSetting = new LoadXml_ParameterSetting(moduleDictionary[moduleId].ParameterSetting, item.Descendants(_PARAMETER_EDITOR).First());
                        if (!loadXML_parameterSetting.LoadParameterSettingXml())
                        {
                            LogService.Error("[ProjectManagement] LoadXmlDevicePlc ParameterSetting in HW fail");
                            return false;
                        }
                    }
                    foreach (XElement moduleCPU in parameterInfoList.Descendants(_MODULE_CPU))
                    {
                        // The dictionary holds only non-dummy modules, and Module-CPU carries no
                        // ID, so the target is the first CPU-typed module the enumeration yields.
                        // Every Module-CPU element writes to that same module, so with two
                        // elements the second replaces the first.
                        Project_CfgModule cpuModule = moduleDictionary.Values.FirstOrDefault((Project_CfgModule x) => x.ModuleType == HWProductFunction.CPU);
                        if (cpuModule == null)
                        {
                            LogService.Error("[ProjectManagement] LoadXmlDevicePlc CPU module is not exist");
                            // break skips any remaining Module-CPU elements, and the method still
                            // returns true.
                            break;
                        }
                        moduleDictionary[cpuModule.ModuleID].ParameterSetting = new Project_ParameterSetting();
                        LoadXml_ParameterSetting loadXML_cpuParameterSetting = new LoadXml_ParameterSetting(moduleDictionary[cpuModule.ModuleID].ParameterSetting, moduleCPU.Descendants(_PARAMETER_EDITOR).First());
                        if (!loadXML_cpuParameterSetting.LoadParameterSettingXml())
                        {
                            LogService.Error("[ProjectManagement] LoadXmlDevicePlc CPU ParameterSetting in HW fail");
                            return false;
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Loads the first MainRack and the first RemoteRackListCollection; either may be absent
        /// without failing.
        /// </summary>
        private bool LoadVirtualRackListXml(Project_VirtualRack virtualRackList, XElement virtualRackListElement)
        {
            try
            {
                XElement mainRackElement = virtualRackListElement.Descendants(_MAIN_RACK).FirstOrDefault();
                if (mainRackElement != null)
                {
                    virtualRackList.MainRack = new Project_MainRack();
                    if (!LoadMainRackXml(virtualRackList.MainRack, mainRackElement))
                    {
                        return false;
                    }
                }
                XElement remoteRackListCollectionElement = virtualRackListElement.Descendants(_REMOTE_RACK_LIST_COLLECTION).FirstOrDefault();
                if (remoteRackListCollectionElement != null && !LoadRemoteRackListCollectionXml(virtualRackList, remoteRackListCollectionElement))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// An absent ModuleList leaves the main rack's module list unchanged and still succeeds.
        /// </summary>
        private bool LoadMainRackXml(Project_MainRack mainRack, XElement mainRackElement)
        {
            try
            {
                XElement moduleListElement = mainRackElement.Descendants(_MODULE_LIST).FirstOrDefault();
                if (moduleListElement != null && !LoadModuleListXml(mainRack.ModuleList, moduleListElement))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Each RemoteRackList is appended only after it loads fully; on the first failure the
        /// method stops and earlier lists stay in virtualRackList.
        /// </summary>
        private bool LoadRemoteRackListCollectionXml(Project_VirtualRack virtualRackList, XElement remoteRackListCollectionElement)
        {
            try
            {
                foreach (XElement remoteRackList in remoteRackListCollectionElement.Descendants(_REMOTE_RACK_LIST))
                {
                    Project_RemoteRack item = new Project_RemoteRack();
                    if (!LoadRemoteRackListXml(item, remoteRackList))
                    {
                        return false;
                    }
                    virtualRackList.RemoteRackList.Add(item);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends each Module found at any depth under the list element, in document order.
        /// </summary>
        private bool LoadModuleListXml(List<Project_CfgModule> moduleList, XElement moduleListElement)
        {
            try
            {
                foreach (XElement module in moduleListElement.Descendants(_MODULE))
                {
                    Project_CfgModule cfgModule = new Project_CfgModule();
                    if (!LoadCfgModuleXml(cfgModule, module))
                    {
                        return false;
                    }
                    // The module is appended before the dictionary insert, so on a duplicate
                    // ModuleID it stays in the list even though the method returns false.
                    moduleList.Add(cfgModule);
                    // Dummy modules never have their ModuleID read, so only real modules can be
                    // looked up by the parameter pass.
                    if (!cfgModule.IsDummy)
                    {
                        moduleDictionary.Add(cfgModule.ModuleID, cfgModule);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// FieldBusType is required; reading Value on a missing attribute throws and the method
        /// returns false.
        /// </summary>
        private bool LoadRemoteRackListXml(Project_RemoteRack remoteRackList, XElement remoteRackListElement)
        {
            try
            {
                CfgFieldbusType fieldbusType = CfgFieldbusType.UnKnown;
                // The UnKnown initializer does not survive a failed parse, because Enum.TryParse
                // writes default(CfgFieldbusType) to the out variable. A numeric string such as
                // "5" parses even when no member has that value.
                Enum.TryParse<CfgFieldbusType>(remoteRackListElement.Attribute(_BUS_TYPE).Value, out fieldbusType);
                remoteRackList.FieldbusType = fieldbusType;
                foreach (XElement remoteRackItem in remoteRackListElement.Descendants(_REMOTE_RACK))
                {
                    Project_RemoteRackItem item = new Project_RemoteRackItem();
                    if (!LoadRemoteRackXml(item, remoteRackItem))
                    {
                        return false;
                    }
                    remoteRackList.RackItemList.Add(item);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Index and PartNumber are required. Unlike the main rack, a remote rack must contain a
        /// ModuleList, because First() throws when none exists.
        /// </summary>
        private bool LoadRemoteRackXml(Project_RemoteRackItem remoteRack, XElement remoteRackXml)
        {
            try
            {
                int index = 0;
                // A missing Index attribute throws, but an unparsable value such as "A" leaves
                // index at 0.
                int.TryParse(remoteRackXml.Attribute(_INDEX).Value, out index);
                remoteRack.Index = index;
                remoteRack.PartNumber = remoteRackXml.Attribute(_PART_NUMBER).Value;
                XElement moduleListElement = remoteRackXml.Descendants(_MODULE_LIST).First();
                if (!LoadModuleListXml(remoteRack.ModuleList, moduleListElement))
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Index and IsDummy are always required. Dummy modules read only DumyModuleType. Real
        /// modules require PartNumber, DDFVersion, Comment, ModuleID and ModuleType, and every type
        /// except PWR also requires InputRegRange, OutputRegRange and IsSupFuncCard.
        /// </summary>
        private bool LoadCfgModuleXml(Project_CfgModule cfgModule, XElement cfgModuleXml)
        {
            try
            {
                int index = 0;
                int.TryParse(cfgModuleXml.Attribute(_INDEX).Value, out index);
                cfgModule.Index = index;
                bool isDummyModule = false;
                // bool.TryParse accepts "true" or "false" in any case, so "True" gives true; any
                // other text, such as "1", gives false and the module is treated as real.
                bool.TryParse(cfgModuleXml.Attribute(_IS_DUMMY_MODULE).Value, out isDummyModule);
                cfgModule.IsDummy = isDummyModule;
                if (isDummyModule)
                {
                    DUMMY_TYPE dummyModuleType = DUMMY_TYPE.NOT_DUMMY;
                    // An unrecognised text parses to the zero member, ADD_POWER_ICON. A numeric
                    // text such as "7" parses to an undefined value, which the conversion maps to
                    // NOT_DUMMY.
                    Enum.TryParse<DUMMY_TYPE>(cfgModuleXml.Attribute(_DUMMY_MODULE_TYPE).Value, out dummyModuleType);
                    cfgModule.DummyType = ConvertDummyTypeToDummyModuleType(dummyModuleType);
                }
                else if (!isDummyModule)
                {
                    cfgModule.PartNumber = cfgModuleXml.Attribute(_PART_NUMBER).Value;
                    cfgModule.DDFVersion = cfgModuleXml.Attribute(_DDF_VER).Value;
                    cfgModule.Comment = cfgModuleXml.Attribute(_COMMENT).Value;
                    cfgModule.ModuleID = cfgModuleXml.Attribute(_MODULE_ID).Value;
                    ProductFunction moduleType = ProductFunction.Unknown;
                    // On a failed parse the out value is the zero member, CPU, so it is set back
                    // to Unknown and an unrecognised module type is never taken as the CPU module
                    // for parameter loading.
                    if (!Enum.TryParse<ProductFunction>(cfgModuleXml.Attribute(_MODULE_TYPE).Value, out moduleType))
                    {
                        moduleType = ProductFunction.Unknown;
                    }
                    // A numeric ModuleType such as "42" parses successfully to an undefined value,
                    // and the conversion's default case maps it to Unknown.
                    cfgModule.ModuleType = ConvertProductFunctionToHWProductFunction(moduleType);
                    // Power modules skip register ranges, IO mapping and function cards entirely,
                    // so those attributes may be absent on them.
                    if (cfgModule.ModuleType != HWProductFunction.PWR)
                    {
                        cfgModule.InputRegRange = cfgModuleXml.Attribute(_INPUT_REG_RANGE).Value;
                        cfgModule.OutputRegRange = cfgModuleXml.Attribute(_OUTPUT_REG_RANGE).Value;
                        // Only the first IOMappingTable below the module is loaded; an absent
                        // table leaves IOMappingInfo unchanged.
                        IEnumerable<XElement> ioMappingTableXmlCollection = cfgModuleXml.Descendants(_IOMAPPING).Select((XElement el) => el);
                        if (ioMappingTableXmlCollection != null && ioMappingTableXmlCollection.Count() > 0)
                        {
                            Project_IOMappingTable ioMappingTable = new Project_IOMappingTable();
                            if (!LoadIOMappingTable(ioMappingTable, ioMappingTableXmlCollection.First()))
                            {
                                return false;
                            }
                            cfgModule.IOMappingInfo = ioMappingTable;
                        }
                        bool isSupFuncCard = false;
                        // A missing IsSupFuncCard attribute throws; unreadable text counts as
                        // false.
                        bool.TryParse(cfgModuleXml.Attribute(_IS_SUP_FC).Value, out isSupFuncCard);
                        cfgModule.IsSupFuncCard = isSupFuncCard;
                        // Function cards load when the module says it supports them, or, failing
                        // that, when it is an NIO module; in both cases a missing FuncCardList is
                        // allowed.
                        if (isSupFuncCard)
                        {
                            XElement funcCardListXml = cfgModuleXml.Descendants(_FUNCCARD_LIST).FirstOrDefault();
                            if (funcCardListXml != null && !LoadModuleFunctionCardListXml(cfgModule, funcCardListXml))
                            {
                                return false;
                            }
                        }
                        else if (cfgModule.ModuleType == HWProductFunction.NIO)
                        {
                            XElement funcCardListXml2 = cfgModuleXml.Descendants(_FUNCCARD_LIST).FirstOrDefault();
                            if (funcCardListXml2 != null && !LoadModuleFunctionCardListXml(cfgModule, funcCardListXml2))
                            {
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one card for each FuncCard found at any depth, in document order. Cards are
        /// added only after a successful load, and earlier cards remain if a later one fails.
        /// </summary>
        private bool LoadModuleFunctionCardListXml(Project_CfgModule projectCfgModule, XElement moduleFunctionCardListXml)
        {
            try
            {
                foreach (XElement item in moduleFunctionCardListXml.Descendants(_FUNCCARD))
                {
                    Project_ModuleFunctionCard moduleFunctionCard = new Project_ModuleFunctionCard();
                    if (!LoadModuleFunctionCardXml(moduleFunctionCard, item))
                    {
                        return false;
                    }
                    projectCfgModule.FunctionCardList.Add(moduleFunctionCard);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A FuncCard with no attributes is left untouched and still succeeds, so its caller
        /// appends it as an empty slot and the order of the cards is kept. Any attribute at all
        /// switches to full parsing, and Index and IsDummy then become required.
        /// </summary>
        private bool LoadModuleFunctionCardXml(Project_ModuleFunctionCard moduleFunctionCard, XElement moduleFunctionCardXml)
        {
            try
            {
                if (moduleFunctionCardXml.HasAttributes)
                {
                    moduleFunctionCard.IsEmpty = false;
                    int index = 0;
                    int.TryParse(moduleFunctionCardXml.Attribute(_INDEX).Value, out index);
                    moduleFunctionCard.Index = index;
                    // The true initializer is overwritten: a failed bool.TryParse writes false, so
                    // unreadable IsDummy text marks the card as real and makes PartNumber,
                    // DDFVersion and Comment required.
                    bool isDummyFunctionCard = true;
                    bool.TryParse(moduleFunctionCardXml.Attribute(_IS_DUMMY_MODULE).Value, out isDummyFunctionCard);
                    moduleFunctionCard.IsDummy = isDummyFunctionCard;
                    if (!isDummyFunctionCard)
                    {
                        moduleFunctionCard.PartNumber = moduleFunctionCardXml.Attribute(_PART_NUMBER).Value;
                        moduleFunctionCard.DDFVersion = moduleFunctionCardXml.Attribute(_DDF_VER).Value;
                        moduleFunctionCard.Comment = moduleFunctionCardXml.Attribute(_COMMENT).Value;
                    }
                    else
                    {
                        // For dummy cards the Comment is optional and becomes null when absent.
                        moduleFunctionCard.Comment = ((moduleFunctionCardXml != null) ? moduleFunctionCardXml.Attribute(_COMMENT)?.Value : null);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Every direct child element, whatever its name, becomes one top-level register unit, in
        /// document order. A table with no children leaves the list empty and succeeds.
        /// </summary>
        private bool LoadIOMappingTable(Project_IOMappingTable ioMappingTable, XElement ioMappingTableXml)
        {
            try
            {
                if (ioMappingTableXml.Elements().Any())
                {
                    for (int i = 0; i < ioMappingTableXml.Elements().Count(); i++)
                    {
                        Project_RegisterUnit registerUnit = new Project_RegisterUnit();
                        if (!LoadRegisterUnit(registerUnit, ioMappingTableXml.Elements()?.ElementAt(i)))
                        {
                            return false;
                        }
                        ioMappingTable.RegisterUnitList.Add(registerUnit);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// All four attributes are optional and become null when absent. Child elements of any name
        /// become sub-units, loaded by recursion to the depth of the XML, so the tree shape is
        /// kept. A failure at any depth makes the whole chain return false.
        /// </summary>
        private bool LoadRegisterUnit(Project_RegisterUnit registerUnit, XElement registerUnitXml)
        {
            try
            {
                registerUnit.VarSheet = registerUnitXml.Attribute(VarSheetXml)?.Value;
                registerUnit.Variable = registerUnitXml?.Attribute(VariableXml)?.Value;
                registerUnit.Address = registerUnitXml?.Attribute(AddressXml)?.Value;
                registerUnit.Comment = registerUnitXml?.Attribute("Comment")?.Value;
                if (registerUnitXml.Elements().Any())
                {
                    for (int i = 0; i < registerUnitXml.Elements().Count(); i++)
                    {
                        Project_RegisterUnit subRegisterUnit = new Project_RegisterUnit();
                        if (!LoadRegisterUnit(subRegisterUnit, registerUnitXml.Elements()?.ElementAt(i)))
                        {
                            return false;
                        }
                        registerUnit.SubRegisterUnitList.Add(subRegisterUnit);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps name for name; NOT_DUMMY and any undefined numeric value both fall to the default
        /// case.
        /// </summary>
        private DUMMY_MODULE_TYPE ConvertDummyTypeToDummyModuleType(DUMMY_TYPE dummyType)
        {
            return dummyType switch
            {
                DUMMY_TYPE.ADD_POWER_ICON => DUMMY_MODULE_TYPE.ADD_POWER_ICON,
                DUMMY_TYPE.ADD_MODULE_ICON => DUMMY_MODULE_TYPE.ADD_MODULE_ICON,
                DUMMY_TYPE.ADD_RACK_ICON => DUMMY_MODULE_TYPE.ADD_RACK_ICON,
                _ => DUMMY_MODULE_TYPE.NOT_DUMMY,
            };
        }

        /// <summary>
        /// Maps each named member to its counterpart; Unknown and undefined numeric values reach
        /// the default case and become Unknown.
        /// </summary>
        private HWProductFunction ConvertProductFunctionToHWProductFunction(ProductFunction productFunction)
        {
            return productFunction switch
            {
                ProductFunction.CPU => HWProductFunction.CPU,
                ProductFunction.DIO => HWProductFunction.DIO,
                ProductFunction.AIO => HWProductFunction.AIO,
                ProductFunction.NIO => HWProductFunction.NIO,
                ProductFunction.MIO => HWProductFunction.MIO,
                ProductFunction.PIO => HWProductFunction.PIO,
                ProductFunction.TIO => HWProductFunction.TIO,
                ProductFunction.RIO => HWProductFunction.RIO,
                ProductFunction.MBD => HWProductFunction.MBD,
                ProductFunction.EBD => HWProductFunction.EBD,
                ProductFunction.PMBD => HWProductFunction.PMBD,
                ProductFunction.PWR => HWProductFunction.PWR,
                ProductFunction.MIO_CPU => HWProductFunction.MIO_CPU,
                ProductFunction.Comm_Card => HWProductFunction.Comm_Card,
                ProductFunction.ACServoDrive => HWProductFunction.ACServoDrive,
                ProductFunction.Inverter => HWProductFunction.Inverter,
                _ => HWProductFunction.Unknown,
            };
        }
    }

    /// <summary>
    /// Fills the line list of a Project_NetworkTopology by handing each NetworkLine element to
    /// LoadXml_NetworkLine.
    /// </summary>
    public class LoadXml_NetworkAllocation
    {
        private readonly Project_NetworkTopology _projectNetwork;

        private readonly XElement _allocationElement;

        private static readonly string NETWORKLINE = "NetworkLine";

        public LoadXml_NetworkAllocation(Project_NetworkTopology projectNetwork, XElement allocationElement)
        {
            _projectNetwork = projectNetwork;
            _allocationElement = allocationElement;
        }

        /// <summary>
        /// Lines are appended only after they load, in document order; the first failure stops the
        /// loop and keeps the lines already added. Thrown exceptions are logged and turned into
        /// false, while a plain false from a line loader is returned without logging.
        /// </summary>
        public bool LoadNetworkAllocation()
        {
            try
            {
                // Descendants matches NetworkLine at any depth below the allocation element, not
                // only direct children.
                foreach (XElement networkLineElement in _allocationElement.Descendants(NETWORKLINE))
                {
                    Project_NetworkLine networkLine = new Project_NetworkLine();
                    LoadXml_NetworkLine loadXML_networkLine = new LoadXml_NetworkLine(networkLine, networkLineElement);
                    if (!loadXML_networkLine.LoadNetworkLine())
                    {
                        return false;
                    }
                    _projectNetwork.NetworkLineList.Add(networkLine);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadNetworkAllocation failed", ex);
                return false;
            }
        }
    }

    /// <summary>
    /// Fills one Project_NetworkDevice from its XML element: attributes, EtherNet/IP parameters,
    /// then per-function-card network info.
    /// </summary>
    public class LoadXml_NetworkDevice
    {
        private readonly Project_NetworkDevice _projectNetworkDevice;

        private readonly XElement _deviceElement;

        private static readonly string EIP_DEV_PARA = "EIPDeviceParameter";

        private static readonly string FUNCTIONCARD = "FunctionCard";

        private static readonly string PARAMETERGROUP = "ParameterGroup";

        public LoadXml_NetworkDevice(Project_NetworkDevice projectNetworkDevice, XElement deviceElement)
        {
            _projectNetworkDevice = projectNetworkDevice;
            _deviceElement = deviceElement;
        }

        /// <summary>
        /// Every device attribute is optional and read as text, with null when missing.
        /// EIPParaGroup is always replaced, even when no parameters are found. Only exceptions are
        /// logged; a failing function card returns false without a log entry.
        /// </summary>
        public bool LoadNetworkDevice()
        {
            try
            {
                _projectNetworkDevice.DeviceName = _deviceElement.Attribute("DeviceName")?.Value;
                _projectNetworkDevice.DeviceId = _deviceElement.Attribute("DeviceId")?.Value;
                _projectNetworkDevice.PartNumber = _deviceElement.Attribute("PartNumber")?.Value;
                _projectNetworkDevice.ProductClassCode = _deviceElement.Attribute("ProductClassCode")?.Value;
                _projectNetworkDevice.ProductCode = _deviceElement.Attribute("ProductCode")?.Value;
                _projectNetworkDevice.EIPEdsName = _deviceElement.Attribute("EIPEdsName")?.Value;
                _projectNetworkDevice.CANopenEdsName = _deviceElement.Attribute("CANopenEdsName")?.Value;
                _projectNetworkDevice.CANopenDevType = _deviceElement.Attribute("CANopenDevType")?.Value;
                _projectNetworkDevice.Annotation = _deviceElement.Attribute("Annotation")?.Value;
                _projectNetworkDevice.Position = _deviceElement.Attribute("Position")?.Value;
                _projectNetworkDevice.CANopenId = _deviceElement.Attribute("CANopenId")?.Value;
                _projectNetworkDevice.AddressIP = _deviceElement.Attribute("AddressIP")?.Value;
                _projectNetworkDevice.MasterDevId = _deviceElement.Attribute("MasterDevId")?.Value;
                Project_EIPParameterGroup eIPParaGroup = new Project_EIPParameterGroup();
                // Parameters are read only when the first EIPDeviceParameter has at least one
                // ParameterGroup below it, at any depth.
                if (_deviceElement.Descendants(EIP_DEV_PARA)?.FirstOrDefault() != null && _deviceElement.Descendants(EIP_DEV_PARA)?.FirstOrDefault()?.Descendants(PARAMETERGROUP).Count() > 0)
                {
                    // Only the first ParameterGroup is used, and every element below it at any
                    // depth becomes a parameter. A nested wrapper element therefore also produces
                    // an entry, with null Id, Name and ModifyValue if it lacks them.
                    foreach (XElement parameter in _deviceElement.Descendants(EIP_DEV_PARA)?.FirstOrDefault()?.Descendants(PARAMETERGROUP)?.FirstOrDefault()?.Descendants())
                    {
                        Project_EIPParameter projEIPPara = new Project_EIPParameter();
                        projEIPPara.Id = parameter.Attribute("Id")?.Value;
                        projEIPPara.Name = parameter.Attribute("Name")?.Value;
                        projEIPPara.ModifyValue = parameter.Attribute("ModifyValue")?.Value;
                        eIPParaGroup.EIPParameterList.Add(projEIPPara);
                    }
                }
                _projectNetworkDevice.EIPParaGroup = eIPParaGroup;
                // Each FunctionCard at any depth is loaded by LoadXml_FunctionCardNetworkInfo and
                // appended after success; a failure stops the loop and keeps the earlier entries.
                foreach (XElement funcCardNetworkInfoXml in _deviceElement.Descendants(FUNCTIONCARD))
                {
                    Project_FunctionCardNetworkInfo funcCardNetworkInfo = new Project_FunctionCardNetworkInfo();
                    LoadXml_FunctionCardNetworkInfo loadXML_functionCardNetworkInfo = new LoadXml_FunctionCardNetworkInfo(funcCardNetworkInfo, funcCardNetworkInfoXml);
                    if (!loadXML_functionCardNetworkInfo.LoadFunctionCardNetworkInfo())
                    {
                        return false;
                    }
                    _projectNetworkDevice.FunctionCardNetworkInfoList.Add(funcCardNetworkInfo);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadNetworkDevice failed", ex);
                return false;
            }
        }
    }
}
