/*
 * Keeps the topology's device list in step with AS SCM and DVPEN02SL modules that are added to or
 * removed from a master device's rack. It also holds helpers that check which function card sits
 * on a port and that find or build a horizontal fieldbus line for a device.
 * CheckAndUpdateMainRackNIOModule routes each change. An add runs
 * InitialAddModuleInNetworkTopology, then SyncAddModuleInNetworkTopology, which builds a new node
 * or updates one with the same ID. A remove runs RemoveModuleInNetworkTopology, which unhooks
 * handlers and deletes the node by module ID. The shared map from module to parameter unit is
 * filled on add and emptied on remove, and SyncDeleteRightSideSCMDevice reads it to find what to
 * remove.
 */
using PelreLin.DranoVel.Solradex;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using InterfaceType = PelreLin.DranoVel.Product.DDF.Parser.InterfaceType;
using PelreLin.DranoVel.UIFramework.Commands;
using DevExpress.Mvvm;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Editors;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Application = System.Windows.Application;
using Rectangle = System.Windows.Shapes.Rectangle;
using NetworkLineInfo = PelreLin.DranoVel.Configuration.NetworkTopology.Model.NetworkLineInfo;
using NetworkNodeInfo = PelreLin.DranoVel.Configuration.NetworkTopology.Model.NetworkNodeInfo;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public partial class NetworkTopologyViewModel : PelreLin.DranoVel.Configuration.NetworkTopology.Base.NetworkTopologyViewModel, INetworkFileInfo
    {
        #region Function Implementation

        /// <summary>
        /// Returns true only when the port named in the shape's Uid carries an AS-FOPC02 card. For
        /// example, Uid "A/3/0/X" splits into four parts, "3" parses to port 3, and the first card
        /// with PortId 3 is checked. A Uid with fewer than three parts, a non-numeric port segment,
        /// an empty card list or a missing controller module or NetworkInfoManager all give false.
        /// </summary>
        private bool HasFunctionCard_FOPC02(DiagramShape diagramShape, NetworkNodeInfo networkNodeInfo)
        {
            bool returnValue = false;

            // diagramShape uid = "deviceid/deviceportid/deviceindex/interfacetype"
            if (diagramShape != null && !String.IsNullOrEmpty(diagramShape.Uid) && diagramShape.Uid.Split(SLASH).Length > 2 &&
                networkNodeInfo != null && networkNodeInfo.ControllerModule != null && networkNodeInfo.ControllerModule.NetworkInfoManager != null && networkNodeInfo.NetworkFunctionCardInfoList.Count > 0)
            {
                string strFrontDevicePortID = diagramShape.Uid.Split(SLASH)[1];

                int frontDevicePortID;

                if (int.TryParse(strFrontDevicePortID, out frontDevicePortID) == true)
                {
                    // Only the first card on the port is checked; a missing card yields null, and
                    // the null-conditional comparison below then fails, so the result stays false.
                    NetworkFunctionCardInfo networkFunctionCardInfo = networkNodeInfo.NetworkFunctionCardInfoList.FirstOrDefault(s => s.PortId == frontDevicePortID);

                    if (networkFunctionCardInfo?.FunctionCardName == "AS-FOPC02")
                    {
                        returnValue = true;
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Same lookup as above but with the port given directly; a null node gives false, and only
        /// the first card on the port is compared to AS-FEN02.
        /// </summary>
        private bool IsFunctionCard_AS_FEN02(NetworkNodeInfo networkNodeInfo, int portId)
        {
            bool returnValue = false;

            if (networkNodeInfo != null)
            {
                NetworkFunctionCardInfo networkFunctionCardInfo = networkNodeInfo.NetworkFunctionCardInfoList.FirstOrDefault(s => s.PortId == portId);

                if (networkFunctionCardInfo?.FunctionCardName == "AS-FEN02")
                {
                    returnValue = true;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Reuses the line that already has this fieldbus type and lists the device; otherwise it
        /// builds a new line for the device. Returns null when the device is not in NetworkDevices
        /// or has no NetworkInfoCollectionDict.
        /// </summary>
        public NetworkLineInfo GetOrSetHorizontalLineForNetworkNodeInfo(string deviceID, FieldbusType fieldbusType, InterfaceType interfaceType)
        {
            NetworkLineInfo networkLineInfo = null;

            if (this.NetworkLines.Any(s => s.FieldbusType == fieldbusType && s.DeviceIndexDictionary.ContainsKey(deviceID)) == true)
            {
                // Same predicate as the Any check, so this always finds a line here.
                networkLineInfo = this.NetworkLines.FirstOrDefault(s => s.FieldbusType == fieldbusType && s.DeviceIndexDictionary.ContainsKey(deviceID));
            }
            else
            {
                NetworkNodeInfo networkNodeInfo = this.NetworkDevices.FirstOrDefault(s => s.DeviceId == deviceID);
                if (networkNodeInfo == null || networkNodeInfo.NetworkInfoCollectionDict == null)
                {
                    return default(NetworkLineInfo);
                }

                // The device's slot in the new line comes from Item1 of the first entry returned
                // for FieldbusType.UnKnown.
                int networkInfoIndex = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, FieldbusType.UnKnown).FirstOrDefault().Item1;

                // The line starts with an empty device map and an Undefined interface type; the
                // device entry is added next, and the interface type is set after the branch.
                networkLineInfo = this.SetHorizontalNWLineModel(fieldbusType, new Dictionary<string, int>(), InterfaceType.Undefined);

                networkLineInfo.DeviceIndexDictionary.Add(deviceID, networkInfoIndex);

                // The connection status is set from the same index that was stored in the line's
                // device map, so both agree.
                NetworkDataAPI.SetConnectionStatus(networkInfoIndex, networkLineInfo, networkNodeInfo);

            }

            // Runs for both reused and new lines, so a reused line has its interface type and
            // color overwritten by this call's arguments.
            networkLineInfo.InterfaceType = interfaceType;

            networkLineInfo.FieldbusColor = NetworkDataAPI.GetFieldbusColor(fieldbusType);

            // The connector is refreshed last, after type and color are final.
            this.SetNetworkLineConnectorByModel(networkLineInfo);

            return networkLineInfo;
        }

        #endregion

        /// <summary>
        /// Get NIO module and correlated NIO Parameter setting
        /// </summary>
        public IReadOnlyDictionary<IControllerModuleBase, IParametersUnit> SCMIControllerModuleBasMappedParametersUnit
        {
            // Read-only view of the module-to-parameter-unit map.
            // InitialAddModuleInNetworkTopology adds entries and RemoveModuleInNetworkTopology
            // removes them.
            get { return _nioModuleParametersUnitMap; }
        }

        /// <summary>
        /// Get scm data necessary for converting scm module to fieldbus module which will be updated to project All data (NIO module, hardware config setting, IO Mapping)
        /// Right side return dictionary(Key: main rack master module id, value: )
        /// </summary>
        public event Func<Dictionary<string, List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>>> GetScmData;

        /// <summary>
        /// Delete scm module in unconnect EDS Device tree node because of removing scm module from controller search tree
        /// </summary>
        public event Action<string> SyncDeleteUnconnectedEDSDeviceFromTree;

        /// <summary>
        /// Subscribers receive a product device and a controller module.
        /// </summary>
        public event Action<PelreLin.DranoVel.Product.Device.IDevice, PelreLin.DranoVel.Configuration.CommonModel.Hardware.IControllerModuleBase> SyncDeleteRightSideSCMDeviceViaCPUEvent;

        /// <summary>
        /// Get virtual rack by master controller module
        /// </summary>
        public event Func<PelreLin.DranoVel.Product.Device.IDevice, PelreLin.DranoVel.Configuration.CommonModel.Hardware.IVirtualRack> GetSCMMasterVirtualRack;

        #region API

        /// <summary>
        /// Sync add or delete and scm module according to the collecton changed event side according to the virtual rack index(main rack or right side extension) 
        /// </summary>
        public void CheckAndUpdateMainRackNIOModule(string masterDeviceId, NotifyCollectionChangedEventArgs eventArgs, IControllerModuleBase controllerModule, IParametersUnit parameterSetting, IVirtualRack virtualRack = null, bool isLoadFile = false)
        {
            // The master must already be a node in NetworkDevices; otherwise nothing changes and
            // the failure branch at the end runs.
            NetworkNodeInfo devModel = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == masterDeviceId);

            if (devModel != null && controllerModule != null)
            {
                //add scm and nio module to network topology
                if (eventArgs.Action == NotifyCollectionChangedAction.Add)
                {
                    // Only AS SCM and DVPEN02SL modules are handled. Other modules, and actions
                    // other than Add and Remove, pass through with no change and no message.
                    if (controllerModule.IsASSCMModule || controllerModule.IsDVPEN02SLModule)
                    {
                        // virtualRack and isLoadFile are used only on this add path.
                        if (InitialAddModuleInNetworkTopology(masterDeviceId, controllerModule, parameterSetting, virtualRack, isLoadFile) == false)
                        {
                            ShowMessageInErrorListLayout("BOP_MODULE_INITIAL_FAILED", controllerModule.ModuleName);

                            return;
                        }

                        // The node is found by module reference instead of by ID; it may be null
                        // if none matches, and the handler still receives it.
                        NetworkNodeInfo networkNodeInfo = this.NetworkDevices.FirstOrDefault(dev => dev != null && dev.ControllerModule == controllerModule);
                        UpdateUnconnectedEDSTreeNodeEvent?.Invoke(networkNodeInfo, true);
                    }
                }
                //remove scm and nio module from network topology
                else if (eventArgs.Action == NotifyCollectionChangedAction.Remove)
                {
                    if (controllerModule.IsASSCMModule || controllerModule.IsDVPEN02SLModule)
                    {
                        // The device ID is read before removal, because the node can no longer be
                        // found once it is deleted.
                        NetworkNodeInfo removeNetworkNodeInfo = NetworkDevices.FirstOrDefault(dev => dev != null && dev.ControllerModule == controllerModule);

                        // When no node matches, the tree delete event still fires, with an empty
                        // string.
                        string strRemoveScmDeviceId = string.Empty;

                        if (removeNetworkNodeInfo != null)
                        {
                            strRemoveScmDeviceId = removeNetworkNodeInfo.DeviceId;
                        }

                        if (RemoveModuleInNetworkTopology(controllerModule, parameterSetting) == false)
                        {
                            ShowMessageInErrorListLayout("BOP_MODULE_REMOVE_FAILED", controllerModule.ModuleName);

                            return;
                        }

                        // The tree is told only after the topology removal succeeds; a failure
                        // returns above with an error-list message.
                        SyncDeleteUnconnectedEDSDeviceFromTree?.Invoke(strRemoveScmDeviceId);
                    }
                }
            }
            else
            {
                // Each null cause is logged separately, then one general message goes to the error
                // list.
                if (devModel == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "devModel is null");
                }
                if (controllerModule == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "controllerModule is null");
                }

                ShowMessageInErrorListLayout("BOP_MODULE_SYSCHRONIZE_FAILED");
            }
        }

        /// <summary>
        /// Initial add scm module model to network topology
        /// </summary>
        private bool InitialAddModuleInNetworkTopology(string masterId, IControllerModuleBase newModule, IParametersUnit parameterSetting, IVirtualRack virtualRack, bool isLoadFile = false)
        {
            // Records the module's parameter unit, syncs the node, then hooks per-type behavior.
            // Any exception is logged and gives false.
            bool returnValue = false;

            try
            {
                if (!string.IsNullOrEmpty(masterId) && newModule != null && parameterSetting != null)
                {
                    // On a duplicate add, the first parameter unit stays mapped and the new one is
                    // ignored.
                    if (!this.SCMIControllerModuleBasMappedParametersUnit.ContainsKey(newModule))
                    {
                        this._nioModuleParametersUnitMap.Add(newModule, parameterSetting);
                    }

                    // The result is kept, but the type-specific setup below runs even when the
                    // sync returned false.
                    returnValue = SyncAddModuleInNetworkTopology(masterId, newModule, virtualRack, isLoadFile);

                    if (newModule.IsASSCMModule)
                    {
                        // After subscribing, the handler is also called once right away with
                        // isLoadFile, so the module's current state is handled without waiting for
                        // a change event. updateAllSlotInModel is set just before that call.
                        newModule.Event_ChangeFunctionCard += new Action<IControllerModuleBase>(this.Module_Event_ChangeFunctionCard);
                        updateAllSlotInModel = true;
                        this.Module_Event_ChangeFunctionCard(newModule, isLoadFile);
                    }
                    else if (newModule.IsDVPEN02SLModule)
                    {
                        // DVPEN02SL modules are matched by ID string; port setup is skipped when
                        // no node exists.
                        var networkNodeInfo = this.NetworkDevices.FirstOrDefault(dev => dev.DeviceId == newModule.ID.ToString());

                        if (networkNodeInfo != null)
                        {
                            // The port is set up from this module's parameter unit, passing 1.
                            InitialPortForModbusTcp(networkNodeInfo, parameterSetting, 1);
                        }
                    }
                }
                else
                {
                    returnValue = false;

                    if (string.IsNullOrEmpty(masterId))
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "masterId is null or empty");
                    }

                    if (newModule == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newModel is null");
                    }
                    if (parameterSetting == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "parameterSetting is null");
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = false;

                NWMessageLog.WriteErrorLogMessage(true, true, String.Empty, ex);
            }
            return returnValue;
        }

        /// <summary>
        /// Sync add scm module and its nio module to network topology when setting scm's module data changed
        /// </summary>
        private bool SyncAddModuleInNetworkTopology(string masterId, IControllerModuleBase newModule, IVirtualRack virtualRack, bool isLoadFile = false)
        {            
            // Either creates and places a new node or updates the node that already has this
            // module's ID. Any exception is logged and gives false.
            var returnValue = false;

            try
            {
                if (!string.IsNullOrEmpty(masterId) && newModule != null)
                {
                    // A match by ID means this is a re-add, which goes to
                    // UpdateExistedModuleNetworkNodeInfo instead of creating a duplicate.
                    NetworkNodeInfo existedModuleNetworkNodeInfo = NetworkDevices.FirstOrDefault(nodeInfo => nodeInfo.DeviceId == newModule.ID.ToString());

                    if (existedModuleNetworkNodeInfo == null)
                    {
                        NetworkNodeInfo newModuleNetworkNodeInfo = null;

                        // The new node comes back through the ref argument and stays null if
                        // creation fails.
                        returnValue = InitialNewModuleNetworkNodeInfo(newModule, masterId, virtualRack, ref newModuleNetworkNodeInfo);

                       
                        // On a user action made after a file was loaded, the node is shown through
                        // DisplayNotProjectDeviceIntoTopology and not inserted here, and
                        // updateAllSlotInModel is cleared first.
                        if (returnValue && !isLoadFile && FirstOpenAfterLoadedFile)
                        {
                            updateAllSlotInModel = false;

                            DisplayNotProjectDeviceIntoTopology(newModuleNetworkNodeInfo, null);
                        }
                        else
                        {
                            // Reached on a file load, when FirstOpenAfterLoadedFile is false, or
                            // when creation failed. A failed creation skips the block below and
                            // the method returns false.
                            if (returnValue && (isLoadFile || !FirstOpenAfterLoadedFile))
                            {
                                // Guards against adding the same node twice.
                                if (!NetworkDevices.Contains(newModuleNetworkNodeInfo))
                                {
                                    if (FrontDeviceIndexOfIntervalShape.HasValue)
                                    {
                                        // With a recorded interval-shape index, the node goes
                                        // directly after that device; for example, a recorded
                                        // index of 4 puts it at position 5. The list must then
                                        // hold at least 5 items, or Insert throws and the catch
                                        // returns false.
                                        NetworkDevices.Insert(FrontDeviceIndexOfIntervalShape.Value + 1, newModuleNetworkNodeInfo);

                                        // The recorded index is cleared only when
                                        // NeedToResetProperty is set; otherwise later nodes are
                                        // inserted at the same position.
                                        if (NeedToResetProperty)
                                        {
                                            FrontDeviceIndexOfIntervalShape = null;
                                            HasRecordIntervalShapeIndex = false;
                                        }
                                    }
                                    else
                                    {
                                        NetworkDevices.Add(newModuleNetworkNodeInfo);
                                    }
                                }

                                return true;
                            }

                            // Reached when creation failed, or when creation succeeded, the call
                            // is not a file load and FirstOpenAfterLoadedFile is true. That second
                            // combination already took the first branch, so it is only hit when
                            // the flags change between the two checks.
                            return false;
                        }
                    }
                    else
                    {
                        // The existing node keeps its place in the list; only its fields are
                        // refreshed.
                        returnValue = UpdateExistedModuleNetworkNodeInfo(existedModuleNetworkNodeInfo, newModule);
                    }
                }
                else
                {
                    returnValue = false;

                    if (string.IsNullOrEmpty(masterId))
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "masterId is null or empty");
                    }

                    if (newModule == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newModel is null");
                    }

                    if (NetworkDevices == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "NetworkDevices is null");
                    }
                }
            }
            catch (Exception ex)
            {
                returnValue = false;

                NWMessageLog.WriteErrorLogMessage(true, true, String.Empty, ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Sync delete right side of device
        /// </summary>
        /// <param name="masterId"></param>
        public void SyncDeleteRightSideSCMDevice(string masterId)
        {
            // A null or empty master ID does nothing.
            if (string.IsNullOrEmpty(masterId))
                return;

            // The IDs are gathered into a list first, because each removal below changes
            // NetworkDevices while the loop runs.
            List<string> deleteSCMAreaDeviceIds = NetworkDevices.Where(s => s.MasterIdOfModule == masterId).Select(s => s.DeviceId).ToList();

            if (deleteSCMAreaDeviceIds.Count > 0)
            {
                // One Remove event is shared by every call; CheckAndUpdateMainRackNIOModule reads
                // only its Action.
                NotifyCollectionChangedEventArgs e = new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, masterId);

                foreach (string deviceId in deleteSCMAreaDeviceIds)
                {
                    // The node is looked up again by ID, because earlier removals in this loop may
                    // have already removed it.
                    NetworkNodeInfo removeDeviceNetworkInfo = this.NetworkDevices.FirstOrDefault(s => s.DeviceId == deviceId);

                    IParametersUnit tmpParametersUnit;

                    // Only modules that have a parameter unit in the map are removed; other nodes
                    // with this master are left as they are.
                    if (removeDeviceNetworkInfo != null && this.SCMIControllerModuleBasMappedParametersUnit.TryGetValue(removeDeviceNetworkInfo.ControllerModule, out tmpParametersUnit) == true)
                    {
                        //Delete module right side of master module
                        this.CheckAndUpdateMainRackNIOModule(masterId, e, removeDeviceNetworkInfo.ControllerModule, tmpParametersUnit);
                    }
                }
            }
        }

        /// <summary>
        /// Initial new model to be sync added.
        /// </summary>
        private bool InitialNewModuleNetworkNodeInfo(IControllerModuleBase newModule, string masterId, IVirtualRack virtualRack, ref NetworkNodeInfo newModuleNetworkNodeInfo)
        {
            // Builds a node from the module only when DDF, NetworkInfoManager, its collection
            // dictionary and ModuleName are all present. Otherwise it logs just the first missing
            // item in that order and returns false, leaving the ref argument unchanged.
            bool returnValue = false;

            try
            {
                if (newModule != null && newModule.DDF != null && newModule.NetworkInfoManager != null && newModule.NetworkInfoManager.NetworkInfoCollectionDict != null && string.IsNullOrEmpty(newModule.ModuleName) == false)
                {
                    newModuleNetworkNodeInfo = new NetworkNodeInfo();
                    newModuleNetworkNodeInfo.DeviceId = newModule.ID.ToString();
                    newModuleNetworkNodeInfo.DeviceDescription = newModule.DDF;
                    newModuleNetworkNodeInfo.ProductClass = newModule.DDF.Product.ProductClass;
                    newModuleNetworkNodeInfo.DeviceType = newModule.DDF.Product.ProductClass.ToString();
                    // The node uses the module's own dictionary, so what the module holds is what
                    // the node reads.
                    newModuleNetworkNodeInfo.NetworkInfoCollectionDict = newModule.NetworkInfoManager.NetworkInfoCollectionDict;
                    newModuleNetworkNodeInfo.ProductType = newModule.ModuleName;
                    // For example, ModuleName "M" with Index 2 gives "M_2".
                    newModuleNetworkNodeInfo.DeviceName = newModule.ModuleName + UNDERSCORE.ToString() + newModule.Index.ToString();//module name + "_" + index
                    newModuleNetworkNodeInfo.MasterIdOfModule = masterId;
                    // Both casts need the concrete types. A different implementation throws, the
                    // catch returns false, and the ref argument has already been set to the
                    // half-filled node. A null virtual rack simply leaves VirtualRack null.
                    newModuleNetworkNodeInfo.ControllerModule = (ControllerModuleBase)newModule;
                    newModuleNetworkNodeInfo.IsModelRightLeftSideOfMainRack = true;
                    newModuleNetworkNodeInfo.VirtualRack = (VirtualRack)virtualRack;

                    returnValue = true;
                }
                else
                {
                    if (newModule == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newModule is null");
                    }
                    else if (newModule.DDF == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newModule.DDF is null");
                    }
                    else if (newModule.NetworkInfoManager == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newModule.NetworkInfoManager is null");
                    }
                    else if (newModule.NetworkInfoManager.NetworkInfoCollectionDict == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newModule.NetworkInfoManager.NetworkInfoCollectionDict is null");
                    }
                    else if (string.IsNullOrEmpty(newModule.ModuleName))
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newModule.ModuleName is null or empty");
                    }

                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                returnValue = false;

                NWMessageLog.WriteErrorLogMessage(true, true, String.Empty, ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Update exist model to be sync added.
        /// </summary>
        private bool UpdateExistedModuleNetworkNodeInfo(NetworkNodeInfo existedModuleNetworkNodeInfo, IControllerModuleBase newModule)
        {
            // Refreshes a node that is already in NetworkDevices. A node not in the list, or a
            // null module, gives false after logging each cause.
            bool returnValue = false;

            try
            {
                if (existedModuleNetworkNodeInfo != null && NetworkDevices.Contains(existedModuleNetworkNodeInfo) && newModule != null)
                {
                    // An existing module link is never replaced; only an empty one is filled.
                    if (existedModuleNetworkNodeInfo.ControllerModule == null)
                    {
                        existedModuleNetworkNodeInfo.ControllerModule = (ControllerModuleBase)newModule;
                    }

                    // The name becomes ModuleName alone, without the "_" + Index suffix that
                    // InitialNewModuleNetworkNodeInfo adds, and an empty name leaves the old one.
                    if (string.IsNullOrEmpty(newModule.ModuleName) == false)
                    {
                        //Update device display name
                        existedModuleNetworkNodeInfo.DeviceName = newModule.ModuleName;
                    }

                    returnValue = true;
                }
                else
                {
                    if (existedModuleNetworkNodeInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "existedModuleNetworkNodeInfo is null");
                    }

                    if (NetworkDevices == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "NetworkDevices is null");
                    }
                    else if (NetworkDevices.Contains(existedModuleNetworkNodeInfo) == false)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "NetworkDevices doesn't contain existedModuleNetworkNodeInfo");
                    }

                    if (newModule == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newModule is null");
                    }

                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                returnValue = false;

                NWMessageLog.WriteErrorLogMessage(true, true, String.Empty, ex);
            }

            return returnValue;
        }

        /// <summary>
        /// Only remove NIO module from network topology if controller module is SCM
        /// </summary>
        private bool RemoveModuleInNetworkTopology(IControllerModuleBase existedModule, IParametersUnit parameterSetting)
        {
            // Drops the module's map entry and handlers, then deletes its node by ID string. A
            // null module or parameterSetting ends in false: the first is logged directly, the
            // second throws and is caught.
            var returnValue = false;

            try
            {
                if (existedModule != null)
                {
                    if (this.SCMIControllerModuleBasMappedParametersUnit.ContainsKey(existedModule))
                    {
                        // The map entry is removed before the node is deleted, so it is gone even
                        // when the delete returns false.
                        this._nioModuleParametersUnitMap.Remove(existedModule);
                    }

                    if (existedModule.IsASSCMModule)
                    {
                        // Undoes the subscription made in InitialAddModuleInNetworkTopology, so
                        // the removed module no longer calls into this view model.
                        existedModule.Event_ChangeFunctionCard -= this.Module_Event_ChangeFunctionCard;

                        // The same property-changed handler is detached from the parameters at
                        // addresses 1 and 21. A new delegate with the same target and method still
                        // matches, so -= removes the one that was attached.
                        IParameterItem protocolParameter = parameterSetting.GetParameterByAddress(1);

                        if (protocolParameter != null)
                        {
                            protocolParameter.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.SCM_ParameterItem_ModbusProtocol_PropertyChanged);
                        }

                        IParameterItem sourceIP1Parameter = parameterSetting.GetParameterByAddress(21);

                        if (sourceIP1Parameter != null)
                        {
                            sourceIP1Parameter.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.SCM_ParameterItem_ModbusProtocol_PropertyChanged);
                        }
                    }
                    else if (existedModule.IsDVPEN02SLModule)
                    {
                        // DVPEN02SL modules detach their handler through
                        // UnSubscribeSCMParaByAddress at address 4610.
                        UnSubscribeSCMParaByAddress(parameterSetting, 4610);
                    }

                    // The result of the whole call is the result of this node deletion.
                    returnValue = this.SyncDeleteModuleInNetworkTopology(existedModule.ID.ToString());
                }
                else
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "newModule is null");

                    returnValue = false;
                }
            }
            catch (Exception ex)
            {
                returnValue = false;

                NWMessageLog.WriteErrorLogMessage(true, true, String.Empty, ex);
            }

            return returnValue;
        }

        #endregion
    }
}
