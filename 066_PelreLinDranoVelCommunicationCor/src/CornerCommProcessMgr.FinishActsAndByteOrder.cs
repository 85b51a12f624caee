/*
 * Part of CornerCommProcessMgr that declares its overridden completion and progress events,
 * exposes a few stored results through Finish*Act overrides, and turns register values into the
 * text records that the asCommunication object packs for its 4203 and 4204 requests. Coil and
 * register lists go through TransferCoilDataFormat or TransferRegisterDataFormat one item at a
 * time, are joined into one string, encoded with Encoding.Default, and handed to
 * Get4203FuncRawData or Get4204FuncRawData. UploadSystemData fills a caller's DeviceInfomation
 * through RefreshSystemData, which throws InvalidDataException when the 4229 exchange or its
 * unpacking fails. The static H2N_* and N2H_* helpers move integers in and out of byte buffers in
 * big-endian order, and two more helpers read and write ASCII strings.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.CommProcessUtility.Structure;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.Communication.ScopeProtocol;
using PelreLin.DranoVel.Communication.ScopeProtocol.Logger;
using PelreLin.DranoVel.Communication.ScopeProtocol.Tracer;
using PelreLin.DranoVel.Communication.Tunnel.Corner;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Communication.CornerCommProcessMgr
{
    public partial class CornerCommProcessMgr
    {
        /// <summary>
        /// These field-like event overrides keep their handler lists in this class; a handler
        /// attached through a base-class reference lands on these same events.
        /// </summary>
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishPLCIDCompareEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.SystemTimeInfo, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSystemTimeReadEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSystemTimeSetEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.LogType, string, List<PelreLin.DranoVel.Communication.CommProcessMgr.LogInformation>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishLogReadEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.LogType, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishLogClearEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishIOModuleScanEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressIOModuleScanEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo, object, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishEIP_RTU_IOModuleScanEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, object, int, int> OnProgressEIP_RTU_IOModuleScanEvent;
        public override event Action<bool, int, int> OnParameterDownloadEvent;
        public override event Action<bool, int, int> OnParameterUploadEvent;
        public override event Action<List<PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishParameterUploadEvent;
        public override event Action<object, bool, int, int> OnEipRtuParameterUploadEvent;
        public override event Action<List<PelreLin.DranoVel.Communication.CommProcessMgr.ParameterDataInfo.CPUParameter>, object, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishEipRtuParameterUploadEvent;
        public override event Action<object, bool, int, int> OnEipRtuParameterDownloadEvent;
        public override event Action<object, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishEipRtuParameterDownloadEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishModuleSettingDownloadEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressModuleSettingDownloadEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishModuleSettingUploadEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressModuleSettingUploadEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishModuleSettingDownloadEIPEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressModuleSettingDownloadEIPEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.IOModuleDataInfo, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishModuleSettingUploadEIPEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressModuleSettingUploadEIPEvent;

        public override event Action<List<PelreLin.DranoVel.Communication.CommProcessMgr.DataExTableInfo>,
            PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDataExchangeTableOnlineEvent;
        public override event Action<string, List<PelreLin.DranoVel.Communication.CommProcessMgr.DataExTableInfo>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus, PelreLin.DranoVel.Communication.CommProcessMgr.FailureType> OnFinishDownloadDataExchangeTableEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, object, int, int> OnProgressDownloadDataExchangeTableEvent;
        public override event Action<string, List<PelreLin.DranoVel.Communication.CommProcessMgr.DataExTableInfo>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishUploadDataExchangeTableEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, object, int, int> OnProgressUploadDataExchangeTableEvent;
        /// <summary>
        /// This is a Func event, so if several handlers are attached, invoking it returns only the
        /// value from the last handler in the invocation list.
        /// </summary>
        public override event System.Func<string, PelreLin.DranoVel.Communication.CommProcessMgr.DataExTableInfo, int> GetCurrentMaxIOConnectionsEvent;
        /// <summary>
        /// Returns the current value of ByteCodeWriteToFlashLengthProgress, so the result is only
        /// as fresh as the last code that updated that field.
        /// </summary>
        protected override int FinishGetByteCodeToFlashProgressAct()
        {
            return ByteCodeWriteToFlashLengthProgress;
        }

        /// <summary>
        /// Reports the source-code flash progress the same way, by returning
        /// SourceCodeWriteToFlashLengthProgress as it stands.
        /// </summary>
        protected override int FinishGetSourceCodeToFlashProgressAct()
        {
            return SourceCodeWriteToFlashLengthProgress;
        }
        /// <summary>
        /// Returns the last stored download error text; ResetCommProcessMgr sets it back to an
        /// empty string.
        /// </summary>
        protected override string FinishDownloadProgramAct()
        {
            return DownloadLastErrorMsg;
        }

        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessUtility.Structure.DownloadErrorMessage, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDownloadProgramEvent;
        public override event System.Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDownloadInitialTableEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressProgramByteCodeWriteToMemEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressProgramByteCodeWriteToFlashEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressProgramSourceCodeWriteToMemEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressProgramSourceCodeWriteToFlashEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressInitialTableWriteToMemEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressInitialTableWriteToFlashEvent;

        public override event Action<UploadResult, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishUploadProgramEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressUploadProgramByteCodeEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressUploadProgramSourceCodeEvent;



        public override event System.Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDownloadPositionTableEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressPositionTableWriteToFlashEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessUtility.UploadResult, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishUploadPositionTableEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressPositionTableUploadEvent;

        public override event System.Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDownloadEIPTagDataEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressEIPTagDataWriteToFlashEvent;
        public override event System.Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDownloadOPCUADataEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressOPCUADataWriteToFlashEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishMonitorRegisterEvent;
        public override event System.Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishForceBitValueEvent;
        public override event System.Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishAllForceCancelEvent;
        public override event System.Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishForceCoilTableEvent;
        public override event System.Action<List<string>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishCompareChecksumEvent;
        public override event System.Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishWriteFileRegisterEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressWriteFileRegisterEvent;
        public override event System.Action<byte[], PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishReadFileRegisterEvent;
        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressReadFileRegisterEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressSetWordValueEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSetWordValueEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressSetWordValueMethod1Event;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSetWordValueMethod1Event;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressSetBitValueEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSetBitValueEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressSetBitValueMethod1Event;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSetBitValueMethod1Event;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressWordMonitorRegisterEvent;
        public override event Action<Dictionary<string, WordRegisterEntry>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishWordMonitorRegisterEvent;

        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressWordMonitorRegisterMethod1Event;
        public override event Action<Dictionary<string, WordRegisterEntry>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishWordMonitorRegisterMethod1Event;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressBitMonitorRegisterEvent;
        public override event Action<Dictionary<string, BitRegisterEntry>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishBitMonitorRegisterEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus, int, int> OnProgressBitMonitorRegisterMethod1Event;
        public override event Action<Dictionary<string, BitRegisterEntry>, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishBitMonitorRegisterMethod1Event;

        /// <summary>
        /// Returns the ForceTableDictionary instance itself, so changes a caller makes to the
        /// result are visible through this class as well.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<string, bool> FinishForceTableAct()
        {
            return this.ForceTableDictionary;
        }
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishRegisterRisingTriggerEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishRegisterFallingTriggerEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishStartDebugEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishAddBreakpointEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDeleteBreakpointEvent;

        public override event Action<PelreLin.DranoVel.Communication.CommProcessUtility.Structure.DebugModeInfo,
            System.Boolean, string,
            PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishNextMoveEvent;

        public override event System.Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnEnterStartContinueRunEvent;

        /// <summary>
        /// Counts the handlers attached to OnFinishSingleRoundOfContinueRunEvent, and yields 0 when
        /// none are attached and the event field is null.
        /// </summary>
        public override int OnFinishSingleRoundOfContinueRunEventCount { get { return OnFinishSingleRoundOfContinueRunEvent?.GetInvocationList()?.Length ?? 0; } }

        public override event Action<PelreLin.DranoVel.Communication.CommProcessUtility.Structure.DebugModeInfo, string
            , PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSingleRoundOfContinueRunEvent;

        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishStopDebugEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishOnlineEditSendChangeEvent;
        public override event Action<ushort, PelreLin.DranoVel.Communication.CommProcessMgr.ResultOnlineEditStatus> OnWriteOnlineChangeCodeToFlashEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishTracerAutoModeSettingEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishTracerTriggerModeSettingEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishTracerTriggeredUploadEvent;
        public override event Action<PelreLin.DranoVel.Communication.ScopeProtocol.RegisterValue[], PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishTracerAutoModeUploadEvent;
        public override event Action<bool[], short[], int[], long[], float[], double[], int> OnTracerTriggeredUploadEvent;
        public override event Action<PelreLin.DranoVel.Communication.ScopeProtocol.Tracer.ActionOrState, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishTracerStateSettingEvent;
        public override event Action<System.DateTime[], int> OnTracerTriggeredUploadTimeEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishLoggerAutoModeSettingEvent;
        public override event Action<RegisterValue[], PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishLoggerAutoModeUploadEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishLoggerTriggeredUploadEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishLoggerRecordModeSettingEvent;
        public override event Action<PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState, PelreLin.DranoVel.Communication.ScopeProtocol.Logger.ActionOrState, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishLoggerStateSettingEvent;
        public override event Action<bool[], short[], int[], long[], float[], double[], int> OnLoggerTriggeredUploadEvent;
        public override event Action<System.DateTime[], int> OnLoggerTriggeredUploadTimeEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishScanByCANopenEvent;
        public override event Action<PelreLin.DranoVel.Communication.CommProcessMgr.CANopenMaster, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishMasterInfoByCANopenEvent;
        public override event Action<uint, PelreLin.DranoVel.Communication.CommProcessMgr.IdentityObject, PelreLin.DranoVel.Communication.CommProcessMgr.IdentityObjectExistence, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSlaveInfoByCANopenEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSendSdoEvent;
        public override event Action<uint, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSendSdoParamEvent;
        public override event Action<object, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDownloadByCANopenEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishOnlineByCANopenEvent;
        public override event Action<PelreLin.DranoVel.Product.DescriptionFile.WorkingMode, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishGetWorkingMode;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishSetWorkingMode;
        public override event Action<string, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishDownloadParamBackupFile;
        public override event Action<short, short, short, string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishGetResultDownloadParamBackupFile;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnStopAllCommunicationFunction;
        public override event Action<VerifyCommgrResultType, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishVerifyCommgrCommunicationEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.CommErrorInformation> OnTimeOutEvent;
        public override event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.CommErrorInformation> OnDisconnectCOMMGREvent;
        #region private operator

        /// <summary>
        /// Builds one coil record "Name,1,0xNN;" in which the value is reduced to 0x00 or 0x01. It
        /// always returns true.
        /// </summary>
        private bool TransferCoilDataFormat(RegisterDataInfo curRegData, out string outputString)
        {
            outputString = string.Empty;
           
            // Only the first byte of the register value is tested, and any nonzero byte counts as
            // on. For example, {0x05} gives "Name,1,0x01;". An empty value array would throw at
            // this index.
            if (curRegData.getRegisterValueHex()[0] == 0)
            {
                outputString = curRegData.RegisterName + ",1,0x00;";
            }
            else
            {
                outputString = curRegData.RegisterName + ",1,0x01;";
            }
          
            return true;
        }

        /// <summary>
        /// Builds one register record "Name,count,0xWORD,...;" in which each 16-bit word is written
        /// high byte first as four upper-case hex digits. It returns true in every case, including
        /// sizes that produce no text.
        /// </summary>
        private bool TransferRegisterDataFormat(RegisterDataInfo curRegData, out string outputString)
        {
            outputString = string.Empty;
            // String registers are split into byte pairs, and each pair becomes one word, so the
            // count written is the number of pairs, rounded up for an odd length.
            if (curRegData.IsStringType == true)
            {
                int cont = 0;
                System.Text.StringBuilder dataValue = new System.Text.StringBuilder();
                byte[] tempBytes = curRegData.getRegisterValueHex();
                // Steps two bytes at a time, so j always points at the first byte of a pair.
                for (int j = 0; j < tempBytes.Length; j += 2)
                {
                    dataValue.Append(",0x");
                    // An odd final byte has no partner, so it is padded with a zero high byte. For
                    // example, {0x41,0x42,0x43} gives words 4241 and 0043, producing
                    // "Name,2,0x4241,0x0043;".
                    if (j == tempBytes.Length - 1)
                    {
                        byte[] swap = new byte[] { 0, tempBytes[j] };
                        swap[0] = 0;
                        string hcValueSw = BitConverter.ToString(swap).Replace("-", String.Empty);
                        dataValue.Append(hcValueSw);
                        
                    }
                    else
                    {
                        // The second byte of the pair becomes the high byte, so the pair
                        // {0x41,0x42} is printed as 4241.
                        byte[] swap = new byte[] { 0, tempBytes[j] };
                        swap[0] = tempBytes[j + 1];
                        string hcValueSw = BitConverter.ToString(swap).Replace("-", String.Empty);
                        dataValue.Append(hcValueSw);
                      
                       
                    }
                    cont++;
                }
                // cont is the number of words appended, which is the count field expected after
                // the name.
                outputString = curRegData.RegisterName + "," + cont.ToString() + dataValue.ToString() + ";";
                
                return true;
            }

            byte[] valueBytes = new byte[8];
            // The array returned by getRegisterValueHex replaces the freshly allocated one, so the
            // indexes used below must fit within that returned array.
            valueBytes = curRegData.getRegisterValueHex();
            // The switch uses ValueByteLength, not the array length, to decide how many words to
            // emit.
            int num = curRegData.ValueByteLength;

            switch(num)
            { 
                // Two-byte value: bytes {0x34,0x12} become the single word "Name,1,0x1234;".
                case 2:
                   
                        byte[] swapTwoByte = new byte[] { 0, valueBytes[0] };

                        swapTwoByte[0] = valueBytes[1];
                        string hcValue2 = BitConverter.ToString(swapTwoByte).Replace("-", String.Empty);
                        outputString = curRegData.RegisterName + ",1,0x" + hcValue2 + ";";
                    break;
                // Four-byte value: fourByte is the word from bytes 1 and 0, and fourByte2 is the
                // word from bytes 3 and 2. For example, {0x78,0x56,0x34,0x12} gives 5678 and 1234.
                case 4:
                   
                        byte[] swapFourByte = new byte[] { 0, valueBytes[0] };
                        swapFourByte[0] = valueBytes[1];
                        string fourByte = BitConverter.ToString(swapFourByte).Replace("-", String.Empty);
                        byte[] swapFourByte1 = new byte[] { 0, valueBytes[2] };
                        swapFourByte1[0] = valueBytes[3];
                        string fourByte2 = BitConverter.ToString(swapFourByte1).Replace("-", String.Empty);
                       
                        // Names starting with "HC" (case-insensitive) are written as one 32-bit
                        // value with the high word first, so the example above gives
                        // "Name,1,0x12345678;". Substring(0, 2) requires the name to have at least
                        // two characters.
                        if (curRegData.RegisterName.Substring(0, 2).ToUpper() == "HC")
                        {
                            outputString = curRegData.RegisterName + ",1,0x" + fourByte2 + fourByte + ";";
                           
                        }
                        else
                        {
                            // Every other four-byte register is written as two words with the low
                            // word first, so the same example gives "Name,2,0x5678,0x1234;".
                            outputString = curRegData.RegisterName + ",2,0x" + fourByte + ",0x" + fourByte2 + ";";
                        }
                        break;
                    // Eight-byte value: four words are written with the lowest word first, each
                    // word made from bytes (1,0), (3,2), (5,4) and (7,6) in turn.
                    case 8:
                   
                        byte[] swapEightByte = new byte[] { 0, valueBytes[0] };

                        swapEightByte[0] = valueBytes[1];
                        string eightByte = BitConverter.ToString(swapEightByte).Replace("-", String.Empty);
                        byte[] swapEightByte1 = new byte[] { 0, valueBytes[2] };
                        swapEightByte1[0] = valueBytes[3];
                        string eightByte2 = BitConverter.ToString(swapEightByte1).Replace("-", String.Empty);
                        byte[] swapEightByte2 = new byte[] { 0, valueBytes[4] };
                        swapEightByte2[0] = valueBytes[5];
                        string eightByte3 = BitConverter.ToString(swapEightByte2).Replace("-", String.Empty);
                        byte[] swapEightByte3 = new byte[] { 0, valueBytes[6] };
                        swapEightByte3[0] = valueBytes[7];
                        string eightByte4 = BitConverter.ToString(swapEightByte3).Replace("-", String.Empty);
                        outputString = curRegData.RegisterName + ",4,0x" + eightByte + ",0x" + eightByte2 + ",0x" + eightByte3 + ",0x" + eightByte4 + ";";
                        break;
                    // Any other length leaves outputString empty, so that register adds nothing to
                    // the joined text and the caller still sees true.
                    default:
                    break;

                   }
            
            return true;
        }

        /// <summary>
        /// Refreshes the given DeviceInfomation in place and returns the same instance. Exceptions
        /// thrown by RefreshSystemData reach the caller unchanged.
        /// </summary>
        public override PelreLin.DranoVel.Communication.CommProcessMgr.DeviceInfomation UploadSystemData(byte slaveId, PelreLin.DranoVel.Communication.CommProcessMgr.DeviceInfomation deviceInformation)
        {
            this.RefreshSystemData(slaveId, deviceInformation);
            return deviceInformation;
        }
        /// <summary>
        /// Clears the last download error text and the ScheduleList, then calls InitialCommThread,
        /// so anything scheduled before the reset is dropped.
        /// </summary>
        public override void ResetCommProcessMgr()
        {
            DownloadLastErrorMsg = ""; 
            ScheduleList.Clear();
            this.InitialCommThread();
        }

        /// <summary>
        /// Resets deviceInformation, requests the device data with Send4229Func, and fills the
        /// object with Unpack4229. If either step returns false, it throws InvalidDataException. It
        /// returns this so that calls can be chained.
        /// </summary>
        private CornerCommProcessMgr RefreshSystemData(byte slaveId, PelreLin.DranoVel.Communication.CommProcessMgr.DeviceInfomation deviceInformation)
        {
            // Initial related device info.
            deviceInformation.InitialDeviceInfo();
            
            // Request device info.
            byte[] retRawData;
            // A failed send leaves retRawData unusable, so the method throws before unpacking.
            if (false == this.asCommunication.Send4229Func(slaveId, out retRawData))
            {
                // The message is the localized text for the key, or the literal fallback
                // "0200.0007" when the lookup returns null.
                throw new System.IO.InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL")??"0200.0007");
            }

            // Data that arrives but does not unpack is reported with the same exception and
            // message as a failed send.
            if (false == deviceInformation.Unpack4229(retRawData))
            {
                throw new System.IO.InvalidDataException(UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL") ?? "0200.0007");
            }

            // deviceInformation has been filled by Unpack4229 at this point. The caller holds that
            // object, so nothing else needs returning.
            return this;
        }


        /// <summary>
        /// Joins one coil record per item in list order, encodes the text with Encoding.Default,
        /// and returns whatever Get4203FuncRawData places in retbyte. The bool result of that call
        /// is not checked. An empty list sends an empty byte array.
        /// </summary>
        public override byte[] CalculateCoilSymbolFormat(List<RegisterDataInfo> itemList)
        {
            string outString = "";
            string strTempOut = "";
            byte[] retbyte;
            foreach (RegisterDataInfo curRegData in itemList)
            {
                strTempOut = "";
                // The out argument is always assigned by TransferCoilDataFormat, so setting
                // strTempOut to an empty string beforehand has no effect on the result.
                TransferCoilDataFormat(curRegData, out strTempOut);
                outString = outString + strTempOut;
            }
            // Encoding.Default depends on the runtime and platform, so any non-ASCII register
            // names may encode to different bytes on different hosts.
            byte[] outString2 = Encoding.Default.GetBytes(outString);
            this.asCommunication.Get4203FuncRawData(outString2, out retbyte);
            return retbyte;
        }

        /// <summary>
        /// Works like CalculateCoilSymbolFormat but uses register records and Get4204FuncRawData.
        /// Registers whose size has no matching case contribute no text.
        /// </summary>
        public override byte[] CalculateRegisterSymbolFormat(List<RegisterDataInfo> itemList)
        {
            string outString = "";
            string strTempOut = "";
            byte[] retbyte;
            foreach (RegisterDataInfo curRegData in itemList)
            {
                // TransferRegisterDataFormat clears its out value first, so text from the previous
                // item cannot carry over into strTempOut.
                TransferRegisterDataFormat(curRegData, out strTempOut);
                outString = outString + strTempOut;
            }
            byte[] outString2 = Encoding.Default.GetBytes(outString);
            this.asCommunication.Get4204FuncRawData(outString2, out retbyte);
            return retbyte;
        }


        #endregion

        /// <summary>
        /// These events are declared only on this class, not as overrides, so they are reachable
        /// only through a CornerCommProcessMgr reference.
        /// </summary>
        public event Action<string, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus> OnFinishPollingNotifyTaskPositionEvent;
        /// <summary>
        /// Func events return the value of the last handler attached; invoking one that has no
        /// handlers attached throws a NullReferenceException.
        /// </summary>
        public event Func<string> OnGetLocationEvent;
        public event Func<string> OnGetActivedTaskName;
        public event Action<string> OnSetActivedTaskName;
        public event Action<string, int> OnSetTaskStatus;
        public event Func<bool> OnIsCurrentInGraph;

        /// <summary>
        /// Reads through IProcessManagerConfiguration.ModbusSetup on every access, so the result
        /// follows any change to that configuration.
        /// </summary>
        protected Application.ModbusComm ModbusComm { get { return IProcessManagerConfiguration.ModbusSetup.ModbusComm; } }

        /// <summary>
        /// EtherCAT - start scaning operation
        /// </summary>
        protected bool ScanByEtherCAT { get { return ListThread_Control[92]; } set { ListThread_Control[92] = value; } }

        /// <summary>
        /// EtherCAT - start reading sdo operation
        /// </summary>
        protected bool ReadSDOByEtherCAT { get { return ListThread_Control[93]; } set { ListThread_Control[93] = value; } }

        /// <summary>
        /// EtherCAT - start writing sdo operation
        /// </summary>
        protected bool WriteSDOByEtherCAT { get { return ListThread_Control[94]; } set { ListThread_Control[94] = value; } }

        /// <summary>
        /// Writes one byte at nOffset and advances the offset by 1; a single byte has no byte order
        /// to change.
        /// </summary>
        public static void H2N_1B(ref byte[] buffer, ref int nOffset, byte data)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(data), 0, buffer, nOffset, 1);
            nOffset += 1;
        }
        /// <summary>
        /// HostToNetworkOrder makes the bytes big-endian before they are copied. For example,
        /// 0x1234 is written as {0x12,0x34}, and nOffset advances by 2. Buffer.BlockCopy throws if
        /// the buffer has fewer than 2 bytes left.
        /// </summary>
        public static void H2N_2B(ref byte[] buffer, ref int nOffset, short data)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(data)), 0, buffer, nOffset, 2);
            nOffset += 2;
        }
        /// <summary>
        /// Same as H2N_2B for four bytes: 0x12345678 is written as {0x12,0x34,0x56,0x78}, and
        /// nOffset advances by 4.
        /// </summary>
        public static void H2N_4B(ref byte[] buffer, ref int nOffset, int data)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(data)), 0, buffer, nOffset, 4);
            nOffset += 4;
        }
        /// <summary>
        /// Writes the eight bytes of data most significant first and advances nOffset by 8.
        /// </summary>
        public static void H2N_8B(ref byte[] buffer, ref int nOffset, long data)
        {
            Buffer.BlockCopy(BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder(data)), 0, buffer, nOffset, 8);
            nOffset += 8;
        }
        /// <summary>
        /// The offset is passed by value, so unlike the H2N_* writers, the caller must advance its
        /// own offset after each read.
        /// </summary>
        public static byte N2H_1B(byte[] buffer, int nOffset)
        {
            byte[] dest = new byte[1];
            Buffer.BlockCopy(buffer, nOffset, dest, 0, 1);
            nOffset++;
            return dest[0];
        }
        /// <summary>
        /// Reads two big-endian bytes at nOffset and returns them as a host short. For example,
        /// {0x12,0x34} gives 0x1234, and {0xFF,0xFE} gives -2.
        /// </summary>
        public static short N2H_2B(byte[] buffer, int nOffset)
        {
            byte[] dest = new byte[2];
            Buffer.BlockCopy(buffer, nOffset, dest, 0, 2);
            return System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt16(dest, 0));
        }
        /// <summary>
        /// Reads four big-endian bytes at nOffset into a host int; the caller's offset is not
        /// advanced.
        /// </summary>
        public static int N2H_4B(byte[] buffer, int nOffset)
        {
            byte[] dest = new byte[4];
            Buffer.BlockCopy(buffer, nOffset, dest, 0, 4);
            return System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt32(dest, 0));
        }
        /// <summary>
        /// Reads eight big-endian bytes at nOffset into a host long; Buffer.BlockCopy throws if
        /// fewer than 8 bytes remain.
        /// </summary>
        public static long N2H_8B(byte[] buffer, int nOffset)
        {
            byte[] dest = new byte[8];
            Buffer.BlockCopy(buffer, nOffset, dest, 0, 8);
            return System.Net.IPAddress.NetworkToHostOrder(BitConverter.ToInt64(dest, 0));
        }
        /// <summary>
        /// Copies exactly nLen bytes from nOffset and decodes them as ASCII. Trailing zero bytes
        /// stay in the result as '\0' characters, and bytes above 0x7F decode to '?'.
        /// </summary>
        public static string GetStringFromByteArray(byte[] buffer, UInt32 nOffset, UInt32 nLen)
        {
            byte[] strResult = new byte[nLen];
            Array.Copy(buffer, (long)nOffset, strResult, 0, (long)nLen);
            return new ASCIIEncoding().GetString(strResult);
        }

        /// <summary>
        /// Writes the ASCII bytes of strName at nOffset and advances nOffset by strName.Length,
        /// with no length prefix or terminator. Characters outside ASCII are written as '?'.
        /// Array.Copy throws if the buffer does not have strName.Length bytes free from nOffset.
        /// </summary>
        public static void SetStringToByteArray(ref byte[] buffer, ref int nOffset, string strName)
        {
            Array.Copy(System.Text.Encoding.ASCII.GetBytes(strName), 0, buffer, nOffset, strName.Length);
            nOffset = nOffset + strName.Length;
        }
    }
}
