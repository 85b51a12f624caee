/*
 * Downloads I/O module settings to a controller as a chain of sub-steps driven by CurrentSubAct,
 * where each case picks the next step and calls RunSubAction. It first checks that the
 * controller's CPU module serial matches the configured SerialNumber, then compares the PLC label
 * with the current device label, asking the user through OnDiffLabelNameEvent on a mismatch. Next
 * it sends, each through Send4257Func, the I/O table code, the table header with module counts,
 * table data per MPU section and per RTU group, per-module configuration, and a configuration
 * header carrying a checksum of per-module CRCs. It then polls the downloading status until it
 * reads 1. asIOModuleDataInfo supplies the data and takes the computed counts, progress advances
 * once per stage, and any failed send goes to Failure, which like Success raises the finish event
 * and calls CheckMainAction.
 */
#region using...
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Communication.ScopeProtocol; 
using System.Threading;

#endregion

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region Protocol process function...

        /// <summary>
        /// One entry runs only the case for the current CurrentSubAct; the order of steps comes
        /// entirely from the CurrentSubAct value each case assigns before calling RunSubAction.
        /// </summary>
        private void dispatch_ControllerDownloadModuleSettingProcess()
        {
            // The name of the step about to run is recorded on every entry, including Success,
            // Failure and the repeated status polls.
            ErrorProcessor.Record(CurrentSubAct.ToString());
            switch (CurrentSubAct)
            {
                // The starting step does no I/O of its own and only moves the chain to the system
                // data read.
                case SubAction.Sub_Initial:
                    {
                        this.CurrentSubAct = SubAction.SysDataRead;
                        this.RunSubAction();
                        break;
                    }

                case SubAction.SysDataRead:
                    {
                        // TryParseSystemInformation fills the asSystemInformation field through
                        // its out parameter, so later steps can read it. A parse failure, or a CPU
                        // module serial that differs from the configured one, ends in Failure
                        // before anything is written.
                        if (this.TryParseSystemInformation(out this.asSystemInformation))
                        {
                            ushort intSerialNumber = this.processManagerConfiguration.SerialNumber;
                            if (this.asSystemInformation.CPUModuleSerialNo == intSerialNumber)
                            {
                                this.CurrentSubAct = SubAction.ASK_PLC_LABEL;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                        break;
                    }

                case SubAction.ASK_PLC_LABEL:
                    {
                        // Download continues to WriteIOTableCode only when the PLC label equals
                        // the device label. Any other successfully parsed label goes through
                        // DiffLabelNameAction first.
                        string strPlcLabelName = null;
                        if (this.TryParsePlcLabelName(out strPlcLabelName))
                        {
                            // With no handler on GetCurrentDeviceLabelNameEvent the device label
                            // is null, Equals(null) returns false, and the mismatch path is taken.
                            string strASDeviceLabelName = GetCurrentDeviceLabelNameEvent?.Invoke();
                            if (strPlcLabelName.Equals(strASDeviceLabelName))
                            {
                                this.CurrentSubAct = SubAction.WriteIOTableCode;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.DiffLabelNameAction;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                        break;
                    }

                case SubAction.DiffLabelNameAction:
                    {
                        // Retry is the value passed to the handler; the return value alone decides
                        // the branch.
                        UserAction? userAct = OnDiffLabelNameEvent?.Invoke(UserAction.Retry);
                        // A null result means no handler is attached to OnDiffLabelNameEvent.
                        // No handler, or any answer but Cancel (the setting page answers Execute),
                        // carries on with the download despite the label mismatch. Cancel ends in
                        // Failure.
                        if (userAct != UserAction.Cancel)
                        {
                            this.CurrentSubAct = SubAction.WriteIOTableCode;
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                        break;
                    }

                case SubAction.WriteIOTableCode:
                    {
                        Byte[] writeIOTableCodeResponse = null;

                        //傳送進度信息
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, this.progress.Value, this.progress.MaxValue);

                        WriteIOTableCodeRequest writeIOTableCodeRequest = new WriteIOTableCodeRequest();
                        // The request carries the code computed from asIOModuleDataInfo and is
                        // serialized with the machine's byte order flag. Only a false return from
                        // Send4257Func leads to Failure.
                        writeIOTableCodeRequest.ioTableCode = this.asIOModuleDataInfo.CalculateIOTableCode();
                        Boolean isMachineBitOrderLittleEndian = BitConverter.IsLittleEndian;
                        Byte[] writeIOTableCodeRequestBuffer = CommProcessUtilies.ToByteArray(writeIOTableCodeRequest, isMachineBitOrderLittleEndian);
                        if (asCommunication.Send4257Func(this.SlaveID, writeIOTableCodeRequestBuffer, out writeIOTableCodeResponse))
                        {
                            WriteIOTableCodeResponse writeIOTableCodeReceive = new WriteIOTableCodeResponse();
                            writeIOTableCodeReceive = CommProcessUtilies.ToStructure<WriteIOTableCodeResponse>(writeIOTableCodeResponse, isMachineBitOrderLittleEndian);

                            this.CurrentSubAct = SubAction.WriteLocalIOTableHeader;
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                        break;
                    }
                case SubAction.WriteLocalIOTableHeader:
                    {
                        Byte[] localIOTableHeaderResponse = null;

                        //傳送進度信息
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);

                        #region Analytic CPU modules & RTU modules

                        //CPU Module Amount 設定
                        if (this.asIOModuleDataInfo.CPUModuleList != null)
                        {
                            // MPUModuleAmount is refreshed only when CPUModuleList exists; with a
                            // null list it keeps whatever value it already had and that value is
                            // sent below.
                            this.asIOModuleDataInfo.MPUModuleAmount = this.asIOModuleDataInfo.CPUModuleList.Count;
                        }

                        //Remote module amount 設定
                        this.asIOModuleDataInfo.RemoteModuleAmountList = new ObservableCollection<byte>(Enumerable.Repeat((byte)0, 15).ToArray());
                        if (this.asIOModuleDataInfo.RTUGroupList != null)
                        {
                            var rtuGroupList = this.asIOModuleDataInfo.RTUGroupList;
                            int loopIndex = 0;
                            while (loopIndex < rtuGroupList?.Count)
                            {
                                // A group whose RTUModuleList is null counts as 0 modules.
                                // Convert.ToByte throws OverflowException for counts above 255.
                                int rtuModuleCount = rtuGroupList[loopIndex].RTUModuleList != null ? rtuGroupList[loopIndex].RTUModuleList.Count : 0;
                                this.asIOModuleDataInfo.RemoteModuleAmountList[loopIndex] = Convert.ToByte(rtuModuleCount);
                                loopIndex++;
                            }
                        }

                        #endregion

                        WriteLocalIOTableHeaderRequest writeLocalIOTableHeaderRequest = new WriteLocalIOTableHeaderRequest();
                        // The header carries the CPU module count as a single byte next to the 15
                        // per-group remote counts prepared above.
                        writeLocalIOTableHeaderRequest.mpuModuleAmount = Convert.ToByte(this.asIOModuleDataInfo.MPUModuleAmount);
                        writeLocalIOTableHeaderRequest.remoteModuleAmount = this.asIOModuleDataInfo.RemoteModuleAmountList.ToArray();
                        Boolean isMachineBitOrderLittleEndian = BitConverter.IsLittleEndian;
                        Byte[] writeLocalIOTableHeaderRequestBuffer = CommProcessUtilies.ToByteArray(writeLocalIOTableHeaderRequest, isMachineBitOrderLittleEndian);
                        // A successful send advances to the table data step; a failed one goes to
                        // Failure.
                        if (asCommunication.Send4257Func(this.SlaveID, writeLocalIOTableHeaderRequestBuffer, out localIOTableHeaderResponse))
                        {
                            WriteLocalIOTableHeaderResponse writeLocalIOTableDataResponse = new WriteLocalIOTableHeaderResponse();
                            writeLocalIOTableDataResponse = CommProcessUtilies.ToStructure<WriteLocalIOTableHeaderResponse>(localIOTableHeaderResponse, isMachineBitOrderLittleEndian);

                            this.CurrentSubAct = SubAction.WriteLocalIOTableData;
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();

                        break;
                    }

                case SubAction.WriteLocalIOTableData:
                    {
                        Byte[] localIOTableDataResponse = null;
                        // sectionAmount is the running offset into CPUModuleList where the next
                        // MPU section's modules begin.
                        int sectionAmount = 0;

                        //傳送進度信息
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);

                        #region MPU CPUS. Each CPU work as the individual...

                        // Each entry of MPUSectionAmount is the number of modules in one section,
                        // sent as one request under cpuNo 1. Example: sections 3 and 2 give a
                        // first request with moduleNo 1 and amount 3 built from
                        // CPUModuleList[0..2], then a second with moduleNo 4 and amount 2 built
                        // from [3..4]. The sections must not add up to more than
                        // CPUModuleList.Count.
                        int baseLayerModuleNo = 1;
                        foreach (var layer in this.asIOModuleDataInfo.MPUSectionAmount)
                        {
                            WriteLocalIOTableDataRequest MPUTableDataRequest = new WriteLocalIOTableDataRequest();
                            MPUTableDataRequest.Header.cpuNo = 1;
                            MPUTableDataRequest.Header.moduleNo = Convert.ToByte(baseLayerModuleNo);
                            MPUTableDataRequest.Header.powerModuleID = 0;
                            MPUTableDataRequest.Header.moduleAmount = Convert.ToByte(layer);

                            for (int j = 0; j < layer; j++)
                            {
                                // The slot record is held as object so ShallowCopy can fill it
                                // through its ref parameter from the module's ConfigData before it
                                // is cast back and added.
                                object localIOTableConfigData = new WriteLocalIOTableDataRequest.SlotConfigData();

                                CommProcessUtilies.ShallowCopy(ref localIOTableConfigData, this.asIOModuleDataInfo.CPUModuleList[sectionAmount + j].ConfigData);
                                MPUTableDataRequest.SlotConfigDataList.Add(localIOTableConfigData as WriteLocalIOTableDataRequest.SlotConfigData);
                            }

                            // PackData serializes the header together with the slot list built
                            // above.
                            Byte[] localIOTableDataBuffer = MPUTableDataRequest.PackData();
                            if (asCommunication.Send4257Func(this.SlaveID, localIOTableDataBuffer, out localIOTableDataResponse))
                            {
                                Boolean isMachineBitOrderLittleEndian = BitConverter.IsLittleEndian;
                                WriteLocalIOTableDataResponse writeLocalIOTableDataResponse = new WriteLocalIOTableDataResponse();
                                writeLocalIOTableDataResponse = CommProcessUtilies.ToStructure<WriteLocalIOTableDataResponse>(localIOTableDataResponse, isMachineBitOrderLittleEndian);
                            }
                            else
                            {
                                // A failed section stops the whole step at once. Sections already
                                // sent are not reversed here, and the RTU part and later steps are
                                // skipped.
                                this.CurrentSubAct = SubAction.Failure;
                                this.RunSubAction();
                                return;
                            }

                            // moduleNo and the list offset both advance by this section's size, so
                            // the next section continues the numbering where this one ended.
                            baseLayerModuleNo += layer;
                            sectionAmount += layer;
                        }

                        #endregion

                        //傳送進度信息
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);

                        #region RTU modules under each RTUGroup.

                        // RTU groups take CPU numbers from 2 upward in list order, with 1 being
                        // used by the MPU sections above. The first group is sent as cpuNo 2, the
                        // second as 3, and so on.
                        int cpuNo = 2;
                        foreach (RTUGroup rtuGroup in this.asIOModuleDataInfo.RTUGroupList ?? Enumerable.Empty<RTUGroup>())
                        {
                            WriteLocalIOTableDataRequest RTUGroupTableDataRequest = new WriteLocalIOTableDataRequest();
                            RTUGroupTableDataRequest.Header.cpuNo = Convert.ToByte(cpuNo);
                            // Each RTU group is sent as a single request starting at moduleNo 0
                            // and holding all of that group's modules.
                            RTUGroupTableDataRequest.Header.moduleNo = 0;
                            RTUGroupTableDataRequest.Header.powerModuleID = 0;
                            if (rtuGroup.RTUModuleList != null)
                            {
                                int moduleCount = rtuGroup.RTUModuleList.Count;
                                RTUGroupTableDataRequest.Header.moduleAmount = Convert.ToByte(moduleCount);
                            }
                            else
                            {
                                RTUGroupTableDataRequest.Header.moduleAmount = 0;
                            }
                            // With a null RTUModuleList the lifted comparison i < null is false,
                            // so no slots are added and an empty request with moduleAmount 0 is
                            // still sent for the group.
                            for (int i = 0; i < rtuGroup.RTUModuleList?.Count; i++)
                            {
                                object localIOTableConfigData = new WriteLocalIOTableDataRequest.SlotConfigData();
                                CommProcessUtilies.ShallowCopy(ref localIOTableConfigData, rtuGroup.RTUModuleList[i].ConfigData);
                                RTUGroupTableDataRequest.SlotConfigDataList.Add(localIOTableConfigData as WriteLocalIOTableDataRequest.SlotConfigData);
                            }

                            Byte[] localIOTableDataBuffer = RTUGroupTableDataRequest.PackData();
                            if (asCommunication.Send4257Func(this.SlaveID, localIOTableDataBuffer, out localIOTableDataResponse))
                            {
                                Boolean isMachineBitOrderLittleEndian = BitConverter.IsLittleEndian;
                                WriteLocalIOTableDataResponse writeLocalIOTableDataResponse = new WriteLocalIOTableDataResponse();
                                writeLocalIOTableDataResponse = CommProcessUtilies.ToStructure<WriteLocalIOTableDataResponse>(localIOTableDataResponse, isMachineBitOrderLittleEndian);
                            }
                            else
                            {
                                // A failed RTU group send ends the step in Failure, and any
                                // remaining groups are not sent.
                                this.CurrentSubAct = SubAction.Failure;
                                this.RunSubAction();
                                return;
                            }

                            // The CPU number advances once per group, including for groups that
                            // have no modules.
                            cpuNo++;
                        }

                        #endregion

                        this.CurrentSubAct = SubAction.WriteLocalIOConfiguration;
                        this.RunSubAction();
                        break;
                    }

                case SubAction.WriteLocalIOConfiguration:
                    {
                        Byte[] localIOConfigurationResponse = null;

                        //傳送進度信息
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);

                        #region CPU modules under the main CPU head. Module no starts from 1

                        // Every CPU module gets its own configuration request under cpuNo 1,
                        // numbered from 1. Example: three modules are sent as moduleNo 1, 2 and 3.
                        // A null CPUModuleList makes the condition false and sends nothing.
                        for (int layerIndex = 0; layerIndex < this.asIOModuleDataInfo.CPUModuleList?.Count; layerIndex++)
                        {
                            WriteLocalIOConfigurationRequest localIOConfigurationRequest = new WriteLocalIOConfigurationRequest()
                            {
                                Header =
                                {
                                    cpuNo = 1,
                                    moduleNo = Convert.ToByte(layerIndex + 1),
                                }
                            };

                            PhysicalModule cpuModule = this.asIOModuleDataInfo.CPUModuleList[layerIndex];
                            // A module without ParameterData is sent with null ConfigData rather
                            // than being skipped.
                            localIOConfigurationRequest.ConfigData = cpuModule.ParameterData?.PackUserData();
                            Byte[] localIOConfigurationRequestBuffer = localIOConfigurationRequest.PackData();
                            if (asCommunication.Send4257Func(this.SlaveID, localIOConfigurationRequestBuffer, out localIOConfigurationResponse))
                            {
                                Boolean isMachineBitOrderLittleEndian = BitConverter.IsLittleEndian;
                                WriteLocalIOConfigurationResponse writeLocalIOConfigurationResponse = new WriteLocalIOConfigurationResponse();
                                writeLocalIOConfigurationResponse = CommProcessUtilies.ToStructure<WriteLocalIOConfigurationResponse>(localIOConfigurationResponse, isMachineBitOrderLittleEndian);
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Failure;
                                this.RunSubAction();
                                return;
                            }
                        }

                        #endregion

                        //傳送進度信息
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);

                        #region RTU modules under each RTUGroup. Hence, module no is based on each RTU Group RTU modules module no.

                        // CPU numbers are assigned exactly as in the table data step, so group k
                        // in list order (counting from 0) is addressed as cpuNo 2 + k in both
                        // steps.
                        int cpuNo = 2;
                        foreach (RTUGroup rtuGroup in this.asIOModuleDataInfo.RTUGroupList ?? Enumerable.Empty<RTUGroup>())
                        {
                            // RTU modules are numbered from 0 within their group, unlike the CPU
                            // modules above, which are numbered from 1. For a group of two modules
                            // the requests carry moduleNo 0 and 1.
                            for (int layerIndex = 0; layerIndex < rtuGroup.RTUModuleList?.Count; layerIndex++)
                            {
                                WriteLocalIOConfigurationRequest localIOConfigurationRequest = new WriteLocalIOConfigurationRequest()
                                {
                                    Header =
                                    {
                                        cpuNo = Convert.ToByte(cpuNo),
                                        moduleNo = Convert.ToByte(layerIndex)
                                    },
                                    ConfigData = rtuGroup.RTUModuleList[layerIndex].ParameterData?.PackUserData()
                                };

                                Byte[] localIOConfigurationRequestBuffer = localIOConfigurationRequest.PackData();
                                if (asCommunication.Send4257Func(this.SlaveID, localIOConfigurationRequestBuffer, out localIOConfigurationResponse))
                                {
                                    Boolean isMachineBitOrderLittleEndian = BitConverter.IsLittleEndian;
                                    WriteLocalIOTableDataResponse writeLocalIOConfigurationResponse = new WriteLocalIOTableDataResponse();
                                    writeLocalIOConfigurationResponse = CommProcessUtilies.ToStructure<WriteLocalIOTableDataResponse>(localIOConfigurationResponse, isMachineBitOrderLittleEndian);
                                }
                                else
                                {
                                    // One failed module send ends the whole step in Failure, and
                                    // the remaining modules and groups are not sent.
                                    this.CurrentSubAct = SubAction.Failure;
                                    this.RunSubAction();
                                    return;
                                }
                            }

                            cpuNo++;
                        }

                        #endregion

                        this.CurrentSubAct = SubAction.WriteLocalIOConfigurationHeader;
                        this.RunSubAction();
                        break;
                    }

                case SubAction.WriteLocalIOConfigurationHeader:
                    {
                        Byte[] localIOConfigurationHeaderResponse = null;
                        // The quantity sums CPU modules and all RTU modules. Example: 4 CPU
                        // modules plus groups holding 3 and 2 modules give 9. Null or empty lists
                        // add nothing.
                        UInt16 ioModuleQuantity = 0;

                        //傳送進度信息
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);

                        #region IO module quantity

                        if (this.asIOModuleDataInfo.CPUModuleList?.Count > 0)
                        {
                            int cpuModuleCount = this.asIOModuleDataInfo.CPUModuleList.Count;
                            ioModuleQuantity += Convert.ToUInt16(cpuModuleCount);
                        }


                        if (this.asIOModuleDataInfo.RTUGroupList?.Count > 0)
                        {
                            foreach (RTUGroup rtuGroup in this.asIOModuleDataInfo.RTUGroupList)
                            {
                                if (rtuGroup.RTUModuleList?.Count > 0)
                                {
                                    int rtuModuleCount = rtuGroup.RTUModuleList.Count;
                                    ioModuleQuantity += Convert.ToUInt16(rtuModuleCount);
                                }
                            }
                        }

                        #endregion

                        #region Local IOConfiguration Header...

                        // The set checksum buffer grows by two bytes per module: CPU modules first
                        // in list order, then RTU modules group by group. This matches the order
                        // in which the configuration step sent them.
                        IEnumerable<byte> lsBtIoModuleConfigDataSetChecksum;
                        lsBtIoModuleConfigDataSetChecksum = Enumerable.Empty<byte>();

                        #region MPU

                        IEnumerable<PhysicalModule> mpuModules = this.asIOModuleDataInfo.CPUModuleList;
                        foreach (PhysicalModule module in mpuModules ?? Enumerable.Empty<PhysicalModule>())
                        {
                            // A module with no ParameterData is hashed as an empty array, so it
                            // still adds its two bytes and stays counted in the quantity above.
                            Byte[] moduleConfigData = module.ParameterData?.PackUserData();
                            var moduleBinary = moduleConfigData ?? Enumerable.ToArray(Enumerable.Empty<Byte>());
                            // Each CRC is narrowed with Convert.ToUInt16, so its value must fit in
                            // 16 bits. BitConverter.GetBytes then writes it in the machine's byte
                            // order, low byte first on a little-endian host.
                            Byte[] singleIOModuleChecksum = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(moduleBinary, moduleBinary.Length, 0)));
                            lsBtIoModuleConfigDataSetChecksum = Enumerable.Concat(lsBtIoModuleConfigDataSetChecksum, singleIOModuleChecksum);
                        }

                        #endregion

                        #region RTU Group

                        IEnumerable<RTUGroup> rtuGroupList = this.asIOModuleDataInfo.RTUGroupList;
                        foreach (RTUGroup rtuGroup in rtuGroupList ?? Enumerable.Empty<RTUGroup>())
                        {
                            foreach (PhysicalModule module in rtuGroup.RTUModuleList ?? Enumerable.Empty<PhysicalModule>())
                            {
                                Byte[] moduleConfigData = module.ParameterData?.PackUserData();
                                var moduleBinary = moduleConfigData ?? Enumerable.ToArray(Enumerable.Empty<Byte>());
                                // RTU modules are hashed the same way as the CPU modules above, so
                                // the checksum list stays aligned one to one with
                                // ioModuleQuantity.
                                Byte[] singleIOModuleChecksum = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(moduleBinary, moduleBinary.Length, 0)));
                                lsBtIoModuleConfigDataSetChecksum = Enumerable.Concat(lsBtIoModuleConfigDataSetChecksum, singleIOModuleChecksum);
                            }
                        }

                        #endregion

                        Byte[] ioModuleConfigDataSetBinary = Enumerable.ToArray(lsBtIoModuleConfigDataSetChecksum);
                        // The overall checksum is a CRC over the concatenated per-module
                        // checksums, not over the raw configuration data. Example: three modules
                        // give a six-byte buffer, and its CRC becomes the two-byte
                        // ioConfigChecksum.
                        Byte[] overallChecksumCalculated = BitConverter.GetBytes(Convert.ToUInt16(CommProcessUtilies.CalculateCRC(ioModuleConfigDataSetBinary, ioModuleConfigDataSetBinary.Length, 0)));
                        WriteLocalIOConfigurationHeaderRequest localIOConfigurationHeaderRequest = new WriteLocalIOConfigurationHeaderRequest();
                        localIOConfigurationHeaderRequest.ioConfigChecksum = overallChecksumCalculated;
                        localIOConfigurationHeaderRequest.ioConfigQuantity = ioModuleQuantity;
                        Boolean isMachineBitOrderLittleEndian = BitConverter.IsLittleEndian;
                        Byte[] localIOConfigurationHeaderRequestBuffer = CommProcessUtilies.ToByteArray(localIOConfigurationHeaderRequest, isMachineBitOrderLittleEndian);

                        #endregion

                        // The header is sent only when at least one list has entries. When both
                        // are null or empty, the step moves straight to the status query. An
                        // RTUGroupList whose groups hold no modules still counts as non-empty
                        // here.
                        if (this.asIOModuleDataInfo.CPUModuleList?.Count > 0 ||
                            this.asIOModuleDataInfo.RTUGroupList?.Count > 0)
                        {
                            if (asCommunication.Send4257Func(this.SlaveID, localIOConfigurationHeaderRequestBuffer, out localIOConfigurationHeaderResponse))
                            {
                                WriteLocalIOConfigurationHeaderResponse localIOConfigurationHeaderResponseData = new WriteLocalIOConfigurationHeaderResponse();
                                localIOConfigurationHeaderResponseData = CommProcessUtilies.ToStructure<WriteLocalIOConfigurationHeaderResponse>(localIOConfigurationHeaderResponse, isMachineBitOrderLittleEndian);

                                this.CurrentSubAct = SubAction.QueryDownloadingStatus;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.QueryDownloadingStatus;
                        }

                        this.RunSubAction();
                        break;
                    }

                // This step does not report progress until the controller answers with
                // checkingStatus 1.
                case SubAction.QueryDownloadingStatus:
                    {
                        Byte[] queryDownloadingStatusResponse = null;

                        Boolean isMachineBitOrderLittleEndian = BitConverter.IsLittleEndian;
                        QueryDownloadingStatusRequest queryDownloadingStatusRequest = new QueryDownloadingStatusRequest();
                        Byte[] queryDownloadingStatusRequestBuffer = CommProcessUtilies.ToByteArray(queryDownloadingStatusRequest, isMachineBitOrderLittleEndian);
                        if (asCommunication.Send4257Func(this.SlaveID, queryDownloadingStatusRequestBuffer, out queryDownloadingStatusResponse))
                        {
                            QueryDownloadingStatusResponse queryDownloadingStatusReceive = new QueryDownloadingStatusResponse();
                            queryDownloadingStatusReceive = CommProcessUtilies.ToStructure<QueryDownloadingStatusResponse>(queryDownloadingStatusResponse, isMachineBitOrderLittleEndian);
                            // Only a status of 1 finishes the download. Any other value sets this
                            // same step again and polls once more with no delay and no limit in
                            // this code, so only a failed send leaves the loop early.
                            if (queryDownloadingStatusReceive.checkingStatus == 1)
                            {
                                InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Running, this.progress.Increment(), this.progress.MaxValue);
                                // The thread pauses 50 ms after the final running progress report
                                // before moving to Success.
                                Thread.Sleep(50);

                                this.CurrentSubAct = SubAction.Success;
                            }
                            else
                            {
                                this.CurrentSubAct = SubAction.QueryDownloadingStatus;
                            }
                        }
                        else
                        {
                            this.CurrentSubAct = SubAction.Failure;
                        }
                        this.RunSubAction();
                        break;
                    }

                case SubAction.Success:
                    {
                        // The Completed report always sends MaxValue as the current value,
                        // whatever the number of increments made along the way.
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Completed, this.progress.MaxValue, this.progress.MaxValue);
                        InvokeAsyncOnFinishEvent(this.OnFinishModuleSettingDownloadEvent, ResultStatus.Success);
                        this.CheckMainAction();
                        break;
                    }

                case SubAction.Failure:
                    {
                        // The Aborted report carries the progress value reached when the failure
                        // happened, so the bar shows how far the download got.
                        InvokeSyncOnProgressEvent(this.OnProgressModuleSettingDownloadEvent, ProgressStatus.Aborted, this.progress.Value, this.progress.MaxValue);
                        InvokeAsyncOnFinishEvent(this.OnFinishModuleSettingDownloadEvent, ResultStatus.Failure);

                        this.CheckMainAction();
                        break;
                    }

                // Sub_NoAction and any step this switch does not handle do no work of their own
                // and only call CheckMainAction.
                case SubAction.Sub_NoAction:
                    {
                        this.CheckMainAction();
                        break;
                    }

                default:
                    this.CheckMainAction();
                    break;
            }
        }

        #endregion

    }
}
