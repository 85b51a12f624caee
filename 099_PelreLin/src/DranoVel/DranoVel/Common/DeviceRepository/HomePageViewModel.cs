/*
 * Drives the wizard page where the user chooses between importing and removing device files. Two
 * flags, IsImportationFile and IsRemovalFile, copy their value into the ImportManager's
 * IsDoingImportation and the UninstallManager's IsDoingUninstallation, so the shared managers
 * carry the chosen mode. Turning either flag on turns the other off. IsEnableView decides whether
 * Next is enabled.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    public class HomePageViewModel : WizardPageBase, System.IDisposable
    {
        private ImportManager importManager;
        private UninstallManager uninstallManager;

        public bool IsEnableView
        {
            get { return GetProperty<bool>(() => IsEnableView); }
            set
            {
                SetProperty<bool>(() => IsEnableView, value);
                // Next is enabled exactly when the view is enabled; the getter returns the value
                // just stored.
                this.CanNext = IsEnableView;
            }
        }

        public bool IsImportationFile
        {
            get { return GetProperty<bool>(() => IsImportationFile); }
            set
            {
                // Only a real change reaches the manager and the other flag. Turning this flag on
                // turns IsRemovalFile off, but turning it off leaves IsRemovalFile as it is, so
                // both flags can be false at once.
                if (value != IsImportationFile)
                {
                    if (this.importManager != null)
                    { 
                        this.importManager.IsDoingImportation = value;
                    }
                    
                    SetProperty<bool>(() => IsImportationFile, value);
                    if (IsImportationFile == true)
                    {
                        this.IsRemovalFile = false;
                    }
                }
            }
        }

        public bool IsRemovalFile
        {
            get { return GetProperty<bool>(() => IsRemovalFile); }
            set
            {
                if (value != IsRemovalFile)
                {
                    this.uninstallManager.IsDoingUninstallation = value;
                    SetProperty<bool>(() => IsRemovalFile, value);
                    // Mirror of the import flag's rule. Setting IsImportationFile to false makes
                    // no further call back here, because that setter only acts on a true value.
                    if (IsRemovalFile == true)
                    {
                        this.IsImportationFile = false;
                    }
                }
            }
        }

        public override string StepName { get { return "Welcome to DDF/ EDS File Manager"; } }

        /// <summary>
        /// Starts in import mode. The final two lines write both managers directly, so their modes
        /// are set even when a flag setter sees no change and skips its own write.
        /// </summary>
        public HomePageViewModel(ImportManager importManager, UninstallManager uninstallManager)
        {
            this.importManager = importManager;
            this.uninstallManager = uninstallManager;

            this.CanBack = false;
            this.ShowBack = false;
            this.CanNext = true;
            this.ShowNext = true;
            this.ShowCancel = false;
            this.IsEnableView = true;
            this.IsImportationFile = true;
            this.IsRemovalFile = false;

            this.importManager.IsDoingImportation = true;
            this.uninstallManager.IsDoingUninstallation = false;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.importManager = null;
                this.uninstallManager = null;

                disposedValue = true;
            }
        }
        
        /// <summary>
        /// The finalizer calls Dispose(false), which does the same work as Dispose(true): it only
        /// drops the two manager references.
        /// </summary>
        ~HomePageViewModel()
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
