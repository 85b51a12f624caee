/*
 * Maps Modbus device ids read from older project files onto current ids. The old unknown-device id
 * becomes the standard Modbus device id, and any other id, null included, is returned unchanged.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.FileldbusType.Modbus.Model
{
    public static class ModbusTable_FileCompatibility
    {
        private const string UNKNOWNDEVICE            = "UnknownDevice"; //for 舊的Modbus裝置類別名稱的向下相容
        private const string STANDARDMODBUSDEVICE = "StandardModbusDevice"; //for 舊的Modbus裝置類別名稱的向下相容

        //for 舊的Modbus裝置類別名稱的向下相容
        public static string ModbusTableDataExchangeTableOpenXMLTag_ItemDeviceIdConverter(string oldDeviceId)
        {
            // Starts from the input so that ids with no mapping pass through as they are.
            string newDeviceId = oldDeviceId;
            switch (oldDeviceId)
            {
                case UNKNOWNDEVICE:
                    newDeviceId = STANDARDMODBUSDEVICE;
                    break;
            }
            return newDeviceId;
        }
    }
}
