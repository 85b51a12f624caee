/*
 * Table kinds 0 to 3: default monitor, CANopen, Modbus and debug.
 */
namespace MNTR_Library
{
    public enum TableType
    {
        Default_Monitor_Table = 0,
        CANOpen_Table = 1,
        Modbus_Table = 2,
        Debug_Table = 3
    }
}
