using PelreLin.DranoVel.ProjectFile.Product.HardwareConfiguration;
using PelreLin.DranoVel.ProjectFile.Latest;

using PM = PelreLin.DranoVel.ProjectFile.Product;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Holds the rack list found online, with its fieldbus type set at construction.
    /// </summary>
    public class ProtocolOnLineConfig
    {
        public ProtocolRackList ProtocolRackList;

        public ProtocolOnLineConfig(FieldbusType fieldbusType)
        {
            ProtocolRackList = new ProtocolRackList();
            ProtocolRackList.FieldbusType = fieldbusType;
        }
    }
}
