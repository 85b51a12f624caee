// Stand-in for the communication manager, the host service that owns the drivers: it answers
// the driver questions of the communication layer (ICommgrHelper) and serves the manager's TCP
// port 8895 on 127.0.0.1, where it passes each framed request on to the Modbus TCP device named
// in the frame and sends back the device's answer as the manager does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;

namespace DeviceSim
{
    public partial class CommgrHost : ICommgrHelper, IDisposable
    {
        public const int ManagerPort = 8895;
        private readonly TcpListener listener;
        private readonly List<CommgrDriver> drivers = new List<CommgrDriver>();
        private readonly Dictionary<string, string[]> completeIPs = new Dictionary<string, string[]>();

        public CommgrHost()
        {
            listener = new TcpListener(IPAddress.Loopback, ManagerPort);
            // The fixed port may still hold the previous host's closed connections (TIME_WAIT).
            listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Adds a driver; an Ethernet driver reaches the devices at the given "ip:port" addresses.
        /// </summary>
        public void AddDriver(CommgrDriver driver, params string[] deviceAddresses)
        {
            drivers.Add(driver);
            completeIPs[driver.DriverName] = deviceAddresses;
            WriteDriverFile();
            DriverInfoChanged?.Invoke(this, EventArgs.Empty);
        }

        public bool IsInstalled => true;
        public bool IsRunning => true;
        public bool HasMonitorDriverInfo => true;
        public string[] DriverNames => drivers.Select(d => d.DriverName).ToArray();
        public event EventHandler DriverInfoChanged;

        public void InitMonitorDriverInfo()
        {
        }

        public bool HasDriver(string driverName) => GetDriver(driverName, out _);

        public bool GetDriver(string driverName, out CommgrDriver driver)
        {
            driver = drivers.Find(d => d.DriverName == driverName);
            return driver != null;
        }

        public bool GetDriverId(string driverName, out ushort driverId)
        {
            driverId = GetDriver(driverName, out CommgrDriver driver) ? driver.DriverId : (ushort)0;
            return driver != null;
        }

        public bool GetDriverType(string driverName, out CommgrDriverType driverType)
        {
            driverType = GetDriver(driverName, out CommgrDriver driver) ? driver.DriverType : CommgrDriverType.Unknow;
            return driver != null;
        }

        public bool IsEthernetDriver(string driverName) => GetDriverType(driverName, out CommgrDriverType type) && type == CommgrDriverType.Ethernet;

        public bool IsSimulator(string driverName) => GetDriverType(driverName, out CommgrDriverType type) && type == CommgrDriverType.Simulator;

        public bool CompleteIPGroup(string driverName, out string[] completeIPGroup)
        {
            return completeIPs.TryGetValue(driverName ?? string.Empty, out completeIPGroup);
        }

        public void Dispose()
        {
            listener.Stop();
            File.Delete(PelreLin.DranoVel.Communication.Commgr.CommgrHelper.DriverInfoPath);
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
                var buffer = new byte[1024];
                try
                {
                    while (true)
                    {
                        int length = stream.Read(buffer, 0, buffer.Length);
                        if (length == 0)
                        {
                            return;
                        }
                        // function (2), driver id (2), device IP (4) and port (2), then station and PDU
                        var ip = new IPAddress(new[] { buffer[4], buffer[5], buffer[6], buffer[7] });
                        int port = (buffer[8] << 8) | buffer[9];
                        var request = new byte[length - 10];
                        Array.Copy(buffer, 10, request, 0, request.Length);
                        var answer = new List<byte> { 0x01, 0x00 };
                        try
                        {
                            answer.AddRange(AskDevice(ip, port, request));
                        }
                        catch (SocketException)
                        {
                            // The device refused the connection: the answer carries no reply.
                        }
                        stream.Write(answer.ToArray(), 0, answer.Count);
                    }
                }
                catch (IOException)
                {
                    // The client went away.
                }
            }
        }

        /// <summary>
        /// Sends station and PDU to the device over Modbus TCP and gives back station and reply PDU.
        /// </summary>
        private static byte[] AskDevice(IPAddress ip, int port, byte[] request)
        {
            using (var device = new TcpClient())
            {
                device.Connect(ip, port);
                var stream = device.GetStream();
                var frame = new byte[6 + request.Length];
                frame[5] = (byte)request.Length;
                Array.Copy(request, 0, frame, 6, request.Length);
                stream.Write(frame, 0, frame.Length);
                var header = new byte[6];
                for (int read = 0; read < 6;)
                {
                    read += stream.Read(header, read, 6 - read);
                }
                var reply = new byte[(header[4] << 8) | header[5]];
                for (int read = 0; read < reply.Length;)
                {
                    read += stream.Read(reply, read, reply.Length - read);
                }
                return reply;
            }
        }
    }
}
