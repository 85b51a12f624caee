// Stand-in for WMI (System.Management), which Mono does not implement: answers the queries for
// serial ports and USB devices from this machine. A serial port is a file "COM<n>" in the working
// folder, where Mono's SerialPort opens a port of that name: a link to a tty. Its PnP device ID
// is the USB vendor and product of the tty in sysfs, or else the name of the folder the link
// points into (a stand-in device names that folder after the device it plays, such as
// "USB-VID_05DD&PID_0603"). Disable and Enable take the device away and back. A USB device that is
// no serial port is a link "VID_xxxx&PID_yyyy" in the working folder (Win32_PnPEntity only).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        private readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            this.query = queryString;
        }

        public ManagementObjectSearcher(string scope, string queryString) : this(queryString)
        {
        }

        /// <summary>
        /// Win32_SerialPort lists the serial ports; Win32_PnPEntity lists them too (class
        /// "Ports"), narrowed by a "PNPDeviceId like '%text%'" or "PNPClass = 'name'" condition.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Match from = Regex.Match(query, @"from\s+(\w+)", RegexOptions.IgnoreCase);
            string table = from.Groups[1].Value.ToUpperInvariant();
            if (table != "WIN32_SERIALPORT" && table != "WIN32_PNPENTITY")
                throw new NotSupportedException(query);
            IEnumerable<ManagementObject> ports = table == "WIN32_PNPENTITY" ? SerialPorts().Concat(UsbDevices()) : SerialPorts();
            Match like = Regex.Match(query, @"PNPDeviceId\s+like\s+'%(.*?)%'", RegexOptions.IgnoreCase);
            if (like.Success)
                ports = ports.Where(p => ((string)p["PNPDeviceId"]).IndexOf(like.Groups[1].Value, StringComparison.OrdinalIgnoreCase) >= 0);
            Match pnpClass = Regex.Match(query, @"PNPClass\s*=\s*'(.*?)'", RegexOptions.IgnoreCase);
            if (pnpClass.Success)
                ports = ports.Where(p => (string)p["PNPClass"] == pnpClass.Groups[1].Value);
            return new ManagementObjectCollection(ports.ToList());
        }

        public void Dispose()
        {
        }

        private static IEnumerable<ManagementObject> SerialPorts()
        {
            foreach (string link in Directory.GetFiles(Directory.GetCurrentDirectory(), "COM*").OrderBy(f => f))
            {
                string name = Path.GetFileName(link);
                if (!Regex.IsMatch(name, @"^COM\d+$"))
                    continue;
                string target = ResolveLink(link);
                ManagementObject port = new ManagementObject();
                port["DeviceId"] = name;
                port["Name"] = port["Caption"] = "Communications Port (" + name + ")";
                port["PNPDeviceId"] = PnpDeviceId(target);
                port["PNPClass"] = "Ports";
                port["ConfigManagerErrorCode"] = 0u;
                port.Link = link;
                yield return port;
            }
        }

        /// <summary>
        /// USB devices that are no serial port (a boot loader's bulk pipe): a link "VID_xxxx&amp;PID_yyyy"
        /// in the working folder, which the lmusbdll stand-in opens.
        /// </summary>
        private static IEnumerable<ManagementObject> UsbDevices()
        {
            foreach (string link in Directory.GetFiles(Directory.GetCurrentDirectory(), "VID_*").OrderBy(f => f))
            {
                string name = Path.GetFileName(link);
                if (!Regex.IsMatch(name, @"^VID_[0-9A-F]{4}&PID_[0-9A-F]{4}$"))
                    continue;
                ManagementObject device = new ManagementObject();
                device["DeviceId"] = device["PNPDeviceId"] = @"USB\" + name + @"\0";
                device["Name"] = device["Caption"] = "USB device (" + name + ")";
                device["PNPClass"] = "USBDevice";
                device["ConfigManagerErrorCode"] = 0u;
                device.Link = link;
                yield return device;
            }
        }

        [System.Runtime.InteropServices.DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);

        private static string ResolveLink(string path)
        {
            byte[] buffer = new byte[4096];
            int length = readlink(path, buffer, buffer.Length);
            return length < 0 ? path : Path.Combine(Path.GetDirectoryName(path), System.Text.Encoding.UTF8.GetString(buffer, 0, length));
        }

        private static string PnpDeviceId(string target)
        {
            string device = "/sys/class/tty/" + Path.GetFileName(target) + "/device/..";
            if (File.Exists(device + "/idVendor"))
                return string.Format(@"USB\VID_{0}&PID_{1}\{2}", File.ReadAllText(device + "/idVendor").Trim().ToUpperInvariant(),
                    File.ReadAllText(device + "/idProduct").Trim().ToUpperInvariant(), Path.GetFileName(target));
            return Path.GetFileName(Path.GetDirectoryName(target));
        }
    }

    public class ManagementObjectCollection : ICollection, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count { get { return objects.Count; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)objects).CopyTo(array, index);
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }

        public class ManagementObjectEnumerator : IEnumerator, IDisposable
        {
            private readonly List<ManagementObject> objects;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementObject> objects)
            {
                this.objects = objects;
            }

            public ManagementBaseObject Current { get { return objects[index]; } }
            object IEnumerator.Current { get { return Current; } }

            public bool MoveNext()
            {
                return ++index < objects.Count;
            }

            public void Reset()
            {
                index = -1;
            }

            public void Dispose()
            {
            }
        }
    }

    public class ManagementBaseObject
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public object this[string propertyName]
        {
            get { return values.TryGetValue(propertyName, out object value) ? value : null; }
            set { values[propertyName] = value; }
        }

        public PropertyDataCollection Properties
        {
            get { return new PropertyDataCollection(values.Select(v => new PropertyData(v.Key, v.Value)).ToList()); }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal string Link;

        /// <summary>Disable moves the port's file aside, so the port is gone until Enable puts it back.</summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            switch (methodName)
            {
                case "Disable":
                    File.Move(Link, Link + ".disabled");
                    return 0u;
                case "Enable":
                    File.Move(Link + ".disabled", Link);
                    return 0u;
                default:
                    throw new NotSupportedException(methodName);
            }
        }
    }

    public class PropertyDataCollection : ICollection
    {
        private readonly List<PropertyData> properties;

        internal PropertyDataCollection(List<PropertyData> properties)
        {
            this.properties = properties;
        }

        public int Count { get { return properties.Count; } }
        public bool IsSynchronized { get { return false; } }
        public object SyncRoot { get { return this; } }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)properties).CopyTo(array, index);
        }

        public IEnumerator GetEnumerator()
        {
            return properties.GetEnumerator();
        }
    }

    public class PropertyData
    {
        internal PropertyData(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }
        public object Value { get; }
    }
}
