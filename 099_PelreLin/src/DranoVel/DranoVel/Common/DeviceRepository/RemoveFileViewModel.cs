/*
 * Backs the wizard step for removing installed device files. It exposes the UninstallManager's
 * category tree, its selected devices, its version-info flag and its removal indicator. It
 * re-raises the manager's PropertyChanged under its own property names so bindings refresh. On
 * Next it asks the manager to collect the selected devices, then removes them if there are any, or
 * otherwise points GoToPage back at this page. Dispose unsubscribes from the manager, drops its
 * references and suppresses finalization.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using System;
using System.Collections.ObjectModel;
using System.Xml.Linq;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    public class RemoveFileViewModel : WizardPageBase, System.IDisposable
    {
        private UninstallManager uninstallManager;
        private XElement deviceXml, canopenIndexXml, eipIndexXml;
        private int ddfCnt, canopenEDSCnt, eipEDSCnt, esiCnt;

        private System.Windows.Input.ICommand nextCommand;

        #region Property
        public bool IsEnableView
        {
            get { return GetProperty<bool>(() => IsEnableView); }
            set
            {
                SetProperty<bool>(() => IsEnableView, value);
                this.CanBack = IsEnableView;
                // Back and Next both follow IsEnableView. Unlike the import step, Next here does
                // not depend on a list count.
                this.CanNext = IsEnableView;
            }
        }

        public bool HasVersionInfo
        {
            // Returns false once the manager reference is gone, so bindings still get a value
            // after Dispose.
            get { return this.uninstallManager != null && this.uninstallManager.HasVersionInfo; }
        }

        public ObservableCollection<Category> DeviceCategoryList
        {
            // Returns null after Dispose, because of the null-conditional read.
            get { return this.uninstallManager?.DeviceCategoryList; }
        }

        public ObservableCollection<IDeviceInfo> SelectedDeviceInfos
        {
            get { return this.uninstallManager?.SelectedDeviceInfos; }
        }

        public bool IsUpdatingFileDecoratorVisible
        {
            get
            {
                // True only while the manager exists and reports its removal indicator as visible.
                return this.uninstallManager != null && this.uninstallManager.IsLoadingDecoratorVisible_RemoveFile;
            }
        }
        #endregion

        public override string StepName { get { return "Remove File"; } }


        #region Event
        public event Action RemoveFileStarting;
        public event Action RemoveFileFinished;
        #endregion

        public RemoveFileViewModel(UninstallManager uninstallManager)
        {
            this.uninstallManager = uninstallManager;
            // The manager must not be null, because it is subscribed to right away. Dispose(bool)
            // removes the handler.
            this.uninstallManager.PropertyChanged += UninstallManager_PropertyChanged;

            // Next starts enabled even before anything is selected. OnNext handles an empty
            // selection by pointing GoToPage back at this page.
            this.CanNext = true;

            this.ShowCancel = false;
            this.IsEnableView = true;
            this.ShowBackToTop = true;
        }

        private void UninstallManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // nameof on the manager's own properties keeps this check in step with a rename there.
            // Each match is re-raised under this view model's matching property.
            if (e.PropertyName == nameof(UninstallManager.IsLoadingDecoratorVisible_RemoveFile))
            {
                RaisePropertyChanged(() => IsUpdatingFileDecoratorVisible);
            }

            if (e.PropertyName == nameof(UninstallManager.DeviceCategoryList))
            {
                RaisePropertyChanged(() => DeviceCategoryList);
            }
        }

        /// <summary>
        /// GetSelectedDevices must run first, because SelectedDeviceInfos is read from the manager
        /// right after and decides the branch. For example, two ticked devices give Count 2, so
        /// RemoveSelectedFiles runs. No selection, or a null list, makes the comparison false, so
        /// GoToPage is set to this page.
        /// </summary>
        protected override void OnNext(System.ComponentModel.CancelEventArgs e)
        {
            this.uninstallManager.GetSelectedDevices();

            if (this.SelectedDeviceInfos?.Count > 0)
            {
                this.uninstallManager?.RemoveSelectedFiles();
            }
            else
            {
                // GoToPage is assigned only when it does not already refer to this page.
                if (this.GoToPage != this)
                {
                    this.GoToPage = this;
                }
            }
        }

        #region Method
        private void RegistryFileEvent(ObservableCollection<Category> deviceCategoryList)
        {
            if (deviceCategoryList?.Count > 0)
            {
                foreach (var category in deviceCategoryList)
                {
                    if (category.SeriesList?.Count > 0)
                    {
                        foreach (var series in category.SeriesList)
                        {
                            if (series.SubseriesList?.Count > 0)
                            {
                                foreach (var subseries in series.SubseriesList)
                                {
                                    if (subseries.DeviceList?.Count > 0)
                                    {
                                        foreach (var device in subseries.DeviceList)
                                        {
                                        }
                                    }
                                }
                            }
                            if (series.DeviceList?.Count > 0)
                            {
                                foreach (var device in series.DeviceList)
                                {
                                    bool? result = device.IsSelected;
                                    if (result == true)
                                    {

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void UnregistryFileEvent(ObservableCollection<Category> deviceCategoryList)
        {
            if (deviceCategoryList?.Count > 0)
            {
                foreach (var category in deviceCategoryList)
                {
                    if (category.SeriesList?.Count > 0)
                    {
                        foreach (var series in category.SeriesList)
                        {
                            if (series.SubseriesList?.Count > 0)
                            {
                                foreach (var subseries in series.SubseriesList)
                                {
                                    if (subseries.DeviceList?.Count > 0)
                                    {
                                        foreach (var device in subseries.DeviceList)
                                        {
                                        }
                                    }
                                }
                            }
                            if (series.DeviceList?.Count > 0)
                            {
                                foreach (var device in series.DeviceList)
                                {
                                    bool? result = device.IsSelected;
                                    if (result == true)
                                    {

                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion method 

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Removing the handler before dropping the reference means the manager's event no
                // longer holds a reference to this view model.
                if (uninstallManager != null)
                {
                    this.uninstallManager.PropertyChanged -= UninstallManager_PropertyChanged;
                    this.uninstallManager = null;
                }

                // Clears the three XML references along with the manager.
                deviceXml = null;
                canopenIndexXml = null;
                eipIndexXml = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer runs Dispose(false), which does the same unsubscribing and clearing as
        /// Dispose(true).
        /// </summary>
        ~RemoveFileViewModel()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            // Dispose(true) has already done the cleanup, so the finalizer is told not to run it
            // again.
            System.GC.SuppressFinalize(this);
        }
        #endregion
    }
}
