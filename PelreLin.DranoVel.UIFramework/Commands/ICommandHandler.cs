namespace PelreLin.DranoVel.UIFramework.Commands
{
    public interface ICommandHandler
    {
        void Run(CommandViewModel command);

        void Update(CommandViewModel command);
    }
}
