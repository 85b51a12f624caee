/*
 * Runs three controller jobs as switch-based state machines over the shared CurrentSubAct field: a
 * scan of the local I/O modules, a download of CPU parameters, and an upload of those parameters.
 * Each working case picks the next sub-action and then calls RunSubAction to go on. The Success,
 * Failure and Sub_NoAction cases raise the job's finish event and pass control back through
 * CheckMainAction. Each request struct is turned into bytes with the host's byte-order flag and
 * sent to SlaveID through asCommunication. Replies land in state shared across steps:
 * asSystemInformation, asIOModuleDataInfo, getPLCAccessCodeResponse and parameterDataInfo.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.AS;

#endregion Using Directives

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
  public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
  {
    #region EIP, RTU-IO Module Scan Process
    /// <summary>
    /// EIP, RTU-IO Module Scan Process Dispatcher.
    /// </summary>
    private void dispatch_EIP_RTU_IOModuleScanProcess()
    {
      // Passes the name of the current sub-action to ErrorProcessor.Record on every pass, so each
      // step taken is recorded in order.
      ErrorProcessor.Record(CurrentSubAct.ToString());

      // Steps run in this order: Sub_Initial, SysDataRead, ReadLocalIOTableHeaderV2, then
      // ReadLocalIOTableData when there are MPU modules. ReadLocalIOConfiguration and
      // ReadLocalIOConfigurationHeaderV2 follow only when ScanParameter is set. Any failed read
      // jumps to Failure.
      switch (CurrentSubAct)
      {
        #region Sub_Initial
        case SubAction.Sub_Initial:
          {
            CurrentSubAct = SubAction.SysDataRead;
            RunSubAction();
          }
          break;
        #endregion

        #region SysDataRead
        case SubAction.SysDataRead:
          {
            // The parsed system information is kept in asSystemInformation and copied into
            // asIOModuleDataInfo before any table is read. If it cannot be parsed, the scan ends
            // as Failure.
            if (TryParseSystemInformation(out asSystemInformation))
            {
              asIOModuleDataInfo.SetSystemInformation(asSystemInformation);
              CurrentSubAct = SubAction.ReadLocalIOTableHeaderV2;
            }
            else
            {
              CurrentSubAct = SubAction.Failure;
            }
            RunSubAction();
          }
          break;
        #endregion

        #region ReadLocalIOTableHeaderV2
        case SubAction.ReadLocalIOTableHeaderV2:
          {
            // Reports Begin with the current progress value. Each later working step reports
            // Running with progress.Increment(), and Success reports MaxValue of MaxValue.
            InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, eipRtuScanGuid, ProgressStatus.Begin, progress.Value, progress.MaxValue);
            byte[] douta = null;
            ReadLocalIOTableHeaderV2Request0x4252 request = new ReadLocalIOTableHeaderV2Request0x4252();
            request.BID = 0x0001;
            bool device_endian = BitConverter.IsLittleEndian;
            byte[] sendbuf = CommProcessUtilies.ToByteArray(request, device_endian);
            if (asCommunication.Send4252Func(SlaveID, sendbuf, out douta))
            {
              ReadLocalIOTableHeaderV2Response0x4252 rucv = new ReadLocalIOTableHeaderV2Response0x4252();
              rucv = CommProcessUtilies.ToStructure<ReadLocalIOTableHeaderV2Response0x4252>(douta, device_endian);
              // Stores one less than the module count in the reply, so a reply of 4 gives
              // MPUModuleAmount 3. This number is the upper bound of the module loop in
              // ReadLocalIOConfiguration.
              asIOModuleDataInfo.MPUModuleAmount = rucv.mpuModuleAmount - 1;
              // When HasMPUModule is false, the scan ends at Success right after the header, and
              // no table data or configuration is read.
              if (!asIOModuleDataInfo.HasMPUModule)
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
          }
          break;
        #endregion

        #region ReadLocalIOTableData
        case SubAction.ReadLocalIOTableData:
          {
            byte[] douta = null;
            InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, eipRtuScanGuid, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
            // Module numbers start at 1. Each MPUSectionAmount entry is the number of modules
            // asked for in one request, and module_index then moves past them. For example,
            // sections {3, 2} send moduleNo 1 with moduleAmount 3, then moduleNo 4 with
            // moduleAmount 2. Convert.ToByte throws OverflowException for any value above 255.
            int module_index = 0x01;
            foreach (var value in asIOModuleDataInfo.MPUSectionAmount)
            {
              ReadLocalIOTableDataRequest0x4252 request = new ReadLocalIOTableDataRequest0x4252();
              request.cpuNo = 0x01;
              request.moduleNo = Convert.ToByte(module_index);
              request.moduleAmount = Convert.ToByte(value);

              bool device_endian = BitConverter.IsLittleEndian;
              byte[] sendbuf = CommProcessUtilies.ToByteArray(request, device_endian);
              if (asCommunication.Send4252Func(SlaveID, sendbuf, out douta))
              {
                ReadLocalIOTableDataResponse0x4252 rucv = new ReadLocalIOTableDataResponse0x4252();
                // UnpackData gets the section's module count along with the reply bytes, and both
                // parts of its result go to SetCPUConfigData.
                var t = rucv.UnpackData(douta, value);

                asIOModuleDataInfo.SetCPUConfigData(t.Item1, t.Item2);
              }
              else
              {
                // The first failed section stops the loop. Config data already stored for earlier
                // sections stays in asIOModuleDataInfo, and the return keeps the loop from going
                // on after Failure has run.
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                return;
              }
              module_index += value;
            }

            //Set CPU Adress mapping
            asIOModuleDataInfo.SetCPUAddressMapping(new ushort?(0x0001), new ushort?(0x0001));

            // ScanParameter decides whether the per-module parameters are read. Without it the
            // scan ends at Success with the table data only.
            if (asIOModuleDataInfo.ScanParameter)
            {
              CurrentSubAct = SubAction.ReadLocalIOConfiguration;
            }
            else
            {
              CurrentSubAct = SubAction.Success;
            }
            RunSubAction();
          }
          break;
        #endregion

        #region ReadLocalIOConfigurationHeaderV2
        case SubAction.ReadLocalIOConfigurationHeaderV2:
          {
            byte[] douta = null;
            InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, eipRtuScanGuid, ProgressStatus.Running, progress.Increment(), progress.MaxValue);

            // This header read runs last, after the per-module configuration reads, and its send
            // result alone decides between Success and Failure.
            ReadLocalIOConfigurationHeaderV2Request0x4252 request = new ReadLocalIOConfigurationHeaderV2Request0x4252();
            request.BID = 0x0001;
            
            bool device_endian = BitConverter.IsLittleEndian;
            byte[] sendbuf = CommProcessUtilies.ToByteArray(request, device_endian);

            if (asCommunication.Send4252Func(SlaveID, sendbuf, out douta))
            {
              ReadLocalIOConfigurationHeaderV2Response0x4252 rucv = new ReadLocalIOConfigurationHeaderV2Response0x4252();
              rucv = CommProcessUtilies.ToStructure<ReadLocalIOConfigurationHeaderV2Response0x4252>(douta, device_endian);
              CurrentSubAct = SubAction.Success;
            }
            else
            {
              CurrentSubAct = SubAction.Failure;
            }
            RunSubAction();
          }
          break;
        #endregion

        #region ReadLocalIOConfiguration
        case SubAction.ReadLocalIOConfiguration:
          {
            byte[] douta = null;
            InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, eipRtuScanGuid, ProgressStatus.Running, progress.Increment(), progress.MaxValue);
            // Sends one request per module, numbered 1 through MPUModuleAmount inclusive. When
            // MPUModuleAmount is 0 nothing is sent, and the scan goes straight on to the header
            // step.
            for (int module_index = 0x01; module_index <= asIOModuleDataInfo.MPUModuleAmount; module_index++)
            {
              ReadLocalIOConfigurationRequest0x4252 request = new ReadLocalIOConfigurationRequest0x4252();
              request.cpuNo = 0x01;
              request.moduleNo = Convert.ToByte(module_index);

              bool device_endian = BitConverter.IsLittleEndian;
              byte[] sendbuf = CommProcessUtilies.ToByteArray(request, device_endian);

              if (asCommunication.Send4252Func(SlaveID, sendbuf, out douta))
              {
                ReadLocalIOConfigurationResponse0x4252 rucv = new ReadLocalIOConfigurationResponse0x4252();
                byte[] paraData  = rucv.UnpackData(douta);
                
                // Each module's parameter bytes are stored under its own module number, starting
                // at 1.
                asIOModuleDataInfo.SetCPUParaData(module_index, paraData);
              }
              else
              {
                // As in the table loop, the first failed module ends the scan, and modules already
                // stored are kept.
                CurrentSubAct = SubAction.Failure;
                RunSubAction();
                return;
              }
            }
            CurrentSubAct = SubAction.ReadLocalIOConfigurationHeaderV2;
            RunSubAction();
          }
          break;
        #endregion

        #region Success
        case SubAction.Success:
          // Success reports the progress as full and hands asIOModuleDataInfo to the finish event.
          // Failure and Sub_NoAction pass null instead and report Aborted or None at the current
          // value.
          InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, eipRtuScanGuid, ProgressStatus.Completed, progress.MaxValue, progress.MaxValue);
          InvokeAsyncOnFinishEvent<IOModuleDataInfo, object>(OnFinishEIP_RTU_IOModuleScanEvent, asIOModuleDataInfo, eipRtuScanGuid, ResultStatus.Success);
          CheckMainAction();
          break;
        #endregion

        #region Failure
        case SubAction.Failure:
          InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, eipRtuScanGuid, ProgressStatus.Aborted, progress.Value, progress.MaxValue);
          InvokeAsyncOnFinishEvent<IOModuleDataInfo, object>(OnFinishEIP_RTU_IOModuleScanEvent, null, eipRtuScanGuid, ResultStatus.Failure);
          CheckMainAction();
          break;
        #endregion

        #region Sub_NoAction
        case SubAction.Sub_NoAction:
          InvokeSyncOnProgressEvent(OnProgressEIP_RTU_IOModuleScanEvent, eipRtuScanGuid, ProgressStatus.None, progress.Value, progress.MaxValue);
          InvokeAsyncOnFinishEvent<IOModuleDataInfo, object>(OnFinishEIP_RTU_IOModuleScanEvent, null, eipRtuScanGuid, ResultStatus.Unknown);
          CheckMainAction();
          break;
        #endregion

        #region Default
        default:
          {
            // A sub-action with no case here raises no finish event and goes straight to
            // CheckMainAction.
            CheckMainAction();
          }
          break;
          #endregion
      }
    }
    #endregion EIP, RTU-IO Module Scan Process

    #region Controller Download CPU Parameter Process
    /// <summary>
    /// Controller Download CPU Parameter Process Dispatcher.
    /// </summary>
    private void dispatch_ControllerDownloadCPUParameterProcess()
    {
      ErrorProcessor.Record(CurrentSubAct.ToString());

      // Steps run in this order: SysDataRead, ASK_PLC_LABEL, DiffLabelNameAction only on a label
      // mismatch, GetPLCAccessCode, WriteParameter, then WriteParameterFinish. A failed read, a
      // serial mismatch or a failed write ends at Failure.
      switch (CurrentSubAct)
      {
        #region Sub_Initial
        case SubAction.Sub_Initial:
          {
            CurrentSubAct = SubAction.SysDataRead;
            RunSubAction();
          }
          break;
        #endregion

        #region SysDataRead
        case SubAction.SysDataRead:
          {
            if (TryParseSystemInformation(out asSystemInformation))
            {
              ushort SerialNumber = processManagerConfiguration.SerialNumber;
              // The download goes on only when the controller's CPU module serial number equals
              // the configured SerialNumber. Any other value, or system information that cannot be
              // parsed, is Failure.
              if (asSystemInformation.CPUModuleSerialNo == SerialNumber)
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
          }
          break;
        #endregion

        #region ASK_PLC_LABEL
        case SubAction.ASK_PLC_LABEL:
          {
            string plc_label = null;
            if (TryParsePlcLabelName(out plc_label))
            {
              // When GetCurrentDeviceLabelNameEvent has no subscriber, label is null.
              // plc_label.Equals(null) is then false, so the label question is still asked.
              var label = GetCurrentDeviceLabelNameEvent?.Invoke();
              if (plc_label.Equals(label))
              {
                CurrentSubAct = SubAction.GetPLCAccessCode;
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
          }
          break;
        #endregion

        #region DiffLabelNameAction
        case SubAction.DiffLabelNameAction:
          {
            // A null result, meaning no subscriber, or any answer but Cancel (the setting page
            // answers Execute) continues the download. Cancel ends the process as Failure.
            var userAction = OnDiffLabelNameEvent?.Invoke(UserAction.Overwrite);
            if (userAction != UserAction.Cancel)
            {
              CurrentSubAct = SubAction.GetPLCAccessCode;
            }
            else
            {
              CurrentSubAct = SubAction.Failure;
            }
            RunSubAction();
          }
          break;
        #endregion

        #region GetPLCAccessCode
        case SubAction.GetPLCAccessCode:
          {
            byte[] douta = null;
            GetPLCAccessCodeRequest request = new GetPLCAccessCodeRequest();
            request.actType = 0;

            bool device_endian = BitConverter.IsLittleEndian;
            byte[] sendbuf = CommProcessUtilies.ToByteArray(request, device_endian);
            if (asCommunication.Send4228Func(SlaveID, sendbuf, out douta))
            {
              // The reply is kept in the getPLCAccessCodeResponse field because WriteParameter and
              // WriteParameterFinish both copy its accessCode into their requests. This step must
              // therefore run before them.
              getPLCAccessCodeResponse = new GetPLCAccessCodeResponse();
              getPLCAccessCodeResponse = CommProcessUtilies.ToStructure<GetPLCAccessCodeResponse>(douta, device_endian);
              CurrentSubAct = SubAction.WriteParameter;
            }
            else
            {
              CurrentSubAct = SubAction.Failure;
            }
            RunSubAction();
          }
          break;
        #endregion

        #region WriteParameter
        case SubAction.WriteParameter:
          {
            byte[] douta = null;
            int error_num = 0;
            // Writes the parameter list in groups. Neighbouring entries whose word ranges touch
            // are packed into one request, as long as the packed bytes stay within
            // FRAGMENT_DATA_LENGTH.
            int count = parameterDataInfo.CPUParameterList.Count;
            for (int index = 0; index < count; index++)
            {
              int paraNums = 1;
              IEnumerable<byte> concat = Enumerable.Empty<byte>();
              int address = parameterDataInfo.CPUParameterList[index].ModbusAddress;
              ParameterWriteRequest request = new ParameterWriteRequest();
              request.accessCode = getPLCAccessCodeResponse.accessCode;
              request.parameterAreaCode = 0xFFFF;
              request.beginningWord = (uint)address;

              byte[] paraData = parameterDataInfo.CPUParameterList[index].RawData.ToArray();
              concat = concat.Concat(paraData);
              // Tests the entry at nextIndex against the one after it. The address test uses the
              // size in words (RawData.Length / 2), while the fragment limit uses bytes. For
              // example, take entries at word 100 with 4 bytes, at 102 with 2 bytes and at 105
              // with 2 bytes. Since 100 + 2 = 102, the first two join into 6 bytes. Since 102 + 1
              // = 103 is not 105, that request covers 3 words from word 100, and the entry at 105
              // is sent next on its own.
              for (int nextIndex = index; nextIndex < count; nextIndex++)
              {
                int next = nextIndex + 1;
                if (next < count)
                {
                  int nowAddr = parameterDataInfo.CPUParameterList[nextIndex].ModbusAddress;
                  int nowSize = parameterDataInfo.CPUParameterList[nextIndex].RawData.Length / 2;
                  int nextAddr = parameterDataInfo.CPUParameterList[next].ModbusAddress;
                  int nextSize = parameterDataInfo.CPUParameterList[next].RawData.Length;
                  int mergeSiz = concat.ToArray().Length;

                  if ((nowAddr + nowSize != nextAddr) || (mergeSiz + nextSize > ASDataExTableInfo.FRAGMENT_DATA_LENGTH))
                  {
                    break;
                  }
                  else
                  {
                    paraData = parameterDataInfo.CPUParameterList[next].RawData.ToArray();
                    concat = concat.Concat(paraData);
                    paraNums++;
                    // Raising index here makes the outer loop skip the entries already merged.
                    // Because nextIndex rises along with it, nextIndex keeps pointing at the last
                    // entry in the group.
                    index++;
                  }
                }
              }

              byte[] data = concat.ToArray();
              // noOfWords is the packed byte count halved, so 6 bytes give 3 words.
              request.noOfWords = Convert.ToUInt16(data.Length / 2);

              bool device_endian = BitConverter.IsLittleEndian;
              // The serialized request header is followed directly by the packed parameter bytes,
              // all in one send buffer.
              byte[] sendbuf = CommProcessUtilies.ToByteArray(request, device_endian).Concat(data).ToArray();
              if (asCommunication.Send4222Func(SlaveID, sendbuf, out douta))
              {
                // The per-group event runs on a pool task, so handlers cannot rely on the calling
                // thread or on group order. Because address and paraNums are declared inside the
                // loop, each task sees its own group's values.
                Task.Factory.StartNew(() =>
                {
                  OnParameterDownloadEvent?.Invoke(true, address, paraNums);
                });
              }
              else
              {
                // A failed group does not stop the loop. Later groups are still written, and
                // error_num counts the failures.
                ++error_num;
                Task.Factory.StartNew(() =>
                {
                  OnParameterDownloadEvent?.Invoke(false, address, paraNums);
                });
              }
            }

            // Any failed group makes the whole step Failure and dumps the data through
            // DumpDataInfo. Only with zero failures is the write closed by WriteParameterFinish.
            CurrentSubAct = (error_num == 0) ? SubAction.WriteParameterFinish : CurrentSubAct = SubAction.Failure;
            if (CurrentSubAct == SubAction.Failure)
            {
              parameterDataInfo.DumpDataInfo();
            }
            RunSubAction();
          }
          break;
        #endregion

        #region WriteParameterFinish
        case SubAction.WriteParameterFinish:
          {
            byte[] douta = null;
            // The finish request carries the same access code with area code 0x03, not the 0xFFFF
            // used on each write group. Its send result alone decides between Success and Failure.
            ushort paraAreaCode = 0x03;
            ParameterWriteFinishRequest request = new ParameterWriteFinishRequest();
            request.accessCode = getPLCAccessCodeResponse.accessCode;
            request.parameterAreaCode = paraAreaCode;

            bool device_endian = BitConverter.IsLittleEndian;
            byte[] sendbuf = CommProcessUtilies.ToByteArray(request, device_endian);
            if (asCommunication.Send4222Func(SlaveID, sendbuf, out douta))
            {
              CurrentSubAct = SubAction.Success;
            }
            else
            {
              CurrentSubAct = SubAction.Failure;
            }
            RunSubAction();
          }
          break;
        #endregion

        #region Success
        case SubAction.Success:
          // The download's finish event carries only the result status and no data.
          InvokeAsyncOnFinishEvent(OnFinishParameterDownloadEvent, ResultStatus.Success);
          CheckMainAction();
          break;
        #endregion

        #region Failure
        case SubAction.Failure:
          InvokeAsyncOnFinishEvent(OnFinishParameterDownloadEvent, ResultStatus.Failure);
          CheckMainAction();
          break;
        #endregion

        #region Sub_NoAction
        case SubAction.Sub_NoAction:
          InvokeAsyncOnFinishEvent(OnFinishParameterDownloadEvent, ResultStatus.Unknown);
          CheckMainAction();
          break;
        #endregion

        #region Default
        default:
          {
            CheckMainAction();
          }
          break;
          #endregion
      }
    }
    #endregion Controller Download CPU Parameter Process

    #region Controller Upload PLC Parameter Process
    /// <summary>
    /// Controller Upload PLC Parameter Process Dispatcher.
    /// </summary>
    private void dispatch_ControllerUploadPLCParameterProcess()
    {
      ErrorProcessor.Record(CurrentSubAct.ToString());

      // Runs the same serial-number and label checks as the download, then reads every parameter
      // in ReadParameter. A serial mismatch or system information that cannot be parsed ends at
      // Failure.
      switch (CurrentSubAct)
      {
        #region Sub_Initial
        case SubAction.Sub_Initial:
          {
            CurrentSubAct = SubAction.SysDataRead;
            RunSubAction();
          }
          break;
        #endregion

        #region SysDataRead
        case SubAction.SysDataRead:
        {
          if (TryParseSystemInformation(out asSystemInformation))
          {
            ushort SerialNumber = processManagerConfiguration.SerialNumber;
            if (asSystemInformation.CPUModuleSerialNo == SerialNumber)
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
        }
        break;
        #endregion

        #region ASK_PLC_LABEL
        case SubAction.ASK_PLC_LABEL:
        {
          string plc_label = null;
          if (TryParsePlcLabelName(out plc_label))
          {
            var label = GetCurrentDeviceLabelNameEvent?.Invoke();
            if (plc_label.Equals(label))
            {
              CurrentSubAct = SubAction.ReadParameter;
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
        }
        break;
        #endregion

        #region DiffLabelNameAction
        case SubAction.DiffLabelNameAction:
          {
            // Here too a null result or any answer but Cancel continues the upload. Cancel ends
            // quietly with Sub_NoAction, not Failure.
            var userAction = OnDiffLabelNameEvent?.Invoke(UserAction.Overwrite);
            if (userAction != UserAction.Cancel)
            {
              CurrentSubAct = SubAction.ReadParameter;
            }
            else
            {
              CurrentSubAct = SubAction.Sub_NoAction;
            }
            RunSubAction();
          }
          break;
        #endregion

        #region ReadParameter
        case SubAction.ReadParameter:
          {
            byte[] douta = null;
            // The step starts as Success. A failed group sets Failure, and the check below keeps
            // later good groups from clearing it, so one failure fails the whole upload even
            // though every group is still read.
            CurrentSubAct = SubAction.Success;
            int count = parameterDataInfo.CPUParameterList.Count;
            for (int index = 0; index < count; index++)
            {
              int paraNums = 1;
              int address = parameterDataInfo.CPUParameterList[index].ModbusAddress;
              ParameterReadRequest request = new ParameterReadRequest();
              request.parameterAreaCode = 0xFFFF;
              request.beginningWord = (uint)address;

              // Grouping works as in the download but on ValueTypeSize bytes, because RawData is
              // only filled in by this step. size sums the bytes of the merged entries; it is
              // checked against FRAGMENT_DATA_LENGTH and halved for noOfWords. For example, 4-byte
              // entries at words 10 and 12 give size 8 and noOfWords 4.
              int size = parameterDataInfo.CPUParameterList[index].ValueTypeSize;
              for (int nextIndex = index; nextIndex < count; nextIndex++)
              {
                int next = nextIndex + 1;
                if (next < count)
                {
                  int nowAddr = parameterDataInfo.CPUParameterList[nextIndex].ModbusAddress;
                  int nowSize = parameterDataInfo.CPUParameterList[nextIndex].ValueTypeSize / 2;
                  int nextAddr = parameterDataInfo.CPUParameterList[next].ModbusAddress;
                  int nextSize = parameterDataInfo.CPUParameterList[next].ValueTypeSize;
                  int mergeSiz = size;

                  if ((nowAddr + nowSize != nextAddr) || (mergeSiz + nextSize > ASDataExTableInfo.FRAGMENT_DATA_LENGTH))
                  {
                    break;
                  }
                  else
                  {
                    size += parameterDataInfo.CPUParameterList[next].ValueTypeSize;
                    paraNums++;
                    index++;
                  }
                }
              }
              request.noOfWords = Convert.ToUInt16(size / 2);

              bool device_endian = BitConverter.IsLittleEndian;
              byte[] sendbuf = CommProcessUtilies.ToByteArray(request, device_endian).ToArray();
              if (asCommunication.Send4221Func(SlaveID, sendbuf, out douta))
              {
                Task.Factory.StartNew(() =>
                {
                  OnParameterUploadEvent?.Invoke(true, address, paraNums);
                });

                ParameterReadResponse rucv = new ParameterReadResponse();
                // Item2 of the unpacked reply holds the data bytes for the whole group, in the
                // order of its merged entries.
                byte[] GroupData = rucv.UnpackData(douta).Item2;
                int listIndex = paraNums;
                int offset = 0;
                // Splits the group's bytes back over its entries. After merging, index points at
                // the last entry of the group, so counting listIndex down visits the entries from
                // first to last. For example, paraNums 3 with index 7 fills entries 5, 6 and 7 in
                // turn, each starting at the running offset.
                while (listIndex-- > 0)
                {
                  int position = index - listIndex;
                  int dataLength = parameterDataInfo.CPUParameterList[position].ValueTypeSize;
                  // 數據超過資料長度，取剩餘資料作為最終結果
                  if (dataLength > (GroupData.Length - offset))
                  {
                    dataLength = GroupData.Length - offset;
                  }
                  // Each entry gets a new array. Once the reply's bytes run out, any entries left
                  // in the group get empty arrays.
                  parameterDataInfo.CPUParameterList[position].RawData = new byte[dataLength];
                  Buffer.BlockCopy(GroupData, offset, parameterDataInfo.CPUParameterList[position].RawData, 0, dataLength);
                  offset += dataLength;
                }
                if (CurrentSubAct != SubAction.Failure)
                {
                  CurrentSubAct = SubAction.Success;
                }
              }
              else
              {
                Task.Factory.StartNew(() =>
                {
                  OnParameterUploadEvent?.Invoke(false, address, paraNums);
                });
                // Entries in a failed group keep their earlier RawData, because nothing is copied
                // for them.
                CurrentSubAct = SubAction.Failure;
              }
            }
            RunSubAction();
          }
          break;
          #endregion

        #region Success
        case SubAction.Success:
          // Success hands the updated CPUParameterList to the finish event, while Failure and
          // Sub_NoAction hand null.
          InvokeAsyncOnFinishEvent(OnFinishParameterUploadEvent, parameterDataInfo.CPUParameterList, ResultStatus.Success);
          CheckMainAction();
          break;
        #endregion

        #region Failure
        case SubAction.Failure:
          InvokeAsyncOnFinishEvent<List<ParameterDataInfo.CPUParameter>>(OnFinishParameterUploadEvent, null, ResultStatus.Failure);
          CheckMainAction();
          break;
        #endregion

        #region Sub_NoAction
        case SubAction.Sub_NoAction:
          InvokeAsyncOnFinishEvent<List<ParameterDataInfo.CPUParameter>>(OnFinishParameterUploadEvent, null, ResultStatus.Unknown);
          CheckMainAction();
          break;
        #endregion

        #region Default
        default:
          {
            // A sub-action with no case here raises no upload finish event and only calls
            // CheckMainAction.
            CheckMainAction();
          }
          break;
          #endregion
      }
    }
    #endregion Controller Upload PLC Parameter Process
  }
}
