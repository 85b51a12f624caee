/*
 * Holds a device's observable parameter list and clones it for another device.
 */
using System.Collections.ObjectModel;

namespace SolsaVel.Network.EtherCAT
{
    public interface IParameter
    {
        ObservableCollection<ParameterInfo> ParameterList { get; set; }

        Parameter Clone(NodeInfo_ECAT_DeviceBase device);
    }
}
