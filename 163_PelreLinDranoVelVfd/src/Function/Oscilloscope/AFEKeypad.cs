/*
 * Polls a drive through its virtual keypad on a background task and exposes the results as
 * change-notifying properties for a keypad view. It publishes the drive state (run, stop, standby
 * or decelerating), the error state and its text, and one reading with its unit, chosen by
 * KeyPadValueType. The constructor builds a map from hex error codes to short labels taken from
 * the device's alarm descriptions. Start reads the frequency-setting bounds and launches
 * DisplayValue, which calls ReadStatus every DisplayWaitTime milliseconds until Stop or Dispose
 * sets the shutdown event and clears isThreadStart. Run, stop and reset commands go to the device
 * on worker tasks, and any failure is posted to the error list on the UI dispatcher.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Vfd.Function.Keypad;
using PelreLin.DranoVel.Vfd.Function.SystemErrInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    public class AFEKeypad : VfdNodeBase
    {
        public AFEKeypad(IVfdResource deviceResource)
            : base(deviceResource)
        {
            // The task is created unstarted. Start builds a fresh task and event before running,
            // because a Task can be started only once.
            displayTask = new Task(DisplayValue);
            displayShutdownEvent = new ManualResetEvent(false);
            // Keys are hex code strings and values are lists of alarm descriptions. Only the first
            // description of each list is used below.
            Dictionary<string, List<PelreLin.DranoVel.Product.Function.SystemErrorInfo.AlarmMethodDescribe>> dictionary = Function.SystemErrInfo.VfdSystemInfoManager.GetErrorCodeInformation(deviceResource);
            try
            {
                if (dictionary != null)
                {
                    foreach (KeyValuePair<string, List<PelreLin.DranoVel.Product.Function.SystemErrorInfo.AlarmMethodDescribe>> item in dictionary)
                    {
                        // When the description is missing or blank, the label is the hex key
                        // itself. For example, key "1A" gives the entry 26 → "1A".
                        string eDescribe = item.Value.FirstOrDefault()?.ErrorDescribe.Trim();
                        if (string.IsNullOrEmpty(eDescribe))
                        {
                            // A key that is not hex makes int.Parse throw, and two keys with the
                            // same value make Add throw. Either throw ends the loop, so later
                            // entries are not added.
                            this.keyPadErrDiction.Add(int.Parse(item.Key, System.Globalization.NumberStyles.HexNumber), item.Key);
                        }
                        else
                        {
                            // Line breaks and tabs are removed so that the label fits on one
                            // display line.
                            eDescribe = eDescribe.Replace("\n", "").Replace("\t", "").Replace("\r", "");
                            // The last bracket pair is used. ASCII parentheses are tried first,
                            // and full-width ones are the fallback, with each side looked up on
                            // its own.
                            int keyLeft = eDescribe.LastIndexOf("(");
                            if (keyLeft == -1)
                                keyLeft = eDescribe.LastIndexOf("（");
                            int keyRight = eDescribe.LastIndexOf(")");
                            if (keyRight == -1)
                                keyRight = eDescribe.LastIndexOf("）");
                            // With no usable pair, the whole cleaned description becomes the
                            // label. Here a key that is not hex is skipped instead of throwing.
                            if (keyLeft == -1 || keyRight == -1 || keyLeft > keyRight)
                            {
                                if (int.TryParse(item.Key, System.Globalization.NumberStyles.HexNumber, null, out int hexValue))
                                {
                                    this.keyPadErrDiction.Add(hexValue, eDescribe);
                                }
                            }
                            else
                            {
                                // Takes the text between the brackets. For "Overvoltage (OV)",
                                // keyLeft is 12 and keyRight is 15, so Substring(13, 2) gives
                                // "OV". Empty brackets give an empty label.
                                string str = eDescribe.Substring(keyLeft + 1, keyRight - keyLeft - 1);
                                this.keyPadErrDiction.Add(int.Parse(item.Key, System.Globalization.NumberStyles.HexNumber), str);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse or duplicate-key failure is dropped. The map keeps the entries added
                // before it.
                ex.ToString();
            }

            // These are the default bounds, used until the device is queried. Start, Stop and
            // ReadStatus fall back to the same 60/0 pair.
            this.keyPadFInfo = new SetFrequencyInfo();
            this.keyPadFInfo.UppderBound = 60;
            this.keyPadFInfo.LowerBound = 0;
            // From here on, OnPropertyChanged also raises the node-wide data-changed event.
            this.isInitialized = true;
        }

        public AFEKeypadView KeypadView { get => keypadView; set { if (keypadView != value) { keypadView = value; this.OnPropertyChanged(); } } }
        /// <summary>
        /// Follows the base connection state. KeyPadDispValue and KeyPadDispUnit read it to blank
        /// their output while offline.
        /// </summary>
        public override bool IsOnline
        {
            get
            {
                return IsConnected;
            }
        }

        #region PLL Staus
        /// <summary>
        /// These four flags are set together by ReadStatus from one status read, so at most one of
        /// them is true after a poll.
        /// </summary>
        public bool IsRun { get => isRun; set { if (isRun != value) { isRun = value; this.OnPropertyChanged(); } } }
        public bool IsDecelerating { get => isDecelerating; set { if (isDecelerating != value) { isDecelerating = value; this.OnPropertyChanged(); } } }
        public bool IsStandby { get => isStandby; set { if (isStandby != value) { isStandby = value; this.OnPropertyChanged(); } } }
        public bool IsStop { get => isStop; set { if (isStop != value) { isStop = value; this.OnPropertyChanged(); } } }


        /// <summary>
        /// Milliseconds that DisplayWaitTime waits between polls. A change takes effect on the next
        /// wait.
        /// </summary>
        int displayWaitTime = 200;
        public int DisplayWaitTime { get => displayWaitTime; set { if (displayWaitTime != value) { displayWaitTime = value; this.OnPropertyChanged(); } } }


        /// <summary>
        /// Used as the source column of every error-list entry that this class posts.
        /// </summary>
        public string DeviceName
        {
            get
            {
                if (DeviceResource == null)
                {
                    return "";
                }
                return DeviceResource.DeviceName;
            }
        }
        #endregion

        #region Keypad operations

        #region Keypad value
        /// <summary>
        /// Selects which reading ReadStatus shows: PLL_F frequency, Dcbus voltage or Amp current.
        /// Any other value leaves the display empty.
        /// </summary>
        public AFEKeyPadDispType KeyPadValueType { get => keyPadValueType; set { if (keyPadValueType != value) { keyPadValueType = value; this.OnPropertyChanged(); } } }


        /// <summary>
        /// The initial unit text, shown until the first successful poll replaces it.
        /// </summary>
        private string keyPadDispUnit = "H.";

        /// <summary>
        /// Maps a numeric error code to its display label. Only the constructor fills it, and
        /// ReadStatus reads it.
        /// </summary>
        private Dictionary<int, string> keyPadErrDiction = new Dictionary<int, string>();


        /// <summary>
        /// The getter returns empty while offline. The setter compares against the stored field,
        /// not the getter's output, so an offline set still stores the value.
        /// </summary>
        public string KeyPadDispValue { get => IsOnline ? keyPadDispValue : ""; set { if (keyPadDispValue != value) { keyPadDispValue = value; this.OnPropertyChanged(); } } }

        public string KeyPadDispUnit { get => IsOnline ? keyPadDispUnit : ""; set { if (keyPadDispUnit != value) { keyPadDispUnit = value; this.OnPropertyChanged(); } } }


        /// <summary>
        /// The setter notifies without comparing. Start and ReadStatus write the field directly
        /// through out parameters, so bounds refreshed there raise no notification.
        /// </summary>
        public SetFrequencyInfo KeyPadFInfo { get => keyPadFInfo; set { keyPadFInfo = value; this.OnPropertyChanged(); } }

        public bool IsError { get => isError; set { if (isError != value) { isError = value; this.OnPropertyChanged(); } } }
        /// <summary>
        /// With errorCode 0, the fixed text is returned whatever errorStr holds. ReadStatus writes
        /// errorStr directly, so polling never raises a change for this property.
        /// </summary>
        public string ErrorStr { get { return errorCode == 0 ? "UnE" : errorStr; } set { errorStr = value; this.OnPropertyChanged(); } }

        #endregion

        /// <summary>
        /// The number of consecutive polls that return no data and no Modbus exception before
        /// ReadStatus pauses and reports a timeout.
        /// </summary>
        public int RETRY_TIMES = 15;

        /// <summary>
        /// Raises the node-wide data-changed event once construction is finished, then
        /// PropertyChanged for the property that CallerMemberName supplies.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (isInitialized)
            {
                this.RaiseOnDataChanged(this, null);
            }
            base.RaisePropertyChanged(propertyName);
        }
        #endregion

        /// <summary>
        /// Body of displayTask. It checks the shutdown event without blocking, polls, then waits
        /// DisplayWaitTime. SpinUntil with a predicate that always returns false is just a timed
        /// wait, so a shutdown is noticed at most one poll plus one wait later.
        /// </summary>
        private void DisplayValue()
        {
            while (true)
            {
                if (displayShutdownEvent.WaitOne(0))
                {
                    break;
                }
                ReadStatus();
                System.Threading.SpinWait.SpinUntil(() => false, DisplayWaitTime);
            }
        }

        /// <summary>
        /// One poll. It reads the status, then the error code, then the reading chosen by
        /// KeyPadValueType, and marshals the results onto the bound properties. Every exception is
        /// swallowed so that the loop keeps running.
        /// </summary>
        private void ReadStatus()
        {
            // Start sets isThreadStart only after the task has started, so the first iterations
            // can return here.
            if (!isThreadStart)
            {
                return;
            }
            try
            {
                {
                    // After RETRY_TIMES consecutive failures, it waits one second, resets the
                    // count and posts a timeout error. The loop then goes on polling with a fresh
                    // count.
                    if (connectCount >= RETRY_TIMES)
                    {
                        System.Threading.SpinWait.SpinUntil(() => false, 1000);
                        this.connectCount = 0;
                        string msg = UIFrameworkManager.LanguageManager.GetString("COM_PARAMETER_MONITOR_TIMEOUT_STOP_MESSAGE");
                        string function = UIFrameworkManager.LanguageManager.GetString("CMS_VfdKeypad");

                        // This runs on the polling task, so the error list is touched only through
                        // the UI dispatcher.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Error, msg, function, this.DeviceName, null);
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
                        }));
                        return;
                    }

                    bool haveMonitorData = false;
                    MonitoringStatus status = null;
                    TalmetorModbusExceptionType exceptionType;
                    // isThreadStart is checked again before each device call, so a Stop in the
                    // middle of a poll skips the remaining reads.
                    if (isThreadStart)
                    {
                        haveMonitorData = DeviceResource.VirtualKeyPad.GetMonitoringStatus(out status, out exceptionType);
                    }
                    else
                    {
                        return;
                    }

                    // Only a failure that reports no Modbus exception counts toward RETRY_TIMES. A
                    // reported exception, or data with a null status, returns without counting.
                    if (!haveMonitorData || status == null)
                    {
                        if (!haveMonitorData && exceptionType == TalmetorModbusExceptionType.NONE)
                        {
                            this.connectCount++;
                        }
                        return;
                    }
                    else
                    {
                        // Any successful status read resets the count, so only consecutive
                        // failures add up.
                        this.connectCount = 0;
                    }

                    string errStr = string.Empty;
                    TalmetorModbusExceptionType exception = TalmetorModbusExceptionType.NONE;
                    if (isThreadStart)
                    {
                        // The code arrives as a hex string, so "1A" becomes 26. A failed read, a
                        // Modbus exception or a failed parse all leave errorCode at 0, which is
                        // treated as no error.
                        if (DeviceResource.Communication.GetCurrentErrorCode(out errStr, out exception) && exception == TalmetorModbusExceptionType.NONE)
                        {
                            int.TryParse(errStr, System.Globalization.NumberStyles.HexNumber, System.Globalization.NumberFormatInfo.InvariantInfo, out this.errorCode);
                        }
                        else
                        {
                            this.errorCode = 0;
                        }
                    }
                    else
                    {
                        return;
                    }

                    // Without a map entry, the label is the decimal code. For example, 26 with no
                    // entry shows "26".
                    this.errorStr = errorCode.ToString();
                    if (this.keyPadErrDiction.ContainsKey(errorCode))
                    {
                        this.errorStr = this.keyPadErrDiction[errorCode];
                    }

                    string keypadValueStr = "";
                    string keypadUnitStr = "";

                    // While an error is active, its label replaces the reading and the unit is
                    // blanked.
                    if (errorCode != 0)
                    {
                        keypadValueStr = errorStr;
                        keypadUnitStr = "";
                    }
                    else
                    {

                        double value = 0;
                        TalmetorModbusExceptionType exceptionType_;

                        // A read that reports an exception leaves both strings empty, so the
                        // display goes blank for that poll.
                        switch (KeyPadValueType)
                        {
                            case AFEKeyPadDispType.PLL_F:
                                DeviceResource.VirtualKeyPad.GetFrequency(out value, out exceptionType_);
                                if (exceptionType_ == TalmetorModbusExceptionType.NONE)
                                {
                                    keypadValueStr = value.ToString();
                                    keypadUnitStr = "Hz";
                                }

                                TalmetorModbusExceptionType exceptionType_2 = TalmetorModbusExceptionType.NONE;
                                // In frequency mode the bounds are refreshed on every poll,
                                // falling back to 60/0 when the call fails or reports an
                                // exception.
                                if (DeviceResource.VirtualKeyPad.GetSettingFrequencyInformation(out this.keyPadFInfo, out exceptionType_2))
                                {
                                    if (exceptionType_2 != TalmetorModbusExceptionType.NONE)
                                    {
                                        this.keyPadFInfo.UppderBound = 60;
                                        this.keyPadFInfo.LowerBound = 0;
                                    }
                                }
                                else
                                {
                                    this.keyPadFInfo.UppderBound = 60;
                                    this.keyPadFInfo.LowerBound = 0;
                                }
                                break;



                            case AFEKeyPadDispType.Dcbus:
                                DeviceResource.VirtualKeyPad.GetVoltage(out value, out exceptionType_);
                                if (exceptionType_ == TalmetorModbusExceptionType.NONE)
                                {
                                    keypadValueStr = value.ToString();
                                    keypadUnitStr = "V";
                                }

                                break;
                            case AFEKeyPadDispType.Amp:

                                DeviceResource.VirtualKeyPad.GetCurrent(out value, out exceptionType_);
                                if (exceptionType_ == TalmetorModbusExceptionType.NONE)
                                {
                                    keypadValueStr = value.ToString();
                                    keypadUnitStr = "A";
                                }

                                break;
                        }
                    }

                    // When InvokeHelper is unsupported, this poll's results are not applied to any
                    // property.
                    if (PelreLin.DranoVel.Threading.InvokeHelper.IsSupported)
                    {
                        // Each property is set in its own marshalled call. A setter notifies only
                        // when its value changes, so a steady state raises nothing.
                        PelreLin.DranoVel.Threading.InvokeHelper.Invoke((sender_) =>
                        {
                            this.IsStop = status.DriveState == DriveStatus.Stop;
                        }, null);

                        PelreLin.DranoVel.Threading.InvokeHelper.Invoke((sender_) =>
                        {
                            this.IsDecelerating = status.DriveState == DriveStatus.Stopping;
                        }, null);

                        PelreLin.DranoVel.Threading.InvokeHelper.Invoke((sender_) =>
                        {
                            this.IsStandby = status.DriveState == DriveStatus.Standby;
                        }, null);

                        PelreLin.DranoVel.Threading.InvokeHelper.Invoke((sender_) =>
                        {
                            this.IsRun = status.DriveState == DriveStatus.Run;
                        }, null);

                        PelreLin.DranoVel.Threading.InvokeHelper.Invoke((sender_) =>
                        {
                            this.IsError = errorCode != 0;
                        }, null);

                        PelreLin.DranoVel.Threading.InvokeHelper.Invoke((sender_) =>
                        {
                            this.KeyPadDispValue = keypadValueStr;
                        }, null);

                        PelreLin.DranoVel.Threading.InvokeHelper.Invoke((sender_) =>
                        {
                            this.KeyPadDispUnit = keypadUnitStr;
                        }, null);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does nothing when the loop is already running. Otherwise it refreshes the bounds and
        /// starts a new loop if online, or posts a communication error if offline.
        /// </summary>
        public void Start()
        {
            try
            {
                if (this.displayTask.Status == TaskStatus.Running)
                {
                    return;
                }
                // Cleared before the device read, so ReadStatus in any earlier loop returns early
                // until the new loop is marked started.
                this.isThreadStart = false;

                if (IsOnline)
                {
                    TalmetorModbusExceptionType exceptionType = TalmetorModbusExceptionType.NONE;
                    // The device bounds replace the current ones. The 60/0 defaults are used when
                    // the call fails or reports an exception.
                    if (this.DeviceResource.VirtualKeyPad.GetSettingFrequencyInformation(out this.keyPadFInfo, out exceptionType))
                    {
                        if (exceptionType != TalmetorModbusExceptionType.NONE)
                        {
                            this.keyPadFInfo.UppderBound = 60;
                            this.keyPadFInfo.LowerBound = 0;
                        }
                    }
                    else
                    {
                        this.keyPadFInfo.UppderBound = 60;
                        this.keyPadFInfo.LowerBound = 0;
                    }


                    if (this.displayTask.Status != TaskStatus.Running)
                    {
                        // A new event is needed because Stop leaves the previous one set, and a
                        // set event would end the new loop at once.
                        this.displayShutdownEvent = new ManualResetEvent(false);
                        this.displayTask = new Task(DisplayValue);
                        this.displayTask.Start();
                        // Set after Start, so ReadStatus may return early during the first
                        // iterations.
                        this.isThreadStart = true;
                    }
                }
                else
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL");
                    string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                    string function = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_VfdKeypad");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Error, msg, function, this.DeviceName, null);
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
                    }));
                }
            }
            catch (Exception ex)
            {
                string msg = ex.ToString();
                string title = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                string function = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_VfdKeypad");
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Error, msg, function, this.DeviceName, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
                }));
            }
        }

        /// <summary>
        /// Signals the loop and returns without waiting for the task. The loop exits at its next
        /// event check, and ReadStatus skips its remaining device calls once the flag is cleared.
        /// </summary>
        public void Stop()
        {
            string msg;
            string function;
            try
            {
                this.isThreadStart = false;
                this.keyPadFInfo.UppderBound = 60;
                this.keyPadFInfo.LowerBound = 0;
                this.displayShutdownEvent.Set();
            }
            catch (Exception ex)
            {
                msg = ex.ToString();
                string title = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                function = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_VfdKeypad");
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Error, msg, function, this.DeviceName, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
                }));
            }
        }

        public void Load(AFEKeypad aFEKeypad)
        {
        }

        public void AppendXml(XElement source)
        {

        }

        public static AFEKeypad ParseXml(XElement source, AFEKeypad sourceData)
        {
            return null;
        }
        public const string XML_NODE_NAME = "AFEKeypad";

        private bool _isDisposed;

        /// <summary>
        /// Posts the "not connected or not in test mode" warning on a pool thread through the
        /// dispatcher. The keypad commands call it when offline.
        /// </summary>
        private void ShowOnlineErrMsg()
        {

            Task.Run(() =>
            {

                string function = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_VfdKeypad");
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_UnconnectOrNotTestMode"), function, this.DeviceName, null);
                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
                }));
            });
        }

        /// <summary>
        /// Matches the Run and Stop methods of VirtualKeyPad so that both can be passed to
        /// ExeKeypadCommand.
        /// </summary>
        delegate bool KeypadCommand(out KeypadErrInfo err);
        /// <summary>
        /// Runs the command on a pool thread, then checks the success flag captured by the closure
        /// in the continuation. A thrown command leaves success false and error at its default, so
        /// the default error code's description is reported. Callers do not await the returned
        /// task.
        /// </summary>
        private Task ExeKeypadCommand(KeypadCommand Command)
        {
            bool success = false;
            KeypadErrInfo error = new KeypadErrInfo();
            return Task.Run(() =>
                {
                    try
                    {
                        success = Command(out error); ;
                    }
                    catch (Exception)
                    {

                    }
                }).ContinueWith((t) =>
                {

                    if (!success)
                    {
                        string msg = new EnumToMultiLanguage<PelreLin.DranoVel.Vfd.Function.Keypad.keypadErrors>(error.ErrorCode).Description;
                        string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        // For a communication error, the message becomes the description of the
                        // Modbus exception rather than of the keypad error.
                        if (error.ErrorCode == keypadErrors.CommunicaitonError)
                        {
                            msg = new EnumToMultiLanguage<PelreLin.DranoVel.Product.Function.Communication.TalmetorModbusExceptionType>(error.CommException).Description;
                            title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError");
                        }

                        Task.Run(() =>
                        {
                            string function = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_VfdKeypad");
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Warning, msg, function, this.DeviceName, null);
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
                            }));
                        });
                    }

                });
        }

        /// <summary>
        /// Returns right after queuing the command. The outcome is seen only through the error list
        /// or the next poll.
        /// </summary>
        public void KeyPadRun()
        {
            if (!this.IsOnline)
            {
                ShowOnlineErrMsg();
                return;
            }
            ExeKeypadCommand(DeviceResource.VirtualKeyPad.Run);
        }

        public void KeyPadStop()
        {
            if (!this.IsOnline)
            {
                ShowOnlineErrMsg();
                return;
            }
            ExeKeypadCommand(DeviceResource.VirtualKeyPad.Stop);
        }

        /// <summary>
        /// Uses the same pattern as ExeKeypadCommand, but Reset reports only a Modbus exception.
        /// Any failure posts a fixed message.
        /// </summary>
        public void KeyPadReset()
        {
            if (!this.IsOnline)
            {
                ShowOnlineErrMsg();
                return;
            }

            bool success = false;
            TalmetorModbusExceptionType exceptionType = TalmetorModbusExceptionType.NONE;
            Task.Run(() =>
            {
                try
                {
                    success = DeviceResource.VirtualKeyPad.Reset(out exceptionType);
                }
                catch (Exception)
                { }
            }).ContinueWith((t) =>
            {
                if (!success)
                {
                    Task.Run(() =>
                    {
                        string msg = "Communicaiton Error";
                        string function = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("CMS_VfdKeypad");
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.DranoVel, ErrorListItemType.Warning, msg, function, this.DeviceName, null);
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.DranoVel);
                        }));
                    });
                }
            });
        }

        /// <summary>
        /// Runs once, guarded by _isDisposed. It stops the loop, waits up to 7 seconds if the task
        /// is running, then waits another 500 ms. Clearing KeypadView raises a change notification.
        /// The base Dispose is always called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed)
            {
                return;
            }
            if (disposing)
            {
                this.isThreadStart = false;
                this.displayShutdownEvent.Set();
                if (this.displayTask != null)
                {
                    this.displayShutdownEvent.Set();
                    if (this.displayTask.Status == TaskStatus.Running)
                    {
                        Task.WaitAll(new Task[] { displayTask }, 7000);
                        LogService.Error("VfdOscilloscope.Dispose(bool disposing)");
                    }
                }
                // Thread sleep
                System.Threading.SpinWait.SpinUntil(() => false, 500);

                if (this.KeypadView != null)
                {
                    var dataContext = this.KeypadView.DataContext;
                    this.KeypadView = null;
                }

                if (DeviceResource != null)
                {
                    var communication = DeviceResource.Communication;
                }
            }
            _isDisposed = true;
            base.Dispose(disposing);
        }




        /// <summary>
        /// Gates the data-changed event in OnPropertyChanged. It is set at the end of the
        /// constructor.
        /// </summary>
        private bool isInitialized = false;
        private AFEKeypadView keypadView;

        #region PLL Staus
        private bool isRun;
        private bool isDecelerating;
        private bool isStandby;
        private bool isStop;
        #endregion

        #region Keypad operations

        #region Keypad value
        private AFEKeyPadDispType keyPadValueType;
        private string keyPadDispValue;
        #endregion


        private SetFrequencyInfo keyPadFInfo;
        private bool isError;
        private int errorCode;
        private string errorStr;
        #endregion


        /// <summary>
        /// Set by Start after launching the task, and cleared by Stop, Dispose and at the top of
        /// Start. ReadStatus checks it before each device call.
        /// </summary>
        bool isThreadStart = false;


        /// <summary>
        /// Counts consecutive polls that returned no data without a Modbus exception. It is reset
        /// on success or after the timeout report.
        /// </summary>
        int connectCount = 0;

        /// <summary>
        /// Replaced on every Start. Dispose waits on it only while its status is Running.
        /// </summary>
        private Task displayTask;
        /// <summary>
        /// Set by Stop and Dispose. A fresh one is created by each Start that launches a loop.
        /// </summary>
        private ManualResetEvent displayShutdownEvent;
    }
}
