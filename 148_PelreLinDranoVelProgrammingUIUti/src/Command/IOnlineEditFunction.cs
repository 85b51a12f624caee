/*
 * Contract for starting online editing, downloading its content, and reporting whether each step
 * is enabled.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.Command
{
    public interface IOnlineEditFunction
    {
        void OnlineEditStart();
        bool OnlineEditStartEnabled { get; }
        void DownloadOnlineEditContent();
        bool OnlineEditEnabled { get; }
    }
}
