/*
 * Writes EtherNet/IP data exchange connection tables to an AS series CPU and reads them back,
 * using AhPacketFactory function 4221 to read and 4222 to write. A download first reads the table
 * version and the connection limit from area 1536. It then checks M-register support and picks the
 * table layout: tag-capable when the version is nonzero. Next it reads the stored per-slot verify
 * codes from area 1552 and takes an access code. Each packet is serialized, stamped with a verify
 * code and an LRC, padded to the table length and written in chunks to area 1537 at slot index
 * times 4096. Tags are then written, a scanner reset is sent and the access code is released.
 * Reading parses the same big-endian layout in the same slot order. Methods share
 * LastErrorMessage, IsKeepCommunication and the _communication connection, which finally blocks
 * close unless it is kept.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using MyLanguage = SolsaVel.Communication.AsSeries.Language;

namespace SolsaVel.Communication.AsSeries
{
    public abstract partial class AsSeriesBusinessLogic
    {
        #region EtherCAT
        public static readonly int SLOT_CONFIG_DATA_LENGTH_FOR_SCAN = 24;
        public static readonly int SLOT_CONFIG_DATA_LENGTH_FOR_UPLOAD = 20;
        //ECAT Max Write Count
        private static readonly int MAX_WRITE_ECAT_PARAMETER_COUNT = 10;
        //ECAT Max Read Count
        private static readonly int MAX_READ_ECAT_PARAMETER_COUNT = 10;
        //ECAT Parameter Header Length == ECAT Parameter ID+DataLength
        private static readonly int ECAT_PARAMETER_HEADER_LENGTH = 32;
        //ECAT Parameter Data Length
        private static readonly int ECAT_PARAMETER_DATA_LENGTH = 36;


        private static readonly int AS300_SUPPORT_ECAT_FC_MIN_FIRMWARE_VERSION = 0x1124;

        #endregion


        public static readonly int MAX_READ_MODULE_COUNT = 9;
        public static readonly int MAX_READ_PARAMETER_WORD_COUNT = 121;
        public static readonly int MAX_READ_DATA_EXCHANGE_COUNT = 4;
        public static readonly int MAX_WRITE_MODULE_COUNT = 9;
        public static readonly int MAX_WRITE_PARAMETER_WORD_COUNT = 118;
        public static readonly int MAX_WRITE_DATA_EXCHANGE_COUNT = 4;
        /// <summary>
        /// Chunk size for table writes: a 546-byte table goes out as 236, 236 and 74 bytes, a
        /// 510-byte table as 236, 236 and 38.
        /// </summary>
        public static readonly int MAX_WRITE_RAW_DATA_LENGTH = 236;
        public static readonly int MAX_READ_RAW_DATA_LENGTH = 243;

        public static readonly int MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH = 24;
        public static readonly int MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH = 26;
        public static readonly int DATA_EXCHANGE_LAST_DATA_WORD_LENGTH = 2;
        public static readonly int ERROR_LOG_WORD_LENGTH = 6;
        public static readonly int FORCE_COIL_DATA_LENGTH = 5;
        public static readonly int MAX_RETRY_COUNT = 5;
        public static readonly int MAX_MODULE_QUANTITY_ON_CPU_GROUP = 32;

        public static readonly int QUERY_RESTORE_QUANTITY_MAX_OPERATION_PERIOD = 120000; // millisecond
        public static readonly int QUERY_WRITE_TO_FLASH_PROGRESS_INTERVAL_MILLISECOND = 500; //millisecond

        /// <summary>
        /// Compared with AsSystemData.CPUModuleVer in DownloadTagToCpu. Below this firmware value
        /// the tag data is not downloaded.
        /// </summary>
        public static readonly int PLC_SUPPORT_TAG_FW_VERSION = 0x1080;
        /// <summary>
        /// Compared with CPUModuleVer in CheckScannerAddressTypeIllegal when any packet uses master
        /// device type 2.
        /// </summary>
        public static readonly int PLC_SUPPORT_M_REGISTER_VERSION = 0x1100;

        /// <summary>
        /// download cpu eip DataExchange data. 
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="dataExFwPacketAs"></param>
        /// <param name="progressNotify"></param>
        /// <param name="isTaskCanceled"></param>
        /// <returns></returns>
        public bool DownloadCpuEipDataExchangeData(short slaveID, List<DataExFwPacketAS> dataExFwPacketAs, TagRawData tagRawData, Action<int> progressNotify, ReferenceBool isTaskCanceled, bool isOnlineDownload)
        {
            //將上次動作的錯誤訊息清空，以免影響本次動作的判斷
            LastErrorMessage = string.Empty;
            // Reused for every request and reply in the method; each send overwrites them.
            byte[] funcCode = null;
            byte[] retCode = null;


            // Only IOException is caught here, and other exceptions propagate. The finally block
            // still closes the connection unless IsKeepCommunication is set.
            try
            {
                #region Get CPU Config table version, Max Connection

                //Get configuration table version and max connection limitation
                //先取得 MaxConnection 是否超過限制，如果超過限制，就貸不須往下送了；
                short connTblVer;
                short maxConn;
                // The packet count is passed in so the call fails with "IOConn: EXCEED_MAX" when
                // there are more packets than the CPU's connection limit. The later loop indexes
                // verifyCodeRecord by packet index and relies on this check.
                if (!GetCpuEipDataExchangeTableVersion(slaveID, (ushort)dataExFwPacketAs.Count, out connTblVer, out maxConn))
                {
                    return CommunicationFailedOrCancelled(LastErrorMessage);
                }

                if (progressNotify != null)
                {
                    // Progress runs 27, 30, 33 and 35 through the preparation steps, spreads 35 to
                    // 90 over the packets, and reaches 100 after the reset.
                    progressNotify(27);
                }
                #endregion


                #region Check Scanner Address Type

                // Returns true when the addresses are supported. It returns false when a packet
                // uses master device type 2 on firmware below PLC_SUPPORT_M_REGISTER_VERSION, or
                // on an IOException.
                if (!CheckScannerAddressTypeIllegal(dataExFwPacketAs))
                {
                    return CommunicationFailedOrCancelled(LastErrorMessage);
                }

                if (progressNotify != null)
                {
                    progressNotify(30);
                }
                #endregion


                #region If User Cancel

                // Cancellation is polled only between steps and before each chunk, so a request
                // already sent always completes.
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(MyLanguage.Cancel);
                }
                #endregion


                #region Get Config table length

                //configuration table length depend on CPU support TAG or not.
                bool IsSupportTag = (connTblVer != 0);

                (int cFG_DATA_LENGTH,
                 int tOTAL_LENGTH,
                 ushort cONN_PARA_SIZE) = GetCpuEipDataExchangeTableLength(IsSupportTag);


                if (progressNotify != null)
                {
                    progressNotify(33);
                }
                #endregion

                #region Get EIP Data Exchange Table Verify Code

                //Get Data Exchange Table Verify Code
                uint[] verifyCodeRecord;
                // Reads one stored verify code per connection slot, maxConn codes in all. A slot
                // code of 0 marks an empty slot.
                if (!GetCpuEipDataExchangeTableVerifyCodes(slaveID, maxConn, out verifyCodeRecord))
                {
                    return CommunicationFailedOrCancelled(LastErrorMessage);
                }

                #endregion

                #region Get Accesscode
                ushort accessCode;
                // The access code obtained here goes with every 4222 table write, the tag download
                // and the reset command, and is released at the end.
                GetAccessCode(slaveID, out accessCode);


                if (progressNotify != null)
                {
                    progressNotify(35);
                }
                #endregion

                #region Packet FwPacket And Get Verify Code

                // Serializes every packet up front. If any packet fails, nothing is written to the
                // CPU.
                var PacketFwPacketResult =
                    PacketFwPacketAndGetVerifyCode(dataExFwPacketAs, IsSupportTag, cFG_DATA_LENGTH, cONN_PARA_SIZE, tOTAL_LENGTH);

                if (!PacketFwPacketResult.Result)
                {
                    return (CommunicationFailedOrCancelled(PacketFwPacketResult.ErrorMessage));
                }


                //If is task cancel!
                if (isTaskCanceled.Value)
                {
                    return CommunicationFailedOrCancelled(MyLanguage.Cancel);
                }

                // Item2 holds one byte array per packet and Item1 the matching verify codes. Both
                // lists are indexed like dataExFwPacketAs.
                List<byte[]> eipDataExchangeBytesList = PacketFwPacketResult.ReturnValue.Item2;

                // Integer share of the 55 progress points per packet. With 4 packets each is 13,
                // giving 48, 61, 74 and 87, then 90. With no packets the value is 0, which avoids
                // a division by zero.
                int progressValue = dataExFwPacketAs.Count == 0 ? 0 : 55 / dataExFwPacketAs.Count;

                // The list index is also the CPU slot number. Slot n starts at address n * 4096 in
                // area 1537.
                for (int indx = 0; indx < eipDataExchangeBytesList.Count; indx++)
                {
                    //online down mode and verify code is same,do no anything.
                    if (isOnlineDownload)
                    {
                        // In online download, a slot whose stored code equals the new code is
                        // skipped, so it is not rewritten and no progress is reported for it.
                        if (verifyCodeRecord[indx] == PacketFwPacketResult.ReturnValue.Item1[indx])
                        {
                            continue;
                        }
                    }

                    //Cfg date is null 
                    if (!(verifyCodeRecord[indx] == 0 &&
                        PacketFwPacketResult.ReturnValue.Item1[indx] == 0))
                    {
                        // Reached unless both the stored code and the new code are 0. A new empty
                        // packet over a stored nonzero slot is therefore still written, and that
                        // overwrites the slot.
                        byte[] eipDataExchangeByteArray = PacketFwPacketResult.ReturnValue.Item2[indx];
                        var cCO_DataStartLocation = 0;
                        // Number of chunks, rounded up: 546 / 236 = 2.31, so 3.
                        var cCO_DataSplitCount = Math.Ceiling(eipDataExchangeByteArray.LongLength / (double)MAX_WRITE_RAW_DATA_LENGTH);
                        for (int cCO_DataSplitIndx = 0; cCO_DataSplitIndx < cCO_DataSplitCount; cCO_DataSplitIndx++)
                        {

                            //If is task cancel!
                            if (isTaskCanceled.Value)
                            {
                                return CommunicationFailedOrCancelled(MyLanguage.Cancel);
                            }


                            // cCO_DataStartLocation stays 0, so chunk k starts at byte k * 236.
                            var sendStartIndx = cCO_DataStartLocation + cCO_DataSplitIndx * MAX_WRITE_RAW_DATA_LENGTH;
                            var sendLength = MAX_WRITE_RAW_DATA_LENGTH;
                            // The last chunk takes the remainder, for example 546 - 2 * 236 = 74
                            // bytes. The double count compares equal because Math.Ceiling returns
                            // a whole number.
                            if (cCO_DataSplitIndx == (cCO_DataSplitCount - 1))
                            {
                                sendLength = eipDataExchangeByteArray.Length - (cCO_DataSplitIndx * MAX_WRITE_RAW_DATA_LENGTH);
                            }

                            // Converts bytes to words, rounding odd lengths up: 74 gives 37 and 37
                            // gives 19.
                            ushort wLen = (ushort)((sendLength + sendLength % 2) / 2);
                            // The address is the slot base plus the byte offset of the chunk. Slot
                            // 2's second chunk goes to 8192 + 236.
                            _communication.AhPacketFactory.Set4222FuncParams(slaveID, accessCode, 1537,
                                indx * 4096 + sendStartIndx, wLen);

                            var sdata = new byte[sendLength];
                            Array.Copy(eipDataExchangeByteArray, sendStartIndx, sdata, 0, sendLength);

                            // Each chunk is a separate request. An empty reply or a reply that
                            // fails to unpack aborts the whole download with the factory's last
                            // error.
                            funcCode = _communication.AhPacketFactory.Pack(sdata, sdata.Length);
                            retCode = _communication.SendAndReceive(funcCode);
                            if ((retCode.Length == 0) || !_communication.AhPacketFactory.Unpack(retCode))
                            {
                                return CommunicationFailedOrCancelled
                                    (_communication.AhPacketFactory.GetLastError());
                            }



                            // A fixed 100 ms pause follows every chunk, so a three-chunk slot adds
                            // at least 300 ms.
                            System.Threading.Thread.Sleep(100);
                        }
                        if (progressNotify != null)
                        {
                            progressNotify(35 + progressValue * (indx + 1));
                        }
                    }
                }

                if (progressNotify != null)
                {
                    progressNotify(90);
                }

                #endregion

                //download tag date
                #region Download Tag
                if (!DownloadTagToCpu(slaveID, accessCode, isTaskCanceled, tagRawData))
                {
                    // A failed tag download ends the method here, before the scanner reset below
                    // is sent.
                    return false;
                }

                #endregion

                #region Reset Scanner command

                // Area code 0003 with no payload is sent only after all table chunks and the tag
                // data have been written.
                _communication.AhPacketFactory.Set4222FuncParamsAreaCode0003(slaveID, accessCode);
                funcCode = _communication.AhPacketFactory.Pack(null);
                retCode = _communication.SendAndReceive(funcCode);
                if ((retCode.Length == 0) || !_communication.AhPacketFactory.Unpack(retCode))
                {
                    return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                }

                #endregion

                #region 5. Release Access Code
                ReleaseAccessCode(slaveID, accessCode);
                if (progressNotify != null)
                {
                    progressNotify(100);
                }
                #endregion



                return true;
            }
            catch (IOException ex)
            {
                // The result of CommunicationFailedOrCancelled is discarded, and false is returned
                // directly.
                this.CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    this._communication.Close();
                }
            }
        }

        /// <summary>
        /// Writes the tag raw data after the connection tables. Firmware below
        /// PLC_SUPPORT_TAG_FW_VERSION cannot take tags, so in that case the user decides whether to
        /// continue without them.
        /// </summary>
        public bool DownloadTagToCpu(short slaveID, ushort accessCode, ReferenceBool isTaskCanceled, TagRawData tagRawData)
        {
            LastErrorMessage = string.Empty;

            // The caller's setting is saved and forced to true while this method runs. The finally
            // block restores it and closes the connection only if the saved value was false.
            var isKeepCommunication = IsKeepCommunication;

            try
            {
                IsKeepCommunication = true;

                #region Get AS Series System data

                //取得 AS Series system data
                AsSystemData asSystemData;
                //when we get system data , we would open connection
                if (!this.GetSystemData((short)SCAN_TARGET_DEVICE_SLAVE_ID.CPU1, out asSystemData))
                {
                    return CommunicationFailedOrCancelled(LastErrorMessage);
                }
                else
                {
                    // Reopens the connection if it is not connected after GetSystemData succeeds,
                    // so the tag requests have a live link.
                    if (!_communication.IsConnected())
                    {
                        _communication.Open();
                    }
                }
                #endregion
                if (asSystemData.CPUModuleVer < PLC_SUPPORT_TAG_FW_VERSION)
                {
                    // If every tag is empty on old firmware, the method silently returns true,
                    // since there is nothing to lose.
                    if (!tagRawData.IsAllTagEmpty)
                    {
                        var plcVersion = "v" + DataConvert.GetDdfVersionFromLast2Bytes(asSystemData.CPUModuleVer);
                        var supportVerion = "v" + DataConvert.GetDdfVersionFromLast2Bytes(PLC_SUPPORT_TAG_FW_VERSION);
                        var errorMessage = string.Format(MyLanguage.NoSupportTag, plcVersion, supportVerion);
                        var dr = (MyRestrictMessageBox.ShowDialog(errorMessage,
                            SolsaVel.Language.Common.Confirm,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1));
                        // Yes continues and returns true without sending tags. No reports a cancel
                        // and returns false.
                        if (dr == DialogResult.No)
                        {
                            return CommunicationFailedOrCancelled(MyLanguage.Cancel);
                        }
                    }
                }
                else
                {
                    // The access code is wrapped in a ReferenceInt because DownloadTagRawData
                    // takes it in that form.
                    if (!DownloadTagRawData(
                        slaveID,
                        new ReferenceInt()
                        {
                            Value = accessCode
                        },
                        tagRawData,
                        isTaskCanceled))
                    {
                        return false;
                    }
                }
            }
            catch (IOException ex)
            {
                this.CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                IsKeepCommunication = isKeepCommunication;

                if (!IsKeepCommunication)
                {
                    this._communication.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Zeroes the out value before reporting the current LastErrorMessage as a failure, and
        /// returns that failure result.
        /// </summary>
        private bool FailAndClearProjectData(out ulong projectData1)
        {
            projectData1 = 0;

            return CommunicationFailedOrCancelled(LastErrorMessage);
        }

        public (int cFG_DATA_LENGTH, int tOTAL_LENGTH, ushort cONN_PARA_SIZE)
            GetCpuEipDataExchangeTableLength(bool useTag)
        {
            // The config block is 400 bytes in both layouts. Per slot, the read layout sums to an
            // 8-byte header, 400 config bytes, 88 bytes of fixed fields and RtuIndex, then a
            // layout-specific tail and a 2-byte check.
            int cFG_DATA_LENGTH = 400;
            int tOTAL_LENGTH;
            ushort cONN_PARA_SIZE;
            if (!useTag)
            {
                // Without tags the tail is 12 bytes: 8 + 400 + 88 + 12 + 2 = 510. The parameter
                // size excludes the 8-byte header, giving 502.
                tOTAL_LENGTH = 510;
                cONN_PARA_SIZE = 502;
            }
            else
            {
                // With tags the tail is 48 bytes: TagName (40), ConnectionMode, ElectronicKey,
                // TransportType, RtuOptimizeConnection and 4 reserved bytes. That gives 546 in
                // total and 538 without the header.
                tOTAL_LENGTH = 546;
                cONN_PARA_SIZE = 538;
            }


            return (cFG_DATA_LENGTH, tOTAL_LENGTH, cONN_PARA_SIZE);
        }

        public MyResult<(List<uint> verifyCodeRecord, List<byte[]> eipDataExchangeBytesList)>
            PacketFwPacketAndGetVerifyCode(
            List<DataExFwPacketAS> fwPacketList,
            bool useTag,
            int cFG_DATA_LENGTH,
            ushort cONN_PARA_SIZE,
            int tOTAL_LENGTH)
        {
            // Both lists grow in step, one entry per input packet, so index n in each refers to
            // the same slot.
            List<uint> verifyCodeRecord = new List<uint>();
            List<byte[]> eipDataExchangeBytesList = new List<byte[]>();
            foreach (DataExFwPacketAS packet in fwPacketList)
            {
                byte[] eipFwPacket = PacketFwPacket(packet, useTag, cFG_DATA_LENGTH, cONN_PARA_SIZE);
                // PacketFwPacket returns null when serialization throws, for example when
                // ConfigData is longer than cFG_DATA_LENGTH. The whole result then fails.
                if (eipFwPacket == null)
                {
                    return MyResult<(List<uint> verifyCodeList, List<byte[]> eipDataExchangeByteArray)>.
                        Failure("Failed to packet firmware packet.");

                }

                // CalVcode 算法
                #region
                if (packet.Vendor == 0 &&
                packet.DeviceType == 0 &&
                packet.ProductCode == 0 &&
                packet.MajorVersion == 0 &&
                (byte)packet.MinorVersion == 0)
                {
                    // A packet whose vendor, device type, product code, major version and low byte
                    // of minor version are all zero counts as empty. Its code is 0 and bytes 2 to
                    // 5 keep the serialized VerifyCode.
                    verifyCodeRecord.Add(0);
                }
                else
                {
                    // The code is computed over the array as serialized, so bytes 2 to 5 still
                    // hold packet.VerifyCode at this moment.
                    uint xorCheckSum = CalculateEipDataExchangeVerifyCode(eipFwPacket);
                    verifyCodeRecord.Add(xorCheckSum);
                    //將xorCheckSum轉為byte[]格式，放到eipData的第2~5byte
                    byte[] verifyCode_array = BitConverter.GetBytes(xorCheckSum);
                    // Stores the code most significant byte first, assuming BitConverter returns
                    // little-endian bytes. For example, 0x00012345 becomes bytes 00 01 23 45 at
                    // offsets 2 to 5.
                    for (int i = 0; i <= 3; i++)
                    {
                        // The verify code must be stamped before the LRC is computed, so that the
                        // LRC covers the final bytes 2 to 5.
                        eipFwPacket[2 + i] = verifyCode_array[3 - i];
                    }
                }

                #endregion

                //CalLRC 算法

                ushort containerLRC = CalculateLRC(eipFwPacket);
                //於byteArray陣列中，取出互補碼的低位8位元
                byte LRC_L = (byte)(containerLRC & 0xFF);
                //於byteArray陣列中，取出互補碼的高位8位元
                byte LRC_H = (byte)((containerLRC >> 8) & 0xFF);

                //將LRC_L,LRC_H轉為byte格式放到eipData的倒數第2與倒數第1個byte
                eipFwPacket[eipFwPacket.Length - 2] = LRC_H;
                // The LRC overwrites the last two bytes, which held ConnectionTablelCheck during
                // the LRC sum. It is stored high byte first.
                eipFwPacket[eipFwPacket.Length - 1] = LRC_L;

                //re-new eipDataExchangeB 

                byte[] eipDataExchangeByteArray = new byte[tOTAL_LENGTH];
                // Copies into a fresh array of exactly tOTAL_LENGTH bytes, so every slot image has
                // the table's length. Any shortfall is left zero.
                Array.Copy(eipFwPacket, 0, eipDataExchangeByteArray, 0, eipFwPacket.Length);

                eipDataExchangeBytesList.Add(eipDataExchangeByteArray);
            }


            return MyResult<(List<uint> verifyCodeList, List<byte[]> eipDataExchangeByteArray)>
                   .
                OK((verifyCodeRecord, eipDataExchangeBytesList));
        }

        /// <summary>
        /// Reads 4 words from area 1536, address 0. Reply data starts at byte 9, so the first word
        /// (bytes 9 and 10) is the table version and the third word (bytes 13 and 14) is the
        /// connection limit.
        /// </summary>
        protected bool GetCpuEipDataExchangeTableVersion(short slaveID, ushort upDownloadBlockCount, out short connTblVer, out short maxConn)
        {
            connTblVer = 0;
            maxConn = 0;

            // On a failed request both out values stay 0. A version of 0 is also what selects the
            // layout without tags.
            _communication.AhPacketFactory.Set4221FuncParams(slaveID, 1536, 0, 4);
            var funcCode = _communication.AhPacketFactory.Pack(null);
            var retCode = _communication.SendAndReceive(funcCode);
            if ((retCode.Length == 0) || !_communication.AhPacketFactory.Unpack(retCode))
            {
                return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
            }

            // Swaps each big-endian word in place before BitConverter reads it, assuming a
            // little-endian host.
            Array.Reverse(retCode, 13, 2);
            maxConn = BitConverter.ToInt16(retCode, 13);
            Array.Reverse(retCode, 9, 2);
            connTblVer = BitConverter.ToInt16(retCode, 9);
            // For example, a limit of 16 with 20 packets fails, while 16 packets with a limit of
            // 16 pass.
            if (maxConn < upDownloadBlockCount)
            {
                return CommunicationFailedOrCancelled("IOConn: EXCEED_MAX");
            }

            return true;
        }


        /// <summary>
        /// Fetches system data only to learn the CPU firmware version. It uses the same
        /// IsKeepCommunication save-and-restore pattern as DownloadTagToCpu.
        /// </summary>
        protected bool CheckScannerAddressTypeIllegal(List<DataExFwPacketAS> dataExFwPacketAs)
        {
            LastErrorMessage = string.Empty;

            var isKeepCommunication = IsKeepCommunication;

            try
            {
                IsKeepCommunication = true;
                #region Get AS Series System data

                //取得 AS Series system data
                AsSystemData asSystemData;
                if (!this.GetSystemData((short)SCAN_TARGET_DEVICE_SLAVE_ID.CPU1, out asSystemData))
                {
                    return CommunicationFailedOrCancelled(LastErrorMessage);
                }
                //when we get system data , we would open connection
                else
                {
                    if (!_communication.IsConnected())
                    {
                        _communication.Open();
                    }
                }

                #endregion


                //Check CPU support Address Type "M";

                bool needChackSupportMype = dataExFwPacketAs.Any(x =>
                                    (x.T2oMasterDevice == 2) ||
                                    (x.O2tMasterDevice == 2));
                // When no packet uses master device type 2 on either direction, no version check
                // is needed and the method returns true below.
                if (needChackSupportMype)
                {
                    // For example, firmware 0x1080 with an M-register packet fails, while 0x1100
                    // or later passes.
                    if (asSystemData.CPUModuleVer < PLC_SUPPORT_M_REGISTER_VERSION)
                    {
                        var plcVersion = $"v{DataConvert.GetDdfVersionFromLast2Bytes(asSystemData.CPUModuleVer)}";
                        var supportVerion = $"v{DataConvert.GetDdfVersionFromLast2Bytes(PLC_SUPPORT_M_REGISTER_VERSION)}";
                        var errorMessage = String.Format(MyLanguage.NoSupportMRegister, plcVersion, supportVerion);
                        return (CommunicationFailedOrCancelled(errorMessage));
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            catch (IOException ex)
            {
                this.CommunicationFailedOrCancelled(ex.Message);
                return false;
            }
            finally
            {
                IsKeepCommunication = isKeepCommunication;

                if (!IsKeepCommunication)
                {
                    this._communication.Close();
                }
            }

            return true;
        }

        protected bool GetCpuEipDataExchangeTableVerifyCodes(short slaveID, short maxConn, out uint[] verifyCodeRecord)
        {
            // Requests maxConn * 2 words, one 32-bit code per slot. With 16 slots that is 32
            // words, or 64 bytes from reply byte 9.
            _communication.AhPacketFactory.Set4221FuncParams(slaveID, 1552, 0, (short)(maxConn * 2));
            var funcCode = _communication.AhPacketFactory.Pack(null);
            var retCode = _communication.SendAndReceive(funcCode);
            if ((retCode.Length == 0) || !_communication.AhPacketFactory.Unpack(retCode))
            {
                // The out array is empty rather than null on failure.
                verifyCodeRecord = new uint[0];

                return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
            }

            verifyCodeRecord = new uint[maxConn];
            for (short indx = 0; indx < maxConn; indx++)
            {
                // Reverses each 4-byte group in place, so the BlockCopy below yields native uint
                // values from the big-endian reply.
                Array.Reverse(retCode, 9 + (4 * indx), 4);
            }
            // Copies 4 * maxConn bytes starting at reply byte 9 into the uint array, so index n is
            // slot n's code.
            System.Buffer.BlockCopy(retCode, 9, verifyCodeRecord, 0, 4 * maxConn);
            return true;
        }

        /// <summary>
        /// 讀出CPU configuration table 內容
        /// </summary>
        /// <param name="slaveID"></param>
        /// <param name="verifyCodeRecord"></param>
        /// <param name="tOTAL_LENGTH"></param>
        /// <returns></returns>
        protected bool ReadCpuEipDataExchangeTable(
            short slaveID,
            uint[] verifyCodeRecord,
            int tOTAL_LENGTH,
            int cFG_DATA_LENGTH,
            bool useTag,
            bool includeAsRtu,
            ref IList<DataExFwPacketAS> uploadItem)
        {
            // All non-empty slots are read into one buffer first and parsed afterwards. Parsing
            // must visit the slots in the same order with the same nonzero filter to stay aligned.
            List<byte> buffer = new List<byte>();
            // Slots with verify code 0 are neither read nor returned.
            for (int i = 0; i < verifyCodeRecord.Length; i++)
            {
                if (verifyCodeRecord[i] != 0)
                {
                    int startIndex = 0;
                    int readLength = 0;
                    // Reads tOTAL_LENGTH bytes per slot in pieces of at most 200 bytes. For 546
                    // that is 200, 200 and 146 bytes, at offsets 0, 200 and 400 from the slot base
                    // 4096 * i.
                    int remainning = tOTAL_LENGTH;
                    while (remainning > 0)
                    {
                        if (remainning > 200)
                        {
                            readLength = 200;
                        }
                        else
                        {
                            readLength = remainning;
                        }
                        // The word count is readLength / 2, which is exact for the even table
                        // lengths used here.
                        _communication.AhPacketFactory.Set4221FuncParams(slaveID, 1537, 4096 * i + startIndex, (short)(readLength / 2));
                        var funcCode = _communication.AhPacketFactory.Pack(null);
                        var retCode = _communication.SendAndReceive(funcCode);
                        if ((retCode.Length == 0) || !_communication.AhPacketFactory.Unpack(retCode))
                        {
                            return CommunicationFailedOrCancelled(_communication.AhPacketFactory.GetLastError());
                        }

                        // Appends as many bytes as the reply reports: the word count in bytes 7
                        // and 8, big-endian, times 2.
                        int bufferLength = (retCode[7] * 256 + retCode[8]) * 2;
                        for (int j = 0; j < bufferLength; j++)
                        {
                            buffer.Add(retCode[9 + j]);
                        }

                        startIndex += readLength;
                        remainning = remainning - readLength;
                    }
                }
            }

            byte[] readBytes = buffer.ToArray();

            using (MemoryStream stream = new MemoryStream(readBytes))
            using (BinaryReader reader = new BinaryReader(stream))
            {
                // Each record consumes exactly one table length from the stream: 510 bytes without
                // tags or 546 with tags, given the matching cFG_DATA_LENGTH and useTag.
                for (int i = 0; i < verifyCodeRecord.Length; i++)
                {
                    if (verifyCodeRecord[i] != 0)
                    {
                        DataExFwPacketAS dataExFwPacketAs = new DataExFwPacketAS();
                        // One-byte fields are read as-is. Every wider field is stored big-endian
                        // and reversed after reading.
                        dataExFwPacketAs.TableStatus = reader.ReadByte();

                        dataExFwPacketAs.ConnectionTableIndex = reader.ReadByte();
                        dataExFwPacketAs.VerifyCode = reader.ReadUInt32().ReverseBytes();

                        dataExFwPacketAs.ConnectionTableLength = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.ConfigData = new byte[cFG_DATA_LENGTH];
                        reader.Read(dataExFwPacketAs.ConfigData, 0, cFG_DATA_LENGTH);

                        dataExFwPacketAs.Enable = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.HostIp = reader.ReadUInt32().ReverseBytes();
                        dataExFwPacketAs.O2tInst = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.O2tSize = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.O2tRpiUsec = reader.ReadUInt32().ReverseBytes();
                        dataExFwPacketAs.O2tRunIdle32Used = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.O2tPriority = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.O2tOwner = reader.ReadUInt16().ReverseBytes();

                        dataExFwPacketAs.T2oInst = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.T2oSize = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.T2oRpiUsec = reader.ReadUInt32().ReverseBytes();
                        dataExFwPacketAs.T2oRunIdle32Used = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.T2oCnxnType = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.T2oPriority = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.T2oOwner = reader.ReadUInt16().ReverseBytes();

                        dataExFwPacketAs.Vendor = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.DeviceType = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.ProductCode = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.MajorVersion = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.MinorVersion = reader.ReadUInt16().ReverseBytes();

                        dataExFwPacketAs.ConfigInst = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.ConfigSize = reader.ReadUInt16().ReverseBytes();

                        dataExFwPacketAs.PortUsed = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.PortPort = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.PortAddress = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.RpiTimeout = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.TriggerMode = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.FaultState = reader.ReadUInt16().ReverseBytes();

                        dataExFwPacketAs.O2tMasterDevice = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.O2tMasterInstOther = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.T2oMasterDevice = reader.ReadUInt16().ReverseBytes();
                        dataExFwPacketAs.T2oMasterInstOther = reader.ReadUInt16().ReverseBytes();

                        var labelNameByteArray = new byte[16];
                        reader.Read(labelNameByteArray, 0, 16);
                        // The 16-byte label is decoded with Encoding.Default, trimmed and stripped
                        // of non-printable characters, so zero padding does not appear in the
                        // name.
                        dataExFwPacketAs.LabelName = Encoding.Default.GetString(labelNameByteArray, 0, labelNameByteArray.Length).Trim().RemoveNonPrintableCharacter();


                        dataExFwPacketAs.RtuIndex = reader.ReadUInt16().ReverseBytes();



                        // useTag must match the layout used on download. Otherwise every later
                        // field, and every following record, is read from the wrong offset.
                        if (!useTag)
                        {
                            dataExFwPacketAs.TransportType = reader.ReadByte();
                            dataExFwPacketAs.RtuOptimizeConnection = reader.ReadByte();
                            dataExFwPacketAs.Reserved = new byte[10];
                            reader.Read(dataExFwPacketAs.Reserved, 0, 10);
                        }
                        else
                        {
                            dataExFwPacketAs.ConnectionMode = reader.ReadByte();
                            dataExFwPacketAs.ElectronicKey = reader.ReadByte();
                            dataExFwPacketAs.TagName = new byte[40];
                            reader.Read(dataExFwPacketAs.TagName, 0, 40);
                            dataExFwPacketAs.TransportType = reader.ReadByte();
                            dataExFwPacketAs.RtuOptimizeConnection = reader.ReadByte();
                            dataExFwPacketAs.Reserved = new byte[4];
                            reader.Read(dataExFwPacketAs.Reserved, 0, 4);
                        }

                        // For downloaded tables these last two bytes hold the LRC written by
                        // PacketFwPacketAndGetVerifyCode.
                        dataExFwPacketAs.ConnectionTablelCheck = reader.ReadUInt16().ReverseBytes();



                        // Only records with RtuIndex 0xFFFF are returned, unless includeAsRtu is
                        // true. Records are appended to uploadItem without clearing it.
                        if (dataExFwPacketAs.RtuIndex == 0xffff | includeAsRtu)
                        {
                            uploadItem.Add(dataExFwPacketAs);
                        }

                    }
                }
            }
            return true;
        }

        #region EIP packet and CRC calculate
        /// <summary>
        /// Serializes one packet in the field order that ReadCpuEipDataExchangeTable reads, with
        /// every multi-byte field byte-reversed to big-endian. Any exception yields null.
        /// </summary>
        private byte[] PacketFwPacket(DataExFwPacketAS packet, bool useTag, int cFG_DATA_LENGTH, ushort cONN_PARA_SIZE)
        {
            byte[] buffer = null;

            try
            {
                MemoryStream stream = new MemoryStream();
                BinaryWriter writer = new BinaryWriter(stream);

                #region construct paramters

                writer.Write(packet.TableStatus);
                writer.Write(packet.ConnectionTableIndex);
                writer.Write(packet.VerifyCode.ReverseBytes());

                // Mutates the packet. A null length stays 0, while any set value is replaced by
                // the parameter size in words: 502 / 2 = 251 without tags, 538 / 2 = 269 with
                // tags.
                if (!packet.ConnectionTableLength.HasValue)
                {
                    packet.ConnectionTableLength = 0;
                }
                else
                {
                    packet.ConnectionTableLength = (ushort)(cONN_PARA_SIZE / 2);
                }

                writer.Write(packet.ConnectionTableLength.Value.ReverseBytes());


                // ConfigData is copied into a fixed 400-byte block and zero-padded. Longer data
                // makes Array.Copy throw, and the method then returns null.
                byte[] configData = new byte[cFG_DATA_LENGTH];
                if (packet.ConfigData != null)
                {
                    Array.Copy(packet.ConfigData, 0, configData, 0, packet.ConfigData.Length);
                }
                writer.Write(configData);

                writer.Write(packet.Enable.ReverseBytes());
                writer.Write(packet.HostIp.ReverseBytes());

                writer.Write(packet.O2tInst.ReverseBytes());
                writer.Write(packet.O2tSize.ReverseBytes());
                writer.Write(packet.O2tRpiUsec.ReverseBytes());
                writer.Write(packet.O2tRunIdle32Used.ReverseBytes());
                writer.Write(packet.O2tPriority.ReverseBytes());
                writer.Write(packet.O2tOwner.ReverseBytes());

                writer.Write(packet.T2oInst.ReverseBytes());
                writer.Write(packet.T2oSize.ReverseBytes());
                writer.Write(packet.T2oRpiUsec.ReverseBytes());
                writer.Write(packet.T2oRunIdle32Used.ReverseBytes());
                writer.Write(packet.T2oCnxnType.ReverseBytes());
                writer.Write(packet.T2oPriority.ReverseBytes());
                writer.Write(packet.T2oOwner.ReverseBytes());

                writer.Write(packet.Vendor.ReverseBytes());
                writer.Write(packet.DeviceType.ReverseBytes());
                writer.Write(packet.ProductCode.ReverseBytes());
                writer.Write(packet.MajorVersion.ReverseBytes());
                writer.Write(packet.MinorVersion.ReverseBytes());

                writer.Write(packet.ConfigInst.ReverseBytes());
                writer.Write(packet.ConfigSize.ReverseBytes());

                writer.Write(packet.PortUsed.ReverseBytes());
                writer.Write(packet.PortPort.ReverseBytes());
                writer.Write(packet.PortAddress.ReverseBytes());
                writer.Write(packet.RpiTimeout.ReverseBytes());
                writer.Write(packet.TriggerMode.ReverseBytes());
                writer.Write(packet.FaultState.ReverseBytes());

                writer.Write(packet.O2tMasterDevice.ReverseBytes());
                writer.Write(packet.O2tMasterInstOther.ReverseBytes());
                writer.Write(packet.T2oMasterDevice.ReverseBytes());
                writer.Write(packet.T2oMasterInstOther.ReverseBytes());

                // The label is encoded with Encoding.Default and cut or zero-padded to exactly 16
                // bytes. A blank or whitespace-only label writes 16 zeros.
                byte[] labelName = new byte[16];
                if (!string.IsNullOrWhiteSpace(packet.LabelName))
                {
                    byte[] labelNames = Encoding.Default.GetBytes(packet.LabelName);
                    if (labelNames.Length > labelName.Length)
                    {
                        Array.Copy(labelNames, 0, labelName, 0, labelName.Length);
                    }
                    else
                    {
                        Array.Copy(labelNames, 0, labelName, 0, labelNames.Length);
                    }
                }

                writer.Write(labelName);

                writer.Write(packet.RtuIndex.ReverseBytes());

                // The tag layout inserts ConnectionMode, ElectronicKey and a 40-byte zero-padded
                // TagName before TransportType, and keeps only 4 reserved bytes.
                if (useTag)
                {
                    writer.Write(packet.ConnectionMode);
                    writer.Write(packet.ElectronicKey);
                    byte[] tagName = new byte[40];
                    if (packet.TagName != null)
                    {
                        Array.Copy(packet.TagName, 0, tagName, 0, packet.TagName.Length);
                    }
                    writer.Write(tagName);

                    writer.Write(packet.TransportType);
                    writer.Write(packet.RtuOptimizeConnection);
                    // Replaces packet.Reserved with zeros, so the caller's packet object is
                    // changed and the reserved bytes are always written as 0.
                    packet.Reserved = new byte[4];
                    writer.Write(packet.Reserved, 0, 4);
                }
                else
                {
                    // In the layout without tags, TransportType and RtuOptimizeConnection are
                    // written at this point, followed by the 10 reserved bytes.
                    writer.Write(packet.TransportType);
                    writer.Write(packet.RtuOptimizeConnection);
                    packet.Reserved = new byte[10];
                    writer.Write(packet.Reserved, 0, 10);
                }

                // These two bytes are overwritten by the LRC in PacketFwPacketAndGetVerifyCode.
                // They still count in the LRC sum computed before that overwrite.
                writer.Write(packet.ConnectionTablelCheck);

                #endregion

                // ToArray returns all bytes written. Their count matches tOTAL_LENGTH when the
                // field sizes follow the read layout.
                buffer = stream.ToArray();
                return buffer;
            }
            catch (Exception ex)
            {
                // Only reached after an exception, when buffer is still null.
                return buffer;
            }
        }

        /// <summary>
        /// 計算校驗碼: Verify Code是將所有byteArray中的byte，由byteArray[2]開始~ byteArray [內容長度-2]，的2個byte變成一組，換算為2進位後相加。
        /// </summary>
        /// <param name="byteArray">byte陣列(將 EIP Data 轉換為byte陣列)</param>
        /// <returns>驗證碼</returns>
        private UInt32 CalculateEipDataExchangeVerifyCode(byte[] byteArray)
        {
            // A 32-bit sum cannot overflow here: at most 272 words of 65535 each.
            UInt32 checkSum = 0;
            // Holds byteArray.Length ushorts, twice the number needed. BlockCopy fills the first
            // half with consecutive byte pairs.
            ushort[] dataArray = new ushort[byteArray.Length];
            System.Buffer.BlockCopy(byteArray, 0, dataArray, 0, byteArray.Length);
            //計算驗證碼
            for (int chkSum_i = 0; chkSum_i < ((byteArray.Length - 2) / 2); chkSum_i++)
            {
                // Sums big-endian words from byte 0 up to but excluding the last two bytes. A
                // 510-byte table sums 254 words covering bytes 0 to 507.
                checkSum = checkSum + dataArray[chkSum_i].ReverseBytes();
            }
            return checkSum;
        }

        /// <summary>
        /// 計算LRC: byte陣列所有byte，於byteArray[0]開始，2個byte結合在一起，轉換為2進位後相加，取得2byte的互補碼
        /// </summary>
        /// <param name="byteArray">byte陣列(將 EIP Data 轉換為byte陣列)</param>
        /// <returns>互補碼</returns>
        private ushort CalculateLRC(byte[] byteArray)
        {
            // Summing wraps modulo 65536 because of the ushort cast on every addition.
            ushort containerLRC = 0;
            ushort[] dataArray = new ushort[byteArray.Length];
            System.Buffer.BlockCopy(byteArray, 0, dataArray, 0, byteArray.Length);
            // Sums every word, including the last two bytes. An odd trailing byte would be
            // ignored, but the table lengths here are even.
            for (int container = 0; container < byteArray.Length / 2; container++)
            {
                containerLRC = (ushort)(containerLRC + dataArray[container].ReverseBytes());
            }

            // Two's complement of the sum, so the word sum plus the LRC is 0 modulo 65536. For
            // example, a sum of 0x1234 gives 0xEDCC.
            containerLRC = (ushort)(~containerLRC + 1);

            return containerLRC;
        }
        #endregion
    }
}
