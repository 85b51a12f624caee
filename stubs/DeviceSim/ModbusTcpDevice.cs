// Stand-in for a controller on Modbus TCP: a server on 127.0.0.1 that keeps holding registers
// and answers read (0x03), write single (0x06) and write multiple (0x10) requests from them,
// keeps coils for read coils (0x01) and write single coil (0x05), and
// read device identification (0x2B / 0x0E) from its identification objects;
// other functions get the exception "illegal function".
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceSim
{
    public class ModbusTcpDevice : IDisposable
    {
        private readonly TcpListener listener;
        private readonly ushort[] registers = new ushort[65536];
        private readonly bool[] coils = new bool[65536];

        public ModbusTcpDevice(int port = 0, byte unitId = 1)
        {
            UnitId = unitId;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public byte UnitId { get; }

        /// <summary>
        /// The device identification objects (id -> text) that function 0x2B / MEI 0x0E reads.
        /// </summary>
        public System.Collections.Generic.Dictionary<byte, string> Identification { get; } = new System.Collections.Generic.Dictionary<byte, string>();

        public ushort this[int address]
        {
            get { lock (registers) { return registers[address]; } }
            set { lock (registers) { registers[address] = value; } }
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (var stream = client.GetStream())
            {
                try
                {
                    while (true)
                    {
                        var header = ReadExactly(stream, 7);
                        int length = (header[4] << 8) | header[5];
                        var pdu = ReadExactly(stream, length - 1);
                        if (header[6] != UnitId)
                        {
                            continue;
                        }
                        var reply = Answer(pdu);
                        var frame = new byte[7 + reply.Length];
                        Array.Copy(header, frame, 4);
                        frame[4] = (byte)((reply.Length + 1) >> 8);
                        frame[5] = (byte)(reply.Length + 1);
                        frame[6] = UnitId;
                        Array.Copy(reply, 0, frame, 7, reply.Length);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (IOException)
                {
                    // The master closed the connection.
                }
            }
        }

        protected virtual byte[] Answer(byte[] pdu)
        {
            if (pdu.Length < 5)
            {
                Array.Resize(ref pdu, 5);
            }
            int address = (pdu[1] << 8) | pdu[2];
            int value = (pdu[3] << 8) | pdu[4];
            switch (pdu[0])
            {
                case 0x01:
                    var status = new byte[2 + (value + 7) / 8];
                    status[0] = 0x01;
                    status[1] = (byte)(status.Length - 2);
                    lock (coils)
                    {
                        for (int i = 0; i < value; i++)
                        {
                            if (coils[address + i])
                            {
                                status[2 + i / 8] |= (byte)(1 << (i % 8));
                            }
                        }
                    }
                    return status;
                case 0x05:
                    lock (coils) { coils[address] = value == 0xFF00; }
                    return pdu;
                case 0x03:
                    var read = new byte[2 + value * 2];
                    read[0] = 0x03;
                    read[1] = (byte)(value * 2);
                    for (int i = 0; i < value; i++)
                    {
                        read[2 + i * 2] = (byte)(this[address + i] >> 8);
                        read[3 + i * 2] = (byte)this[address + i];
                    }
                    return read;
                case 0x06:
                    this[address] = (ushort)value;
                    return pdu;
                case 0x10:
                    for (int i = 0; i < value; i++)
                    {
                        this[address + i] = (ushort)((pdu[6 + i * 2] << 8) | pdu[7 + i * 2]);
                    }
                    return new byte[] { 0x10, pdu[1], pdu[2], pdu[3], pdu[4] };
                case 0x2B:
                    // Read code 1/2 (basic/regular stream) from the given object id on; 4 reads one object.
                    var objects = new MemoryStream();
                    byte count = 0;
                    lock (Identification)
                    {
                        foreach (var item in Identification)
                        {
                            if (pdu[1] != 0x0E || item.Key < pdu[3] || (pdu[2] == 4 && item.Key != pdu[3]))
                            {
                                continue;
                            }
                            var text = System.Text.Encoding.ASCII.GetBytes(item.Value);
                            objects.WriteByte(item.Key);
                            objects.WriteByte((byte)text.Length);
                            objects.Write(text, 0, text.Length);
                            count++;
                        }
                    }
                    if (pdu[1] != 0x0E || count == 0)
                    {
                        return new byte[] { 0xAB, 0x02 };
                    }
                    var head = new byte[] { 0x2B, 0x0E, pdu[2], pdu[2], 0x00, 0x00, count };
                    var ident = new byte[head.Length + objects.Length];
                    head.CopyTo(ident, 0);
                    objects.ToArray().CopyTo(ident, head.Length);
                    return ident;
                default:
                    return new byte[] { (byte)(pdu[0] | 0x80), 0x01 };
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (int read = 0; read < count;)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                {
                    throw new IOException("Connection closed");
                }
                read += n;
            }
            return buffer;
        }
    }
}
