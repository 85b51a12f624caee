/*
 * Reads and writes an INI-style hardware file and turns it into an HwDlhwInfo used to build a
 * project. Load checks that the file exists and checks the device type, then hands parsing to
 * GetHwDlhwInfoByAs. That method reads the ModuleClass section, every integer-named module block
 * and the DUP section. When the file is flagged as an upload, it also unpacks two hex blobs into
 * AS rack, slot and CPU parameter structures. Save empties the target, then SetAsSeriesDlhw writes
 * the same keys back in comma-separated form. Param values of the string and tag-name field types
 * are Base64 of the system default encoding on disk and plain text in memory.
 */
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Language;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility.IO;
using SolsaVel.Common.Logger;
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Text;
using mDevice = SolsaVel.Common.Interface.ProjectConverter.Device;

namespace SolsaVel.Common.Interface.ProjectConverter
{
	/// <summary>
	/// 包含hw.dlhw檔讀寫的功能
	/// 建構newlife.prj的必要hwinfo
	/// </summary>
	public sealed class HwDlhw
	{
		/// <summary>
		///  透過*.hw.dlhw產生新增PRJ時的必要資訊。
		/// </summary>
		/// <returns></returns>
		public static MyResult<HwDlhwInfo> Load(DeviceType deviceType, string filePath)
		{
			// A missing file is reported with its path before any parsing starts.
			if (!(File.Exists(filePath)))
			{
				return MyResult<HwDlhwInfo>.Bad(String.Format(Message.FilePathDoesNotExist, filePath));
			}
			
			HwDlhwInfo hwDlhwInfo = null;
			// Only DeviceType.DVP is parsed; any other type is rejected without opening the file.
			switch (deviceType)
			{
				case DeviceType.DVP:
					// A blob shorter than its own length fields makes BinaryReader throw
					// EndOfStreamException, which becomes the wrong-format result; other
					// exceptions, such as a non-numeric field passed to Convert, are not caught
					// here.
					try
					{
						hwDlhwInfo = GetHwDlhwInfoByAs(filePath);
					}
					catch (EndOfStreamException)
					{
						hwDlhwInfo = null;
					}
					break;
				default:
					return MyResult<HwDlhwInfo>.Bad(Message.WrongCpuValue);
			}
			// The parser returns null when the INI cannot be loaded or an AS item names a rack or
			// slot not yet seen; on success the requested type is stamped so Save can choose a
			// writer from it.
			if (hwDlhwInfo != null)
            {
				hwDlhwInfo.DeviceType = deviceType;
				return MyResult<HwDlhwInfo>.Good(hwDlhwInfo);
			}
			else
            {
				return MyResult<HwDlhwInfo>.Bad(Message.WrongFileFormat);
            }
		}

		/// <summary>
		/// 將HwInfo存檔
		/// </summary>
		/// <param name="hwDlhwInfo"></param>
		/// <param name="path"></param>
		/// <returns></returns>
		public static bool Save(HwDlhwInfo hwDlhwInfo, string path) 
		{
			// Stays false unless a writer runs and returns true.
			bool result = false;

			// Creates the folder if needed and empties any existing file first; an IOException
			// here is logged and ends the save with false.
			try
			{
				string directoryName = Path.GetDirectoryName(path);
				if (!Directory.Exists(directoryName))
				{
					Directory.CreateDirectory(directoryName);
				}

				File.WriteAllText(path, string.Empty);
			}
			catch (IOException e) 
            {
				Log.Write(Level.Error, "create directory and clear text failed: " + e.ToString());
				return false;
            }
			
			// Only DeviceType.DVP has a writer; the other listed types and any unlisted type
			// return false, leaving the file emptied by the step above.
			switch (hwDlhwInfo.DeviceType)
			{
				case DeviceType.DVP:
					result = SetAsSeriesDlhw(hwDlhwInfo, path);
					break;
				case DeviceType.DVP2:
					break;
				case DeviceType.DVP4:
					break;
				case DeviceType.DVP8:
					break;
				case DeviceType.DVP12:
					break;
				case DeviceType.DVP14:
					break;
				case DeviceType.DVP15:
					break;
				case DeviceType.DVP16:
					break;
				case DeviceType.DVP24:
					break;
			}
			return result;
		}

		/// <summary>
		/// Builds the info from the INI; returns null when the file cannot be loaded or the
		/// uploaded I/O blob names an unknown rack or slot, and lets EndOfStreamException from a
		/// truncated blob reach the caller.
		/// </summary>
		private static HwDlhwInfo GetHwDlhwInfoByAs(string path)
		{
			Ini ini = new Ini(path);
			if (!ini.LoadFile(null))
            {
				return null;
			}
			
			HwDlhwInfo hwDlhwInfo = new HwDlhwInfo();
			hwDlhwInfo.HW_Check = ini.ReadString("ModuleClass", "HW_Check", string.Empty);
			hwDlhwInfo.FileVersion = ini.ReadInteger("ModuleClass", "FileVersion", 0);
			hwDlhwInfo.ModuleInst = ini.ReadInteger("ModuleClass", "ModuleInst", 0);
			// RowCount defaults to 1 and OnlineCode to "00" when absent; the other integers
			// default to 0.
			hwDlhwInfo.RowCount = ini.ReadInteger("ModuleClass", "RowCount", 1);
			hwDlhwInfo.OnlineCode = ini.ReadString("ModuleClass", "OnlineCode", "00");
			hwDlhwInfo.SynchId = ini.ReadInteger("ModuleClass", "SynchID", 0);
			
			// Version 2 or later separates fields with commas; older files use a vertical tab and
			// write "_" for an empty field, which is turned back into an empty string below. Save
			// always writes at least version 2, so a re-saved file reads with commas.
			bool isFileVersion2 = hwDlhwInfo.FileVersion > 1;
			char splitSymbol = ',';
			if (!isFileVersion2)
			{
				splitSymbol = '\u000B';
			}
			
			// Skip [Device]				
			// Skip [AdjacentModule]				
			// Skip [ChainSignal_PW]	
			// Skip [ChainSignal_PLC]
			// ModuleBlock
			string[] hwDlhwSections = ini.GetAllSectionNames();
			foreach( string blockNumber in hwDlhwSections ) 
			{
				int n;
				// Only sections named by an integer are module blocks; ModuleClass, DUP and other
				// named sections are skipped here.
				if (int.TryParse(blockNumber, out n))
				{
					ModuleBlock moduleBlock = new ModuleBlock
					{
						BlockNumber = blockNumber,
						MaxParmInst = ini.ReadInteger(blockNumber, "MaxParamInst", 0),
						Version = ini.ReadInteger(blockNumber, "Version", 0)
					};
					//ReadParam
					string[] paramKeys = ini.GetAllKeys(blockNumber);
					foreach ( string key in paramKeys )
					{
						// Keys such as Param12 are parameters, with 12 becoming Param_N;
						// MaxParamInst, Version and other keys do not match.
						Match m = Regex.Match( key.Trim(), @"^Param([0-9]+)$");
						if (m.Success)
						{
							string[] tmp = ini.ReadString(blockNumber, key, string.Empty).Split(splitSymbol);
							// A value needs at least six fields (value, type, size, field type,
							// address, data type); shorter ones are dropped silently.
							if (tmp.Length < 6)
							{
								continue;
							}
							if (!isFileVersion2 && tmp[0] == "_")
                            {
								tmp[0] = string.Empty;
                            }

							Param moduleParam = new Param
							{
								Param_N = Convert.ToUInt32(m.Groups[1].Value),
								Value = tmp[0], //ValueString
								Type = tmp[1], //ValueType
								Size = Convert.ToUInt32(tmp[2]),//ValueSize
								FieldType = EnumExtension.ChangeToEnum<FieldType>(tmp[3])
							};
							moduleParam.Address = tmp[4];
							moduleParam.DataType = tmp[5];
							// Values of the string and tag-name field types are Base64 on disk; a
							// value that is not valid Base64 becomes empty.
							switch (moduleParam.FieldType)
							{
								case FieldType.PrefixString:
								case FieldType.TagName:
									moduleParam.Value = AnsiStrDecoder_AS(moduleParam.Value);
									break;
							}

							moduleBlock.ParamList.Add(moduleParam);
						}
					}
					hwDlhwInfo.ModuleBlockList.Add(moduleBlock);
				}
			}

			// Devices are keyed Device1 up to DeviceN with N = ModuleInst; a missing key or fewer
			// than 14 fields skips that number, so Number values in DeviceList can have gaps.
			for ( int i = 1; i <= hwDlhwInfo.ModuleInst; i++ ) 
			{
				string key_Position = "Device" + i.ToString();
				if ( !string.IsNullOrEmpty(ini.ReadString( "ModuleClass", key_Position, string.Empty)))
                {
                    string[] tmp = ini.ReadString( "ModuleClass", key_Position, string.Empty).Split(splitSymbol);
					if ( tmp.Length >= 14 ) 
					{
						// Number is taken back from the key, so Device7 gives 7.
						mDevice device = new mDevice
						{
							Number = Convert.ToUInt32(key_Position.Replace("Device", string.Empty)),
							RackNo = Convert.ToUInt16(tmp[0])
						};

                        // Side codes 0, 1 and 2 map to left, right and bottom; any other code
                        // leaves PositionSide at its default.
                        switch (tmp[1].Trim())
                        {
                            case "0":
                                device.PositionSide = ModulePosition.Left;
                                break;
                            case "1":
								device.PositionSide = ModulePosition.Right;
                                break;
                            case "2":
								device.PositionSide = ModulePosition.Bottom;
                                break;
						}						
						device.SlotNo = Convert.ToUInt16(tmp[2]);
						device.ModuleName = tmp[3];
						device.ModuleId = Convert.ToInt32(tmp[4]);
						device.ModuleVersion = Convert.ToInt32(tmp[5]);
						device.SyncId = Convert.ToUInt16(tmp[6]);
                        device.InputDataType = tmp[7].ChangeToEnum<DataType>();
						device.InputAddress = Convert.ToUInt16(tmp[8]);
						device.InputLength = Convert.ToUInt32(tmp[9]);
                        device.OutputDataType = tmp[10].ChangeToEnum<DataType>();
						device.OutputAddress = Convert.ToUInt32(tmp[11]);
						device.OutputLength = Convert.ToUInt32(tmp[12]);						
						device.ModuleLabel = tmp[13];
						if (!isFileVersion2 && device.ModuleLabel == "_")
                        {
							device.ModuleLabel = string.Empty;
                        }
						// The 15th field, Common, is optional. Save ends each device line with a
						// comma, so a saved line splits into 16 fields with an empty last one.
						device.Common = tmp.Length > 14 ? tmp[14] : string.Empty;
						if (!isFileVersion2 && device.Common == "_")
						{
							device.Common = string.Empty;
						}

						hwDlhwInfo.DeviceList.Add(device);
					}
                }
			}

			// Comments are read as SysComment1 to SysCommentN for the stored count; a missing key
			// adds an empty string, so the list length equals the count.
			hwDlhwInfo.SysCommentCount = ini.ReadInteger("ModuleClass", "SysCommentCount", 0);
			for ( int i = 1; i <= hwDlhwInfo.SysCommentCount; i++ )
            {
				string key_Comment = "SysComment" + i.ToString();
				string comment = ini.ReadString("ModuleClass", key_Comment, string.Empty);
				hwDlhwInfo.SysCommentList.Add(comment);
            }

			// Each size is read before its data because the size bounds the read of the hex string
			// that follows.
			hwDlhwInfo.PLCParameterSize = ini.ReadInteger("DUP", "PLCParameterSize", 0);
			hwDlhwInfo.PLCParameterData = ini.ReadString("DUP", "PLCParameterData",string.Empty, (hwDlhwInfo.PLCParameterSize+1));
			hwDlhwInfo.IOModuleSize = ini.ReadInteger("DUP", "IOModuleSize", 0);
			hwDlhwInfo.IOModuleData = ini.ReadString("DUP", "IOModuleData", string.Empty, (hwDlhwInfo.IOModuleSize + 1));
			hwDlhwInfo.IsFromDUP = ini.ReadBoolean("DUP", "IsFromDUP", false);
			hwDlhwInfo.CPUVersion = ini.ReadInteger("DUP", "CPUVersion", 0);
			hwDlhwInfo.OnlineCodeForDup = ini.ReadInteger("DUP", "OnlineCode", 0);
			hwDlhwInfo.DDFVersion = ini.ReadInteger("DUP", "DDFVersion", 0);
            hwDlhwInfo.CPUSerial = ini.ReadInteger("DUP", "CPUSerial", 0);

			// The AS rack, slot and parameter structures are built only for files flagged
			// IsFromDUP; otherwise AsSeriesInfo stays null.
			if (hwDlhwInfo.IsFromDUP)
			{
				hwDlhwInfo.AsSeriesInfo = new AsSeriesInfo();
				byte[] ioModuleBytes = hwDlhwInfo.IOModuleData.ConvertHexStringToBytes();
				// The size counts hex characters, so it must be twice the decoded byte count;
				// IOModuleSize 8 needs 4 bytes. A zero size or a mismatch skips the I/O blob
				// without error.
				if ((hwDlhwInfo.IOModuleSize > 0) && ((hwDlhwInfo.IOModuleSize/2) == ioModuleBytes.Length))
				{
					using (MemoryStream stream = new MemoryStream(ioModuleBytes))
					using (BinaryReader reader = new BinaryReader(stream))
					{
						int currentByte = 0;
						// Each item is a size word, an item id, a body and a trailing checksum
						// word, with multi-byte fields big-endian and flipped by ReverseBytes.
						// Items must come in order: rack inventory (0) before slot configuration
						// (1), and that before CPU sub-module data (3), or the lookups below
						// return null.
						while (currentByte < ioModuleBytes.Length)
						{
							ushort dwSize = reader.ReadUInt16().ReverseBytes();       //--- dwSize是本項目(盤點/組態等)所有資料(未含dwSize)在檔案中所佔的byte數,
							ushort wItemID = reader.ReadUInt16().ReverseBytes();

                            switch (wItemID)
							{
								case 0:		//10-Inventory (盤點)	 1)只分成2RACK（含：CPU RACK及Remote RACK) 2)為向前兼容，增加 IOConfigQuantity
									hwDlhwInfo.AsSeriesInfo.MpuModuleAmount = reader.ReadByte();
									if (hwDlhwInfo.AsSeriesInfo.RackInfoList == null)
									{
										hwDlhwInfo.AsSeriesInfo.RackInfoList = new List<AsSeriesRackInfo>();
									}
									AsSeriesRackInfo asSeriesRackInfo_CpuRack = new AsSeriesRackInfo(1, hwDlhwInfo.AsSeriesInfo.MpuModuleAmount);
									hwDlhwInfo.AsSeriesInfo.RackInfoList.Add(asSeriesRackInfo_CpuRack);
									// dwSize counts the item id, the CPU module count byte and one
									// byte per remote rack, so dwSize 5 leaves 2 remote rack
									// bytes. The CPU rack gets BID 1, and remote rack i gets BID
									// i+2 only when its module count is nonzero.
									ushort remoteRackCount = (ushort)(dwSize-3);	//-- (dwSize-wItemID-1B-IOConfigChecksum -RackCount)/1B
									hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount = new byte[remoteRackCount];
									for (int i = 0; i < remoteRackCount; ++i)
										{
											hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount[i] = reader.ReadByte();
											//有RACK才新建
											if (hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount[i] > 0)
											{
												AsSeriesRackInfo asSeriesRackInfo = new AsSeriesRackInfo((i+2), hwDlhwInfo.AsSeriesInfo.RemoteModuleAmount[i]);
												hwDlhwInfo.AsSeriesInfo.RackInfoList.Add(asSeriesRackInfo);
											}
								}
									break;
								case 1:     //20-Configuration(組態) 是要把RACK和SLOT NO資訊透過寫到PLC時作為參數寫入，PLC回參數Data進行比較，確認組態是否正確
									// A configuration item names a rack BID and a first slot SID;
									// slotCount slots follow with consecutive SIDs sid, sid+1 and
									// so on.
									byte bid = reader.ReadByte();
									byte sid = reader.ReadByte();
									if (hwDlhwInfo.AsSeriesInfo.RackInfoList == null)
									{
										return null;
									}
									AsSeriesRackInfo asSeriesRackInfo2 = (hwDlhwInfo.AsSeriesInfo.RackInfoList.Where(x => x.BID == bid)).FirstOrDefault();									
									if (asSeriesRackInfo2 == null)
									{
										return null;
									}
									asSeriesRackInfo2.PowerModuleId = reader.ReadUInt16().ReverseBytes();
									byte slotCount = reader.ReadByte();
									for(int i = 0;i < slotCount; ++i)
									{
										AsSeriesSlotInfo asSeriesSlotInfo = new AsSeriesSlotInfo
										{
											SID = (byte)(sid + i)
										};
										if (asSeriesSlotInfo.AsSlotConfigData == null)
										{
											asSeriesSlotInfo.AsSlotConfigData = new AsSlotConfigData();
										}
										asSeriesSlotInfo.AsSlotConfigData.ModuleId = reader.ReadUInt16().ReverseBytes();
										asSeriesSlotInfo.AsSlotConfigData.Version = reader.ReadUInt32().ReverseBytes();
										asSeriesSlotInfo.AsSlotConfigData.XStartNo = reader.ReadByte();
										asSeriesSlotInfo.AsSlotConfigData.XLength = reader.ReadByte();
										asSeriesSlotInfo.AsSlotConfigData.YStartNo = reader.ReadByte();
										asSeriesSlotInfo.AsSlotConfigData.YLength = reader.ReadByte();
										asSeriesSlotInfo.AsSlotConfigData.DInStartNo = reader.ReadUInt16().ReverseBytes();
										asSeriesSlotInfo.AsSlotConfigData.DInLength = reader.ReadByte();
										asSeriesSlotInfo.AsSlotConfigData.DOutStartNo = reader.ReadUInt16().ReverseBytes();
										asSeriesSlotInfo.AsSlotConfigData.DOutLength = reader.ReadByte();
										asSeriesSlotInfo.AsSlotConfigData.Buffer1DStartNo = reader.ReadUInt16().ReverseBytes();
										asSeriesSlotInfo.AsSlotConfigData.Buffer2DStartNo = reader.ReadUInt16().ReverseBytes();
										asSeriesRackInfo2.SlotInfoList.Add(asSeriesSlotInfo);
									}                                    
									break;
								case 2:     //Slot configuration相關參數
									// Both checksum words are stored as read, without the byte
									// flip the other fields get.
									hwDlhwInfo.AsSeriesInfo.IOConfigChecksum = reader.ReadUInt16();
									hwDlhwInfo.AsSeriesInfo.IOConfigQuantity = reader.ReadUInt16().ReverseBytes();
									break;
								case 3:     //MPU(CPU) 特殊子模組參數處理
									// Extra configuration words attach to a slot that an earlier
									// configuration item already added to the rack.
									bid = reader.ReadByte();
									sid = reader.ReadByte();
									if (hwDlhwInfo.AsSeriesInfo.RackInfoList == null)
									{
										return null;
									}
									asSeriesRackInfo2 = (hwDlhwInfo.AsSeriesInfo.RackInfoList.Where(x => x.BID == bid)).FirstOrDefault();
									if (asSeriesRackInfo2 == null)
									{
										return null;
									}
									AsSeriesSlotInfo asSeriesSlotInfo2 = (asSeriesRackInfo2.SlotInfoList.Where(x => x.SID == sid)).FirstOrDefault();
									if (asSeriesSlotInfo2 == null)
									{
										return null;
									}
									asSeriesSlotInfo2.ConfigDataLength = reader.ReadUInt16().ReverseBytes();
									if (asSeriesSlotInfo2.ConfigDataLength != 0)
									{
										asSeriesSlotInfo2.ConfigData = new List<ushort>();
										for (int i = 0; i < asSeriesSlotInfo2.ConfigDataLength; ++i)
										{
											asSeriesSlotInfo2.ConfigData.Add(reader.ReadUInt16().ReverseBytes());
										}
									}
									asSeriesSlotInfo2.ConfigDataChecksum = reader.ReadUInt16();
									break;
							}
							// The item checksum is consumed but not kept.
							ushort checksum = reader.ReadUInt16();
							// The cursor moves by dwSize plus the two-byte size and two-byte
							// checksum words, so dwSize 5 moves it 9 bytes; it is counted from
							// dwSize, not from the stream position.
							currentByte += (dwSize + 4);
						}
					}
				}

				// CpuSlotInfo and its parameter list are made to exist before the PLC parameter
				// blob is parsed into them.
				if (hwDlhwInfo.AsSeriesInfo.CpuSlotInfo == null)
				{
					hwDlhwInfo.AsSeriesInfo.CpuSlotInfo = new AsSeriesSlotInfo();
				}
				if (hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.ParameterInfoList == null)
				{
					hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.ParameterInfoList = new List<ParameterInfo>();
				}
				//PLCParameter
				byte[] plcParameterBytes = hwDlhwInfo.PLCParameterData.ConvertHexStringToBytes();
				// Same rule as the I/O blob: PLCParameterSize is a hex character count, e.g. 20
				// for 10 bytes.
				if ((hwDlhwInfo.PLCParameterSize > 0) && ((hwDlhwInfo.PLCParameterSize/2) == plcParameterBytes.Length))
				{
					IDdfInfo ddfInfo = null;
					using (MemoryStream stream = new MemoryStream(plcParameterBytes))
					using (BinaryReader reader = new BinaryReader(stream))
					{
						int currentByte = 0;

						// Each record is a four-byte begin address, a word count, that many words
						// and one trailing word, so it takes wordCount*2+8 bytes; wordCount 3
						// takes 14.
						while (currentByte < plcParameterBytes.Length)
						{
							//uint=>BeginAddr："DWORD：參數開始絕對地址
							//ushort=>WordCount："WORD：參數個數
							uint beginAddr = reader.ReadUInt32().ReverseBytes();
							ushort wordCount = reader.ReadUInt16().ReverseBytes();

							// With a DDF description present, a record whose begin address equals
							// a data-exchange address is parsed as connections instead of plain
							// words, and the first match ends the search.
							bool isSkip = false;
							//讀到DDF ComuData就永遠跳掉
							if (ddfInfo != null)
							foreach (IDataExchange item in ddfInfo.UserDefine.DataExchangeList)
							{
								//--- DDF取出“DWORD：參數開始絕對地址”與DDF裡的Addr进行比較
								if (beginAddr == Convert.ToUInt16(item.Address, 16))
								{
									isSkip = true;

									AsDataExchange asDataExchange = new AsDataExchange()
									{
										Id = (byte)(item.Id),
										Name = item.Name
									};

									// Master keeps its type; every other protocol type is treated
									// as Ethernet, whose connection entries carry an extra
									// four-byte remote IP.
									switch (item.ProtocolType)
									{
										case ProtocolType.Master:
											asDataExchange.ProtocolType = ProtocolType.Master;
											break;
										default:
											//無SLAVE
											asDataExchange.ProtocolType = ProtocolType.Ethernet;
											break;
									}
									asDataExchange.Connections = Convert.ToUInt16(item.Connections);
									asDataExchange.BeginAddress = Convert.ToUInt16(item.Address, 16);

									bool isEthernet = asDataExchange.ProtocolType == ProtocolType.Ethernet;

									if (asDataExchange.DataExchangeItemList == null)
									{
										asDataExchange.DataExchangeItemList = new List<AsDataExchangeItem>();
									}
									// With zero words the exchange is added with no connection
									// entries.
									if (wordCount > 0)
									{
										for (ushort i = 0; i < asDataExchange.Connections; ++i)
										{
											AsDataExchangeItem asDataExchangeItem = new AsDataExchangeItem()
											{
												Enabled = reader.ReadUInt16().ReverseBytes(),
												StationId = reader.ReadUInt16().ReverseBytes(),
											};

											//乙太 net
											if (isEthernet)
											{
												asDataExchangeItem.RemoteIp = reader.ReadBytes(4);
											}

											asDataExchangeItem.RemoteDeviceType = reader.ReadBytes(8);
											asDataExchangeItem.RemoteDeviceFirmwareVersion = reader.ReadBytes(4);
											asDataExchangeItem.Reserved1 = reader.ReadUInt16().ReverseBytes();
											asDataExchangeItem.Reserved2 = reader.ReadByte();
											asDataExchangeItem.AddressType = reader.ReadByte();
											asDataExchangeItem.OutAddress = reader.ReadUInt32().ReverseBytes();
											asDataExchangeItem.WriteAddress = reader.ReadUInt32().ReverseBytes();
											asDataExchangeItem.InAddress = reader.ReadUInt32().ReverseBytes();
											asDataExchangeItem.ReadAddress = reader.ReadUInt32().ReverseBytes();
											asDataExchangeItem.WriteQuantity = reader.ReadUInt16().ReverseBytes();
											asDataExchangeItem.ReadQuantity = reader.ReadUInt16().ReverseBytes();
											asDataExchangeItem.WriteFunctionCode = reader.ReadUInt16().ReverseBytes();
											asDataExchangeItem.ReadFunctionCode = reader.ReadUInt16().ReverseBytes();
											asDataExchangeItem.RequestPacketInterval = reader.ReadUInt16().ReverseBytes();
											asDataExchangeItem.Timeout = reader.ReadUInt16().ReverseBytes();

											asDataExchange.DataExchangeItemList.Add(asDataExchangeItem);
										}

										// After the connections come an operating mode byte, a
										// byte that is reserved for Ethernet or the auto-scan flag
										// otherwise, a checksum and one more word.
										asDataExchange.OpMode = reader.ReadByte();

										if (isEthernet)
										{
											asDataExchange.Reserved = reader.ReadByte();
										}
										else
										{
											asDataExchange.AutoScanEnable = reader.ReadByte();
										}
								
										asDataExchange.Checksum = reader.ReadUInt16().ReverseBytes();
										reader.ReadUInt16();
									}
									hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.DataExchangeList.Add(asDataExchange);
									currentByte += (wordCount * 2 + 8);
									break;
								}
							}
							// Records that are not data exchange keep their words as a plain list.
							if (!isSkip)
							{
								ParameterInfo paraInfo = new ParameterInfo()
								{
									BeginAddr = beginAddr,
									WordCount = wordCount,
									DataList = new List<ushort>()
								};
								if (paraInfo.WordCount > 0)
								{
									for (int i = 0; i < paraInfo.WordCount; ++i)
									{
										paraInfo.DataList.Add(reader.ReadUInt16().ReverseBytes());
									}
								}
								// The trailing word of the record is consumed and dropped.
								reader.ReadUInt16();
								hwDlhwInfo.AsSeriesInfo.CpuSlotInfo.ParameterInfoList.Add(paraInfo);
								currentByte += (wordCount * 2 + 8);
							}
						}
					}
				}
			}
			return hwDlhwInfo;
		}

		/// <summary>
		/// Writes every module block, device line, comment and DUP field into the INI at path and
		/// saves it; returns true once it reaches the end.
		/// </summary>
		private static bool SetAsSeriesDlhw(HwDlhwInfo hwDlhwInfo, string path)
		{
			Ini ini = new Ini(path);
			foreach (ModuleBlock item in hwDlhwInfo.ModuleBlockList)
			{
				string blockNumber = item.BlockNumber;
				foreach (Param item2 in item.ParamList)
				{
					string key = "Param" + item2.Param_N.ToString();
					
					string value = item2.Value;
					switch (item2.FieldType)
					{
						case FieldType.PrefixString:
						case FieldType.TagName:
							value = AnsiStrEncoder_AS(value);
							break;
					}

					// Fields are always comma-joined with the field type as its integer, matching
					// the version 2 form that the reader splits on commas.
					string hwDlhwParamString = value + "," + item2.Type + "," + item2.Size + "," + (int)item2.FieldType + "," + item2.Address + "," + item2.DataType;
					ini.WriteString(blockNumber, key, hwDlhwParamString);
				}
				ini.WriteInteger(blockNumber, "MaxParamInst", item.MaxParmInst);
				ini.WriteInteger(blockNumber, "Version", item.Version);
			}
			ini.WriteString("ModuleClass", "HW_Check", hwDlhwInfo.HW_Check);
			foreach (Device device in hwDlhwInfo.DeviceList)
			{
				string key2 = "Device" + device.Number.ToString();
				string hwDlhwDeviceString = device.RackNo.ToString() + ",";
				// Left writes 0, Right 1 and any other side 2, the inverse of the read mapping.
				if (device.PositionSide == ModulePosition.Left)
				{
					hwDlhwDeviceString += "0,";
				}
				else if (device.PositionSide == ModulePosition.Right)
				{
					hwDlhwDeviceString += "1,";
				}
				else
				{
					hwDlhwDeviceString += "2,";
				}
				// Field order matches the positions read back in GetHwDlhwInfoByAs; the trailing
				// comma gives an empty 16th field on read.
				hwDlhwDeviceString = string.Concat(new object[]
				{
					hwDlhwDeviceString,
					device.SlotNo,
					",",
					device.ModuleName,
					",",
					device.ModuleId,
					",",
					device.ModuleVersion,
					",",
					device.SyncId,
					",",
					(int)device.InputDataType,
					",",
					device.InputAddress,
					",",
					device.InputLength,
					",",
					(int)device.OutputDataType,
					",",
					device.OutputAddress,
					",",
					device.OutputLength,
					",",
					device.ModuleLabel,
					",",
					device.Common,
					","
				});
				ini.WriteString("ModuleClass", key2, hwDlhwDeviceString);
			}
			ini.WriteInteger("ModuleClass", "FileVersion", Math.Max(hwDlhwInfo.FileVersion, 2));
			ini.WriteInteger("ModuleClass", "ModuleInst", hwDlhwInfo.ModuleInst);
			ini.WriteInteger("ModuleClass", "RowCount", hwDlhwInfo.RowCount);
			ini.WriteString("ModuleClass", "OnlineCode", hwDlhwInfo.OnlineCode);
			ini.WriteInteger("ModuleClass", "SynchID", hwDlhwInfo.SynchId);
			ini.WriteInteger("ModuleClass", "SysCommentCount", hwDlhwInfo.SysCommentCount);
			// Comments are numbered from 1 in list order, whatever SysCommentCount holds.
			int i = 1;
			foreach (string comment in hwDlhwInfo.SysCommentList)
			{
				string key3 = "SysComment" + i.ToString();
				ini.WriteString("ModuleClass", key3, comment);
				i++;
			}
			ini.WriteInteger("DUP", "PLCParameterSize", hwDlhwInfo.PLCParameterSize);
			ini.WriteString("DUP", "PLCParameterData", hwDlhwInfo.PLCParameterData);
			ini.WriteInteger("DUP", "IOModuleSize", hwDlhwInfo.IOModuleSize);
			ini.WriteString("DUP", "IOModuleData", hwDlhwInfo.IOModuleData);
			// The flag is written as 0 or 1.
			ini.WriteInteger("DUP", "IsFromDUP", Convert.ToInt32(hwDlhwInfo.IsFromDUP));
			ini.WriteInteger("DUP", "CPUVersion", hwDlhwInfo.CPUVersion);
			ini.WriteInteger("DUP", "OnlineCode", hwDlhwInfo.OnlineCodeForDup);
			ini.WriteInteger("DUP", "DDFVersion", hwDlhwInfo.DDFVersion);
			ini.SaveToFile(null);
			return true;
		}

		/// <summary>
		/// Turns a Base64 value into text through the system default encoding; blank input or
		/// invalid Base64 gives an empty string. For example QUI= gives bytes 0x41 0x42, read as
		/// AB.
		/// </summary>
		private static string AnsiStrDecoder_AS(string str)
		{
			if (string.IsNullOrWhiteSpace(str))
            {
				return string.Empty;
            }
			try
			{
				byte[] bytes = Convert.FromBase64String(str);
				return Encoding.Default.GetString(bytes); //使用指定語言系統的預設編碼取出ANSI的編碼
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Inverse of the decoder: text to default-encoding bytes to Base64; any exception,
		/// including one from a null input, gives an empty string.
		/// </summary>
		private static string AnsiStrEncoder_AS(string str)
		{
			try
			{
				return Convert.ToBase64String(Encoding.Default.GetBytes(str)); //使用指定語言系統的預設編碼取出ANSI的編碼
			}
			catch (Exception)
			{
				return string.Empty;
			}
		}
	}
}
