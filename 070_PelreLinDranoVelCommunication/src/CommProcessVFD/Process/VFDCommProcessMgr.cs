/*
 * Holds the state and request entry points of a VFD drive communication manager, plus the
 * AS-protocol path that downloads program buffers to a drive. Each public Exe* method records its
 * inputs in fields and sets or clears slots in ListThread_Control through named boolean
 * properties. The password, PLC ID, download and upload requests call Controller_Information first
 * and keep their arguments in passwordInformation or the option fields. The download path chains
 * methods that return this: it reads the drive label, checks the program ID, calls
 * SetOperationStatus with false when the drive is not stopped, checks the password and takes an
 * access code. It then writes every buffer while polling progress, and releases the access code
 * and re-enables the password lock in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.ProcessVFD.Process;
using PelreLin.DranoVel.Communication.Record;
using PelreLin.DranoVel.Communication.SecondProtocol;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using Resources = PelreLin.DranoVel.Localization.Resources;

namespace PelreLin.DranoVel.Communication.CommProcessVFD.Process
{
    public partial class VFDCommProcessMgr : CommProcessManager, IECamProcessManager
    {
        #region Constants / readonly fields / Private Members for download/upload A/S protocol

        /// <summary>
        /// Passed to TryProgramWrite as the length limit when a program buffer is written over the
        /// AS protocol.
        /// </summary>
        private const int ASMaximumDownloadLength = 220;
        private ushort regAddressHex;
        private byte exception;
        private string DownloadLastErrorMsg;


        private VFDCommProcessMgr.SupportFunc_Flag PLCFuncFlag;

        private bool PrgUpDisable = false;
        private bool PwdFunInvalid = false;
        private ushort MachineVersion1 = 0;
        private ushort MachineVersion2 = 0;

        private UploadResult ProjectUploadResult;
        private bool IsReadEndCodeFg = false;
        private int UpLoadEndCodePt;
        private int DLStartPos;
        private int DLCodeSize;
        private int ULStartPos;
        private int ULCodeSize;

        /// <summary>
        /// Used as the byte limit of the label search in RefreshPlcLabelByASProtocol, so a label
        /// can hold at most 16 UTF-16 characters before the search stops.
        /// </summary>
        private const int DVP_DL_MAX_SIZE = 32;
        private const int CRITICAL_P = 0x4000;
        #endregion

        #region Communication Control Variable

        private bool HaveUnLockPasswordFg = false;
        private bool HaveEnablePFlag = false;

        private bool SynErrorFg = false;
        private Int16 SynChk_ErrorAddress = 0;
        private Int16 SynChk_ErrorCode = 0;
        private int SendDataBufPt;
        private ushort CompareChecksum = 0;

        private bool FinishMonitoringWordRegister = false;
        private bool FinishMonitoringBitRegister = false;
        private bool isStartMonitor = false;

        private int PrepareToSetValueDataStartPos = 0;
        private int PrepareToReadValueDataStartPos = 0;
        private int PrepareToReadValueDataCount = 0;
        private Dictionary<string, WordRegisterEntry> MonitorWordDictionary;

        private int PrepareToSetBitValueDataStartPos = 0;
        private int PrepareToReadBitValueDataStartPos = 0;
        private int PrepareToReadBitValueDataCount = 0;
        private Dictionary<string, BitRegisterEntry> MonitorBitDictionary;

        private DownloadErrorMessage ProjectDownloadErrorMessage = new DownloadErrorMessage();
        private int PLC_COM = 1;
        private DeviceInfomation PLCsysData = new DeviceInfomation();
        private string exceptionCode = "";
        private DevicePasswordInformation passwordInformation = new DevicePasswordInformation();

        private DownloadProgOption ProjectDownloadOption = new DownloadProgOption();
        private UploadProgOption ProjectUploadOption = new UploadProgOption();

        private string UploadLastErrorMsg = "";
        private string CommunicationMsg = "";

        /// <summary>
        /// Fixed at 210 bytes when the manager is built; its size doesn't grow with the data placed
        /// in it.
        /// </summary>
        private byte[] SendDataBuf = new byte[210];
        private List<RegisterDataInfo> PrepareToSetValueData = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToReadValueData = new List<RegisterDataInfo>();

        private List<RegisterDataInfo> PrepareToSetBitValueData = new List<RegisterDataInfo>();
        private List<RegisterDataInfo> PrepareToReadBitValueData = new List<RegisterDataInfo>();

        private int ValMaxQ;
        private int BitMaxQ;

        private string[] Q_All_Bit_RegName;
        private ushort[] Q_All_Bit_Address;
        private ushort[] Q_All_Bit_AddressBK = new ushort[1];
        private ushort Q_WriteBitCountAddress = 0;
        private ushort Q_WriteBitStartAddress = 0;
        private ushort Q_ReadBitStartAddress = 0;
        private ushort Q_BitActivateMdevice = 0;

        private string[] Q_All_Word_RegName;
        private ushort[] Q_All_Word_Address;
        private ushort[] Q_All_Word_AddressBK = new ushort[1];
        private ushort Q_WriteWordCountAddress = 0;
        private ushort Q_WriteWordStartAddress = 0;
        private ushort Q_ReadWordStartAddress = 0;
        private ushort Q_WordActivateMdevice = 0;

        private int CurProgressCount = 0;
        private int TotalProgressCount = 0;

        /// <summary>
        /// Fixed-size arrays allocated once per manager instance; their lengths cap how many values
        /// each can hold.
        /// </summary>
        private ushort[] D_Reg = new ushort[12000];
        private ushort[] T_Reg = new ushort[256];
        private ushort[] C_Reg = new ushort[200];
        private ushort[] StateM = new ushort[256];
        private int CurrentSection = 0;
        private ushort CurrentSection_SendPt = 0;
        private ushort CurrentSection_EndPost = 0;
        private string CurrentSection_DevType = "";
        private ushort SendPtAddend = 0;
        private const ushort M_RelayExtend = 0x0600;
        private ushort NextSendPt = 0;

        private ushort RegisterRangeDataPos = 0;

        /// <summary>
        /// Word and bit ranges for reads and sets are kept in four separate lists, so word and bit
        /// requests never share a range list.
        /// </summary>
        private List<DVPRegisterRange> ReadWordDVPRegisterRangeList = new List<DVPRegisterRange>();
        private List<DVPRegisterRange> ReadBitDVPRegisterRangeList = new List<DVPRegisterRange>();

        private string RisingTriggerRegisterName;
        private string FallingTriggerRegisterName;

        private List<DVPRegisterRange> SetWordDVPRegisterRangeList = new List<DVPRegisterRange>();
        private List<DVPRegisterRange> SetBitDVPRegisterRangeList = new List<DVPRegisterRange>();

        /// <summary>
        /// Protected rather than private, so derived classes can reach the same unpack objects.
        /// </summary>
        protected BitRegisterMonitorUnpack BitRegUnpack = new BitRegisterMonitorUnpack();
        protected WordRegisterMonitorUnpack WordRegUnpack = new WordRegisterMonitorUnpack();

        /// <summary>
        /// Readonly and assigned only in the constructor, unlike secondProtocolLib, which the
        /// SecondProtocolLib property may rebuild.
        /// </summary>
        private readonly AsCommunication _asCommunication;
        private SecondProtocolLib secondProtocolLib;
        private VFDCommRegisterAddressBase vfdCommRegAddressBase;
        #endregion

        public VFDCommProcessMgr(IProcessManagerConfiguration processManagerConfiguration)
        {
            // ASProcess
            this._asCommunication = new AsCommunication(processManagerConfiguration.ModbusSetup, this);

            // DS process Second protocol Library
            this.secondProtocolLib = new SecondProtocolLib(
                processManagerConfiguration.ModbusSetup, this);

            // Stored before InitialDictionary runs, so the configuration is already in place when
            // that call is made.
            this.IProcessManagerConfiguration = processManagerConfiguration;

            // Called last, once both protocol objects and the configuration have been assigned.
            this.InitialDictionary();
        }

        #region Private Members(Controller Enable Flag)

        private const int EMBU_EQ = 0;  // =
        private const int EMBU_GT = 1;  // >
        private const int EMBU_GE = 2;  // >=
        private const int EMBU_LT = 3;  // <
        private const int EMBU_LE = 4;  // <=
        private const int EMBU_NT = 5;  // !=

        /// <summary>
        /// Each drive family has a code in three separate numbering schemes (these series codes,
        /// the PLC_VFD_* codes and the VFD67_* codes), and the same family carries different
        /// numbers in each; C2000, for example, is 6, 31 and 8.
        /// </summary>
        private const short VFD_E_Series = 3;
        private const short VFD_C2000_Series = 6;
        private const short VFD_C200_Series = 8;
        private const short VFD_CP2000_Series = 9;
        private const short VFD_MS_Series = 12;
        private const short VFD_MH_Series = 13;
        private const short VFD_MP_Series = 16;
        private const short VFD_VP3000_Series = 17;
        private const short UnKnowType = -1;

        private const short PLC_VFD_E = 30;
        private const short PLC_VFD_C2000 = 31;
        private const short PLC_VFD_C200 = 32;
        private const short PLC_VFD_CP2000 = 33;
        private const short PLC_VFD_MS300 = 34;
        private const short PLC_VFD_MH300 = 35;
        private const short PLC_VFD_MP = 38;
        private const short PLC_VFD_VP3000 = 39;

        private const short VFD67_E = 7;
        private const short VFD67_C2000 = 8;
        private const short VFD67_C200 = 9;
        private const short VFD67_CP2000 = 10;
        private const short VFD67_MS300 = 11;
        private const short VFD67_MH300 = 12;
        private const short VFD67_MP = 15;
        private const short VFD67_VP3000 = 16;

        /// <summary>
        /// Declared as ushort, which holds the largest size here, 40000, since the type's upper
        /// bound is 65535.
        /// </summary>
        private const ushort VFD_E_PROGRAM_SIZE = 1000;
        private const ushort VFD_C200_PROGRAM_SIZE = 10000;
        private const ushort VFD_C2000_PROGRAM_SIZE = 20000;
        private const ushort VFD_MS_PROGRAM_SIZE = 4000;
        private const ushort VFD_MH_PROGRAM_SIZE = 10000;
        private const ushort VFD_MP_PROGRAM_SIZE = 28000;
        private const ushort VFD_VP3000_PROGRAM_SIZE = 40000;

        /// <summary>
        /// Five sequential ids from 0 to 4.
        /// </summary>
        private const ushort VFD_ID = 0;
        private const ushort PLC_ID = 1;
        private const ushort Temp_ID = 2;
        private const ushort SlaveCtrl_ID = 3;
        private const ushort HMI_ID = 4;


        /// <summary>
        /// Controller Run
        /// </summary>
        protected bool ControllerRun
        {
            // Reads and writes slot 0 of ListThread_Control. Each Controller* property below is a
            // named view on one slot of that list, so the list must already hold at least 28
            // entries (slots 0 to 27) before any of them is used. Otherwise the indexer throws
            // ArgumentOutOfRangeException.
            get { return this.ListThread_Control[0]; }
            set { this.ListThread_Control[0] = value; }
        }
        /// <summary>
        /// Controller Stop
        /// </summary>
        protected bool ControllerStop
        {
            get { return this.ListThread_Control[1]; }
            set { this.ListThread_Control[1] = value; }
        }
        /// <summary>
        /// Controller Information
        /// </summary>
        protected bool ControllerInformation
        {
            get { return this.ListThread_Control[2]; }
            set { this.ListThread_Control[2] = value; }
        }
        /// <summary>
        /// ControllerResetMode
        /// </summary>
        protected bool ControllerResetMode
        {
            get { return this.ListThread_Control[3]; }
            set { this.ListThread_Control[3] = value; }
        }
        /// <summary>
        /// ControllerProgramCleanMode
        /// </summary>
        protected bool ControllerProgramCleanMode
        {
            get { return this.ListThread_Control[4]; }
            set { this.ListThread_Control[4] = value; }
        }
        /// <summary>
        /// ControllerPasswordSetting
        /// </summary>
        protected bool ControllerPasswordSetting
        {
            get { return this.ListThread_Control[5]; }
            set { this.ListThread_Control[5] = value; }
        }
        /// <summary>
        /// ControllerPasswordChange
        /// </summary>
        protected bool ControllerPasswordChange
        {
            get { return this.ListThread_Control[6]; }
            set { this.ListThread_Control[6] = value; }
        }
        /// <summary>
        /// ControllerPasswordCancel
        /// </summary>
        protected bool ControllerPasswordCancel
        {
            get { return this.ListThread_Control[7]; }
            set { this.ListThread_Control[7] = value; }
        }
        /// <summary>
        /// ControllerPLCIDSet
        /// </summary>
        protected bool ControllerPLCIDSet
        {
            get { return this.ListThread_Control[8]; }
            set { this.ListThread_Control[8] = value; }
        }
        /// <summary>
        /// ControllerPLCIDVerify
        /// </summary>
        protected bool ControllerPLCIDVerify
        {
            get { return this.ListThread_Control[9]; }
            set { this.ListThread_Control[9] = value; }
        }
        /// <summary>
        /// ControllerPLCIDCancel
        /// </summary>
        protected bool ControllerPLCIDCancel
        {
            get { return this.ListThread_Control[10]; }
            set { this.ListThread_Control[10] = value; }
        }
        /// <summary>
        /// ControllerDownloadProgramAndSourceCode
        /// </summary>
        protected bool ControllerDownloadProgramAndSourceCode
        {
            get { return this.ListThread_Control[11]; }
            set { this.ListThread_Control[11] = value; }
        }
        /// <summary>
        /// ControllerUploadProgramAndSourceCode
        /// </summary>
        protected bool ControllerUploadProgramAndSourceCode
        {
            get { return this.ListThread_Control[12]; }
            set { this.ListThread_Control[12] = value; }
        }

        // *************** Register Table *****************
        /// <summary>
        /// Controller SetValue
        /// </summary>
        protected bool ControllerSetValue
        {
            // The register-table slots are interleaved: SetValue is 14, SetValueList 15, GetValue
            // 16 and GetValueList 17, and the bit versions follow at 18 to 21. So the declaration
            // order here doesn't match the slot order.
            get { return this.ListThread_Control[14]; }
            set { this.ListThread_Control[14] = value; }
        }
        /// <summary>
        /// Controller GetValue
        /// </summary>
        protected bool ControllerGetValue
        {
            get { return this.ListThread_Control[16]; }
            set { this.ListThread_Control[16] = value; }
        }
        /// <summary>
        /// ControllerGetValueList
        /// </summary>
        protected bool ControllerGetValueList
        {
            get { return this.ListThread_Control[17]; }
            set { this.ListThread_Control[17] = value; }
        }
        /// <summary>
        /// ControllerSetValueList
        /// </summary>
        protected bool ControllerSetValueList
        {
            get { return this.ListThread_Control[15]; }
            set { this.ListThread_Control[15] = value; }
        }

        /// <summary>
        /// ControllerSetBitValue
        /// </summary>
        protected bool ControllerSetBitValue
        {
            get { return this.ListThread_Control[18]; }
            set { this.ListThread_Control[18] = value; }
        }
        /// <summary>
        /// ControllerGetBitValue
        /// </summary>
        protected bool ControllerGetBitValue
        {
            get { return this.ListThread_Control[20]; }
            set { this.ListThread_Control[20] = value; }
        }
        /// <summary>
        /// ControllerGetBitValueList
        /// </summary>
        protected bool ControllerGetBitValueList
        {
            get { return this.ListThread_Control[21]; }
            set { this.ListThread_Control[21] = value; }
        }
        /// <summary>
        /// ControllerSetBitValueList
        /// </summary>
        protected bool ControllerSetBitValueList
        {
            get { return this.ListThread_Control[19]; }
            set { this.ListThread_Control[19] = value; }
        }

        /// <summary>
        /// Register Rising and Falling Trigger
        /// </summary>
        protected bool ControllerRegisterRisingTrigger
        {
            // Rising trigger uses slot 22 and falling trigger uses slot 23, so the two requests
            // can be pending at the same time.
            get { return this.ListThread_Control[22]; }
            set { this.ListThread_Control[22] = value; }
        }
        /// <summary>
        /// Shares the summary above with the rising trigger property; this one maps to slot 23.
        /// </summary>
        protected bool ControllerRegisterFallingTrigger
        {
            get { return this.ListThread_Control[23]; }
            set { this.ListThread_Control[23] = value; }
        }
        /// <summary>
        /// ControllerCompareChecksum
        /// </summary>
        protected bool ControllerCompareChecksum
        {
            get { return this.ListThread_Control[24]; }
            set { this.ListThread_Control[24] = value; }
        }
        /// <summary>
        /// ControllerEnterOnlineMode
        /// </summary>
        protected bool ControllerEnterOnlineMode
        {
            get { return this.ListThread_Control[25]; }
            set { this.ListThread_Control[25] = value; }
        }

        /// <summary>
        /// Controller StartMonitor
        /// </summary>
        protected bool ControllerStartMonitor
        {
            // Declared after slot 25 but maps to slot 13, which sits between the upload flag (12)
            // and the set-value flag (14).
            get { return this.ListThread_Control[13]; }
            set { this.ListThread_Control[13] = value; }
        }
        #endregion

        #region Variable / Fields

        public SecondProtocolLib SecondProtocolLib
        {
            get
            {
                // The constructor already assigns this field, so the fallback runs only if the
                // field has become null. It then builds a new instance from the ModbusSetup of the
                // current configuration and this manager.
                if (this.secondProtocolLib == null)
                {
                    this.secondProtocolLib = new SecondProtocolLib(this.IProcessManagerConfiguration.ModbusSetup, this);
                }
                return this.secondProtocolLib;
            }
        }

        public VFDCommRegisterAddressBase VFDCommRegAddressBase
        {
            get
            {
                // Created on first access and reused afterwards; it is the only place in this file
                // that assigns the field.
                if (this.vfdCommRegAddressBase == null)
                {
                    this.vfdCommRegAddressBase = new VFDCommRegisterAddressBase();
                }
                return this.vfdCommRegAddressBase;
            }
        }

        /// <summary>
        /// Controller_Check_NextMainAct
        /// </summary>
        protected bool Controller_Check_NextMainAct
        {
            // Slots 26 and 27 are the highest indices any property here uses.
            get { return this.ListThread_Control[26]; }
            set { this.ListThread_Control[26] = value; }
        }
        /// <summary>
        /// Controller_Execute_NextSubAct
        /// </summary>
        protected bool Controller_Execute_NextSubAct
        {
            get { return this.ListThread_Control[27]; }
            set { this.ListThread_Control[27] = value; }
        }
        /// <summary>
        /// ThreadFlag_OnLineMode
        /// </summary>
        protected bool ThreadFlag_OnLineMode
        {
            // These flag properties index ListThread_Flag, a separate list from
            // ListThread_Control, and use slots 1, 2 and 5. So that list must hold at least six
            // entries.
            get { return this.ListThread_Flag[2]; }
            set { this.ListThread_Flag[2] = value; }
        }
        /// <summary>
        /// ThreadFlag_JustMonit
        /// </summary>
        protected bool ThreadFlag_JustMonit
        {
            get { return this.ListThread_Flag[5]; }
            set { this.ListThread_Flag[5] = value; }
        }
        /// <summary>
        /// ThreadFlag_MonitorFg
        /// </summary>
        protected bool ThreadFlag_MonitorFg
        {
            get { return this.ListThread_Flag[1]; }
            set { this.ListThread_Flag[1] = value; }
        }

        private const byte SecondCommand = 0x64;
        private const byte SECOND_FUNC_NUM = 0x65;
        private const byte EMBURead = 0x67;
        private const byte SECOND_COM_DATA = 0x11;

        #region EMBU Second

        private const byte TestCmdType = 0;
        private const byte NormalCmdType = 1;
        private const byte FunEnableType = 2;

        /// <summary>
        /// Several names in this region share a value (TestExtMachine and CardOut are both 0x0A,
        /// PRG2PCC01 and CardPwdRead are both 0x13), so a raw byte can't be mapped back to a single
        /// name.
        /// </summary>
        private const byte TestExtMachine = 0x0A;
        private const byte ClearPLCMem_2 = 0x0B;
        private const byte ClearMemCardProg = 0x0C;
        private const byte ClearMemCardCmt = 0x0D;
        private const byte ClearMemCardTmp = 0x0E;
        private const byte ResetRTC = 0x10;
        private const byte SetRTC = 0x11;
        private const byte BatLow = 0x12;
        private const byte RTCTrouble = 0x13;
        private const byte ClearFileTmp = 0x14;
        private const byte OffPowKeep = 0x15;

        private const byte BaudRateChange = 0x00;
        private const byte GPIOCF = 0x01;
        private const byte ModemDial = 0x02;
        private const byte HangupTel = 0x03;
        private const byte ModemIni = 0x04;
        private const byte MemCardUserFunIni = 0x05;
        private const byte OnLineProgAdd = 0x06;
        private const byte OnLineProgDel = 0x07;
        private const byte EchoACK = 0x08;
        private const byte CardIn = 0x09;
        private const byte CardOut = 0x0A;
        private const byte PwdChg = 0x0B;
        private const byte PwdSet = 0x0C;
        private const byte PwdChk = 0x0D;
        private const byte WatchDogTimeOutRelease = 0x0E;
        private const byte CardPwdState = 0x0F;
        private const byte CardPwdSet = 0x10;
        private const byte FileTmpWrtIn = 0x11;
        private const byte PRG2PCC01 = 0x13;

        private const byte OnChipWR = 0x22;
        private const byte ReadPwdTimes = 0x25;
        private const byte WritePwdTimes = 0x26;

        private const byte SubPwdSet = 0x27;
        private const byte SubPwdVerify = 0x28;
        private const byte PLCIDSet = 0x29;
        private const byte PLCIDVerify = 0x2A;

        private const byte XYForceSet = 0x30;
        private const byte CopyRight = 0x31;
        private const byte ReadOnlyArea = 0x32;

        private const byte NonContWordRead = 0x34;
        private const byte NonContCoilRead = 0x36;

        private const byte NewOnlineEdit = 0x38;

        private const byte CardPwdRead = 0x13;
        private const byte ReturnInit = 0x14;
        private const byte ExtendActSet = 0x15;
        private const byte ReadExtCR = 0x16;
        private const byte WriteExtCR = 0x17;
        private const byte FileTmpRdOut = 0x18;
        private const byte ProgProtect = 0x19;

        #endregion

        /// <summary>
        /// Four sequential interface codes from 0 to 3.
        /// </summary>
        private const int COMMMAN_INTERFACE_INTERFACE_ERR = 0;
        private const int COMMMAN_INTERFACE_COM_PORT = 1;
        private const int COMMMAN_INTERFACE_USB_PORT = 2;
        private const int COMMMAN_INTERFACE_ETH_PORT = 3;

        /// <summary>
        /// Byte values for forcing a coil on (0xFF) and off (0x00).
        /// </summary>
        private const byte ForceOn = 0xFF;
        private const byte ForceOff = 0x00;

        /// <summary>
        /// 根據PLC Controller行程調度
        /// </summary>

        #region Schedule Enum list
        /// <summary>
        /// MainAction
        /// </summary>
        private MainAction CurrentMainAct = MainAction.Main_NoAction;
        /// <summary>
        /// SubAction
        /// </summary>
        private SubAction CurrentSubAct = SubAction.Sub_NoAction;

        /// <summary>
        /// Declared without an initializer, so it is null until some code assigns it; the
        /// Controller* properties index it directly.
        /// </summary>
        private List<bool> ListThread_Control;

        private List<bool> ListThread_Flag;
        #endregion
        #endregion

        #region Schedule Execution List

        /// <summary>
        /// 行程依PLC程序需求，以及行程前與行程後是否需要做特殊事件
        /// 而區分為單一或Group的行程調度List
        /// </summary>
        #region Schedule List
        /// <summary>
        /// ScheduleList
        /// </summary>
        private readonly List<MainAction> ScheduleList = new List<MainAction>();
        #endregion

        #region Schedule Command
        /// <summary>
        /// ExeControllerRun
        /// </summary>
        public override void ExeControllerRun()
        {
            // Only raises the request flag. Because the flag is a bool, calling this twice before
            // it is cleared still leaves just one pending request.
            ControllerRun = true;
        }

        /// <summary>
        /// ExeControllerStop
        /// </summary>
        public override void ExeControllerStop()
        {
            ControllerStop = true;
        }

        /// <summary>
        /// ExeControllerInformation
        /// </summary>
        public override void ExeControllerInformation()
        {
            ControllerInformation = true;
        }

        /// <summary>
        /// ExeControllerResetModule
        /// </summary>
        public override void ExeControllerResetModule()
        {
            ControllerResetMode = true;
        }

        /// <summary>
        /// ExeControllerProgramClear
        /// </summary>
        public override void ExeControllerProgramClear()
        {
            ControllerProgramCleanMode = true;
        }

        /// <summary>
        /// ExeControllerPasswordSetting
        /// </summary>
        public override void ExeControllerPasswordSetting(PasswordRetry passwordRetry, 
                                                          int retryTime, 
                                                          PasswordLockStatus passwordLockStatus, 
                                                          string password)
        {
            // Password setting, password change, password cancel and every PLC ID request write
            // into the single passwordInformation object. A second request issued before the first
            // is handled therefore overwrites the first one's values.
            Controller_Information();
            passwordInformation.RetryStatus = passwordRetry;
            passwordInformation.RetryTimes = retryTime;
            passwordInformation.LockStatus = passwordLockStatus;
            passwordInformation.Password = password;
            
            // The flag is raised after all four fields are stored, so whoever reads the flag sees
            // the complete set of inputs.
            ControllerPasswordSetting = true;
        }

        /// <summary>
        /// ExeControllerPasswordSetting
        /// </summary>
        public override void ExeControllerPasswordSetting(PasswordRetry passwordRetry, 
                                                          int retryTime, 
                                                          PasswordLockStatus passwordLockStatus, 
                                                          string originPassword, 
                                                          string newPassword)
        {
            Controller_Information();
            passwordInformation.RetryStatus = passwordRetry;
            passwordInformation.RetryTimes = retryTime;
            passwordInformation.LockStatus = passwordLockStatus;
            // In the change overload, Password holds the current password and newPassword holds
            // the replacement; the setting overload leaves newPassword untouched.
            passwordInformation.Password = originPassword;
            passwordInformation.newPassword = newPassword;

            ControllerPasswordChange = true;
        }

        /// <summary>
        /// ExeControllerPasswordCancel
        /// </summary>
        public override void ExeControllerPasswordCancel(string password)
        {
            Controller_Information();
            // Only Password is replaced here; the retry and lock fields keep whatever an earlier
            // password request stored.
            passwordInformation.Password = password;

            ControllerPasswordCancel = true;
        }

        /// <summary>
        /// ExeControllerIDSet
        /// </summary>
        public override void ExeControllerIDSet(string PLCID)
        {
            Controller_Information();
            // Set, verify and cancel all store into the same PLCID field and differ only in which
            // request flag they raise.
            passwordInformation.PLCID = PLCID;

            ControllerPLCIDSet = true;
        }

        /// <summary>
        /// ExeControllerIDComparison
        /// </summary>
        public override void ExeControllerIDComparison(string PLCID)
        {
            Controller_Information();
            passwordInformation.PLCID = PLCID;

            ControllerPLCIDVerify = true;
        }

        /// <summary>
        /// ExeControllerIDCancel
        /// </summary>
        public override void ExeControllerIDCancel(string PLCID)
        {
            Controller_Information();
            passwordInformation.PLCID = PLCID;

            ControllerPLCIDCancel = true;
        }

        /// <summary>
        /// ExeDownloadProgramAndSourceCode
        /// </summary>
        public override void ExeDownloadProgramAndSourceCode(DownloadProgOption DLProgOption)
        {
            Controller_Information();
            // The caller's option object is kept by reference, so changes the caller makes to it
            // before the request is handled are visible here.
            this.ProjectDownloadOption = DLProgOption;

            ControllerDownloadProgramAndSourceCode = true;
        }

        /// <summary>
        /// ExeUploadProgramAndSourceCode
        /// </summary>
        public override void ExeUploadProgramAndSourceCode(UploadProgOption ULProgOption)
        {
            Controller_Information();
            this.ProjectUploadOption = ULProgOption;

            ControllerUploadProgramAndSourceCode = true;
        }

        /// <summary>
        /// ExeControllerStartMonit
        /// </summary>
        public override void ExeControllerStartMonit(bool isMonitringState)
        {
            // Starting the monitor sets both monitor flags and returns early, without touching the
            // two Finish* flags. Stopping clears all four, so the next start begins with both word
            // and bit monitoring marked unfinished.
            if (isMonitringState)
            {
                ControllerStartMonitor = true;
                isStartMonitor = true;
                return;
            }

            ControllerStartMonitor = false;
            FinishMonitoringWordRegister = false;
            FinishMonitoringBitRegister = false;
            isStartMonitor = false;
        }

        /// <summary>
        /// ExeControllerEnterOnlineMode
        /// </summary>
        public override void ExeControllerEnterOnlineMode()
        {
            ControllerEnterOnlineMode = true;
        }

        // 'Register Table
        /// <summary>
        /// ExeSetWordValue
        /// </summary>
        public override void ExeSetWordValue(List<RegisterDataInfo> RegisterList)
        {
            // The previous pending set list is discarded, even if its flag is still raised.
            this.PrepareToSetValueData.Clear();

            foreach (RegisterDataInfo regItem in RegisterList)
            {
                // Uppercases the name on the caller's own object, so the caller's list is changed
                // too. A null RegisterName throws NullReferenceException here, before any lookup.
                regItem.RegisterName = regItem.RegisterName.ToUpper();

                // A fresh entry is built for each input, so the queued data doesn't share objects
                // with the caller's list.
                RegisterDataInfo rinfo = new RegisterDataInfo();

                String reg_Name;
                UInt16 reg_addr;

                // convert communication address and register name
                if (GetRegisterCommunicationAddress(regItem.RegisterName, out reg_Name, out reg_addr) == true)
                {
                    // The value fields are copied first and then DVPRegisterAddress is set from
                    // the lookup, so the looked-up address is the one that ends up on the entry.
                    rinfo.copyRegisterValue(regItem);
                    rinfo.DVPRegisterAddress = reg_addr;
                    this.PrepareToSetValueData.Add(rinfo);
                }
            }

            // If no name resolves, the flag is cleared rather than left alone. This also withdraws
            // a set request that was still pending from an earlier call.
            if (this.PrepareToSetValueData.Count > 0)
            {
                ControllerSetValue = true;
            }
            else
            {
                ControllerSetValue = false;
            }
        }
        #endregion
        #endregion

        #region Private Member for DownLoad / Upload by AS Protocol
        /// <summary>
        /// Download program and data to VFD-E
        /// </summary>
        /// <param name="slaveId">As slave address</param>
        /// <param name="id">PLC ID</param>
        /// <param name="password">PLC Password</param>
        /// <param name="data">Program data</param>
        /// <param name="deviceInformation">PLCName information</param>
        /// <param name="reportCallback">Send Download Progress Percentage.</param>
        /// <exception cref="System.IO.InvalidDataException">if MachineID doesn't match,realize it with regex like "^.{0,}id$"</exception>
        private void DownloadProgramByASProtocol(
            byte slaveId,
            string id,
            string password,
            IList<IProgramBuffer> data,
            DeviceInfomation deviceInformation,
            ReportProgressDelegate reportCallback = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Chained calls work because each step returns this. Per the documented exception, the
            // ID comparison throws InvalidDataException when the ID doesn't match, which stops the
            // download before any state change.
            this.RefreshPlcLabelByASProtocol(slaveId, deviceInformation)
                .CompareProgramIdForDownload(slaveId, id, deviceInformation);

            // SetOperationStatus with false is called only when AH_PLC_State isn't Stop. Nothing
            // in this method calls it again afterwards.
            if (deviceInformation.AH_PLC_State != ControllerState.Stop)
            {
                this.SetOperationStatus(slaveId, false);
            }

            // The password is checked before the access code is requested. If either step throws,
            // the try block is never entered, so no release is attempted for a code that was never
            // obtained.
            var accessCode = this.ComparePassword(slaveId, password, deviceInformation)
                                           .GetAccessCodeByASProtocol(slaveId);
            try
            {
                // If the write returns early because of cancellation or suspension, no exception
                // is raised, and the finally block still runs.
                this.WriteProgramByASProtocol(slaveId, accessCode, data, reportCallback, cancellationToken);
            }
            finally
            {
                // Runs whether the write completes, returns early or throws, so the access code is
                // always handed back and the password lock re-enabled once the code has been
                // obtained.
                this.ReleaseAccessCodeByASProtocol(slaveId, accessCode)
                    .EnablePasswordLock(slaveId, deviceInformation);
            }
        }

        /// <summary>
        /// Async Method:Download program and data to VFD-E
        /// </summary>
        /// <param name="slaveId">As slave address</param>
        /// <param name="id">PLC ID</param>
        /// <param name="password">PLC Password</param>
        /// <param name="data">Program data</param>
        /// <param name="deviceInformation">PLCName information</param>
        /// <param name="reportCallback">Send Download Progress Percentage.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="System.IO.InvalidDataException">if MachineID doesn't match,realize it with regex like "^.{0,}id$"</exception>
        private async Task DownloadProgramByASProtocolAsync(
            byte slaveId,
            string id,
            string password,
            IList<IProgramBuffer> data,
            DeviceInfomation deviceInformation,
            ReportProgressAsyncDelegate reportCallback = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Same sequence as the synchronous version; only the write step is awaited.
            this.RefreshPlcLabelByASProtocol(slaveId, deviceInformation)
                .CompareProgramIdForDownload(slaveId, id, deviceInformation);

            if (deviceInformation.AH_PLC_State != ControllerState.Stop)
            {
                this.SetOperationStatus(slaveId, false);
            }

            // Send Request
            var accessCode = this.ComparePassword(slaveId, password, deviceInformation)
                                                 .GetAccessCodeByASProtocol(slaveId);
            try
            {
                // Awaited inside try, so the finally block runs only after the write task finishes
                // or faults.
                await this.WriteProgramByASProtocolAsync(slaveId, accessCode, data, reportCallback, cancellationToken);
            }
            finally
            {
                // The release and lock steps are synchronous even in this async method.
                this.ReleaseAccessCodeByASProtocol(slaveId, accessCode)
                    .EnablePasswordLock(slaveId, deviceInformation);
            }
        }

        /// <summary>
        /// 4 2 2 8 Read Authority Command 
        /// </summary>
        /// <param name="slaveId"></param>
        /// <returns></returns>
        private short GetAccessCodeByASProtocol(byte slaveId)
        {
            // The access code is the 16-bit value starting at byte 5 of the response.
            const int
                positionAccessCode = 5;

            byte[] response;
            // A two-byte zero request selects the read form of the 4228 command;
            // ReleaseAccessCodeByASProtocol sends 0x00, 0x01 plus the code instead.
            byte[] request = { 0, 0 }; // Get
            // A failed send becomes InvalidDataException, so callers never receive a code from a
            // failed exchange.
            if (!this._asCommunication.Send4228Func(slaveId, request, out response))
            {
                throw new System.IO.InvalidDataException(Resources.Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            }

            // Builds the code big-endian from bytes 5 and 6. Bytes 0x12 and 0x34 give 0x1234, and
            // a high byte of 0x80 or more gives a negative short after the cast.
            return (short)((response[positionAccessCode] << 8) | response[positionAccessCode + 1]);
        }

        /// <summary>
        /// 4 2 2 1 Read VFD Register Command 
        /// </summary>
        /// <param name="slaveId">Communication Address</param>
        /// <param name="deviceInformation"></param>
        /// <exception cref="System.IO.InvalidDataException"> </exception>
        /// <returns></returns>
        private VFDCommProcessMgr RefreshPlcLabelByASProtocol(
            byte slaveId,
            DeviceInfomation deviceInformation)
        {
            // The request bytes are sent as they stand; only the layout of the response is
            // interpreted below.
            byte[] request = { 0xff, 0xff, 0x00, 0x00, 0x04, 0x00, 0x00, 0x10 };
            byte[] response;
            if (this._asCommunication.Send4221Func(slaveId, request, out response))
            {
                // The label is a zero-terminated UTF-16 string starting at byte 9. The terminator
                // is a zero character at an even offset, searched for only within DVP_DL_MAX_SIZE
                // bytes. If none is found, the label is set to empty. A zero character right at
                // byte 9 also gives an empty label.
                var length = -1;
                // With a limit of 32 bytes, i takes the odd positions 9, 11 up to 39, so the last
                // pair checked is bytes 39 and 40. A zero pair at bytes 15 and 16 gives a length
                // of 6, which decodes as three UTF-16 characters.
                for (var i = 9; i + 1 < 9 + DVP_DL_MAX_SIZE; i += 2)
                {
                    if (response[i] == 0 && response[i + 1] == 0)
                    {
                        length = i - 9;
                        break;
                    }
                }

                // Encoding.Unicode is little-endian UTF-16, so each character's low byte comes
                // first in the response.
                deviceInformation.PLCLabel
                    = length > 0
                    ? Encoding.Unicode.GetString(response, 9, length)
                    : string.Empty;
            }
            else
            {
                throw new System.IO.InvalidDataException(Resources.Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            }

            // Returns this so the call can be chained straight into CompareProgramIdForDownload.
            return this;
        }

        /// <summary>
        /// 4 2 2 8 Write Authority Command 
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="accessCode"></param>
        /// <returns></returns>
        private VFDCommProcessMgr ReleaseAccessCodeByASProtocol(byte slaveId, short accessCode)
        {
            // Splits the code back into big-endian bytes, the same order GetAccessCodeByASProtocol
            // uses to read it. A code of 0x1234 is sent as 0x00, 0x01, 0x12, 0x34.
            byte[] request = { 0x00, 0x01, (byte)(accessCode >> 8), (byte)accessCode }; // Write
            byte[] response;
            if (!this._asCommunication.Send4228Func(slaveId, request, out response))
            {
                throw new System.IO.InvalidDataException(Resources.Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
            }

            // Returns this so EnablePasswordLock can be chained directly after the release.
            return this;
        }

        /// <summary>
        /// 4 2 2 6 PLC Program Write  Command
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="accessCode"></param>
        /// <param name="programBuffers">Program data</param>
        /// <param name="reportCallback"></param>
        /// <param name="cancellationToken"></param>
        /// <exception cref="System.IO.InvalidDataException"> </exception>
        private void WriteProgramByASProtocol(
            byte slaveId,
            short accessCode,
            IList<IProgramBuffer> programBuffers,
            ReportProgressDelegate reportCallback = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            const short
                commandExecute = 3,
                commandQueryProgress = 2;

            // Progress is reported against the total of all buffers. For buffers of 400 and 600
            // bytes, the total is 1000, and the percentage keeps rising across both buffers
            // instead of restarting at each one.
            var totalLength = programBuffers.Sum(x => x.Data.Length);
            var doneLength = 0;
            byte[] response = null;
            byte[] progressData = null;
            foreach (var programBuffer in programBuffers)
            {
                // Cancellation or suspension returns quietly rather than throwing. The caller
                // can't tell a partial download from a finished one, and the last reported
                // percentage stays below 100.
                if (this.Suspend_Comm_FromCommModule ||
                    this.Suspend_Comm_FromUserControl ||
                    cancellationToken.IsCancellationRequested)
                {
                    // Abort watcher or disconnect modbus by user
                    return;
                }

                // Writes the whole buffer starting at offset 0, with its ProgramType and
                // ASMaximumDownloadLength passed as the length limit.
                if (!this._asCommunication.TryProgramWrite(slaveId, accessCode, programBuffer.ProgramType,
                        0, programBuffer.Data, ASMaximumDownloadLength, out response))
                {
                    throw new System.IO.InvalidDataException(Resources.Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                }

                // Set up local PC program execute command 
                if (!this._asCommunication.TryProgramWrite(slaveId, accessCode, commandExecute, new byte[2], out response))
                {
                    // Data Error，請回報本機製造商
                    throw new System.IO.InvalidDataException(Resources.Language.COM_I_DOWNLOAD_PRG_FAIL);
                }

                // Tracks how many bytes of this buffer were already counted, so each poll adds
                // only the increase to doneLength.
                var prevLength = 0;
                // An empty buffer skips polling entirely. Otherwise the loop polls again at once,
                // with no delay, until the device reports the full length or the loop is
                // cancelled.
                while (programBuffer.Data.Length > 0)
                {
                    if (this.Suspend_Comm_FromCommModule ||
                        this.Suspend_Comm_FromUserControl ||
                        cancellationToken.IsCancellationRequested)
                    {
                        // Abort watcher or disconnect modbus by user
                        return;
                    }

                    // A failed progress query throws even if most of the data has already been
                    // reported as done.
                    if (!this._asCommunication.TryProgramWrite(slaveId, accessCode, commandQueryProgress, out progressData, out response))
                    {
                        throw new System.IO.InvalidDataException(Resources.Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                    }

                    // Calc progress
                    var nowLength
                        = ((progressData[0] << 24) + (progressData[1] << 16) + (progressData[2] << 8) + (progressData[3])) * 2;
                    // A poll that reports the same count as before changes nothing and produces no
                    // callback.
                    if (nowLength != prevLength)
                    {
                        // Clamped so the device can never push doneLength past this buffer's own
                        // size, which keeps the percentage at or below 100.
                        if (nowLength > programBuffer.Data.Length)
                        {
                            nowLength = programBuffer.Data.Length;
                        }

                        doneLength += (nowLength - prevLength);
                        // With 200 of 1000 bytes done, the callback receives 20.0. If the callback
                        // is null, nothing is reported, but the write still proceeds.
                        reportCallback?.Invoke((100.0 * doneLength) / totalLength);

                        // Completion is recognised only when the clamped count equals the buffer
                        // length exactly; the loop then moves on to the next buffer.
                        if (nowLength == programBuffer.Data.Length)
                        {
                            // Break: Write Completed
                            break;
                        }
                        // Updated only when the count changed, so the next delta is measured from
                        // the last reported position.
                        prevLength = nowLength;
                    }
                }
            }
        }

        /// <summary>
        /// Async Method: 4 2 2 6 PLC Program Write Command
        /// </summary>
        /// <param name="slaveId"></param>
        /// <param name="accessCode"></param>
        /// <param name="programBuffers"></param>
        /// <param name="reportCallback"></param>
        /// <param name="cancellationToken"></param>
        /// <exception cref="System.IO.InvalidDataException"> </exception>
        private async Task WriteProgramByASProtocolAsync(
            byte slaveId,
            short accessCode,
            IList<IProgramBuffer> programBuffers,
            ReportProgressAsyncDelegate reportCallback = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The method body contains no await. The whole write and polling sequence therefore
            // runs synchronously on the caller's thread, and the returned task is already complete
            // when control returns.
            const short
                commandExecute = 3,
                commandQueryProgress = 2;

            // Same byte-based total as the synchronous version, and progress is computed in the
            // same way.
            var totalLength = programBuffers.Sum(x => x.Data.Length);
            var doneLength = 0;
            byte[] response = null;
            byte[] progressData = null;
            foreach (var programBuffer in programBuffers)
            {
                // Returns quietly on cancellation or suspension, so the awaiting caller sees a
                // completed task, not a cancelled one.
                if (this.Suspend_Comm_FromCommModule ||
                    this.Suspend_Comm_FromUserControl ||
                    cancellationToken.IsCancellationRequested)
                {
                    // Abort watcher or disconnect modbus by user
                    return;
                }

                // The write sequence per buffer is the same as in the synchronous version: data
                // first, then the execute command, then progress polling.
                if (!this._asCommunication.TryProgramWrite(slaveId, accessCode, programBuffer.ProgramType,
                        0, programBuffer.Data, ASMaximumDownloadLength, out response))
                {
                    throw new System.IO.InvalidDataException(Resources.Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                }

                // Set up local PC program execute command 
                if (!this._asCommunication.TryProgramWrite(slaveId, accessCode, commandExecute, new byte[2], out response))
                {
                    // Data Error，請回報本機製造商
                    throw new System.IO.InvalidDataException(Resources.Language.COM_I_DOWNLOAD_PRG_FAIL);
                }

                var prevLength = 0;
                // The loop polls without a delay or yield, so the calling thread stays busy until
                // the buffer completes.
                while (programBuffer.Data.Length > 0)
                {
                    if (this.Suspend_Comm_FromCommModule ||
                        this.Suspend_Comm_FromUserControl ||
                        cancellationToken.IsCancellationRequested)
                    {
                        // Abort watcher or disconnect modbus by user
                        return;
                    }

                    if (!this._asCommunication.TryProgramWrite(slaveId, accessCode, commandQueryProgress, out progressData, out response))
                    {
                        throw new System.IO.InvalidDataException(Resources.Language.COM_E_CONTROLLER_COMMUNICATION_FAIL);
                    }

                    // Calc progress
                    var nowLength
                        = ((progressData[0] << 24) + (progressData[1] << 16) + (progressData[2] << 8) + (progressData[3])) * 2;
                    if (nowLength != prevLength)
                    {
                        if (nowLength > programBuffer.Data.Length)
                        {
                            nowLength = programBuffer.Data.Length;
                        }

                        doneLength += (nowLength - prevLength);
                        // The callback's result is not awaited here, so reporting doesn't hold
                        // back the next poll.
                        reportCallback?.Invoke((100.0 * doneLength) / totalLength);

                        // Leaves the polling loop only once the clamped byte count reaches this
                        // buffer's length.
                        if (nowLength == programBuffer.Data.Length)
                        {
                            // Break: Write Completed
                            break;
                        }
                        // Holds the last counted position, so a repeated report adds nothing to
                        // doneLength.
                        prevLength = nowLength;
                    }
                }
            }
        }

        #endregion
    }
}
