/*
 * Runs two step-by-step exchanges with a controller over I/O module settings. Each is a switch
 * over CurrentSubAct in which a step does one piece of work, sets the next sub-action and calls
 * RunSubAction; the Success, Failure and no-action steps instead raise progress and finish events
 * and call CheckMainAction. The upload path checks the controller's serial number and label, then
 * reads the local I/O table header, the CPU and remote (RTU) table data and each module's
 * configuration through Send4258Func, collecting them in the shared asIOModuleDataInfo. The
 * download path runs the same identity checks, then, for each remote group picked by
 * asIOModuleDataInfo.CurRTUIndex, writes the table code, table header, table data, per-module
 * configuration and a checksummed configuration header through Send4257Func, and polls the
 * download status before moving to the next group. Both paths share the asSystemInformation,
 * asIOModuleDataInfo and progress fields, and any failed send ends the run in Failure.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel;
using PelreLin.DranoVel.Communication.ScopeProtocol;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr
    {
        /// <summary>
        /// 控制器上傳模塊設定的處理程序。
        /// </summary>
        void dispatch_ControllerUploadModuleSettingProcess()
        {
            // Logs the name of the sub-action about to run, so each pass through this dispatcher
            // leaves a trace of the step reached.
            ErrorProcessor.Record(CurrentSubAct.ToString());
            switch (CurrentSubAct)
            {
                // The upload needs no setup of its own and starts straight at the
                // system-information read.
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.SysDataRead;
                    RunSubAction();
                    break;

                case SubAction.SysDataRead:
                    // TryParseSystemInformation fills the asSystemInformation field. The upload
                    // goes on only if parsing succeeds and the CPU module serial number equals the
                    // configured SerialNumber; a parse failure or any mismatch goes to Failure.
                    if (TryParseSystemInformation(out asSystemInformation) == true)
                    {
                        var curSN = processManagerConfiguration.SerialNumber;
                        if (asSystemInformation.CPUModuleSerialNo == curSN)
                        {
                            CurrentSubAct = SubAction.ASK_PLC_LABEL;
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

                case SubAction.ASK_PLC_LABEL:
                    string plcLabelName = null;
                    // If no handler is attached to GetCurrentDeviceLabelNameEvent, curLabelName is
                    // null, Equals returns false, and the run goes to DiffLabelNameAction. Only a
                    // parse failure ends in Failure here.
                    if (TryParsePlcLabelName(out plcLabelName) == true)
                    {
                        var curLabelName = GetCurrentDeviceLabelNameEvent?.Invoke();
                        if (plcLabelName.Equals(curLabelName) == true)
                        {
                            CurrentSubAct = SubAction.ReadLocalIOTableHeader;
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

                case SubAction.DiffLabelNameAction:
                    // The handler receives Cancel as its argument. A Confirm answer continues the
                    // upload. A null result, which is what happens when no handler is attached,
                    // also continues. Any other answer fails the upload.
                    var diffLabelResult = OnDiffLabelNameEvent?.Invoke(UserAction.Cancel);
                    if ((diffLabelResult == UserAction.Confirm) || (diffLabelResult == null))
                    {
                        CurrentSubAct = SubAction.ReadLocalIOTableHeader;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.ReadLocalIOTableHeader:
                    // Begin is reported with the current progress value, before any table request
                    // is sent.
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Begin, progress.Value, progress.MaxValue);
                    // The same endianness flag is used to serialize the request and deserialize
                    // its response, so both are laid out in this machine's byte order.
                    bool isLittleEndian = BitConverter.IsLittleEndian;
                    var requestReadLocalIOTableHeader = new ReadLocalIOTableHeaderRequest0x4258();
                    var txReadLocalIOTableHeaderData = CommProcessUtilies.ToByteArray(requestReadLocalIOTableHeader, isLittleEndian);

                    byte[] rxReadLocalIOTableHeaderData;
                    if (asCommunication.Send4258Func(SlaveID, txReadLocalIOTableHeaderData, out rxReadLocalIOTableHeaderData) == true)
                    {
                        //反序列化接收到的數據
                        var responseReadLocalIOTableHeader = new ReadLocalIOTableHeaderResponse0x4258();
                        // The header response supplies the per-group remote module counts and the
                        // MPU module count. All later read steps iterate over these values.
                        responseReadLocalIOTableHeader = CommProcessUtilies.ToStructure<ReadLocalIOTableHeaderResponse0x4258>(rxReadLocalIOTableHeaderData, isLittleEndian);

                        //Remote Amount
                        asIOModuleDataInfo.RemoteModuleAmountList = new ObservableCollection<byte>(responseReadLocalIOTableHeader.remoteModuleAmount);

                        //MPU Amount
                        asIOModuleDataInfo.MPUModuleAmount = responseReadLocalIOTableHeader.mpuModuleAmount;

                        //Fragment Amount
                        foreach (var item in asIOModuleDataInfo.RemoteModuleAmountList)
                        {
                            var fragmentAmount = asIOModuleDataInfo.FragmentModuleAmount;
                        }

                        // When the header reports no MPU modules and no remote modules, nothing
                        // remains to read. The run jumps to Success and skips the table data and
                        // configuration steps.
                        if ((asIOModuleDataInfo.HasMPUModule == false) && (asIOModuleDataInfo.HasRemoteModule == false))
                        {
                            CurrentSubAct = SubAction.Success;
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

                case SubAction.ReadLocalIOTableData:
                    byte[] rxReadLocalIOTableData = null;

                    //CPU####################################################################
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
                    // CPU sections are read one request at a time. moduleNo is the first module of
                    // the section and moduleAmount is the section's size, and setNoCPU then moves
                    // past that section. For sections [4, 3], the requests are (moduleNo 1, amount
                    // 4) and then (moduleNo 5, amount 3).
                    var setNoCPU = 1;

                    foreach (var item in asIOModuleDataInfo.MPUSectionAmount)
                    {
                        var requestReadLocalIOTableData = new ReadLocalIOTableDataRequest0x4258();
                        requestReadLocalIOTableData.cpuNo = 1;
                        requestReadLocalIOTableData.moduleNo = Convert.ToByte(setNoCPU);
                        requestReadLocalIOTableData.moduleAmount = Convert.ToByte(item);

                        bool isLittleEndianCPU = BitConverter.IsLittleEndian;
                        var txReadLocalIOTableDataCPU = CommProcessUtilies.ToByteArray(requestReadLocalIOTableData, isLittleEndianCPU);
                        if (asCommunication.Send4258Func(SlaveID, txReadLocalIOTableDataCPU, out rxReadLocalIOTableData) == true)
                        {
                            var responseReadLocalIOTableData = new ReadLocalIOTableDataResponse0x4258();
                            // UnpackData is given the section size so it can split the reply into
                            // that many slot entries. The two parts of the returned tuple are
                            // stored as CPU config data.
                            var slotCofigDataList = responseReadLocalIOTableData.UnpackData(rxReadLocalIOTableData, item);

                            asIOModuleDataInfo.SetCPUConfigData(slotCofigDataList.Item1, slotCofigDataList.Item2);
                        }
                        else
                        {
                            // The return leaves the dispatcher at once, so no further sections are
                            // requested and the RTU stage below does not run after a failure.
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        setNoCPU = setNoCPU + item;
                    }

                    // The CPU address mapping is built only after every section's config data has
                    // been stored.
                    asIOModuleDataInfo.SetCPUAddressMapping(1, 1);

                    //RTU####################################################################
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
                    // Remote groups are numbered from 2, one number per entry of
                    // RemoteModuleAmountList, and each request asks for the whole group from
                    // moduleNo 0. The first zero count ends the loop, so entries after a zero are
                    // not read. For counts [3, 2, 0, 5], groups 2 and 3 are requested and the 5 is
                    // ignored.
                    var setCPUID = 2;

                    //RTU
                    foreach (var item in asIOModuleDataInfo.RemoteModuleAmountList)
                    {
                        if (item == 0)
                        {
                            break;
                        }

                        //Request
                        var requestReadLocalIOTableData = new ReadLocalIOTableDataRequest0x4258();
                        requestReadLocalIOTableData.cpuNo = Convert.ToByte(setCPUID);
                        requestReadLocalIOTableData.moduleNo = 0;
                        requestReadLocalIOTableData.moduleAmount = Convert.ToByte(item);

                        bool isLittleEndianRTU = BitConverter.IsLittleEndian;
                        var txReadLocalIOTableData = CommProcessUtilies.ToByteArray(requestReadLocalIOTableData, isLittleEndianRTU);
                        if (asCommunication.Send4258Func(SlaveID, txReadLocalIOTableData, out rxReadLocalIOTableData) == true)
                        {
                            //Response
                            var responseReadLocalIOTableData = new ReadLocalIOTableDataResponse0x4258();
                            var slotCofigDataList = responseReadLocalIOTableData.UnpackData(rxReadLocalIOTableData, item);

                            // SetRTUConfigData builds a group object from the unpacked slots. The
                            // address mapping then updates that group through ref, using the
                            // group's number and moduleNo 0.
                            var rtuGroup = asIOModuleDataInfo.SetRTUConfigData(slotCofigDataList.Item1, slotCofigDataList.Item2);
                            asIOModuleDataInfo.SetRTUAddressMapping(ref rtuGroup, setCPUID, requestReadLocalIOTableData.moduleNo);

                            // The group is kept only when RTUGroupList exists; with a null list
                            // the group is mapped but not stored.
                            if (asIOModuleDataInfo.RTUGroupList != null)
                            {
                                asIOModuleDataInfo.RTUGroupList.Add(rtuGroup);
                            }
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        //Step
                        setCPUID = setCPUID + 1;
                    }

                    // The configuration header is read only after both the CPU and RTU table data
                    // have been read without a failed send.
                    CurrentSubAct = SubAction.ReadLocalIOConfigurationHeader;
                    RunSubAction();
                    break;

                case SubAction.ReadLocalIOConfigurationHeader:
                    byte[] rxReadLocalIOConfigurationHeader = null;

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
                    bool isLittleEndian4258 = BitConverter.IsLittleEndian;
                    var requestReadLocalIOConfigurationHeader = new ReadLocalIOConfigurationHeaderRequest0x4258();
                    var txReadLocalIOConfigurationHeaderData = CommProcessUtilies.ToByteArray(requestReadLocalIOConfigurationHeader, isLittleEndian4258);

                    if (asCommunication.Send4258Func(SlaveID, txReadLocalIOConfigurationHeaderData, out rxReadLocalIOConfigurationHeader))
                    {
                        //反序列化接收到的數據
                        var responseReadLocalIOConfigurationHeader = new ReadLocalIOConfigurationHeaderResponse0x4258();
                        responseReadLocalIOConfigurationHeader = CommProcessUtilies.ToStructure<ReadLocalIOConfigurationHeaderResponse0x4258>(rxReadLocalIOConfigurationHeader, isLittleEndian4258);

                        // A configuration quantity of zero means there are no per-module
                        // parameters to fetch. The upload then ends in Success with only the table
                        // data collected.
                        if (responseReadLocalIOConfigurationHeader.ioConfigQuantity > 0)
                        {
                            CurrentSubAct = SubAction.ReadLocalIOConfiguration;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.ReadLocalIOConfiguration:
                    byte[] rxReadLocalIOConfiguration = null;

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    //CPU
                    for (int i = 1; i <= asIOModuleDataInfo.MPUModuleAmount; i = i + 1)
                    {
                        bool isLittleEndianCPU = BitConverter.IsLittleEndian;
                        var requestReadLocalIOConfigurationCPU = new ReadLocalIOConfigurationRequest0x4258();
                        requestReadLocalIOConfigurationCPU.cpuNo = 1;
                        requestReadLocalIOConfigurationCPU.moduleNo = Convert.ToByte(i);
                        var txReadLocalIOConfigurationData = CommProcessUtilies.ToByteArray(requestReadLocalIOConfigurationCPU, isLittleEndianCPU);
                        if (asCommunication.Send4258Func(SlaveID, txReadLocalIOConfigurationData, out rxReadLocalIOConfiguration) == true)
                        {
                            //Response
                            var responseReadLocalIOConfiguration = new ReadLocalIOConfigurationResponse0x4258();
                            // Each reply is unpacked without a size argument and stored against
                            // the CPU module number i.
                            var configData = responseReadLocalIOConfiguration.UnpackData(rxReadLocalIOConfiguration);

                            asIOModuleDataInfo.SetCPUParaData(i, configData);
                        }
                        else
                        {
                            // Returns at once so that no later module or the RTU stage is queried
                            // after a failed send.
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                    }

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
                    // Remote group numbering restarts at 2, matching the numbers used when the RTU
                    // table data was read. Within a group, modules are numbered from 0, unlike CPU
                    // modules, which start at 1.
                    var id = 2;

                    //RTU
                    foreach (var item in asIOModuleDataInfo.RemoteModuleAmountList)
                    {
                        if (item == 0)
                        {
                            break;
                        }

                        // Sends one request per module in the group. For counts [2, 1, 0], the
                        // pairs (cpuNo, moduleNo) are (2, 0), (2, 1) and (3, 0).
                        for (int i = 0; i < item; i = i + 1)
                        {
                            //Request
                            bool isLittleEndianRTU = BitConverter.IsLittleEndian;
                            var requestReadLocalIOConfigurationRTU = new ReadLocalIOConfigurationRequest0x4258();
                            requestReadLocalIOConfigurationRTU.cpuNo = Convert.ToByte(id);
                            requestReadLocalIOConfigurationRTU.moduleNo = Convert.ToByte(i);
                            var txReadLocalIOConfigurationData = CommProcessUtilies.ToByteArray(requestReadLocalIOConfigurationRTU, isLittleEndianRTU);
                            if (asCommunication.Send4258Func(SlaveID, txReadLocalIOConfigurationData, out rxReadLocalIOConfiguration) == true)
                            {
                                //Response
                                var responseReadLocalIOConfiguration = new ReadLocalIOConfigurationResponse0x4258();
                                var configData = responseReadLocalIOConfiguration.UnpackData(rxReadLocalIOConfiguration);

                                asIOModuleDataInfo.SetRTUParaData(id, i, configData);
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                RunSubAction();
                                return;
                            }
                        }

                        id = id + 1;
                    }

                    // Reached only when every CPU and RTU configuration request has succeeded.
                    CurrentSubAct = SubAction.Success;
                    RunSubAction();
                    break;

                case SubAction.Success:
                    // Success reports Completed with the value set to the maximum. It then raises
                    // the finish event asynchronously, passing the collected asIOModuleDataInfo.
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Completed, progress.MaxValue, progress.MaxValue);

                    InvokeAsyncOnFinishEvent<IOModuleDataInfo>(OnFinishModuleSettingUploadEvent, asIOModuleDataInfo, ResultStatus.Success);

                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    // Failure reports Aborted at the progress value reached so far, and the finish
                    // event carries null instead of module data.
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Aborted, progress.Value, progress.MaxValue);

                    InvokeAsyncOnFinishEvent<IOModuleDataInfo>(OnFinishModuleSettingUploadEvent, null, ResultStatus.Failure);

                    CheckMainAction();
                    break;

                default:
                    // Any sub-action this dispatcher does not handle returns control to
                    // CheckMainAction without raising events.
                    CheckMainAction();
                    break;
            }
        }

        /// <summary>
        /// 控制器下載遠端模塊設定的處理程序。
        /// </summary>
        void dispatch_ControllerDownloadModuleSettingEIPProcess()
        {
            // This dispatcher has no Sub_Initial case, so it must be entered at SysDataRead or a
            // later step; any other value falls to default.
            switch (CurrentSubAct)
            {
                // Applies the same serial-number check as the upload: a parse failure or a
                // mismatch with the configured SerialNumber goes to Failure.
                case SubAction.SysDataRead:
                    if (TryParseSystemInformation(out asSystemInformation) == true)
                    {
                        var curSN = processManagerConfiguration.SerialNumber;
                        if (asSystemInformation.CPUModuleSerialNo == curSN)
                        {
                            CurrentSubAct = SubAction.ASK_PLC_LABEL;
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

                case SubAction.ASK_PLC_LABEL:
                    string plcLabelName = null;
                    // A matching label goes straight to WriteIOTableCode. A different label, or a
                    // missing GetCurrentDeviceLabelNameEvent handler, goes to DiffLabelNameAction.
                    if (TryParsePlcLabelName(out plcLabelName) == true)
                    {
                        var curLabelName = GetCurrentDeviceLabelNameEvent?.Invoke();
                        if (plcLabelName.Equals(curLabelName) == true)
                        {
                            CurrentSubAct = SubAction.WriteIOTableCode;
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

                case SubAction.DiffLabelNameAction:
                    var diffLabelResult = OnDiffLabelNameEvent?.Invoke(UserAction.Cancel);
                    // Confirm, or a null result when no handler is attached, continues the
                    // download. The Begin progress event is raised on this path only before the
                    // first write.
                    if ((diffLabelResult == UserAction.Confirm) || (diffLabelResult == null))
                    {
                        InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Begin, progress.Value, progress.MaxValue);
                        CurrentSubAct = SubAction.WriteIOTableCode;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                // Each remote group runs through WriteIOTableCode, WriteLocalIOTableHeader,
                // WriteLocalIOTableData, WriteLocalIOConfiguration,
                // WriteLocalIOConfigurationHeader and QueryDownloadingStatus, with CurRTUIndex
                // choosing the group throughout.
                case SubAction.WriteIOTableCode:
                    byte[] rxWriteIOTableCode = null;

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
                    // If CurRTUIndex is already at or past RTUAmount, for example when RTUAmount
                    // is 0 on entry, nothing is written and the run ends in Sub_NoAction.
                    if (asIOModuleDataInfo.CurRTUIndex < asIOModuleDataInfo.RTUAmount)
                    {
                        // Group numbers on the device are 2 plus the index, so index 0 is written
                        // as BID 2 and index 2 as BID 4. The table code is computed for the same
                        // index.
                        var setNo = 2 + asIOModuleDataInfo.CurRTUIndex;

                        var requestWriteIOTableCode = new WriteIOTableCodeRequestV2();
                        requestWriteIOTableCode.BID = Convert.ToByte(setNo);
                        requestWriteIOTableCode.ioTableCode = asIOModuleDataInfo.CalculateIOTableCodeV2(asIOModuleDataInfo.CurRTUIndex);

                        bool isLittleEndian = BitConverter.IsLittleEndian;
                        var txWriteIOTableCodeData = CommProcessUtilies.ToByteArray(requestWriteIOTableCode, isLittleEndian);

                        if (asCommunication.Send4257Func(SlaveID, txWriteIOTableCodeData, out rxWriteIOTableCode) == true)
                        {
                            var responseWriteIOTableCode = new WriteIOTableCodeResponse();
                            // The next step is chosen only by the result of Send4257Func; the
                            // parsed response does not affect the transition.
                            responseWriteIOTableCode = CommProcessUtilies.ToStructure<WriteIOTableCodeResponse>(rxWriteIOTableCode, isLittleEndian);

                            CurrentSubAct = SubAction.WriteLocalIOTableHeader;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Sub_NoAction;
                    }
                    RunSubAction();
                    break;

                case SubAction.WriteLocalIOTableHeader:
                    byte[] rxWriteLocalIOTableHeader = null;

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    // The amount list is reset to 15 zeros, and only the current group's entry is
                    // then filled. CurRTUIndex must therefore be below 15 for the indexer to
                    // succeed.
                    asIOModuleDataInfo.RemoteModuleAmountList = new ObservableCollection<byte>(Enumerable.Repeat((Byte)0x00, 15).ToArray());
                    // With a null RTUGroupList the current entry stays 0, and the header is sent
                    // with a module amount of 0.
                    if (asIOModuleDataInfo.RTUGroupList != null)
                    {
                        // Requires RTUGroupList to have an entry at CurRTUIndex. A group with a
                        // null module list counts as 0 modules.
                        var rtuGroup = asIOModuleDataInfo.RTUGroupList[asIOModuleDataInfo.CurRTUIndex];
                        var amount = (rtuGroup.RTUModuleList != null) ? rtuGroup.RTUModuleList.Count : 0;

                        asIOModuleDataInfo.RemoteModuleAmountList[asIOModuleDataInfo.CurRTUIndex] = Convert.ToByte(amount);
                    }

                    var setNo1 = 2;
                    var remoteModuleDataLenght = asIOModuleDataInfo.RemoteModuleAmountList[asIOModuleDataInfo.CurRTUIndex];
                    // Uses the same 2 plus index numbering as the table-code step, so index 1
                    // addresses BID 3.
                    var setNo2 = setNo1 + asIOModuleDataInfo.CurRTUIndex;

                    var requestWriteLocalIOTableHeader = new WriteLocalIOTableHeaderRequestV2();
                    requestWriteLocalIOTableHeader.BID = Convert.ToByte(setNo2);
                    requestWriteLocalIOTableHeader.remoteModuleAmount = Convert.ToByte(remoteModuleDataLenght);

                    bool isLittleEndian1 = BitConverter.IsLittleEndian;
                    var txWriteLocalIOTableHeaderData = CommProcessUtilies.ToByteArray(requestWriteLocalIOTableHeader, isLittleEndian1);

                    if (asCommunication.Send4257Func(SlaveID, txWriteLocalIOTableHeaderData, out rxWriteLocalIOTableHeader) == true)
                    {
                        var responseWriteLocalIOTableHeader = new WriteLocalIOTableHeaderResponse();
                        responseWriteLocalIOTableHeader = CommProcessUtilies.ToStructure<WriteLocalIOTableHeaderResponse>(rxWriteLocalIOTableHeader, isLittleEndian1);

                        CurrentSubAct = SubAction.WriteLocalIOTableData;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.WriteLocalIOTableData:
                    byte[] rxWriteLocalIOTableData = null;

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    var requestWriteLocalIOTableData = new WriteLocalIOTableDataRequest();

                    var setNo3 = 2 + asIOModuleDataInfo.CurRTUIndex;
                    // Requires RTUGroupList to be non-null and to have an entry at CurRTUIndex.
                    var rtuGroup3 = asIOModuleDataInfo.RTUGroupList[asIOModuleDataInfo.CurRTUIndex];

                    // The header addresses the whole group from moduleNo 0, with power module ID
                    // 0. The module amount is the group's module count, or 0 when the group has no
                    // module list.
                    requestWriteLocalIOTableData.Header.cpuNo = Convert.ToByte(setNo3);
                    requestWriteLocalIOTableData.Header.moduleNo = 0x00;
                    requestWriteLocalIOTableData.Header.powerModuleID = 0x00;

                    if (rtuGroup3.RTUModuleList != null)
                    {
                        var amount = rtuGroup3.RTUModuleList.Count;
                        requestWriteLocalIOTableData.Header.moduleAmount = Convert.ToByte(amount);
                    }
                    else
                    {
                        requestWriteLocalIOTableData.Header.moduleAmount = 0x00;
                    }

                    // When RTUModuleList is null, the lifted comparison i < null is false, so the
                    // loop runs zero times and an empty slot list is sent.
                    for (int i = 0; i < rtuGroup3.RTUModuleList?.Count; i++)
                    {
                        // The slot entry is held as an object because ShallowCopy takes it by ref.
                        // It is then cast back with as before being added, so the order of slots
                        // follows RTUModuleList.
                        object configData = new WriteLocalIOTableDataRequest.SlotConfigData();
                        CommProcessUtilies.ShallowCopy(ref configData, rtuGroup3.RTUModuleList[i].ConfigData);

                        requestWriteLocalIOTableData.SlotConfigDataList.Add(configData as WriteLocalIOTableDataRequest.SlotConfigData);
                    }

                    // The request is packed by its own PackData rather than ToByteArray, since it
                    // carries a variable-length list of slots after its header.
                    var txWriteLocalIOTableData = requestWriteLocalIOTableData.PackData();

                    if (asCommunication.Send4257Func(SlaveID, txWriteLocalIOTableData, out rxWriteLocalIOTableData) == true)
                    {
                        var isLittleEndian2 = BitConverter.IsLittleEndian;
                        var responseWriteLocalIOTableData = new WriteLocalIOTableDataResponse();
                        responseWriteLocalIOTableData = CommProcessUtilies.ToStructure<WriteLocalIOTableDataResponse>(rxWriteLocalIOTableData, isLittleEndian2);
                    }
                    else
                    {
                        // The return skips the unconditional move to WriteLocalIOConfiguration
                        // below, so a failed send does not continue the write sequence.
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        return;
                    }

                    CurrentSubAct = SubAction.WriteLocalIOConfiguration;
                    RunSubAction();
                    break;

                case SubAction.WriteLocalIOConfiguration:
                    byte[] rxWriteLocalIOConfiguration = null;

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    var setNo4 = 2 + asIOModuleDataInfo.CurRTUIndex;
                    var rtuGroup4 = asIOModuleDataInfo.RTUGroupList[asIOModuleDataInfo.CurRTUIndex];

                    // Sends one configuration request per module, addressed as group number 2 plus
                    // index, with module numbers from 0. A null module list sends nothing and goes
                    // straight on to the header.
                    for (int i = 0; i < rtuGroup4.RTUModuleList?.Count; i++)
                    {
                        var requestWriteLocalIOConfiguration = new WriteLocalIOConfigurationRequest();

                        requestWriteLocalIOConfiguration.Header.cpuNo = Convert.ToByte(setNo4);
                        requestWriteLocalIOConfiguration.Header.moduleNo = Convert.ToByte(i);

                        // A module with no ParameterData sends null configuration data, because
                        // the null-conditional call returns null without calling PackUserData.
                        requestWriteLocalIOConfiguration.ConfigData = rtuGroup4.RTUModuleList[i].ParameterData?.PackUserData();

                        var txWriteLocalIOConfiguration = requestWriteLocalIOConfiguration.PackData();

                        if (asCommunication.Send4257Func(SlaveID, txWriteLocalIOConfiguration, out rxWriteLocalIOConfiguration) == true)
                        {
                            var isLittleEndian2 = BitConverter.IsLittleEndian;
                            var responseWriteLocalIOConfiguration = new WriteLocalIOTableDataResponse();
                            responseWriteLocalIOConfiguration = CommProcessUtilies.ToStructure<WriteLocalIOTableDataResponse>(rxWriteLocalIOConfiguration, isLittleEndian2);
                        }
                        else
                        {
                            // Returns at once so that the remaining modules of the group are not
                            // sent after a failure.
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                    }

                    CurrentSubAct = SubAction.WriteLocalIOConfigurationHeader;
                    RunSubAction();
                    break;

                case SubAction.WriteLocalIOConfigurationHeader:
                    byte[] rxWriteLocalIOConfiguratonHeader = null;

                    // These defaults are sent unchanged, as a quantity of 0 and two zero checksum
                    // bytes, when CurRTUIndex is not below RTUGroupList's count or the list is
                    // null.
                    ushort ioConfigQuantity = 0;
                    byte[] ioConfigChecksum = Enumerable.Repeat((byte)0x00, 2).ToArray();

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    if (asIOModuleDataInfo.CurRTUIndex < asIOModuleDataInfo.RTUGroupList?.Count)
                    {
                        var rtuGroup = asIOModuleDataInfo.RTUGroupList[asIOModuleDataInfo.CurRTUIndex];
                        // The quantity is the module count of the current group. It stays 0 when
                        // the group's module list is empty or null.
                        if (rtuGroup.RTUModuleList?.Count > 0)
                        {
                            var amount = rtuGroup.RTUModuleList.Count;
                            ioConfigQuantity += Convert.ToUInt16(amount);
                        }

                        // RTUModuleList must be non-null here, since the loop enumerates it
                        // directly. Each module's packed parameters, or an empty array when it has
                        // none, are reduced to a CRC. That CRC is taken as a UInt16 and appended
                        // as two bytes in this machine's byte order.
                        IEnumerable<Byte> bytes = Enumerable.Empty<Byte>();
                        foreach (var item in rtuGroup.RTUModuleList)
                        {
                            var curData = item.ParameterData?.PackUserData();
                            byte[] curData2 = curData ?? Enumerable.Empty<byte>().ToArray();
                            var resultData = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(curData2, curData2.Length, 0)));
                            bytes = bytes.Concat(resultData);
                        }

                        var oldData = bytes.ToArray();
                        // The checksum sent is a CRC over the concatenated per-module CRCs. For
                        // three modules, it is computed over 6 bytes and stored as the two bytes
                        // of the resulting UInt16.
                        ioConfigChecksum = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(oldData, oldData.Length, 0)));
                    }

                    var requestWriteLocalIOConfigurationHeader = new WriteLocalIOConfigurationHeaderRequestV2();
                    requestWriteLocalIOConfigurationHeader.ioConfigChecksum = ioConfigChecksum;
                    requestWriteLocalIOConfigurationHeader.ioConfigQuantity = ioConfigQuantity;

                    bool isLittleEndian4257 = BitConverter.IsLittleEndian;
                    var txWriteLocalIOConfigurationHeaderData = CommProcessUtilies.ToByteArray(requestWriteLocalIOConfigurationHeader, isLittleEndian4257);

                    if (asCommunication.Send4257Func(SlaveID, txWriteLocalIOConfigurationHeaderData, out rxWriteLocalIOConfiguratonHeader) == true)
                    {
                        var responseWriteLocalIOConfigurationHeader = new WriteLocalIOConfigurationHeaderResponse();
                        responseWriteLocalIOConfigurationHeader = CommProcessUtilies.ToStructure<WriteLocalIOConfigurationHeaderResponse>(rxWriteLocalIOConfiguratonHeader, isLittleEndian4257);
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                        RunSubAction();
                        return;
                    }

                    // After the configuration header is written, the download waits for the device
                    // to report its checking status before moving on to the next group.
                    CurrentSubAct = SubAction.QueryDownloadingStatus;
                    RunSubAction();
                    break;

                case SubAction.QueryDownloadingStatus:
                    byte[] rxQueryDownloadingStatus = null;

                    var requestQueryDownloadingStatus = new QueryDownloadingStatusRequestV2();

                    bool isLittleEndianQuery = BitConverter.IsLittleEndian;
                    var txQueryDownloadingStatus = CommProcessUtilies.ToByteArray(requestQueryDownloadingStatus, isLittleEndianQuery);

                    // A checkingStatus of 0x01 moves on. Any other value sets the same step again
                    // and calls RunSubAction, so the query repeats until 0x01 arrives or a send
                    // fails.
                    if (asCommunication.Send4257Func(SlaveID, txQueryDownloadingStatus, out rxQueryDownloadingStatus) == true)
                    {
                        var responseQueryDownloadingStatus = new QueryDownloadingStatusResponse();
                        responseQueryDownloadingStatus = CommProcessUtilies.ToStructure<QueryDownloadingStatusResponse>(rxQueryDownloadingStatus, isLittleEndianQuery);

                        if (responseQueryDownloadingStatus.checkingStatus == 0x01)
                        {
                            InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                            // The group index moves forward only after the device reports 0x01.
                            // With RTUAmount 2, index 0 becomes 1 and loops back to
                            // WriteIOTableCode; index 1 becomes 2 and ends in Success.
                            asIOModuleDataInfo.CurRTUIndex = asIOModuleDataInfo.CurRTUIndex + 1;
                            if (asIOModuleDataInfo.CurRTUIndex < asIOModuleDataInfo.RTUAmount)
                            {
                                CurrentSubAct = SubAction.WriteIOTableCode;
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Success;
                            }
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

                case SubAction.Success:
                    // Success reports Completed at the maximum value and raises the finish event
                    // without module data, carrying only the result status.
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Completed, progress.MaxValue, progress.MaxValue);
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingDownloadEIPEvent, ResultStatus.Success);

                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    // Failure reports Aborted at the progress value reached, so a listener can see
                    // how far the download got before it stopped.
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.Aborted, progress.Value, progress.MaxValue);
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingDownloadEIPEvent, ResultStatus.Failure);

                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    // Sub_NoAction is reached when no group was left to write at WriteIOTableCode.
                    // It reports ProgressStatus.None and finishes with ResultStatus.Unknown rather
                    // than success or failure.
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingDownloadEIPEvent, ProgressStatus.None, progress.Value, progress.MaxValue);
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingDownloadEIPEvent, ResultStatus.Unknown);

                    CheckMainAction();
                    break;

                default:
                    // Any unhandled sub-action, including Sub_Initial in this dispatcher, hands
                    // control back to CheckMainAction without raising progress or finish events.
                    CheckMainAction();
                    break;
            }
        }
    }
}
