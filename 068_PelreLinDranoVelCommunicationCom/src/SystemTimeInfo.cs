namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class SystemTimeInfo
    {
    }
}
