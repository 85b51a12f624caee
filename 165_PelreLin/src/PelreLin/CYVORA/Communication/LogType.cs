/*
 * Kind of each log entry: sent data, received data, or information.
 */
namespace PelreLin.CYVORA.Communication
{
    public enum LogType
    {
        Send = 0,
        Recv = 1,
        Info = 2
    }
}
