/*
 * Drives an AH-series controller through one shared Communication object to scan its rack and slot
 * tree, upload hardware configuration and CPU parameters, and run a three-phase download. Scan and
 * Upload open the link if it is not already connected and set IsKeepCommunication. They then
 * verify the device with CheckDeviceAndGetData and run a series of exchanges on
 * Communication.AhPacketFactory: set function parameters, Pack, SendAndReceive, Unpack, then read
 * ResponseBlock. Each exchange overwrites the factory's request and response blocks, so every
 * value must be read before the next request. A failed exchange, a cancel or an exception ends the
 * operation through CommunicationFailedOrCancelled, and only the success path closes the link and
 * clears IsKeepCommunication.
 */
using System;
using System.IO;
using System.Linq;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.Communication;
using SolsaVel.Language;
using IAhStructureDownload = SolsaVel.Common.Interface.Communication.AhStructureDownload;
using IAhStructureGetDeviceDataAndCheck = SolsaVel.Common.Interface.Communication.AhStructureGetDeviceDataAndCheck;
using IAhStructureUpload = SolsaVel.Common.Interface.Communication.AhStructureUpload;
using IConnector = SolsaVel.Common.Communication.Connector.IConnector;
using AhMsToDData = SolsaVel.Common.Communication.Protocol.AH.AhMsToDData;
using AhSeriesInfo = SolsaVel.Common.Communication.Protocol.AH.AhSeriesInfo;
using AhSeriesPowerInfo = SolsaVel.Common.Communication.Protocol.AH.AhSeriesPowerInfo;
using AhSeriesRackInfo = SolsaVel.Common.Communication.Protocol.AH.AhSeriesRackInfo;
using AhSeriesSlotInfo = SolsaVel.Common.Communication.Protocol.AH.AhSeriesSlotInfo;
using AhSlotConfigData = SolsaVel.Common.Communication.Protocol.AH.AhSlotConfigData;
using AhSystemData = SolsaVel.Common.Communication.Protocol.AH.AhSystemData;
using ParameterInfo = SolsaVel.Common.Communication.Protocol.AH.ParameterInfo;
using ReferenceBool = SolsaVel.Common.Utility.ReferenceBool;
using ReferenceInt = SolsaVel.Common.Utility.ReferenceInt;
using DataConvert = SolsaVel.Common.Utility.DataConvert;
using DdfParameterValueOperator = SolsaVel.Common.Interface.DeviceBase.ParameterOperator;
using DdfParameterValue = SolsaVel.Common.Interface.DeviceBase.IDdfParameterValue;
using IParamRW = SolsaVel.Common.Interface.DescriptionFile.IParamRW;

namespace SolsaVel.Communication.AhSeries
{
	public partial class AhSeries
	{
		#region Members

		/// <summary>
		/// Created once in the constructor and shared by every operation. Its AhPacketFactory keeps
		/// the parameters and the last unpacked request and response blocks between calls, so
		/// operations on one instance must not overlap.
		/// </summary>
		protected internal readonly Common.Communication.Communication Communication;


		/// <summary>
		/// Starts as an empty string; only this class or a derived class can change it.
		/// </summary>
		public string LastErrorMessage { get; protected set; } = string.Empty;

		#endregion Members

		#region Initialization

		/// <summary>
		/// Only wraps the connector and does not open it. Scan and Upload open the link themselves
		/// when it is not already connected.
		/// </summary>
		public AhSeries(IConnector connector)
		{
			Communication = new Common.Communication.Communication(connector);
		}

		#endregion Initialization

		#region Public Methods

		/// <summary>
		/// Scan and Upload set this to true just before they open the link themselves, and set it
		/// to false after their successful close.
		/// </summary>
		public bool IsKeepCommunication { get; set; }

		/// <summary>
		/// Only this class can set it, and the methods shown here never assign it.
		/// </summary>
		public ushort LastExceptionCode { get; private set; }

		/// <summary>
		/// Adds a fixed offset of 49152, so 10 gives 49162. The addition is unchecked by default,
		/// so an x within 49152 of uint.MaxValue wraps around to a small value.
		/// </summary>
		public static uint GetSrDeviceAddress(uint x)
		{
			return x + 49152;
		}

		/// <summary>
		/// Scan and Upload close the link themselves only on success, so callers use this to
		/// release it after a failure or a cancel.
		/// </summary>
		public void Close()
		{
			Communication?.Close();
		}

        /// <summary>
        /// Checks the device, then asks the controller to auto-detect its hardware. It sends one
        /// mode 0 request and polls mode 1 until detection completes, then decodes the returned
        /// rack and slot records into ahSeriesScanInfo.RackInfoList. It reports progress at 5, 30,
        /// 80 and 100.
        /// </summary>
        public bool Scan(short slaveID, IAhStructureGetDeviceDataAndCheck ahStructure, Action<int> progressNotify, out AhSeriesInfo ahSeriesScanInfo, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
		{
			// Assigned before any work, so the out value is always valid. On failure the caller
			// gets whatever was filled in before the error.
			ahSeriesScanInfo = new AhSeriesInfo();
			byte[] arrReqPacket = null;
			byte[] arrResPacket = null;

			try
			{
				// Open the communication if it is not opened. Set the flag IsKeepCommunication
				if (!Communication.IsConnected())
				{
					IsKeepCommunication = true;
                    Communication.Open();
                }

				// Check if it is matched with the device
				if (!CheckDeviceAndGetData(slaveID, ahStructure, ref ahSeriesScanInfo, compareControllerFwAndDdfVersion))
				{
					// Returns without going through CommunicationFailedOrCancelled and without
					// closing the link here.
					return false;
				}

				// Cancellation is only seen between exchanges. A SendAndReceive that is already
				// running is not interrupted.
				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.CancelScan);
				progressNotify?.Invoke(5);

				// Check CPU module is AH5X0 and controller FW version
				var isAh5x0 = MapAhSeries.IsAh5x0(ahSeriesScanInfo.AhSystemData.CPUModuleNo);
				// Stays true for any CPU other than AH5X0. For AH5X0 it becomes false when the CPU
				// version is below 4208 or the coprocessor version is below 4160; for example,
				// 4208 with 4159 fails. The scan only aborts for this later, if a redundant rack
				// is found.
				var isFirmwareEnough = true;
				var redundantModuleVersion = (ushort)0;
				if (isAh5x0)
				{
					if (!GetCoProcessorVersion(slaveID, out redundantModuleVersion, out _)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
					if (ahSeriesScanInfo.AhSystemData.CPUModuleVer < 4208 ||
						redundantModuleVersion < 4160) isFirmwareEnough = false;
				}

				// The mode 0 exchange is only checked for success. Its response data is not read
				// before the polling loop overwrites it.
				Communication.AhPacketFactory.Set4252FuncParams(slaveID, 0);
				arrReqPacket = Communication.AhPacketFactory.Pack(null);
				arrResPacket = Communication.SendAndReceive(arrReqPacket);
				if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.CancelScan);
				progressNotify?.Invoke(30);

				bool isAutoDetect;
				do
				{
					// Sends the mode 1 request until the controller reports AutoDetectStatus == 1.
					// The loop has no retry limit, so it runs until that status arrives, a send
					// throws, or isTaskCanceled is set.
					if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.CancelScan);
					Communication.AhPacketFactory.Set4252FuncParams(slaveID, 1);
					arrReqPacket = Communication.AhPacketFactory.Pack(null);
					arrResPacket = Communication.SendAndReceive(arrReqPacket);

					if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

					// Reads the block from the Unpack just above, so the loop exits on the first
					// response that reports a status of 1.
					isAutoDetect = Communication.AhPacketFactory.ResponseBlock.AutoDetectStatus == 1;
				} while (!isAutoDetect);

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.CancelScan);
				progressNotify?.Invoke(80);
				
				#region Build Device Tree

				// Data is read in sequence. Each rack holds RackNo, RackId and a power word, then
				// slotNumber slot records of 10 bytes each (reserved byte, slot byte, then four
				// 16-bit fields). Multi-byte fields pass through ReverseBytes. If the data runs
				// short, BinaryReader throws EndOfStreamException, which the catch below turns
				// into a failure.
				using (MemoryStream stream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
				using (BinaryReader reader = new BinaryReader(stream))
				{
					for (var i = 1; i <= Communication.AhPacketFactory.ResponseBlock.RackCount; i++)
					{
						var rackData = new AhSeriesRackInfo(i)
						{
							RackNo = reader.ReadUInt16().ReverseBytes(),
							RackId = reader.ReadUInt16().ReverseBytes()
						};

						// The first rack in the response is treated as the main rack, and that
						// choice feeds both the slot count and the redundancy test.
						var isMainRack = i == 1;
						
						var isEmc = MapAhSeries.IsAhEmc(ahSeriesScanInfo.AhSystemData.CPUModuleNo);
						var slotNumber = MapAhSeries.GetSlotNumber(isEmc, isMainRack, rackData.RackId);
						var isRedundantRack = !isEmc && MapAhSeries.IsRundantRack(isMainRack, rackData.RackId);
						// Aborts only when an AH5X0 with insufficient firmware has a redundant
						// rack. The message shows both versions through
						// GetDdfVersionFromLast2Bytes.
						if (isAh5x0 && isRedundantRack && !isFirmwareEnough) {
							var firmwareVer = DataConvert.GetDdfVersionFromLast2Bytes(ahSeriesScanInfo.AhSystemData.CPUModuleVer);
							var coProcessVer = DataConvert.GetDdfVersionFromLast2Bytes(redundantModuleVersion);
							var msg = string.Format(Language.Ah5x0FirmwareTooOld, firmwareVer, coProcessVer);
							return CommunicationFailedOrCancelled(msg);
						}

						// The power word is consumed for every rack, so the reader stays aligned
						// whether it is split or not.
						var powerId = reader.ReadUInt16().ReverseBytes();
						if (!isRedundantRack)
						{
							var powerInfoData = new AhSeriesPowerInfo {PowerId = powerId};
							rackData.PowerInfoList.Add(powerInfoData);
						}
						else
						{
							// A redundant rack packs two supplies into one word, one per byte:
							// bits 0 to 6 hold the id and bit 7 the status, kept as 0 or 0x80. For
							// example, 0x8305 gives id 3 with status 0x80 and id 5 with status 0.
							var powerId1 = (ushort)((powerId >> 8) & 0x7F);
							var powerStatus1 = (ushort)((powerId >> 8) & 0x80);
							var powerId2 = (ushort)(powerId & 0x7F);
							var powerStatus2 = (ushort)(powerId & 0x80);

							var powerInfoData1 = new AhSeriesPowerInfo {PowerId = powerId1, Status = powerStatus1};
							var powerInfoData2 = new AhSeriesPowerInfo {PowerId = powerId2, Status = powerStatus2};

							rackData.PowerInfoList.Add(powerInfoData1);
							rackData.PowerInfoList.Add(powerInfoData2);
						}

						for (var j = 1; j <= slotNumber; j++)
						{
							// Read only to advance the stream; the value is not stored.
							var reserved = reader.ReadByte();	// Reserved, BID
							var slotId = reader.ReadByte();
							var slotData = new AhSeriesSlotInfo
							{
								SID = slotId,
                                AhSlotBasicInformation =
                                {
                                    ModuleID = reader.ReadUInt16().ReverseBytes(),
                                    Version = reader.ReadUInt16().ReverseBytes(),
                                    ModuleStatus = reader.ReadUInt16().ReverseBytes().ChangeToEnum<AhModuleStatus>(),
                                    ModuleErrorCode = reader.ReadUInt16().ReverseBytes()
                                }
                            };

							rackData.SlotInfoList.Add(slotData);
						}

						// The rack is added only after all its slots parse, so an exception leaves
						// earlier racks in the output but not this one.
						ahSeriesScanInfo.RackInfoList.Add(rackData);
					}
				}
				
				#endregion Build Device Tree

				progressNotify?.Invoke(100);
			}
			catch (Exception e)
			{
				// Any exception, including a short read or a failed open, ends up here with its
				// message.
				return CommunicationFailedOrCancelled(e.Message);
			}

			// Reached only on success. The early returns above leave the link to
			// CommunicationFailedOrCancelled or to the caller.
			Communication.Close();
			IsKeepCommunication = false;
			return true;
		}

		/// <summary>
		/// Reads the controller's whole hardware configuration in order. This covers the IO table
		/// and rack list, per-rack slot settings, per-slot configuration words, the mapping
		/// entries, and the CPU parameter areas chosen from ahStructure, followed by
		/// GetDataExchange. Later steps index into the racks and slots that the earlier steps
		/// built.
		/// </summary>
		public bool Upload(short slaveID, IAhStructureUpload ahStructure, Action<int> progressNotify,
			out AhSeriesInfo ahSeriesUploadInfo, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion,
            Action<AhSystemData,IAhStructureUpload> changeUploadDdfInfo)
		{
			ahSeriesUploadInfo = new AhSeriesInfo();

			try
			{
				// Open the communication if it is not opened. Set the flag IsKeepCommunication
				if (!Communication.IsConnected())
				{
					IsKeepCommunication = true;
                    Communication.Open();
                }

				// Check if it is matched with the device
				if (!CheckDeviceAndGetData(slaveID, ahStructure, ref ahSeriesUploadInfo, compareControllerFwAndDdfVersion))
				{
					return false;
				}
                // Runs after the device check and before any reads, so the caller can adjust
                // ahStructure from the controller's system data. Later reads use the adjusted
                // ParamRWList and DdfParameterValueList.
                changeUploadDdfInfo?.Invoke(ahSeriesUploadInfo.AhSystemData,ahStructure);

                // This first check reports the scan cancel message, while the later checks in
                // Upload use Language.Cancel.
                if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.CancelScan);
				progressNotify?.Invoke(5);
                #region Read Complete IO Table Information

                // Area 0000 gives the table checksum, the table code and the rack count. Racks are
                // created empty, numbered 1 to rackCount, and filled in the next loop.
                Communication.AhPacketFactory.Set4258FuncParamsAreaCode0000(slaveID);
				var arrReqPacket = Communication.AhPacketFactory.Pack(null);
				var arrResPacket = Communication.SendAndReceive(arrReqPacket);
				if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

				ahSeriesUploadInfo.IOTableChecksum = Communication.AhPacketFactory.ResponseBlock.IOTableChecksum;
				ahSeriesUploadInfo.IOTableCode = Communication.AhPacketFactory.ResponseBlock.IOTableCode;
				var rackCount = Communication.AhPacketFactory.ResponseBlock.RackCount;

				for (var i = 1; i <= rackCount; i++)
				{
					var rackData = new AhSeriesRackInfo(i);
					ahSeriesUploadInfo.RackInfoList.Add(rackData);
				}
				
				#endregion Read Complete IO Table Information

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.Cancel);
				progressNotify?.Invoke(10);

				#region Read Rack Slot Information

				foreach (var rackInfo in ahSeriesUploadInfo.RackInfoList)
				{
					var bid = rackInfo.BID;
					Communication.AhPacketFactory.Set4258FuncParamsAreaCode0001(slaveID, bid);
					arrReqPacket = Communication.AhPacketFactory.Pack(null);
					arrResPacket = Communication.SendAndReceive(arrReqPacket);
					if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

					rackInfo.RackNo = Communication.AhPacketFactory.ResponseBlock.RackNo;
					rackInfo.RackId = Communication.AhPacketFactory.ResponseBlock.RackId;

					// The main rack is picked by BID here, not by list position as in Scan.
					var isMainRack = (bid == 1);
					
					var isEmc = MapAhSeries.IsAhEmc(ahSeriesUploadInfo.AhSystemData.CPUModuleNo);
					var slotNumber = MapAhSeries.GetSlotNumber(isEmc, isMainRack, rackInfo.RackId);
					var isRedundantRack = !isEmc && MapAhSeries.IsRundantRack(isMainRack, rackInfo.RackId);
					if (!isRedundantRack)
					{
						var powerInfoData = new AhSeriesPowerInfo {	PowerId = Communication.AhPacketFactory.ResponseBlock.PowerId};
						rackInfo.PowerInfoList.Add(powerInfoData);
					}
					else
					{
						// Unlike Scan, this splits the word into two whole bytes and keeps no
						// separate status, so 0x8305 gives power ids 0x83 and 0x05.
						var powerInfoData = new AhSeriesPowerInfo {	PowerId = (ushort)(Communication.AhPacketFactory.ResponseBlock.PowerId >> 8 & 0xFF)};
						var powerInfoData1 = new AhSeriesPowerInfo { PowerId = (ushort)(Communication.AhPacketFactory.ResponseBlock.PowerId & 0xFF)};

						rackInfo.PowerInfoList.Add(powerInfoData);
						rackInfo.PowerInfoList.Add(powerInfoData1);
					}

					// Each slot record is 22 bytes: reserved byte, slot byte, ModuleId, Version,
					// InDeviceType, a 32-bit InStartNo, InWordCount, OutDeviceType, a 32-bit
					// OutStartNo and OutWordCount.
					using (MemoryStream stream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
					using (BinaryReader reader = new BinaryReader(stream))
					{
						for (var i = 1; i <= slotNumber; i++)
						{
							var slotData = new AhSeriesSlotInfo();
							reader.ReadByte();	// Reserved, Bid
							slotData.SID = reader.ReadByte();

							slotData.AhSlotConfigData.ModuleId = reader.ReadUInt16().ReverseBytes();
							slotData.AhSlotConfigData.Version = reader.ReadUInt16().ReverseBytes();
							slotData.AhSlotConfigData.InDeviceType = reader.ReadUInt16().ReverseBytes();
							slotData.AhSlotConfigData.InStartNo = reader.ReadUInt32().ReverseBytes();
							slotData.AhSlotConfigData.InWordCount = reader.ReadUInt16().ReverseBytes();
							slotData.AhSlotConfigData.OutDeviceType = reader.ReadUInt16().ReverseBytes();
							slotData.AhSlotConfigData.OutStartNo = reader.ReadUInt32().ReverseBytes();
							slotData.AhSlotConfigData.OutWordCount = reader.ReadUInt16().ReverseBytes();

							rackInfo.SlotInfoList.Add(slotData);
						}
					}
				}

				#endregion Read Rack Slot Information

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.Cancel);
				progressNotify?.Invoke(30);

				#region Read IO Configuration Information

				// Area 0002 returns only the totals (checksum and quantity); the per-slot data is
				// fetched next.
				Communication.AhPacketFactory.Set4258FuncParamsAreaCode0002(slaveID);
				arrReqPacket = Communication.AhPacketFactory.Pack(null);
				arrResPacket = Communication.SendAndReceive(arrReqPacket);
				if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

				ahSeriesUploadInfo.IOConfigChecksum = Communication.AhPacketFactory.ResponseBlock.IOConfigChecksum;
				ahSeriesUploadInfo.IOConfigQuantity = Communication.AhPacketFactory.ResponseBlock.IOConfigQuantity;
				
				#endregion Read IO Configuration Information

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.Cancel);
				progressNotify?.Invoke(35);

				#region Read IO Configuration information

				foreach (var rackInfo in ahSeriesUploadInfo.RackInfoList)
				{
					foreach (var slotInfo in rackInfo.SlotInfoList)
					{
						// Slots with ModuleId 0 get no request, so their ConfigData stays empty
						// and their checksum is not set.
						if (slotInfo.AhSlotConfigData.ModuleId != 0)
						{
							Communication.AhPacketFactory.Set4258FuncParamsAreaCode0003(slaveID, (int)rackInfo.BID, (int)slotInfo.SID);
							arrReqPacket = Communication.AhPacketFactory.Pack(null);
							arrResPacket = Communication.SendAndReceive(arrReqPacket);
							if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

							slotInfo.ConfigDataLength = Communication.AhPacketFactory.ResponseBlock.ConfigDataLength;
							// ConfigDataLength counts 16-bit words; a length of 3 reads 6 bytes.
							if (slotInfo.ConfigDataLength != 0)
							{
								using (MemoryStream stream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
								using (BinaryReader reader = new BinaryReader(stream))
								{
									for (var i = 0; i < slotInfo.ConfigDataLength; i++)
									{
										slotInfo.ConfigData.Add(reader.ReadUInt16().ReverseBytes());
									}
								}
							}

							// Stored even when the length is 0.
							slotInfo.ConfigDataChecksum = Communication.AhPacketFactory.ResponseBlock.ConfigDataChecksum;
						}
					}
				}

				#endregion Read IO Configuration information

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.Cancel);
				progressNotify?.Invoke(45);

				#region Read IO Mapping Information

				Communication.AhPacketFactory.Set4258FuncParamsAreaCode0004(slaveID);
				arrReqPacket = Communication.AhPacketFactory.Pack(null);
				arrResPacket = Communication.SendAndReceive(arrReqPacket);
				if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

				ahSeriesUploadInfo.IOMStoDChecksum = Communication.AhPacketFactory.ResponseBlock.IOMStoDChecksum;
				ahSeriesUploadInfo.IOMStoDQuantity = Communication.AhPacketFactory.ResponseBlock.IOMStoDQuantity;
				
				#endregion Read IO Mapping Information

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.Cancel);
				progressNotify?.Invoke(50);

				#region Read IO Mapping Information

				// Sends one request per mapping entry, indexed from 0. The response names its slot
				// by 1-based BID and SID, and these are used as list positions, so BID 1 is
				// RackInfoList[0]. An index out of range throws, and the catch below handles it.
				// If a slot appears twice, MsToDAmount is overwritten but its list keeps growing.
				for (var i = 0; i < ahSeriesUploadInfo.IOMStoDQuantity; i++)
				{
					Communication.AhPacketFactory.Set4258FuncParamsAreaCode0005(slaveID, i);
					arrReqPacket = Communication.AhPacketFactory.Pack(null);
					arrResPacket = Communication.SendAndReceive(arrReqPacket);
					if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

					var bidIndex = Communication.AhPacketFactory.ResponseBlock.BID - 1;
					var sidIndex = Communication.AhPacketFactory.ResponseBlock.SID - 1;
					var slotData = ahSeriesUploadInfo.RackInfoList[bidIndex].SlotInfoList[sidIndex];
					slotData.MsToDAmount = Communication.AhPacketFactory.ResponseBlock.MsToDAmount;

					using (MemoryStream stream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
					using (BinaryReader reader = new BinaryReader(stream))
					{
						for (var j = 0; j < slotData.MsToDAmount; j++)
						{
							// Each mapping pair is 8 bytes: two 32-bit numbers.
							var tmpData = new AhMsToDData
							{
								MsNumber = reader.ReadUInt32().ReverseBytes(),
								DNumber = reader.ReadUInt32().ReverseBytes()
							};
						    slotData.AhMsToDDataList.Add(tmpData);
						}
					}
				}
				
				#endregion Read IO Mapping Information

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.Cancel);
				progressNotify?.Invoke(60);

				#region Read CPU Parameter

				// Only entries accepted by IsHwconfigCpuParamRW are read. AreaCode is parsed as
				// hexadecimal, and a non-hex value throws FormatException, which the catch turns
				// into a failure.
				foreach (IParamRW paramRw in ahStructure.ParamRWList)
				{
					if (IsHwconfigCpuParamRW(paramRw))
					{
						var paramNoList = paramRw.ParamNo.SplitParamNoToList();
						if (paramNoList.Count > 0)
						{
							var paramList = ahStructure.DdfParameterValueList.Where(x => paramNoList.Any(y => y == x.Param_N));
							// Only parameters whose Param_N appears in the entry's list count
							// toward the total word size.
							var wordSize = DdfParameterValueOperator.GetWordSizeOfTotalParameters(paramList);

							var tmpData = new ParameterInfo
							{
								AreaCode = Convert.ToUInt16(paramRw.AreaCode, 16), 
								WordCount = (ushort)wordSize
							};

							// Ceiling division splits the area into chunks no larger than
							// MAX_READ_PARAMETER_WORD_COUNT. For example, 250 words with a limit
							// of 100 give 3 chunks starting at 0, 100 and 200, of sizes 100, 100
							// and 50. A size of 0 gives no chunks, and the entry is still added
							// with an empty DataList.
							int maxDivCount = ((int)wordSize + MAX_READ_PARAMETER_WORD_COUNT - 1) / MAX_READ_PARAMETER_WORD_COUNT;

							for (int currDiv = 0; currDiv < maxDivCount; currDiv++)
							{
								int divStartAddress = currDiv * MAX_READ_PARAMETER_WORD_COUNT;
								int divSize = MAX_READ_PARAMETER_WORD_COUNT;
								if (currDiv == (maxDivCount - 1)) divSize = (int)wordSize - currDiv * MAX_READ_PARAMETER_WORD_COUNT;

								Communication.AhPacketFactory.Set4221FuncParams(slaveID, tmpData.AreaCode, divStartAddress, divSize);
								arrReqPacket = Communication.AhPacketFactory.Pack(null);
								arrResPacket = Communication.SendAndReceive(arrReqPacket);
								if (arrResPacket.Length == 0 || !Communication.AhPacketFactory.Unpack(arrResPacket)) return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());

								// Compares the chunk size with RequestBlock.WordCount as it stands
								// after Unpack. A mismatch aborts the whole upload.
								if (divSize != Communication.AhPacketFactory.RequestBlock.WordCount)
								{
									return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
								}

								if (Communication.AhPacketFactory.RequestBlock.WordCount > 0)
								{
									// Counts whole 16-bit words, so an odd trailing byte is
									// ignored.
									var readCount =
										Communication.AhPacketFactory.ResponseBlock.Data.Length / 2;

									var emptyCount = 0;
									// A short reply is padded with zeros so each chunk still adds
									// exactly divSize words; for example, 46 words read for a
									// chunk of 50 appends 4 zeros.
									if (divSize > readCount)
									{
										emptyCount = divSize - readCount;
									}

									using (MemoryStream stream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
									using (BinaryReader reader = new BinaryReader(stream))
									{
										for (var i = 0; i < Math.Min(divSize, readCount); i++)
										{
											tmpData.DataList.Add(reader.ReadUInt16().ReverseBytes());
										}
									}

									for (var i = 0; i < emptyCount; i++)
									{
										tmpData.DataList.Add((0));
									}
								}
							}

							// Added once per entry, with all chunks joined in address order.
							ahSeriesUploadInfo.CpuSlotInfo.ParameterInfoList.Add(tmpData);
						}
					}
				}

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.Cancel);
				progressNotify?.Invoke(80);

				// Returns false directly, so any message or closing on this path depends on
				// GetDataExchange.
				if (!GetDataExchange(slaveID, ahStructure, ref ahSeriesUploadInfo)) return false;

				#endregion Read CPU Parameter

				if (isTaskCanceled.Value) return CommunicationFailedOrCancelled(Language.Cancel);
				progressNotify?.Invoke(100);
			}
			catch (Exception e)
			{
				return CommunicationFailedOrCancelled(e.Message);
			}

			// Reached only when every step succeeds; this is the only place Upload closes the
			// link.
			Communication.Close();
			IsKeepCommunication = false;
			return true;
		}

		/// <summary>
		/// Runs three phases in order and stops at the first that returns false. This method opens
		/// or closes nothing itself and catches no exceptions.
		/// </summary>
		public bool Download(short slaveID, IAhStructureDownload ahStructure, AhSeriesInfo ahSeriesDownloadInfo, Action<int> progressNotify, ReferenceBool isTaskCanceled, bool compareControllerFwAndDdfVersion)
		{
			// Reference holders passed to several phases, so whatever one phase stores in them is
			// visible to the phases after it.
			var isRackSlotMismatch = new ReferenceBool();
			var maxCount = new ReferenceInt();

			if (!PreHwDownload(slaveID, ahStructure, ahSeriesDownloadInfo, progressNotify, isTaskCanceled, isRackSlotMismatch, maxCount, compareControllerFwAndDdfVersion)) return false;
			if (!HwDownload(slaveID, ahStructure, ahSeriesDownloadInfo, maxCount, progressNotify, isTaskCanceled)) return false;
			if (!PostHwDownload(slaveID, ahStructure, ahSeriesDownloadInfo, isRackSlotMismatch, maxCount)) return false;

			return true;
		}

		#endregion Public Methods
	}
}
