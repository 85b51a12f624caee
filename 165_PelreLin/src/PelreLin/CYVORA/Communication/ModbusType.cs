/*
 * Two Modbus framing modes, ASCII 0 and RTU 1 by implicit numbering.
 */
namespace PelreLin.CYVORA.Communication
{
    public enum ModbusType
    {
        ASCII,
        RTU
    }
}
