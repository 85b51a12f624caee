/*
 * Uploads I/O module settings from a controller through a chain of 0x4258 requests, run as a state
 * machine keyed on CurrentSubAct. It reads the local I/O table header, then table data for each
 * MPU section and each remote group, then the I/O configuration header, then the parameters of
 * each module. Every case picks the next sub-action and calls RunSubAction, and the results build
 * up in asIOModuleDataInfo. Each step reports progress, and the run ends in Success, which hands
 * asIOModuleDataInfo to the finish event, or in Failure, which passes null.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using System;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Controller Upload I/O Module Setting For EIP
        /// <summary>
        /// Handles one step of the EIP module-setting upload per call, chosen by CurrentSubAct.
        /// Every branch that sends requests ends by setting CurrentSubAct and calling RunSubAction.
        /// Success, Failure and unknown states end in CheckMainAction instead.
        /// </summary>
        private void dispatch_ControllerUploadModuleSettingEIPProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    // Sub_Initial sends nothing; it only moves the machine to the header read.
                    CurrentSubAct = SubAction.ReadLocalIOTableHeader;
                    RunSubAction();
                    break;

                case SubAction.ReadLocalIOTableHeader:
                    // Reports the current progress value without advancing it, because no request
                    // has completed yet at this point.
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Running, progress.Value, progress.MaxValue);
                    var requestReadLocalIOTableHeader = new ReadLocalIOTableHeaderRequest0x4258();
                    // The host byte order is used both to pack the request and to unpack the
                    // reply, so the two sides stay consistent.
                    var requestReadLocalIOTableHeaderisLittleEndian = BitConverter.IsLittleEndian;
                    byte[] dataSend = requestReadLocalIOTableHeader.ToByteArray(requestReadLocalIOTableHeaderisLittleEndian);
                    byte[] dataRecieve = null;
                    // The reply bytes arrive through the out parameter. The bool result alone
                    // decides between parsing the reply and going to Failure.
                    bool resultReadLocalIOTableHeader = asCommunication.Send4258Func(SlaveID, dataSend, out dataRecieve);
                    if (resultReadLocalIOTableHeader)
                    {
                        var responseReadLocalIOTableHeader = new ReadLocalIOTableHeaderResponse0x4258();
                        responseReadLocalIOTableHeader = dataRecieve.ToStructure<ReadLocalIOTableHeaderResponse0x4258>(requestReadLocalIOTableHeaderisLittleEndian);
                        // Each entry is the module count of one remote group. The RTU loops below
                        // read this list in order and stop at the first zero entry.
                        asIOModuleDataInfo.RemoteModuleAmountList = new ObservableCollection<byte>(responseReadLocalIOTableHeader.remoteModuleAmount);
                        asIOModuleDataInfo.MPUModuleAmount = responseReadLocalIOTableHeader.mpuModuleAmount;
                        foreach (var iModuleAmount in asIOModuleDataInfo.RemoteModuleAmountList)
                        {
                            int iFrag = asIOModuleDataInfo.FragmentModuleAmount;
                        }
                        // If the controller reports neither MPU nor remote modules, the table-data
                        // and configuration reads are skipped and the upload ends in Success.
                        if (asIOModuleDataInfo.HasMPUModule == false && asIOModuleDataInfo.HasRemoteModule == false)
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else CurrentSubAct = SubAction.ReadLocalIOTableData;

                    }
                    else
                    {
                        // A failed header read skips every later request.
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.ReadLocalIOTableData:

                    byte[] dataReceiveReadLocalIOTableData = null;

                    // Each completed stage advances progress by one step through
                    // progress.Increment().
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    #region Query MPU
                    // Running start number for each MPU section. For example, sections of 3 and 2
                    // modules give a first request with moduleNo 1 and amount 3, then a second
                    // with moduleNo 4 and amount 2.
                    int cpuNoTemp = 1;
                    foreach (var moduleAmount in asIOModuleDataInfo.MPUSectionAmount)
                    {
                        // 1. prepare 0x4258 send data package
                        var request = new ReadLocalIOTableDataRequest0x4258();
                        // MPU sections are always requested under CPU 1; only the module window
                        // moves.
                        request.cpuNo = 1;
                        request.moduleNo = Convert.ToByte(cpuNoTemp);
                        // Convert.ToByte throws OverflowException if a section count is above 255.
                        request.moduleAmount = Convert.ToByte(moduleAmount);
                        var isLittleEndian = BitConverter.IsLittleEndian;
                        var dataSendReadLocalIOTableData = request.ToByteArray(isLittleEndian);
                        // 2. send comm.cmd
                        var resultReadLocalIOTableData = asCommunication.Send4258Func(SlaveID, dataSendReadLocalIOTableData, out dataReceiveReadLocalIOTableData);
                        // 3. process received comm.cmd
                        if (resultReadLocalIOTableData)
                        {
                            var response = new ReadLocalIOTableDataResponse0x4258();
                            // The expected module count is passed to UnpackData along with the raw
                            // reply. Its two results go straight to SetCPUConfigData.
                            var actCfgData = response.UnpackData(dataReceiveReadLocalIOTableData, moduleAmount);
                            asIOModuleDataInfo.SetCPUConfigData(actCfgData.Item1, actCfgData.Item2); //setting CPU HWConf after unpack data
                        }
                        else
                        {
                            // The return stops the remaining sections and skips both the MPU
                            // address mapping and all RTU queries after a failure.
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        // Advances the start number past the modules just read, so the next
                        // section's window does not overlap this one.
                        cpuNoTemp += moduleAmount;
                    }
                    asIOModuleDataInfo.SetCPUAddressMapping(1, 1); //關鍵, 上層UI只能用CPU Device#的觀念, 讓MPU等於Device 1
                    #endregion

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    #region Query RTU
                    var cpuNo = 2;  //MPU離開1, RTU自2開始
                    foreach (var remoteModuleAmount in asIOModuleDataInfo.RemoteModuleAmountList)
                    {
                        // A zero count ends the remote scan. With counts [2, 3, 0, 4], only CPU 2
                        // and CPU 3 are queried, and the group after the zero is never read.
                        if (remoteModuleAmount == 0)
                        {
                            break;
                        }

                        #region 1. prepare 0x4258 send data package
                        var request = new ReadLocalIOTableDataRequest0x4258();
                        request.cpuNo = Convert.ToByte(cpuNo);
                        // Remote groups are read from module 0 as one block of remoteModuleAmount
                        // modules, whereas MPU windows start at 1.
                        request.moduleNo = 0;
                        request.moduleAmount = Convert.ToByte(remoteModuleAmount);
                        var isLittleEndian = BitConverter.IsLittleEndian;
                        var dataSendReadLocalIOTableData = request.ToByteArray(isLittleEndian);
                        #endregion
                        #region 2. send comm.cmd
                        var resultReadLocalIOTableData = asCommunication.Send4258Func(SlaveID, dataSendReadLocalIOTableData, out dataReceiveReadLocalIOTableData);
                        #endregion
                        #region 3. process received comm.cmd
                        // Assigned only on the success path. The failure path returns, so
                        // theRTUGroup is always set before it is added below.
                        RTUGroup theRTUGroup;
                        if (resultReadLocalIOTableData)
                        {
                            var response = new ReadLocalIOTableDataResponse0x4258();
                            var actCfgData = response.UnpackData(dataReceiveReadLocalIOTableData, remoteModuleAmount);
                            // SetRTUConfigData builds the group from the unpacked data. The group
                            // is then passed by ref to SetRTUAddressMapping together with the CPU
                            // number it was read from.
                            theRTUGroup = asIOModuleDataInfo.SetRTUConfigData(actCfgData.Item1, actCfgData.Item2); // setting RTU HWConf after unpack data
                            asIOModuleDataInfo.SetRTUAddressMapping(ref theRTUGroup, cpuNo, request.moduleNo);
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                        #endregion
                        #region 4. setting RTU HWConf/UI Mapping after unpack data
                        // If RTUGroupList is null, the group is configured but not kept in any
                        // list.
                        if (asIOModuleDataInfo.RTUGroupList != null) // setting asIOModuleDataInfo.RTUGroupList after RTUGroup complete
                        {
                            asIOModuleDataInfo.RTUGroupList.Add(theRTUGroup);
                        }
                        #endregion

                        // The CPU number advances once per non-zero group, matching the numbering
                        // used in the parameter reads later.
                        cpuNo++;
                    }
                    #endregion

                    // All table data has been read, so the next step is the configuration header.
                    CurrentSubAct = SubAction.ReadLocalIOConfigurationHeader;
                    RunSubAction();
                    break;

                case SubAction.ReadLocalIOConfigurationHeader:
                    byte[] dataReceiveReadIOConfigurationHeader = null;
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
                    // 1. prepare 0x4258 send data package
                    var requestReadLocalIOConfigurationHeader = new ReadLocalIOConfigurationHeaderRequest0x4258();
                    var isLittleEndianReadLocalIOConfigurationHeader = BitConverter.IsLittleEndian;
                    var dataSendReadLocalIOConfigurationHeader = requestReadLocalIOConfigurationHeader.ToByteArray(isLittleEndianReadLocalIOConfigurationHeader);
                    // 2. send comm.cmd
                    var resultReadLocalIOConfigurationHeader = asCommunication.Send4258Func(SlaveID, dataSendReadLocalIOConfigurationHeader, out dataReceiveReadIOConfigurationHeader);
                    // 3. process received comm.cmd
                    if (resultReadLocalIOConfigurationHeader)
                    {
                        var responsePCDTable = new ReadLocalIOConfigurationHeaderResponse0x4258();
                        responsePCDTable = dataReceiveReadIOConfigurationHeader.ToStructure<ReadLocalIOConfigurationHeaderResponse0x4258>(isLittleEndianReadLocalIOConfigurationHeader);
                        // The ioConfigQuantity field alone decides whether per-module parameters
                        // are read. Zero ends the upload in Success with only the table data
                        // filled in.
                        if (responsePCDTable.ioConfigQuantity > 0)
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
                        // A failed configuration-header read ends in Failure even though the table
                        // data has already been stored in asIOModuleDataInfo.
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;

                case SubAction.ReadLocalIOConfiguration:
                    byte[] dataReceiveReadLocalIOConfigurationPara = null;

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    #region Query Resource M1~Live0                    
                    // MPU modules are numbered 1 through MPUModuleAmount inclusive. An amount of 0
                    // skips this loop entirely.
                    for (int i = 1; i <= asIOModuleDataInfo.MPUModuleAmount; i++)
                    {
                        // 1. prepare 0x4258 send data package
                        var request = new ReadLocalIOConfigurationRequest0x4258();
                        request.cpuNo = 1;  //CPU = Resource所在ModManager, 因此永遠都是MPU 1
                        request.moduleNo = Convert.ToByte(i);
                        var isLittleEndian = BitConverter.IsLittleEndian;
                        var dataSendReadLocalIOConfigurationPara = request.ToByteArray(isLittleEndian);
                        // 2. send comm.cmd
                        var resultReadLocalIOConfigurationPara = asCommunication.Send4258Func(SlaveID, dataSendReadLocalIOConfigurationPara, out dataReceiveReadLocalIOConfigurationPara);

                        // 3. process received comm.cmd
                        if (resultReadLocalIOConfigurationPara)
                        {
                            var responsePCDPara = new ReadLocalIOConfigurationResponse0x4258();
                            var actParaData = responsePCDPara.UnpackData(dataReceiveReadLocalIOConfigurationPara);
                            // The parameter data is stored under the same 1-based module index
                            // that was sent in the request.
                            asIOModuleDataInfo.SetCPUParaData(i, actParaData); //setting CPU PLCIOPara after Resource opened
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                    }
                    #endregion

                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

                    #region Query RTU Manager
                    // Reuses the cpuNo variable declared in the table-data case, since switch
                    // sections share one scope. It is reset to 2 so each group gets the same CPU
                    // number it had there.
                    cpuNo = 2;  //MPU離開1, RTU自2開始
                    foreach (var remoteModuleAmount in asIOModuleDataInfo.RemoteModuleAmountList)
                    {
                        // Same stop-at-first-zero rule as the table-data scan, so both scans cover
                        // the same groups.
                        if (remoteModuleAmount == 0)
                        {
                            break;
                        }
                        // Modules within a remote group are 0-based. A count of 3 sends requests
                        // for modules 0, 1 and 2.
                        for (int moduleNo = 0; moduleNo < remoteModuleAmount; moduleNo++)
                        {
                            #region 1. prepare 0x4258 send data package
                            var request = new ReadLocalIOConfigurationRequest0x4258();
                            request.cpuNo = Convert.ToByte(cpuNo);   //CPU = RemoteIO所在ModManager
                            request.moduleNo = Convert.ToByte(moduleNo);
                            var isLittleEndian = BitConverter.IsLittleEndian;
                            var dataSendReadLocalIOConfigurationPara = request.ToByteArray(isLittleEndian);
                            #endregion
                            #region 2. send comm.cmd
                            var resultReadLocalIOConfigurationPara = asCommunication.Send4258Func(SlaveID, dataSendReadLocalIOConfigurationPara, out dataReceiveReadLocalIOConfigurationPara);
                            #endregion
                            #region 3. process received comm.cmd
                            if (resultReadLocalIOConfigurationPara)
                            {
                                var responsePCDPara = new ReadLocalIOConfigurationResponse0x4258();
                                var actParaData = responsePCDPara.UnpackData(dataReceiveReadLocalIOConfigurationPara);
                                // Stored under the CPU and 0-based module numbers used in the
                                // request, so each entry lines up with the RTU group built during
                                // the table-data read.
                                asIOModuleDataInfo.SetRTUParaData(cpuNo, moduleNo, actParaData); //setting RTU PLCIOPara after Resource opened
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                RunSubAction();
                                // Any single failed module read abandons the rest of the upload
                                // without reading further modules or groups.
                                return;
                            }
                            #endregion
                        }

                        cpuNo++;
                    }
                    #endregion

                    // Reached only after every MPU module and remote-group module has been read
                    // without error.
                    CurrentSubAct = SubAction.Success;
                    RunSubAction();
                    break;

                case SubAction.Success:
                    // Forces progress to MaxValue, whatever count the increments reached.
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Completed, progress.MaxValue, progress.MaxValue);
                    // The finish event carries the filled asIOModuleDataInfo as its result.
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingUploadEIPEvent, asIOModuleDataInfo, ResultStatus.Success);
                    CheckMainAction();
                    break;

                case SubAction.Failure:
                    // 3. Inform UI comm Failure
                    InvokeSyncOnProgressEvent(OnProgressModuleSettingUploadEIPEvent, ProgressStatus.Aborted, progress.Value, progress.MaxValue);
                    // On failure, the finish event passes null instead of asIOModuleDataInfo.
                    // Listeners get no partial data, even though some may already have been
                    // stored.
                    InvokeAsyncOnFinishEvent(OnFinishModuleSettingUploadEIPEvent, null, ResultStatus.Failure);
                    // Both terminal states hand control back through CheckMainAction instead of
                    // running another sub-action.
                    CheckMainAction();
                    break;

                default:
                    // A sub-action this dispatcher does not handle sends nothing and does not
                    // report progress.
                    CheckMainAction();
                    break;
            }
        }
        #endregion
    }
}
