/*
 * Reads and writes controller registers over Modbus through four step-by-step dispatchers that
 * share CurrentSubAct. Each step does one exchange, picks the next sub-action and hands over to
 * RunSubAction. A run ends in Success or Failure, which raises a finish event and calls
 * CheckMainAction. The word and bit monitors follow the same sequence for each chunk of names:
 * write the address list into the Q area, write its length, switch on an activation coil, then
 * read the values back. The set-bit dispatcher writes one coil per step, and the value-list
 * dispatcher reads D, C and T ranges in short runs while reporting progress.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.ProcessVFD.Process;
using System;

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        /// <summary>
        /// Fills MonitorWordDictionary with the values of every name in Q_All_Word_RegName, using
        /// the addresses in Q_All_Word_Address with the same index. The names are handled in chunks
        /// of at most ValMaxQ, and the PrepareToReadValueDataStartPos and
        /// PrepareToReadValueDataCount cursor carries over between steps. PrepareToReadValueData
        /// only decides whether a run starts.
        /// </summary>
        private void dispatch_ControllerGetValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // An empty request list goes to Sub_NoAction. That value has no case of its
                    // own, so it falls to the default branch and reports Failure with an empty
                    // dictionary.
                    if (PrepareToReadValueData.Count > 0)
                    {
                        CurrentSubAct = SubAction.GetD1024;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    // Resetting the cursor and clearing the dictionary makes each run start from
                    // the first name and drops values from any earlier run.
                    PrepareToReadValueDataStartPos = 0;
                    PrepareToReadValueDataCount = 0;
                    MonitorWordDictionary.Clear();
                    // ValMaxQ caps the entries in one chunk, and ReadWordValue also splits a chunk
                    // at ValMaxQ / 2.
                    ValMaxQ = 100;
                    if (PLCsysData == null)                      //判斷是否有抓到通訊
                    {
                        // This overrides the sub-action chosen above, so the run fails before any
                        // request is sent.
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.GetD1024:
                    // The next step is set before the read, so only the failure branch below has
                    // to change it.
                    CurrentSubAct = SubAction.Q_WriteRegieterAddr;
                    regAddressHex = VFDCommRegAddressBase.RelayD(1024);
                    byte temp;
                    byte[] sysType;
                    // The two bytes read from D1024 pick one of three address layouts. A first
                    // byte of 0x2 wins; otherwise a second byte of 0x3 is checked; otherwise the
                    // last layout applies. Each layout sets the count register, the first
                    // address-list register, the first result register and the activation coil.
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 2, out sysType, out temp, false))
                    {
                        switch (sysType[0])
                        {
                            case 0x2:
                                Q_WriteWordCountAddress = 920;
                                Q_WriteWordStartAddress = 921;
                                Q_ReadWordStartAddress = 1100;
                                Q_WordActivateMdevice = 1080;
                                break;
                            default:
                                switch (sysType[1])
                                {
                                    case 0x3:
                                        Q_WriteWordCountAddress = 2270;
                                        Q_WriteWordStartAddress = 2271;
                                        Q_ReadWordStartAddress = 2450;
                                        Q_WordActivateMdevice = 1058;
                                        break;
                                    default:
                                        Q_WriteWordCountAddress = 220;
                                        Q_WriteWordStartAddress = 221;
                                        Q_ReadWordStartAddress = 400;
                                        Q_WordActivateMdevice = 1024;
                                        break;
                                }
                                break;
                        }
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    // The first chunk is the smaller of the name count and ValMaxQ, for example
                    // 100 for 230 names or 40 for 40 names. This still runs after a failed D1024
                    // read, but the Failure step then ends the run.
                    PrepareToReadValueDataStartPos = 0;
                    if (Q_All_Word_RegName.Length < ValMaxQ)
                    {
                        PrepareToReadValueDataCount = Q_All_Word_RegName.Length;
                    }
                    else
                    {
                        PrepareToReadValueDataCount = ValMaxQ;
                    }
                    RunSubAction();
                    break;
                case SubAction.Q_WriteRegieterAddr:
                    // Two bytes per address, so a chunk of 100 needs a 200-byte buffer.
                    byte[] BuffQ_Address = new byte[PrepareToReadValueDataCount * 2];
                    int iMaxByteLength;
                    {
                        int i = PrepareToReadValueDataStartPos;
                        int iArrayCount = 0;
                        // The k-th address of the chunk lands at bytes 2k and 2k+1. Before that,
                        // SwapByteArray reverses the BitConverter byte order, so on a
                        // little-endian machine each address goes out high byte first, as Modbus
                        // registers carry it.
                        while (i < PrepareToReadValueDataCount + PrepareToReadValueDataStartPos)
                        {
                            byte[] addressAry = BitConverter.GetBytes(Q_All_Word_Address[i]);
                            CommProcessUtilies.SwapByteArray(ref addressAry);
                            Array.Copy(addressAry, 0, BuffQ_Address, iArrayCount * 2, 2);
                            i++;
                            iArrayCount++;
                        }
                    }
                    // The address list is written from the write-start register of the selected
                    // layout.
                    regAddressHex = VFDCommRegAddressBase.RelayQ(Q_WriteWordStartAddress);

                    iMaxByteLength = 54;
                    // 54 is passed as the maximum byte length, and the whole chunk buffer is
                    // handed over in one call.
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValueByMaxLen(iMaxByteLength, regAddressHex, BuffQ_Address, out exception, true))
                    {
                        CurrentSubAct = SubAction.Q_WriteRegieterCount;
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.Q_WriteRegieterCount:
                    {
                        // The count is a single 16-bit value, byte-swapped like the addresses. It
                        // is written after the address list and before the coil.
                        byte[] QNum = BitConverter.GetBytes((ushort)PrepareToReadValueDataCount);
                        CommProcessUtilies.SwapByteArray(ref QNum);
                        regAddressHex = VFDCommRegAddressBase.RelayQ(Q_WriteWordCountAddress);
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValue(regAddressHex, QNum, out exception, true))
                        {
                            CurrentSubAct = SubAction.SetM1024On;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        break;
                    }
                case SubAction.SetM1024On:
                    // The coil is switched on only after the address list and its count are in
                    // place; reading follows in the next step.
                    regAddressHex = VFDCommRegAddressBase.RelayM(Q_WordActivateMdevice);
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, true, out exception))
                    {
                        CurrentSubAct = SubAction.ReadWordValue;
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.ReadWordValue:
                    {
                        // Here the count is at most ValMaxQ, so it fits an Int16. Each entry takes
                        // four bytes of reply.
                        Int16 QNum = (Int16)PrepareToReadValueDataCount;
                        byte BlockNo;
                        byte[] BuffQ = new byte[QNum * 4];

                        // Chunks of up to ValMaxQ / 2 = 50 entries are read in one request. Larger
                        // chunks are read as 50 entries and then the rest.
                        if (QNum <= ValMaxQ / 2)
                        {
                            regAddressHex = VFDCommRegAddressBase.RelayQ(Q_ReadWordStartAddress);
                            // The request passes QNum * 2 and QNum * 4 as its sizes; for example,
                            // 30 entries give 60 and 120.
                            if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, QNum * 2, QNum * 4, out BuffQ, out BlockNo, false))
                            {
                                if (WordRegUnpack.UnpackQBufWord(BuffQ, ref Q_All_Word_RegName, PrepareToReadValueDataStartPos, PrepareToReadValueDataCount, ref MonitorWordDictionary))
                                {
                                    // With 230 names the chunks are start 0 count 100, start 100
                                    // count 100 and start 200 count 30. After the last chunk 230
                                    // is not below 230, so the run succeeds.
                                    int iReadCount = PrepareToReadValueDataStartPos + PrepareToReadValueDataCount;
                                    if (iReadCount < Q_All_Word_RegName.Length)
                                    {
                                        // Going back to Q_WriteRegieterAddr repeats the address,
                                        // count, coil and read sequence for the next chunk.
                                        CurrentSubAct = SubAction.Q_WriteRegieterAddr;
                                        int iRest = Q_All_Word_RegName.Length - iReadCount;
                                        if (iRest < ValMaxQ)
                                        {
                                            PrepareToReadValueDataCount = iRest;
                                        }
                                        else
                                        {
                                            PrepareToReadValueDataCount = ValMaxQ;
                                        }
                                        PrepareToReadValueDataStartPos = iReadCount;
                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Success;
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
                        else
                        {
                            // First half: 50 entries from the result start register, unpacked at
                            // the chunk's start position.
                            regAddressHex = VFDCommRegAddressBase.RelayQ(Q_ReadWordStartAddress);
                            Int16 ToByteLen = (Int16)(ValMaxQ / 2);
                            if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, ToByteLen * 2, ToByteLen * 4, out BuffQ, out BlockNo, false))
                            {
                                if (!WordRegUnpack.UnpackQBufWord(BuffQ, ref Q_All_Word_RegName, PrepareToReadValueDataStartPos, ToByteLen, ref MonitorWordDictionary))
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
                            // Second half: read from the result start register plus 50, for QNum
                            // minus 50 entries (50 for a full chunk of 100), unpacked at StartPos
                            // + 50.
                            regAddressHex = VFDCommRegAddressBase.RelayQ((ushort)(Q_ReadWordStartAddress + ValMaxQ / 2));
                            Int16 RestByteLen = (Int16)(QNum - ValMaxQ / 2);
                            // Checking for Failure first skips the second read when the first half
                            // failed, so that Failure is kept.
                            if (CurrentSubAct != SubAction.Failure && IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, RestByteLen * 2, RestByteLen * 4, out BuffQ, out BlockNo, false))
                            {
                                if (WordRegUnpack.UnpackQBufWord(BuffQ, ref Q_All_Word_RegName, PrepareToReadValueDataStartPos + ValMaxQ / 2, RestByteLen, ref MonitorWordDictionary))
                                {
                                    // The cursor advances by the whole chunk, since the two halves
                                    // together cover PrepareToReadValueDataCount entries.
                                    int iReadCount = PrepareToReadValueDataStartPos + PrepareToReadValueDataCount;
                                    if (iReadCount < Q_All_Word_RegName.Length)
                                    {
                                        CurrentSubAct = SubAction.Q_WriteRegieterAddr;
                                        int iRest = Q_All_Word_RegName.Length - iReadCount;
                                        if (iRest < ValMaxQ)
                                        {
                                            PrepareToReadValueDataCount = iRest;
                                        }
                                        else
                                        {
                                            PrepareToReadValueDataCount = ValMaxQ;
                                        }
                                        PrepareToReadValueDataStartPos = iReadCount;
                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Success;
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
                        RunSubAction();
                        break;
                    }
                case SubAction.Success:
                    // The event carries the dictionary filled across all chunks.
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterEvent, MonitorWordDictionary, ResultStatus.Success);
                    FinishMonitoringWordRegister = true;
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    // A partly filled dictionary is cleared, so listeners get an empty result with
                    // Failure.
                    FinishMonitoringWordRegister = true;
                    MonitorWordDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterEvent, MonitorWordDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Any other sub-action, including Sub_NoAction from an empty request list,
                    // ends the same way as Failure.
                    FinishMonitoringWordRegister = true;
                    MonitorWordDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishWordMonitorRegisterEvent, MonitorWordDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Writes each entry of PrepareToSetBitValueData as one coil, one entry per step, with
        /// PrepareToSetBitValueDataStartPos as the cursor. The first byte of an entry's value
        /// decides on or off, and the outcome goes to OnFinishSetBitValueEvent together with
        /// CommunicationMsg.
        /// </summary>
        private void dispatch_ControllerSetBitValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // Clearing the message means a Success event carries an empty message rather
                    // than text left from an earlier run.
                    CommunicationMsg = "";
                    if (PrepareToSetBitValueData.Count > 0)
                    {
                        CurrentSubAct = SubAction.SetBitRegisterValue;
                    }
                    else
                    {
                        CommunicationMsg = "There is no data to be set";
                        CurrentSubAct = SubAction.Failure;
                    }
                    PrepareToSetBitValueDataStartPos = 0;
                    RunSubAction();
                    break;
                case SubAction.SetBitRegisterValue:
                    if (PrepareToSetBitValueDataStartPos < PrepareToSetBitValueData.Count)
                    {
                        string RegName = PrepareToSetBitValueData[PrepareToSetBitValueDataStartPos].RegisterName;
                        regAddressHex = PrepareToSetBitValueData[PrepareToSetBitValueDataStartPos].DVPRegisterAddress;
                        byte[] value01_04 = new byte[1];
                        // Only the first byte of getRegisterValueHex() is used, so the value must
                        // hold at least one byte or Array.Copy throws.
                        Array.Copy(PrepareToSetBitValueData[PrepareToSetBitValueDataStartPos].getRegisterValueHex(), value01_04, 1);
                        bool BitTemp;

                        // Zero switches the coil off and any other byte switches it on, so 0x01
                        // and 0xFF both give true.
                        if (value01_04[0] == 0) { BitTemp = false; }
                        else { BitTemp = true; }

                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, BitTemp, out exception))
                        {
                            // Staying in SetBitRegisterValue after moving the cursor makes the
                            // next step write the next entry. Three entries take three writes plus
                            // a fourth step that turns to Success.
                            PrepareToSetBitValueDataStartPos++;
                            CurrentSubAct = SubAction.SetBitRegisterValue;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            // A failed write stops at that entry. Earlier entries stay written,
                            // and CommunicationMsg stays empty in the Failure event.
                            CurrentSubAct = SubAction.Failure;
                        }
                        value01_04 = null;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Success;
                    }

                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueEvent, CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueEvent, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                // Unlike the other dispatchers, any other sub-action here raises no finish event.
                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Uses the same chunked sequence as the word monitor, but with Q_All_Bit_Address,
        /// Q_All_Bit_RegName, MonitorBitDictionary and chunks of at most BitMaxQ names.
        /// </summary>
        private void dispatch_ControllerGetBitValueProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    if (PrepareToReadBitValueData.Count > 0)
                    {
                        CurrentSubAct = SubAction.GetD1024;
                    }
                    else
                    {
                        // As with words, Sub_NoAction falls to the default branch and reports
                        // Failure, with the dictionary already cleared below.
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    PrepareToReadBitValueDataStartPos = 0;
                    PrepareToReadBitValueDataCount = 0;
                    MonitorBitDictionary.Clear();
                    // 192 bits is the size of the fixed 24-byte reply that ReadBitValue reads.
                    BitMaxQ = 192;
                    if (PLCsysData == null)                      //判斷是否有抓到通訊
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.GetD1024:
                    CurrentSubAct = SubAction.Q_WriteRegieterAddr;
                    regAddressHex = VFDCommRegAddressBase.RelayD(1024);

                    byte temp;
                    byte[] sysType;
                    // The layout is selected by the same rule as for words. The bit layouts use
                    // their own count, list and result registers, but the same three activation
                    // coils.
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 2, out sysType, out temp, false))
                    {
                        switch (sysType[0])
                        {
                            case 0x2:
                                Q_WriteBitCountAddress = 700;
                                Q_WriteBitStartAddress = 701;
                                Q_ReadBitStartAddress = 900;
                                Q_BitActivateMdevice = 1080;
                                break;
                            default:
                                switch (sysType[1])
                                {
                                    case 0x3:
                                        Q_WriteBitCountAddress = 2048;
                                        Q_WriteBitStartAddress = 2049;
                                        Q_ReadBitStartAddress = 2248;
                                        Q_BitActivateMdevice = 1058;
                                        break;
                                    default:
                                        Q_WriteBitCountAddress = 0;
                                        Q_WriteBitStartAddress = 1;
                                        Q_ReadBitStartAddress = 200;
                                        Q_BitActivateMdevice = 1024;
                                        break;
                                }
                                break;
                        }
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    // For example, 400 names give a first chunk of 192.
                    PrepareToReadBitValueDataStartPos = 0;
                    if (Q_All_Bit_RegName.Length < BitMaxQ)
                    {
                        PrepareToReadBitValueDataCount = Q_All_Bit_RegName.Length;
                    }
                    else
                    {
                        PrepareToReadBitValueDataCount = BitMaxQ;
                    }
                    RunSubAction();
                    break;
                case SubAction.Q_WriteRegieterAddr:
                    byte[] BuffQ_Address = new byte[PrepareToReadBitValueDataCount * 2];
                    ushort Q_WriteRegisterAddr;
                    int iMaxByteLength;
                    {
                        int i = PrepareToReadBitValueDataStartPos;
                        int iArrayCount = 0;
                        while (i < PrepareToReadBitValueDataStartPos + PrepareToReadBitValueDataCount)
                        {
                            byte[] addressAry = BitConverter.GetBytes(Q_All_Bit_Address[i]);
                            CommProcessUtilies.SwapByteArray(ref addressAry);
                            Array.Copy(addressAry, 0, BuffQ_Address, iArrayCount * 2, 2);
                            i++;
                            iArrayCount++;
                        }
                    }
                    // In this step the target address is held in a local instead of regAddressHex.
                    Q_WriteRegisterAddr = VFDCommRegAddressBase.RelayQ(Q_WriteBitStartAddress);

                    iMaxByteLength = 54;
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValueByMaxLen(iMaxByteLength, Q_WriteRegisterAddr, BuffQ_Address, out exception, true))
                    {
                        CurrentSubAct = SubAction.Q_WriteRegieterCount;
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.Q_WriteRegieterCount:
                    {
                        // As with words, the count follows the address list and comes before the
                        // coil.
                        byte[] QNum = BitConverter.GetBytes((ushort)PrepareToReadBitValueDataCount);
                        CommProcessUtilies.SwapByteArray(ref QNum);
                        regAddressHex = VFDCommRegAddressBase.RelayQ(Q_WriteBitCountAddress);
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValue(regAddressHex, QNum, out exception, true))
                        {
                            CurrentSubAct = SubAction.SetM1024On;
                        }
                        else
                        {
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        break;
                    }
                case SubAction.SetM1024On:
                    regAddressHex = VFDCommRegAddressBase.RelayM(Q_BitActivateMdevice);
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, true, out exception))
                    {
                        CurrentSubAct = SubAction.ReadBitValue;
                    }
                    else
                    {
                        exceptionCode = "0200.0007";
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.ReadBitValue:
                    {
                        // BitMaxQ / 16 = 12 words, so each read asks for 24 bytes, the whole
                        // 192-bit area, whatever the chunk size. The unpacker is given the real
                        // count.
                        Int16 ToByteLen = (Int16)(BitMaxQ / 16);
                        byte BlockNo;
                        byte[] BuffQ = new byte[ToByteLen * 2];

                        regAddressHex = VFDCommRegAddressBase.RelayQ(Q_ReadBitStartAddress);
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, ToByteLen * 2, out BuffQ, out BlockNo, false))
                        {

                            if (BitRegUnpack.UnpackQBufBit(BuffQ, ref Q_All_Bit_RegName, PrepareToReadBitValueDataStartPos, PrepareToReadBitValueDataCount, ref MonitorBitDictionary))
                            {
                                // With 400 names the chunks are 0/192, 192/192 and 384/16; the run
                                // then ends because 400 equals the name count.
                                int iReadCount = PrepareToReadBitValueDataStartPos + PrepareToReadBitValueDataCount;
                                if (iReadCount < Q_All_Bit_RegName.Length)
                                {
                                    CurrentSubAct = SubAction.Q_WriteRegieterAddr;
                                    int iRest = Q_All_Bit_RegName.Length - iReadCount;
                                    if (iRest < BitMaxQ)
                                    {
                                        PrepareToReadBitValueDataCount = iRest;
                                    }
                                    else
                                    {
                                        PrepareToReadBitValueDataCount = BitMaxQ;
                                    }
                                    PrepareToReadBitValueDataStartPos = iReadCount;
                                }
                                else
                                {
                                    CurrentSubAct = SubAction.Success;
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
                        RunSubAction();
                        break;
                    }
                case SubAction.Success:
                    // The finish flag is set before the event is raised here.
                    FinishMonitoringBitRegister = true;
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterEvent, MonitorBitDictionary, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    FinishMonitoringBitRegister = true;
                    MonitorBitDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterEvent, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Unlike Failure, this branch does not clear the dictionary. For Sub_NoAction
                    // it is already empty from Sub_Initial.
                    FinishMonitoringBitRegister = true;
                    InvokeAsyncOnFinishEvent(OnFinishBitMonitorRegisterEvent, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Reads every range in ReadWordDVPRegisterRangeList, each given by a head letter, a first
        /// register number and a quantity. Values are added to MonitorWordDictionary in short runs,
        /// with a progress event after each run. The head letter D, C or T selects the address
        /// relay.
        /// </summary>
        private void dispatch_ControllerGetValueListProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // Indexing element 0 needs at least one range in the list.
                    CurrentSection = 0;
                    CurrentSection_DevType = ReadWordDVPRegisterRangeList[CurrentSection].RegisterHead.ToUpper();
                    CurrentSection_SendPt = ReadWordDVPRegisterRangeList[CurrentSection].RegisterNo;
                    // The end is inclusive: start 100 with quantity 20 gives end 119.
                    CurrentSection_EndPost = (ushort)(CurrentSection_SendPt + ReadWordDVPRegisterRangeList[CurrentSection].RegisterQuantity - 1);
                    SendPtAddend = 0;
                    MonitorWordDictionary.Clear();

                    int Qty = ReadWordDVPRegisterRangeList[CurrentSection].RegisterQuantity;
                    // This is the ceiling of quantity / 16 for the first range only, so 40 gives 3
                    // and 32 gives 2.
                    TotalProgressCount = Qty % 16 == 0 ? Qty / 16 : Qty / 16 + 1;
                    CurProgressCount = 0;

                    CurrentSubAct = SubAction.RegReading;
                    RunSubAction();
                    break;
                case SubAction.RegReading:
                    // This guard also ends the run once CurrentSection has moved past the last
                    // range.
                    if (CurrentSection < ReadWordDVPRegisterRangeList.Count)
                    {
                        byte temp;
                        byte[] buffer;
                        ushort ByteLength = 0;

                        // Runs are 8 registers for C from 200 upward and 16 otherwise. The size is
                        // worked out again on every step, so setting it to 0 when a range changes
                        // is not carried into the read.
                        if (CurrentSection_DevType == "C" && CurrentSection_SendPt >= 200)
                        {       //200起為32位元
                            SendPtAddend = 0x8;
                        }
                        else
                        {
                            SendPtAddend = 0x10;
                        }

                        // D addresses are split at 4096: lower registers go through RelayD and the
                        // rest through RelayED. A run that crosses 4096 is cut at the boundary.
                        // For example, start 4090 with quantity 20 (end 4109) reads 6 registers
                        // via RelayD, then 14 via RelayED.
                        if (CurrentSection_DevType == "D")
                        {
                            // The strict comparison means a remainder of exactly one run plus one
                            // register is read at once: start 0 with end 16 reads 17 registers in
                            // a single request.
                            if (CurrentSection_SendPt + SendPtAddend < CurrentSection_EndPost)
                            {
                                if (CurrentSection_SendPt + SendPtAddend < 4096)
                                {
                                    regAddressHex = VFDCommRegAddressBase.RelayD(CurrentSection_SendPt);
                                    ByteLength = (ushort)(SendPtAddend * 2);
                                }
                                else if (CurrentSection_SendPt < 4096)
                                {
                                    // Only registers up to 4095 are read now. From 4090 that is 6
                                    // registers (12 bytes), and the next step starts at 4096 under
                                    // RelayED.
                                    regAddressHex = VFDCommRegAddressBase.RelayD(CurrentSection_SendPt);
                                    ByteLength = (ushort)((4096 - CurrentSection_SendPt) * 2);
                                }
                                else
                                {
                                    regAddressHex = VFDCommRegAddressBase.RelayED(CurrentSection_SendPt);
                                    ByteLength = (ushort)(SendPtAddend * 2);
                                }
                            }
                            else
                            {
                                // Last run of the range: it reads through the inclusive end, cut
                                // at 4096 when the range still starts below it.
                                if (CurrentSection_EndPost < 4096)
                                {
                                    regAddressHex = VFDCommRegAddressBase.RelayD(CurrentSection_SendPt);
                                    ByteLength = (ushort)((CurrentSection_EndPost - CurrentSection_SendPt + 1) * 2);
                                }
                                else if (CurrentSection_SendPt < 4096)
                                {
                                    regAddressHex = VFDCommRegAddressBase.RelayD(CurrentSection_SendPt);
                                    ByteLength = (ushort)((4096 - CurrentSection_SendPt) * 2);
                                }
                                else
                                {
                                    regAddressHex = VFDCommRegAddressBase.RelayED(CurrentSection_SendPt);
                                    ByteLength = (ushort)((CurrentSection_EndPost - CurrentSection_SendPt + 1) * 2);
                                }
                            }
                        }
                        else if (CurrentSection_DevType == "C")
                        {
                            // C and T addresses have no boundary split; they use the same full-run
                            // or remainder choice.
                            if (CurrentSection_SendPt + SendPtAddend < CurrentSection_EndPost)
                            {
                                regAddressHex = VFDCommRegAddressBase.RelayC(CurrentSection_SendPt);
                                ByteLength = (ushort)(SendPtAddend * 2);
                            }
                            else
                            {
                                regAddressHex = VFDCommRegAddressBase.RelayC(CurrentSection_SendPt);
                                ByteLength = (ushort)((CurrentSection_EndPost - CurrentSection_SendPt + 1) * 2);
                            }
                        }
                        else if (CurrentSection_DevType == "T")
                        {
                            if (CurrentSection_SendPt + SendPtAddend < CurrentSection_EndPost)
                            {
                                regAddressHex = VFDCommRegAddressBase.RelayT(CurrentSection_SendPt);
                                ByteLength = (ushort)(SendPtAddend * 2);
                            }
                            else
                            {
                                regAddressHex = VFDCommRegAddressBase.RelayT(CurrentSection_SendPt);
                                ByteLength = (ushort)((CurrentSection_EndPost - CurrentSection_SendPt + 1) * 2);
                            }
                        }
                        // ByteLength holds two bytes per register, so the unpacker gets ByteLength
                        // / 2 registers starting at CurrentSection_SendPt.
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, ByteLength, out buffer, out temp, false))
                        {
                            if (WordRegUnpack.UnpackContinueReadRegisterWord(buffer, CurrentSection_DevType, CurrentSection_SendPt, (ushort)(ByteLength / 2), ref MonitorWordDictionary))
                            {
                                // Progress counts runs across all ranges, while the total was
                                // taken from the first range alone.
                                OnProgressWordMonitorRegisterMethod1Event?.Invoke(ProgressStatus.Running, ++CurProgressCount, TotalProgressCount);
                                // Moves past the registers just read, for example 4090 + 6 = 4096.
                                CurrentSection_SendPt += (ushort)(ByteLength / 2);

                                // A range is done once the send point passes its
                                // inclusive end; the next range's fields are then loaded and
                                // reading carries on in the same sub-action.
                                if (CurrentSection_SendPt > CurrentSection_EndPost)
                                {
                                    CurrentSection++;
                                    if (CurrentSection < ReadWordDVPRegisterRangeList.Count)
                                    {
                                        CurrentSection_DevType = ReadWordDVPRegisterRangeList[CurrentSection].RegisterHead.ToUpper();
                                        CurrentSection_SendPt = ReadWordDVPRegisterRangeList[CurrentSection].RegisterNo;
                                        CurrentSection_EndPost = (ushort)(CurrentSection_SendPt + ReadWordDVPRegisterRangeList[CurrentSection].RegisterQuantity - 1);
                                        SendPtAddend = 0;
                                    }
                                    else
                                    {
                                        CurrentSubAct = SubAction.Success;
                                    }
                                }
                                else
                                {
                                    // Staying in RegReading reads the next run of the same range.
                                    CurrentSubAct = SubAction.RegReading;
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
                    else
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    RunSubAction();
                    break;
                case SubAction.Success:
                    // The event carries the values gathered from every range.
                    InvokeAsyncOnFinishEvent(OnFinishReadWordValueListEvent, MonitorWordDictionary, ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    // Values read before the failure are cleared, so listeners get an empty
                    // dictionary with Failure.
                    MonitorWordDictionary.Clear();
                    InvokeAsyncOnFinishEvent(OnFinishReadWordValueListEvent, MonitorWordDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Any other sub-action returns to the main flow without a finish event.
                    CheckMainAction();
                    break;
            }
        }
    }
}
