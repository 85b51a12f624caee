/*
 * Pairs an IntelliSense state, fixed at construction, with a ConfirmFinish answer that stays null
 * until someone sets it.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCIntelliSenseEventArgs
    {
        public SFCIntelliSenseEnum State { get; }

        /// <summary>
        /// 是否确认完成
        /// </summary>
        public bool? ConfirmFinish { get; set; }

        public SFCIntelliSenseEventArgs(SFCIntelliSenseEnum state)
        {
            State = state;
        }
    }
}
