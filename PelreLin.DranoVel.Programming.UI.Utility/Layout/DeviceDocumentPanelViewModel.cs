using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Programming.UI.Utility.Layout
{
    /// <summary>
    /// Document tab of a device's program editors (FBD, ladder, variable and monitor tables, ...).
    /// </summary>
    public abstract class DeviceDocumentPanelViewModel : DocumentPanelViewModel
    {
    }
}
