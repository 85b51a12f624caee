/*
 * Module run state; None is 0xFFFF, set apart from Run 1 and Stop 2.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum ModuleStatus : int
    {
        Run = 0x01,
        Stop = 0x02,
        None = 0XFFFF,
    }
}
