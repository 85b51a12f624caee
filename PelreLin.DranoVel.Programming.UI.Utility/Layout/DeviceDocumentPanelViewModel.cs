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
            set { SetProperty(() => DeviceInfoObject, value, OnChangedDeviceInfoObject); }
        }

        /// <summary>The program object the tab edits (POU, action, transition, method, variable table).</summary>
        public PelreLin.DranoVel.Programming.Utility.IEditableObject EditableObject { get; set; }

        /// <summary>The POU that owns the edited object (the SFC POU of an action or transition).</summary>
        public object ParentObject { get; set; }

        /// <summary>Namespace the edited object is shown under; empty when namespaces are not used.</summary>
        public string NameSpace { get; set; } = string.Empty;

        /// <summary>Called after the tab's device has changed; editors hook their device's events here.</summary>
        protected virtual void OnChangedDeviceInfoObject()
        {
        }
    }
}
