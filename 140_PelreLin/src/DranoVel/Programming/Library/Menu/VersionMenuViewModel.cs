/*
 * Context menu for a version node whose code matches UserDefinedLibraryNodeMenuViewModel. It
 * offers one Properties command that opens the same AddTypeView dialog, bound to an
 * AddTypeViewModel built from fbNode, versionNode and the item list. Confirm or cancel in the view
 * model closes the popup, and window key presses are forwarded to it.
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
    public class VersionMenuViewModel : ContextMenuViewModel
    {
        /// <summary>
        /// Kept by reference, so any change to the underlying collection before the dialog opens is
        /// seen by AddTypeViewModel.
        /// </summary>
        private IEnumerable<ILibraryNodeItem> userDefinedItemList;
        private ILibraryNodeItem library;
        private ILibraryNodeItem fbNode;
        private ILibraryNodeItem versionNode;

        public VersionMenuViewModel(ILibraryNodeItem library, ILibraryNodeItem fbNode, ILibraryNodeItem versionNode, IEnumerable<ILibraryNodeItem> userDefinedItemList)
        {
            this.library = library;
            this.fbNode = fbNode;
            this.versionNode = versionNode;
            this.userDefinedItemList = userDefinedItemList;
            // The command's action is its own delegate, so it works without a handler from
            // GetCommandHandler.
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
        /// Returns null for every command.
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
            // ToolWindow style sets this dialog apart from the library and folder popups, which
            // keep the default window style.
            popupWindowView.WindowStyle = WindowStyle.ToolWindow;
            popupWindowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            popupWindowView.ShowIcon = false;
            // A new view model is built on each open, so earlier dialog state is not carried over.
            AddTypeViewModel viewModel = new AddTypeViewModel(fbNode, versionNode, userDefinedItemList);
            setPropertyView.DataContext = viewModel;
            // Both events only close the window; the menu itself does nothing else on confirm.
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
            // Modal: the Properties action returns only after the popup has closed.
            popupWindowView.ShowDialog();
        }
    }
}
