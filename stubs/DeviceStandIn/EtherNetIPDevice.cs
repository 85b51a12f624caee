// Stand-in for an EtherNet/IP adapter device: answers the encapsulation commands RegisterSession,
// UnregisterSession, SendRRData (Forward_Open, Forward_Close) and SendUnitData on an explicit
// connection, and keeps the Configuration Control attribute of its TCP/IP Interface objects
// (instances 1 and 2, one per Ethernet port) as it is written.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DeviceStandIn
{
    public class EtherNetIPDevice : IDisposable
    {
        public const int DefaultPort = 44818;
        private const byte StatusSuccess = 0x00, StatusConnectionFailure = 0x01, StatusPathUnknown = 0x05,
            StatusServiceNotSupported = 0x08, StatusInvalidValue = 0x09, StatusAttributeNotSupported = 0x14;

        private readonly TcpListener listener;
        private readonly Dictionary<int, uint> configurationControl = new Dictionary<int, uint> { { 1, 0 }, { 2, 0 } };
        private readonly Dictionary<uint, uint> connections = new Dictionary<uint, uint>();
        private uint nextSession = 1;
        private readonly Random random = new Random();

        public EtherNetIPDevice(IPAddress address, int port)
        {
            listener = new TcpListener(address, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>Configuration Control of a port: 0 static address, 1 BOOTP, 2 DHCP.</summary>
        public uint ConfigurationControl(int instance)
        {
            lock (configurationControl)
                return configurationControl[instance];
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    while (true)
                    {
                        byte[] header = Read(stream, 24);
                        ushort command = BitConverter.ToUInt16(header, 0);
                        byte[] data = Read(stream, BitConverter.ToUInt16(header, 2));
                        uint session = BitConverter.ToUInt32(header, 4);
                        byte[] reply;
                        switch (command)
                        {
                            case 0x65:
                                session = nextSession++;
                                reply = data;
                                break;
                            case 0x66:
                                return;
                            case 0x6F:
                                reply = Unconnected(data);
                                break;
                            case 0x70:
                                reply = Connected(data);
                                break;
                            default:
                                reply = new byte[0];
                                BitConverter.GetBytes(1u).CopyTo(header, 8);   // invalid command
                                break;
                        }
                        BitConverter.GetBytes((ushort)reply.Length).CopyTo(header, 2);
                        BitConverter.GetBytes(session).CopyTo(header, 4);
                        stream.Write(header, 0, 24);
                        stream.Write(reply, 0, reply.Length);
                    }
                }
                catch (IOException)
                {
                }
                catch (ObjectDisposedException)
                {
                }
            }
        }

        /// <summary>A request in an unconnected data item: Forward_Open or Forward_Close to the Connection Manager.</summary>
        private byte[] Unconnected(byte[] data)
        {
            // interface handle (4), timeout (2), item count (2), null address item (4), data item header (4)
            int mr = 16;
            byte service = data[mr];
            int pathEnd = mr + 2 + data[mr + 1] * 2;
            List<byte> response = new List<byte>();
            byte status = StatusSuccess;
            if (service == 0x54)
            {
                uint otID = (uint)random.Next(1, int.MaxValue);
                uint toID = BitConverter.ToUInt32(data, pathEnd + 6);
                lock (connections)
                    connections[otID] = toID;
                response.AddRange(BitConverter.GetBytes(otID));
                response.AddRange(BitConverter.GetBytes(toID));
                response.AddRange(Slice(data, pathEnd + 10, 8));             // serial, vendor, originator serial
                response.AddRange(Slice(data, pathEnd + 22, 4));             // O->T RPI as API
                response.AddRange(Slice(data, pathEnd + 28, 4));             // T->O RPI as API
                response.Add(0);
                response.Add(0);
            }
            else if (service == 0x4E)
            {
                response.AddRange(Slice(data, pathEnd + 2, 8));
                response.Add(0);
                response.Add(0);
            }
            else
                status = StatusServiceNotSupported;
            List<byte> mrReply = new List<byte> { (byte)(service | 0x80), 0, status, 0 };
            mrReply.AddRange(response);
            return Items(0x00, new byte[0], 0xB2, mrReply.ToArray());
        }

        /// <summary>A request on an open connection: Set_Attribute_Single of the TCP/IP Interface object.</summary>
        private byte[] Connected(byte[] data)
        {
            uint otID = BitConverter.ToUInt32(data, 12);
            uint toID;
            bool open;
            lock (connections)
                open = connections.TryGetValue(otID, out toID);
            int seqAt = 20;
            byte service = data[seqAt + 2];
            int pathAt = seqAt + 4;
            int pathEnd = pathAt + data[seqAt + 3] * 2;
            byte status = StatusSuccess;
            if (!open)
                status = StatusConnectionFailure;
            else if (service != 0x10)
                status = StatusServiceNotSupported;
            else if (data[pathAt + 1] != 0xF5 || !configurationControl.ContainsKey(data[pathAt + 3]))
                status = StatusPathUnknown;
            else if (data[pathAt + 5] != 3)
                status = StatusAttributeNotSupported;
            else
            {
                uint value = BitConverter.ToUInt32(data, pathEnd);
                if ((value & 0x0F) > 2)
                    status = StatusInvalidValue;
                else
                    lock (configurationControl)
                        configurationControl[data[pathAt + 3]] = value;
            }
            byte[] mrReply = { data[seqAt], data[seqAt + 1], (byte)(service | 0x80), 0, status, 0 };
            return Items(0xA1, BitConverter.GetBytes(toID), 0xB1, mrReply);
        }

        private static byte[] Items(ushort addressType, byte[] address, ushort dataType, byte[] data)
        {
            List<byte> cpf = new List<byte>();
            cpf.AddRange(new byte[6]);
            cpf.AddRange(BitConverter.GetBytes((ushort)2));
            cpf.AddRange(BitConverter.GetBytes(addressType));
            cpf.AddRange(BitConverter.GetBytes((ushort)address.Length));
            cpf.AddRange(address);
            cpf.AddRange(BitConverter.GetBytes(dataType));
            cpf.AddRange(BitConverter.GetBytes((ushort)data.Length));
            cpf.AddRange(data);
            return cpf.ToArray();
        }

        private static byte[] Slice(byte[] source, int offset, int count)
        {
            byte[] result = new byte[count];
            Array.Copy(source, offset, result, 0, count);
            return result;
        }

        private static byte[] Read(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    throw new IOException("closed");
                read += n;
            }
            return buffer;
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
