namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum CPUStatus
    {
        UNKNOWN,
        RUN,
        STOP,
        DVP_Unknown,
        DVP_Running,
        DVP_Stopped,
    }
}
