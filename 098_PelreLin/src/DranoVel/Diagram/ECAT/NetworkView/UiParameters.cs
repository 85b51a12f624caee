/*
 * Holds mutable flags and a zoom value that decide which network-view features are shown or
 * editable; the constructor sets defaults, and callers may override any property afterwards.
 */
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public class UiParameters
    {
        public UiParameters()
        {
            //default ui parameters
            CanEditAreaFloating = true;
            ShowHardwareConfigurationLink = true;
            ShowIoMapping = true;
            ShowCoEDictionary = true;
            ShowHotConnect = true;
            // The customized scan button and indeterminate SDO progress start off; every other
            // flag set here starts on.
            ShowQuamevikCustomizedScanButton = false;
            SDO_ShowIndeterminateProgress = false;
            // A percentage, so 100 means unscaled; no range is enforced.
            DefaultZoomPercentage = 100;
            CanEditMasterNodeName = true;
            ShowEditAreaMasterCycleTime = true;
            EnableDownloadNotify = true;
        }
        public bool CanEditAreaFloating { get; set; }
        public bool CanEditMasterNodeName { get; set; }
        public bool ShowEditAreaMasterCycleTime { get; set; }
        public bool ShowHardwareConfigurationLink {  get; set; }
        public bool ShowIoMapping { get; set; }
        public bool ShowCoEDictionary { get; set; }
        public bool ShowHotConnect { get; set; }
        public bool ShowQuamevikCustomizedScanButton { get; set; }
        public bool SDO_ShowIndeterminateProgress { get; set;}
        public double DefaultZoomPercentage { get; set; }
        public bool EnableDownloadNotify { get; set; }
        /// <summary>
        /// The constructor never sets this, so it stays false.
        /// </summary>
        public bool CanRevisionNumberWayChanged { get; set; }
    }
}
