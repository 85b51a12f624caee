/*
 * PLC ID lock state as integer codes 0 to 2.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public  enum PLCIDLockStatus : int
    {
        Unlock = 0x0 ,
        Lock = 0x1,
        Invaild = 0x2,
    }
}
