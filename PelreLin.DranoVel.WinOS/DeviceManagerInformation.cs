using System.Collections.Generic;
using System.Management;

namespace PelreLin.DranoVel.WinOS
{
    /// <summary>
    /// What the system's device manager knows of the devices.
    /// </summary>
    public static partial class DeviceManagerInformation
    {
        /// <summary>
        /// The names of the serial ports whose device manager name contains the given text, such
        /// as "COM3)".
        /// </summary>
        public static List<string> GetComPortInformation(string text)
        {
            var result = new List<string>();
            using (var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\""))
            {
                foreach (ManagementBaseObject device in searcher.Get())
                {
                    var name = device["Name"] as string;
                    if (name != null && name.Contains(text))
                    {
                        result.Add(name);
                    }
                }
            }
            return result;
        }
    }
}
