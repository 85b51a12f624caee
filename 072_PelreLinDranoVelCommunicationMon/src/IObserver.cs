/*
 * Observer contract paired with ISubject: implementers provide Update and AddToMonitor.
 */
namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    public interface IObserver
    {
        void Update();
        void AddToMonitor();
    }
}
