// Adapted from 009 (./Forms/ActionDialog/ActionTabs/EtherCAT/Scan_UC.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System;
using System.Windows.Forms;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms.ActionDialog.ActionTabs.EtherCAT
{
    /// <summary>
    /// The scan tab: the general action tab, with the scanned devices listed below it. The scan
    /// runs off the UI thread, so its list changes are marshalled onto this control's thread.
    /// </summary>
    internal class Scan_UC : ActionTab_General_UC
    {
        public Scan_UC(Scan_VC viewController) : base(viewController)
        {
            var devices = new ListBox { Dock = DockStyle.Bottom, Height = 120, DataSource = viewController.ScannedDevices };
            Controls.Add(devices);
            viewController.RunOnUiThread += action =>
            {
                if (InvokeRequired) Invoke(action);
                else action();
            };
        }
    }
}
