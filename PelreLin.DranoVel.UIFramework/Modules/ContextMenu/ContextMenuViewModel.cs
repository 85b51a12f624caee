using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.UIFramework.Modules.ContextMenu
{
    /// <summary>
    /// The context menu of a tree node or view: its entries, and the handler of each entry, which
    /// a derived menu supplies by overriding GetCommandHandler.
    /// </summary>
    public class ContextMenuViewModel : UIViewModelBase, ICommandRerouter
    {
        public ObservableCollection<ICommandModel> ContextMenuCommands { get; } = new ObservableCollection<ICommandModel>();

        /// <summary>Null when the menu does not handle the command.</summary>
        public virtual ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return null;
        }
    }
}
