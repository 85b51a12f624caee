/*
 * Lists CAN port working modes. The first four take implicit values 0 to 3, and the rest are
 * pinned explicitly from 4 to 12, so the range has no gaps.
 */
namespace SolsaVel.Define.Enum
{
    public enum ASCanPortWorkingMode
    {
        AS_Remote_Communication = 0,
        Obledex_Special_Driver_And_AS_Remote_Mode,
        CANopen_DS301,
        Obledex_Special_Driver_And_CANopen_DS301_mode,
        // Members that the network device model names.
        CANopen = 4,
        CANopenMaster = 5,
        Canopen_FcOPM = 6,
        Canopen_Speed_Optimize = 7,
        MASTER = 8,
        Normal_As300 = 9,
        Normal_MasterSlave = 10,
        RTU = 11,
        SLAVE = 12,
    }
}
