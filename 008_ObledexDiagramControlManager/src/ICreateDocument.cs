/*
 * Declares a contract for opening DevExpress docking tabs for a network, device, tag station or
 * any supplied control.
 */
using DevExpress.XtraBars.Docking2010.Views;
using SolsaVel.Network.Structure;
using System;
using System.Windows.Forms;

namespace Obledex.Diagram.ControlManager
{
    public interface ICreateDocument
    {
        BaseDocument CreateNetworkViewTab(NetworkBase networkBase);
        /// <summary>
        /// Device and tag tabs take only an identifier.
        /// </summary>
        BaseDocument CreateDeviceViewTab(Guid nodeId);
        BaseDocument CreateTagViewTab(Guid stationId);
        BaseDocument CreateGenericViewTab(UserControl userControl);
    }
}
