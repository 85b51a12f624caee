/*
 * Builds and maintains the axis-setting node of a project tree. It keeps a dictionary of axis
 * items keyed by tree-node ContentId, and adds, reloads, removes, enables and disables those
 * items. It turns the axis component's XML into a root Corner.Device with one sub-device per
 * parameterised axis, and refreshes those parameters in place on later calls. It wires a
 * MotionProjectFunction whose axes-variable worksheets are mirrored into the programming project's
 * global variables. It converts axis compile errors into error-list messages and, when such a
 * message is chosen, opens and focuses the matching axis view.
 */
using PelreLin.Component.Common.Utils.Error;
using PelreLin.DIAStudio.Quamevik.Function.Motion.AxisSetting;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;
using PelreLin.Component.Motion.Axis.Model.Interface;
using PelreLin.DranoVel.CommonComponentAdapter;
using PelreLin.DranoVel.Motion.AxesTag.Parser;
using PelreLin.DranoVel.Motion.Definition;
using PelreLin.DranoVel.Motion.Option;
using PelreLin.DranoVel.Motion.Project;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Motion.Project.BaseReader;
using PelreLin.DranoVel.Motion.Project.Function.Notify;
using PelreLin.DranoVel.Motion.Project.Instance;
using PelreLin.DranoVel.Motion.Project.UI.Function;
using PelreLin.DranoVel.Motion.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Motion.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.Motion.AxisSetting
{
    public class QuamevikAxisSetting : QuamevikNodeBase, IContextMenu, IEdit, IErrorMessageHandler
    {
        public const string NODE_NAME = "PelreLin_Component_Axis";

        public const string MotionProductCode = "000A000006000000";

        /// <summary>
        /// Keys are the ContentId of each axis's tree child node. Add and reload register items
        /// here, and RemoveAxisItem unregisters them. Dispose sets it to null, which is why other
        /// members read it through ?. operators.
        /// </summary>
        public Dictionary<object, IQuamevikAxisItem> AxisItemDictionary { set; get; }

        /// <summary>
        /// Returns true and the stored item when the GUID was issued by OnAxisCompile. Otherwise it
        /// returns false with a null item.
        /// </summary>
        private bool TryGetErrorItemByGuid(Guid guid, out IErrorItem errorItem)
        {
            if (axisSettingToErrorItemDic.ContainsKey(guid))
            {
                errorItem = axisSettingToErrorItemDic[guid];
                return true;
            }
            else
            {
                errorItem = null;
                return false;
            }
        }

        public MotionProjectFunction MotionProjectFunction { get; private set; }

        private ITreeNodeItem axisSettingMotherNode;

        private IQuamevikAxisSettingResource axisResource;

        private QuamevikAxisTreeNodeManager axisTreeNodeManager;

        private QuamevikAxisComponentResource axisComponentResource;

        private QuamevikAxesVarManager axesVarManager;

        /// <summary>
        /// Cached result of GetMotionDevice. While it is null, UpdateMotionDevice rebuilds the
        /// device instead of patching it.
        /// </summary>
        private Corner.Device motionDevice;

        /// <summary>
        /// Id of the root motion device and the base for sub-device ids. Each XML Device element
        /// increments it, so the first axis gets 4097.
        /// </summary>
        private uint LogicalAxisIDPrefixVal = 4096;

        /// <summary>
        /// Product code for every axis sub-device. It is also passed to SetModuleVariables when
        /// axes worksheets are added.
        /// </summary>
        private string LogicalAxisProductCode = "000A000006010000";

        /// <summary>
        /// Gates CanAdd, CanImport, CanDisable and, inverted, CanEnable. Enable and Disable toggle
        /// it.
        /// </summary>
        private bool isEnable = true;

        /// <summary>
        /// Maps an axes worksheet's AxesID to the global Variable created for it, so that a removed
        /// worksheet can delete the same Variable from the axes-variables sheet.
        /// </summary>
        private Dictionary<UInt32, Variable> globalAxisVarWorkSheetDictionary = new Dictionary<UInt32, Variable>();

        /// <summary>
        /// Filled by OnAxisCompile with a fresh GUID per compile error. HandleErrorMessage uses it
        /// to find the IErrorItem behind a selected error-list entry.
        /// </summary>
        private Dictionary<Guid, IErrorItem> axisSettingToErrorItemDic = new Dictionary<Guid, IErrorItem>();

        public QuamevikAxisSetting(IQuamevikAxisSettingResource axisResource)
            : base(axisResource)
        {
            this.axisResource = axisResource;
            this.axisTreeNodeManager = new QuamevikAxisTreeNodeManager();
            this.axisComponentResource = new QuamevikAxisComponentResource(axisResource);
            this.axesVarManager = new QuamevikAxesVarManager(axisResource);
            this.AxisItemDictionary = new Dictionary<object, IQuamevikAxisItem>();
            // Must run last, because InitialMotionProjectFunction reads this.axisResource and
            // registers this instance as a handler.
            this.MotionProjectFunction = this.InitialMotionProjectFunction();
        }

        /// <summary>
        /// Disposes every axis item, clears the dictionary and sets it to null, then releases the
        /// tree manager and component resource. If the dictionary is empty it is left allocated.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            if (this.AxisItemDictionary?.Any() == true)
            {
                foreach (var key in this.AxisItemDictionary.Keys)
                {
                    this.AxisItemDictionary[key].Dispose();
                }
                this.AxisItemDictionary.Clear();
                this.AxisItemDictionary = null;
            }
            axisTreeNodeManager.Dispose();
            axisTreeNodeManager = null;
            axisComponentResource.Dispose();
            axisComponentResource = null;
        }

        /// <summary>
        /// Looks up the item whose AxisItemData is this exact instance (reference equality) and
        /// asks it to handle a property change for the given axis type. Returns false when no item
        /// matches.
        /// </summary>
        private bool AxisDataPropertyChanged(IAxisSetting axisItemData, PelreLin.Plc.Corner.Motion.Axis.Model.CornerAxisType axistype)
        {
            bool isChanged = false;
            var axisItem = AxisItemDictionary?.Values?.FirstOrDefault(x => x.AxisItemData == axisItemData);
            if (axisItem != null)
            {
                isChanged = axisItem.DataPropertyChange(axistype);
            }

            return isChanged;
        }

        /// <summary>
        /// Creates the axis parent node under the given source node and attaches a context menu
        /// that calls back into this instance.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            axisSettingMotherNode = axisTreeNodeManager.AppendAxisMotherNode(sourceNode);
            axisSettingMotherNode.ContextMenuViewModel = new QuamevikAxisSettingContextMenuViewModel(this);
        }

        public override void CleanBeforeRemoveToolNode()
        {
            base.CleanBeforeRemoveToolNode();
            axisTreeNodeManager.CloseView();
        }

        #region "MSX專案檔存檔"

        /// <summary>
        /// Refreshes the cached device from the current component XML: ids and values of existing
        /// parameters are overwritten in place instead of being rebuilt. Returns null when the pool
        /// manager is missing or not an IFileBase, and also when any step throws, after showing the
        /// exception text in a warning box.
        /// </summary>
        public Corner.Device UpdateMotionDevice()
        {
            try
            {
                IAxisPoolManager axisPoolManager = axisComponentResource.AxisPackage.Manager;
                if (axisPoolManager == null || !(axisPoolManager is IFileBase))
                {
                    return null;
                }
                string axisXMLSource = (axisPoolManager as IFileBase).FileBaseXml();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(axisXMLSource);

                XmlNodeList deviceNodeList = xmlDoc.GetElementsByTagName("Device");
                if (deviceNodeList == null)
                {
                    throw new Exception("The axis component has an exception error.");
                }

                // With no cached device there is nothing to patch, so a full build is done
                // instead.
                if (motionDevice == null)
                {
                    return GetMotionDevice();
                }

                int i = 0;
                foreach (XmlElement deviceNode in deviceNodeList)
                {
                    // Positional match: the Nth "Device" element that has parameters updates the
                    // Nth sub-device built by GetMotionDevice, so this depends on the XML keeping
                    // the same device order and count. A device with no "Parameter" elements got
                    // no sub-device there, so it is skipped here as well.
                    XmlNodeList parameterSetNodeList = deviceNode.GetElementsByTagName("ParameterSet");
                    if (parameterSetNodeList == null || parameterSetNodeList.Count != 1)
                    {
                        throw new Exception("The axis component has an exception error.");
                    }

                    XmlNodeList parameterNodeList = ((XmlElement)parameterSetNodeList.Item(0)).GetElementsByTagName("Parameter");
                    int j = 0;
                    if (parameterNodeList != null && parameterNodeList.Count > 0)
                    {
                        // Sub-devices are indexed by i, which advances only for devices that have
                        // parameters, matching how GetMotionDevice adds them.
                        var axisDevice = motionDevice.SubDevices[i++];

                        foreach (XmlNode pNode in parameterNodeList)
                        {
                            if (pNode is XmlElement)
                            {
                                // Parameters are matched by position j. A Parameter whose Id is
                                // not a uint aborts the whole update through the catch block.
                                var axisDeviceParm = axisDevice.Parameters[j++];

                                var pElement = (XmlElement)pNode;
                                uint id = 0;
                                if (UInt32.TryParse(pElement.GetAttribute("Id"), out id))
                                {
                                    axisDeviceParm.Id = id;
                                }
                                else
                                {
                                    throw new Exception("The axis component has an exception error.");
                                }

                                axisDeviceParm.Value = pElement.InnerText;
                            }
                        }
                    }
                }

                return this.motionDevice;
            }
            catch (Exception ex)
            {
                string errorMessage = ex.ToString();
                string caption = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(errorMessage, caption, "", MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Delete);
                return null;
            }
        }

        /// <summary>
        /// Rebuilds motionDevice from scratch: a root device named "Mok" with one sub-device per
        /// XML Device element that has at least one Parameter. Each sub-device is named from the
        /// element's Name attribute. Every Device element must have exactly one ParameterSet,
        /// otherwise the error path returns null.
        /// </summary>
        public Corner.Device GetMotionDevice()
        {
            try
            {
                //依照Motion Route Corner規則建立Virtual VellController Device
                IAxisPoolManager axisPoolManager = axisComponentResource.AxisPackage.Manager;
                if (axisPoolManager == null || !(axisPoolManager is IFileBase))
                {
                    return null;
                }
                string axisXMLSource = (axisPoolManager as IFileBase).FileBaseXml();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(axisXMLSource);

                XmlNodeList deviceNodeList = xmlDoc.GetElementsByTagName("Device");
                if (deviceNodeList == null)
                {
                    throw new Exception("The axis component has an exception error.");
                }

                // The cache is replaced before parsing, so UpdateMotionDevice takes the in-place
                // path after the first call.
                motionDevice = new Corner.Device();
                motionDevice.PlcVariableName = "Mok";
                motionDevice.Id = LogicalAxisIDPrefixVal;
                motionDevice.ProductCode = MotionProductCode;

                uint logicalAxisId = LogicalAxisIDPrefixVal;
                foreach (XmlElement deviceNode in deviceNodeList)
                {
                    Corner.Device axisDevice = new Corner.Device();
                    axisDevice.PlcVariableName = deviceNode.GetAttribute("Name");
                    axisDevice.ProductCode = LogicalAxisProductCode;
                    // The id advances even for devices later skipped for having no parameters. For
                    // example, with three devices where the second has no parameters, the
                    // sub-devices get ids 4097 and 4099.
                    logicalAxisId++;
                    axisDevice.Id = logicalAxisId;

                    XmlNodeList parameterSetNodeList = deviceNode.GetElementsByTagName("ParameterSet");
                    if (parameterSetNodeList == null || parameterSetNodeList.Count != 1)
                    {
                        throw new Exception("The axis component has an exception error.");
                    }

                    XmlNodeList parameterNodeList = ((XmlElement)parameterSetNodeList.Item(0)).GetElementsByTagName("Parameter");
                    // Only parameterised devices become sub-devices. UpdateMotionDevice's
                    // positional index relies on this.
                    if (parameterNodeList != null && parameterNodeList.Count > 0)
                    {
                        List<Corner.Parameter> parameters = new List<Corner.Parameter>();
                        foreach (XmlNode pNode in parameterNodeList)
                        {
                            if (pNode is XmlElement)
                            {
                                var axisDeviceParm = new Corner.Parameter();
                                var pElement = (XmlElement)pNode;
                                uint id = 0;
                                if (UInt32.TryParse(pElement.GetAttribute("Id"), out id))
                                {
                                    axisDeviceParm.Id = id;
                                }
                                else
                                {
                                    throw new Exception("The axis component has an exception error.");
                                }

                                axisDeviceParm.Value = pElement.InnerText;
                                parameters.Add(axisDeviceParm);
                            }
                        }

                        axisDevice.Parameters.AddRange(parameters);
                        motionDevice.SubDevices.Add(axisDevice);
                    }
                }

                return this.motionDevice;
            }
            catch (Exception ex)
            {
                // Exceptions surface as a warning dialog with the full exception text, and callers
                // see only a null result.
                string errorMessage = ex.ToString();
                string caption = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                MessageBoxService.Show(errorMessage, caption, "", MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Delete);
                return null;
            }
        }

        #endregion


        #region "IQuamevikAxisItem管理"

        /// <summary>
        /// Adding an axis creates its data, a tree child node and an QuamevikAxisItem, opens its view,
        /// registers it under the node's ContentId, and only then creates its axis variable, which
        /// needs the registered item's data.
        /// </summary>
        public bool AddAxisItem()
        {
            bool isOK = axisComponentResource.AxisPackage.AddAxis(out IAxisSetting axisItemData, out System.Windows.Forms.Control viewControl);
            if (isOK == true)
            {
                QuamevikAxisItemAdapter axisItemAdapter = new QuamevikAxisItemAdapter(axisComponentResource.AxisPackage, axisItemData, viewControl);
                ITreeNodeItem axisChildNode = axisTreeNodeManager.AppendAxisChildNode(axisItemData.IdentifierName.RString, true);
                QuamevikAxisItem axisItem = new QuamevikAxisItem(this.axisResource, axisChildNode, axisItemAdapter, this.axesVarManager);
                if (axisItem != null)
                {
                    axisItem.RemoveAxisItemEvent += this.RemoveAxisItem;
                    axisItem.OpenAxisItemView();
                    AxisItemDictionary.Add(axisChildNode.ContentId, axisItem);

                    var cornerAxisType = axisComponentResource.GetCornerAxisType(axisItem.AxisItemData);
                    axisItem.AddAxisVariable(cornerAxisType);
                }
            }
            return isOK;
        }

        /// <summary>
        /// Handler for an item's RemoveAxisItemEvent. It unregisters the item, removes its tree
        /// node, detaches the handler and disposes the item. Returns false for null or for an item
        /// whose NodeContentId is not registered.
        /// </summary>
        private bool RemoveAxisItem(IQuamevikAxisItem axisItem)
        {
            bool isOK = false;
            if (axisItem != null)
            {
                var nodeKey = axisItem.NodeContentId;
                if (AxisItemDictionary.ContainsKey(nodeKey))
                {
                    AxisItemDictionary.Remove(nodeKey);
                    axisTreeNodeManager.RemoveAxisChildNode(nodeKey);
                    axisItem.RemoveAxisItemEvent -= this.RemoveAxisItem;
                    axisItem.Dispose();
                    axisItem = null;
                    isOK = true;
                }
            }

            return isOK;
        }

        /// <summary>
        /// Rebuilds an item for existing axis data during Load. Unlike AddAxisItem it passes no
        /// view control and does not open the view.
        /// </summary>
        private bool ReloadAxisItem(IAxisSetting axisItemData)
        {
            bool isLoaded = false;
            QuamevikAxisItemAdapter axisItemAdapter = new QuamevikAxisItemAdapter(axisComponentResource.AxisPackage, axisItemData, null);
            ITreeNodeItem axisChildNode = axisTreeNodeManager.AppendAxisChildNode(axisItemData.IdentifierName.RString);
            QuamevikAxisItem axisItem = new QuamevikAxisItem(this.axisResource, axisChildNode, axisItemAdapter, this.axesVarManager);
            if (axisItem != null)
            {
                axisItem.RemoveAxisItemEvent += this.RemoveAxisItem;
                AxisItemDictionary.Add(axisChildNode.ContentId, axisItem);

                var cornerAxisType = axisComponentResource.GetCornerAxisType(axisItem.AxisItemData);
                axisItem.AddAxisVariable(cornerAxisType);
                isLoaded = true;
            }

            return isLoaded;
        }

        #endregion

        #region "Wrap QuamevikAxisComponentResource"

        /// <summary>
        /// Wrap Axis Resource
        /// </summary>
        public void SetServoeDeviceIoMapping(IServoDevice device)
        {
            // These three wrappers use ?., so after Dispose has nulled the resource they do
            // nothing.
            axisComponentResource?.SetServoeDeviceIoMapping(device);
        }

        /// <summary>
        /// Wrap Axis Resource
        /// </summary>
        public void UpdateHWAxes(System.Collections.ObjectModel.ObservableCollection<IAxis> axes)
        {
            axisComponentResource?.UpdateHWAxes(axes);
        }

        /// <summary>
        /// Wrap Axis Resource
        /// </summary>
        public void RemoveServoeDeviceIoMapping(string IdentifierName)
        {
            axisComponentResource?.RemoveServoeDeviceIoMapping(IdentifierName);
        }

        public bool ReplaceServoeDeviceIoMapping(string oldName, EtherCATServoDevice newDevice)
        {
            return axisComponentResource.ReplaceServoeDeviceIoMapping(oldName, newDevice);
        }

        public void UpdateServoeDeviceIoMapping()
        {
            axisComponentResource.UpdateServoeDeviceIoMapping();
        }

        #endregion

        #region "Motion Project Function"

        /// <summary>
        /// Assembles the motion project function. The MotionProject is created first because the
        /// notify center, the worksheet subscription, the file reader (via its MotionFactory) and
        /// the tree and view managers all depend on it.
        /// </summary>
        private MotionProjectFunction InitialMotionProjectFunction()
        {
            // 初始化 Motion Project Function object
            MotionProjectFunction function = new MotionProjectFunction();

            // 在Axes cs代碼中會需要使用到Moduel Product Code
            function.DeviceOperationHolder = axisResource.DeviceInfoObject.DeviceOperationHolder;
            function.DeviceInfoObject = axisResource.DeviceInfoObject;
            function.MotionProject = CreateMotionProject();
            function.ProjectNotifyCenter = new ProjectNotifyCenter(function.MotionProject);
            function.KeyWordManager = axisResource.KeyWordManager;

            // 連結軸裡面Sevice名稱比對部分MsXProject
            axisResource.ProgrammingProjectFunction.AxisSetting_ErrorMessageHandler = this;

            function.MotionOptionManager = new QuamevikMotionOptionManager();

            // Motion專案內的Axes Wrok Sheet管理
            function.MotionProject.AxesVarManager.AxesVarWorkSheetList.CollectionChanged += this.MotionAxesVarWorkSheetList_CollectionChanged;

            // The reader shares the project's MotionFactory, so objects it reads are created by
            // the same factory as the project.
            function.MotionProjectFileReader = this.GetProjectReader(function.MotionProject.MotionFactory);
            function.AxesVarViewManager = new AxesVarViewManager(axisResource.ProgrammingProject, function, axisResource.AddressManager);
            function.MotionRootNodeManager = new MotionRootNodeManager(function.DeviceOperationHolder);
            function.AxesVarTreeNodeManager = new AxesVarTreeNodeManager(function);

            return function;
        }

        private MotionProject CreateMotionProject()
        {
            // 初始化 Motion Project object
            return new MotionProject(new AxesVarManager(), new PelreLin.DranoVel.Motion.Project.BaseProject.MotionFactory())
            {
                ContentHeader = new ContentHeader(""),
                FileHeader = new FileHeader("Example Automation Ltd.", string.Empty, string.Empty, DateTime.MinValue)
            };
        }

        /// <summary>
        /// Keeps the programming project's axes-variables sheet in step with the motion project's
        /// axes worksheets. An Add creates module variables for each new worksheet, and a Remove
        /// deletes the variable recorded for that worksheet's AxesID.
        /// </summary>
        private void MotionAxesVarWorkSheetList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (AxesVarWorkSheet globalAxisVariable in e.NewItems)
                {
                    // Variables are created under the worksheet's name with the logical-axis
                    // product code. A null result records nothing.
                    List<Variable> variables = axisResource.SetModuleVariables(this.LogicalAxisProductCode, globalAxisVariable.Name, GlobalVarSheetType.VariablesWorkSheet_AxesVariables);

                    if (variables != null)
                    {
                        foreach (Variable variable in variables)
                        {
                            // Every returned variable is stored under the same AxesID, and
                            // Dictionary.Add throws if that AxesID is already present.
                            globalAxisVarWorkSheetDictionary.Add(globalAxisVariable.AxesID, variable);
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (AxesVarWorkSheet globalAxisVariable in e.OldItems)
                {
                    // For a missing key FirstOrDefault yields a default pair whose Value is null,
                    // so the check below also covers worksheets that were never recorded.
                    var keyValuePair = globalAxisVarWorkSheetDictionary.FirstOrDefault(item => item.Key == globalAxisVariable.AxesID);
                    if (keyValuePair.Value != null)
                    {
                        GlobalVarWorkSheet globalAxisVarWorkSheet = null;
                        // The variable is removed only if an axes-variables sheet exists, but the
                        // mapping is dropped either way.
                        if (axisResource.ProgrammingProject.GlobalVarManager.TryGetFirstVarWorkSheetByType(GlobalVarSheetType.VariablesWorkSheet_AxesVariables, out globalAxisVarWorkSheet))
                        {
                            var globalMachineVariable = keyValuePair.Value;
                            globalAxisVarWorkSheet.VariableWorkSheet.Remove(globalMachineVariable);
                        }

                        globalAxisVarWorkSheetDictionary.Remove(keyValuePair.Key);
                    }
                }
            }
        }

        /// <summary>
        /// Builds the reader graph for motion project files. A single InitialValueReader is shared
        /// by the parameter and data-type readers.
        /// </summary>
        private MotionProjectFileReader GetProjectReader(IMotionFactory motionFactory)
        {
            // 產生讀檔案用的物件
            InitialValueReader initialReader = new InitialValueReader();
            VarTypeReader varTypeReader = new VarTypeReader();
            AxisParameterReader axisParameterReader = new AxisParameterReader(initialReader) { VarTypeReader = varTypeReader };
            // VarTypeReader and AxisParameterReader refer to each other, so the cycle is closed by
            // assigning VariableReader after both exist.
            varTypeReader.VariableReader = axisParameterReader;
            TextCodeReader textCodeReader = new TextCodeReader();
            DataTypeReader dataTypeReader = new DataTypeReader(varTypeReader, initialReader);
            AxesVarWorkSheetReader axesVarWorkSheetReader = new AxesVarWorkSheetReader(axisParameterReader);
            ContentHeaderReader contentHeaderReader = new ContentHeaderReader();
            FileHeaderReader fileHeaderReader = new FileHeaderReader();
            return new MotionProjectFileReader(motionFactory, dataTypeReader, axesVarWorkSheetReader, contentHeaderReader, fileHeaderReader, axisParameterReader);
        }

        #endregion


        #region "MSX專案存檔"

        /// <summary>
        /// Appends the component's saved XML as a child of sourceXml. When SaveXml returns null,
        /// sourceXml is left unchanged and false is returned.
        /// </summary>
        public bool Save(XElement sourceXml)
        {
            bool isOk = false;
            var nxml = this.axisComponentResource.SaveXml();
            if (nxml != null)
            {
                sourceXml.Add(nxml);
                isOk = true;
            }
            return isOk;
        }

        /// <summary>
        /// Loads the component state and then recreates the tree items. Recovery runs even when
        /// LoadXml reports failure, using whatever axes the manager then holds.
        /// </summary>
        public bool Load(XElement sourceXml)
        {
            bool isOk = this.axisComponentResource.LoadXml(sourceXml);
            RecoverAxisItems();
            return isOk;
        }

        /// <summary>
        /// Calls ReloadAxisItem for each axis the manager reports, so each one gets a tree node, a
        /// registered item and an axis variable.
        /// </summary>
        private void RecoverAxisItems()
        {
            var axisItems = axisComponentResource.AxisPackage.Manager.GetAxes();
            if (axisItems != null && axisItems.Any())
            {
                foreach (var axisItemData in axisItems)
                {
                    ReloadAxisItem(axisItemData);
                }
            }
        }
        #endregion


        #region "IErrorMessageHandler implementation" 

        /// <summary>
        /// Opens every axis item whose node text equals the message Source, which OnAxisCompile
        /// sets from the error's Identifier. If the GUID maps to a stored error item, focus moves
        /// to it as well. A null dictionary yields no iteration.
        /// </summary>
        public void HandleErrorMessage(ErrorMessage errorMessage)
        {
            var guid = errorMessage.Guid;
            var source = errorMessage.Source;
            var axisItems = AxisItemDictionary?.Values;
            // Casting to QuamevikAxisItem assumes every dictionary value is that concrete type; any
            // other IQuamevikAxisItem would throw an InvalidCastException.
            foreach (QuamevikAxisItem axisItem in axisItems ?? Enumerable.Empty<IQuamevikAxisItem>())
            {
                var nodeTextDisplay = axisItem.AxisItemData as IAxisNodeTextDisplay;
                // Items whose data does not implement IAxisNodeTextDisplay become null after the
                // as-cast and are skipped by the type test.
                if (nodeTextDisplay is IAxisNodeTextDisplay && nodeTextDisplay.NodeText.RString == source)
                {
                    axisItem.OpenAxisItemView();
                    // Guid.Empty is checked first, so messages without a GUID only open the view.
                    if (guid != Guid.Empty && TryGetErrorItemByGuid(guid, out IErrorItem errorItem))
                    {
                        axisItem.SetFocusByErrorItem(errorItem);
                    }
                }
            }
        }

        #endregion

        #region "Axis Compile管理"
        /// <summary>
        /// 取得其他資源的Err, 轉成ProgarmmingErr的格式, 傳給主動呼叫此方法的其他資源.
        /// </summary>
        public List<ErrorMessage> OnAxisCompile()
        {
            //素材庫自己的Err訊息
            List<ErrorMessage> LstOtherResourceErrorMessage = new List<ErrorMessage>();
            // Returns an empty list when the resource, package or manager is null, or when the
            // manager does not implement ICompile.
            var toolResource = axisComponentResource?.AxisPackage?.Manager as ICompile;
            if (toolResource != null)
            {
                toolResource.Compile();
                var newErrList = toolResource.GetCompileErrors().GetList();
                foreach (var error in newErrList)
                {
                    // A new GUID per error links the error-list entry back to its IErrorItem for
                    // HandleErrorMessage.
                    Guid errorMessageGuid = Guid.NewGuid();
                    axisSettingToErrorItemDic.Add(errorMessageGuid, error);

                    ErrorMessage errorMessage = new ErrorMessage();
                    // Types other than Error and Warning leave ItemType at its default value.
                    if (error.Type == ErrorType.Error)
                        errorMessage.ItemType = ErrorListItemType.Error;
                    else if (error.Type == ErrorType.Warning)
                        errorMessage.ItemType = ErrorListItemType.Warning;
                    errorMessage.Description = error.Description;
                    errorMessage.CompilerType = ErrorListType.MotionResource_AxisComponent;
                    errorMessage.Guid = errorMessageGuid;
                    errorMessage.Source = error.Identifier;
                    errorMessage.SourceType = SourceType.MotionResource_AxisComponent;
                    LstOtherResourceErrorMessage.Add(errorMessage);
                }
            }
            return LstOtherResourceErrorMessage;
        }
        #endregion

        #region "public static"
        /// <summary>
        /// Returns the lowest free axis ID starting from 1, or orgAxisID when that ID is
        /// non-negative and not taken. For example, with existing IDs {1,2,4} the loop advances
        /// past 1 and 2, stops at 4 and returns 3. With {1,2,3} it returns 4. With orgAxisID 5 and
        /// 5 free it returns 5. An empty or null dictionary returns 1.
        /// </summary>
        public static UInt32 GetLogicAsixID(Dictionary<object, IQuamevikAxisItem> axisItemDictionary, int orgAxisID = -1)
        {
            UInt32 nextAxisID = 1;
            if (axisItemDictionary != null && axisItemDictionary.Count > 0)
            {
                SortedList<UInt32, IQuamevikAxisItem> sortedIDs = GetSortedID(axisItemDictionary);
                // A negative orgAxisID means no preferred ID, and a taken one falls back to the
                // search as well.
                if (orgAxisID < 0 || IsLogicAsixIDExisted(sortedIDs, orgAxisID))
                {
                    if (sortedIDs.Count > 0)
                    {
                        UInt32 periviousID = 1;
                        foreach (var existedID in sortedIDs)
                        {
                            if (existedID.Key == periviousID)
                            {
                                ++periviousID;
                            }
                            else if (existedID.Key > periviousID)
                            {
                                nextAxisID = periviousID;
                                break;
                            }
                        }
                        // Both the break path and the full-loop path end with periviousID as the
                        // result.
                        nextAxisID = periviousID;
                    }
                }
                else
                {
                    nextAxisID = (UInt32)orgAxisID;
                }
            }

            return nextAxisID;
        }

        /// <summary>
        /// Casts axisID to uint before the lookup. GetLogicAsixID only calls it with a non-negative
        /// value.
        /// </summary>
        public static bool IsLogicAsixIDExisted(SortedList<UInt32, IQuamevikAxisItem> sortedIDs, int axisID)
        {
            bool isExisted = false;
            if (sortedIDs.ContainsKey((UInt32)axisID))
            {
                isExisted = true;
            }

            return isExisted;
        }
        /// <summary>
        /// Keys the items by AxesID in ascending order. When two items share an AxesID, only the
        /// first one enumerated is kept.
        /// </summary>
        public static SortedList<uint, IQuamevikAxisItem> GetSortedID(Dictionary<object, IQuamevikAxisItem> axisItemDictionary)
        {
            var sortedIDs = new SortedList<UInt32, IQuamevikAxisItem>();
            foreach (var item in axisItemDictionary)
            {
                var axisItem = item.Value;
                if (!sortedIDs.ContainsKey(axisItem.AxesID))
                {
                    sortedIDs.Add(axisItem.AxesID, axisItem);
                }
            }

            return sortedIDs;
        }

        #endregion

        #region "IEdit Interface"
        /// <summary>
        /// Adds a new axis. The bool result of AddAxisItem is dropped.
        /// </summary>
        public void Add()
        {
            this.AddAxisItem();
        }

        public bool CanAdd()
        {
            return isEnable;
        }

        public void Delete()
        {
        }

        public bool CanDelete()
        {
            return false;
        }

        public void Copy()
        {
        }

        public bool CanCopy()
        {
            return false;
        }

        public void Cut()
        {
        }

        public bool CanCut()
        {
            return false;
        }

        public void Paste()
        {
        }

        public bool CanPaste()
        {
            return false;
        }

        public void ShowProperty()
        {
        }

        public bool CanShowProperty()
        {
            return false;
        }

        public void Import()
        {
        }

        public bool CanImport()
        {
            return isEnable;
        }


        public void Export()
        {
        }

        public bool CanExport()
        {
            return false;
        }


        public void Undo()
        {
        }

        public bool CanUndo()
        {
            return false;
        }


        public void Redo()
        {
        }

        public bool CanRedo()
        {
            return false;
        }


        /// <summary>
        /// Re-enables the parent tree node and then each registered axis item. CanEnable becomes
        /// false and CanAdd, CanImport and CanDisable become true.
        /// </summary>
        public void Enable()
        {
            isEnable = true;
            this.axisTreeNodeManager.EnableAxisNode();
            // The ?. chain covers both a disposed (null) dictionary and an empty one.
            if (this.AxisItemDictionary?.Values?.Any() == true)
            {
                foreach (var axisItem in this.AxisItemDictionary.Values)
                {
                    axisItem.Enable();
                }
            }
        }

        public bool CanEnable()
        {
            return !isEnable;
        }

        /// <summary>
        /// Mirror of Enable: it disables the parent node and every axis item, and sets the flag
        /// that turns off CanAdd and CanImport.
        /// </summary>
        public void Disable()
        {
            isEnable = false;
            this.axisTreeNodeManager.DisableAxisNode();
            if (this.AxisItemDictionary?.Values?.Any() == true)
            {
                foreach (var axisItem in this.AxisItemDictionary.Values)
                {
                    axisItem.Disable();
                }
            }
        }

        public bool CanDisable()
        {
            return isEnable;
        }
        #endregion
    }
}
