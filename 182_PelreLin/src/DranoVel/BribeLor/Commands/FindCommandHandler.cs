/*
 * Opens the find panel and fills its search box from what the active document copies. If the panel
 * is closed it is reopened first. The copy command is then routed to the current document and run,
 * and the clipboard text is read back into the find field.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.BribeLor.Commands
{
    /// <summary>
    /// 编辑==>查找
    /// </summary>
    public class FindCommandHandler : ICommandHandler
    {
        private ShellViewModel viewModel;
        public FindCommandHandler(ShellViewModel vm)
        {
            viewModel = vm;
        }

        public void Run(CommandViewModel command)
        {
            // A closed panel is reopened: IsClosed becomes false and IsActive follows it as true.
            if (viewModel.SearchReplaceViewModel.IsClosed)
            {
                viewModel.SearchReplaceViewModel.IsClosed = !viewModel.SearchReplaceViewModel.IsClosed;
                viewModel.SearchReplaceViewModel.IsActive = !viewModel.SearchReplaceViewModel.IsClosed;
            }
            viewModel.SearchReplaceViewModel.Activate();
            (viewModel.SearchReplaceViewModel as PelreLin.DranoVel.UIFramework.Modules.SearchResults.FindReplaceViewModel).ShowFindView();

            ICommandRerouter ret = viewModel.LayoutManager.CurrentDocument as ICommandRerouter;
            CommandViewModel copyCmd = IoC.Get<ICommandManager>().GetCommand(typeof(CopyCommand));
            // Null when the current document is not an ICommandRerouter or offers no copy handler;
            // the find field is then left unchanged.
            ICommandHandler commandHanlder = ret?.GetCommandHandler(copyCmd);
            if (commandHanlder != null)
            {
                // Must run before the clipboard is read, since the search text is taken from what
                // this copy puts there.
                commandHanlder.Run(copyCmd);
                var copyMsg = System.Windows.Clipboard.GetText();
                var findReplaceVM = viewModel.SearchReplaceViewModel as PelreLin.DranoVel.UIFramework.Modules.SearchResults.FindReplaceViewModel;
                // Copied text that ends in a line break is dropped, so the find field is set empty
                // instead.
                if (copyMsg.EndsWith("\r\n"))
                {
                    copyMsg = string.Empty;
                }
                findReplaceVM.FindEditorValue = copyMsg;
            }
        }

        public void Update(CommandViewModel command)
        {
            // Always enabled, whatever document or selection is active.
            command.IsEnabled = true;
        }
    }
}
