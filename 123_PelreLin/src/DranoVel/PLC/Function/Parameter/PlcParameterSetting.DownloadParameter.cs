/*
 * Writes the user's editable PLC parameter values into an IO module and reports the outcome in the
 * build error list. DownloadParameterAsync first checks the connection and product function. Under
 * a full-lock loading overlay, it then works on a background task: it collects the writable
 * parameters, reads a value from the module over the Modbus channel and compares it with the
 * device serial number, and packs each configured parameter group into register data. Each
 * contiguous address run is written through the process manager. A successful download is followed
 * by an upload from the module.
 */
using PelreLin.DranoVel.Communication.AsCommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Convert = System.Convert;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
	public partial class PlcParameterSetting : PlcNodeBase,
		PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.ICredential,
		IDisposable,
		IPlcParameterSetting,
		PelreLin.DranoVel.Product.Interface.IChangeProdType,
		PelreLin.DranoVel.Product.Function.Parameter.IParametersUnit,
		INotifyPropertyChanged
	{
		private async Task DownloadParameterAsync()
		{
			// Returns without showing the overlay or adding any error-list entry when the device
			// is offline or has no product function.
			if (!((PelreLin.DranoVel.Product.Function.Communication.IDeviceCommunication)this.PlcResource.Communication).IsConnected
				|| ((PelreLin.DranoVel.Product.DDF.DeviceDescription)this.PlcResource.DeviceDescription).Product.ProductFunction == HWProductFunction.None)
			{
				return;
			}

			// Read after the finally block, so the follow-up upload starts only once the overlay
			// has stopped.
			var isSuccess = true;
			UIFrameworkManager.LoadingDecoratorManager.Start(this, new LoadStateEventArgs(LoadState.Loading, "BOP_DOWNLOADING") { IsLockFull = true });
			try
			{
				await Task.Run(() =>
				{
					// Keys are the integer after the first '-' in Id, or the whole Id when it has
					// no '-'. A non-numeric key or a duplicate key throws here, and the catch
					// below reports it.
					var parameterItems = totalParameter.SelectMany(x => x.Value)
						.OfType<PlcParameter>().Where(x => x.ParameterType != ParameterType.Void && !x.IsReadOnly)
						.ToDictionary(x => int.Parse(x.Id.Substring(x.Id.IndexOf('-') + 1)));

					var module = (Device as PLCModuleBase).UIModuleInstane.Index;
					byte index;
					int address;
					// Worked examples: module 2 gives index 2 and address 0xC61A, while module -1
					// gives index 100 and address 0xC608.
					if (module >= 0)
					{
						index = (byte)module;
						address = 0xC618 + module;
					}
					else
					{
						index = (byte)(99 - module);
						address = 0xC607 - module;
					}
					// The request holds the slave ID, three fixed bytes, a length byte, the 32-bit
					// address in big-endian order and a two-byte tail that the reply must echo.
					var reply1 = new byte[]
					{
						(byte)((IProcessManagerConfiguration)PlcResource.Communication).SlaveID,
						0x42,
						0x02,
						0x00,
						0x06,
						(byte)(address >> 24),
						(byte)(address >> 16),
						(byte)(address >> 8),
						(byte)(address),
						0x00,
						0x01
					};

					byte[] reply2;
					// Short-circuit order matters here: a zero result skips inspecting reply2, and
					// the length check runs before any index. A valid reply echoes the first three
					// request bytes, carries 0x00 0x04, and then echoes the request tail.
					if (((IProcessManagerConfiguration)PlcResource.Communication).ModbusSetup.ModbusComm.SendAndReceive(reply1, reply1.Length, out reply2) == 0
						 || reply2.Length != 9
						 || reply2[3] != 0x00
						 || reply2[4] != 0x04
						 || reply2[5] != reply1[9]
						 || reply2[6] != reply1[10]
						 || reply2[0] != reply1[0]
						 || reply2[1] != reply1[1]
						 || reply2[2] != reply1[2])
					{
						throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
					}

					// The last two bytes form a big-endian value; bytes 0x12 and 0x34 give 0x1234,
					// formatted as "0x1234". The string comparison is exact, so SerialNumber must
					// use uppercase hex.
					int received = (reply2[7] << 8) | reply2[8];
					if (((PelreLin.DranoVel.Product.DDF.DeviceDescription)this.PlcResource.DeviceDescription).Product.SerialNumber != string.Format("0x{0:X4}", received))
					{
						throw new InvalidDataException(Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
					}

					foreach (var item in this.PlcResource.DeviceDescription.UserDefine.ParamRWItems.Where(x => x.ParamNos.Any()))
					{
						// Join follows the order of ParamNos and drops numbers that have no
						// writable parameter. Because of that ordering, address runs below form
						// only when ParamNos lists adjacent registers consecutively.
						var parameters = item.ParamNos.Join(
							parameterItems,
							y => y,
							y => y.Key,
							(y, z) => z.Value);

						// Only write function 0x4253 on holding registers is handled. Any other
						// item throws, which ends the download, but runs already written to the
						// module remain written.
						switch (item.WriteFunc)
						{
							case 0x4253:
								switch (item.AreaCode)
								{
									case PlcAreaCode.HoldingRegister:
										{
											var controller = this.PlcResource.Communication.ProcessManager as ASCommProcessMgr;

											// startAddress marks where the pending run begins, and
											// currentAddress is the next register the run expects.
											// Example: a USInt at 10 and an Int at 11 go out as
											// one 6-byte write at 10, and a following parameter at
											// 20 flushes that write and starts a new run.
											int startAddress = 0;
											int currentAddress = 0;
											var data = new List<byte>();
											foreach (PlcParameter parameter in parameters)
											{
												if (parameter.FieldType == FieldType.Index)
												{
													this.SetAllBitParamToParentParamData(parameter, this);
												}
												if (currentAddress != parameter.Address)
												{
													if (data.Any())
													{
														controller.WriteIOModuleData(1, index, PlcAreaCode.HoldingRegister, startAddress, data);
														data.Clear();
													}
													startAddress = currentAddress = parameter.Address;
												}

												switch (parameter.ParameterType)
												{
													case ParameterType.Byte:
														{
															// A one-byte value fills a whole register, with zero
															// as its high byte.
															if (parameter.Size == 1)
															{
																data.Add(0);
																data.Add((byte)parameter.BufferValue);
																currentAddress++;
															}
															else if (parameter.Size > 0 && parameter.Size % 2 == 0)
															{
																byte[] text;
																switch (parameter.FieldType)
																{
																	case FieldType.TEXT:
																		// Encoding.Unicode produces UTF-16 little-endian,
																		// two bytes per character.
																		text = Encoding.Unicode.GetBytes(parameter.BufferValueText);
																		break;
																	case FieldType.Base64Text:
																	case FieldType.ExtensionPath:
																	case FieldType.UDTPath:
																		// The text is Base64-encoded from its ASCII bytes,
																		// so Size limits the encoded length rather than the
																		// original text.
																		text = Encoding.ASCII.GetBytes(Convert.ToBase64String(Encoding.ASCII.GetBytes(parameter.BufferValueText)));
																		break;
																	default:
																		text = Encoding.ASCII.GetBytes(parameter.BufferValueText);
																		break;
																}
																if (text.Length != parameter.Size)
																{
																	Array.Resize(ref text, parameter.Size);
																}
																data.AddRange(text);
																currentAddress += text.Length >> 1;
															}
															else
															{
																throw new FormatException();
															}
															break;
														}
													case ParameterType.SInt:
														{
															var value = (short)parameter.BufferValue;
															data.Add((byte)(value >> 8));
															data.Add((byte)value);
															currentAddress++;
															break;
														}
													case ParameterType.USInt:
														{
															var value = (ushort)parameter.BufferValue;
															data.Add((byte)(value >> 8));
															data.Add((byte)value);
															currentAddress++;
															break;
														}
													// Registers are big-endian but the low word goes
													// first: 0x12345678 becomes 56 78 12 34.
													case ParameterType.Int:
														{
															var value = (int)parameter.BufferValue;
															data.Add((byte)(value >> 8));
															data.Add((byte)value);
															data.Add((byte)(value >> 24));
															data.Add((byte)(value >> 16));
															currentAddress += 2;
															break;
														}
													case ParameterType.UInt:
														{
															var value = (uint)parameter.BufferValue;
															switch (parameter.FieldType)
															{
																// These field types keep full big-endian order, so
																// 0x12345678 becomes 12 34 56 78.
																case FieldType.Label:
																case FieldType.Time:
																case FieldType.Logical:
																case FieldType.IPv4:
																case FieldType.IPv4Mask:
																case FieldType.IPv4Gateway:
																case FieldType.Date:
																case FieldType.DataTime:
																	data.Add((byte)(value >> 24));
																	data.Add((byte)(value >> 16));
																	data.Add((byte)(value >> 8));
																	data.Add((byte)value);
																	break;
																default:
																	data.Add((byte)(value >> 8));
																	data.Add((byte)value);
																	data.Add((byte)(value >> 24));
																	data.Add((byte)(value >> 16));
																	break;
															}
															currentAddress += 2;
															break;
														}
													case ParameterType.Real:
														{
															var value = (float)parameter.BufferValue;
															unsafe
															{
																// Reinterprets the float's bits as an int without
																// conversion. For example, 1.0f is 0x3F800000 and is
																// sent as 00 00 3F 80.
																var value2 = *(int*)&value;
																data.Add((byte)(value2 >> 8));
																data.Add((byte)value2);
																data.Add((byte)(value2 >> 24));
																data.Add((byte)(value2 >> 16));
															}
															currentAddress += 2;
															break;
														}
													case ParameterType.Lreal:
														{
															var value = (double)parameter.BufferValue;
															unsafe
															{
																// The eight bytes go out as four words, least
																// significant word first, each word big-endian.
																var value2 = *(long*)&value;
																data.Add((byte)(value2 >> 8));
																data.Add((byte)value2);
																data.Add((byte)(value2 >> 24));
																data.Add((byte)(value2 >> 16));
																data.Add((byte)(value2 >> 40));
																data.Add((byte)(value2 >> 32));
																data.Add((byte)(value2 >> 56));
																data.Add((byte)(value2 >> 48));
															}
															currentAddress += 4;
															break;
														}
													default:
														throw new NotSupportedException();
												}
											}
											// Flushes the last pending run, which the loop itself
											// only writes when an address jump occurs.
											if (data.Any())
											{
												controller.WriteIOModuleData(1, index, PlcAreaCode.HoldingRegister, startAddress, data);
											}
											break;
										}
									default:
										throw new NotSupportedException();
								}
								break;
							default:
								throw new NotSupportedException();
						}
					}
				});
				ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Normal, Language.BOP_DOWNLOAD_SUCCESS,
					Language.CMS_PARAMETER_SETTING, DeviceName, string.Empty, null, null, null, null);
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
			}
			catch (Exception ex)
			{
				isSuccess = false;
				ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Error, ex.Message,
					Language.CMS_PARAMETER_SETTING, DeviceName, string.Empty, null, null, null, null);
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Build);
			}
			finally
			{
				// Runs on both success and failure, releasing the full lock taken at the start.
				UIFrameworkManager.LoadingDecoratorManager.Stop(this);
			}
			if (isSuccess)
			{
				// Reads the module back only after a download with no exception.
				await this.DVPUploadFromModuleAsync(false);
			}
		}
	}
}
