namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class LogInformation
    {
    }
}
