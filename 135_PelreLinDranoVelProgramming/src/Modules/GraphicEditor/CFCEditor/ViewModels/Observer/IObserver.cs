/*
 * Observer contract: receives the changed Subject, a payload object and an integer mode.
 */
namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.Observer
{
    public interface IObserver
    {
        void GetSubjectDidChanged(Subject subject, object pData, int mode);
    }
}
