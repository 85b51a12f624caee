using System;
using System.Collections.Generic;
using System.Text;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.SecondProtocol;
using PelreLin.DranoVel.Communication.Tunnel.AS;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    // Members of the manager that its dispatchers use and that no file of the part declared.
    public partial class ASCommProcessMgr
    {
        /// <summary>
        /// The area and the length of the PLC label (16 words from 0x400 of the parameter area
        /// 0xFFFF), read with 0x4221.
        /// </summary>
        private const ushort PLC_LABEL_AREA = 0xFFFF;
        private const uint PLC_LABEL_ADDRESS = 0x0400;
        private const ushort PLC_LABEL_WORDS = 16;

        /// <summary>
        /// How the controller reports the password of the program (password lock byte of the
        /// system data).
        /// </summary>
        private enum LockStatus : byte
        {
            NoPassword = 0x00,
            PasswordEnabled = 0x01,
            PasswordDisabled = 0x02,
        }

        /// <summary>
        /// The PLC ID lock byte of the system data.
        /// </summary>
        private enum _PLCIDLock
        {
            IDUnlocked = 0,
            IDLocked = 1,
        }

        /// <summary>
        /// Command states the controller answers with.
        /// </summary>
        private enum MessageFromAS
        {
            CmdState72Err = 0x72,
        }

        /// <summary>
        /// The CANopen network the scan fills and the download sends.
        /// </summary>
        private CANopenNetwork CanNetInfo = new CANopenNetwork();

        /// <summary>
        /// The byte helpers the transfers use (word swaps, program checksums); dropped on dispose.
        /// </summary>
        private CommProcUtility CommProcUtil = new CommProcUtility();

        private sealed class CommProcUtility
        {
            public ushort ReverseBytes(ushort value) => CommProcessUtilies.ReverseBytes(value);

            public uint ReverseBytes(uint value) => CommProcessUtilies.ReverseBytes(value);

            public uint NewCheckSum(ref byte[] data, int count, int stepBytes, bool isLittleEndian)
                => CommProcessUtilies.NewCheckSum(ref data, count, stepBytes, isLittleEndian);
        }

        private SecondProtocolLib secondProtocolLibInstance;

        /// <summary>
        /// The second protocol (function 0x64) that the file registers are read and written with,
        /// on the link in use.
        /// </summary>
        private SecondProtocolLib secondProtocolLib
        {
            get
            {
                if (secondProtocolLibInstance == null)
                {
                    secondProtocolLibInstance = new SecondProtocolLib(processManagerConfiguration.ModbusSetup, this);
                }
                return secondProtocolLibInstance;
            }
        }

        private sealed partial class ModbusPortFilter
        {
            /// <summary>
            /// The Modbus entry whose master port the predicate compares with.
            /// </summary>
            public DataExTableInfo.ModbusInfo curModbusInfo;
        }

        /// <summary>
        /// Creates the monitor and force tables, or empties them.
        /// </summary>
        private void InitialDictionary()
        {
            if (MonitorWordDictionary == null)
            {
                MonitorWordDictionary = new Dictionary<string, WordRegisterEntry>();
            }
            else
            {
                MonitorWordDictionary.Clear();
            }
            if (MonitorBitDictionary == null)
            {
                MonitorBitDictionary = new Dictionary<string, BitRegisterEntry>();
            }
            else
            {
                MonitorBitDictionary.Clear();
            }
            if (ForceTableDictionary == null)
            {
                ForceTableDictionary = new Dictionary<string, bool>();
            }
            else
            {
                ForceTableDictionary.Clear();
            }
        }

        /// <summary>
        /// Every key returns the same fixed text; the handler only satisfies the
        /// TracerProtocolHandler constructor.
        /// </summary>
        public string GetTracerMsgHandler(ScopeDTracerLangMsgKey langMsgKey)
        {
            return "Tracer Default";
        }

        /// <summary>
        /// Every key returns the same fixed text; the handler only satisfies the
        /// LoggerProtocolHandler constructor.
        /// </summary>
        public string GetLoggerMsgHandler(ScopeDLoggerLangMsgKey langMsgKey)
        {
            return "Logger Default";
        }

        /// <summary>
        /// Reads the system data (0x4229) into a new ASSystemInformation; false when the
        /// controller does not answer.
        /// </summary>
        private bool TryParseSystemInformation(out ASSystemInformation systemInformation)
        {
            systemInformation = null;
            byte[] recv;
            if (!asCommunication.Send4229Func(SlaveID, out recv) || recv == null)
            {
                return false;
            }
            var response = recv.ToStructure<SystemDataReadResponse>(BitConverter.IsLittleEndian);
            systemInformation = new ASSystemInformation(response);
            systemInformation.UnPack();
            return true;
        }

        /// <summary>
        /// Reads the PLC label (0x4221 of its parameter area): the ASCII text up to the first zero.
        /// </summary>
        private bool TryParsePlcLabelName(out string plcLabelName)
        {
            plcLabelName = null;
            var request = new ParameterReadRequest
            {
                parameterAreaCode = PLC_LABEL_AREA,
                beginningWord = PLC_LABEL_ADDRESS,
                noOfWords = PLC_LABEL_WORDS,
            };
            byte[] recv;
            if (!asCommunication.Send4221Func(SlaveID, request.ToByteArray(BitConverter.IsLittleEndian), out recv) || recv == null)
            {
                return false;
            }
            var label = new ParameterReadResponse().UnpackData(recv).Item2;
            var text = Encoding.ASCII.GetString(label);
            int end = text.IndexOf('\0');
            plcLabelName = end >= 0 ? text.Substring(0, end) : text;
            return true;
        }

        /// <summary>
        /// Adds the forced devices of a 0x4243 reply to the force table: after the 5-byte frame
        /// head, count entries of a device address (double word, high word first) and its forced
        /// state (word, 0 reset); the key is the address in hex.
        /// </summary>
        private void AddForceRegisterInfoDictionary(int count, byte[] result, ref Dictionary<string, bool> forceTable)
        {
            const int head = 5, entry = 6;
            for (int i = 0; i < count && head + (i + 1) * entry <= result?.Length; i++)
            {
                int offset = head + i * entry;
                uint address = (uint)(result[offset] << 24 | result[offset + 1] << 16 | result[offset + 2] << 8 | result[offset + 3]);
                bool state = (result[offset + 4] << 8 | result[offset + 5]) != 0;
                forceTable["0x" + address.ToString("X8")] = state;
            }
        }

        /// <summary>
        /// Sends the next chunk of the source of an online edit (0x4212 sub-command 00 01), as
        /// WriteToPLC does for a download, and moves on to Download_Send0003_SC after the last.
        /// </summary>
        private void WriteToPLCOnlineEdit()
        {
            byte[] vRecvData;
            int totalSize = OnlineEditSendChangeOption.PrjSourceCodeSize;
            byte[] sbuffer = new byte[DLCodeSize + 10];
            sbuffer[0] = DownLoadCode[0];
            sbuffer[1] = DownLoadCode[1];
            sbuffer[2] = 0;
            sbuffer[3] = 1;
            byte[] value = BitConverter.GetBytes(DLStartPos);
            sbuffer[4] = value[3];
            sbuffer[5] = value[2];
            sbuffer[6] = value[1];
            sbuffer[7] = value[0];
            value = BitConverter.GetBytes(DLCodeSize);
            sbuffer[8] = value[1];
            sbuffer[9] = value[0];
            if (totalSize == 0)
            {
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                return;
            }
            Array.Copy(OnlineEditSendChangeOption.PrjSourceCode, DLStartPos, sbuffer, 10, DLCodeSize);
            if (asCommunication.Send4212Func(SlaveID, sbuffer, out vRecvData))
            {
                DLStartPos += DLCodeSize;
                InvokeSyncOnProgressEvent(OnProgressProgramSourceCodeWriteToMemEvent, ProgressStatus.Running, DLStartPos, totalSize);
                if (totalSize - DLStartPos == 0)
                {
                    CurrentSubAct = SubAction.Download_Send0003_SC;
                }
                else
                {
                    CurrentSubAct = SubAction.Download_SourceCode;
                    DLCodeSize = Math.Min(AS_DL_MAX_SIZE, totalSize - DLStartPos);
                }
            }
            else
            {
                DownloadLastErrorMsg = "0200.0007";
                CurrentSubAct = SubAction.Failure;
            }
            RunSubAction();
        }
    }
}
