/*
 * Polling hooks for recording messages, optionally with a byte array, and for sub-actions.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public interface IPolling
    {
        void Record(string message);

        void Record(string message, byte[] byteArray);

        void InitialSubAction(string curMainAction);

        void DoSubAction();
    }
}
