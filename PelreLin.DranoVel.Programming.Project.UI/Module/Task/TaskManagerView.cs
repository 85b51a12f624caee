using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// Task manager document: the tasks of the TaskManagerViewModel with their POU instances.
    /// </summary>
    public class TaskManagerView : UserControl
    {
        public TaskManagerView()
        {
            var tasks = new TreeView();
            tasks.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(TaskManagerViewModel.IecTaskViewModelList)));
            Content = tasks;
        }
    }
}
