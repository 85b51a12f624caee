/*
 * Queries and configures an AH-series controller by building request packets with
 * Communication.AhPacketFactory, sending them through Communication and reading results from the
 * factory's response block. Most methods follow the same pattern: open the link if needed, set
 * function parameters, pack, send, unpack, then close in a finally block unless
 * IsKeepCommunication is set. Every failure path funnels through CommunicationFailedOrCancelled,
 * which records LastErrorMessage, closes the link and clears IsKeepCommunication. Higher-level
 * operations chain the lower ones: device checking calls machine-code, system-data and label
 * reads, flash polling repeats ProgramWriteType0002, and GetDataExchange reads Modbus and DNP3
 * data-exchange tables in batches.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.Communication.Protocol.DNP3;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG;
using SolsaVel.ProjectFile.V0008;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using MapAhSeries = SolsaVel.Define.Protocol.Communication.MapAhSeries;
using MapSimulators = SolsaVel.Define.Protocol.HWCONFIG.MappingTable.Simulators;

namespace SolsaVel.Communication.AhSeries
{
    public partial class AhSeries
    {   
        /// <summary>
        /// Runs the pre-transfer checks in a fixed order: machine code, then system data, then the
        /// DDF/firmware version prompt, then the label name prompt. Each step returns false at its
        /// first failure, so later steps run only when earlier ones pass. ahSeriesInfo is filled as
        /// the steps succeed, so after a failure it may already hold the system data but not the
        /// label name. A "No" on either confirmation dialog is reported as a cancel through
        /// CommunicationFailedOrCancelled.
        /// </summary>
        public bool CheckDeviceAndGetData(short slaveID, AhStructureGetDeviceDataAndCheck ahStructure, ref AhSeriesInfo ahSeriesInfo, bool compareControllerFwAndDdfVersion)
        {
            try
            {
                // Each called helper also opens the link when needed and closes it in its own
                // finally block when IsKeepCommunication is false, so without that flag the link
                // is reopened for each helper call.
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // 機種檢查
                if (!CheckMachineCode(slaveID, ahStructure))
                {
                    return false;
                }

                // Get System Data (0x4229)
                if (!GetSystemData(slaveID, out AhSystemData ahSystemData))
                {
                    return false;
                }
                // The CPU module number and version stored here are needed below, both for the
                // version comparison and for choosing the label encoding.
                ahSeriesInfo.AhSystemData = ahSystemData;

                // CPU韌體與DDF不相容驗證
                bool isCpuFirmwareNotCompatibleWithDDF = (ushort)DataConvert.GetDdfVersionFromString(ahStructure.CurrentDdfVersion) > ahSeriesInfo.AhSystemData.CPUModuleVer;
                // The workspace DDF version string is converted to a number and compared with the
                // CPU module version from the controller; a DDF newer than the firmware triggers
                // the prompt, and only when the caller asked for the comparison.
                if (compareControllerFwAndDdfVersion && isCpuFirmwareNotCompatibleWithDDF)
                {
                    // Turns the numeric CPU module version back into display text for the
                    // confirmation message.
                    string controllerFirmwareVersion = DataConvert.GetDdfVersionFromLast2Bytes(ahSeriesInfo.AhSystemData.CPUModuleVer);
                    string message = string.Format(Language.CpuFirmwareOldConfirm, controllerFirmwareVersion);
                    if (MyRestrictMessageBox.ShowDialog(message, SolsaVel.Language.Common.Confirm, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.Cancel);
                    }
                }

                // Captured before the label read so the controller's label can be compared with
                // the one configured in the workspace.
                string labelNameFromWorkspace = ahStructure.ConfiguredCpuLabelName;

                // Get Label name (0x4221)
                if (!GetLabelName(slaveID, ahSystemData.CPUModuleNo, ahStructure.AhStructureGetLabelName, out string labelName))
                {
                    return false;
                }
                // Trimmed so that padding spaces in the controller's label do not make it differ
                // from the workspace name.
                ahSeriesInfo.LabelName = labelName.Trim();

                // An empty controller label never prompts; a non-empty one that differs from the
                // workspace label asks the user, and "No" cancels the whole check.
                if (!string.IsNullOrEmpty(ahSeriesInfo.LabelName) && ahSeriesInfo.LabelName != labelNameFromWorkspace && MyRestrictMessageBox.ShowDialog(Language.LabelNameDifferentConfirm, SolsaVel.Language.Common.Confirm, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.No)
                {
                    return CommunicationFailedOrCancelled(Language.Cancel);
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                // A failure has already closed the link and cleared IsKeepCommunication, so this
                // only matters on success or when the flag was never set.
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the controller's machine code and compares it with the workspace CPU code. A
        /// simulator code is matched against the simulator that corresponds to the workspace CPU,
        /// while a real controller must match the code exactly. On mismatch the error message names
        /// both the expected and the actual device.
        /// </summary>
        public bool CheckMachineCode(short slaveID, AhStructureGetDeviceDataAndCheck ahStructure)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                if (!GetMachineCode(slaveID, out ushort code))
                {
                    return false;
                }

                // The workspace code is stored as hex text, for example "1A2B" parses to 0x1A2B;
                // text that is not valid hex throws and is reported by the catch below.
                ushort codeFromWorkspace = ushort.Parse(ahStructure.CpuCode, System.Globalization.NumberStyles.HexNumber);
                // Simulator codes are not equal to the CPU code they emulate, so a mapping from
                // the workspace code to its simulator decides whether the right simulator is
                // connected.
                if (MapSimulators.IsSimulator(code))
                {
                    // Simulator
                    Simulator expected = MapSimulators.GetCorrespondingSimulator(codeFromWorkspace);
                    Simulator actual = (Simulator)code;
                    if (expected != actual)
                    {
                        string message = string.Format(Language.SimulatorError, expected.GetDisplayName(), actual.GetDisplayName());
                        return CommunicationFailedOrCancelled(message);
                    }
                }
                else if (code != codeFromWorkspace)
                {
                    string productInfoFromWorkspace = ahStructure.ProductInfoName;
                    // The product name is read only to build the error message; its success flag
                    // is ignored, so the message may show an empty name.
                    GetProductName(slaveID, out string productInfoFromPlc);
                    string message = string.Format(Language.CpuIncorrect, productInfoFromWorkspace, productInfoFromPlc);
                    return CommunicationFailedOrCancelled(message);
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
        /// Requests the controller's system data and decodes it into an AhSystemData. The out value
        /// is a fresh instance even when the method fails, so callers must check the return value
        /// before using its fields.
        /// </summary>
        public bool GetSystemData(int slaveID, out AhSystemData ahSystemData)
        {
            ahSystemData = new AhSystemData();

            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // The request carries no payload, so Pack is given no data and a zero length.
                Communication.AhPacketFactory.Set4229FuncParams(slaveID);
                byte[] sendPacket = Communication.AhPacketFactory.Pack(null, 0);
                byte[] receivePacket = Communication.SendAndReceive(sendPacket);

                // An empty reply means nothing arrived; otherwise Unpack validates the frame and,
                // on success, exposes the decoded ResponseBlock.
                if (receivePacket.Length == 0 || !Communication.AhPacketFactory.Unpack(receivePacket))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // A frame can be valid yet carry data too short or malformed for AhSystemData,
                // which reports its own error text.
                if (!ahSystemData.Unpack(Communication.AhPacketFactory.ResponseBlock.Data))
                {
                    return CommunicationFailedOrCancelled(ahSystemData.GetLastError());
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
        /// Reads the CPU label from parameter area 256 as raw bytes and decodes it to text. The CPU
        /// code selects the character encoding, and the text is cut at the first NUL character.
        /// </summary>
        public bool GetLabelName(short slaveID, ushort cpuCode, IParamLabelName ahStructure, out string labelName)
        {
            labelName = string.Empty;
            try
            {
                int beginAddr = 0;
                // The number of words to read comes from the description-file parameter, so the
                // label length is fixed by the workspace, not by the controller.
                int wordCount = (int)ahStructure.ValueParamSize;
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // Reading starts at address 0 of the area and covers the whole parameter size in
                // one request.
                Communication.AhPacketFactory.Set4221FuncParams(slaveID, 256, beginAddr, wordCount);

                byte[] sendPacket = Communication.AhPacketFactory.Pack(null, 0);
                byte[] receivePacket = Communication.SendAndReceive(sendPacket);

                if (receivePacket.Length == 0 || !Communication.AhPacketFactory.Unpack(receivePacket))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }

                // Response data shorter than two bytes gives a negative array size, which throws
                // and is reported as a failure by the catch.
                byte[] label = new byte[Communication.AhPacketFactory.ResponseBlock.Data.Length - 2];  // 先把label的兩個type bytes去掉
                Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 2, label, 0, label.Length);

                // AH5x0 CPUs store the label in the platform default encoding; other CPUs store it
                // as UTF-16 little-endian, as Encoding.Unicode decodes it.
                string encodedLabelName = MapAhSeries.IsAh5x0(cpuCode) ? Encoding.Default.GetString(label) : Encoding.Unicode.GetString(label);
                // The label field is fixed-size and padded, so only the text before the first NUL
                // is kept; with no NUL the whole decoded string is the label.
                int iTerminator = encodedLabelName.IndexOf('\0');

                if (iTerminator >= 0)
                {
                    labelName = encodedLabelName.Substring(0, iTerminator);
                }
                else
                {
                    labelName = encodedLabelName;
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
        /// Polls the write-to-flash request until the controller reports a non-zero restore
        /// quantity, calling onProgress and sleeping between polls. The timeout is measured from
        /// the first poll and checked only after a zero reply, so at least one request is always
        /// sent. For example, with sleepPeriodMs 500 and maxWaitMs 3000, zero replies keep it
        /// waiting until a poll finds more than 3000 ms elapsed, roughly the seventh poll, and it
        /// then fails.
        /// </summary>
        public bool QueryWriteToFlashProgress(short slaveID, ushort accessCode, int sleepPeriodMs, int maxWaitMs, Action onProgress)
        {
            DateTime requestTime = DateTime.UtcNow;
            while (true)  // Wait until progresses to 100%
            {
                // When the request itself fails, LastErrorMessage keeps whatever the failed
                // request recorded.
                if (!ProgramWriteType0002(slaveID, accessCode, out uint restoreQuantity))
                {
                    LastErrorMessage = LastErrorMessage;
                    return false;
                }

                // Zero means the controller has not finished writing to flash yet, so the loop
                // keeps waiting.
                if (restoreQuantity == 0)
                {
                    if ((DateTime.UtcNow - requestTime).TotalMilliseconds > maxWaitMs)
                    {
                        LastErrorMessage = "PLC could not write configurations to flash";
                        return false;
                    }
                    // Runs on the polling thread before each sleep, letting a caller update
                    // progress display while the thread blocks.
                    onProgress?.Invoke();
                    Thread.Sleep(sleepPeriodMs);
                }
                else
                {
                    // Any non-zero restore quantity ends the wait successfully; its value is not
                    // used further here.
                    break;
                }
            }

            return true;
        }

        // 0x4212, Write to flash
        public bool ProgramWriteType0002(short slaveID, ushort accessCode, out uint restoreQuantity)
        {
            // Sends program write type 2 with no payload and returns the restore quantity from the
            // response, which QueryWriteToFlashProgress polls.
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                bool result = ProgramWrite(slaveID, accessCode, 2);
                // ProgramWrite has already unpacked the reply into the factory's response block,
                // which is read here; on failure the quantity is forced to 0.
                restoreQuantity = result ? Communication.AhPacketFactory.ResponseBlock.RestoreQuantity : 0;
                return result;
            }
            catch (Exception ex)
            {
                restoreQuantity = default;
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }
        }

        // 0x4212
        public bool ProgramWriteType0702(short slaveID, ushort accessCode, byte[] data, int dataLen, int beginByte, out ushort status)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // Sends program write type 0x0702 with dataLen bytes of data placed at beginByte,
                // so a large block can be written in several calls at increasing offsets.
                bool result = ProgramWrite(slaveID, accessCode, 0x0702, data, dataLen, beginByte);
                // Status is read from the factory's response block only on success; on failure it
                // is 0.
                status = result ? Communication.AhPacketFactory.ResponseBlock.Status : (ushort)0;
                return result;
            }
            catch (Exception ex)
            {
                status = default;
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }
        }

        // 0x4212
        public bool ProgramWriteType0703(short slaveID, ushort accessCode, byte[] data, out ushort status)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // Sends program write type 0x0703 with the data array, a data length of 0 and a
                // begin byte of 0.
                bool result = ProgramWrite(slaveID, accessCode, 0x0703, data, 0, 0);
                status = result ? Communication.AhPacketFactory.ResponseBlock.Status : (ushort)0;
                return result;
            }
            catch (Exception ex)
            {
                status = default;
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }
        }

        // 0x4212
        public bool ProgramWrite(short slaveID, ushort accessCode, ushort programType, byte[] data = null, int dataLen = 0, int beginByte = 0)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // Shared by the typed wrappers: the access code and program type go into the
                // request parameters, while the data and length go to Pack.
                Communication.AhPacketFactory.Set4212FuncParams(slaveID, accessCode, programType, beginByte);
                byte[] packet = Communication.AhPacketFactory.Pack(data, dataLen);
                // The bool comes from the class's own send helper, and the typed wrappers then
                // read the unpacked response block left by this exchange.
                return SendAndReceive(packet);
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
        }

        // 0x4221
        public bool ParameterRead(short slaveID, int areaCode, int beginAddr, int wordCount, out byte[] respData)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                // Generic parameter read: the area code, starting word address and word count
                // choose which region of controller memory comes back.
                Communication.AhPacketFactory.Set4221FuncParams(slaveID, areaCode, beginAddr, wordCount);
                byte[] packet = Communication.AhPacketFactory.Pack(null, 0);
                bool result = SendAndReceive(packet);
                if (result)
                {
                    // The response data array is handed out directly, without copying; on any
                    // failure respData is null.
                    respData = Communication.AhPacketFactory.ResponseBlock.Data;
                }
                else
                {
                    respData = null;
                }
                return result;
            }
            catch (Exception ex)
            {
                respData = null;
                return CommunicationFailedOrCancelled(ex.Message);
            }
            finally
            {
                if (!IsKeepCommunication)
                {
                    Communication.Close();
                }
            }
        }

        // 將全部的boardNo, slotNo設置為0，即為對所有modules設置operation status
        public bool SetOperationStatusOnAllModules(short slaveID, OperationStatus status)
        {
            return SetOperationStatus(slaveID, status, 0, 0, false);
        }

        // 0x4224
        public bool SetOperationStatus(short slaveID, OperationStatus status, ushort boardNo, ushort slotNo)
        {
            // Unlike most methods here, this one neither opens the link nor catches exceptions, so
            // callers must hold an open connection and handle errors.
            Communication.AhPacketFactory.Set4224FuncParams(slaveID, status, boardNo, slotNo);
            byte[] packet = Communication.AhPacketFactory.Pack(null, 0);
            return SendAndReceive(packet);
        }

        /// <summary>
        /// Requests an access code, which write requests such as 0x4212 and 0x42E1 take as a
        /// parameter. On success the code is read from the response block; on failure it stays 0.
        /// </summary>
        public bool GetAccessCode(short slaveID, out ushort accessCode)
        {
            accessCode = 0;
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }
                Communication.AhPacketFactory.Set4228FuncParamsActionType0000(slaveID);
                byte[] packet = Communication.AhPacketFactory.Pack(null, 0);
                byte[] receivePacket = Communication.SendAndReceive(packet);
                if (receivePacket.Length == 0 || !Communication.AhPacketFactory.Unpack(receivePacket))
                {
                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                }
                accessCode = Communication.AhPacketFactory.ResponseBlock.AccessCode;
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // Reached only on success, because every failure path returns through
            // CommunicationFailedOrCancelled, which has already closed the link.
            if (!IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        public bool ReleaseAccessCode(short slaveID, ushort code)
        {
            // Gives back an access code obtained from GetAccessCode; like SetOperationStatus it
            // does not open the link or catch exceptions itself.
            Communication.AhPacketFactory.Set4228FuncParamsActionType0001(slaveID, code);
            byte[] packet = Communication.AhPacketFactory.Pack(null, 0);
            return SendAndReceive(packet);
        }

        /// <summary>
        /// Central failure path: records the message, closes the link and clears
        /// IsKeepCommunication, so any failure ends a kept session. It always returns false so
        /// callers can return its result directly.
        /// </summary>
        public bool CommunicationFailedOrCancelled(string message)
        {
            LastErrorMessage = message;
            Communication.Close();
            IsKeepCommunication = false;

            return false;
        }

        /// <summary>
        /// Uploads every data-exchange table listed in the workspace. Modbus TCP and RTU tables are
        /// read in batches of items plus a trailing block, and DNP3 tables as a header, batched
        /// sessions and a CRC16 that must match before the table is accepted. Protocol types other
        /// than these three are skipped. Any failed exchange aborts the whole upload.
        /// </summary>
        public virtual bool GetDataExchange(short slaveID, AhStructureUpload ahStructure, ref AhSeriesInfo ahSeriesUploadInfo)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // One scratch buffer is reused for every response; a response longer than 1000
                // bytes makes the copy throw, which the catch reports as a failure.
                byte[] payLoadBuffer = new byte[1000];

                foreach (IDataExchange dataExchange in ahStructure.DataExchangeList)
                {
                    int beginAddress = 0;
                    // TCP items carry an extra 4-byte remote IP field, so both the item size and
                    // the trailing fields depend on this flag.
                    bool isModbusTcp = dataExchange.ProtocolType == ProtocolType.EIP_MODBUS_TCP;

                    int dataExchangeItemByteLength;
                    switch (dataExchange.ProtocolType)
                    {
                        case ProtocolType.EIP_MODBUS_TCP:
                        case ProtocolType.EIP_MODBUS_RTU:
                            // MaxConnections and the hex AreaCode text are converted here; values
                            // that do not fit a ushort, or AreaCode that is not hex, throw and
                            // fail the upload.
                            AhDataExchange ahDataExchange = new AhDataExchange
                            {
                                Id = (byte)dataExchange.Id,
                                Name = dataExchange.Name,
                                ProtocolType = dataExchange.ProtocolType,
                                Connections = Convert.ToUInt16(dataExchange.MaxConnections),
                                AreaCode = Convert.ToUInt16(dataExchange.AreaCode, 16)
                            };
                            // Item sizes are counted in words here, because they are multiplied
                            // into the word addresses and word counts of the read requests.
                            dataExchangeItemByteLength = (isModbusTcp) ? MODBUSTCP_DATA_EXCHANGE_ITEM_WORD_LENGTH : MODBUS_DATA_EXCHANGE_ITEM_WORD_LENGTH;

                            // 依ahDataExchange.Connections數量分批次讀取
                            int count = (ahDataExchange.Connections + MAX_READ_DATA_EXCHANGE_COUNT - 1) / MAX_READ_DATA_EXCHANGE_COUNT;
                            // The batch count rounds up. For example, with a batch size of 10 and
                            // 25 connections, count is (25 + 9) / 10 = 3: two full batches of 10
                            // items and a last batch of 5. With 0 connections no request is sent
                            // and the table is added with no items and no trailing fields.
                            for (int i = 0; i < count; i++)
                            {
                                // Each batch starts right after the previous full batch, for
                                // example batch 2 at word 2 * 10 * item length.
                                beginAddress = i * MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemByteLength;
                                int itemReadQuantity = MAX_READ_DATA_EXCHANGE_COUNT;
                                int dataWordLength = MAX_READ_DATA_EXCHANGE_COUNT * dataExchangeItemByteLength;

                                // 達到最後一批，其他參數依隨之變動
                                if (i == count - 1)
                                {
                                    // The last batch reads only the remaining items, 25 - 2 * 10 =
                                    // 5 in the example, plus the extra trailing words that hold
                                    // the op mode, the reserved or auto-scan byte and the
                                    // checksum.
                                    itemReadQuantity = ahDataExchange.Connections - (i * MAX_READ_DATA_EXCHANGE_COUNT);
                                    dataWordLength = (itemReadQuantity * dataExchangeItemByteLength) + DATA_EXCHANGE_LAST_DATA_WORD_LENGTH;
                                }
                                Communication.AhPacketFactory.Set4221FuncParams(slaveID, ahDataExchange.AreaCode, beginAddress, dataWordLength);
                                byte[] sendPacket = Communication.AhPacketFactory.Pack(null, 0);
                                byte[] receivePacket = Communication.SendAndReceive(sendPacket);

                                if (receivePacket.Length == 0 || !Communication.AhPacketFactory.Unpack(receivePacket))
                                {
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }

                                // The decode runs only when the request asked for words; the
                                // buffer is cleared first so that bytes beyond a short response
                                // read as zero rather than data left over from an earlier batch.
                                if (Communication.AhPacketFactory.RequestBlock.WordCount > 0)
                                {
                                    Array.Clear(payLoadBuffer, 0, payLoadBuffer.Length);
                                    Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 0, payLoadBuffer, 0, Communication.AhPacketFactory.ResponseBlock.Data.Length);
                                    using (MemoryStream stream = new MemoryStream(payLoadBuffer))
                                    {
                                        using (BinaryReader reader = new BinaryReader(stream))
                                        {
                                            // Item info, unpack the info from response, through multiple batches of requests.
                                            for (int itemIndex = 0; itemIndex < itemReadQuantity; itemIndex++)
                                            {
                                                // Each item takes 48 bytes for RTU and 52 for TCP,
                                                // read in this exact field order; changing the order
                                                // or a field width shifts every later field and
                                                // item.
                                                AhDataExchangeItem dataExchangeItem = new AhDataExchangeItem
                                                {
                                                    Enable = reader.ReadUInt16().ReverseBytes(),  // "Enable" need to reverse bytes
                                                    StationId = reader.ReadUInt16().ReverseBytes(),  // "StationId" need to reverse bytes
                                                };
                                                if (isModbusTcp)
                                                {
                                                    dataExchangeItem.RemoteIp = reader.ReadBytes(4);
                                                }
                                                dataExchangeItem.RemoteDeviceType = reader.ReadBytes(8);
                                                dataExchangeItem.RemoteDeviceFirmwareVersion = reader.ReadBytes(4);
                                                dataExchangeItem.Reserved1 = reader.ReadUInt16().ReverseBytes();  // "Reserved" need to reverse bytes
                                                dataExchangeItem.Reserved2 = reader.ReadByte();
                                                dataExchangeItem.AddressType = reader.ReadByte();
                                                dataExchangeItem.OutAddress = reader.ReadUInt32().ReverseBytes(); // 4 bytes address part need to reverse bytes
                                                dataExchangeItem.WriteAddress = reader.ReadUInt32().ReverseBytes(); // 4 bytes address part need to reverse bytes
                                                dataExchangeItem.InAddress = reader.ReadUInt32().ReverseBytes(); // 4 bytes address part need to reverse bytes
                                                dataExchangeItem.ReadAddress = reader.ReadUInt32().ReverseBytes(); // 4 bytes address part need to reverse bytes
                                                dataExchangeItem.WriteQuantity = reader.ReadUInt16().ReverseBytes();
                                                dataExchangeItem.ReadQuantity = reader.ReadUInt16().ReverseBytes();
                                                dataExchangeItem.WriteFunctionCode = reader.ReadUInt16().ReverseBytes();
                                                dataExchangeItem.ReadFunctionCode = reader.ReadUInt16().ReverseBytes();
                                                dataExchangeItem.RequestPacketInterval = reader.ReadUInt16().ReverseBytes();
                                                dataExchangeItem.Timeout = reader.ReadUInt16().ReverseBytes();
                                                ahDataExchange.DataExchangeItemList.Add(dataExchangeItem);
                                            }

                                            // 達到最後一批，需要讀取結尾資訊
                                            if (i == count - 1)
                                            {
                                                // The trailing fields follow directly after the last
                                                // item in the final batch's response, so they are
                                                // read only there.
                                                ahDataExchange.OpMode = reader.ReadByte();
                                                if (isModbusTcp)
                                                {
                                                    ahDataExchange.Reserved = reader.ReadByte();
                                                }
                                                else
                                                {
                                                    ahDataExchange.AutoScanEnable = reader.ReadByte();
                                                }
                                                ahDataExchange.Checksum = reader.ReadUInt16().ReverseBytes();
                                            }
                                        }
                                    }
                                }
                            }
                            // The Modbus table is added after all its batches succeed; a failure
                            // in any batch returns before this line.
                            ahSeriesUploadInfo.CpuSlotInfo.DataExchangeList.Add(ahDataExchange);
                            break;
                        case ProtocolType.DNP3:
                            // The DNP3 table layout is a header at word 0, session records after
                            // it, reserved words, then a CRC16. The session count comes from the
                            // header, while the CRC position uses MaxConnections, because the
                            // table reserves space for the maximum number of sessions.
                            Dnp3PackedDataExchange ahDnp3DataExchange = new Dnp3PackedDataExchange(Convert.ToUInt16(dataExchange.MaxConnections), Convert.ToUInt16(dataExchange.AreaCode, 16), (byte)dataExchange.Id, dataExchange.Name);

                            // 讀取Header部分
                            Communication.AhPacketFactory.Set4221FuncParams(slaveID, ahDnp3DataExchange.AreaCode, 0, DNP3_DATA_EXCHANGE_HEADER_LENGTH);
                            {
                                // The header read returns the used connection count and the op
                                // mode, which are needed before the session reads can be sized.
                                byte[] sendPacket = Communication.AhPacketFactory.Pack(null, 0);
                                byte[] receivePacket = Communication.SendAndReceive(sendPacket);
                                if (receivePacket.Length == 0 || !Communication.AhPacketFactory.Unpack(receivePacket))
                                {
                                    return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                }
                            }

                            if (Communication.AhPacketFactory.RequestBlock.WordCount > 0)
                            {
                                Array.Clear(payLoadBuffer, 0, payLoadBuffer.Length);
                                Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 0, payLoadBuffer, 0, Communication.AhPacketFactory.ResponseBlock.Data.Length);
                                int dnp3DataExchangeConnectionCount;
                                using (MemoryStream stream = new MemoryStream(payLoadBuffer))
                                {
                                    using (BinaryReader reader = new BinaryReader(stream))
                                    {
                                        dnp3DataExchangeConnectionCount = reader.ReadUInt16().ReverseBytes();
                                        ahDnp3DataExchange.OpMode = reader.ReadUInt16().ReverseBytes();
                                    }
                                }

                                // 讀取所有Dnp3DataExchangeSession部分
                                dataExchangeItemByteLength = DNP3_DATA_EXCHANGE_ITEM_WORD_LENGTH;
                                // Sessions are read in batches of at most
                                // MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT; the index advances by the
                                // full batch size, and the last batch is cut to the remaining
                                // count.
                                for (int itemIndex = 0; itemIndex < dnp3DataExchangeConnectionCount;)
                                {
                                    // Word address of the first session in this batch, just past
                                    // the header.
                                    int dataExchangeBeginAddress = itemIndex * dataExchangeItemByteLength + DNP3_DATA_EXCHANGE_HEADER_LENGTH;
                                    int itemQuantity = dnp3DataExchangeConnectionCount - itemIndex;
                                    if (itemQuantity > MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT)
                                    {
                                        itemQuantity = MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT;
                                    }
                                    int dataWordLength = itemQuantity * dataExchangeItemByteLength;
                                    Communication.AhPacketFactory.Set4221FuncParams(slaveID, ahDnp3DataExchange.AreaCode, dataExchangeBeginAddress, dataWordLength);
                                    byte[] sendPacket = Communication.AhPacketFactory.Pack(null, 0);
                                    byte[] receivePacket = Communication.SendAndReceive(sendPacket);
                                    if (receivePacket.Length == 0 || !Communication.AhPacketFactory.Unpack(receivePacket))
                                    {
                                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                    }

                                    if (Communication.AhPacketFactory.RequestBlock.WordCount > 0)
                                    {
                                        Array.Clear(payLoadBuffer, 0, payLoadBuffer.Length);
                                        Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 0, payLoadBuffer, 0, Communication.AhPacketFactory.ResponseBlock.Data.Length);
                                        using (MemoryStream stream = new MemoryStream(payLoadBuffer))
                                        {
                                            using (BinaryReader reader = new BinaryReader(stream))
                                            {
                                                // Item info, unpack the info from response, through multiple batches of requests.
                                                for (int itemCount = 0; itemCount < itemQuantity; itemCount++)
                                                {
                                                    Dnp3PackedDataExchangeSession session = new Dnp3PackedDataExchangeSession();
                                                    // Each session is read as twice its word length in
                                                    // bytes and decoded by the session object itself.
                                                    session.Unpack(reader.ReadBytes(dataExchangeItemByteLength * 2));
                                                    ahDnp3DataExchange.Dnp3DataExchangeSessions.Add(session);
                                                }
                                            }
                                        }
                                    }
                                    itemIndex += MAX_WRITE_DNP3_DATA_EXCHANGE_COUNT;
                                }

                                // 略過Reserved644到645，讀取Checksum CRC16部分
                                int beginAddressOfReservedAndChecksum = (ahDnp3DataExchange.MaxConnections * dataExchangeItemByteLength) + DNP3_DATA_EXCHANGE_HEADER_LENGTH + DNP3_DATA_EXCHANGE_RESERVED_644_645_LENGTH;
                                // Points past all MaxConnections session slots, the header and the
                                // reserved words, to read only the CRC16 word.
                                Communication.AhPacketFactory.Set4221FuncParams(slaveID, ahDnp3DataExchange.AreaCode, beginAddressOfReservedAndChecksum, CRC16_LENGTH);
                                {
                                    byte[] sendPacket = Communication.AhPacketFactory.Pack(null, 0);
                                    byte[] receivePacket = Communication.SendAndReceive(sendPacket);
                                    if (receivePacket.Length == 0 || !Communication.AhPacketFactory.Unpack(receivePacket))
                                    {
                                        return CommunicationFailedOrCancelled(Communication.AhPacketFactory.GetLastError());
                                    }
                                }

                                if (Communication.AhPacketFactory.RequestBlock.WordCount > 0)
                                {
                                    Array.Clear(payLoadBuffer, 0, payLoadBuffer.Length);
                                    Buffer.BlockCopy(Communication.AhPacketFactory.ResponseBlock.Data, 0, payLoadBuffer, 0, Communication.AhPacketFactory.ResponseBlock.Data.Length);
                                    ushort crc16CheckSumFromPlc;
                                    using (MemoryStream stream = new MemoryStream(payLoadBuffer))
                                    {
                                        using (BinaryReader reader = new BinaryReader(stream))
                                        {
                                            crc16CheckSumFromPlc = reader.ReadUInt16().ReverseBytes();
                                        }
                                    }

                                    // 檢查header + dnp3DataExchangeSessions的CRC16 Check Sum
                                    ushort crc16CheckSum = DataConvert.CalculateCRCCheckSum(ahDnp3DataExchange.Pack().ToList());
                                    // The CRC is computed over the header and sessions repacked
                                    // from what was decoded, so any decode or transfer error shows
                                    // up as a mismatch and rejects the upload.
                                    if (crc16CheckSumFromPlc != crc16CheckSum)
                                    {
                                        return CommunicationFailedOrCancelled(Language.DnpIncorrectCRC16);
                                    }
                                    else
                                    {
                                        // Checksum CRC16測試通過，已將header跟所有Dnp3DataExchangeSession取回
                                        ahSeriesUploadInfo.CpuSlotInfo.Dnp3DataExchangeTableList.Add(ahDnp3DataExchange);
                                    }
                                }
                            }
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                return CommunicationFailedOrCancelled(ex.Message);
            }
            // As in GetAccessCode, failures have already closed the link, so only the success path
            // reaches this close.
            if (!IsKeepCommunication)
            {
                Communication.Close();
            }
            return true;
        }

        /// <summary>
        /// Request client to send multiple segments of data.
        /// </summary>
        public bool Send0x42E1(short slaveID, ushort accessCode, ushort areaCode, byte[] payload)
        {
            try
            {
                if (!Communication.IsConnected())
                {
                    Communication.Open();
                }

                // The access code and area code go into the request parameters; the payload is
                // packed with a fixed length argument of 6, whatever the array size.
                Communication.AhPacketFactory.Set42E1FuncParams(slaveID, accessCode, areaCode);
                byte[] sendPacket = Communication.AhPacketFactory.Pack(payload, 6);
                byte[] receivePacket = Communication.SendAndReceive(sendPacket);
                if (receivePacket.Length == 0 || !Communication.AhPacketFactory.Unpack(receivePacket))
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
    }
}
