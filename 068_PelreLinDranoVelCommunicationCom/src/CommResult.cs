/*
 * Mutable result record passed to progress and finish callbacks; it starts at zero progress, None
 * states and empty text.
 */
namespace PelreLin.DranoVel.Communication.CommProcessMgr
{
    public class CommResult : ICommResult
    {
        public Progress Progress { get; set; } = new Progress(0);

        public ProcessMgrState ProcessMgrState { get; set; } = ProcessMgrState.None;

        public ResultStatus ResultStatus { get; set; } = ResultStatus.None;

        public string ExceptionCode { get; set; } = string.Empty;

        public string ErrorMessage { get; set; } = string.Empty;
    }
}
