/*
 * Worker thread states Start, Stop, Running and Waiting, numbered 0 to 3.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum ThreadState
    {
        Start = 0,
        Stop = 1,
        Running = 2,
        Waiting = 3,
    }
}
