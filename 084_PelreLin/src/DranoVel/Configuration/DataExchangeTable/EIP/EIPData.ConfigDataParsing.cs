/*
 * Converts one EtherNet/IP data-exchange row between its editable settings and the raw
 * configuration bytes sent to the slave, and maps a few connection settings to numbers and back.
 * GetConfigData fills a caller-supplied buffer and ParserConfigData reads such a buffer back into
 * the row; both pick their byte layout from DisplayMode, and in register and parameter mode they
 * use matching offsets. The Get/Set helpers for run/idle, multicast, priority and owner either map
 * UI list selections to fixed codes in general mode or ask the slave's EDS data through
 * ConnectionEds. Every EDS lookup first turns the selected connection mode into a key through
 * ConnKeyDictionary.
 */
using System;
using System.Linq;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.EIP
{
	public partial class EIPData : CommonData, ICommonData, System.ComponentModel.IEditableObject, System.ICloneable, PelreLin.DranoVel.Configuration.CommonModel.INetworkFileInfo
	{
		/// <summary>
		/// Writes the row's configuration into configData in the layout for the current DisplayMode
		/// and returns true, or returns false when register conversion fails, the EDS lookup
		/// rejects the device types, or anything throws. The buffer is filled in place and must
		/// already be big enough: register mode writes bytes 0 to 15 and parameter mode writes two
		/// bytes per parameter. Bytes not covered by a mode's layout keep whatever the caller put
		/// there.
		/// </summary>
		private System.Boolean GetConfigData(ref System.Byte[] configData)
		{
			System.Boolean IsSuccess = false;
			try
			{
				var edsParser = new PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds();
				// Looks up the dictionary key whose value matches the selected connection mode;
				// with no match, FirstOrDefault gives the key type's default value, and that value
				// is then passed to the EDS lookups.
				var connKey = ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;
				if (this.DisplayMode == DisplayModeEnum.REGISTER_MODE)
				{
					// These modules return success without writing anything, so the buffer is left
					// exactly as the caller passed it.
					if (IsAS00SCM_RTU_Module())
					{
						IsSuccess = true;
						return IsSuccess;
					}

					// A zero config size in the EDS skips the whole register layout, but the
					// method still reaches the success line and returns true with the buffer
					// untouched.
					if (edsParser.GetConfigSize(this.SlaveEdsName, connKey) != 0)
					{
						PelreLin.DranoVel.Product.DDF.Parser.Type readType = GetSelectedReadDataType();
						PelreLin.DranoVel.Product.DDF.Parser.Type writeType = GetSelectedWriteDataType();

						PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit readReg = null;
						PelreLin.DranoVel.Product.DDF.Parser.RegisterUnit writeReg = null;

						string readAddr;
						// Both remote register strings are parsed before either result is checked.
						// A failure is logged with the row number and IP address, and the method
						// then returns false before any byte is written.
						bool isReadSucc = CommonData.ParsingPLCRegisterNameAndAddress(this.ReadRemoteReg, readType, this.RegisterTables.ReadRemoteRegTableList, out readReg, out readAddr);

						string writeAddr;
						bool isWriteSucc = CommonData.ParsingPLCRegisterNameAndAddress(this.WriteRemoteReg, writeType, this.RegisterTables.WriteRemoteRegTableList, out writeReg, out writeAddr);
						if (isReadSucc == false)
						{
							PelreLin.DranoVel.IO.LogService.Info(string.Format("EIP data exchange No.{0} ({1}) cannot convert read remote register ({2}).", this.RowNumber, this.IPAddress, this.ReadRemoteReg));
							return IsSuccess;
						}

						if (isWriteSucc == false)
						{
							PelreLin.DranoVel.IO.LogService.Info(string.Format("EIP data exchange No.{0} ({1}) cannot convert write remote register ({2}).", this.RowNumber, this.IPAddress, this.WriteRemoteReg));
							return IsSuccess;
						}

						// The device types stay 0 when either parsed register unit is null, so
						// bytes 0-1 and 8-9 then hold zero.
						UInt16 inputSlaveDevType = 0;
						UInt16 outputSlaveDevType = 0;
						if (readReg != null && writeReg != null)
						{
							string readSlaveDevType = readReg.DeviceName.ToUpper();
							string writeState = writeReg.DeviceName.ToUpper();
							// If either side supports IEC 61131 naming, both names are rebuilt
							// from the raw register text instead of the units' device names, so
							// the EDS lookup receives the two names in the same form.
							if (readReg.isSupportIEC61131 || writeReg.isSupportIEC61131)
							{
								readSlaveDevType = RemoveIEC61131_TextFormatConverter(this.ReadRemoteReg);
								writeState = RemoveIEC61131_TextFormatConverter(this.WriteRemoteReg);

								readSlaveDevType = ToIEC61131_TextFormatConverter(readReg, readSlaveDevType, false);
								writeState = ToIEC61131_TextFormatConverter(writeReg, writeState, false);
							}

							if (edsParser.GetConfigData_SlaveDevTypeToValue(this.SlaveEdsName, connKey, readSlaveDevType, writeState, ref inputSlaveDevType, ref outputSlaveDevType) == false)
							{
								return IsSuccess;
							}
						}

						// Register layout, 16 bytes: 0-1 input device type, 2-3 input length, 4-7
						// read start address, 8-9 output device type, 10-11 output length, 12-15
						// write start address. BitConverter emits bytes in the machine's byte
						// order, so on little-endian hosts the low byte comes first.
						// ParserConfigData reads the same offsets.
						byte[] inputList = BitConverter.GetBytes(inputSlaveDevType);
						configData[0] = inputList[0];
						configData[1] = inputList[1];

						byte[] inputLen;
						// For AHCPU slaves the length is halved before encoding; for example a
						// ReadLength of 10 is written as 5. Only the first two bytes of the
						// converted value are kept.
						if (this.SlaveProductType.Contains("AHCPU"))
						{
							inputLen = BitConverter.GetBytes(this.ReadLength / 2);
						}
						else
						{
							inputLen = BitConverter.GetBytes(this.ReadLength);
						}
						configData[2] = inputLen[0];
						configData[3] = inputLen[1];

						// The address text must be a plain decimal number; anything else makes
						// Convert.ToUInt32 throw, which is caught below and returns false.
						byte[] inputIdx = BitConverter.GetBytes(Convert.ToUInt32(readAddr));
						configData[4] = inputIdx[0];
						configData[5] = inputIdx[1];
						configData[6] = inputIdx[2];
						configData[7] = inputIdx[3];

						byte[] outputList = BitConverter.GetBytes(outputSlaveDevType);
						configData[8] = outputList[0];
						configData[9] = outputList[1];

						byte[] outputLen;
						if (this.SlaveProductType.Contains("AHCPU"))
						{
							outputLen = BitConverter.GetBytes(this.WriteLength / 2);
						}
						else
						{
							outputLen = BitConverter.GetBytes(this.WriteLength);
						}
						configData[10] = outputLen[0];
						configData[11] = outputLen[1];

						byte[] outputIdx = BitConverter.GetBytes(Convert.ToUInt32(writeAddr));
						configData[12] = outputIdx[0];
						configData[13] = outputIdx[1];
						configData[14] = outputIdx[2];
						configData[15] = outputIdx[3];
					}
				}
				else if (this.DisplayMode == DisplayModeEnum.PARAMETER_MODE)
				{
                    // Paired layout. Each read parameter's address goes at 2*i and its value goes
                    // readLen*2 bytes later, and the write block starts at readLen*4 with the same
                    // pattern. For example, ReadLength 8 gives readLen 4: read addresses fill
                    // bytes 0-7, read values fill 8-15, and write addresses start at 16.
                    if (IsDeltaParameterModeConfigFormatCorrect)
                    {
						int index = 0;
						// The lengths are byte counts, so halving them gives the number of 16-bit
						// slots. With an odd ReadLength the integer division drops the extra byte.
						int readLen = (int)this.ReadLength / 2;
						int writeLen = (int)this.WriteLength / 2;
						foreach (var readPara in ReadParaDataList)
						{
							ushort readParamAddrData;
							// A parameter without address info is written with address 0.
							if (readPara.ParamInfoAddr == null)
							{
								readParamAddrData = 0;
							}
							else
							{
								readParamAddrData = (ushort)readPara.ParamInfoAddr.CurrValue;
							}

							ushort readParamValueData;
							try
							{
								// A CfgValue that is empty, non-numeric or out of the ushort range
								// is written as 0 instead of aborting the whole buffer.
								readParamValueData = ushort.Parse(readPara.CfgValue);
							}
							catch (Exception error)
							{
								readParamValueData = 0;
							}

							byte[] readParaList = BitConverter.GetBytes(readParamAddrData);
							configData[index] = readParaList[0];
							configData[index + 1] = readParaList[1];

							byte[] readParaData = BitConverter.GetBytes(readParamValueData);
							configData[index + readLen * 2] = readParaData[0];
							configData[index + 1 + readLen * 2] = readParaData[1];

							index += 2;
						}

						// Resets the cursor to the start of the write block, which sits right
						// after the read addresses and read values.
						index = readLen * 4;
						foreach (var writePara in WriteParaDataList)
						{
							ushort writeParamAddrData;
							if (writePara.ParamInfoAddr == null)
							{
								writeParamAddrData = 0;
							}
							else
							{
								writeParamAddrData = (ushort)writePara.ParamInfoAddr.CurrValue;
							}

							ushort writeParamValueData;
							try
							{
								writeParamValueData = ushort.Parse(writePara.CfgValue);
							}
							catch (Exception error)
							{
								writeParamValueData = 0;
							}

							byte[] writeParaList = BitConverter.GetBytes(writeParamAddrData);
							configData[index] = writeParaList[0];
							configData[index + 1] = writeParaList[1];

							byte[] writeParaData = BitConverter.GetBytes(writeParamValueData);
							configData[index + writeLen * 2] = writeParaData[0];
							configData[index + 1 + writeLen * 2] = writeParaData[1];

							index += 2;
						}
					}
					else
					{
						// Value-only layout: every write parameter's value comes first, then every
						// read parameter's value, two bytes each with no addresses. The order must
						// match the read-back in ParserConfigData.
						int index = 0;
						if (this.WriteParaDataList?.Count > 0)
						{
							for (int dataIndex = 0; dataIndex < this.WriteParaDataList.Count; dataIndex++)
							{
								ushort writeValue;
								// TryParse sets writeValue to 0 when the text does not parse, so a
								// bad entry becomes 0.
								UInt16.TryParse(this.WriteParaDataList[dataIndex].CfgValue, out writeValue);
								byte[] writeBytes = BitConverter.GetBytes(writeValue);
								configData[index] = writeBytes[0];
								configData[index + 1] = writeBytes[1];
								index += 2;
							}
						}

						if (this.ReadParaDataList?.Count > 0)
						{
							for (int dataIndex = 0; dataIndex < this.ReadParaDataList.Count; dataIndex++)
							{
								ushort readValue;
								UInt16.TryParse(this.ReadParaDataList[dataIndex].CfgValue, out readValue);
								byte[] readBytes = BitConverter.GetBytes(readValue);
								configData[index] = readBytes[0];
								configData[index + 1] = readBytes[1];
								index += 2;
							}
						}
					}
				}
				else if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
				{
					// General mode joins the bytes of every Configure entry, each encoded by its
					// own selected data type. The result is truncated to the buffer size, and
					// ConfigDataSize records how many bytes were actually copied.
					var configureBytes = Enumerable.Empty<byte>();
					foreach (Configure data in this.ConfigDataList)
					{
						var tempByteArray = Configure.ToByteArray(data.CfgDataType.CurDataType, data);
						configureBytes = configureBytes.Concat(tempByteArray);
					}
					var wholeConfigBytes = configureBytes.ToArray();
					// For example, 20 bytes of entries into a 16-byte buffer copies 16 bytes and
					// sets ConfigDataSize to 16. Ten bytes of entries copies 10 and leaves the
					// rest of the buffer unchanged.
					if (wholeConfigBytes.Length > configData.Length)
					{
						Buffer.BlockCopy(wholeConfigBytes, 0, configData, 0, configData.Length);
						this.GeneralDevice.ConfigDataSize = configData.Length;
					}
					else
					{
						Buffer.BlockCopy(wholeConfigBytes, 0, configData, 0, wholeConfigBytes.Length);
						this.GeneralDevice.ConfigDataSize = wholeConfigBytes.Length;
					}
				}
				else if (this.DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE)
				{
					var configureBytes = Enumerable.Empty<byte>();
					foreach (Configure data in this.ConfigDataList)
					{
						// Third-party entries are encoded by the type implied by their ByteNumber
						// rather than by a selected data type, and no size is stored afterwards.
						var tempByteArray = Configure.ToByteArray(data.GetDataTypeByByteNumber(), data);
						configureBytes = configureBytes.Concat(tempByteArray);
					}
					var wholeConfigBytes = configureBytes.ToArray();
					if (wholeConfigBytes.Length > configData.Length)
					{
						Buffer.BlockCopy(wholeConfigBytes, 0, configData, 0, configData.Length);
					}
					else
					{
						Buffer.BlockCopy(wholeConfigBytes, 0, configData, 0, wholeConfigBytes.Length);
					}
				}

				IsSuccess = true;
			}
			catch (Exception error)
			{
				return IsSuccess;
			}

			return IsSuccess;
		}

		/// <summary>
		/// Reads a configuration buffer back into the row's settings using the same per-mode
		/// layouts as GetConfigData. It returns false if the EDS lookup fails or anything throws;
		/// in that case fields already assigned keep their new values.
		/// </summary>
		private System.Boolean ParserConfigData(System.Byte[] configData)
		{
			System.Boolean IsSuccess = false;
			try
			{
				var edsParser = new PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds();
				var connKey = this.ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;
				if (this.DisplayMode == DisplayModeEnum.REGISTER_MODE)
				{
					string readRegType = "";
					string writeRegType = "";
					// Only the low byte of each device-type field (bytes 0 and 8) is passed to the
					// EDS lookup that returns the register type names.
					if (edsParser.GetConfigData_ValueToMasterDevType(this.SlaveEdsName, connKey, ref readRegType, ref writeRegType, configData[0], configData[8]) == false)
					{
						return false;
					}

					// An empty type name, or a register that already shows the placeholder, keeps
					// the placeholder. Otherwise the name is joined with the decimal address from
					// bytes 4-7, for example a type name followed by 100.
					if (string.IsNullOrWhiteSpace(readRegType) || this.ReadRemoteReg == this.ShowInput)
					{
						this.ReadRemoteReg = this.ShowInput;
					}
					else
					{
						UInt32 readAddr = BitConverter.ToUInt32(configData, 4);
						this.ReadRemoteReg = readRegType + readAddr.ToString();
					}

					if (string.IsNullOrWhiteSpace(writeRegType) || this.WriteRemoteReg == this.ShowOutput)
					{
						this.WriteRemoteReg = this.ShowOutput;
					}
					else
					{
						UInt32 writeAddr = BitConverter.ToUInt32(configData, 12);
						this.WriteRemoteReg = writeRegType + writeAddr.ToString();
					}

					// The raw header fields are also copied as decimal text into any matching
					// configuration entries the row has. Entries that are not found (null) are
					// skipped.
					var readSlaveDevTypeData = this.FindDeviceTypeForPlc(RWAttribute.Read);
					var writeSlaveDevTypeData = this.FindDeviceTypeForPlc(RWAttribute.Write);
					var readDevQuantityData = this.FindDeviceQuantityForPlc(RWAttribute.Read);
					var writeDevQuantityData = this.FindDeviceQuantityForPlc(RWAttribute.Write);
					var readDevIndexData = this.FindDeviceIndexForPlc(RWAttribute.Read);
					var writeDevIndexData = this.FindDeviceIndexForPlc(RWAttribute.Write);

					if (readSlaveDevTypeData != null)
					{
						UInt16 tempData = BitConverter.ToUInt16(configData, 0);
						readSlaveDevTypeData.CfgValue = tempData.ToString();
					}

					if (readDevQuantityData != null)
					{
						UInt16 tempData = BitConverter.ToUInt16(configData, 2);
						readDevQuantityData.CfgValue = tempData.ToString();
					}

					if (readDevIndexData != null)
					{
						UInt32 tempData = BitConverter.ToUInt32(configData, 4);
						readDevIndexData.CfgValue = tempData.ToString();
					}

					if (writeSlaveDevTypeData != null)
					{
						UInt16 tempData = BitConverter.ToUInt16(configData, 8);
						writeSlaveDevTypeData.CfgValue = tempData.ToString();
					}

					if (writeDevQuantityData != null)
					{
						UInt16 tempData = BitConverter.ToUInt16(configData, 10);
						writeDevQuantityData.CfgValue = tempData.ToString();
					}

					if (writeDevIndexData != null)
					{
						UInt32 tempData = BitConverter.ToUInt32(configData, 12);
						writeDevIndexData.CfgValue = tempData.ToString();
					}
				}
				else if (this.DisplayMode == DisplayModeEnum.PARAMETER_MODE)
				{
					// Walks the same paired layout as the writer. A slot's address and value are
					// applied only when the address is a key in that parameter's value table;
					// otherwise the parameter keeps its current settings and the cursor still
					// moves on by two bytes.
					if (this.IsDeltaParameterModeConfigFormatCorrect)
					{
						int index = 0;
						int readLen = (int)this.ReadLength / 2;
						int writeLen = (int)this.WriteLength / 2;
						foreach (var readPara in this.ReadParaDataList)
						{
							// The value sits readLen*2 bytes after its address. For example, with
							// readLen 4, the address at byte 2 pairs with the value at byte 10.
							ushort readParamAddr = BitConverter.ToUInt16(configData, index);
							ushort readParamValue = BitConverter.ToUInt16(configData, index + readLen * 2);

							if (readPara.ParamInfoAddr != null && readPara.ParamInfoAddr.ValueArray.ContainsKey(readParamAddr))
							{
								readPara.ParamInfoAddr.Name = readPara.ParamInfoAddr.ValueArray[readParamAddr];
								readPara.ParamInfoAddr.CurrValue = readParamAddr;
								readPara.CfgName = readPara.ParamInfoAddr.ValueArray[readParamAddr];
								readPara.CfgValue = readParamValue.ToString();
							}
							index += 2;
						}

						index = readLen * 4;
						foreach (var writePara in this.WriteParaDataList)
						{
							ushort writeParamAddr = BitConverter.ToUInt16(configData, index);
							ushort writeParamValue = BitConverter.ToUInt16(configData, index + writeLen * 2);

							if (writePara.ParamInfoAddr.ValueArray.ContainsKey(writeParamAddr))
							{
								writePara.ParamInfoAddr.Name = writePara.ParamInfoAddr.ValueArray[writeParamAddr];
								writePara.ParamInfoAddr.CurrValue = writeParamAddr;
								writePara.CfgName = writePara.ParamInfoAddr.ValueArray[writeParamAddr];
								writePara.CfgValue = writeParamValue.ToString();
							}
							index += 2;
						}
					}
					else
					{
						// Write values are read first and then read values, matching the
						// value-only order GetConfigData uses.
						int index = 0;
						if (this.WriteParaDataList?.Count > 0)
						{
							for (int dataIndex = 0; dataIndex < this.WriteParaDataList.Count; dataIndex++)
							{
								ushort paramValue = BitConverter.ToUInt16(configData, index);
								this.WriteParaDataList[dataIndex].CfgValue = paramValue.ToString();

								index += 2;
							}
						}

						if (this.ReadParaDataList?.Count > 0)
						{
							for (int dataIndex = 0; dataIndex < this.ReadParaDataList.Count; dataIndex++)
							{
								ushort paramValue = BitConverter.ToUInt16(configData, index);
								this.ReadParaDataList[dataIndex].CfgValue = paramValue.ToString();

								index += 2;
							}
						}
					}
				}
				else if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
				{
					// Replaces the list with one editable Byte-typed entry per buffer byte,
					// numbered from 1, so an 8-byte buffer gives 8 rows. ConfigureSize and the
					// byte total are then brought in line with it.
					this.ConfigDataList = new System.Collections.ObjectModel.ObservableCollection<Configure>();
					for (int count = 0; count < configData.Length; count++)
					{
						Configure data = new Configure() 
						{ 
							RowNumber = count + 1, 
							CanEditCfgValue = true, 
							CfgValue = configData[count].ToString(), 
							ByteNumber = 1, 
							CfgDataTypeItemList = this.GeneralDevice.CfgDataTypeItemList, 
							CfgDataType = this.GeneralDevice.CfgDataTypeItemList.FirstOrDefault(item => item.CurDataType == PelreLin.DranoVel.ProjectFile.Latest.ConfigureDataType.Byte) 
						};
						this.ConfigDataList.Add(data);
					}

					this.ConfigureSize = configData.Length;

					this.UpdateConfigDataTotalBytes();
				}
				else if (this.DisplayMode == DisplayModeEnum.THIRD_PARTY_MODE)
				{
					// Keeps the existing entries and fills each one from the next 1, 2, 4 or 8
					// bytes given by its ByteNumber. An entry with any other ByteNumber receives
					// no value and does not advance the cursor.
					int index = 0;
					for (int count = 0; count < this.ConfigDataList.Count; count++)
					{
						if (this.ConfigDataList[count].ByteNumber == 1)
						{
							this.ConfigDataList[count].CfgValue = configData[index].ToString();
							index += 1;
						}
						else if (this.ConfigDataList[count].ByteNumber == 2)
						{
							this.ConfigDataList[count].CfgValue = BitConverter.ToUInt16(configData, index).ToString();
							index += 2;
						}
						else if (this.ConfigDataList[count].ByteNumber == 4)
						{
							this.ConfigDataList[count].CfgValue = BitConverter.ToUInt32(configData, index).ToString();
							index += 4;
						}
						else if (this.ConfigDataList[count].ByteNumber == 8)
						{
							this.ConfigDataList[count].CfgValue = BitConverter.ToUInt64(configData, index).ToString();
							index += 8;
						}
					}
				}

				IsSuccess = true;
			}
			catch (Exception error)
			{
				return IsSuccess;
			}

			return IsSuccess;
		}

		/// <summary>
		/// Returns the run/idle code for the input (Read) or output side. In general mode it maps
		/// the selected transfer format: pure data 0, zero-length in idle 1, heartbeat 3, run/idle
		/// header 4; any other format gives 0. In other modes the value comes from the EDS T2O
		/// entry for input and the O2T entry for output.
		/// </summary>
		private System.UInt16 GetRunIdle(RWAttribute rwAttribute)
		{
			UInt16 value = 0;
			var edsParser = new PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds();
			var connKey = this.ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;
			if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
			{
				if (rwAttribute == RWAttribute.Read)
				{
					if (this.InputTransferFormatList[this.SelectedInputTransferFormatIndex].Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.TransferFormat.PURE_DATA)
					{
						value = 0;
					}
					else if (this.InputTransferFormatList[this.SelectedInputTransferFormatIndex].Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.TransferFormat.ZERO_DATA_LENGTH_IN_IDLE_MODE)
					{
						value = 1;
					}
					else if (this.InputTransferFormatList[this.SelectedInputTransferFormatIndex].Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.TransferFormat.HEARTBEAT)
					{
						value = 3;
					}
					else if (this.InputTransferFormatList[this.SelectedInputTransferFormatIndex].Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.TransferFormat.BIT_RUN_IDLE_HEADER)
					{
						value = 4;
					}
				}
				else
				{
					if (this.OutputTransferFormatList[this.SelectedOutputTransferFormatIndex].Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.TransferFormat.PURE_DATA)
					{
						value = 0;
					}
					else if (this.OutputTransferFormatList[this.SelectedOutputTransferFormatIndex].Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.TransferFormat.ZERO_DATA_LENGTH_IN_IDLE_MODE)
					{
						value = 1;
					}
					else if (this.OutputTransferFormatList[this.SelectedOutputTransferFormatIndex].Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.TransferFormat.HEARTBEAT)
					{
						value = 3;
					}
					else if (this.OutputTransferFormatList[this.SelectedOutputTransferFormatIndex].Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.TransferFormat.BIT_RUN_IDLE_HEADER)
					{
						value = 4;
					}
				}
			}
			else
			{
				if (rwAttribute == RWAttribute.Read)
				{
					value = edsParser.GetT2O_RunIdle(this.SlaveEdsName, connKey);
				}
				else
				{
					value = edsParser.GetO2T_RunIdle(this.SlaveEdsName, connKey);
				}
			}

			return value;
		}

		/// <summary>
		/// Inverse of the general-mode mapping in GetRunIdle. It does nothing outside general mode.
		/// Code 2 or any unlisted code selects index 0, and so does a format missing from the list,
		/// because FindIndex's -1 is reset to 0.
		/// </summary>
		private void SetRunIdle(System.UInt16 value, RWAttribute rwAttribute, System.Collections.ObjectModel.ObservableCollection<PelreLin.DranoVel.UIFramework.Helpers.EnumToMultiLanguage<TransferFormat>> TransferFormatList)
		{
			int index = 0;
			if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
			{
				switch (value)
				{
					case 0:
						index = TransferFormatList.FindIndex(item => item.Value == TransferFormat.PURE_DATA);
						break;
					case 1:
						index = TransferFormatList.FindIndex(item => item.Value == TransferFormat.ZERO_DATA_LENGTH_IN_IDLE_MODE);
						break;
					case 3:
						index = TransferFormatList.FindIndex(item => item.Value == TransferFormat.HEARTBEAT);
						break;
					case 4:
						index = TransferFormatList.FindIndex(item => item.Value == TransferFormat.BIT_RUN_IDLE_HEADER);
						break;
				}

				if (index == -1)
				{
					index = 0;
				}

				if (rwAttribute == RWAttribute.Read)
				{
					this.SelectedInputTransferFormatIndex = index;
				}
				else
				{
					this.SelectedOutputTransferFormatIndex = index;
				}
			}
		}

		/// <summary>
		/// Maps the multicast selection to 32 for multicast and 64 for point-to-point; any other
		/// selection also gives 64.
		/// </summary>
		private System.UInt16 GetMulticastMode()
		{
			UInt16 value = 64;

			switch(this.MulticastList[this.SelectedMulticastIndex].Value)
			{
				case PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.Multicast.MULTICAST:
					value = 32;
					break;
				case PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.Multicast.POINT_TO_POINT:
					value = 64;
					break;
				default:
					break;
			}

			return value;
		}

		/// <summary>
		/// Selects the list item for code 32 or 64. If the item is missing from the list, or the
		/// code is anything else, the selection stays unchanged and a localized error is added to
		/// the error list.
		/// </summary>
		private void SetMulticastMode(System.UInt16 value)
		{
			switch(value)
			{
				case 32:
					int index = this.MulticastList.FindIndex(item => item.Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.Multicast.MULTICAST);
					if (index != -1)
					{
						this.SelectedMulticastIndex = index;
					}
					else
					{
						var text = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_MULICAST_MODE_NOT_FOUND");
						var prefix = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
						this.ErrorListManager.AddItem(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.System, PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error, text, prefix, string.Empty, string.Empty);
					}
					break;
				case 64:
					index = this.MulticastList.FindIndex(item => item.Value == PelreLin.DranoVel.Configuration.DataExchangeTable.EIP.Multicast.POINT_TO_POINT);
					if (index != -1)
					{
						this.SelectedMulticastIndex = index;
					}
					else
					{
						var text = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_POINT_TO_POINT_MODE_NOT_FOUND");
						var prefix = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
						this.ErrorListManager.AddItem(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.System, PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error, text, prefix, string.Empty, string.Empty);
					}
					break;
				default:
					var errorText = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DATAEX_EIP_MSG_MULICAST_VALUE_NOT_FOUND");
					var errorPrefix = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");
					this.ErrorListManager.AddItem(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.System, PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error, errorText, errorPrefix, string.Empty, string.Empty);
					break;
			}
		}

		/// <summary>
		/// General mode always returns 8. Other modes start from 0 and let the EDS lookup for the
		/// requested direction fill the value through the ref argument.
		/// </summary>
		private System.UInt16 GetPriority(RWAttribute rwAttribute)
		{
			UInt16 value = 0;
			var edsParser = new PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds();
			var connKey = this.ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;
			if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
			{
				value = 8;
			}
			else
			{
				if (rwAttribute == RWAttribute.Read)
				{
					edsParser.GetT2O_Priority(this.SlaveEdsName, connKey, ref value);
				}
				else
				{
					edsParser.GetO2T_Priority(this.SlaveEdsName, connKey, ref value);
				}
			}

			return value;
		}

		/// <summary>
		/// In general mode the transport type maps to 0 for exclusive owner, 1 for input only and 2
		/// for listen only, and any other type leaves 0. Other modes take the owner value from the
		/// EDS through the ref argument.
		/// </summary>
		private System.UInt16 GetOwner()
		{
			UInt16 value = 0;
			var edsParser = new PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable.ConnectionEds();
			var connKey = this.ConnKeyDictionary.FirstOrDefault(conn => conn.Value == this.SelectedConnectionMode.CurConnectionMode).Key;
			if (this.DisplayMode == DisplayModeEnum.GENERAL_MODE)
			{
				if (this.TransportTypeList[this.SelectedTransportTypeIndex].Value == TransportType.EXCLUSIVE_OWNER)
				{
					value = 0;
				}
				else if (this.TransportTypeList[this.SelectedTransportTypeIndex].Value == TransportType.INPUT_ONLY)
				{
					value = 1;
				}
				else if (this.TransportTypeList[this.SelectedTransportTypeIndex].Value == TransportType.LISTEN_ONLY)
				{
					value = 2;
				}
			}
			else
			{
				edsParser.GetOwner(this.SlaveEdsName, connKey, ref value);
			}

			return value;
		}
	}
}
