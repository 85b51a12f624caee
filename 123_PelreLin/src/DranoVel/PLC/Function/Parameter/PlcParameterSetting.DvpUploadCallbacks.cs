/*
 * Handles the callbacks for moving parameters between this node and the PLC: acknowledgements of
 * each written range of communication settings, the end of an upload, and the end of a download.
 * DVPUploadFromMainDevice collects the upload items and their parameters, subscribes a finish
 * handler, starts the upload and then blocks on paraRecoverAutoResetEvent. OnFinishUploadEvent
 * unsubscribes itself, decodes each returned raw value into its parameter on the UI thread,
 * updates the upload items, raises OnFinishCPUParameterRecover and signals that event. All of
 * these methods share the uploadItem and downloadItem roots, their item lists, the progress
 * counters and the parameter data infos.
 */
using ProgressStatus = PelreLin.DranoVel.Product.Function.ProgressStatus;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using CommResultStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus;
using ResultStatus = PelreLin.DranoVel.Product.Function.ResultStatus;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
	public partial class PlcParameterSetting : PlcNodeBase, ICredential, IDisposable, IPlcParameterSetting, IChangeProdType, IParametersUnit, System.ComponentModel.INotifyPropertyChanged
	{
		#region DVP Upload Callback

		/// <summary>
		/// Called for each range the device acknowledges while communication settings download. On
		/// success it makes each buffered value current. A group's download item completes only
		/// when its highest-address parameter is acknowledged.
		/// </summary>
		private async void OnParameterDownloadEvent_CommunicationSetting(bool status, int address, int number)
		{
			var paramList = GetParameterDataInfoFragmentByRange(this.downloadParameterDataInfo_CommunicationSetting, address, number);

			this.downloadItem.SetStatus(DownloadStatus.Downloading);

			if (paramList != null && paramList.Any())
			{
				foreach (var cpuParam in paramList)
				{
					var cpuParamAddress = cpuParam.ModbusAddress;
					var curParameter = GetParameterByAddress(cpuParamAddress) as PlcParameter;
					// Key is the download item of the first-level group whose parameter list holds
					// this parameter.
					var curParamDownloadItem = this.firstLevelGroupDownloadParam.Find(x => x.Value.Contains(curParameter)).Key;
					if (curParameter != null)
					{
						if (status)
						{
							// The value swap runs on the UI thread, and each swap is awaited
							// before the group check below.
							await Application.Current.Dispatcher.InvokeAsync(() =>
							{
								// The current pair is kept in LastValue/LastValueText before the
								// buffered pair replaces it.
								curParameter.LastValue = curParameter.Value;
								curParameter.LastValueText = curParameter.ValueText;
								curParameter.Value = curParameter.BufferValue;
								curParameter.ValueText = curParameter.BufferValueText;
							});

							var lastParameter = curParameter.ParameterGroup.Parameters.OrderBy(x => x.Address).Last() as PlcParameter;
							// The ProgressStatus None check makes each item count toward progress
							// only once.
							if (curParameter == lastParameter && curParamDownloadItem.ProgressStatus == ProgressStatus.None)
							{
								curParamDownloadItem.ProgressStatus = ProgressStatus.Completed;
								curParamDownloadItem.ResultStatus = ResultStatus.Success;
								curParamDownloadItem.SetStatus(DownloadStatus.Success);

								// Each finished item adds an equal share: with 5 items each adds
								// 20, so the fifth would reach 100 but is held at 99.
								this.downloadItemProgress += (1.00 / downloadItemList.Count() * 100.00);
								if (downloadItemProgress > 99)
								{
									downloadItemProgress = 99;
								}
								this.downloadItem.SetStatus((int)this.downloadItemProgress);
							}
						}
						else
						{
							// On failure the group's item fails at the first reported parameter,
							// whatever its position in the group.
							if (curParamDownloadItem.ProgressStatus == ProgressStatus.None)
							{
								curParamDownloadItem.ProgressStatus = ProgressStatus.Completed;
								curParamDownloadItem.ResultStatus = ResultStatus.Failure;
								curParamDownloadItem.SetStatus(DownloadStatus.Failure);
								this.downloadItemProgress += (1.00 / downloadItemList.Count() * 100.00);
								if (downloadItemProgress > 99)
								{
									downloadItemProgress = 99;
								}
								this.downloadItem.SetStatus((int)this.downloadItemProgress);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns count entries, starting at the entry whose ModbusAddress equals startAddress.
		/// With addresses 100, 101 and 102, start 101 and count 2, it gives 101 and 102. Returns
		/// null when no address matches.
		/// </summary>
		private List<ParameterDataInfo.CPUParameter> GetParameterDataInfoFragmentByRange(ParameterDataInfo curParameterDataInfo, int startAddress, int count)
		{
			List<ParameterDataInfo.CPUParameter> paramList = null;

			// find index by modbus address
			int index = curParameterDataInfo.CPUParameterList.FindIndex(x => x.ModbusAddress == startAddress);
			try
			{
				if (index >= 0)
				{
					paramList = curParameterDataInfo.CPUParameterList.GetRange(index, count);
				}

			}
			catch (Exception)
			{
				// When GetRange throws because the range runs past the end, it takes endPosients -
				// index entries from index instead. endPosients is the last valid position.
				var endPosients = curParameterDataInfo.CPUParameterList.Count - 1;
				paramList = curParameterDataInfo.CPUParameterList.GetRange(index, endPosients - index);
			}
			return paramList;
		}

		/// <summary>
		/// 接收上傳結果。
		/// </summary>
		/// <param name="paramList">結果參數List。</param>
		/// <param name="result">上傳結果。</param>
		private void OnFinishUploadEvent(List<ParameterDataInfo.CPUParameter> paramList, CommResultStatus result)
		{
			//解除監控
			PlcResource.Communication.ProcessManager.OnParameterUploadEvent -= OnParameterUploadEvent;
			PlcResource.Communication.ProcessManager.OnFinishParameterUploadEvent -= OnFinishUploadEvent;

			// Each returned CPU parameter is matched back by Modbus address. Both the shown and
			// the buffered value are written, so they agree with the device.
			if (result == CommResultStatus.Success)
			{
				foreach (var cpuParam in paramList)
				{
					//讀到的PlcParameter(PD)
					PlcParameter curParameter = GetParameterByAddress(cpuParam.ModbusAddress) as PlcParameter;

					object transData = cpuParam.GetValue();

					// Unknown addresses, negative ParamRW_Item values and parameters in the orphan
					// group are skipped.
					if (curParameter != null && curParameter.ParamRW_Item >= 0 && !curParameter.ParameterGroup.IsOrphanParameterGroup)
					{
						try
						{
							// Combobox strings take the converted value as is. Other strings
							// decode the raw bytes as UTF-8 with NUL padding removed.
							if (cpuParam.ValueType.ToString() == "System.String")
							{
								if (curParameter.FieldType == FieldType.Combobox)
								{
									Application.Current.Dispatcher.Invoke(new Action(() =>
									{
										curParameter.ValueText = Convert.ToString(transData);
										curParameter.BufferValueText = Convert.ToString(transData);
									}));
								}
								else
								{
									//對rawData解碼 UTF-8(純文字類):FieldType Text, IPAddress
									byte[] rawData = cpuParam.RawData;
									string displayValue = Encoding.UTF8.GetString(rawData).Replace("\0", string.Empty);

									Application.Current.Dispatcher.Invoke(new Action(() =>
									{
										curParameter.ValueText = displayValue;
										curParameter.BufferValueText = displayValue;
									}));

									//字串是Password欄位類型
									if (curParameter.Configure.IsFieldTypePassword)
									{
										//當前參數值Password Decode
										var strPassword = Convert.FromBase64String(displayValue);
										// The text shown is Base64. For "YWI=" the bytes decode to
										// "ab", so ValueText shows "**" while BufferValueText
										// keeps "ab".
										var strPwd = string.Empty;
										if (strPassword.Length != 0)
										{
											strPwd = Encoding.UTF8.GetString(strPassword).Replace("\0", string.Empty);
										}

										//顯示私人空間Password
										var hiddenPwd = string.Empty;
										foreach (var s in strPwd)
										{
											hiddenPwd += "*";
										}

										Application.Current.Dispatcher.Invoke(new Action(() =>
										{
											curParameter.ValueText = hiddenPwd;
											curParameter.BufferValueText = strPwd;
										}));
									}
								}
							}
							else if (curParameter.Id.Contains('.'))
							{
								// Ids such as "P.3" mark a bit of parent "P". The value goes to
								// the parent, and curParameter now points at the parent.
								string[] ids = curParameter.Id.Split('.');
								curParameter = GetParameterById(ids[0]) as PlcParameter;

								Application.Current.Dispatcher.Invoke(new Action(() =>
								{
									curParameter.Value = Convert.ToDouble(transData);
									curParameter.BufferValue = Convert.ToDouble(transData);
								}));

								//更新子Bit參數
								GetAllUploadBitParamFromParentParamData(curParameter);

								// Copies BufferValue to Value for the children "P.0", "P.1" and so
								// on, stopping at the first missing index.
								int i = 0;
								PlcParameter bitPlcParameter = GetParameterById(curParameter.Id + "." + i) as PlcParameter;
								while (bitPlcParameter != null)
								{
									Application.Current.Dispatcher.Invoke(new Action(() =>
									{
										bitPlcParameter.Value = bitPlcParameter.BufferValue;
									}));

									i++;
									bitPlcParameter = GetParameterById(curParameter.Id + "." + i) as PlcParameter;
								}
							}
							else if ((curParameter.ParameterType == ParameterType.UnsignedInteger && (!curParameter.Configure.IsFieldTypeIPAddress && !curParameter.Configure.IsFieldTypeRegisterComboBox && !curParameter.Configure.IsFieldTypeRegisterStateComboBox) || curParameter.ParameterType == ParameterType.SignedInteger))
							{
								// Swaps the two bytes of each of the first two 16-bit words, then
								// reads a 32-bit number. On a little-endian machine, raw bytes 12
								// 34 56 78 become 34 12 78 56 and read as 0x56781234. Data shorter
								// than four bytes throws and lands in the catch below.
								byte[] data = cpuParam.RawData;

								//Reverse Lo/Hi Word & 當前韌體(ex.3.05.04)起IP/Mac fmtlen=6, 整理size>4作HiLo轉換及判斷參數長度.
								byte[] hiWordData = data.Skip(0).Take(2).ToArray();
								byte[] loWordData = data.Skip(2).Take(2).ToArray();
								Array.Reverse(hiWordData);
								Array.Reverse(loWordData);
								Array.Copy(hiWordData, 0, data, 0, 2);
								Array.Copy(loWordData, 0, data, 2, 2);

								double transValue = 0;

								if (curParameter.ParameterType == ParameterType.UnsignedInteger)
								{
									transValue = BitConverter.ToUInt32(data, 0);
								}
								else
								{
									transValue = BitConverter.ToInt32(data, 0);
								}

								Application.Current.Dispatcher.Invoke(new Action(() =>
								{
									curParameter.Value = transValue;
									curParameter.BufferValue = transValue;
								}));
							}
							else
							{
								// All other types convert the value from GetValue to double.
								Application.Current.Dispatcher.Invoke(new Action(() =>
								{
									curParameter.Value = Convert.ToDouble(transData);
									curParameter.BufferValue = Convert.ToDouble(transData);
								}));
							}
						}
						catch (Exception ex)
						{
							// A failed conversion is logged with its message and its Modbus
							// address, the error list is shown, and the loop goes on with the next
							// parameter.
							ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Error,
								ex.Message, UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), this.DeviceName, string.Empty);
							this.ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Error,
								"The RawData from ModbusAddress " + cpuParam.ModbusAddress + " caused converting error, please check the Parameter Type and Size of source DDF data.",
								UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), this.DeviceName, string.Empty);
							UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
						}
					}
				}

				// After the loop, the item of the last first-level group and the root are marked
				// successful, and the root's description is cleared.
				firstLevelGroupUploadParam.Last().Key.SetStatus(UploadStatus.Success);
				this.uploadItem.SetStatus(UploadStatus.Success);
				this.uploadItem.ProgressStatus = ProgressStatus.Completed;
				this.uploadItem.ResultStatus = ResultStatus.Success;
				this.uploadItem.Description = String.Empty;
			}
			else if (result != CommResultStatus.Success)
			{
				// On any other result, each upload item not yet completed is failed on the UI
				// thread.
				foreach (var paramUploaditem in uploadItemList)
				{
					if (paramUploaditem.ProgressStatus != ProgressStatus.Completed)
					{
						Application.Current.Dispatcher.Invoke(new Action(() =>
						{
							paramUploaditem.ProgressStatus = ProgressStatus.Completed;
							paramUploaditem.ResultStatus = ResultStatus.Failure;
							paramUploaditem.SetStatus(UploadStatus.Failure);
						}));
					}
				}
				this.uploadItem.SetStatus(UploadStatus.Failure);
			}

			// Raised with the result for both success and failure.
			if (OnFinishCPUParameterRecover != null)
			{
				OnFinishCPUParameterRecover(result);
			}
			uploadParameterDataInfo = null;

			// 答應參數上傳結束，讓Async Recover()繼續
			paraRecoverAutoResetEvent.Set();
		}

		/// <summary>
		/// 接收下載結果。
		/// </summary>
		/// <param name="status">下載結果。</param>
		/// <param name="type">通知下載結果失敗的類型。</param>
		/// <param name="exceptionCode">通知下載結果失敗的訊息。</param>
		private void OnFinishDownloadEvent(CommResultStatus status, FailureType type = FailureType.None,
			Enum exceptionCode = null)
		{
			try
			{
				if (status != CommResultStatus.Success)
				{
					// Every download item fails except positions 1 to 3, the communication-setting
					// items, which OnFinishDownloadEvent_CommunicationSetting handles.
					int index = -1;
					foreach (DownloadItem downloadItem in this.downloadItemList)
					{
						index++;

						/* 要跳過通訊設定Item(DeviceName_Header, DisplayName, CountryCode) */
						if (index == 1 || index == 2 || index == 3)
						{
							continue;
						}

						downloadItem.ProgressStatus = ProgressStatus.Completed;
						downloadItem.ResultStatus = ResultStatus.Failure;
						downloadItem.SetStatus(DownloadStatus.Failure);
					}

					// The localized description of the exception code becomes the root's
					// description.
					if (exceptionCode != null)
					{
						int eCode = Convert.ToUInt16(exceptionCode);
						this.downloadItem.Description = EnumHelper.GetLanguageDescription(exceptionCode);
					}

					this.downloadItem.SetStatus(DownloadStatus.Failure);

					// Runs after the exception-code text, so a NaN failure replaces that
					// description.
					if (type == FailureType.DownloadFailByNaN)
					{
						/* 參數設定有變更，讀值和內存比對後覺得不同，但個別參數寫入DTA時檢查到值沒異動，此時會跳出此訊息。 */
						this.downloadItem.Description = Language.HWC_PLC_LABEL_DIFFERENT;
					}
				}

				// Raised for every status, then the download data info is cleared.
				if (OnFinishCPUParameterDonwload != null)
				{
					OnFinishCPUParameterDonwload(status);
				}
				downloadParameterDataInfo = null;
			}
			catch (Exception ex)
			{
				// Any exception is logged and swallowed. If it is thrown early, the event is not
				// raised and the data info is not cleared.
				LogService.Error("Unexpected exception.", ex);
			}
		}

		/// <summary>
		/// 接收下載結果。(通訊設定分開下載)
		/// </summary>
		/// <param name="status">下載結果。</param>
		/// <param name="type">通知下載結果失敗的類型。</param>
		/// <param name="exceptionCode">通知下載結果失敗的訊息。</param>
		private void OnFinishDownloadEvent_CommunicationSetting(CommResultStatus status,
			FailureType type = FailureType.None, Enum exceptionCode = null)
		{
			downloadParameterDataInfo_CommunicationSetting = null;

			//取得Download結果。 (注意，此時尚未讀回來，值及狀態不會改變。)
			if (status == CommResultStatus.Success)
			{
				// Children may already have failed through the per-range callback. One failed
				// child fails the root even though the transfer succeeded.
				var dwonloadItemFailed = this.downloadItem.ChildItems.Any(x => x.Status == DownloadStatus.Failure);
				if (dwonloadItemFailed)
				{
					this.downloadItem.SetStatus(DownloadStatus.Failure);
				}
				else
				{
					this.downloadItem.SetStatus(DownloadStatus.Success);
					this.downloadItem.Description = String.Empty;
				}
			}
			else
			{
				// The same positions 1 to 3 that OnFinishDownloadEvent skips.
				var paramUploadItemList = this.downloadItemList.Skip(1).Take(3);
				foreach (DownloadItem downloadItem in paramUploadItemList)
				{
					downloadItem.ProgressStatus = ProgressStatus.Completed;
					downloadItem.ResultStatus = ResultStatus.Failure;
					downloadItem.SetStatus(DownloadStatus.Failure);
				}

				this.downloadItem.SetStatus(DownloadStatus.Failure);

				if (exceptionCode != null)
				{
					int eCode = Convert.ToUInt16(exceptionCode);
					this.downloadItem.Description = EnumHelper.GetLanguageDescription(exceptionCode);
				}
			}
		}
		#endregion

		#region DVPUpload
		public void DVPUploadFromMainDevice()
		{
			// Does nothing while no upload root item exists.
			if (this.uploadItem != null)
			{
				this.uploadItemProgress = 0;
				this.isCancelCommunicate = false;

				this.uploadItemList.Clear();
				this.uploadParameterList.Clear();

				#region 根據樹狀目錄建立CPUUploadParamList
				// Each child UploadItem is matched by name to a first-level group. The item goes
				// into uploadItemList and the group's parameters into uploadParameterList.
				// BIT_MASKING parameters first have their bits folded into the parent's data.
				for (int i = 0; i < this.uploadItem.ChildItemCount; i++)
				{
					UploadItem paramUploadItem = this.uploadItem.GetChildItem(i) as UploadItem;
					if (paramUploadItem != null)
					{
						uploadItemList.Add(paramUploadItem);

						var curUploadItemPair = firstLevelGroupUploadParam.Find(x => x.Key.Name == paramUploadItem.Name);
						var curParameterList = curUploadItemPair.Value;

						if (curParameterList != null)
						{
							foreach (var item in curParameterList)
							{
								PlcParameter parameter = item as PlcParameter;
								if (parameter.FieldType == FieldType.BIT_MASKING)
								{
									SetAllBitParamToParentParamData(parameter, this);
								}
								uploadParameterList.Add(parameter);
							}
						}
					}

				}
				#endregion

				// A cancelled run marks the root as failed with a description and starts no
				// upload.
				if (isCancelCommunicate)
				{
					this.uploadItem.SetStatus(UploadStatus.Failure);
					this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT");
					return;
				}
				else
				{
					this.uploadItem.SetStatus(UploadStatus.ReadyForUpload);
				}

				ParameterDataInfo paramDataInfo = null;
				// The data info built from the collected parameters is stored before the upload
				// starts.
				SetCPUUploadParameterDataInfo(out paramDataInfo);
				this.uploadParameterDataInfo = paramDataInfo;
				// Subscribing before starting makes sure the completion callback can't be missed.
				PlcResource.Communication.ProcessManager.OnFinishParameterUploadEvent += OnFinishUploadEvent_DVP;
				PlcResource.Communication.ProcessManager.ExeControllerUploadPLCParameter(paramDataInfo);


				// 此時已開始以TCP上傳參數給UI，故在這裡Wait，直到上傳完成 => 答應Set
				paraRecoverAutoResetEvent.WaitOne();
			}
		}
		#endregion
	}
}
