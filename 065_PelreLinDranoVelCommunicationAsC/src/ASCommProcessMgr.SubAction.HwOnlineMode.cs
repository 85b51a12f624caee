/*
 * Runs the hardware online mode as a state machine over CurrentSubAct. Each case does one step,
 * chooses the next SubAction and calls RunSubAction, while Failure, Sub_NoAction, PollingAction
 * and unmatched values end with CheckMainAction. A pass either only counts toward the next full
 * read, or checks the device (system information, serial number, label, factory information). It
 * then either loads the module tables from the controller or, on a first connection whose IO table
 * code differs and with the user's consent, downloads the local module settings. The steps share
 * asHwOnlineDataInfo, which holds the first-connection flag, the scan counter and the module data;
 * download progress goes to OnProgressModuleSettingDownloadEvent and results to
 * OnFinishHwOnlineModeEvent.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        /// <summary>
        /// Dispatch hardware online mode.
        /// </summary>
        private void dispatch_ControllerHwOnlineModeProcess()
        {
            // Records the name of the step about to run, so ErrorProcessor holds a trace of each
            // step taken.
            ErrorProcessor.Record(CurrentSubAct.ToString());

            switch (CurrentSubAct)
            {
                #region Sub_Initial
                // Chooses between a full read and a plain polling pass, based on the
                // first-connection flag and the scan counter.
                case SubAction.Sub_Initial:
                    if (asHwOnlineDataInfo.isOnlineFirst)
                    {
                        // A first connection always does a full read, whatever the counter holds.
                        CurrentSubAct = SubAction.SysDataRead;
                    }
                    else if(asHwOnlineDataInfo.curCounter >= asHwOnlineDataInfo.ScanFrequency)
                    {
                        // Resetting to zero matters later: PollingAction raises the success event
                        // only when curCounter is 0. With ScanFrequency 3, the counter goes 0→1,
                        // 1→2 and 2→3 on three polling passes, and the pass that finds 3 resets it
                        // and reads.
                        asHwOnlineDataInfo.curCounter = 0;
                        CurrentSubAct = SubAction.SysDataRead;
                    }
                    else
                    {
                        // Between full reads the pass only advances the counter and goes straight
                        // to PollingAction, with no device traffic.
                        asHwOnlineDataInfo.curCounter ++;
                        CurrentSubAct= SubAction.PollingAction;
                    }

                    // Every branch above has set CurrentSubAct, so RunSubAction continues with
                    // whichever step was chosen.
                    RunSubAction();
                    break;
                #endregion
                #region SysDataRead
                case SubAction.SysDataRead:
                    // asSystemInformation is a field, filled through the out argument. A failed
                    // parse or a serial-number mismatch both end in Failure.
                    if (TryParseSystemInformation(out asSystemInformation))
                    {
                        // The CPU module serial number read from the device must equal the
                        // configured serial number, or the pass fails.
                        if (asSystemInformation.CPUModuleSerialNo == processManagerConfiguration.SerialNumber)
                        {
                            // On a first connection the label is checked next. The system
                            // information is not yet copied into asHwOnlineDataInfo on this path;
                            // that happens on a later pass through here once the flag is cleared.
                            if (asHwOnlineDataInfo.isOnlineFirst) // #217460
                            {
                                CurrentSubAct = SubAction.ASK_PLC_LABEL;
                            }
                            else
                            {
                                // On later passes the freshly read system information is kept, so
                                // PollingAction can report it with the success event.
                                asHwOnlineDataInfo.ASSystemInformation = asSystemInformation;
                                CurrentSubAct = SubAction.ReadFactoryInformation;
                            }

                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region ASK_PLC_LABEL
                case SubAction.ASK_PLC_LABEL:
                    // rcvLabelName receives the label read from the controller; a failed read ends
                    // in Failure.
                    string rcvLabelName = null;
                    if(TryParsePlcLabelName(out rcvLabelName))
                    {
                        // With no subscriber, CurLabelName is null and Equals returns false, so
                        // the pass goes to DiffLabelNameAction rather than failing.
                        var CurLabelName = GetCurrentDeviceLabelNameEvent?.Invoke();
                        if (rcvLabelName.Equals(CurLabelName))
                        {
                            CurrentSubAct = SubAction.ReadFactoryInformation;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.DiffLabelNameAction;
                        }
                       
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                // Asks the handler what to do about a label mismatch, passing UserAction.None as
                // the starting value.
                case SubAction.DiffLabelNameAction:
                                        
                    var action1= OnDiffLabelNameEvent?.Invoke(UserAction.None);
                    // A null result, which happens when no handler is attached, is treated like
                    // PollingMode and the read carries on. Any other answer aborts through
                    // Failure.
                    if(action1 == UserAction.PollingMode || action1 == null)
                    {
                        CurrentSubAct = SubAction.ReadFactoryInformation;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.ReadFactoryInformation
                case SubAction.ReadFactoryInformation:
                    // Filled by Send42E2Func when the request succeeds.
                    byte[] factoryInfo_RecvData = null;

                    FactoryInformationReadRequest factoryInfoReq = new FactoryInformationReadRequest();
                    factoryInfoReq.areaNumber = 1;
                    factoryInfoReq.areaCode = 1;
                    factoryInfoReq.length = 6;
                    // The host byte order is passed to ToByteArray so the request struct is
                    // serialized with the same flag used elsewhere in this method.
                    bool factoryInfo_IsLittleEndian = BitConverter.IsLittleEndian;
                    byte[] factoryInfo_Request = CommProcessUtilies.ToByteArray(factoryInfoReq, factoryInfo_IsLittleEndian);
                    // Success of the send alone decides the next step here.
                    if (asCommunication.Send42E2Func(SlaveID, factoryInfo_Request, out factoryInfo_RecvData))
                    {
                        FactoryInformationReadResponse factInfo_Response = new FactoryInformationReadResponse();
                        var factoryInfo_Tmp = factInfo_Response.UnpackData(factoryInfo_RecvData).Item2;
                        // A first connection goes on to compare IO table codes; later passes go to
                        // loading the module tables from the controller.
                        if (asHwOnlineDataInfo.isOnlineFirst)
                        {
                            CurrentSubAct = SubAction.ReadIOTableCode;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.ReadLocalIOTableHeader;
                        }

                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.ReadIOTableCode
                case SubAction.ReadIOTableCode:

                    // Filled by Send4258Func with the controller's reply.
                    byte[] ioTableCode_RecvData = null;

                    ReadIOTableCodeRequest ioTableReq = new ReadIOTableCodeRequest();
                    bool ioTableCode_IsLittleEndian = BitConverter.IsLittleEndian;
                    byte[] ioTableCode_Request = CommProcessUtilies.ToByteArray(ioTableReq, ioTableCode_IsLittleEndian);
                    if (asCommunication.Send4258Func(SlaveID, ioTableCode_Request, out ioTableCode_RecvData))
                    {
                        ReadIOTableCodeResponse ioTableCodeResp = new ReadIOTableCodeResponse();
                        // The reply is decoded with the same byte-order flag that built the
                        // request.
                        ioTableCodeResp = CommProcessUtilies.ToStructure<ReadIOTableCodeResponse>(ioTableCode_RecvData, ioTableCode_IsLittleEndian);
                        // The code computed from the local module data; it is the same calculation
                        // whose result WriteIOTableCode sends to the controller.
                        uint checkSumTable = asHwOnlineDataInfo.ASIOModuleDataInfo.CalculateIOTableCode();
                        // Equal codes mean the controller already holds matching module settings,
                        // so no download is needed.
                        if (ioTableCodeResp.ioTableCode == checkSumTable)
                        {
                            // Clearing the flag and resetting the module data, then returning to
                            // SysDataRead, sends the next pass down the non-first path. That path
                            // stores the system information, reads the factory information again
                            // and then loads the module tables from the controller.
                            asHwOnlineDataInfo.isOnlineFirst = false; //#217460
                            asHwOnlineDataInfo.ResetASIOModuleDataInfo(); //#217460
                            CurrentSubAct = SubAction.SysDataRead;
                        }
                        else
                        {
                            // A different code leads to asking the user whether to write the local
                            // settings to the controller.
                            CurrentSubAct = SubAction.DiffModuleSettingAction;
                        }

                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region DiffModuleSettingAction
                case SubAction.DiffModuleSettingAction:
                    // Unlike the label check, a null answer here (no handler attached) leads to
                    // Failure; only an explicit PollingMode starts the download.
                    var action2 = OnDiffModuleSettingEvent?.Invoke(UserAction.None);
                    if (action2 == UserAction.PollingMode)
                    {
                        // Downloading begins with the IO table code, followed by the header, table
                        // data, configuration and configuration header steps, in that order.
                        CurrentSubAct = SubAction.WriteIOTableCode;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.ReadLocalIOTableHeader
                case SubAction.ReadLocalIOTableHeader:

                    // Filled by Send4252Func with the header reply.
                    byte[] localIOTableHeader_RecvData = null;

                    ReadLocalIOTableHeaderRequest0x4252 ReadLocalIOTableHeaderReq = new ReadLocalIOTableHeaderRequest0x4252();
                    bool localIOTableHeader_IsLittleEndian = BitConverter.IsLittleEndian;
                    byte[] localIOTableHeader_Request = CommProcessUtilies.ToByteArray(ReadLocalIOTableHeaderReq, localIOTableHeader_IsLittleEndian);
                    if (asCommunication.Send4252Func(SlaveID, localIOTableHeader_Request, out localIOTableHeader_RecvData))
                    {
                        ReadLocalIOTableHeaderResponse0x4252 readLocalIOHeaderResp = new ReadLocalIOTableHeaderResponse0x4252();
                        readLocalIOHeaderResp = CommProcessUtilies.ToStructure<ReadLocalIOTableHeaderResponse0x4252>(localIOTableHeader_RecvData, localIOTableHeader_IsLittleEndian);
                        // Replaces the remote module counts with those the controller reports, one
                        // byte per remote group. ReadLocalIOTableData walks this list to decide
                        // how many RTU requests to send.
                        asHwOnlineDataInfo.ASIOModuleDataInfo.RemoteModuleAmountList = new ObservableCollection<byte>(readLocalIOHeaderResp.remoteModuleAmount);
                        // The MPU module count is taken from the same header reply.
                        asHwOnlineDataInfo.ASIOModuleDataInfo.MPUModuleAmount = readLocalIOHeaderResp.mpuModuleAmount;

                        foreach (var item in asHwOnlineDataInfo.ASIOModuleDataInfo.RemoteModuleAmountList)
                        {
                            if (asHwOnlineDataInfo.ASIOModuleDataInfo.FragmentModuleAmount > 0)
                            {

                            }
                        }
                        // When both HasMPUModule and HasRemoteModule are false, no table data is
                        // requested and the pass goes straight to PollingAction.
                        if (!asHwOnlineDataInfo.ASIOModuleDataInfo.HasMPUModule && !asHwOnlineDataInfo.ASIOModuleDataInfo.HasRemoteModule)
                        {
                            CurrentSubAct = SubAction.PollingAction;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.ReadLocalIOTableData;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.ReadLocalIOTableData
                case SubAction.ReadLocalIOTableData:

                    byte[] localIOTable_RecvData = null;

                    // One-based module number of the first module in the current MPU section. It
                    // is declared in this switch section but also reassigned and reused in
                    // WriteLocalIOTableData.
                    int mpuModuleStartNo = 1;


                    // (1) query MPU configuration
                    foreach (int moduleAmount in asHwOnlineDataInfo.ASIOModuleDataInfo.MPUSectionAmount)
                    {
                        ReadLocalIOTableDataRequest0x4252 readLocalIOTableDarttReq = new ReadLocalIOTableDataRequest0x4252();
                        readLocalIOTableDarttReq.cpuNo = 1;
                        // Convert.ToByte throws OverflowException if the module number or amount
                        // exceeds 255.
                        readLocalIOTableDarttReq.moduleNo = Convert.ToByte(mpuModuleStartNo);
                        readLocalIOTableDarttReq.moduleAmount = Convert.ToByte(moduleAmount);
                        bool bIsLittleEndian = BitConverter.IsLittleEndian;
                        byte[] readLocalIOTableDataRequest = CommProcessUtilies.ToByteArray(readLocalIOTableDarttReq, bIsLittleEndian);
                        if (asCommunication.Send4252Func(SlaveID, readLocalIOTableDataRequest, out localIOTable_RecvData))
                        {
                            ReadLocalIOTableDataResponse0x4252 readLocalIODataResp = new ReadLocalIOTableDataResponse0x4252();
                            // The reply is unpacked using the amount just requested, so the
                            // decoder knows how many module entries to expect.
                            var jsonRawData = readLocalIODataResp.UnpackData(localIOTable_RecvData, moduleAmount);
                            asHwOnlineDataInfo.ASIOModuleDataInfo.SetCPUConfigData(jsonRawData.Item1, jsonRawData.Item2);
                        }
                        else
                        {
                            // A failed send stops the loop at once. Sections already read stay
                            // stored, the Failure step runs, and the return keeps the rest of this
                            // case from running afterwards.
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                        mpuModuleStartNo = mpuModuleStartNo + moduleAmount;
                    }

                    // Set once, after every MPU section has been read.
                    asHwOnlineDataInfo.ASIOModuleDataInfo.SetCPUAddressMapping(1, 1);

                    // (2) query RTU configuration
                    byte rtuCount = 2;
                    // Remote groups are numbered from 2, one per entry in RemoteModuleAmountList.
                    foreach (byte remoteAmount in asHwOnlineDataInfo.ASIOModuleDataInfo.RemoteModuleAmountList)
                    {
                        // The first zero entry ends the walk. With [3, 2, 0, 5], groups 2 and 3
                        // are read with amounts 3 and 2, and the trailing 5 is never requested.
                        if (remoteAmount == 0)
                        {
                            break;
                        }
                        ReadLocalIOTableDataRequest0x4252 readLocalIOTableDarttReq = new ReadLocalIOTableDataRequest0x4252();
                        readLocalIOTableDarttReq.cpuNo = Convert.ToByte(rtuCount);
                        // Each remote group is read whole in one request starting at module 0,
                        // unlike the MPU, which is split into sections starting at 1.
                        readLocalIOTableDarttReq.moduleNo = 0;
                        readLocalIOTableDarttReq.moduleAmount = Convert.ToByte(remoteAmount);
                        bool bIsLittleEndian = BitConverter.IsLittleEndian;
                        byte[] readLocalIOTableDataRequest = CommProcessUtilies.ToByteArray(readLocalIOTableDarttReq, bIsLittleEndian);
                        if (asCommunication.Send4252Func(SlaveID, readLocalIOTableDataRequest, out localIOTable_RecvData))
                        {
                            ReadLocalIOTableDataResponse0x4252 readLocalIODataResp = new ReadLocalIOTableDataResponse0x4252();
                            var jsonRawData = readLocalIODataResp.UnpackData(localIOTable_RecvData, remoteAmount);

                            // The group's config data is built first, then its addresses are
                            // mapped with this group's CPU number and start module before the
                            // group is stored.
                            var rtuGroupData = asHwOnlineDataInfo.ASIOModuleDataInfo.SetRTUConfigData(jsonRawData.Item1, jsonRawData.Item2);
                            asHwOnlineDataInfo.ASIOModuleDataInfo.SetRTUAddressMapping(ref rtuGroupData, rtuCount, readLocalIOTableDarttReq.moduleNo);

                            // If RTUGroupList is null, the group is read and mapped but not kept.
                            if (asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList != null)
                            {
                                asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList.Add(rtuGroupData);
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                        // Advances the CPU number, so the next remote group is requested as the
                        // next number.
                        rtuCount++;
                    }
                    // All tables are loaded, so this pass ends in PollingAction, where the success
                    // event can report them.
                    CurrentSubAct = SubAction.PollingAction;

                    RunSubAction();
                    break;
                #endregion
                #region SubAction.WriteIOTableCode
                case SubAction.WriteIOTableCode:
                    // Filled by Send4257Func, which carries every write step of the download.
                    byte[] writeIOTableCode_RecvData = null;

                    // Marks the start of the module-setting download, reporting the current
                    // progress value.
                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Begin, progress.Value, progress.MaxValue);


                    WriteIOTableCodeRequest writeIOTableCodeReq = new WriteIOTableCodeRequest();
                    // The same local calculation that ReadIOTableCode compares against. After
                    // Success the code is read back from the controller and checked again.
                    writeIOTableCodeReq.ioTableCode = asHwOnlineDataInfo.ASIOModuleDataInfo.CalculateIOTableCode();
                    bool writeIOTableCode_IsLittleEndian = BitConverter.IsLittleEndian;
                    byte[] writeIOTableCode_Request = CommProcessUtilies.ToByteArray(writeIOTableCodeReq, writeIOTableCode_IsLittleEndian);
                    if (asCommunication.Send4257Func(SlaveID, writeIOTableCode_Request, out writeIOTableCode_RecvData))
                    {
                        WriteIOTableCodeResponse writeIOTableCode = new WriteIOTableCodeResponse();
                        writeIOTableCode = CommProcessUtilies.ToStructure<WriteIOTableCodeResponse>(writeIOTableCode_RecvData, writeIOTableCode_IsLittleEndian);

                        // The reply is decoded, but only the send result chooses the next step.
                        CurrentSubAct = SubAction.WriteLocalIOTableHeader;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                        RunSubAction();
                    break;
                #endregion
                #region SubAction.WriteLocalIOTableHeader
                case SubAction.WriteLocalIOTableHeader:
                    byte[] writeLocalIOTableHeader_RecvData = null;

                    // Each download step reports Running and advances the progress counter through
                    // progress.Increment().
                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);


                    // udpate count variable before sending writing command
                    if( asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList != null)
                    { 
                        // The MPU count is refreshed from the local CPU module list, so the header
                        // agrees with the table data written in the next step.
                        asHwOnlineDataInfo.ASIOModuleDataInfo.MPUModuleAmount = asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList.Count;
                    }

                   // The header always carries 15 remote group counts; slots with no group stay
                   // zero.
                   asHwOnlineDataInfo.ASIOModuleDataInfo.RemoteModuleAmountList = new ObservableCollection<byte>(Enumerable.Repeat((byte)0, 15).ToArray());

                    if (asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList != null)
                    {
                        var rtuGroupList = asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList;
                        // Group i's module count goes into slot i. Groups with 4 modules and with
                        // a null list give [4, 0, 0, …].
                        for (int rtuIndex = 0; rtuIndex < rtuGroupList.Count; rtuIndex++)
                        {
                            var rtuGroup = rtuGroupList[rtuIndex];
                            int moduleCount = (rtuGroup.RTUModuleList != null) ? rtuGroup.RTUModuleList.Count : 0;
                            // More than 15 groups makes the index go past the end of the 15-entry
                            // collection and throws. A group with more than 255 modules makes
                            // Convert.ToByte throw OverflowException.
                            asHwOnlineDataInfo.ASIOModuleDataInfo.RemoteModuleAmountList[rtuIndex] = Convert.ToByte(moduleCount);
                        }
                    }

                    WriteLocalIOTableHeaderRequest writeLocalIOTableHeaderReq = new WriteLocalIOTableHeaderRequest();
                    writeLocalIOTableHeaderReq.mpuModuleAmount = Convert.ToByte(asHwOnlineDataInfo.ASIOModuleDataInfo.MPUModuleAmount);
                    // The refreshed counts become the header's remote module amounts, in group
                    // order.
                    writeLocalIOTableHeaderReq.remoteModuleAmount = asHwOnlineDataInfo.ASIOModuleDataInfo.RemoteModuleAmountList.ToArray();
                    bool writeLocalIOTableHeader_IsLittleEndian = BitConverter.IsLittleEndian;
                    byte[] writeLocalIOTableHeader_Request = CommProcessUtilies.ToByteArray(writeLocalIOTableHeaderReq, writeLocalIOTableHeader_IsLittleEndian);
                    if (asCommunication.Send4257Func(SlaveID, writeLocalIOTableHeader_Request, out writeLocalIOTableHeader_RecvData))
                    {
                        WriteLocalIOTableHeaderResponse writeLocalIOHeaderResp = new WriteLocalIOTableHeaderResponse();
                        writeLocalIOHeaderResp = CommProcessUtilies.ToStructure<WriteLocalIOTableHeaderResponse>(writeLocalIOTableHeader_RecvData, writeLocalIOTableHeader_IsLittleEndian);
                        CurrentSubAct = SubAction.WriteLocalIOTableData;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.WriteLocalIOTableData
                // The braces give this case its own scope for its locals.
                case SubAction.WriteLocalIOTableData:
                {
                    byte[] writeLocalIOTableData_RecvData = null;
                    // Zero-based index into CPUModuleList. It advances in step with the one-based
                    // module number, so both always point at the first module of the current
                    // section.
                    int mpuCPUModeStartIndex = 0;

                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    // 1. Write MPU Data
                    mpuModuleStartNo = 1;
                    // Writes mirror the section reads. With sections [4, 3], the first request
                    // carries module number 1 and the slot data of CPUModuleList[0..3], the second
                    // carries number 5 and slots [4..6].
                    foreach (int moduleAmount in asHwOnlineDataInfo.ASIOModuleDataInfo.MPUSectionAmount)
                    {
                        WriteLocalIOTableDataRequest writeLocalIOTableDataReq = new WriteLocalIOTableDataRequest();
                        writeLocalIOTableDataReq.Header.cpuNo = 1;
                        writeLocalIOTableDataReq.Header.moduleNo = Convert.ToByte(mpuModuleStartNo);
                        writeLocalIOTableDataReq.Header.powerModuleID = 0;
                        writeLocalIOTableDataReq.Header.moduleAmount = Convert.ToByte(moduleAmount);                        
                        for (int i = 0; i < moduleAmount; i++)
                        {
                            // ShallowCopy takes a ref object, so the new SlotConfigData is boxed
                            // in an object variable and cast back when added.
                            object configHeader = new WriteLocalIOTableDataRequest.SlotConfigData();

                            // CPUModuleList must hold at least as many entries as the section
                            // amounts add up to, or this indexer throws.
                            CommProcessUtilies.ShallowCopy(ref configHeader,  asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList[mpuCPUModeStartIndex + i].ConfigData);

                            writeLocalIOTableDataReq.SlotConfigDataList.Add(configHeader as WriteLocalIOTableDataRequest.SlotConfigData);
                        }


                        // This request is framed by PackData, because it has a variable slot list,
                        // rather than by ToByteArray like the fixed-size requests.
                        byte[] writeTableData = writeLocalIOTableDataReq.PackData();
                        if (asCommunication.Send4257Func(SlaveID, writeTableData, out writeLocalIOTableData_RecvData))
                        {
                            bool bIsLittleEndian = BitConverter.IsLittleEndian;
                            WriteLocalIOTableDataResponse writeLocalIODataResp = new WriteLocalIOTableDataResponse();
                            writeLocalIODataResp = CommProcessUtilies.ToStructure<WriteLocalIOTableDataResponse>(writeLocalIOTableData_RecvData, bIsLittleEndian);
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        mpuModuleStartNo = mpuModuleStartNo + moduleAmount;
                        mpuCPUModeStartIndex = mpuCPUModeStartIndex + moduleAmount;
                    }

                    // A progress step is reported between the MPU and the RTU writes.
                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    // 2. Write RTU Data
                    int rtuModeStartIndex = 2;    // RTU starts from No.2
                    // Remote groups are written in list order with CPU numbers 2, 3, …, matching
                    // the numbering used when they were read.
                    foreach (var rtuGroup in asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList ?? Enumerable.Empty<RTUGroup>())
                    {
                        WriteLocalIOTableDataRequest writeLocalIOTableDataReq = new WriteLocalIOTableDataRequest();
                        writeLocalIOTableDataReq.Header.cpuNo = Convert.ToByte(rtuModeStartIndex);
                        writeLocalIOTableDataReq.Header.moduleNo = 0;
                        writeLocalIOTableDataReq.Header.powerModuleID = 0;
                        // A group with a null module list is still written, with an amount of 0
                        // and no slots.
                        if (rtuGroup.RTUModuleList != null)
                        {
                            int moduleAmount = rtuGroup.RTUModuleList.Count;
                            writeLocalIOTableDataReq.Header.moduleAmount = Convert.ToByte(moduleAmount);
                        }
                        else
                        {
                            writeLocalIOTableDataReq.Header.moduleAmount = 0;
                        }
                        // When RTUModuleList is null, the lifted comparison against a null Count
                        // is false, so the loop body does not run.
                        for (int i = 0; i < rtuGroup.RTUModuleList?.Count; i++)
                        {
                            object configHeader = new WriteLocalIOTableDataRequest.SlotConfigData();
                            CommProcessUtilies.ShallowCopy(ref configHeader, rtuGroup.RTUModuleList[i].ConfigData);

                            writeLocalIOTableDataReq.SlotConfigDataList.Add(configHeader as WriteLocalIOTableDataRequest.SlotConfigData);
                        }

                        byte[] writeTableData = writeLocalIOTableDataReq.PackData();
                        if (asCommunication.Send4257Func(SlaveID, writeTableData, out writeLocalIOTableData_RecvData))
                        {
                            bool bIsLittleEndian = BitConverter.IsLittleEndian;
                            WriteLocalIOTableDataResponse writeLocalIODataResp = new WriteLocalIOTableDataResponse();
                            writeLocalIODataResp = CommProcessUtilies.ToStructure<WriteLocalIOTableDataResponse>(writeLocalIOTableData_RecvData, bIsLittleEndian);
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                        // Advances once per group, including empty ones, so CPU numbers stay tied
                        // to each group's position.
                        rtuModeStartIndex++;
                    }
                    
                    // All table data is written; the per-module parameter data follows.
                    CurrentSubAct = SubAction.WriteLocalIOConfiguration;
                    RunSubAction();
                    break;
                }
                #endregion
                #region SubAction.WriteLocalIOConfiguration
                case SubAction.WriteLocalIOConfiguration:
                    byte[] writeLocalIOConfigurationRawData = null;
                    byte[] writeLocalIOConfigurationReq = null;


                    // Reports progress before the MPU configuration writes.
                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    int mpuIndex;
                    // A null CPUModuleList makes the lifted comparison false, so no MPU
                    // configuration is written.
                    for (mpuIndex = 0; mpuIndex < asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList?.Count; mpuIndex++)
                    {
                        // MPU modules are addressed with a one-based module number (index + 1).
                        // ConfigData is null when the module has no ParameterData.
                        WriteLocalIOConfigurationRequest writeLocalIOConfigurationRequest = new WriteLocalIOConfigurationRequest
                        {
                            Header =
                                {
                                    cpuNo = 1,
                                    moduleNo = Convert.ToByte(mpuIndex + 1)
                                },
                            ConfigData = asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList[mpuIndex].ParameterData?.PackUserData()
                        };

                        writeLocalIOConfigurationReq = writeLocalIOConfigurationRequest.PackData();
                        // Any failed send aborts the download through Failure and returns at once.
                        if (asCommunication.Send4257Func(SlaveID, writeLocalIOConfigurationReq, out writeLocalIOConfigurationRawData))
                        {
                            bool bIsLittleEndian = BitConverter.IsLittleEndian;
                            WriteLocalIOConfigurationResponse writeLocalIOConfigurationResp = new WriteLocalIOConfigurationResponse();
                            writeLocalIOConfigurationResp = CommProcessUtilies.ToStructure<WriteLocalIOConfigurationResponse>(writeLocalIOConfigurationRawData, bIsLittleEndian);
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                    }

                    // Reports progress between the MPU and the RTU configuration writes.
                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    // RTU CPU numbers again start at 2, in group order, to match the earlier table
                    // writes.
                    int rtuRemoteIndex = 2;
                    foreach (var rtuGroup in asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList ?? Enumerable.Empty<RTUGroup>())
                    {
                        // Here the module number is the zero-based index itself, unlike the MPU
                        // loop, which adds one.
                        for (int rtuModuleIndex = 0; rtuModuleIndex < rtuGroup.RTUModuleList?.Count; rtuModuleIndex++)
                        {
                            WriteLocalIOConfigurationRequest writeLocalIOConfigurationRequest = new WriteLocalIOConfigurationRequest
                            {
                                Header =
                                    {
                                        cpuNo = Convert.ToByte(rtuRemoteIndex),
                                        moduleNo = Convert.ToByte(rtuModuleIndex)
                                    },
                                ConfigData = rtuGroup.RTUModuleList[rtuModuleIndex].ParameterData?.PackUserData()
                            };

                            writeLocalIOConfigurationReq = writeLocalIOConfigurationRequest.PackData();

                            if (asCommunication.Send4257Func(SlaveID, writeLocalIOConfigurationReq, out writeLocalIOConfigurationRawData))
                            {
                                bool bIsLittleEndian = BitConverter.IsLittleEndian;
                                WriteLocalIOTableDataResponse writeLocalIODataResp = new WriteLocalIOTableDataResponse();
                                writeLocalIODataResp = CommProcessUtilies.ToStructure<WriteLocalIOTableDataResponse>(writeLocalIOConfigurationRawData, bIsLittleEndian);
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                RunSubAction();
                                return;
                            }
                        }

                        // Incremented for every group, even one with no modules, so later groups
                        // keep their numbers.
                        rtuRemoteIndex++;
                    }

                    // Per-module configuration is written; the header with count and checksum
                    // comes next.
                    CurrentSubAct = SubAction.WriteLocalIOConfigurationHeader;
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.WriteLocalIOConfigurationHeader
                case SubAction.WriteLocalIOConfigurationHeader:
                {
                    byte[] writeLocalIOConfigurationHeaderRawData = null;
                    // Total number of modules whose configuration was written, MPU and RTU
                    // together.
                    ushort moduleCount = 0;

                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);


                    // With 3 CPU modules and remote groups of 2 and 4 modules, the total becomes 3
                    // + 2 + 4 = 9.
                    if (asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList?.Count > 0)
                    {
                        var cpuModuleCount = asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList.Count;
                        moduleCount = moduleCount = (ushort)(moduleCount + Convert.ToUInt16(cpuModuleCount));
                    }

                    if (asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList?.Count > 0)
                    {
                        foreach (var rtuGroup in asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList)
                        {
                            if (rtuGroup.RTUModuleList?.Count > 0)
                            {
                                var rtuModuleCount = rtuGroup.RTUModuleList.Count;
                                moduleCount = moduleCount = (ushort)(moduleCount + Convert.ToUInt16(rtuModuleCount));
                            }
                        }
                    }


                    // calculate Header's checkSum from MPU&RTU module's CheckSum, due that the CRC16 checkSum is splited between Header and rawData. #36364 
                    var checksumList = Enumerable.Empty<byte>();
                    // One CRC is taken per module over its packed parameter data, MPU modules
                    // first and then RTU modules group by group, the same order in which the
                    // configuration was written.
                    foreach (var mpuModule in asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList ?? Enumerable.Empty<PhysicalModule>())
                    {
                        // A module without ParameterData is checksummed over an empty array.
                        var rawData = mpuModule.ParameterData?.PackUserData();
                        byte[] raw = rawData ?? Enumerable.Empty<byte>().ToArray();

                        // Each module CRC is turned into two bytes in host byte order and appended
                        // to the running list.
                        byte[] crcSheckBuff = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(raw, raw.Length, 0)));
                        checksumList = checksumList.Concat(crcSheckBuff);
                    }

                    foreach (var rtuGroup in asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList ?? Enumerable.Empty<RTUGroup>())
                    {
                        // Unlike the MPU loop, this loop expects RTUModuleList to be non-null.
                        // A null list here throws NullReferenceException.
                        foreach (var rtuModule in rtuGroup.RTUModuleList)
                        {
                            var rawData = rtuModule.ParameterData?.PackUserData();
                            byte[] raw = rawData ?? Enumerable.Empty<byte>().ToArray();

                            byte[] crcSheckBuff = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(raw, raw.Length, 0)));
                            checksumList = checksumList.Concat(crcSheckBuff);
                        }
                    }
                    // Concat only builds a lazy chain; ToArray collects it. Three modules give a
                    // 6-byte buffer.
                    byte[] rawChecksumList = checksumList.ToArray();
                    // The header checksum is the CRC of the concatenated per-module CRCs, again
                    // stored as two host-order bytes.
                    byte[] checkSum = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(rawChecksumList, rawChecksumList.Length, 0)));


                    WriteLocalIOConfigurationHeaderRequest writeLocalIOConfigurationHeaderRequest = new WriteLocalIOConfigurationHeaderRequest();
                    writeLocalIOConfigurationHeaderRequest.ioConfigChecksum = checkSum;
                    writeLocalIOConfigurationHeaderRequest.ioConfigQuantity = moduleCount;
                    bool bIsLittleEndian = BitConverter.IsLittleEndian;
                    byte[] writeLocalIOConfigurationHeader_Request = CommProcessUtilies.ToByteArray(writeLocalIOConfigurationHeaderRequest, bIsLittleEndian);


                    // The header is sent only when there is at least one CPU module or one remote
                    // group. Otherwise the send is skipped, but the flow still goes on to
                    // QueryDownloadingStatus.
                    if (asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList?.Count > 0 || asHwOnlineDataInfo.ASIOModuleDataInfo.RTUGroupList?.Count > 0)
                    {
                        if (asCommunication.Send4257Func(SlaveID, writeLocalIOConfigurationHeader_Request, out writeLocalIOConfigurationHeaderRawData))
                        {
                            WriteLocalIOConfigurationHeaderResponse writeLocalIOConfigurationHeaderResp = new WriteLocalIOConfigurationHeaderResponse();
                            writeLocalIOConfigurationHeaderResp = CommProcessUtilies.ToStructure<WriteLocalIOConfigurationHeaderResponse>(writeLocalIOConfigurationHeaderRawData, bIsLittleEndian);
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                    }

                    // After the header, the controller is asked whether it has finished taking in
                    // the download.
                    CurrentSubAct = SubAction.QueryDownloadingStatus;
                    RunSubAction();
                    break;
                }
                #endregion
                #region SubAction.QueryDownloadingStatus
                case SubAction.QueryDownloadingStatus:
                    // Filled by Send4257Func with the status reply.
                    byte[] queryDLStatus_RecvData = null;

                    // query downloading status
                    QueryDownloadingStatusRequest QueryDLStatusReq = new QueryDownloadingStatusRequest();
                    bool queryDLStatus_IsLittleEndian = BitConverter.IsLittleEndian;
                    byte[] queryDLStatus_Request = CommProcessUtilies.ToByteArray(QueryDLStatusReq, queryDLStatus_IsLittleEndian);
                    if (asCommunication.Send4257Func(SlaveID, queryDLStatus_Request, out queryDLStatus_RecvData))
                    {
                        QueryDownloadingStatusResponse QueryDLStatusResp = new QueryDownloadingStatusResponse();
                        QueryDLStatusResp = CommProcessUtilies.ToStructure<QueryDownloadingStatusResponse>(queryDLStatus_RecvData, queryDLStatus_IsLittleEndian);
                        // A checkingStatus of 1 completes the download. Any other value selects
                        // this same step again, so the status is queried repeatedly, with no delay
                        // or limit here, until it becomes 1 or a send fails.
                        if (QueryDLStatusResp.checkingStatus == 1)
                        {
                            base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.QueryDownloadingStatus;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                #endregion
                #region SubAction.GetPLCAccessCode
                // Reads the access code into the field getPLCAccessCodeResponse, where
                // WriteParameterFinish takes it, so this step has to run before that one.
                case SubAction.GetPLCAccessCode:
                    byte[] plcAccessCode_RecvData = null;
                    bool plcAccessCode_IsLittleEndian = BitConverter.IsLittleEndian;

                    // get PLC's AccessCode
                    GetPLCAccessCodeRequest getPLCAccessCodeReq = new GetPLCAccessCodeRequest();
                    getPLCAccessCodeReq.actType = 0;
                    byte[] getPLCAccessCode_Request = CommProcessUtilies.ToByteArray(getPLCAccessCodeReq, plcAccessCode_IsLittleEndian);
                    // A failed request ends in Failure; on success the decoded reply replaces the
                    // stored access code.
                    if (asCommunication.Send4228Func(SlaveID, getPLCAccessCode_Request, out plcAccessCode_RecvData))
                    {
                        getPLCAccessCodeResponse = new GetPLCAccessCodeResponse();
                        getPLCAccessCodeResponse = CommProcessUtilies.ToStructure<GetPLCAccessCodeResponse>(plcAccessCode_RecvData, plcAccessCode_IsLittleEndian);
                    
                        CurrentSubAct = SubAction.WriteParameterFinish;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.WriteParameterFinish
                case SubAction.WriteParameterFinish:
                    byte[] writeParameterFinish_RecvData = null;
                    ushort parameterAreaCode = 3;  // parameterAreaCode = 0X03 ==(IOConfiguration)
                    

                    // WriteParameterFinish
                    ParameterWriteFinishRequest writeParameterFinishReq = new ParameterWriteFinishRequest();
                    // Uses the access code saved by GetPLCAccessCode.
                    writeParameterFinishReq.accessCode = getPLCAccessCodeResponse.accessCode;
                    writeParameterFinishReq.parameterAreaCode = parameterAreaCode;

                    bool writeParameterFinish_IsLittleEndian = BitConverter.IsLittleEndian;
                    byte[] writeParameterFinish_Request = CommProcessUtilies.ToByteArray(writeParameterFinishReq, writeParameterFinish_IsLittleEndian);
                    // Only the send result matters here; the reply bytes are not decoded.
                    if (asCommunication.Send4222Func(SlaveID, writeParameterFinish_Request, out writeParameterFinish_RecvData))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.Success
                case SubAction.Success:
                    // Reports Completed with the value set to the maximum, so the progress display
                    // ends full.
                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Completed, progress.MaxValue, progress.MaxValue);


                            // Reads the IO table code back from the controller. If it now matches,
                            // ReadIOTableCode clears the first-connection flag and goes to
                            // SysDataRead; if not, the user is asked again.
                            CurrentSubAct = SubAction.ReadIOTableCode;
                    RunSubAction();
                    break;
                #endregion
                #region SubAction.Failure
                case SubAction.Failure:
                    // Drops the shared online data, so the finish event below carries nulls rather
                    // than partly loaded module tables.
                    asHwOnlineDataInfo = null;
                    // Reports Aborted, keeping the progress value reached so far.
                    base.InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Aborted, progress.Value, progress.MaxValue);
                    // The finish event reports ResultStatus.Failure with null system and module data,
                    // so handlers must accept nulls on failure.
                    base.InvokeAsyncOnFinishEvent(OnFinishHwOnlineModeEvent, null as SystemInformation, null as IOModuleDataInfo, ResultStatus.Failure);
                    // Failure ends the pass here instead of calling RunSubAction.
                    CheckMainAction();
                    break;
                #endregion
                #region Sub_NoAction
                // No step is pending, so control returns to the main action check.
                case SubAction.Sub_NoAction:
                    CheckMainAction();
                    break;
                #endregion
                // Ends each pass that is not a failure, whether it was a plain polling pass or a
                // full read.
                case SubAction.PollingAction:
                    // curCounter is 0 only on a pass where Sub_Initial has just reset it for a
                    // full read (or has not yet advanced it), so the success event carries freshly
                    // read data and is not raised on intermediate polling passes.
                    if(asHwOnlineDataInfo.curCounter == 0)
                    {
                        base.InvokeAsyncOnFinishEvent(OnFinishHwOnlineModeEvent, asHwOnlineDataInfo.ASSystemInformation as SystemInformation, asHwOnlineDataInfo.ASIOModuleDataInfo as IOModuleDataInfo, ResultStatus.Success);
                    }
                    //檢查是否經中斷的標記，若有中斷則再初始化
                    if (asHwOnlineDataInfo.isStartHwOnlineMode)
                    {
                        // Clears the module data when isStartHwOnlineMode is set, so the next full
                        // read rebuilds it from the controller.
                        asHwOnlineDataInfo.ResetASIOModuleDataInfo();
                    }

                    CheckMainAction();
                    break;
                // Any SubAction without a case here ends the pass through the main action check.
                default:
                    CheckMainAction();
                    break;
            }
        }


    }
}
