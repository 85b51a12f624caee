/*
 * Runs the controller I/O module scan as a step-by-step state machine that checks it is talking to
 * the expected controller, reads the I/O table and optional module parameters, then reads function
 * card settings. Each case does one step, stores what it read in the shared asIOModuleDataInfo,
 * sets CurrentSubAct to the next step and calls RunSubAction to continue. The steps run in order:
 * identity check, label check, table header, table data, optional configuration header and data,
 * three parameter reads, then per-module card reads for modules whose ConfigData.moduleID is
 * 0x0401. Any failed send or parse jumps to Failure. Success, Failure and Sub_NoAction report
 * progress and the finish event, then call CheckMainAction.
 */
namespace PelreLin.DranoVel.Communication.AsCommProcessMgr {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.ComponentModel.Design;

    using PelreLin.DranoVel.Communication;
    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Communication.CommProcessUtility;
    using PelreLin.DranoVel.Communication.Tunnel.AS;
    using PelreLin.DranoVel.Communication.ScopeProtocol;

    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr {
        #region 模組自動列舉邏輯
        void dispatch_ControllerIOModuleScanProcess() {
            // Logs the name of the step about to run on every dispatch, so the error record traces
            // which step the scan reached.
            ErrorProcessor.Record(CurrentSubAct.ToString());
            switch (CurrentSubAct) {
                //=========[初始化]=========
                case SubAction.Sub_Initial:
                    // Sub_Initial sends no request and only moves on to the system data read.
                    CurrentSubAct = SubAction.SysDataRead;
                    RunSubAction();
                    break;
                //=========[ReadM1011(0x2204~0x2281)]=========
                case SubAction.SysDataRead:
                    // The parse fills the asSystemInformation field. The scan goes on only when
                    // the parse succeeds and the CPU module serial number equals the SerialNumber
                    // from processManagerConfiguration. Either failure ends the scan through
                    // Failure.
                    if (TryParseSystemInformation(out asSystemInformation)) {
                        var PCname = processManagerConfiguration.SerialNumber;
                        if (asSystemInformation.CPUModuleSerialNo == PCname) {
                            CurrentSubAct = SubAction.ASK_PLC_LABEL;
                        }
                        else {
                            //驗證失敗
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else {
                        CurrentSubAct = SubAction.Failure;
                    }
                    // Every branch above has set CurrentSubAct, so this single call continues with
                    // whichever step was chosen.
                    RunSubAction();
                    break;
                //=========[Labelname]=========
                case SubAction.ASK_PLC_LABEL:
                    {
                        string LabelName = null;
                        if (TryParsePlcLabelName(out LabelName)) {
                            // With no subscriber this is null, so the comparison below is false
                            // and the scan goes to DiffLabelNameAction rather than straight to the
                            // table read.
                            string CurrentDeviceLabelName = GetCurrentDeviceLabelNameEvent?.Invoke();
                            if (LabelName.Equals(CurrentDeviceLabelName)) {
                                CurrentSubAct = SubAction.ReadLocalIOTableHeader;
                            }
                            else {
                                //PLC與軟體專案的設備名稱不相同通知UI
                                CurrentSubAct = SubAction.DiffLabelNameAction;
                            }
                        }
                        else {
                            // A label that cannot be parsed ends the scan, while a label that
                            // differs only asks the user.
                            CurrentSubAct = SubAction.Failure;
                        }
                        RunSubAction();
                        break;
                    }
                //=========[End Labelname]=========
                case SubAction.DiffLabelNameAction:
                    // The handler gets UserAction.None and returns the user's choice. With no
                    // subscriber the result is null, which counts as Ignore below, so the scan
                    // continues.
                    var cur_diff = OnDiffLabelNameEvent?.Invoke(UserAction.None);
                    // Only Ignore or null lets the scan go on. Any other answer is treated as
                    // cancel and ends in Failure.
                    if (cur_diff == UserAction.Ignore || cur_diff == null) {
                        //[OK]
                        CurrentSubAct = SubAction.ReadLocalIOTableHeader;
                    } else {
                        //[CANCEL]離開
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                //=========[End Labelname]=========


                //=========[ReadLocalIOTableHeader]=========
                case SubAction.ReadLocalIOTableHeader:
                    // Reports Begin with the current progress value. The later steps each report
                    // Running with progress.Increment().
                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.Begin,
                        progress.Value,
                        progress.MaxValue
                        );

                    //0x4252 讀取本機 IO 設定列表標頭 (Function Code: 42H / Sub Function Code : 52H)
                    ReadLocalIOTableHeaderRequest0x4252 target_0x4252_01 = new ReadLocalIOTableHeaderRequest0x4252();

                    byte[] response_4252_frame = null;
                    // The same endianness flag is used to build each request and to turn each
                    // response into a structure, so both sides use one byte order.
                    bool isLittleEndian = BitConverter.IsLittleEndian;
                    byte[] request_4252_frame = target_0x4252_01.ToByteArray(isLittleEndian);

                    // Send4252Func returns false when the exchange fails and gives the reply frame
                    // through the out parameter. The reply is only parsed on success.
                    if (asCommunication.Send4252Func((byte)this.SlaveID, request_4252_frame, out response_4252_frame)) {
                        //取得設備IO Data 
                        ReadLocalIOTableHeaderResponse0x4252 result_0x4252_01 = new ReadLocalIOTableHeaderResponse0x4252();
                        result_0x4252_01 = response_4252_frame.ToStructure<ReadLocalIOTableHeaderResponse0x4252>(isLittleEndian);

                        // Copies the per-remote-group module counts into a new collection. The
                        // table data step walks it later to number the remote groups.
                        asIOModuleDataInfo.RemoteModuleAmountList = new ObservableCollection<byte>(result_0x4252_01.remoteModuleAmount);
                        asIOModuleDataInfo.MPUModuleAmount = result_0x4252_01.mpuModuleAmount;

                        // A controller with neither local nor remote modules has no table to read,
                        // so the scan skips straight to the function card reads.
                        if (!asIOModuleDataInfo.HasMPUModule && !asIOModuleDataInfo.HasRemoteModule) {
                            CurrentSubAct = SubAction.AutoDetectAct_CPU_FunctionCard1;
                        }
                        else {
                            CurrentSubAct = SubAction.ReadLocalIOTableData;
                        }
                    }
                    else {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                //=========[END: ReadLocalIOTableHeader]=========

                //=========[Read local IO table data (1)]=========
                case SubAction.ReadLocalIOTableData:
                    Byte[] response_Data_4252 = null;
                    //progress
                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.Running,
                        progress.Increment(),
                        progress.MaxValue
                        );

                    // This is the 1-based module number where the next local section starts. It
                    // moves forward by each section's size.
                    int cpuModuleIndex = 1;
                    // Each entry is the module count of one local section, and each section is
                    // fetched with its own request. For sections [8, 4], the first request has
                    // moduleNo 1 and moduleAmount 8, and the second has moduleNo 9 and
                    // moduleAmount 4.
                    foreach (int mpuModuleAmount in asIOModuleDataInfo.MPUSectionAmount) {

                        //0x4252 讀取本機 IO 設定列表資料 (Function Code: 42H / Sub Function Code : 52H)
                        ReadLocalIOTableDataRequest0x4252 target_0x4252_02 = new ReadLocalIOTableDataRequest0x4252();
                        target_0x4252_02.cpuNo = 1;                                     //cpu no.1
                        target_0x4252_02.moduleNo = Convert.ToByte(cpuModuleIndex);
                        target_0x4252_02.moduleAmount = Convert.ToByte(mpuModuleAmount);

                        isLittleEndian = BitConverter.IsLittleEndian;
                        request_4252_frame = target_0x4252_02.ToByteArray(isLittleEndian);

                        if (asCommunication.Send4252Func((byte)this.SlaveID, request_4252_frame, out response_Data_4252)) {
                            ReadLocalIOTableDataResponse0x4252 result_0x4252_02 = new ReadLocalIOTableDataResponse0x4252();
                            // UnpackData is told how many modules to expect. Its UInt16 and its
                            // slot list are passed unchanged to SetCPUConfigData.
                            Tuple<UInt16, List<ReadLocalIOTableDataResponse0x4252.SlotConfigData>> UnpackDataResult = result_0x4252_02.UnpackData(response_Data_4252, mpuModuleAmount);
                            asIOModuleDataInfo.SetCPUConfigData(UnpackDataResult.Item1, UnpackDataResult.Item2);
                        }
                        else {
                            // Sets Failure and runs it here, then returns, so the loop stops and
                            // the RunSubAction at the end of this case never runs a second step.
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        cpuModuleIndex += mpuModuleAmount;
                    }//END: foreach 
                    // Runs only after every local section has been stored, so the mapping sees the
                    // whole local table.
                    asIOModuleDataInfo.SetCPUAddressMapping(1, 1);

                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.Running,
                        progress.Increment(),
                        progress.MaxValue
                        );

                    // CPU number 1 is used for the local requests above, so remote groups are
                    // numbered from 2 in list order.
                    int remoteRTUIndex = 2;
                    // A count of 0 marks the end of the used groups. For counts [5, 3, 0, 2],
                    // requests go to cpuNo 2 with 5 modules and cpuNo 3 with 3 modules, and the
                    // trailing 2 is never read.
                    foreach (var remoteModuleSection in asIOModuleDataInfo.RemoteModuleAmountList) {
                        //(Value == 0), 斷開迴圈
                        if (remoteModuleSection == 0) {
                            break;
                        }

                        //0x4252 讀取本機 IO 設定列表資料 (Function Code: 42H / Sub Function Code : 52H)
                        ReadLocalIOTableDataRequest0x4252 target_0x4252_02 = new ReadLocalIOTableDataRequest0x4252();
                        target_0x4252_02.cpuNo = Convert.ToByte(remoteRTUIndex);
                        target_0x4252_02.moduleNo = 0;
                        target_0x4252_02.moduleAmount = Convert.ToByte(remoteModuleSection);

                        isLittleEndian = BitConverter.IsLittleEndian;
                        request_4252_frame = target_0x4252_02.ToByteArray(isLittleEndian);
                        // Assigned only on a successful send. The failure branch returns first, so
                        // the Add below always gets a group built from this iteration.
                        RTUGroup currentRTUGroup;
                        if (asCommunication.Send4252Func((byte)this.SlaveID, request_4252_frame, out response_Data_4252)) {
                            ReadLocalIOTableDataResponse0x4252 result_0x4252_02 = new ReadLocalIOTableDataResponse0x4252();
                            var UnpackDataResult = result_0x4252_02.UnpackData(response_Data_4252, remoteModuleSection);
                            currentRTUGroup = asIOModuleDataInfo.SetRTUConfigData(UnpackDataResult.Item1, UnpackDataResult.Item2);
                            // Passed by ref so SetRTUAddressMapping can change the group before it
                            // is added to RTUGroupList.
                            asIOModuleDataInfo.SetRTUAddressMapping(ref currentRTUGroup, remoteRTUIndex, 0);
                        }
                        else {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        if (asIOModuleDataInfo.RTUGroupList != null)
                            asIOModuleDataInfo.RTUGroupList.Add(currentRTUGroup);

                        remoteRTUIndex++;
                    }//END: foreach 
                    // Parameter data is read only when ScanParameter is set. Otherwise the scan
                    // goes straight to the function card reads.
                    if (asIOModuleDataInfo.ScanParameter) {
                        CurrentSubAct = SubAction.ReadLocalIOConfigurationHeader;
                    }
                    else {
                        CurrentSubAct = SubAction.AutoDetectAct_CPU_FunctionCard1;
                    }
                    RunSubAction();
                    break;
                //=========[End Read local IO table data (1)]=========

                //=========[ReadLocalIOConfigurationHeader]=========
                case SubAction.ReadLocalIOConfigurationHeader:
                    //progress
                    byte[] response_4252_ReadLocalIOConfigurationHeader = null;
                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.Running,
                        progress.Increment(),
                        progress.MaxValue
                        );

                    ReadLocalIOConfigurationHeaderRequest0x4252 target_0x4252_03 = new ReadLocalIOConfigurationHeaderRequest0x4252();
                    isLittleEndian = BitConverter.IsLittleEndian;
                    request_4252_frame = target_0x4252_03.ToByteArray(isLittleEndian);

                    if (asCommunication.Send4252Func((byte)this.SlaveID, request_4252_frame, out response_4252_ReadLocalIOConfigurationHeader)) {
                        ReadLocalIOConfigurationHeaderResponse0x4252 result_0x4252_03 = new ReadLocalIOConfigurationHeaderResponse0x4252();
                        result_0x4252_03 = response_4252_ReadLocalIOConfigurationHeader.ToStructure<ReadLocalIOConfigurationHeaderResponse0x4252>(isLittleEndian);
                        // A quantity of zero means there is no configuration to fetch, so the
                        // per-module reads are skipped.
                        UInt32 ReadAmountLength = result_0x4252_03.ioConfigQuantity;

                        if (ReadAmountLength > 0) {
                            CurrentSubAct = SubAction.ReadLocalIOConfiguration;
                        }
                        else {
                            CurrentSubAct = SubAction.AutoDetectAct_CPU_FunctionCard1;
                        }
                    }
                    else {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                //=========[End: ReadLocalIOConfigurationHeader]=========

                //=========[Read local IO table data (2)]=========
                case SubAction.ReadLocalIOConfiguration:
                    byte[] response_Data_CPU4252 = null;
                    //progress
                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.Running,
                        progress.Increment(),
                        progress.MaxValue
                        );

                    // Local modules are numbered 1 through MPUModuleAmount inclusive. An amount of
                    // 3 sends three requests, for modules 1, 2 and 3.
                    for (int moduleIndex = 1; moduleIndex <= asIOModuleDataInfo.MPUModuleAmount; moduleIndex++) {
                        //0x4252 讀取本機 IO 設定列表資料 (Function Code: 42H / Sub Function Code : 52H)
                        ReadLocalIOConfigurationRequest0x4252 target_0x4252_05 = new ReadLocalIOConfigurationRequest0x4252();
                        target_0x4252_05.cpuNo = 1;
                        target_0x4252_05.moduleNo = Convert.ToByte(moduleIndex);

                        isLittleEndian = BitConverter.IsLittleEndian;
                        request_4252_frame = target_0x4252_05.ToByteArray(isLittleEndian);

                        if (asCommunication.Send4252Func((byte)this.SlaveID, request_4252_frame, out response_Data_CPU4252)) {
                            ReadLocalIOConfigurationResponse0x4252 result_0x4252_05 = new ReadLocalIOConfigurationResponse0x4252();
                            Byte[] ConfigData = result_0x4252_05.UnpackData(response_Data_CPU4252);
                            // Each module's unpacked bytes are stored under its 1-based local
                            // number.
                            asIOModuleDataInfo.SetCPUParaData(moduleIndex, ConfigData);
                        }
                        else {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }


                    }
                    InvokeSyncOnProgressEvent(
                    OnProgressIOModuleScanEvent,
                    ProgressStatus.Running,
                    progress.Increment(),
                    progress.MaxValue
                    );

                    // Remote groups are numbered from 2 again, matching the numbering of the table
                    // data step, so the parameters line up with the groups stored there.
                    int remoteRtuIndex = 2;
                    // The loop stops at the first zero count, as in the table data step. Inside a
                    // group, module numbers are 0-based: a count of 2 sends moduleNo 0 and 1 to
                    // that group's cpuNo.
                    foreach (byte rtuModuleAmount in asIOModuleDataInfo.RemoteModuleAmountList) {
                        //(Value == 0), 斷開迴圈
                        if (rtuModuleAmount == 0) {
                            break;
                        }

                        for (int rtuModuleIndex = 0; rtuModuleIndex < rtuModuleAmount; rtuModuleIndex++) {
                            ReadLocalIOConfigurationRequest0x4252 target_0x4252_05 = new ReadLocalIOConfigurationRequest0x4252();
                            target_0x4252_05.cpuNo = Convert.ToByte(remoteRtuIndex);
                            target_0x4252_05.moduleNo = Convert.ToByte(rtuModuleIndex);

                            isLittleEndian = BitConverter.IsLittleEndian;
                            request_4252_frame = target_0x4252_05.ToByteArray(isLittleEndian);

                            if (asCommunication.Send4252Func((byte)this.SlaveID, request_4252_frame, out response_Data_CPU4252)) {
                                ReadLocalIOConfigurationResponse0x4252 result_0x4252_05 = new ReadLocalIOConfigurationResponse0x4252();
                                Byte[] ConfigData = result_0x4252_05.UnpackData(response_Data_CPU4252);
                                asIOModuleDataInfo.SetRTUParaData(remoteRtuIndex, rtuModuleIndex, ConfigData);
                            }
                            else {
                                CurrentSubAct = SubAction.Failure;
                                RunSubAction();
                                // Returns from both nested loops at once, so no later module is
                                // read after a failed exchange.
                                return;
                            }
                        }

                        remoteRtuIndex++;
                    }

                    // Both the local and remote parameter reads have finished here, so the scan
                    // moves on to the function card reads.
                    CurrentSubAct = SubAction.AutoDetectAct_CPU_FunctionCard1;
                    RunSubAction();
                    break;
                //=========[END: Read local IO table data (2)]=========

                //=========[Auto detection (1)]=========
                //取得系統參數--CARD1片數
                case SubAction.AutoDetectAct_CPU_FunctionCard1:
                    // Through the full path Increment() is called ten times. When the table read
                    // is skipped, only the five calls from here on are made.
                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.Running,
                        progress.Increment(),
                        progress.MaxValue
                        );

                    //0x4221 參數讀取 (Function Code: 42H / Sub Function Code : 21H)
                    ParameterReadRequest target_0x4221 = new ParameterReadRequest();
                    // Asks area 0xFFFF for one word starting at word 263. The later parameter
                    // reads differ only in the word number and in which card field the result is
                    // stored.
                    target_0x4221.parameterAreaCode = 0xFFFF;
                    target_0x4221.beginningWord = 263;
                    target_0x4221.noOfWords = 1;

                    byte[] response_4221_frame;

                    isLittleEndian = BitConverter.IsLittleEndian;
                    byte[] request_4221_frame = target_0x4221.ToByteArray(isLittleEndian);

                    if (asCommunication.Send4221Func((byte)this.SlaveID, request_4221_frame, out response_4221_frame)) {
                        ParameterReadResponse result_0x4221 = new ParameterReadResponse();

                        Byte[] mResult = null;
                        // Only the data part, Item2, of the unpacked reply is used.
                        mResult = result_0x4221.UnpackData(response_4221_frame).Item2;

                        var FunctionCardIndex = ASIOModuleDataInfo.FunctionCard.CARD1;
                        // BitConverter.ToUInt16 reads the first two data bytes in this machine's
                        // byte order. The value then goes through CommProcessUtilies.ReverseByte
                        // before it is stored under CARD1.
                        var FunctionCardValue = CommProcessUtilies.ReverseByte(BitConverter.ToUInt16(mResult, 0));
                        asIOModuleDataInfo.SetCPUFunctionCard(FunctionCardIndex, FunctionCardValue);
                    }
                    else {
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        return;
                    }
                    // The scan continues whatever the value is. The value is only stored, not
                    // checked.
                    CurrentSubAct = SubAction.AutoDetectAct_CPU_FunctionCard2;
                    RunSubAction();
                    break;
                //=========[取得系統參數--CARD2片數]=========
                case SubAction.AutoDetectAct_CPU_FunctionCard2:
                    InvokeSyncOnProgressEvent(
                    OnProgressIOModuleScanEvent,
                    ProgressStatus.Running,
                    progress.Increment(),
                    progress.MaxValue
                    );
                    //0x4221 參數讀取 (Function Code: 42H / Sub Function Code : 21H)
                    ParameterReadRequest target_4221_Card2 = new ParameterReadRequest();
                    target_4221_Card2.parameterAreaCode = 0xFFFF;
                    // Same read as CARD1 but at word 265. The result is stored under CARD2.
                    target_4221_Card2.beginningWord = 265;
                    target_4221_Card2.noOfWords = 1;

                    byte[] response_4221_Card2_frame;

                    isLittleEndian = BitConverter.IsLittleEndian;
                    request_4221_frame = target_4221_Card2.ToByteArray(isLittleEndian);

                    if (asCommunication.Send4221Func((byte)this.SlaveID, request_4221_frame, out response_4221_Card2_frame)) {
                        ParameterReadResponse result_4221_Card2 = new ParameterReadResponse();

                        Byte[] result_0x4221_CardData = null;
                        result_0x4221_CardData = result_4221_Card2.UnpackData(response_4221_Card2_frame).Item2;

                        var FunctionCardIndex = ASIOModuleDataInfo.FunctionCard.CARD2;
                        var FunctionCardValue = CommProcessUtilies.ReverseByte(BitConverter.ToUInt16(result_0x4221_CardData, 0));
                        asIOModuleDataInfo.SetCPUFunctionCard(FunctionCardIndex, FunctionCardValue);

                    }
                    else {
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        return;
                    }
                    // On success the scan moves to the third parameter read.
                    CurrentSubAct = SubAction.AutoDetectAct_CPU_FCOPM_MODE;
                    RunSubAction();
                    break;

                //=========[取得系統參數--FCOPM MODE]=========
                case SubAction.AutoDetectAct_CPU_FCOPM_MODE:
                    InvokeSyncOnProgressEvent(
                    OnProgressIOModuleScanEvent,
                    ProgressStatus.Running,
                    progress.Increment(),
                    progress.MaxValue
                    );
                    //0x4221 參數讀取 (Function Code: 42H / Sub Function Code : 21H)
                    ParameterReadRequest target_4221_Card3 = new ParameterReadRequest();
                    target_4221_Card3.parameterAreaCode = 0xFFFF;
                    // Reads word 207 the same way. The result is stored under CARD2_FCOPM_MODE.
                    target_4221_Card3.beginningWord = 207;
                    target_4221_Card3.noOfWords = 1;

                    byte[] response_4221_Card3_frame;

                    isLittleEndian = BitConverter.IsLittleEndian;
                    request_4221_frame = target_4221_Card3.ToByteArray(isLittleEndian);

                    if (asCommunication.Send4221Func((byte)this.SlaveID, request_4221_frame, out response_4221_Card3_frame)) {
                        ParameterReadResponse result_4221_Card3 = new ParameterReadResponse();

                        Byte[] result_0x4221_CardData = null;
                        result_0x4221_CardData = result_4221_Card3.UnpackData(response_4221_Card3_frame).Item2;

                        var FunctionCardIndex = ASIOModuleDataInfo.FunctionCard.CARD2_FCOPM_MODE;
                        var FunctionCardValue = CommProcessUtilies.ReverseByte(BitConverter.ToUInt16(result_0x4221_CardData, 0));
                        asIOModuleDataInfo.SetCPUFunctionCard(FunctionCardIndex, FunctionCardValue);
                    }
                    else {
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        return;
                    }
                    // On success the scan moves to the per-module card reads.
                    CurrentSubAct = SubAction.AutoDetectAct_SCM_FunctionCard;
                    RunSubAction();
                    break;
                //=========[Autodetect機種&片數 (2) - SCM模式下]=========
                case SubAction.AutoDetectAct_SCM_FunctionCard:
                    InvokeSyncOnProgressEvent(
                    OnProgressIOModuleScanEvent,
                    ProgressStatus.Running,
                    progress.Increment(),
                    progress.MaxValue
                    );

                    byte[] response_Data_SCM_FunctionCard;
                    // Picks out the local modules whose ConfigData.moduleID is 0x0401 from a copy
                    // of the list and reads one data word from each. With no such module the loop
                    // does nothing and the scan goes on.
                    foreach (PhysicalModule cpuModule in asIOModuleDataInfo.CPUModuleList.ToList().FindAll(cpuModule => cpuModule.ConfigData.moduleID == 0x0401)) {
                        IOModuleDataReadRequest request_ReadData_SCM_FunctionCard = new IOModuleDataReadRequest();
                        // Each module is addressed by its rack and slot numbers as BID and SID,
                        // which Convert.ToByte turns into bytes.
                        request_ReadData_SCM_FunctionCard.BID = Convert.ToByte(cpuModule.RackNo);
                        request_ReadData_SCM_FunctionCard.SID = Convert.ToByte(cpuModule.SlotNo);
                        request_ReadData_SCM_FunctionCard.dataArea = 0x04;
                        // Reads one word from data area 0x04 at address 1024 + 283 = 1307. The
                        // remote loop below uses the same request.
                        request_ReadData_SCM_FunctionCard.beginningAddress = (1024 + 283);
                        request_ReadData_SCM_FunctionCard.wordCount = 0x0001;

                        isLittleEndian = BitConverter.IsLittleEndian;
                        byte[] request_4254_frame = request_ReadData_SCM_FunctionCard.ToByteArray(isLittleEndian);

                        if (asCommunication.Send4254Func((byte)this.SlaveID, request_4254_frame, out response_Data_SCM_FunctionCard)) {
                            FromToResponse result_IOModuleData = new FromToResponse();
                            Byte[] resContent = result_IOModuleData.UnpackData(response_Data_SCM_FunctionCard).Item2;
                            // The first two bytes of the reply content, passed through
                            // ReverseByte, give the word that is split below.
                            int No = CommProcessUtilies.ReverseByte(BitConverter.ToUInt16(resContent, 0));
                            var FunctionCardIndex1 = ASIOModuleDataInfo.FunctionCard.CARD1;
                            var FunctionCardIndex2 = ASIOModuleDataInfo.FunctionCard.CARD2;

                            // Bits 0 to 2 give the CARD1 value and bits 3 to 5 give the CARD2
                            // value. For No = 43 (binary 101011), value1 = 43 & 7 = 3 and value2 =
                            // (43 & 56) >> 3 = 5. Higher bits are dropped.
                            int value1 = (No & 0b000000000000000000000111);
                            int value2 = (No & 0b000000000000000000111000) >> 3;

                            // Stored per module by rack and slot, apart from the controller-wide
                            // values saved by SetCPUFunctionCard above.
                            asIOModuleDataInfo.SetCPUModuleFunctionCard(FunctionCardIndex1, cpuModule.RackNo, cpuModule.SlotNo, value1);
                            asIOModuleDataInfo.SetCPUModuleFunctionCard(FunctionCardIndex2, cpuModule.RackNo, cpuModule.SlotNo, value2);
                        }
                        else {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                    }//END: foreach (PhysicalModule cpuModule in asIOModuleDataInfo.CPUModuleList.ToList().FindAll(cpuModule => cpuModule.ConfigData.moduleID == 0x0401))

                    // Progress moves again between the local pass and the remote pass.
                    InvokeSyncOnProgressEvent(
                    OnProgressIOModuleScanEvent,
                    ProgressStatus.Running,
                    progress.Increment(),
                    progress.MaxValue
                    );

                    // Visits only the groups added in the table data step, in the same order, and
                    // reads the same word from each matching module in them.
                    foreach (RTUGroup rtuGroup in asIOModuleDataInfo.RTUGroupList) {
                        foreach (PhysicalModule rtuModule in rtuGroup.RTUModuleList.ToList().FindAll(rtuModule => rtuModule.ConfigData.moduleID == 0x0401)) {
                            IOModuleDataReadRequest request_ReadData_SCM_FunctionCard = new IOModuleDataReadRequest();
                            request_ReadData_SCM_FunctionCard.BID = Convert.ToByte(rtuModule.RackNo);
                            request_ReadData_SCM_FunctionCard.SID = Convert.ToByte(rtuModule.SlotNo);
                            request_ReadData_SCM_FunctionCard.dataArea = 0x04;
                            request_ReadData_SCM_FunctionCard.beginningAddress = (1024 + 283);
                            request_ReadData_SCM_FunctionCard.wordCount = 0x0001;

                            isLittleEndian = BitConverter.IsLittleEndian;
                            byte[] request_4254_frame = request_ReadData_SCM_FunctionCard.ToByteArray(isLittleEndian);

                            if (asCommunication.Send4254Func((byte)this.SlaveID, request_4254_frame, out response_Data_SCM_FunctionCard)) {
                                FromToResponse result_IOModuleData = new FromToResponse();
                                Byte[] resContent = result_IOModuleData.UnpackData(response_Data_SCM_FunctionCard).Item2;
                                int No = CommProcessUtilies.ReverseByte(BitConverter.ToUInt16(resContent, 0));
                                var FunctionCardIndex1 = ASIOModuleDataInfo.FunctionCard.CARD1;
                                var FunctionCardIndex2 = ASIOModuleDataInfo.FunctionCard.CARD2;

                                int value1 = (No & 0b000000000000000000000111);
                                int value2 = (No & 0b000000000000000000111000) >> 3;

                                // Results are kept by rack and slot through the RTU setter rather
                                // than the CPU one.
                                asIOModuleDataInfo.SetRTUModuleFunctionCard(FunctionCardIndex1, rtuModule.RackNo, rtuModule.SlotNo, value1);
                                asIOModuleDataInfo.SetRTUModuleFunctionCard(FunctionCardIndex2, rtuModule.RackNo, rtuModule.SlotNo, value2);
                            }
                            else {
                                CurrentSubAct = SubAction.Failure;
                                RunSubAction();
                                return;
                            }
                        }//END: foreach (PhysicalModule rtuModule in rtuGroup.RTUModuleList.ToList().FindAll(rtuModule => rtuModule.ConfigData.moduleID == 0x0401))
                    }//END: foreach (RTUGroup rtuGroup in asIOModuleDataInfo.RTUGroupList)

                    // Reached only after every card read has succeeded, because each failure
                    // returns early.
                    CurrentSubAct = SubAction.Success;
                    RunSubAction();
                    break;
                //=========[END: Autodetect機種&片數 (2) - SCM模式下]=========



                case SubAction.Success:
                    // Reports Completed with the value set to the maximum, so listeners see a full
                    // bar.
                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.Completed,
                        progress.MaxValue,
                        progress.MaxValue
                        );
                    // Only success passes the filled asIOModuleDataInfo to the finish handlers.
                    // Failure and no-action pass null.
                    InvokeAsyncOnFinishEvent(OnFinishIOModuleScanEvent, asIOModuleDataInfo, ResultStatus.Success);
                    // Each end state calls CheckMainAction after reporting.
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    // Reports Aborted at the current value, so listeners can see how far the scan
                    // got.
                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.Aborted,
                        progress.Value,
                        progress.MaxValue
                        );
                    InvokeAsyncOnFinishEvent(OnFinishIOModuleScanEvent, null, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    // Sub_NoAction reports None and finishes with Unknown instead of Success or
                    // Failure.
                    InvokeSyncOnProgressEvent(
                        OnProgressIOModuleScanEvent,
                        ProgressStatus.None,
                        progress.Value,
                        progress.MaxValue
                        );
                    InvokeAsyncOnFinishEvent(OnFinishIOModuleScanEvent, null, ResultStatus.Unknown);
                    CheckMainAction();
                    break;
                default:
                    // Any other sub-action sends no progress or finish event and only calls
                    // CheckMainAction.
                    CheckMainAction();
                    break;
            }//END: switch (CurrentSubAct)
        }//END: void dispatch_ControllerIOModuleScanProcess()

        #endregion
    }
}
