/*
 * Port indices 0 to 5; Invaild takes the next value, 6.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum PortNumber
    {
        RS485_1 = 0,
        RS485_2 = 1,
        Ethernet = 2,
        USB = 3,
        Card1 = 4,
        Card2 = 5,
        Invaild = 6
    }
}
