/*
 * Context menu for the node that holds user-defined libraries. It builds its entries in a fixed
 * order: an inline Add command that opens a modal popup with AddNewLibraryViewModel, a Delete
 * command with DeleteCanExecute as its condition, a separator, then the shared Export and Import
 * commands. GetCommandHandler maps Import, Export and NewFolder command types to handler objects
 * built from the stored library node and device utility. The library manager and project given to
 * the constructor are what Add, Delete and the delete condition work on.
 */
using PelreLin.DranoVel.Programming.Library.Command;
using PelreLin.DranoVel.Programming.Library.Device;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.ViewModel;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Library.Menu
{
    public class UserDefinedLibraryMotherNodeMenuViewModel : ContextMenuViewModel
    {
        private ILibraryNodeItem library;
        private DeviceLibraryUtility deviceLibraryUtility;
        private ProgrammingLibraryManager programmingLibraryManager;
        private ProgrammingProject programmingProject;

        public UserDefinedLibraryMotherNodeMenuViewModel(ILibraryNodeItem library, DeviceLibraryUtility deviceLibraryUtility, ProgrammingLibraryManager programmingLibraryManager, ProgrammingProject programmingProject)
        {
            this.library = library;
            this.deviceLibraryUtility = deviceLibraryUtility;
            this.programmingLibraryManager = programmingLibraryManager;
            this.programmingProject = programmingProject;

            // The action runs from the delegate itself, and its Key is the same resource key used
            // for the popup title in AddNewLibrary.
            var addLibaryCmd = new CommandViewModel("Add new library",
                                             DelegateCommandFactory.Create(() =>
                                             {
                                                 AddNewLibrary();

                                             }))
            {
                Key = "PRG_ADD_NEW_LIBRARY",
                IsEnabled = true,
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/add.png"))
            };
            this.ContextMenuCommands.Add(addLibaryCmd);

            // Unlike Add, this command gives the factory DeleteCanExecute as a second delegate,
            // the condition for deleting; IsEnabled is still set to true here.
            var deleteCmd = new CommandViewModel("Delete library",
                                            DelegateCommandFactory.Create(() =>
                                            {
                                                DeleteLibrary();

                                            }, DeleteCanExecute))
            {
                Key = "PRG_DELETE_LIBRARY",
                IsEnabled = true,
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/Delete1.png"))
            };
            this.ContextMenuCommands.Add(deleteCmd);
            // The separator entry splits the library actions from the shared Export and Import
            // commands.
            this.ContextMenuCommands.Add(new CommandViewModel() { IsSeparator = true });
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
        }

        /// <summary>
        /// Checks the command type in order and returns a new handler on each call, or null for any
        /// other command. The handlers get the constructor's objects: Export receives both the
        /// library node and the device utility, while Import receives only the utility.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is ImportCommand)
            {
                handler = new ImportCommandHandler(deviceLibraryUtility);
            }
            else if (command is ExportCommand)
            {
                handler = new ExportCommandHandler(library, deviceLibraryUtility);
            }
            else if (command is NewFolderCommand)
            {
                handler = new NewVirtualFolderCommandHandler(library);
            }

            return handler;
        }

        private void AddNewLibrary()
        {
            AddItemView addItemView = new AddItemView();
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_ADD_NEW_LIBRARY");
            popupWindowView.CustomContent = addItemView;
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.Owner = Application.Current.MainWindow;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindowView.ShowIcon = false;
            // The popup wiring matches the new virtual folder handler: confirm or cancel closes
            // it, and ShowDialog blocks until then.
            AddNewLibraryViewModel viewModel = new AddNewLibraryViewModel(programmingLibraryManager, null);
            addItemView.DataContext = viewModel;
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
            popupWindowView.ShowDialog();
        }

        private void DeleteLibrary()
        {
            // Removal goes through the project library manager and passes the project this menu
            // was built for, not the library node.
            programmingLibraryManager.ProjectLibraryManager.RemoveUserDefinedLibraryProject(programmingProject);
        }

        private bool DeleteCanExecute()
        {
            // Count() enumerates the tab's items; with zero items this returns false, so deleting
            // is not offered while the tab is empty.
            return programmingLibraryManager.UserDefinedLibraryTabItem.Items.Count() > 0;
        }
    }
}
