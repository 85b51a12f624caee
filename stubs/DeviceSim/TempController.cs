// Stand-in for a temperature controller on Modbus TCP: holding registers answered for read (0x03),
// write single (0x06) and write multiple (0x10); report server id (0x11) gives its identification
// words. Writing the run/stop register (0x1068) runs or stops the controller, and the LED status
// word (0x102E) shows it: bit 0 run, bit 3 output 1 (heating while running and PV < SV).
// Coils: read (0x01) and write single (0x05); switching the auto-tuning coil (0x0813) on starts a
// tuning run that switches it off again after TuningTime.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceSim
{
    public class TempController : IDisposable
    {
        public const int PresentValue = 0x1000, SetValue = 0x1001, LedStatus = 0x102E, RunStop = 0x1068, AutoTuning = 0x0813;
        private readonly TcpListener listener;
        private readonly ushort[] registers = new ushort[65536];
        private readonly bool[] coils = new bool[65536];
        private DateTime tuningEnd;

        public TimeSpan TuningTime { get; set; } = TimeSpan.FromMilliseconds(300);

        private bool Coil(int address)
        {
            if (address == AutoTuning && coils[address] && DateTime.Now >= tuningEnd)
            {
                coils[address] = false;
            }
            return coils[address];
        }

        /// <param name="productClass">third identification word (2: temperature controller); productCode: fourth.</param>
        public TempController(short productClass = 2, short productCode = 2)
        {
            Identification = new[] { (short)0, (short)0, productClass, productCode, (short)0x0100 };
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public short[] Identification { get; }

        public ushort this[int address]
        {
            get { lock (registers) { return address == LedStatus ? Led() : registers[address]; } }
            set { lock (registers) { registers[address] = value; } }
        }

        private ushort Led()
        {
            bool run = registers[RunStop] == 1;
            return (ushort)((run ? 1 : 0) | (run && (short)registers[PresentValue] < (short)registers[SetValue] ? 8 : 0));
        }

        public void Dispose() => listener.Stop();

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
                        var header = Read(stream, 7);
                        var pdu = Read(stream, ((header[4] << 8) | header[5]) - 1);
                        var reply = Answer(pdu);
                        var frame = new byte[7 + reply.Length];
                        Array.Copy(header, frame, 4);
                        frame[4] = (byte)((reply.Length + 1) >> 8);
                        frame[5] = (byte)(reply.Length + 1);
                        frame[6] = header[6];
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
            if (pdu[0] == 0x11)
            {
                var id = new byte[2 + Identification.Length * 2 + 1];
                id[0] = 0x11;
                id[1] = (byte)(id.Length - 2);
                for (int i = 0; i < Identification.Length; i++)
                {
                    id[2 + i * 2] = (byte)(Identification[i] >> 8);
                    id[3 + i * 2] = (byte)Identification[i];
                }
                id[id.Length - 1] = 0xFF;
                return id;
            }
            Array.Resize(ref pdu, Math.Max(pdu.Length, 5));
            int address = (pdu[1] << 8) | pdu[2];
            int value = (pdu[3] << 8) | pdu[4];
            switch (pdu[0])
            {
                case 0x01:
                    var status = new byte[2 + (value + 7) / 8];
                    status[0] = 0x01;
                    status[1] = (byte)(status.Length - 2);
                    lock (registers)
                    {
                        for (int i = 0; i < value; i++)
                        {
                            status[2 + i / 8] |= (byte)(Coil(address + i) ? 1 << (i % 8) : 0);
                        }
                    }
                    return status;
                case 0x05:
                    lock (registers)
                    {
                        coils[address] = value == 0xFF00;
                        tuningEnd = DateTime.Now + TuningTime;
                    }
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
                default:
                    return new byte[] { (byte)(pdu[0] | 0x80), 0x01 };
            }
        }

        private static byte[] Read(Stream stream, int count)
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
