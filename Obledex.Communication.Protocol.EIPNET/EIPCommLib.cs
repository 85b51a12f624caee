using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using Obledex.Communication.Protocol.EIPNET.EIP;

namespace Obledex.Communication.Protocol.EIPNET
{
    /// <summary>
    /// EtherNet/IP client over TCP port 44818: session registration, an explicit (class 3)
    /// connection through the Connection Manager, and connected requests to CIP objects.
    /// </summary>
    public class EIPCommLib
    {
        public const int Port = 44818;
        private const ushort CmdRegisterSession = 0x65;
        private const ushort CmdUnregisterSession = 0x66;
        private const ushort CmdSendRRData = 0x6F;
        private const ushort CmdSendUnitData = 0x70;
        private const byte ServiceSetAttributeSingle = 0x10;
        private const byte ServiceForwardOpen = 0x54;
        private const byte ServiceForwardClose = 0x4E;
        private const byte ClassTcpIpInterface = 0xF5;
        private const byte AttrConfigurationControl = 3;
        private static readonly byte[] ConnectionManagerPath = { 0x20, 0x06, 0x24, 0x01 };
        private static readonly byte[] MessageRouterPath = { 0x20, 0x02, 0x24, 0x01 };
        private static readonly Random random = new Random();

        /// <summary>Timeout in milliseconds for connecting and for each reply.</summary>
        public int Timeout = 2000;

        /// <summary>Connects to the device and registers a session; false when either fails.</summary>
        public bool RegisterSession(ref SessionInfo si, string ip)
        {
            try
            {
                si.IPAddress = ip;
                si.Client = new TcpClient();
                if (!si.Client.ConnectAsync(ip, Port).Wait(Timeout))
                {
                    si.Client.Close();
                    si.Client = null;
                    return false;
                }
                si.Client.ReceiveTimeout = Timeout;
                EncapsReply reply = Send(si, CmdRegisterSession, new byte[] { 1, 0, 0, 0 });
                if (reply == null || reply.Status != 0)
                    return false;
                si.SessionHandle = reply.SessionHandle;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens an explicit connection to the Message Router. A connection ID of 0 lets one be
        /// drawn at random.
        /// </summary>
        public bool ForwardOpen(ref SessionInfo si, uint toConnectionID)
        {
            if (si.Client == null)
                return false;
            si.TOConnectionID = toConnectionID != 0 ? toConnectionID : (uint)random.Next(1, int.MaxValue);
            si.ConnectionSerialNumber = (ushort)random.Next(1, ushort.MaxValue);
            si.VendorID = 1;
            si.OriginatorSerialNumber = (uint)random.Next(1, int.MaxValue);

            List<byte> req = new List<byte>();
            req.Add(0x0A);                                     // priority / time tick
            req.Add(0xF0);                                     // timeout ticks
            req.AddRange(BitConverter.GetBytes(0u));           // O->T connection ID, chosen by the device
            req.AddRange(BitConverter.GetBytes(si.TOConnectionID));
            req.AddRange(BitConverter.GetBytes(si.ConnectionSerialNumber));
            req.AddRange(BitConverter.GetBytes(si.VendorID));
            req.AddRange(BitConverter.GetBytes(si.OriginatorSerialNumber));
            req.Add(3);                                        // timeout multiplier
            req.AddRange(new byte[3]);
            req.AddRange(BitConverter.GetBytes(2000000u));     // O->T RPI
            req.AddRange(BitConverter.GetBytes((ushort)0x43F4)); // point to point, 500 bytes
            req.AddRange(BitConverter.GetBytes(2000000u));     // T->O RPI
            req.AddRange(BitConverter.GetBytes((ushort)0x43F4));
            req.Add(0xA3);                                     // class 3, application trigger
            req.Add((byte)(MessageRouterPath.Length / 2));
            req.AddRange(MessageRouterPath);

            byte[] data = SendUnconnected(si, ServiceForwardOpen, ConnectionManagerPath, req.ToArray());
            if (data == null || data.Length < 8)
                return false;
            si.OTConnectionID = BitConverter.ToUInt32(data, 0);
            si.Connected = true;
            return true;
        }

        /// <summary>Writes the Configuration Control attribute (BOOTP, DHCP or static) of a TCP/IP interface instance.</summary>
        public EncapsReply SetIPMode(SessionInfo si, int seqCnt, int instId, byte[] data)
        {
            return SendConnected(si, seqCnt, ServiceSetAttributeSingle,
                new byte[] { 0x20, ClassTcpIpInterface, 0x24, (byte)instId, 0x30, AttrConfigurationControl }, data);
        }

        public void ForwardClose(ref SessionInfo si)
        {
            if (!si.Connected)
                return;
            List<byte> req = new List<byte>();
            req.Add(0x0A);
            req.Add(0xF0);
            req.AddRange(BitConverter.GetBytes(si.ConnectionSerialNumber));
            req.AddRange(BitConverter.GetBytes(si.VendorID));
            req.AddRange(BitConverter.GetBytes(si.OriginatorSerialNumber));
            req.Add((byte)(MessageRouterPath.Length / 2));
            req.Add(0);
            req.AddRange(MessageRouterPath);
            SendUnconnected(si, ServiceForwardClose, ConnectionManagerPath, req.ToArray());
            si.Connected = false;
        }

        /// <summary>Ends the session and closes the TCP connection. The device sends no reply.</summary>
        public void UnregisterSession(ref SessionInfo si)
        {
            if (si.Client == null)
                return;
            try
            {
                byte[] packet = Header(CmdUnregisterSession, 0, si.SessionHandle);
                si.Client.GetStream().Write(packet, 0, packet.Length);
            }
            catch (Exception)
            {
            }
            si.Client.Close();
            si.Client = null;
        }

        /// <summary>
        /// Sends an unconnected request with SendRRData and returns the reply's data after its
        /// status, or null when the general status is not 0.
        /// </summary>
        private byte[] SendUnconnected(SessionInfo si, byte service, byte[] path, byte[] data)
        {
            List<byte> mr = new List<byte> { service, (byte)(path.Length / 2) };
            mr.AddRange(path);
            mr.AddRange(data);

            List<byte> cpf = new List<byte>();
            cpf.AddRange(BitConverter.GetBytes(0u));            // interface handle
            cpf.AddRange(BitConverter.GetBytes((ushort)10));    // timeout
            cpf.AddRange(BitConverter.GetBytes((ushort)2));     // item count
            cpf.AddRange(BitConverter.GetBytes((ushort)0x00));  // null address item
            cpf.AddRange(BitConverter.GetBytes((ushort)0));
            cpf.AddRange(BitConverter.GetBytes((ushort)0xB2));  // unconnected data item
            cpf.AddRange(BitConverter.GetBytes((ushort)mr.Count));
            cpf.AddRange(mr);

            EncapsReply reply = Send(si, CmdSendRRData, cpf.ToArray());
            // 16 bytes of items come before the reply service, then reserved, status and its size.
            if (reply == null || reply.Status != 0 || reply.EncapsData.Length < 20 || reply.EncapsData[18] != 0)
                return null;
            int extra = reply.EncapsData[19] * 2;
            byte[] result = new byte[reply.EncapsData.Length - 20 - extra];
            Array.Copy(reply.EncapsData, 20 + extra, result, 0, result.Length);
            return result;
        }

        /// <summary>
        /// Sends a request on the open connection with SendUnitData. In the reply's data the
        /// general status stands at offset 24, after the items, the sequence count, the reply
        /// service and a reserved byte.
        /// </summary>
        protected EncapsReply SendConnected(SessionInfo si, int seqCnt, byte service, byte[] path, byte[] data)
        {
            if (!si.Connected)
                return null;
            List<byte> mr = new List<byte>();
            mr.AddRange(BitConverter.GetBytes((ushort)seqCnt));
            mr.Add(service);
            mr.Add((byte)(path.Length / 2));
            mr.AddRange(path);
            mr.AddRange(data);

            List<byte> cpf = new List<byte>();
            cpf.AddRange(BitConverter.GetBytes(0u));
            cpf.AddRange(BitConverter.GetBytes((ushort)0));
            cpf.AddRange(BitConverter.GetBytes((ushort)2));
            cpf.AddRange(BitConverter.GetBytes((ushort)0xA1));  // connected address item
            cpf.AddRange(BitConverter.GetBytes((ushort)4));
            cpf.AddRange(BitConverter.GetBytes(si.OTConnectionID));
            cpf.AddRange(BitConverter.GetBytes((ushort)0xB1));  // connected data item
            cpf.AddRange(BitConverter.GetBytes((ushort)mr.Count));
            cpf.AddRange(mr);

            EncapsReply reply = Send(si, CmdSendUnitData, cpf.ToArray());
            if (reply == null || reply.Status != 0 || reply.EncapsData.Length < 26)
                return null;
            return reply;
        }

        private static byte[] Header(ushort command, int length, uint session)
        {
            byte[] h = new byte[24];
            BitConverter.GetBytes(command).CopyTo(h, 0);
            BitConverter.GetBytes((ushort)length).CopyTo(h, 2);
            BitConverter.GetBytes(session).CopyTo(h, 4);
            return h;
        }

        /// <summary>Sends one encapsulated command and reads its reply; null on any failure.</summary>
        private EncapsReply Send(SessionInfo si, ushort command, byte[] data)
        {
            try
            {
                NetworkStream stream = si.Client.GetStream();
                byte[] packet = new byte[24 + data.Length];
                Header(command, data.Length, si.SessionHandle).CopyTo(packet, 0);
                data.CopyTo(packet, 24);
                stream.Write(packet, 0, packet.Length);

                byte[] header = ReadExactly(stream, 24);
                EncapsReply reply = new EncapsReply();
                reply.Command = BitConverter.ToUInt16(header, 0);
                reply.Length = BitConverter.ToUInt16(header, 2);
                reply.SessionHandle = BitConverter.ToUInt32(header, 4);
                reply.Status = BitConverter.ToUInt32(header, 8);
                reply.EncapsData = ReadExactly(stream, reply.Length);
                return reply;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            return buffer;
        }
    }
}
