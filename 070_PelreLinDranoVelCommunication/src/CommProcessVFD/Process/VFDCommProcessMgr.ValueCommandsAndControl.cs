/*
 * Turns register read and write requests into queued work for a VFD controller, and runs the
 * step-by-step state machines that set the controller to run or stop, gather its information and
 * reset it. The Exe* methods only copy or resolve the request into a shared list or array and
 * raise a matching flag; they do no I/O. The dispatch_* methods each handle one step, keyed on
 * CurrentSubAct. A step sets the next sub-action before it does its Modbus or second-protocol I/O,
 * so a failed read can replace it with Failure. It then calls RunSubAction, and the Success or
 * Failure step raises the finish event and hands control back through CheckMainAction. The steps
 * share regAddressHex, exception, exceptionCode, SendDataBuf and PLCsysData, so the order of steps
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.ProcessVFD.Process;
using PelreLin.DranoVel.Communication.SecondProtocol;

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        #region Controller function
        /// <summary>
        /// Rebuilds the word-read job from scratch. Each name is resolved to a communication
        /// address, and names that GetRegisterCommunicationAddress rejects are dropped without
        /// error. The survivors go into PrepareToReadValueData and two parallel arrays. For
        /// example, names "d0", "bad" and "d1" with "bad" unresolved give arrays of length 2, where
        /// index 0 is D0 and index 1 is D1.
        /// </summary>
        public override void ExeReadWordValue(List<RegisterDataInfo> RegisterList)
        {
            PrepareToReadValueData.Clear();

            foreach (RegisterDataInfo RegisterData in RegisterList)
            {
                // The upper-cased name is written back onto the caller's own object, not only onto
                // the copy, so the input list is changed by this call.
                RegisterData.RegisterName = RegisterData.RegisterName.ToUpper();
                RegisterDataInfo TargetRegData = new RegisterDataInfo();

                string RegisterSubGroupName;

                ushort DvpRegisterCommunicationAddress;

                // The subgroup name is received but unused here; only the address is stored on the
                // copy.
                if (GetRegisterCommunicationAddress(RegisterData.RegisterName, out RegisterSubGroupName, out DvpRegisterCommunicationAddress))
                {
                    // A fresh RegisterDataInfo is filled, so later edits to the queued item do not
                    // touch the caller's entry, as far as copyRegisterValue copies fields.
                    TargetRegData.copyRegisterValue(RegisterData);
                    TargetRegData.DVPRegisterAddress = DvpRegisterCommunicationAddress;
                    PrepareToReadValueData.Add(TargetRegData);
                }
            }

            if (Q_All_Word_Address != null)
            {
                Q_All_Word_Address = null;
            }

            if (Q_All_Word_RegName != null)
            {
                Q_All_Word_RegName = null;
            }

            // Both arrays are sized from the filtered list, so index i in Q_All_Word_Address and
            // Q_All_Word_RegName always refers to the same register; code reading one must read
            // the other by the same index.
            Q_All_Word_Address = new ushort[PrepareToReadValueData.Count];
            Q_All_Word_RegName = new string[PrepareToReadValueData.Count];

            for (int index = 0; index < PrepareToReadValueData.Count; index++)
            {
                Q_All_Word_RegName[index] = PrepareToReadValueData[index].RegisterName;
                Q_All_Word_Address[index] = PrepareToReadValueData[index].DVPRegisterAddress;
            }

            // An empty result marks word monitoring as already finished and lowers the request
            // flag, so an all-invalid or empty list queues nothing.
            if (PrepareToReadValueData.Count > 0)
            {
                FinishMonitoringWordRegister = false;
                ControllerGetValue = true;
            }
            else
            {
                FinishMonitoringWordRegister = true;
                ControllerGetValue = false;
            }
        }

        /// <summary>
        /// Same resolve-and-copy filtering as the word read, feeding PrepareToSetBitValueData.
        /// Names are upper-cased in the caller's list, and unresolved names are dropped without
        /// error.
        /// </summary>
        public override void ExeSetBitValue(List<RegisterDataInfo> SetBitValueDataList)
        {
            PrepareToSetBitValueData.Clear();

            foreach (RegisterDataInfo SetBitData in SetBitValueDataList)
            {
                SetBitData.RegisterName = SetBitData.RegisterName.ToUpper();
                RegisterDataInfo TargetRegData = new RegisterDataInfo();

                string RegisterSubGroupName;

                ushort DvpRegisterCommunicationAddress;

                if (GetRegisterCommunicationAddress(SetBitData.RegisterName, out RegisterSubGroupName, out DvpRegisterCommunicationAddress))
                {
                    TargetRegData.copyRegisterValue(SetBitData);
                    TargetRegData.DVPRegisterAddress = DvpRegisterCommunicationAddress;
                    PrepareToSetBitValueData.Add(TargetRegData);
                }
            }
            // Unlike the read methods, no finish flag is touched here; only the request flag
            // follows whether anything survived filtering.
            if (PrepareToSetBitValueData.Count > 0)
            {
                ControllerSetBitValue = true;
            }
            else
            {
                ControllerSetBitValue = false;
            }
        }

        /// <summary>
        /// Bit-read counterpart of ExeReadWordValue, with its own list, arrays and flags, so word
        /// and bit monitoring can be queued at the same time without overwriting each other.
        /// </summary>
        public override void ExeReadBitValue(List<RegisterDataInfo> BitRegisterList)
        {
            PrepareToReadBitValueData.Clear();

            foreach (RegisterDataInfo BitRegisterData in BitRegisterList)
            {
                BitRegisterData.RegisterName = BitRegisterData.RegisterName.ToUpper();
                RegisterDataInfo TargetRegData = new RegisterDataInfo();

                string RegisterSubGroupName;

                ushort DvpRegisterCommunicationAddress;

                if (GetRegisterCommunicationAddress(BitRegisterData.RegisterName, out RegisterSubGroupName, out DvpRegisterCommunicationAddress))
                {
                    TargetRegData.copyRegisterValue(BitRegisterData);
                    TargetRegData.DVPRegisterAddress = DvpRegisterCommunicationAddress;
                    PrepareToReadBitValueData.Add(TargetRegData);
                }
            }

            if (Q_All_Bit_Address != null)
            {
                Q_All_Bit_Address = null;
            }

            if (Q_All_Bit_RegName != null)
            {
                Q_All_Bit_RegName = null;
            }

            // The arrays are rebuilt on every call and indexed in step with
            // PrepareToReadBitValueData, so an earlier bit job is fully replaced.
            Q_All_Bit_Address = new ushort[PrepareToReadBitValueData.Count];
            Q_All_Bit_RegName = new string[PrepareToReadBitValueData.Count];

            for (int index = 0; index < PrepareToReadBitValueData.Count; index++)
            {
                Q_All_Bit_RegName[index] = PrepareToReadBitValueData[index].RegisterName;
                Q_All_Bit_Address[index] = PrepareToReadBitValueData[index].DVPRegisterAddress;
            }



            // An empty bit list counts as finished monitoring and clears the request flag.
            if (PrepareToReadBitValueData.Count > 0)
            {
                FinishMonitoringBitRegister = false;
                ControllerGetBitValue = true;
            }
            else
            {
                FinishMonitoringBitRegister = true;
                ControllerGetBitValue = false;
            }
        }

        /// <summary>
        /// Range requests are copied as given, with no address resolution or name normalising. The
        /// request flag is only raised here: an empty list clears ReadWordDVPRegisterRangeList but
        /// leaves ControllerGetValueList at whatever it already held.
        /// </summary>
        public override void ExeReadWordValueList(List<DVPRegisterRange> DVPRegisterRangeList)
        {
            ReadWordDVPRegisterRangeList.Clear();
            foreach (DVPRegisterRange DVPRegisterData in DVPRegisterRangeList)
            {
                DVPRegisterRange TargetRegData = new DVPRegisterRange();
                TargetRegData.copyRegisterValue(DVPRegisterData);

                ReadWordDVPRegisterRangeList.Add(TargetRegData);
            }

            if (ReadWordDVPRegisterRangeList.Count > 0)
            {
                ControllerGetValueList = true;
            }
        }

        /// <summary>
        /// Bit-range read, built the same way as the word-range read; an empty list leaves
        /// ControllerGetBitValueList unchanged.
        /// </summary>
        public override void ExeReadBitValueList(List<DVPRegisterRange> DVPRegisterRangeList)
        {
            ReadBitDVPRegisterRangeList.Clear();

            foreach (DVPRegisterRange DVPRegisterData in DVPRegisterRangeList)
            {
                DVPRegisterRange TargetRegData = new DVPRegisterRange();
                TargetRegData.copyRegisterValue(DVPRegisterData);

                ReadBitDVPRegisterRangeList.Add(TargetRegData);
            }

            if (ReadBitDVPRegisterRangeList.Count > 0)
            {
                ControllerGetBitValueList = true;
            }
        }

        /// <summary>
        /// Word-range write job; entries are copied one by one into SetWordDVPRegisterRangeList,
        /// and only a non-empty result raises ControllerSetValueList.
        /// </summary>
        public override void ExeSetWordValueList(List<DVPRegisterRange> DVPRegisterRangeList)
        {
            SetWordDVPRegisterRangeList.Clear();

            foreach (DVPRegisterRange DVPRegisterData in DVPRegisterRangeList)
            {
                DVPRegisterRange TargetRegData = new DVPRegisterRange();
                TargetRegData.copyRegisterValue(DVPRegisterData);

                SetWordDVPRegisterRangeList.Add(TargetRegData);
            }

            if (SetWordDVPRegisterRangeList.Count > 0)
            {
                ControllerSetValueList = true;
            }
        }

        /// <summary>
        /// Bit-range write job; an empty input empties SetBitDVPRegisterRangeList without lowering
        /// ControllerSetBitValueList.
        /// </summary>
        public override void ExeSetBitValueList(List<DVPRegisterRange> DVPRegisterRangeList)
        {
            SetBitDVPRegisterRangeList.Clear();

            foreach (DVPRegisterRange DVPRegisterData in DVPRegisterRangeList)
            {
                DVPRegisterRange TargetRegData = new DVPRegisterRange();
                TargetRegData.copyRegisterValue(DVPRegisterData);

                SetBitDVPRegisterRangeList.Add(TargetRegData);
            }

            if (SetBitDVPRegisterRangeList.Count > 0)
            {
                ControllerSetBitValueList = true;
            }
        }

        /// <summary>
        /// Only records the upper-cased register name and raises the rising-trigger flag; the
        /// trigger itself is carried out by whatever consumes the flag.
        /// </summary>
        public override void ExeControllerRegisterRisingTrigger(string RegisterName)
        {
            RegisterName = RegisterName.ToUpper();
            this.RisingTriggerRegisterName = RegisterName;
            this.ControllerRegisterRisingTrigger = true;
        }

        /// <summary>
        /// Falling-trigger counterpart; the name and flag are kept apart from the rising ones, so
        /// both can be pending at once.
        /// </summary>
        public override void ExeControllerRegisterFallingTrigger(string RegisterName)
        {
            RegisterName = RegisterName.ToUpper();
            this.FallingTriggerRegisterName = RegisterName;
            this.ControllerRegisterFallingTrigger = true;
        }

        /// <summary>
        /// Controller_Information runs before the checksum is stored and the compare flag raised,
        /// so whatever it starts is set up before the checksum compare is requested.
        /// </summary>
        public override void ExeControllerCompareCheckSum(ushort checksum)
        {
            Controller_Information();
            CompareChecksum = checksum;
            ControllerCompareChecksum = true;
        }

        /// <summary>
        /// Runs only when the current sub-action is SetPLCRun; any other sub-action skips the I/O
        /// and just returns control through CheckMainAction.
        /// </summary>
        private void dispatch_ControllerRun()
        {
            if (this.CurrentSubAct == SubAction.SetPLCRun)
            {
                regAddressHex = VFDCommRegAddressBase.RelayM(1072);

                // Success reports RUN with a Connection result. On failure, the coil is read back
                // so the caller learns the real state, reported as NoSupport.
                if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, true, out exception))
                {
                    this.InvokeAsyncOnFinishEvent(OnFinishSetPLCRunEvent, CPUStatus.RUN, ResultStatus.Connection);

                }
                else
                {
                    byte[] value;
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(regAddressHex, 1, out value, out exception))
                    {
                        // Only the first returned byte is checked: exactly 0x30 maps to STOP and
                        // any other value to RUN.
                        CPUStatus CurrentStatus = value[0] == 0x30 ? CPUStatus.STOP : CPUStatus.RUN;
                        this.InvokeAsyncOnFinishEvent(OnFinishSetPLCRunEvent, CurrentStatus, ResultStatus.NoSupport);
                    }
                    else
                    {
                        this.InvokeAsyncOnFinishEvent(OnFinishSetPLCRunEvent, CPUStatus.UNKNOWN, ResultStatus.NoSupport);
                    }
                }

                // CheckMainAction is called on every path, so the main action always moves on
                // whether the write worked or not.
                CheckMainAction();
            }
            else
            {
                CheckMainAction();
            }
        }

        /// <summary>
        /// Mirror of the run step for SetPLCStop: the same coil is written false, with the same
        /// read-back fallback and the same 0x30 test when the write fails.
        /// </summary>
        private void dispatch_ControllerStop()
        {
            if (this.CurrentSubAct == SubAction.SetPLCStop)
            {
                regAddressHex = VFDCommRegAddressBase.RelayM(1072);

                if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, false, out exception))
                {
                    this.InvokeAsyncOnFinishEvent(OnFinishSetPLCStopEvent, CPUStatus.STOP, ResultStatus.Connection);

                }
                else
                {
                    byte[] value;
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(regAddressHex, 1, out value, out exception))
                    {
                        CPUStatus CurrentStatus = value[0] == 0x30 ? CPUStatus.STOP : CPUStatus.RUN;
                        this.InvokeAsyncOnFinishEvent(OnFinishSetPLCStopEvent, CurrentStatus, ResultStatus.NoSupport);
                    }
                    else
                    {
                        this.InvokeAsyncOnFinishEvent(OnFinishSetPLCStopEvent, CPUStatus.UNKNOWN, ResultStatus.NoSupport);
                    }
                }

                CheckMainAction();
            }
            else
            {
                CheckMainAction();
            }

        }

        /// <summary>
        /// Controller-information state machine. Each case runs one step, sets CurrentSubAct to the
        /// next step before the I/O, and calls RunSubAction. The order from GetCOMData is GetM1072,
        /// EMBURead, GetD1024, GetScanTime, GetD1119_VFD, GetD1005, GetM1008, then optionally
        /// GetM1004, then Success. Any failed read sets exceptionCode and Failure instead.
        /// </summary>
        private void dispatch_ControllerInfoProcess()
        {
            string protocol_D1036 = "xxxx";
            string protocol_D1120 = "xxxx";
            string protocol_D1109 = "xxxx";
            short WPLCprotocol;
            byte WPLCexception;

            switch (CurrentSubAct)
            {
                // GetCOMData goes straight to GetM1072, so the D1036/D1120/D1109 steps run only
                // when the sub-action starts at GetD1036.
                case SubAction.GetCOMData:
                    CurrentSubAct = SubAction.GetM1072;
                    RunSubAction();
                    break;

                case SubAction.GetD1036:
                    CurrentSubAct = SubAction.GetD1120;
                    regAddressHex = VFDCommRegAddressBase.RelayD(1036);
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetWord(regAddressHex, out WPLCprotocol, out WPLCexception) && protocol_D1036 != "xxxx")
                    {
                        protocol_D1036 = protocol_D1036 + " " + GetCommProtocol(WPLCprotocol);
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.GetD1120:
                    CurrentSubAct = SubAction.GetD1109;
                    regAddressHex = VFDCommRegAddressBase.RelayD(1120);
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetWord(regAddressHex, out WPLCprotocol, out WPLCexception) && protocol_D1120 != "xxxx")
                    {
                        protocol_D1120 = protocol_D1120 + " " + GetCommProtocol(WPLCprotocol);
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.GetD1109:
                    CurrentSubAct = SubAction.GetM1072;
                    regAddressHex = VFDCommRegAddressBase.RelayD(1109);
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetWord(regAddressHex, out WPLCprotocol, out WPLCexception) && protocol_D1109 != "xxxx")
                    {
                        protocol_D1109 = protocol_D1109 + " " + GetCommProtocol(WPLCprotocol);
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                // Sets the run/stop state from bit 0 of the first coil byte. GetM1008 can later
                // overwrite it with RUN_IO_ERROR.
                case SubAction.GetM1072:
                    CurrentSubAct = SubAction.EMBURead;
                    regAddressHex = VFDCommRegAddressBase.RelayM(1072);
                    byte[] WPLCValue;
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(regAddressHex, 1, out WPLCValue, out exception))
                    {
                        if ((WPLCValue[0] & 0x01) == 0x01)   //  ON
                        {
                            PLCsysData.AH_PLC_State = ControllerState.Run;
                        }
                        else                        //  OFF
                        {
                            PLCsysData.AH_PLC_State = ControllerState.Stop;
                        }
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                // Finds the CPU version and fills MachineVersion1/2. GetD1024 passes these to
                // CheckSupportFunction, so this step has to run before it.
                case SubAction.EMBURead:
                    CurrentSubAct = SubAction.GetD1024;
                    short CPUModel = -1;
                    short FWVersion = -1;
                    short EmbeddedVersion = -1;
                    short MachineSeries = -1;
                    short MachineName = -1;
                    // The device-ID query is tried first; only if it fails does the code fall back
                    // to reading D1001 directly.
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryReadDeviceId(out CPUModel,
                                                                                    out FWVersion,
                                                                                    out EmbeddedVersion,
                                                                                    out MachineSeries,
                                                                                    out MachineName,
                                                                                    out exception))
                    {
                        EMBU_VersionGet(EmbeddedVersion, MachineSeries);

                        // Only the listed MachineSeries values are accepted on the device-ID path.
                        // EMBU_VersionGet runs first, so the test uses the series it just stored,
                        // and any other series fails with code 0200.0004.
                        if (PLCsysData.MachineSeries == 0x03 || PLCsysData.MachineSeries == 0x08 || PLCsysData.MachineSeries == 0x0C || PLCsysData.MachineSeries == 0x0D ||
                            PLCsysData.MachineSeries == 0x09 || PLCsysData.MachineSeries == 0x06 || PLCsysData.MachineSeries == 0x10 || PLCsysData.MachineSeries == 0x11)
                        {
                            MachineVersion1 = (ushort)CPUModel;
                            MachineVersion2 = (ushort)FWVersion;
                            // The raw FWVersion word is kept in MachineVersion2, and only its top
                            // 4 bits become the minor number. For example, CPUModel 1 and
                            // FWVersion 0x2000 give 0x2000 >> 12 = 2 and the text "V1.2".
                            FWVersion = (short)((ushort)FWVersion >> 12);
                            PLCsysData.CPUVersion = "V" + CPUModel.ToString() + "." + FWVersion.ToString();
                        }
                        else
                        {
                            exceptionCode = "0200.0004";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        regAddressHex = VFDCommRegAddressBase.RelayD(1001);
                        byte VersionException;
                        byte[] HighLowbyteArray;
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 2, out HighLowbyteArray, out VersionException, false))
                        {
                            short VerNumber = BitConverter.ToInt16(HighLowbyteArray, 0);
                            // Only the top three bits (mask 0xE000) of the D1001 word go to
                            // VersionGet. BitConverter.ToInt16 uses the host byte order, so on a
                            // little-endian host byte 0 is the low byte.
                            VersionGet((ushort)(VerNumber & 0xE000));
                            MachineVersion1 = 0;
                            MachineVersion2 = 0;

                            // The major and minor numbers come from the two nibbles of byte 1. For
                            // example, 0x23 gives MachineVersion1 = 2 and MachineVersion2 = 3,
                            // which is then shifted to 0x3000, and the text becomes "V2.3".
                            short HexValue = HighLowbyteArray[1];
                            MachineVersion1 = (ushort)(HexValue >> 4);
                            MachineVersion2 = (ushort)(HexValue & 0x0f);
                            // The minor value is moved into the top 4 bits, the same place it sits
                            // in the raw FWVersion word on the device-ID path, so
                            // CheckSupportFunction sees one layout either way. For example, 1
                            // becomes 0x1000; the version text shows the unshifted minor value.
                            MachineVersion2 <<= 12;
                            PLCsysData.CPUVersion = "V" + MachineVersion1.ToString() + "." + (MachineVersion2 >> 12).ToString();
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    RunSubAction();
                    break;


                // Reads D1024 to pick USB or serial port, then runs CheckSupportFunction and the
                // second-protocol password and ID-lock queries. A failed D1024 read sets Failure
                // but does not stop the later queries in this step.
                case SubAction.GetD1024:
                    {
                        CurrentSubAct = SubAction.GetScanTime;
                        regAddressHex = VFDCommRegAddressBase.RelayD(1024);
                        byte exception;
                        byte[] HighLowbyteArray;
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 2, out HighLowbyteArray, out exception, false))
                        {
                            // Only the first byte is tested: 0x02 or 0x03 selects USB, and any
                            // other value selects the serial port type.
                            if (HighLowbyteArray[0] == 0x02 || HighLowbyteArray[0] == 0x03)
                            {
                                PLC_COM = (int)CommPortType.USB;
                            }
                            else
                            {
                                PLC_COM = (int)CommPortType.CommPort;
                            }
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }

                        // Fills PLCFuncFlag from the series, name and the versions found in
                        // EMBURead; the SupportPWD test below depends on it.
                        CheckSupportFunction(PLCsysData.MachineSeries, PLCsysData.MachineName, MachineVersion1, MachineVersion2);

                        byte[] recvBuf;

                        // The password queries are skipped entirely when the function flags say
                        // password support is absent; the ID-lock query below runs either way.
                        if (PLCFuncFlag.SupportPWD)
                        {
                            Array.Clear(SendDataBuf, 0, 210);
                            SendDataBuf[0] = 0x01;
                            SendDataBufPt = 1;

                            // The shared buffer is cleared for its first 210 bytes and given a
                            // one-byte payload of 0x01 (SendDataBufPt = 1). The first reply goes
                            // to CheckPasswordLock, and the second transfer reuses the same
                            // payload.
                            if (secondProtocolLib.SecondTransfer(
                                                        SlaveID,
                                                        0x64,
                                                        0x01,
                                                        0x0c,
                                                        SendDataBuf,
                                                        SendDataBufPt,
                                                        out recvBuf))
                            {
                                CheckPasswordLock(recvBuf);

                                if (secondProtocolLib.SecondTransfer(
                                                            SlaveID,
                                                            0x64,
                                                            0x01,
                                                            0x25,
                                                            SendDataBuf,
                                                            SendDataBufPt,
                                                            out recvBuf))
                                {
                                    short RemainCount = 0x00;
                                    // Byte 5 of the reply holds the remaining count. Any non-zero
                                    // value marks count support in PLCsysData, and zero marks it
                                    // unsupported.
                                    if (recvBuf[5] != 0x00)
                                    {
                                        RemainCount = recvBuf[5];
                                        PLCsysData.SupportPWDCount = true;
                                    }
                                    else
                                    {
                                        RemainCount = 0x00;
                                        PLCsysData.SupportPWDCount = false;
                                    }

                                    // The count is stored only when PasswdLock equals 0x10 and
                                    // PLCFuncFlag also reports count support; this is a different
                                    // flag from the PLCsysData one set just above.
                                    if (PLCsysData.PasswdLock == 0x10 && PLCFuncFlag.SupportPWDCount)
                                    {
                                        PLCsysData.PWDRemainCount = RemainCount;
                                    }
                                }
                                else
                                {
                                    exceptionCode = "0200.0007";
                                    CurrentSubAct = SubAction.Failure;
                                }
                            }
                            else
                            {
                                exceptionCode = "0200.0007";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }

                        // The buffer is cleared again so nothing from the password queries leaks
                        // into this request, whose single payload byte is 0x00.
                        Array.Clear(SendDataBuf, 0, 210);
                        SendDataBuf[0] = 0x00;
                        SendDataBufPt = 1;

                        if (secondProtocolLib.SecondTransfer(SlaveID,
                                                0x64,
                                                0x01,
                                                0x2a,
                                                SendDataBuf,
                                                SendDataBufPt,
                                                out recvBuf))
                        {
                            // Byte 5 must be exactly 0x00 or 0xff; any other value is treated as a
                            // failed read rather than guessed.
                            if (recvBuf[5] == 0x00)
                            {
                                PLCsysData.PLCIDLock = 0x00;
                            }
                            else if (recvBuf[5] == 0xff)
                            {
                                PLCsysData.PLCIDLock = 0x01;
                            }
                            else
                            {
                                exceptionCode = "0200.0007";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                    }
                    break;

                // D1010 is read as three 16-bit words at offsets 0, 2 and 4, for average, minimum
                // and maximum scan time in units of 0.1. For example, a raw 125 becomes 12.5 and
                // is shown as "12.5".
                case SubAction.GetScanTime:
                    {
                        CurrentSubAct = SubAction.GetD1119_VFD;
                        regAddressHex = VFDCommRegAddressBase.RelayD(1010);
                        byte exception1;
                        byte[] HighLowbyteArray1;
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 6, out HighLowbyteArray1, out exception1, false))
                        {
                            float Get_CalScanTime = (float)(Convert.ToSingle(BitConverter.ToInt16(HighLowbyteArray1, 0)) * 0.1);
                            PLCsysData.AvgScanTime = Get_CalScanTime.ToString("0.0");

                            Get_CalScanTime = (float)(Convert.ToSingle(BitConverter.ToInt16(HighLowbyteArray1, 2)) * 0.1);
                            PLCsysData.MinScanTime = Get_CalScanTime.ToString("0.0");

                            Get_CalScanTime = (float)(Convert.ToSingle(BitConverter.ToInt16(HighLowbyteArray1, 4)) * 0.1);
                            PLCsysData.MaxScanTime = Get_CalScanTime.ToString("0.0");
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                    }
                    break;

                // Of the six bytes read from D1119, only the third word (offset 4) is used, as the
                // station ID.
                case SubAction.GetD1119_VFD:
                    {
                        CurrentSubAct = SubAction.GetD1005;
                        regAddressHex = VFDCommRegAddressBase.RelayD(1119);
                        byte exception2;
                        byte[] HighLowbyteArray2;
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 6, out HighLowbyteArray2, out exception2, false))
                        {
                            short StationID = BitConverter.ToInt16(HighLowbyteArray2, 4);
                            PLCsysData.StationID = StationID;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                    }
                    break;

                // The firmware date word is formatted as at least five digits and its first four
                // digits are shown as "xx/xx". For example, 12345 gives "12/34", and 901 pads to
                // "00901" and gives "00/90".
                case SubAction.GetD1005:
                    {
                        CurrentSubAct = SubAction.GetM1008;
                        regAddressHex = VFDCommRegAddressBase.RelayD(1005);
                        byte exception3;
                        byte[] HighLowbyteArray3;
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 2, out HighLowbyteArray3, out exception3, false))
                        {
                            short FirmwareDate = BitConverter.ToInt16(HighLowbyteArray3, 0);
                            string date = FirmwareDate.ToString("D5");
                            string FWCodingDate = date.Substring(0, 2) + "/" + date.Substring(2, 2);
                            PLCsysData.FirmWareDate = FWCodingDate;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                    }
                    break;

                // This step sets its own next sub-action only after a successful read, because the
                // next step depends on the series.
                case SubAction.GetM1008:
                    {
                        regAddressHex = VFDCommRegAddressBase.RelayM(1008);
                        byte[] HighLowbyteArray3;
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(regAddressHex, 1, out HighLowbyteArray3, out exception))
                        {
                            // A set bit 0 overrides the Run/Stop state from GetM1072 with
                            // RUN_IO_ERROR; a clear bit leaves that state as it was.
                            if ((HighLowbyteArray3[0] & 0x01) == 0x01)
                            {
                                PLCsysData.AH_PLC_State = ControllerState.RUN_IO_ERROR;
                            }
                            // Series 0x03 goes straight to Success and skips the M1004
                            // syntax-error check; every other series goes on to GetM1004.
                            if (PLCsysData.MachineSeries == 0x03)
                            {
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.GetM1004;
                            }
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                    }
                    break;

                // Success is set and ErrorAddress cleared before reading, so a clean read with no
                // error flag ends in Success with address 0.
                case SubAction.GetM1004:
                    {
                        CurrentSubAct = SubAction.Success;
                        PLCsysData.ErrorAddress = 0x00;
                        regAddressHex = VFDCommRegAddressBase.RelayM(1004);
                        byte[] HighLowbyteArray4;
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(regAddressHex, 1, out HighLowbyteArray4, out exception))
                        {
                            // An odd first byte means bit 0 is set. For example, 0x01 or 0x03
                            // raises SyntaxErrorFlag and reads D1137 for the error address, while
                            // 0x02 does not.
                            if (HighLowbyteArray4[0] % 2 != 0)
                            {
                                PLCsysData.SyntaxErrorFlag = true;
                                regAddressHex = VFDCommRegAddressBase.RelayD(1137);
                                byte exception3;
                                byte[] HighLowbyteArray3;
                                // The two bytes are read as a signed word and then cast to ushort,
                                // so a raw value such as 0xFFFF is kept as 65535 instead of -1.
                                if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 2, out HighLowbyteArray3, out exception3, false))
                                {
                                    PLCsysData.ErrorAddress = (ushort)BitConverter.ToInt16(HighLowbyteArray3, 0);
                                }
                                else
                                {
                                    exceptionCode = "0200.0007";
                                    CurrentSubAct = SubAction.Failure;
                                }
                            }
                            else
                            {
                                PLCsysData.SyntaxErrorFlag = false;
                            }
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                    }
                    break;

                // Reports the collected PLCsysData together with the current exceptionCode and a
                // Connection result, then hands control back to the main action.
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(OnFinishGetControllerInformation, PLCsysData, exceptionCode, ResultStatus.Connection);
                    CheckMainAction();
                    break;

                // Failure reports the same PLCsysData, which may be partly filled by the steps
                // that ran, with exceptionCode and a NoSupport result.
                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(OnFinishGetControllerInformation, PLCsysData, exceptionCode, ResultStatus.NoSupport);
                    CheckMainAction();
                    break;

                // An unexpected sub-action raises no event and only returns control.
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Reset state machine: the M1072 coil is first written false, then the reset request is
        /// sent over the second protocol and the coil is read back to report the state.
        /// </summary>
        private void dispatch_ControllerResetModeProcess()
        {

            switch (CurrentSubAct)
            {

                // regAddressHex is set to M1072 here and is not reassigned in ResetPLC, so the
                // read-back in the next step depends on this step having run first.
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ResetPLC;
                    regAddressHex = VFDCommRegAddressBase.RelayM(1072);
                    if (!IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, false, out exception))
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                // The reset request carries no payload: the buffer is cleared and the length is
                // set to zero.
                case SubAction.ResetPLC:
                    Array.Clear(SendDataBuf, 0, 210);
                    SendDataBufPt = 0;

                    byte[] SendRecvBuf, ResetRecvBuf;

                    // This overload returns two buffers. The coil state is re-read only when they
                    // match byte for byte.
                    if (secondProtocolLib.SecondTransfer(
                                SlaveID,
                                0x64,
                                0x01,
                                0x14,
                                SendDataBuf,
                                SendDataBufPt,
                                out SendRecvBuf,
                                out ResetRecvBuf))
                    {
                        byte[] Res;
                        if (ResetRecvBuf.SequenceEqual(SendRecvBuf) && IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(regAddressHex, 1, out Res, out exception))
                        {
                            if ((Res[0] & 0x01) == 0x01)  //  ON
                            {
                                PLCsysData.AH_PLC_State = ControllerState.Run;
                            }
                            else                        //  OFF
                            {
                                PLCsysData.AH_PLC_State = ControllerState.Stop;
                            }
                        }
                        // Success is set whenever the transfer itself worked, even if the buffers
                        // differ or the read-back fails. In that case AH_PLC_State keeps its
                        // earlier value.
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                // The success event carries the state name as a string. The failure event carries
                // exceptionCode in that same place.
                case SubAction.Success:
                    this.InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent, PLCsysData.AH_PLC_State.ToString(), ResultStatus.Connection);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    this.InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent, exceptionCode, ResultStatus.NoSupport);
                    CheckMainAction();
                    break;

                // Any sub-action other than the four handled ones reports an empty string with an
                // Unknown result before returning control.
                default:
                    this.InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }
        #endregion

    }
}
