using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.Driver;

namespace PelreLin.DranoVel.Communication.Commgr
{
    /// <summary>
    /// The drivers as the manager reports them in its driver file, COMMGR/DriverInfo.ini in the vendor's
    /// data folder (the file the configurator's CommgrSetInfo reads): one section "[Driver id]" a driver
    /// with Name, Interface (IP, Serial, USB or the driver type's name), Timeout, Retry and
    /// Adaptor=MAC|card name|local IP. The list follows the file: it is read again when the file changed.
    /// </summary>
    public partial class CommgrHelper
    {
        private bool driverFileRead;
        private DateTime driverFileTime;

        public static string DriverInfoPath
        {
            get
            {
                string programData = Environment.GetEnvironmentVariable("ProgramData");
                return Path.Combine(string.IsNullOrEmpty(programData) ? Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) : programData,
                    "Contoso Controls", "COMMGR", "DriverInfo.ini");
            }
        }

        private List<CommgrDriver> Drivers
        {
            get
            {
                ReadDriverFile();
                return drivers;
            }
        }

        private void ReadDriverFile()
        {
            string path = DriverInfoPath;
            DateTime time = File.Exists(path) ? File.GetLastWriteTimeUtc(path) : DateTime.MinValue;
            if (driverFileRead && time == driverFileTime)
            {
                return;
            }
            driverFileRead = true;
            driverFileTime = time;
            drivers.Clear();
            CommgrDriver driver = null;
            foreach (string line in time == DateTime.MinValue ? new string[0] : File.ReadAllLines(path))
            {
                string text = line.Trim();
                int equal = text.IndexOf('=');
                if (text.StartsWith("[") && ushort.TryParse(text.Trim('[', ']').Replace("Driver", string.Empty).Trim(), out ushort id))
                {
                    drivers.Add(driver = new CommgrDriver { DriverId = id, DeviceStatus = CommgrDriverStatus.Running });
                }
                else if (driver != null && equal > 0)
                {
                    string value = text.Substring(equal + 1).Trim();
                    switch (text.Substring(0, equal).Trim())
                    {
                        case "Name": driver.DriverName = value; break;
                        case "Interface":
                            driver.DriverType = value == "IP" ? CommgrDriverType.Ethernet
                                : Enum.TryParse(value, out CommgrDriverType type) ? type : CommgrDriverType.Unknow;
                            break;
                        case "Timeout": driver.TimeOutInterval = int.Parse(value); break;
                        case "Retry": driver.RetryCount = int.Parse(value); break;
                        case "Adaptor":
                            string[] parts = value.Split('|');
                            driver.NetworkAdaptor = new NetworkAdaptor(new XElement("Adaptor", new XAttribute("MACAddr", parts[0]),
                                new XAttribute("EthCardName", parts[1]), new XAttribute("LocalIPAddr", parts[2])));
                            break;
                    }
                }
            }
            DriverInfoChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
