// Stand-in for an AH/AS series controller on Modbus TCP: a server on 127.0.0.1 that answers the
// controller protocol (function 0x42: command, byte count, fields, data; words high byte first)
// from the memory it keeps: 0x21 reads words of a memory area of the CPU, 0x54 of a module
// (rack, slot). Other commands get the exception reply 0xC2 with code 0x0001.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceSim
{
    public class AhDevice : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Dictionary<(int, int), ushort> memory = new Dictionary<(int, int), ushort>();
        private readonly Dictionary<(int, int, int, int), ushort> moduleMemory = new Dictionary<(int, int, int, int), ushort>();

        public AhDevice(int port = 0, byte unitId = 0)
        {
            UnitId = unitId;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public byte UnitId { get; }

        /// <summary>A word of a memory area.</summary>
        public ushort this[int area, int address]
        {
            get { lock (memory) { return memory.TryGetValue((area, address), out var value) ? value : (ushort)0; } }
            set { lock (memory) { memory[(area, address)] = value; } }
        }

        /// <summary>A word of a memory area of the module in that rack and slot.</summary>
        public void SetModuleWord(int rack, int slot, int area, int address, ushort value)
        {
            lock (moduleMemory) { moduleMemory[(rack, slot, area, address)] = value; }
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
                        var header = ReadExactly(stream, 6);
                        var body = ReadExactly(stream, (header[4] << 8) | header[5]);
                        if (body.Length < 1 || body[0] != UnitId)
                        {
                            continue;
                        }
                        var reply = Answer(body);
                        var frame = new byte[6 + reply.Length];
                        Array.Copy(header, frame, 4);
                        frame[4] = (byte)(reply.Length >> 8);
                        frame[5] = (byte)reply.Length;
                        Array.Copy(reply, 0, frame, 6, reply.Length);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (IOException)
                {
                    // The master closed the connection.
                }
            }
        }

        /// <summary>The answer to a 0x42 command: unit, 0x42, command, byte count (2), data.</summary>
        protected byte[] Reply(byte command, byte[] data)
        {
            var reply = new byte[5 + data.Length];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = command;
            reply[3] = (byte)(data.Length >> 8);
            reply[4] = (byte)data.Length;
            data.CopyTo(reply, 5);
            return reply;
        }

        /// <summary>body: unit, 0x42, command, byte count, fields.</summary>
        protected virtual byte[] Answer(byte[] body)
        {
            byte command = body.Length > 2 ? body[2] : (byte)0;
            if (body.Length < 5 || body[1] != 0x42)
            {
                return new byte[] { UnitId, (byte)(body.Length > 1 ? body[1] | 0x80 : 0x80), 0x01 };
            }
            var words = new List<ushort>();
            switch (command)
            {
                case 0x21: // area (2), address (4), word count (2)
                    int area = Word(body, 5), address = Long(body, 7), count = Word(body, 11);
                    for (int i = 0; i < count; i++)
                        words.Add(this[area, address + i]);
                    break;
                case 0x54: // rack (2), slot (2), area (2), address (4), word count (2); the reply starts with the count
                    int rack = Word(body, 5), slot = Word(body, 7), moduleArea = Word(body, 9), start = Long(body, 11), length = Word(body, 15);
                    words.Add((ushort)length);
                    lock (moduleMemory)
                        for (int i = 0; i < length; i++)
                            words.Add(moduleMemory.TryGetValue((rack, slot, moduleArea, start + i), out var value) ? value : (ushort)0);
                    break;
                default:
                    return new byte[] { UnitId, 0xC2, command, 0x00, 0x01 };
            }
            var reply = new byte[5 + words.Count * 2];
            reply[0] = UnitId;
            reply[1] = 0x42;
            reply[2] = command;
            reply[3] = (byte)((words.Count * 2) >> 8);
            reply[4] = (byte)(words.Count * 2);
            for (int i = 0; i < words.Count; i++)
            {
                reply[5 + i * 2] = (byte)(words[i] >> 8);
                reply[6 + i * 2] = (byte)words[i];
            }
            return reply;
        }

        private static int Word(byte[] data, int offset) => (data[offset] << 8) | data[offset + 1];

        private static int Long(byte[] data, int offset) => (data[offset] << 24) | (data[offset + 1] << 16) | (data[offset + 2] << 8) | data[offset + 3];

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
