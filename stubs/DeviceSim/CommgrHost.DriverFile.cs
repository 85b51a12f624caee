// Stand-in for the communication manager: like the manager, it reports its drivers in its driver file
// (COMMGR/DriverInfo.ini, read by the application's CommgrHelper): one section a driver.
using System.IO;
using System.Linq;
using PelreLin.DranoVel.Communication.Commgr;

namespace DeviceSim
{
    public partial class CommgrHost
    {
        private void WriteDriverFile()
        {
            string path = CommgrHelper.DriverInfoPath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllLines(path, drivers.SelectMany(d => new[]
            {
                $"[Driver {d.DriverId}]",
                "Name=" + d.DriverName,
                "Interface=" + (d.DriverType == CommgrDriverType.Ethernet ? "IP" : d.DriverType.ToString()),
                "Timeout=" + d.TimeOutInterval,
                "Retry=" + d.RetryCount,
            }.Concat(d.NetworkAdaptor == null ? new string[0] : new[] { $"Adaptor={d.NetworkAdaptor.MacAddress}|{d.NetworkAdaptor.EthernetCardName}|{d.NetworkAdaptor.LocalIPAddress}" })
             .Concat(completeIPs[d.DriverName].Select(a => "Remote=" + a))));
        }
    }
}
