using System.Collections.Generic;
using System.IO;

namespace SolsaVel.Common.Communication.Protocol.DNP3
{
    /// <summary>
    /// One DNP3 data exchange table packed for the device, words high byte first: the session
    /// count and mode, MaxConnections sessions of 10 words (empty ones after the last session),
    /// a reserved word; the CRC16 (Modbus) of these bytes follows them in the device.
    /// </summary>
    public class Dnp3PackedDataExchange
    {
        public Dnp3PackedDataExchange(ushort maxConnections, ushort areaCode, byte id, string name)
        {
            MaxConnections = maxConnections;
            AreaCode = areaCode;
            Id = id;
            Name = name;
        }

        public ushort MaxConnections { get; set; }

        public ushort AreaCode { get; set; }

        public byte Id { get; set; }

        public string Name { get; set; }

        public ushort OpMode { get; set; }

        public ushort SessionCount => (ushort)Dnp3DataExchangeSessions.Count;

        public ushort Reserved644_645 { get; set; }

        public ushort CRC16Modbus { get; set; }

        public bool IsDownload { get; set; }

        public List<Dnp3PackedDataExchangeSession> Dnp3DataExchangeSessions { get; } = new List<Dnp3PackedDataExchangeSession>();

        public byte[] Pack()
        {
            using (var ms = new MemoryStream())
            {
                Dnp3PackedDataExchangeSession.Write(ms, SessionCount);
                Dnp3PackedDataExchangeSession.Write(ms, OpMode);
                var empty = new Dnp3PackedDataExchangeSession();
                for (int i = 0; i < MaxConnections; i++)
                {
                    var session = (i < Dnp3DataExchangeSessions.Count ? Dnp3DataExchangeSessions[i] : empty).Pack();
                    ms.Write(session, 0, session.Length);
                }
                Dnp3PackedDataExchangeSession.Write(ms, Reserved644_645);
                return ms.ToArray();
            }
        }
    }

    /// <summary>
    /// One DNP3 session of a data exchange table (10 words).
    /// </summary>
    public class Dnp3PackedDataExchangeSession
    {
        public ushort Enable { get; set; }
        public ushort RemoteSessionNumber { get; set; }
        public ushort RemoteDataType { get; set; }
        public ushort RemoteDataFormat { get; set; }
        public uint RemoteNodeNumber { get; set; }
        public ushort RemoteNodeQuantity { get; set; }
        public ushort LocalDeviceType { get; set; }
        public uint LocalStartAddress { get; set; }

        public byte[] Pack()
        {
            using (var ms = new MemoryStream())
            {
                Write(ms, Enable);
                Write(ms, RemoteSessionNumber);
                Write(ms, RemoteDataType);
                Write(ms, RemoteDataFormat);
                Write(ms, (ushort)(RemoteNodeNumber >> 16));
                Write(ms, (ushort)RemoteNodeNumber);
                Write(ms, RemoteNodeQuantity);
                Write(ms, LocalDeviceType);
                Write(ms, (ushort)(LocalStartAddress >> 16));
                Write(ms, (ushort)LocalStartAddress);
                return ms.ToArray();
            }
        }

        public void Unpack(byte[] data)
        {
            ushort Word(int at) => (ushort)((data[at] << 8) | data[at + 1]);
            Enable = Word(0);
            RemoteSessionNumber = Word(2);
            RemoteDataType = Word(4);
            RemoteDataFormat = Word(6);
            RemoteNodeNumber = ((uint)Word(8) << 16) | Word(10);
            RemoteNodeQuantity = Word(12);
            LocalDeviceType = Word(14);
            LocalStartAddress = ((uint)Word(16) << 16) | Word(18);
        }

        internal static void Write(Stream stream, ushort value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
