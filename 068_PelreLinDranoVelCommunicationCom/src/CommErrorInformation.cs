namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum CommErrorInformation
    {
        TimeOut,
        ErrorFromCommunicationModule,
    }
}
