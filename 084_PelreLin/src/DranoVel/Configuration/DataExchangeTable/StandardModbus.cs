/*
 * Lists Modbus register kinds, each tagged with a read and a write description. An empty
 * description marks a direction with no function code, as for discrete inputs (0x02) and input
 * registers (0x04), which can only be read.
 */
using PelreLin.DIAStudio.Configuration.DataExchangeTable;
namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public enum StandardModbus
    {
        [StandardModbusDescription("0x01 Read Coils", "0x0F Write Multiple Coils")]
        MODBUS_Coil_Hex,
        [StandardModbusDescription("0x02 Read Discrete Inputs", "")]
        MODBUS_Input_Coil_Hex,
        [StandardModbusDescription("0x03 Read Holding Registers", "0x10 Write Multiple Registers")]
        MODBUS_Register_Hex,
        [StandardModbusDescription("0x04 Read Input Registers", "")]
        MODBUS_Input_Register_Hex,
        [StandardModbusDescription("MODBUS 6 Digit", "MODBUS 6 Digit")]
        MODBUS_6_Digit,
        /// <summary>
        /// Write-only kinds: the read description is empty.
        /// </summary>
        [StandardModbusDescription("", "0x05 Write Single Coil")]
        MODBUS_Single_Coil_Hex,
        [StandardModbusDescription("", "0x06 Write Single Register")]
        MODBUS_Single_Register_Hex,
        [StandardModbusDescription("Invaild", "Invaild")]
        INVAILD
    }
}
