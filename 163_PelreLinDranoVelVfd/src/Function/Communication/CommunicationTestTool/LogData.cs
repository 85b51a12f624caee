using System.ComponentModel;

namespace PelreLin.DranoVel.Vfd.Function.Communication.CommunicationTestTool
{
    /// <summary>
    /// One row of the test tool's log: the packet sent and the packet received, each set after the row is shown.
    /// </summary>
    public class LogData : INotifyPropertyChanged
    {
        private Log sendLog;
        private Log receiveLog;

        public event PropertyChangedEventHandler PropertyChanged;

        public Log SendLog
        {
            get { return sendLog; }
            set { sendLog = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(SendLog))); }
        }

        public Log ReceiveLog
        {
            get { return receiveLog; }
            set { receiveLog = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ReceiveLog))); }
        }
    }
}
