using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.DevExpressExtension;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.LCWizard.GUI
{
    /// <summary>
    /// Function Summary: Load Cell Wizard view's viewmodel.
    /// </summary>
    public class LCWizardUserControlViewModel : DocumentPanelViewModel, IDisposable
    {
        private readonly string IMG_PATH_OFFLINE = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_16x16.png";
        private readonly string IMG_PATH_ONLINE = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Run_16x16.png";

        //Members variables
        private string Symbol_Dot = ".";
        private string Symbol_Minus = "-";
        private ParameterSettingView paramSettingView;
        private CalibrationProcessView calView;
        private MonitorView monitorView;
        private ILCWizardResource lcResource;
        private List<IParamMeasurementItem> paramMeasurementChannelList;
        private List<ICalibrationChannel> calibrationChannelList;
        private IMonitorItem monitorItem;
        private ICommand switchOnlineStatusCommand;
        private ICommand uploadCommand;
        private ICommand downloadCommand;
        private ICommand importCommand;
        private ICommand exportCommand;

        #region Properties

        /// <summary>
        /// Property: Gets if is controller connected flag
        /// </summary>
        public bool IsControllerConnected
        {
            // Reads straight from lcResource with no null check, unlike IsOnline below, so this
            // relies on the constructor having received a resource.
            get { return lcResource.IsControllerConnected; }
        }


        /// <summary>
        /// Property: Gets if is online link status flag
        /// </summary>
        public bool IsOnline
        {
            // Reports offline when no resource is held, so bindings can read it safely during
            // construction or after teardown.
            get { return ((lcResource != null) && (lcResource.IsOnline)); }
        }

        /// <summary>
        /// Property: Gets or sets the content view
        /// </summary>
        public object ContentView
        {
            get { return GetProperty(() => ContentView); }
            private set
            {
                SetProperty(() => ContentView, value);
            }
        }

        /// <summary>
        /// Property: Gets or sets the list of available LC parameter groups
        /// </summary>
        public List<ILCParameterGroup> AllLCParameterGroups
        {
            get { return GetProperty(() => AllLCParameterGroups); }
            private set
            {
                SetProperty(() => AllLCParameterGroups, value);
            }
        }

        /// <summary>
        /// Property: Gets or sets the selected parameter group
        /// </summary>
        public ILCParameterGroup SelectedParameterGroup
        {
            get { return GetProperty(() => SelectedParameterGroup); }
            set { SetProperty(() => SelectedParameterGroup, value); }
        }

        /// <summary>
        /// Property: Gets the parameter setting view
        /// </summary>
        public ParameterSettingView ParamSettingView
        {
            get;
            private set;
        }

        /// <summary>
        /// Property: Gets the calibration process view
        /// </summary>
        public CalibrationProcessView CalibrationProcessView
        {
            get;
            private set;
        }

        /// <summary>
        /// Property: Gets the monitor view
        /// </summary>
        public MonitorView MonitorView
        {
            get;
            private set;
        }

        /// <summary>
        /// Property: Gets or sets the online link status string (Online - Offline).
        /// </summary>
        public string OnlineStatusString
        {
            get { return GetProperty(() => OnlineStatusString); }
            set
            {
                SetProperty(() => OnlineStatusString, value);
            }
        }

        /// <summary>
        /// Property: Gets or sets the online link status image path.
        /// </summary>
        public string OnlineStatusImagePath
        {
            get { return GetProperty(() => OnlineStatusImagePath); }
            set
            {
                SetProperty(() => OnlineStatusImagePath, value);
            }
        }

        /// <summary>
        /// Property: Gets or sets the value string for channel 1 measurement
        /// </summary>
        public string Channel1ValueString
        {
            get { return GetProperty(() => Channel1ValueString); }
            set
            {
                SetProperty(() => Channel1ValueString, value);
            }
        }

        /// <summary>
        /// Property: Gets or sets the value string for channel 2 measurement
        /// </summary>
        public string Channel2ValueString
        {
            get { return GetProperty(() => Channel2ValueString); }
            set
            {
                SetProperty(() => Channel2ValueString, value);
            }
        }

        /// <summary>
        /// Property: Gets command object related to link status button
        /// </summary>
        public ICommand SwitchOnlineStatusCommand
        {
            // Each command is created on first read and reused afterwards, so every binding to the
            // same button shares one instance.
            get { return switchOnlineStatusCommand ?? (switchOnlineStatusCommand = DelegateCommandFactory.Create(SwitchOnlineStatus)); }
        }

        /// <summary>
        /// Property: Gets command object related to upload button
        /// </summary>
        public ICommand UploadCommand
        {
            // The command only forwards to UploadBtnClick; the work itself is supplied by whoever
            // sets that delegate.
            get { return uploadCommand ?? (uploadCommand = DelegateCommandFactory.Create(UploadLoadCellModule)); }
        }

        /// <summary>
        /// Property: Gets command object related to download button
        /// </summary>
        public ICommand DownloadCommand
        {
            get { return downloadCommand ?? (downloadCommand = DelegateCommandFactory.Create(DownloadLoadCellModule)); }
        }

        /// <summary>
        /// Property: Gets command object related to import button
        /// </summary>
        public ICommand ImportCommand
        {
            get { return importCommand ?? (importCommand = DelegateCommandFactory.Create(ImportModuleInfoFile)); }
        }

        /// <summary>
        /// Property: Gets command object related to export button
        /// </summary>
        public ICommand ExportCommand
        {
            get { return exportCommand ?? (exportCommand = DelegateCommandFactory.Create(ExportModuleInfoFile)); }
        }

        /// <summary>
        /// Property: Event related to online link status button clicked
        /// </summary>
        public Func<bool, bool> OnlineBtnClick { get; set; }

        /// <summary>
        /// Property: Event related to upload button clicked
        /// </summary>
        public Func<bool> UploadBtnClick { get; set; }

        /// <summary>
        /// Property: Event related to download button clicked
        /// </summary>
        public Func<bool> DownloadBtnClick { get; set; }

        /// <summary>
        /// Property: Event related to export button clicked
        /// </summary>
        public Func<bool> ExportBtnClick { get; set; }

        /// <summary>
        /// Property: Event related to import button clicked
        /// </summary>
        public Func<bool> ImportBtnClick { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor: LCWizardUserControlViewModel VM constructor
        /// </summary>
        /// <param name="paramMeasurementChList"></param>
        /// <param name="calibrationChList"></param>
        /// <param name="monitorItem"></param>
        public LCWizardUserControlViewModel(List<IParamMeasurementItem> paramMeasurementChList,
                                            List<ICalibrationChannel> calibrationChList, 
                                            IMonitorItem monitorItem,
                                            ILCWizardResource lcResource)
        {
            // The resource is stored first because InitLCWizardView and the child views it creates
            // read it.
            this.lcResource = lcResource;
            AllLCParameterGroups = lcResource.AllLCParameterGroups;
            paramMeasurementChannelList = paramMeasurementChList;
            calibrationChannelList = calibrationChList;
            this.monitorItem = monitorItem;
            // The screen always starts in the offline state with both channels showing not
            // available, whatever the link state actually is; OnlineStatusChanged updates it
            // later.
            OnlineStatusString = UIFrameworkManager.LanguageManager.GetString("BOP_Offline");
            OnlineStatusImagePath = IMG_PATH_OFFLINE;
            Channel1ValueString = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_NOT_AVAILABLE");
            Channel2ValueString = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_NOT_AVAILABLE");

            // Builds the pages before subscribing to status changes, so a status event never
            // arrives while the views are still being created.
            InitLCWizardView(lcResource.AllLCParameterGroups);

            // This subscription is removed again in Dispose; without that, the resource would keep
            // this view model alive.
            lcResource.OnlineStatusChangedEvent += OnlineStatusChanged;
        }

        /// <summary>
        /// Method: Init LoadCellWizard document view
        /// </summary>
        private void InitLCWizardView(List<ILCParameterGroup> AllLCParameterGroups)
        {
            // Pages are only built when there is exactly one top-level group; with zero or several
            // groups no page views are created and ContentView just takes the first group's View.
            if((AllLCParameterGroups != null) && (AllLCParameterGroups.Count() == 1))
            {
                foreach (ILCParameterGroup lCParameterGroup in AllLCParameterGroups)
                {
                    if ((lCParameterGroup.ChildrenGroup != null) && (lCParameterGroup.ChildrenGroup.Count() > 0))
                    {
                        // All three pages are given the same fixed size of 650 by 500.
                        int childElementWidth = 650;
                        int childElementHeight = 500;
                        // The child index decides the page: 0 is parameter settings, 1 is
                        // calibration, 2 is monitor, and any further children are left without a
                        // view.
                        for (int i = 0; i < lCParameterGroup.ChildrenGroup.Count(); i++)
                        {
                            if (i == 0)
                            {
                                ILCParameterGroup lCChild = lCParameterGroup.ChildrenGroup[i];
                                // Child names are overwritten with localized titles, so names
                                // coming from the resource are not shown.
                                lCChild.Name = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");
                                ParamSettingView = new ParameterSettingView(paramMeasurementChannelList, lcResource);
                                ParamSettingView.SetSize(childElementWidth, childElementHeight);
                                // The parent group shares the parameter setting view, so selecting
                                // the top node shows the same page as its first child.
                                lCParameterGroup.View = ParamSettingView;
                                lCChild.View = ParamSettingView;
                            }
                            else if (i == 1)
                            {
                                ILCParameterGroup lCChild = lCParameterGroup.ChildrenGroup[i];
                                lCChild.Name = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_CALIBRATION");
                                CalibrationProcessView = new CalibrationProcessView(calibrationChannelList, lcResource);
                                CalibrationProcessView.SetSize(childElementWidth, childElementHeight);
                                lCChild.View = CalibrationProcessView;
                            }
                            else if (i == 2)
                            {
                                ILCParameterGroup lCChild = lCParameterGroup.ChildrenGroup[i];
                                lCChild.Name = UIFrameworkManager.LanguageManager.GetString("BOP_Monitor");
                                MonitorView = new MonitorView(monitorItem);
                                MonitorView.SetSize(childElementWidth, childElementHeight);
                                lCChild.View = MonitorView;
                            }
                        }
                    }
                }
            }
            // Shows the top group's view at start, which is the parameter setting page when the
            // single group has children; null when there are no groups.
            ContentView = AllLCParameterGroups?.FirstOrDefault()?.View;            
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Method: Switch controller online link
        /// </summary>
        private void SwitchOnlineStatus()
        {
            try
            {
                ICalibrationChannel calibrationChannel;

                // The prompt is only needed when going offline while a calibration is running;
                // going online, or going offline with nothing running, toggles directly.
                if ((IsOnline) && (IsCalibrationProcessActive(out calibrationChannel)))
                {
                    string infoMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_TURN_OFFLINE_CALIBRATION_EXECUTED");
                    string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Warning");
                    string headerMessage = null;

                    // The default answer is No, so dismissing the dialog falls through and still
                    // toggles the link without aborting.
                    MessageBoxResult messageBoxResult = MessageBoxService.Show(infoMessage,
                                                                               caption,
                                                                               headerMessage,
                                                                               MessageBoxButton.YesNoCancel,
                                                                               MessageBoxImage.Exclamation,
                                                                               MessageBoxResult.No,
                                                                               ButtonType.OK);
                    if(messageBoxResult == MessageBoxResult.Yes)
                    {
                        // A failed abort offers one retry; the link is switched offline afterwards
                        // whatever the retry outcome.
                        if(AbortCalibrationProcess(calibrationChannel) == false)
                        {
                            infoMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_SWITCH_TO_OFFLINE");
                            caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                            headerMessage = null;
                            string cancelButtonLabel = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_RETRY");
                            string okButtonLabel = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_FINISH");

                            //Always show yes option
                            messageBoxResult = MessageBoxService.Show(infoMessage,
                                                                      caption,
                                                                      headerMessage,
                                                                      null,
                                                                      null,
                                                                      cancelButtonLabel,
                                                                      okButtonLabel,
                                                                      MessageBoxButton.YesNo,
                                                                      MessageBoxImage.Error,
                                                                      MessageBoxResult.No,
                                                                      ButtonType.OK);

                            // Yes triggers the second abort attempt; if that also fails, a
                            // communication error is shown, but the offline switch below still
                            // runs.
                            if ((messageBoxResult == MessageBoxResult.Yes) && (AbortCalibrationProcess(calibrationChannel) == false))
                            {
                                infoMessage = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                                caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                                headerMessage = null;

                                messageBoxResult = MessageBoxService.Show(infoMessage,
                                                                          caption,
                                                                          headerMessage,
                                                                          MessageBoxButton.OK,
                                                                          MessageBoxImage.Error,
                                                                          MessageBoxResult.OK,
                                                                          default(ButtonType));
                            }
                        }
                    }
                    else if (messageBoxResult != MessageBoxResult.No)
                    {
                        return;
                    }
                }

                // Requests the opposite of the current state; the displayed status changes only
                // when the resource raises OnlineStatusChangedEvent.
                OnlineBtnClick.Invoke(!IsOnline);
            }
            catch (Exception exception)
            {

            }
        }

        /// <summary>
        /// Event Handler: LayoutViewModel closed event handler
        /// </summary>
        /// <param name="sender">argument sender</param>
        /// <param name="e">Event arguments</param>
        private void LCWizardUserControlViewModel_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Method: Upload Load Cell Module
        /// </summary>
        private void UploadLoadCellModule()
        {
            try
            {
                UploadBtnClick();
            }
            catch (Exception exception)
            {

            }
        }

        /// <summary>
        /// Method: Download Load Cell Module
        /// </summary>
        private void DownloadLoadCellModule()
        {
            try
            {
                DownloadBtnClick();
            }
            catch (Exception exception)
            {

            }
        }

        /// <summary>
        /// Method: Import module parameter info file (json)
        /// </summary>
        private void ImportModuleInfoFile()
        {
            try
            {
                ImportBtnClick();
            }
            catch (Exception exception)
            {

            }
        }

        /// <summary>
        /// Method: Export module parameter info file (json)
        /// </summary>
        private void ExportModuleInfoFile()
        {
            try
            {
                ExportBtnClick();
            }
            catch (Exception exception)
            {

            }
        }

        /// <summary>
        /// Method: Reset weight measurement
        /// </summary>
        private void ResetWeight()
        {
            // Both channels are set to the same localized not-available text.
            string naString = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_NOT_AVAILABLE");

            SetWeight(naString, naString);
        }

        /// <summary>
        /// Method: Set weight dot position and decimal separator
        /// </summary>
        /// <param name="str"></param>
        /// <param name="dotpos"></param>
        /// <returns></returns>
        private string SetWeightDotPosition(string str, int dotpos)
        {
            float value = 0.0f;

            // Any text that does not parse as a float, including the not-available text, becomes
            // not available instead of being formatted.
            if (float.TryParse(str, out value) == false)
            {
                str = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_NOT_AVAILABLE");
            }
            else
            {
                // Fixed-point formatting with dotpos decimals, then the dot is swapped for the UI
                // separator. Example: "12.3456" with dotpos 2 becomes "12.35", shown as "12,35"
                // when the separator is a comma.
                str = value.ToString("F" + dotpos.ToString()).Replace(Symbol_Dot, UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
            }

            return str;
        }

        /// <summary>
        /// Method: Handle link status changed events
        /// </summary>
        /// <param name="isOnline"></param>
        private void OnlineStatusChanged(bool isOnline)
        {
            RaisePropertyChanged("IsOnline");

            // Going offline clears both weights, so stale readings are never shown next to an
            // offline lamp.
            if (isOnline)
            {
                OnlineStatusImagePath = IMG_PATH_ONLINE;
                OnlineStatusString = UIFrameworkManager.LanguageManager.GetString("BOP_Online");
            }
            else
            {
                ResetWeight();
                OnlineStatusImagePath = IMG_PATH_OFFLINE;
                OnlineStatusString = UIFrameworkManager.LanguageManager.GetString("BOP_Offline");
            }
        }

        /// <summary>
        /// Method: Change content view acording to user selected options
        /// </summary>
        public void ChangeContentViewBySelectedParamGroup()
        {
          // Null when nothing is selected, which empties the content area.
          ContentView = SelectedParameterGroup?.View;
        }

        /// <summary>
        /// Method: retrieves if calibration is active
        /// </summary>
        /// <returns>true on calibration execution active</returns>
        public bool IsCalibrationProcessActive(out ICalibrationChannel calibrationChannel)
        {
            bool isCalActive = false;
            calibrationChannel = null;

            // Returns the first channel flagged active; with an empty or null list it reports
            // false and a null channel.
            if (calibrationChannelList?.Count() > 0)
            {
                foreach (ICalibrationChannel calCh in calibrationChannelList)
                {
                    //Active start point already executed
                    if (calCh.IsCalibrationActive)
                    {
                        isCalActive = true;
                        calibrationChannel = calCh;
                        break;
                    }
                }
            }

            return isCalActive;
        }

        /// <summary>
        /// Method: abort calibration process
        /// </summary>
        /// <param name="calibrationChannel"></param>
        /// <returns></returns>
        public bool AbortCalibrationProcess(ICalibrationChannel calibrationChannel)
        {
            // Stays false when no calibration page matches the channel or its wizard has no
            // selected page, so the caller treats that as a failed abort.
            bool result = false;

            //Get active calibration wizard
            if (CalibrationProcessView?.VM?.TabView?.TabItems?.Count() > 0)
            {
                foreach (ITabItemViewModel calPage in CalibrationProcessView.VM.TabView.TabItems)
                {
                    // Only calibration tabs are searched; other tab types are skipped.
                    if (calPage is ParamCalibrationViewModel)
                    {
                        ParamCalibrationViewModel calItem = calPage as ParamCalibrationViewModel;

                        // Matches by reference, so the channel passed in must be the same instance
                        // held by the page.
                        if (calItem.CalibrationChannel == calibrationChannel)
                        {
                            if (calItem?.CalibrationWizardView?.VM?.CalibrationWizardControlViewModel?.SelectedItem != null)
                            {
                                // Aborts through the wizard's currently selected page and stops at
                                // the first matching tab.
                                result = (calItem?.CalibrationWizardView?.VM?.CalibrationWizardControlViewModel?.SelectedItem as CalibrationWizardPageViewModel).AbortCalibration();
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Method: Refresh buttons according to ctrller connected status
        /// </summary>
        public void RefreshCtrllerConnectedButtonsStatus()
        {
            RaisePropertyChanged("IsControllerConnected");
        }

        /// <summary>
        /// Method: Set CH1 and CH2 weight for display
        /// </summary>
        /// <param name="weight_ch1">Weight value in CH1</param>
        /// <param name="weight_ch2">Weight value in CH2</param>
        public void SetWeight(string weight_ch1, string weight_ch2)
        {
            // Values are stored as given; SetDotPosition reformats them afterwards, so weights
            // should be set before the dot positions are applied.
            Channel1ValueString = weight_ch1;
            Channel2ValueString = weight_ch2;

            // Raised again explicitly, so bindings refresh even when the new text equals the old
            // one.
            RaisePropertyChanged("Channel1ValueString");
            RaisePropertyChanged("Channel2ValueString");
        }

        /// <summary>
        /// Method: Set CH1 and CH2 dot position for display
        /// </summary>
        /// <param name="dotpos1">Dot position in CH1</param>
        /// <param name="dotpos2">Dot position in CH2</param>
        public void SetDotPosition(int dotpos1, int dotpos2)
        {
            // Reformats the strings already shown, so calling this twice re-rounds the already
            // rounded value.
            Channel1ValueString = SetWeightDotPosition(Channel1ValueString, dotpos1);
            Channel2ValueString = SetWeightDotPosition(Channel2ValueString, dotpos2);

            RaisePropertyChanged("Channel1ValueString");
            RaisePropertyChanged("Channel2ValueString");
        }
        #endregion

        #region IDispose pattern

        //To detect redundant calls
        private bool disposedValue;

        /// <summary>
        /// Method: Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated calls harmless; the disposing argument is not looked at.
            if (disposedValue == false)
            {
                if (lcResource != null)
                {
                    lcResource.OnlineStatusChangedEvent -= OnlineStatusChanged;
                    // Clearing the whole event also drops any other handlers attached to the
                    // resource, not just this one.
                    lcResource.OnlineStatusChangedEvent = null;
                }

                if (ParamSettingView != null)
                {
                    // Child views are released and their references cleared so no page is
                    // reachable after teardown.
                    ParamSettingView.Dispose();
                    ParamSettingView = null;
                }

                if (CalibrationProcessView != null)
                {
                    CalibrationProcessView.Dispose();
                    CalibrationProcessView = null;
                }

                if(MonitorView != null)
                {
                    MonitorView.Dispose();
                    MonitorView = null;
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Method: Dispose
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
