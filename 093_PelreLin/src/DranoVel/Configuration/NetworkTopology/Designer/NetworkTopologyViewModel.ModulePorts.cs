/*
 * Attaches and detaches the network ports that a function card in a controller module slot adds to
 * a network node on the topology diagram. AddModuleNetworkNodeFunctionPorts resets the card's
 * network info and registers its first collection in the node's dictionary under a port id. It
 * then refreshes the ports in the node's diagram container and calls InitialPortForCANopen or
 * InitialPortForModbus, depending on the fieldbus type of that collection's first entry. Those
 * methods subscribe SCM parameters by address and copy the station id and sub-info into the port's
 * NetworkInfo. RemoveModuleNetworkNodePortsAndConnectLine reverses this for a slot. Failures are
 * written to NWMessageLog and reported as false rather than thrown, and the methods read the
 * shared FirstOpenAfterLoadedFile and changeDeviceModelProcess flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DevExpress.Xpf.Diagram;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PlcNwRelatedParasAddress = PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData.PlcNwRelatedParasAddress;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
	public partial class NetworkTopologyViewModel : Base.NetworkTopologyViewModel, INetworkFileInfo
	{
		/// <summary>
		/// Returns true when there is nothing to initialise or initialisation succeeded. Returns
		/// false when a required object is missing, the SCM parameter unit is not found, a fieldbus
		/// init fails, or an exception is thrown.
		/// </summary>
		private bool AddModuleNetworkNodeFunctionPorts(NetworkNodeInfo networkNodeInfo, bool hasExistedFcInfo, int slotIndex, FuncCardPortInfo specifiedFunctionCardPortInfo, bool isLoadFile)
		{
			bool initFlag = false;

			try
			{
				// The whole body is skipped, with true returned from the final else, only when the
				// card already has info and FirstOpenAfterLoadedFile is set.
				if (!hasExistedFcInfo || !FirstOpenAfterLoadedFile)
				{
					if (networkNodeInfo != null && networkNodeInfo.ControllerModule != null && networkNodeInfo.NetworkInfoCollectionDict != null && specifiedFunctionCardPortInfo != null && specifiedFunctionCardPortInfo.UserSelectItem != null && specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager != null && specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict != null && specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.Count > 0)
					{
						// The reset runs before the first collection is read, so whatever the
						// card's manager holds after the reset is what gets registered on the
						// node.
						specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.ResetNetworkInfoToDefault();

						// Only the first pair in the card's dictionary enumeration is used. The
						// Count > 0 check above guarantees a real pair rather than the default
						// one.
						System.Collections.Generic.KeyValuePair<int, NetworkInfoCollection> firstNetworkInfoPair = specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.FirstOrDefault();

						if (firstNetworkInfoPair.Value != null)
						{
							// If the node already holds this collection, by the dictionary's
							// default equality for the value type, the method returns true without
							// renaming or re-registering it.
							if (!networkNodeInfo.NetworkInfoCollectionDict.ContainsValue(firstNetworkInfoPair.Value))
							{
								foreach (var item in firstNetworkInfoPair.Value)
								{
									// Every NetworkInfo in the collection is named after the
									// card's ExtensionNo before it joins the node.
									item.Name = specifiedFunctionCardPortInfo.UserSelectItem.ExtensionNo;
								}

								// The card record for slotIndex is dereferenced below without a
								// null check, so the caller must have added it to
								// NetworkFunctionCardInfoList first.
								NetworkFunctionCardInfo curNwFcInfo = networkNodeInfo.NetworkFunctionCardInfoList.FirstOrDefault(s => s != null && s.SlotId.Equals(slotIndex));

								int portId = 0;
								if (!networkNodeInfo.NetworkInfoCollectionDict.ContainsValue(firstNetworkInfoPair.Value))
								{
									// A new card gets a port id from NetworkDataAPI for its slot.
									// That id is saved on the card record and becomes the
									// collection's key in the node. An existing card reuses its
									// saved PortId and is not added to the dictionary here.
									if (!hasExistedFcInfo)
									{
										portId = NetworkDataAPI.GetSCMFunctionCardNonRepeatingPortId(slotIndex);
										curNwFcInfo.PortId = portId;
										networkNodeInfo.NetworkInfoCollectionDict.Add(portId, firstNetworkInfoPair.Value);
									}
									else
									{
										portId = curNwFcInfo.PortId;
									}
								}
								else
								{
									portId = networkNodeInfo.NetworkInfoCollectionDict.FirstOrDefault(s => s.Value == firstNetworkInfoPair.Value).Key;
								}

								// The node's container is the DiagramContainer whose Uid equals
								// DeviceId. If there is none, the port update is skipped and null
								// goes to the fieldbus init, which then skips its shape lookup.
								DiagramContainer targetContainer = Items.OfType<DiagramContainer>().FirstOrDefault(s => s != null && s.Uid == networkNodeInfo.DeviceId);
								if (targetContainer != null)
								{
									// If no pair has key portId, FirstOrDefault hands over a
									// default pair, with key 0 and a null value.
									UpdatePortsInCPUContainers(networkNodeInfo, targetContainer, networkNodeInfo.NetworkInfoCollectionDict.FirstOrDefault(pair => pair.Key == portId), true);
								}

								// When no SCM parameter unit exists, the method logs and returns
								// false, but the port already added to the dictionary stays there.
								IParametersUnit parameterSetting = GetSCMParameterUnit(networkNodeInfo);
								if (parameterSetting != null)
								{
									// The fieldbus type comes from the collection's first
									// NetworkInfo. An empty collection, or a type other than
									// CANopen or Modbus, returns true after the port is
									// registered, with no parameter initialisation.
									NetworkInfo refrNetworkInfo = firstNetworkInfoPair.Value.FirstOrDefault();
									if (refrNetworkInfo == null)
									 	return true;

									if(refrNetworkInfo.FieldbusType == FieldbusType.CANopen)
									{
										initFlag = InitialPortForCANopen(networkNodeInfo, parameterSetting, portId, targetContainer, isLoadFile);
									}
									else if(refrNetworkInfo.FieldbusType == FieldbusType.Modbus)
									{
										initFlag = InitialPortForModbus(networkNodeInfo, parameterSetting, portId, slotIndex, targetContainer);
									}
									else
										return true;
								}
								else
								{
									NWMessageLog.WriteErrorLogMessage(true, true, "NetworkModelMappedIControllerModuleBaseDic key doesn't exist");
									return false;
								}
							}
							else
							{
								return true;
							}
						}
						else
						{
							NWMessageLog.WriteErrorLogMessage(true, true, "item.Value is null");
							return false;
						}
					}
					else
					{
						// Logs the first missing object on the node side and, separately, on the
						// card side. A card whose dictionary is empty but not null is the one case
						// treated as success.
						initFlag = false;

						if (networkNodeInfo == null)
							NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo is null");
						else if (networkNodeInfo.ControllerModule == null)
							NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo.ControllerModule is null");
						else if (networkNodeInfo.NetworkInfoCollectionDict == null)
							NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo.NetworkInfoCollectionDict is null");

						if (specifiedFunctionCardPortInfo == null)
							NWMessageLog.WriteErrorLogMessage(true, true, "specifiedFunctionCardPortInfo is null");
						else if (specifiedFunctionCardPortInfo.UserSelectItem == null)
							NWMessageLog.WriteErrorLogMessage(true, true, "specifiedFunctionCardPortInfo.UserSelectItem is null");
						else if (specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager == null)
							NWMessageLog.WriteErrorLogMessage(true, true, "specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager is null");
						else if (specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict == null)
							NWMessageLog.WriteErrorLogMessage(true, true, "specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict is null");
						else if (specifiedFunctionCardPortInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.Count <= 0)
							initFlag = true;
					}
				}
				else
				{
					initFlag = true;
				}
			}
			catch (Exception ex)
			{
				initFlag = false;
				// Changes made before the exception, such as the dictionary entry or PortId, are
				// not rolled back.
				NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
			}

			return initFlag;
		}

		/// <summary>
		/// Returns true when the node is null or has no card in slotIndex, because there is nothing
		/// to remove. Otherwise it returns the combined result of deleting the line and then the
		/// port.
		/// </summary>
		private bool RemoveModuleNetworkNodePortsAndConnectLine(NetworkNodeInfo devModel, int slotIndex)
		{
			bool isSuccess = true;

			if (devModel == null)
				return isSuccess;

			NetworkFunctionCardInfo curNwFcInfo = devModel.NetworkFunctionCardInfoList.Find(info => info.SlotId == slotIndex);
			if (curNwFcInfo == null)
				return isSuccess;

			// The card record is removed first and is not restored if a later deletion fails.
			devModel.NetworkFunctionCardInfoList.Remove(curNwFcInfo);

			// Finds the connection on the card's port. It is null when the port is unconnected and
			// is passed on as is.
			IConnectionInfo noHaveConnInfo = devModel.ConnectionStatus.Connections.Find(connInfo => connInfo.PortID.Equals(curNwFcInfo.PortId));

			// Delete connect line info
			isSuccess &= DeleteNetworkNodeInfoSpecifiedConnectedLine(devModel, noHaveConnInfo);

			// The port is deleted only after its line was deleted successfully, so a failed line
			// deletion leaves the port in place.
			if (isSuccess)
			{
				// Delete port
				isSuccess &= DeleteNetworkNodeFunctionSpecifiedCardPort(devModel, curNwFcInfo);
			}

			return isSuccess;
		}

		/// <summary>
		/// Fills the CANopen NetworkInfo on portId from the SCM parameters and wires
		/// property-changed handlers on the device's CAN table view model. It returns true without
		/// doing anything when the module is not IsASSCMModule with IsModelRightLeftSideOfMainRack.
		/// </summary>
		private bool InitialPortForCANopen(NetworkNodeInfo networkNodeInfo, IParametersUnit parameterSetting, int portId, DiagramContainer containerOfCurNetworkNodeInfo, bool isLoadFile)
		{
			bool initFlag = false;

			try
			{
				if (networkNodeInfo != null && parameterSetting != null && networkNodeInfo.NetworkInfoCollectionDict != null && networkNodeInfo.ControllerModule != null)
				{
					// Uses the first CANopen NetworkInfo NetworkDataAPI returns for this port.
					// With none, the method logs and returns false.
					NetworkInfo networkInfo = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, portId, FieldbusType.CANopen).FirstOrDefault();
					if (networkInfo != null)
					{
						bool isNonDuplicateStationIdObtained = false;

						// On the first open after loading a file, a non-duplicate station id is
						// checked for the port, and the flag tells InitialNetworkNodeStationId
						// that this was done.
						if (FirstOpenAfterLoadedFile)
						{
							CheckAndGetNonDuplicateStationId(networkNodeInfo, FieldbusType.CANopen, portId);

							isNonDuplicateStationIdObtained = true;
						}

						IParameterItem parameterItem = null;

						if (networkNodeInfo.ControllerModule.IsASSCMModule && networkNodeInfo.IsModelRightLeftSideOfMainRack)
						{
							// Each parameter is subscribed for this device and port before it is
							// read by the same address.
							SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.CAN_STATION_ID, networkNodeInfo.DeviceId, portId);

							parameterItem = parameterSetting.GetParameterByAddress((int)PlcNwRelatedParasAddress.CAN_STATION_ID);

							DiagramShape diagramShape = null;
							// The shape is matched by substring: its Uid must contain DeviceId,
							// SLASH and portId joined, and the first such shape is taken. It stays
							// null when no container was passed.
							if (containerOfCurNetworkNodeInfo != null)
								diagramShape = containerOfCurNetworkNodeInfo.Items.OfType<DiagramShape>().FirstOrDefault(shape => shape.Uid.Contains(string.Format("{0}{1}{2}", networkNodeInfo.DeviceId, SLASH, portId)));

							initFlag = InitialNetworkNodeStationId(networkInfo, isNonDuplicateStationIdObtained, parameterItem, diagramShape);
							if (!initFlag)
							{
								NWMessageLog.WriteErrorLogMessage(true, true, "InitialModbusStationId failed");
								return false;
							}

							// StationSubInfo takes the buffered text of the CAN_NO_SAME_STATION_ID
							// parameter. A null item fails the whole init.
							SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.CAN_NO_SAME_STATION_ID, networkNodeInfo.DeviceId, portId);
							parameterItem = parameterSetting.GetParameterByAddress((int)PlcNwRelatedParasAddress.CAN_NO_SAME_STATION_ID);

							if (parameterItem != null)
								networkInfo.StationSubInfo = parameterItem.BufferValueText;
							else
							{
								NWMessageLog.WriteErrorLogMessage(true, true, "parameterItem is null");
								return false;
							}

							initFlag = true;
						}
						else
						{
							return true;
						}

						// Runs only on the SCM path after both parameters were applied, passing
						// FirstOpenAfterLoadedFile on, and then refreshes the CANopen rows of the
						// device table.
						InitCANopenNetworkInfos(networkNodeInfo, FirstOpenAfterLoadedFile);

						UpdateNetworkDeviceTableRowDatas(networkNodeInfo, FieldbusType.CANopen, null);

						DeviceMultiTableView deviceMultiTableView = null;

						// The device's table view is looked up by DeviceId in
						// NetworkTableViewModel's dictionary.
						if (NetworkTableViewModel != null && NetworkTableViewModel.DeviceMultiTableViewDict != null && NetworkTableViewModel.DeviceMultiTableViewDict.TryGetValue(networkNodeInfo.DeviceId, out deviceMultiTableView))
						{
							DeviceMultiTableViewModel deviceMultiTableVM = deviceMultiTableView.DataContext as DeviceMultiTableViewModel;
							if (deviceMultiTableVM != null && deviceMultiTableVM.CANMultiTableVM != null)
							{
								if (deviceMultiTableVM.CANMultiTableVM.MasterPropertyVM != null)
								{
									// Removing the handler before adding it keeps one subscription
									// across repeated calls, because C# treats removing a handler
									// that is not attached as a no-op. The slave handler is wired
									// only when there is no master view model.
									deviceMultiTableVM.CANMultiTableVM.MasterPropertyVM.PropertyChanged -= MasterPropertyVM_PropertyChanged;
									deviceMultiTableVM.CANMultiTableVM.MasterPropertyVM.PropertyChanged += MasterPropertyVM_PropertyChanged;
								}
								else if (deviceMultiTableVM.CANMultiTableVM.SlavePropertyVM != null)
								{
									deviceMultiTableVM.CANMultiTableVM.SlavePropertyVM.PropertyChanged -= SlavePropertyVM_PropertyChanged;
									deviceMultiTableVM.CANMultiTableVM.SlavePropertyVM.PropertyChanged += SlavePropertyVM_PropertyChanged;
								}
							}
							else
							{
								// A table view without a CAN view model counts as failure even
								// though the parameters were already written.
								initFlag = false;

								if (deviceMultiTableVM == null)
									NWMessageLog.WriteErrorLogMessage(true, true, "deviceMultiTableVM is null");
								else if (deviceMultiTableVM.CANMultiTableVM == null)
									NWMessageLog.WriteErrorLogMessage(true, true, "deviceMultiTableVM.CANMultiTableVM is null");
							}
						}
						else if (!isLoadFile)
						{
							// With no table view, a normal add fails and logs the first missing
							// link. During a file load, a missing view is accepted and the method
							// returns true.
							initFlag = false;

							if (this.NetworkTableViewModel == null)
								NWMessageLog.WriteErrorLogMessage(true, true, "NetworkTableViewModel is null");
							else if (this.NetworkTableViewModel.DeviceMultiTableViewDict == null)
								NWMessageLog.WriteErrorLogMessage(true, true, "NetworkTableViewModel.DeviceMultiTableViewDict is null");
							else if (!this.NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(networkNodeInfo.DeviceId))
								NWMessageLog.WriteErrorLogMessage(true, true, "!NetworkTableViewModel.DeviceMultiTableViewDict.ContainsKey(networkNodeInfo.DeviceId)");
							else if (this.NetworkTableViewModel.DeviceMultiTableViewDict[networkNodeInfo.DeviceId] == null)
								NWMessageLog.WriteErrorLogMessage(true, true, "NetworkTableViewModel.DeviceMultiTableViewDict[networkNodeInfo.DeviceId] as DeviceMultiTableView) is null");
						}
						else
							initFlag = true;
					}
					else
					{
						initFlag = false;
						NWMessageLog.WriteErrorLogMessage(true, true, "networkInfo is null");
					}
				}
				else
				{
					// Logs the first missing node-side object, then separately a missing
					// parameterSetting.
					if (networkNodeInfo == null)
						NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo is null");
					else if (networkNodeInfo.NetworkInfoCollectionDict == null)
						NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo.NetworkInfoCollectionDict is null");
					else if (networkNodeInfo.ControllerModule == null)
						NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo.ControllerModule is null");
					else if (!networkNodeInfo.NetworkInfoCollectionDict.ContainsKey(portId))
						NWMessageLog.WriteErrorLogMessage(true, true, "!networkNodeInfo.NetworkInfoCollectionDict.ContainsKey(portId)");

					if (parameterSetting == null)
						NWMessageLog.WriteErrorLogMessage(true, true, "parameterSetting is null");

					initFlag = false;
				}
			}
			catch(Exception ex)
			{
				initFlag = false;
				NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
			}

			return initFlag;
		}

		/// <summary>
		/// Fills the Modbus NetworkInfo on portId from SCM parameters chosen by slotId. Slot 0 uses
		/// the MODBUS_S_ addresses and slot 1 the MODBUS_RJ45_ addresses. Any other slot skips
		/// parameter work and returns true.
		/// </summary>
		private bool InitialPortForModbus(NetworkNodeInfo networkNodeInfo, IParametersUnit parameterSetting, int portId, int slotId, DiagramContainer containerOfCurNetworkNodeInfo)
		{
			bool initFlag = false;

			try
			{
				if (networkNodeInfo != null && parameterSetting != null && networkNodeInfo.NetworkInfoCollectionDict != null && networkNodeInfo.ControllerModule != null)
				{
					NetworkInfo networkInfo = NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, portId, FieldbusType.Modbus).FirstOrDefault();
					if (networkInfo != null)
					{
						bool isNonDuplicateStationIdObtained = false;

						// The non-duplicate station id check is also skipped while
						// changeDeviceModelProcess is set, not only outside the first open after
						// load.
						if (FirstOpenAfterLoadedFile && !changeDeviceModelProcess)
						{
							CheckAndGetNonDuplicateStationId(networkNodeInfo, FieldbusType.Modbus, portId);

							isNonDuplicateStationIdObtained = true;
						}

						IParameterItem parameterItem = null;

						if (slotId == 0)
						{
							if (networkNodeInfo.ControllerModule.IsASSCMModule && networkNodeInfo.IsModelRightLeftSideOfMainRack)
							{
								// Same order as CANopen: subscribe, read, find the port's shape by
								// substring Uid, then set the station id.
								SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.MODBUS_S_STATION_ID, networkNodeInfo.DeviceId, portId);
								parameterItem = parameterSetting.GetParameterByAddress((int)PlcNwRelatedParasAddress.MODBUS_S_STATION_ID);

								DiagramShape diagramShape = null;
								if (containerOfCurNetworkNodeInfo != null)
									diagramShape = containerOfCurNetworkNodeInfo.Items.OfType<DiagramShape>().FirstOrDefault(shape => shape.Uid.Contains(string.Format("{0}{1}{2}", networkNodeInfo.DeviceId, SLASH, portId)));

								initFlag = InitialNetworkNodeStationId(networkInfo, isNonDuplicateStationIdObtained, parameterItem, diagramShape);
								if (!initFlag)
								{
									NWMessageLog.WriteErrorLogMessage(true, true, "InitialModbusStationId failed");
									return false;
								}

								// Baud rate is subscribed along with parity and stop bits, but
								// only the parity and stop-bit items are passed to
								// InitialModbusStationSubInfo.
								SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.MODBUS_BAUD_RATE, networkNodeInfo.DeviceId, portId);
								SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.MODBUS_PRITY, networkNodeInfo.DeviceId, portId);
								SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.MODBUS_STOP_BITS, networkNodeInfo.DeviceId, portId);

								initFlag = InitialModbusStationSubInfo(networkInfo, parameterSetting.GetParameterByAddress((int)PlcNwRelatedParasAddress.MODBUS_PRITY), parameterSetting.GetParameterByAddress((int)PlcNwRelatedParasAddress.MODBUS_STOP_BITS));
								if (!initFlag)
								{
									NWMessageLog.WriteErrorLogMessage(true, true, "InitialModbusStationSubInfo failed");
									return false;
								}
							}
							else
							{
								// A slot 0 module that is not IsASSCMModule with
								// IsModelRightLeftSideOfMainRack returns true without touching
								// parameters.
								return true;
							}
						}
						else if (slotId == 1)
						{
							if (networkNodeInfo.ControllerModule.IsASSCMModule && networkNodeInfo.IsModelRightLeftSideOfMainRack)
							{
								// Slot 1 repeats the slot 0 sequence with the RJ45 addresses; a
								// failed station id or sub-info step returns false at once.
								SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.MODBUS_RJ45_STATION_ID, networkNodeInfo.DeviceId, portId);
								parameterItem = parameterSetting.GetParameterByAddress((int)PlcNwRelatedParasAddress.MODBUS_RJ45_STATION_ID);

								DiagramShape diagramShape = null;
								if (containerOfCurNetworkNodeInfo != null)
									diagramShape = containerOfCurNetworkNodeInfo.Items.OfType<DiagramShape>().FirstOrDefault(shape => shape.Uid.Contains(string.Format("{0}{1}{2}", networkNodeInfo.DeviceId, SLASH, portId)));

								initFlag = InitialNetworkNodeStationId(networkInfo, isNonDuplicateStationIdObtained, parameterItem, diagramShape);
								if (!initFlag)
								{
									NWMessageLog.WriteErrorLogMessage(true, true, "InitialModbusStationId failed");
									return false;
								}

								SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.MODBUS_RJ45_BAUD_RATE, networkNodeInfo.DeviceId, portId);
								SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.MODBUS_RJ45_PRITY, networkNodeInfo.DeviceId, portId);
								SubscribeSCMParaByAddress(parameterSetting, PlcNwRelatedParasAddress.MODBUS_RJ45_STOP_BITS, networkNodeInfo.DeviceId, portId);

								initFlag = InitialModbusStationSubInfo(networkInfo, parameterSetting.GetParameterByAddress((int)PlcNwRelatedParasAddress.MODBUS_RJ45_PRITY), parameterSetting.GetParameterByAddress((int)PlcNwRelatedParasAddress.MODBUS_RJ45_STOP_BITS));
								if (!initFlag)
								{
									NWMessageLog.WriteErrorLogMessage(true, true, "InitialModbusStationSubInfo failed");
									return false;
								}
							}
							else
							{
								return true;
							}
						}

						// Reached after a successful slot 0 or slot 1 init, or directly for any
						// other slotId.
						initFlag = true;
					}
					else
					{
						initFlag = false;
						NWMessageLog.WriteErrorLogMessage(true, true, "networkInfo is null");
					}
				}
				else
				{
					// Logs the first missing node-side object, then separately a missing
					// parameterSetting; the result is always false here.
					if (networkNodeInfo == null)
						NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo is null");
					else if (networkNodeInfo.NetworkInfoCollectionDict == null)
						NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo.NetworkInfoCollectionDict is null");
					else if (!networkNodeInfo.NetworkInfoCollectionDict.ContainsKey(portId))
						NWMessageLog.WriteErrorLogMessage(true, true, "!networkNodeInfo.NetworkInfoCollectionDict.ContainsKey(portId)");
					else if (networkNodeInfo.ControllerModule == null)
						NWMessageLog.WriteErrorLogMessage(true, true, "networkNodeInfo.ControllerModule is null");

					if (parameterSetting == null)
						NWMessageLog.WriteErrorLogMessage(true, true, "parameterSetting is null");

					initFlag = false;
				}
			}
			catch(Exception ex)
			{
				initFlag = false;
				// The exception is logged with an empty message, and parameters subscribed before
				// it stay subscribed.
				NWMessageLog.WriteErrorLogMessage(true, true, string.Empty, ex);
			}

			return initFlag;
		}
	}
}
