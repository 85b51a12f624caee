/*
 * Frames controller commands and checks their replies for a partial class that talks to the device
 * through ModbusComm. AH_N puts each payload behind the station number, a two-byte function code
 * and a two-byte length. SendReceiveAndCheck rejects replies that are empty, carry the error bit,
 * echo a different function code or declare a wrong length, and GetExceptionInfo turns each case
 * into text. The access code that DoGetAccessCode copies from a reply is what the debug commands
 * send in their first two bytes, ahead of a sub-command word. The step and stop loops repeat a
 * command and DoQueryAllTask until OnGetLocationEvent reports a location, and DoPollingTask
 * compares each task's run state with oldRunState to raise pause notifications.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region System basic function
        /// <summary>
        /// Copies length bytes into destBuffer at desIdx and advances desIdx by length, so
        /// successive calls append one field after another; Array.Copy throws if either range falls
        /// outside its array.
        /// </summary>
        public static void CopyByteArray(byte[] srcBuffer, int srcIdx, byte[] destBuffer, ref int desIdx, int length)
        {
            Array.Copy(srcBuffer, srcIdx, destBuffer, desIdx, length);
            desIdx += length;
        }
        /// <summary>
        /// BitConverter returns bytes in host order, so on a little-endian host the array is
        /// reversed to put the most significant byte first; for 0x4228 the result is {0x42, 0x28},
        /// the order SendReceiveAndCheck compares against the reply.
        /// </summary>
        public static byte[] GetBigEndianByteArray(ushort value)
        {
            byte[] retByteArray = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(retByteArray);
            }

            return retByteArray;
        }
        /// <summary>
        /// Same host-order reversal as the ushort overload, giving four bytes with the most
        /// significant first.
        /// </summary>
        private static byte[] GetBigEndianByteArray(uint value)
        {
            byte[] retByteArray = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(retByteArray);
            }

            return retByteArray;
        }
        /// <summary>
        /// Same reversal for eight bytes.
        /// </summary>
        private static byte[] GetBigEndianByteArray(ulong value)
        {
            byte[] retByteArray = BitConverter.GetBytes(value);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(retByteArray);
            }

            return retByteArray;
        }
        /// <summary>
        /// Puts a payload behind a five-byte header (station number, function code and payload
        /// length), then sends it and validates the reply. Only the first nSendLen bytes of
        /// sendBuffer are copied, and the reply comes back through receivedBuffer with the outcome
        /// text in csException.
        /// </summary>
        public ResultStatus AH_N(ushort fnCode, byte[] sendBuffer, int nSendLen, out byte[] receivedBuffer, ref string csException)
        {
            int idx = 0;
            // The size assumes the three header writes below take exactly 1 + 2 + 2 = 5 bytes,
            // leaving nSendLen bytes for the payload; a 4-byte payload gives a 9-byte frame.
            byte[] txBuffer = new byte[5 + nSendLen];

            // The big-endian copy of fnCode goes to SendReceiveAndCheck, which needs the two bytes
            // separately to compare with the function code echoed at reply bytes 1 and 2.
            byte[] byteary = GetBigEndianByteArray(fnCode);

            H2N_1B(ref txBuffer, ref idx, (byte)ModbusComm.Protocol.StationNumber);
            H2N_2B(ref txBuffer, ref idx, (Int16)fnCode);
            H2N_2B(ref txBuffer, ref idx, (Int16)nSendLen);

            for (int i = 0; i < nSendLen; i++)
            {
                txBuffer[idx++] = sendBuffer[i];
            }

            // idx is sent as the length rather than txBuffer.Length, so the length counts exactly
            // the bytes written.
            ResultStatus result = SendReceiveAndCheck(byteary, txBuffer, idx, out receivedBuffer, ref csException);

            txBuffer = null;

            return result;
        }
        /// <summary>
        /// Checks run in a fixed order, and the first one that fails sets csException and returns
        /// Failure; csException becomes "None." only when every check passes.
        /// </summary>
        public ResultStatus SendReceiveAndCheck(byte[] functionCodeArray, byte[] txBuffer, int nSendLen, out byte[] receivedBuffer, ref string csException)
        {
            // Bytes 0-1 hold the requested function code, and bytes 2-3 are filled from the reply
            // only on an error reply, giving GetExceptionInfo the four bytes it matches on.
            byte[] modbusExceptionCodeArray = new byte[4];
            modbusExceptionCodeArray[0] = functionCodeArray[0];
            modbusExceptionCodeArray[1] = functionCodeArray[1];
            modbusExceptionCodeArray[2] = 0x00;
            modbusExceptionCodeArray[3] = 0x00;

            int reValue = ModbusComm.SendAndReceive(txBuffer, nSendLen, out receivedBuffer);

            // A zero return, a null buffer or fewer than five bytes counts as no response; five
            // bytes is the minimum needed to read bytes 1-2 and 3-4 below.
            if (reValue == 0 || receivedBuffer == null || receivedBuffer.Length < 5)
            {   // 無資料
                csException = GetExceptionInfo(E_CornerCommunicationExceptionType.E_NO_RESPONSE);

                return ResultStatus.Failure;
            }
            else if ((BitConverter.ToChar(receivedBuffer, 1) & 0x80) != 0)
            {   // 回復Error Status
                // Reached when ToChar, which reads bytes 1 and 2 in host order, has the 0x80 bit
                // set; on a little-endian host that is the top bit of byte 1. This test comes
                // before the function-code comparison because such a reply no longer matches the
                // request and would otherwise be reported as a mismatch. Here bytes 3 and 4 carry
                // the error code instead of a length.
                modbusExceptionCodeArray[2] = receivedBuffer[3];
                modbusExceptionCodeArray[3] = receivedBuffer[4];
                csException = GetExceptionInfo(E_CornerCommunicationExceptionType.E_MODBUS_EXCEPTION, modbusExceptionCodeArray);

                return ResultStatus.Failure;
            }
            else if ((receivedBuffer[1] != functionCodeArray[0]) || (receivedBuffer[2] != functionCodeArray[1]))
            {   // 功能碼不同
                csException = GetExceptionInfo(E_CornerCommunicationExceptionType.E_MODBUS_RETURN_FUNCTION_CODE_NOT_MATCH);

                return ResultStatus.Failure;
            }
            else
            {
                // Bytes 3-4 hold the declared payload length. Zero skips the check; any other
                // value must equal the total reply length minus seven, so a 12-byte reply must
                // declare 5.
                UInt32 dataLength = (UInt32)N2H_2B(receivedBuffer, 3);
                if (dataLength != 0 && dataLength != (receivedBuffer.Length - 7))
                {   // bytes長度不符合協定內容 
                    csException = GetExceptionInfo(E_CornerCommunicationExceptionType.E_MODBUS_RETURN_BYTES_LENGTH_NOT_MATCH);

                    return ResultStatus.Failure;
                }
            }

            csException = GetExceptionInfo(E_CornerCommunicationExceptionType.E_NONE);

            return ResultStatus.Success;
        }
        /// <summary>
        /// Turns an exception type into a display string, using the four bytes from
        /// SendReceiveAndCheck for device errors. Only E_MODBUS_EXCEPTION reads
        /// modbusExceptionCode, and a null array there returns a fixed text at once.
        /// </summary>
        public string GetExceptionInfo(E_CornerCommunicationExceptionType exception, byte[] modbusExceptionCode = null)
        {
            string infoString = "None.";

            if (exception == E_CornerCommunicationExceptionType.E_NONE)
            {   
                infoString = "None.";
            }
            else if (exception == E_CornerCommunicationExceptionType.E_NO_RESPONSE)
            {   
                infoString = "No response!";
            }
            else if (exception == E_CornerCommunicationExceptionType.E_MODBUS_RETURN_BYTES_LENGTH_NOT_MATCH)
            {   
                infoString = "Response length is error!";
            }
            else if (exception == E_CornerCommunicationExceptionType.E_MODBUS_EXCEPTION)
            {   
                if (modbusExceptionCode == null)
                {
                    return "Error exception code";
                }

                // For function code 0x4228, five error-byte pairs map to numbered code strings;
                // any other pair under that function code keeps the initial "None." text.
                if (modbusExceptionCode[0] == 0x42 && modbusExceptionCode[1] == 0x28)
                {   
                    if (modbusExceptionCode[2] == 0x72 && modbusExceptionCode[3] == 0x03)
                    {   
                        infoString = "0200.0013";
                    }
                    else if (modbusExceptionCode[2] == 0x81 && modbusExceptionCode[3] == 0x0D)
                    {   
                        infoString = "0200.0014";
                    }
                    else if (modbusExceptionCode[2] == 0x81 && modbusExceptionCode[3] == 0x0F)
                    {   
                        infoString = "0200.0015";
                    }
                    else if (modbusExceptionCode[2] == 0x81 && modbusExceptionCode[3] == 0x10)
                    {   
                        infoString = "0200.0016";
                    }
                    else if (modbusExceptionCode[2] == 0x82 && modbusExceptionCode[3] == 0x07)
                    {   
                        infoString = "0201.0001";
                    }
                }
                else if (modbusExceptionCode[0] == 0x43)
                {
                    if ((modbusExceptionCode[1] == 0x01) || (modbusExceptionCode[1] == 0x02) || (modbusExceptionCode[1] == 0x03) || (modbusExceptionCode[1] == 0x04))
                    {
                        if (modbusExceptionCode[2] == 0x74 && modbusExceptionCode[3] == 0x01)
                        {
                            infoString = "The command in the packet is undefined.";//Undefined command execution（74 01）
                        }
                        else if (modbusExceptionCode[2] == 0x74 && modbusExceptionCode[3] == 0x02)
                        {
                            infoString = "The packet is longer than the max length";//Command packet too much length（74 02）
                        }
                        else if (modbusExceptionCode[2] == 0x74 && modbusExceptionCode[3] == 0x03)
                        {
                            infoString = "The packet is shorter than the min length";//Command packet not enough length（74 03）
                        }
                        else if (modbusExceptionCode[2] == 0x74 && modbusExceptionCode[3] == 0x04)
                        {
                            infoString = "The packet form is incorrect.";//Command execution packet error(74 04)
                        }
                        else if (modbusExceptionCode[2] == 0x74 && modbusExceptionCode[3] == 0x05)
                        {
                            infoString = "A value of the byte length is incorrect.";//Command byte count packet error(74 05)
                        }
                        else if (modbusExceptionCode[2] == 0x74 && modbusExceptionCode[3] == 0x06)
                        {
                            infoString = "The checksum is incorrect.";//The command execution packet check error(74 06)
                        }
                        else if (modbusExceptionCode[2] == 0x74 && modbusExceptionCode[3] == 0x07)
                        {
                            infoString = "There are non-ASCII characters at this command";//（74 07）Unable to convert ascii to HEX
                        }
                        else if (modbusExceptionCode[2] == 0x80)
                        {
                            infoString = "Error occurred location of request block";//Request block packet error(80 XX)
                        }
                        else
                        {
                            infoString = "Unknow!";//Unknown error code
                        }
                    }
                    else
                    {
                        infoString = "Modbus exception code not defined!";
                    }
                }
                else
                {
                    // Any other function code gets the generic not-defined text.
                    infoString = "Modbus exception code not defined!";
                }
            }
            else if (exception == E_CornerCommunicationExceptionType.E_MODBUS_RETURN_FUNCTION_CODE_NOT_MATCH)
            {   
                infoString = "Function code not match!";
            }
            else
            {
                infoString = "Unknow error!";
            }

            return infoString;
        }

        /// <summary>
        /// Sends function 0x4228 with payload 00 00 and copies reply bytes 5 and 6, the first two
        /// after the header, into accessCode. The caller must supply an array of at least two
        /// bytes, and on failure the array is left unchanged.
        /// </summary>
        public ResultStatus DoGetAccessCode(ref byte[] accessCode, ref string csException)
        {
            byte[] receivebuffer = null;

            byte[] sendbuffer = new byte[2];
            int writeIndex = 0;
            sendbuffer[writeIndex++] = 0x00;//0x00
            sendbuffer[writeIndex++] = 0x00;//0x00

            if (ResultStatus.Success == AH_N(0x4228, sendbuffer, writeIndex, out receivebuffer, ref csException))
            {
                accessCode[0] = receivebuffer[5];
                accessCode[1] = receivebuffer[6];

                return ResultStatus.Success;
            }

            return ResultStatus.Failure;
        }
        /// <summary>
        /// Uses the same function code as DoGetAccessCode, but the payload is 00 01 followed by the
        /// two access-code bytes; the reply content is not read, only the status is returned.
        /// </summary>
        public ResultStatus DoReleaseAccessCode(byte[] accessCode, ref string csException)
        {
            byte[] receivebuffer = null;

            byte[] sendbuffer = new byte[4];
            int writeIndex = 0;
            sendbuffer[writeIndex++] = 0x00;//Session ID
            sendbuffer[writeIndex++] = 0x01;//Session ID
            sendbuffer[writeIndex++] = accessCode[0];
            sendbuffer[writeIndex++] = accessCode[1];

            return AH_N(0x4228, sendbuffer, writeIndex, out receivebuffer, ref csException);
        }
        /// <summary>
        /// Queries all tasks with DownLoadCode as the access code and stores them in m_pollingInfo;
        /// on failure nothing else runs and m_preTaskName stays unchanged.
        /// </summary>
        private ResultStatus DoPollingTask()
        {
            if (ResultStatus.Success == DoQueryAllTask(DownLoadCode, ref m_pollingInfo, ref m_csException))
            {
                fnUpdateAllTaskStatus();

                if (ThreadFlag_DebugModeFg)
                {
                    // Iterates a copy of the entries. A task that is now paused but was running or
                    // waiting at the last poll raises the position notification, and oldRunState
                    // is then set for every task so each transition is reported once.
                    foreach (var item in m_pollingInfo.m_taskList.ToList())
                    {
                        if (item.Value.runState == CornerTask.RUN_STATE.kPaused && (item.Value.oldRunState == CornerTask.RUN_STATE.kRunning || item.Value.oldRunState == CornerTask.RUN_STATE.kWaiting))
                        {
                            InvokeAsyncOnFinishEvent(this.OnFinishPollingNotifyTaskPositionEvent, item.Value.taskName, ResultStatus.Success);
                        }
                        item.Value.oldRunState = item.Value.runState;
                    }

                    // If the active task changed since the last poll and is already paused, no
                    // transition was seen for it, so it is notified here too. The indexer requires
                    // activeTaskName to be in the task list.
                    if (m_preTaskName != activeTaskName && m_pollingInfo.m_taskList[activeTaskName].runState == CornerTask.RUN_STATE.kPaused)
                    {   
                        InvokeAsyncOnFinishEvent(this.OnFinishPollingNotifyTaskPositionEvent, activeTaskName, ResultStatus.Success);
                    }
                }

                // Updated on every successful poll, in debug mode or not, so the comparison above
                // always uses the previous poll.
                m_preTaskName = activeTaskName;

                return ResultStatus.Success;
            }

            return ResultStatus.Failure;
        }
        /// <summary>
        /// Repeats a step-over command followed by a full task query until OnGetLocationEvent
        /// returns a non-empty location. A failed query leaves location empty, so the loop just
        /// steps again; only a failed step command ends it with Failure, and there is no iteration
        /// limit.
        /// </summary>
        private ResultStatus DoStepOverLoop(byte[] accessCode, string activeTaskName, ref PollingInfo pollingInfo, ref string csException)
        {
            string location = string.Empty;

            do
            {
                if (ResultStatus.Success == DoStepOver(accessCode, activeTaskName, ref pollingInfo, ref csException))
                {
                    if (ResultStatus.Success == DoQueryAllTask(accessCode, ref pollingInfo, ref csException))
                    {
                        location = OnGetLocationEvent();
                    }
                }
                else
                {
                    return ResultStatus.Failure;
                }

            } while (location == string.Empty);

            fnUpdateAllTaskStatus();

            return ResultStatus.Success;
        }
        /// <summary>
        /// Same loop as DoStepOverLoop, but it sends the step-into command each time.
        /// </summary>
        private ResultStatus DoStepIntoLoop(byte[] accessCode, string activeTaskName, ref PollingInfo pollingInfo, ref string csException)
        {
            string location = string.Empty;

            do
            {
                if (ResultStatus.Success == DoStepInto(accessCode, activeTaskName, ref pollingInfo, ref csException))
                {
                    if (ResultStatus.Success == DoQueryAllTask(accessCode, ref pollingInfo, ref csException))
                    {
                        location = OnGetLocationEvent();
                    }
                }
                else
                {
                    return ResultStatus.Failure;
                }

            } while (location == string.Empty);

            fnUpdateAllTaskStatus();

            return ResultStatus.Success;
        }
        /// <summary>
        /// Same loop with the step-out command.
        /// </summary>
        private ResultStatus DoStepOutLoop(byte[] accessCode, string activeTaskName, ref PollingInfo pollingInfo, ref string csException)
        {
            string location = string.Empty;

            do
            {
                if (ResultStatus.Success == DoStepOut(accessCode, activeTaskName, ref pollingInfo, ref csException))
                {
                    if (ResultStatus.Success == DoQueryAllTask(accessCode, ref pollingInfo, ref csException))
                    {
                        location = OnGetLocationEvent();
                    }
                }
                else
                {
                    return ResultStatus.Failure;
                }
            } while (location == string.Empty);

            fnUpdateAllTaskStatus();

            return ResultStatus.Success;
        }
        /// <summary>
        /// Sends function 0x4224 with control word 00 01 and zero session and program fields. Reply
        /// bytes 5-6 decode as 00 01 for RUN, 00 02 for STOP and anything else as UNKNOWN; a failed
        /// exchange returns Failure and leaves resultStatus unchanged.
        /// </summary>
        public ResultStatus DoPlcRun(ref CPUStatus resultStatus, ref string csException)
        {
            byte[] receivebuffer = null;

            byte[] sendbuffer = new byte[6];
            int writeIndex = 0;
            sendbuffer[writeIndex++] = 0x00;//Control Code
            sendbuffer[writeIndex++] = 0x01;//Control Code
            sendbuffer[writeIndex++] = 0x00;//Session ID
            sendbuffer[writeIndex++] = 0x00;//Session ID
            sendbuffer[writeIndex++] = 0x00;//Program Name
            sendbuffer[writeIndex++] = 0x00;//Program Name

            if (ResultStatus.Success == AH_N(0x4224, sendbuffer, writeIndex, out receivebuffer, ref csException))
            {
                if (receivebuffer[5] == 0x00 && receivebuffer[6] == 0x01)
                {
                    resultStatus = CPUStatus.RUN;
                }
                else if (receivebuffer[5] == 0x00 && receivebuffer[6] == 0x02)
                {
                    resultStatus = CPUStatus.STOP;
                }
                else
                {
                    resultStatus = CPUStatus.UNKNOWN;
                }

                return ResultStatus.Success;
            }

            return ResultStatus.Failure;
        }
        /// <summary>
        /// Identical to DoPlcRun except for control word 00 02, and unlike DoPlcRun it sets
        /// resultStatus to UNKNOWN when the exchange fails.
        /// </summary>
        public ResultStatus DoPlcStop(ref CPUStatus resultStatus, ref string csException)
        {
            byte[] receivebuffer = null;

            byte[] sendbuffer = new byte[6];
            int writeIndex = 0;
            sendbuffer[writeIndex++] = 0x00;//Control Code
            sendbuffer[writeIndex++] = 0x02;//Control Code
            sendbuffer[writeIndex++] = 0x00;//Session ID
            sendbuffer[writeIndex++] = 0x00;//Session ID
            sendbuffer[writeIndex++] = 0x00;//Program Name
            sendbuffer[writeIndex++] = 0x00;//Program Name

            if (ResultStatus.Success == AH_N(0x4224, sendbuffer, writeIndex, out receivebuffer, ref csException))
            {
                if (receivebuffer[5] == 0x00 && receivebuffer[6] == 0x01)
                {
                    resultStatus = CPUStatus.RUN;
                }
                else if (receivebuffer[5] == 0x00 && receivebuffer[6] == 0x02)
                {
                    resultStatus = CPUStatus.STOP;
                }
                else
                {
                    resultStatus = CPUStatus.UNKNOWN;
                }

                return ResultStatus.Success;
            }

            resultStatus = CPUStatus.UNKNOWN;

            return ResultStatus.Failure;
        }

        /// <summary>
        /// Every debug command here uses function 0x4216, with the access code in the first two
        /// payload bytes and a sub-command word after it. The words are 00 00 here, 00 06 stop, 00
        /// 0A query, 00 02 step over, 00 03 step into, 00 0B step out, 00 07 run or pause and 00 04
        /// breakpoints.
        /// </summary>
        public ResultStatus DoDebugStart(byte[] accessCode, ref string csException)
        {
            byte[] receivebuffer = null;

            int writeIndex = 0;
            byte[] sendbuffer = new byte[4];
            sendbuffer[writeIndex++] = accessCode[0];//Session ID
            sendbuffer[writeIndex++] = accessCode[1];
            sendbuffer[writeIndex++] = 0x00;
            sendbuffer[writeIndex++] = 0x00;

            return AH_N(0x4216, sendbuffer, writeIndex, out receivebuffer, ref csException);
        }
        /// <summary>
        /// Same frame as DoDebugStart with sub-command 00 06; the reply content is ignored.
        /// </summary>
        public ResultStatus DoDebugStop(byte[] accessCode, ref string csException)
        {
            byte[] receivebuffer = null;

            int writeIndex = 0;
            byte[] sendbuffer = new byte[4];
            sendbuffer[writeIndex++] = accessCode[0];//Session ID
            sendbuffer[writeIndex++] = accessCode[1];
            sendbuffer[writeIndex++] = 0x00;
            sendbuffer[writeIndex++] = 0x06;

            return AH_N(0x4216, sendbuffer, writeIndex, out receivebuffer, ref csException);
        }
        /// <summary>
        /// Sends sub-command 00 0A and parses the reply into pollingInfo.m_taskList. A task is
        /// added the first time it appears and updated after that. Entries missing from a reply are
        /// never removed, and break name and line are overwritten only when a task is reported
        /// paused.
        /// </summary>
        public ResultStatus DoQueryAllTask(byte[] accessCode, ref PollingInfo pollingInfo, ref string csException)
        {
            byte[] receivebuffer = null;

            int writeIndex = 0;
            byte[] sendbuffer = new byte[4];
            sendbuffer[writeIndex++] = accessCode[0];
            sendbuffer[writeIndex++] = accessCode[1];
            sendbuffer[writeIndex++] = 0x00;
            sendbuffer[writeIndex++] = 0x0A;

            if (ResultStatus.Success == AH_N(0x4216, sendbuffer, writeIndex, out receivebuffer, ref csException))
            {
                int lenOfCppName = 0;
                string nameOfCppName;
                // Parsing starts after the five header bytes: a 2-byte task count, then for each
                // task a 2-byte name length, the name and a 2-byte run state. Only a paused task
                // also carries a 2-byte break-name length, the break name and a 2-byte line
                // number. For one task named Main, the name sits at bytes 9-12 and its state at
                // 13-14.
                int readIndex = 5;
                uint taskCount = 0;
                uint runState = 0;
                string breakCppName;
                uint breakLineNum = 0;

                taskCount = (uint)N2H_2B(receivebuffer, readIndex);
                readIndex += 2;

                // Each field advances readIndex by its own size, so one wrong length field shifts
                // every field read after it.
                for (int i = 0; i < taskCount; i++)
                {
                    lenOfCppName = N2H_2B(receivebuffer, readIndex);
                    readIndex += 2;

                    nameOfCppName = GetStringFromByteArray(receivebuffer, (uint)readIndex, (uint)lenOfCppName);

                    if (!pollingInfo.m_taskList.ContainsKey(nameOfCppName))
                    {
                        pollingInfo.m_taskList.Add(nameOfCppName, new CornerTask(nameOfCppName));
                    }

                    readIndex += lenOfCppName;

                    runState = (uint)N2H_2B(receivebuffer, readIndex);
                    readIndex += 2;

                    //FW定義與modbus通訊協定不一樣，RUNRECENTLY為runState2，但FW卻是送出1
                    if (runState == 2)
                        runState = 1;

                    pollingInfo.m_taskList[nameOfCppName].runState = (CornerTask.RUN_STATE)runState;

                    // Comparing against the enum's numeric value decides whether the optional
                    // break-location fields follow; reading them for any other state would
                    // misalign the next task.
                    if (runState == Convert.ToUInt16(CornerTask.RUN_STATE.kPaused))
                    {
                        lenOfCppName = N2H_2B(receivebuffer, readIndex);//Lenght of Break CPP Name
                        readIndex += 2;

                        breakCppName = GetStringFromByteArray(receivebuffer, (uint)readIndex, (uint)lenOfCppName);

                        pollingInfo.m_taskList[nameOfCppName].breakCppName = breakCppName;

                        readIndex += lenOfCppName;

                        breakLineNum = (uint)N2H_2B(receivebuffer, readIndex);
                        readIndex += 2;

                        pollingInfo.m_taskList[nameOfCppName].breakLineNum = (int)breakLineNum;
                    }
                }

                return ResultStatus.Success;
            }

            return ResultStatus.Failure;
        }
        /// <summary>
        /// The payload is the access code, sub-command 00 02, a 2-byte name length and the name.
        /// The size 6 + Length assumes SetStringToByteArray writes one byte per character.
        /// </summary>
        public ResultStatus DoStepOver(byte[] accessCode, string activeTaskName, ref PollingInfo pollingInfo, ref string csException)
        {
            byte[] receivebuffer = null;

            int writeIndex = 0;
            byte[] sendbuffer = new byte[6 + activeTaskName.Length];
            sendbuffer[writeIndex++] = accessCode[0];//Session ID
            sendbuffer[writeIndex++] = accessCode[1];
            sendbuffer[writeIndex++] = 0x00;
            sendbuffer[writeIndex++] = 0x02;
            H2N_2B(ref sendbuffer, ref writeIndex, (Int16)activeTaskName.Length);
            SetStringToByteArray(ref sendbuffer, ref writeIndex, activeTaskName);

            // Marking the task as running before the step means the next debug-mode poll, finding
            // it paused again, treats that as a running-to-paused transition and raises the
            // position notification.
            if (pollingInfo.m_taskList.ContainsKey(activeTaskName))
            {
                pollingInfo.m_taskList[activeTaskName].oldRunState = CornerTask.RUN_STATE.kRunning;
            }

            return AH_N(0x4216, sendbuffer, writeIndex, out receivebuffer, ref csException);
        }
        /// <summary>
        /// Same frame as DoStepOver with sub-command 00 03, including the oldRunState reset.
        /// </summary>
        public ResultStatus DoStepInto(byte[] accessCode, string activeTaskName, ref PollingInfo pollingInfo, ref string csException)
        {
            byte[] receivebuffer = null;

            int writeIndex = 0;
            byte[] sendbuffer = new byte[6 + activeTaskName.Length];
            sendbuffer[writeIndex++] = accessCode[0];//Session ID
            sendbuffer[writeIndex++] = accessCode[1];
            sendbuffer[writeIndex++] = 0x00;
            sendbuffer[writeIndex++] = 0x03;
            H2N_2B(ref sendbuffer, ref writeIndex, (Int16)activeTaskName.Length);
            SetStringToByteArray(ref sendbuffer, ref writeIndex, activeTaskName);

            if (pollingInfo.m_taskList.ContainsKey(activeTaskName))
            {
                pollingInfo.m_taskList[activeTaskName].oldRunState = CornerTask.RUN_STATE.kRunning;
            }

            return AH_N(0x4216, sendbuffer, writeIndex, out receivebuffer, ref csException);
        }
        /// <summary>
        /// Same frame with sub-command 00 0B.
        /// </summary>
        public ResultStatus DoStepOut(byte[] accessCode, string activeTaskName, ref PollingInfo pollingInfo, ref string csException)
        {
            byte[] receivebuffer = null;

            int writeIndex = 0;
            byte[] sendbuffer = new byte[6 + activeTaskName.Length];
            sendbuffer[writeIndex++] = accessCode[0];//Session ID
            sendbuffer[writeIndex++] = accessCode[1];
            sendbuffer[writeIndex++] = 0x00;
            sendbuffer[writeIndex++] = 0x0B;
            H2N_2B(ref sendbuffer, ref writeIndex, (Int16)activeTaskName.Length);
            SetStringToByteArray(ref sendbuffer, ref writeIndex, activeTaskName);

            if (pollingInfo.m_taskList.ContainsKey(activeTaskName))
            {
                pollingInfo.m_taskList[activeTaskName].oldRunState = CornerTask.RUN_STATE.kRunning;
            }

            return AH_N(0x4216, sendbuffer, writeIndex, out receivebuffer, ref csException);
        }
        /// <summary>
        /// First asks the task to pause and queries all tasks; if that already gives a location,
        /// task status is updated and the method returns. A failed pause command falls through to
        /// the step loop, while a failed query after a successful pause returns Failure.
        /// </summary>
        public ResultStatus DoTaskStopLoop(byte[] accessCode, string activeTaskName, ref PollingInfo pollingInfo, ref string csException)
        {   
            string location = string.Empty;

            if (ResultStatus.Success == DoTaskRunStop(accessCode, E_TaskStatus.E_Pause, activeTaskName, ref csException))
            {
                if (ResultStatus.Success == DoQueryAllTask(accessCode, ref pollingInfo, ref csException))
                {
                    location = OnGetLocationEvent();
                }
                else
                {
                    return ResultStatus.Failure;
                }
            }

            if (location != string.Empty)
            {
                fnUpdateAllTaskStatus();

                return ResultStatus.Success;
            }

            // Otherwise it keeps stepping over and querying, like DoStepOverLoop, until a location
            // is reported or a step fails.
            do
            {
                if (ResultStatus.Success == DoStepOver(accessCode, activeTaskName, ref pollingInfo, ref csException))
                {
                    if (ResultStatus.Success == DoQueryAllTask(accessCode, ref pollingInfo, ref csException))
                    {
                        location = OnGetLocationEvent();
                    }
                }
                else
                {
                    return ResultStatus.Failure;
                }

            } while (location == string.Empty);

            fnUpdateAllTaskStatus();

            return ResultStatus.Success;
        }
        /// <summary>
        /// Sends sub-command 00 07, then 00 01 for E_Run or 00 02 for any other status, then the
        /// name length and the name. The size 8 + Length covers the four fixed bytes, the status
        /// word and the length word.
        /// </summary>
        public ResultStatus DoTaskRunStop(byte[] accessCode, E_TaskStatus eTaskStatus, string activeTaskName, ref string csException)
        {
            byte[] receivebuffer = null;

            int writeIndex = 0;
            byte[] sendbuffer = new byte[8 + activeTaskName.Length];
            sendbuffer[writeIndex++] = accessCode[0];//Session ID
            sendbuffer[writeIndex++] = accessCode[1];
            sendbuffer[writeIndex++] = 0x00;
            sendbuffer[writeIndex++] = 0x07;            
            sendbuffer[writeIndex++] = 0x00;
            if (eTaskStatus == E_TaskStatus.E_Run)
            {
                sendbuffer[writeIndex++] = 0x01;
            }
            else
            {
                sendbuffer[writeIndex++] = 0x02;
            }
            H2N_2B(ref sendbuffer, ref writeIndex, (Int16)activeTaskName.Length);
            SetStringToByteArray(ref sendbuffer, ref writeIndex, activeTaskName);

            return AH_N(0x4216, sendbuffer, writeIndex, out receivebuffer, ref csException);
        }
        /// <summary>
        /// Sends sub-command 00 04, then 00 01 to add or 00 00 to delete, a 2-byte step number, the
        /// name length and the name. The size 10 + Length covers the five 2-byte fields, and the
        /// cast keeps only the low 16 bits of stepNum.
        /// </summary>
        public ResultStatus DoAddDelBreakPoint(byte[] accessCode, bool bAdd, uint stepNum, string filename, ref string csException)
        {
            byte[] receivebuffer = null;

            int writeIndex = 0;
            byte[] sendbuffer = new byte[10 + filename.Length];
            sendbuffer[writeIndex++] = accessCode[0];//Session ID
            sendbuffer[writeIndex++] = accessCode[1];
            sendbuffer[writeIndex++] = 0x00;
            sendbuffer[writeIndex++] = 0x04;

            sendbuffer[writeIndex++] = 0x00;
            if (bAdd)
            {
                sendbuffer[writeIndex++] = 0x01;
            }
            else
            {
                sendbuffer[writeIndex++] = 0x00;
            }
            H2N_2B(ref sendbuffer, ref writeIndex, (Int16)stepNum);
            H2N_2B(ref sendbuffer, ref writeIndex, (Int16)filename.Length);
            SetStringToByteArray(ref sendbuffer, ref writeIndex, filename);

            return AH_N(0x4216, sendbuffer, writeIndex, out receivebuffer, ref csException);
        }
        #endregion
        #region IO module
        /// <summary>
        /// Sends each prebuilt request in rawDataList, checks the reply with CheckResponseData and
        /// writes the outcome into dataInfo. Returns true only after every packet is handled; a
        /// failed check, a user stop or a scan error returns false with ExceptionCode and
        /// ErrorMessage set. For a type that is neither Read nor SCAN, the reply is checked but not
        /// used.
        /// </summary>
        public bool DoIOModuleDataRead(PacketType type, List<byte[]> rawDataList, ref EtherCAT_DataInfo dataInfo)
        {
            bool flag = false;

            // Get the address of the first device model read data
            int firstDeviceModelHasData = 0;

            for (int index = 0; index < rawDataList.Count; index++)
            {
                byte[] currentRawData = rawDataList[index];
                // Drives the inner loop: a continue jumps to the loop condition, so setting this
                // true and continuing sends again, while break ends work on this packet.
                bool hasRepeatPkt = false;
                // Largest item count seen in any reply for this packet; it sets how far
                // firstDeviceModelHasData advances and how many parameters are copied on a user
                // stop.
                int readDataAmount = 0;

                do
                {
                    byte[] recvPkt = null;
                    // The return value is not used; CheckResponseData decides success from
                    // recvPkt.
                    ModbusComm.SendAndReceive(currentRawData, currentRawData.Length, out recvPkt);

                    byte[] functionCode = new byte[2];
                    // Bytes 1 and 2 of the request are its function code, the same place AH_N
                    // writes it.
                    Buffer.BlockCopy(currentRawData, 1, functionCode, 0, 2);

                    string exceptionCode = string.Empty;
                    string errorMessage = string.Empty;

                    if (this.CheckResponseData(functionCode, recvPkt, ref exceptionCode, ref errorMessage))
                    {
                        var responsePkt = new IOModuleDataReadResponse();
                        responsePkt.UnPackData(recvPkt);

                        if (type == PacketType.Read)
                        {
                            if (readDataAmount < responsePkt.ReadDataList.Count)
                                readDataAmount = responsePkt.ReadDataList.Count;

                            var requestPkt = new IOModuleDataReadRequest();
                            requestPkt.UnPackData(currentRawData);

                            // Walks from the end so RemoveAt(q) does not shift the indices still
                            // to be visited. Response item q is paired with request item q, so
                            // both lists must be in the same order.
                            for (int q = responsePkt.ReadDataList.Count - 1; q >= 0; q--)
                            {
                                var readData = responsePkt.ReadDataList[q];
                                uint addr = requestPkt.ReadDataList[q].startingDeviceAddress;
                                UpdateEtherCAT_DataResultToTheCorrespondParameter(dataInfo.ParameterDataList, firstDeviceModelHasData, readDataAmount, addr, (PacketResult)readData.result, readData.data);

                                // Check result code
                                switch (readData.result)
                                {
                                    // Items that succeeded stay in the request, and items with any
                                    // other result code are removed, so the request shrinks each
                                    // round.
                                    case 0x01: // 0x01: the command succeeded
                                        break;
                                    case 0x02: // 0x02: the address range is invalid
                                    case 0x03: // 0x03: the designated device status is not executable
                                        requestPkt.ReadDataList.RemoveAt(q);
                                        break;
                                    default:
                                        requestPkt.ReadDataList.RemoveAt(q);
                                        break;
                                }
                            }

                            // On a user stop, the parameters this packet covers are copied to
                            // TmpParameterDataList before returning; with firstDeviceModelHasData
                            // 4 and readDataAmount 3, that is entries 4, 5 and 6.
                            if (dataInfo.StopCommunicationFromUserControl)
                            {
                                for (int k = 0; k < readDataAmount; k++)
                                {
                                    int tmpIdx = k + firstDeviceModelHasData;

                                    dataInfo.TmpParameterDataList.Add(dataInfo.ParameterDataList[tmpIdx]);
                                }

                                exceptionCode = "0202.0015";
                                dataInfo.ExceptionCode = exceptionCode;
                                dataInfo.ErrorMessage = UIFrameworkManager.LanguageManager.GetString(EC_CommonComm.GetLanguageKey(exceptionCode));
                                return flag;
                            }
                            else if (requestPkt.ReadDataList.Count > 0)
                            {
                                // While items remain, the request is re-packed from them and sent
                                // again; only the first packet PackData returns is used.
                                hasRepeatPkt = true;
                                currentRawData = requestPkt.PackData(QUAMEVIK_PARAMETER_MAXIMUM_DATA_SIZE, QUAMEVIK_PARAMETER_MAXIMUM_PARA_AMOUNT).First();
                                continue;
                            }
                            else
                            {
                                // With no items left, the offset moves past this packet's
                                // parameters so the next raw packet's results land after them.
                                firstDeviceModelHasData += readDataAmount;
                            }

                            break;
                        }
                        else if (type == PacketType.SCAN)
                        {
                            // A scan sends the same unchanged packet again as long as any item
                            // reports 0x01, and stops at the first reply with none.
                            hasRepeatPkt = responsePkt.ReadDataList.Count(item => item.result == 0x01) > 0;
                            // Any item with result 0x02 or 0x03 ends the scan, and the error text
                            // is built from the first item of the reply whichever item failed. The
                            // user-stop test runs first, so it takes precedence.
                            bool isDataError = responsePkt.ReadDataList.Count(item => item.result == 0x02 || item.result == 0x03) > 0;

                            if (dataInfo.StopCommunicationFromUserControl)
                            {
                                exceptionCode = "0202.0015";
                                dataInfo.ExceptionCode = exceptionCode;
                                dataInfo.ErrorMessage = UIFrameworkManager.LanguageManager.GetString(EC_CommonComm.GetLanguageKey(exceptionCode));
                                return flag;
                            }
                            else if (isDataError)
                            {
                                if (responsePkt.ReadDataList.Count > 0)
                                {
                                    string exCode, errMsg;
                                    EtherCAT_ErrorCodeParser((PacketResult)responsePkt.ReadDataList[0].result, responsePkt.ReadDataList[0].data, out exCode, out errMsg);
                                    dataInfo.ExceptionCode = exCode;
                                    dataInfo.ErrorMessage = errMsg;
                                }
                                else
                                {
                                    LogService.Error("EtherCAT Scan Result: Unknown error");
                                }

                                return flag = false;
                            }

                            if (hasRepeatPkt)
                                continue;

                            break;
                        }
                    }
                    else
                    {
                        // On a failed check, the code and message from CheckResponseData are
                        // passed to the caller.
                        dataInfo.ExceptionCode = exceptionCode;
                        dataInfo.ErrorMessage = errorMessage;
                        return flag;
                    }
                } while (hasRepeatPkt);
            }

            // flag is set true only here; every earlier return yields its initial false.
            return flag = true;
        }
        #endregion
    }
}
