/*
 * Manages a Modbus-over-Commgr connection setup using three snapshots of the setup data.
 * tmpSetupData holds edits, appliedSetupData holds what the live ModbusComm was last configured
 * with, and savedSetupData holds what is persisted. Apply builds the protocol from the edited data
 * and creates or reconfigures ModbusComm. Save copies the applied snapshot to the saved one, and
 * Restore copies the saved snapshot back into the edits. Driver-info changes from the helper and
 * serial-port removals are checked against the applied driver and reported through events.
 */
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Connector;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.Communication.Protocol;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.WinOS;
using System;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using static PelreLin.DranoVel.WinOS.SerialPortService;

namespace PelreLin.DranoVel.Communication.Setup.Commgr
{
    public class ModbusCommgrSetup : IModbusCommgrSetup, IModbusSetup, IDisposable, INotifyPropertyChanged
    {
        /// <summary>
        /// Working copy that the UI edits. SetupData hands out clones of it and copies incoming
        /// values into it, so callers never hold a reference to it.
        /// </summary>
        private ModbusCommgrSetupData tmpSetupData;
        /// <summary>
        /// Snapshot taken at the last successful Apply. It stays null until then, and while null
        /// Save returns false.
        /// </summary>
        private ModbusCommgrSetupData appliedSetupData;
        /// <summary>
        /// Snapshot from the last Save, ParserXml or Load. While it is null, Description is empty,
        /// NeedSave returns true, and AppendXml writes nothing.
        /// </summary>
        private ModbusCommgrSetupData savedSetupData;
        /// <summary>
        /// A single protocol object and a single connector are reused by every Apply. Apply
        /// reconfigures them in place rather than replacing them.
        /// </summary>
        private CommgrRTU commgrProtocol;
        private CommgrClient commgrConnector;
        private bool disposed;
        /// <summary>
        /// Set when the helper reports a driver-info change, so HasChanged stays true until the
        /// next Apply even if the edited data is unchanged.
        /// </summary>
        private bool driverChangedNeedApply;

        public ICommgrHelper CommgrHelper { get; private set; }

        public IModbusCommgrSetupData SetupData
        {
            get => tmpSetupData.Clone();
            set
            {
                // Copy ignores a null source, so assigning null leaves the data unchanged but
                // still raises PropertyChanged.
                tmpSetupData.Copy(value);
                OnPropertyChanged("SetupData");
            }
        }
        public ModbusComm ModbusComm { get; private set; }
        public ModbusProtocolBase CustomProtocol { get; set; }

        public string Description
        {
            get
            {
                if (savedSetupData == null) return "";
                // Produces text such as "DriverName, [type description]", built from the saved
                // data rather than the edited data.
                return savedSetupData.DriverName + ", [" + GetDriverTypeDescription(savedSetupData.DriverName) + "]";
            }
        }

        public event Action<ModbusComm> Applied;
        public event Action Restored;
        public event Action Saved;
        public event PropertyChangedEventHandler PropertyChanged;

        public event Action<IModbusCommgrSetup, string> AppliedDriverSerialPortRemovedEvent;
        public event Action<IModbusCommgrSetup, string> AppliedDriverDeletedEvent;
        public event Action<IModbusCommgrSetup, string> AppliedSimulatorClosedEvent;

        public static ModbusCommgrSetup CreateWithHelper(ICommgrHelper commgrHelper)
        {
            return new ModbusCommgrSetup(commgrHelper);
        }

        private ModbusCommgrSetup(ICommgrHelper commgrHelper)
        {
            CommgrHelper = commgrHelper;

            CommgrHelper.DriverInfoChanged += CommgrHelper_DriverInfoChanged;
            // SerialPortService.PortsChanged is a static event, so it keeps this object reachable
            // until Dispose(true) unsubscribes it.
            SerialPortService.PortsChanged += SerialPortService_PortsChanged;

            commgrConnector = new CommgrClient();
            commgrProtocol = new CommgrRTU();

            // Seeds the edited data with defaults for the first known driver.
            ReloadData();
        }

        ~ModbusCommgrSetup()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only an explicit Dispose detaches the handlers, disconnects the comm and releases the
        /// protocol and connector. A finalizer call just marks the object disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    CommgrHelper.DriverInfoChanged          -= CommgrHelper_DriverInfoChanged;
                    SerialPortService.PortsChanged          -= SerialPortService_PortsChanged;

                    if (ModbusComm != null)
                    {
                        ModbusComm.Disconnect();
                        ModbusComm.Dispose();
                    }

                    Applied = null;
                    Restored = null;
                    Saved = null;
                    PropertyChanged = null;
                    AppliedDriverSerialPortRemovedEvent = null;
                    AppliedDriverDeletedEvent = null;
                    AppliedSimulatorClosedEvent = null;
                    commgrProtocol?.Dispose();
                    commgrConnector?.Dispose();
                    commgrProtocol = null;
                    commgrConnector = null;
                }

                disposed = true;
            }
        }

        public bool Apply()
        {
            // If the driver name has no driver id, Apply returns false before touching ModbusComm
            // or the snapshots.
            if (!GetProtocolBySetupData(tmpSetupData, out ModbusProtocolBase modbusProtocol)) return false;
            int iTimeOutInterval = GetDriverTimeOutInterval(tmpSetupData.DriverName);

            if (ModbusComm != null)
            {
                // An existing ModbusComm is reconfigured in place, so anyone already holding it
                // keeps using the same object.
                ModbusComm.Connector = commgrConnector;
                ModbusComm.Protocol = modbusProtocol;
                ModbusComm.ReceiveTimeout = iTimeOutInterval;
            }
            else
            {
                ModbusComm = CommunicationHelper.CreateCommunication(commgrConnector, modbusProtocol, iTimeOutInterval);
            }

            driverChangedNeedApply = false;
            // The snapshot is a clone, so later edits to tmpSetupData do not change what counts as
            // applied.
            appliedSetupData = tmpSetupData.Clone();
            Applied?.Invoke(ModbusComm);

            return true;
        }

        public bool Save()
        {
            // Save stores the applied snapshot, not the edits, so edits that were never applied
            // are not saved.
            if (appliedSetupData == null) return false;

            savedSetupData = appliedSetupData.Clone();
            Saved?.Invoke();
            return true;
        }

        public bool Restore()
        {
            if (savedSetupData == null) return false;

            // Only the edited data is replaced; the live comm and the applied snapshot stay as
            // they were, so HasChanged can become true afterwards.
            tmpSetupData = savedSetupData.Clone();
            Restored?.Invoke();
            return true;
        }

        public bool HasChanged()
        {
            // Equals returns false when given null, so before the first Apply this always reports
            // a change.
            return !tmpSetupData.Equals(appliedSetupData) || driverChangedNeedApply;
        }

        public bool NeedSave()
        {
            // This compares against the saved snapshot, unlike HasChanged, which compares against
            // the applied one.
            if (savedSetupData == null) return true;

            return !tmpSetupData.Equals(savedSetupData);
        }

        public void ReloadData()
        {
            // Throws away any edits. The new data starts with station 1 and timeout 1500, and the
            // timeout is then replaced by the first driver's computed interval when any driver
            // exists.
            tmpSetupData = new ModbusCommgrSetupData();

            if (CommgrHelper.DriverNames.Length > 0)
            {
                tmpSetupData.DriverName = CommgrHelper.DriverNames[0];
                tmpSetupData.ReceiveTimeout = GetDriverTimeOutInterval(tmpSetupData.DriverName);

                if (CommgrHelper.CompleteIPGroup(tmpSetupData.DriverName, out string[] completeIPGroup))
                {
                    if (completeIPGroup.Length > 0)
                    {
                        // The first entry of the driver's IP group becomes the default CompleteIP.
                        tmpSetupData.CompleteIP = completeIPGroup[0];
                    }
                }
            }
        }

        public bool ValidateSetupData(IModbusCommgrSetupData setupData, out string invalidMsg)
        {
            invalidMsg = string.Empty;

            // Checks run in order (driver, then station number, then IP), and the first failure
            // returns with a localized message.
            bool invalidDriver = string.IsNullOrEmpty(setupData.DriverName)
                                 || !CommgrHelper.HasDriver(setupData.DriverName);
            if (invalidDriver)
            {
                invalidMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("COM_CHECK_DRIVER_NAME"), setupData.DriverName);
                return false;
            }

            // The station number must lie in 0..255 inclusive.
            bool invalidStationNumber = setupData.StationNumber < 0 || setupData.StationNumber > 255;
            if (invalidStationNumber)
            {
                invalidMsg = UIFrameworkManager.LanguageManager.GetString("COM_CHECK_STATION_ID");
                return false;
            }

            bool isEthernetDriver = CommgrHelper.IsEthernetDriver(setupData.DriverName);
            bool invalidCompleteIP = false;
            if (isEthernetDriver)
            {
                CommgrHelper.CompleteIPGroup(setupData.DriverName, out string[] completeIPGroup);

                // An Ethernet driver's CompleteIP must be non-empty and contain a dot. It must
                // also equal one entry of that driver's IP group exactly, compared as whole
                // strings, port included.
                if (string.IsNullOrEmpty(setupData.CompleteIP) || !setupData.CompleteIP.Contains("."))
                {
                    invalidMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("COM_CHECK_INVALID_IP_ADDRESS"), setupData.CompleteIP);
                    invalidCompleteIP = true;
                }
                else if (!completeIPGroup.Any((ip) => ip.Equals(setupData.CompleteIP)))
                {
                    invalidMsg = string.Format(UIFrameworkManager.LanguageManager.GetString("COM_CHECK_IP_ADDRESS"), setupData.DriverName, setupData.CompleteIP);
                    invalidCompleteIP = true;
                }
            }

            // When execution reaches here, the driver and station checks have already passed, so
            // the result depends only on the IP check.
            return !invalidDriver && !invalidStationNumber && !invalidCompleteIP;
        }

        public bool AppendXml(XElement source)
        {
            if (savedSetupData == null) return false;
            CommgrDriver driver = null;
            if (savedSetupData.DriverName != null)
            {
                // The driver is looked up so its timeout and retry settings can be written too; if
                // it is not found, those attributes are left out.
                CommgrHelper.GetDriver(savedSetupData.DriverName, out driver);
            }

            savedSetupData.AppendXml(source, driver);
            return true;
        }

        public void ParserXml(XElement source)
        {
            tmpSetupData.ParserXml(source);
            // Parsed data becomes both the edited and the saved state, while the applied snapshot
            // is left as it was.
            savedSetupData = tmpSetupData.Clone();
        }

        public Project_ModbusCommgr GetLatestProjectModbusCommgr()
        {
            return tmpSetupData.GetLatestProjectModbusCommgr();
        }

        public void Load(Project_ModbusCommgr projectModbusCommgr)
        {
            // A null project is ignored and leaves every snapshot unchanged.
            if (projectModbusCommgr == null) return;
            tmpSetupData.Load(projectModbusCommgr);
            savedSetupData = tmpSetupData.Clone();
        }

        private bool GetProtocolBySetupData(IModbusCommgrSetupData setupData, out ModbusProtocolBase protocol)
        {
            if (!CommgrHelper.GetDriverId(setupData.DriverName, out ushort driverId))
            {
                protocol = null;
                return false;
            }

            // The shared protocol object is updated in place. Apply passes tmpSetupData here, so
            // setupData and tmpSetupData refer to the same data.
            commgrProtocol.StationNumber = tmpSetupData.StationNumber;
            commgrProtocol.DriverID = driverId;
            commgrProtocol.EnableBypass = tmpSetupData.EnableBypass;
            commgrProtocol.RoutingPath = tmpSetupData.RoutingPath;

            bool isEthernetDriver = CommgrHelper.IsEthernetDriver(setupData.DriverName);
            // RemoteIP and RemotePort are set only for Ethernet drivers; for other drivers they
            // keep whatever values they held before.
            if (isEthernetDriver)
            {
                commgrProtocol.RemoteIP = tmpSetupData.IP;
                commgrProtocol.RemotePort = tmpSetupData.Port;
            }

            protocol = commgrProtocol;
            return true;
        }

        private string GetDriverTypeDescription(string driverName)
        {
            CommgrDriverType driverType = CommgrDriverType.Unknow;
            CommgrHelper.GetDriverType(driverName, out driverType);
            return GetDescription(driverType);
        }

        private string GetDescription(Enum en)
        {
            // Reads the [Description] attribute of the enum member and falls back to the member's
            // name when there is none.
            var memInfo = en.GetType().GetMember(en.ToString());
            if (memInfo != null && memInfo.Length > 0)
            {
                var descriptionAttributeList = memInfo[0].GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                if (descriptionAttributeList != null && descriptionAttributeList.Length > 0)
                {
                    return ((System.ComponentModel.DescriptionAttribute)descriptionAttributeList[0]).Description;
                }
            }
            return en.ToString();
        }

        private int GetDriverTimeOutInterval(string driverName)
        {
            if (CommgrHelper.GetDriver(driverName, out CommgrDriver driver))
            {
                // The total wait covers every attempt plus a margin. For example, an interval of
                // 1000 with 2 retries gives 1000 × 3 + 500 = 3500.
                return driver.TimeOutInterval * (driver.RetryCount + 1) + 500;
            }

            // Used when the driver is not found.
            return 3500;
        }

        private CommgrDriverStatus GetDriverStatus(string driverName)
        {
            if (CommgrHelper.GetDriver(driverName, out CommgrDriver driver))
            {
                return driver.DeviceStatus;
            }

            // A driver that cannot be found is treated as stopped.
            return CommgrDriverStatus.Stop;
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private void CommgrHelper_DriverInfoChanged(object sender, EventArgs e)
        {
            // The flag is set before any checks, so a later Apply is requested even when nothing
            // has been applied yet.
            driverChangedNeedApply = true;

            if (appliedSetupData == null) return;

            // A deleted driver is reported first, then a stopped simulator. Only a driver that is
            // still present and running gets its timeout refreshed.
            if (!CommgrHelper.HasDriver(appliedSetupData.DriverName))
            {
                AppliedDriverDeletedEvent?.Invoke(this, appliedSetupData.DriverName);
                return;
            }
            if ((CommgrHelper.HasDriver(appliedSetupData.DriverName))
                && (CommgrHelper.IsSimulator(appliedSetupData.DriverName))
                && (GetDriverStatus(appliedSetupData.DriverName) == CommgrDriverStatus.Stop))
            {
                AppliedSimulatorClosedEvent?.Invoke(this, appliedSetupData.DriverName);
                return;
            }

            int iTimeOutInterval = GetDriverTimeOutInterval(appliedSetupData.DriverName);
            if (ModbusComm != null)
                ModbusComm.ReceiveTimeout = iTimeOutInterval;
        }

        private void SerialPortService_PortsChanged(EventType eventType, string[] serialPortNames)
        {
            // Fires only for removal events, and only when the applied driver has a COM port whose
            // name is among the removed ports.
            if (eventType.Equals(EventType.Remove) && appliedSetupData != null
                && CommgrHelper.GetDriver(appliedSetupData.DriverName, out CommgrDriver driver)
                && driver.ComPortInfo != null && serialPortNames.Contains(driver.ComPortInfo.PortName))
            {
                LogService.Info("[Title]ModbusCommgrSetup]\nFunction:Serial Port Remove\n");
                AppliedDriverSerialPortRemovedEvent?.Invoke(this, appliedSetupData.DriverName);
            }
        }
    }
}
