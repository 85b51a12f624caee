/*
 * Validates buffered parameter values, encodes them into module CR registers and writes them to a
 * connected module, then reports the result and reads the values back. DVPModuleDownloadAsync
 * checks every editable, visible parameter first and then passes the register list to
 * DVPDownloadToModule, which checks its guards, shows a loading overlay, hooks a one-shot
 * completion handler and starts the write. The two AIO methods split the registers by product
 * type: one encodes only the mode-setting parameters, the other sends all remaining registers.
 * OnFinishModuleDownloadEvent commits buffered values after a module-setting download, clears the
 * shared ModuleParameterList and IOModuleDataInfo, and signals AutoResetEvent to release whoever
 * waits on it.
 */
using static PelreLin.DranoVel.Plc.Function.HWConfig.HWCommunicationManager;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Product.Interface;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Text;
using PelreLin.DranoVel.Product.Function.Communication;
using System.Threading.Tasks;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
	public partial class PlcParameterSetting : PlcNodeBase, IPlcParameterSetting, ICredential
	{
		/// <summary>
		/// Completion handler for a module-setting download; on success it moves each parameter's
		/// buffered value into its current value and keeps the old value in
		/// LastValue/LastValueText.
		/// </summary>
		private void OnFinishModuleDownloadEvent(ResultStatus status)
		{
			// Detaching all three handlers first means this completion code runs only once per
			// download, whatever the status.
			PlcResource.Communication.ProcessManager.OnDiffLabelNameEvent -= OnLabelNameDiffEvent;
			PlcResource.Communication.ProcessManager.OnProgressModuleSettingDownloadEvent -= OnModuleParameterDownloadEvent;
			PlcResource.Communication.ProcessManager.OnFinishModuleSettingDownloadEvent -= OnFinishModuleDownloadEvent;
			// A failed status skips the commit, but the clean-up and signal at the end still run.
			if (status == ResultStatus.Success)
			{
				foreach (KeyValuePair<ModuleLocation, PlcParameterSetting> keyValuePair in ModuleParameterList)
				{
					PlcParameterSetting plcParameterSetting = (PlcParameterSetting)keyValuePair.Value;
					// Tracks which dotted group prefixes have been committed for this setting, so
					// each group is handled once even though every member parameter is listed.
					HashSet<string> committedGroups = new HashSet<string>();
					foreach (IParameterItem iparameterItem in plcParameterSetting.GetAllParameters(plcParameterSetting))
					{
						PlcParameter? plcParameter = (PlcParameter)iparameterItem;
						if (plcParameter != null)
						{
							// An id such as "P.0" marks a member of group "P"; the group is
							// committed as a whole, starting from the parameter whose id is the
							// part before the first dot.
							if (plcParameter.Id.Contains('.'))
							{
								string[] array = plcParameter.Id.Split(new char[]
								{
									'.'
								});
								if (!committedGroups.Add(array[0]))
								{
									continue;
								}
								plcParameter = (plcParameterSetting.GetParameterById(array[0], false) as PlcParameter);
								int num = 0;
								// Members are looked up as parent id plus ".0", ".1" and so on,
								// and the walk stops at the first missing index; with members P.0,
								// P.1 and P.3, only P.0 and P.1 are committed.
								for (PlcParameter? plcParameter2 = (plcParameterSetting.GetParameterById(plcParameter.Id + "." + num.ToString(), false) as PlcParameter); plcParameter2 != null; plcParameter2 = (plcParameterSetting.GetParameterById(plcParameter.Id + "." + num.ToString(), false) as PlcParameter))
								{
									plcParameter2.LastValue = plcParameter2.Value;
									plcParameter2.LastValueText = plcParameter2.ValueText;
									plcParameter2.Value = plcParameter2.BufferValue;
									num++;
								}
							}
							else
							{
								plcParameter.LastValue = plcParameter.Value;
								plcParameter.LastValueText = plcParameter.ValueText;
								plcParameter.Value = plcParameter.BufferValue;
								// Password fields show one asterisk per buffered character, so a
								// buffered "abc" is displayed as "***".
								if (plcParameter.Configure.IsFieldTypePassword)
								{
									string text = string.Empty;
									string bufferValueText = plcParameter.BufferValueText;
									int i = 0;
									while (i < bufferValueText.Length)
									{
										_ = bufferValueText[i];
										text += "*";
										i++;
									}
									plcParameter.ValueText = text;
								}
								else
								{
									plcParameter.ValueText = plcParameter.BufferValueText;
								}
							}
						}
					}
				}
			}
			// Runs on both success and failure, so the shared module data never outlives a
			// download and the waiting thread is always released.
			ModuleParameterList = null;
			IOModuleDataInfo = null;
			AutoResetEvent.Set();
		}

        /// <summary>
        /// Checks all buffered values before anything is sent; when any value is invalid, nothing
        /// is downloaded and each error appears in the output list.
        /// </summary>
        public Task DVPModuleDownloadAsync()
        {
            // Read-only and hidden parameters are left out, because the user can't edit them.
            List<PlcParameter> erroredParameters = GetAllParameters(this)
                .OfType<PlcParameter>()
                .Where(x => !x.IsReadOnly && !x.IsHiddenParameter && x.IsBufferValueTextFormatErrorOrOutOfRange)
                .ToList()!;

            if (erroredParameters.Any())
            {
				foreach (var x in erroredParameters)
				{
					ErrorListManager.AddItem(
							ErrorListType.OutputMessages,
							ErrorListItemType.Failed,
							Language.BOP_DOWNLOAD_FAIL,
							Language.CMS_PARAMETER_SETTING,
							x.ParameterGroup.Name + @"\" + x.Description + " : " + x.BufferValueTextVerifyErrorMessage,
							string.Empty);

					// The output layout is shown again for each reported parameter, so it stays
					// visible after the last error.
					UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
				}

                // Returns an already-completed task, so the caller can't tell a rejected download
                // from a started one.
                return Task.CompletedTask;
			}
		

			LogService.Info($"[{DeviceName}] - {nameof(PlcParameterSetting)}.{nameof(this.DVPModuleDownloadAsync)}(): Start");

			// Devices with this one QIPCode use DownloadParameterAsync, and only in that case does
			// the returned task track the work.
			if (PlcResource.DeviceDescription.QIPCode == "0001000002003402")
			{
				return DownloadParameterAsync();
			}

			// The CR write only starts here, and the task completes at once; the outcome is
			// reported later by DVPModule_OnFinishSetCRValueEvent.
			this.DVPDownloadToModule(this.GetDownloadDVPModuleRegisterList());
            return Task.CompletedTask;
        }

		/// <summary>
		/// Downloads only the AIO mode-setting parameters ("Param-n" for the range chosen by
		/// product type), encoded as CR register bytes; uses unsafe code to read the raw bytes of
		/// float and double values.
		/// </summary>
		public unsafe void DVP_AIO_ModuleModeSettingDownload()
		{
			List<RegisterDataInfo> list = [];
			int num = 0;
			int num2 = 0;
			// Stays true unless a parameter fails validation; the loop keeps going so that every
			// error is reported, but any failure stops the download.
			bool constrainCheckPassFlag = true;
			// The first list that contains the product type sets the range: 1..4, 2..2, 2..3, 2..5
			// or 2..7.
			if (PlcResource.DeviceDescription.Product.ProdType != null)
			{
				string prodType = PlcResource.DeviceDescription.Product.ProdType;
				if (this.AIO_ModeSettingParam_1234.Any((prodType1) => prodType1 == prodType))
				{
					num = 1;
					num2 = 4;
				}
				else
				{
					prodType = PlcResource.DeviceDescription.Product.ProdType;
					if (this.AIO_ModeSettingParam_2.Any((prodType0) => prodType0 == prodType))
					{
						num = 2;
						num2 = 2;
					}
					else
					{
						prodType = PlcResource.DeviceDescription.Product.ProdType;
						if (this.AIO_ModeSettingParam_23.Any((prodType0) => prodType0 == prodType))
						{
							num = 2;
							num2 = 3;
						}
						else
						{
							prodType = PlcResource.DeviceDescription.Product.ProdType;
							if (this.AIO_ModeSettingParam_2345.Any((prodType1) => prodType1 == prodType))
							{
								num = 2;
								num2 = 5;
							}
							else
							{
								prodType = PlcResource.DeviceDescription.Product.ProdType;
								if (this.AIO_ModeSettingParam_234567.Any((prodType1) => prodType1 == prodType))
								{
									num = 2;
									num2 = 7;
								}
							}
						}
					}
				}
			}
			// With a null or unmatched product type, the range stays 0..0 and the list stays
			// empty, so DVPDownloadToModule returns without writing.
			if (num != 0 && num2 != 0)
			{
				// Only parameters whose id is in this set are written to a register.
				HashSet<string> registerAddress_ParameterIDList = this.GetModuleParamNoInfo().ToHashSet<string>();
				for (int i = num; i <= num2; i++)
				{
					PlcParameter? plcParameter = this.GetParameterById("Param-" + i.ToString(), false) as PlcParameter;
					string text = string.Empty;
					// A parameter with an error still gets the later steps skipped, because the
					// non-empty error text fails the check below.
					if (plcParameter.IsBufferValueTextFormatErrorOrOutOfRange)
					{
						constrainCheckPassFlag = false;
						text = plcParameter.ParameterGroup.Name + @"\" + plcParameter.Description + " : " + plcParameter.BufferValueTextVerifyErrorMessage;
						ErrorListManager.AddItem(
							ErrorListType.OutputMessages,
							ErrorListItemType.Failed,
							UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_FAIL"),
							UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
							text,
							"");
						UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
					}
					if (string.IsNullOrEmpty(text))
					{
						// Bit-type parameters are folded into their parent parameter's data before
						// encoding.
						if (plcParameter.FieldType == FieldType.BitType)
						{
							SetAllBitParamToParentParamData(plcParameter, this);
						}
						if (!plcParameter.IsReadOnly && registerAddress_ParameterIDList.Contains(plcParameter.Id))
						{
							ParameterType parameterType = plcParameter.ParameterType;
							byte[] buffer;
							switch (parameterType)
							{
								case ParameterType.String:
								{
									// A one-byte string goes out as a full 16-bit word, with a
									// zero high byte and the value in the low byte.
									if (plcParameter.Size == 1)
									{
										buffer = [
											0,
											(byte)plcParameter.BufferValue
										];
									}
									else if (plcParameter.Size > 0 && plcParameter.Size % 2 == 0)
									{
										// ComList text is sent as UTF-16 little-endian bytes, and
										// the three custom types as ASCII Base64, so "AB" becomes
										// the four bytes of "QUI=".
										switch (plcParameter.FieldType)
										{
											case FieldType.ComList:
												buffer = Encoding.Unicode.GetBytes(plcParameter.BufferValueText);
												break;
											case FieldType.CustomCanChange:
											case FieldType.CustomIPList:
											case FieldType.ErrorLog:
												buffer = Encoding.ASCII.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes(plcParameter.BufferValueText)));
												break;
											default:
												buffer = Encoding.ASCII.GetBytes(plcParameter.BufferValueText);
												break;
										}
										// Pads with zero bytes or truncates to the declared size;
										// Size 4 with text "AB" becomes 41 42 00 00.
										if (buffer.Length != plcParameter.Size)
										{
											Array.Resize<byte>(ref buffer, plcParameter.Size);
										}
									}
									else
									{
										// Odd sizes above one, and sizes of zero or less, throw
										// here; the exception leaves the method and nothing is
										// downloaded.
										throw new FormatException();
									}
									break;
								}
								case ParameterType.Int16:
								{
									// Each 16-bit value is sent high byte first: 0x1234 becomes 12
									// 34.
									short num3 = (short)plcParameter.BufferValue;
									buffer = [
										(byte)(num3 >> 8),
										(byte)num3
									];
									break;
								}
								case ParameterType.UInt16:
								{
									ushort num4 = (ushort)plcParameter.BufferValue;
									buffer = [
										(byte)(num4 >> 8),
										(byte)num4
									];
									break;
								}
								// A 32-bit value is sent low word first, each word high byte
								// first: 0x12345678 becomes 56 78 12 34.
								case ParameterType.Int32:
								{
									int num5 = (int)plcParameter.BufferValue;
									buffer = [
										(byte)(num5 >> 8),
										(byte)num5,
										(byte)(num5 >> 24),
										(byte)(num5 >> 16)
									];
									break;
								}
								case ParameterType.UInt32:
								{
									uint num6 = (uint)plcParameter.BufferValue;
									switch (plcParameter.FieldType)
									{
										// These field types are sent in plain big-endian order:
										// 0x12345678 becomes 12 34 56 78.
										case FieldType.BinaryData:
										case FieldType.CustomList:
										case FieldType.CustomDecimalList:
										case FieldType.UInt64Digital:
										case FieldType.Integer64Digital:
										case FieldType.RawDigital:
										case FieldType.IPAddress:
										case FieldType.SubnetMask:
											buffer = [
												(byte)(num6 >> 24),
												(byte)(num6 >> 16),
												(byte)(num6 >> 8),
												(byte)num6
											];
											break;
										// Every other UInt32 field uses the same word-swapped
										// layout as Int32.
										default:
											buffer = [
												(byte)(num6 >> 8),
												(byte)num6,
												(byte)(num6 >> 24),
												(byte)(num6 >> 16)
											];
											break;
									}
									break;
								}
								// Gives the word-swapped layout of Int32 on both host byte orders;
								// 1.0f (0x3F800000) becomes 00 00 3F 80.
								case ParameterType.Float:
								{
									float f = (float)plcParameter.BufferValue;
									byte* ptr = (byte*)(&f);
									if (BitConverter.IsLittleEndian)
									{
										buffer = [
											ptr[1],
											*ptr,
											ptr[3],
											ptr[2]
										];
									}
									else
									{
										buffer = [
											ptr[2],
											ptr[3],
											*ptr,
											ptr[1]
										];
									}
									break;
								}
								// The 16-bit words go from least to most significant, each high
								// byte first; 1.0 (0x3FF0000000000000) becomes 00 00 00 00 00 00
								// 3F F0.
								case ParameterType.Double:
								{
									double num7 = plcParameter.BufferValue;
									byte* ptr2 = (byte*)(&num7);
									if (BitConverter.IsLittleEndian)
									{
										buffer = [
											ptr2[1],
											*ptr2,
											ptr2[3],
											ptr2[2],
											ptr2[5],
											ptr2[4],
											ptr2[7],
											ptr2[6]
										];
									}
									else
									{
										buffer = [
											ptr2[6],
											ptr2[7],
											ptr2[4],
											ptr2[5],
											ptr2[2],
											ptr2[3],
											*ptr2,
											ptr2[1]
										];
									}
									break;
								}
								default:
									// Any other parameter type aborts the whole download with an
									// exception.
									throw new NotImplementedException();
							}
							// The register name is "CR" followed by the parameter address, so
							// address 2 gives "CR2".
							RegisterDataInfo registerDataInfo = new()
							{
								RegisterAddress = (uint)plcParameter.Address,
								RegisterName = string.Format("CR{0}", plcParameter.Address)
							};
							registerDataInfo.setRegisterValueHex(buffer, buffer.Length);
							list.Add(registerDataInfo);
						}
					}
				}
			}
			if (constrainCheckPassFlag)
			{
				this.DVPDownloadToModule(list);
			}
		}

		/// <summary>
		/// Downloads every module register except the AIO mode-setting ones, which are handled by
		/// DVP_AIO_ModuleModeSettingDownload.
		/// </summary>
		public void DVP_AIO_NoneModuleModeSettingDownload()
		{
			IList<RegisterDataInfo> downloadDVPModuleRegisterList = GetDownloadDVPModuleRegisterList();
			if (PlcResource.DeviceDescription.Product.ProdType != null)
			{
				string prodType = PlcResource.DeviceDescription.Product.ProdType;
				// Takes out the registers at the addresses of the mode-setting range; the ranges
				// and their order of checks match those in DVP_AIO_ModuleModeSettingDownload.
				if (AIO_ModeSettingParam_1234.Any((prodType1) => prodType1 == prodType))
				{
					int num = 1;
					while (num <= 4)
					{
						// The lambda captures num, but FirstOrDefault runs at once, so each lookup
						// uses the current address.
						RegisterDataInfo? registerDataInfo = downloadDVPModuleRegisterList.FirstOrDefault((registerItem2) => registerItem2.RegisterAddress == num);
						downloadDVPModuleRegisterList.Remove(registerDataInfo);
						int num2 = num;
						num = num2 + 1;
					}
				}
				else
				{
					prodType = PlcResource.DeviceDescription.Product.ProdType;
					if (AIO_ModeSettingParam_2.Any((prodType0) => prodType0 == prodType))
					{
						int num = 2;
						while (num <= 2)
						{
							RegisterDataInfo? registerDataInfo2 = downloadDVPModuleRegisterList.FirstOrDefault((registerItem1) => registerItem1.RegisterAddress == num);
							downloadDVPModuleRegisterList.Remove(registerDataInfo2);
							int num2 = num;
							num = num2 + 1;
						}
					}
					else
					{
						prodType = PlcResource.DeviceDescription.Product.ProdType;
						if (AIO_ModeSettingParam_23.Any((prodType0) => prodType0 == prodType))
						{
							int num = 2;
							while (num <= 3)
							{
								RegisterDataInfo? registerDataInfo3 = downloadDVPModuleRegisterList.FirstOrDefault((registerItem1) => registerItem1.RegisterAddress == num);
								downloadDVPModuleRegisterList.Remove(registerDataInfo3);
								int num2 = num;
								num = num2 + 1;
							}
						}
						else
						{
							prodType = PlcResource.DeviceDescription.Product.ProdType;
							if (AIO_ModeSettingParam_2345.Any((prodType1) => prodType1 == prodType))
							{
								int num = 2;
								while (num <= 5)
								{
									RegisterDataInfo? registerDataInfo4 = downloadDVPModuleRegisterList.FirstOrDefault((registerItem1) => registerItem1.RegisterAddress == num);
									downloadDVPModuleRegisterList.Remove(registerDataInfo4);
									int num2 = num;
									num = num2 + 1;
								}
							}
							else
							{
								prodType = PlcResource.DeviceDescription.Product.ProdType;
								if (AIO_ModeSettingParam_234567.Any((prodType0) => prodType0 == prodType))
								{
									int num = 2;
									while (num <= 7)
									{
										RegisterDataInfo? registerDataInfo5 = downloadDVPModuleRegisterList.FirstOrDefault((registerItem1) => registerItem1.RegisterAddress == num);
										downloadDVPModuleRegisterList.Remove(registerDataInfo5);
										int num2 = num;
										num = num2 + 1;
									}
								}
							}
						}
					}
				}
			}
			bool flag = true;
			// Only parameters mapped to the remaining registers are checked, so a mode-setting
			// parameter with an error doesn't block this download.
			foreach (RegisterDataInfo registerItem in downloadDVPModuleRegisterList)
			{
				// The register address is cut to 16 bits to match the parameter address type.
				foreach (IParameterItem parameterItem in this.GetAllParameters(this).Where((parameterItem) => parameterItem.Address == (ushort)registerItem.RegisterAddress))
				{
					PlcParameter? plcParameter = parameterItem as PlcParameter;
					if (!plcParameter.IsReadOnly && !plcParameter.IsHiddenParameter)
					{
						string text = string.Empty;
						if (plcParameter.IsBufferValueTextFormatErrorOrOutOfRange)
						{
							flag = false;
							text = plcParameter.ParameterGroup.Name + @"\" + plcParameter.Description + " : " + plcParameter.BufferValueTextVerifyErrorMessage;
							ErrorListManager.AddItem(
								ErrorListType.OutputMessages,
								ErrorListItemType.Failed,
								UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_FAIL"),
								UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
								text,
								"");
							UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
						}
					}
				}
			}
			if (flag)
			{
				this.DVPDownloadToModule(downloadDVPModuleRegisterList);
			}
		}

		/// <summary>
		/// Writes the given registers to the module; every early return happens before the overlay
		/// starts and the handler is hooked, so no completion event follows.
		/// </summary>
		public void DVPDownloadToModule(IList<RegisterDataInfo> regList)
		{
			// A disconnected link, a General-function product and an empty list all end the call
			// quietly, with no message.
			if (!PlcResource.Communication.IsConnected)
			{
				return;
			}
			if (PlcResource.DeviceDescription.Product.ProductFunction == HWProductFunction.General)
			{
				return;
			}
			if (regList == null || !regList.Any<RegisterDataInfo>())
			{
				return;
			}
			short orderIndex;
			// The order index is the serial number from its third character on, read as hex: a
			// tail of "1A" gives 26. A tail that doesn't fit 16 bits fails, and the serial number
			// needs at least two characters.
			if (!short.TryParse(PlcResource.DeviceDescription.Product.SerialNumber.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out orderIndex))
			{
				this.ErrorListManager.AddItem(
					ErrorListType.OutputMessages,
					ErrorListItemType.Failed,
					Language.BOP_DOWNLOAD_FAIL,
					Language.CMS_PARAMETER_SETTING,
					this.DeviceName,
					string.Empty);
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
				return;
			}
			int moduleIndex;
			try
			{
				// The module's position is resolved through the event; an
				// InvalidOperationException is reported as a failed download instead of being
				// thrown.
				moduleIndex = this.EventGetModuleIndex(this);
			}
			catch (InvalidOperationException ex)
			{
				this.ErrorListManager.AddItem(
					ErrorListType.OutputMessages,
					ErrorListItemType.Failed,
					Language.BOP_DOWNLOAD_FAIL,
					Language.CMS_PARAMETER_SETTING,
					this.DeviceName,
					string.Empty);
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
				LogService.Error("Invalid operation.", ex);
				return;
			}
			// Locks the whole UI until the completion handler stops the overlay.
			UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.LoadBegin, "BOP_DOWNLOADING") { IsLockFull = true });
			this.decoratorTimer.Start();
			// Removing the handler before adding it again keeps at most one subscription, so
			// repeated downloads don't stack up completion callbacks.
			PlcResource.Communication.ProcessManager.OnFinishSetCRValueEvent -= this.DVPModule_OnFinishSetCRValueEvent;
			PlcResource.Communication.ProcessManager.OnFinishSetCRValueEvent += this.DVPModule_OnFinishSetCRValueEvent;
			PlcResource.Communication.ProcessManager.ExeSetCRValue(moduleIndex, orderIndex, regList);
		}

		/// <summary>
		/// One-shot completion handler for the CR write; it reports the outcome in the output list,
		/// reads the values back on success and stops the overlay.
		/// </summary>
		private async void DVPModule_OnFinishSetCRValueEvent(string errorMsg, ResultStatus rlt)
		{
			// Detaching first keeps this handler from running again for a later, unrelated CR
			// write.
			PlcResource.Communication.ProcessManager.OnFinishSetCRValueEvent -= this.DVPModule_OnFinishSetCRValueEvent;
			if (rlt == ResultStatus.Success)
			{
				// When totalParameter is empty, a successful write is not reported and no
				// read-back happens.
				if (this.totalParameter.Count != 0)
				{
					this.ErrorListManager.AddItem(
						ErrorListType.OutputMessages,
						ErrorListItemType.Success,
						UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_SUCCESS"),
						UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
						this.DeviceName,
						"");
					UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
					// Reads the module's values back after a successful write; the overlay stays
					// up until this finishes, because Stop comes after the await.
					await this.DVPUploadFromModuleAsync(false);
				}
			}
			else
			{
				this.ErrorListManager.AddItem(
					ErrorListType.OutputMessages,
					ErrorListItemType.Failed,
					UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_FAIL"),
					UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"),
					this.DeviceName,
					"");
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.OutputMessages);
			}
            // Logs under the DVPModuleDownloadAsync name, so this "End" entry pairs with the
            // "Start" entry logged there.
            LogService.Info($"[{this.DeviceName}] - {nameof(PlcParameterSetting)}.{nameof(this.DVPModuleDownloadAsync)}(): End");
            UIFrameworkManager.LoadingDecoratorManager.Stop();
        }
    }
}
