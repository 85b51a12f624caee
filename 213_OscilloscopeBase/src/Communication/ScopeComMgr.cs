using System;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Threading;

namespace OscilloscopeBase.Communication
{
    /// <summary>
    /// One request and its reply with the controller, through the communication manager. SendReq
    /// takes the lock shared by all users and Close releases it, so exchanges never interleave.
    /// A reply starts with the manager's 2-byte connection check word: 0 when the controller
    /// answered, 0x8000 or above (with an empty header) when the link failed.
    /// </summary>
    public class ScopeComMgr
    {
        private static readonly ushort ConnectionFailed = 0x8001;
        /// <summary>Slave id, function code, action and data length: zeros after a failed link.</summary>
        private const int ReplyHeaderLength = 7;
        private static readonly object commLock = new object();

        /// <summary>TCP port of the communication manager server.</summary>
        public static int ComMgrServerPort = new ComMgrServerPort(null).ComMgrPort;

        private readonly string ip;
        private TcpClient client;
        private bool locked;

        private ScopeComMgr(string driverName, string driverID, string ip)
        {
            DriverName = driverName;
            DriverID = driverID;
            this.ip = ip;
        }

        public string DriverName { get; private set; }

        public string DriverID { get; private set; }

        /// <summary>
        /// The manager for the controller at the IP address, through the given driver; owner is the
        /// window that asks.
        /// </summary>
        public static ScopeComMgr GetUsbVirtualComMgr(string driverName, string driverID, string ip, object owner = null)
        {
            return new ScopeComMgr(driverName, driverID, ip);
        }

        public void SendReq(byte[] request)
        {
            Monitor.Enter(commLock);
            locked = true;
            try
            {
                client = new TcpClient(ip, ComMgrServerPort);
                client.GetStream().Write(request, 0, request.Length);
                client.Client.Shutdown(SocketShutdown.Send);
            }
            catch (Exception)
            {
                CloseClient();
            }
        }

        public byte[] GetResp()
        {
            MemoryStream reply = new MemoryStream();
            try
            {
                if (client == null)
                    throw new IOException("not connected");
                MemoryStream data = new MemoryStream();
                client.GetStream().CopyTo(data);
                reply.Write(new byte[2], 0, 2);
                data.WriteTo(reply);
            }
            catch (Exception)
            {
                reply.SetLength(0);
                reply.WriteByte((byte)(ConnectionFailed >> 8));
                reply.WriteByte((byte)ConnectionFailed);
                reply.Write(new byte[ReplyHeaderLength], 0, ReplyHeaderLength);
            }
            return reply.ToArray();
        }

        public void Close()
        {
            CloseClient();
            if (locked)
            {
                locked = false;
                Monitor.Exit(commLock);
            }
        }

        private void CloseClient()
        {
            if (client != null)
                client.Close();
            client = null;
        }
    }

    /// <summary>
    /// The port of the communication manager server: the "ComMgrServerPort" application setting,
    /// 502 when it is not set.
    /// </summary>
    public class ComMgrServerPort
    {
        public ComMgrServerPort(object owner)
        {
            string setting = ConfigurationManager.AppSettings["ComMgrServerPort"];
            ComMgrPort = string.IsNullOrEmpty(setting) ? 502 : int.Parse(setting);
        }

        public int ComMgrPort { get; private set; }
    }
}
