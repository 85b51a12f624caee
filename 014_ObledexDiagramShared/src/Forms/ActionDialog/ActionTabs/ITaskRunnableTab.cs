/*
 * Contract for a tab that starts its work through one parameterless call.
 */
namespace Obledex.Diagram.Shared.Forms.ActionDialog.ActionTabs
{
    public interface ITaskRunnableTab
    {
        void RunTask();
    }
}
