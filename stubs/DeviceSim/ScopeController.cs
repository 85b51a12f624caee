// Stand-in for a controller's data tracer and data logger, reached through the communication
// manager on 127.0.0.1: one request per TCP connection (read to the end), one reply, then close.
// Function 0x42A1 carries the logger's actions 0x0000-0x000E and the tracer's 0x8000-0x800E; 0x4229
// reads the CPU module. A "v1" controller returns an empty parameter table (so the programs use the
// V1 actions), a "v2" one returns its table. What is downloaded is kept and uploaded again; sampled
// values are computed from the device addresses: value = address + record number (reals as
// IEEE bits), bits alternate.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceSim
{
    public sealed class ScopeController : IDisposable
    {
        private const ushort ScopeFunction = 0x42A1;
        private const ushort CpuInfoFunction = 0x4229;
        private const ushort ExcpNoDeviceOrSampleParamsDefined = 0x8a01;
        private const ushort ExcpInvalidDataTypeOrActType = 0x8209;
        /// <summary>Records returned for one device by an upload of triggered values.</summary>
        public const int RecordCount = 10;

        private readonly TcpListener listener;
        private readonly Thread thread;
        private readonly bool v2;
        private readonly Scope tracer = new Scope(), logger = new Scope();

        /// <summary>What one scope (tracer or logger) holds.</summary>
        private sealed class Scope
        {
            public ushort State = 1;
            public byte[] AddrV1, SampleV1, AddrV2, SampleV2;
        }

        public ScopeController(IPAddress address, int port, bool v2)
        {
            this.v2 = v2;
            listener = new TcpListener(address, port);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        /// <summary>The CPU module number and firmware version that 0x4229 reports.</summary>
        public ushort CpuModuleNo { get; set; }
        public ushort CpuModuleVersion { get; set; }

        private void Serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    {
                        NetworkStream stream = client.GetStream();
                        MemoryStream request = new MemoryStream();
                        stream.CopyTo(request);
                        byte[] reply = Answer(request.ToArray());
                        stream.Write(reply, 0, reply.Length);
                    }
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private byte[] Answer(byte[] req)
        {
            ushort function = Word(req, 1);
            if (function == CpuInfoFunction)
                return CpuInfo(req[0]);
            ushort action = Word(req, 3);
            ushort length = Word(req, 5);
            byte[] data = new byte[length];
            Array.Copy(req, 7, data, 0, length);
            bool isTracer = (action & 0x8000) != 0;
            Scope scope = isTracer ? tracer : logger;
            MemoryStream reply = new MemoryStream();
            ushort code = 0;
            switch (action & 0x7FFF)
            {
                case 0x0:
                    if (Word(data, 0) != 0)
                        scope.State = Word(data, 0);
                    Put(reply, scope.State);
                    if (!isTracer)
                        Put(reply, (ushort)RecordCount);
                    break;
                case 0x1: scope.AddrV1 = data; break;
                case 0x2: scope.SampleV1 = data; break;
                case 0x3: reply.Write(scope.AddrV1 ?? new byte[6], 0, (scope.AddrV1 ?? new byte[6]).Length); break;
                case 0x9: scope.AddrV2 = data; break;
                case 0xA: scope.SampleV2 = data; break;
                case 0xB: reply.Write(scope.AddrV2 ?? new byte[2], 0, (scope.AddrV2 ?? new byte[2]).Length); break;
                case 0x4:
                case 0xC:
                    byte[] sample = (action & 0x7FFF) == 0x4 ? scope.SampleV1 : scope.SampleV2;
                    if (sample == null)
                        code = ExcpNoDeviceOrSampleParamsDefined;
                    else
                        reply.Write(sample, 0, sample.Length);
                    break;
                case 0x5: TriggeredV1(reply, DevicesV1(scope.AddrV1), Word(data, 0)); break;
                case 0xD: TriggeredV2(reply, DevicesV2(scope.AddrV2), Word(data, isTracer ? 0 : 2), isTracer ? (ushort?)null : Word(data, 0)); break;
                case 0x6: Time(reply, DateTime.Now); break;
                case 0x7: AutoV1(reply, DevicesV1(scope.AddrV1)); break;
                case 0xE: AutoV2(reply, DevicesV2(scope.AddrV2)); break;
                case 0x8: ParamTable(reply, data, isTracer); break;
                default: code = ExcpInvalidDataTypeOrActType; break;
            }
            return Frame(req[0], code == 0 ? function : (ushort)(function + 0x8000), code == 0 ? action : code, reply.ToArray());
        }

        private static byte[] Frame(byte slave, ushort function, ushort action, byte[] data)
        {
            MemoryStream frame = new MemoryStream();
            frame.WriteByte(slave);
            Put(frame, function);
            Put(frame, action);
            Put(frame, (ushort)data.Length);
            frame.Write(data, 0, data.Length);
            return frame.ToArray();
        }

        private byte[] CpuInfo(byte slave)
        {
            MemoryStream frame = new MemoryStream();
            frame.WriteByte(slave);
            Put(frame, CpuInfoFunction);
            Put(frame, 0);
            Put(frame, CpuModuleNo);
            Put(frame, CpuModuleVersion);
            frame.Write(new byte[150], 0, 150);
            return frame.ToArray();
        }

        /// <summary>The V1 devices in download order (bits, words, reals): type 0, 2 or 3 and address.</summary>
        private static List<KeyValuePair<ushort, uint>> DevicesV1(byte[] addr)
        {
            List<KeyValuePair<ushort, uint>> devices = new List<KeyValuePair<ushort, uint>>();
            int pos = 0;
            foreach (ushort type in new ushort[] { 0, 2, 3 })
            {
                ushort count = addr == null ? (ushort)0 : Word(addr, pos);
                pos += 2;
                for (int i = 0; i < count; i++, pos += 4)
                    devices.Add(new KeyValuePair<ushort, uint>(type, DWord(addr, pos)));
            }
            return devices;
        }

        private static List<KeyValuePair<ushort, uint>> DevicesV2(byte[] addr)
        {
            List<KeyValuePair<ushort, uint>> devices = new List<KeyValuePair<ushort, uint>>();
            ushort count = addr == null ? (ushort)0 : Word(addr, 0);
            for (int i = 0; i < count; i++)
                devices.Add(new KeyValuePair<ushort, uint>(Word(addr, 2 + i * 6), DWord(addr, 4 + i * 6)));
            return devices;
        }

        private static int Size(ushort type)
        {
            return type == 1 ? 2 : type >= 4 ? 8 : 4;
        }

        private static void Value(MemoryStream reply, ushort type, long value, bool v1)
        {
            int size = v1 ? 4 : Size(type);
            // A real (type 3) or long real (type 5) goes as its IEEE bits, as the protocol code reads it.
            if (type == 3)
                value = BitConverter.ToInt32(BitConverter.GetBytes((float)value), 0);
            else if (type == 5)
                value = BitConverter.DoubleToInt64Bits(value);
            for (int i = size - 1; i >= 0; i--)
                reply.WriteByte((byte)(value >> (8 * i)));
        }

        private static uint BitMask(uint addr)
        {
            uint mask = 0;
            for (int r = 0; r < RecordCount; r++)
                if ((addr + r) % 2 == 1)
                    mask |= 1u << r;
            return mask;
        }

        private static void TriggeredV1(MemoryStream reply, List<KeyValuePair<ushort, uint>> devices, ushort index)
        {
            KeyValuePair<ushort, uint> device = devices[index];
            Put(reply, 0);
            Put(reply, (ushort)RecordCount);
            if (device.Key == 0)
                Value(reply, 0, BitMask(device.Value), true);
            else
                for (int r = 0; r < RecordCount; r++)
                    Value(reply, device.Key, device.Value + r, true);
        }

        private static void TriggeredV2(MemoryStream reply, List<KeyValuePair<ushort, uint>> devices, ushort index, ushort? recordType)
        {
            KeyValuePair<ushort, uint> device = devices[index];
            Put(reply, 0);
            Put(reply, (ushort)RecordCount);
            Put(reply, recordType ?? (ushort)Size(device.Key));
            if (recordType == 1)
                // The logger's times of triggered sampling: one a second, the last one now.
                for (int r = 0; r < RecordCount; r++)
                    Time(reply, DateTime.Now.AddSeconds(r - RecordCount + 1));
            else if (device.Key == 0)
                Value(reply, 2, BitMask(device.Value), false);
            else
                for (int r = 0; r < RecordCount; r++)
                    Value(reply, device.Key, device.Value + r, false);
        }

        private static void AutoV1(MemoryStream reply, List<KeyValuePair<ushort, uint>> devices)
        {
            foreach (ushort type in new ushort[] { 0, 2, 3 })
            {
                List<KeyValuePair<ushort, uint>> ofType = devices.FindAll(d => d.Key == type);
                Put(reply, (ushort)ofType.Count);
                if (type == 0 && ofType.Count > 0)
                {
                    uint mask = 0;
                    for (int i = 0; i < ofType.Count; i++)
                        if (ofType[i].Value % 2 == 1)
                            mask |= 1u << i;
                    Value(reply, 0, mask, true);
                }
                else if (type != 0)
                    foreach (KeyValuePair<ushort, uint> device in ofType)
                        Value(reply, type, device.Value, true);
            }
        }

        private static void AutoV2(MemoryStream reply, List<KeyValuePair<ushort, uint>> devices)
        {
            Put(reply, (ushort)devices.Count);
            foreach (KeyValuePair<ushort, uint> device in devices)
            {
                Put(reply, device.Key);
                if (device.Key == 0)
                    Put(reply, (ushort)(device.Value % 2));
                else
                    Value(reply, device.Key, device.Value, false);
            }
        }

        /// <summary>
        /// The requested items of the parameter table: 20 devices, 100 triggered records (the
        /// logger's item 2: 1000 recorded dots), triggered sampling and 64-bit types supported.
        /// </summary>
        private void ParamTable(MemoryStream reply, byte[] data, bool isTracer)
        {
            ushort count = v2 ? Word(data, 0) : (ushort)0;
            Put(reply, count);
            for (int i = 0; i < count; i++)
            {
                ushort item = Word(data, 2 + i * 2);
                Put(reply, item);
                if (item == 2)
                {
                    Put(reply, 2);
                    Value(reply, 2, isTracer ? 100 : 1000, false);
                }
                else
                {
                    Put(reply, 1);
                    Put(reply, item == 1 ? (ushort)20 : (ushort)1);
                }
            }
        }

        private static void Time(MemoryStream reply, DateTime time)
        {
            Put(reply, (ushort)time.Year);
            Put(reply, (ushort)(time.Month * 100 + time.Day));
            Put(reply, (ushort)(time.Hour * 100 + time.Minute));
            Put(reply, (ushort)(time.Second * 100 + time.Millisecond / 10));
        }

        private static void Put(MemoryStream stream, ushort value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        private static ushort Word(byte[] data, int pos)
        {
            return (ushort)(data[pos] << 8 | data[pos + 1]);
        }

        private static uint DWord(byte[] data, int pos)
        {
            return (uint)(Word(data, pos) << 16 | Word(data, pos + 2));
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
