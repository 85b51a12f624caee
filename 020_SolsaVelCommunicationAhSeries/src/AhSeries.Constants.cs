/*
 * Holds fixed sizes, limits and status codes for the AhSeries class, plus helpers that fetch and
 * decode the Eip data exchange table and retry device requests. ReadEipDataExchangeTable sends one
 * request per nonzero verify code through the shared Communication.AhPacketFactory. It gathers the
 * payload bytes of every reply into one buffer, then decodes that buffer into DataExFwPacketAH
 * records in the same order. GetCpuEipDataExchangeTableLength gives the record sizes that this
 * decoding consumes. DeviceRequestContext keeps the slave ID, access code and retry count for one
 * exchange, so its packet builders and SendWithRetry see the same access code as it is refreshed.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.EtherCAT;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace SolsaVel.Communication.AhSeries
{
    public partial class AhSeries
    {
        /// <summary>
        /// These are static readonly rather than const, so other assemblies read the value at run
        /// time instead of having a copy compiled into them.
        /// </summary>
        public static readonly int SLOT_CONFIG_DATA_LENGTH = 22;

        public static readonly int DATA_EXCHANGE_LAST_DATA_WORD_LENGTH = 2;

        public static readonly int DNP3_DATA_EXCHANGE_HEADER_LENGTH = 2;

        public static readonly int MAX_READ_DATA_EXCHANGE_COUNT = 8;

        public static readonly int MAX_READ_DNP3_DATA_EXCHANGE_COUNT = 23;

        public static readonly int MAX_READ_PARAMETER_WORD_COUNT = 234;

        public static readonly int MAX_RETRY_COUNT = 5;

        public static readonly int MAX_WRITE_DATA_EXCHANGE_COUNT = 8;

        public static readonly int MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT = 5;

        public static readonly int MAX_WRITE_PARAMETER_WORD_COUNT = 234;

        public static readonly int MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH = 24;

        public static readonly int MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH = 26;

        public static readonly int DNP3_DATA_EXCHANGE_ITEM_WORD_LENGTH = 10;

        public static readonly int DNP3_DATA_EXCHANGE_RESERVED_644_645_LENGTH = 1;

        public static readonly int CRC16_LENGTH = 1;

        public static readonly int MAX_READ_AH5x0_DATA_EXCHANGE_COUNT = 2;

        public static readonly int MAX_WRITE_AH5x0_DATA_EXCHANGE_COUNT = 2;

        public static readonly int MODBUSTCP_AH5x0_DATA_EXCHANGE_ITEM_WORD_LENGTH = 64;

        public static readonly int AH5x0_DATA_EXCHANGE_FIRST_DATA_WORD_LENGTH = 64;

        public static readonly int ERROR_LOG_WORD_LENGTH = 6;

        public static readonly int FORCE_COIL_DATA_LENGTH = 5;

        private enum CouplerType
        {
            EBUS = 0xF050,
            OBLEDEX_DVP_RTU_ECAT = 0x8200,
        }

        private enum LogType
        {
            ERROR_LOG = 0,
            DOWNLOAD_LOG = 1,
            PLC_STATUS_LOG = 2,
            AH_MOTION_ERROR_LOG = 4
        }

        private static readonly ushort STATUS_COMPLETE = 0;

        private static readonly ushort STATUS_SCAN = 1;

        private static readonly ushort STATUS_ERROR = 2;

        private static readonly ushort STATUS_RESTART_DONE = 3;

        private static readonly int ECAT_SCAN_AREA = 256;

        private static readonly int SCAN_DATA_BEGIN_ADDR = 8;

        private static readonly int AH_MAX_DATA_BYTE_LENGTH = 750;

        private static readonly uint MAX_SCAN_COUNT = 20;

        private static readonly int MAX_WRITE_ECAT_PARAMETER_COUNT = 10;

        private static readonly int MAX_READ_ECAT_PARAMETER_COUNT = 10;

        private static readonly int ECAT_PARAMETER_HEADER_LENGTH = 32;

        private static readonly int ECAT_PARAMETER_DATA_LENGTH = 36;

        private static readonly int PLCID_LOCK = (int)Math.Pow(2, 0); // bit 0

        private static readonly int PLCPASSWORD_R_PROTECTION = 1;

        private static readonly int PLCPASSWORD_W_PROTECTION = 16;

        /// <summary>
        /// ReadEipDataExchangeTable
        /// </summary>
        protected bool ReadEipDataExchangeTable(Action<int> packetFactorySetFunction, uint[] verifyCodeRecord,
            int totalLength, int cfgDataLength, bool useTag, ref IList<DataExFwPacketAH> uploadItem)
        {
            // Works in two passes: first it requests and collects every slot's payload, then it
            // decodes the collected bytes. A bad reply ends the method through
            // CommunicationFailedOrCancelled during the first pass, before anything is decoded, so
            // uploadItem is left untouched in that case.
            List<byte> allCfgData = new List<byte>();
            for (int i = 0; i < verifyCodeRecord.Length; i++)
            {
                // Zero entries are skipped in both passes, so they produce neither a request nor a
                // record, but the raw index i is still what the callback receives.
                if (verifyCodeRecord[i] == 0)
                {
                    continue;
                }
                // The callback must configure the shared packet factory for slot i before Pack,
                // which builds the request from that state.
                packetFactorySetFunction(i);

                byte[] sendData = Communication.AhPacketFactory.Pack();
                byte[] response = Communication.SendAndReceive(sendData);
                // An empty reply, or one that Unpack rejects, ends the whole read with no retry.
                if (response.Length == 0 || !Communication.AhPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                // The length is read from bytes 7 and 8 next, so a reply shorter than 9 bytes
                // cannot hold it.
                if (response.Length < 9)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                List<byte> slotData = new List<byte>();
                // Bytes 7 and 8 hold a big-endian word count. For example, 0x00 0x0B is 11 words,
                // so 22 bytes are copied starting at offset 9.
                int len = (response[7] * 256 + response[8]) * 2;
                // Rejects a count that claims more bytes than the reply actually holds after the
                // 9-byte prefix.
                if (len > response.Length - 9)
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                for (int k = 0; k < len; k++)
                {
                    slotData.Add(response[9 + k]);
                }
                allCfgData.AddRange(slotData);
            }

            // put all config to data packet
            using (var ms = new MemoryStream(allCfgData.ToArray()))
            using (var reader = new BinaryReader(ms))
            {
                // Decoding assumes the buffer holds one full record per nonzero verify code, back
                // to back in request order. A record is 114 bytes plus cfgDataLength without tags
                // and 150 plus cfgDataLength with them, so a cfgDataLength of 500 gives 614 and
                // 650, the sizes GetCpuEipDataExchangeTableLength returns. ReadByte and the
                // ReadUIntN calls throw EndOfStreamException past the end.
                for (int i = 0; i < verifyCodeRecord.Length; i++)
                {
                    if (verifyCodeRecord[i] != 0)
                    {
                        DataExFwPacketAH packet = new DataExFwPacketAH();
                        packet.TableStatus = reader.ReadByte();
                        packet.ConnectionTableIndex = reader.ReadByte();
                        // BinaryReader reads multi-byte values little-endian, and each one goes
                        // through ReverseBytes before it is stored. Fields have no offsets of
                        // their own, so this read order must match the device layout exactly.
                        packet.VerifyCode = (reader.ReadUInt32()).ReverseBytes();
                        packet.ConnectionTableLength = (reader.ReadUInt16()).ReverseBytes();
                        packet.ConfigData = new byte[cfgDataLength];
                        // At the end of the stream Read returns fewer bytes than asked, which
                        // leaves the rest of the new array zero.
                        reader.Read(packet.ConfigData, 0, cfgDataLength);
                        packet.Enable = (reader.ReadUInt16()).ReverseBytes();
                        packet.HostIp = (reader.ReadUInt32()).ReverseBytes();
                        packet.O2tInst = (reader.ReadUInt16()).ReverseBytes();
                        packet.O2tSize = (reader.ReadUInt16()).ReverseBytes();
                        packet.O2tRpiUsec = (reader.ReadUInt32()).ReverseBytes();
                        packet.O2tRunIdle32Used = (reader.ReadUInt16()).ReverseBytes();
                        packet.O2tPriority = (reader.ReadUInt16()).ReverseBytes();
                        packet.O2tOwner = (reader.ReadUInt16()).ReverseBytes();
                        packet.T2oInst = (reader.ReadUInt16()).ReverseBytes();
                        packet.T2oSize = (reader.ReadUInt16()).ReverseBytes();
                        packet.T2oRpiUsec = (reader.ReadUInt32()).ReverseBytes();
                        packet.T2oRunIdle32Used = (reader.ReadUInt16()).ReverseBytes();
                        packet.T2oCnxnType = (reader.ReadUInt16()).ReverseBytes();
                        packet.T2oPriority = (reader.ReadUInt16()).ReverseBytes();
                        packet.T2oOwner = (reader.ReadUInt16()).ReverseBytes();
                        packet.Vendor = (reader.ReadUInt16()).ReverseBytes();
                        packet.DeviceType = (reader.ReadUInt16()).ReverseBytes();
                        packet.ProductCode = (reader.ReadUInt16()).ReverseBytes();
                        packet.MajorVersion = (reader.ReadUInt16()).ReverseBytes();
                        packet.MinorVersion = (reader.ReadUInt16()).ReverseBytes();
                        packet.ConfigInst = (reader.ReadUInt16()).ReverseBytes();
                        packet.ConfigSize = (reader.ReadUInt16()).ReverseBytes();
                        packet.PortUsed = (reader.ReadUInt16()).ReverseBytes();
                        packet.PortPort = (reader.ReadUInt16()).ReverseBytes();
                        packet.PortAddress = (reader.ReadUInt16()).ReverseBytes();
                        packet.RpiTimeout = (reader.ReadUInt16()).ReverseBytes();
                        packet.TriggerMode = (reader.ReadUInt16()).ReverseBytes();
                        packet.FaultState = (reader.ReadUInt16()).ReverseBytes();
                        packet.O2tMasterDevice = (reader.ReadUInt16()).ReverseBytes();
                        packet.O2tMasterInstAh = (reader.ReadUInt32()).ReverseBytes();
                        packet.T2oMasterDevice = (reader.ReadUInt16()).ReverseBytes();
                        packet.T2oMasterInstAh = (reader.ReadUInt32()).ReverseBytes();
                        byte[] LabelName = new byte[16];
                        reader.Read(LabelName, 0, 16);
                        // All 16 bytes are decoded with the system default encoding, then
                        // surrounding whitespace is trimmed.
                        packet.LabelName = Encoding.Default.GetString(LabelName, 0, LabelName.Length).Trim();
                        packet.RtuIndex = (reader.ReadUInt16()).ReverseBytes();
                        // Both layouts are identical up to RtuIndex. The tag layout inserts
                        // ConnectionMode, ElectronicKey and a 40-byte TagName and shrinks Reserved
                        // from 10 to 4 bytes, a net 36 bytes more per record.
                        if (!useTag)
                        {
                            packet.TransportType = reader.ReadByte();
                            packet.RtuOptimizeConnection = reader.ReadByte();
                            packet.Reserved = new byte[10];
                            reader.Read(packet.Reserved, 0, 10); // Reserved
                        }
                        else
                        {
                            packet.ConnectionMode = reader.ReadByte();
                            packet.ElectronicKey = reader.ReadByte();
                            packet.TagName = new byte[40];
                            reader.Read(packet.TagName, 0, 40);
                            packet.TransportType = reader.ReadByte();
                            packet.RtuOptimizeConnection = reader.ReadByte();
                            packet.Reserved = new byte[4];
                            reader.Read(packet.Reserved, 0, 4);
                        }
                        // The last two bytes of each record, so the next pass of the loop starts
                        // at the following record's TableStatus.
                        packet.ConnectionTablelCheck = (reader.ReadUInt16()).ReverseBytes();
                        uploadItem.Add(packet);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns 500 in either mode, the full record size (614, or 650 with tags), and that size
        /// less 8 narrowed to ushort. The 8 bytes are the status, index, verify code and table
        /// length that ReadEipDataExchangeTable reads before ConfigData.
        /// </summary>
        protected (int, int, ushort) GetCpuEipDataExchangeTableLength(bool useTag)
        {
            int commonDataSize;
            int commonDataSizeTag;
            if (!useTag)
            {
                commonDataSize = 614;
                commonDataSizeTag = commonDataSize - 8;
            }
            else
            {
                commonDataSize = 650;
                commonDataSizeTag = commonDataSize - 8;
            }
            int maxCount = 500;
            return (maxCount, commonDataSize, (UInt16)commonDataSizeTag);
        }

        /// <summary>
        /// Zeroes the out value before delegating, so a failed read can return this in one
        /// statement.
        /// </summary>
        private bool ReadProjectDataFailed(out ulong projectData1)
        {
            projectData1 = 0;
            return CommunicationFailedOrCancelled(LastErrorMessage);
        }

        /// <summary>
        /// Always gives false and a null buffer; it is static, so it needs no instance.
        /// </summary>
        internal static bool ReadProjectDataNotSupported(out byte[] projectData1)
        {
            projectData1 = null;
            return false;
        }

        /// <summary>
        /// Carries the state of one request sequence to a slave. The builders read accessCode each
        /// time they run, and SendWithRetry replaces accessCode.Value when the device asks for a
        /// new one, so a builder passed as generateSendData uses the new code on the next try.
        /// </summary>
        private sealed class DeviceRequestContext
        {
            public AhStructureDownload ahStructure;

            public AhSeries Series;

            public short slaveID;

            public ReferenceInt accessCode;

            /// <summary>
            /// Not reset by SendWithRetry, so access code refreshes count across every call made on
            /// the same context.
            /// </summary>
            public int retryCount;

            /// <summary>
            /// Sends the current Ddf version as a two-byte payload: the string is converted to a
            /// number, truncated to ushort, byte-reversed, then split into bytes by BitConverter.
            /// </summary>
            internal byte[] BuildVersionPacket() { 
                byte[] ddfVersion = BitConverter.GetBytes(((ushort)DataConvert.GetDdfVersionFromString(ahStructure.CurrentDdfVersion))
                    .ReverseBytes());

                // This must come before Pack, which builds the frame from the factory state just
                // set.
                Series.Communication.AhPacketFactory.Set4222FuncParamsAreaCode0400(slaveID, accessCode.Value);

                return Series.Communication.AhPacketFactory.Pack(ddfVersion, ddfVersion.Length);
            }

            internal byte[] BuildAccessCodePacket()
            {
                Series.Communication.AhPacketFactory.Set4222FuncParamsAreaCode0003(slaveID, accessCode.Value);

                return Series.Communication.AhPacketFactory.Pack();
            }

            /// <summary>
            /// Returns true once a reply unpacks. Exception 0x7203 fetches a fresh access code and
            /// tries again, and 0x740A waits a second and tries again until 15 seconds have passed
            /// since the call began. Any other failure ends at once.
            /// </summary>
            internal bool SendWithRetry(Func<byte[]> generateSendData, bool queryFlashWrite)
            {
                DateTime queryStart = DateTime.Now;

                // Starting from retryCount 0, the loop allows six access code refreshes; the sixth
                // makes retryCount 6, ends the loop and triggers the failure below. The 0x740A
                // path does not add to the count and is bounded only by time.
                while (retryCount <= MAX_RETRY_COUNT)
                {
                    // Rebuilt on each pass, so the packet carries the latest accessCode.
                    byte[] sendData = generateSendData();

                    byte[] response = Series.Communication.SendAndReceive(sendData);
                    // No reply at all ends the call without retrying.
                    if (response.Length == 0)
                    {
                        return Series.CommunicationFailedOrCancelled(Series.Communication.AhPacketFactory.GetLastError());
                    }
                    if (Series.Communication.AhPacketFactory.Unpack(response))
                    {
                        break;
                    }
                    else if (Series.Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC222 &&
                        Series.Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x7203)
                    {
                        // A failed GetAccessCode returns false directly, without going through
                        // CommunicationFailedOrCancelled.
                        if (!Series.GetAccessCode(slaveID, out ushort aCode))
                        {
                            return false;
                        }
                        accessCode.Value = aCode;
                        retryCount++;
                    }
                    else if (Series.Communication.AhPacketFactory.ResponseBlock.FuncCode == 0xC222 &&
                        Series.Communication.AhPacketFactory.ResponseBlock.ExceptCode == 0x740A)
                    {
                        if ((DateTime.Now - queryStart).TotalSeconds > 15)
                        {
                            return Series.CommunicationFailedOrCancelled(Series.Communication.AhPacketFactory.GetLastError());
                        }
                        Thread.Sleep(1000);
                    }
                    else
                    {
                        return Series.CommunicationFailedOrCancelled(Series.Communication.AhPacketFactory.GetLastError());
                    }
                }
                // Reached only when the refreshes ran out; a successful unpack leaves through
                // break with retryCount at most 5.
                if (retryCount > MAX_RETRY_COUNT)
                {
                    return Series.CommunicationFailedOrCancelled(Series.Communication.AhPacketFactory.GetLastError());
                }

                // An extra one-second pause after success, only when the caller asks for it.
                if (queryFlashWrite)
                {
                    Thread.Sleep(1000);
                }

                return true;
            }
        }
    }
}
