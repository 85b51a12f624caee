/*
 * Keeps the network topology's device list and diagram in step with hardware-configuration changes
 * to modules and their function cards. Deleting a module runs a fixed chain of steps: remove its
 * connection lines, then its function-card ports, then its CANopen data, then drop the node,
 * re-lay out the devices, sync the clipboard and dispose the node. A function-card change walks
 * the module's card slots. For each slot it either removes the card record, its connection and its
 * port when "None" is chosen, or adds or renames the card record and then adds its ports. Failures
 * are logged through NWMessageLog, and in the card-change path they also post a message to the
 * error list and end the walk.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Base;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Localization;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Commands;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Defines the <see cref="NetworkTopologyViewModel"/> class.
    /// </summary>
    public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo, IDisposable, ICommandRerouter, INotifyPropertyChanged
    {
        #region Implementation of delete operation

        /// <summary>
        /// to synchronize the delete of module which is a device in network topology.
        /// </summary>
        /// <param name="moduleId">specified module Id.</param>
        /// <returns>synchronize successfully or not.</returns>
        private bool SyncDeleteModuleInNetworkTopology(string moduleId)
        {
            // Starts false, so every path that does not reach the end of the full chain of steps
            // returns false.
            bool bResult = false;

            // Any exception from the steps below is caught, logged with the exception and turned
            // into a false result, so callers only ever see the bool.
            try
            {
                if (!string.IsNullOrEmpty(moduleId))
                {
                    // Devices are matched on DeviceId as a string; if several nodes share the id,
                    // only the first one is deleted.
                    NetworkNodeInfo existedDevice = NetworkDevices.FirstOrDefault(s => s.DeviceId == moduleId);

                    if (existedDevice != null)
                    {
                        // Each step needs the one before it to succeed: connection lines, then
                        // function-card ports, then CANopen data. If line removal fails, the
                        // device stays in NetworkDevices and the later steps never run.
                        bResult = DeleteNetworkNodeInfoConnectedLine(existedDevice);
                        if (bResult)
                        {
                            // DeleteNetworkNodeFunctionCardPort finds the diagram container whose
                            // Uid equals the DeviceId. It is therefore called while the node is
                            // still in NetworkDevices and before the layout is rebuilt.
                            bResult = DeleteNetworkNodeFunctionCardPort(existedDevice);

                            if (bResult)
                            {
                                // The CANopen cleanup's outcome is not checked and does not change
                                // bResult.
                                DeleteCANopenNetworkInfos(existedDevice);

                                // The node leaves NetworkDevices before ArrangeNetworkDevicesUI
                                // runs, so the re-layout only sees the remaining devices.
                                NetworkDevices.Remove(existedDevice);
                                ArrangeNetworkDevicesUI();

                                // The DeviceId is read here, before Dispose, to clear clipboard
                                // data tied to this device.
                                SyncDeleteDiagramClipboard(existedDevice.DeviceId);

                                // Dispose comes last, after every step that still reads from
                                // existedDevice.
                                existedDevice.Dispose();
                                bResult = true;
                            }
                            else
                            {
                                // Process Error message.
                                NWMessageLog.WriteErrorLogMessage(true, true, "DeleteNetworkNodeFunctionCardPort is failed", null);
                                bResult = false;
                            }
                        }
                        else
                        {
                            // Process Error message.
                            NWMessageLog.WriteErrorLogMessage(true, true, "DeleteNetworkNodeInfoConnectedLine is failed", null);
                            bResult = false;
                        }
                    }
                    else
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "existedDevice is null", null);
                        bResult = false;
                    }
                }
                else
                {
                    // Only reached for a null or empty moduleId. Each check logs its own message,
                    // and the result stays false.
                    if (string.IsNullOrEmpty(moduleId))
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "moduleId is null or empty", null);
                    }
                    if (NetworkDevices == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "NetworkDevices is null", null);
                    }

                    bResult = false;
                }
            }
            catch (Exception exp)
            {
                bResult = false;

                // The empty message string means the log entry carries only the caught exception.
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, exp);
            }

            return bResult;
        }

        #endregion Implementation of delete operation

        #region Methods For Expansion Module

        /// <summary>
        /// Update/modify device name of module (extension module,General module) which can be available in NetworkDevice list.
        /// </summary>
        /// <param name="controllerModuleBase">specified module which needs to be changed device name,it can't be null.</param>
        public new void UpdateDeviceNameOfExistedModule(PelreLin.DranoVel.Configuration.CommonModel.Hardware.IControllerModuleBase controllerModuleBase)
        {
            #region function implement

            // A null module throws instead of being logged and ignored, which differs from the
            // delete and card-change paths.
            if (controllerModuleBase == null)
            {
                throw new ArgumentNullException("controllerModuleBase");
            }

            // Matching is by reference to the module object, not by id. If no node holds this
            // module, nothing is renamed and no error is raised.
            NetworkNodeInfo network = NetworkDevices.FirstOrDefault(s => s.ControllerModule == controllerModuleBase);

            if (network != null)
            {
                // Right-side modules use the absolute value of Index. For example, ModuleName EXT
                // with Index -2 becomes EXT, then the UNDERSCORE separator, then 2. At any other
                // position the sign is kept, giving EXT, separator, -2.
                if (controllerModuleBase.SetupPosition == SetupPosition.Right)
                {
                    network.DeviceName = string.Format("{0}{1}{2}", controllerModuleBase.ModuleName, UNDERSCORE.ToString(), Math.Abs(controllerModuleBase.Index).ToString());
                }
                else
                {
                    network.DeviceName = string.Format("{0}{1}{2}", controllerModuleBase.ModuleName, UNDERSCORE.ToString(), controllerModuleBase.Index.ToString());
                }

                // The new name is also passed on together with the DeviceId, so the rename goes
                // through UpdateDeviceNameByUsers as well as being set on the node.
                UpdateDeviceNameByUsers(network.DeviceName, network.DeviceId);
            }

            #endregion function implement
        }

        #region Delete Network Node Function Card Port and Connection

        /// <summary>
        /// remove all network node ports of functioncards
        /// </summary>
        /// <param name="existedNetworkNodeInfo"></param>
        /// <returns></returns>
        private bool DeleteNetworkNodeFunctionCardPort(NetworkNodeInfo existedNetworkNodeInfo)
        {
            // Starts false and is set to true only after the card loop and the clearing of the
            // card list.
            bool bRemoveSuccess = false;

            #region function implement

            try
            {
                if (existedNetworkNodeInfo != null)
                {
                    //Get the relative module container at diagram.
                    DiagramContainer networkDevice = Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == existedNetworkNodeInfo.DeviceId);

                    // Ports are removed card by card on the CPU side. A null entry in the card
                    // list logs a message and ends the loop early.
                    foreach (NetworkFunctionCardInfo networkFunctionCardInfo in existedNetworkNodeInfo.NetworkFunctionCardInfoList)
                    {
                        if (networkFunctionCardInfo != null)
                        {
                            DeleteFunctionCardPortOfCPU(existedNetworkNodeInfo, networkDevice, networkFunctionCardInfo);
                        }
                        else
                        {
                            NWMessageLog.WriteErrorLogMessage(true, true, "item is null", null);
                            bRemoveSuccess = false;
                            break;
                        }
                    }

                    // The card records are cleared after their ports are handled, so the node
                    // holds no function cards afterwards.
                    existedNetworkNodeInfo.NetworkFunctionCardInfoList.Clear();
                    bRemoveSuccess = true;
                }
                else
                {
                    bRemoveSuccess = false;

                    if (existedNetworkNodeInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "existedNetworkNodeInfo is null", null);
                    }
                    else
                    {
                        bRemoveSuccess = true;
                    }
                }
            }
            catch (Exception exp)
            {
                bRemoveSuccess = false;

                // As elsewhere, the exception is logged with an empty message and turned into a
                // false result.
                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, exp);
            }

            return bRemoveSuccess;

            #endregion function implement
        }

        /// <summary>
        /// remove network node port of specified function card
        /// </summary>
        /// <param name="existedNetworkNodeInfo">the network node</param>
        /// <param name="specifiedNetworkFunctionCardInfo">the specified function card</param>
        /// <returns></returns>
        private bool DeleteNetworkNodeFunctionSpecifiedCardPort(NetworkNodeInfo existedNetworkNodeInfo, NetworkFunctionCardInfo specifiedNetworkFunctionCardInfo)
        {
            // Unlike DeleteNetworkNodeFunctionCardPort, this method touches one card only and
            // leaves NetworkFunctionCardInfoList unchanged. Callers remove the record themselves,
            // as the "None" branch does, or keep it, as the rename path does.
            bool bDeleteFunctionCardSuccess = false;

            try
            {
                // Both arguments are required. When either is null, each missing one is logged
                // separately and false is returned.
                if (existedNetworkNodeInfo != null && specifiedNetworkFunctionCardInfo != null)
                {
                    // The diagram container is looked up by Uid equal to the node's DeviceId, the
                    // same lookup the all-cards variant uses.
                    DiagramContainer networkDevice = Items.OfType<DiagramContainer>().FirstOrDefault(item => item.Uid == existedNetworkNodeInfo.DeviceId);

                    DeleteFunctionCardPortOfCPU(existedNetworkNodeInfo, networkDevice, specifiedNetworkFunctionCardInfo);
                    // Success is reported as soon as DeleteFunctionCardPortOfCPU returns without
                    // throwing, because its outcome is not checked here.
                    bDeleteFunctionCardSuccess = true;
                }
                else
                {
                    bDeleteFunctionCardSuccess = false;

                    if (existedNetworkNodeInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "existedNetworkNodeInfo is null", null);
                    }

                    if (specifiedNetworkFunctionCardInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "specifiedNetworkFunctionCardInfo is null", null);
                    }
                }
            }
            catch (Exception exp)
            {
                bDeleteFunctionCardSuccess = false;

                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, exp);
            }

            return bDeleteFunctionCardSuccess;
        }

        #endregion Delete Network Node Function Card Port and Connection

        #endregion Methods For Expansion Module

        /// <summary>
        /// Method for deal with function card changed event, it's supposed to be called when user select new function card in hardware config page
        /// </summary>
        /// <param name="controllerModule">the object which control change</param>
        /// <param name="isLoadFile">
        /// whether load file from DDF.
        /// if load from file, set  IsLoadFromFile of DDFTagInfo to true, else set IsLoadFromFile to false.
        /// it's called in  function card .
        /// </param>
        private void Module_Event_ChangeFunctionCard(PelreLin.DranoVel.Configuration.CommonModel.Hardware.IControllerModuleBase controllerModule, bool isLoadFile)
        {
            // Both the module and its FunctionCardManager are needed. Otherwise the cause is
            // logged and a generic sync-failure message is posted without a module name.
            if (controllerModule != null && controllerModule.FunctionCardManager != null)
            {
                // The node is found by comparing DeviceId with the module's ID as text, the same
                // key that SyncDeleteModuleInNetworkTopology uses for deletion.
                NetworkNodeInfo networkNodeInfo = NetworkDevices.FirstOrDefault(dev => dev.DeviceId == controllerModule.ID.ToString());

                if (networkNodeInfo != null)
                {
                    // A node without a module reference gets this one attached. The cast throws
                    // InvalidCastException if the interface is implemented by a type other than
                    // ControllerModuleBase, and this is not caught here.
                    if (networkNodeInfo.ControllerModule == null)
                    {
                        networkNodeInfo.ControllerModule = (ControllerModuleBase)controllerModule;
                    }

                    #region Function Card Editor

                    // To add or remove new port after extension card dialog close
                    // 1.Compare FunctionCardManager to find Port information,
                    // 2.Add new port information after comparing the result.
                    // 3.Function Card mmight be treated as the Extension Module, thus,
                    //  a) the network port location is according to the order of source and extension module including number of slot limitation.
                    //  b) Add the function card location is a little different, there only dispay port of the extenstion modules.
                    if (networkNodeInfo.ControllerModule.IsSupportExtenCard)
                    {
                        // SlotIndex is the ID of the card slot.
                        for (int slotIndex = 0; slotIndex < controllerModule.FunctionCardManager.CardSlotQuan; ++slotIndex)
                        {
                            // Reset to true for each slot. Any failure leaves the method before
                            // the next slot is examined.
                            bool hasAddOrRemovePortSuccess = true;

                            // Example: with CardSlotQuan 3, IsSyncPLCSingleCardCase true,
                            // UpdateCardIdx 1 and updateAllSlotInModel false, only slot 1 is
                            // processed and slots 0 and 2 are skipped. With
                            // IsSyncPLCSingleCardCase false, or updateAllSlotInModel true, all
                            // three slots are processed.
                            if (IsSyncPLCSingleCardCase == false || controllerModule.FunctionCardManager.UpdateCardIdx == slotIndex || updateAllSlotInModel)
                            {
                                // If Network tab is not SyncPLCSingleCardCase, execute original procedure. If SyncPLCSingleCardCase, just check slot which Index is SyncSlotIndex. and if set updateAllSlotInModel is true, just check all slot..
                                var newFunctionCardPortInfo = controllerModule.FunctionCardManager.GetFCInfoBySlot(slotIndex);
                                // A processed slot with no info, no selected item or an empty
                                // module name counts as a sync failure for the whole call, not as
                                // a skipped slot.
                                if (newFunctionCardPortInfo != null && newFunctionCardPortInfo.UserSelectItem != null && (string.IsNullOrEmpty(newFunctionCardPortInfo.UserSelectItem.ModuleName) == false))
                                {
                                    // Set by AddModuleNetworkNodeFunctionCard when the slot
                                    // already holds a card with the same name, and then passed on
                                    // to AddModuleNetworkNodeFunctionPorts.
                                    bool isExistedFunctionCardInfo = false;

                                    // If package's NetworkInfo is null, need to delete fc
                                    if (newFunctionCardPortInfo.UserSelectItem.ModuleName == "None")
                                    {
                                        // The "None" case looks up the card by the info's own
                                        // SlotIndex, not by the loop's slotIndex. If no card sits
                                        // there, nothing is removed and the slot still counts as a
                                        // success.
                                        NetworkFunctionCardInfo currentFunctionCardInfo = networkNodeInfo.NetworkFunctionCardInfoList.FirstOrDefault(info => info.SlotId == newFunctionCardPortInfo.SlotIndex);
                                        if (currentFunctionCardInfo != null)
                                        {
                                            // The record leaves the list before its connection and
                                            // port are deleted. It stays reachable through
                                            // currentFunctionCardInfo, whose PortId locates the
                                            // connection.
                                            networkNodeInfo.NetworkFunctionCardInfoList.Remove(currentFunctionCardInfo);

                                            // networkPort is null when no connection uses the
                                            // card's PortId, and it is passed on as it is.
                                            IConnectionInfo networkPort =
                                                networkNodeInfo.ConnectionStatus.Connections.FirstOrDefault(connInfo => (connInfo.PortID == currentFunctionCardInfo.PortId));

                                            // The connection line goes first and the port second.
                                            // If the line deletion fails, a removal-failure
                                            // message naming the module is posted and the
                                            // remaining slots are not processed.
                                            hasAddOrRemovePortSuccess &= DeleteNetworkNodeInfoSpecifiedConnectedLine(networkNodeInfo, networkPort);
                                            if (hasAddOrRemovePortSuccess)
                                            {
                                                hasAddOrRemovePortSuccess &= DeleteNetworkNodeFunctionSpecifiedCardPort(networkNodeInfo, currentFunctionCardInfo);
                                            }
                                            else
                                            {
                                                NWMessageLog.WriteErrorLogMessage(true, true, "implement DeleteNetworkNodeInfoConnectedLine failed", null);

                                                ShowMessageInErrorListLayout("BOP_FUNCTIONCARD_REMOVE_FAILED", controllerModule.ModuleName);
                                                return;
                                            }
                                        }
                                    }
                                    else if (CanCreateFunctionCardAndPort(networkNodeInfo, newFunctionCardPortInfo, slotIndex))
                                    {
                                        // CanCreateFunctionCardAndPort gates this branch. When it
                                        // returns false, the slot is left unchanged but still
                                        // reaches the table refresh below as a success.
                                        hasAddOrRemovePortSuccess &= AddModuleNetworkNodeFunctionCard(networkNodeInfo, newFunctionCardPortInfo, slotIndex, ref isExistedFunctionCardInfo);
                                        if (hasAddOrRemovePortSuccess)
                                        {
                                            // Ports are added only after the card record is in
                                            // place. This uses the isExistedFunctionCardInfo set
                                            // by the previous call and the caller's isLoadFile.
                                            hasAddOrRemovePortSuccess &= AddModuleNetworkNodeFunctionPorts(networkNodeInfo, isExistedFunctionCardInfo, slotIndex, newFunctionCardPortInfo, isLoadFile);
                                        }
                                        else if (hasAddOrRemovePortSuccess == false)
                                        {
                                            // When the card record could not be added or renamed,
                                            // the slot's ports and connection lines are removed
                                            // through RemoveModuleNetworkNodePortsAndConnectLine.
                                            // An initialization-failure message is then posted and
                                            // the remaining slots are skipped.
                                            hasAddOrRemovePortSuccess &= RemoveModuleNetworkNodePortsAndConnectLine(networkNodeInfo, slotIndex);
                                            NWMessageLog.WriteErrorLogMessage(true, true, "implement AddModuleNetworkNodeFunctionCard failed", null);

                                            ShowMessageInErrorListLayout("BOP_FUNCTIONCARD_INITIAL_FAILED", controllerModule.ModuleName);
                                            return;
                                        }
                                    }

                                    // Reached after a successful removal, a successful add, or a
                                    // slot the gate left unchanged. The device table row is
                                    // refreshed once for each such slot.
                                    if (hasAddOrRemovePortSuccess)
                                    {
                                        // Need to update the relative information in NetworkDevice list to keep sync with slave module update operation and when to open module summary dialog.
                                        UpdateNetworkDeviceTableRowDatas(networkNodeInfo, null);
                                    }
                                    else
                                    {
                                        // Reached when adding ports fails or the single-port
                                        // deletion in the "None" branch fails. The walk over the
                                        // remaining slots ends here.
                                        ShowMessageInErrorListLayout("BOP_FUNCTIONCARD_SYSCHRONIZE_FAILED", controllerModule.ModuleName);

                                        return;
                                    }
                                }
                                else
                                {
                                    // The checks go from the outermost missing piece inward, so
                                    // only the first missing one is logged.
                                    if (newFunctionCardPortInfo == null)
                                    {
                                        NWMessageLog.WriteErrorLogMessage(true, true, "funcCardPortInfo is null", null);
                                    }
                                    else if (newFunctionCardPortInfo.UserSelectItem == null)
                                    {
                                        NWMessageLog.WriteErrorLogMessage(true, true, "funcCardPortInfo.UserSelectItem is null", null);
                                    }
                                    else
                                    {
                                        NWMessageLog.WriteErrorLogMessage(true, true, "funcCardPortInfo.UserSelectItem.ModuleName is null or empty", null);
                                    }

                                    ShowMessageInErrorListLayout("BOP_FUNCTIONCARD_SYSCHRONIZE_FAILED", controllerModule.ModuleName);
                                    return;
                                }
                            }
                        }
                    }

                    #endregion Function Card Editor
                }
                else
                {
                    // No node matches the module's ID, so the failure message names the module.
                    NWMessageLog.WriteErrorLogMessage(true, true, "devModel is null", null);

                    ShowMessageInErrorListLayout("BOP_FUNCTIONCARD_SYSCHRONIZE_FAILED", controllerModule.ModuleName);
                    return;
                }
            }
            else
            {
                if (controllerModule == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "controllerModule is null", null);
                }
                else if (controllerModule.FunctionCardManager == null)
                {
                    NWMessageLog.WriteErrorLogMessage(true, true, "controllerModule.FunctionCardManager is null", null);
                }

                // No module name is passed because the module itself may be null here.
                ShowMessageInErrorListLayout("BOP_FUNCTIONCARD_SYSCHRONIZE_FAILED", null);
            }
        }

        /// <summary>
        /// Method for deal with function card changed event, it's supposed to be called when user select new function card in hardware config page.
        /// </summary>
        /// <param name="controllerModule">the object which control change.</param>
        private void Module_Event_ChangeFunctionCard(PelreLin.DranoVel.Configuration.CommonModel.Hardware.IControllerModuleBase controllerModule)
        {
        	// Forwards with isLoadFile false.
        	Module_Event_ChangeFunctionCard(controllerModule, false);
        }

        #region Hardware Configuration

        /// <summary>
        /// Add or edit NetworkFunctionCard for the module which owns function card.
        /// </summary>
        /// <param name="networkNodeInfo">the network info of the module.</param>
        /// <param name="newFunctionCardPortInfo">the function card.</param>
        /// <param name="slotIndex">the slot index.</param>
        /// <param name="hasExistedFcInfo">whether is edit operation.</param>
        /// <returns>if add/edit NetworkFunctionCard success. </returns>
        private bool AddModuleNetworkNodeFunctionCard(NetworkNodeInfo networkNodeInfo, FuncCardPortInfo newFunctionCardPortInfo, int slotIndex, ref bool hasExistedFcInfo)
        {
            bool bResult = false;

            #region function implement

            try
            {
                // All of these must be present for the add-or-rename logic to run. The fallbacks
                // below log the missing piece, and one case reports success.
                if (networkNodeInfo != null && networkNodeInfo.ControllerModule != null && newFunctionCardPortInfo != null && newFunctionCardPortInfo.UserSelectItem != null && newFunctionCardPortInfo.UserSelectItem.NetworkInfoManager != null && !string.IsNullOrEmpty(newFunctionCardPortInfo.UserSelectItem.ModuleName))
                {
                    // Reset at the start of the main path, so only the unchanged-name case sets it
                    // to true.
                    hasExistedFcInfo = false;
                    // Slots are matched on SlotId with null entries skipped, and only the first
                    // matching record is used.
                    NetworkFunctionCardInfo currentFunctionCardInfo = networkNodeInfo.NetworkFunctionCardInfoList.FirstOrDefault(s => (s != null) && s.SlotId == slotIndex);

                    if (currentFunctionCardInfo == null)
                    {
                        // Empty slot: a new record is created with the slot id, card name and DDF,
                        // and the method returns true with hasExistedFcInfo still false.
                        NetworkFunctionCardInfo fcinfo = new NetworkFunctionCardInfo();
                        fcinfo.SlotId = slotIndex;
                        fcinfo.FunctionCardName = newFunctionCardPortInfo.UserSelectItem.ModuleName;
                        networkNodeInfo.NetworkFunctionCardInfoList.Add(fcinfo);
                        fcinfo.Ddf = newFunctionCardPortInfo.UserSelectItem.DDF;

                        bResult = true;
                    }
                    else
                    {
                        // The DDF of the existing record is refreshed before the names are
                        // compared, so it changes even when the method later returns false.
                        currentFunctionCardInfo.Ddf = newFunctionCardPortInfo.UserSelectItem.DDF;
                        if (newFunctionCardPortInfo.UserSelectItem.ModuleName != currentFunctionCardInfo.FunctionCardName)
                        {
                            // A different card replaces the current one only if its
                            // NetworkInfoManager has at least one entry in
                            // NetworkInfoCollectionDict. With zero entries, false is returned and
                            // the old name stays.
                            if (newFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.Count > 0)
                            {
                                currentFunctionCardInfo.FunctionCardName = newFunctionCardPortInfo.UserSelectItem.ModuleName;
                            }
                            else
                            {
                                return false;
                            }

                            // When the node has connections, the one on the old card's PortId is
                            // deleted first. FirstOrDefault yields null if no connection uses that
                            // port.
                            if (networkNodeInfo.ConnectionStatus.Connections.Count > 0)
                            {
                                // Need to delete function card in network node infos.
                                IConnectionInfo specifedNetworkNodeInfo =
                                networkNodeInfo.ConnectionStatus.Connections.FirstOrDefault(s => s.PortID == currentFunctionCardInfo.PortId);
                                bResult = DeleteNetworkNodeInfoSpecifiedConnectedLine(networkNodeInfo, specifedNetworkNodeInfo);
                            }
                            else
                            {
                                bResult = true;
                            }

                            // After the line is gone, the old card's port is removed. The record
                            // stays in the list under the new name, and hasExistedFcInfo remains
                            // false for the caller.
                            if (bResult)
                            {
                                // Delete UI port of function card.
                                bResult = DeleteNetworkNodeFunctionSpecifiedCardPort(networkNodeInfo, currentFunctionCardInfo);
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Same card name in the slot: only the DDF was updated, and
                            // hasExistedFcInfo is set so the caller knows the record already
                            // existed.
                            hasExistedFcInfo = true;
                            bResult = true;
                        }
                    }
                }
                else
                {
                    bResult = false;

                    if (networkNodeInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo is null", null);
                    }
                    else if (networkNodeInfo.ControllerModule == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo.ControllerModule is null", null);
                    }
                    // This chain of checks runs separately from the node checks above, so its
                    // outcome decides the final result even when the node is missing.
                    if (newFunctionCardPortInfo == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newFunctionCardPortInfo is null", null);
                    }
                    else if (newFunctionCardPortInfo.UserSelectItem == null)
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newFunctionCardPortInfo.UserSelectItem is null", null);
                    }
                    else if (newFunctionCardPortInfo.UserSelectItem.NetworkInfoManager == null)
                    {
                        // A null NetworkInfoManager sets the result to true without adding a card
                        // or writing a log entry, whatever the state of the node.
                        bResult = true;
                    }
                    else if (string.IsNullOrEmpty(newFunctionCardPortInfo.UserSelectItem.ModuleName))
                    {
                        NWMessageLog.WriteErrorLogMessage(true, true, "newFunctionCardPortInfo.UserSelectItem.ModuleName is null or empty", null);
                    }
                }
            }
            catch (Exception exp)
            {
                // Any exception thrown along the way is logged with the exception and gives false.
                bResult = false;

                NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, exp);
            }

            return bResult;

            #endregion function implement
        }

        #endregion Hardware Configuration
    }
}
