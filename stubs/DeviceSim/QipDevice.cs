// Stand-in for a controller that speaks QIP (function 0x47) inside Modbus TCP: a server on 127.0.0.1
// that keeps a device status table (read device status, 0x14, answered word by word high byte first;
// write one status word, 0x15, answered with the result ModeResult, 0 when taken)
// and a parameter file (write device parameter file, 0x17, answered with the count written), and
// answers read device identification (0x2B / 0x0E) with objects from 0x80 on encrypted in the form
// QipKey.Decrypt takes (two seed bytes, then the text). Other requests get an exception reply.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceSim
{
    public class QipDevice : IDisposable
    {
        private readonly TcpListener listener;

        public QipDevice(byte unitId = 1)
        {
            UnitId = unitId;
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public byte UnitId { get; }

        /// <summary>Device status table, by word address.</summary>
        public ushort[] StatusTable { get; } = new ushort[256];

        /// <summary>Parameter file memory, by byte address.</summary>
        public byte[] ParameterFile { get; } = new byte[4096];

        public Dictionary<byte, string> Identification { get; } = new Dictionary<byte, string>();

        /// <summary>The result word that answers a status word write (0x15); the word is written only when 0.</summary>
        public ushort ModeResult { get; set; }

        /// <summary>The number of status word writes (0x15) received.</summary>
        public int ModeWrites { get; private set; }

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
                        var pdu = ReadExactly(stream, ((header[4] << 8) | header[5]) - 1);
                        if (header[6] != UnitId)
                        {
                            continue;
                        }
                        byte[] reply;
                        lock (this)
                        {
                            reply = Answer(pdu);
                        }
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

        private byte[] Answer(byte[] pdu)
        {
            if (pdu.Length >= 7 && pdu[0] == 0x47 && pdu[1] == 0x01 && pdu[2] == 0x14)
            {
                int address = (pdu[3] << 8) | pdu[4];
                int length = (pdu[5] << 8) | pdu[6];
                if (address + (length + 1) / 2 > StatusTable.Length)
                {
                    return new byte[] { 0xC7, 0x02 };
                }
                var reply = new byte[5 + length];
                reply[0] = 0x47; reply[1] = 0x01; reply[2] = 0x14;
                reply[3] = (byte)(length >> 8); reply[4] = (byte)length;
                for (int i = 0; i < length; i++)
                {
                    ushort word = StatusTable[address + i / 2];
                    reply[5 + i] = (byte)(i % 2 == 0 ? word >> 8 : word);
                }
                return reply;
            }
            if (pdu.Length >= 9 && pdu[0] == 0x47 && pdu[1] == 0x01 && pdu[2] == 0x15)
            {
                // Two zero bytes, the word address, the word.
                ModeWrites++;
                if (ModeResult == 0)
                {
                    StatusTable[(pdu[5] << 8) | pdu[6]] = (ushort)((pdu[7] << 8) | pdu[8]);
                }
                return new byte[] { 0x47, 0x01, 0x15, 0x00, 0x02, (byte)(ModeResult >> 8), (byte)ModeResult };
            }
            if (pdu.Length >= 8 && pdu[0] == 0x47 && pdu[1] == 0x01 && pdu[2] == 0x17)
            {
                // The byte count covers the 4-byte start address before the data.
                int count = ((pdu[3] << 8) | pdu[4]) - 4;
                int address = (pdu[5] << 24) | (pdu[6] << 16) | (pdu[7] << 8) | pdu[8];
                if (count < 0 || 9 + count > pdu.Length || address < 0 || address + count > ParameterFile.Length)
                {
                    return new byte[] { 0xC7, 0x02 };
                }
                Array.Copy(pdu, 9, ParameterFile, address, count);
                return new byte[] { 0x47, 0x01, 0x17, 0x00, 0x02, (byte)(count >> 8), (byte)count };
            }
            if (pdu.Length >= 4 && pdu[0] == 0x2B && pdu[1] == 0x0E)
            {
                var objects = new MemoryStream();
                byte number = 0;
                foreach (var item in Identification)
                {
                    if (item.Key < pdu[3] || (pdu[2] == 4 && item.Key != pdu[3]))
                    {
                        continue;
                    }
                    var value = Encoding.ASCII.GetBytes(item.Value);
                    if (item.Key >= 0x80)
                    {
                        value = Encrypt(value, (ushort)(item.Key * 257 + value.Length));
                    }
                    objects.WriteByte(item.Key);
                    objects.WriteByte((byte)value.Length);
                    objects.Write(value, 0, value.Length);
                    number++;
                }
                if (number == 0)
                {
                    return new byte[] { 0xAB, 0x02 };
                }
                var head = new byte[] { 0x2B, 0x0E, pdu[2], 0x83, 0x00, 0x00, number };
                var ident = new byte[head.Length + objects.Length];
                head.CopyTo(ident, 0);
                objects.ToArray().CopyTo(ident, head.Length);
                return ident;
            }
            return new byte[] { (byte)(pdu[0] | 0x80), 0x01 };
        }

        /// <summary>
        /// The reverse of QipKey.Decrypt: the seed as the first two bytes, then each byte mixed
        /// with the key bytes that the seed starts and the previous byte carries on.
        /// </summary>
        public static byte[] Encrypt(byte[] plain, ushort seed)
        {
            var result = new byte[plain.Length + 2];
            result[0] = (byte)(seed >> 8);
            result[1] = (byte)seed;
            ushort key = (ushort)((seed >> 5 | seed << 11) + 25873);
            byte keyH = (byte)(key >> 8);
            byte keyL = (byte)key;
            for (int i = 0; i < plain.Length; i++)
            {
                byte tmp = (byte)(plain[i] ^ keyH);
                result[2 + i] = (byte)(tmp ^ keyL);
                keyH = (byte)(tmp + 149);
                keyL = (byte)(keyL ^ keyL >> 2);
            }
            return result;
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
