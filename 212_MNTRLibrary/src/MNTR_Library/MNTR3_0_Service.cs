/*
 * Implements MNTR 3.0 as a dispatcher. Cmd0x79FF_ReadSupportFunctionList asks the device which
 * functions it supports, and from that list picks a 1.0 or 2.0 service object over the shared
 * Configure and a set-channel variant. The overridden commands forward to that object, so the list
 * must be read first; until service is assigned, the forwarding calls throw
 * NullReferenceException. Set-channel can instead use the 0x79 sub-command 0x00 frame. Commands
 * not overridden here, such as Cmd0x71_StartMNTR and BackToOriginalSpeed, run the inherited 1.0 or
 * 2.0 code on this object.
 */
using PelreLin.CYVORA.Communication;
using System;
using System.Collections.Generic;
using System.Linq;
using static MNTR_Library_Framework.Utils.Utils;

namespace MNTR_Library
{
    class MNTR3_0_Service : MNTR2_0_Service, IMNTR_Serivce
    {
        public enum FunctionVerEnum { Ver1, Ver2 }
        public enum SetChannelFunctionVer { Ver2, Ver3 }
        /// <summary>
        /// Only Set_MNTR_FunctionVersion assigns this, and the new instance shares this object's
        /// configure, so its results land in the same Configure.
        /// </summary>
        private IMNTR_Serivce service;
        /// <summary>
        /// Ver2 by default, so Cmd0x75_SetChannel forwards to service unless the support list
        /// selects Ver3.
        /// </summary>
        public SetChannelFunctionVer SetChannelVer = SetChannelFunctionVer.Ver2;
        public MNTR3_0_Service(Configure configure) : base(configure)
        {
        }

        public override bool Cmd0x76_ReadMNTR_Info()
        {
            return service.Cmd0x76_ReadMNTR_Info();
        }

        public override bool Cmd0x70_AskHighSpeedMode()
        {
            return service.Cmd0x70_AskHighSpeedMode();
        }

        public override bool Cmd0x08_ConnectTest()
        {
            return service.Cmd0x08_ConnectTest();
        }

        public override bool Cmd0x74_ConfirmCheckSumType()
        {
            return service.Cmd0x74_ConfirmCheckSumType();
        }

        public override bool Cmd0x74_ReadDefaultTable()
        {
            return service.Cmd0x74_ReadDefaultTable();
        }

        public override bool Cmd0x75_SetChannel()
        {
            if (SetChannelVer == SetChannelFunctionVer.Ver2)
            {
                return service.Cmd0x75_SetChannel();
            }
            else if (SetChannelVer == SetChannelFunctionVer.Ver3)
            {
                return Cmd0x7900_SetChannel();
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Ver3 set-channel sends one frame per entry of TargetChSettings3. Each frame holds the
        /// station, table index 0, sub-command 0, the channel, the CPU, four zero bytes, the
        /// address bytes from split and the variable type code.
        /// </summary>
        public bool Cmd0x7900_SetChannel()
        {
            byte setCmd = 0x79;
            byte TableIndex = 0x00;
            byte SubSetCmd = 0x00;//set channel
            int recvSize = 19;
            byte convAddressPage = 0x00;
            byte convAddressStation = 0x00;
            // The checksum start here is configure.LenInfoSize, not the 1 used by the older
            // commands.
            configure.commIO.CalcCheckSumStartIndex = configure.LenInfoSize;
            List<byte> send;
            foreach (DefaultVariableInfo varInfo in configure.TargetChSettings3)
            {
                // Maps the entry's VariableType back to a device code through the shared dataMap.
                byte varType = dataMap.Cmd0x7900_VariableTypeToCode[varInfo.VariableType];
                send = new List<byte>() { 0xff, setCmd, varInfo.MultiTransportStation, TableIndex, SubSetCmd, varInfo.TargetChannel, varInfo.CPU, convAddressPage, convAddressStation, 0x00, 0x00 };
                send.AddRange(PacketOperation.BytesOperation.split(varInfo.Address));
                send.Add(varType);

                var ret = configure.commIO.SendAndRecv(send.ToArray(), out byte[] reveData, recvSize,out byte[] send2, 0, 0);
                if ( ret == Status.Pass)
                {
                    // An entry passes only if the reply equals send2 with its first LenInfoSize
                    // bytes skipped; the first mismatch or failed exchange returns false, and
                    // earlier entries stay set.
                    if (!reveData.SequenceEqual(send2.Skip(configure.LenInfoSize).Take(send2.Length- configure.LenInfoSize)))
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
        /// Writes a function version code with sub-command 0x02 and accepts only a reply identical
        /// to send2; a mismatched reply falls through to false.
        /// </summary>
        public bool Cmd0x7902_SetFunctionVersion(byte FunctionVersionCode)
        {
            byte setCmd = 0x79;
            byte TableIndex = 0x02;
            byte setCmdLen = 0;
            byte msType = 0x00;
            bool success = false;
            int recvSize = 8;

            //set MNTR Version
            List<byte> send = new List<byte>() { 0xff, setCmd, msType, TableIndex, setCmdLen, FunctionVersionCode };

            var ret = configure.commIO.SendAndRecv(send.ToArray(), out byte[] reveData, recvSize, out byte[] send2, 0, 0);
            if (ret == Status.Pass)
            {
                if (send2.SequenceEqual(reveData))
                {
                    return true;
                }
            }
            else
            {
                return false;
            }

            return success;
        }

        /// <summary>
        /// Requests the support list with sub-command 0xFF. Reply byte 4 gives the entry count N
        /// and bytes 5 to 4+N hold the entries, so a 9-byte reply with byte 4 = 3 yields bytes 5, 6
        /// and 7. Entry 3 is then applied as the protocol version and entry 0 as the set-channel
        /// variant.
        /// </summary>
        public bool Cmd0x79FF_ReadSupportFunctionList(out List<byte> SupportList)
        {
            byte setCmd = 0x79;
            byte SubSetCmd = 0xFF;
            byte MultiStation = 0x00;
            bool success = false;
            SupportList = null;

            List<byte> send = new List<byte>() { 0xff, setCmd, MultiStation, SubSetCmd };

            // Here RawToServiceData receives the buffer from the fourth SendAndRecv argument.
            var ret = configure.commIO.SendAndRecv(send.ToArray(), out byte[] send2, -1, out byte[] reveData, 300, 0);
            (Status status, byte[] recv) = configure.commIO.RawToServiceData(ret, reveData);
            if (status == Status.Pass)
            {
                int MaxSupportValue = 0;
                int SupportValue_Origial = 5;
                // Fewer than five bytes leave no count byte, so the call fails with SupportList
                // still null.
                if(recv.Length < 5)
                    return false;
                    MaxSupportValue = recv[4];
                if (recv.Length >= SupportValue_Origial + MaxSupportValue)
                {
                    SupportList = new List<byte>();
                    for (int i = 0; i < MaxSupportValue; i++)
                    {
                        SupportList.Add(recv[SupportValue_Origial + i]);
                    }
                    success = true;
                }
                else
                    return false;

                //set MNTR_FunctionVersion
                int Set_MNTR_FunctionVersionIndex = 3;
                // Entry 3 is applied only when the list has more than three entries; with a
                // shorter list service stays unassigned even though the method can still return
                // true.
                if (SupportList.Count > Set_MNTR_FunctionVersionIndex)
                {
                    if (!Set_MNTR_FunctionVersion(SupportList[Set_MNTR_FunctionVersionIndex]))
                        return false;
                }
                //set SetChannelFunctinoVerIndex
                int SetChannelFunctinoVerIndex = 0;
                // Entry 0 picks the set-channel variant, after the protocol version may already
                // have been applied; a value other than 1 or 2 fails the call.
                if (SupportList.Count > SetChannelFunctinoVerIndex)
                    if (!SetChannelFunctinoVer(SupportList[SetChannelFunctinoVerIndex]))
                        return false;
            }

            return success;
        }

        /// <summary>
        /// Maps 1 to a 1.0 service and 2 to a 2.0 service. A value of 3 also uses the 2.0 service
        /// and then sends code 0x01 through Cmd0x7902_SetFunctionVersion, whose result is ignored.
        /// Any other value returns false and leaves service unchanged.
        /// </summary>
        private bool Set_MNTR_FunctionVersion(byte SettingValue)
        {
            //1='MNTR Protocol Version 1.0'
            //2='MNTR Protocol Version 2.0'
            //3='MNTR Protocol Version 3.0'
            bool isSuccess = false;
            if (SettingValue == 1)//FunctionVerEnum.Ver1
            {
                service = new MNTR1_0_Service(configure);
                isSuccess = true;
            }
            else if (SettingValue == 2)//FunctionVerEnum.Ver2 MNTR2.0
            {
                service = new MNTR2_0_Service(configure);
                isSuccess = true;
            }
            else if (SettingValue == 3)//MNTR3.0
            {
                service = new MNTR2_0_Service(configure);
                Cmd0x7902_SetFunctionVersion(0x01);
                isSuccess = true;
            }
            return isSuccess;
        }

        /// <summary>
        /// Maps 1 to Ver2 and 2 to Ver3; any other value returns false and keeps the current
        /// setting.
        /// </summary>
        private bool SetChannelFunctinoVer(byte SettingValue)
        {
            //1=Set channel version 2 =Set channel version 3
            if (SettingValue == 1)
            {
                SetChannelVer = SetChannelFunctionVer.Ver2;
                return true;
            }
            else if (SettingValue == 2)
            {
                SetChannelVer = SetChannelFunctionVer.Ver3;
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
