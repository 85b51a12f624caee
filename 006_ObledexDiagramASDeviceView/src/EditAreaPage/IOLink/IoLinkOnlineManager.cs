/*
 * Polls an IO-Link master module on a background task while its node is online, and writes each
 * port's status, event message and process data into the module's IO-Link device objects.
 * AttachData stores the node context and a buffered module, Online starts the loop, and
 * ClearAttachData pauses it without ending it. Each pass copies the buffered module into the
 * working one and reads a status block, which UpdateDeviceStatus decodes per port, checking
 * available devices with a parameter read over ISDU. It then reads the input and output
 * process-data words and splits them across the ports in device-list order. The task ends when the
 * node leaves online mode and clears its handle, so a later Online can start a new one.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using Language = SolsaVel.Common.Communication.Language;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink;

public class IoLinkOnlineManager
{
    /// <summary>
    /// Non-null while a polling loop exists; Online checks it so only one loop runs, and the loop
    /// sets it back to null when it exits.
    /// </summary>
    private Task _ioLinkMonitorTask;
    private NodeInfoShell _nodeInfoShell;
    private System.Guid _nodeId;
    /// <summary>
    /// Working module read by every update method; it is assigned only from the buffered module by
    /// GetAttachData.
    /// </summary>
    private ModuleBase _moduleBase;

    /// <summary>
    /// Set by AttachData and copied into the working module at the start of each pass, so a newly
    /// attached module takes effect on the next pass.
    /// </summary>
    private ModuleBase _bufferedModuleBase;
    private AsSeriesBusinessLogic _businessLogic;
    private NodeOperatorAS _nodeOperator;
    private short _slaveID;
    /// <summary>
    /// Gate for the loop: while false, the task keeps running but only sleeps in 200 ms steps.
    /// </summary>
    private bool _hasAttachData;

    public IoLinkOnlineManager()
    {
        _hasAttachData = false;
    }

    /// <summary>
    /// Must be called before Online, because Online dereferences the node operator resolved here;
    /// the business logic and slave ID are taken from that operator.
    /// </summary>
    public void AttachData(NodeInfoShell nodeInfoShell, System.Guid nodeId, ModuleBase moduleBase)
    {
        _nodeInfoShell = nodeInfoShell;
        _nodeOperator = Operator.GetNodeOperatorAS(nodeInfoShell);
        _nodeId = nodeId;
        _businessLogic = _nodeOperator.GetAsSeriesBusinessLogic();
        _slaveID = (short)_nodeOperator.ConnectorSetting.SlaveID;
        _bufferedModuleBase = moduleBase;
    }

    /// <summary>
    /// Does nothing unless the node is online; otherwise it opens the gate even when a loop already
    /// runs, which is how polling resumes after ClearAttachData.
    /// </summary>
    public void Online()
    {
        if (!_nodeOperator.IsOnlineMode())
        {
            return;
        }

        _hasAttachData = true;

        if (_ioLinkMonitorTask != null)
        {
            // 如果Task正在運作就不需要再執行
            return;
        }

        // Fills the working module before the task starts.
        GetAttachData();

        _ioLinkMonitorTask = Task.Run(() =>
        {
            while (_nodeOperator.IsOnlineMode())
            {
                if (!_hasAttachData)
                {
                    Thread.Sleep(200);
                    continue;
                }

                GetAttachData();
                var hardwareConfiguration = _moduleBase.FieldBus.HardwareConfiguration;
                // The IO-Link view of the hardware configuration supplies the master with its
                // device list and the address range used for the process-data reads below.
                var ioLinkInfo = _moduleBase.FieldBus.HardwareConfiguration as IIoLinkInfo;
                var ioLinkMaster = ioLinkInfo.IoLinkMaster;
                // The module status descriptor from the operator selects the status block read
                // first in each pass.
                var status = _nodeOperator.GetAsStructureModuleStatus(_moduleBase);

                // A module that reports NotOktoProceed is not queried; every port implementing
                // IOnlineInfo is marked Invalid with a message of the form "(device name) state
                // name", and the pass ends after the usual pause.
                if (_moduleBase.FieldBus.HardwareConfiguration.ModuleState ==
                    ModuleState.NotOktoProceed)
                {
                    string errorMessage =
                        $"({_moduleBase.FieldBus.GetDeviceName(ProtocolType.AsSeries)}) {_moduleBase.FieldBus.HardwareConfiguration.ModuleState.GetDisplayName()}";
                    // 所有IO-Link Port狀態設定為Invalid
                    foreach (var ioLinkDevice in ioLinkMaster.DeviceList)
                    {
                        if (ioLinkDevice is IOnlineInfo online)
                        {
                            online.DeviceStatus = IOLinkPortOnlineStatus.Invalid;
                            online.Message = errorMessage;
                        }
                    }

                    Thread.Sleep(200);
                    continue;
                }

                var getIoLinkMasterStatusResult = _businessLogic.GetIoLinkMasterStatus(_slaveID, status);
                if (!getIoLinkMasterStatusResult.Result)
                {
                    Log.Write(Level.Error, _businessLogic.LastErrorMessage);
                    // A failed status read ends the pass here, so no process data is read in it.
                    continue;
                }

                var updateDeviceStatusResult = UpdateDeviceStatus(getIoLinkMasterStatusResult.ReturnValue);
                // A decoding failure is only logged; process data is still read in the same pass.
                if (!updateDeviceStatusResult.Result)
                {
                    Log.Write(Level.Error, updateDeviceStatusResult.ErrorMessage);
                }
                var deviceRange = ioLinkInfo.ProcessDataDeviceRange;

                // 取得Processdata並更新
                // Input
                var inputWordLength = ioLinkMaster.ProcessDataInputWordLength;
                // Only read when the master has input words: the read takes inputWordLength words
                // starting at InputStartValue in the range's input area.
                if (inputWordLength > 0)
                {
                    // 為了讓If Block內的邏輯更好理解，所以直接給資料，而不是new class
                    status = new AsStructureModuleStatus(deviceRange.InputType,
                        deviceRange.InputStartValue, (ushort)inputWordLength, DataType.Byte, 0, 0);
                    getIoLinkMasterStatusResult = _businessLogic.GetIoLinkMasterStatus(_slaveID, status);
                    if (!getIoLinkMasterStatusResult.Result)
                    {
                        Log.Write(Level.Error, _businessLogic.LastErrorMessage);
                        continue;
                    }

                    var updateProcessDataResult = UpdateProcessData(DeviceRangeInOut.Input,
                        getIoLinkMasterStatusResult.ReturnValue);
                    if (!updateProcessDataResult.Result)
                    {
                        Log.Write(Level.Error, updateProcessDataResult.ErrorMessage);
                        continue;
                    }
                }

                // Output
                var outputWordLength = ioLinkMaster.ProcessDataOutputWordLength;
                // Same as the input read, using the output area, start value and word length.
                if (outputWordLength > 0)
                {
                    // 為了讓If Block內的邏輯更好理解，所以直接給資料，而不是new class
                    status = new AsStructureModuleStatus(deviceRange.OutputType,
                        deviceRange.OutputStartValue, (ushort)outputWordLength, DataType.Byte, 0, 0);
                    getIoLinkMasterStatusResult = _businessLogic.GetIoLinkMasterStatus(_slaveID, status);
                    if (!getIoLinkMasterStatusResult.Result)
                    {
                        Log.Write(Level.Error, _businessLogic.LastErrorMessage);
                        continue;
                    }

                    var updateProcessDataResult = UpdateProcessData(DeviceRangeInOut.Output,
                        getIoLinkMasterStatusResult.ReturnValue);
                    if (!updateProcessDataResult.Result)
                    {
                        Log.Write(Level.Error, updateProcessDataResult.ErrorMessage);
                        continue;
                    }
                }

                Thread.Sleep(200);
            }

            // Clearing the handle lets a later Online call start a fresh loop after the node has
            // gone offline.
            _ioLinkMonitorTask = null;
        });
    }

    /// <summary>
    /// Pauses polling only; the task stays alive while the node is online and resumes on the next
    /// Online call.
    /// </summary>
    public void ClearAttachData()
    {
        _hasAttachData = false;
    }

    private void GetAttachData()
    {
        _moduleBase = _bufferedModuleBase;
    }

    /// <summary>
    /// The block starts with a 16-bit word count, byte-swapped after the little-endian read so it
    /// is taken as big-endian, which must equal the input fill size. Device-status words are found
    /// after that, and each port in the master's device list takes the next equal-sized slice, so
    /// slices map to ports by position. A Class B known device has its status code and event code
    /// decoded; ports of other types are marked NotAvailable.
    /// </summary>
    private MyResult UpdateDeviceStatus(byte[] data)
    {
        using var memoryStream = new MemoryStream(data);
        using var br = new BinaryReader(memoryStream);
        var as04Sil = _moduleBase.FieldBus.HardwareConfiguration as As04Sil;
        var ioLinkMaster = (_moduleBase.FieldBus.HardwareConfiguration as IIoLinkInfo).IoLinkMaster;
        uint inputSize = as04Sil.DeviceRange.Input.FillSize;
        var deviceStatusList = as04Sil.DeviceStatusList.ToList();
        var dataLength = br.ReadUInt16().ReverseBytes();
        if (dataLength != inputSize)
        {
            return new MyResult { Result = false, ErrorMessage = SolsaVel.Common.Communication.Language.AsDataLengthError };
        }

        if (!deviceStatusList.Any())
        {
            // An empty status list fails the update, because the skip offset is taken from the
            // first entry and the list count divides the block.
            return MyResult.Failure("The device status list is empty.");
        }

        // WordBegin is in words, so it is doubled to a byte count to skip the data in front of the
        // first status item.
        int normalExchangeWordBegin = (int)deviceStatusList.First().NormalExchangeItem.WordBegin * 2;
        br.ReadBytes(normalExchangeWordBegin);
        int deviceStatusNormalDataLength = 0;
        // Entries sharing the same exchange item are counted once, so a shared item's length is
        // not added twice.
        foreach (var deviceStatus in deviceStatusList.DistinctBy(x => x.NormalExchangeItem.ItemId))
        {
            deviceStatusNormalDataLength += (int)deviceStatus.NormalExchangeItem.Length;
        }

        var totalDataLength = deviceStatusNormalDataLength * 2;
        var deviceStatusByteArray = br.ReadBytes(totalDataLength);
        // The total is split evenly per status entry; e.g. one shared item of 4 words gives 8
        // bytes, and two entries give 4 bytes per port. Integer division drops any remainder.
        var deviceStatusDataLengthArray = totalDataLength / deviceStatusList.Count();
        using var memoryStreamDeviceStatus = new MemoryStream(deviceStatusByteArray);
        using var brDeviceStatus = new BinaryReader(memoryStreamDeviceStatus);
        foreach (var device in ioLinkMaster.DeviceList)
        {
            // The slice is read before the port type is checked, so ports that are skipped still
            // consume their bytes and later ports stay aligned.
            byte[] deviceStatusCurrentData = brDeviceStatus.ReadBytes(deviceStatusDataLengthArray);
            if (device.PortType == IoLinkPortType.Class_B)
            {
                if (device is IOLinkDeviceIsKnown ioLinkDevice)
                {
                    using var deviceStatusCurrentDataMemoryStream = new MemoryStream(deviceStatusCurrentData);
                    using var deviceStatusCurrentDataBinaryReader = new BinaryReader(deviceStatusCurrentDataMemoryStream);
                    // Status code bits: 7-6 mode, 5-4 type, 3 source, 2-0 instance. E.g. 0xD4
                    // (1101 0100) gives mode 3 (EventAppears), type 1 (Notification), source 0
                    // (Device) and instance 4 (Application).
                    var statusCode = deviceStatusCurrentDataBinaryReader.ReadByte();
                    ioLinkDevice.Mode = GetMode((statusCode >> 6) & 0x03);
                    ioLinkDevice.Type = GetType((statusCode >> 4) & 0x03);
                    ioLinkDevice.Source = GetSource((statusCode >> 3) & 0x01);
                    ioLinkDevice.Instance = GetInstance(statusCode & 0x07);
                    // EventQualifier
#pragma warning disable CS0618 // 類型或成員已OOslete
                    var eventCode = deviceStatusCurrentDataBinaryReader.ReadBytes(2)
                        .ByteArrayToHexString().ConvertHexStringToUInt16();
#pragma warning restore CS0618 // 類型或成員已OOslete
                    // The decoded source string picks which IO-Link type the event code is looked
                    // up under.
                    var ioLinkType = ioLinkDevice.Source == Language.Device ? SolsaVel.Define.Protocol.HWCONFIG.IOLink.IOLinkType.DataFromMaster : SolsaVel.Define.Protocol.HWCONFIG.IOLink.IOLinkType.DataFromDevice;
                    (var onlineStatus, string eventCodeMessage) = ioLinkDevice.GetEventCodeInformation(ioLinkType, eventCode);
                    // The message is prefixed with the code in uppercase hex without zero padding,
                    // e.g. 0x00FF becomes "(0xFF) text".
                    eventCodeMessage = $"(0x{Convert.ToString(eventCode, 16).ToUpperInvariant()}) {eventCodeMessage}";
                    // Only a device reported as available gets the ISDU parameter check; if the
                    // check fails, the port is set to Error with the check's message.
                    if (onlineStatus == IOLinkPortOnlineStatus.Available)
                    {
                        var processDataIdCompareResult = ProcessDataIdCompare(ioLinkDevice);
                        if (!processDataIdCompareResult.Result)
                        {
                            onlineStatus = IOLinkPortOnlineStatus.Error;
                            eventCodeMessage = processDataIdCompareResult.ErrorMessage;
                        }
                    }

                    ioLinkDevice.DeviceStatus = onlineStatus;
                    ioLinkDevice.Message = eventCodeMessage;
                    continue;
                }
            }
            else
            {
                // Non-Class B ports are NotAvailable; the message depends on operating mode, and a
                // mode not in the switch leaves the old message unchanged.
                if (device is IOnlineInfo online)
                {
                    online.DeviceStatus = IOLinkPortOnlineStatus.NotAvailable;
                    switch (device.OperatingMode)
                    {
                        case OperatingMode.DigitalInput:
                            online.Message = Language.DigitalInputCannotBeChecked;
                            break;
                        case OperatingMode.DigitalOutput:
                            online.Message = Language.DigitalOutputCannotBeChecked;
                            break;
                        case OperatingMode.Inactive:
                            online.Message = Language.Inactive;
                            break;
                        case OperatingMode.IOLinkMode:
                            online.Message = Language.UnknownDevice;
                            break;
                    }

                    continue;
                }
            }
        }

        return new MyResult { Result = true };
    }

    /// <summary>
    /// Expects the same big-endian word-count header, which must equal the master's word length for
    /// the direction. It then reads count × 2 bytes and hands each active port its slice in
    /// device-list order, taking the values or clearing them based on the port status set earlier.
    /// </summary>
    private MyResult UpdateProcessData(DeviceRangeInOut deviceRangeInOut, byte[] data)
    {
        ushort dataLength = 0;
        if (!_moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink)
        {
            return MyResult.Failure("It should be support IO-Link.");
        }

        var ioLinkMaster = (_moduleBase.FieldBus.HardwareConfiguration as IIoLinkInfo).IoLinkMaster;
        switch (deviceRangeInOut)
        {
            case DeviceRangeInOut.Input:
                dataLength = ioLinkMaster.ProcessDataInputWordLength;
                break;
            case DeviceRangeInOut.Output:
                dataLength = ioLinkMaster.ProcessDataOutputWordLength;
                break;
            default:
                throw new NotImplementedException();
        }

        using var memoryStream = new MemoryStream(data);
        using var br = new BinaryReader(memoryStream);
        var receivedDataLength = br.ReadUInt16().ReverseBytes();
        if (receivedDataLength != dataLength)
        {
            return new MyResult { Result = false, ErrorMessage = "Data array Length is wrong." };
        }

        var dataArray = br.ReadBytes(receivedDataLength * 2);

        using var memoryStreamInspection = new MemoryStream(dataArray);
        using var brInspection = new BinaryReader(memoryStreamInspection);
        foreach (var device in ioLinkMaster.DeviceList)
        {
            // Inactive ports and ports without process data consume no bytes from the block.
            if (device.OperatingMode == OperatingMode.Inactive)
            {
                continue;
            }

            if (device is not IIOLinkDeviceProcessData deviceProcessData)
            {
                continue;
            }

            // A port whose process data for this direction has zero length consumes no bytes.
            int processDataArrayLength = GetDataArrayLength(deviceRangeInOut, deviceProcessData);
            // 如果是Input或Output是0就跳過
            if (processDataArrayLength == 0)
            {
                continue;
            }

            var processDataValue = brInspection.ReadBytes(processDataArrayLength);

            // 如果以下條件都符合，就需要清除數值
            if (device is IOLinkDeviceIsKnown deviceIsKnown)
            {
                // A known device takes the read values only while Available; any other status
                // clears its values even though its bytes were consumed. Devices that are not of
                // this type always take the values.
                if (deviceIsKnown.DeviceStatus == IOLinkPortOnlineStatus.Available)
                {
                    SetProcessData(deviceRangeInOut, deviceProcessData, processDataValue);
                    continue;
                }

                // 判斷是否為Communication lost、No device、Wrong device
                SetProcessDataEmptyValue(deviceRangeInOut, deviceProcessData);
                continue;    
            }

            SetProcessData(deviceRangeInOut, deviceProcessData, processDataValue);
        }

        return new MyResult { Result = true };
    }

    /// <summary>
    /// Two bytes per entry of AddressByteFromSort, e.g. 3 entries give 6 bytes; a direction other
    /// than Input or Output throws.
    /// </summary>
    private int GetDataArrayLength(DeviceRangeInOut deviceRangeInOut, IIOLinkDeviceProcessData deviceProcessData)
    {
        int dataLength = 0;
        switch (deviceRangeInOut)
        {
            case DeviceRangeInOut.Input:
                dataLength = deviceProcessData.Input.AddressByteFromSort.Length * 2;
                break;
            case DeviceRangeInOut.Output:
                dataLength = deviceProcessData.Output.AddressByteFromSort.Length * 2;
                break;
            default:
                throw new NotImplementedException();
        }

        return dataLength;
    }

    /// <summary>
    /// Writes the slice into the Input or Output process data, depending on the direction.
    /// </summary>
    private void SetProcessData(DeviceRangeInOut deviceRangeInOut, IIOLinkDeviceProcessData deviceProcessData, byte[] dataArray)
    {
        SolsaVel.Network.DeviceBase.ProcessData processData;
        switch (deviceRangeInOut)
        {
            case DeviceRangeInOut.Input:
                processData = deviceProcessData.Input;
                break;
            case DeviceRangeInOut.Output:
                processData = deviceProcessData.Output;
                break;
            default:
                throw new NotImplementedException();
        }

        processData.SetValue(dataArray);
    }

    /// <summary>
    /// Clears the Input or Output process data, depending on the direction.
    /// </summary>
    private void SetProcessDataEmptyValue(DeviceRangeInOut deviceRangeInOut, IIOLinkDeviceProcessData deviceProcessData)
    {
        SolsaVel.Network.DeviceBase.ProcessData processData;
        switch (deviceRangeInOut)
        {
            case DeviceRangeInOut.Input:
                processData = deviceProcessData.Input;
                break;
            case DeviceRangeInOut.Output:
                processData = deviceProcessData.Output;
                break;
            default:
                throw new NotImplementedException();
        }

        processData.SetEmptyValue();
    }

    /// <summary>
    /// Reads one device parameter over ISDU and compares its raw bytes with the expected ones. A
    /// device with no condition parameter passes without any communication. Failure messages are
    /// prefixed with the parameter name, except the value mismatch, which uses its own text.
    /// </summary>
    private MyResult ProcessDataIdCompare(IOLinkDeviceBase iOLinkDeviceBase)
    {
        if (iOLinkDeviceBase is not IOLinkDeviceIsKnown ioLinkDevice)
        {
            return MyResult.Failure("The device is unknown.");
        }

        var ioddParameter = ioLinkDevice.ConditionIoddParameter;
        if (ioLinkDevice.ConditionIoddParameter == null)
        {
            return MyResult.OK();
        }

        // The module and sequence location from the operator, together with the slave ID and port
        // index, address the ISDU request.
        _nodeOperator.GetModuleLocation(_moduleBase, out int mdl, out int seq);
        var info = new IsduCommunicateInfo(mdl, seq, _slaveID, ioLinkDevice.PortIndex,
            (uint)ioddParameter.Index, (uint)ioddParameter.Subindex, ioddParameter.DataByteLength);
        var message = ioddParameter.Name + " : ";
        var result = _businessLogic.IOLinkIsduCommunicate(info);
        if (!result.Result)
        {
            return new MyResult { Result = false, ErrorMessage = message + result.ErrorMessage };
        }

        // The answer must carry function ID 0x0B; any other ID fails before the answer status is
        // examined.
        if (info.IsduResult.FunctionId != 0x0B)
        {
            return new MyResult { Result = false, ErrorMessage = message + "Function ID is not 0X0B" };
        }

        switch (info.IsduResult.IsduAnswer)
        {
            case IsduCommunicateStatus.NoServiceStarted:
                return MyResult.Failure(message + "No ISDU requested.");
            case IsduCommunicateStatus.NoServiceButBusy:
                return MyResult.Failure(message + "ISDU communicate status should not is \"0x01\"");
            case IsduCommunicateStatus.ServiceFailedNegativeAnswer:
            case IsduCommunicateStatus.ServiceFailed:
                // Both failed states append the device's own text for the error code and
                // additional error code.
                message += ioLinkDevice.GetErrorMessage(info.IsduResult.ErrorCode, info.IsduResult.AdditionalErrorCode);
                return MyResult.Failure(message);
            case IsduCommunicateStatus.ServiceOk:
                // A successful read passes only when the returned bytes match the expected raw
                // data byte for byte.
                var isEquals = info.IsduResult.DataArray.SequenceEqual(ioddParameter.RawData);
                if (!isEquals)
                {
                    return MyResult.Failure(Language.ProcessDataIdCompare);
                }

                return MyResult.OK();
            default:
                // An answer status outside the handled set fails the comparison.
                return MyResult.Failure(message + "ISDU answer status is not handled.");
        }
    }

    /// <summary>
    /// Callers pass a masked 2-bit value, so one of the four cases always applies; any other value
    /// would return an empty string.
    /// </summary>
    private string GetMode(int value)
    {
        string mode = string.Empty;
        switch (value)
        {
            case 0:
                mode = Language.Reserved;
                break;

            case 1:
                mode = Language.EventSingleShot;
                break;

            case 2:
                mode = Language.EventDisappears;
                break;

            case 3:
                mode = Language.EventAppears;
                break;
        }

        return mode;
    }

    /// <summary>
    /// Maps the 2-bit event type from the status code; callers mask the value to the range 0-3.
    /// </summary>
    private string GetType(int value)
    {
        string type = string.Empty;
        switch (value)
        {
            case 0:
                type = Language.Reserved;
                break;

            case 1:
                type = Language.Notification;
                break;

            case 2:
                type = Language.Warning;
                break;

            case 3:
                type = Language.Error;
                break;
        }

        return type;
    }

    /// <summary>
    /// Of the eight 3-bit values, 0 maps to Unknown and 4 to Application; all the others are
    /// Reserved.
    /// </summary>
    private string GetInstance(int value)
    {
        string instance = string.Empty;
        switch (value)
        {
            case 0:
                instance = Language.Unknown;
                break;

            case 1:
            case 2:
            case 3:
            case 5:
            case 6:
            case 7:
                instance = Language.Reserved;
                break;

            case 4:
                instance = Language.Application;
                break;
        }

        return instance;
    }

    /// <summary>
    /// One bit: 0 is Device and 1 is Master; the result also selects the IO-Link type used for the
    /// event lookup.
    /// </summary>
    private string GetSource(int value)
    {
        string source = string.Empty;
        switch (value)
        {
            case 0:
                source = Language.Device;
                break;

            case 1:
                source = Language.Master;
                break;
        }

        return source;
    }
}
