/*
 * Reads and writes AH-series module data through the shared Communication object. Each public
 * method follows the same path: open the link if it is closed, set the function parameters on
 * Communication.AhPacketFactory, Pack, SendAndReceive and Unpack, then parse ResponseBlock.Data,
 * and finally close unless IsKeepCommunication is set. Multi-byte fields go out byte-reversed and
 * are reversed again when read back. Most failures become a false result through
 * CommunicationFailedOrCancelled. SetDataExchange splits exchange tables into several write
 * requests and refreshes the access code on one specific refusal, while GetModuleStatus polls I/O
 * registers and forced coils until cancelled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.DNP3;

using SolsaVel.Define.Enum;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Communication.EtherCAT;

namespace SolsaVel.Communication.AhSeries
{
  public partial class AhSeries
  {
    /// <summary>
    /// Writes every data exchange table marked IsDownload with one or more 4222 requests:
    /// non-EtherCAT tables first, then DNP3 tables. accessCode is shared with the caller. When a
    /// write is refused with function code 0xC222 and exception 0x7203, a fresh code is fetched and
    /// stored back into it before the retry, so later writes and the caller see it. isTaskCanceled
    /// is checked once per table, not per request. Returns true only after all requests are
    /// accepted.
    /// </summary>
    public virtual bool SetDataExchange(short slaveID, AhSeriesInfo ahSeriesDownloadInfo, ReferenceInt accessCode, ReferenceBool isTaskCanceled)
    {
      byte[] sendData = null;
      byte[] retData = null;
      // Shared by both loops. It is reset before each request's retry loop and compared with
      // MAX_RETRY_COUNT afterwards, to detect that every attempt went to access-code refreshes.
      int retryCount = 0;
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        foreach (AhDataExchange ahDataExchange in ahSeriesDownloadInfo.CpuSlotInfo.DataExchangeList)
        {
          if (ahDataExchange.IsDownload)
          {
            if (isTaskCanceled.Value)
            {
              return CommunicationFailedOrCancelled(Language.CancelDownload);
            }
            // EtherCAT tables are skipped by this writer even when they are marked for download.
            if (ahDataExchange.ProtocolType != ProtocolType.EtherCAT)
            {
              // Ceiling division gives the number of requests. For example, 10 connections with a
              // limit of 4 per request give (10 + 3) / 4 = 3 requests, and exactly 8 give 2. Zero
              // connections give 0 requests, so nothing is written for that table, not even its
              // trailer.
              int totalCount = (ahDataExchange.Connections + MAX_WRITE_DATA_EXCHANGE_COUNT - 1) / MAX_WRITE_DATA_EXCHANGE_COUNT;
              bool isModbusTCP = ahDataExchange.ProtocolType == ProtocolType.ModbusTCP;
              // Despite its name, this is the number of words one connection item occupies. Modbus
              // TCP items are longer because they also carry RemoteIp.
              int itemByteCount = isModbusTCP ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;
              for (int i = 0; i < totalCount; i++)
              {
                // Word offset of this request inside the table area: earlier requests × items per
                // request × words per item. With four items per request and L words per item,
                // request i = 2 starts at word 8L.
                int startWordAddress = i * MAX_READ_DATA_EXCHANGE_COUNT * itemByteCount;
                int count = MAX_READ_DATA_EXCHANGE_COUNT;
                int wordCount = MAX_READ_DATA_EXCHANGE_COUNT * itemByteCount;
                if (i == totalCount - 1)
                {
                  // The final request carries the leftover items plus the table trailer. With 10
                  // connections and four per request, i = 2 gets 10 - 8 = 2 items, so wordCount is
                  // 2L plus DATA_EXCHANGE_LAST_DATA_WORD_LENGTH.
                  count = ahDataExchange.Connections - i * MAX_READ_DATA_EXCHANGE_COUNT;
                  wordCount = count * itemByteCount + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                }
                byte[] data = null;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                  using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                  {
                    // The write order below is the wire layout of one item, so reordering or
                    // dropping a line shifts every later field on the device.
                    for (int j = 0; j < count; j++)
                    {
                      // Absolute index into DataExchangeItemList. The list must hold at least
                      // Connections entries, or this indexing throws and the outer catch reports a
                      // failure.
                      int connectionIndex = i * MAX_READ_DATA_EXCHANGE_COUNT + j;
                      AhDataExchangeItem dataExchangeItem = ahDataExchange.DataExchangeItemList[connectionIndex];
                      binaryWriter.Write(dataExchangeItem.Enable.ReverseBytes());
                      binaryWriter.Write(dataExchangeItem.StationId.ReverseBytes());
                      if (isModbusTCP)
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
                    // Only the last request appends the table trailer: OpMode, then Reserved for
                    // Modbus TCP or AutoScanEnable otherwise, then the checksum.
                    // DATA_EXCHANGE_LAST_DATA_WORD_LENGTH accounts for this trailer in wordCount.
                    if (i == totalCount - 1)
                    {
                      binaryWriter.Write(ahDataExchange.OpMode);
                      if (isModbusTCP)
                      {
                        binaryWriter.Write(ahDataExchange.Reserved);
                      }
                      else
                      {
                        binaryWriter.Write(ahDataExchange.AutoScanEnable);
                      }
                      binaryWriter.Write(ahDataExchange.Checksum.ReverseBytes());
                    }
                    data = memoryStream.ToArray();
                  }
                }
                // Up to MAX_RETRY_COUNT attempts. The function parameters are set again on each
                // attempt so that a refreshed access code is used.
                retryCount = 0;
                while (retryCount < MAX_RETRY_COUNT)
                {
                  Communication.AhPacketFactory.Set4222FuncParams(slaveID, accessCode.Value, ahDataExchange.AreaCode, startWordAddress, wordCount);
                  sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                  retData = Communication.SendAndReceive(sendData);
                  // An empty reply fails the write at once, without retrying.
                  if (retData.Length == 0)
                  {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                  }
                  if (Communication.AhPacketFactory.Unpack(retData))
                  {
                    break;
                  }
                  else if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC222 && Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                  {
                    // The 0xC222/0x7203 refusal is the only one retried. A new access code is read
                    // and written back to the caller's accessCode before the next attempt. If
                    // GetAccessCode fails, its false is returned as is.
                    ushort newAccessCode;
                    if (!GetAccessCode(slaveID, out newAccessCode))
                    {
                      return false;
                    }
                    accessCode.Value = newAccessCode;
                    retryCount++;
                  }
                  else
                  {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                  }
                }

                // Reaching the limit means every attempt ended in the access-code refusal, so the
                // table write fails.
                if (retryCount >= MAX_RETRY_COUNT)
                {
                  return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
              }
            }
          }
        }
        // DNP3 tables go to their area in blocks of MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT sessions.
        // Missing sessions are padded with empty ones, so each block and the whole table reach
        // their full size.
        foreach (Dnp3PackedDataExchange dnp3DataExchangeTable in
          ahSeriesDownloadInfo.CpuSlotInfo.Dnp3DataExchangeTableList)
        {
          if (dnp3DataExchangeTable.IsDownload)
          {
            if (isTaskCanceled.Value)
            {
              return CommunicationFailedOrCancelled(Language.CancelDownload);
            }
            int itemByteCount = DNP3_DATA_EXCHANGE_ITEM_WORD_LENGTH;
            // Default-constructed session whose packed bytes fill unused session slots.
            Dnp3PackedDataExchangeSession dnp3DataExchangeSession = new Dnp3PackedDataExchangeSession(); //實例一個結構變數
            // The last connection's index is rounded down to a whole number of requests. Any
            // request starting at or past this value is the final one. For example, 10 connections
            // with 4 per request gives 8, so the request starting at i = 8 is last; 8 connections
            // give 4.
            var tempCount = (dnp3DataExchangeTable.MaxConnections - 1) / MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT * MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT;
            // i is the index of the first session in this block and steps by the block size until
            // MaxConnections is covered. A MaxConnections of 0 sends nothing for the table.
            for (int i = 0; i < dnp3DataExchangeTable.MaxConnections; i += MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT)
            {
              byte[] data = null;
              // Deferred query over this block's sessions. It yields fewer than a full block, or
              // none, when the stored list is shorter than MaxConnections.
              var tempTransDnp3DataExchange =
                from r in dnp3DataExchangeTable.Dnp3DataExchangeSessions.Skip(i) //這樣寫可以用linq查詢功能
                  .Take(MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT)
                select r;
              int wordCount = 0;
              using (MemoryStream memoryStream = new MemoryStream())
              {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                  // Only the first request starts with the table header, SessionCount then OpMode,
                  // counted as DNP3_DATA_EXCHANGE_HEADER_LENGTH words.
                  if (i == 0)
                  {
                    wordCount += DNP3_DATA_EXCHANGE_HEADER_LENGTH;
                    binaryWriter.Write(dnp3DataExchangeTable.SessionCount.ReverseBytes());
                    binaryWriter.Write(dnp3DataExchangeTable.OpMode.ReverseBytes());
                  }
                  foreach (Dnp3PackedDataExchangeSession dnp3DataExchangeSession1 in tempTransDnp3DataExchange)
                  {
                    binaryWriter.Write(dnp3DataExchangeSession1.Pack());
                    wordCount += itemByteCount;
                  }
                  var tempLastDataCount = MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT - tempTransDnp3DataExchange.Count(); //找DNP3剩下的寫入數量                              
                  // Last block: pad with empty sessions up to MaxConnections, then append
                  // Reserved644_645 and CRC16Modbus, each counted as one word. For example, with
                  // MaxConnections 10, block size 4 and only 7 stored sessions, i = 8 takes none,
                  // so 10 - (0 + 8) = 2 padding sessions are written.
                  if ((i >= tempCount))
                  {
                    tempLastDataCount = dnp3DataExchangeTable.MaxConnections - (tempTransDnp3DataExchange.Count() + i); //找DNP3剩下的寫入數量                              
                    for (int j = 0; j < tempLastDataCount; j++)
                    {
                      binaryWriter.Write(dnp3DataExchangeSession.Pack());
                      wordCount += itemByteCount;
                    }
                    binaryWriter.Write(dnp3DataExchangeTable.Reserved644_645);
                    wordCount += 1;
                    binaryWriter.Write(dnp3DataExchangeTable.CRC16Modbus.ReverseBytes());
                    wordCount += 1;
                  }
                  else
                  {
                    // Earlier blocks are padded to a full block, so the next block's start address
                    // stays aligned with i. At i = 4 with 7 stored sessions, 3 are taken and 1 is
                    // padded.
                    tempLastDataCount = MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT - tempTransDnp3DataExchange.Count(); //找DNP3剩下的寫入數量                              
                    for (int j = 0; j < tempLastDataCount; j++)
                    {
                      binaryWriter.Write(dnp3DataExchangeSession.Pack());
                      wordCount += itemByteCount;
                    }
                  }
                  data = memoryStream.ToArray();
                }
              }
              retryCount = 0;
              while (retryCount < MAX_RETRY_COUNT)
              {
                // Word address of this block: 0 for the first block, otherwise past the header and
                // the i earlier sessions. For example, i = 4 starts at 4 ×
                // DNP3_DATA_EXCHANGE_ITEM_WORD_LENGTH + DNP3_DATA_EXCHANGE_HEADER_LENGTH.
                int startWordAddress = 0;
                if (i != 0)
                {
                  startWordAddress = (i * itemByteCount) + DNP3_DATA_EXCHANGE_HEADER_LENGTH;
                }
                // Same retry rules as the Modbus writes: success breaks, the 0xC222/0x7203 refusal
                // refreshes accessCode and retries, and anything else fails.
                Communication.AhPacketFactory.Set4222FuncParams(slaveID, accessCode.Value, dnp3DataExchangeTable.AreaCode, startWordAddress, wordCount);
                sendData = Communication.AhPacketFactory.Pack(data, data.Length);
                retData = Communication.SendAndReceive(sendData);
                if (retData.Length == 0)
                {
                  return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                if (Communication.AhPacketFactory.Unpack(retData))
                {
                  break;
                }
                else if (Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC222 && Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                {
                  ushort newAccessCode;
                  if (!GetAccessCode(slaveID, out newAccessCode))
                  {
                    return false;
                  }
                  accessCode.Value = newAccessCode;
                  retryCount++;
                }
                else
                {
                  return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
              }

              if (retryCount >= MAX_RETRY_COUNT)
              {
                return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
              }
            }
          }
        }
      }
      catch (Exception ex)
      {
        // Any exception, including stream or index errors while building a request, ends the whole
        // download with false. The close below is reached only on success.
        return CommunicationFailedOrCancelled(ex.Message);
      }

      if (!IsKeepCommunication)
      {
        Communication.Close();
      }

      return true;
    }

    /// <summary>
    /// Reads wordCount words for bid and sid through a 4254 request and hands back the raw response
    /// bytes unparsed. data stays null on failure.
    /// </summary>
    public virtual bool GetModuleInformation(short slaveID, int bid, int sid, bool isMaster, int wordCount, out byte[] data)
    {
      data = null;
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        // Master and non-master modules are read at different addresses, 0x0010 or 0x8010.
        int address = isMaster ? 0x0010 : 0x8010;
        Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, address, 0, wordCount);
        byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
        byte[] retData = Communication.SendAndReceive(sendData);
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }
        data = Communication.AhPacketFactory.ResponseBlock.Data;
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }

      if (!IsKeepCommunication)
      {
        Communication.Close();
      }

      return true;
    }

    /// <summary>
    /// Reads two words with fixed 4254 parameters and returns them as the main and sub version.
    /// Both stay 0 on failure.
    /// </summary>
    public virtual bool GetCoProcessorVersion(short slaveID, out ushort mainVersion, out ushort subVersion)
    {
      mainVersion = 0;
      subVersion = 0;
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        Communication.AhPacketFactory.Set4254FuncParams(slaveID, 1, 0, 1, 0, 2);
        byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
        byte[] retData = Communication.SendAndReceive(sendData);
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }
        // Each UInt16 read by BinaryReader is reversed to undo the byte order of the reply. A
        // reply shorter than four bytes makes BinaryReader throw, which is caught as a failure.
        using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
        {
          using (BinaryReader binaryReader = new BinaryReader(memoryStream))
          {
            mainVersion = binaryReader.ReadUInt16().ReverseBytes();
            subVersion = binaryReader.ReadUInt16().ReverseBytes();
          }
        }
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }
      if (!IsKeepCommunication)
      {
        Communication.Close();
      }
      return true;
    }

    /// <summary>
    /// Reads a module's error log in two 4254 requests at the same address. Index 0 returns one
    /// word holding the entry count. Only if that count is above 0, index 1 returns count ×
    /// ERROR_LOG_WORD_LENGTH words of entries. A zero count returns an empty diagnosis with true.
    /// </summary>
    public bool GetModuleDiagnosis(short slaveID, int bid, int sid, bool isMaster, out AhModuleDiagnosis ahModuleDiagnosis)
    {
      ahModuleDiagnosis = new AhModuleDiagnosis();
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        int address = isMaster ? 0x0011 : 0x8011;
        Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, address, 0, 1/*UINT16*/);
        byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
        byte[] retData = Communication.SendAndReceive(sendData);
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }
        // The count is assembled high byte first from the first two data bytes.
        ahModuleDiagnosis.ErrorLogCount = (ushort)((Communication.AhPacketFactory.ResponseBlock.Data[0] << 8) | Communication.AhPacketFactory.ResponseBlock.Data[1]);
        if (ahModuleDiagnosis.ErrorLogCount > 0)
        {
          int wordCount = ahModuleDiagnosis.ErrorLogCount * ERROR_LOG_WORD_LENGTH;
          Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, address, 1, wordCount);
          sendData = Communication.AhPacketFactory.Pack(null, 0);
          retData = Communication.SendAndReceive(sendData);
          if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
          {
            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
          }
          for (int i = 0; i < ahModuleDiagnosis.ErrorLogCount; i++)
          {
            // Each entry spans ERROR_LOG_WORD_LENGTH words, so its byte offset is i × words × 2;
            // with 4-word entries, entry 2 would start at byte 16. Its first two bytes are the
            // error code, high byte first, followed by single bytes for year, month, day, hour,
            // minute and second.
            int baseAddress = i * ERROR_LOG_WORD_LENGTH * 2;
            AhErrorLogItem ahErrorLogItem = new AhErrorLogItem();
            ahErrorLogItem.ErrorCode = (ushort)((Communication.AhPacketFactory.ResponseBlock.Data[baseAddress] << 8) | Communication.AhPacketFactory.ResponseBlock.Data[baseAddress + 1]);
            int Y = Communication.AhPacketFactory.ResponseBlock.Data[baseAddress + 2];
            int M = Communication.AhPacketFactory.ResponseBlock.Data[baseAddress + 3];
            int D = Communication.AhPacketFactory.ResponseBlock.Data[baseAddress + 4];
            int h = Communication.AhPacketFactory.ResponseBlock.Data[baseAddress + 5];
            int m = Communication.AhPacketFactory.ResponseBlock.Data[baseAddress + 6];
            int s = Communication.AhPacketFactory.ResponseBlock.Data[baseAddress + 7];
            // An all-zero timestamp is stored as a null DateTime instead of being converted.
            if (Y == 0 && M == 0 && D == 0 && h == 0 && m == 0 && s == 0)
            {
              ahErrorLogItem.DateTime = null;
            }
            else
            {
              // The year byte is an offset from 2000. An out-of-range field, such as month 0 with
              // a nonzero day, makes the DateTime constructor throw, which ends the call with
              // false.
              Y += 2000;
              ahErrorLogItem.DateTime = new DateTime(Y, M, D, h, m, s);
            }
            ahModuleDiagnosis.ErrorLogItems.Add(ahErrorLogItem);
          }
        }
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }
      if (!IsKeepCommunication)
      {
        Communication.Close();
      }
      return true;
    }

    /// <summary>
    /// Issues a 4254 request with index 2 and zero words at address 0x0011. Only acceptance of the
    /// reply is checked.
    /// </summary>
    public bool ClearModuleDiagnosis(short slaveID, int bid, int sid)
    {
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x0011, 2, 0);
        byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
        byte[] retData = Communication.SendAndReceive(sendData);
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }
      if (!IsKeepCommunication)
      {
        Communication.Close();
      }
      return true;
    }

    /// <summary>
    /// Reads two words for bid with sid 0 and address 1. The first is formatted through
    /// DataConvert.GetDdfVersionFromLast2Bytes. The second becomes uppercase hex of at least two
    /// digits, so 0x0A gives "0A" and 0x1F3 gives "1F3". Both strings stay empty on failure.
    /// </summary>
    public bool GetRackVersion(short slaveID, int bid, out string rackVersion, out string rackSubVersion)
    {
      rackVersion = string.Empty;
      rackSubVersion = string.Empty;
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, 0, 1, 0, 2);
        byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
        byte[] retData = Communication.SendAndReceive(sendData);
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }
        using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
        {
          using (BinaryReader binaryReader = new BinaryReader(memoryStream))
          {
            ushort version = binaryReader.ReadUInt16().ReverseBytes();
            ushort subVersion = binaryReader.ReadUInt16().ReverseBytes();
            rackVersion = DataConvert.GetDdfVersionFromLast2Bytes(version);
            rackSubVersion = subVersion.ToString("X2");
          }
        }
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }
      if (!IsKeepCommunication)
      {
        Communication.Close();
      }
      return true;
    }

    /// <summary>
    /// Polls until isTaskCanceled becomes true, passing a fresh AhSeriesModuleStatusInfo to
    /// updateUI on each pass, about every 100 ms plus request time. Each pass reads the configured
    /// input and output registers with one 4202 request, then system data through GetSystemData,
    /// then the forced coil list with a 4243 request when ForceDevAmount is above 0. Cancellation
    /// is seen only at the top of a pass, and a cancelled poll returns true. Any failed request
    /// returns false at once.
    /// </summary>
    public bool GetModuleStatus(short slaveID, AhStructureModuleStatus ahStructure, Action<AhSeriesModuleStatusInfo> updateUI, ReferenceBool isTaskCanceled)
    {
      byte[] sendData = null;
      try
      {
        if (!Communication.IsConnected())
        {
          // When this method opens the link, it sets IsKeepCommunication. The connection then
          // stays open between passes, and the close check at the end leaves it open too.
          IsKeepCommunication = true;
          Communication.Open();
        }
        while (!isTaskCanceled.Value)
        {
          AhSeriesModuleStatusInfo ahSeriesModuleStatusInfo = new AhSeriesModuleStatusInfo();

          /**********************************讀寫動作區************************************/
          uint inputAddress = 0;
          ushort inputLen = 0;
          uint outputAddress = 0;
          ushort outputLen = 0;
          Communication.AhPacketFactory.Set4202FuncParams(slaveID);
          using (MemoryStream memoryStream = new MemoryStream())
          {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
              // The request holds an address (four bytes) and length (two bytes) pair for each
              // area whose DataType is not NONE, input first. An area set to NONE is left out
              // entirely.
              if (ahStructure.InputDataType != DataType.NONE)
              {
                inputAddress = ahStructure.InputBeginAddress;
                inputLen = ahStructure.InputLength;
                binaryWriter.Write(inputAddress.ReverseBytes());
                binaryWriter.Write(inputLen.ReverseBytes());
              }
              if (ahStructure.OutputDataType != DataType.NONE)
              {
                outputAddress = ahStructure.OutputBeginAddress;
                outputLen = ahStructure.OutputLength;
                binaryWriter.Write(outputAddress.ReverseBytes());
                binaryWriter.Write(outputLen.ReverseBytes());
              }
              sendData = memoryStream.ToArray();
            }
          }
          byte[] pkgdata = Communication.AhPacketFactory.Pack(sendData, sendData.Length);
          byte[] retData = Communication.SendAndReceive(pkgdata);
          if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
          {
            return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
          }
          using (MemoryStream memoryStream2 = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
          {
            using (BinaryReader binaryReader2 = new BinaryReader(memoryStream2))
            {
              // The reply mirrors the request: for each present area, in the same
              // input-then-output order, a word count followed by that many words. Reading the
              // areas in another order would mix them.
              if (ahStructure.InputDataType != DataType.NONE)
              {
                AhSeriesRegisterInfo inputInfo = new AhSeriesRegisterInfo()
                {
                  IsInput = true,
                  Type = ahStructure.InputDataType,
                  WordCount = binaryReader2.ReadUInt16().ReverseBytes()
                };
                for (int i = 0; i < inputInfo.WordCount; i++)
                {
                  ushort value = binaryReader2.ReadUInt16().ReverseBytes();
                  inputInfo.ValueList.Add(value);
                }
                ahSeriesModuleStatusInfo.RegisterInfoList.Add(inputInfo);
              }
              if (ahStructure.OutputDataType != DataType.NONE)
              {
                AhSeriesRegisterInfo OuputInfo = new AhSeriesRegisterInfo()
                {
                  IsInput = false,
                  Type = ahStructure.OutputDataType,
                  WordCount = binaryReader2.ReadUInt16().ReverseBytes()
                };
                for (int i = 0; i < OuputInfo.WordCount; i++)
                {
                  ushort value = binaryReader2.ReadUInt16().ReverseBytes();
                  OuputInfo.ValueList.Add(value);
                }
                ahSeriesModuleStatusInfo.RegisterInfoList.Add(OuputInfo);
              }
            }
          }
          /**********************************讀寫動作區************************************/
          //get system data
          AhSystemData ahSystemData;
          // A GetSystemData failure ends polling with its false as is. The ForceDevAmount it
          // returns decides whether coils are read.
          if (!GetSystemData(slaveID, out ahSystemData))
          {
            return false;
          }
          ahSeriesModuleStatusInfo.AhSystemData = ahSystemData;
          ahSeriesModuleStatusInfo.ForceDevAmount = ahSystemData.ForceDevAmount;
          if (ahSeriesModuleStatusInfo.ForceCoilList == null)
          {
            ahSeriesModuleStatusInfo.ForceCoilList = new List<AhForceCoil>();
          }
          //Get Coil List
          if (ahSeriesModuleStatusInfo.ForceDevAmount > 0)
          {
            // Each forced-coil entry is FORCE_COIL_DATA_LENGTH bytes, and entry i starts at byte i
            // × FORCE_COIL_DATA_LENGTH. Its four-byte address comes first, followed by a status
            // byte converted to CoilStatus. A reply too short for ForceDevAmount entries makes
            // BlockCopy throw, which ends polling with false.
            Communication.AhPacketFactory.Set4243FuncParams(slaveID, 0, (int)ahSeriesModuleStatusInfo.ForceDevAmount);
            sendData = Communication.AhPacketFactory.Pack(null, 0);
            retData = Communication.SendAndReceive(sendData);
            if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
            {
              return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
            }
            for (int i = 0; i < ahSeriesModuleStatusInfo.ForceDevAmount; i++)
            {
              AhForceCoil ahForceCoil = new AhForceCoil();
              byte[] data = new byte[FORCE_COIL_DATA_LENGTH];
              int address = i * FORCE_COIL_DATA_LENGTH;
              Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, address, data, 0, FORCE_COIL_DATA_LENGTH);
              using (MemoryStream memoryStream = new MemoryStream(data))
              {
                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                {
                  ahForceCoil.Address = binaryReader.ReadUInt32().ReverseBytes();
                  ahForceCoil.Status = binaryReader.ReadByte().ChangeToEnum<CoilStatus>();
                  ahSeriesModuleStatusInfo.ForceCoilList.Add(ahForceCoil);
                }
              }
            }
          }
          // updateUI runs synchronously on the polling thread, so a slow callback delays the next
          // pass and a throwing one ends polling through the catch.
          if (updateUI != null)
          {
            updateUI(ahSeriesModuleStatusInfo);
          }
          System.Threading.Thread.Sleep(100);
        }
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }
      if (!IsKeepCommunication)
      {
        Communication.Close();
      }
      return true;
    }

    /// <summary>
    /// Sends a 4241 request with the four-byte coil address and the command as a two-byte value,
    /// both reversed. The finally closes the link on both success and failure unless
    /// IsKeepCommunication is set.
    /// </summary>
    public bool SetModuleStatus(short slaveID, uint coilAddress, ForceCommand command)
    {
      byte[] sendData = null;
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        Communication.AhPacketFactory.Set4241FuncParams(slaveID);
        using (MemoryStream memoryStream = new MemoryStream())
        {
          using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
          {
            binaryWriter.Write(coilAddress.ReverseBytes());
            binaryWriter.Write(((ushort)command).ReverseBytes());
            sendData = memoryStream.ToArray();
          }
        }
        byte[] pkgdata = Communication.AhPacketFactory.Pack(sendData, sendData.Length);
        byte[] retData = Communication.SendAndReceive(pkgdata);
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }
      finally
      {
        if (!IsKeepCommunication)
        {
          Communication.Close();
        }
      }
      return true;
    }

    /// <summary>
    /// Sends a bare 4242 request and reports only whether the reply was accepted. Closing follows
    /// the same finally rule as SetModuleStatus.
    /// </summary>
    public bool SetModuleStatusAllCancel(short slaveID)
    {
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        Communication.AhPacketFactory.Set4242FuncParams(slaveID);
        byte[] pkgdata = Communication.AhPacketFactory.Pack(null, 0);
        byte[] retData = Communication.SendAndReceive(pkgdata);
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }
      finally
      {
        if (!IsKeepCommunication)
        {
          Communication.Close();
        }
      }
      return true;
    }

    /// <summary>
    /// Reads from address 0x0000 for bid and sid and returns the words as host-order ushort values.
    /// The loop uses the reply's own WordCount rather than the requested wordCount, so the list
    /// size follows what the device returned. An empty list comes back on failure.
    /// </summary>
    public bool GetModulesSettingArea(short slaveID, int bid, int sid, int wordCount, out List<ushort> settingArea)
    {
      settingArea = new List<ushort>();
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        Communication.AhPacketFactory.Set4254FuncParams(slaveID, bid, sid, 0x0000, 0, wordCount);
        byte[] sendData = Communication.AhPacketFactory.Pack(null, 0);
        byte[] retData = Communication.SendAndReceive(sendData);
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
        }
        using (MemoryStream memoryStream = new MemoryStream(Communication.AhPacketFactory.ResponseBlock.Data))
        {
          using (BinaryReader binaryReader = new BinaryReader(memoryStream))
          {
            for (int i = 0; i < Communication.AhPacketFactory.ResponseBlock.WordCount; i++)
            {
              settingArea.Add(binaryReader.ReadUInt16().ReverseBytes());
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
        if (!IsKeepCommunication)
        {
          Communication.Close();
        }
      }
      return true;
    }

    /// <summary>
    /// Reads ModelCode with a 67 request through the DVP second-protocol factory instead of the AH
    /// factory. machineCode stays 0 on failure.
    /// </summary>
    private bool GetMachineCode(int slaveID, out ushort machineCode)
    {
      machineCode = 0;
      try
      {
        if (!Communication.IsConnected())
        {
          Communication.Open();
        }
        Communication.DVPSecondProtocolPacketFactory.Set67FuncParams((short)slaveID);
        byte[] sendData = Communication.DVPSecondProtocolPacketFactory.Pack(null, 0);
        byte[] retData = Communication.SendAndReceive(sendData);
        if (!Communication.DVPSecondProtocolPacketFactory.Unpack(retData))
        {
          return CommunicationFailedOrCancelled(Communication.DVPSecondProtocolPacketFactory.GetLastError());
        }
        machineCode = Communication.DVPSecondProtocolPacketFactory.ResponseBlock.ModelCode;
      }
      catch (Exception ex)
      {
        return CommunicationFailedOrCancelled(ex.Message);
      }
      finally
      {
        if (!IsKeepCommunication)
        {
          Communication.Close();
        }
      }
      return true;
    }

    /// <summary>
    /// Sends an already packed request and records a failure in LastErrorMessage and
    /// LastExceptionCode instead of going through CommunicationFailedOrCancelled. Resetting
    /// LastExceptionCode first means a success leaves it 0.
    /// </summary>
    private bool SendAndReceive(byte[] sendData)
    {
      LastExceptionCode = 0;
      try
      {
        byte[] retData = Communication.SendAndReceive(sendData);
        // The link is closed as soon as the reply bytes are in hand, before unpacking, because
        // Unpack works only on those bytes. The catch closes it as well.
        if (!IsKeepCommunication)
        {
          Close();
        }
        if (retData.Length == 0 || !Communication.AhPacketFactory.Unpack(retData))
        {
          LastErrorMessage = Communication.AhPacketFactory.GetLastError();
          LastExceptionCode = Communication.AhPacketFactory.ResponseBlock.ExceptCode;
          return false;
        }
      }
      catch (Exception ex)
      {
        LastErrorMessage = ex.Message;
        if (!IsKeepCommunication)
        {
          Close();
        }
        return false;
      }
      return true;
    }
  }
}
