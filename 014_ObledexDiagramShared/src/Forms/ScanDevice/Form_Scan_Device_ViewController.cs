/*
 * Discovers devices through the network adapter named in the view model and fills the view model's
 * device list, using a QIP scan and then an EzConfig scan; it can also read basic information from
 * one EzConfig device. Both public operations start an unawaited ticker that raises a shared
 * progress counter until the main work sets a shared finish flag, then report 100. The EzConfig
 * scan checks against entries the QIP scan has already added, so the scan order matters. Each
 * operation binds to the first non-loopback IPv4 address of the adapter whose description equals
 * the view model's Adapter.
 */
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.EzConfig;
using SolsaVel.Communication.Qip;
using SolsaVel.Language;
using SolsaVel.Network;
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace Obledex.Diagram.Shared.Forms.ScanDevice
{
    public class Form_Scan_Device_ViewController
    {
        public Form_Scan_Device_ViewController()
        {
            VM_Setting = new Form_Scan_Device_ViewModel();
        }
        /// <summary>
        /// Holds the Adapter description and the DeviceInfoList that all scans read and write; only
        /// the constructor replaces it.
        /// </summary>
        public Form_Scan_Device_ViewModel VM_Setting { get; private set; }

        public async Task BroadcastSearch(Action<double> updateProgress = null, string targetIpAddress = "")
        {
            int progress = 0;
            updateProgress?.Invoke(progress);
            bool isFinish = false;
            // The ticker is not awaited. It reports the counter's current value and then
            // increments it every 100 ms, so after about one second it has reported 0 through 9.
            Task.Run(() =>
            {
                while (!isFinish)
                {
                    Thread.Sleep(100);
                    updateProgress?.Invoke(progress++);
                }
            });

            await Task.Run(() =>
            {
                // The list is cleared first so results from an earlier scan do not remain. QIP
                // runs before EzConfig because the EzConfig pass detects conflicts against entries
                // that are already listed.
                VM_Setting.DeviceInfoList.Clear();
                ScanByQIP(targetIpAddress);
                ScanByEZCONFIG(targetIpAddress);
                progress = 100;
                isFinish = true;
                updateProgress?.Invoke(progress);
                // Callers resume only after this 200 ms pause, once 100 has already been reported.
                Thread.Sleep(200);
            });
        }

        public async Task<MyResult> ReadBasicInfo(EzConfig.ScanInfo scanInfo, Action<double> updateProgress = null)
        {
            // Stays OK only if the task never reaches ReadBasic; otherwise ReadBasic's result
            // replaces it.
            MyResult result = MyResult.OK();
            int progress = 0;
            updateProgress?.Invoke(progress);
            bool isFinish = false;
            Task.Run(() =>
            {
                while (!isFinish)
                {
                    // This ticker runs every 20 ms, five times as often as the scan ticker.
                    Thread.Sleep(20);
                    updateProgress?.Invoke(progress++);
                }
            });
            await Task.Run(() =>
            {
                // The connector is built exactly as in ScanByEZCONFIG, from the selected adapter's
                // first non-loopback IPv4 address.
                var ezconfig = new EzConfig(new SolsaVel.Common.Communication.Connector.BroadcastUdpClientConnector(
                    NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(x => x.Description == VM_Setting.Adapter)
                    .GetIPProperties()
                    .UnicastAddresses
                    .Where(x => !(IPAddress.IsLoopback(x.Address)) && x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    .FirstOrDefault()
                    .Address.ToString(), 0, 20006));
                result = ezconfig.ReadBasic(scanInfo);
                progress = 100;
                isFinish = true;
                updateProgress?.Invoke(progress);
                Thread.Sleep(100);
            });
            return result;
        }

        private void ScanByEZCONFIG(string targetIpAddress)
        {
            var ezconfig = new EzConfig(new SolsaVel.Common.Communication.Connector.BroadcastUdpClientConnector(
                NetworkInterface.GetAllNetworkInterfaces()
                .FirstOrDefault(x => x.Description == VM_Setting.Adapter)
                .GetIPProperties()
                .UnicastAddresses
                .Where(x => !(IPAddress.IsLoopback(x.Address)) && x.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                .FirstOrDefault()
                .Address.ToString(), 0, 20006));
            foreach (var item in ezconfig.Scan())
            {
                var deviceInfo = new Form_Scan_Device_ViewModel.DeviceInfoEzConfig(item.DeepClone()) as Form_Scan_Device_ViewModel.DeviceInfoBase;
                // A non-blank target keeps only devices whose IPAddress matches it exactly.
                if (!string.IsNullOrWhiteSpace(targetIpAddress) && deviceInfo.IPAddress != targetIpAddress)
                    continue;
                var conflictList = VM_Setting.DeviceInfoList.Where(x => x.IPAddress == deviceInfo.IPAddress);
                if (conflictList.Any())
                {
                    conflictList.ToList().ForEach(x => x.Comment = Message.IpConflict);
                    deviceInfo.Comment = Message.IpConflict;
                }
                if (!VM_Setting.DeviceInfoList.Any(x => x.MacAddress == deviceInfo.MacAddress))
                {
                    VM_Setting.DeviceInfoList.Add(deviceInfo);
                }
            }
        }

        private void ScanByQIP(string targetIpAddress)
        {
            var adapter = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(x => x.Description == VM_Setting.Adapter);
            var localIp = (from ip in adapter.GetIPProperties().UnicastAddresses
                           where !(IPAddress.IsLoopback(ip.Address))
                           && ip.Address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork
                           select ip).FirstOrDefault();
            // Broadcasts Modbus over UDP from the adapter's IPv4 address to port 502, the standard
            // Modbus port.
            var Qip = new Qip(ModbusMaster.GetModbusUDPBroadcast(0, localIp.Address.ToString(), 502, 1000, 1));
            var result = Qip.Scan().ToList();
            for (int i = 0; i < result.Count; i++)
            {
                var item = result[i];
                if (!string.IsNullOrWhiteSpace(targetIpAddress))
                {
                    // A QIP device matches the target when any of its NetworkInfo entries has the
                    // target as its first item. QIP entries are added without conflict or MAC
                    // checks.
                    if (!item.NetworkInfo.Any(x => x.Item1 == targetIpAddress))
                    {
                        continue;
                    }
                }
                Form_Scan_Device_ViewModel.DeviceInfoQip device = new Form_Scan_Device_ViewModel.DeviceInfoQip(item.DeepClone());
                VM_Setting.DeviceInfoList.Add(device);
            }
        }
    }
}
