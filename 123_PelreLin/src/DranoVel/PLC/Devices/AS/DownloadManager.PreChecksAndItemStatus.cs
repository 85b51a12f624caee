/*
 * Builds the check status and selection of entries in a PLC device's download tree, and keeps
 * related entries' selections in step. For DVP-ES3 devices, InitialMotionDownloadItems creates the
 * axis unit conversion and electronic cam items and then calls PreCheckMotion, which needs both
 * fields already set. The two PreCheck*Download methods return pass or fail and gather error and
 * warning text from parameter and FFTP settings. The PropertyChanged handlers react to IsSelected
 * changes by copying or forcing selection onto interlocked items. A change to the IEC source or a
 * comment item re-runs UpdateItemsCheckStatusAndCodeUsage, which packs the source code, measures
 * its size and compares it with controller memory.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.Plc.Function.EtherCAT;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Extension;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.PLC;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
	public partial class DownloadManager : IDisposable
	{
		/// <summary>
		/// Creates nothing unless the device is a DVP_ES3 object and its product type is exactly
		/// "DVP-ES3"; both must hold. Each item starts disabled and unselected with its status
		/// combo box hidden, and PreCheckMotion then decides its final status and selection.
		/// </summary>
		private void InitialMotionDownloadItems(DownloadItem parentItem, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default(CancellationToken))
		{
			DVP_ES3 es3Plc = device as DVP_ES3;
			if (device.DeviceDescription.Product.ProdType != "DVP-ES3" || es3Plc == null)
			{
				return;
			}
			// Disposes any item from an earlier call before replacing it, so repeated
			// initialization does not leave the old instance alive under the field.
			this._axisDownloadItem?.Dispose();
			this._axisDownloadItem = new DownloadItem(Language.MOT_Axis_Unit_Conversion, string.Empty, false, "MOT_Axis_Unit_Conversion")
			{
				CanReloadStatus = false,
				RetainDisabled = true,
				StatusComboBoxVisible = false,
				IsEnabled = false,
				ParentNode = parentItem
			};
			this._eCamDownloadItem?.Dispose();
			this._eCamDownloadItem = new DownloadItem(Language.MOT_ECAM, string.Empty, false, "MOT_ECAM")
			{
				CanReloadStatus = false,
				RetainDisabled = true,
				StatusComboBoxVisible = false,
				IsEnabled = false,
				ParentNode = parentItem
			};
			// Attaches both children before the pre-check, so the status changes PreCheckMotion
			// makes are on items already in the tree.
			parentItem.SetChildItem(this._axisDownloadItem);
			parentItem.SetChildItem(this._eCamDownloadItem);
			this.PreCheckMotion(es3Plc, deviceInformation, cancellationToken);
		}

		/// <summary>
		/// A null setting counts as passing with empty messages. The main setting's error and
		/// warning are always appended. A module's messages are appended only when that module's
		/// own check fails, and that failure also forces false. Example: main passes and one of two
		/// modules fails, giving false with the main text followed by the failing module's text.
		/// </summary>
		private bool PreCheckPlcParameterSettingDownload(PlcParameterSetting plcParameterSetting, out string errorMessage, out string warningMessage)
		{
			errorMessage = string.Empty;
			warningMessage = string.Empty;
			string error = string.Empty;
			string warning = string.Empty;
			bool result = true;
			if (plcParameterSetting == null)
			{
				return true;
			}
			result = plcParameterSetting.PreDownloadCheck(out error, out warning);
			errorMessage += error;
			warningMessage += warning;
			if (plcParameterSetting.ModuleParameterList != null && plcParameterSetting.ModuleParameterList.Count > 0)
			{
				foreach (KeyValuePair<HWCommunicationManager.ModuleLocation, PlcParameterSetting> moduleParameter in plcParameterSetting.ModuleParameterList)
				{
					if (moduleParameter.Value != null)
					{
						error = string.Empty;
						warning = string.Empty;
						if (!moduleParameter.Value.PreDownloadCheck(out error, out warning))
						{
							errorMessage += error;
							warningMessage += warning;
							result = false;
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// A null setting passes. If the setting's own check fails, its messages are returned
		/// unchanged. Otherwise the OPC UA server certificate is checked only when the "OPC
		/// UA_Tag_Table" worksheet exists and holds at least one variable. In that case the result
		/// and warningMessage come from the certificate check, replacing the earlier warning.
		/// </summary>
		private bool PreCheckFftp01Download(FftpParameterSetting fftpParameterSetting, out string errorMessage, out string warningMessage)
		{
			errorMessage = string.Empty;
			warningMessage = string.Empty;
			if (fftpParameterSetting == null)
			{
				return true;
			}
			if (!fftpParameterSetting.PreDownloadCheck(out errorMessage, out warningMessage))
			{
				return false;
			}
			bool hasOpcuaTags = false;
			GlobalVarWorkSheet opcuaTagTable = this.GetGlobalVarWorkSheetByName("OPC UA_Tag_Table");
			if (opcuaTagTable != null)
			{
				hasOpcuaTags = ((VarWorkSheet)opcuaTagTable).VariableWorkSheet.Any<Variable>();
			}
			// The || short-circuits, so with no OPC UA tags the certificate method is not called
			// and the warning from PreDownloadCheck stays.
			return !hasOpcuaTags || fftpParameterSetting.IsOpcuaServerCertificationValid(out warningMessage);
		}

		/// <summary>
		/// Runs a chain of gates in which each failing gate sets both items and returns. No
		/// connection gives Failure. Unsupported axis or cam services, or a wrong parameter at
		/// address 8, give DoubleConfirm with the item deselected and locked against parent
		/// selection. A validation exception gives Failure. Only CPU module number 32 at version
		/// 4226 or above gets past the switch. The second try then sets the cam item from the
		/// device's synchronization state.
		/// </summary>
		private void PreCheckMotion(DVP_ES3 plc, DeviceInfomation deviceInformation, CancellationToken cancellationToken = default(CancellationToken))
		{
			if (!this.communication.IsConnected)
			{
				this._axisDownloadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
				this._axisDownloadItem.CheckStatus = CheckStatus.Failure;
				this._eCamDownloadItem.Description = Language.COM_DEVICE_COMMUNICATION_FAIL;
				this._eCamDownloadItem.CheckStatus = CheckStatus.Failure;
				return;
			}
			// This parameter is used twice: here its type gates support, and later its BufferValue
			// decides whether the non-retain note is appended.
			PlcParameter plcParameter = this.parameterSetting.GetParameterByAddress(8) as PlcParameter;
			if (!plc.AxisService.IsSupported || !plc.ECamService.IsSupported || plcParameter == null || plcParameter.ParameterType != ParameterType.DataWordWithList32)
			{
				this._axisDownloadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
				this._axisDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
				this._axisDownloadItem.IsSelected = new bool?(false);
				this._axisDownloadItem.CanParentSetSelectedOrIndeterminate = false;
				this._eCamDownloadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
				this._eCamDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
				this._eCamDownloadItem.IsSelected = new bool?(false);
				this._eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
				return;
			}
			try
			{
				plc.AxisService.Validate();
				plc.ECamService.Validate();
				// Case 85 reports the simulator as unsupported. Any other module number reports
				// not supported. Both leave the items deselected.
				switch (deviceInformation.CPUModuleNo)
				{
				case 32:
					if (deviceInformation.CPUModuleVer < 4226)
					{
						string description = string.Format(Language.MOT_FW_Need_To_Upgrade_To, "1.08.20");
						this._axisDownloadItem.Description = description;
						this._axisDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
						this._axisDownloadItem.IsSelected = new bool?(false);
						this._axisDownloadItem.CanParentSetSelectedOrIndeterminate = false;
						this._eCamDownloadItem.Description = description;
						this._eCamDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
						this._eCamDownloadItem.IsSelected = new bool?(false);
						this._eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
						return;
					}
					// Only the axis item is selected and marked downloading here. The cam item's
					// state is decided by the synchronization check below.
					this._axisDownloadItem.CheckStatus = CheckStatus.NoCheckSize;
					this._axisDownloadItem.SetStatus(DownloadStatus.Downloading);
					this._axisDownloadItem.IsSelected = new bool?(true);
					this._axisDownloadItem.CanIndeterminateParentSetSelected = true;
					break;
				case 85:
					this._axisDownloadItem.Description = Language.COM_Not_Supporterd_By_Simulator;
					this._axisDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
					this._axisDownloadItem.IsSelected = new bool?(false);
					this._axisDownloadItem.CanParentSetSelectedOrIndeterminate = false;
					this._eCamDownloadItem.Description = Language.COM_Not_Supporterd_By_Simulator;
					this._eCamDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
					this._eCamDownloadItem.IsSelected = new bool?(false);
					this._eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
					return;
				default:
					this._axisDownloadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
					this._axisDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
					this._axisDownloadItem.IsSelected = new bool?(false);
					this._axisDownloadItem.CanParentSetSelectedOrIndeterminate = false;
					this._eCamDownloadItem.Description = Language.CMS_SystemErrorInfo_NotSupport;
					this._eCamDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
					this._eCamDownloadItem.IsSelected = new bool?(false);
					this._eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
					return;
				}
			}
			catch (InvalidDataException ex)
			{
				this._axisDownloadItem.Description = ex.Message;
				this._axisDownloadItem.CheckStatus = CheckStatus.Failure;
				this._eCamDownloadItem.Description = ex.Message;
				this._eCamDownloadItem.CheckStatus = CheckStatus.Failure;
				return;
			}
			catch (Exception ex)
			{
				this._axisDownloadItem.Description = ex.Message;
				this._axisDownloadItem.CheckStatus = CheckStatus.Failure;
				this._eCamDownloadItem.Description = ex.Message;
				this._eCamDownloadItem.CheckStatus = CheckStatus.Failure;
				return;
			}
			// Reached only on the module-32 path. An exception here marks just the cam item as
			// Failure and skips SetStatus, while the axis item stays selected from above.
			try
			{
				// Example: a BufferValue of 0.0 makes the cam description the synchronized or
				// not-synchronized text, then a new line and the
				// non-retain-initialization-disabled note. Any nonzero value adds nothing.
				string str = (plcParameter.BufferValue == 0.0) ? (Environment.NewLine + Language.MOT_Non_Retain_Initialization_Is_Disabled) : string.Empty;
				// When already synchronized, the cam item is deselected and cannot be re-selected
				// through its parent. When not synchronized, it is preselected with DoubleConfirm
				// and shows progress during the warning.
				if (plc.ECamService.IsSynchronized(cancellationToken))
				{
					this._eCamDownloadItem.Description = Language.COM_Synchronized + str;
					this._eCamDownloadItem.CheckStatus = CheckStatus.NoCheckSize;
					this._eCamDownloadItem.IsSelected = new bool?(false);
					this._eCamDownloadItem.CanParentSetSelectedOrIndeterminate = false;
				}
				else
				{
					this._eCamDownloadItem.IsProgressShownWhileCheckWarning = true;
					this._eCamDownloadItem.Description = Language.COM_Not_Synchornized + str;
					this._eCamDownloadItem.CheckStatus = CheckStatus.DoubleConfirm;
					this._eCamDownloadItem.IsSelected = new bool?(true);
					this._eCamDownloadItem.CanIndeterminateParentSetSelected = true;
				}
				this._eCamDownloadItem.SetStatus(DownloadStatus.Downloading);
			}
			catch (InvalidDataException ex)
			{
				this._eCamDownloadItem.Description = ex.Message;
				this._eCamDownloadItem.CheckStatus = CheckStatus.Failure;
			}
			catch (Exception ex)
			{
				this._eCamDownloadItem.Description = ex.Message;
				this._eCamDownloadItem.CheckStatus = CheckStatus.Failure;
			}
		}

		/// <summary>
		/// Selecting the sender forces each interlocked item that is not already true to true, and
		/// writes the consistency message into the sender's description. Deselecting the sender, or
		/// setting it to indeterminate, changes nothing.
		/// </summary>
		private void DataExchangeItems_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				DownloadItem downloadItem = sender as DownloadItem;
				foreach (DownloadItem interlockItem in downloadItem.InterlockItems)
				{
					bool? isSelected = downloadItem.IsSelected;
					bool flag = true;
					// Passes only when IsSelected is exactly true. Null (indeterminate) and false
					// both fail.
					if (isSelected.GetValueOrDefault() == flag & isSelected != null)
					{
						isSelected = interlockItem.IsSelected;
						flag = true;
						// The message is written only when at least one interlocked item actually
						// had to be switched on.
						if (!(isSelected.GetValueOrDefault() == flag & isSelected != null))
						{
							interlockItem.IsSelected = new bool?(true);
							downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_MSG_DATAEX_PROG_CONSIST");
						}
					}
				}
			}
		}

		/// <summary>
		/// Follows the same one-way rule as the data exchange handler: selecting the sender
		/// switches on every interlocked item, deselecting propagates nothing, and no description
		/// is written.
		/// </summary>
		private void EtherCATItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				DownloadItem downloadItem = sender as DownloadItem;
				foreach (DownloadItem interlockItem in downloadItem.InterlockItems)
				{
					bool? isSelected = downloadItem.IsSelected;
					bool flag = true;
					if (isSelected.GetValueOrDefault() == flag & isSelected != null)
					{
						isSelected = interlockItem.IsSelected;
						flag = true;
						if (!(isSelected.GetValueOrDefault() == flag & isSelected != null))
						{
							interlockItem.IsSelected = new bool?(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Ignores the configuration item's own new value. The data exchange child takes the object
		/// code item's selection instead, so the two stay matched. If either item is not found by
		/// its localized name, nothing changes.
		/// </summary>
		private void ConfigurationItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				DownloadItem dataExchangeItem = (sender as DownloadItem).ChildItems.FirstOrDefault((DownloadItem x) => x.Name == UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"));
				if (dataExchangeItem == null)
				{
					return;
				}
				DownloadItem objectCodeItem = this.device.DownloadItem.ChildItems.FirstOrDefault((DownloadItem x) => x.Name == UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE"));
				if (objectCodeItem == null)
				{
					return;
				}
				dataExchangeItem.IsSelected = objectCodeItem.IsSelected;
			}
		}

		/// <summary>
		/// A selection change on the object code item is pushed to its interlocked items, matched
		/// by localized display name. Initial values follow only when supported and are otherwise
		/// cleared. The Ethernet/IP and data exchange tables always follow. OPC UA tables follow
		/// only when OPC UA is supported, and are cleared where the CPU does not support them.
		/// EtherCAT follows only on a non-simulator driver.
		/// </summary>
		private void ProgrammingItems_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsSelected")
			{
				DownloadItem item = sender as DownloadItem;
				string objectCode = UIFrameworkManager.LanguageManager.GetString("BOP_OBJECT_CODE");
				UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE");
				string iecSourceCode = UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_IEC_SOURCE_CODE");
				string pouComments = UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_POU_COMMENTS");
				string sectionComments = UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_SECTION_COMMENTS");
				string variableComments = UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_VARIABLE_COMMENTS");
				string registerComments = UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_REGISTER_COMMENTS");
				UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_C_SOURCE_CODE");
				if (((item != null) ? item.Name : null) == objectCode)
				{
					// A query expression never yields null, so the branch taken depends only on
					// CheckIsSupportInitialValue.
					IEnumerable<DownloadItem> initialValueItems = from x in item.InterlockItems
					where x.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_INITIAL_VALUE"))
					select x;
					if (this.CheckIsSupportInitialValue() && initialValueItems != null)
					{
						initialValueItems.ForEach(delegate(DownloadItem x)
						{
							x.IsSelected = item.IsSelected;
						});
					}
					else if (initialValueItems != null)
					{
						initialValueItems.ForEach(delegate(DownloadItem x)
						{
							x.IsSelected = new bool?(false);
						});
					}
					IEnumerable<DownloadItem> ethernetIpItems = from x in item.InterlockItems
					where x.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_ETHERNET_IP_TABLE"))
					select x;
					if (ethernetIpItems != null)
					{
						ethernetIpItems.ForEach(delegate(DownloadItem x)
						{
							x.IsSelected = item.IsSelected;
						});
					}
					if (this.IsSupportOpcua)
					{
						IEnumerable<DownloadItem> opcuaItems = from x in item.InterlockItems
						where x.Name.Equals(UIFrameworkManager.LanguageManager.GetString("BOP_OPC_UA_TABLE"))
						select x;
						if (opcuaItems != null)
						{
							opcuaItems.ForEach(delegate(DownloadItem x)
							{
								x.IsSelected = x.CpuNotSupport ? new bool?(false) : item.IsSelected;
							});
						}
					}
					IEnumerable<DownloadItem> dataExchangeItems = from x in item.InterlockItems
					where x.Name.Equals(UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable"))
					select x;
					if (dataExchangeItems != null)
					{
						dataExchangeItems.ForEach(delegate(DownloadItem x)
						{
							x.IsSelected = item.IsSelected;
						});
					}
					if (!this.communication.Setup.CommgrHelper.IsSimulator(this.communication.Setup.CommgrSetup.SetupData.DriverName))
					{
						string etherCAT = UIFrameworkManager.LanguageManager.GetString(PlcEtherCAT.NODE_NAME);
						IEnumerable<DownloadItem> etherCATItems = from x in item.InterlockItems
						where x.Name.Equals(etherCAT)
						select x;
						if (etherCATItems != null)
						{
							etherCATItems.ForEach(delegate(DownloadItem x)
							{
								x.IsSelected = item.IsSelected;
							});
						}
					}
				}
				else if (item.NeedToUpdateCodeUsage && (item?.Name == iecSourceCode || item?.Name == pouComments || item?.Name == sectionComments || item?.Name == variableComments || item?.Name == registerComments))
				{
					// Passes false, so the comment items' current selections decide what is
					// packed.
					this.UpdateItemsCheckStatusAndCodeUsage(false);
				}
			}
		}

		/// <summary>
		/// Finds the four comment items recursively by localized name, then raises
		/// StartDecoratorEvent. It packs the source code with the chosen comment options, reads the
		/// packed file's bytes, and lets the private overload update statuses and usage.
		/// StopDecoratorEvent is raised last. When isInitDownload is true, all comments are packed
		/// whatever their selection.
		/// </summary>
		public void UpdateItemsCheckStatusAndCodeUsage(bool isInitDownload = false)
		{
			DownloadItem pouCommentsItem = this.device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_POU_COMMENTS"));
			DownloadItem sectionCommentsItem = this.device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_SECTION_COMMENTS"));
			DownloadItem variableCommentsItem = this.device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_VARIABLE_COMMENTS"));
			DownloadItem registerCommentsItem = this.device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_REGISTER_COMMENTS"));
			Action startDecoratorEvent = this.StartDecoratorEvent;
			if (startDecoratorEvent != null)
			{
				startDecoratorEvent();
			}
			string compressedSourceCodePath = this.GetCompressedSourceCodePath(isInitDownload, pouCommentsItem, sectionCommentsItem, variableCommentsItem, registerCommentsItem);
			byte[] projectByteArray = this.ReadProjectByteArray(compressedSourceCodePath);
			DownloadItem[] commentItems = new DownloadItem[]
			{
				pouCommentsItem,
				sectionCommentsItem,
				variableCommentsItem,
				registerCommentsItem
			};
			this.UpdateItemsCheckStatusAndCodeUsage(commentItems, projectByteArray);
			Action stopDecoratorEvent = this.StopDecoratorEvent;
			if (stopDecoratorEvent != null)
			{
				stopDecoratorEvent();
			}
		}

		/// <summary>
		/// Does nothing when the packed bytes are null. Otherwise it stores the byte count as Used
		/// on resource entry 1 and checks it against Total. The check runs only when the device is
		/// compiled and connected and neither the data tracer nor the data logger is capturing. If
		/// any condition fails, all items are marked Failure.
		/// </summary>
		private void UpdateItemsCheckStatusAndCodeUsage(DownloadItem[] commentItems, byte[] projectByteArray)
		{
			if (projectByteArray == null)
			{
				return;
			}
			PelreLin.DranoVel.PLC.Devices.PLCDeviceBase progDevice = this.device as PelreLin.DranoVel.PLC.Devices.PLCDeviceBase;
			if (progDevice != null)
			{
				// Used must be set before the comparison below, because that comparison reads this
				// same entry.
				progDevice.ProgResourceList.ElementAt(1).Used = (long)projectByteArray.Length;
			}
			DownloadItem iecSourceCodeItem = this.device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_IEC_SOURCE_CODE"));
			DownloadItem programAndSourceCodeItem = this.device.DownloadItem.GetChildItemByRecursive(UIFrameworkManager.LanguageManager.GetString("BOP_PROGRAM_AND_SOURCE_CODE"));
			if (progDevice.IsCompiled && this.communication.IsConnected && !this.dataTracer.IsCapturing && !this.dataLogger.IsCapturing)
			{
				// Example: Used 120000 against Total 100000 marks the program and IEC source items
				// Failure with the memory-exceeded text. The comment items keep their previous
				// status in that case.
				if (progDevice.ProgResourceList.ElementAt(1).Used > progDevice.ProgResourceList.ElementAt(1).Total)
				{
					programAndSourceCodeItem.CheckStatus = CheckStatus.Failure;
					iecSourceCodeItem.CheckStatus = CheckStatus.Failure;
					iecSourceCodeItem.Description = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_MEM_SOURCECODE_EXCEED");
				}
				else
				{
					programAndSourceCodeItem.CheckStatus = CheckStatus.NoCheckSize;
					iecSourceCodeItem.CheckStatus = CheckStatus.NoCheckSize;
					foreach (DownloadItem commentItem in commentItems)
					{
						commentItem.CheckStatus = CheckStatus.NoCheckSize;
					}
				}
				// Runs on both the over-limit and fit paths, so the program item's description
				// always ends as the usage text.
				DownloadManager.UpdateSourceCodeUsage(progDevice, programAndSourceCodeItem);
				return;
			}
			// Not connected takes priority over not compiled. If the device is connected and
			// compiled but a capture is running, the description is empty, yet every item is still
			// marked Failure.
			string description = string.Empty;
			if (!this.communication.IsConnected)
			{
				description = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
			}
			else if (!progDevice.IsCompiled)
			{
				description = UIFrameworkManager.LanguageManager.GetString("BOP_DEVICE_NOT_COMPILED");
			}
			programAndSourceCodeItem.Description = description;
			programAndSourceCodeItem.CheckStatus = CheckStatus.Failure;
			iecSourceCodeItem.Description = description;
			iecSourceCodeItem.CheckStatus = CheckStatus.Failure;
			foreach (DownloadItem commentItem in commentItems)
			{
				commentItem.Description = description;
				commentItem.CheckStatus = CheckStatus.Failure;
			}
		}

		/// <summary>
		/// Overwrites the description with resource entry 1's usage text, replacing any earlier
		/// message on that item.
		/// </summary>
		private static void UpdateSourceCodeUsage(PelreLin.DranoVel.PLC.Devices.PLCDeviceBase asSeries, DownloadItem programAndSourceCode)
		{
			programAndSourceCode.Description = asSeries.ProgResourceList.ElementAt(1).Usage;
		}

		/// <summary>
		/// Each comment flag is true unless that item's IsSelected is exactly false, so an
		/// indeterminate (null) item still has its comments packed. Example: POU comments null
		/// gives IsDownloadPouCmt true, while false gives false. The packed file's path is
		/// returned, and an empty string is passed by reference as PackProgramSourceCode's text
		/// argument.
		/// </summary>
		private string GetCompressedSourceCodePath(bool isInitDownload, DownloadItem pouCmt, DownloadItem sectionCmt, DownloadItem varCmt, DownloadItem regCmt)
		{
			DownloadProgOption downloadProgOption = new DownloadProgOption();
			string text;
			if (!isInitDownload)
			{
				bool? isSelected = pouCmt.IsSelected;
				bool flag = false;
				// Negates an exact-false test, so both true and null count as included.
				if (!(isSelected.GetValueOrDefault() == flag & isSelected != null))
				{
					downloadProgOption.IsDownloadPouCmt = true;
				}
				else
				{
					downloadProgOption.IsDownloadPouCmt = false;
				}
				isSelected = sectionCmt.IsSelected;
				flag = false;
				if (!(isSelected.GetValueOrDefault() == flag & isSelected != null))
				{
					downloadProgOption.IsDownloadSectionCmt = true;
				}
				else
				{
					downloadProgOption.IsDownloadSectionCmt = false;
				}
				isSelected = varCmt.IsSelected;
				flag = false;
				if (!(isSelected.GetValueOrDefault() == flag & isSelected != null))
				{
					downloadProgOption.IsDownloadVarCmt = true;
				}
				else
				{
					downloadProgOption.IsDownloadVarCmt = false;
				}
				isSelected = regCmt.IsSelected;
				flag = false;
				if (!(isSelected.GetValueOrDefault() == flag & isSelected != null))
				{
					downloadProgOption.IsDownloadRegCmt = true;
				}
				else
				{
					downloadProgOption.IsDownloadRegCmt = false;
				}
			}
			else
			{
				// An initial download packs every comment type regardless of the items'
				// selections.
				downloadProgOption.IsDownloadPouCmt = true;
				downloadProgOption.IsDownloadSectionCmt = true;
				downloadProgOption.IsDownloadVarCmt = true;
				downloadProgOption.IsDownloadRegCmt = true;
			}
			text = string.Empty;
			return this.PackProgramSourceCode(ref text, downloadProgOption);
		}
	}
}
