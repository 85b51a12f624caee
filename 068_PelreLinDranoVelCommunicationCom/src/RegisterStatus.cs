/*
 * Force state for a register: off is 0, on is 1.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum RegisterStatus
    {
        ForceOff = 0x0,
        ForceOn = 0x1,
    }
}
