/*
 * Drives a dialog that reads a PLC's clock, shows it next to the computer clock, and writes either
 * the computer time or a user-chosen time to the PLC. Construction fills PlcCalendarModel with
 * blanks and the current time, starts a one-second timer that refreshes the computer fields,
 * subscribes to the process manager's read and set completion events, and starts a thread that
 * verifies the connection and requests a read. The Synchronize command runs on a new thread,
 * verifies the connection again and sends a SystemTimeInfo. Results return through the completion
 * events, which update the PLC fields and the status text. Dispose removes the subscriptions,
 * stops the timer and clears the model.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using System.Windows.Threading;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Plc.Function.Calendar;

namespace PelreLin.DranoVel.Plc.Function.Calendar
{
    /// <summary>
    /// A class that manages the communication of plc time functionality
    /// </summary>
    public class PlcCalendarViewModel : UIViewModelBase, IDisposable
    {
        /// <summary>
        /// operation time command, synchronize time
        /// </summary>
        private ICommand _synchronizeTime;

        /// <summary>
        /// operation time command, cancel action
        /// </summary>
        private ICommand _cancelCommand;

        /// <summary>
        /// time selection, current(computer) or custom
        /// </summary>
        private TimeSelect _timeSelect;

        /// <summary>
        /// device resource, for getting comm information or DDF
        /// </summary>
        private Product.IPlcResource deviceResource;

        /// <summary>
        /// Created and started in DispatcherTimeSetUp; stopped and released in Dispose.
        /// </summary>
        private DispatcherTimer dispatcherTimer;

        /// <summary>
        /// dispose flag
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcCalendarViewModel" /> class
        /// </summary>
        /// <param name="resource">device resource</param>
        public PlcCalendarViewModel(Product.IPlcResource resource)
        {
            this.deviceResource = resource;
            // CustomClock goes through the "HH:mm:ss" format, so it keeps hours, minutes and whole
            // seconds and drops any fraction of a second.
            this.PlcCalendarModel = new PlcCalendarModel()
            {
                PlcDate = string.Empty,
                PlcClock = string.Empty,
                PlcDay = string.Empty,
                ComputerDate = string.Empty,
                ComputerClock = string.Empty,
                ComputerDay = string.Empty,
                WriteStatus = string.Empty,
                CustomDate = DateTime.Now,
                CustomClock = DateTime.ParseExact(DateTime.Now.ToString("HH:mm:ss"), "HH:mm:ss", CultureInfo.InvariantCulture),
                CustomDay = DateTime.Now.DayOfWeek.ToString()
            };

            // Until the first tick, one second later, the computer date and clock are empty
            // strings; SynchronizeTimeExecute checks for this before sending.
            this.DispatcherTimeSetUp();

            // add event
            this.deviceResource.Communication.ProcessManager.OnFinishSystemTimeReadEvent += this.CommunicationProcessMgr_ShowReadSystemFinishedEvent;
            // The process manager holds these delegates and so keeps this instance referenced
            // until Dispose(true) removes them.
            this.deviceResource.Communication.ProcessManager.OnFinishSystemTimeSetEvent += this.CommunicationProcessMgr_ShowSetSystemFinishedEvent;

            // The constructor returns before the check finishes. BtnEnable stays false until then,
            // so Synchronize stays disabled.
            Thread thread = new Thread(this.CheckConnection);
            thread.Start();
        }

        /// <summary>
        /// Gets sets time synchronize command
        /// </summary>
        public ICommand SynchronizeTime
        {
            get
            {
                // Created once on first access. CanExecute reads BtnEnable, which raises no change
                // notice, so the button only updates when WPF requeries, which the timer forces
                // every second.
                return this._synchronizeTime ?? (this._synchronizeTime = DelegateCommandFactory.Create(this.DispatchSynchronize, this.CanSynchronizeTimeExecute));
            }
        }

        /// <summary>
        /// Gets sets cancel command
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // Cancel can always run, even with no connection.
                return this._cancelCommand ?? (this._cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true));
            }
        }

        /// <summary>
        /// Written by the view when the year editor loses focus. It starts as true, so an editor
        /// that was never touched passes.
        /// </summary>
        public bool IsCorrectYear { get; set; } = true;

        public bool IsCorrectDay { get; set; } = true;

        /// <summary>
        /// Occurs when cancel is requested
        /// </summary>
        public event EventHandler Cancel;

        /// <summary>
        /// board check connection
        /// </summary>
        private void CheckConnection()
        {
            // The loading overlay stays visible while the connection check and the read request
            // run.
            this.IsLoadingDecoratorVisible = true;

            if (this.IsCommunicationConnect(this.deviceResource))
            {
                this.BtnEnable = true;
                // The read result does not come back from this call; it arrives through
                // CommunicationProcessMgr_ShowReadSystemFinishedEvent.
                this.deviceResource.Communication.ProcessManager.ExeControllerReadSystemTime();
            }
            else
            {
                // Failure here leaves Synchronize disabled for the dialog's lifetime and shows one
                // general message, unlike SynchronizeTimeExecute, which maps each failure kind.
                this.BtnEnable = false;

                // check device status
                this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
            }

            this.IsLoadingDecoratorVisible = false;
        }

        /// <summary>
        /// Checks the communication state of the device,commgr and board
        /// </summary>
        internal bool IsCommunicationConnect(Product.IPlcResource deviceResource)
        {
            // Only VERIFY_COMM_OK counts as connected; every other result is treated as not
            // connected.
            if (deviceResource.Communication.ProcessManager.VerifyCommgrCommunication() == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get system time event
        /// </summary>
        /// <param name="responseMessage">response message</param>
        /// <param name="timeInfo">result data</param>
        /// <param name="status">status</param>
        private void CommunicationProcessMgr_ShowReadSystemFinishedEvent(string responseMessage, SystemTimeInfo timeInfo, ResultStatus status)
        {
            // On success the stale status text is cleared and the PLC fields are filled from the
            // response.
            if (status == ResultStatus.Success)
            {
                this.CommandStatus = string.Empty;
                this.UpdatePLCTimeField(timeInfo);
            }
            else
            {
                this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
            }
        }

        /// <summary>
        /// Set system time event
        /// </summary>
        private void CommunicationProcessMgr_ShowSetSystemFinishedEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                // The PLC fields are not read back from the device. They are copied from the local
                // values, chosen by TimeSelect as it stands when the completion event arrives.
                if (this.TimeSelect == TimeSelect.Custom)
                {
                    // A custom clock of 13:07:09 is shown as "13:07:09", the same format the timer
                    // uses for the computer clock.
                    this.ChangePlcDate = this.ChangeCustomDate.ToString("yyyy-MM-dd");
                    this.ChangePlcClock = this.ChangeCustomClock.ToString("HH:mm:ss");
                    this.ChangePlcDay = this.ChangeCustomDay;
                }
                else
                {
                    // These are the values at completion time, which the timer keeps updating.
                    // They can therefore be a second or more later than the values that were sent.
                    this.ChangePlcDate = this.ChangeComputerDate;
                    this.ChangePlcClock = this.ChangeComputerClock;
                    this.ChangePlcDay = this.ChangeComputerDay;
                }

                this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_RTC_SET_COMPLETE");
            }
            else
            {
                this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
            }
        }

        /// <summary>
        /// Dispatch timer tick event
        /// </summary>
        /// <param name="sender">send object</param>
        /// <param name="e">event</param>
        private void DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // These formats fix the offsets SynchronizeTimeExecute reads: "yyyy-MM-dd" puts the
            // two-digit year at index 2, the month at 5 and the day at 8; "HH:mm:ss" puts the hour
            // at 0, the minute at 3 and the second at 6.
            this.ChangeComputerDate = DateTime.Now.ToString("yyyy-MM-dd");
            this.ChangeComputerClock = DateTime.Now.ToString("HH:mm:ss");
            this.ChangeComputerDay = DateTime.Now.DayOfWeek.ToString();

            // Forces WPF to re-run CanExecute, so the Synchronize button reflects BtnEnable once
            // CheckConnection sets it.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Gets or sets a value indicating whether IsLoadingDecoratorVisible
        /// </summary>
        public bool IsLoadingDecoratorVisible
        {
            get
            {
                // Unlike the Change* properties, this value is kept by the base class's
                // GetProperty/SetProperty rather than in PlcCalendarModel.
                return this.GetProperty(() => this.IsLoadingDecoratorVisible);
            }

            set
            {
                this.SetProperty(() => this.IsLoadingDecoratorVisible, value);
            }
        }

        /// <summary>
        /// Gets or sets a software's system time model
        /// </summary>
        public PlcCalendarModel PlcCalendarModel { get; set; }

        /// <summary>
        /// Gets or sets changes the PLC date
        /// </summary>
        public string ChangePlcDate
        {
            get
            {
                return this.PlcCalendarModel.PlcDate;
            }

            set
            {
                // The value is stored only when it differs, so a notification is raised only on a
                // real change. The other model-backed properties follow the same pattern.
                if (this.PlcCalendarModel.PlcDate != value)
                {
                    this.PlcCalendarModel.PlcDate = value;
                    this.RaisePropertyChanged("ChangePlcDate");
                }
            }
        }

        /// <summary>
        /// Gets or sets changes the PLC clock
        /// </summary>
        public string ChangePlcClock
        {
            get
            {
                return this.PlcCalendarModel.PlcClock;
            }

            set
            {
                if (this.PlcCalendarModel.PlcClock != value)
                {
                    this.PlcCalendarModel.PlcClock = value;
                    this.RaisePropertyChanged("ChangePlcClock");
                }
            }
        }

        /// <summary>
        /// Gets or sets changes the PLC day
        /// </summary>
        public string ChangePlcDay
        {
            get
            {
                return this.PlcCalendarModel.PlcDay;
            }

            set
            {
                if (this.PlcCalendarModel.PlcDay != value)
                {
                    this.PlcCalendarModel.PlcDay = value;
                    this.RaisePropertyChanged("ChangePlcDay");
                }
            }
        }

        /// <summary>
        /// Gets or sets changes the computer date
        /// </summary>
        public string ChangeComputerDate
        {
            get
            {
                return this.PlcCalendarModel.ComputerDate;
            }

            set
            {
                if (this.PlcCalendarModel.ComputerDate != value)
                {
                    this.PlcCalendarModel.ComputerDate = value;
                    this.RaisePropertyChanged("ChangeComputerDate");
                }
            }
        }

        /// <summary>
        /// Gets or sets changes the computer clock
        /// </summary>
        public string ChangeComputerClock
        {
            get
            {
                return this.PlcCalendarModel.ComputerClock;
            }

            set
            {
                if (this.PlcCalendarModel.ComputerClock != value)
                {
                    this.PlcCalendarModel.ComputerClock = value;
                    this.RaisePropertyChanged("ChangeComputerClock");
                }
            }
        }

        /// <summary>
        /// Gets or sets changes the computer day
        /// </summary>
        public string ChangeComputerDay
        {
            get
            {
                return this.PlcCalendarModel.ComputerDay;
            }

            set
            {
                if (this.PlcCalendarModel.ComputerDay != value)
                {
                    this.PlcCalendarModel.ComputerDay = value;
                    this.RaisePropertyChanged("ChangeComputerDay");
                }
            }
        }

        /// <summary>
        /// Gets or sets changes the custom date
        /// </summary>
        public DateTime ChangeCustomDate
        {
            get
            {
                return this.PlcCalendarModel.CustomDate;
            }

            set
            {
                if (this.PlcCalendarModel?.CustomDate != value)
                {
                    this.PlcCalendarModel.CustomDate = value;
                    // Setting the date also recomputes CustomDay from its DayOfWeek and notifies
                    // both properties, so the day shown follows the date picker.
                    this.PlcCalendarModel.CustomDay = value.DayOfWeek.ToString();
                    this.RaisePropertyChanged("ChangeCustomDate");
                    this.RaisePropertyChanged("ChangeCustomDay");
                }
            }
        }

        /// <summary>
        /// Gets or sets changes the custom clock
        /// </summary>
        public DateTime ChangeCustomClock
        {
            get
            {
                return this.PlcCalendarModel.CustomClock;
            }

            set
            {
                if (this.PlcCalendarModel?.CustomClock != value)
                {
                    this.PlcCalendarModel.CustomClock = value;
                    this.RaisePropertyChanged("ChangeCustomClock");
                }
            }
        }

        /// <summary>
        /// Gets or sets changes the custom day
        /// </summary>
        public string ChangeCustomDay
        {
            get
            {
                return this.PlcCalendarModel.CustomDay;
            }

            set
            {
                if (this.PlcCalendarModel.CustomDay != value)
                {
                    this.PlcCalendarModel.CustomDay = value;
                    this.RaisePropertyChanged("ChangeCustomDay");
                }
            }
        }

        /// <summary>
        /// Gets or sets time selection
        /// </summary>
        public TimeSelect TimeSelect
        {
            get
            {
                return this._timeSelect;
            }

            set
            {
                // Bound to the radio buttons through RadioToBoolConverter; it decides which branch
                // SynchronizeTimeExecute and the set-completion handler take.
                if (this._timeSelect != value)
                {
                    this._timeSelect = value;
                    this.RaisePropertyChanged("TimeSelect");
                }
            }
        }

        /// <summary>
        /// Gets or sets operation status
        /// </summary>
        public string CommandStatus
        {
            get
            {
                return this.PlcCalendarModel.WriteStatus;
            }

            set
            {
                // The status text is stored in the model's WriteStatus field.
                if (this.PlcCalendarModel.WriteStatus != value)
                {
                    this.PlcCalendarModel.WriteStatus = value;
                    this.RaisePropertyChanged("CommandStatus");
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether button enable
        /// </summary>
        private bool BtnEnable { get; set; }

        /// <summary>
        /// set dispatcher timer
        /// </summary>
        private void DispatcherTimeSetUp()
        {
            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, here
            // the thread that ran the constructor.
            this.dispatcherTimer = new DispatcherTimer();
            this.dispatcherTimer.Tick += new EventHandler(this.DispatcherTimer_Tick);
            // One tick per second keeps the computer clock display current to the second.
            this.dispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            this.dispatcherTimer.Start();
        }

        /// <summary>
        /// Update PLC  Time display field
        /// </summary>
        /// <param name="sysTimeInfo">read time status</param>
        private void UpdatePLCTimeField(SystemTimeInfo sysTimeInfo)
        {
            this.ChangePlcDate = sysTimeInfo.PackDate;
            this.ChangePlcClock = sysTimeInfo.PackClock;
            // PackDay is shown as its ToString text, unlike the date and clock, which arrive as
            // strings.
            this.ChangePlcDay = sysTimeInfo.PackDay.ToString();
        }

        /// <summary>
        /// Execution control sets the real-time clock
        /// </summary>
        /// <param name="year">year</param>
        /// <param name="month">month</param>
        /// <param name="date">date</param>
        /// <param name="hour">hour</param>
        /// <param name="minute">minute</param>
        /// <param name="second">second</param>
        /// <param name="day">day</param>
        private void ExeSetTimeCommand(int year, int month, int date, int hour, int minute, int second, int day)
        {
            // Year is a two-digit value, and Day is the .NET DayOfWeek cast to int, where Sunday
            // is 0.
            SystemTimeInfo systemTimeInfo = new SystemTimeInfo
            {
                Year = year,
                Month = month,
                Date = date,
                Hour = hour,
                Minute = minute,
                Second = second,
                Day = day
            };

            // The outcome is reported through OnFinishSystemTimeSetEvent, handled by
            // CommunicationProcessMgr_ShowSetSystemFinishedEvent.
            this.deviceResource.Communication.ProcessManager.ExeControllerSetSystemTime(systemTimeInfo);
        }

        /// <summary>
        /// Dispatch synchronize thread
        /// </summary>
        private void DispatchSynchronize()
        {
            // Each execution starts its own thread, so the command handler returns at once.
            Thread thread = new Thread(this.SynchronizeTimeExecute);
            thread.Start();
        }

        /// <summary>
        /// Synchronize time exection
        /// </summary>
        private void SynchronizeTimeExecute()
        {
            this.IsLoadingDecoratorVisible = true;

            // The connection is verified again rather than relying on BtnEnable, which was set
            // only when the dialog opened.
            var connection = this.deviceResource.Communication.ProcessManager.VerifyCommgrCommunication();
            if (connection == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                if (this.TimeSelect == TimeSelect.Custom)
                {
                    // Both flags come from the view's lost-focus checks. If either is false, only
                    // an error status is set and nothing is sent.
                    if (this.IsCorrectDay && this.IsCorrectYear)
                    {
                        // The year is cut to its last two digits: 2031 becomes "2031", then "31",
                        // then 31. The 2000–2099 year check guarantees a four-digit year here.
                        string year = this.ChangeCustomDate.Year.ToString();
                        this.ExeSetTimeCommand(
                            Convert.ToInt32(this.SafeSubstring(year, year.Length - 2, 2)),
                            this.ChangeCustomDate.Month,
                            this.ChangeCustomDate.Day,
                            this.ChangeCustomClock.Hour,
                            this.ChangeCustomClock.Minute,
                            this.ChangeCustomClock.Second,
                            (int)this.ChangeCustomDate.DayOfWeek);
                    }
                    else
                    {
                        // This message is set only when the custom-time format checks fail; no
                        // command is sent.
                        this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("CMS_RTC_ERROR_FORMAT");
                    }
                }
                else
                {
                    // The fields are empty until the timer's first tick. The overlay is cleared
                    // here because the early return skips the final reset.
                    if (string.IsNullOrEmpty(this.ChangeComputerDate) || string.IsNullOrEmpty(this.ChangeComputerClock))
                    {
                        this.IsLoadingDecoratorVisible = false;
                        return;
                    }

                    // The timer's strings are parsed at fixed offsets: "2031-07-04" gives 31, 7
                    // and 4, and "09:05:30" gives 9, 5 and 30. The day of the week is taken from
                    // DateTime.Now rather than from the string.
                    this.ExeSetTimeCommand(
                        int.Parse(this.SafeSubstring(this.ChangeComputerDate, 2, 2)),
                        int.Parse(this.SafeSubstring(this.ChangeComputerDate, 5, 2)),
                        int.Parse(this.SafeSubstring(this.ChangeComputerDate, 8, 2)),
                        int.Parse(this.SafeSubstring(this.ChangeComputerClock, 0, 2)),
                        int.Parse(this.SafeSubstring(this.ChangeComputerClock, 3, 2)),
                        int.Parse(this.SafeSubstring(this.ChangeComputerClock, 6, 2)),
                        (int)DateTime.Now.DayOfWeek);
                }
            }
            else
            {
                // A failed check blanks the PLC fields and shows a message for the specific
                // result.
                if (this.PlcCalendarModel != null)
                {
                    // reset modle data
                    this.ChangePlcDate = string.Empty;
                    this.ChangePlcDay = string.Empty;
                    this.ChangePlcClock = string.Empty;

                    // communication fail
                    this.CommandStatus = this.CommunicationFail(connection);
                }
            }

            this.IsLoadingDecoratorVisible = false;
        }

        /// <summary>
        /// can exection synchronize function
        /// </summary>
        private bool CanSynchronizeTimeExecute()
        {
            // BtnEnable is set only by CheckConnection, so this reflects the connection as it was
            // when the dialog opened.
            return this.BtnEnable;
        }

        private string SafeSubstring(string value, int startIndex, int length)
        {
            // Skip and Take never run past the end: ("2031", 2, 2) gives "31", a start past the
            // end gives "", and null is treated as empty.
            return new string((value ?? string.Empty).Skip(startIndex).Take(length).ToArray());
        }

        /// <summary>
        /// Cancel event
        /// </summary>
        internal void OnCancel()
        {
            // Raises Cancel with no data; subscribers decide what closing means.
            this.Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the communication fail message
        /// </summary>
        /// <param name="ConnStatus">Connection status</param>
        /// <returns>Communication error message</returns>
        private string CommunicationFail(VerifyCommgrResultType ConnStatus)
        {
            // VERIFY_COMM_OK, or any value not listed, yields an empty message.
            string exceptionMessage = string.Empty;
            switch (ConnStatus)
            {
                case VerifyCommgrResultType.Commgr_Not_Started:
                    exceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START");
                    break;
                case VerifyCommgrResultType.Without_ConnectVM:
                    exceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                    break;
                case VerifyCommgrResultType.Comm_Setup_Error:
                    exceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                    break;
                case VerifyCommgrResultType.Find_Device_Fail:
                    exceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                    break;
                case VerifyCommgrResultType.Find_Another_Device:
                    exceptionMessage = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                    break;
                case VerifyCommgrResultType.VERIFY_COMM_OK:
                    // nothing to do
                    break;
            }

            return exceptionMessage;
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        /// <param name="disposing">bool</param>
        public virtual void Dispose(bool disposing)
        {
            // The disposedValue flag makes repeated calls, including the later finalizer call, do
            // nothing.
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    // Handlers are removed only on an explicit Dispose; the finalizer path skips
                    // this step.
                    if (this.deviceResource?.Communication?.ProcessManager != null)
                    {
                        this.deviceResource.Communication.ProcessManager.OnFinishSystemTimeReadEvent -= this.CommunicationProcessMgr_ShowReadSystemFinishedEvent;
                        this.deviceResource.Communication.ProcessManager.OnFinishSystemTimeSetEvent -= this.CommunicationProcessMgr_ShowSetSystemFinishedEvent;
                    }
                }

                // After this the model is null, so the Change* properties and CommandStatus must
                // not be read or set once the instance is disposed.
                this.dispatcherTimer.Stop();
                this.dispatcherTimer = null;
                this.PlcCalendarModel = null;
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer passes false, so it only stops the timer and clears the model.
        /// </summary>
        ~PlcCalendarViewModel()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        public void Dispose()
        {
            // GC.SuppressFinalize is not called, so the finalizer still runs later but does
            // nothing because disposedValue is already set.
            this.Dispose(true);
        }
    }
}
