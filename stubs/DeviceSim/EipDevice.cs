// Stand-in for an EtherNet/IP adapter on 127.0.0.1: on TCP it registers and unregisters sessions,
// answers List Identity, opens and closes class 3 connections (Forward_Open, Forward_Close) and
// answers over them Get Attribute All of the identity object and Set_Attribute_Single of the
// Configuration Control attribute of its TCP/IP Interface objects (instances 1 and 2, one per
// Ethernet port), which it keeps as written; Get_Attribute_Single and Set_Attribute_Single of
// other attributes (the interface configuration and host name of those ports, the parameters of
// an EDS link path) read and keep the bytes written under their path; on UDP it answers the List
// Identity broadcast of a network scan. Words are little-endian, as in the encapsulation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DeviceSim
{
    public class EipDevice : IDisposable
    {
        public const int DefaultPort = 44818;
        private const byte StatusSuccess = 0x00, StatusConnectionFailure = 0x01, StatusPathUnknown = 0x05,
            StatusServiceNotSupported = 0x08, StatusInvalidValue = 0x09, StatusAttributeNotSupported = 0x14;
        private readonly TcpListener listener;
        private readonly UdpClient udp;
        private readonly Dictionary<int, uint> configurationControl = new Dictionary<int, uint> { { 1, 0 }, { 2, 0 } };
        private readonly Dictionary<uint, uint> connections = new Dictionary<uint, uint>();
        private readonly Dictionary<string, byte[]> attributes = new Dictionary<string, byte[]>();
        private readonly Random random = new Random();
        private int nextSession;

        public EipDevice(int port = DefaultPort)
        {
            // Each port starts at 127.0.0.1/255.0.0.0 without gateway, name servers, domain and host name.
            for (byte instance = 1; instance <= 2; instance++)
            {
                attributes[Key(new byte[] { 0x20, 0xF5, 0x24, instance, 0x30, 5 }, 0, 6)] = new byte[] { 127, 0, 0, 1, 255, 0, 0, 0 }.Concat(new byte[14]).ToArray();
                attributes[Key(new byte[] { 0x20, 0xF5, 0x24, instance, 0x30, 6 }, 0, 6)] = new byte[2];
            }
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            udp = new UdpClient(new IPEndPoint(IPAddress.Any, port));
            new Thread(ScanLoop) { IsBackground = true }.Start();
        }

        public ushort VendorId { get; set; } = 799;
        public ushort DeviceType { get; set; } = 12;
        public ushort ProductCode { get; set; } = 5;
        public byte MajorRevision { get; set; } = 1;
        public byte MinorRevision { get; set; } = 2;
        public uint SerialNumber { get; set; } = 0x0A0B0C0D;
        public string ProductName { get; set; } = "Adapter";

        /// <summary>Configuration Control of a port: 0 static address, 1 BOOTP, 2 DHCP.</summary>
        public uint ConfigurationControl(int instance)
        {
            lock (configurationControl)
                return configurationControl[instance];
        }

        public void Dispose()
        {
            listener.Stop();
            udp.Close();
        }

        private void ScanLoop()
        {
            try
            {
                while (true)
                {
                    var sender = new IPEndPoint(IPAddress.Any, 0);
                    var request = udp.Receive(ref sender);
                    if (request.Length >= 24 && BitConverter.ToUInt16(request, 0) == 0x63)
                    {
                        var data = ListIdentity();
                        var frame = new List<byte>(new ArraySegment<byte>(request, 0, 24));
                        frame[2] = (byte)data.Length;
                        frame[3] = (byte)(data.Length >> 8);
                        frame.AddRange(data);
                        udp.Send(frame.ToArray(), frame.Count, sender);
                    }
                }
            }
            catch (Exception)
            {
                // The socket was closed.
            }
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
            catch (ObjectDisposedException)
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
                        var header = Read(stream, 24);
                        var command = BitConverter.ToUInt16(header, 0);
                        var data = Read(stream, BitConverter.ToUInt16(header, 2));
                        var session = command == 0x65 ? (uint)Interlocked.Increment(ref nextSession) : BitConverter.ToUInt32(header, 4);
                        if (command == 0x66) // UnRegisterSession: no reply, the session ends
                        {
                            return;
                        }
                        var reply = Answer(command, data);
                        if (reply == null)
                        {
                            continue;
                        }
                        var frame = new List<byte>();
                        frame.AddRange(BitConverter.GetBytes(command));
                        frame.AddRange(BitConverter.GetBytes((ushort)reply.Length));
                        frame.AddRange(BitConverter.GetBytes(session));
                        frame.AddRange(new byte[4]);
                        frame.AddRange(new ArraySegment<byte>(header, 12, 12));
                        frame.AddRange(reply);
                        stream.Write(frame.ToArray(), 0, frame.Count);
                    }
                }
                catch (IOException)
                {
                    // The client closed the session.
                }
                catch (ObjectDisposedException)
                {
                    // The device was disposed.
                }
            }
        }

        private byte[] Answer(ushort command, byte[] data)
        {
            switch (command)
            {
                case 0x65: // RegisterSession
                    return data;
                case 0x63: // ListIdentity
                    return ListIdentity();
                case 0x6F: // SendRRData: an unconnected message router request
                    return SendRRData(data);
                case 0x70: // SendUnitData: a request on the connection
                    return SendUnitData(data);
                default:   // the rest get no reply
                    return null;
            }
        }

        private byte[] ListIdentity()
        {
            var item = new List<byte>();
            item.AddRange(BitConverter.GetBytes((ushort)1));       // protocol version
            item.AddRange(BitConverter.GetBytes((ushort)2));       // sin_family
            item.AddRange(BitConverter.GetBytes((ushort)44818));   // sin_port
            item.AddRange(new byte[] { 127, 0, 0, 1 });            // sin_addr
            item.AddRange(new byte[8]);
            item.AddRange(Identity());
            item.Add(3);                                           // state
            var result = new List<byte>();
            result.AddRange(BitConverter.GetBytes((ushort)1));     // item count
            result.AddRange(BitConverter.GetBytes((ushort)0x0C));  // list identity item
            result.AddRange(BitConverter.GetBytes((ushort)item.Count));
            result.AddRange(item);
            return result.ToArray();
        }

        private byte[] Identity()
        {
            var result = new List<byte>();
            result.AddRange(BitConverter.GetBytes(VendorId));
            result.AddRange(BitConverter.GetBytes(DeviceType));
            result.AddRange(BitConverter.GetBytes(ProductCode));
            result.Add(MajorRevision);
            result.Add(MinorRevision);
            result.AddRange(BitConverter.GetBytes((ushort)0));    // status
            result.AddRange(BitConverter.GetBytes(SerialNumber));
            result.Add((byte)ProductName.Length);
            result.AddRange(Encoding.ASCII.GetBytes(ProductName));
            return result.ToArray();
        }

        private byte[] SendRRData(byte[] data)
        {
            // interface handle (4), timeout (2), item count (2), null address item (4), data item
            int offset = 6 + 2 + 4;
            var request = new byte[BitConverter.ToUInt16(data, offset + 2)];
            Array.Copy(data, offset + 4, request, 0, request.Length);
            byte service = request[0];
            int body = 2 + request[1] * 2;
            byte status = StatusSuccess;
            var response = new List<byte>();
            if (service == 0x54) // Forward Open: the connection ids, serials and packet intervals
            {
                uint otId = (uint)random.Next(1, int.MaxValue);
                uint toId = BitConverter.ToUInt32(request, body + 6);
                lock (connections)
                    connections[otId] = toId;
                response.AddRange(BitConverter.GetBytes(otId));
                response.AddRange(BitConverter.GetBytes(toId));
                response.AddRange(new ArraySegment<byte>(request, body + 10, 8));
                response.AddRange(BitConverter.GetBytes(BitConverter.ToUInt32(request, body + 22)));
                response.AddRange(BitConverter.GetBytes(BitConverter.ToUInt32(request, body + 28)));
                response.AddRange(new byte[] { 0, 0 });
            }
            else if (service == 0x4E) // Forward Close: the serials
            {
                response.AddRange(new ArraySegment<byte>(request, body + 2, 8));
                response.AddRange(new byte[] { 0, 0 });
            }
            else
            {
                status = StatusServiceNotSupported;
            }
            var answer = new List<byte> { (byte)(service | 0x80), 0, status, 0 };
            answer.AddRange(response);
            return Cpf(data, 0x00, new byte[0], 0xB2, answer.ToArray());
        }

        private byte[] SendUnitData(byte[] data)
        {
            // the connected data item holds a sequence count before the request
            int offset = 6 + 2;
            int addressLength = BitConverter.ToUInt16(data, offset + 2);
            uint otId = BitConverter.ToUInt32(data, offset + 4);
            int dataOffset = offset + 4 + addressLength;
            int length = BitConverter.ToUInt16(data, dataOffset + 2);
            var request = new byte[length];
            Array.Copy(data, dataOffset + 4, request, 0, length);
            byte service = request[2];
            int pathAt = 4;
            int pathEnd = pathAt + request[3] * 2;
            uint toId;
            bool open;
            lock (connections)
                open = connections.TryGetValue(otId, out toId);
            var answer = new List<byte>(new ArraySegment<byte>(request, 0, 2)) { (byte)(service | 0x80), 0 };
            byte status = StatusSuccess;
            var response = new List<byte>();
            if (!open)
            {
                status = StatusConnectionFailure;
            }
            else if (service == 0x01 && request[pathAt + 1] == 0x01) // Get Attribute All of the identity object
            {
                response.AddRange(Identity());
                response.Add(3);
            }
            else if (service == 0x0E && request[pathAt + 1] == 0xF5 && request[pathAt + 5] == 3 && configurationControl.ContainsKey(request[pathAt + 3]))
            {
                response.AddRange(BitConverter.GetBytes(ConfigurationControl(request[pathAt + 3])));
            }
            else if (service == 0x0E) // Get_Attribute_Single: the bytes last written under the path
            {
                byte[] value;
                lock (attributes)
                    if (attributes.TryGetValue(Key(request, pathAt, pathEnd), out value))
                        response.AddRange(value);
                    else
                        status = StatusPathUnknown;
            }
            else if (service != 0x10) // only Set_Attribute_Single besides
            {
                status = StatusServiceNotSupported;
            }
            else if (request[pathAt + 1] != 0xF5 || request[pathAt + 5] == 5 || request[pathAt + 5] == 6)
            {
                if (request[pathAt + 1] == 0xF5 && !configurationControl.ContainsKey(request[pathAt + 3]))
                    status = StatusPathUnknown;
                else
                    lock (attributes)
                        attributes[Key(request, pathAt, pathEnd)] = request.Skip(pathEnd).ToArray();
            }
            else if (!configurationControl.ContainsKey(request[pathAt + 3]))
            {
                status = StatusPathUnknown;
            }
            else if (request[pathAt + 5] != 3)
            {
                status = StatusAttributeNotSupported;
            }
            else
            {
                uint value = BitConverter.ToUInt32(request, pathEnd);
                if ((value & 0x0F) > 2)
                    status = StatusInvalidValue;
                else
                    lock (configurationControl)
                        configurationControl[request[pathAt + 3]] = value;
            }
            answer.AddRange(new byte[] { status, 0 });
            answer.AddRange(response);
            return Cpf(data, 0xA1, BitConverter.GetBytes(toId), 0xB1, answer.ToArray());
        }

        private static string Key(byte[] request, int from, int to)
        {
            return BitConverter.ToString(request, from, to - from);
        }

        private static byte[] Cpf(byte[] request, ushort addressType, byte[] address, ushort dataType, byte[] payload)
        {
            var result = new List<byte>(new ArraySegment<byte>(request, 0, 6)); // interface handle, timeout
            result.AddRange(BitConverter.GetBytes((ushort)2));
            result.AddRange(BitConverter.GetBytes(addressType));
            result.AddRange(BitConverter.GetBytes((ushort)address.Length));
            result.AddRange(address);
            result.AddRange(BitConverter.GetBytes(dataType));
            result.AddRange(BitConverter.GetBytes((ushort)payload.Length));
            result.AddRange(payload);
            return result.ToArray();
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
