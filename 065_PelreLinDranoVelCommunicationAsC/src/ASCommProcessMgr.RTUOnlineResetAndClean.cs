using System;
using System.Linq;
using System.IO.Ports;
using PelreLin.DranoVel.Communication.Tunnel.AS;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    public partial class ASCommProcessMgr : AHProtocol_ProcessMgr
    {
        #region EIP_RTU Online 的流程控制
        /// <summary>
        /// EIP_RTU Online 的流程控制
        /// </summary>
        private void dispatch_EIP_RTU_HwOnlineModeProcess()
        {
            // The sub-action name is logged before each step so a trace shows which step ran last
            // when the sequence stops.
            ErrorProcessor.Record(CurrentSubAct.ToString());
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.SysDataRead;
                    RunSubAction();
                    break;
                case SubAction.SysDataRead:
                    // A valid system information block is needed before anything else runs,
                    // because every later step fills the same asHwOnlineDataInfo object.
                    if (TryParseSystemInformation(out asSystemInformation))
                    {
                        asHwOnlineDataInfo.ASSystemInformation = asSystemInformation;
                        CurrentSubAct = SubAction.ReadFactoryInformation;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.ReadFactoryInformation:
                    byte[] readFactoryInformationBlock = null;

                    FactoryInformationReadRequest factoryInformationReadRequest = new FactoryInformationReadRequest();
                    // The factory information response is unpacked but not kept; only the success
                    // of the exchange decides whether the sequence goes on.
                    factoryInformationReadRequest.areaNumber = 1;
                    factoryInformationReadRequest.areaCode = 1;
                    factoryInformationReadRequest.length = 6;

                    // Requests are serialized in the byte order of the host CPU, and responses are
                    // parsed with the same flag, so both sides stay consistent.
                    bool isLittleEndian = BitConverter.IsLittleEndian;

                    byte[] readFactoryInformationBytesRequest = factoryInformationReadRequest.ToByteArray(isLittleEndian);

                    if (asCommunication.Send42E2Func(SlaveID, readFactoryInformationBytesRequest, out readFactoryInformationBlock))
                    {
                        FactoryInformationReadResponse factoryInformationReadResponse = new FactoryInformationReadResponse();

                        factoryInformationReadResponse.UnpackData(readFactoryInformationBlock);

                        // The first time online, the IO table code is compared before reading
                        // tables. Later connections skip the compare and read the controller's
                        // local table directly.
                        if (asHwOnlineDataInfo != null && asHwOnlineDataInfo.isOnlineFirst)
                            CurrentSubAct = SubAction.ReadIOTableCodeV2;
                        else
                            CurrentSubAct = SubAction.ReadLocalIOTableHeaderV2;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.ReadIOTableCodeV2:
                    byte[] ioTableCodeResponseBlock = null;

                    ReadIOTableCodeV2Request ioTableCodeRequest = new ReadIOTableCodeV2Request();
                    ioTableCodeRequest.BID = 1;

                    bool isLittleEndian4258 = BitConverter.IsLittleEndian;

                    byte[] ioTableCodeResponseDataBytes = ioTableCodeRequest.ToByteArray(isLittleEndian4258);

                    if (asCommunication.Send4258Func(SlaveID, ioTableCodeResponseDataBytes, out ioTableCodeResponseBlock))
                    {
                        ReadIOTableCodeResponse ioTableCodeResponse = new ReadIOTableCodeResponse();
                        ioTableCodeResponse = ioTableCodeResponseBlock.ToStructure<ReadIOTableCodeResponse>(isLittleEndian4258);

                        // The expected code is computed from the module data already held locally.
                        // A mismatch means the controller's table differs from the project, so the
                        // full write chain runs instead of a plain read.
                        uint ioTableCode = asHwOnlineDataInfo.ASIOModuleDataInfo.CalculateIOTableCode();

                        if (asHwOnlineDataInfo.isOnlineFirst)
                        {
                            if (ioTableCodeResponse.ioTableCode == ioTableCode)
                                CurrentSubAct = SubAction.ReadLocalIOTableHeaderV2;
                            else
                                CurrentSubAct = SubAction.WriteIOTableCodeV2;
                        }
                        else
                        {
                            // This branch is reached only when this step is entered outside a
                            // first-online pass. It always goes to reading the table.
                            CurrentSubAct = SubAction.ReadLocalIOTableHeaderV2;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.ReadLocalIOTableHeaderV2:
                    byte[] localIOTableHeaderResponseBlock = null;

                    ReadLocalIOTableHeaderV2Request0x4252 readLocalIOTableHeaderRequest = new ReadLocalIOTableHeaderV2Request0x4252();
                    readLocalIOTableHeaderRequest.BID = 1;

                    bool isLittleEndian4252 = BitConverter.IsLittleEndian;

                    byte[] localIOTableHeaderResponseDataBytes = readLocalIOTableHeaderRequest.ToByteArray(isLittleEndian4252);

                    if (asCommunication.Send4252Func(SlaveID, localIOTableHeaderResponseDataBytes, out localIOTableHeaderResponseBlock))
                    {
                        ReadLocalIOTableHeaderV2Response0x4252 localIOTableHeaderResponse = new ReadLocalIOTableHeaderV2Response0x4252();
                        localIOTableHeaderResponse = localIOTableHeaderResponseBlock.ToStructure<ReadLocalIOTableHeaderV2Response0x4252>(isLittleEndian4252);

                        // The controller's module count includes one entry that is not an IO
                        // module, so one is subtracted. For example, a reported count of 5 stores
                        // 4.
                        asHwOnlineDataInfo.ASIOModuleDataInfo.MPUModuleAmount = localIOTableHeaderResponse.mpuModuleAmount - 1;

                        if (!asHwOnlineDataInfo.ASIOModuleDataInfo.HasMPUModule)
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
                    byte[] localIOModuleSettingResponseBlock = null;

                    int moduleNo = 1;

                    // Each section is read with its own request. The module number is 1-based and
                    // advances by the size of the section just read, so sections of 4 and 3 start
                    // at modules 1 and 5.
                    foreach (int moduleAmount in asHwOnlineDataInfo.ASIOModuleDataInfo.MPUSectionAmount)
                    {
                        ReadLocalIOTableDataRequest0x4252 localIOModuleSettingRequest = new ReadLocalIOTableDataRequest0x4252();
                        localIOModuleSettingRequest.cpuNo = 1;
                        // Convert.ToByte throws if the module number or count goes above 255,
                        // which caps the numbering for a single CPU.
                        localIOModuleSettingRequest.moduleNo = Convert.ToByte(moduleNo);
                        localIOModuleSettingRequest.moduleAmount = Convert.ToByte(moduleAmount);

                        bool isLittleEndiancpuConfigRequest = BitConverter.IsLittleEndian;

                        byte[] cpuConfigDataBytes = localIOModuleSettingRequest.ToByteArray(isLittleEndiancpuConfigRequest);

                        if (asCommunication.Send4252Func(SlaveID, cpuConfigDataBytes, out localIOModuleSettingResponseBlock))
                        {
                            ReadLocalIOTableDataResponse0x4252 localIOModuleSettingResponse = new ReadLocalIOTableDataResponse0x4252();

                            // The response is decoded using the section size that was requested,
                            // so the count must match what was sent.
                            var ioModuleData = localIOModuleSettingResponse.UnpackData(localIOModuleSettingResponseBlock, moduleAmount);
                            asHwOnlineDataInfo.ASIOModuleDataInfo.SetCPUConfigData(ioModuleData.Item1, ioModuleData.Item2);

                        }
                        else
                        {
                            // A failed section ends the whole step at once. Sections already
                            // stored with SetCPUConfigData are not rolled back.
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        moduleNo += moduleAmount;
                    }
                    // Address mapping is built only after every section has been read, so it sees
                    // the complete module list.
                    asHwOnlineDataInfo.ASIOModuleDataInfo.SetCPUAddressMapping(1, 1);
                    CurrentSubAct = SubAction.Success;
                    RunSubAction();
                    break;
                case SubAction.WriteIOTableCodeV2:
                    byte[] setIOTableCodeResponseBlock = null;

                    WriteIOTableCodeRequestV2 writeIOTableCodeRequest = new WriteIOTableCodeRequestV2();
                    writeIOTableCodeRequest.BID = 1;
                    // The code written here is computed the same way as the one compared in
                    // ReadIOTableCodeV2, so the next compare on this controller should match.
                    writeIOTableCodeRequest.ioTableCode = asHwOnlineDataInfo.ASIOModuleDataInfo.CalculateIOTableCode();

                    bool isLittleEndianIOTableCode = BitConverter.IsLittleEndian;

                    byte[] setIOTableCodeResponseDataBytes = writeIOTableCodeRequest.ToByteArray(isLittleEndianIOTableCode);

                    if (asCommunication.Send4257Func(SlaveID, setIOTableCodeResponseDataBytes, out setIOTableCodeResponseBlock))
                    {
                        WriteIOTableCodeResponse writeIOTableCodeResponse = new WriteIOTableCodeResponse();
                        writeIOTableCodeResponse = setIOTableCodeResponseBlock.ToStructure<WriteIOTableCodeResponse>(isLittleEndianIOTableCode);

                        CurrentSubAct = SubAction.WriteLocalIOTableHeaderV2;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.WriteLocalIOTableHeaderV2:
                    byte[] setIOModuleNoResponseBlock = null;

                    // The header count is taken from the local module list when one exists, so the
                    // header sent matches the slot data written next.
                    if (asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList != null)
                    {
                        asHwOnlineDataInfo.ASIOModuleDataInfo.MPUModuleAmount = asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList.Count;
                    }

                    WriteLocalIOTableHeaderRequestV2 writeLocalIOTableHeaderRequestV2 = new WriteLocalIOTableHeaderRequestV2();

                    writeLocalIOTableHeaderRequestV2.BID = 1;
                    // Convert.ToByte throws when there are more than 255 modules.
                    writeLocalIOTableHeaderRequestV2.remoteModuleAmount = Convert.ToByte(asHwOnlineDataInfo.ASIOModuleDataInfo.MPUModuleAmount);


                    bool isLittleEndiancpuModuleNo = BitConverter.IsLittleEndian;

                    byte[] setIOModuleNoBytes = writeLocalIOTableHeaderRequestV2.ToByteArray(isLittleEndiancpuModuleNo);

                    if (asCommunication.Send4257Func(SlaveID, setIOModuleNoBytes, out setIOModuleNoResponseBlock))
                    {
                        WriteLocalIOTableHeaderResponse writeLocalIOTableHeaderResponse = new WriteLocalIOTableHeaderResponse();
                        writeLocalIOTableHeaderResponse = setIOModuleNoResponseBlock.ToStructure<WriteLocalIOTableHeaderResponse>(isLittleEndiancpuModuleNo);

                        CurrentSubAct = SubAction.WriteLocalIOTableData;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }
                    RunSubAction();
                    break;
                case SubAction.WriteLocalIOTableData:
                    byte[] setIOModuleSettingResponseBlock = null;
                    // index walks CPUModuleList across all sections. tmpModuleno is the 0-based
                    // start module sent in each header. Both advance by the section size, so
                    // sections of 4 and 3 give starts 0 and 4.
                    int index = 0;
                    int tmpModuleno = 0;

                    foreach (int moduleAmount in asHwOnlineDataInfo.ASIOModuleDataInfo.MPUSectionAmount)
                    {
                        var localModuleSetting = new WriteLocalIOTableDataRequest();

                        localModuleSetting.Header.cpuNo = 1;
                        localModuleSetting.Header.moduleNo = Convert.ToByte(tmpModuleno);
                        localModuleSetting.Header.powerModuleID = 0x00;
                        localModuleSetting.Header.moduleAmount = Convert.ToByte(moduleAmount);

                        // CPUModuleList must hold at least the sum of all section sizes, or the
                        // indexer throws.
                        for (int i = 0; i < moduleAmount; i++)
                        {
                            object configData = new WriteLocalIOTableDataRequest.SlotConfigData();
                            var physicalModule = asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList;
                            // Config data is copied field by field into a fresh request object, so
                            // packing this request does not change the module's own data.
                            CommProcessUtilies.ShallowCopy(ref configData, physicalModule[index + i].ConfigData);
                            localModuleSetting.SlotConfigDataList.Add(configData as WriteLocalIOTableDataRequest.SlotConfigData);
                        }

                        var localModuleSettingData = localModuleSetting.PackData();

                        if (asCommunication.Send4257Func(SlaveID, localModuleSettingData, out setIOModuleSettingResponseBlock))
                        {
                            bool isLittleEndiancpuModuleDataSetting = BitConverter.IsLittleEndian;
                            WriteLocalIOTableDataResponse localIOModuleDataSetResponse = new WriteLocalIOTableDataResponse();
                            localIOModuleDataSetResponse = setIOModuleSettingResponseBlock.ToStructure<WriteLocalIOTableDataResponse>(isLittleEndiancpuModuleDataSetting);
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }

                        // Both counters advance only after a section is sent successfully, so the
                        // next section continues right after the last written slot.
                        tmpModuleno += moduleAmount;
                        index += moduleAmount;
                    }


                    CurrentSubAct = SubAction.WriteLocalIOConfiguration;
                    RunSubAction();
                    break;
                case SubAction.WriteLocalIOConfiguration:
                    {
                        byte[] responseBlock = null;

                        // 寫入 Local IO Parameter Data
                        for (var i = 0; i < asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList?.Count; i++)
                        {
                            var writeIODataRequest = new WriteLocalIOConfigurationRequest
                            {
                                Header = { cpuNo = 1 }
                            };
                            var module = asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList[i];
                            // Parameter requests use 1-based module numbers, one request per
                            // module, in list order.
                            writeIODataRequest.Header.moduleNo = Convert.ToByte(i + 1);
                            // A module without parameter data sends null config data; that case is
                            // left to PackData.
                            writeIODataRequest.ConfigData = module.ParameterData?.PackUserData();
                            var requestBytes = writeIODataRequest.PackData();

                            if (asCommunication.Send4257Func(SlaveID, requestBytes, out responseBlock))
                            {
                                var isLittleEndianResponse = BitConverter.IsLittleEndian;
                                WriteLocalIOConfigurationResponse writeIODataResponse = new WriteLocalIOConfigurationResponse();
                                writeIODataResponse = responseBlock.ToStructure<WriteLocalIOConfigurationResponse>(isLittleEndianResponse);
                            }
                            else
                            {
                                CurrentSubAct = SubAction.Failure;
                                RunSubAction();
                                return;
                            }

                        }

                        CurrentSubAct = SubAction.WriteLocalIOConfigurationHeaderV2;
                        RunSubAction();

                        break;
                    }
                case SubAction.WriteLocalIOConfigurationHeaderV2:
                    byte[] setIoConfigurationBytes = null;

                    // The quantity is the number of modules, and it stays 0 when the list is null
                    // or empty.
                    ushort dataQuantity = 0;
                    if (asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList?.Count > 0)
                    {
                        dataQuantity += Convert.ToUInt16(asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList.Count);

                    }

                    var dataCheckSum = Enumerable.Empty<byte>();
                    foreach (var module in asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList ?? Enumerable.Empty<PhysicalModule>())
                    {
                        // Each module's packed parameter data is checksummed on its own, and a
                        // missing payload counts as zero bytes. The order of the CRCs follows the
                        // module order used when the parameters were written.
                        var pData = module.ParameterData?.PackUserData();
                        var p = pData ?? Enumerable.Empty<byte>().ToArray();
                        // Each CRC is cut to 16 bits and turned into 2 bytes in host byte order.
                        // Three modules therefore give 6 bytes to checksum.
                        var checkSum = BitConverter.GetBytes(Convert.ToUInt16(
                            CommProcessUtilies.CalculateCRC(p, p.Length)));
                        dataCheckSum = dataCheckSum.Concat(checkSum);
                    }

                    // The header checksum is a CRC over the joined per-module CRCs, not over the
                    // raw parameter data. Any change to one module's parameters or to the module
                    // order changes it.
                    var checkSumCode = BitConverter.GetBytes(
                        Convert.ToUInt16(CommProcessUtilies.CalculateCRC(
                            (dataCheckSum ?? Enumerable.Empty<byte>()).ToArray(), (dataCheckSum ??
                                Enumerable.Empty<byte>()).ToArray().Length)));

                    WriteLocalIOConfigurationHeaderRequestV2 writeLocalIOConfigurationHeaderRequestV2 = new WriteLocalIOConfigurationHeaderRequestV2();
                    writeLocalIOConfigurationHeaderRequestV2.ioConfigChecksum = checkSumCode;
                    writeLocalIOConfigurationHeaderRequestV2.ioConfigQuantity = dataQuantity;

                    bool isLittleEndianResponseBlock = BitConverter.IsLittleEndian;

                    setIoConfigurationBytes = writeLocalIOConfigurationHeaderRequestV2.ToByteArray(isLittleEndianResponseBlock);
                    // The header is sent only when there is at least one module. With no modules
                    // the sequence goes straight on to the status query.
                    if (asHwOnlineDataInfo.ASIOModuleDataInfo.CPUModuleList?.Count > 0)
                    {
                        if (asCommunication.Send4257Func(SlaveID, setIoConfigurationBytes, out var setIoConfigurationResponseBlock))
                        {
                            WriteLocalIOConfigurationHeaderResponse writeLocalIOModuleConfigurationHeaderResponse = new WriteLocalIOConfigurationHeaderResponse();
                            writeLocalIOModuleConfigurationHeaderResponse = setIoConfigurationResponseBlock.ToStructure<WriteLocalIOConfigurationHeaderResponse>(isLittleEndianResponseBlock);
                        }
                        else
                        {
                            CurrentSubAct = SubAction.Failure;
                            RunSubAction();
                            return;
                        }
                    }

                    CurrentSubAct = SubAction.QueryDownloadingStatusV2;
                    RunSubAction();
                    break;
                // This state repeats with no delay and no attempt limit until the controller
                // reports checkingStatus 1. After that, the table is read back from the
                // controller.
                case SubAction.QueryDownloadingStatusV2:
                    byte[] queryDonloadingResponseBlock = null;

                    QueryDownloadingStatusRequestV2 queryDownloadingStatusRequest = new QueryDownloadingStatusRequestV2();

                    bool isLittleEndianqueryDownloadingStatus = BitConverter.IsLittleEndian;

                    byte[] queryDonloadingDataBytes = queryDownloadingStatusRequest.ToByteArray(isLittleEndianqueryDownloadingStatus);

                    if (asCommunication.Send4257Func(SlaveID, queryDonloadingDataBytes, out queryDonloadingResponseBlock))
                    {
                        QueryDownloadingStatusResponse queryDonloadingResponse = new QueryDownloadingStatusResponse();
                        queryDonloadingResponse = queryDonloadingResponseBlock.ToStructure<QueryDownloadingStatusResponse>(isLittleEndianqueryDownloadingStatus);

                        if (queryDonloadingResponse.checkingStatus == 1)
                        {
                            CurrentSubAct = SubAction.ReadLocalIOTableHeaderV2;
                        }
                        else
                        {
                            CurrentSubAct = SubAction.QueryDownloadingStatusV2;
                        }
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.GetPLCAccessCode:
                    byte[] getPLCAccessCodeResponseBlock = null;

                    GetPLCAccessCodeRequest getPLCAccessCodeRequest = new GetPLCAccessCodeRequest();
                    getPLCAccessCodeRequest.actType = 0x00;

                    bool isLittleEndianGetPLCAccessCode = BitConverter.IsLittleEndian;

                    byte[] getPLCAccessCodeDataBytes = getPLCAccessCodeRequest.ToByteArray(isLittleEndianGetPLCAccessCode);

                    if (asCommunication.Send4228Func(SlaveID, getPLCAccessCodeDataBytes, out getPLCAccessCodeResponseBlock))
                    {
                        // The response is stored in a field because WriteParameterFinish, the next
                        // step, needs its access code.
                        getPLCAccessCodeResponse = new GetPLCAccessCodeResponse();
                        getPLCAccessCodeResponse = getPLCAccessCodeResponseBlock.ToStructure<GetPLCAccessCodeResponse>(isLittleEndianGetPLCAccessCode);
                        CurrentSubAct = SubAction.WriteParameterFinish;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.WriteParameterFinish:
                    byte[] writeParameterFinishResponseBlock = null;

                    // Area code 3 is the value this sequence sends to finish the parameter write.
                    ushort areaCode = 0x0003;

                    ParameterWriteFinishRequest parameterWriteFinishRequest = new ParameterWriteFinishRequest();
                    // This step assumes GetPLCAccessCode ran first. Otherwise
                    // getPLCAccessCodeResponse holds whatever an earlier operation left there.
                    parameterWriteFinishRequest.accessCode = getPLCAccessCodeResponse.accessCode;
                    parameterWriteFinishRequest.parameterAreaCode = areaCode;

                    bool isLittleEndianWriteParameterFinish = BitConverter.IsLittleEndian;

                    byte[] writeParameterFinishDataBytes = parameterWriteFinishRequest.ToByteArray(isLittleEndianWriteParameterFinish);

                    if (asCommunication.Send4222Func(SlaveID, writeParameterFinishDataBytes, out writeParameterFinishResponseBlock))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.Success:
                    // Success reports the collected system and module data. Failure reports nulls
                    // and then drops asHwOnlineDataInfo, so a new online pass has to start from
                    // new data.
                    InvokeAsyncOnFinishEvent(OnFinishEIP_RTU_HwOnlineModeEvent,
                                             asHwOnlineDataInfo.ASSystemInformation,
                                             asHwOnlineDataInfo.ASIOModuleDataInfo,
                                             asHwOnlineDataInfo.DeviceID,
                                              ResultStatus.Success);
                    CurrentSubAct = SubAction.ReadIOTableCode;
                    CheckMainAction();
                    break;
                case SubAction.Failure:

                    InvokeAsyncOnFinishEvent(OnFinishEIP_RTU_HwOnlineModeEvent,
                                             null,
                                             null,
                                             asHwOnlineDataInfo.DeviceID,
                                             ResultStatus.Failure);
                    // Any later step that uses asHwOnlineDataInfo would fail after this, so it
                    // must run only once the main action is finished.
                    asHwOnlineDataInfo = null;
                    CheckMainAction();
                    break;

                case SubAction.Sub_NoAction:
                    CheckMainAction();
                    break;
                default:
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region PLC Reset
        /// <summary>
        /// PLC Reset 的 流程控制
        /// </summary>
        private void dispatch_ControllerResetModeProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.ResetPLC;
                    RunSubAction();
                    break;
                case SubAction.ResetPLC:
                    byte[] resetResponseBlock;
                    if (asCommunication.Send422CFunc(SlaveID, out resetResponseBlock))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        if (resetResponseBlock != null)
                        {
                            // BitConverter.ToString writes bytes as hyphen-separated hex.
                            // Substring(3) drops the first byte and its hyphen, so bytes 01 C2 2C
                            // 74 08 give "C2-2C-74-08".
                            responseBlock = BitConverter.ToString(resetResponseBlock);
                            // A response of a single byte or less gives an empty exception code.
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : "";
                            // Only this exact response is mapped to a tool error code and reported
                            // as a failure.
                            if (exceptionCode == "C2-2C-74-08")
                            {
                                exceptionCode = "0200.0021";
                                CurrentSubAct = SubAction.Failure;
                            }
                        }
                        else
                        {
                            // When there is no response at all, the reset is reported as NoAction
                            // rather than as a failure.
                            CurrentSubAct = SubAction.Sub_NoAction;
                        }
                    }
                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                case SubAction.Sub_NoAction:
                    InvokeAsyncOnFinishEvent(OnFinishPLCResetEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region PLC Program Clean
        /// <summary>
        /// PLC Program Clean 的 流程控制
        /// </summary>
        private void dispatch_ControllerProgramCleanModeProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.GetPLCAccessCode;
                    RunSubAction();
                    break;
                case SubAction.GetPLCAccessCode:
                    {

                        GetPLCAccessCodeRequest getPLCAccessCodeRequest = new GetPLCAccessCodeRequest();
                        getPLCAccessCodeRequest.actType = 0x00;

                        bool isLittleEndianGetPLCAccessCode = BitConverter.IsLittleEndian;

                        byte[] getPLCAccessCodeDataBytes =
                            getPLCAccessCodeRequest.ToByteArray(isLittleEndianGetPLCAccessCode);

                        if (asCommunication.Send4228Func(SlaveID, getPLCAccessCodeDataBytes,
                                out var getPLCAccessCodeResponseBlock))
                        {
                            getPLCAccessCodeResponse = new GetPLCAccessCodeResponse();
                            getPLCAccessCodeResponse =
                                getPLCAccessCodeResponseBlock.ToStructure<GetPLCAccessCodeResponse>(
                                    isLittleEndianGetPLCAccessCode);
                            CurrentSubAct = SubAction.ProgramClean;
                        }
                        else
                        {
                            // No response at all maps to the 0200.0007 code. Any other response is
                            // passed on as its hex text without the first byte.
                            if (getPLCAccessCodeResponseBlock == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(getPLCAccessCodeResponseBlock);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }

                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }
                case SubAction.ProgramClean:
                    {
                        byte[] programCleanResponseBlock = null;

                        var separateReq = new byte[4];

                        bool isLittleEndianProgramClean = BitConverter.IsLittleEndian;

                        // 將原本2bytes的長度加成至4 bytes
                        tmpAccessCode = getPLCAccessCodeResponse.accessCode.ToByteArray(isLittleEndianProgramClean);
                        // The request is 4 bytes: the 2 access code bytes first, then 2 zero bytes
                        // of padding.
                        Array.Copy(tmpAccessCode, separateReq, 2);
                        separateReq[2] = 0x00;
                        separateReq[3] = 0x00;

                        if (asCommunication.Send4213Func(SlaveID, separateReq, out programCleanResponseBlock))
                        {
                            CurrentSubAct = SubAction.ReleaseAccessCode;
                        }
                        else
                        {
                            if (programCleanResponseBlock == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(programCleanResponseBlock);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                                // Only these three controller responses are turned into tool error
                                // codes. Any other response keeps its raw hex text as the code.
                                if (exceptionCode == "C2-13-74-08")
                                {
                                    exceptionCode = "0200.0021";
                                }
                                else if (exceptionCode == "C2-13-81-08")
                                {
                                    exceptionCode = "0200.0023";
                                }
                                else if (exceptionCode == "C2-13-81-09")
                                {
                                    exceptionCode = "0200.0024";
                                }
                            }

                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }
                case SubAction.ReleaseAccessCode:
                    {
                        byte[] releaseAccessCodeResponseBlock = null;

                        // The release request is 0x00 and 0x01 followed by the access code bytes
                        // in the order they were serialized. It depends on ProgramClean having set
                        // tmpAccessCode first.
                        var separateReq = new byte[4] { 0x00, 0x01, tmpAccessCode[0], tmpAccessCode[1] };
                        // The release runs only after a successful clean. A failed clean goes
                        // straight to Failure without releasing the access code.
                        if (asCommunication.Send4228Func(SlaveID, separateReq, out releaseAccessCodeResponseBlock))
                        {
                            CurrentSubAct = SubAction.Success;
                        }
                        else
                        {
                            if (releaseAccessCodeResponseBlock == null)
                            {
                                exceptionCode = "0200.0007";
                            }
                            else
                            {
                                responseBlock = BitConverter.ToString(releaseAccessCodeResponseBlock);
                                exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                            }


                            CurrentSubAct = SubAction.Failure;
                        }

                        RunSubAction();
                        break;
                    }
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishProgramCleanEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishProgramCleanEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    // Any state not handled above ends the operation with a NoAction result, so
                    // the caller still gets a finish event.
                    InvokeAsyncOnFinishEvent(OnFinishProgramCleanEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }
        #endregion

        #region PLC Password Set
        private void dispatch_ControllerPasswordSetProcess()
        {
            switch (CurrentSubAct)
            {
                case SubAction.Sub_Initial:
                    CurrentSubAct = SubAction.PasswordSet;
                    RunSubAction();
                    break;
                case SubAction.PasswordSet:
                    byte[] passwordSetResponseBlock = null;

                    // The layout is retry status, retry times, a zero byte, the label length, and
                    // then the password bytes. Slots the password does not fill stay zero.
                    var passwordReq = new byte[PLC_LABEL_LEN_AS + 4];
                    passwordReq[0] = (byte)passwordInformation.RetryStatus;
                    passwordReq[1] = (byte)passwordInformation.RetryTimes;
                    passwordReq[2] = 0x00;
                    passwordReq[3] = PLC_LABEL_LEN_AS;

                    var index = 4;
                    foreach (var c in passwordInformation.Password)
                    {
                        var tmpC = (int)c;
                        // Characters outside 7-bit ASCII are sent as zero bytes, so they are not
                        // encoded in any multi-byte form.
                        passwordReq[index] = tmpC < 128 ? Convert.ToByte(c) : ((byte)0);

                        // Copying stops after index 19, so at most 16 password characters are sent
                        // (indices 4 to 19). Longer passwords are cut off without any error.
                        if (index == 19)
                            break;
                        index++;
                    }

                    if (asCommunication.Send4271Func(SlaveID, passwordReq, out passwordSetResponseBlock))
                    {
                        CurrentSubAct = SubAction.Success;
                    }
                    else
                    {
                        // No response at all maps to 0200.0007. Otherwise the hex text without the
                        // first byte becomes the exception code.
                        if (passwordSetResponseBlock == null)
                        {
                            exceptionCode = "0200.0007";
                        }
                        else
                        {
                            responseBlock = BitConverter.ToString(passwordSetResponseBlock);
                            exceptionCode = responseBlock.Length > 3 ? responseBlock.Substring(3) : string.Empty;
                        }


                        CurrentSubAct = SubAction.Failure;
                    }

                    RunSubAction();
                    break;
                case SubAction.Success:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordSettingEvent, "", ResultStatus.Success);
                    CheckMainAction();
                    break;
                case SubAction.Failure:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordSettingEvent, exceptionCode, ResultStatus.Failure);
                    CheckMainAction();
                    break;
                default:
                    InvokeAsyncOnFinishEvent(OnFinishPasswordSettingEvent, "", ResultStatus.Unknown);
                    CheckMainAction();
                    break;
            }
        }
        #endregion
    }
}
