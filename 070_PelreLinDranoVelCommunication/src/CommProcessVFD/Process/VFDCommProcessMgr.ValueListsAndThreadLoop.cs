/*
 * Runs the VFD manager's per-request state machines and the background loop that drives them. Each
 * dispatch_ method switches on CurrentSubAct and does at most one Modbus transfer through
 * IProcessManagerConfiguration.ModbusSetup.ModbusComm per pass. It then either stores the next
 * sub-action and calls RunSubAction, so the loop enters the same method again, or raises a finish
 * event and calls CheckMainAction, so the loop can take the next scheduled MainAction. Position
 * inside a long request is kept in shared fields such as CurrentSection, CurrentSection_SendPt,
 * CurrentSection_EndPost, SendPtAddend, NextSendPt and RegisterRangeDataPos, so these sequences
 * depend on running one at a time. CommThreadLoop polls CheckMainActionStatus until cancellation,
 * and InitialCommThread creates or clears the flag lists that CheckMainAction and RunSubAction
 * write into.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    #region public class - VFDCommProcessMgr
    /// <summary>
    /// Implementation version for CommProcessManager (VFD CommModule)
    /// </summary>
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        /// <summary>
        /// Writes the word values of every range in SetWordDVPRegisterRangeList to D, C or T
        /// registers, one chunk per pass. Sub_Initial loads the first range. Each RegSetting pass
        /// sends one chunk, advances the register and data pointers, and moves to the next range
        /// once the start point passes the range's end. The pass then finishes with Success or
        /// Failure.
        /// </summary>
        private void dispatch_ControllerSetValueListProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    //0.
                    CurrentSection = 0; //目前區段
                    // The list must hold at least one range, because element 0 is read here before
                    // any count check.
                    CurrentSection_DevType = SetWordDVPRegisterRangeList[CurrentSection].RegisterHead.ToUpper(); //目前區段設備類型
                    CurrentSection_SendPt = SetWordDVPRegisterRangeList[CurrentSection].RegisterNo; //目前區段首點
                    // The end point is inclusive: RegisterNo 100 with RegisterQuantity 40 gives an
                    // end of 139.
                    CurrentSection_EndPost = (ushort)(CurrentSection_SendPt + SetWordDVPRegisterRangeList[CurrentSection].RegisterQuantity - 1); //目前區段終點
                    SendPtAddend = 0;

                    RegisterRangeDataPos = 0; //下一個掃描範圍的起始位置
                    int iSetTotal = SetWordDVPRegisterRangeList[CurrentSection].RegisterQuantity; //總共需要設定的暫存器數量
                    // This is a ceiling of quantity / 16, e.g. 40 registers gives 2 with remainder
                    // 8, so 3 steps. Only the first range's quantity feeds the total; later ranges
                    // keep incrementing CurProgressCount past it.
                    TotalProgressCount = (iSetTotal % 16 == 0) ? (iSetTotal / 16) : ((iSetTotal / 16) + 1); //可以用16點的區段進行設置
                    CurProgressCount = 0;

                    // Setting RunSubAction makes the loop call this method again, now in the
                    // RegSetting branch.
                    CurrentSubAct = SubAction.RegSetting;
                    RunSubAction();
                    break;

                case SubAction.RegSetting:
                    // The checks against Count are done on every pass, so RegSetting re-entered
                    // after the last range falls through to Success.
                    if (CurrentSection < SetWordDVPRegisterRangeList.Count)
                    {
                        //目前設定區段

                        //如果是 C200 以上 則 SendPtAddend = 8, 其餘 SendPtAddend = 16
                        byte bytErrorCode;
                        // Counts bytes, two per register. It stays 0 if the device type is not D,
                        // C or T, which leads to an empty copy and an empty write.
                        ushort registerQuatity = 0;

                        // The chunk size is chosen again on every pass, so a C range that starts
                        // below 200 switches from 16 to 8 points once its start point reaches 200.
                        if (CurrentSection_DevType == "C" && CurrentSection_SendPt >= 200)
                        {
                            SendPtAddend = 8;
                        }
                        else
                        {
                            SendPtAddend = 16;
                        }

                        //如果為D點 則需要判斷是否超過D4095 超過則使用ED位址
                        if (CurrentSection_DevType == "D")
                        {
                            // The strict < sends a full chunk only while start plus chunk is still
                            // below the end; otherwise the rest, up to and including the end, goes
                            // in one request. Example: start 100, end 139: chunks 100–115,
                            // 116–131, then at 132 (148 is not < 139) the last 8 registers, 16
                            // bytes. With start 124 and end 140, 140 is not < 140, so 17 registers
                            // go at once.
                            if (CurrentSection_SendPt + SendPtAddend < CurrentSection_EndPost)
                            {
                                // A chunk is cut at 4096 so that one request never spans the
                                // RelayD and RelayED address areas. Example: start 4090 with chunk
                                // 16 reaches 4106, so only 6 registers (12 bytes) go via RelayD,
                                // and the next pass starts at 4096 and uses RelayED.
                                if (CurrentSection_SendPt + SendPtAddend < 4096) //不含4096
                                {
                                    regAddressHex = (VFDCommRegAddressBase.RelayD(CurrentSection_SendPt));
                                    registerQuatity = (ushort)(SendPtAddend * 2);
                                }
                                else if (CurrentSection_SendPt < 4096)
                                {
                                    regAddressHex = (VFDCommRegAddressBase.RelayD(CurrentSection_SendPt));
                                    registerQuatity = (ushort)((4096 - CurrentSection_SendPt) * 2);
                                }
                                else
                                {
                                    regAddressHex = (VFDCommRegAddressBase.RelayED(CurrentSection_SendPt));
                                    registerQuatity = (ushort)(SendPtAddend * 2);
                                }
                            }
                            else
                            {
                                // The same 4096 split is applied to the final chunk of the range,
                                // whose length runs to the inclusive end point.
                                if (CurrentSection_EndPost < 4096) //不含4096
                                {
                                    regAddressHex = (VFDCommRegAddressBase.RelayD(CurrentSection_SendPt));
                                    registerQuatity = (ushort)((CurrentSection_EndPost - CurrentSection_SendPt + 1) * 2);
                                }
                                else if (CurrentSection_SendPt < 4096)
                                {
                                    regAddressHex = (VFDCommRegAddressBase.RelayD(CurrentSection_SendPt));
                                    registerQuatity = (ushort)((4096 - CurrentSection_SendPt) * 2);
                                }
                                else
                                {
                                    regAddressHex = (VFDCommRegAddressBase.RelayED(CurrentSection_SendPt));
                                    registerQuatity = (ushort)((CurrentSection_EndPost - CurrentSection_SendPt + 1) * 2);
                                }
                            }
                        }
                        else if (CurrentSection_DevType == "C")
                        {
                            if (CurrentSection_SendPt + SendPtAddend < CurrentSection_EndPost)
                            {
                                regAddressHex = (VFDCommRegAddressBase.RelayC(CurrentSection_SendPt));
                                registerQuatity = (ushort)(SendPtAddend * 2);
                            }
                            else
                            {
                                regAddressHex = (VFDCommRegAddressBase.RelayC(CurrentSection_SendPt));
                                registerQuatity = (ushort)((CurrentSection_EndPost - CurrentSection_SendPt + 1) * 2);
                            }
                        }
                        else if (CurrentSection_DevType == "T")
                        {
                            if (CurrentSection_SendPt + SendPtAddend < CurrentSection_EndPost)
                            {
                                regAddressHex = (VFDCommRegAddressBase.RelayT(CurrentSection_SendPt));
                                registerQuatity = (ushort)(SendPtAddend * 2);
                            }
                            else
                            {
                                regAddressHex = (VFDCommRegAddressBase.RelayT(CurrentSection_SendPt));
                                registerQuatity = (ushort)((CurrentSection_EndPost - CurrentSection_SendPt + 1) * 2);
                            }
                        }

                        // The chunk is copied from the range's own RegisterRangeData at byte
                        // offset RegisterRangeDataPos. The buffer therefore has to hold two bytes
                        // per register in register order, or Array.Copy throws when it runs short.
                        var enterData = new byte[registerQuatity];

                        Array.Copy(SetWordDVPRegisterRangeList[CurrentSection].RegisterRangeData,
                            RegisterRangeDataPos, enterData, 0, registerQuatity);

                        CommProcessUtilies.SwapByteArray(ref enterData);

                        // On success the progress event fires and the pointers advance. On failure
                        // the range state is left as it is and the Failure branch reports it.
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetValue(regAddressHex, enterData, out bytErrorCode, true)) //依PLC Address & Value
                        {
                            #region progress_code

                            OnProgressSetWordValueMethod1Event(ProgressStatus.Running, ++CurProgressCount, TotalProgressCount);

                            #endregion

                            //6.下一個掃描範圍的起始位置
                            CurrentSection_SendPt = (ushort)(CurrentSection_SendPt + (registerQuatity / 2)); //下一個掃描範圍的首位置
                            // The data offset moves in bytes while the start point moves in
                            // registers, which is why one adds registerQuatity and the other adds
                            // half of it.
                            RegisterRangeDataPos += registerQuatity; //下一個掃描範圍的資料起始位置


                            //7.檢查設定範圍處理區域
                            if (CurrentSection_SendPt > CurrentSection_EndPost)
                            {
                                // Once the start passes the inclusive end, the next range is
                                // loaded. RegisterRangeDataPos goes back to 0 because each range
                                // carries its own data buffer.
                                CurrentSection++; //指到下一個區段範圍
                                if (CurrentSection < SetWordDVPRegisterRangeList.Count) //判斷如果還沒有設置完成
                                {
                                    CurrentSection_DevType = SetWordDVPRegisterRangeList[CurrentSection].RegisterHead.ToUpper();
                                    CurrentSection_SendPt = SetWordDVPRegisterRangeList[CurrentSection].RegisterNo;
                                    CurrentSection_EndPost = (ushort)(CurrentSection_SendPt + SetWordDVPRegisterRangeList[CurrentSection].RegisterQuantity - 1);
                                    RegisterRangeDataPos = 0;
                                    // The value is reset here, but the chunk size is chosen again
                                    // at the top of the next RegSetting pass anyway.
                                    SendPtAddend = 0;

                                    CurrentSubAct = SubAction.RegSetting;
                                }
                                else //設置結束
                                {
                                    CurrentSubAct = SubAction.Success;
                                }
                            }
                            else
                            {
                                CurrentSubAct = SubAction.RegSetting;
                            }
                        }
                        else
                        {
                            // Any failed write ends the whole list; ranges and chunks after it are
                            // not attempted.
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }

                        enterData = null;
                    }
                    else //目前設定區段已超過範圍
                    {
                        // Reached only when RegSetting is entered with the index already past the
                        // list; normal completion sets Success directly in the branch above.
                        CurrentSubAct = SubAction.Success; //表示設定成功
                    }

                    RunSubAction();
                    break;

                case SubAction.Success:
                    // The finish event receives whatever exceptionCode currently holds; this
                    // method assigns it only on failure.
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueListEvent, exceptionCode, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishSetWordValueListEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    // Any other sub-action just hands control back to the main-action check
                    // without doing a transfer.
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Reads the bit values of every range in ReadBitDVPRegisterRangeList into
        /// MonitorBitDictionary, at most 256 bits per request. Only M ranges get an address and
        /// chunk computed here. Each pass reads one chunk, unpacks it into the dictionary, and
        /// advances within or between ranges until Success or Failure.
        /// </summary>
        private void dispatch_ControllerGetBitValueListProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    //0.
                    CurrentSection = 0; //目前區段
                    CurrentSection_DevType = ReadBitDVPRegisterRangeList[CurrentSection].RegisterHead.ToUpper(); //目前區段設備類型
                    CurrentSection_SendPt = ReadBitDVPRegisterRangeList[CurrentSection].RegisterNo; //目前區段首點
                    CurrentSection_EndPost = (ushort)(CurrentSection_SendPt +
                                              ReadBitDVPRegisterRangeList[CurrentSection].RegisterQuantity - 1); //目前區段終點
                    // 256 is the largest chunk. The M branches below narrow it for boundary and
                    // final chunks.
                    SendPtAddend = 256; //基本上一個區段範圍的上限值為256 所以最大的空間 - bit array

                    // Holds the start point of the following request, chosen together with the
                    // chunk so that a chunk cut at 1536 resumes exactly at 1536.
                    NextSendPt = 0; //下一個掃描點的首點

                    // Cleared so the dictionary holds only this request's bits. The same
                    // dictionary is handed to the finish event and is checked by the monitor
                    // process.
                    MonitorBitDictionary.Clear();

                    int iSetTotal =
                        ReadBitDVPRegisterRangeList[CurrentSection].RegisterQuantity; //總共需要設定的暫存器數量
                    // This is a ceiling of quantity / 256, e.g. 600 bits gives 2 with remainder
                    // 88, so 3 steps.
                    TotalProgressCount = (iSetTotal % 256 == 0) ? (iSetTotal / 256) : ((iSetTotal / 256) + 1); //可以用256點的區段進行設置
                    CurProgressCount = 0;

                    CurrentSubAct = SubAction.RegReading;
                    RunSubAction();
                    break;

                case SubAction.RegReading:
                    byte bytErrorCode;

                    byte[] byValue = null;


                    if (CurrentSection < ReadBitDVPRegisterRangeList.Count)
                    {
                        //目前設定區段
                        //4.若為M點 超過M1535需要使用EM位址
                        if (CurrentSection_DevType == "M")
                        {
                            // M points below 1536 are addressed via RelayM and from 1536 on via
                            // RelayEM, and a chunk is cut at 1536 so no request spans both.
                            // Example: start 1400, end 1999: 1656 is not below 1536 and the start
                            // is, so 136 bits are read and the next request starts at 1536.
                            if (CurrentSection_SendPt + SendPtAddend < CurrentSection_EndPost)
                            {
                                if (CurrentSection_SendPt + SendPtAddend < 1536) //不含1536
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayM(CurrentSection_SendPt));
                                    SendPtAddend = 256;
                                    NextSendPt = (ushort)(CurrentSection_SendPt + SendPtAddend);
                                }
                                else if (CurrentSection_SendPt < 1536)
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayM(CurrentSection_SendPt));
                                    SendPtAddend = (ushort)(1536 - CurrentSection_SendPt);
                                    NextSendPt = 1536;
                                }
                                else
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayEM(CurrentSection_SendPt));
                                    SendPtAddend = 256;
                                    NextSendPt = (ushort)(CurrentSection_SendPt + SendPtAddend);
                                }
                            }
                            else
                            {
                                // This is the final chunk of the range, with the same 1536 split.
                                // Example: start 1536, end 1599 gives 64 bits via RelayEM. On this
                                // last path NextSendPt is not used, because adding SendPtAddend
                                // already moves the start past the end.
                                if (CurrentSection_EndPost < 1536) //不含1536
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayM(CurrentSection_SendPt));
                                    SendPtAddend = (ushort)(CurrentSection_EndPost - CurrentSection_SendPt + 1);
                                    NextSendPt = (ushort)(CurrentSection_EndPost + 1);
                                }
                                else if (CurrentSection_SendPt < 1536)
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayM(CurrentSection_SendPt));
                                    SendPtAddend = (ushort)(1536 - CurrentSection_SendPt);
                                    NextSendPt = 1536;
                                }
                                else
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayEM(CurrentSection_SendPt));
                                    SendPtAddend = (ushort)(CurrentSection_EndPost - CurrentSection_SendPt + 1);
                                    NextSendPt = CurrentSection_EndPost;
                                }
                            }
                        }

                        // The chunk size is passed as the coil count. The returned bytes are
                        // unpacked by device type and start point into MonitorBitDictionary, keyed
                        // per point.
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetCoilStatus(regAddressHex, SendPtAddend, out byValue, out bytErrorCode))
                        {
                            // An unpack failure is treated the same as a failed read and ends the
                            // request with Failure.
                            if (BitRegUnpack.UnpackContinueReadRegisterBit(byValue, CurrentSection_DevType, CurrentSection_SendPt, SendPtAddend, ref MonitorBitDictionary))
                            {
                                #region progress_code

                                OnProgressBitMonitorRegisterMethod1Event(ProgressStatus.Running, ++CurProgressCount, TotalProgressCount);

                                #endregion

                                //3.
                                CurrentSection_SendPt = (ushort)(CurrentSection_SendPt + SendPtAddend); //下一個掃描範圍的首位置

                                //4.判斷是否讀取完成
                                if (CurrentSection_SendPt > CurrentSection_EndPost)
                                {
                                    // When moving to the next range, CurrentSubAct is left at
                                    // RegReading and the chunk size goes back to 256, so the next
                                    // pass starts the new range.
                                    CurrentSection++; //指到下一個區段範圍
                                    if (CurrentSection < ReadBitDVPRegisterRangeList.Count) //判斷如果還沒有讀取完成
                                    {
                                        CurrentSection_DevType = ReadBitDVPRegisterRangeList[CurrentSection].RegisterHead.ToUpper();
                                        CurrentSection_SendPt = ReadBitDVPRegisterRangeList[CurrentSection].RegisterNo;
                                        CurrentSection_EndPost = (ushort) (CurrentSection_SendPt +
                                                                           ReadBitDVPRegisterRangeList[CurrentSection].RegisterQuantity - 1);
                                        SendPtAddend = 256;
                                    }
                                    else //讀取結束
                                    {
                                        CurrentSubAct = SubAction.Success;
                                    }
                                }
                                else
                                {
                                    // For M ranges, every mid-range branch above sets NextSendPt
                                    // to start plus chunk, so this keeps the value just computed.
                                    CurrentSection_SendPt = NextSendPt;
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
                    else //目前讀取區段已超過範圍
                    {
                        CurrentSubAct = SubAction.Success; //表示讀取成功
                    }

                    RunSubAction();
                    break;

                case SubAction.Success:
                    // The dictionary is passed on both outcomes, so a failure still carries any
                    // bits unpacked from earlier chunks.
                    InvokeAsyncOnFinishEvent(OnFinishReadBitValueListEvent, MonitorBitDictionary, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishReadBitValueListEvent, MonitorBitDictionary, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Writes the bit values of every range in SetBitDVPRegisterRangeList to M coils, up to 256
        /// per request. The chunking and the 1536 split match the bit read. Each chunk's bits are
        /// repacked from the range's bit buffer into a fresh byte array before the write.
        /// </summary>
        private void dispatch_ControllerSetBitValueListProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    //0.
                    CurrentSection = 0; //目前區段
                    CurrentSection_DevType = SetBitDVPRegisterRangeList[CurrentSection].RegisterHead.ToUpper(); //目前區段設備類型
                    CurrentSection_SendPt = SetBitDVPRegisterRangeList[CurrentSection].RegisterNo; //目前區段首點
                    CurrentSection_EndPost = (ushort)(CurrentSection_SendPt +
                                              SetBitDVPRegisterRangeList[CurrentSection].RegisterQuantity - 1); //目前區段終點
                    SendPtAddend = 256; //基本上一個區段範圍的上限值為256 所以最大的空間 - bit array

                    // In this process RegisterRangeDataPos counts bits, not bytes as in the word
                    // write.
                    RegisterRangeDataPos = 0; //下一個掃描範圍的起始位置
                    NextSendPt = 0;

                    int iSetTotal =
                        SetBitDVPRegisterRangeList[CurrentSection].RegisterQuantity; //總共需要設定的暫存器數量
                    TotalProgressCount = (iSetTotal % 256 == 0) ? (iSetTotal / 256) : ((iSetTotal / 256) + 1); //可以用256點的區段進行設置
                    CurProgressCount = 0;

                    CurrentSubAct = SubAction.RegSetting;
                    RunSubAction();
                    break;

                case SubAction.RegSetting:
                    if (CurrentSection < SetBitDVPRegisterRangeList.Count)
                    {
                        //目前設定區段

                        //4.若為M點 超過M1535需要使用EM位址
                        if (CurrentSection_DevType == "M")
                        {
                            // Uses the same M and EM split at 1536 as the bit read. Example: start
                            // 1500, end 1700 gives 36 bits via RelayM, then the next pass starts
                            // at 1536 via RelayEM.
                            if (CurrentSection_SendPt + SendPtAddend < CurrentSection_EndPost)
                            {
                                if (CurrentSection_SendPt + SendPtAddend < 1536) //不含1536
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayM(CurrentSection_SendPt));
                                    SendPtAddend = 256;
                                    NextSendPt = (ushort)(CurrentSection_SendPt + SendPtAddend);
                                }
                                else if (CurrentSection_SendPt < 1536)
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayM(CurrentSection_SendPt));
                                    SendPtAddend = (ushort)(1536 - CurrentSection_SendPt);
                                    NextSendPt = 1536;
                                }
                                else
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayEM(CurrentSection_SendPt));
                                    SendPtAddend = 256;
                                    NextSendPt = (ushort)(CurrentSection_SendPt + SendPtAddend);
                                }
                            }
                            else
                            {
                                // This is the final chunk, running to the inclusive end. For the
                                // EM case NextSendPt is not reached, because start plus chunk
                                // already passes the end.
                                if (CurrentSection_EndPost < 1536) //不含1536
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayM(CurrentSection_SendPt));
                                    SendPtAddend = (ushort)(CurrentSection_EndPost - CurrentSection_SendPt + 1);
                                    NextSendPt = (ushort)(CurrentSection_EndPost + 1);
                                }
                                else if (CurrentSection_SendPt < 1536)
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayM(CurrentSection_SendPt));
                                    SendPtAddend = (ushort)(1536 - CurrentSection_SendPt);
                                    NextSendPt = 1536;
                                }
                                else
                                {
                                    regAddressHex =
                                        (VFDCommRegAddressBase.RelayEM(CurrentSection_SendPt));
                                    SendPtAddend = (ushort)(CurrentSection_EndPost - CurrentSection_SendPt + 1);
                                    NextSendPt = CurrentSection_EndPost;
                                }
                            }
                        }

                        byte bytErrorCode;

                        // Gives the byte length as a ceiling of bits / 8, e.g. 136 bits give 17
                        // bytes and 100 bits give 13.
                        int iRangeDataTotalSize = Convert.ToInt16(Math.Ceiling((double)SendPtAddend / (double)8)); //轉成byte array長度
                        var byEnterData = new byte[iRangeDataTotalSize];

                        // Copies bit RegisterRangeDataPos + i of the source to bit i of the new
                        // buffer, low bit first in each byte. Example: offset 256 and i 3 read
                        // byte 32 bit 3 and set byte 0 bit 3. The source buffer must cover offset
                        // plus chunk bits.
                        for (int i = 0; i < SendPtAddend; i++)
                        {
                            int iBit = RegisterRangeDataPos + i;
                            if ((SetBitDVPRegisterRangeList[CurrentSection].RegisterRangeData[iBit / 8] & (1 << (iBit % 8))) != 0)
                                byEnterData[i / 8] |= (byte)(1 << (i % 8));
                        }

                        // The bit count is passed together with the packed bytes, so padding bits
                        // in the last byte are not written.
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoils(regAddressHex, byEnterData, SendPtAddend, out bytErrorCode))
                        {
                            #region progress_code

                            OnProgressSetBitValueMethod1Event(ProgressStatus.Running, ++CurProgressCount, TotalProgressCount);

                            #endregion

                            //6.下一個掃描範圍的起始位置
                            RegisterRangeDataPos = (ushort)(RegisterRangeDataPos + SendPtAddend); //下一個掃描範圍的起始位置
                            // The data offset and the start point both advance by the same number
                            // of bits, keeping the buffer aligned with the coil addresses.
                            CurrentSection_SendPt = (ushort)(CurrentSection_SendPt + SendPtAddend); //下一個掃描範圍的首位置

                            //7.檢查設定範圍處理區域
                            if (CurrentSection_SendPt > CurrentSection_EndPost)
                            {
                                CurrentSection++; //指到下一個區段範圍
                                if (CurrentSection < SetBitDVPRegisterRangeList.Count) //判斷如果還沒有設置完成
                                {
                                    CurrentSection_DevType = SetBitDVPRegisterRangeList[CurrentSection].RegisterHead.ToUpper();
                                    CurrentSection_SendPt = SetBitDVPRegisterRangeList[CurrentSection].RegisterNo;
                                    CurrentSection_EndPost = (ushort)(CurrentSection_SendPt + SetBitDVPRegisterRangeList[CurrentSection].RegisterQuantity - 1);
                                    RegisterRangeDataPos = 0;
                                    // A new range restarts at bit 0 of its own buffer, with the
                                    // full 256-bit chunk allowed again.
                                    SendPtAddend = 256;
                                }
                                else //設置結束
                                {
                                    CurrentSubAct = SubAction.Success;
                                }
                            }
                            else
                            {
                                // Within a range this resumes at the point chosen with the chunk,
                                // which is 1536 after a chunk cut at that boundary.
                                CurrentSection_SendPt = NextSendPt;
                                CurrentSubAct = SubAction.RegSetting;
                            }
                        }
                        else
                        {
                            // A failed coil write stops the whole list and leaves the range state
                            // where it was.
                            exceptionCode = "0200.0007";
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else //目前設定區段已超過範圍
                    {
                        CurrentSubAct = SubAction.Success; //表示設定成功
                    }

                    RunSubAction();
                    break;

                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueListEvent, exceptionCode, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishSetBitValueListEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Produces a rising edge on the coil named by RisingTriggerRegisterName by writing false
        /// and then true in two passes. The sequence starts at PullLow. Entered in any other
        /// sub-action, such as Sub_Initial, the default branch only hands control back without
        /// writing.
        /// </summary>
        private void dispatch_ControllerRegisterRisingTriggerProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.PullLow:
                    string regAddressDev;
                    ushort regAddress;
                    // The address is looked up again in each step from the register name; only the
                    // numeric address is used, and the device string is ignored.
                    if (GetRegisterCommunicationAddress(RisingTriggerRegisterName, out regAddressDev, out regAddress))
                    {
                        regAddressHex = regAddress;
                        bool Trigger = false;
                        // TrySetCoil reports through the exception field rather than
                        // exceptionCode, which is set separately here on failure.
                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, Trigger, out exception))
                        {
                            CurrentSubAct = SubAction.PullHigh;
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

                case SubAction.PullHigh:
                    {
                        // Locals declared in one case section share the scope of the whole switch
                        // block, so this section uses suffixed names instead of reusing
                        // regAddressDev and regAddress.
                        string regAddressDev1;
                        ushort regAddress1;
                        if (GetRegisterCommunicationAddress(RisingTriggerRegisterName, out regAddressDev1, out regAddress1))
                        {
                            regAddressHex = regAddress1;
                            bool Trigger = true;

                            if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, Trigger, out exception))
                            {
                                // Sub_NoAction serves as the success state of this sequence; the
                                // next pass raises the finish event.
                                CurrentSubAct = SubAction.Sub_NoAction;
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

                case SubAction.Sub_NoAction:
                    // Both outcomes report CommunicationMsg. This method does not assign it.
                    InvokeAsyncOnFinishEvent(OnFinishRegisterRisingTriggerEvent, CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishRegisterRisingTriggerEvent, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Produces a falling edge on the coil named by FallingTriggerRegisterName by writing true
        /// and then false. The sequence starts at PullHigh, and any other entry sub-action only
        /// hands control back.
        /// </summary>
        private void dispatch_ControllerRegisterFallingTriggerProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.PullHigh:
                    string regAddressDev;
                    ushort regAddress;
                    if (GetRegisterCommunicationAddress(FallingTriggerRegisterName, out regAddressDev, out regAddress))
                    {
                        regAddressHex = regAddress;
                        bool Trigger = true;

                        if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, Trigger, out exception))
                        {
                            // The low write happens on the next pass, after the loop sees
                            // RunSubAction.
                            CurrentSubAct = SubAction.PullLow;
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

                case SubAction.PullLow:
                    {
                        string regAddressDev1;
                        ushort regAddress1;
                        if (GetRegisterCommunicationAddress(FallingTriggerRegisterName, out regAddressDev1, out regAddress1))
                        {
                            regAddressHex = regAddress1;
                            bool Trigger = false;

                            if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TrySetCoil(regAddressHex, Trigger, out exception))
                            {
                                // Completion is signalled by moving to Sub_NoAction, which raises
                                // the success finish event on the next pass.
                                CurrentSubAct = SubAction.Sub_NoAction;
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

                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishRegisterFallingTriggerEvent, CommunicationMsg, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishRegisterFallingTriggerEvent, CommunicationMsg, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// Refreshes the visible word and bit registers once, then reports the result on the next
        /// pass. The success event fires only when either monitor dictionary has entries. With both
        /// empty, control goes back to the main-action check without any finish event.
        /// </summary>
        private void dispatch_ControllerMonitorProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_NoAction:
                    if (MonitorBitDictionary.Count > 0 || MonitorWordDictionary.Count > 0)
                    {
                        InvokeAsyncOnFinishEvent(OnFinishMonitorRegisterEvent, ResultStatus.Success);
                    }

                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishMonitorRegisterEvent, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    if (CurrentSubAct == SubAction.Sub_Initial)
                    {
                        // The sub-action is set before the scans run, so the next pass goes to the
                        // reporting branch instead of scanning again.
                        CurrentSubAct = SubAction.Sub_NoAction;

                        ScanVisibleWordRegisterEvent();
                        ScanVisibleBitRegisterEvent();

                        RunSubAction();
                    }
                    else
                    {
                        // Entered with any sub-action other than Sub_Initial, Sub_NoAction or
                        // Failure, it only hands control back.
                        CheckMainAction();
                    }
                    break;
            }
        }

        /// <summary>
        /// Compares a checksum held by the controller at D1003 with CompareChecksum, but only when
        /// PLCFuncFlag.SupportVerifyProgCheckSum is set. A controller without that support is
        /// reported as Success without any read.
        /// </summary>
        private void dispatch_ControllerCompareChecksumProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    if (PLCFuncFlag.SupportVerifyProgCheckSum)
                    {
                        CurrentSubAct = SubAction.CompareCheckSum;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    RunSubAction();
                    break;
                
                case SubAction.CompareCheckSum:
                    regAddressHex = VFDCommRegAddressBase.RelayD(1003);
                    byte bytErrorCode;
                    byte[] holdRegisters;
                    // The request passes 2 and false to TryGetByteArray. A failed read ends in
                    // Failure without setting exceptionCode, since the finish event here passes
                    // null.
                    if (IProcessManagerConfiguration.ModbusSetup.ModbusComm.TryGetByteArray(regAddressHex, 2, out holdRegisters, out bytErrorCode, false)) //進行請求讀取起始位置
                    {
                        using (var ms = new MemoryStream(holdRegisters))
                        using (var binReader = new BinaryReader(ms))
                        {
                            // Nulling the local does not affect the stream, which keeps its own
                            // reference to the buffer.
                            holdRegisters = null;
                            // BinaryReader reads little-endian, so bytes 0x34, 0x12 give 0x1234
                            // for the comparison.
                            ushort cksum = binReader.ReadUInt16();
                            if (cksum == CompareChecksum)
                            {
                                CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.Success:
                    // The checksum events carry null in place of a code or message for both
                    // outcomes.
                    InvokeAsyncOnFinishEvent(OnFinishCompareChecksumEvent, null, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishCompareChecksumEvent, null, ResultStatus.Failure);
                    CheckMainAction();
                    break;

                default:
                    CheckMainAction();
                    break;
            }
        }

        //#########################################################################################################
        #region Schedule MainAction List

        /// <summary>
        /// Add a communication action for process thread 
        /// </summary>
        /// <param name="ActionItem">MainAction</param>
        private void AddMainActionToScheduleList(MainAction ActionItem)
        {
            // Actions are appended at the end and taken from the front, so they run in the order
            // they were added. Duplicates are allowed.
            ScheduleList.Add(ActionItem);
        }

        /// <summary>
        /// Remove First communication action from process thread 
        /// </summary>
        protected void RemoveFirstActionFromScheduleList()
        {
            // Does nothing on an empty list.
            if (ScheduleList.Count > 0)
                ScheduleList.RemoveAt(0);
        }

        /// <summary>
        /// Get the list count
        /// </summary>
        /// <returns></returns>
        protected int getScheduleListSize()
        {
            return ScheduleList.Count;
        }

        /// <summary>
        /// Get First communication action from process thread 
        /// </summary>
        /// <returns>MainAction</returns>
        private MainAction getFirstActionFromScheduleList()
        {
            // An empty list yields Main_NoAction instead of throwing as First would.
            if (ScheduleList.Count > 0)
                return ScheduleList.First<MainAction>();
            return MainAction.Main_NoAction;
        }

        /// <summary>
        /// Find the specific action item from schedule action list
        /// </summary>
        /// <param name="CheckAction"></param>
        /// <returns>if find the action return true,none return false</returns>
        private bool FindActionFromScheduleList(MainAction CheckAction)
        {
            // Enumerates a copy made by ToArray, so changes to the list after the copy do not
            // disturb this loop. This is a linear search that stops at the first match.
            foreach (MainAction ActionItem in ScheduleList.ToArray())
            {
                if (ActionItem == CheckAction)
                    return true;
            }
            return false;
        }

        #endregion

        #region Process thread control

        /// <summary>
        /// Check main action process thread flag
        /// </summary>
        protected void CheckMainAction()
        {
            // Indexes the list built by InitialThreadControl, so it needs InitialCommThread to
            // have run first.
            ListThread_Control[(int)Thread_Control.Check_NextMainAct] = true;
        }

        /// <summary>
        /// Stop Check main action process thread flag
        /// </summary>
        protected void StopCheckMainAction()
        {
            ListThread_Control[(int)Thread_Control.Check_NextMainAct] = false;
        }

        /// <summary>
        /// Run sub action process thread flag
        /// </summary>
        protected void RunSubAction()
        {
            // Sets the Execute_NextSubAct flag that every sub-action step in the dispatch methods
            // above uses to get called again.
            ListThread_Control[(int)Thread_Control.Execute_NextSubAct] = true;
        }

        /// <summary>
        /// Stop Run sub action process thread flag
        /// </summary>
        protected void StopSubAction()
        {
            ListThread_Control[(int)Thread_Control.Execute_NextSubAct] = false;
        }

        #endregion

        //#########################################################################################################
        #region CommProcessManager data member

        protected override void CommThreadLoop(CancellationToken cts_Token)
        {
            // The catch block jumps back here, so the loop restarts without recursion and ends
            // only when cancellation is requested.
            restart:
            try
            {
                // The language manager is fetched once per start of the loop, and its current
                // culture is read on every iteration.
                var lMgr = UIFrameworkManager.LanguageManager;
                do
                {
                    // Keeps the worker thread's UI culture in step with the selected language, so
                    // text produced on this thread follows a language change made elsewhere.
                    if (Thread.CurrentThread.CurrentUICulture != lMgr.CurrentCulture)
                    {
                        Thread.CurrentThread.CurrentUICulture = lMgr.CurrentCulture;
                    }
                    
                    CheckMainActionStatus();
                    // The 1 ms sleep yields the processor between polls instead of spinning.
                    Thread.Sleep(1);
                } while (!cts_Token.IsCancellationRequested);
            }
            catch (Exception ex)
            {
                ex.Message.ToString();
                LogService.Error("[Title]VFDCommProcessMgr" + "\n"
                                 + "[Function]CommThreadLoop" + "\n"
                                 + "Exception", ex);
                Record("Title: VFDCommProcessMgr, Function: CommThreadLoop, Exception: " + ex);

                // Forcing Failure and setting the sub-action flag before one more
                // CheckMainActionStatus call lets the active process see Failure. The dispatch
                // methods here handle Failure by raising their failure finish event.
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                CheckMainActionStatus();
                OnTimeoutFromCommunicationModule();
                // These recovery calls sit outside the try, so an exception from any of them
                // leaves the method instead of restarting the loop.
                ResetCommProcessMgr();

                #region 在dispatch mother thread中發現modbus通訊有錯誤 那就會重新執行 CommThreadLoop(cts_Token) 專屬於此任務的dispatch mother thread

                // After the reset the loop starts again from the top without adding a stack
                // frame, and it ends only when cancellation is requested.
                goto restart;

                #endregion
            }
        }

        /// <summary>
        /// Puts both action states back to no action and clears every control flag and callback
        /// flag. It then sets Check_NextMainAct so the loop's first pass looks for a scheduled main
        /// action.
        /// </summary>
        protected override void InitialCommThread()
        {
            CurrentSubAct = SubAction.Sub_NoAction;
            CurrentMainAct = MainAction.Main_NoAction;

            //適用 Process Thread
            InitialThreadControl();

            //適用 Callback Thread
            InitialThreadFlag();

            CheckMainAction();
        }

        /// <summary>
        /// Creates one false entry per Thread_Control value below LastThread_Control, so casting
        /// those values to int gives valid indexes. An existing list is cleared in place and keeps
        /// its length.
        /// </summary>
        protected void InitialThreadControl()
        {
            if (ListThread_Control == null)
            {
                ListThread_Control = new List<bool>();
                for (int i = 0; i < (int)Thread_Control.LastThread_Control; i++)
                {
                    ListThread_Control.Add(false);
                }
            }
            else
            {
                for (int i = 0; i < ListThread_Control.Count(); i++)
                {
                    ListThread_Control[i] = false;
                }
            }
        }

        /// <summary>
        /// Builds or clears ListThread_Flag the same way, sized by Thread_Flag.LastFlag, with every
        /// entry false.
        /// </summary>
        private void InitialThreadFlag()
        {
            if (ListThread_Flag == null)
            {
                ListThread_Flag = new List<bool>();
                for (int i = 0; i < (int)Thread_Flag.LastFlag; i++)
                {
                    ListThread_Flag.Add(false);
                }
            }
            else
            {
                for (int i = 0; i < ListThread_Flag.Count(); i++)
                {
                    ListThread_Flag[i] = false;
                }
            }
        }

        #endregion
    }

    #endregion
}
