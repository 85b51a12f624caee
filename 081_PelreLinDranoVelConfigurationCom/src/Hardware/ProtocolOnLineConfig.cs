/*
 * Holds a rack list for online protocol configuration, creating it empty and stamping it with the
 * given fieldbus type.
 */
using PelreLin.DranoVel.ProjectFile.Latest;


namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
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
