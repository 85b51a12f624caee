using System;
using System.Collections.Generic;
using System.ComponentModel;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Address;

namespace PelreLin.DranoVel.Communication.MonitorAdaptor
{
    /// <summary>
    /// Connects the monitored views (observers) to a device's communication manager: holds the
    /// online state, hands on the manager's write results and notifies the observers.
    /// </summary>
    public partial class MonitorAdaptor : ISubject, INotifyPropertyChanged
    {
        private readonly List<IObserver> observers = new List<IObserver>();
        private CommProcessManager communicationProcessMgr;
        private bool isOnline;
        private ControllerState controllerState;

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action OnLineStatusChanged;

        public event Action<string, ResultStatus> OnFinishSetWordValueEvent;

        public event Action<string, ResultStatus> OnFinishSetBitValueEvent;

        public event Func<string, string> OnGetIecAddressToAhAddressEvent;

        public AddressManager AddressManager { get; set; }

        public CommProcessManager CommunicationProcessMgr
        {
            get { return this.communicationProcessMgr; }
            set
            {
                if (this.communicationProcessMgr != null)
                {
                    this.communicationProcessMgr.OnFinishSetWordValueEvent -= this.FinishSetWordValue;
                    this.communicationProcessMgr.OnFinishSetBitValueEvent -= this.FinishSetBitValue;
                }
                this.communicationProcessMgr = value;
                if (value != null)
                {
                    value.OnFinishSetWordValueEvent += this.FinishSetWordValue;
                    value.OnFinishSetBitValueEvent += this.FinishSetBitValue;
                }
                this.AttachMonitorResults(value);
            }
        }

        /// <summary>
        /// The controller's operating state as last read; a change is announced.
        /// </summary>
        public ControllerState ControllerState
        {
            get { return this.controllerState; }
            set
            {
                if (this.controllerState != value)
                {
                    this.controllerState = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ControllerState"));
                }
            }
        }

        public bool IsOnline
        {
            get { return this.isOnline; }
            set
            {
                if (this.isOnline != value)
                {
                    this.isOnline = value;
                    // Online the manager's monitor rounds run (they ask this adaptor for the registers); offline they stop.
                    this.communicationProcessMgr?.ExeControllerStartMonit(value);
                    this.OnLineStatusChanged?.Invoke();
                }
            }
        }

        /// <summary>
        /// The device address of an IEC address, as the project's address manager answers it;
        /// null when nothing answers.
        /// </summary>
        public string GetIecAddressToAhAddressEvent(string iecAddress)
        {
            return this.OnGetIecAddressToAhAddressEvent?.Invoke(iecAddress);
        }

        public void RegisterObserver(IObserver observer)
        {
            lock (this.observers)
            {
                if (!this.observers.Contains(observer))
                {
                    this.observers.Add(observer);
                    observer.AddToMonitor();
                }
            }
        }

        public void RemoveObserver(IObserver observer)
        {
            lock (this.observers)
            {
                this.observers.Remove(observer);
            }
        }

        public void NotifyObservers()
        {
            IObserver[] current;
            lock (this.observers)
            {
                current = this.observers.ToArray();
            }
            foreach (var observer in current)
            {
                observer.Update();
            }
        }

        private void FinishSetWordValue(string errorMsg, ResultStatus status)
        {
            this.OnFinishSetWordValueEvent?.Invoke(errorMsg, status);
        }

        private void FinishSetBitValue(string errorMsg, ResultStatus status)
        {
            this.OnFinishSetBitValueEvent?.Invoke(errorMsg, status);
        }
    }
}
