/*
 * Progress stages 0 to 3 in order; None is -1, outside that range.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public enum ProgressStatus : int
    {
        Begin = 0x00,
        Running = 0x01,
        Aborted = 0x02,
        Completed = 0x03,
        None = -1,
    }
}
