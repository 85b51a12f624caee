using PelreLin.DranoVel.Programming.Project.UI.Module.Task;

namespace PelreLin.DranoVel.Quamevik.Function.Programming.Task
{
    /// <summary>
    /// Host of the task manager table; its content comes from QuamevikTaskManagerViewModel: the task
    /// manager document's tasks, POU instances and buttons.
    /// </summary>
    public class QuamevikTaskManagerView : TaskManagerView
    {
    }
}
