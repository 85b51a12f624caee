using System.Management;

namespace RalleTix
{
    public static class DeviceHelper
    {
        /// <summary>
        /// Disables and enables again each device of the class whose device ID contains the text,
        /// so that its driver starts afresh.
        /// </summary>
        public static void ResetDevice(string deviceClass, string deviceIdPart)
        {
            string query = string.Format("SELECT * FROM Win32_PnPEntity WHERE PNPClass = '{0}'", deviceClass);
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
                foreach (ManagementObject device in searcher.Get())
                {
                    if (!device["PNPDeviceID"].ToString().Contains(deviceIdPart))
                        continue;
                    device.InvokeMethod("Disable", null);
                    device.InvokeMethod("Enable", null);
                }
        }
    }
}
