/*
 * Inherited by ISFCCanvasViewModelBase; exposes one LanguageChanged notification.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public interface ISFCLanguageChange
    {
        void LanguageChanged();
    }
}
