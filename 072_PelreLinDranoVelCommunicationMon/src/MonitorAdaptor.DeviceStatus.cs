using System;
using System.ComponentModel;
using PelreLin.DranoVel.Communication.CommProcessMgr;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// The device status the monitor last read (scan time, error information, EtherNet/IP LEDs,
    /// error and warning flags); each change is announced under the property's name. Added for the
    /// VFD (163).
    /// </summary>
    public partial class MonitorAdaptor
    {
        private string avgScanTime = string.Empty;
        private ushort errInfo;
        private ushort etherNetIPMSStatus;
        private ushort etherNetIPNSStatus;
        private bool hasError;
        private bool hasWarning;

        /// <summary>Raised with the verify result when the monitor finds the communication failing.</summary>
        public event Action<VerifyCommgrResultType> CommErrorEvent;

        public string AvgScanTime { get => avgScanTime; set => SetStatus(ref avgScanTime, value, nameof(AvgScanTime)); }

        public ushort ErrInfo { get => errInfo; set => SetStatus(ref errInfo, value, nameof(ErrInfo)); }

        public ushort EtherNetIPMSStatus { get => etherNetIPMSStatus; set => SetStatus(ref etherNetIPMSStatus, value, nameof(EtherNetIPMSStatus)); }

        public ushort EtherNetIPNSStatus { get => etherNetIPNSStatus; set => SetStatus(ref etherNetIPNSStatus, value, nameof(EtherNetIPNSStatus)); }

        public bool HasError { get => hasError; set => SetStatus(ref hasError, value, nameof(HasError)); }

        public bool HasWarning { get => hasWarning; set => SetStatus(ref hasWarning, value, nameof(HasWarning)); }

        private void SetStatus<T>(ref T field, T value, string name)
        {
            if (!Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
