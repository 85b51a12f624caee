/*
 * Each request method here builds one protocol frame, exchanges it over the shared _communication
 * channel and turns the reply into out values and a boolean result. The single-request methods
 * share one path: open the link if it is not connected, set function parameters on
 * AsPacketFactory, Pack, SendAndReceive, Unpack, then read ResponseBlock, and in finally close the
 * link unless IsKeepCommunication is set. In those methods every failed exchange and every caught
 * exception goes through CommunicationFailedOrCancelled, whose result becomes the return value.
 * QueryWriteToFlashProgress polls through AhPacketFactory instead. The IOLink download, upload and
 * scan methods chain check and transfer steps, and close the link and clear IsKeepCommunication
 * once every step has succeeded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Language;

namespace SolsaVel.Communication.AsSeries
{
	public abstract partial class AsSeriesBusinessLogic
	{
		/// <summary>
		/// IO_Link master data read (Data transmission to CHIP)
		/// </summary>
		/// <param name="configData"></param>
		/// <returns></returns>
		public bool IoModuleDataRead(short slaveID, int bid, int sid, int dataArea, int beginAddress, int wordCount, out List<ushort> configData)
		{
			// configData stays at its default of null on every failure path, and also when the
			// reply carries zero words.
			configData = default(List<ushort>);
			try
			{
				// The link is opened on demand; with IsKeepCommunication set, finally leaves it
				// open for later calls instead of closing it.
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				// Pack takes no arguments, so the frame it builds comes from the parameters stored
				// here; they must be set first.
				_communication.AsPacketFactory.Set4254FuncParams(slaveID, bid, sid, dataArea, beginAddress, wordCount);
				byte[] bytePack = _communication.AsPacketFactory.Pack();
				byte[] response = _communication.SendAndReceive(bytePack);
				//check response data
				//communication fail
				if (response.Length == 0 || _communication.AsPacketFactory.Unpack(response) == false)
				{
					// An empty reply short-circuits before Unpack. Otherwise Unpack must succeed
					// before ResponseBlock is read, and the factory's last error is the text that
					// gets reported.
					return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
				}
				else if (wordCount != _communication.AsPacketFactory.ResponseBlock.WordCount)
				{
					// The reply must echo exactly the requested word count; asking for 8 words and
					// getting 7 fails here before any data is read.
					return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
				}
				if (_communication.AsPacketFactory.ResponseBlock.WordCount > 0)
				{
					configData = new List<ushort>();
					using (MemoryStream ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
					{
						using (BinaryReader br = new BinaryReader(ms))
						{
							for (int i = 0; i < _communication.AsPacketFactory.ResponseBlock.WordCount; i++)
							{
								// BinaryReader.ReadUInt16 reads two bytes little-endian and
								// ReverseBytes is applied to each word. If Data holds fewer than 2
								// × WordCount bytes, ReadUInt16 throws EndOfStreamException, which
								// the catch turns into a failure.
								configData.Add(br.ReadUInt16().ReverseBytes());
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				// This runs on every exit path, including early failure returns and exceptions.
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Set Max. Message Length
		///
		/// If Master module quantity more than 2,Module should process one by one,now for ETN mode only.
		/// </summary>
		/// <param name="slaveID"></param>
		/// <param name="areaCode"></param>
		/// <param name="payload"></param>
		/// <returns></returns>
		public bool Send0x42E1(short slaveID, ushort areaCode, byte[] payload)
		{
			try
			{
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				_communication.AsPacketFactory.Set42E1FuncParams(slaveID, areaCode);
				// The size argument is the fixed 6 rather than payload.Length, and no other body
				// is added.
				byte[] bytePack = _communication.AsPacketFactory.Pack(payload, 6);
				byte[] response = _communication.SendAndReceive(bytePack);
				//check response data
				//communication fail
				if (response.Length == 0 || _communication.AsPacketFactory.Unpack(response) == false)
				{
					// Only transport and Unpack success decide the result; the reply content is
					// not inspected.
					return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
				}
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Query files amount of HMI
		/// </summary>
		/// <param name="slaveID"></param>
		/// <param name="requestStatus"></param>
		/// <param name="dirPath"></param>
		/// <returns></returns>
		public bool FileAmountRead(short slaveID, ushort requestStatus, byte[] dirPath, out (ushort status, byte[] serialNumber, ushort checkSum, uint project) response)
		{
			// All out fields are set first, so every return, including the early ones, leaves
			// defined values.
			response.status = 0;
			response.serialNumber = null;
			response.checkSum = 0;
			response.project = 0;
			// data stays null unless a reply is unpacked.
			byte[] data = default(byte[]);
			try
			{
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				_communication.AsPacketFactory.Set4261FuncParams(slaveID, requestStatus);
				// The issue status sends nothing and returns at once, with status and data at
				// their defaults. Any status other than
				// issue and ready sends a bare request with no body.
				switch (requestStatus)
				{
					case ResponseCondition.STATUS_READ_REQUEST_ISSUED://issue
						// finally still runs on this return, so the link opened above is closed
						// unless IsKeepCommunication is set.
						return true;
					default://execute or error
						{
							byte[] packBytes = _communication.AsPacketFactory.Pack();
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}

							response.status = _communication.AsPacketFactory.ResponseBlock.Status;
							data = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
					case ResponseCondition.STATUS_READY:
						{
							byte[] packet = null;
							int packetSize = 0;
							using (MemoryStream ms = new MemoryStream())
							{
								using (BinaryWriter bw = new BinaryWriter(ms))
								{
									// The length prefix goes through ReverseBytes before the path
									// bytes. The ushort cast wraps longer paths: a 70000-byte path
									// is announced as 4464.
									bw.Write(((ushort)dirPath.Length).ReverseBytes());
									bw.Write(dirPath);
									packet = ms.ToArray();
									packetSize = packet.Length;
								}
							}
							byte[] packBytes = _communication.AsPacketFactory.Pack(packet, packetSize);
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}
							response.status = _communication.AsPacketFactory.ResponseBlock.Status;
							data = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
				}
				// Status 0 carries bytes 0–19 as the serial number and bytes 20–21 as the
				// checksum, reversed before BitConverter reads them; on a little-endian host,
				// bytes 0x12 0x34 yield 0x1234. A reply shorter than 22 bytes makes BitConverter
				// throw, which lands in the catch.
				if (response.status == 0)
				{
					response.serialNumber = data.Take(20).ToArray();
					response.checkSum = BitConverter.ToUInt16(data.Skip(20).Take(2).ToArray().Reverse().ToArray(), 0);
				}
				else if (response.status == ResponseCondition.END_ERROR || response.status == ResponseCondition.END_NORMAL)
				{
					// END_ERROR and END_NORMAL need at least four bytes, read reversed into
					// project. Any other non-zero status returns true with only status filled in.
					if (data.Length < 4)
					{
						return CommunicationFailedOrCancelled(LanguageDictionary.GetTranslationElseUseDefault("Data array length is wrong.", Language.DataArrayLengthWrong));
					}
					response.project = BitConverter.ToUInt32(data.Take(4).Reverse().ToArray(), 0);
				}
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Query specific files informations of HMI
		/// </summary>
		/// <param name="slaveID"></param>
		/// <param name="requestStatus"></param>
		/// <param name="dirPath"></param>
		/// <param name="fileAddress"></param>
		/// <param name="fileNumber"></param>
		/// <returns></returns>
		public bool FileNameRead(short slaveID, ushort requestStatus, byte[] dirPath, ushort fileAddress, ushort fileNumber, out (ushort status, IEnumerable<(string fileName, uint fileSize)> fileList, uint project) response)
		{
			response.status = 0;
			response.fileList = new List<(string, uint)>();
			response.project = 0;
			// The local alias and response.fileList are the same list, so entries added below
			// appear in the out value.
			var fileList = (List<(string, uint)>)response.fileList;
			byte[] data = default(byte[]);
			try
			{
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				_communication.AsPacketFactory.Set4262FuncParams(slaveID, requestStatus);
				switch (requestStatus)
				{
					case ResponseCondition.STATUS_READ_REQUEST_ISSUED://issue
						return true;
					default://execute or error
						{
							byte[] packBytes = _communication.AsPacketFactory.Pack();
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}

							response.status = _communication.AsPacketFactory.ResponseBlock.Status;
							data = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
					case ResponseCondition.STATUS_READY:
						{
							byte[] packet = null;
							int packetSize = 0;
							using (MemoryStream ms = new MemoryStream())
							{
								using (BinaryWriter bw = new BinaryWriter(ms))
								{
									// The body is the reversed two-byte path length and the path
									// bytes, then fileAddress and fileNumber, each passed through
									// ReverseBytes.
									bw.Write(((ushort)dirPath.Length).ReverseBytes());
									bw.Write(dirPath);
									bw.Write(fileAddress.ReverseBytes());
									bw.Write(fileNumber.ReverseBytes());
									packet = ms.ToArray();
									packetSize = packet.Length;
								}
							}
							byte[] packBytes = _communication.AsPacketFactory.Pack(packet, packetSize);
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}
							response.status = _communication.AsPacketFactory.ResponseBlock.Status;
							data = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
				}
				if (response.status == 0)
				{
					// A status 0 reply starts with a two-byte total and a two-byte entry count;
					// entries follow, each prefixed by a two-byte length.
					var fileLength = BitConverter.ToUInt16(data.Take(2).Reverse().ToArray(), 0);
					var filenameNumber = BitConverter.ToUInt16(data.Skip(2).Take(2).Reverse().ToArray(), 0);
					int position = 4;
					// position starts at 4. If an entry's prefix says 13, position moves to 6, the
					// next 13 bytes are sliced, and position becomes 19 for the following entry.
					for (int i = 0; i < filenameNumber; i++)
					{
						//pass Length
						var filenameLength = BitConverter.ToUInt16(data.Skip(position).Take(2).Reverse().ToArray(), 0);
						position += 2;
						// Within an entry, bytes 6–9 hold the size, reversed like the other
						// numbers, and bytes 10 onward hold the ASCII name, so a 13-byte entry
						// gives a 3-character name. A short size field makes BitConverter throw
						// into the catch, while a short name just comes back shorter.
						var oneData = data.Skip(position).Take(filenameLength);
						//pass filenameLength
						position += filenameLength;
						//filesize
						var filesize = BitConverter.ToUInt32(oneData.Skip(6).Take(4).Reverse().ToArray(), 0);
						//filename
						var filename = Encoding.ASCII.GetString(oneData.Skip(10).ToArray());
						fileList.Add((filename, filesize));
					}
				}
				else if (response.status == ResponseCondition.END_ERROR || response.status == ResponseCondition.END_NORMAL)
				{
					// As in FileAmountRead, the END statuses need four bytes for project, and
					// other non-zero statuses return true with an empty list.
					if (data.Length < 4)
					{
						return CommunicationFailedOrCancelled(LanguageDictionary.GetTranslationElseUseDefault("Data array length is wrong.", Language.DataArrayLengthWrong));
					}
					response.project = BitConverter.ToUInt32(data.Take(4).Reverse().ToArray(), 0);
				}
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Read a file form HMI
		/// </summary>
		/// <param name="slaveID"></param>
		/// <param name="filePosition"></param>
		/// <param name="fileDataLength"></param>
		/// <param name="filePathLength"></param>
		/// <param name="filePath"></param>
		/// <param name="responseData"></param>
		/// <returns></returns>
		public bool SingleFileRead(short slaveID, uint filePosition, ushort fileDataLength, ushort filePathLength, byte[] filePath, out byte[] responseData)
		{
			responseData = null;
			try
			{
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				// Unlike the status-driven reads, there is no request-status step here; every call
				// sends a full body.
				_communication.AsPacketFactory.Set4263FuncParams(slaveID);
				byte[] packet = null;
				int packetSize = 0;
				using (MemoryStream ms = new MemoryStream())
				{
					using (BinaryWriter bw = new BinaryWriter(ms))
					{
						// The body is a four-byte position, a two-byte data length, a two-byte
						// path length and the path bytes, with each number passed through
						// ReverseBytes. filePathLength is written as given and is not checked
						// against filePath.Length.
						bw.Write(filePosition.ReverseBytes());
						bw.Write(fileDataLength.ReverseBytes());
						bw.Write(filePathLength.ReverseBytes());
						bw.Write(filePath);
						packet = ms.ToArray();
						packetSize = packet.Length;
					}
				}
				byte[] packBytes = _communication.AsPacketFactory.Pack(packet, packetSize);
				byte[] resBytes = _communication.SendAndReceive(packBytes);


				//check response data
				//communication fail
				if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
				{
					return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
				}
				// The reply body is returned raw, with no status or length check.
				responseData = _communication.AsPacketFactory.ResponseBlock.Data;
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Write a file to HMI
		/// </summary>
		/// <param name="slaveID"></param>
		/// <param name="parameterCode"></param>
		/// <param name="filePosition"></param>
		/// <param name="fileDataLength"></param>
		/// <param name="fileData"></param>
		/// <param name="filePathLength"></param>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool SingleFileWrite(short slaveID, ushort parameterCode, uint filePosition, ushort fileDataLength, byte[] fileData, ushort filePathLength, byte[] filePath, out byte[] responseData)
		{
			responseData = null;
			try
			{
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				_communication.AsPacketFactory.Set4264FuncParams(slaveID, parameterCode);
				switch (parameterCode)
				{
					// Parameter codes 4 and 8192 send a frame with no body, and the file arguments
					// are ignored.
					case 4:
					case 8192:
						{
							byte[] packBytes = _communication.AsPacketFactory.Pack();
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}
							responseData = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
					default://write file
						{
							byte[] packet = null;
							int packetSize = 0;
							using (MemoryStream ms = new MemoryStream())
							{
								using (BinaryWriter bw = new BinaryWriter(ms))
								{
									// The body order is position, data length, file data, path
									// length, path. Both lengths are written as passed, not
									// computed from the arrays.
									bw.Write(filePosition.ReverseBytes());
									bw.Write(fileDataLength.ReverseBytes());
									bw.Write(fileData);
									bw.Write(filePathLength.ReverseBytes());
									bw.Write(filePath);
									packet = ms.ToArray();
									packetSize = packet.Length;
								}
							}
							byte[] packBytes = _communication.AsPacketFactory.Pack(packet, packetSize);
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}
							// As in the bare case, the raw reply body is handed back unchecked.
							responseData = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
				}
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Check a file exist or not for HMI.
		/// </summary>
		/// <param name="slaveID"></param>
		/// <param name="requestStatus"></param>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool FileCheckExist(short slaveID, ushort requestStatus, byte[] filePath, out (ushort status, byte[] data, uint waitingTime) response)
		{
			response.status = 0;
			response.data = null;
			response.waitingTime = 0;
			byte[] data = default(byte[]);
			try
			{
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				_communication.AsPacketFactory.Set4265FuncParams(slaveID, requestStatus);
				switch (requestStatus)
				{
					case ResponseCondition.STATUS_READ_REQUEST_ISSUED://issue
						// Unlike FileAmountRead and FileNameRead, the issue status does not return
						// here. Nothing is sent, status stays 0, response.data is set to the
						// still-null data, and true is returned.
						break;
					default://execute or error
						{
							byte[] packBytes = _communication.AsPacketFactory.Pack();
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}

							response.status = _communication.AsPacketFactory.ResponseBlock.Status;
							data = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
					case ResponseCondition.STATUS_READY:
						{
							byte[] packet = null;
							int packetSize = 0;
							using (MemoryStream ms = new MemoryStream())
							{
								using (BinaryWriter bw = new BinaryWriter(ms))
								{
									// The body is the reversed two-byte length of filePath
									// followed by its bytes; the ushort cast wraps paths longer
									// than 65535 bytes.
									bw.Write(((ushort)filePath.Length).ReverseBytes());
									bw.Write(filePath);
									packet = ms.ToArray();
									packetSize = packet.Length;
								}
							}
							byte[] packBytes = _communication.AsPacketFactory.Pack(packet, packetSize);
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}
							response.status = _communication.AsPacketFactory.ResponseBlock.Status;
							data = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
				}
				if (response.status == 0)
				{
					// Status 0 hands back the whole reply body unparsed.
					response.data = data;
				}
				else if (response.status == ResponseCondition.END_ERROR || response.status == ResponseCondition.END_NORMAL)
				{
					// END_ERROR and END_NORMAL need at least four bytes, read reversed into
					// waitingTime; other non-zero statuses return true with waitingTime 0.
					if (data.Length < 4)
					{
						return CommunicationFailedOrCancelled(LanguageDictionary.GetTranslationElseUseDefault("Data array length is wrong.", Language.DataArrayLengthWrong));
					}
					response.waitingTime = BitConverter.ToUInt32(data.Take(4).Reverse().ToArray(), 0);
				}
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Delete a file form HMI
		/// </summary>
		/// <param name="slaveID"></param>
		/// <param name="requestStatus"></param>
		/// <param name="filePath"></param>
		/// <returns></returns>
		public bool FileDeletion(short slaveID, ushort requestStatus, byte[] filePath, out uint waitingTime)
		{
			waitingTime = 0;
			byte[] data = default(byte[]);
			try
			{
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				_communication.AsPacketFactory.Set4269FuncParams(slaveID, requestStatus);
				// Every status except 4096 sends the path body, and 4096 sends a bare frame; there
				// is no early return for the issue status.
				switch (requestStatus)
				{
					default:
						{
							byte[] packets = null;
							int packetSize = 0;
							using (MemoryStream ms = new MemoryStream())
							{
								using (BinaryWriter bw = new BinaryWriter(ms))
								{
									bw.Write(((ushort)filePath.Length).ReverseBytes());
									bw.Write(filePath);
									packets = ms.ToArray();
									packetSize = packets.Length;
								}
							}
							byte[] packBytes2 = _communication.AsPacketFactory.Pack(packets, packetSize);
							byte[] resBytes2 = _communication.SendAndReceive(packBytes2);


							//check response data
							//communication fail
							if (resBytes2.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes2) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}

							data = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
					case 4096:
						{
							byte[] packBytes = _communication.AsPacketFactory.Pack();
							byte[] resBytes = _communication.SendAndReceive(packBytes);


							//check response data
							//communication fail
							if (resBytes.Length == 0 || _communication.AsPacketFactory.Unpack(resBytes) == false)
							{
								return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
							}
							data = _communication.AsPacketFactory.ResponseBlock.Data;
						}
						break;
				}
				// Every successful exchange must return at least four bytes, whereas the other
				// status reads check length only for the END statuses.
				if (data.Length < 4)
				{
					return CommunicationFailedOrCancelled("Data array length is wrong");
				}
				// Reply bytes 00 00 01 F4, reversed, give 500 on a little-endian host.
				waitingTime = BitConverter.ToUInt32(data.Take(4).Reverse().ToArray(), 0);
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Hot Standby Switching Process
		/// </summary>
		/// <param name="slaveID"></param>
		/// <param name="status"></param>
		/// <returns></returns>
		public bool Send0x42E8(short slaveID, ushort status)
		{
			try
			{
				if (_communication.IsConnected() == false)
				{
					_communication.Open();
				}
				// status goes straight into the function parameters; only transport and Unpack
				// success decide the result.
				_communication.AsPacketFactory.Set42E8FuncParams(slaveID, status);
				byte[] bytePack = _communication.AsPacketFactory.Pack();
				byte[] response = _communication.SendAndReceive(bytePack);
				//check response data
				//communication fail
				if (response.Length == 0 || _communication.AsPacketFactory.Unpack(response) == false)
				{
					return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
				}
			}
			catch (Exception ex)
			{
				return CommunicationFailedOrCancelled(ex.Message);
			}
			finally
			{
				if (IsKeepCommunication == false)
				{
					_communication.Close();
				}
			}
			return true;
		}
		/// <summary>
		/// Query operation progress
		/// </summary>
		/// <param name="slaveId"></param>
		/// <returns></returns>
		public bool QueryWriteToFlashProgress(short slaveId, ReferenceInt accessCode, int totalDataLength, ReferenceBool isTaskCanceled)
		{
			// This method neither opens nor closes the link, and does not consult
			// IsKeepCommunication, so it relies on a link that is already open.
			try
			{
				// The timeout is measured from this single start time, not per request.
				DateTime startTime = DateTime.UtcNow;
				// Cancellation only ends the loop, after which the method returns true. A true
				// result therefore means either progress was seen or the task was cancelled.
				while (!isTaskCanceled.Value)
				{
					// accessCode.Value is read on every pass, so a change made through the shared
					// reference takes effect on the next poll.
					_communication.AhPacketFactory.Set4212FuncParamsAreaCode0002(slaveId, accessCode.Value);
					byte[] bytePack = _communication.AhPacketFactory.Pack();
					byte[] response = _communication.SendAndReceive(bytePack);
					//communication fail
					if (response.Length == 0 || _communication.AhPacketFactory.Unpack(response) == false)
					{
						return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
					}
					else if (_communication.AhPacketFactory.ResponseBlock.RestoreQuantity != 0)
					{
						// Any non-zero RestoreQuantity counts as done.
						break;
					}
					else if ((DateTime.UtcNow - startTime).TotalMilliseconds > QUERY_RESTORE_QUANTITY_MAX_OPERATION_PERIOD)
					{
						// The elapsed-time check runs only after a reply that shows no progress,
						// so the last round trip counts toward
						// QUERY_RESTORE_QUANTITY_MAX_OPERATION_PERIOD.
						LastErrorMessage = Language.MessageNoResponseFromPlc;
						return false;
					}
					// The loop waits this interval between polls.
					Thread.Sleep(QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND);
				}
			}
			catch
			{
				// Exceptions return false without setting LastErrorMessage or calling
				// CommunicationFailedOrCancelled.
				return false;
			}
			return true;
		}
		public MyResult IOLinkDownload(AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, DownloadMasterInfo downloadMaster, Action<int> progressNotify, ReferenceBool isTaskCanceled)
		{
			MyResult result;
			// This is integer division: 3 ports give 33 per port and 4 ports give 25.
			int percent = 100 / downloadMaster.PortCount;

			// Each step must succeed before the next runs, and the first failing MyResult is
			// returned as it came back.
			if (!(result = CheckCommgr(isTaskCanceled)).Result) return result;
			progressNotify?.Invoke(10);

			if (!(result = CheckMainModule(asStructureGetDeviceDataAndCheck, downloadMaster.SlaveId, isTaskCanceled, true)).Result) return result;
			progressNotify?.Invoke(20);

			// For each port the order is device setting, then input process data, then output
			// process data.
			foreach (var downloadPortInfo in downloadMaster.DownloadPortInfoList)
			{
				if (!(result = DownloadDeviceSetting(downloadMaster.BID, downloadMaster.SID, downloadMaster.SlaveId, downloadPortInfo.PortIndex, downloadPortInfo.DeviceSetting, isTaskCanceled)).Result)
				{
					// Errors are prefixed with the 1-based port number, so PortIndex 0 reports as
					// Port: 1.
					result.ErrorMessage = string.Format("Port: {0}: {1}", downloadPortInfo.PortIndex + 1, result.ErrorMessage) + Environment.NewLine;
					return result;
				}

				if (!(result = DownloadProcessData(downloadPortInfo.ProcessDataInput, downloadMaster.BID, downloadMaster.SID, downloadMaster.SlaveId, downloadPortInfo.PortIndex, isTaskCanceled)).Result)
				{
					result.ErrorMessage = string.Format("Port: {0}: {1}", downloadPortInfo.PortIndex + 1, result.ErrorMessage) + Environment.NewLine;
					return result;
				}

				if (!(result = DownloadProcessData(downloadPortInfo.ProcessDataOutput, downloadMaster.BID, downloadMaster.SID, downloadMaster.SlaveId, downloadPortInfo.PortIndex, isTaskCanceled)).Result)
				{
					result.ErrorMessage = string.Format("Port: {0}: {1}", downloadPortInfo.PortIndex + 1, result.ErrorMessage) + Environment.NewLine;
					return result;
				}

				// Progress is computed from the entry's PortIndex, not from the loop count.
				progressNotify?.Invoke(20 + (percent * (downloadPortInfo.PortIndex + 1)));
			}

			progressNotify?.Invoke(100);
			// The link is closed and IsKeepCommunication cleared only on this success path; the
			// early returns in this method touch neither.
			_communication.Close();
			IsKeepCommunication = false;

			return new MyResult { Result = true };
		}
		public MyResult IOLinkUpload(AsStructureUpload asStructure, ref UploadMasterInfo uploadMasterInfo, Action<int> progressNotify, ReferenceBool isTaskCanceled)
		{
			MyResult result;
			int percent = 100 / uploadMasterInfo.PortCount;

			// Failures are copied into a new MyResult that carries only Result and ErrorMessage.
			if (!(result = CheckCommgr(isTaskCanceled)).Result)
				return new MyResult { Result = result.Result, ErrorMessage = result.ErrorMessage };

			if (!(result = CheckMainModule(asStructure, uploadMasterInfo.SlaveId, isTaskCanceled, true)).Result)
				return new MyResult { Result = result.Result, ErrorMessage = result.ErrorMessage };

			// Ports are visited by index from 0 to PortCount − 1. UploadPortInfoList must already
			// have a slot at each index, since entries are replaced, not added.
			for (int i = 0; i < uploadMasterInfo.PortCount; i++)
			{
				UploadPortInfo uploadPortInfo = new UploadPortInfo((byte)i);
				var resultStruct = UploadDeviceSetting(uploadMasterInfo.BID, uploadMasterInfo.SID, uploadMasterInfo.SlaveId, (byte)i, isTaskCanceled);
				if (!resultStruct.Result)
				{
					// The first failing port stops the loop; ports read before it stay written
					// into the list.
					return new MyResult { Result = resultStruct.Result, ErrorMessage = string.Format("Port: {0}, {1}", uploadPortInfo.PortIndex + 1, resultStruct.ErrorMessage) + Environment.NewLine };
				}
				uploadPortInfo.DeviceSetting = resultStruct.ReturnValue;

				uploadMasterInfo.UploadPortInfoList[i] = uploadPortInfo;
			}

			// Only the final 100 is reported; no progress is sent during the checks or the port
			// loop.
			progressNotify?.Invoke(100);
			_communication.Close();
			IsKeepCommunication = false;

			return new MyResult { Result = true };
		}
		public MyResult IOLinkScan(ref List<ScanMasterInfo> scanModuleList, Action<int> progressNotify, ReferenceBool isTaskCanceled)
		{
			// An empty list fails before any communication takes place.
			if (!scanModuleList.Any())
			{
				return new MyResult { Result = false, ErrorMessage = "No IO-Link master need to scan." };
			}

			MyResult result;
			if (!(result = CheckCommgr(isTaskCanceled)).Result)
			{
				return new MyResult { Result = result.Result, ErrorMessage = result.ErrorMessage };
			}
			// Progress moves through 55, 60 and 95, and Scan also receives progressNotify.
			progressNotify?.Invoke(55);

			if (!(result = NoticeIOLinkScan(scanModuleList, isTaskCanceled)).Result)
			{
				return new MyResult { Result = result.Result, ErrorMessage = result.ErrorMessage };
			}
			progressNotify?.Invoke(60);

			// scanModuleList is passed on by ref, so Scan can replace the caller's list.
			if (!(result = Scan(ref scanModuleList, progressNotify, isTaskCanceled)).Result)
			{
				return new MyResult { Result = result.Result, ErrorMessage = result.ErrorMessage };
			}
			progressNotify?.Invoke(95);

			// As in download and upload, the link is closed and IsKeepCommunication cleared only
			// after every step has succeeded.
			_communication.Close();
			IsKeepCommunication = false;
			return new MyResult { Result = true };
		}
	}
}
