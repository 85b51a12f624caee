/*
 * Holds the view model behind a wizard's hosted control. It keeps a display message and the
 * current WizardUserControlView, both stored through the base class's GetProperty/SetProperty so
 * that bindings are notified. The view can only be installed through SetWizardUserControlView,
 * because its setter is private. Dispose clears the view reference once.
 */
using PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository;
using PelreLin.DranoVel.UIFramework.Modules.Wizard;
using System;
using System.Windows;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    public class DevReposWizardUserControlViewModel : WizardControlViewViewModel, IDisposable
    {
        #region Property
        public string WizardViewMsg
        {
            get { return GetProperty<string>(() => WizardViewMsg); }
            set { SetProperty<string>(() => WizardViewMsg, value); }
        }

        public WizardUserControlView WizardUserControlView
        {
            get { return GetProperty<WizardUserControlView>(() => WizardUserControlView); }
            private set { SetProperty<WizardUserControlView>(() => WizardUserControlView, value); }
        }
        #endregion

        private bool disposedValue;

        #region Constructor
        public DevReposWizardUserControlViewModel()
        {

        }
        #endregion

        #region Method
        /// <summary>
        /// Sets the view to stretch both vertically and horizontally before storing it, so the
        /// hosted control fills its area. The view must not be null, because its alignment is
        /// written before it is stored.
        /// </summary>
        public void SetWizardUserControlView(WizardUserControlView view)
        {
            view.VerticalAlignment = VerticalAlignment.Stretch;
            view.HorizontalAlignment = HorizontalAlignment.Stretch;
            WizardUserControlView = view;
        }
        #endregion

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Clearing the view goes through SetProperty, so bound UI is told that the view is
                // gone. The disposedValue guard makes any later call do nothing.
                WizardUserControlView = null;

                disposedValue = true;
            }
        }
        
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
