/*
 * Runs one page of the calibration wizard. The constructor copies the step's order and total count
 * from an ICalibrationProcessItem and uses them to decide which wizard buttons are shown and
 * enabled. Next first asks the user to confirm, using the no-load text on the first page and the
 * add-load text after it, then calls the item's ViewNextBtnOnClick. Cancel and Finish both go
 * through AbortCalibration, so the owner must set CalibrationFinishedEvent before either is used.
 * The page subscribes to the item's lamp callback when it is built and removes that subscription
 * in Dispose.
 */
using System;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using PelreLin.DranoVel.LCWizard.Interface;
using System.ComponentModel;
using PelreLin.DranoVel.UIFramework;
using System.Windows;

namespace PelreLin.DranoVel.LCWizard.GUI {
    public class CalibrationWizardPageViewModel : WizardPageBase, IDisposable {
        public ICalibrationProcessItem CalProcessItem { get; private set; }
        /// <summary>
        /// Called by AbortCalibration without a null check; the owner attaches CalibrationFinished
        /// with +=, and if more handlers were added, only the last one's return value would count.
        /// </summary>
        public Func<bool> CalibrationFinishedEvent;
        /// <summary>
        /// Raised only after a finish or abort succeeds, or after the user agrees to close; the
        /// owner forwards it to its own close event.
        /// </summary>
        public Action CloseCalibtationProcessWizard;

        public override string StepName => "";

        public int CalibrationOrder {
            get { return GetProperty(() => CalibrationOrder); }
            private set { SetProperty(() => CalibrationOrder, value); }
        }

        /// <summary>
        /// One-based text for display, so CalibrationOrder 0 shows "1" and 2 shows "3"; it is
        /// emptied on the final page.
        /// </summary>
        public string CalibrationOrderString {
            get { return GetProperty(() => CalibrationOrderString); }
            private set { SetProperty(() => CalibrationOrderString, value); }
        }

        public int TotalCalibrationTimes {
            get { return GetProperty(() => TotalCalibrationTimes); }
            private set { SetProperty(() => TotalCalibrationTimes, value); }
        }

        /// <summary>
        /// Yields null when the item or its WeightParameter is null, so the binding shows nothing
        /// instead of throwing.
        /// </summary>
        public string WeightString {
            get { return CalProcessItem?.WeightParameter?.BufferValueText; }
        }

        /// <summary>
        /// Read again whenever StableMeasurementLampChanged raises PropertyChanged for this name.
        /// </summary>
        public string StableMeasurementImagePath {
            get { return CalProcessItem?.StableMeasurementImagePath; }
        }

        public string MeasurementInfoString {
            get { return CalProcessItem?.MeasurementInfoString; }
        }

        public string CalibrationNoteImagePath {
            get { return CalProcessItem?.CalibrationNoteImagePath; }
        }

        private readonly string NoLoadImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/LoadCell/CMS_LC-unload.jpg";

        private readonly string WithLoadImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/LoadCell/CMS_LC-load.jpg";

        private readonly string LampStopImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Stop_16x16.png";

        private readonly string LampRunImagePath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Hardware/Lamp/HWC_Run_16x16.png";

        public CalibrationWizardPageViewModel(ICalibrationProcessItem calProcessItem) {
            CalProcessItem = calProcessItem;
            CalibrationOrder = calProcessItem.CalibrationOrder;
            CalibrationOrderString = ((calProcessItem.CalibrationOrder+1).ToString());
            TotalCalibrationTimes = calProcessItem.TotalCalibrationTimes;
            // Delegate.Combine adds this page's handler after any handlers already on the item
            // instead of replacing them; Dispose removes it again.
            calProcessItem.StableMeasurementLampChanged = (Action)Delegate.Combine(calProcessItem.StableMeasurementLampChanged, new Action(StableMeasurementLampChanged));
            // These defaults apply to every page, and the two checks below then adjust them by
            // position.
            ShowBackToTop = false;
            ShowBack = true;
            ShowNext = true;
            ShowCancel = false;
            CanCancel = true;
            ShowCancel = true;

            // The first page has nothing before it, so Back is disabled there.
            if (CalibrationOrder == 0) {
                CanBack = false;
                ShowCancel = true;
                CanCancel = true;
            } else {
                CanBack = true;
            }

            // A page whose order reaches the total is the final page, so Finish replaces Next and
            // Cancel is hidden. With TotalCalibrationTimes 3, orders 0 to 2 get Next and order 3
            // gets Finish.
            if (CalibrationOrder >= TotalCalibrationTimes) {
                CalibrationOrderString = string.Empty;
                CanNext = false;
                ShowFinish = true;
                CanFinish = true;
                ShowCancel = false;
                CanCancel = false;
            } else {
                CanNext = true;
                ShowFinish = false;
                CanFinish = false;
            }
        }

        /// <summary>
        /// Returns whatever the owner's finish handler reports and closes the wizard only when that
        /// is true. A false result leaves the wizard open for the caller to decide what to do.
        /// </summary>
        public bool AbortCalibration() {
            var result = CalibrationFinishedEvent();
            if (result) {
                CloseCalibtationProcessWizard?.Invoke();
            }

            return result;
        }
        protected override void OnFinish(CancelEventArgs e) {
            // Set first so the base wizard never completes on its own; the wizard closes only
            // through CloseCalibtationProcessWizard.
            e.Cancel = true;

            // If finishing fails, the user may still close. The dialog defaults to No, so
            // dismissing it keeps the wizard open.
            if (AbortCalibration() == false) {
                // Ask Close ?
                var message = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_CALIBRATION_PROCESS_COMM_FAIL");
                var title   = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                var message2 = (string)null;

                if (PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, title, message2, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.No, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Confirm) == MessageBoxResult.Yes) {
                    this.CloseCalibtationProcessWizard?.Invoke();
                }
            }
        }

        protected override void OnCancel(CancelEventArgs e) {
            // Unlike OnFinish, e.Cancel is left as the base call set it.
            base.OnCancel(e);

            // On failure, the user is offered one retry. Yes is labelled with the retry text and
            // No with the finish text, and No is the default.
            if (AbortCalibration() == false) {
                //:  컨트롤러 통신실패
                var message = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                var title   = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                var msg3    = (string)null;

                var buttonYes = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_RETRY");
                var buttonNo = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_FINISH");

                if (PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, title, msg3, null, null, buttonYes, buttonNo, MessageBoxButton.YesNo, MessageBoxImage.Error, MessageBoxResult.No, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Confirm) == MessageBoxResult.Yes) {
                    // The retry happens only once; a second failure just shows an OK error and
                    // leaves the wizard open.
                    if (AbortCalibration() == false) {
                        //:  컨트롤러 통신실패
                        message = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                        title   = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                        msg3    = null;

                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, title, msg3, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Normal);
                    } else {
                        this.CloseCalibtationProcessWizard?.Invoke();
                    }
                }
            }
        }

        /// <summary>
        /// Any path that sets e.Cancel keeps the wizard on this page, so a step whose controller
        /// call failed can be tried again.
        /// </summary>
        protected override void OnNext(CancelEventArgs e) {
            base.OnNext(e);

            var title = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
            var message2 = (string)null;
            // 0으로 설정
            // Check to start calibration or cancel setting ZERO
            if (CalibrationOrder == 0) {
                // ok or cancel
                var message = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_CONFIRM_NO_LOAD");
                var msgRet = PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, title, message2, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Normal);

                // OK passes the item to its own ViewNextBtnOnClick, which starts the device step;
                // a false result means the controller call failed.
                if (msgRet == MessageBoxResult.OK) {
                    // User selected "OK".
                    if (CalProcessItem.ViewNextBtnOnClick(CalProcessItem) == false) {
                        //:  컨트롤러 통신실패
                        message = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                        title   = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                        message2    = null;

                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, title, message2, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Normal);
                        // Cancelling the move keeps the user on the no-load page after the error.
                        e.Cancel = true;
                        return;
                    }
                } else {
                    // User selected "Cancel". This will stop next operation. Other operations not generated
                    e.Cancel = true;
                    return;
                }
            }
            // Check to start calibration or cancel adding load
            else if (CalibrationOrder <= TotalCalibrationTimes) {
                // ok or cancel
                var message = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_CONFIRM_ADD_LOAD");
                var msgRet = PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, title, message2, MessageBoxButton.OKCancel, MessageBoxImage.Information, MessageBoxResult.OK, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Normal);

                if (msgRet == MessageBoxResult.OK) {
                    // User selected "OK".
                    if(CalProcessItem.ViewNextBtnOnClick(CalProcessItem) == false) {
                        //:  컨트롤러 통신실패
                        message = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                        title = PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                        message2 = null;

                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, title, message2, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, PelreLin.DranoVel.UIFramework.Modules.MessageBox.ButtonType.Normal);
                        // As on the first page, a failed controller call stops the move to the
                        // next page.
                        e.Cancel = true;
                        return;
                    }
                }
                else {
                    // User selected "Cancel". This will stop next operation. Other operations not generated
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Going back asks for no confirmation and makes no call on the item.
        /// </summary>
        protected override void OnBack(CancelEventArgs e) {
            base.OnBack(e);
        }

        /// <summary>
        /// Turns the item's lamp callback into a PropertyChanged notification, so the view reloads
        /// the stable-measurement image.
        /// </summary>
        private void StableMeasurementLampChanged() {
            base.RaisePropertyChanged("StableMeasurementImagePath");
        }

        #region IDisposable Support
        /// <summary>
        /// Makes repeated Dispose calls do nothing after the first.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                if (this.CalProcessItem != null)  {
                    // A new delegate for the same method and target compares equal, so
                    // Delegate.Remove finds and removes the subscription added in the constructor.
                    this.CalProcessItem.StableMeasurementLampChanged = (Action) Delegate.Remove(this.CalProcessItem.StableMeasurementLampChanged, new Action(this.StableMeasurementLampChanged));
                    this.CalProcessItem.StableMeasurementLampChanged = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose() {
            Dispose(true);
        }

        #endregion
    }
}
