/*
 * Read-only result of a communication run: progress, states, and error code and text.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public interface ICommResult
    {
        Progress Progress { get; }

        ProcessMgrState ProcessMgrState { get; }

        ResultStatus ResultStatus { get; }

        string ExceptionCode { get; }

        string ErrorMessage { get; }
    }
}
