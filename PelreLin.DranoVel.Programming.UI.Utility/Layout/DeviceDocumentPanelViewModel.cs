using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    /// <summary>
    /// Document tab of a device's program editors (FBD, ladder, variable and monitor tables, ...).
    /// </summary>
    public abstract class DeviceDocumentPanelViewModel : DocumentPanelViewModel
    {
        /// <summary>The device whose program the tab edits (its edit permission, monitor and upload state).</summary>
        public DeviceInfoObject DeviceInfoObject
        {
            get { return GetProperty(() => DeviceInfoObject); }
            set { SetProperty(() => DeviceInfoObject, value); }
        }
    }
}
