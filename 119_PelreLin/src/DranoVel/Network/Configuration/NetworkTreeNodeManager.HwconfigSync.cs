/*
 * Connects each device's hardware configuration (its "HWCONFIG" function node) with the network
 * topology view model, in both directions. Subscribing attaches handlers to the hardware
 * configuration's delegates, so main-rack, NIO, remote-rack RTU, scan/upload status and RTU
 * download changes flow into the view model. The reverse handlers call the hardware configuration
 * to add, remove or scan RTUs, or to fetch a parameter unit. A recovery routine rebuilds the view
 * model's RTU nodes from the remote racks already present for each fieldbus. Several handlers set
 * a view model flag (rtuEventfromNW or IsSyncPLCSingleCardCase) to false around one view model
 * call and back to true afterwards, and NIO changes that arrive before the view exists are queued
 * in needSyncSCMData per device id string.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.Network;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;


namespace PelreLin.DranoVel.Network.Configuration
{
	public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
	{
		//NetworkTopologyViewModel的訂閱事件HW_Config_SyNW
		private void NetworkTopologyViewModel_SubscribeHwconfigSyncEvent(IDevice iDevice)
		{
			// Any exception is only written to the file log, so handlers attached before the
			// failing step stay attached.
			try
			{
				// A device without a HWCONFIG node subscribes nothing and only logs the missing
				// node.
				if (iDevice.FunctionNode.ContainsKey("HWCONFIG"))
				{
					HardwareConfiguration HWconfig = iDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration;
					// Binds the topology node to a non-dummy CPU module of the main rack; once the
					// node's ControllerModule is set, later CPU modules in the list skip the
					// block.
					using (IEnumerator<IControllerModuleBase> enumerator = HWconfig.NW_GetVirtualRackInfo_MainRack().ModuleLists.GetEnumerator())
				    {
						while (enumerator.MoveNext())
						{
							IControllerModuleBase controllerModuleBase = enumerator.Current;
							if (controllerModuleBase != null && ((!controllerModuleBase.IsDummyModule) && controllerModuleBase.ModuleType == HWProductFunction.CPU))
							{
								// The node is matched by comparing its DeviceId with the string
								// form of the device ID.
								NetworkNodeInfo networkNodeInfo = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault((NetworkNodeInfo dev) => dev.DeviceId == iDevice.ID.ToString());
								if (networkNodeInfo != null && networkNodeInfo.ControllerModule == null)
								{
									networkNodeInfo.ControllerModule = controllerModuleBase as ControllerModuleBase;
									// The as-cast leaves VirtualRack null when the main rack
									// object is not a VirtualRack.
									networkNodeInfo.VirtualRack = HWconfig.NW_GetVirtualRackInfo_MainRack() as VirtualRack;
									IControllerModuleBase controllerModule = networkNodeInfo.ControllerModule;
									// Function card changes on the bound CPU are forwarded to the
									// view model's CheckAndUpdateCPUFunctionCard.
									controllerModule.Event_ChangeFunctionCard = (Action<IControllerModuleBase>)Delegate.Combine(controllerModule.Event_ChangeFunctionCard, new Action<IControllerModuleBase>(this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateCPUFunctionCard));
								}
							}
						}
					}
					// Delegate.Combine keeps existing subscribers and adds another copy if this
					// handler is already present, so each call of this method adds one more
					// invocation of these handlers.
					HWconfig.Event_SyncNW_MainRack_Module_Change = (Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase>)Delegate.Combine(HWconfig.Event_SyncNW_MainRack_Module_Change, new Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase>(SyncNW_MainRack_Module_Change));
					HWconfig.Event_SyncNW_RemoteRack_RTU_Module_Change = (Action<object, NotifyCollectionChangedEventArgs, FieldbusType, IControllerModuleBase, Dictionary<int, IParameterItem>, IVirtualRack>)Delegate.Combine(HWconfig.Event_SyncNW_RemoteRack_RTU_Module_Change, new Action<object, NotifyCollectionChangedEventArgs, FieldbusType, IControllerModuleBase, Dictionary<int, IParameterItem>, IVirtualRack>(SyncNW_RemoteRack_RTU_Module_Change));
					HWconfig.Event_ConfirmConnectionCPUToRTU += Hwconfig_Event_ConfirmConnectionCPUToRTU;
					HWconfig.Event_RequestNWEnableRTUAutoAssignNetworkParameter = (Action<bool, FieldbusType>)Delegate.Combine(HWconfig.Event_RequestNWEnableRTUAutoAssignNetworkParameter, new Action<bool, FieldbusType>(RequestNWEnableRTUAutoAssignNetworkParameter));
					HWconfig.Event_RemoteRackList_Index_Change = (Action<object, FieldbusType, IVirtualRack, IControllerModuleBase>)Delegate.Combine(HWconfig.Event_RemoteRackList_Index_Change, new Action<object, FieldbusType, IVirtualRack, IControllerModuleBase>(this.RemoteRackListIndexChange));
					// Removing before combining keeps exactly one copy of the NIO handler, however
					// often this method runs for the same configuration.
					HWconfig.Event_SyncNW_MainRack_NIO_Module_Change = (Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>)Delegate.Remove(HWconfig.Event_SyncNW_MainRack_NIO_Module_Change, new Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>(this.Event_SyncNW_MainRack_NIO_Module_Changed));
					HWconfig.Event_SyncNW_MainRack_NIO_Module_Change = (Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>)Delegate.Combine(HWconfig.Event_SyncNW_MainRack_NIO_Module_Change, new Action<object, NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>(this.Event_SyncNW_MainRack_NIO_Module_Changed));
					// Scan and upload status handlers are attached only for PLC products; a null
					// description or product anywhere in the chain skips them.
					if (iDevice?.DeviceDescription?.Product?.ProductClass == ProductClassCode.Plc)
					{
						HWconfig.Event_HWIOScanStatus_Changed = (Action<object, IControllerModuleBase, bool>)Delegate.Combine(HWconfig.Event_HWIOScanStatus_Changed, new Action<object, IControllerModuleBase, bool>(Event_HWIOScanStatus_Changed));
						HWconfig.Event_HWUploadStatus_Changed = (Action<object, IControllerModuleBase, bool>)Delegate.Combine(HWconfig.Event_HWUploadStatus_Changed, new Action<object, IControllerModuleBase, bool>(Event_HWUploadStatus_Changed));
					}
					HWconfig.Event_MainRack_Event_OnFinishUpdateModuleIndex = (Action<IVirtualRack>)Delegate.Combine(HWconfig.Event_MainRack_Event_OnFinishUpdateModuleIndex, new Action<IVirtualRack>(Event_MainRack_Event_OnFinishUpdateModuleIndex));
					HWconfig.Event_NW_Backup_Module_DataExchange_And_NW_Connection_Info += Hwconfig_Event_NW_Backup_Module_DataExchange_And_NW_Connection_Info;
					HWconfig.Event_NW_Restore_Module_DataExchange_And_NW_Connection_Info += Hwconfig_Event_NW_Restore_Module_DataExchange_And_NW_Connection_Info;
					// This is an assignment, not a combine, so it replaces whatever IP address
					// provider was set before.
					HWconfig.HWCommunicationManager.GetRTUCommunicationIPAddress = NetworkTopologyViewModel_GetRTUCommunicationIPAddress;
					HWconfig.HWCommunicationManager.DownloadRTUParameterCompleted += Event_OnDownloadRTUParameterCompleted;
					// Returning here is what keeps the missing-HWCONFIG log line below from being
					// written after a successful subscription.
					return;
				}
				NWMessageLog.WriteToFileLog(string.Format("{0} missing HWCONFIG !", iDevice.Name), null);
			}
			catch (Exception e)
			{
				NWMessageLog.WriteToFileLog(e.Message, e);
			}
		}

		//NetworkTopologyViewModel的訂閱事件Hw.Event_SyncNW_MainRack_Module_Change
		private void SyncNW_MainRack_Module_Change(object deviceId, NotifyCollectionChangedEventArgs eventArgs, IControllerModuleBase controllerModule)
		{
			// Device lookup compares ID strings; when no device matches, the view model receives a
			// null rack.
			IDevice iDevice = this._projectDevices.Find((IDevice x) => string.Equals(x.ID.ToString(), deviceId.ToString()));
			HardwareConfiguration hardwareConfiguration = iDevice?.FunctionNode["HWCONFIG"] as HardwareConfiguration;
			IVirtualRack virtualRack = null;
			if (hardwareConfiguration != null)
			{
				virtualRack = hardwareConfiguration.NW_GetVirtualRackInfo_MainRack();
			}
			this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateMainRack(deviceId.ToString(), eventArgs, controllerModule, virtualRack);
		}

		/// <summary>
		/// When the view and view model exist the change is applied at once; otherwise it is stored
		/// for later replay.
		/// </summary>
		private void Event_SyncNW_MainRack_NIO_Module_Changed(object deviceId, NotifyCollectionChangedEventArgs eventArgs, IControllerModuleBase controllerModule, IParametersUnit parameterSetting)
		{
			if (this.NetworkTopologyView != null && this.NetworkTopologyView.NetworkTopologyViewModel != null)
			{
				// Here the device is resolved through the view model's
				// GetDeviceByNetworkNodeInfoID rather than through _projectDevices.
				HardwareConfiguration hardwareConfiguration = this.NetworkTopologyView.NetworkTopologyViewModel.GetDeviceByNetworkNodeInfoID(deviceId.ToString()).FunctionNode["HWCONFIG"] as HardwareConfiguration;
				if (hardwareConfiguration != null)
				{
					// rtuEventfromNW is false only for the duration of the NIO update and is set
					// back to true right after it.
					this.NetworkTopologyView.NetworkTopologyViewModel.rtuEventfromNW = false;
					this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateMainRackNIOModule(deviceId.ToString(), eventArgs, controllerModule, parameterSetting, hardwareConfiguration.NW_GetVirtualRackInfo_MainRack(), false);
					this.NetworkTopologyView.NetworkTopologyViewModel.rtuEventfromNW = true;
					return;
				}
				// Without a HardwareConfiguration the update still runs, with a null rack and the
				// flag left unchanged.
				this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateMainRackNIOModule(deviceId.ToString(), eventArgs, controllerModule, parameterSetting, null, false);
				return;
			}
			// Queued changes are kept per device id string in arrival order; the first change for
			// an id creates its list.
			Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit> item = Tuple.Create<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>(eventArgs, controllerModule, parameterSetting);
			if (this.needSyncSCMData.ContainsKey(deviceId.ToString()))
			{
				this.needSyncSCMData[deviceId.ToString()].Add(item);
				return;
			}
			this.needSyncSCMData.Add(deviceId.ToString(), new List<Tuple<NotifyCollectionChangedEventArgs, IControllerModuleBase, IParametersUnit>>());
			this.needSyncSCMData[deviceId.ToString()].Add(item);
		}

		private void SyncNW_RemoteRack_RTU_Module_Change(object deviceId, NotifyCollectionChangedEventArgs eventArgs, FieldbusType fieldbusType, IControllerModuleBase controllerModule, Dictionary<int, IParameterItem> paraItems, IVirtualRack virtualRack)
		{
			// Added RTU modules get a FunctionCardChanged subscription and removed ones lose it;
			// other collection actions leave subscriptions untouched.
			if (eventArgs.Action == NotifyCollectionChangedAction.Add)
			{
				controllerModule.Event_ChangeFunctionCard = (Action<IControllerModuleBase>)Delegate.Combine(controllerModule.Event_ChangeFunctionCard, new Action<IControllerModuleBase>(this.FunctionCardChanged));
			}
			else if (eventArgs.Action == NotifyCollectionChangedAction.Remove)
			{
				controllerModule.Event_ChangeFunctionCard = (Action<IControllerModuleBase>)Delegate.Remove(controllerModule.Event_ChangeFunctionCard, new Action<IControllerModuleBase>(this.FunctionCardChanged));
			}
			// The flag is cleared only while CheckAndUpdateRTUModule runs, then restored to true.
			this.NetworkTopologyView.NetworkTopologyViewModel.rtuEventfromNW = false;
			this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateRTUModule(deviceId.ToString(), eventArgs.Action, fieldbusType, controllerModule, paraItems, virtualRack);
			this.NetworkTopologyView.NetworkTopologyViewModel.rtuEventfromNW = true;
		}

		/// <summary>
		/// Handler attached per RTU module above; it passes the module to the view model's RTU
		/// function card check.
		/// </summary>
		private void FunctionCardChanged(IControllerModuleBase controllerModule)
		{
			this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateRTUModuleFunctionCard(controllerModule);
		}

		/// <summary>
		/// Reverse direction: the view model asks the hardware configuration to remove the RTU on
		/// the given fieldbus.
		/// </summary>
		private void NetworkTopologyViewModel_SyncDeleteRTUToHWEvent(IDevice iDevice, FieldbusType fieldbusType, IControllerModuleBase controllerModule)
		{
			(iDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration).NW_RemoteRack_RTU_Remove_ByFieldbus(fieldbusType, controllerModule);
		}

		/// <summary>
		/// Reverse direction: adds an RTU of the given product type string to the remote rack of
		/// that fieldbus.
		/// </summary>
		private void NetworkTopologyViewModel_SyncAddRTUToHWEvent(IDevice iDevice, FieldbusType fieldbusType, string scmProdType)
		{
			(iDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration).NW_RemoteRack_RTU_Add_ByFieldbus(fieldbusType, scmProdType);
		}

		/// <summary>
		/// Starts an RTU scan on the device's communication manager after an RTU has been added in
		/// the topology.
		/// </summary>
		private void NetworkTopologyViewModel_ScannedRTUAfterAdd(IDevice iDevice, FieldbusType fieldbusType, IControllerModuleBase controllerModuleBase)
		{
			(iDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration).HWCommunicationManager.ScanRtuScm(fieldbusType, controllerModuleBase);
		}


		/// <summary>
		/// Rebuilds topology RTU nodes from the hardware configuration for each CPU already bound
		/// to a network node.
		/// </summary>
		private void NetworkTopologyViewModel_RecoverHwconfigSyncEvent(IDevice iDevice)
		{
			HardwareConfiguration hardwareConfiguration = iDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration;
			foreach (IControllerModuleBase controllerModuleBase in hardwareConfiguration.NW_GetVirtualRackInfo_MainRack().ModuleLists)
			{
				// Skips empty slots, dummy modules and any module that is not a CPU.
				if (controllerModuleBase == null || controllerModuleBase.IsDummyModule || controllerModuleBase.ModuleType != HWProductFunction.CPU)
				{
					continue;
				}
				NetworkNodeInfo networkNodeInfo = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault((NetworkNodeInfo dev) => string.Equals(dev.DeviceId, iDevice.ID.ToString()));
				// Nodes not yet bound to a controller module by the subscription step are skipped.
				if (networkNodeInfo == null || networkNodeInfo.ControllerModule == null)
				{
					continue;
				}
				// If any extension card has a selection other than "None", the CPU function card
				// update is repeated with IsSyncPLCSingleCardCase false, then the flag is restored
				// to true.
				if (networkNodeInfo.ControllerModule.IsSupportExtenCard && networkNodeInfo.ControllerModule.FunctionCardManager.FCList.Any((FuncCardPortInfo fcInfo) => fcInfo.UserSelectItem.ModuleName != "None"))
				{
					this.NetworkTopologyView.NetworkTopologyViewModel.IsSyncPLCSingleCardCase = false;
					this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateCPUFunctionCard(networkNodeInfo.ControllerModule);
					this.NetworkTopologyView.NetworkTopologyViewModel.IsSyncPLCSingleCardCase = true;
				}
				// Collects each fieldbus type once, first from the CPU's own network info, then
				// from its extension cards.
				List<FieldbusType> list = new List<FieldbusType>();
				foreach (FieldbusType item in NetworkDataAPI.GetSupportedFieldbus(networkNodeInfo.ControllerModule.NetworkInfoManager.NetworkInfoCollectionDict))
				{
					if (!list.Contains(item))
					{
						list.Add(item);
					}
				}
				if (networkNodeInfo.ControllerModule.IsSupportExtenCard)
				{
					foreach (FuncCardPortInfo cardInfo in networkNodeInfo.ControllerModule.FunctionCardManager.FCList)
					{
						if (cardInfo.UserSelectItem.NetworkInfoManager != null && cardInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.Count > 0)
						{
							// Each card contributes only the fieldbus type of the first
							// NetworkInfo in the first collection of its dictionary; cards with no
							// network manager or an empty dictionary add nothing.
							FieldbusType key = cardInfo.UserSelectItem.NetworkInfoManager.NetworkInfoCollectionDict.FirstOrDefault<KeyValuePair<int, NetworkInfoCollection>>().Value.FirstOrDefault<NetworkInfo>().FieldbusType;
							if (!list.Contains(key))
							{
								list.Add(key);
							}
						}
					}
				}
				foreach (FieldbusType fieldbusType in list)
				{
					// A null rack list means no remote racks exist for that fieldbus, so it is
					// skipped.
					ObservableCollection<IVirtualRack> observableCollection = hardwareConfiguration.NW_GetVirtualRackInfo_RemoteRackByFieldbus(fieldbusType);
					if (observableCollection == null)
					{
						continue;
					}
					foreach (IVirtualRack virtualRack in observableCollection)
					{
						// Dummy racks and racks without a main device module are skipped; each
						// remaining rack is added to the network model and then gets its function
						// card refreshed.
						if (!virtualRack.IsDummyRack && virtualRack.MainDeviceModule != null)
						{
							IControllerModuleBase mainDeviceModule = virtualRack.MainDeviceModule;
							this.NetworkTopologyView.NetworkTopologyViewModel.SyncAddRTUinNetworkModel(networkNodeInfo.DeviceId, fieldbusType, mainDeviceModule, virtualRack);
							this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndUpdateRTUModuleFunctionCard(mainDeviceModule);
						}
					}
				}
			}
		}

		/// <summary>
		/// When InvokeHelper.IsSupported is false the confirmation is ignored and no RTU lines are
		/// connected.
		/// </summary>
		private void Hwconfig_Event_ConfirmConnectionCPUToRTU(object sender, EventArgs e)
		{
			if (InvokeHelper.IsSupported)
			{
				InvokeHelper.Invoke(delegate (object _)
				{
					this.NetworkTopologyView.NetworkTopologyViewModel.AutoConnectRTULines();
				}, true, false);
			}
		}

		/// <summary>
		/// Returns the IP address of the first ETHERCAT_RTU network entry of the node whose
		/// DeviceId equals moduleID, or null when the view, view model, node or entry is missing.
		/// </summary>
		private string NetworkTopologyViewModel_GetRTUCommunicationIPAddress(string moduleID)
		{
			if (this.NetworkTopologyView == null)
			{
				return null;
			}
			if (this.NetworkTopologyView.NetworkTopologyViewModel == null)
			{
				return null;
			}
			NetworkNodeInfo networkNodeInfo = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault((NetworkNodeInfo x) => x.DeviceId.Equals(moduleID));
			if (networkNodeInfo == null)
			{
				return null;
			}
			// The list is fetched twice: once to test for an entry and once to take the first one.
			if (NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, FieldbusType.ETHERCAT_RTU).Any<ValueTuple<int, NetworkInfo>>())
			{
				return NetworkDataAPI.GetNetworkInfoList(networkNodeInfo, FieldbusType.ETHERCAT_RTU).First<ValueTuple<int, NetworkInfo>>().Item2.IPAddress;
			}
			return null;
		}

		private void Event_OnDownloadRTUParameterCompleted(IControllerModuleBase controllerModuleBase)
		{
			// A null module throws even before the view is checked; a missing view or view model
			// only ends the method.
			if (controllerModuleBase == null)
			{
				throw new ArgumentNullException("controllerModuleBase");
			}
			if (this.NetworkTopologyView == null)
			{
				return;
			}
			if (this.NetworkTopologyView.NetworkTopologyViewModel == null)
			{
				return;
			}
			// BeginInvoke queues the update on the application dispatcher, so it runs later on the
			// UI thread rather than before this method returns.
			Application.Current.Dispatcher.BeginInvoke(new System.Action(() => {
				this.NetworkTopologyView.NetworkTopologyViewModel.UpdateEIPRTUAfterDownloadSucceed(controllerModuleBase);
			}));
		}

		private IParametersUnit NetworkTopologyViewModel_GetRTUParameterUnitEvent(IDevice iDevice, IControllerModuleBase controllerMoudleBase)
		{
			// Lets the view model obtain the parameter unit that the hardware configuration holds
			// for a module; the as-cast yields null for a non-HardwareConfiguration node, which
			// throws here.
			return (iDevice.FunctionNode["HWCONFIG"] as HardwareConfiguration).NW_GetParameterUnitByUIModule(controllerMoudleBase);
		}

	}
}
