using System.Linq;
using System.Windows.Forms;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;

namespace PelreLin.DIAStudio.Diagram.ECAT.NetworkView.Adapter
{
    internal static class NetworkTopologyOrder
    {
        /// <summary>
        /// Whether the station addresses of the AS master's slaves rise along the topology (the device stream from the
        /// master's port B); if not, the user is asked to reassign them in that order. The flag is true when the
        /// addresses follow the topology at the end.
        /// </summary>
        public static (MyResult, bool) CheckTopologyIsInorderAndAskReorder(this Network_ASFECAT network)
        {
            var topology = network.GetAllSlaveConnectedToSpecificPort(network.MasterNode.PortB);
            var addresses = topology.Select(x => x.Information.StationAddress).ToList();
            var sorted = addresses.OrderBy(x => x).ToList();
            if (addresses.SequenceEqual(sorted))
                return (MyResult.OK(), true);

            if (MyRestrictMessageBox.ShowDialog(SolsaVel.Language.Message.TopologyNotInOrderAskReorder, SolsaVel.Language.Common.Confirm,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return (MyResult.OK(), false);

            for (int i = 0; i < topology.Count; i++)
            {
                var result = network.SetDeviceStationAddress(topology[i].Id, sorted[i]);
                if (!result.Result)
                    return (result, false);
            }
            return (MyResult.OK(), true);
        }
    }
}
