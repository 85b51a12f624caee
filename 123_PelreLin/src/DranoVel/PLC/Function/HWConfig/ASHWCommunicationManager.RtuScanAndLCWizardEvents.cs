/*
 * Handles completion callbacks from the communication layer for EtherNet/IP RTU I/O scans, RTU
 * online mode and LC wizard download, upload, online monitor and user commands, and rebuilds rack
 * arrangement and module parameters from uploaded I/O data. The LC wizard handlers write their
 * outcome into the shared lcEventResultData or lcEventResultDataList, then set and clear
 * _pauseEvent so a waiting caller can continue and read it. Several handlers unsubscribe
 * themselves first, so each subscription serves one operation. Work that touches racks or the
 * wizard view is routed through InvokeHelper or the WPF dispatcher. Restoring always places
 * modules before their parameters, and parameters are applied only once placement succeeded.
 */
using static PelreLin.DranoVel.UIFramework.UIFrameworkManager;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.LCWizard;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Auxiliary;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Common.Utility;
using System.Xml.Serialization;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using System.Diagnostics.Contracts;
using System.Windows.Controls;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;
using ResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
	internal partial class ASHWCommunicationManager : HWCommunicationManager
	{
		private bool IsDeviceOnLine()
		{
			// The cast uses as, so a communication object that does not implement
			// IDeviceCommunication gives null here.
			return (PlcResource.Communication as IDeviceCommunication).IsConnected;
		}

		/// <summary>
		/// Matches a scan result against the RTU selected in the UI by its CPU serial number rather
		/// than by any name the scan reports.
		/// </summary>
		private bool IsSameModule_EIP_RTU_fromProtocol(IOModuleDataInfo scanRlt, string UI_RTU_moduleName, out string scanRTUModuleName)
		{
			bool result = false;
			// Stays empty when the scan data is missing or the serial number has no device entry,
			// so callers can still build a message from it.
			scanRTUModuleName = "";
			// The serial is formatted as at least four uppercase hex digits, e.g. 0x1A3 becomes
			// "01A3", before the device lookup.
			if (scanRlt != null && scanRlt.SystemInformation != null && DdfManager.TryGetDeviceBySerialNumber($"{scanRlt.SystemInformation.CPUModuleSerialNo:X4}", out var dm))
			{
				scanRTUModuleName = dm.ProdType;
				// Product type and UI module name must be equal under plain string equality, so
				// case matters.
				if (scanRTUModuleName == UI_RTU_moduleName)
				{
					result = true;
				}
			}
			return result;
		}

		private bool IsSupportOperationByFieldbusType(FieldbusType selectedRemoteNetworkView)
		{
			bool result = false;
			// Every branch returns true; an unlisted fieldbus type only adds a warning to the log.
			switch (selectedRemoteNetworkView)
			{
			case FieldbusType.EtherNetIP:
				result = true;
				break;
			case FieldbusType.NONE:
				result = true;
				break;
			default:
				LogService.Warn($"The selectedRemoteNetwork of {PlcResource.DeviceName} is {selectedRemoteNetworkView}.");
				result = true;
				break;
			}
			return result;
		}

		private void LCWizard_DownloadResultEvent(ResultStatus status)
		{
			// Unsubscribing first makes this a one-shot handler, so a later download must
			// subscribe again.
			PlcResource.Communication.ProcessManager.OnFinishModuleSettingDownloadEvent -= LCWizard_DownloadResultEvent;
			if (status == ResultStatus.Success)
			{
				lcEventResultData.IsSucsessful = true;
			}
			else
			{
				lcEventResultData.IsSucsessful = false;
			}
			// Set releases the waiting caller only after the result flag is written; clearing the
			// field keeps a second callback from signalling an event it no longer owns.
			_pauseEvent?.Set();
			_pauseEvent = null;
		}

		private void LCWizard_OnlineMonitorResultEvent(ICommResult lcCommResult)
		{
			try
			{
				List<byte[]> lcParamRowDataList = null;
				LCModuleDataInfo lcResultData = lcCommResult as LCModuleDataInfo;
				// A null cast result throws here; the catch below still releases _pauseEvent so
				// the waiting caller is not left blocked.
				if (lcResultData.ResultStatus == ResultStatus.Success)
				{
					lcParamRowDataList = new List<byte[]>();
					// Entry i of lcEventResultDataList receives parameter i, so that list must
					// hold at least as many entries as LCParameterDataList.
					for (int i = 0; i < lcResultData.LCParameterDataList.Count(); i++)
					{
						lcParamRowDataList.Add(lcResultData.LCParameterDataList[i].Raw);
						lcEventResultDataList[i].ResultRowData = lcResultData.LCParameterDataList[i].Raw;
						lcEventResultDataList[i].IsSucsessful = true;
						lcEventResultDataList[i].CommMsg += lcResultData.ErrorMessage;
					}
				}
				else if (lcEventResultDataList?.Count() > 0)
				{
					lcEventResultDataList.FirstOrDefault().IsSucsessful = false;
					lcEventResultDataList.FirstOrDefault().CommMsg += lcResultData.ErrorMessage;
				}
				// BeginInvoke queues the view update without waiting, so _pauseEvent can be set
				// before the wizard view has been refreshed.
				Application.Current.Dispatcher.BeginInvoke((Action)delegate
				{
					if (currentOpenedLCWizardMgr != null && lcResultData != null)
					{
						currentOpenedLCWizardMgr?.UpdateOnlineMonitor(lcEventResultDataList, lcParamRowDataList);
					}
				});
				_pauseEvent?.Set();
				_pauseEvent = null;
			}
			catch (Exception)
			{
				_pauseEvent?.Set();
				_pauseEvent = null;
			}
		}

		private void LCWizard_UploadResultEvent(ICommResult lcCommResult)
		{
			LCModuleDataInfo lcResultData = lcCommResult as LCModuleDataInfo;
			if (lcResultData.ResultStatus == ResultStatus.Success)
			{
				// Only the first parameter block is kept; an empty list leaves ResultRowData null
				// while the result still counts as successful.
				byte[] rowData = (lcResultData?.LCParameterDataList.FirstOrDefault())?.Raw;
				lcEventResultData.ResultRowData = rowData;
				lcEventResultData.IsSucsessful = true;
				// CommMsg is appended to rather than replaced, so messages from earlier operations
				// on the same result object are kept.
				lcEventResultData.CommMsg += lcResultData.ErrorMessage;
			}
			else
			{
				lcEventResultData.ResultRowData = null;
				lcEventResultData.IsSucsessful = false;
				lcEventResultData.CommMsg += lcResultData.ErrorMessage;
			}
			_pauseEvent?.Set();
			_pauseEvent = null;
		}

		private void LCWizard_UserCommandResultEvent(ICommResult lcCommResult)
		{
			LCModuleDataInfo lcResultData = lcCommResult as LCModuleDataInfo;
			// A successful user command leaves any earlier ResultRowData in place; only the
			// failure path clears it.
			if (lcResultData.ResultStatus == ResultStatus.Success)
			{
				lcEventResultData.IsSucsessful = true;
				lcEventResultData.CommMsg += lcResultData.ErrorMessage;
			}
			else
			{
				lcEventResultData.IsSucsessful = false;
				lcEventResultData.ResultRowData = null;
				lcEventResultData.CommMsg += lcResultData.ErrorMessage;
			}
			_pauseEvent?.Set();
			_pauseEvent = null;
		}

		private void OnlineCounterExecChanged()
		{
			// The online thread starts only when the view is ready, real online mode is on and the
			// counter is at least 1.
			if (!ModuleSettingManager.IsViewReadyForOnline() || !IsHWRealGoOnLine || OnlineCounterExec < 1)
			{
				return;
			}
			// A null thread counts as not alive, so the first call creates it and later calls
			// leave a running thread alone.
			if (!(thread_HW_EIP_RTU_OnLine?.IsAlive ?? false))
			{
				InitThread_HW_EIP_RTU_OnLine();
			}
		}

		private void ProcessManager_EIP_RTU_IOModuleScanEvent_OnFinishEIP_RTU_IOModuleScanEvent(IOModuleDataInfo rlt, object moduleID)
		{
			// When InvokeHelper is not supported the scan result is not applied at all.
			if (InvokeHelper.IsSupported)
			{
				InvokeHelper.Invoke(o =>
				{
					// Auto-allocation is switched off and IsScan raised for the duration of the
					// sync, then EtherNetIP register allocation is reset once before
					// auto-allocation comes back on, so allocation runs on the final arrangement
					// only.
					ModuleSettingManager.PopLoadingIcon = true;
					IsNeedReadBackRegisterRangeInfo = false;
					ModuleSettingManager.VirtualRackList.AllowAutoAllocate = false;
					ModuleSettingManager.VirtualRackList.IsScan = true;

					Sync_ProcessManager_EIP_RTU_IOModuleScanEvent_OnFinishEIP_RTU_IOModuleScanEvent(rlt, moduleID);

					IsNeedReadBackRegisterRangeInfo = true;
					ModuleSettingManager.VirtualRackList.IsScan = false;
					ModuleSettingManager.ModuleRegisterAllocator.ResetIO(FieldbusType.EtherNetIP);
					ModuleSettingManager.VirtualRackList.AllowAutoAllocate = true;
					ModuleSettingManager.PopLoadingIcon = false;
				}, true, false);
				
			}
		}

		private void ProcessManager_OnFinishEIP_RTU_HwOnlineModeEvent(SystemInformation sysInfo, IOModuleDataInfo moduleInfo, object rtuUIModule_ID, ResultStatus resultStatus)
		{
			// Results for a module ID that no longer maps to a module are ignored without
			// unsubscribing.
			ASModule eip_rtuModule = GetASModuleInstanceByModuleID(rtuUIModule_ID);
			if (eip_rtuModule == null)
			{
				return;
			}
			// The handler is removed from that RTU's own process manager, so each online-mode
			// request gets one callback.
			eip_rtuModule.scmCommunicationInstance.ProcessManager.OnFinishEIP_RTU_HwOnlineModeEvent -= ProcessManager_OnFinishEIP_RTU_HwOnlineModeEvent;
			// Without a matching EtherNet/IP rack nothing is updated or logged.
			IVirtualRack targetRack = ModuleSettingManager.VirtualRackList.FindRackByUIModule(FieldbusType.EtherNetIP, eip_rtuModule.UIModuleInstane);
			if (targetRack != null)
			{
				// Success alone is not enough; both the system and module information must be
				// present to rebuild the rack layout.
				if (resultStatus == ResultStatus.Success && moduleInfo != null && sysInfo != null)
				{
					ProtocolOnLineConfig protocolOnLineConfig = ConvOnlineInfoToProtocolOnLineConfig(sysInfo, moduleInfo, this._currentSelectRemoteNW, true);
					if (InvokeHelper.IsSupported)
					{
						InvokeHelper.Invoke(o =>
						{
							targetRack.SyncOnLineStatusAndModuleArrangement(protocolOnLineConfig.ProtocolRackList.ProtocolMainRack, IoAllocationSettingWhenPowerOnMode.ArrangementWithCurrentRevision);
						}, true, false);
						
					}
				}
				else
				{
					if (InvokeHelper.IsSupported)
					{
						InvokeHelper.Invoke(o =>
						{
							
								// Any failure or missing data marks every module of the rack as
								// mismatched instead of keeping the old status.
								targetRack.SyncOnlineEntireRackModuleStatusToMismacthError();
						}, true, false);
						
					}
					HWMsg.WriteToLog("RTU " + eip_rtuModule.UIModuleInstane.ModuleName + ", Idx = " + eip_rtuModule.UIModuleInstane.IdxOfRack + ", resultStatus = " + resultStatus.ToString() + ", isSysInfoNull = " + ((sysInfo == null) ? true : false).ToString() + ", isModuleInfoNull = " + ((moduleInfo == null) ? true : false).ToString());
				}
			}
		}

		private void ProcessManager_OnFinishEIP_RTU_IOModuleScanEvent(IOModuleDataInfo ioModuleScanDataInfo, object moduleID, ResultStatus resultStatus)
		{
			Get_EIP_RTU_InfoByModuleID(moduleID, out var eip_rtuModule, out var eip_rtuRack, out var strErmoduleName, out var EIP_RTUIpAddress);
			// Scan handlers are removed before the result is examined, so the next scan must call
			// Register_EIP_RTU_IOScan_Event again.
			Register_EIP_RTU_IOScan_Event(eip_rtuModule, ToRegister: false);
			//remote such as EIP_RTU has only one to one ethernet port currently, there could have only one scan operation at one connnection
			UtilityMsg.PrintWithFunName("HWConfig: resultStatus: {0}", resultStatus);
			string scanEIP_RTUModuleName = "";
			if (resultStatus == ResultStatus.Success)
			{
				// Missing module lists end the handling with an error dialog, and no parameter
				// upload follows.
				if (ioModuleScanDataInfo == null || ioModuleScanDataInfo.CPUModuleList == null)
				{
					string noInfoMsg = Title + "\r\n" + LanguageManager.GetString("HWC_DATA_INCORRECT_FROM_COMMUICATION");
					HWMsg.MessageBox(noInfoMsg, LanguageManager.GetString("EPT_DialogBoxError"), MessageBoxImage.Error);
					return;
				}
				if (IsSameModule_EIP_RTU_fromProtocol(ioModuleScanDataInfo, eip_rtuModule.UIModuleInstane.ModuleName, out scanEIP_RTUModuleName))
				{

					if (EIP_RTU_IsShowConfirmMsg)
					{
						MessageBoxResult mbResult = MessageBoxService.Show(Title + "\r\n" + LanguageManager.GetString("HWC_CONFIRM_SHOW_IOSCAN_RLT"), LanguageManager.GetString("EPT_DialogBoxQuestion"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question);
						// Declining the dialog skips only applying the scan result; the parameter
						// upload below still runs.
						if (mbResult == MessageBoxResult.Yes)
						{
							ProcessManager_EIP_RTU_IOModuleScanEvent_OnFinishEIP_RTU_IOModuleScanEvent(ioModuleScanDataInfo, moduleID);
						}
					}
					else
					{
						ProcessManager_EIP_RTU_IOModuleScanEvent_OnFinishEIP_RTU_IOModuleScanEvent(ioModuleScanDataInfo, moduleID);
					}
					// The upload runs after the scan result has been applied when the user agreed,
					// so parameters are read against the updated rack.
					Upload_EIP_RTU_Parameters(eip_rtuRack);
				}
				else
				{
					// The error names the module type that was actually found, read from the
					// device lookup, next to the RTU's IP address.
					string ErrorMsg = LanguageManager.GetString("HWC_IOSCAN") + " " + LanguageManager.GetString("BOP_Stop") + "  " + LanguageManager.GetString("HWC_MODULE_REMOTE") + ": " + scanEIP_RTUModuleName +
									  "  " + LanguageManager.GetString("NWC_IP") + ": " + EIP_RTUIpAddress + "\r\n" +
									  LanguageManager.GetString("HWC_REMOTE_MODULE_IS_NOT_SAME_AS_CURRENT");
					HWMsg.MessageToErrorList(ErrorListItemType.Error, ErrorMsg, LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + eip_rtuRack.Name);
				}
			}
			else
			{
				// A failed scan posts the same not-same-module text to the error list, without a
				// scanned module name.
				string strIOScanFailed = LanguageManager.GetString("HWC_IOSCAN") + " " + LanguageManager.GetString("BOP_Stop") + "  " + LanguageManager.GetString("HWC_MODULE_REMOTE") + LanguageManager.GetString("NWC_IP") + ": " + EIP_RTUIpAddress + "\r\n" +
									LanguageManager.GetString("HWC_REMOTE_MODULE_IS_NOT_SAME_AS_CURRENT");
				HWMsg.MessageToErrorList(ErrorListItemType.Error, strIOScanFailed, LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + eip_rtuRack.Name);
			}
		}

		/// <summary>
		/// Progress updates are only logged; nothing in the UI reflects them.
		/// </summary>
		private void ProcessManager_OnProgressEIP_RTU_IOModuleScanEvent(ProgressStatus arg1, object moduleID, int arg2, int arg3)
		{
			UtilityMsg.PrintWithFunName("ProcessManager_OnProgressEIP_RTU_IOModuleScanEvent Result =  " + arg1.ToString());
		}

		/// <summary>
		/// Subscribes or unsubscribes the finish and progress handlers together, so they are always
		/// attached as a pair.
		/// </summary>
		private void Register_EIP_RTU_IOScan_Event(ASModule EIP_RTUModule, bool ToRegister)
		{
			if (ToRegister)
			{
				EIP_RTUModule.scmCommunicationInstance.ProcessManager.OnFinishEIP_RTU_IOModuleScanEvent += ProcessManager_OnFinishEIP_RTU_IOModuleScanEvent;
				EIP_RTUModule.scmCommunicationInstance.ProcessManager.OnProgressEIP_RTU_IOModuleScanEvent += ProcessManager_OnProgressEIP_RTU_IOModuleScanEvent;
			}
			else
			{
				EIP_RTUModule.scmCommunicationInstance.ProcessManager.OnFinishEIP_RTU_IOModuleScanEvent -= ProcessManager_OnFinishEIP_RTU_IOModuleScanEvent;
				EIP_RTUModule.scmCommunicationInstance.ProcessManager.OnProgressEIP_RTU_IOModuleScanEvent -= ProcessManager_OnProgressEIP_RTU_IOModuleScanEvent;
			}
		}

		private bool RestoreAllModuleParameterFromUploadConfig(IOModuleDataInfo uploadConfig, FieldbusType cfgRemoteFieldbus, bool isRestoreRemoteRack, bool isInScanMode)
		{
			bool result = false;
			bool isParameterRestoredMain = false;
			bool isParameterRestoredRemote = false;
			// The main rack is always restored; the remote racks are added only when
			// isRestoreRemoteRack is set.
			isParameterRestoredMain = RestoreMainRackAllModuleParameterFromUploadConfig(uploadConfig, cfgRemoteFieldbus, isInScanMode);
			if (isRestoreRemoteRack)
			{
				isParameterRestoredRemote = RestoreRemoteRackListAllModuleParameterFromUploadConfigByFieldbus(uploadConfig, cfgRemoteFieldbus);
				// The remote RTU count shown in the UI is refreshed right after the remote racks
				// are restored.
				this.HWModuleManager.UpdateUIASRemoteRTUAmoutToParameter(cfgRemoteFieldbus);
				// Overall success needs both parts, e.g. main true and remote false gives false
				// and an error entry.
				result = (isParameterRestoredMain && isParameterRestoredRemote);
			}
			else
			{
				result = isParameterRestoredMain;
			}
			if (result)
			{
				HWMsg.MessageToErrorList(ErrorListItemType.Message, LanguageManager.GetString("HWC_MSG_UPLOAD_PARAMETER_RESTORE_OK"), LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
			}
			else
			{
				HWMsg.MessageToErrorList(ErrorListItemType.Error, LanguageManager.GetString("HWC_MSG_UPLOAD_PARAMETER_RESTORE_FAIL"), LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
			}
			return result;
		}

		private bool RestoreArrangement_Parameter_fromIOInfo(IOModuleDataInfo ioModuleDataInfo, FieldbusType cfgRemoteFieldbus, bool isInScanMode)
		{
			bool result = false;
			bool isArrangementRestored = false;
			bool isParameterRestored = false;
			try
			{
				// In scan mode the method returns true once the switch finishes, whatever the
				// restore steps returned.
				if (isInScanMode)
				{
					switch (cfgRemoteFieldbus)
					{
					case FieldbusType.NONE:
						// With no remote fieldbus, remote racks are restored together with the
						// main rack from the same upload.
						isArrangementRestored = RestoreModuleArrangementFromUploadConfig(ioModuleDataInfo, cfgRemoteFieldbus, IsRestoreRemoteRack: true);
						if (isArrangementRestored)
						{
							isParameterRestored = RestoreAllModuleParameterFromUploadConfig(ioModuleDataInfo, cfgRemoteFieldbus, isRestoreRemoteRack: true, isInScanMode);
						}
						result = (isArrangementRestored && isParameterRestored);
						break;
					case FieldbusType.EtherNetIP:
						// For EtherNet/IP only the main rack is restored here; the RTUs are filled
						// in by their own I/O scans.
						isArrangementRestored = RestoreModuleArrangementFromUploadConfig(ioModuleDataInfo, cfgRemoteFieldbus, IsRestoreRemoteRack: false);
						if (isArrangementRestored)
						{
							isParameterRestored = RestoreAllModuleParameterFromUploadConfig(ioModuleDataInfo, cfgRemoteFieldbus, isRestoreRemoteRack: false, isInScanMode: true);
						}
						// The RTU scans start even when the main rack arrangement could not be
						// restored.
						Execute_EIP_ALL_RTU_IOScan(cfgRemoteFieldbus);
						break;
					}
					result = true;
				}
				else
				{
					// Auto-allocation stays off while modules are replaced and enable flags are
					// set, and comes back on at the end.
					ModuleSettingManager.VirtualRackList.AllowAutoAllocate = false;
					isArrangementRestored = RestoreModuleArrangementFromUploadConfig(ioModuleDataInfo, cfgRemoteFieldbus, ModuleSettingManager.VirtualRackList.HasRemoteRack);
					if (isArrangementRestored)
					{
						isParameterRestored = RestoreAllModuleParameterFromUploadConfig(ioModuleDataInfo, cfgRemoteFieldbus, isRestoreRemoteRack: true, isInScanMode);
					}
					// One running index is shared across the main rack and then each remote rack,
					// so enable flags are consumed in rack order; e.g. two visible main modules
					// and one visible remote module read entries 0, 1 and 2.
					int j2 = 0;
					foreach (IControllerModuleBase mod in ModuleSettingManager.VirtualRackList.MainRack.ModuleLists)
					{
						// Modules without a visible enable status consume no entry from
						// ModuleConfigurationEnable.
						if (mod.EnableStatusIsVisible)
						{
							mod.ModuleEnable = ioModuleDataInfo.ModuleEnable.ModuleConfigurationEnable[j2];
							j2++;
						}
					}
					foreach (IVirtualRack targetRack in ModuleSettingManager.VirtualRackList.RemoteRackList)
					{
						foreach (IControllerModuleBase mod2 in targetRack.ModuleLists)
						{
							if (mod2.EnableStatusIsVisible)
							{
								mod2.ModuleEnable = ioModuleDataInfo.ModuleEnable.ModuleConfigurationEnable[j2];
								j2++;
							}
						}
					}

					ModuleSettingManager.VirtualRackList.AllowAutoAllocate = true;
					// Both flags are already computed, so the non-short-circuit & gives the same
					// result as &&.
					result = (isArrangementRestored & isParameterRestored);
				}
			}
			catch (Exception ex)
			{
				// Any exception is logged and the method returns false.
				HWMsg.WriteToLog("RestoreArrangement_Parameter_fromIOInfo fail due to => \r\n" + ex.ToString());
			}
			return result;
		}
	}
}
