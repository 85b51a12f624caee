using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.UIFramework
{
    /// <summary>The main window: it finds the handler of each command and closes the application.</summary>
    public interface IMainWindow : ICommandRerouterMethod
    {
        void Close();
    }
}
