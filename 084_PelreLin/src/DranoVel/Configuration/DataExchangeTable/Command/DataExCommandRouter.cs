using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable.Command
{
    /// <summary>
    /// The handler of a main-window command for a data exchange table: add, delete, cut, copy, paste,
    /// move up and down run the table's own commands; other commands are not handled (null).
    /// </summary>
    public static class DataExCommandRouter
    {
        public static ICommandHandler GetCommandHandler(IDataExCommand dataEx, CommandViewModel command)
        {
            if (command is AddDataExCommand) return new AddDataExCommandHandler(dataEx);
            if (command is DeleteCommand) return new DeleteCommandHandler(dataEx);
            if (command is CutCommand) return new CutCommandHandler(dataEx);
            if (command is CopyCommand) return new CopyCommandHandler(dataEx);
            if (command is PasteCommand) return new PasteCommandHandler(dataEx);
            if (command is MoveUpDataExCommand) return new MoveUpDataExCommandHandler(dataEx);
            if (command is MoveDownDataExCommand) return new MoveDownDataExCommandHandler(dataEx);
            return null;
        }
    }
}
