/*
 * Backs a parameter-download dialog: the constructor sets three bindable flags from the download
 * type, and the OK and Cancel commands raise Confirmed or Canceled for whoever opened the dialog.
 * Property values are stored by the base class through GetProperty and SetProperty, keyed by the
 * property expression. Only the DvpAioModule type turns on IsDvpAioModule and the mode-setting
 * option. Every other type leaves all three flags false. Dispose drops the commands and event
 * subscribers once, so a later OK or Cancel raises nothing.
 */
using System;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Product.Modules.Layouts;

namespace PelreLin.DranoVel.Plc.Function.Parameter
{
    public class ParameterDownloadViewModel : DeviceDocumentPanel
    {
        private ICommand _okCommand;
        private ICommand _cancelCommand;
        
        #region"Private Field"
        // To detect redundant calls
        protected bool disposedValue = false; 
        #endregion


        public bool IsDvpAioModule
        {
            get { return base.GetProperty(() => IsDvpAioModule); }
            private set { base.SetProperty(() => IsDvpAioModule, value); }
        }

        public bool IsDownloadModeSettingParameters
        {
            get { return base.GetProperty(() => IsDownloadModeSettingParameters); }
            set { base.SetProperty(() => IsDownloadModeSettingParameters, value); }
        }

        public bool IsDownloadNoneModeSettingParameters
        {
            get { return base.GetProperty(() => IsDownloadNoneModeSettingParameters); }
            set { base.SetProperty(() => IsDownloadNoneModeSettingParameters, value); }
        }

        public ICommand OKCommand
        {
            get
            {
                // Built on first read and then reused, so every binding gets the same command
                // instance.
                return this._okCommand ?? (this._okCommand = DelegateCommandFactory.Create(OnOK, true));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return this._cancelCommand ?? (this._cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        public event EventHandler Confirmed;

        public event EventHandler Canceled;
        #region Constructors
        public ParameterDownloadViewModel(ParameterDownloadEnum.DownloadType parameterDownloadType)
        {
            // Both modes start off. For example, a download type other than DvpAioModule skips the
            // branch below, leaving both options false.
            IsDownloadModeSettingParameters = false;
            IsDownloadNoneModeSettingParameters = false;

            if (parameterDownloadType == ParameterDownloadEnum.DownloadType.DvpAioModule)
            {
                IsDvpAioModule = true;
                IsDownloadModeSettingParameters = true;
                IsDownloadNoneModeSettingParameters = false;
            }
        }
        #endregion

        private void OnOK()
        {
            // With no subscriber, pressing OK has no effect.
            if (this.Confirmed != null)
            {
                this.Confirmed(this, EventArgs.Empty);
            }
        }

        private void OnCancel()
        {
            if (this.Canceled != null)
            {
                this.Canceled(this, EventArgs.Empty);
            }
        }
        #region IDisposable

        protected virtual void Dispose(bool disposing)
        {
            // After the first call this guard makes any further Dispose call do nothing.
            if (!disposedValue)
            {
                _okCommand = null;
                _cancelCommand = null;

                // Setting the events to null releases the subscribers' handlers, so this view
                // model no longer holds references to them.
                this.Confirmed = null;
                this.Canceled = null;
        
                disposedValue = true;
            }
        }

        ~ParameterDownloadViewModel()
        {
           Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
