/*
 * Opens the shared find/replace panel showing its replace view, reopening the panel first if it
 * was closed. Unlike find, it puts no text into the panel. The command is always enabled.
 */
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    /// <summary>
    /// 编辑==》替换
    /// </summary>
    public class ReplaceCommandHandler : ICommandHandler
    {
        private ShellViewModel viewModel;
        public ReplaceCommandHandler(ShellViewModel vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            // Same reopen step as find: IsClosed becomes false and IsActive becomes true.
            if (viewModel.SearchReplaceViewModel.IsClosed)
            {
                viewModel.SearchReplaceViewModel.IsClosed =
                    !viewModel.SearchReplaceViewModel.IsClosed;
                viewModel.SearchReplaceViewModel.IsActive =
                    !viewModel.SearchReplaceViewModel.IsClosed;
            }
            viewModel.SearchReplaceViewModel.Activate();
            (viewModel.SearchReplaceViewModel as
                FindReplaceViewModel).ShowReplaceView();
        }

        public void Update(CommandViewModel command)
        {
            command.IsEnabled = true;
        }
    }
}
