/*
 * Backs the wizard step where the user picks which device description formats to remove. Each
 * format flag stores its value and copies it straight onto the UninstallManager, so the manager
 * holds the selection as soon as it is made. IsEnableView ties Back and Next to the view's enabled
 * state.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using System;
using System.Linq.Expressions;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    public class SelectRemovalFileFormatViewModel: WizardPageBase
    {
        private UninstallManager uninstallManager = null;

        /// <summary>
        /// Is enable view
        /// </summary>
        public bool IsEnableView
        {
            get { return GetProperty(() => IsEnableView); }
            // Setting this also sets CanBack and CanNext to the same value, so disabling the view
            // blocks navigation both ways.
            set
            {
                SetProperty(() => IsEnableView, value);

                this.CanBack = this.IsEnableView;

                this.CanNext = this.IsEnableView;
            }
        }

        public bool IsDDF
        {
            get { return GetProperty(() => IsDDF); }
            // The manager is updated only when present; the four flags are independent here, so
            // setting one does not clear the others.
            set
            {
                SetProperty(() => IsDDF, value);

                if (uninstallManager != null)
                {
                    uninstallManager.IsDDF = IsDDF;
                }
            }
        }

        public bool IsEDS_CANopen
        {
            get { return GetProperty(() => IsEDS_CANopen); }
            set
            {
                SetProperty(() => IsEDS_CANopen, value);

                if (uninstallManager != null)
                {
                    uninstallManager.IsEDS_CANopen = IsEDS_CANopen;
                }
            }
        }

        public bool IsEDS_EIP
        {
            get { return GetProperty(() => IsEDS_EIP); }
            set
            {
                SetProperty(() => IsEDS_EIP, value);

                if (uninstallManager != null)
                {
                    uninstallManager.IsEDS_EIP = IsEDS_EIP;
                }
            }
        }

        public bool IsESI
        {
            get { return GetProperty(() => IsESI); }
            set
            {
                SetProperty(() => IsESI, value);

                if (uninstallManager != null)
                {
                    uninstallManager.IsESI = IsESI;
                }
            }
        }

        public override string StepName
        {
            get
            {
                return "Remove Device Description files";
            }
        }

        /// <summary>
        /// uninstallManager is assigned before IsEDS_CANopen is set so that this default selection
        /// reaches the manager through the setter; reversing the two lines would leave the manager
        /// without it.
        /// </summary>
        public SelectRemovalFileFormatViewModel(UninstallManager uninstallManager)
        {
            this.uninstallManager = uninstallManager;

            IsEDS_CANopen = true;

            // IsEnableView = true below sets CanNext again and also enables Back.
            CanNext = true;

            ShowCancel = false;

            IsEnableView = true;

            ShowBackToTop = true;
        }

        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only drops the manager reference, since this class subscribes to no manager events; it
        /// does not reset the format flags already copied to the manager.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                uninstallManager = null;

                disposedValue = true;
            }
        }

        ~SelectRemovalFileFormatViewModel()
        {
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }
}
