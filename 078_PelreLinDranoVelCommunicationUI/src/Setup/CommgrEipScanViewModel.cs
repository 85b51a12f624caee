/*
 * Offers a driver choice for a scan setup, listing only the drivers that the shared helper reports
 * as Ethernet drivers. The constructor takes the helper from the setup, subscribes to its
 * DriverInfoChanged event and loads the list at once, and each later event rebuilds it. The
 * selected driver name lives on the setup object, so this view model keeps no copy of it. Calling
 * Dispose drops the event subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PelreLin.DranoVel.Communication.Commgr;
using PelreLin.DranoVel.Communication.Setup.EthernetIP;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Communication.UI.Setup
{
    public class CommgrEipScanViewModel : ViewModelBase
    {
        private ICommgrHelper commgrHelper;

        private IEthernetIPScanCommgrSetup setup;

        // To detect redundant calls
        private bool disposed;

        /// <summary>
        /// Reads and writes setup.DriverName directly, and setting it raises no change notification
        /// from this view model.
        /// </summary>
        public string CurrentDriverName
        {
            get => setup.DriverName;
            set => setup.DriverName = value;
        }

        public string[] SupportedDriverNames { get; protected set; }

        /// <summary>
        /// Both flags are fixed at false, so views bound to them keep the station number and
        /// Ethernet settings hidden.
        /// </summary>
        public bool IsStationNumberVisible => false;
        public bool IsEthernetConfigVisible => false;

        public CommgrEipScanViewModel(IEthernetIPScanCommgrSetup setup)
        {
            this.setup = setup;
            this.commgrHelper = setup.CommgrHelper;
            this.commgrHelper.DriverInfoChanged += this.CommgrHelper_DriverInfoChanged;
            this.ReloadData();
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {   
                    this.commgrHelper.DriverInfoChanged -= this.CommgrHelper_DriverInfoChanged;
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch on every call, so drivers the helper has dropped
        /// disappear.
        /// </summary>
        private void ReloadData()
        {
            List<string> supportedDriverNames = new List<string>();
            // Example: helper names [A, B, C] where only B and C are Ethernet drivers give [B, C],
            // and an empty current name then becomes B.
            foreach (string driverName in this.commgrHelper.DriverNames)
            {
                if (this.commgrHelper.IsEthernetDriver(driverName))
                {
                    supportedDriverNames.Add(driverName);
                }
            }

            this.SupportedDriverNames = supportedDriverNames.ToArray();
            // Only a null or empty name is replaced, so a name that is already set stays even when
            // it is missing from the filtered list.
            if (string.IsNullOrEmpty(this.CurrentDriverName) && this.SupportedDriverNames.Length > 0)
            {
                // Default to select the first available driver if the DriverName is empty.
                this.CurrentDriverName = this.SupportedDriverNames[0];
            }
            // Only the list change is announced, not a default name picked above.
            RaisePropertyChanged(() => SupportedDriverNames);
        }

        private void CommgrHelper_DriverInfoChanged(object sender, EventArgs e)
        {
            this.ReloadData();
        }
    }
}
