namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum FailureType
    {
        None,
    }
}
