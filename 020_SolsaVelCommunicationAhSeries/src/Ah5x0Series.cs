/*
 * Reads and writes the data-exchange tables of an AH5x0-series CPU over the connector, and reads
 * the CPU's MAC data. Every operation follows the same sequence on the shared AhPacketFactory: set
 * the function parameters, Pack, SendAndReceive, Unpack, then read ResponseBlock. The parameters
 * are held in the factory between these calls, so the order cannot change. Uploads read each table
 * in segments and parse the header and items into objects. Downloads serialise the same layout
 * back and write it, refreshing the access code when the device reports it as expired. Each method
 * opens the connection if needed and, on the success path, closes it unless IsKeepCommunication is
 * set.
 */
using System;
using System.IO;
using System.Linq;
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Communication;

namespace SolsaVel.Communication.AhSeries
{
    /// <summary>
    /// Specialises AhSeries for the AH5x0 layout by overriding the data-exchange upload,
    /// data-exchange download and CPU MAC read; everything else comes from the base class.
    /// </summary>
    public class Ah5x0Series : AhSeries
    {
        public Ah5x0Series(IConnector connector)
            : base(connector)
        {
        }
        /// <summary>
        /// Returns true once every data-exchange definition in ahStructure has been read and
        /// appended to ahSeriesUploadInfo.CpuSlotInfo.Ah5x0DataExchangeList, and false through
        /// CommunicationFailedOrCancelled otherwise. An item is appended only after all of its
        /// segments are parsed, so on a mid-way failure the items finished earlier stay in the
        /// list.
        /// </summary>
        public override bool GetDataExchange(short slaveID, AhStructureUpload ahStructure, ref AhSeriesInfo ahSeriesUploadInfo)
        {
            try
            {
                if (!this.Communication.IsConnected())
                {
                    this.Communication.Open();
                }

                foreach (IDataExchange de in ahStructure.DataExchangeList)
                {
                    // AreaCode is parsed as hexadecimal, so "1A" becomes 26. A malformed string
                    // throws FormatException, and a MaxConnections value outside the UInt16 range
                    // throws OverflowException; both are caught below and turned into false.
                    Ah5x0DataExchange item = new Ah5x0DataExchange()
                        {
                            Id = (Byte)de.Id,
                            Name = de.Name,
                            ProtocolType = de.ProtocolType,
                            Connections = Convert.ToUInt16(de.MaxConnections),
                            AreaCode = Convert.ToUInt16(de.AreaCode, 16),
                        };

                    UInt16 iAreaCode = item.AreaCode;

                    // Despite its name, this holds the word length of one data-exchange item and
                    // is used as the per-item stride when computing addresses.
                    int nSegCount = AhSeries.MODBUSTCP_AH5x0_DATA_EXCHANGE_ITEM_WORD_LENGTH;

                    // The segment count is the ceiling of Connections divided by the read block
                    // size: 10 connections with a block of 4 gives (10+3)/4 = 3 segments. Zero
                    // connections gives no reads, and the item is stored with only its definition
                    // fields. Each segment reads a full block, so 10 connections yield 12 parsed
                    // items.
                    for (int nSegments = (item.Connections + MAX_READ_AH5x0_DATA_EXCHANGE_COUNT - 1) / MAX_READ_AH5x0_DATA_EXCHANGE_COUNT, i = 0; i < nSegments; i++)
                    {
                        // The header is read only with segment 0, so later segments are shifted
                        // past it. With header H words, item length L and block size M, segment 0
                        // reads from word 0 with length M·L+H, segment 1 from M·L+H with length
                        // M·L, and segment 2 from 2·M·L+H. The ranges therefore touch end to end
                        // without gaps.
                        int nBeginAddr = (MAX_READ_AH5x0_DATA_EXCHANGE_COUNT * nSegCount * i);
                        int iSegCount = MAX_READ_AH5x0_DATA_EXCHANGE_COUNT;
                        int iLength = (iSegCount * nSegCount);

                        if (i == 0)
                        {
                            iLength += AhSeries.AH5x0_DATA_EXCHANGE_FIRST_DATA_WORD_LENGTH;
                        }
                        else
                        {
                            nBeginAddr += AhSeries.AH5x0_DATA_EXCHANGE_FIRST_DATA_WORD_LENGTH;
                        }

                        // The read request carries its parameters inside the factory, so Pack is
                        // called with no payload.
                        this.Communication.AhPacketFactory.Set4221FuncParams(slaveID, iAreaCode, nBeginAddr, iLength);
                        byte[] data2Send = this.Communication.AhPacketFactory.Pack(null, 0);
                        byte[] dataReceived = this.Communication.SendAndReceive(data2Send);

                        // An empty reply or a reply that fails to unpack aborts the whole upload
                        // using the factory's last error text.
                        if (dataReceived.Length == 0 || this.Communication.AhPacketFactory.Unpack(dataReceived) == false)
                        {
                            return CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                        }

                        // Parsing is gated on the request block's word count being positive. If it
                        // is not, the segment adds no items.
                        if (this.Communication.AhPacketFactory.RequestBlock.WordCount > 0)
                        {
                            // Each field is read with BinaryReader, which is little-endian, and
                            // then passed through ReverseBytes. SetDataExchange writes the same
                            // fields in the same order and width, so any change to this layout
                            // must be made in both places.
                            using (var stream = new MemoryStream(this.Communication.AhPacketFactory.ResponseBlock.Data))
                            {
                                using (var reader = new BinaryReader(stream))
                                {
                                    if (i == 0)
                                    {
                                        // The segment-0 header takes 64 words: three fields plus
                                        // 61 reserved words. Reserved1 is indexed rather than
                                        // grown, so it must already hold at least 61 elements;
                                        // otherwise the resulting exception ends the upload with
                                        // false.
                                        item.Reserved = reader.ReadUInt16().ReverseBytes();
                                        item.OpMode = reader.ReadUInt16().ReverseBytes();
                                        item.Count = reader.ReadUInt16().ReverseBytes();
                                        for (int k = 0; k < 61; k++)
                                        {
                                            item.Reserved1[k] = reader.ReadUInt16().ReverseBytes();
                                        }
                                    }

                                    // One item occupies 64 words (128 bytes). That is 9 words of
                                    // link settings, 7 reserved, 8 for the primary read group, 3
                                    // reserved, 5 for the read sub-groups, 8 for the primary write
                                    // group, 3 reserved, 5 for the write sub-groups and 16
                                    // reserved. A reply that is too short throws
                                    // EndOfStreamException, which ends the upload with false.
                                    for (int currentPosition = 0; currentPosition < iSegCount; currentPosition++)
                                    {
                                        Ah5x0DataExchangeItem hollow = new Ah5x0DataExchangeItem();

                                        hollow.Flag = reader.ReadUInt16().ReverseBytes();
                                        hollow.StationAddress = reader.ReadUInt16().ReverseBytes();
                                        // The four IP bytes are taken raw, without ReverseBytes,
                                        // so their on-wire order is kept.
                                        hollow.RemoteIp = reader.ReadBytes(4);
                                        hollow.RefreshCycle = reader.ReadUInt16().ReverseBytes();
                                        hollow.Timeout = reader.ReadUInt16().ReverseBytes();
                                        hollow.Enable = reader.ReadUInt16().ReverseBytes();
                                        hollow.Device = reader.ReadUInt16().ReverseBytes();
                                        hollow.MaxDataSize = reader.ReadUInt16().ReverseBytes();
                                        for (int k = 0; k < 7; k++)
                                        {
                                            hollow.Reserved1[k] = reader.ReadUInt16().ReverseBytes();
                                        }
                                        hollow.InAddress = reader.ReadUInt16().ReverseBytes();
                                        hollow.ReadQuantity = reader.ReadUInt16().ReverseBytes();
                                        // 32-bit addresses are read as a single UInt32 and
                                        // reversed as a whole, not as two separate words.
                                        hollow.ReadAddress = reader.ReadUInt32().ReverseBytes();
                                        hollow.ReadDataType = reader.ReadUInt16().ReverseBytes();
                                        for (int k = 0; k < 3; k++)
                                        {
                                            hollow.Reserved2[k] = reader.ReadUInt16().ReverseBytes();
                                        }
                                        hollow.ReadFunctionCode = reader.ReadUInt16().ReverseBytes();
                                        hollow.ReadQuantity1 = reader.ReadUInt16().ReverseBytes();
                                        hollow.ReadAddress1 = reader.ReadUInt32().ReverseBytes();
                                        hollow.Reserved3 = reader.ReadUInt16().ReverseBytes();
                                        hollow.ReadQuantity2 = reader.ReadUInt16().ReverseBytes();
                                        hollow.ReadAddress2 = reader.ReadUInt32().ReverseBytes();
                                        hollow.OutAddress = reader.ReadUInt16().ReverseBytes();
                                        hollow.WriteQuantity = reader.ReadUInt16().ReverseBytes();
                                        hollow.WriteAddress = reader.ReadUInt32().ReverseBytes();
                                        hollow.WriteDataType = reader.ReadUInt16().ReverseBytes();
                                        for (int k = 0; k < 3; k++)
                                        {
                                            hollow.Reserved4[k] = reader.ReadUInt16().ReverseBytes();
                                        }
                                        hollow.WriteFunctionCode = reader.ReadUInt16().ReverseBytes();
                                        hollow.WriteQuantity1 = reader.ReadUInt16().ReverseBytes();
                                        hollow.WriteAddress1 = reader.ReadUInt32().ReverseBytes();
                                        hollow.Reserved5 = reader.ReadUInt16().ReverseBytes();
                                        hollow.WriteQuantity2 = reader.ReadUInt16().ReverseBytes();
                                        hollow.WriteAddress2 = reader.ReadUInt32().ReverseBytes();
                                        for (int k = 0; k < 16; k++)
                                        {
                                            hollow.Reserved6[k] = reader.ReadUInt16().ReverseBytes();
                                        }

                                        item.DataExchangeItemList.Add(hollow);
                                    }
                                }
                            }
                        }
                    }

                    // Reached only after every segment of this definition has been read and
                    // parsed.
                    ahSeriesUploadInfo.CpuSlotInfo.Ah5x0DataExchangeList.Add(item);
                }
            }
            catch (Exception ex)
            {
                // Any exception, whether from parsing, stream reads or the connector, becomes
                // false here; this path skips the Close below.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // The connection stays open when IsKeepCommunication is set, so a caller can chain
            // several operations on one session.
            if (!IsKeepCommunication)
            {
                this.Communication.Close();
            }

            return true;
        }

        /// <summary>
        /// Writes every item flagged IsDownload back to the device, segment by segment.
        /// Cancellation is checked once before each such item, not between its segments. accessCode
        /// is passed by reference so that a refreshed code is visible to later segments and to the
        /// caller.
        /// </summary>
        public override bool SetDataExchange(short slaveID, AhSeriesInfo ahSeriesDownloadInfo, ReferenceInt accessCode, ReferenceBool isTaskCanceled)
        {
            byte[] data2Send = null;
            byte[] dataReceived = null;
            int currTryCount = 0;

            try
            {
                if (!this.Communication.IsConnected())
                {
                    this.Communication.Open();
                }

                foreach (Ah5x0DataExchange item in ahSeriesDownloadInfo.CpuSlotInfo.Ah5x0DataExchangeList)
                {
                    if (item.IsDownload)
                    {
                        if (isTaskCanceled.Value)
                        {
                            return CommunicationFailedOrCancelled(Language.CancelDownload);
                        }

                        UInt16 iAreaCode = item.AreaCode;
                        // Here nSegCount is the number of items per write block, and the next
                        // variable is the word length of one item, the reverse of the naming used
                        // in the upload.
                        int nSegCount = AhSeries.MAX_WRITE_AH5x0_DATA_EXCHANGE_COUNT;

                        int nMaxSegmentSeizeSizeInWord = AhSeries.MODBUSTCP_AH5x0_DATA_EXCHANGE_ITEM_WORD_LENGTH;

                        // Uses the same ceiling division as the upload: 10 connections with a
                        // block of 4 needs 3 writes.
                        int nMaxSegementCountInDataExchange = ((item.Connections + nSegCount - 1) / nSegCount);

                        for (int currentIteration = 0; currentIteration < nMaxSegementCountInDataExchange; currentIteration++)
                        {
                            // Uses the same addressing as the upload: only the first write
                            // includes the header words, and later writes start after them.
                            int nSegmentAddress = (currentIteration * nSegCount * nMaxSegmentSeizeSizeInWord);

                            int nWantedWriteTotalAddresss = (nSegCount * nMaxSegmentSeizeSizeInWord);

                            if (currentIteration == 0)
                            {
                                nWantedWriteTotalAddresss += AhSeries.AH5x0_DATA_EXCHANGE_FIRST_DATA_WORD_LENGTH;
                            }
                            else
                            {
                                nSegmentAddress += AhSeries.AH5x0_DATA_EXCHANGE_FIRST_DATA_WORD_LENGTH;
                            }

                            byte[] sendData = null;

                            using (var stream = new MemoryStream())
                            {
                                using (var writer = new BinaryWriter(stream))
                                {
                                    if (currentIteration == 0)
                                    {
                                        writer.Write(item.Reserved.ReverseBytes());
                                        writer.Write(item.OpMode.ReverseBytes());
                                        writer.Write(item.Count.ReverseBytes());
                                        for (int k = 0; k < 61; k++)
                                        {
                                            writer.Write(item.Reserved1[k].ReverseBytes());
                                        }
                                    }

                                    // Every write sends a full block even when Connections is not
                                    // a multiple of the block size. DataExchangeItemList must
                                    // therefore hold at least segments × block items: 12 items for
                                    // 10 connections with a block of 4. A shorter list throws
                                    // ArgumentOutOfRangeException and the download returns false.
                                    for (int currentPosition = 0; currentPosition < nSegCount; currentPosition++)
                                    {
                                        int iCurrentItemIndex = ((currentIteration * AhSeries.MAX_WRITE_AH5x0_DATA_EXCHANGE_COUNT) + currentPosition);
                                        Ah5x0DataExchangeItem hollow = item.DataExchangeItemList[iCurrentItemIndex];

                                        writer.Write(hollow.Flag.ReverseBytes());
                                        writer.Write(hollow.StationAddress.ReverseBytes());
                                        // RemoteIp is written as-is. It must be exactly four
                                        // bytes, or every following field shifts and the word
                                        // count sent no longer matches the request.
                                        writer.Write(hollow.RemoteIp);
                                        writer.Write(hollow.RefreshCycle.ReverseBytes());
                                        writer.Write(hollow.Timeout.ReverseBytes());
                                        writer.Write(hollow.Enable.ReverseBytes());
                                        writer.Write(hollow.Device.ReverseBytes());
                                        writer.Write(hollow.MaxDataSize.ReverseBytes());
                                        for (int k = 0; k < 7; k++)
                                        {
                                            writer.Write(hollow.Reserved1[k].ReverseBytes());
                                        }

                                        writer.Write(hollow.InAddress.ReverseBytes());
                                        writer.Write(hollow.ReadQuantity.ReverseBytes());
                                        writer.Write(hollow.ReadAddress.ReverseBytes());
                                        writer.Write(hollow.ReadDataType.ReverseBytes());
                                        for (int k = 0; k < 3; k++)
                                        {
                                            writer.Write(hollow.Reserved2[k].ReverseBytes());
                                        }
                                        writer.Write(hollow.ReadFunctionCode.ReverseBytes());
                                        writer.Write(hollow.ReadQuantity1.ReverseBytes());
                                        writer.Write(hollow.ReadAddress1.ReverseBytes());
                                        writer.Write(hollow.Reserved3.ReverseBytes());
                                        writer.Write(hollow.ReadQuantity2.ReverseBytes());
                                        writer.Write(hollow.ReadAddress2.ReverseBytes());
                                        writer.Write(hollow.OutAddress.ReverseBytes());
                                        writer.Write(hollow.WriteQuantity.ReverseBytes());
                                        writer.Write(hollow.WriteAddress.ReverseBytes());
                                        writer.Write(hollow.WriteDataType.ReverseBytes());
                                        for (int k = 0; k < 3; k++)
                                        {
                                            writer.Write(hollow.Reserved4[k].ReverseBytes());
                                        }
                                        writer.Write(hollow.WriteFunctionCode.ReverseBytes());
                                        writer.Write(hollow.WriteQuantity1.ReverseBytes());
                                        writer.Write(hollow.WriteAddress1.ReverseBytes());
                                        writer.Write(hollow.Reserved5.ReverseBytes());
                                        writer.Write(hollow.WriteQuantity2.ReverseBytes());
                                        writer.Write(hollow.WriteAddress2.ReverseBytes());
                                        for (int k = 0; k < 16; k++)
                                        {
                                            writer.Write(hollow.Reserved6[k].ReverseBytes());
                                        }
                                    }

                                    // The segment payload is complete here, and its byte length is
                                    // what Pack receives below.
                                    sendData = stream.ToArray();
                                }
                            }//end send data

                            // The retry counter restarts for each segment, so the retry limit
                            // applies per write rather than per download.
                            currTryCount = 0;
                            // The parameters are set again on each pass because the access code
                            // may have just been refreshed.
                            while (currTryCount < AhSeries.MAX_RETRY_COUNT)
                            {
                                //set 4222 parameters
                                this.Communication.AhPacketFactory.Set4222FuncParams(slaveID, accessCode.Value, iAreaCode, nSegmentAddress, nWantedWriteTotalAddresss);

                                data2Send = this.Communication.AhPacketFactory.Pack(sendData, sendData.Length);

                                dataReceived = this.Communication.SendAndReceive(data2Send);
                                // An empty reply fails at once without a retry.
                                if (dataReceived.Length == 0)
                                {
                                    return CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                                }

                                // On success the loop breaks with currTryCount below the limit, so
                                // the check after the loop does not fire.
                                if (this.Communication.AhPacketFactory.Unpack(dataReceived))
                                {
                                    // writing is success
                                    break;
                                }
                                else
                                {
                                    // access code expired: fetch a new one and retry
                                    if (this.Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC202 &&
                                            this.Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                                    {
                                        // A failure to obtain a new access code returns false
                                        // directly, without going through
                                        // CommunicationFailedOrCancelled.
                                        UInt16 accecssCode;
                                        if (this.GetAccessCode(slaveID, out accecssCode) == false)
                                        {
                                            return false;
                                        }

                                        // The new code is stored back into the shared reference,
                                        // so the remaining segments and items reuse it.
                                        accessCode.Value = accecssCode;
                                        // Only access-code refreshes count toward the limit. With
                                        // MAX_RETRY_COUNT refreshes in a row, the loop ends and
                                        // the check below reports failure.
                                        currTryCount++;
                                        continue;
                                    }
                                    else
                                    {
                                        // Any rejection other than the expired-access-code case
                                        // stops the download immediately.
                                        return CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                                    }
                                }
                            }//retry count

                            // This is reached only when the retry limit was exhausted without a
                            // successful write.
                            if (currTryCount >= AhSeries.MAX_RETRY_COUNT)
                            {
                                return CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                            }

                        }

                    }//IsDownload
                }
            }
            catch (Exception ex)
            {
                // Exceptions, such as an out-of-range item index or connector errors, end the
                // download with false and skip the Close below.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            if (!IsKeepCommunication)
            {
                this.Communication.Close();
            }

            return true;
        }

        /// <summary>
        /// Sends a 42E2 request asking for section 1 with a count of 6. The reply data starts with
        /// a two-byte length, followed by that many MAC bytes, which are returned through data.
        /// </summary>
        public override bool GetCpuMac(short slaveID, out byte[] data)
        {
            // data first carries the request payload and is only replaced by the MAC bytes after a
            // good reply. If a failure happens after the payload is built, data still holds those
            // request bytes, so callers should rely on the return value.
            data = null;

            try
            {
                if (!this.Communication.IsConnected())
                {
                    this.Communication.Open();
                }
                this.Communication.AhPacketFactory.Set42E2FuncParams(slaveID, 0x0001);

                byte[] data2Send;

                using (var stream = new MemoryStream())
                {
                    using (var writer = new BinaryWriter(stream))
                    {
                        UInt16 sectNo = 0x0001;
                        UInt16 sectCount = 6;

                        writer.Write(sectNo.ReverseBytes());
                        writer.Write(sectCount.ReverseBytes());
                        // The payload is the section number followed by the count, each passed
                        // through ReverseBytes like the data-exchange words.
                        data = stream.ToArray();
                    }
                }

                // The payload is packed after Set42E2FuncParams, because Pack uses the parameters
                // already stored in the factory.
                data2Send = this.Communication.AhPacketFactory.Pack(data, data.Length);

                byte[] dataReceived = this.Communication.SendAndReceive(data2Send);

                // An empty reply or one that fails to unpack returns false with the factory's last
                // error.
                if (dataReceived.Length == 0 || this.Communication.AhPacketFactory.Unpack(dataReceived) == false)
                {
                    return CommunicationFailedOrCancelled(this.Communication.AhPacketFactory.GetLastError());
                }


                //MAC data length
                UInt16 iDataLength = (UInt16)((this.Communication.AhPacketFactory.ResponseBlock.Data[0] << 8) | this.Communication.AhPacketFactory.ResponseBlock.Data[1]);

                data = new byte[iDataLength];

                // If the stated length exceeds the bytes actually present after the prefix,
                // BlockCopy throws. That exception is caught below and the method returns false.
                System.Buffer.BlockCopy(this.Communication.AhPacketFactory.ResponseBlock.Data, 2, data, 0, iDataLength);
            }
            catch (Exception ex)
            {
                // Any exception from the connector, packing or copying ends here, and this path
                // skips the Close below.
                return CommunicationFailedOrCancelled(ex.Message);
            }

            // As in the other operations, the connection is closed on success only when
            // IsKeepCommunication is not set.
            if (!IsKeepCommunication)
            {
                this.Communication.Close();
            }

            return true;
        }

    }
}
