using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Communication.Protocol.IO_Link
{
    /// <summary>
    /// An IO-Link master in the rack (BID, SID) of a station, and what a scan found on its ports.
    /// </summary>
    public class ScanMasterInfo
    {
        /// <summary> The scan status word holds two bits a port. </summary>
        private const int MAX_PORT_COUNT = 8;

        public ScanMasterInfo(int bid, int sid, int slaveId, int portCount)
        {
            BID = bid;
            SID = sid;
            SlaveId = slaveId;
            PortCount = portCount;
            ScanPortInfoList = Enumerable.Range(0, portCount).Select(i => new ScanPortInfo { PortIndex = (byte)i }).ToList();
        }

        public int BID { get; }

        public int SID { get; }

        public int SlaveId { get; }

        public int PortCount { get; }

        public List<ScanPortInfo> ScanPortInfoList { get; }

        /// <summary>
        /// The scan trigger word: one bit a port to scan, or none to cancel the scan. Null when
        /// the master has more ports than the status word can report.
        /// </summary>
        public byte[] ScanPack(bool isCancel)
        {
            if (PortCount > MAX_PORT_COUNT)
            {
                return null;
            }
            return DeviceSetting.Word(isCancel ? 0 : (1 << PortCount) - 1);
        }

        /// <summary> Takes each port's status (ScanDeviceStatus) from its two bits of the status word. </summary>
        public MyResult ScanStatusUnpack(byte[] data)
        {
            if (data == null || data.Length < 2)
            {
                return new MyResult { Result = false, ErrorMessage = "Scan status is incomplete." };
            }
            int status = DeviceSetting.Word(data, 0);
            foreach (var port in ScanPortInfoList)
            {
                port.ScanStatus.DeviceStatus = (ScanDeviceStatus)((status >> (2 * port.PortIndex)) & 0x3);
            }
            return new MyResult { Result = true };
        }
    }

    public class UploadMasterInfo
    {
        public UploadMasterInfo(int bid, int sid, int slaveId, int portCount)
        {
            BID = bid;
            SID = sid;
            SlaveId = slaveId;
            PortCount = portCount;
            UploadPortInfoList = new List<UploadPortInfo>(new UploadPortInfo[portCount]);
        }

        public int BID { get; }

        public int SID { get; }

        public int SlaveId { get; }

        public int PortCount { get; }

        public List<UploadPortInfo> UploadPortInfoList { get; }
    }

    public class UploadPortInfo
    {
        public UploadPortInfo(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; }

        public DeviceSetting DeviceSetting { get; set; }
    }

    public class DownloadMasterInfo
    {
        public DownloadMasterInfo(int bid, int sid, int slaveId, int portCount)
        {
            BID = bid;
            SID = sid;
            SlaveId = slaveId;
            PortCount = portCount;
            DownloadPortInfoList = new List<DownloadPortInfo>(new DownloadPortInfo[portCount]);
        }

        public int BID { get; }

        public int SID { get; }

        public int SlaveId { get; }

        public int PortCount { get; }

        public List<DownloadPortInfo> DownloadPortInfoList { get; }
    }

    public class DownloadPortInfo
    {
        public DownloadPortInfo(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; }

        public DeviceSetting DeviceSetting { get; set; }

        public ProcessData ProcessDataInput { get; set; }

        public ProcessData ProcessDataOutput { get; set; }

        public CheckOnlineConditionInfo CheckOnlineCondition { get; set; }
    }

    /// <summary>
    /// What the master checks before a port's device goes online: the checksum of the device's
    /// settings, read at the given ISDU subindex (1 unless the device is known: this tree's own default).
    /// </summary>
    public class CheckOnlineConditionInfo
    {
        public CheckOnlineConditionInfo(byte portIndex)
        {
            PortIndex = portIndex;
        }

        public byte PortIndex { get; }

        public uint Checksum { get; set; }

        public byte Subindex { get; set; } = 1;
    }

    /// <summary>
    /// The process data mapping of one port and direction: where each IODD bit field goes in the
    /// controller's data.
    /// </summary>
    public class ProcessData
    {
        /// <summary> Items a write carries. </summary>
        private const int MAX_ITEM_COUNT_PER_PACKET = 20;

        public ProcessData(DeviceRangeInOut deviceRangeInOut)
        {
            DeviceRangeInOut = deviceRangeInOut;
        }

        public DeviceRangeInOut DeviceRangeInOut { get; }

        public byte PortIndex { get; set; }

        public List<ProcessDataItem> ProcessDataItemList { get; } = new List<ProcessDataItem>();

        /// <summary>
        /// One write a group of items: port, direction, index of the first item, item count, then
        /// five words an item (IODD position and bit, controller position and bit, bit length).
        /// </summary>
        public List<byte[]> ProcessDataListPacket()
        {
            var packets = new List<byte[]>();
            for (int first = 0; first < ProcessDataItemList.Count; first += MAX_ITEM_COUNT_PER_PACKET)
            {
                var items = ProcessDataItemList.Skip(first).Take(MAX_ITEM_COUNT_PER_PACKET).ToList();
                var packet = new List<byte> { PortIndex, (byte)DeviceRangeInOut, (byte)first, (byte)items.Count };
                foreach (var item in items)
                {
                    packet.AddRange(DeviceSetting.Word(item.IoddAddress.StartPosition));
                    packet.AddRange(DeviceSetting.Word(item.IoddAddress.BitOffset));
                    packet.AddRange(DeviceSetting.Word(item.PlcAddress.StartPosition));
                    packet.AddRange(DeviceSetting.Word(item.PlcAddress.BitOffset));
                    packet.AddRange(DeviceSetting.Word(item.BitLength));
                }
                packets.Add(packet.ToArray());
            }
            return packets;
        }
    }

    public class ProcessDataItem
    {
        public ProcessDataAddress IoddAddress { get; } = new ProcessDataAddress();

        public ProcessDataAddress PlcAddress { get; } = new ProcessDataAddress();

        public ushort BitLength { get; set; }
    }

    public class ProcessDataAddress
    {
        public ushort StartPosition { get; set; }

        public ushort BitOffset { get; set; }
    }

    public enum IsduCommunicateStatus : byte
    {
        None = 0,
        Read_OK = 1,
        Write_OK = 2,
        // Members that the AS device view (006) names.
        Busy,
        NgAnswer,
        NoServiceButBusy,
        NoServiceStarted,
        ParaError,
        ServiceFailed,
        ServiceFailedNegativeAnswer,
        ServiceOk,
        Success,
        BusyRejected,
        NegativeAcknowledge,
        NoResponse,
        PacketNotRequested,
        PositiveAcknowledgeWithData,
    }

    /// <summary>
    /// An ISDU read or write of one parameter (index, subindex) of the device on a port.
    /// </summary>
    public class IsduCommunicateInfo
    {
        /// <summary> The longest ISDU data. </summary>
        private const int MAX_DATA_LENGTH = 232;

        private readonly byte[] _writeData;

        /// <summary> A read of dataByteLength bytes. </summary>
        public IsduCommunicateInfo(int bid, int sid, int slaveId, byte portIndex, uint index, uint subindex, int dataByteLength)
        {
            BID = bid;
            SID = sid;
            SlaveId = slaveId;
            PortIndex = portIndex;
            Index = index;
            Subindex = subindex;
            DataByteLength = dataByteLength;
        }

        /// <summary> A write of data. </summary>
        public IsduCommunicateInfo(int bid, int sid, int slaveId, byte portIndex, uint index, uint subindex, byte[] data)
            : this(bid, sid, slaveId, portIndex, index, subindex, data.Length)
        {
            _writeData = data;
        }

        public int BID { get; }

        public int SID { get; }

        public int SlaveId { get; }

        public byte PortIndex { get; }

        public uint Index { get; }

        public uint Subindex { get; }

        public int DataByteLength { get; }

        public IsduResult IsduResult { get; private set; } = new IsduResult();

        /// <summary> Port, read (0) or write (1), index (word), subindex, length, then the data written. </summary>
        public MyResult<byte[]> GetIsduRequest()
        {
            if (Index > ushort.MaxValue || Subindex > byte.MaxValue || DataByteLength > MAX_DATA_LENGTH)
            {
                return new MyResult<byte[]> { Result = false, ErrorMessage = "ISDU index, subindex or length out of range." };
            }
            var request = new List<byte> { PortIndex, (byte)(_writeData == null ? 0 : 1) };
            request.AddRange(DeviceSetting.Word((int)Index));
            request.Add((byte)Subindex);
            request.Add((byte)DataByteLength);
            request.AddRange(_writeData ?? new byte[0]);
            return new MyResult<byte[]> { Result = true, ReturnValue = request.ToArray() };
        }

        /// <summary> The answer: function id, status, error code, additional error code, length, data. </summary>
        public void SetIsduResult(byte[] data)
        {
            int length = data.Length < 5 ? 0 : System.Math.Min(data[4], data.Length - 5);
            IsduResult = new IsduResult
            {
                FunctionId = data.Length > 0 ? data[0] : (byte)0,
                IsduAnswer = data.Length > 1 ? (IsduCommunicateStatus)data[1] : IsduCommunicateStatus.None,
                ErrorCode = data.Length > 2 ? data[2] : (byte)0,
                AdditionalErrorCode = data.Length > 3 ? data[3] : (byte)0,
                DataArray = data.Skip(5).Take(length).ToArray(),
            };
        }
    }

    public class IsduResult
    {
        public byte FunctionId { get; set; }

        public IsduCommunicateStatus IsduAnswer { get; set; }

        public byte ErrorCode { get; set; }

        public byte AdditionalErrorCode { get; set; }

        public byte[] DataArray { get; set; } = new byte[0];
    }
}
