/*
 * Tracks which Commgr driver an EtherNet/IP scan should use. The DriverName property edits a
 * pending selection. Apply looks up that driver and points an EthernetIPScan at the local address
 * of the driver's network adapter, creating the scan the first time. HasChanged compares the
 * pending name with the last applied name.
 */
using PelreLin.DranoVel.Communication.Application;
using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.WinOS;
using static PelreLin.DranoVel.WinOS.DeviceManagerInformation;
using System;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace PelreLin.DranoVel.Communication.Setup.EthernetIP
{
    public class EthernetIPScanCommgrSetup: IEthernetIPScanCommgrSetup
    {
        private ICommgrHelper commgrHelper;
        /// <summary>
        /// Pending selection, exposed through DriverName.
        /// </summary>
        private string tmpDriverName;
        /// <summary>
        /// Name recorded by the last successful Apply.
        /// </summary>
        private string driverName;

        public ICommgrHelper CommgrHelper
        {
            get => commgrHelper;
        }

        public string DriverName
        {
            get => tmpDriverName;
            set => tmpDriverName = value;
        }

        public EthernetIPScan EipScan { get; protected set; }

        public event Action<IEthernetIPScanCommgrSetup, EthernetIPScan> Applied;

        public static EthernetIPScanCommgrSetup CreateWithHelper(ICommgrHelper commgrHelper)
        {
            return new EthernetIPScanCommgrSetup(commgrHelper);
        }

        private EthernetIPScanCommgrSetup(ICommgrHelper commgrHelper)
        {
            this.commgrHelper = commgrHelper;
            ReloadData();
        }

        public void ReloadData()
        {
            // Initializes the helper's driver monitoring only once, and only when the helper
            // reports it is installed.
            if (commgrHelper.IsInstalled && !commgrHelper.HasMonitorDriverInfo)
            {
                commgrHelper.InitMonitorDriverInfo();
            }
        }

        /// <summary>
        /// Checks the driver with the given name. It passes only if that driver's adapter address
        /// equals the IPv4 address of an adapter that is up.
        /// </summary>
        public bool ValidateDriver(string driverName)
        {
            if (!commgrHelper.GetDriver(driverName, out CommgrDriver driver))
            {
                return false;
            }

            string adaptorIP = driver.NetworkAdaptor.LocalIPAddress;
            EthernetInfo[] infos = DeviceManagerInformation.GetEthernetInformation();
            foreach (EthernetInfo info in infos)
            {
                if (info.IPv4.Equals(adaptorIP) &&
                    info.AddressFamily == AddressFamily.InterNetwork && 
                    info.Adapter.OperationalStatus == OperationalStatus.Up)
                {
                    return true;
                }
            }

            return false;
        }

        public bool Apply()
        {
            // An unknown driver leaves the scan and the applied name unchanged.
            if (!commgrHelper.GetDriver(tmpDriverName, out CommgrDriver driver))
                return false;

            if (EipScan != null)
            {
                // An existing scan is reloaded with the new address rather than replaced, so
                // holders of EipScan keep a valid object.
                EipScan.ReloadData(driver.NetworkAdaptor.LocalIPAddress);
            }
            else
            {
                EipScan = EthernetIPScan.CreateWithIP(driver.NetworkAdaptor.LocalIPAddress);
            }

            // The applied name is recorded only after the scan is ready, so a failed Apply leaves
            // HasChanged true.
            driverName = tmpDriverName;

            Applied?.Invoke(this, EipScan);
            return true;
        }

        public bool HasChanged()
        {
            // Strings are compared by value. Two nulls count as equal, so nothing has changed
            // before any name is chosen.
            return tmpDriverName != driverName;
        }
    }
}
