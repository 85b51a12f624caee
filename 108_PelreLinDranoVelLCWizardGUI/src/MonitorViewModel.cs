/*
 * Serves a monitor item's channel list and four lamp image paths to the view, reading each
 * straight from the item, and refreshes the lamp bindings whenever the item raises its lamp-update
 * event. The constructor subscribes to that event; Dispose unsubscribes and then clears the event
 * on the item.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// Function Summary: View model for load cell wizard's monitor panel
    /// </summary>
    public class MonitorViewModel : LayoutViewModel
    {
        #region Instance methods attributes
        private readonly IMonitorItem monitorItem;
        #endregion

        #region Properties

        public List<IMonitorChannel> MonitorChannelList
        {
            // Each getter reads the item on every access and stores nothing, so the view only sees
            // new values when PropertyChanged is raised for that property name.
            get { return monitorItem.MonitorChannelList; }
        }
        public string ExternalPowerErrorImagePath
        {
            get { return monitorItem.ExternalPowerErrorImagePath; }
        }
        public string HardwareErrorImagPath
        {
            get { return monitorItem.HardwareErrorImagPath; }
        }
        public string DriverErrorImagePath
        {
            get { return monitorItem.DriverErrorImagePath; }
        }
        public string CalibrationEnableImagePath
        {
            get { return monitorItem.CalibrationEnableImagePath; }
        }
        #endregion

        #region Instance Methods
        /// <summary>
        /// Constructor: ViewModel Constructor taking the monitor item
        /// </summary>
        /// <param name="monitorItem">Monitored item</param>
        public MonitorViewModel(IMonitorItem monitorItem)
        {
            this.monitorItem = monitorItem;

            // From here the item holds a reference to this view model until Dispose removes the
            // handler.
            this.monitorItem.UpdateLampEvent += UpdateLamps;
        }

        /// <summary>
        /// The names passed must match the property names exactly, including the spelling
        /// HardwareErrorImagPath, or those bindings will not refresh; MonitorChannelList is not
        /// re-announced here.
        /// </summary>
        private void UpdateLamps()
        {
            RaisePropertyChanged("ExternalPowerErrorImagePath");
            RaisePropertyChanged("HardwareErrorImagPath");
            RaisePropertyChanged("DriverErrorImagePath");
            RaisePropertyChanged("CalibrationEnableImagePath");
        }
        #endregion

        #region IDispose pattern

        //To detect redundant calls
        private bool disposedValue;

        /// <summary>
        /// Method: Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes repeated calls do nothing; the disposing argument is
            // not checked, so cleanup is the same either way.
            if (disposedValue == false)
            {
                if (monitorItem != null)
                {
                    this.monitorItem.UpdateLampEvent -= UpdateLamps;
                    // Assigning null drops every handler on the item's event, not just this one.
                    this.monitorItem.UpdateLampEvent = null;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Method: Dispose
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
       #endregion
    }
}
