namespace PelreLin.DranoVel.UIFramework.Commands
{
    /// <summary>Hands the handler of a command to whatever is active (a tree node, a context menu).</summary>
    public interface ICommandRerouter
    {
        ICommandHandler GetCommandHandler(CommandViewModel command);
    }

    /// <summary>The main window's side of the command routing.</summary>
    public interface ICommandRerouterMethod
    {
        ICommandHandler GetCommandHandlerMethod(CommandViewModel command);
    }
}
