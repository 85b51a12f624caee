/*
 * Maps an XML hardware configuration document and the project-file model (the Project_* types)
 * onto a tree of nested Cfg classes. CfgHWConfig holds project info and a virtual rack list; that
 * list holds one main rack and a collection of remote rack lists, and each level continues down
 * through racks, module lists, modules and function cards. Each class is filled in one of two
 * ways: its XElement constructor parses its element, or the parameterless constructor followed by
 * Load copies a Project_* object. GetLatestProjectStructure walks the same tree and builds fresh
 * Project_* objects from the fields. The CfgHW* classes at the end read Module and Module-CPU
 * elements separately for parameter editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Serves only as a container for name constants, two enums and the nested Cfg classes, and has
    /// no instance state of its own.
    /// </summary>
    public class ConfigFormat
    {
        /// <summary>
        /// Names matched by XName lookups, which compare exactly and case-sensitively, so changing
        /// a literal here stops the parsers from finding elements or attributes written with the
        /// old string.
        /// </summary>
        public const string _HWConfig = "HWConfig";
        public const string _PROJ_INFO = "ProjectInfo";
        public const string _HWFILE_INFO = "HWFileInfo";
        public const string _PROJ_TREE_NODE = "ParentTreeNode";
        //===================
        public const string _FORMAT_VERSION = "FormatVersion";
        /// <summary>
        /// Read as attributes, except MainRack, which is looked up as an element; _PART_NUMBER is
        /// read from ParentTreeNode, RemoteRack, Module and FuncCard elements alike.
        /// </summary>
        public const string _PART_NUMBER = "PartNumber";
        public const string _MAIN_RACK = "MainRack";
        public const string _NODE_ID = "NodeID";
        public const string _NODE_NAME = "NodeName";
        //===================
        public const string _VIRTUAL_RACK_LIST = "VirtualRackList";
        public const string _REMOTE_RACK_LIST_COLLECTION = "RemoteRackListCollection";
        public const string _REMOTE_RACK_LIST = "RemoteRackList";
        public const string _BUS_TYPE = "FieldBusType";

        public const string _IOMAPPING = "IOMappingTable";
        public const string _FUNCCARD = "FuncCard";
        public const string _FUNCCARD_LIST = "FuncCardList";
        //===================
        public const string _REMOTE_RACK = "RemoteRack";
        public const string _MODULE_LIST = "ModuleList";
        public const string _MODULE = "Module";
        public const string _INDEX = "Index";
        public const string _IS_DUMMY_MODULE = "IsDummy";
        public const string _DUMMY_MODULE_TYPE = "DumyModuleType";
        public const string _DDF_VER = "DDFVersion";
        public const string _INPUT_REG_RANGE = "InputRegRange";
        public const string _OUTPUT_REG_RANGE = "OutputRegRange";
        public const string _COMMENT = "Comment";

        public const string _MODULE_ID = "ModuleID";
        public const string _MODULE_TYPE = "ModuleType";
        public const string _MODULE_ENABLE = "ModuleEnable";
        public const string _TREE_NODE_ID = "TreeNodeID";
        public const string _IS_SUP_FC = "IsSupFuncCard";

        /// <summary>
        /// This name differs from Module, so the Module searches in CfgModuleList and
        /// CfgHWModuleParaInfoList skip these elements, and only the second loop in
        /// CfgHWModuleParaInfoList collects them.
        /// </summary>
        public const string _MODULE_CPU = "Module-CPU";
        public const string _PARAMETER_EDITOR = "ParameterEditor";
        public const string _PARAMETER_INFO_LIST = "ParameterInfoList";
        public const string _MODULE_PHY_ID = "ModulePhyID";

        public enum CFG_TYPE { CFG_FULL, CFG_MAIN_RACK, SAVE, VALIDATE, PROJECT_CONFIG, HW_CONFIG } // the last two: used by the PLC device (123)

        /// <summary>
        /// CfgRemoteRackList does not use this enum for its field; it uses the CfgFieldbusType from
        /// the ProjectFile.Latest namespace. The explicit values here fix the numbers 0 to 3.
        /// </summary>
        public enum CfgFieldbusType
        {
            CANOpen = 0x00,
            EIP = 0x01,
            DeviceNet = 0x02,
            UnKnown = 0x03
        };

        #region class CONFIDATA
        /// <summary>
        /// Root of the parsed tree; it checks that the file belongs to the current device before it
        /// builds the rack list.
        /// </summary>
        public class CfgHWConfig
        {
            public CfgProjectInfo projInfoNode;
            public CfgVirtualRackList virtualRackListNode;

            /// <summary>
            /// Log writer, one per instance, used for the unsupported-mode and device-mismatch
            /// messages; these cases are logged and construction continues.
            /// </summary>
            HWMsg HWMsg = new HWMsg();

            public CfgHWConfig(XElement src,CommonHWinfo currentHWinfo)
            {
                // Project info is read first because its parent part number decides whether the
                // rest of the file is parsed. For example, a device part number A and a file part
                // number B log the mismatch and leave virtualRackListNode null.
                projInfoNode = new CfgProjectInfo(src);
                if (currentHWinfo.mainDevicePartNumber == projInfoNode.parentPartNumber)
                {
                    // Only virtual rack mode builds the rack list; entity rack mode logs a message
                    // and any other mode value does nothing, so virtualRackListNode stays null in
                    // both cases.
                    switch (currentHWinfo.DevRackMode)
                    {
                        case DevUseRackMode.ENUM_VIRTUAL_RACK_MODE:
                            {
                                // First throws InvalidOperationException when there is no
                                // VirtualRackList element at any depth below src.
                                XElement virtualRackListElement = src.Descendants(_VIRTUAL_RACK_LIST).First();
                                virtualRackListNode = new CfgVirtualRackList(virtualRackListElement);
                                break;
                            }
                        case DevUseRackMode.ENUM_ENTITY_RACK_MODE:
                            HWMsg.WriteToLog("HWConfig don't support this device:" + projInfoNode.parentPartNumber, null);
                            break;
                    }
                }
                else
                {
                    HWMsg.WriteToLog("Error: HWConfig: Current Device:" + currentHWinfo.mainDevicePartNumber + "is not match the config file device:" + projInfoNode.parentNodeName +"-"+ projInfoNode.parentPartNumber, null);
                }
            }

            /// <summary>
            /// Pair with Load; projInfoNode is never set on this path and stays null.
            /// </summary>
            public CfgHWConfig()
            { }

            /// <summary>
            /// Unlike the XML constructor, this path does not compare part numbers; it rebuilds
            /// virtualRackListNode from the project model whenever the device is in virtual rack
            /// mode.
            /// </summary>
            public void Load(Project_VirtualRack projectVirtualRack, CommonHWinfo currentHWinfo)
            {
                switch (currentHWinfo.DevRackMode)
                {
                    case DevUseRackMode.ENUM_VIRTUAL_RACK_MODE:
                        {
                            //VirtualRack Info
                            virtualRackListNode = new CfgVirtualRackList();
                            virtualRackListNode.Load(projectVirtualRack);
                            break;
                        }
                    case DevUseRackMode.ENUM_ENTITY_RACK_MODE:
                        HWMsg.WriteToLog("HWConfig don't support this device:" + currentHWinfo.mainDevicePartNumber, null);
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the file's format version and the identity of the parent tree node; any value not
        /// found stays an empty string.
        /// </summary>
        public class CfgProjectInfo
        {
            public string formatVersion = "";
            public string parentNodeID =string.Empty ;
            public string parentNodeName = "";
            public string parentPartNumber = "";

            public CfgProjectInfo(XElement src)
            {
                // Both lookups search every descendant of src, not just direct children, and
                // ParentTreeNode is looked for only when HWFileInfo exists. Once an element is
                // found, each named attribute must be present, because Attribute returns null for
                // a missing one and .Value then throws NullReferenceException.
                XElement HWFileInfoElement = src.Descendants(ConfigFormat._HWFILE_INFO).FirstOrDefault();
                if (HWFileInfoElement != null)
                {
                    formatVersion = HWFileInfoElement.Attribute(ConfigFormat._FORMAT_VERSION).Value;

                    XElement ProjectTreeNodeElement = src.Descendants(ConfigFormat._PROJ_TREE_NODE).FirstOrDefault();
                    if (ProjectTreeNodeElement != null)
                    {
                        parentNodeID = ProjectTreeNodeElement.Attribute(ConfigFormat._NODE_ID).Value;
                        parentNodeName = ProjectTreeNodeElement.Attribute(ConfigFormat._NODE_NAME).Value;
                        parentPartNumber = ProjectTreeNodeElement.Attribute(ConfigFormat._PART_NUMBER).Value;
                    }
                }
            }

            public CfgProjectInfo()
            { }
        }

        public class CfgVirtualRackList
        {
            public CfgMainRack mainRackNode;
            public CfgRemoteRackListCollection remoteRackListCollectionNode;

            public CfgVirtualRackList(XElement src)
            {
                // Both elements are required, and First throws InvalidOperationException if either
                // is missing. Descendants takes the first match in document order at any depth.
                XElement MainRackElement = src.Descendants(ConfigFormat._MAIN_RACK).First();
                mainRackNode = new CfgMainRack(MainRackElement);


                XElement RemoteRackListCollectionElement = src.Descendants(ConfigFormat._REMOTE_RACK_LIST_COLLECTION).First();
                remoteRackListCollectionNode = new CfgRemoteRackListCollection(RemoteRackListCollectionElement);
            }

            public CfgVirtualRackList()
            {

            }

            /// <summary>
            /// A null MainRack is tolerated because CfgMainRack.Load returns early and keeps the
            /// empty module list its constructor created.
            /// </summary>
            public void Load(Project_VirtualRack virtualRackList)
            {
                mainRackNode = new CfgMainRack();
                mainRackNode.Load(virtualRackList.MainRack);
                remoteRackListCollectionNode = new CfgRemoteRackListCollection();
                remoteRackListCollectionNode.Load(virtualRackList.RemoteRackList);
            }

            /// <summary>
            /// Call this only after the XML constructor or Load, because the parameterless
            /// constructor leaves both child nodes null.
            /// </summary>
            public Project_VirtualRack GetLatestProjectStructure()
            {
                Project_VirtualRack virtualRackList = new Project_VirtualRack();

                virtualRackList.MainRack = this.mainRackNode.GetLatestProjectStructure();
                virtualRackList.RemoteRackList = this.remoteRackListCollectionNode.GetLatestProjectStructure();

                return virtualRackList;
            }
        }

        public class CfgRemoteRackListCollection
        {
            /// <summary>
            /// Holds one entry per RemoteRackList element or Project_RemoteRack, in source order.
            /// </summary>
            public ObservableCollection<CfgRemoteRackList> rackListLists;

            public CfgRemoteRackListCollection(XElement src)
            {
                rackListLists = new ObservableCollection<CfgRemoteRackList>();
                rackListLists.Clear();
                // Names are matched exactly, so neither the RemoteRackListCollection element
                // itself nor any RemoteRack element is counted.
                foreach (XElement el in src.Descendants(ConfigFormat._REMOTE_RACK_LIST))
                {
                    CfgRemoteRackList CfgObj = new CfgRemoteRackList(el);
                    rackListLists.Add(CfgObj);
                }
            }

            public CfgRemoteRackListCollection()
            {
                rackListLists = new ObservableCollection<CfgRemoteRackList>();
                rackListLists.Clear();
            }

            /// <summary>
            /// Appends to the existing list rather than replacing it, so calling Load twice on one
            /// object yields each rack list twice.
            /// </summary>
            public void Load(IEnumerable<Project_RemoteRack> projectRemoteRackList)
            {
                foreach (var rackList in projectRemoteRackList)
                {
                    CfgRemoteRackList CfgObj = new CfgRemoteRackList();
                    CfgObj.Load(rackList);
                    rackListLists.Add(CfgObj);
                }
            }

            public List<Project_RemoteRack> GetLatestProjectStructure()
            {
                List<Project_RemoteRack> projectRemoteRackListCollection = new List<Project_RemoteRack>();
                foreach (CfgRemoteRackList structure in this.rackListLists)
                {
                    Project_RemoteRack projectRemoteRackList = structure.GetLatestProjectStructure();
                    projectRemoteRackListCollection.Add(projectRemoteRackList);
                }
                return projectRemoteRackListCollection;
            }
        }

        public class CfgRemoteRackList
        {
            public ObservableCollection<CfgRemoteRack> rackLists;

            /// <summary>
            /// Stays UnKnown unless parsing or Load sets it.
            /// </summary>
            public PelreLin.DranoVel.ProjectFile.Latest.CfgFieldbusType fieldBusType = PelreLin.DranoVel.ProjectFile.Latest.CfgFieldbusType.UnKnown;

            public CfgRemoteRackList(XElement src)
            {
                rackLists = new ObservableCollection<CfgRemoteRack>();
                rackLists.Clear();
                foreach (XElement el in src.Descendants(ConfigFormat._REMOTE_RACK))
                {
                    // The FieldBusType attribute is parsed inside the loop, once per RemoteRack,
                    // with the same result each time. With no RemoteRack descendants it is never
                    // read and the field stays UnKnown. With at least one, a missing attribute
                    // throws NullReferenceException, and a value that does not parse sets the
                    // field to the enum's default value.
                    Enum.TryParse(src.Attribute(ConfigFormat._BUS_TYPE).Value, out fieldBusType);
                    CfgRemoteRack CfgObj = new CfgRemoteRack(el);
                    rackLists.Add(CfgObj);
                }
            }

            public CfgRemoteRackList()
            {
                rackLists = new ObservableCollection<CfgRemoteRack>();
                rackLists.Clear();
            }

            /// <summary>
            /// Like CfgRemoteRackListCollection.Load, this appends racks to the current list.
            /// </summary>
            public void Load(Project_RemoteRack remoteRack)
            {
                this.fieldBusType = remoteRack.FieldbusType;
                foreach (var rackItem in remoteRack.RackItemList)
                {
                    CfgRemoteRack CfgObj = new CfgRemoteRack();
                    CfgObj.Load(rackItem);
                    rackLists.Add(CfgObj);
                }
            }

            public Project_RemoteRack GetLatestProjectStructure()
            {
                Project_RemoteRack projectRemoteRackList = new Project_RemoteRack();
                projectRemoteRackList.FieldbusType = fieldBusType;
                foreach (CfgRemoteRack structure in this.rackLists)
                {
                    projectRemoteRackList.RackItemList.Add(structure.GetLatestProjectStructure());
                }

                return projectRemoteRackList;
            }
        }

        public class CfgRemoteRack
        {
            public CfgModuleList moduleListNode;

            public int Index;
            public string PartNumber = "";
            public CfgRemoteRack(XElement src)
            {
                // Index falls back to 0 when the attribute does not parse as an integer;
                // PartNumber and a ModuleList element are required.
                int.TryParse(src.Attribute(ConfigFormat._INDEX).Value, out Index);
                PartNumber = src.Attribute(ConfigFormat._PART_NUMBER).Value;

                XElement ModuleListElement = src.Descendants(ConfigFormat._MODULE_LIST).First();
                moduleListNode = new CfgModuleList(ModuleListElement);
            }

            /// <summary>
            /// Creates an empty module list so that GetLatestProjectStructure works even if Load is
            /// never called.
            /// </summary>
            public CfgRemoteRack()
            {
                moduleListNode = new CfgModuleList();
            }

            public void Load(Project_RemoteRackItem remoteRack)
            {
                PartNumber = remoteRack.PartNumber;
                Index = remoteRack.Index;
                // Replaces the module list, so earlier modules are dropped rather than merged.
                moduleListNode = new CfgModuleList();
                moduleListNode.Load(remoteRack.ModuleList);

            }

            public Project_RemoteRackItem GetLatestProjectStructure()
            {
                Project_RemoteRackItem projectRemoteRackList = new Project_RemoteRackItem();

                projectRemoteRackList.Index = Index;
                projectRemoteRackList.PartNumber = PartNumber;
                projectRemoteRackList.ModuleList = this.moduleListNode.GetLatestProjectStructure();

                return projectRemoteRackList;
            }
        }

        public class CfgMainRack
        {
            public CfgModuleList moduleListNode;

            public CfgMainRack(XElement src)
            {
                // Takes the first ModuleList at any depth under the MainRack element and throws
                // InvalidOperationException if there is none.
                XElement ModuleListElement = src.Descendants(ConfigFormat._MODULE_LIST).First();
                moduleListNode = new CfgModuleList(ModuleListElement);
            }

            public CfgMainRack()
            {
                moduleListNode = new CfgModuleList();
            }

            public void Load(Project_MainRack mainRack)
            {
                // On null the module list is left as it was; after the parameterless constructor
                // that is an empty list, so the output has an empty ModuleList.
                if (mainRack == null)
                    return;

                moduleListNode = new CfgModuleList();
                moduleListNode.Load(mainRack.ModuleList);
            }

            public Project_MainRack GetLatestProjectStructure()
            {
                Project_MainRack projectMainRack = new Project_MainRack();

                projectMainRack.ModuleList = moduleListNode.GetLatestProjectStructure();

                return projectMainRack;
            }
        }

        public class CfgModuleList
        {
            public ObservableCollection<CfgModule> moduleLists;
            public CfgModuleList(XElement src)
            {
                moduleLists = new ObservableCollection<CfgModule>();
                moduleLists.Clear();
                // Collects every Module element at any depth under src, in document order;
                // Module-CPU elements have a different name and are not included.
                foreach (XElement el in src.Descendants(ConfigFormat._MODULE))
                {
                    CfgModule CfgObj = new CfgModule(el);
                    moduleLists.Add(CfgObj);
                }
            }

            public CfgModuleList()
            {
                moduleLists = new ObservableCollection<CfgModule>();
                moduleLists.Clear();
            }

            /// <summary>
            /// Appends like the other list Load methods; starting from the fresh list of the
            /// parameterless constructor, the result matches the input one to one.
            /// </summary>
            public void Load(IEnumerable<Project_CfgModule> projectModuleList)
            {
                foreach (var cfgModule in projectModuleList)
                {
                    CfgModule CfgObj = new CfgModule();
                    CfgObj.Load(cfgModule);
                    moduleLists.Add(CfgObj);
                }
            }

            public List<Project_CfgModule> GetLatestProjectStructure()
            {
                List<Project_CfgModule> projectModuleList = new List<Project_CfgModule>();
                foreach (CfgModule structure in this.moduleLists)
                {
                    Project_CfgModule projectModule = structure.GetLatestProjectStructure();
                    projectModuleList.Add(projectModule);
                }
                return projectModuleList;
            }
        }
        
        /// <summary>
        /// One module slot, whose filled fields depend on its kind. Dummy modules keep only Index
        /// and DummyType. CPU modules skip register ranges, IO mapping and function cards. Other
        /// modules read everything.
        /// </summary>
        public class CfgModule
        {
            public int Index;
            public bool IsDummy;
            public bool IsSupFuncCard;
            public DUMMY_MODULE_TYPE DummyType;
            public HWProductFunction ModuleType;

            /// <summary>
            /// First IOMappingTable element under the module when it is read from XML; Load sets it
            /// to null.
            /// </summary>
            public XElement IOmappingInfo;
            /// <summary>
            /// Set only by Load; GetLatestProjectStructure writes this, not IOmappingInfo, into its
            /// output.
            /// </summary>
            public Project_IOMappingTable ProjectIOMappingTable;
            public bool ModuleEnable;
            public CfgModuleFunctionCardList functionCardListNode;

            public string PartNumber = "";// Xml tag
            public string DDFVersion = "";
            public string Comment = "";
            public string ModuleID = "";
            /// <summary>
            /// Not read from XML, so it stays empty on that path; only Load fills it.
            /// </summary>
            public string SelectedDeviceModelName = string.Empty;
            public string InputRegRange = "";
            public string OutputRegRange = "";

            public CfgModule(XElement src)
            {
                // Index becomes 0 if it does not parse. IsDummy becomes false if it does not
                // parse, e.g. "yes", which sends the module down the non-dummy branch, where all
                // its required attributes must exist.
                int.TryParse(src.Attribute(ConfigFormat._INDEX).Value, out Index);

                bool.TryParse(src.Attribute(ConfigFormat._IS_DUMMY_MODULE).Value, out IsDummy);
                if (IsDummy == true)
                {
                    Enum.TryParse(src.Attribute(ConfigFormat._DUMMY_MODULE_TYPE).Value, out DummyType);
                }
                else
                {
                    PartNumber = src.Attribute(ConfigFormat._PART_NUMBER).Value;
                    DDFVersion = src.Attribute(ConfigFormat._DDF_VER).Value;
                    Comment = src.Attribute(ConfigFormat._COMMENT).Value;
                    ModuleID = src.Attribute(ConfigFormat._MODULE_ID).Value;

                    // Uses an exact, case-sensitive comparison, so "True" gives false here,
                    // whereas the bool.TryParse calls used for the other flags would accept it.
                    ModuleEnable = (src.Attribute(ConfigFormat._MODULE_ENABLE).Value == "true") ? true : false;
                    // If the ModuleType text does not parse, ModuleType becomes the enum's default
                    // value, which then decides the CPU test below.
                    Enum.TryParse(src.Attribute(ConfigFormat._MODULE_TYPE).Value, out ModuleType);
                    // CPU modules stop here, with empty register ranges, no IO mapping and no
                    // function card list.
                    if (ModuleType != HWProductFunction.CPU)
                    {
                        InputRegRange = src.Attribute(ConfigFormat._INPUT_REG_RANGE).Value;
                        OutputRegRange = src.Attribute(ConfigFormat._OUTPUT_REG_RANGE).Value;

                        //IO mapping 區塊
                        IEnumerable<XElement> IOmappingTable = from el in src.Descendants(_IOMAPPING) select el;
                        // Keeps only the first IOMappingTable found at any depth under the module;
                        // if there is none, IOmappingInfo stays null.
                        if (IOmappingTable != null && IOmappingTable.Count() > 0)
                        {
                            IOmappingInfo = IOmappingTable.First();
                        }

                        bool.TryParse(src.Attribute(ConfigFormat._IS_SUP_FC).Value, out IsSupFuncCard);
                        // Function cards are read when the module supports them or is an adapter;
                        // in either case a missing FuncCardList leaves functionCardListNode null
                        // instead of throwing.
                        if (IsSupFuncCard == true)
                        {
                            XElement FunctionElement = src.Descendants(ConfigFormat._FUNCCARD_LIST).FirstOrDefault();
                            if (FunctionElement != null)
                            {
                                functionCardListNode = new CfgModuleFunctionCardList(FunctionElement);
                            }
                        }
                        else if (ModuleType == HWProductFunction.HWFUNC_ADAPTER)
                        {
                            XElement FunctionElement = src.Descendants(ConfigFormat._FUNCCARD_LIST).FirstOrDefault();
                            if (FunctionElement != null)
                            {
                                functionCardListNode = new CfgModuleFunctionCardList(FunctionElement);
                            }
                        }

                    }
                }
            }

            public CfgModule()
            {
            }

            /// <summary>
            /// Mirrors the branches of the XML constructor, but also copies SelectedDeviceModelName
            /// and the project IO mapping table, which the XML path does not set.
            /// </summary>
            public void Load(Project_CfgModule cfgModule)
            {
                this.Index = cfgModule.Index;
                this.IsDummy = cfgModule.IsDummy;

                if (this.IsDummy == true)
                {
                    this.DummyType = cfgModule.DummyType;
                }
                else
                {
                    this.PartNumber = cfgModule.PartNumber;
                    this.DDFVersion = cfgModule.DDFVersion;
                    this.Comment = cfgModule.Comment;
                    this.ModuleID = cfgModule.ModuleID;
                    this.ModuleType = cfgModule.ModuleType;
                    this.SelectedDeviceModelName = cfgModule.SelectedDeviceModelName;
                    this.ModuleEnable = cfgModule.ModuleEnable;
                    if (ModuleType != HWProductFunction.CPU)
                    {
                        this.InputRegRange = cfgModule.InputRegRange;
                        this.OutputRegRange = cfgModule.OutputRegRange;

                        //IO mapping 區塊
                        IOmappingInfo = null;
                        ProjectIOMappingTable = cfgModule.IOMappingInfo;

                        this.IsSupFuncCard = cfgModule.IsSupFuncCard;
                        // Both branches build a new card list from cfgModule.FunctionCardList;
                        // other non-CPU modules keep whatever functionCardListNode already held,
                        // which is null on a fresh object.
                        if (this.IsSupFuncCard == true)
                        {
                            //Get Function Card
                            functionCardListNode = new CfgModuleFunctionCardList();
                            functionCardListNode.Load(cfgModule.FunctionCardList);
                        }
                        else if (ModuleType == HWProductFunction.HWFUNC_ADAPTER)
                        {
                            functionCardListNode = new CfgModuleFunctionCardList();
                            functionCardListNode.Load(cfgModule.FunctionCardList);
                        }
                    }
                }
            }

            /// <summary>
            /// Copies every field whatever the module kind, so a dummy module still writes its
            /// default PartNumber, register ranges and ModuleType.
            /// </summary>
            public Project_CfgModule GetLatestProjectStructure()
            {
                Project_CfgModule cfgModule = new Project_CfgModule();
                cfgModule.Index = this.Index;
                cfgModule.IsDummy = this.IsDummy;
                cfgModule.PartNumber = PartNumber;
                cfgModule.DDFVersion = DDFVersion;
                cfgModule.Comment = Comment;
                cfgModule.ModuleID = ModuleID;
                cfgModule.IsSupFuncCard = IsSupFuncCard;
                cfgModule.InputRegRange = InputRegRange;
                cfgModule.OutputRegRange = OutputRegRange;
                cfgModule.DummyType = DummyType;
                cfgModule.ModuleType = ModuleType;
                cfgModule.SelectedDeviceModelName = this.SelectedDeviceModelName;
                cfgModule.IOMappingInfo = ProjectIOMappingTable;
                cfgModule.ModuleEnable = ModuleEnable;

                // When no card list was built, FunctionCardList keeps whatever value the new
                // Project_CfgModule already holds.
                if (functionCardListNode != null)
                {
                    cfgModule.FunctionCardList = functionCardListNode.GetLatestProjectStructure();
                }

                return cfgModule;
            }
        }

        public class CfgModuleFunctionCardList
        {
            public ObservableCollection<CfgModuleFunctionCard> functionCardList;
            public CfgModuleFunctionCardList(XElement src)
            {
                functionCardList = new ObservableCollection<CfgModuleFunctionCard>();
                functionCardList.Clear();
                // Collects every FuncCard element at any depth under src, in document order; the
                // FuncCardList element itself is not matched.
                foreach (XElement el in src.Descendants(ConfigFormat._FUNCCARD))
                {
                    CfgModuleFunctionCard CfgObj = new CfgModuleFunctionCard(el);
                    functionCardList.Add(CfgObj);
                }
            }

            public CfgModuleFunctionCardList()
            {
                functionCardList = new ObservableCollection<CfgModuleFunctionCard>();
                functionCardList.Clear();
            }

            /// <summary>
            /// Unlike the other list Load methods, this replaces the collection first, so repeated
            /// calls do not accumulate cards.
            /// </summary>
            public void Load(IEnumerable<Project_ModuleFunctionCard> projectModuleFunctionCardList)
            {
                this.functionCardList = new ObservableCollection<CfgModuleFunctionCard>();
                this.functionCardList.Clear();

                foreach (Project_ModuleFunctionCard moduleFunctionCard in projectModuleFunctionCardList)
                {
                    CfgModuleFunctionCard CfgObj = new CfgModuleFunctionCard();
                    CfgObj.Load(moduleFunctionCard);
                    this.functionCardList.Add(CfgObj);
                }
            }

            public List<Project_ModuleFunctionCard> GetLatestProjectStructure()
            {
                List<Project_ModuleFunctionCard> projectModuleFunctionCardList = new List<Project_ModuleFunctionCard>();
                foreach (CfgModuleFunctionCard structure in this.functionCardList)
                {
                    Project_ModuleFunctionCard projectModuleFunctionCard = structure.GetLatestProjectStructure();
                    projectModuleFunctionCardList.Add(projectModuleFunctionCard);
                }
                return projectModuleFunctionCardList;
            }
        }

        /// <summary>
        /// A function card slot; IsEmpty marks a FuncCard element written without attributes.
        /// </summary>
        public class CfgModuleFunctionCard
        {
            public bool IsEmpty = true;
            public int Index;
            public bool IsDummy = true;
            public string PartNumber = "";// Xml tag
            public string DDFVersion = "";
            public string Comment = "";

            public CfgModuleFunctionCard(XElement src)
            {
                // An element with no attributes keeps the defaults: IsEmpty and IsDummy true,
                // Index 0 and empty strings.
                if (src.HasAttributes == true)
                {
                    IsEmpty = false;
                    int.TryParse(src.Attribute(ConfigFormat._INDEX).Value, out Index);
                    // A present but unparseable IsDummy value overwrites the default true with
                    // false, so the card is then read as a real card and needs PartNumber,
                    // DDFVersion and Comment attributes.
                    bool.TryParse(src.Attribute(ConfigFormat._IS_DUMMY_MODULE).Value, out IsDummy);
                    if (IsDummy == false)
                    {
                        PartNumber = src.Attribute(ConfigFormat._PART_NUMBER).Value;
                        DDFVersion = src.Attribute(ConfigFormat._DDF_VER).Value;
                        Comment = src.Attribute(ConfigFormat._COMMENT).Value;
                    }
                    else
                    {
                        // For a dummy card the null-conditional reads make Comment null, rather
                        // than throwing, when the attribute is missing.
                        Comment = src?.Attribute(ConfigFormat._COMMENT)?.Value;
                    }
                }
            }

            public CfgModuleFunctionCard()
            {
            }

            public void Load(Project_ModuleFunctionCard moduleFunctionCard)
            {
                this.IsEmpty = false;
                this.Index = moduleFunctionCard.Index;
                this.IsDummy = moduleFunctionCard.IsDummy;

                if (this.IsDummy == false)
                {
                    this.PartNumber = moduleFunctionCard.PartNumber;
                    this.DDFVersion = moduleFunctionCard.DDFVersion;
                    this.Comment = moduleFunctionCard.Comment;
                }
                else
                {
                    this.Comment = moduleFunctionCard.Comment;
                }
            }
            /// <summary>
            /// IsEmpty is not written out, while Load always sets it to false; so an empty card
            /// read from XML comes back from a round trip as a non-empty dummy card with Index 0.
            /// </summary>
            public Project_ModuleFunctionCard GetLatestProjectStructure()
            {
                Project_ModuleFunctionCard projectModuleFunctionCard = new Project_ModuleFunctionCard();

                projectModuleFunctionCard.Index = Index;
                projectModuleFunctionCard.IsDummy = IsDummy;
                projectModuleFunctionCard.PartNumber = PartNumber;
                projectModuleFunctionCard.DDFVersion = DDFVersion;
                projectModuleFunctionCard.Comment = Comment;

                return projectModuleFunctionCard;
            }

        }

        /// <summary>
        /// Parameter Editor用Config Format
        /// </summary>
        public class CfgHWModuleParaInfoList
        {
            /// <summary>
            /// Holds the data of the last Module-CPU element, or null when there is none.
            /// </summary>
            public CfgHWModuleCPU CfgHWModuleCPU;
            public ObservableCollection<CfgHWModule> CfgHWModuleList;

            public CfgHWModuleParaInfoList(XElement src)
            {
                CfgHWModuleList = new ObservableCollection<CfgHWModule>();
                CfgHWModuleList.Clear();

                // Collects Module elements at any depth; Module-CPU elements are collected by the
                // second loop instead.
                foreach (XElement el in src.Descendants(ConfigFormat._MODULE))
                {
                    CfgHWModule CfgObj = new CfgHWModule(el);
                    CfgHWModuleList.Add(CfgObj);
                }

                // Each pass overwrites the field, so with two Module-CPU elements only the second
                // is kept.
                foreach (XElement el in src.Descendants(ConfigFormat._MODULE_CPU))
                {
                    CfgHWModuleCPU CfgObj = new CfgHWModuleCPU(el);
                    this.CfgHWModuleCPU = CfgObj;
                }
            }

            public CfgHWModuleParaInfoList()
            {

            }

        }

        public class CfgHWModuleCPU
        {
            /// <summary>
            /// A detached copy of the ParameterEditor element, or null if the CPU element has none.
            /// </summary>
            public XElement ParameterSaveXml;

            public CfgHWModuleCPU(XElement src)
            {
                XElement ParameterEditorElement = src.Descendants(ConfigFormat._PARAMETER_EDITOR).FirstOrDefault();
                if (ParameterEditorElement != null)
                {
                    // The XElement copy constructor deep-copies the element, so later edits to
                    // ParameterSaveXml do not change the source document.
                    ParameterSaveXml = new XElement(ParameterEditorElement);
                }
            }

            public CfgHWModuleCPU()
            {

            }
        }

        public class CfgHWModule
        {
            public int Index;
            //UI系統會使用到PartNumber當作KEY來搜尋與定位
            public string PartNumber = "";// Xml tag
            public string DDFVersion = "";
            public string ModuleID = "";
            public string HwModulePhyID = "";

            public XElement ParameterSaveXml;

            public CfgHWModule(XElement src)
            {
                // Every attribute read here is required, and a missing ParameterEditor element
                // makes First throw InvalidOperationException.
                int.TryParse(src.Attribute(ConfigFormat._INDEX).Value, out Index);
                PartNumber = src.Attribute(ConfigFormat._PART_NUMBER).Value;
                DDFVersion = src.Attribute(ConfigFormat._DDF_VER).Value;
                ModuleID = src.Attribute(ConfigFormat._MODULE_ID).Value;
                HwModulePhyID = src.Attribute(ConfigFormat._MODULE_PHY_ID).Value;

                // Keeps the element from the source tree itself rather than a copy, unlike
                // CfgHWModuleCPU, so changes made through ParameterSaveXml show up in the document
                // that src belongs to.
                ParameterSaveXml = src.Descendants(ConfigFormat._PARAMETER_EDITOR).First();

            }

            public CfgHWModule()
            {

            }
        }
        #endregion Config Format
    }
}
