/*
 * Hosts an IO-Link device's editors in three tab pages and picks which pages show for the focused
 * device. The constructor builds one parameter editor and two process-data views, one offline and
 * one online, and docks each to fill its page. UpdateFocus then sets page visibility from the port
 * type, process-data support and online mode, and passes the focus to the editors.
 */
using SolsaVel.Define.Enum;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.Windows.Forms;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    internal sealed partial class UserControl_Device : UserControl
    {
        private UserControl_Device_Parameters _userControlDeviceParameters;

        private UserControl_ProcessData_Offline _userControlProcessDataOffline;

        private UserControl_ProcessData_Online _userControlProcessDataOnline;

        public UserControl_Device()
            : base()
        {
            this.InitializeComponent();

            this._userControlDeviceParameters = new UserControl_Device_Parameters()
            {
                Dock = DockStyle.Fill,
                Visible = true,
            };
            this.xtraTabPageParameter.Controls.Add(this._userControlDeviceParameters);

            this._userControlProcessDataOffline = new UserControl_ProcessData_Offline(IOLinkType.RealityIOLink)
            {
                Dock = DockStyle.Fill,
                Visible = true,
            };
            this.xtraTabPageProcessData.Controls.Add(this._userControlProcessDataOffline);

            this._userControlProcessDataOnline = new UserControl_ProcessData_Online(IOLinkType.RealityIOLink)
            {
                Dock = DockStyle.Fill,
                Visible = true,
            };
            this.xtraTabPageOnline.Controls.Add(this._userControlProcessDataOnline);
        }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, Guid nodeId, ModuleBase moduleBase, IOLinkDeviceBase ioLinkDevice, Boolean isOnlineMode)
        {
            if (ioLinkDevice.PortType is IoLinkPortType.IOLink)
            {
                // On an IO-Link port the device must be an IOLinkDeviceIsKnown; any other device
                // type throws before any page visibility changes.
                if (!(ioLinkDevice is IOLinkDeviceIsKnown ioLinkDeviceKnown))
                {
                    throw new InvalidOperationException();
                }

                // The parameter page shows only in offline mode, but its editor still gets the
                // focus in both modes.
                this.xtraTabPageParameter.PageVisible = !isOnlineMode;
                this._userControlDeviceParameters.UpdateFocus(nodeInfoShell, nodeId, moduleBase, ioLinkDeviceKnown);
            }
            else
            {
                this.xtraTabPageParameter.PageVisible = false;
            }

            // Both process-data pages are hidden first, so a device without process data cannot
            // keep a page left visible by an earlier focus.
            this.xtraTabPageProcessData.PageVisible = false;
            this.xtraTabPageOnline.PageVisible = false;
            // Exactly one of the two pages shows; for example, with isOnlineMode true, ProcessData
            // is hidden and Online is visible.
            if (ioLinkDevice is IIOLinkDeviceProcessData)
            {
                this.xtraTabPageProcessData.PageVisible = !isOnlineMode;
                this._userControlProcessDataOffline.UpdateFocus(nodeInfoShell, moduleBase, ioLinkDevice.PortIndex, nodeId);

                this.xtraTabPageOnline.PageVisible = isOnlineMode;
                this._userControlProcessDataOnline.UpdateFocus(nodeInfoShell, moduleBase, ioLinkDevice.PortIndex, nodeId);
            }
        }
    }
}
