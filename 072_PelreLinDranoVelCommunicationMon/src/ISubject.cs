/*
 * Subject side of the observer pair: it adds, removes and notifies IObserver instances.
 */
namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    public interface ISubject
    {
        void RegisterObserver(IObserver observer);
        void RemoveObserver(IObserver observer);
        void NotifyObservers();
    }
}
