/*
 * Implements version 2.0 of the MNTR protocol by overriding the 1.0 commands with the longer 2.0
 * frames and adding multi-station table reading. Cmd0x74_ConfirmCheckSumType stores the station
 * count, MakeTotalTargetMultiTransStation expands it into a list of stations, and both table reads
 * walk that list. Cmd0x74_ReadDefaultTable first fills dataMap.Cmd0x77_TableName through
 * Cmd0x77_ReadDefaultTableName, then reads entries per station and table and names each table from
 * that map. Unlike 1.0, these overrides use the shared dataMap field. Cmd0x71_StartMNTR and
 * Cmd0x72_StopScope come unchanged from the base class.
 */
using PelreLin.CYVORA.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static MNTR_Library_Framework.Utils.Utils;
namespace MNTR_Library
{
    class MNTR2_0_Service : MNTR1_0_Service, IMNTR_Serivce
    {
        public MNTR2_0_Service(Configure configure) : base(configure)
        {

        }
        /// <summary>
        /// Returns true when compareArray appears in sourceArray starting at sourceStartIndex; a
        /// match that would run past the end is rejected up front, so 6 bytes at index 5 need a
        /// source of at least 11.
        /// </summary>
        private bool ArrayCompare(byte[] sourceArray, byte[] compareArray, int sourceStartIndex)
        {
            if (sourceArray.Length < compareArray.Length + sourceStartIndex)
            {
                return false;
            }
            for (int i = 0; i < compareArray.Length; i++)
            {
                if (sourceArray[i + sourceStartIndex] != compareArray[i])
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Same exchange as the 1.0 version, except that byte 5 is used whole as the channel count
        /// code, without masking to four bits, and the shared dataMap is used.
        /// </summary>
        public override bool Cmd0x76_ReadMNTR_Info()
        {
            bool success = false;
            byte readCmd = 0x76;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0, 0 };
            int recvSize = 8;
            const byte MNTR_BAUDRATE_CODE_INDEX = 2;
            const byte MNTR_CYCLE_TIME_CODE_INDEX = 3;
            const byte MNTR_PROTOCOL_VERSION_CODE_INDEX = 4;
            const byte MNTR_CHANNEL_COUNT_CODE_INDEX = 5;

            configure.commIO.Send(send);
            configure.commIO.CalcCheckSumStartIndex = 0;
            var recvResult = configure.commIO.Recv(recvSize);
            var Status = recvResult.Item1;
            var ReadBuf = recvResult.Item2;

            var result = configure.commIO.RawToServiceData(Status, ReadBuf);
            var status = result.Item1;
            var readBuf = result.Item2;
            if (status == Status.Pass)
            {
                if (readBuf[1] == readCmd)
                {
                    byte Baudrate_Code = readBuf[MNTR_BAUDRATE_CODE_INDEX];
                    byte CycleSampleTime_Code = readBuf[MNTR_CYCLE_TIME_CODE_INDEX];
                    byte ProtocolVersion_Code = readBuf[MNTR_PROTOCOL_VERSION_CODE_INDEX];
                    byte ChannelMAXNumber_Code = readBuf[MNTR_CHANNEL_COUNT_CODE_INDEX];

                    configure.MNTR_Info.Baudrate = dataMap.Cmd0x76_Baudrate[Baudrate_Code];
                    configure.MNTR_Info.CycleSampleTime = dataMap.Cmd0x76_CycleSampleTime[CycleSampleTime_Code];
                    configure.MNTR_Info.Version = dataMap.Cmd0x76_ProtocolVersion[ProtocolVersion_Code];
                    configure.MNTR_Info.ChannelMAXNumber = dataMap.Cmd0x76_ChannelMaxNumber[ChannelMAXNumber_Code];

                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Unlike 1.0, waits for an 8-byte reply that must equal the sent frame byte for byte, with
        /// no leading byte skipped, and switches the baud rate only on that match; on a mismatch
        /// the port keeps its speed and false is returned.
        /// </summary>
        public override bool Cmd0x70_AskHighSpeedMode()
        {
            byte readCmd = 0x70;
            byte recvSize = 8;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0, 0 };
            var sendBuf = configure.commIO.Send(send);

            // No CalcCheckSumStartIndex is set here, so commIO keeps whatever value an earlier
            // command set.
            var result = configure.commIO.Recv(recvSize);
            var Status = result.Item1;
            var ReadBuf = result.Item2;

            bool Judge = false;
            if (Status == Status.Pass)
            {
                if (sendBuf.SequenceEqual(ReadBuf))
                {
                    Judge = true;
                }
            }
            if (Judge == true)
            {
                //Change Baudrate
                configure.mntr_port.BaudRate = configure.MNTR_Info.Baudrate;
                // In 2.0 the 100 ms pause follows the baud rate change instead of preceding it.
                System.Threading.Thread.Sleep(100);
                return Judge;
            }
            else
            {
                return Judge;
            }
        }

        /// <summary>
        /// The 2.0 test frame carries two zero bytes before the 12 34 56 78 pattern, so the reply
        /// grows to 11 bytes; the check is still the reply minus its first byte against what Send
        /// returned.
        /// </summary>
        public override bool Cmd0x08_ConnectTest()
        {
            bool success = false;
            byte readCmd = 0x08;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0x12, 0x34, 0x56, 0x78 };
            int recvSize = 11;

            var sendBuf = configure.commIO.Send(send);
            configure.commIO.CalcCheckSumStartIndex = 1;
            var recvResult = configure.commIO.Recv(recvSize);
            var Status = recvResult.Item1;
            var ReadBuf = recvResult.Item2;
            if (Status == Status.Pass)
            {
                if (sendBuf.SequenceEqual(ReadBuf.Skip(1).Take(ReadBuf.Length - 1)))
                {
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// The 40-byte 2.0 reply adds the multi-transport station count at byte 4 and the default
        /// table count at byte 5; the table reads expand the station count, so this has to run
        /// before them.
        /// </summary>
        public override bool Cmd0x74_ConfirmCheckSumType()
        {
            bool success = false;
            byte readCmd = 0x74;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0, 0 };
            int recvSize = 40;
            const byte MNTR_CHECKSUM_TYPE_CODE_INDEX = 3;
            const byte MNTR_MULTI_TRANSPORT_MAX_STATION_INDEX = 4;
            const byte MNTR_TOTAL_DEFAULT_TABLE_COUNT_INDEX = 5;

            configure.commIO.Send(send);
            configure.commIO.CalcCheckSumStartIndex = 1;
            var recvResult = configure.commIO.Recv(recvSize);
            var Status = recvResult.Item1;
            var ReadBuf = recvResult.Item2;
            if (Status == Status.Pass)
            {
                byte CheckSumType_Code = ReadBuf[MNTR_CHECKSUM_TYPE_CODE_INDEX];
                byte multiTransportMaxStation = ReadBuf[MNTR_MULTI_TRANSPORT_MAX_STATION_INDEX];
                byte totalDefaultTableCount = ReadBuf[MNTR_TOTAL_DEFAULT_TABLE_COUNT_INDEX];

                configure.MNTR_Info.checkSumType = dataMap.Cmd0x74_CheckSumType[CheckSumType_Code];
                configure.MNTR_Info.MultiTransportMaxStation = multiTransportMaxStation;
                configure.MNTR_Info.TotalDefaultTableCount = totalDefaultTableCount;

                success = true;
            }

            return success;
        }
        /// <summary>
        /// Lists the stations to query. A count of 0 gives just station 0; otherwise there are
        /// count entries, the first slot becomes 16 and the rest run from 1 to count-1, so a count
        /// of 3 gives 16, 1, 2.
        /// </summary>
        private List<byte> MakeTotalTargetMultiTransStation()
        {
            List<byte> TargetMultiTrans = new List<byte>();
            if (configure.MNTR_Info.MultiTransportMaxStation == 0)
            {
                TargetMultiTrans.Add(0x00);
            }
            else
            {
                const byte ACTUAL_STATION = 16;
                for (byte i = 0; i < configure.MNTR_Info.MultiTransportMaxStation; i++)
                {
                    if (i != 0)
                    {
                        TargetMultiTrans.Add(i);
                    }
                    else
                    {
                        TargetMultiTrans.Add(ACTUAL_STATION);
                    }
                }
            }
            return TargetMultiTrans;
        }
        /// <summary>
        /// Fills dataMap.Cmd0x77_TableName with names keyed by station and table ID. For each
        /// station it asks for tables 0 to 254 until a reply's table ID is 0xFF, which ends that
        /// station and moves on to the next one.
        /// </summary>
        private bool Cmd0x77_ReadDefaultTableName()
        {
            bool success = false;
            byte readCmd = 0x77;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0 };
            int recvSize = 34;
            const byte MNTR_MULTI_TRANSPORT_STATION_INDEX = 5;
            const byte MNTR_TABLE_ID_INDEX = 6;
            const byte MNTR_NAME_FIRST_INDEX = 7;
            const byte MNTR_NAME_MAXLEN = 25;
            const byte TOTAL_TABLE_COUNT = 0xFF;

            // Entries from any earlier read are cleared first, so each call starts from an empty map.
            dataMap.Cmd0x77_TableName.Clear();
            configure.commIO.CalcCheckSumStartIndex = 1;
            List<byte> TargetMultiTrans = MakeTotalTargetMultiTransStation();
            foreach (byte targetStation in TargetMultiTrans)
            {
                for (byte tableCount = 0; tableCount < TOTAL_TABLE_COUNT; tableCount++)
                {
                    List<byte> newSend = new List<byte>();
                    newSend.AddRange(send);
                    // The request is 0xff 0x77 0 0 followed by the station and the table number,
                    // six bytes in all.
                    newSend.Add(targetStation);
                    newSend.Add(tableCount);
                    var result = RetrySendAndRecv(configure.commIO, newSend.ToArray(), recvSize, out byte[] receiveBuf, 3);
                    if (result == Status.Pass)
                    {
                        if (receiveBuf[MNTR_TABLE_ID_INDEX] != 0xFF)
                        {
                            var name = filter.Remove(0, receiveBuf.Skip(MNTR_NAME_FIRST_INDEX).Take(MNTR_NAME_MAXLEN));

                            // The key comes from reply bytes 5 and 6, not from the request, so the
                            // map holds what the device reports; the name is taken from bytes 7 to
                            // 31.
                            dataMap.Cmd0x77_TableName.Add((receiveBuf[MNTR_MULTI_TRANSPORT_STATION_INDEX], receiveBuf[MNTR_TABLE_ID_INDEX]), Encoding.UTF8.GetString(name.ToArray()));
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        // A failed exchange ends the whole read with false, and the names added so
                        // far are kept.
                        return false;
                    }
                }
            }

            success = true;
            return success;
        }

        /// <summary>
        /// Reads table names first and gives up before touching DefaultTables if that fails. It
        /// then walks table numbers 0 to 254 for each station, and entry IDs 1 to 254 inside each
        /// table number, building one DefaultTable per table number.
        /// </summary>
        public override bool Cmd0x74_ReadDefaultTable()
        {
            if (!Cmd0x77_ReadDefaultTableName())
            {
                return false;
            }

            bool success = false;
            byte readCmd = 0x74;
            // Three bytes; station, table number and entry ID are appended to each request.
            List<byte> send = new List<byte>() { 0xff, readCmd, 0x0 };
            int recvSize = 40;
            const byte TOTAL_TABLE_COUNT = 0xFF;
            const byte TOTAL_TABLE_NAME_COUNT = 0xFF;
            // Holds false, so comparing the Part2 result against it picks out the end-of-table
            // reply.
            bool TargetCommand64ByteCheck = false;
            configure.DefaultTables.Clear();
            configure.commIO.CalcCheckSumStartIndex = 1;
            List<byte> TargetMultiTrans = MakeTotalTargetMultiTransStation();
            foreach (byte targetStation in TargetMultiTrans)
            {
                bool isContinue = false;
                for (byte targetTable = 0; targetTable < TOTAL_TABLE_NAME_COUNT; targetTable++)
                {
                    DefaultTable table = new DefaultTable();

                    //Target defaultable
                    for (byte tableID = 1; tableID < TOTAL_TABLE_COUNT; tableID++)
                    {
                        List<byte> newSend = send.ToList();
                        newSend.Add(targetStation);
                        newSend.Add(targetTable);
                        newSend.Add(tableID);
                        var getStatus = RetrySendAndRecv(configure.commIO, newSend.ToArray(), recvSize, out byte[] receiveBuf, 3);
                        if (getStatus == Status.Pass)
                        {
                            // Part2 adds the decoded entry to table, or returns false when the
                            // reply marks the end.
                            bool Status = Cmd0x74_ReadDefaultTable_Part2(table, receiveBuf);
                            if (Status == TargetCommand64ByteCheck)
                            {
                                // An end marker already at entry 1 means this table number has no
                                // entries, and that is taken as the end of the station's tables;
                                // the empty table is not added and the loop moves to the next
                                // station.
                                if (tableID == 1)
                                {
                                    isContinue = true;
                                }

                                break;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }

                    if (isContinue == true)
                    {
                        break;
                    }

                    string defaultName;
                    // Names found by the 0x77 read are used; otherwise a fallback such as No Name
                    // MultiStation:16 Table:0 is built from the request's station and table
                    // number.
                    bool isSuccess = dataMap.Cmd0x77_TableName.TryGetValue((targetStation, targetTable), out defaultName);
                    if (isSuccess == true)
                    {
                        table.TableName = defaultName;
                    }
                    else
                    {
                        table.TableName = "No Name MultiStation:" + targetStation.ToString() + " Table:" + targetTable.ToString();
                    }

                    // A table is stored here once its entry loop ends, either at an end marker
                    // after at least one entry or after ID 254.
                    configure.DefaultTables.Add(table);
                }
            }

            success = true;
            return success;
        }
        /// <summary>
        /// Decodes one 40-byte entry reply into defaultTable. Byte 6 equal to 0xFF marks the end,
        /// so false is returned and nothing is added. Otherwise the station is byte 4, the address
        /// bytes 7 to 10 via combine4bytes, the CPU byte 11, the description bytes 12 to 36 and the
        /// type code byte 37.
        /// </summary>
        private bool Cmd0x74_ReadDefaultTable_Part2(DefaultTable defaultTable, byte[] ReadBuf)
        {
            byte FFCheck = 0xFF;
            const byte MULTI_TRANSPORT_MAX_STATION = 6;
            const byte MULTI_TRANSPORT_STATION_INDEX = 4;
            const byte ADDRESS_INDEX = 7;
            const byte CPU_INDEX = 11;
            const byte DESCRIPTION_INDEX = 12;
            const byte DESCRIPTION_MAXLEN = 25;
            const byte VARIABLE_TYPE_INDEX = 37;

            if (ReadBuf[MULTI_TRANSPORT_MAX_STATION] != FFCheck)
            {
                var description = filter.Remove(0, ReadBuf.Skip(DESCRIPTION_INDEX).Take(DESCRIPTION_MAXLEN));

                DefaultVariableInfo defaultVariableInfo = new DefaultVariableInfo
                {
                    MultiTransportStation = ReadBuf[MULTI_TRANSPORT_STATION_INDEX],
                    Address = PacketOperation.BytesOperation.combine4bytes(ReadBuf[ADDRESS_INDEX], ReadBuf[ADDRESS_INDEX + 1], ReadBuf[ADDRESS_INDEX + 2], ReadBuf[ADDRESS_INDEX + 3]),
                    CPU = ReadBuf[CPU_INDEX],
                    Description = Encoding.UTF8.GetString(description.ToArray())
                };

                byte VariableType_Code = ReadBuf[VARIABLE_TYPE_INDEX];
                defaultVariableInfo.VariableType = dataMap.Cmd0x74_VariableType[VariableType_Code];
                defaultTable.ListDefaultVariableInfo.Add(defaultVariableInfo);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The 2.0 frame carries channel, station and CPU, then every byte that split returns for
        /// the address, not just two; the 12-byte reply is echo-checked as in 1.0, with no pause
        /// between entries and a stop at the first failure.
        /// </summary>
        public override bool Cmd0x75_SetChannel()
        {
            byte setCmd = 0x75;
            int recvSize = 12;
            configure.commIO.CalcCheckSumStartIndex = 1;
            List<byte> send;
            foreach (DefaultVariableInfo varInfo in configure.TargetChSettings3)
            {
                send = new List<byte>() {0xff, setCmd, varInfo.TargetChannel, varInfo.MultiTransportStation, varInfo.CPU};
                send.AddRange(PacketOperation.BytesOperation.split(varInfo.Address));
                var sendBuf = configure.commIO.Send(send);
                var recvResult = configure.commIO.Recv(recvSize);
                var Status = recvResult.Item1;
                var ReadBuf = recvResult.Item2;
                if (Status == Status.Pass)
                {
                    if (!sendBuf.SequenceEqual(ReadBuf.Skip(1).Take(ReadBuf.Length - 1)))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }

            return true;
        }

        /// <summary>
        /// Sends the 0x72 frame with 0x01 as its last byte, waits 50 ms and reads everything
        /// pending; it succeeds if the six request bytes in send occur anywhere in what was read.
        /// </summary>
        public override bool BackToOriginalSpeed()
        {
            bool success = false;
            byte readCmd = 0x72;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0, 0x01 };
            int recvSize = 9;

            configure.commIO.Send(send);
            System.Threading.Thread.Sleep(50);
            var recvResult = configure.mntr_port.SampleDataRecv(configure.mntr_port.BytesToRead);
            var Status = recvResult.Item1;
            var ReadBuf = recvResult.Item2;
            if (Status == Status.Pass)
            {
                // Counts the start positions where six bytes fit, so 20 bytes read give 15
                // positions, 0 to 14; fewer than 6 bytes read give no positions and the result is
                // false.
                int circle = ReadBuf.Length - send.Count + 1;
                for (int i = 0; i < circle; i++)
                {
                    if (ArrayCompare(ReadBuf, send.ToArray(), i) == true)
                    {
                        return true;
                    }
                }
            }
            else
            {
                return false;
            }
            return success;
        }
    }
}
