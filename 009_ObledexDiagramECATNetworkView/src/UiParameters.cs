/*
 * Holds UI switches and a default zoom for the network view; the constructor sets the defaults,
 * and callers can change any of them afterward through the public setters.
 */
namespace Obledex.Diagram.ECAT.NetworkView
{
    public class UiParameters
    {
        public UiParameters()
        {
            CanEditAreaFloating = true;
            ShowHardwareConfigurationLink = true;
            ShowIoMapping = true;
            ShowHotConnect = true;
            // The scan button and the SDO indeterminate progress are the only flags that start
            // off; every other flag starts on.
            ShowQuamevikCustomizedScanButton = false;
            SDO_ShowIndeterminateProgress = false;
            // Zoom is the one non-flag setting, a double that starts at 100.
            DefaultZoomPercentage = 100;
            CanEditMasterNodeName = true;
            ShowEditAreaMasterCycleTime = true;
            EnableDownloadNotify = true;
        }

        public bool CanEditAreaFloating { get; set; }
        public bool CanEditMasterNodeName { get; set; }
        public bool ShowEditAreaMasterCycleTime { get; set; }
        public bool ShowHardwareConfigurationLink { get; set; }
        public bool ShowIoMapping { get; set; }
        public bool ShowHotConnect { get; set; }
        public bool ShowQuamevikCustomizedScanButton { get; set; }
        public bool SDO_ShowIndeterminateProgress { get; set; }
        public double DefaultZoomPercentage { get; set; }
        public bool EnableDownloadNotify { get; set; }
    }
}
