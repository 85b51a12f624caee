/*
 * Builds a one-item context menu for the interfaces parent node. Its single command adds a new
 * interface to the project's interface list each time it runs.
 */
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Project.UI.Menu
{
    /// <summary>
    /// InterfaceMotherNode(介面)表頭菜單
    /// </summary>
    public class InterfaceMotherNodeMenuViewModel : ContextMenuViewModel
    {
        #region Variable
        private ITreeNodeItem node;

        private ProgrammingProject programmingProject;
        #endregion

        #region Construct
        public InterfaceMotherNodeMenuViewModel(ITreeNodeItem node, ProgrammingProject programmingProject)
        {
            this.node = node;
            this.programmingProject = programmingProject;

            // Adds an interface with the fixed name "qq"; the command is always enabled.
            var command = new CommandViewModel("Add Program", DelegateCommandFactory.Create(() =>
            {
                // Each run adds another entry with the same name "qq" and a new MethodManager.
                // Nothing here checks for an existing entry with that name.
                this.programmingProject.InterfaceManager.InterfaceList.Add(new IecInterface("qq", new MethodManager()));
            }, true))
            {
                Key = "PRG_NewProgram",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_AddVariable.ico")),
                IsEnabled = true
            };
            // This is the only entry, and the class has no command handler mapping of its own.
            ContextMenuCommands.Add(command);
        }
        #endregion
    }
}
