/*
 * Handles a menu command by opening a modal popup that hosts an AddItemView bound to an
 * AddVirtualFolderViewModel for the given library node. Run does the work and Update keeps the
 * command enabled. The view model closes the popup through its Confirmed and Cancel events, and
 * key presses on the window are forwarded to it.
 */
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.ViewModel;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Library.Menu
{
    public class NewVirtualFolderCommandHandler : ICommandHandler
    {
        /// <summary>
        /// Library node handed to a new folder view model each time the popup opens; set once in
        /// the constructor.
        /// </summary>
        private ILibraryNodeItem library;

        public NewVirtualFolderCommandHandler(ILibraryNodeItem library)
        {
            this.library = library;
        }
        public void Run(CommandViewModel command)
        {
            AddVirtualFolderView();
        }

        public void Update(CommandViewModel command)
        {
            // No condition is checked, so the command is enabled every time Update is called.
            command.IsEnabled = true;
        }

        private void AddVirtualFolderView()
        {
            AddItemView addItemView = new AddItemView();
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("BOP_Add_Folder");
            popupWindowView.CustomContent = addItemView;
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            // Owner together with CenterOwner places the popup over the application's main window,
            // so Application.Current must have a main window when the command runs.
            popupWindowView.Owner = Application.Current.MainWindow;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindowView.ShowIcon = false;
            AddVirtualFolderViewModel viewModel = new AddVirtualFolderViewModel(library);
            addItemView.DataContext = viewModel;
            // Confirm and cancel both only close the window; this handler does nothing else on
            // either event.
            viewModel.Confirmed += (s, e) =>
            {
                popupWindowView.Close();
            };
            viewModel.Cancel += (s, e) =>
            {
                popupWindowView.Close();
            };
            popupWindowView.KeyDown += (s, args) =>
            {
                viewModel.OnKeyDown(args);
            };
            // ShowDialog blocks until one of the handlers above closes the window, so Run returns
            // only after the dialog has finished.
            popupWindowView.ShowDialog();
        }
    }
}
