/*
 * Backs a WPF panel that edits one drive's gain parameters and moves them, the ARS mode and the
 * notch filter items between the panel's SolradexGainTuning model and the device. The constructor
 * copies the model's gain parameters and bandwidth limits and subscribes to its connection,
 * property and remove-node events. Those handlers start or stop a background thread that re-reads
 * notch filter items every 30 seconds. The download and upload commands each run three transfer
 * methods in a fixed order, and post one success line only if all three return true. Closing the
 * panel raises Canceled, detaches the events, aborts the polling thread and clears every
 * reference, after which the null-checking methods only log.
 */
using PelreLin.DranoVel.Solradex.Function;
using PelreLin.DranoVel.Solradex.Function.Tuning;
using PelreLin.DranoVel.Product.Modules.Layouts;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Solradex.View.Wpf.Function.Tuning
{
    /// <summary>
    /// This is the gain tuning panel for one drive. It mirrors the gain parameters of
    /// solradexGainTuning, transfers gains, ARS mode and notch filters in either direction, and polls
    /// notch filters on a background thread while connected with ARS not disabled.
    /// </summary>
    public class SolradexGainTuningViewModelA3 : DeviceDocumentPanel
    {
        #region
        /// <summary>
        /// The model that most members read and write through. Only the constructor sets it and
        /// OnDispose clears it, so most methods check it for null before use.
        /// </summary>
        private SolradexGainTuning solradexGainTuning;
        /// <summary>
        /// Panel-side list exposed through GainParms. InitGainParms fills it from the model, and
        /// the gain upload and download walk it. After OnDispose sets it to null, those transfers
        /// log and return false.
        /// </summary>
        private ObservableCollection<SolradexGainParm> gainParms = new ObservableCollection<SolradexGainParm>();

        #endregion

        #region construction method

        /// <summary>
        /// SolradexGainTuningViewModelA3 构造函数
        /// </summary>
        /// <param name="gainTuning"></param>
        public SolradexGainTuningViewModelA3(SolradexGainTuning gainTuning)
        {
            // Exceptions from the body are caught and logged rather than thrown, so a failure part
            // way through leaves the panel only partly initialised.
            try
            {
                if (null != gainTuning)
                {
                    solradexGainTuning = gainTuning;

                    // Device is read through the model's Tuning, so a null Tuning throws here and
                    // lands in the catch below, and the three init steps are then skipped.
                    Key = "CMS_GainTuning";
                    Device = solradexGainTuning.Tuning.Device;

                    // The default ratio is built with the current decimal separator, so it reads
                    // as 0.0 or 0,0 depending on the language settings. The default bandwidth text
                    // is 100.
                    InertiaRatio = 0 + UIFrameworkManager.LanguageManager.CurrentDecimalSeparator + 0;
                    Bandwidth = (100).ToString();

                    // The steps depend on solradexGainTuning, so they run only after it is assigned. If
                    // gainTuning is null, the panel is left without parameters, limits or events,
                    // and only a log entry is written.
                    InitGainParms();
                    InitMinMaxBandwidth();
                    RegisterEvent();
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "gainTuning is null");
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        /// <summary>
        /// Runs from OnClosed and again from the finalizer. A second run finds solradexGainTuning
        /// and notchParamThread already null, so the detach and the abort are skipped. With the
        /// command fields cleared, their getters would build new commands if read again.
        /// </summary>
        protected override void OnDispose()
        {
            // Events must be detached before solradexGainTuning is set to null further down.
            // UnRegisterEvent needs it to reach Tuning and would otherwise skip the detach.
            UnRegisterEvent();
            gainParms = null;
            inertiaEstimateCommand = null;
            gainComputeCommand = null;
            inertiaRatioWriteCommand = null;
            gainCommandResponseWriteCommand = null;
            downloadCommand = null;
            uploadCommand = null;
            minBandwidth = null;
            maxBandwidth = null;
            // Aborting ends the polling thread even while it is in its 30 second sleep, whereas a
            // cleared isMonitor is only seen at the thread's next check.
            if (null != notchParamThread)
            {
                notchParamThread.Abort();
                notchParamThread = null;
            }
            InertiaRatio = null;
            Bandwidth = null;
            solradexGainTuning = null;
            // Cleared after OnClosed has already raised it, so earlier subscribers are not called
            // again.
            Canceled = null;
            base.OnDispose();
        }

        ~SolradexGainTuningViewModelA3()
        {
            OnDispose();
        }

        #endregion

        #region Init

        /// <summary>
        /// Replaces the panel list with the model's parameters in the model's order. Clearing first
        /// keeps a repeated call from adding duplicates. It is called only from the constructor, so
        /// later changes to the model's list are not reflected.
        /// </summary>
        private void InitGainParms()
        {
            try
            {
                if (null != gainParms && null != solradexGainTuning)
                {
                    gainParms.Clear();
                    foreach (SolradexGainParm gainParm in solradexGainTuning.GainParms)
                    {
                        gainParms.Add(gainParm);
                    }
                }
                else
                {
                    if (null == gainParms)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "gainParms is null");
                    }
                    else if (null == solradexGainTuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        /// <summary>
        /// Copies the model's bandwidth limits as text. GainComputeButtonEnable parses them with
        /// int.Parse on every read.
        /// </summary>
        private void InitMinMaxBandwidth()
        {
            try
            {
                if (null != solradexGainTuning)
                {
                    minBandwidth = solradexGainTuning.MinBandwidth;
                    maxBandwidth = solradexGainTuning.MaxBandwidth;
                }
                else
                {
                    minBandwidth = string.Empty;
                    maxBandwidth = string.Empty;
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        /// <summary>
        /// These three handlers are how the panel reacts to connection changes, ARS mode changes
        /// and removal of its tool node. UnRegisterEvent has to detach the same three.
        /// </summary>
        private void RegisterEvent()
        {
            try
            {
                if (null != solradexGainTuning && null != solradexGainTuning.Tuning)
                {
                    solradexGainTuning.Tuning.IsOnLineChanged += Tuning_IsOnLineChanged;

                    solradexGainTuning.Tuning.PropertyChanged += Tuning_PropertyChanged;

                    solradexGainTuning.OnRemoveToolNode += SolradexGainTuning_OnRemoveToolNode;
                }
                else
                {
                    if (null == solradexGainTuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (null == solradexGainTuning.Tuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        /// <summary>
        /// Reaches the event sources through solradexGainTuning and its Tuning, and does nothing
        /// when either is missing.
        /// </summary>
        private void UnRegisterEvent()
        {
            try
            {
                if (null != solradexGainTuning && null != solradexGainTuning.Tuning)
                {
                    solradexGainTuning.Tuning.IsOnLineChanged -= Tuning_IsOnLineChanged;

                    solradexGainTuning.Tuning.PropertyChanged -= Tuning_PropertyChanged;

                    solradexGainTuning.OnRemoveToolNode -= SolradexGainTuning_OnRemoveToolNode;
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }
        #endregion

        #region ICommand

        /// <summary>
        /// Opens a modal, fixed size, centred window showing a new inertia estimation model built
        /// on this panel's Tuning. The window title is the device name followed by the localized
        /// caption. ShowDialog blocks until the window closes.
        /// </summary>
        public void OnInertiaEstimateCommand()
        {
            try
            {
                // This assumes solradexGainTuning and Tuning are set. If not, the exception is caught
                // below and no window opens.
                string title = solradexGainTuning.Tuning.DeviceName + " " + UIFrameworkManager.LanguageManager.GetString("CMS_InertiaEstimation");

                SolradexInertiaEstimationInfomViewModel inertiaEstimationViewModel = new SolradexInertiaEstimationInfomViewModel(new SolradexInertiaEstimation(Tuning));
                SolradexInertiaEstimationInfomView estimationView = new SolradexInertiaEstimationInfomView();
                estimationView.DataContext = inertiaEstimationViewModel;
                Window win = WindowService.CreateWindow(title, estimationView);
                win.SizeToContent = SizeToContent.WidthAndHeight;
                win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                win.ResizeMode = ResizeMode.NoResize;

                if (null != inertiaEstimationViewModel)
                {
                    // The estimation model's Canceled event closes the window, which ends
                    // ShowDialog. The IsEnabled check leaves a disabled window open.
                    inertiaEstimationViewModel.Canceled += delegate (object s, EventArgs e) {
                        if (null != win && win.IsEnabled)
                        {
                            win.Close();
                        }
                    };
                }

                win.ShowDialog();
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        /// <summary>
        /// Passes the inertia ratio text and the bandwidth as a short to the model, which computes
        /// the gain parameters. Convert.ToInt16 throws for text that is not a whole number from
        /// -32768 to 32767. That exception is only logged, and nothing is computed.
        /// </summary>
        public void OnGainComputeCommand()
        {
            try
            {
                if (null != solradexGainTuning)
                {
                    short ibandwidth = Convert.ToInt16(Bandwidth);
                    solradexGainTuning.CalculateGainParameter(InertiaRatio, 1, ibandwidth);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        public void OnInertiaRatioWriteCommand()
        {

        }

        private void OnGainCommandResponseWriteCommand()
        {

        }
        /// <summary>
        /// Because flag &amp;= X() always evaluates X(), all three transfers run in this order even
        /// after one fails. For example, gains false, ARS true and notch true leave flag false, and
        /// no success line is posted. Of these steps, only the gain transfer posts its own
        /// per-parameter errors in this class.
        /// </summary>
        public void OnDownloadCommand()
        {
            bool flag = true;

            flag &= DownloadGainParmsToDevice();
            flag &= DownloadARSModeParmToDevice();
            flag &= DownloadNotchFilterItemFromDevice();
            if (flag)
            {
                // Posts one information line made of the localized download and success texts,
                // then calls ShowLayout on the error list.
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_DOWNLOAD") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL")));
                UIFrameworkManager.ErrorListManager.ShowLayout();
            }
        }

        /// <summary>
        /// Works like OnDownloadCommand in the other direction: gains, then ARS mode, then notch
        /// filters are read from the device. The success line appears only if all three return
        /// true.
        /// </summary>
        public void OnUploadCommand()
        {
            bool flag = true;
            flag &= UploadGainParmsToDevice();
            flag &= UploadARSModeParmToDevice();
            flag &= UploadNotchFilterItemFromDevice();
            if (flag)
            {
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_UPLOAD") + " " + UIFrameworkManager.LanguageManager.GetString("BOP_SUCCESSFUL")));
                UIFrameworkManager.ErrorListManager.ShowLayout();
            }
        }
        #endregion

        #region property
        /// <summary>
        /// Null when the panel has no model or has been disposed. OnInertiaEstimateCommand passes
        /// it straight into the estimation model.
        /// </summary>
        public SolradexTuning Tuning
        {
            get
            {
                if (null != solradexGainTuning)
                {
                    return solradexGainTuning.Tuning;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the panel's own list, not a copy. It is null after OnDispose.
        /// </summary>
        public ObservableCollection<SolradexGainParm> GainParms
        {
            get { return gainParms; }
        }

        /// <summary>
        /// Exposes the model itself. It is null after OnDispose, or when the panel was constructed
        /// with null.
        /// </summary>
        public SolradexGainTuning GainTuning
        {
            get { return solradexGainTuning; }
        }

        /// <summary>
        /// Held in the base class property store. OnActivate raises its change notification on each
        /// activation so that bindings read it again.
        /// </summary>
        public GainTuningMode GainTuningMode
        {
            get { return GetProperty(() => GainTuningMode); }
            set { SetProperty(() => GainTuningMode, value); }
        }

        /// <summary>
        /// Each change also raises GainComputeButtonEnable, so the compute button follows the text
        /// as it changes.
        /// </summary>
        public string InertiaRatio
        {
            get { return GetProperty(() => InertiaRatio); }
            set
            {
                SetProperty(() => InertiaRatio, value);
                RaisePropertyChanged(() => GainComputeButtonEnable);
            }
        }

        /// <summary>
        /// Like InertiaRatio, each change re-evaluates GainComputeButtonEnable.
        /// OnGainComputeCommand converts this text to a short.
        /// </summary>
        public string Bandwidth
        {
            get { return GetProperty(() => Bandwidth); }
            set
            {
                SetProperty(() => Bandwidth, value);
                RaisePropertyChanged(() => GainComputeButtonEnable);
            }
        }

        /// <summary>
        /// Both limits are set only by InitMinMaxBandwidth and raise no change notification, so
        /// bindings keep the values from construction.
        /// </summary>
        private string minBandwidth;
        public string MinBandwidth
        {
            get { return minBandwidth; }
        }

        private string maxBandwidth;
        public string MaxBandwidth
        {
            get { return maxBandwidth; }
        }

        /// <summary>
        /// True only when both texts are non-empty and Bandwidth lies within the model's limits,
        /// bounds included. For example, with limits 10 and 500, "100" gives true, while "600" and
        /// "5" give false. "-1" fails the UInt16 parse. InertiaRatio is only checked for being
        /// non-empty; it is not parsed.
        /// </summary>
        public bool GainComputeButtonEnable
        {
            get
            {
                if (!string.IsNullOrEmpty(Bandwidth) && !string.IsNullOrEmpty(InertiaRatio))
                {
                    UInt16 ibandwidth;
                    // Bandwidth must parse as a whole number from 0 to 65535. Otherwise the
                    // button is disabled.
                    if (!UInt16.TryParse(Bandwidth, out ibandwidth)) return false;
                    // The limits are parsed again on every read. Both ends are inclusive, so a
                    // value equal to either limit enables the button.
                    if ((ibandwidth < int.Parse(MinBandwidth)) || (ibandwidth > int.Parse(MaxBandwidth)))
                    {
                        return false;
                    }

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Each command is created on first read and cached in its field. OnDispose clears these
        /// fields.
        /// </summary>
        private ICommand inertiaEstimateCommand;
        public ICommand InertiaEstimateCommand
        {
            get
            {
                return inertiaEstimateCommand ?? (inertiaEstimateCommand = DelegateCommandFactory.Create(OnInertiaEstimateCommand));
            }
        }

        private ICommand gainComputeCommand;
        public ICommand GainComputeCommand
        {
            get
            {
                return gainComputeCommand ?? (gainComputeCommand = DelegateCommandFactory.Create(OnGainComputeCommand));
            }
        }

        private ICommand inertiaRatioWriteCommand;
        public ICommand InertiaRatioWriteCommand
        {
            get
            {
                return inertiaRatioWriteCommand ?? (inertiaRatioWriteCommand = DelegateCommandFactory.Create(OnInertiaRatioWriteCommand));
            }
        }

        private ICommand gainCommandResponseWriteCommand;
        public ICommand GainCommandResponseWriteCommand
        {
            get
            {
                return gainCommandResponseWriteCommand ?? (gainCommandResponseWriteCommand = DelegateCommandFactory.Create(OnGainCommandResponseWriteCommand));
            }
        }

        private ICommand downloadCommand;
        public ICommand DownloadCommand
        {
            get
            {
                return downloadCommand ?? (downloadCommand = DelegateCommandFactory.Create(OnDownloadCommand));
            }
        }

        private ICommand uploadCommand;
        public ICommand UploadCommand
        {
            get
            {
                return uploadCommand ?? (uploadCommand = DelegateCommandFactory.Create(OnUploadCommand));
            }
        }
        #endregion

        #region method     

        /// <summary>
        /// The single polling thread. While it is non-null, MonitorNotchParamFromDevice starts no
        /// new thread. Only the disconnect and ARS-disable handlers and OnDispose clear it.
        /// </summary>
        Thread notchParamThread;
        /// <summary>
        /// Read by the polling loop before each pass and each item. OnClosed clears it to stop the
        /// loop, and the loop also clears it when it exits.
        /// </summary>
        private bool isMonitor;
        /// <summary>
        /// When the model or its Tuning is missing, base.OnActivate is skipped entirely. On
        /// activation, polling starts only if the drive is connected, the ARS mode isn't Disable
        /// and isMonitor is false.
        /// </summary>
        protected override void OnActivate()
        {
            try
            {
                if (null != solradexGainTuning && null != solradexGainTuning.Tuning)
                {
                    base.OnActivate();
                    RaisePropertyChanged(() => GainTuningMode);

                    if (solradexGainTuning.Tuning.IsConnected && !isMonitor && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                    {
                        MonitorNotchParamFromDevice();
                    }
                }
                else
                {
                    if (null == solradexGainTuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (null == solradexGainTuning.Tuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        /// <summary>
        /// isMonitor is cleared before disposal so the polling loop stops at its next check.
        /// Canceled is raised with a null sender and null args before OnDispose sets the event to
        /// null.
        /// </summary>
        protected override void OnClosed()
        {
            isMonitor = false;
            if (null != Canceled)
            {
                Canceled(null, null);
            }
            OnDispose();
            base.OnClosed();
        }

        public event EventHandler Canceled;

        /// <summary>
        /// Connecting starts polling, and the monitor method still checks the ARS mode itself.
        /// Disconnecting aborts the thread and clears the field, so a later reconnect can start a
        /// fresh one.
        /// </summary>
        private void Tuning_IsOnLineChanged(object sender, EventArgs e)
        {
            try
            {
                if (null != solradexGainTuning && null != solradexGainTuning.Tuning)
                {
                    if (solradexGainTuning.Tuning.IsConnected)
                    {
                        MonitorNotchParamFromDevice();
                    }
                    else
                    {
                        if (null != notchParamThread)
                        {
                            notchParamThread.Abort();
                            notchParamThread = null;
                        }
                    }
                }
                else
                {
                    if (null == solradexGainTuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (null == solradexGainTuning.Tuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        private void Tuning_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                if (null != e && null != solradexGainTuning && null != solradexGainTuning.Tuning)
                {
                    // The property name is matched as a plain string. The mode itself is read from
                    // solradexGainTuning, not from the event sender.
                    if (e.PropertyName == "ARSMode")
                    {
                        // A mode other than Disable starts polling, which also needs a connection.
                        // Disable aborts the thread and clears the field so that a later change
                        // can start a new one.
                        if (solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                        {
                            MonitorNotchParamFromDevice();
                        }
                        else
                        {
                            if (null != notchParamThread)
                            {
                                notchParamThread.Abort();
                                notchParamThread = null;
                            }
                        }
                    }
                }
                else
                {
                    if (null == solradexGainTuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (null == solradexGainTuning.Tuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        /// <summary>
        /// Runs when the model removes its tool node. It closes the panel, then calls OnClosed
        /// directly, which raises Canceled and disposes the panel.
        /// </summary>
        private void SolradexGainTuning_OnRemoveToolNode(object sender, EventArgs e)
        {
            Close();
            OnClosed();
        }

        /// <summary>
        /// Starts at most one background thread. The thread repeats passes while monitoring is on,
        /// the drive is connected and the ARS mode isn't Disable. Each pass reads the notch filter
        /// items from the device, then sleeps 30 seconds.
        /// </summary>
        private void MonitorNotchParamFromDevice()
        {
            try
            {
                if (null != solradexGainTuning && null != solradexGainTuning.Tuning)
                {
                    isMonitor = true;
                    // A thread starts only if there is no existing thread, the drive is connected
                    // and the ARS mode is not Disable. If any of these fails, the call returns
                    // without starting anything.
                    if (notchParamThread == null && isMonitor && solradexGainTuning.Tuning.IsConnected && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                    {
                        notchParamThread = new System.Threading.Thread(() =>
                        {
                            while (isMonitor && solradexGainTuning.Tuning.IsConnected && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                            {
                                // Index 0 is skipped. With 3 items, only items 1 and 2 are polled
                                // on each pass.
                                for (int i = 1; i < solradexGainTuning.NotchFilterItems.Count; i++)
                                {
                                    NotchFilterItem notchFilterItem = solradexGainTuning.NotchFilterItems[i];

                                    // The conditions are checked again for each item, so a
                                    // disconnect, a switch to Disable, a close or a null item ends
                                    // the pass early through break. The loop condition then ends
                                    // the thread after the 30 second sleep.
                                    if (null != notchFilterItem && isMonitor && solradexGainTuning.Tuning.IsConnected && solradexGainTuning.ARSMode != AutoResonanceSuppressionMode.Disable)
                                    {
                                        solradexGainTuning.MonitorNotchFilterItemFromDevice(notchFilterItem);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                Thread.Sleep(30000);
                            }
                            // Cleared when the loop ends, but notchParamThread still holds its
                            // reference. MonitorNotchParamFromDevice therefore starts no new
                            // thread until a handler or OnDispose clears that field.
                            isMonitor = false;
                        });

                        // As a background thread, it does not keep the process running at exit.
                        notchParamThread.IsBackground = true;
                        notchParamThread.Start();
                    }
                }
                else
                {
                    if (null == solradexGainTuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (null == solradexGainTuning.Tuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
        }

        /// <summary>
        /// Reads each gain parameter's ConfigParm from the device through Tuning. The result is
        /// true only if every entry succeeds. A null entry is logged and counts as a miss, and each
        /// failed read posts an error naming the parameter Id. For example, with 4 parameters and
        /// one failure, c ends at 3 and the result is false. An empty list returns false.
        /// </summary>
        public bool UploadGainParmsToDevice()
        {
            bool value = false;
            try
            {
                // All four conditions must hold. Otherwise nothing is read, and false is returned
                // after logging what is missing.
                if (null != GainParms && GainParms.Count > 0 && null != solradexGainTuning && null != solradexGainTuning.Tuning)
                {
                    int c = 0;
                    foreach (SolradexGainParm param in GainParms)
                    {
                        if (null != param)
                        {
                            if (solradexGainTuning.Tuning.UploadSolradexConfigParmFromDevice(param.ConfigParm))
                            {
                                c++;
                            }
                            else
                            {
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_UPLOAD") + " " + param.ConfigParm.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED")));
                                UIFrameworkManager.ErrorListManager.ShowLayout();
                            }
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "param is null");
                        }
                    }

                    if (c == GainParms.Count)
                    {
                        value = true;
                    }
                }
                else
                {
                    if (null == GainParms)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "GainParms is null");
                    }
                    // This check is separate from the GainParms check, so both messages can be
                    // logged for one call.
                    if (null == solradexGainTuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                    }
                    else if (null == solradexGainTuning.Tuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");

                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
            return value;
        }

        /// <summary>
        /// Hands the ARS mode read to the model. The result is false if the model is missing or the
        /// call throws.
        /// </summary>
        public bool UploadARSModeParmToDevice()
        {
            bool flag = false;
            try
            {
                if (null != solradexGainTuning)
                {
                    flag = solradexGainTuning.UploadARSModeParmFromDevice(true);
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
            return flag;
        }

        /// <summary>
        /// Starts at true and ANDs in each item's result, so one failure makes it false while the
        /// remaining items are still read. Null items are skipped and leave the result unchanged. A
        /// null or empty list is logged and returns false.
        /// </summary>
        public bool UploadNotchFilterItemFromDevice()
        {
            bool value = false;
            try
            {
                if (null != solradexGainTuning)
                {
                    if (null != solradexGainTuning.NotchFilterItems && solradexGainTuning.NotchFilterItems.Count > 0)
                    {
                        value = true;
                        for (int i = 0; i < solradexGainTuning.NotchFilterItems.Count; i++)
                        {
                            NotchFilterItem notchFilterItem = solradexGainTuning.NotchFilterItems[i];
                            if (null != notchFilterItem)
                            {
                                // Same rule as the download: every item from index 0 is read, and
                                // any failed item makes the return value false.
                                value &= solradexGainTuning.UploadNotchFilterItemFromDevice(notchFilterItem);
                            }
                        }
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning.NotchFilterItems is null");
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
            return value;
        }

        /// <summary>
        /// Mirrors UploadGainParmsToDevice in the write direction. It writes each ConfigParm to the
        /// device, counts the successes, and returns true only when the count equals the list size.
        /// It posts one error per failed Id.
        /// </summary>
        public bool DownloadGainParmsToDevice()
        {
            bool value = false;
            try
            {
                if (null != GainParms && GainParms.Count > 0 && null != solradexGainTuning && null != solradexGainTuning.Tuning)
                {
                    int c = 0;
                    foreach (SolradexGainParm param in GainParms)
                    {
                        if (null != param)
                        {
                            if (solradexGainTuning.Tuning.DownloadSolradexConfigParmToDevice(param.ConfigParm))
                            {
                                c++;
                            }
                            else
                            {
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_MENU_DOWNLOAD") + " " + param.ConfigParm.Id + " " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED")));
                                UIFrameworkManager.ErrorListManager.ShowLayout();
                            }
                        }
                        else
                        {
                            SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "param is null");
                        }
                    }

                    if (c == GainParms.Count)
                    {
                        value = true;
                    }
                }
                else
                {
                    if (null == GainParms)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "GainParms is null");
                    }
                    if (null == solradexGainTuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                     }
                    else if (null == solradexGainTuning.Tuning)
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning is null");
                    }
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
            return value;
        }

        /// <summary>
        /// Writes the model's ARS mode through the model. Any exception is logged and gives false.
        /// </summary>
        public bool DownloadARSModeParmToDevice()
        {
            bool value = false;
            try
            {
                if (null != solradexGainTuning)
                {
                    value = solradexGainTuning.DownloadARSModeParmToDevice();
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
            return value;
        }

        /// <summary>
        /// How many items are written depends on the ARS mode. With Disable, the first three items
        /// (indices 0 to 2) are sent; otherwise only item 0 is sent. The list must hold at least
        /// that many items. For example, with ARS disabled and only 2 items, nothing is written,
        /// the list message is logged and the result is false.
        /// </summary>
        public bool DownloadNotchFilterItemFromDevice()
        {
            bool value = false;
            try
            {
                if (null != solradexGainTuning)
                {
                    int index;
                    if (solradexGainTuning.ARSMode == AutoResonanceSuppressionMode.Disable)
                    {
                        index = 3;
                    }
                    else
                    {
                        index = 1;
                    }
                    if (null != solradexGainTuning.NotchFilterItems && solradexGainTuning.NotchFilterItems.Count > 0 && index <= solradexGainTuning.NotchFilterItems.Count)
                    {
                        value = true;
                        for (int i = 0; i < index; i++)
                        {
                            NotchFilterItem notchFilterItem = solradexGainTuning.NotchFilterItems[i];
                            if (null != notchFilterItem)
                            {
                                // Any failed item makes the return value false, whatever the later
                                // items give.
                                value &= solradexGainTuning.DownloadNotchFilterItemFromDevice(notchFilterItem);
                            }
                        }
                    }
                    else
                    {
                        SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning.Tuning.NotchFilterItems is null");
                    }
                }
                else
                {
                    SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "solradexGainTuning is null");
                }
            }
            catch (Exception exception)
            {
                SolradexTuning.WriteErrorLogMessage(true, true, "[SolradexTuning]", "", exception);
            }
            return value;
        }
        #endregion
    }
}
