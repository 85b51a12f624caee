using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using PelreLin.DranoVel.Communication.ScopeProtocol.ExtendedMonitor;

namespace PelreLin.DranoVel.Communication.ScopeProtocol
{
    // The extended monitor of the tracer: 0x800F downloads what to sample, 0x8010 uploads the
    // samples. Frames as the other actions: station, function 0x42A1, action, data length, data,
    // words and double words high byte first.
    public partial class TracerProtocolHandler
    {
        /// <summary>
        /// The byte lengths of the controller's data types; the 0x8010 values are read with them.
        /// </summary>
        public ExtMonDataTypeConfig ExtMonDataTypeConfig { get; set; }

        /// <summary>
        /// 'Set Extended Monitor' packet: start address, mode, sampling scheme, sampling time, the
        /// device count, then per device its address (double word), data type, extend type and
        /// auxiliary data.
        /// </summary>
        public Byte[] GenFunc42xxAct800FReqPacket(ExtMonitorData extMonData)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x800F;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            UInt16 dataLength = (UInt16)(10 + extMonData.Devices.Count * 10);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)dataLength));

            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)extMonData.StartAddr));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)extMonData.Mode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)extMonData.SampMode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)extMonData.SampTime));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)extMonData.Devices.Count));
            foreach (ExtMonDevice device in extMonData.Devices)
            {
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int32)device.StartAddr));
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)device.DataType));
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)device.ExtendType));
                binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)device.AuxiliaryData));
            }
            return memoryStream.ToArray();
        }

        public void ParseFunc42xxAct800FResp(byte[] resp)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);
        }

        /// <summary>
        /// 'Get Extended Monitor Values' packet for the given mode.
        /// </summary>
        public Byte[] GenFunc42xxAct8010ReqPacket(ExtMonMode mode)
        {
            MemoryStream memoryStream = new MemoryStream();
            BinaryWriter binaryWriter = new BinaryWriter(memoryStream);

            binaryWriter.Write(stationNumber);
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)FunctionCode));
            UInt16 actionCode = 0x8010;
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)actionCode));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)2));
            binaryWriter.Write(IPAddress.HostToNetworkOrder((Int16)mode));
            return memoryStream.ToArray();
        }

        /// <summary>
        /// The samples of a 0x8010 reply: the sample count and the device count, then per sample
        /// its time stamp (8 bytes) and per device its data type and value, read with
        /// ExtMonDataTypeConfig's lengths.
        /// </summary>
        public void ParseFunc42xxAct8010Resp(byte[] resp, out List<ExtMonRegValue[]> samples)
        {
            samples = new List<ExtMonRegValue[]>();
            BinaryReader reader = new BinaryReader(new MemoryStream(resp));
            UInt16 connChkCode = 0;
            if (this.needToChkCommgrTwoBytes)
            {
                connChkCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            }
            Byte slaveID = reader.ReadByte();
            UInt16 functionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            UInt16 actTypeOrExceptionCode = (UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 recordLen = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            TracerRespErrorHandling(connChkCode, slaveID, functionCode, actTypeOrExceptionCode);

            Int16 sampleCount = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            Int16 deviceCount = IPAddress.NetworkToHostOrder(reader.ReadInt16());
            for (int sample = 0; sample < sampleCount; sample++)
            {
                long timestamp = IPAddress.NetworkToHostOrder(reader.ReadInt64());
                var values = new ExtMonRegValue[deviceCount];
                for (int device = 0; device < deviceCount; device++)
                {
                    var type = (ExtMonDataType)(UInt16)IPAddress.NetworkToHostOrder(reader.ReadInt16());
                    values[device] = new ExtMonRegValue
                    {
                        DataType = type,
                        Value = this.ExtMonDataTypeConfig != null ? this.ExtMonDataTypeConfig.GetValue(ref reader, type) : 0,
                        Timestamp = timestamp,
                    };
                }
                samples.Add(values);
            }
        }
    }
}
