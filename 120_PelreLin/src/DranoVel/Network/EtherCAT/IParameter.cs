/*
 * A device's parameter list as an observable collection, plus a Clone that takes a device.
 */
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Network.EtherCAT
{
    /// <summary>
    ///     參數介面
    /// </summary>
    public interface IParameter
    {
        ObservableCollection<ParameterInfo> ParameterList { get; set; }

        Parameter Clone(NodeInfo_ECAT_DeviceBase device);
    }
}
