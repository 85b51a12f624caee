/*
 * Builds the AS-series hardware-configuration download files from this node's racks and modules.
 * SaveDlhwFile gathers a parameter block and a device entry for each module into an HwDlhwInfo. It
 * then turns the packet data from AsPacketHWCONFIGDownload into CRC-terminated binary blocks,
 * renders them as uppercase hex, and passes the result to HwConfigConverter.SaveHwDlhw. SaveExFile
 * passes ex data for the main module, and then for each qualifying As00Scm module, to
 * HwConfigConverter.SaveHwEx. Both methods return OK(true) without saving anything when the main
 * module's configuration is As00ScmFEN02, and return WrongCpuValue for any other product line.
 */
using SolsaVel.Communication.AsSeries;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using As00ScmFEN02 = SolsaVel.Network.DeviceBase.As00ScmFEN02;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SolsaVel.Network.Structure
{
	public partial class NodeInfo_AS : NodeInfoBase
	{
		/// <summary>
		/// Produces the dlhw file at path, or a failure result. Any exception thrown while the data
		/// is built is returned as a failure holding the exception text instead of being thrown to
		/// the caller.
		/// </summary>
		public override MyResult<bool> SaveDlhwFile(string path)
		{
			ModuleBase mainModuleBase = GetMainModuleBase();
			// An As00ScmFEN02 main module counts as success and writes nothing.
			if (mainModuleBase.FieldBus.HardwareConfiguration is As00ScmFEN02)
			{
				return MyResult<bool>.OK(true);
			}
			RoughProductSeries prodSeries = mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries;
			// Only the AS series continues; any other series fails before any data is built.
			if (prodSeries != RoughProductSeries.AS)
			{
				return MyResult<bool>.Failure(Language.Message.WrongCpuValue);
			}
			DeviceType deviceType = RoughProductSeriesToDeviceTypeConverter(prodSeries);
			// AsSeriesInfo is built once here, and every binary block serialized below reads from
			// it.
			HwDlhwInfo hwDlhwInfo = new HwDlhwInfo
			{
				DeviceType = deviceType,
				AsSeriesInfo = AsPacketHWCONFIGDownload()
			};
			try
			{
				// The same rack sequence is walked again to build device entries and is counted
				// for RowCount.
				IEnumerable<Guid> allRackId = GetAllRackId();
				foreach (Guid rackId in allRackId)
				{
					foreach (ModuleBase moduleBase in GetModuleBaseListByDirection(rackId, AppendDirection.Right))
					{
						ModuleBlock moduleBlock = new ModuleBlock();
						GetModuleLocation(moduleBase, out int rackIndex, out int slotIndex);
						// The int is joined to a string here, so the result is concatenated, not
						// added. For example, rack 1 and slot 3 give "13", and rack 1 and slot 12
						// give "112".
						moduleBlock.BlockNumber = rackIndex + slotIndex.ToString();
						// Parameters are emitted in Param_N order, whatever their order in the
						// source list.
						foreach (IDdfParameterValue parameterValue in from x in moduleBase.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList
						                                     orderby x.Param_N
						                                     select x)
						{
							Param param = new Param
							{
								Param_N = parameterValue.Param_N
							};
							string value = parameterValue.Value;
							// The "0x" prefix is removed so the bare hex digits can be padded
							// before it is added back.
							string text = value.Replace("0x", string.Empty);
							text = text.Replace("0x", string.Empty);
							// A u8 takes GetValue() as it is. A u16 is padded to 4 digits, so
							// "0x1F" becomes "0x001F". A u32 is padded to 8 digits, giving
							// "0x0000001F". Any other type only gets the prefix. PadLeft never
							// shortens longer input.
							if (parameterValue.Type == "u8")
							{
								value = parameterValue.GetValue();
							}
							else if (parameterValue.Type == "u16")
							{
								value = "0x" + text.PadLeft(4, '0');
							}
							else if (parameterValue.Type == "u32")
							{
								value = "0x" + text.PadLeft(8, '0');
							}
							else
							{
								value = "0x" + text;
							}
							param.Value = value;
							param.Type = parameterValue.Type;
							// A Size that is not numeric throws here, and the catch turns that
							// into a failure result.
							param.Size = uint.Parse(parameterValue.Parameter.Size);
							param.FieldType = parameterValue.FieldType;
							// BitPar parameters are tagged "b"; every other field type is tagged
							// "w".
							param.DataType = ((param.FieldType == FieldType.BitPar) ? "b" : "w");
							moduleBlock.ParamList.Add(param);
						}
						// MaxParmInst counts the parameter numbers of the module's PLC read
						// entries. For the main module it uses ReadFunc values containing
						// "0x4221", and for other modules "0x4258". For example, two matching
						// entries listing 3 and 2 numbers give 5.
						int maxParamCount = 0;
						foreach (IParamRW paramRW in moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.ParamRWList)
						{
							if (moduleBase.IsMainModule && paramRW.ReadFunc.Contains("0x4221"))
							{
								List<uint> paramNoList = paramRW.ParamNo.SplitParamNoToList();
								maxParamCount += paramNoList.Count;
							}
							else if (!moduleBase.IsMainModule && paramRW.ReadFunc.Contains("0x4258"))
							{
								List<uint> paramNoList = paramRW.ParamNo.SplitParamNoToList();
								maxParamCount += paramNoList.Count;
							}
						}
						moduleBlock.MaxParmInst = maxParamCount;
						// The same DDF version is stored both as a number and as its original
						// string.
						moduleBlock.Version = (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
						moduleBlock.VersionString = moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion;
						hwDlhwInfo.ModuleBlockList.Add(moduleBlock);
					}
				}
				hwDlhwInfo.HW_Check = "OBLEDEX-TALMETOR";
				// deviceNumber runs across all racks, so device Numbers are 1-based and continuous
				// through the whole list.
				uint deviceNumber = 0u;
				int rackCounter = 0;
				foreach (Guid rackId in allRackId)
				{
					List<ModuleBase> moduleBaseList = GetRackInfoByRackId(rackId).GetModuleBaseList();
					// A zeroed placeholder device is added only on the first rack, when it has
					// modules and none of them is an Ahp51Com module. That rack's real modules
					// then start at Number 2.
					if (rackCounter == 0 && moduleBaseList.Count > 0 && (from x in moduleBaseList
					                                              where x.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Ahp51Com_Module
					                                              select x).Count() <= 0)
					{
						Device device = new Device
						{
							Number = deviceNumber + 1,
							PositionSide = ModulePosition.Left,
							RackNo = 0,
							SlotIndex = 0,
							ModuleName = "0",
							ModuleId = 0,
							ModuleVersion = 0,
							SyncId = 0u,
							InputDataType = DataType.X,
							InputAddress = 0u,
							InputLength = 0u,
							OutputDataType = DataType.Y,
							OutputAddress = 0u,
							OutputLength = 0u,
							ModuleLabel = "0",
							Comment = string.Empty
						};
						hwDlhwInfo.DeviceList.Add(device);
						deviceNumber++;
					}
					foreach (ModuleBase moduleBase in moduleBaseList)
					{
						GetModuleLocation(moduleBase, out int rackNo, out int slotNo);
						Device moduleDevice = new Device();
						// Ahp51Com goes to the left at rack 0, slot 0. A CPU or group master goes
						// to the centre with a zero-based rack and slot 0. Any other module goes
						// to the right with a zero-based rack and slot, so rackNo 2 and slotNo 3
						// become RackNo 1 and SlotIndex 2.
						if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Ahp51Com_Module)
						{
							moduleDevice.PositionSide = ModulePosition.Left;
							moduleDevice.RackNo = 0;
							moduleDevice.SlotIndex = 0;
						}
						else if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CPU || moduleBase.IsGroupMaster)
						{
							moduleDevice.PositionSide = ModulePosition.Center;
							moduleDevice.RackNo = (ushort)(rackNo - 1);
							moduleDevice.SlotIndex = 0;
						}
						else
						{
							moduleDevice.PositionSide = ModulePosition.Right;
							moduleDevice.RackNo = (ushort)(rackNo - 1);
							moduleDevice.SlotIndex = (ushort)(slotNo - 1);
						}
						// A sync id is carried only by As00Scm, As01DeviceNet or the main module;
						// every other module gets 0.
						uint syncId = 0u;
						if (moduleBase.FieldBus.HardwareConfiguration is As00Scm || moduleBase.FieldBus.HardwareConfiguration is As01DeviceNet || moduleBase.IsMainModule)
						{
							syncId = (uint)moduleBase.SyncId.Value;
						}
						DataType inputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.DataType;
						DataType outputDataType = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.DataType;
						ushort inputLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.WordCountFillSize;
						ushort outputLength = (ushort)moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.WordCountFillSize;
						moduleDevice.Number = deviceNumber + 1;
						moduleDevice.ModuleName = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
						string prodCode = moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdCode;
						// ModuleId is the last seven characters of the product code read as hex. A
						// code ending "0012345" gives 0x12345, which is 74565. A code shorter than
						// seven characters throws, and that exception becomes a failure result.
						moduleDevice.ModuleId = int.Parse(prodCode.Substring(prodCode.Length - 7, 7), System.Globalization.NumberStyles.HexNumber);
						moduleDevice.ModuleVersion = (int)DataConvert.GetDdfVersionFromString(moduleBase.FieldBus.HardwareConfiguration.CurrentDdfVersion);
						moduleDevice.SyncId = syncId;
						moduleDevice.InputDataType = inputDataType;
						moduleDevice.InputAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Input.StartValue;
						moduleDevice.InputLength = inputLength;
						moduleDevice.OutputDataType = outputDataType;
						moduleDevice.OutputAddress = moduleBase.FieldBus.HardwareConfiguration.Register.DeviceRange.Output.StartValue;
						moduleDevice.OutputLength = outputLength;
						moduleDevice.ModuleLabel = GetModuleLabelByAs(moduleBase);
						// Commas in the comment are replaced with periods, and a null comment
						// becomes an empty string.
						moduleDevice.Comment = ((moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment != null) ? moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Comment.Replace(",", ".") : string.Empty);
						hwDlhwInfo.DeviceList.Add(moduleDevice);
						deviceNumber++;
					}
					rackCounter++;
				}
				hwDlhwInfo.FileVersion = 3;
				// RowCount is the number of racks, not the number of devices.
				hwDlhwInfo.RowCount = allRackId.Count();
				hwDlhwInfo.OnlineCode = "00";
				hwDlhwInfo.SynchId = 0;
				// The remark is split on '\n' and each '\r' is removed. Only an empty final line
				// is dropped, so "A\r\nB\r\n" gives "A" and "B", while blank lines in between are
				// kept.
				if (!string.IsNullOrWhiteSpace(Remark))
				{
					List<string> remarkLines = Remark.Split('\n').ToList();
					for (int i = 0; i < remarkLines.Count; i++)
					{
						string content = remarkLines[i].Replace("\r", string.Empty);
						if (i == remarkLines.Count - 1 && string.IsNullOrWhiteSpace(content))
						{
							break;
						}
						hwDlhwInfo.SysCommentList.Add(content);
					}
				}
				// Header block, type 0. It holds the length and the type, each passed through
				// ReverseBytes, then the MPU amount, the remote-module-amount bytes and a CRC.
				string headerData = string.Empty;
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
					{
						// The length is 3 plus the number of remote-amount bytes, so 4 remote
						// entries give 7.
						ushort length = (ushort)(3 + hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount.Length);
						ushort blockType = 0;
						binaryWriter.Write(length.ReverseBytes());
						binaryWriter.Write(blockType.ReverseBytes());
						binaryWriter.Write(hwDlhwInfo.AsSeriesInfo.MpuModuleAmount);
						binaryWriter.Write(hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount, 0, hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount.Length);
						// The CRC covers every byte written so far, including the length and type
						// fields. It is written without ReverseBytes, unlike the other multi-byte
						// fields.
						ushort crc = (ushort)DataConvert.CalculateCRCCheckSum(memoryStream.ToArray().ToList());
						binaryWriter.Write(crc);
						headerData = memoryStream.ToArray().ByteArrayToHexString().ToUpperInvariant();
					}
				}
				string rackData = string.Empty;
				foreach (AsSeriesRackInfo rackInfo in hwDlhwInfo.AsSeriesInfo.RackInfoList)
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
						{
							// Rack block, type 1. Its length is 7 plus 20 for each module, so 3
							// modules give 67. isMainRack is 1 only for BID 1.
							ushort length = (ushort)(7 + rackInfo.ModuleAmount * 20);
							ushort blockType = 1;
							byte isMainRack = (byte)((rackInfo.BID == 1) ? 1 : 0);
							binaryWriter.Write(length.ReverseBytes());
							binaryWriter.Write(blockType.ReverseBytes());
							binaryWriter.Write(rackInfo.BID);
							binaryWriter.Write(isMainRack);
							binaryWriter.Write(rackInfo.PowerModuleId.ReverseBytes());
							binaryWriter.Write(rackInfo.ModuleAmount);
							foreach (AsSeriesSlotInfo slotInfo in rackInfo.SlotInfoList)
							{
								binaryWriter.Write(slotInfo.AsSlotConfigData.ModuleId.ReverseBytes());
								binaryWriter.Write(slotInfo.AsSlotConfigData.Version.ReverseBytes());
								binaryWriter.Write(slotInfo.AsSlotConfigData.XStartNo);
								binaryWriter.Write(slotInfo.AsSlotConfigData.XLength);
								binaryWriter.Write(slotInfo.AsSlotConfigData.YStartNo);
								binaryWriter.Write(slotInfo.AsSlotConfigData.YLength);
								binaryWriter.Write(slotInfo.AsSlotConfigData.DInStartNo.ReverseBytes());
								binaryWriter.Write(slotInfo.AsSlotConfigData.DInLength);
								binaryWriter.Write(slotInfo.AsSlotConfigData.DOutStartNo.ReverseBytes());
								binaryWriter.Write(slotInfo.AsSlotConfigData.DOutLength);
								binaryWriter.Write(slotInfo.AsSlotConfigData.Buffer1DStartNo.ReverseBytes());
								binaryWriter.Write(slotInfo.AsSlotConfigData.Buffer2DStartNo.ReverseBytes());
							}
							// The CRC is computed over the bytes before it. The array is then read
							// again so the hex includes the CRC. Racks are appended in
							// RackInfoList order.
							byte[] bytes = memoryStream.ToArray();
							ushort crc = (ushort)DataConvert.CalculateCRCCheckSum(bytes.ToList());
							binaryWriter.Write(crc);
							bytes = memoryStream.ToArray();
							rackData += bytes.ByteArrayToHexString().ToUpperInvariant();
						}
					}
				}
				string ioConfigData = string.Empty;
				using (MemoryStream memoryStream = new MemoryStream())
				{
					using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
					{
						// IO-config block, type 2, with a fixed length of 6.
						ushort length = 6;
						ushort blockType = 2;
						binaryWriter.Write(length.ReverseBytes());
						binaryWriter.Write(blockType.ReverseBytes());
						binaryWriter.Write(hwDlhwInfo.AsSeriesInfo.IOConfigChecksum);
						binaryWriter.Write(hwDlhwInfo.AsSeriesInfo.IOConfigQuantity.ReverseBytes());
						ushort crc = (ushort)DataConvert.CalculateCRCCheckSum(memoryStream.ToArray().ToList());
						binaryWriter.Write(crc);
						ioConfigData = memoryStream.ToArray().ByteArrayToHexString().ToUpperInvariant();
					}
				}
				string slotConfigData = string.Empty;
				foreach (AsSeriesRackInfo rackInfo in hwDlhwInfo.AsSeriesInfo.RackInfoList)
				{
					foreach (AsSeriesSlotInfo slotInfo in rackInfo.SlotInfoList)
					{
						using (MemoryStream memoryStream = new MemoryStream())
						{
							using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
							{
								// Slot block, type 3, one per slot of each rack. Its length is 8
								// plus 2 for each config word, so 5 words give 18.
								ushort length = (ushort)(8 + 2 * slotInfo.ConfigDataLength);
								ushort blockType = 3;
								binaryWriter.Write(length.ReverseBytes());
								binaryWriter.Write(blockType.ReverseBytes());
								binaryWriter.Write(rackInfo.BID);
								binaryWriter.Write(slotInfo.SID);
								binaryWriter.Write(slotInfo.ConfigDataLength.ReverseBytes());
								foreach (ushort configWord in slotInfo.ConfigData)
								{
									binaryWriter.Write(configWord.ReverseBytes());
								}
								binaryWriter.Write(slotInfo.ConfigDataChecksum);
								byte[] bytes = memoryStream.ToArray();
								ushort crc = (ushort)DataConvert.CalculateCRCCheckSum(bytes.ToList());
								binaryWriter.Write(crc);
								bytes = memoryStream.ToArray();
								slotConfigData += bytes.ByteArrayToHexString().ToUpperInvariant();
							}
						}
					}
				}
				// The block order is header, racks, IO config, then slots. IOModuleSize counts hex
				// characters, which is twice the byte count.
				hwDlhwInfo.IOModuleData = headerData + rackData + ioConfigData + slotConfigData;
				hwDlhwInfo.IOModuleSize = hwDlhwInfo.IOModuleData.Length;
				string parameterData = string.Empty;
				// Each parameter block holds a begin address, a word count, the data words and a
				// CRC, with no length or type prefix.
				foreach (ParameterInfo parameterInfo in hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.ParameterInfoList)
				{
					using (MemoryStream memoryStream = new MemoryStream())
					{
						using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
						{
							binaryWriter.Write(parameterInfo.BeginAddr.ReverseBytes());
							binaryWriter.Write(parameterInfo.WordCount.ReverseBytes());
							foreach (ushort data in parameterInfo.DataList)
							{
								binaryWriter.Write(data.ReverseBytes());
							}
							byte[] bytes = memoryStream.ToArray();
							ushort crc = (ushort)DataConvert.CalculateCRCCheckSum(bytes.ToList());
							binaryWriter.Write(crc);
							bytes = memoryStream.ToArray();
							parameterData += bytes.ByteArrayToHexString().ToUpperInvariant();
						}
					}
				}
				foreach (AsDataExchange dataExchange in hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.DataExchangeList)
				{
					// Data-exchange entries with an Id below 3 are not written.
					if (dataExchange.Id < 3)
					{
						continue;
					}
					using (MemoryStream memoryStream = new MemoryStream())
					{
						using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
						{
							binaryWriter.Write(dataExchange.BeginAddress.ReverseBytes());
							bool isModbusTcp = dataExchange.ProtocolType == ProtocolType.ModbusTCP;
							int itemWordLength = isModbusTcp ? AsSeriesBusinessLogic.MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : AsSeriesBusinessLogic.MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
							// The declared length comes from Connections multiplied by the item
							// word length for the protocol, plus the trailing word length. The
							// items written below are taken from DataExchangeItemList.
							ushort length = (ushort)(dataExchange.Connections * itemWordLength + AsSeriesBusinessLogic.DATA_EXCHANGE_LAST_DATA_WORD_LENGTH);
							binaryWriter.Write(length.ReverseBytes());
							foreach (AsDataExchangeItem dataExchangeItem in dataExchange.DataExchangeItemList)
							{
								binaryWriter.Write(dataExchangeItem.Enabled.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.StationId.ReverseBytes());
								// RemoteIp is present only in ModbusTCP items.
								if (isModbusTcp)
								{
									binaryWriter.Write(dataExchangeItem.RemoteIp);
								}
								binaryWriter.Write(dataExchangeItem.RemoteDeviceType);
								binaryWriter.Write(dataExchangeItem.RemoteDeviceFirmwareVersion);
								binaryWriter.Write(dataExchangeItem.Reserved1.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.Reserved2);
								binaryWriter.Write(dataExchangeItem.AddressType);
								binaryWriter.Write(dataExchangeItem.OutAddress.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.WriteAddress.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.InAddress.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.ReadAddress.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.WriteQuantity.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.ReadQuantity.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.WriteFunctionCode.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.ReadFunctionCode.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.RequestPacketInterval.ReverseBytes());
								binaryWriter.Write(dataExchangeItem.Timeout.ReverseBytes());
							}
							binaryWriter.Write(dataExchange.OpMode);
							// The field after OpMode is Reserved for ModbusTCP and AutoScanEnable
							// for other protocols.
							if (isModbusTcp)
							{
								binaryWriter.Write(dataExchange.Reserved);
							}
							else
							{
								binaryWriter.Write(dataExchange.AutoScanEnable);
							}
							binaryWriter.Write(dataExchange.Checksum.ReverseBytes());
							byte[] bytes = memoryStream.ToArray();
							ushort crc = (ushort)DataConvert.CalculateCRCCheckSum(bytes.ToList());
							binaryWriter.Write(crc);
							bytes = memoryStream.ToArray();
							// Data-exchange blocks go into the same string, after all the
							// parameter blocks.
							parameterData += bytes.ByteArrayToHexString().ToUpperInvariant();
						}
					}
				}
				// As with IOModuleSize, PLCParameterSize is the length of the hex string.
				hwDlhwInfo.PLCParameterData = parameterData;
				hwDlhwInfo.PLCParameterSize = hwDlhwInfo.PLCParameterData.Length;
				// The DUP-related fields are set to false or zero for a file built here.
				hwDlhwInfo.IsFromDUP = false;
				hwDlhwInfo.CPUVersion = 0;
				hwDlhwInfo.OnlineCodeForDup = 0;
				hwDlhwInfo.DDFVersion = 0;
			}
			catch (Exception ex)
			{
				return MyResult<bool>.Failure(ex.ToString());
			}
			// The converter's result is returned as it is; exceptions from this call are outside
			// the try.
			return HwConfigConverter.SaveHwDlhw(hwDlhwInfo, path);
		}

		/// <summary>
		/// Saves the main module's ex file to path, then one ex file for each plain As00Scm module.
		/// It stops at the first failure.
		/// </summary>
		public override MyResult<bool> SaveExFile(string path)
		{
			ModuleBase mainModuleBase = GetMainModuleBase();
			if (mainModuleBase.FieldBus.HardwareConfiguration is As00ScmFEN02)
			{
				return MyResult<bool>.OK(true);
			}
			DeviceType deviceType = RoughProductSeriesToDeviceTypeConverter(mainModuleBase.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdSeries);
			// This check uses the converted device type, so only AS300 proceeds.
			if (deviceType != DeviceType.AS300)
			{
				return MyResult<bool>.Failure(Language.Message.WrongCpuValue);
			}
			// The main module's file is handled first; if it fails, no module file is attempted.
			MyResult<bool> myResult = HwConfigConverter.SaveHwEx(GetHwExInfo(deviceType, mainModuleBase), path);
			if (!myResult.Result)
			{
				return MyResult<bool>.Failure(myResult.ErrorMessage);
			}
			foreach (Guid rackId in GetAllRackId())
			{
				foreach (ModuleBase moduleBase in GetAllModulebaseByRackId(rackId))
				{
					// A module qualifies only if its device type is As00Scm, its configuration is
					// As00Scm, and it is not a group master.
					if (moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType != DeviceType.As00Scm || !(moduleBase.FieldBus.HardwareConfiguration is As00Scm) || moduleBase.IsGroupMaster)
					{
						continue;
					}
					string directoryName = Path.GetDirectoryName(path);
					string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
					// With path "D:\proj\cfg.ex" and SyncId 3, this gives
					// "D:\proj\cfg_ModuleILink\3.ex". The separator is a hard-coded backslash.
					string hwExFilePath = directoryName + "\\" + fileNameWithoutExtension + "_ModuleILink\\" + moduleBase.SyncId.Value + ".ex";
					MyResult<bool> moduleResult = HwConfigConverter.SaveHwEx(GetHwExInfo(deviceType, moduleBase), hwExFilePath);
					// Returning here leaves any module files already saved in place.
					if (!moduleResult.Result)
					{
						return MyResult<bool>.Failure(moduleResult.ErrorMessage);
					}
				}
			}
			return MyResult<bool>.OK(true);
		}
	}
}
