/*
 * Shows a project properties dialog for the tree node given at construction. The command is
 * enabled only while the solution manager reports an existing project. Run wires a view model into
 * a view, hosts it in a fixed-size popup, and shows it modally. The view model's Cancel and
 * Comfirm events both just close the popup.
 */
using PelreLin.DIAStudio.DIAStudio.Common.Modules.TreeNodes;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes;
using PelreLin.DranoVel.Project.View;
using Caliburn.Micro;
using PelreLin.DranoVel.Project;
using System.Windows;

namespace PelreLin.DranoVel.DranoVel.Common.Commands
{
    public class SetProjectPropertiesCommandHandler:ICommandHandler
    {
        private readonly ITreeNodeItem _treeNodeItem;

        public SetProjectPropertiesCommandHandler(ITreeNodeItem treeNodeItem)
        {
            _treeNodeItem = treeNodeItem;
        }

        public void Run(CommandViewModel command)
        {
            // If the node is not a ProjectTreeNode, the view model is given a null project.
            ProjectPropertiesViewModel viewModel = new ProjectPropertiesViewModel((_treeNodeItem as ProjectTreeNode)?.Project);
            ProjectPropertiesView projectPropertiesView = new ProjectPropertiesView();
            projectPropertiesView.ViewModel = viewModel;
            PopupWindowView windowView = new PopupWindowView();
            windowView.Title = Language.BOP_ProjectProperties;
            windowView.CustomContent = projectPropertiesView;
            windowView.SizeToContent = SizeToContent.WidthAndHeight;
            windowView.ResizeMode = ResizeMode.NoResize;
            // Setting the owner lets CenterOwner place the popup over the main window.
            windowView.Owner = Application.Current.MainWindow;
            windowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            windowView.ShowIcon = false;
            var window = windowView;
            // Handlers are attached before ShowDialog, which blocks until the window closes.
            viewModel.Cancel += () =>
            {
                window.Close();
            };
            viewModel.Comfirm += () =>
            {
                window.Close();
            };
            window.ShowDialog();
        }

        public void Update(CommandViewModel command)
        {
            // The enabled state is recomputed from the current solution state on every Update
            // call.
            if (IoC.Get<ISolutionManager>().IsExistProject)
            {
                command.IsEnabled = true;
            }
            else
            {
                command.IsEnabled = false;
            }
        }
    }
}
