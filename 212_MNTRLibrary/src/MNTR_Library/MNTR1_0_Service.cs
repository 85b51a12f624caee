/*
 * Drives version 1.0 of the MNTR serial protocol as a set of request and reply commands over the
 * Configure object's commIO and mntr_port. Each command builds a frame that starts with 0xff and
 * the command byte, sends it and reads a reply of fixed size. The reply is then either decoded
 * through DataMap lookups into configure.MNTR_Info and configure.DefaultTables, or checked to echo
 * the bytes Send returned. Cmd0x76_ReadMNTR_Info has to run before Cmd0x70_AskHighSpeedMode,
 * because the latter switches the port to the baud rate the former stored. Every command method is
 * virtual, and MNTR2_0_Service overrides most of them.
 */
using PelreLin.CYVORA.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static MNTR_Library_Framework.Utils.Utils;

namespace MNTR_Library
{
    class MNTR1_0_Service : IMNTR_Serivce
    {
        /// <summary>
        /// Shared session object: the commands read the link, the port and TargetChSettings3 from
        /// it, and write their decoded results into it instead of returning data.
        /// </summary>
        protected Configure configure;
        /// <summary>
        /// Applied with 0 to the fixed-width description fields before they are decoded as UTF-8.
        /// </summary>
        protected PacketOperation.PacketFilter filter = new PacketOperation.PacketFilter();
        /// <summary>
        /// Lookup tables that turn reply codes into values; the 1.0 methods below create their own
        /// DataMap locally instead of using this field.
        /// </summary>
        protected DataMap dataMap = new DataMap();
        public MNTR1_0_Service(Configure configure)
        {
            this.configure = configure;
        }

        /// <summary>
        /// Asks the device for its link settings: reply bytes 2 to 5 are codes that are looked up
        /// in DataMap and stored in MNTR_Info, and nothing is stored unless the exchange passes.
        /// </summary>
        public virtual bool Cmd0x76_ReadMNTR_Info()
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
            // The start index is 0 for this reply, while the other 1.0 commands use 1;
            // RawToServiceData then turns the raw reply into service data.
            configure.commIO.CalcCheckSumStartIndex = 0;
            var recvResult = configure.commIO.Recv(recvSize);
            var Status = recvResult.Item1;
            var ReadBuf = recvResult.Item2;

            var result = configure.commIO.RawToServiceData(Status, ReadBuf);
            var status = result.Item1;
            var readBuf = result.Item2;
            if (status == Status.Pass)
            {
                // Only a reply whose second byte repeats 0x76 is decoded, so a frame answering
                // some other command leaves MNTR_Info untouched.
                if (readBuf[1] == readCmd)
                {
                    byte Baudrate_Code = readBuf[MNTR_BAUDRATE_CODE_INDEX];
                    byte CycleSampleTime_Code = readBuf[MNTR_CYCLE_TIME_CODE_INDEX];
                    byte ProtocolVersion_Code = readBuf[MNTR_PROTOCOL_VERSION_CODE_INDEX];
                    // Only the low four bits carry the channel count code, e.g. a raw 0x23 becomes
                    // code 0x03.
                    byte ChannelMAXNumber_Code = (byte)(readBuf[MNTR_CHANNEL_COUNT_CODE_INDEX] & 0x0F);
                    DataMap dataMap = new DataMap();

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
        /// Requests high-speed mode without reading any reply, waits 100 ms and then switches the
        /// local port to MNTR_Info.Baudrate; it returns true whatever the device did, so MNTR_Info
        /// must already hold the value read by Cmd0x76.
        /// </summary>
        public virtual bool Cmd0x70_AskHighSpeedMode()
        {
            byte readCmd = 0x70;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0, 0 };
            configure.commIO.Send(send);

            System.Threading.Thread.Sleep(100);
            //Change Baudrate
            configure.mntr_port.BaudRate = configure.MNTR_Info.Baudrate;

            return true;
        }

        /// <summary>
        /// Sends the test pattern 12 34 56 78 and passes only if the reply, minus its first byte,
        /// equals exactly the bytes Send returned; with a 9-byte reply this means Send must have
        /// produced 8 bytes.
        /// </summary>
        public virtual bool Cmd0x08_ConnectTest()
        {
            bool success = false;
            byte readCmd = 0x08;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0x12, 0x34, 0x56, 0x78 };
            int recvSize = 9;

            var sendBuf = configure.commIO.Send(send);
            configure.commIO.CalcCheckSumStartIndex = 1;
            var recvResult = configure.commIO.Recv(recvSize);
            var Status = recvResult.Item1;
            var ReadBuf = recvResult.Item2;
            if (Status == Status.Pass)
            {
                // Skip(1) drops the reply's leading byte so the rest can be compared with the
                // echoed frame.
                if (sendBuf.SequenceEqual(ReadBuf.Skip(1).Take(ReadBuf.Length - 1)))
                {
                    success = true;
                }
            }

            return success;
        }

        /// <summary>
        /// Reads the checksum type code from byte 3 of a 35-byte reply and stores the DataMap value
        /// in MNTR_Info.checkSumType; unlike the 0x76 read, the reply's command byte is not
        /// checked.
        /// </summary>
        public virtual bool Cmd0x74_ConfirmCheckSumType()
        {
            bool success = false;
            byte readCmd = 0x74;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0, 0 };
            int recvSize = 35;
            const byte MNTR_CHECKSUM_TYPE_CODE_INDEX = 3;

            configure.commIO.Send(send);
            configure.commIO.CalcCheckSumStartIndex = 1;
            var recvResult = configure.commIO.Recv(recvSize);
            var Status = recvResult.Item1;
            var ReadBuf = recvResult.Item2;
            if (Status == Status.Pass)
            {
                byte CheckSumType_Code = ReadBuf[MNTR_CHECKSUM_TYPE_CODE_INDEX];
                DataMap dataMap = new DataMap();

                configure.MNTR_Info.checkSumType = dataMap.Cmd0x74_CheckSumType[CheckSumType_Code];
                success = true;
            }

            return success;
        }

        /// <summary>
        /// Rebuilds configure.DefaultTables as one table named Default Table by requesting entries
        /// one at a time, with tableID running from 1 to 254, until a reply carries the end tag.
        /// </summary>
        public virtual bool Cmd0x74_ReadDefaultTable()
        {
            bool success = false;
            byte readCmd = 0x74;
            // Only five bytes; each request appends its tableID as the sixth.
            List<byte> send = new List<byte>() { 0xff, readCmd, 0x0, 0, 0 };
            int recvSize = 35;
            const byte TOTAL_TABLE_NAME_COUNT = 0xFF;
            const byte MNTR_DEFAULT_VARIABLE_END = 3;

            List<byte> EndTag = new List<byte>() { 0x00, 0x00, 0xFF };
            const byte MNTR_ADDRESS_LOW_INDEX = 4;
            const byte MNTR_ADDRESS_HIGH_INDEX = 5;
            const byte MNTR_DESCRIPTION_FIRST_INDEX = 7;
            const byte MNTR_DESCRIPTION_MAXLEN = 25;
            const byte MNTR_VARIABLETYPE_INDEX = 32;

            //Clear List
            configure.DefaultTables.Clear();
            // One table collects every entry, and only the end-tag branch adds it to
            // DefaultTables, so a failed request leaves the list empty after the Clear above.
            DefaultTable table = new DefaultTable();

            //Target 1st Table
            for (byte tableID = 1; tableID < TOTAL_TABLE_NAME_COUNT; tableID++)
            {
                // Copies the five-byte base so that each request carries only the current tableID.
                List<byte> newSend = send.ToList();
                newSend.Add(tableID);
                System.Threading.Thread.Sleep(10);
                configure.commIO.CalcCheckSumStartIndex = 1;
                // Uses the retry helper with 3 as its retry argument; any status other than Pass
                // aborts the whole read with false.
                var getStatus = RetrySendAndRecv(configure.commIO, newSend.ToArray(), recvSize, out byte[] ReadBuf, 3);
                if (getStatus != Status.Pass)
                {
                    return success = false;
                }

                // Bytes 3, 4 and 5 equal to 00 00 FF mark the end of the table instead of an
                // entry.
                byte[] CheckTable = ReadBuf.Skip(MNTR_DEFAULT_VARIABLE_END).Take(EndTag.Count()).ToArray();

                if (!CheckTable.SequenceEqual(EndTag)) //No EOT
                {
                    DefaultVariableInfo info = new DefaultVariableInfo();

                    // Address is built from byte 4 as the low half and byte 5 as the high half.
                    info.Address = PacketOperation.BytesOperation.combine2bytes(ReadBuf[MNTR_ADDRESS_LOW_INDEX], ReadBuf[MNTR_ADDRESS_HIGH_INDEX]);
                    // The description occupies bytes 7 to 31, 25 bytes in all.
                    var description = filter.Remove(0, ReadBuf.Skip(MNTR_DESCRIPTION_FIRST_INDEX).Take(MNTR_DESCRIPTION_MAXLEN));
                    info.Description = Encoding.UTF8.GetString(description.ToArray());
                    // This reply has no CPU field, so CPU is set to 0.
                    info.CPU = 0;
                    byte VariableType_Code = ReadBuf[MNTR_VARIABLETYPE_INDEX];
                    DataMap dataMap = new DataMap();
                    info.VariableType = dataMap.Cmd0x74_VariableType[VariableType_Code];

                    table.ListDefaultVariableInfo.Add(info);
                }
                else
                {
                    // On the end tag the collected table is named, stored and the loop stops.
                    table.TableName = "Default Table";
                    configure.DefaultTables.Add(table);
                    break;
                }
            }

            success = true;
            return success;
        }

        /// <summary>
        /// Assigns each entry of TargetChSettings3 to its channel with one request per entry, and
        /// stops with false at the first entry whose reply fails or does not echo the frame;
        /// earlier entries stay sent, and an empty list returns true.
        /// </summary>
        public virtual bool Cmd0x75_SetChannel()
        {
            byte setCmd = 0x75;
            int recvSize = 9;
            configure.commIO.CalcCheckSumStartIndex = 1;
            foreach (DefaultVariableInfo varInfo in configure.TargetChSettings3)
            {
                // Only items 2 and 3 of the split address are sent, after the address page.
                List<byte> convAddress = PacketOperation.BytesOperation.split(varInfo.Address);
                List<byte> send = new List<byte>() { 0xff, setCmd, varInfo.TargetChannel, varInfo.AddressPage, convAddress[2], convAddress[3] };
                var sendBuf = configure.commIO.Send(send);
                var recvResult = configure.commIO.Recv(recvSize);
                var Status = recvResult.Item1;
                var ReadBuf = recvResult.Item2;
                System.Threading.Thread.Sleep(10);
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
        /// Uses the same echo check as Cmd0x08_ConnectTest, with a zero payload.
        /// </summary>
        public virtual bool Cmd0x71_StartMNTR()
        {
            bool success = false;
            byte readCmd = 0x71;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0, 0 };
            int recvSize = 9;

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
        /// Writes the stop frame straight to mntr_port instead of going through commIO.Send, then
        /// polls the port's isScopeMode flag to see streaming end.
        /// </summary>
        public virtual bool Cmd0x72_StopScope()
        {
            bool success = false;
            byte readCmd = 0x72;
            List<byte> send = new List<byte>() { 0xff, readCmd, 0, 0, 0, 0 };
            int recvSize = 9;

            // The result of EncodeCheckSum is appended to the six bytes to form the frame that
            // InnerSend writes.
            byte[] sendBuf = configure.commIO.EncodeCheckSum(send.ToArray());
            send.AddRange(sendBuf);
            configure.mntr_port.InnerSend(send.ToArray());

            int checkInterval = 20;
            int waitMaxTime = 1050;
            // Polls every 20 ms for 1050 / 20 = 52 rounds (integer division), about 1.04 s in all;
            // false is returned if isScopeMode stays true throughout.
            for (int i = 0; i < waitMaxTime / checkInterval; i++)
            {
                System.Threading.Thread.Sleep(checkInterval);
                if (configure.mntr_port.isScopeMode == false)
                {
                    // Reads all pending bytes from the port once scope mode is off; the result is
                    // ignored and true is returned.
                    var recvResult = configure.mntr_port.SampleDataRecv(configure.mntr_port.BytesToRead);
                    var Status = recvResult.Item1;
                    var ReadBuf = recvResult.Item2;

                    return true;
                }
            }

            return success;

        }

        /// <summary>
        /// In 1.0 this only waits 1050 ms, the same span as the StopScope poll, and leaves the baud
        /// rate alone.
        /// </summary>
        public virtual bool BackToOriginalSpeed()
        {
            System.Threading.Thread.Sleep(1050);
            return true;
        }
    }
}
