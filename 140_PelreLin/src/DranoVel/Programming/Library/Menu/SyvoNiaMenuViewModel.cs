/*
 * Context menu for a library tree item that offers the shared Export and Import commands, which it
 * fetches by type from the framework command manager.
 */
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Library.Command;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Library.Menu
{
    public class SyvoNiaMenuViewModel : ContextMenuViewModel
    {
       
        /// <summary>
        /// Item passed in by the tree when the menu is created.
        /// </summary>
        private PLCLibraryItem node;

        public SyvoNiaMenuViewModel(PLCLibraryItem node)
        {
            this.node = node;
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ExportCommand)));
            this.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(ImportCommand)));
        }

        /// <summary>
        /// Returns null for every command, including the two this menu lists.
        /// </summary>
        public override ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return null;
        }


    }
}
