/*
 * Holds one Commgr Modbus connection setup. Clone, Copy and Equals let the setup class keep
 * edited, applied and saved snapshots apart. The data is read and written as XML attributes and as
 * project-file objects. Most setters raise PropertyChanged only when the value actually changes.
 */
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.RoutingTree;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.ComponentModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Communication.Setup.Commgr
{
    public class ModbusCommgrSetupData: IModbusCommgrSetupData, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public string DriverName
        {
            get => driverName;
            set
            {
                if (value != driverName)
                {
                    driverName = value;
                    OnPropertyChanged("DriverName");
                }
            }
        }
        private string driverName;

        public int StationNumber
        {
            get => stationNumber;
            set
            {
                if(value != stationNumber)
                {
                    stationNumber = value;
                    OnPropertyChanged("StationNumber");
                }
            }
        }
        private int stationNumber;

        public string CompleteIP
        {
            get => completeIP;
            set
            {
                // The raw string is always stored. IP and Port are updated only when the part
                // after the first ':' parses as a ushort: "host:502" gives IP "host" and Port 502,
                // while "host" or "host:abc" leaves the earlier IP and Port in place.
                completeIP = value;

                // A null value returns early without raising PropertyChanged. Any other value
                // raises it even when unchanged, unlike the other setters.
                if (value == null) return;

                string[] ip = value.Split(':');
                if (ip.Length >= 2 && ushort.TryParse(ip[1], out ushort port))
                {
                    IP = ip[0];
                    Port = port;
                }

                OnPropertyChanged("CompleteIP");
            }
        }

        private string completeIP;

        /// <summary>
        /// IP and Port can only be set through CompleteIP.
        /// </summary>
        public string IP { get; private set; }

        public ushort Port { get; private set; }

        /// <summary>
        /// This property raises no change notification.
        /// </summary>
        public int ReceiveTimeout { get; set; }

        public bool EnableBypass
        {
            get => enableByPass;
            set
            {
                if (value != enableByPass)
                {
                    enableByPass = value;
                    OnPropertyChanged("EnableBypass");
                }
            }
        }
        private bool enableByPass;

        public string RoutingPath
        {
            get => routingPath;
            set
            {
                if (value != routingPath)
                {
                    routingPath = value;
                    OnPropertyChanged("RoutingPath");
                }
            }
        }
        private string routingPath;

        public RoutingNode RoutingInfo
        {
            get => routingNode;
            set
            {
                // Notification is raised on every assignment, even when the same node is assigned
                // again.
                routingNode = value;
                OnPropertyChanged("RoutingInfo");
            }
        }
        private RoutingNode routingNode;

        public ModbusCommgrSetupData(int stationNumber = 1, int receiveTimeout = 1500)
        {
            StationNumber = stationNumber;
            // The defaults are station 1 and timeout 1500, so Clone first builds these and Copy
            // then overwrites them.
            ReceiveTimeout = receiveTimeout;
        }

        public ModbusCommgrSetupData Clone()
        {
            var data = new ModbusCommgrSetupData();
            data.Copy(this);
            return data;
        }

        public void Copy(IModbusCommgrSetupData from)
        {
            // A null source is ignored and leaves every field unchanged.
            if (from == null) return;

            DriverName = from.DriverName;
            StationNumber = from.StationNumber;
            // IP and Port are not copied directly; they come out of parsing CompleteIP.
            CompleteIP = from.CompleteIP;
            ReceiveTimeout = from.ReceiveTimeout;
            EnableBypass = from.EnableBypass;
            RoutingPath = from.RoutingPath;
            // The routing node is cloned, so the copy does not share the source's node.
            RoutingInfo = from.RoutingInfo?.Clone();
        }

        public bool Equals(IModbusCommgrSetupData that)
        {
            // Reference-equal objects match at once. IP and Port are not compared directly, and
            // RoutingInfo is compared with its own Equals.
            if (this == that) return true;

            if (that == null) return false;

            if (!(DriverName != null ? DriverName.Equals(that.DriverName) : that.DriverName == null)) return false;
            if (StationNumber != that.StationNumber) return false;
            if (ReceiveTimeout != that.ReceiveTimeout) return false;
            if (EnableBypass != that.EnableBypass) return false;
            if (!(RoutingPath != null ? RoutingPath.Equals(that.RoutingPath) : that.RoutingPath == null)) return false;
            if (!(RoutingInfo != null ? RoutingInfo.Equals(that.RoutingInfo) : that.RoutingInfo == null)) return false;
            return CompleteIP != null ? CompleteIP.Equals(that.CompleteIP) : that.CompleteIP == null;
        }

        public void AppendXml(XElement source, CommgrDriver driver)
        {
            // Null strings are written as empty values, so these six attributes are always
            // present.
            source.Add(new XAttribute("DriverName", DriverName == null ? "" : DriverName));
            source.Add(new XAttribute("StationNumber", StationNumber.ToString()));
            source.Add(new XAttribute("CompleteIP", CompleteIP == null ? "" : CompleteIP.ToString()));
            source.Add(new XAttribute("ReceiveTimeout", ReceiveTimeout.ToString()));
            source.Add(new XAttribute("EnableBypass", EnableBypass.ToString()));
            source.Add(new XAttribute("RoutingPath", RoutingPath == null ? "" : RoutingPath));

            if (driver != null)
            {
                // Driver timing is written only when a driver is supplied, and ParserXml does not
                // read it back.
                source.Add(new XAttribute("TimeOutInterval", driver.TimeOutInterval.ToString()));
                source.Add(new XAttribute("RetryCount", driver.RetryCount.ToString()));
            }

            if (RoutingInfo != null)
            {
                XElement element = new XElement("RoutingNode");
                RoutingInfo.AppendXml(element);
                source.Add(element);
            }

        }

        public void ParserXml(XElement source)
        {
            // A missing attribute yields null. A DriverName saved from null reads back as an empty
            // string, because AppendXml wrote "".
            DriverName = source.Attribute("DriverName")?.Value;
            // Numbers or booleans that are missing or unparsable keep the current values.
            if (int.TryParse(source.Attribute("StationNumber")?.Value, out int stationNumber))
            {
                StationNumber = stationNumber;
            }
            CompleteIP = source.Attribute("CompleteIP")?.Value;
            if (int.TryParse(source.Attribute("ReceiveTimeout")?.Value, out int receiveTimeout))
            {
                ReceiveTimeout = receiveTimeout;
            }
            if (bool.TryParse(source.Attribute("EnableBypass")?.Value, out bool enableBypass))
            {
                EnableBypass = enableBypass;
            }
            RoutingPath = source.Attribute("RoutingPath")?.Value;

            XElement element = source.Element("RoutingNode");
            // Without a RoutingNode element, the existing RoutingInfo is kept.
            if (element != null)
            {
                RoutingInfo = new RoutingNode();
                RoutingInfo.ParserXml(element);
            }
        }

        public Project_ModbusCommgr GetLatestProjectModbusCommgr()
        {
            var latestProject = new Project_ModbusCommgr()
            {
                DriverName = DriverName,
                StationNumber = StationNumber,
                CompleteIP = CompleteIP,
                ReceiveTimeout = ReceiveTimeout,
                EnableBypass = EnableBypass,
                RoutingPath = RoutingPath,
            };

            if (RoutingInfo != null)
            {
                latestProject.RoutingNode = RoutingInfo?.GetLatestProjectRoutingNode();
            };

            return latestProject;
        }

        /// <summary>
        /// All scalar fields are overwritten. RoutingInfo is replaced only when the project carries
        /// a node.
        /// </summary>
        public void Load(Project_ModbusCommgr projectModbusCommgr)
        {
            DriverName = projectModbusCommgr.DriverName;
            StationNumber = projectModbusCommgr.StationNumber;
            CompleteIP = projectModbusCommgr.CompleteIP;
            ReceiveTimeout = projectModbusCommgr.ReceiveTimeout;
            EnableBypass = projectModbusCommgr.EnableBypass;
            RoutingPath = projectModbusCommgr.RoutingPath;
            if (projectModbusCommgr.RoutingNode != null)
            {
                RoutingInfo = new RoutingNode();
                RoutingInfo.Load(projectModbusCommgr.RoutingNode);
            };
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
