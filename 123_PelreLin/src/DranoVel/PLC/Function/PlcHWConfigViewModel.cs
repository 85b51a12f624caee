/*
 * A document panel view model with a display name and a reference to its view. On activation and
 * on closing it runs the base behaviour before its own private hooks.
 */
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.PLC.Function
{
    class PlcHWConfigViewModel : DocumentPanelViewModel
    {

        protected PlcHWConfigView View { get; set; }

        public PlcHWConfigViewModel(string displayName, PlcHWConfigView view)
        {
            DisplayName = displayName;
            View = view;
        }

        private void IocReferenceViewModel()
        {
        }

        private void IocReferenceViewModelOnClosed()
        {
        }

        protected override void OnActivate()
        {
            base.OnActivate();

            IocReferenceViewModel();
        }

        protected override void OnClosed()
        {
            base.OnClosed();

            IocReferenceViewModelOnClosed();
        }
    }
}
