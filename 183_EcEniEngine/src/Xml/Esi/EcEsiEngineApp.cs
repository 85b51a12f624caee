/*
 * Passes engine notification codes and their arguments on to whoever subscribed to an internal
 * event, and creates devices tied to this app instance.
 */
namespace EcEniEngine.Xml.Esi
{
    public class EcEsiEngineApp
    {
        // Types
        public delegate void NotificationHandler(EcEsiEngineCode code, params object[] args);

        // Events
        internal event NotificationHandler NotificationEvent;

        // Methods

        public void Notify(EcEsiEngineCode code, params object[] args)
        {
            // With no subscriber, the notification is dropped.
            if (NotificationEvent != null)
            {
                this.NotificationEvent(code, args);
            }
        }

        internal EcEsiConfigDevice CreateDevice()
        {
            return new EcEsiConfigDevice(this);
        }
    }
}
