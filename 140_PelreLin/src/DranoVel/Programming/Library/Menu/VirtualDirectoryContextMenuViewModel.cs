using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

namespace PelreLin.DranoVel.Programming.Library.Menu
{
    /// <summary>
    /// Context menu of a virtual folder in a user-defined library: a new folder is made inside the
    /// folder it is opened on.
    /// </summary>
    public class VirtualDirectoryContextMenuViewModel : ContextMenuViewModel
    {
        private ILibraryNodeItem library;

        private VirtualFolderTreeNode folder;

        public VirtualDirectoryContextMenuViewModel(ILibraryNodeItem library, VirtualFolderTreeNode folder)
        {
            this.library = library;
            this.folder = folder;
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(NewFolderCommand)));
        }

        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            if (command is NewFolderCommand)
            {
                return new NewVirtualFolderCommandHandler(folder);
            }
            return null;
        }
    }
}
