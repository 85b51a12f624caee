/*
 * Finds EtherNet/IP devices by broadcasting ListIdentity over UDP from a chosen local adapter and
 * collecting the replies. The factories pick that adapter by MAC, among IPv4 adapters, or by IP,
 * and ReloadData can change it later. StartScanEipNode runs EthernetScan on a background thread.
 * Each of its retryCount rounds sends one broadcast, gathers replies until the timeout passes with
 * nothing pending, and merges new devices into ScanResult, which is then sorted numerically by IP.
 * The volatile isScanRunning flag is shared by the caller and the thread: Stop clears it and
 * raises OnScanAborted, while the thread raises OnScanFinished only if the flag is still set at
 * the end, and OnScanFailed on any exception.
 */
using PelreLin.DranoVel.Communication.Connector;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading;
using PelreLin.DranoVel.Communication.Protocol.EthenetIP;
using System.Diagnostics;
using PelreLin.DranoVel.Communication.Protocol.Lib;

namespace PelreLin.DranoVel.Communication.Application
{
    public class EthernetIPScan : IEthernetIPScan
    {
        /// <summary>
        /// 0xAF12 is 44818, the EtherNet/IP port that devices answer ListIdentity on.
        /// </summary>
        private const int ETHERNETIP_SCAN_PORT = 0xAF12;
        UdpBroadcast udpBroadcastConnector;
        Thread scanThread = null;
        /// <summary>
        /// volatile makes the scan loop see a write from StopScanEipNode on another thread without
        /// a stale cached value.
        /// </summary>
        volatile bool isScanRunning = false;
        /// <summary>
        /// The same list instance is cleared at the start of each scan and handed to
        /// OnScanFinished, so a handler that keeps it will see it emptied by the next scan.
        /// </summary>
        public List<EipNode> ScanResult { get; protected set; }
        public IPEndPoint LocalNetworkAdaptorIp { get; protected set; }
        public bool IsScanRunning { get { return isScanRunning; } }

        public event Action<IEthernetIPScan, List<EipNode>> OnScanFinished;
        public event Action<IEthernetIPScan> OnScanFailed;
        public event Action<IEthernetIPScan> OnScanAborted;

        public static EthernetIPScan CreateWithMac(string mac)
        {
            return new EthernetIPScan(mac);
        }

        public static EthernetIPScan CreateWithIP(string ip)
        {
            return new EthernetIPScan(new IPEndPoint(IPAddress.Parse(ip), 0));
        }

        /// <summary>
        /// The MAC is compared with exact string equality, and the first IPv4 match wins. With no
        /// match the adapter stays null and the scan broadcasts without a bound local address.
        /// </summary>
        private EthernetIPScan(string mac)
        {
            try
            {
                this.ScanResult = new List<EipNode>();
                IPEndPoint localIPEndPoint = null;
                var ethernetInfo = WinOS.DeviceManagerInformation.GetEthernetInformation();
                foreach (var item in ethernetInfo)
                {
                    if (item.MacAddress.Equals(mac) && item.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    {
                        // Port 0 lets the system choose the local port.
                        localIPEndPoint = new IPEndPoint(IPAddress.Parse(item.IPv4), 0);
                        break;
                    }
                }
                this.ReloadData(localIPEndPoint);
            }
            catch (Exception e)
            {
                IO.LogService.Error("EthernetIPScan: " + e.ToString());
            }
        }

        private EthernetIPScan(IPEndPoint localIpAddress = null)
        {
            try
            {
                // StartScanEipNode replaces this thread before any scan runs.
                this.scanThread = new Thread(this.EthernetScan);
                this.ScanResult = new List<EipNode>();
                this.ReloadData(localIpAddress);
            }
            catch (Exception e)
            {
                IO.LogService.Error("EthernetIPScan: " + e.ToString());
            }
        }

        private void ReloadData(IPEndPoint localIpAddress)
        {
            this.LocalNetworkAdaptorIp = localIpAddress;
        }

        /// <summary>
        /// A null or empty string keeps the current adapter. An unparsable one is logged and also
        /// keeps the current adapter.
        /// </summary>
        public void ReloadData(string localIpAddress)
        {
            try
            {
                if (string.IsNullOrEmpty(localIpAddress))
                {
                    return;
                }
                else
                {
                    this.LocalNetworkAdaptorIp = new IPEndPoint(IPAddress.Parse(localIpAddress), 0);
                }
            }
            catch (Exception e)
            {
                IO.LogService.Error("EthernetIPScan ReloadData: " + e.ToString());
            }
        }
        /// <summary>
        /// Defaults of 3 rounds and 100 ms apply until StartScanEipNode overwrites them.
        /// </summary>
        private int _retryCount = 3;
        private int _timeout = 100;
        /// <summary>
        /// Start to scan device within same network
        /// </summary>
        /// <param name="retryCount">Retry times</param>
        /// <param name="timeout">Receive timeout in milliseconds</param>
        public void StartScanEipNode(int retryCount, int timeout)
        {
            // A running scan is joined first, which blocks the caller until it finishes all
            // rounds. The new settings are written only afterwards, so the running scan keeps its
            // own values.
            if (this.scanThread != null && this.isScanRunning == true && this.scanThread.IsAlive)
            {
                this.scanThread.Join();
            }
            _retryCount = retryCount;
            _timeout = timeout;
            this.scanThread = new Thread(this.EthernetScan);
            this.scanThread.IsBackground = true;
            // The flag is set before Start so the new thread does not see false and exit at once.
            this.isScanRunning = true;
            this.scanThread.Start();
        }

        /// <summary>
        /// Stop to scan device
        /// </summary>
        public void StopScanEipNode()
        {
            // Clearing the flag makes the loop leave at its next check, and Join then waits for
            // the thread to end. OnScanAborted is raised even when no scan was running.
            this.isScanRunning = false;
            // The private mac constructor never creates a scan thread, so one may not exist or run.
            if (this.scanThread != null && this.scanThread.IsAlive)
            {
                this.scanThread.Join();
            }
            this.OnScanAborted?.Invoke(this);
        }

        private void EthernetScan()
        {
            try
            {
                this.ScanResult.Clear();
                if (this.LocalNetworkAdaptorIp != null)
                {
                    this.udpBroadcastConnector = new UdpBroadcast(ETHERNETIP_SCAN_PORT, this.LocalNetworkAdaptorIp);
                }
                else
                {
                    this.udpBroadcastConnector = new UdpBroadcast(ETHERNETIP_SCAN_PORT, null);
                }
                this.udpBroadcastConnector.SetReceiveTimeout(_timeout);
                for (int i = 0; i < _retryCount; i++)
                {
                    if (!this.isScanRunning)
                    {
                        break;
                    }
                    List<EipNode> tempNodeList = new List<EipNode>();
                    var identityRequest = EipLib.ListIdentityRequest(0);
                    this.udpBroadcastConnector.Send(identityRequest, identityRequest.Length, 0);

                    // Deadline in Stopwatch ticks: timeout ms times Frequency / 1000. For example,
                    // 100 ms at a Frequency of 10,000,000 gives 1,000,000 ticks. The deadline is
                    // checked only when nothing is pending, so steady replies lengthen a round.
                    // Each pass sleeps 100 ms first, so a round lasts at least 100 ms even with a
                    // shorter timeout.
                    var time = Stopwatch.GetTimestamp() + this._timeout * Stopwatch.Frequency / 1000;
                    while (this.isScanRunning)
                    {
                        Thread.Sleep(100);
                        byte[] responseData = null;
                        if (this.udpBroadcastConnector.Available > 0)
                        {
                            responseData = this.udpBroadcastConnector.Receive(out var remotedIPEndPoint);
                            // The sender endpoint string goes to the parser with the reply. Empty
                            // or unparsable replies are dropped silently.
                            if (responseData != null && responseData.Length > 0
                                && EipLib.TryListIdentityResponse(responseData, remotedIPEndPoint.ToString(), out EipNode ethernetIPNode, 0))
                            {
                                tempNodeList.Add(ethernetIPNode);
                            }
                        }
                        else if (Stopwatch.GetTimestamp() >= time)
                        {
                            break;
                        }
                    }
                    foreach (var tempNode in tempNodeList)
                    {
                        // The check runs against ScanResult as it grows, so a device seen again,
                        // in this round or a later one, keeps its first reply.
                        if (!this.ScanResult.Exists(resultNode => resultNode.DeviceIP == tempNode.DeviceIP))
                        {
                            this.ScanResult.Add(tempNode);
                        }
                    }
                }

                //sort by device ip
                this.ScanResult.Sort((left, right) =>
                {
                    uint numA = EthernetIPScan.ConvertFromIpAddressToInteger(left.DeviceIP);
                    uint numB = EthernetIPScan.ConvertFromIpAddressToInteger(right.DeviceIP);

                    return numA.CompareTo(numB);
                });

                this.udpBroadcastConnector.Close();

                // After a stop the results are still sorted, but only OnScanAborted, raised by the
                // stopping caller, reports the end.
                if (this.isScanRunning)
                {
                    this.isScanRunning = false;//To make sure scan process is finished
                    this.OnScanFinished?.Invoke(this, this.ScanResult);
                }
            }
            catch (Exception)
            {
                // Any exception, including a socket or parse error, raises OnScanFailed, and the
                // broadcast socket is closed.
                this.udpBroadcastConnector?.Close();
                this.OnScanFailed?.Invoke(this);
            }
        }
        private static uint ConvertFromIpAddressToInteger(string ipAddress)
        {
            var ipBytes = IPAddress.Parse(ipAddress).GetAddressBytes();

            // Flip little-endian to big-endian if needed
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(ipBytes);
            }

            return BitConverter.ToUInt32(ipBytes, 0);
        }

        public static string ConvertFromIntegerToIpAddress(uint ipAddress)
        {
            // Inverse of the conversion above: 3232235786 gives 192.168.1.10.
            var bytes = BitConverter.GetBytes(ipAddress);

            // Flip little-endian to big-endian if needed
            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }
            return new IPAddress(bytes).ToString();
        }
    }
}
