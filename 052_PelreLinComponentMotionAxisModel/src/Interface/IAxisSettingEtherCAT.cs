/*
 * Binds an axis setting to an EtherCAT servo device through an unsigned node ID.
 */
using PelreLin.Component.Motion.Axis.Model.ExternalDevice;

namespace PelreLin.Component.Motion.Axis.Model.Interface
{
    public interface IAxisSettingEtherCAT
    {
        uint NodeID { get; set; }
        EtherCATServoDevice GetBindingServoDeviceByNodeID(uint nodeID);
    }
}
