using System;
using System.Net;

namespace Utils
{
    /// <summary>
    /// The project's link to the controller, from "[Communication]" of the project's ini file:
    /// ComType= (a ComManType name), DriverID= (the communication manager's driver),
    /// IpAddress=, RemotePort=, ReceiveTimeoutMs=, SlaveID= (the controller's station).
    /// </summary>
    public static class ComManLoader
    {
        public enum ComManType
        {
            COMMMAN_INTERFACE_NUll,
            COMMMAN_INTERFACE_COMMGR,
            COMMMAN_INTERFACE_AH_SIMULATOR,
            COMMMAN_INTERFACE_AH5x1_SIMULATOR,
            COMMMAN_INTERFACE_AS300_SIMULATOR
        }

        public static ComManType ComType { get; private set; }

        public static ushort DriverID { get; private set; }

        /// <summary>
        /// The controller's IPv4 address, its first octet in the high byte.
        /// </summary>
        public static uint IpAddressNumber { get; private set; }

        public static ushort RemotePort { get; private set; }

        public static int ReceiveTimeoutMs { get; private set; }

        public static int SlaveID { get; private set; }

        /// <summary>
        /// A missing file or an unknown ComType leaves no link (COMMMAN_INTERFACE_NUll).
        /// </summary>
        public static void Load(string fileName)
        {
            IniFile ini = new IniFile(fileName);
            ComManType comType;
            ComType = Enum.TryParse(ini.IniReadValue("Communication", "ComType"), out comType) ? comType : ComManType.COMMMAN_INTERFACE_NUll;
            DriverID = ushort.TryParse(ini.IniReadValue("Communication", "DriverID"), out ushort driverID) ? driverID : (ushort)0;
            IPAddress address;
            byte[] octets = IPAddress.TryParse(ini.IniReadValue("Communication", "IpAddress"), out address) ? address.GetAddressBytes() : new byte[4];
            IpAddressNumber = (uint)(octets[0] << 24 | octets[1] << 16 | octets[2] << 8 | octets[3]);
            RemotePort = ushort.TryParse(ini.IniReadValue("Communication", "RemotePort"), out ushort port) ? port : (ushort)502;
            ReceiveTimeoutMs = int.TryParse(ini.IniReadValue("Communication", "ReceiveTimeoutMs"), out int timeout) ? timeout : 3000;
            SlaveID = int.TryParse(ini.IniReadValue("Communication", "SlaveID"), out int slaveID) ? slaveID : 1;
        }
    }
}
