/*
 * Drives the temperature monitor panel. It listens to the monitor's property changes, turns each
 * lamp flag into a lamp image, and forwards import and export of setup data to the monitor. The
 * constructor subscribes to the monitor and then queues every lamp once; after that, each change
 * notification goes to one Refresh method, and a change of IsOnline re-queues all of them. Every
 * Refresh method picks its image on the calling thread from IsOnline and its flag, then queues the
 * assignment on the application dispatcher. Import and export commands are built on first read and
 * are enabled only while the monitor is online, and two private methods build and configure the
 * password popup in a fixed order.
 */
using PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor.Password;
using PelreLin.DranoVel.Tc.GUI;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    /// <summary>
    /// Document panel for one temperature monitor. The base receives the resource and the optional
    /// tree node, and this class fills in Key and ContentId itself.
    /// </summary>
    public class TcTemperatureMonitorViewModel : TcDocumentPanel
    {
        #region Member variables
        /// <summary>
        /// Source of every lamp flag and of IsOnline. The constructor subscribes to its
        /// PropertyChanged and the finalizer detaches from it.
        /// </summary>
        TcTemperatureMonitor temperatureMonitor;
        /// <summary>
        /// Kept beyond the base call because its Communication is what the password model is built
        /// on.
        /// </summary>
        ITcTemperatureMonitorResource tcResource;
        //查詢、匯出、匯入、密碼
        ITreeNodeItem treeNode = null;
        /// <summary>
        /// Filled by ImportCommand on first read and reused afterwards, so every binding that reads
        /// the property gets the same command instance; exportCommand works the same way through
        /// ExportCommand.
        /// </summary>
        ICommand importCommand;
        ICommand exportCommand;
        ICommand passwordCommand;

        /// <summary>
        /// 密碼窗口
        /// </summary>
        private PasswordView passwordView;

        #endregion

        #region public property
        /// <summary>
        /// 匯入 Command
        /// </summary>
        public ICommand ImportCommand => importCommand ?? (importCommand = DelegateCommandFactory.Create(OnImport, CanImportCommadExecute));

        /// <summary>
        /// 匯出 Command
        /// </summary>
        public ICommand ExportCommand => exportCommand ?? (exportCommand = DelegateCommandFactory.Create(OnExport, CanExportCommadExecute));

        /// <summary>
        /// Read-only and never reassigned, so the subscription made in the constructor always
        /// belongs to the object this property returns.
        /// </summary>
        public TcTemperatureMonitor TemperatureMonitor
        {
            get { return this.temperatureMonitor; }
        }

        /// <summary>
        /// Each lamp image lives in the base's property store under the property's own name. It is
        /// written only from actions the Refresh methods queue on the dispatcher, so it reads null
        /// until the first queued action has run.
        /// </summary>
        public BitmapImage OnlineStatusImage
        {
            get { return GetProperty(() => OnlineStatusImage); }
            set { SetProperty(() => OnlineStatusImage, value); }
        }

        public BitmapImage RunStopStatusImage
        {
            get { return GetProperty(() => RunStopStatusImage); }
            set { SetProperty(() => RunStopStatusImage, value); }
        }

        public BitmapImage ErrorStatusImage
        {
            get { return GetProperty(() => ErrorStatusImage); }
            set { SetProperty(() => ErrorStatusImage, value); }
        }

        public BitmapImage O1StatusImage
        {
            get { return GetProperty(() => O1StatusImage); }
            set { SetProperty(() => O1StatusImage, value); }
        }
        public BitmapImage O2StatusImage
        {
            get { return GetProperty(() => O2StatusImage); }
            set { SetProperty(() => O2StatusImage, value); }
        }
        public BitmapImage AutoTuningLampImage
        {
            get { return GetProperty(() => AutoTuningLampImage); }
            set { SetProperty(() => AutoTuningLampImage, value); }
        }
        /// <summary>
        /// AlarmLampImage_1 and AlarmLampImage_2 are selected by the alarmIdx passed to
        /// RefreshAlarmLamp: 1 writes the first and 2 the second.
        /// </summary>
        public BitmapImage AlarmLampImage_1
        {
            get { return GetProperty(() => AlarmLampImage_1); }
            set { SetProperty(() => AlarmLampImage_1, value); }
        }
        public BitmapImage AlarmLampImage_2
        {
            get { return GetProperty(() => AlarmLampImage_2); }
            set { SetProperty(() => AlarmLampImage_2, value); }
        }

        #endregion


        #region Constructor

        public TcTemperatureMonitorViewModel(TcTemperatureMonitor temperatureMonitor, ITcTemperatureMonitorResource tcResource, ITreeNodeItem treeNode = null)
               : base(tcResource, treeNode)
        {
            this.temperatureMonitor = temperatureMonitor;
            this.tcResource = tcResource;
            // Fixed literal, the same for every monitor panel, unlike ContentId, which follows the
            // tree node.
            this.Key = "CMS_TEMPERATURE_MONITOR";
            this.treeNode = treeNode;
            // Without a tree node ContentId stays null; otherwise it copies the node's ContentId
            // at construction and is not updated later.
            this.ContentId = treeNode != null ? treeNode.ContentId : null;

            // Subscribed before the initial refresh, so any change raised after this point also
            // queues its own lamp update.
            this.temperatureMonitor.PropertyChanged += TemperatureMonitor_PropertyChanged;

            // These calls only queue image updates, so the lamp properties stay null until the UI
            // thread runs them. The lamps start from the monitor's current values.
            RefreshAllLamps();
        }
        #endregion


        #region Destructor

        ~TcTemperatureMonitorViewModel()
        {
            // Detaches the handler from the monitor first, then calls Dispose.
            this.temperatureMonitor.PropertyChanged -= TemperatureMonitor_PropertyChanged;
            this.Dispose();
        }
        #endregion



        #region Public function

        /// <summary>
        /// Takes no flag because this lamp shows IsOnline itself: online queues the Run image and
        /// offline the Stop image.
        /// </summary>
        public void RefreshOnlineStatus() // 連線狀態
        {
            if (this.TemperatureMonitor.IsOnline)
            {
                // BeginInvoke returns at once and the property is assigned later on the dispatcher
                // thread, so a caller cannot read the new image right after this method returns.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.OnlineStatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Run_128x128.png"));
                }));
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.OnlineStatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
            }));
        }

        /// <summary>
        /// Worked cases: IsOnline true with isLampOn true queues Run, IsOnline true with false
        /// queues Stop, and IsOnline false queues Stop whatever isLampOn is. The error, O1, O2 and
        /// auto-tuning methods follow the same three cases and differ only in their on image.
        /// </summary>
        public void RefreshRunStopStatus(bool isLampOn)   // RUN/STOP
        {
            // IsOnline is read here on the calling thread, so the chosen image reflects the state
            // when Refresh was called, not when the queued action later runs.
            if (this.TemperatureMonitor.IsOnline)
            {
                if (isLampOn)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.RunStopStatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Run_128x128.png"));
                    }));
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.RunStopStatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
                }));
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.RunStopStatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
            }));
        }

        /// <summary>
        /// The on state uses the red image instead of Run; off and offline both use Stop.
        /// </summary>
        public void RefreshErrorStatus(bool isLampOn)// 錯誤狀態
        {
            if (this.TemperatureMonitor.IsOnline)
            {
                if (isLampOn)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.ErrorStatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Red_128x128.png"));
                    }));
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.ErrorStatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
                }));
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.ErrorStatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
            }));
        }

        public void RefreshO1Status(bool isLampOn) // O1 輸出狀態
        {
            if (this.TemperatureMonitor.IsOnline)
            {
                if (isLampOn)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.O1StatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Run_128x128.png"));
                    }));
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.O1StatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
                }));
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.O1StatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
            }));
        }

        public void RefreshO2Status(bool isLampOn) // O2 輸出狀態
        {
            if (this.TemperatureMonitor.IsOnline)
            {
                if (isLampOn)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.O2StatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Run_128x128.png"));
                    }));
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.O2StatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
                }));
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.O2StatusImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
            }));
        }

        /// <summary>
        /// The on state queues an animated GIF, while off and offline use the same Stop PNG as the
        /// other lamps.
        /// </summary>
        public void RefreshAutoTuningLamp(bool isLampOn) // OAT (Auto-Tuning) 狀態
        {
            if (this.TemperatureMonitor.IsOnline)
            {
                if (isLampOn)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.AutoTuningLampImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Greenblink_128x128.gif"));
                    }));
                    return;
                }
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.AutoTuningLampImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
                }));
                return;
            }
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                this.AutoTuningLampImage = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_128x128.png"));
            }));
        }

        /// <summary>
        /// Unlike the other lamps, nothing is queued while offline, so both alarm lamps keep
        /// whatever image they last showed. Any index other than 1 or 2 is ignored even when
        /// online.
        /// </summary>
        public void RefreshAlarmLamp(int alarmIdx, bool isLampOn) // Alarm 狀態
        {
            if (this.TemperatureMonitor.IsOnline)
            {
                switch(alarmIdx)
                {
                    // Listing default first does not change matching: C# checks the case labels
                    // regardless of their order, so default only takes indexes other than 1 and 2.
                    default:
                        break;
                    case 1:
                        if (isLampOn)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.AlarmLampImage_1 = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Red_128x128.png"));
                            }));
                            break;
                        }
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // The off image here is the No image, not the Stop image the other
                            // lamps use for off.
                            this.AlarmLampImage_1 = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_No_128x128.png"));
                        }));
                        break;
                    case 2:
                        if (isLampOn)
                        {
                            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.AlarmLampImage_2 = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Red_128x128.png"));
                            }));
                            break;
                        }
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.AlarmLampImage_2 = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_No_128x128.png"));
                        }));
                        break;
                }
            }
        }

        #endregion




        #region private function
        /// <summary>
        /// Refreshes the connection lamp and every other lamp from the monitor's current values.
        /// </summary>
        private void RefreshAllLamps()
        {
            this.RefreshOnlineStatus();
            this.RefreshRunStopStatus(this.temperatureMonitor.IsLampOn_Run);
            this.RefreshErrorStatus(this.temperatureMonitor.IsLampOn_Err);
            this.RefreshO1Status(this.temperatureMonitor.IsLampOn_O1);
            this.RefreshO2Status(this.temperatureMonitor.IsLampOn_O2);
            this.RefreshAutoTuningLamp(this.temperatureMonitor.IsLampOn_AT);
            // The alarm lamps are refreshed too, but offline RefreshAlarmLamp queues nothing.
            // After a switch to offline, every other lamp turns to Stop while the alarm lamps keep
            // their previous images.
            this.RefreshAlarmLamp(1, this.temperatureMonitor.IsLampOn_Alarm_1);
            this.RefreshAlarmLamp(2, this.temperatureMonitor.IsLampOn_Alarm_2);
        }

        /// <summary>
        /// Each event refreshes one lamp. Names are compared exactly and the first match returns. A
        /// change of IsOnline refreshes every lamp from the monitor's current values.
        /// </summary>
        private void TemperatureMonitor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals(nameof(this.TemperatureMonitor.IsOnline)))
            {
                this.RefreshAllLamps();
                return;
            }
            // The flag is read again from the monitor rather than from the event, because the
            // event arguments carry only the property name; names matching none of these checks
            // are ignored.
            if (e.PropertyName.Equals(nameof(this.TemperatureMonitor.IsLampOn_Run)))
            {
                this.RefreshRunStopStatus(this.temperatureMonitor.IsLampOn_Run);
                return;
            }
            if (e.PropertyName.Equals(nameof(this.TemperatureMonitor.IsLampOn_Err)))
            {
                this.RefreshErrorStatus(this.temperatureMonitor.IsLampOn_Err);
                return;
            }
            if (e.PropertyName.Equals(nameof(this.TemperatureMonitor.IsLampOn_O1)))
            {
                this.RefreshO1Status(this.temperatureMonitor.IsLampOn_O1);
                return;
            }
            if (e.PropertyName.Equals(nameof(this.TemperatureMonitor.IsLampOn_O2)))
            {
                this.RefreshO2Status(this.temperatureMonitor.IsLampOn_O2);
                return;
            }
            if (e.PropertyName.Equals(nameof(this.TemperatureMonitor.IsLampOn_AT)))
            {
                this.RefreshAutoTuningLamp(this.temperatureMonitor.IsLampOn_AT);
                return;
            }
            if (e.PropertyName.Equals(nameof(this.TemperatureMonitor.IsLampOn_Alarm_1)))
            {
                this.RefreshAlarmLamp(1, this.temperatureMonitor.IsLampOn_Alarm_1);
                return;
            }
            if (e.PropertyName.Equals(nameof(this.TemperatureMonitor.IsLampOn_Alarm_2)))
            {
                this.RefreshAlarmLamp(2, this.temperatureMonitor.IsLampOn_Alarm_2);
                return;
            }
        }

        /// <summary>
        /// Builds the password model on the resource's Communication, wraps it in a view model that
        /// also holds this monitor, and stores the view. This must run before OnShowPasswordWindow,
        /// which reads passwordView and its DataContext.
        /// </summary>
        private void InitialPasswordWindow()
        {
            var model = new PasswordModel(this.tcResource.Communication);
            PasswordVM viewModel = new PasswordVM(model, this.temperatureMonitor);

            this.passwordView = new PasswordView(viewModel);
        }

        private void OnShowPasswordWindow()
        {
            // The popup is owned by the application's main window, fixed at 430 by 430, not
            // resizable, kept on top, and hosts the view built by InitialPasswordWindow.
            PopupWindowView passwordWindow = new PopupWindowView()
            {
                CustomContent = this.passwordView,
                Owner = Window.GetWindow(Application.Current.MainWindow),
                Width = 430,
                Height = 430,
                ShowIcon = false,
                ResizeMode = ResizeMode.NoResize,
                Topmost = true
            };

            // The title is two localized strings joined by one space. Afterwards the view model
            // first initializes its password items and then reads the lock state from
            // communication, in that order.
            passwordWindow.Title = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_PWD_DTC")
                                    + " "
                                    + UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_PWD_PASSWORD");

            (passwordView.DataContext as PasswordVM).InitialPasswordItems();
            (passwordView.DataContext as PasswordVM).InterpretLockFromCommunication();
        }

        /// <summary>
        /// 密碼 指令事件回應可否
        /// </summary>
        /// <returns></returns>
        private bool CanSetPasswordCommadExecute()
        {
            // Always true, so this check never disables the password action.
            return true;
        }
        #endregion

        #region import / export recipe

        /// <summary>
        /// Public, so a direct call reaches the monitor's import without the IsOnline check that
        /// ImportCommand applies through CanImportCommadExecute.
        /// </summary>
        public void OnImport()
        {
            this.TemperatureMonitor.ImportMonitorSetupData();
        }

        /// <summary>
        /// Import is allowed only while the monitor reports IsOnline; the value is read fresh on
        /// every query.
        /// </summary>
        public bool CanImportCommadExecute()
        {
            return (this.TemperatureMonitor.IsOnline);
        }

        /// <summary>
        /// Mirrors OnImport for export: a direct call skips the online check that ExportCommand
        /// applies through CanExportCommadExecute.
        /// </summary>
        public void OnExport()
        {
            this.TemperatureMonitor.ExportMonitorSetupData();
        }

        public bool CanExportCommadExecute()
        {
            // Same online gate as import, so both commands are enabled and disabled together.
            return (this.TemperatureMonitor.IsOnline);
        }

        #endregion
    }
}
