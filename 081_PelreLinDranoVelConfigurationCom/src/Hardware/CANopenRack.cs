using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Remote rack on the CANopen bus, built like the DeviceNet, EtherNet/IP and Modbus TCP racks.
    /// </summary>
    public class CANopenRack : VirtualRackRemote, System.IDisposable
    {
        public CANopenRack(string mainDevicePartNumber) : base(mainDevicePartNumber)
        {
            this.FieldBusType = FieldbusType.CANopen;
        }
    }
}
