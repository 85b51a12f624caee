/*
 * Builds the calibration wizard from the channel's step list. For each ICalibrationProcessItem it
 * creates a CalibrationWizardPageView, wires that page's finish and close callbacks to this class,
 * and passes the pages to a WizardUserControlView. That view's DataContext provides the control
 * view model, whose button texts are then set. ResetCalibrationTimes disposes the old pages and
 * rebuilds the same structure from a new list. The resource's online status turns the whole wizard
 * view on or off.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.LCWizard.GUI {
    public class CalibrationWizardViewModel : LayoutViewModel {
        private ICalibrationChannel calibationChannel;
        /// <summary>
        /// Replaced by ResetCalibrationTimes; page i is always built from entry i.
        /// </summary>
        private List<ICalibrationProcessItem> CalibrationProcessList;
        private ILCWizardResource lcResource;
        public WizardUserControlView CalibrationWizardUserControlView {
            get { return GetProperty(() => CalibrationWizardUserControlView); }
            private set { SetProperty(() => CalibrationWizardUserControlView, value); }
        }

        public WizardControlViewViewModel CalibrationWizardControlViewModel {
            get { return GetProperty(() => CalibrationWizardControlViewModel); }
            private set { SetProperty(() => CalibrationWizardControlViewModel, value); }
        }

        public ObservableCollection<FrameworkElement> WizardPageViewList {
            get { return GetProperty(() => WizardPageViewList); }
            private set { SetProperty(() => WizardPageViewList, value); }
        }

        /// <summary>
        /// Raised whenever any page asks to close the wizard; nothing happens if no handler is
        /// attached.
        /// </summary>
        public Action CloseCalibrationWizardEvent;

        public CalibrationWizardViewModel(ICalibrationChannel calChannel, ILCWizardResource lcResource) {
            calibationChannel = calChannel;
            this.lcResource = lcResource;

            WizardPageViewList      = new ObservableCollection<FrameworkElement>();
            CalibrationProcessList  = calChannel.CalibrationSteps;
            // Each page wires the same two callbacks, so a finish or close request from any page
            // ends up in this class.
            for (int ix = 0; ix < CalibrationProcessList.Count(); ix++) {
                var c = new CalibrationWizardPageView(CalibrationProcessList[ix]);
                c.VM.CalibrationFinishedEvent += CalibrationFinished;
                c.VM.CloseCalibtationProcessWizard += CloseCalibrationProcessWizard;
                WizardPageViewList.Add(c);
            }

            // The wizard view takes the finished page list, so all pages must be built before this
            // line.
            CalibrationWizardUserControlView = new WizardUserControlView(WizardPageViewList);

            // View에 생성된 Wizard의 DataContext는 자동으로 ViewModel이 만들어진다.
            CalibrationWizardControlViewModel = CalibrationWizardUserControlView.DataContext as WizardControlViewViewModel;

            // Set Finish button translation-text and Close button translation-text
            CalibrationWizardControlViewModel.SetFinishButtonString("HWC_MODULE_LC_WIZARD_COMPLETE");
            CalibrationWizardControlViewModel.SetCloseButtonString("HWC_MODULE_LC_WIZARD_FINISH");
            CalibrationWizardUserControlView.IsEnabled = true;

            // Subscribed with +=; Dispose removes this handler with Delegate.Remove.
            this.lcResource.OnlineStatusChangedEvent += OnlineStatusChanged;
        }

        /// <summary>
        /// The old pages are disposed and their callbacks detached before new ones are built, so
        /// stale pages can no longer call CalibrationFinished.
        /// </summary>
        public void ResetCalibrationTimes(List<ICalibrationProcessItem> steps) {
            CalibrationProcessList = steps;

            ClearCalibrationPages();

            WizardPageViewList = new ObservableCollection<FrameworkElement>();
            for (int ix = 0; ix < steps.Count(); ix++) {
                var c = new CalibrationWizardPageView(steps[ix]);
                c.VM.CalibrationFinishedEvent += CalibrationFinished;
                c.VM.CloseCalibtationProcessWizard += CloseCalibrationProcessWizard;
                WizardPageViewList.Add(c);
            }

            CalibrationWizardUserControlView = new WizardUserControlView(WizardPageViewList);

            // View에 생성된 Wizard의 DataContext는 자동으로 ViewModel이 만들어진다.
            CalibrationWizardControlViewModel = CalibrationWizardUserControlView.DataContext as WizardControlViewViewModel;

            // Set Finish button translation-text and Close button translation-text
            CalibrationWizardControlViewModel.SetFinishButtonString("HWC_MODULE_LC_WIZARD_COMPLETE");
            CalibrationWizardControlViewModel.SetCloseButtonString("HWC_MODULE_LC_WIZARD_FINISH");

            // Tells bindings that the wizard view has been replaced, so the host shows the rebuilt
            // pages.
            RaisePropertyChanged("CalibrationWizardUserControlView");
        }

        /// <summary>
        /// Detaches both callbacks from each page, disposes it, then empties and nulls the list.
        /// Because the list is null afterwards, a second call does nothing.
        /// </summary>
        private void ClearCalibrationPages()  {
            if (WizardPageViewList != null) {
                foreach (var item in WizardPageViewList) {
                    CalibrationWizardPageView vm = item as CalibrationWizardPageView;
                    if (vm.VM != null) {
                        vm.VM.CalibrationFinishedEvent -= CalibrationFinished;
                        vm.VM.CalibrationFinishedEvent = null;
                        vm.VM.CloseCalibtationProcessWizard -= CloseCalibrationProcessWizard;
                        vm.VM.CloseCalibtationProcessWizard = null;
                        vm.Dispose();
                        vm = null;
                    }
                }

                WizardPageViewList?.Clear();
                WizardPageViewList = null;
            }
        }

        /// <summary>
        /// Moves the wizard to the first page, then returns the channel's finish result. The page's
        /// AbortCalibration uses that result to decide whether to close.
        /// </summary>
        private bool CalibrationFinished() {
            var lastVM = WizardPageViewList.LastOrDefault() as CalibrationWizardPageView;

            var vm = lastVM.VM;

            var firstVM = WizardPageViewList.FirstOrDefault() as CalibrationWizardPageView;

            var vm2 = firstVM.VM;
            // The selection changes before the channel is asked to finish, so the wizard is on the
            // first page even if finishing fails.
            CalibrationWizardControlViewModel.SelectedItem = vm2;

            var result = this.calibationChannel.FinishCalibrationButtonClickEvent();

            return result;
        }

        private void CloseCalibrationProcessWizard() {
            CloseCalibrationWizardEvent?.Invoke();
        }

        /// <summary>
        /// Going offline disables the whole wizard view, which blocks every button until the
        /// resource reports online again.
        /// </summary>
        private void OnlineStatusChanged(bool isOnline) {
            CalibrationWizardUserControlView.IsEnabled = isOnline;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Disposes the pages first, while the list still exists, then drops the view references
        /// and detaches from the resource.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (!disposedValue) {
                this.ClearCalibrationPages();
                CalibrationWizardControlViewModel = null;
                CalibrationWizardUserControlView = null;

                if (this.lcResource != null) {
                    this.lcResource.OnlineStatusChangedEvent = (Action<bool>) Delegate.Remove(this.lcResource.OnlineStatusChangedEvent, new Action<bool>(this.OnlineStatusChanged));
                    this.lcResource.OnlineStatusChangedEvent = null;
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
