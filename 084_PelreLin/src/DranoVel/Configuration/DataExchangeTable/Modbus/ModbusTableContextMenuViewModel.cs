using PelreLin.DranoVel.Configuration.DataExchangeTable.Command;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Modbus
{
    /// <summary>
    /// Context menu of the Modbus table, as the table manager offers its rows: add, move up, move
    /// down, then cut, copy, paste and delete.
    /// </summary>
    public class ModbusTableContextMenuViewModel : ContextMenuViewModel
    {
        public ModbusTableContextMenuViewModel()
        {
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(AddDataExCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(MoveUpDataExCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(MoveDownDataExCommand)));
            ContextMenuCommands.Add(new UIFramework.Commands.CommandViewModel() { IsSeparator = true });
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.CutCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.CopyCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.PasteCommand)));
            ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(UIFramework.Commands.DeleteCommand)));
        }
    }
}
