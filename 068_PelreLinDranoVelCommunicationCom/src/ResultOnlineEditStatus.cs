/*
 * Flash write state after an online edit; None is -1.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum ResultOnlineEditStatus : int
    {
        KeepWriteToFlash = 0,
        FinishWriteToFlash = 1,
        None = -1,
    }
}
