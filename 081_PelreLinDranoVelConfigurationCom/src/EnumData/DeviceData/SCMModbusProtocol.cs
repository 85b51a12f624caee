/*
 * Codes the two Modbus protocols as 1 and 2, each with Description text.
 */
using System.ComponentModel;

namespace PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData
{
    public enum SCMModbusProtocol
    {
        [Description("MODBUS ASCII")]
        MODBUS_ASCII = 1,

        /// <summary>
        /// Master and Slave come after this member and take 3 and 4 implicitly.
        /// </summary>
        [Description("MODBUS RTU")]
        MODBUS_RTU = 2,
        // used by the network topology designer (093)
        Master, Slave
    }
}
