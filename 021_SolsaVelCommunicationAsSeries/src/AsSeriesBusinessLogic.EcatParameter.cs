using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace SolsaVel.Communication.AsSeries
{
    // Written from the callers in 039 (EtherCATCommunication_AS) on the model of AhSeries.EcatParameterUpload:
    // the parameter table (header + 36-byte items) is written to program area 1025, the CPU runs it,
    // and the items are read back with the state the CPU reports for each.
    public abstract partial class AsSeriesBusinessLogic
    {
        public bool EcatParameterUpload(short slaveID, AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, AsEcatParameterData asEcatParameterData, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled, ref AsEcatParameterData uploadAsEcatParameterData)
        {
            if (!EcatParameterTransfer(slaveID, asStructureGetDeviceDataAndCheck, asEcatParameterData, descriptionNotify, progressNotify, isTaskCanceled, Language.CancelUpload, out var result))
            {
                return false;
            }
            uploadAsEcatParameterData = result;
            return true;
        }

        public bool EcatParameterDownload(short slaveID, AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, AsEcatParameterData asEcatParameterData, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled, out AsEcatParameterData confirmAsEcatParameterData)
        {
            return EcatParameterTransfer(slaveID, asStructureGetDeviceDataAndCheck, asEcatParameterData, descriptionNotify, progressNotify, isTaskCanceled, Language.CancelDownload, out confirmAsEcatParameterData);
        }

        private bool EcatParameterTransfer(short slaveID, AsStructureGetDeviceDataAndCheck asStructureGetDeviceDataAndCheck, AsEcatParameterData asEcatParameterData, Action<string> descriptionNotify, Action<int> progressNotify, ReferenceBool isTaskCanceled, string cancelMessage, out AsEcatParameterData resultData)
        {
            resultData = new AsEcatParameterData();
            try
            {
                if (!_communication.IsConnected())
                {
                    IsKeepCommunication = true;
                    _communication.Open();
                }

                if (!CheckEcatMachineCode(slaveID, asStructureGetDeviceDataAndCheck))
                {
                    return false;
                }

                if (!GetSystemData(slaveID, out var asSystemData))
                {
                    return false;
                }

                if (asSystemData.CPUModuleStatus == ModuleStatus.RUN)
                {
                    if (MyRestrictMessageBox.ShowDialog(Language.TempStopStatus, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                    {
                        return CommunicationFailedOrCancelled(Language.CancelDownload);
                    }

                    if (!SetCpuOperationStatus(slaveID, OperationStatus.STOP, false))
                    {
                        return false;
                    }

                    Thread.Sleep(100);
                }

                if (!GetAccessCode(slaveID, out var accessCode))
                {
                    return false;
                }

                var items = asEcatParameterData.ParameterDataItemList;
                int numberOfPacket = (items.Count + MAX_WRITE_ECAT_PARAMETER_COUNT - 1) / MAX_WRITE_ECAT_PARAMETER_COUNT;
                for (int i = 0; i < numberOfPacket; i++)
                {
                    // Packet 0 carries the header before its items, so later packets are shifted by its length.
                    int beginAddr = i * MAX_WRITE_ECAT_PARAMETER_COUNT * ECAT_PARAMETER_DATA_LENGTH;
                    if (i != 0)
                    {
                        beginAddr += ECAT_PARAMETER_HEADER_LENGTH;
                    }
                    int count = i == numberOfPacket - 1 ? items.Count - i * MAX_WRITE_ECAT_PARAMETER_COUNT : MAX_WRITE_ECAT_PARAMETER_COUNT;

                    byte[] packet;
                    using (var ms = new MemoryStream())
                    using (var writer = new BinaryWriter(ms))
                    {
                        if (i == 0)
                        {
                            writer.Write(asEcatParameterData.ParameterNumber.ReverseBytes());
                            writer.Write(asEcatParameterData.Reserve);
                            writer.Write(asEcatParameterData.HeaderChecksum.ReverseBytes());
                            writer.Write(asEcatParameterData.ParameterDataChecksum.ReverseBytes());
                        }
                        for (int j = 0; j < count; j++)
                        {
                            var item = items[i * MAX_WRITE_ECAT_PARAMETER_COUNT + j];
                            writer.Write(item.NodeId.ReverseBytes());
                            writer.Write(item.ObjectIndex.ReverseBytes());
                            writer.Write(item.ObjectSubindex.ReverseBytes());
                            writer.Write(item.Data);
                            writer.Write(item.BaseDataTypes.ReverseBytes());
                            writer.Write(item.ReadWriteCommand);
                            writer.Write(item.ReadWriteStatue);
                            writer.Write(item.Reserve);
                        }
                        packet = ms.ToArray();
                    }

                    if (!SendWithAccessCode(slaveID, ref accessCode, isTaskCanceled, cancelMessage,
                        code => _communication.AsPacketFactory.Set4212FuncParams(slaveID, code, 1025, beginAddr), packet))
                    {
                        return false;
                    }
                    progressNotify?.Invoke(10 + (i + 1) * (40 / numberOfPacket));
                }

                // Run the table.
                if (!SendWithAccessCode(slaveID, ref accessCode, isTaskCanceled, cancelMessage,
                    code => _communication.AsPacketFactory.Set4212FuncParamsAreaCode0003(slaveID, code), null))
                {
                    return false;
                }

                // The CPU reports the size it took in words; the transfer is done when it matches what was written.
                uint restoreQuantity = (uint)(ECAT_PARAMETER_HEADER_LENGTH + items.Count * ECAT_PARAMETER_DATA_LENGTH);
                for (int retry = 0; ; retry++)
                {
                    if (!SendWithAccessCode(slaveID, ref accessCode, isTaskCanceled, cancelMessage,
                        code => _communication.AsPacketFactory.Set4212FuncParamsAreaCode0002(slaveID, code), null))
                    {
                        return false;
                    }
                    if (_communication.AsPacketFactory.ResponseBlock.RestoreQuantity * 2 == restoreQuantity)
                    {
                        break;
                    }
                    if (retry + 1 >= MAX_RETRY_COUNT)
                    {
                        return CommunicationFailedOrCancelled(Language.WordCountIncorrect);
                    }
                    Thread.Sleep(100);
                }

                ReleaseAccessCode(slaveID, accessCode);
                _communication.AsPacketFactory.Set4211FuncParams(slaveID, 1025, 0, ECAT_PARAMETER_HEADER_LENGTH);
                var response = _communication.SendAndReceive(_communication.AsPacketFactory.Pack(null, 0));
                if (response.Length == 0 || !_communication.AsPacketFactory.Unpack(response))
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                using (var ms = new MemoryStream(_communication.AsPacketFactory.ResponseBlock.Data))
                using (var reader = new BinaryReader(ms))
                {
                    resultData.ParameterNumber = reader.ReadUInt64().ReverseBytes();
                }

                // An item in state 1 is still being processed: read the list again until none is.
                for (int retry = 0; retry < MAX_RETRY_COUNT; retry++)
                {
                    if (isTaskCanceled.Value)
                    {
                        return CommunicationFailedOrCancelled(cancelMessage);
                    }
                    var result = GetParameterDataItemList(slaveID, (int)resultData.ParameterNumber, descriptionNotify, progressNotify, isTaskCanceled);
                    if (!result.Result)
                    {
                        return CommunicationFailedOrCancelled(result.ErrorMessage);
                    }
                    resultData.ParameterDataItemList = result.ReturnValue;
                    if (!result.ReturnValue.Any(x => x.ReadWriteStatue == 1))
                    {
                        break;
                    }
                    Thread.Sleep(3000);
                }
            }
            catch (Exception e)
            {
                return CommunicationFailedOrCancelled(e.Message);
            }

            _communication.Close();
            IsKeepCommunication = false;
            return true;
        }

        /// <summary>
        /// Sends one 0x4212 request; on the access-code error (0xC212/0x7203) a fresh code is taken and the
        /// request is sent again, at most MAX_RETRY_COUNT times.
        /// </summary>
        private bool SendWithAccessCode(short slaveID, ref ushort accessCode, ReferenceBool isTaskCanceled, string cancelMessage, Action<int> setParams, byte[] data)
        {
            for (int retry = 0; retry < MAX_RETRY_COUNT; retry++)
            {
                if (isTaskCanceled.Value)
                {
                    ReleaseAccessCode(slaveID, accessCode);
                    return CommunicationFailedOrCancelled(cancelMessage);
                }
                setParams(accessCode);
                var response = _communication.SendAndReceive(_communication.AsPacketFactory.Pack(data, data?.Length ?? 0));
                if (response.Length == 0)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                if (_communication.AsPacketFactory.Unpack(response))
                {
                    return true;
                }
                if (_communication.AsPacketFactory.ResponseBlock.FuncCode != 0xC212 || _communication.AsPacketFactory.ResponseBlock.ExceptCode != 0x7203)
                {
                    return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
                }
                if (!GetAccessCode(slaveID, out accessCode))
                {
                    return false;
                }
            }
            return CommunicationFailedOrCancelled(_communication.AsPacketFactory.GetLastError());
        }
    }
}
