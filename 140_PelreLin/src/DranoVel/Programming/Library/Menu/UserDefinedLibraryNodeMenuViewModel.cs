/*
 * Context menu for a user-defined library entry that offers a single Properties command. Choosing
 * it opens a modal tool-window popup with an AddTypeView bound to an AddTypeViewModel. That view
 * model is built from fbNode, versionNode and the item list given to the constructor, and it
 * closes the popup through its Confirmed and Cancel events.
 */
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.View;
using PelreLin.DranoVel.Programming.Library.ViewModel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Library.Menu
{
    public class UserDefinedLibraryNodeMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Stored by reference, so the dialog sees the sequence as it is when Properties is chosen
        /// rather than as it was at construction.
        /// </summary>
        private IEnumerable<ILibraryNodeItem> userDefinedItemList;
        private ILibraryNodeItem library;
        private ILibraryNodeItem fbNode;
        private ILibraryNodeItem versionNode;

        public UserDefinedLibraryNodeMenuViewModel(ILibraryNodeItem library, ILibraryNodeItem fbNode, ILibraryNodeItem versionNode, IEnumerable<ILibraryNodeItem> userDefinedItemList)
        {
            this.library = library;
            this.fbNode = fbNode;
            this.versionNode = versionNode;
            this.userDefinedItemList = userDefinedItemList;

            // Properties carries its own delegate, so it runs even though GetCommandHandler
            // supplies no handler.
            var propertyCmd = new CommandViewModel("Properties",
                                          DelegateCommandFactory.Create(() =>
                                          {
                                              SetProperties();

                                          }))
            {
                Key = "PRG_W_PROPERTY",
                IsEnabled = true,
                Glyph = new BitmapImage(new System.Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/FindInFiles_16x16.png"))
            };
            this.ContextMenuCommands.Add(propertyCmd);
        }

        /// <summary>
        /// No command type maps to a handler in this menu.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return null;
        }

        private void SetProperties()
        {
            AddTypeView setPropertyView = new AddTypeView();
            PopupWindowView popupWindowView = new PopupWindowView();
            popupWindowView.Title = UIFrameworkManager.LanguageManager.GetString("PRG_W_PROPERTY");
            popupWindowView.CustomContent = setPropertyView;
            popupWindowView.ResizeMode = ResizeMode.NoResize;
            popupWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            popupWindowView.Owner = Application.Current.MainWindow;
            // ToolWindow style gives this popup a narrow title bar, unlike the library and folder
            // popups, which keep the default style.
            popupWindowView.WindowStyle = WindowStyle.ToolWindow;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindowView.ShowIcon = false;
            // Only fbNode, versionNode and the item list reach the dialog; the library node is not
            // passed.
            AddTypeViewModel viewModel = new AddTypeViewModel(fbNode, versionNode, userDefinedItemList);
            setPropertyView.DataContext = viewModel;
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
            // Blocks until the view model raises Confirmed or Cancel, or the window is closed some
            // other way.
            popupWindowView.ShowDialog();
        }
    }
}
