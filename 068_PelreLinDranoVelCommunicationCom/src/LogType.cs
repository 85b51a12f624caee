/*
 * Kinds of log entry, numbered 0 to 2 explicitly.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum LogType
    {
        Error = 0,
        Download = 1,
        PLC_Status = 2,
    }
}
