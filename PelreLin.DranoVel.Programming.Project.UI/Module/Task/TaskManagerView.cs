using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Task
{
    /// <summary>
    /// Task manager document: the tasks of the TaskManagerViewModel with their POU instances (the
    /// chosen one its current item), and the add and move buttons; the edit commands come through
    /// the shell (GetCommandHandler).
    /// </summary>
    public class TaskManagerView : UserControl
    {
        public TaskManagerView()
        {
            var name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding(nameof(IecTaskViewModel.Name)));
            var tasks = new TreeView { ItemTemplate = new HierarchicalDataTemplate { ItemsSource = new Binding(nameof(IecTaskViewModel.POUInstanceViewModels)), VisualTree = name } };
            tasks.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(TaskManagerViewModel.IecTaskViewModelList)));
            tasks.SelectedItemChanged += (s, e) =>
            {
                if (DataContext is TaskManagerViewModel viewModel)
                {
                    viewModel.SelectedItem = e.NewValue;
                    viewModel.CurrentItem = e.NewValue;
                }
            };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (string path in new[] { nameof(TaskManagerViewModel.AddTaskCommand), nameof(TaskManagerViewModel.AddPOUInstanceViewCommand), nameof(TaskManagerViewModel.MoveUpCommand), nameof(TaskManagerViewModel.MoveDownCommand) })
            {
                var button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                buttons.Children.Add(button);
            }
            var panel = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Top);
            panel.Children.Add(buttons);
            panel.Children.Add(tasks);
            Content = panel;
        }
    }
}
