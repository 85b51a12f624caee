using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace PelreLin.DranoVel.WinOS
{
    /// <summary>
    /// How the serial ports of the system changed.
    /// </summary>
    public enum EventType
    {
        Insert,
        Remove,
    }

    /// <summary>
    /// Tells its listeners when serial ports come or go; the ports are looked at once a second
    /// while someone listens.
    /// </summary>
    public static class SerialPortService
    {
        private static readonly object locker = new object();
        private static Action<EventType, string[]> portsChanged;
        private static Timer timer;
        private static string[] ports = new string[0];

        public static event Action<EventType, string[]> PortsChanged
        {
            add
            {
                lock (locker)
                {
                    portsChanged += value;
                    if (timer == null)
                    {
                        ports = SerialPort.GetPortNames();
                        timer = new Timer(_ => Check(), null, 1000, 1000);
                    }
                }
            }
            remove
            {
                lock (locker)
                {
                    portsChanged -= value;
                    if (portsChanged == null && timer != null)
                    {
                        timer.Dispose();
                        timer = null;
                    }
                }
            }
        }

        private static void Check()
        {
            var current = SerialPort.GetPortNames();
            var removed = ports.Except(current).ToArray();
            var inserted = current.Except(ports).ToArray();
            ports = current;
            if (removed.Length > 0)
            {
                portsChanged?.Invoke(EventType.Remove, removed);
            }
            if (inserted.Length > 0)
            {
                portsChanged?.Invoke(EventType.Insert, inserted);
            }
        }
    }
}
