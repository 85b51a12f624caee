/*
 * Backs the designer view. It creates a ModuleSettingBaseView for the given hardware info and
 * manager, gives the panel the fixed name "HW Config", and mirrors the manager's ContentId into
 * its own. The ContentId is copied once at construction and again whenever the manager raises
 * PropertyChanged for it. Dispose closes the panel, detaches both event handlers, disposes the
 * inner view and drops the manager, so the manager no longer holds a reference to this instance.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.Base;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using System;
using System.ComponentModel;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Designer
{
    /// <summary>
    /// VM side of ModuleSetting Designer View
    /// </summary>
    public class ModuleSettingDesignerViewModel : ModuleSettingBaseViewModel, IDisposable
    {
        #region Properties
        private ModuleSettingManager moduleSettingManager;
        public ModuleSettingBaseView ModuleSettingBaseView { get; set; }

        private bool disposedValue = false; // To detect redundant calls
        #endregion

        #region Constructor
        public ModuleSettingDesignerViewModel(CommonHWinfo            hwInfo,
                                              ModuleSettingManager   moduleManager)
        {
            IsEnableDisposeWhenClosed   = false;
            this.DisplayName            = "HW Config";
            moduleSettingManager        = moduleManager;
            this.ContentId              = moduleSettingManager.ContentId;
            // Subscribed after the first copy so any later change is picked up. Dispose removes
            // this handler, which would otherwise keep this view model reachable from the manager.
            moduleSettingManager.PropertyChanged += ModuleSettingManager_PropertyChanged;
            ModuleSettingBaseView       = new ModuleSettingBaseView(hwInfo, moduleManager, true);
            ModuleSettingBaseView.Loaded += ModuleSettingBaseView_Loaded;
        }

        #endregion

        private void ModuleSettingBaseView_Loaded(object sender, RoutedEventArgs e)
        {
            moduleSettingManager.IsViewLoadingDone_ModuleSettingBaseView = true;
        }

        #region Private method

        private void ModuleSettingManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other properties are ignored, and nameof keeps this comparison in step if
            // the property is renamed.
            if (e.PropertyName == nameof(ModuleSettingManager.ContentId))
            {
                this.ContentId = moduleSettingManager.ContentId;
            }
        }
        #endregion

        #region Interface/Abstract/Virtual implement

        protected virtual void Dispose(bool disposing)
        {
            // This method does not check disposing. A second call finds disposedValue set and
            // returns without doing anything.
            if (!disposedValue)
            {
                Close();
                if (ModuleSettingBaseView != null)
                {
                    ModuleSettingBaseView.Loaded -= ModuleSettingBaseView_Loaded;
                    ModuleSettingBaseView.Dispose();
                    ModuleSettingBaseView = null;
                }

                if (moduleSettingManager != null)
                {
                    moduleSettingManager.PropertyChanged -= ModuleSettingManager_PropertyChanged;
                    moduleSettingManager = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        public void PrintDocument()
        {
            // This calls into the inner view, which Dispose sets to null, so it works only before
            // Dispose.
            ModuleSettingBaseView.ShowPrintPreview();
        }
        #endregion
    }
}
