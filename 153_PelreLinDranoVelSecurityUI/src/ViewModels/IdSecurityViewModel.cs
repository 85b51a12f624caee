/*
 * Backs the ID security tab by holding a program-ID child view model (built with true) and a
 * PLC-ID child view model (built with false). Whichever hover text either child raises is copied
 * into this tab's Description. SetProgramIdPwdRange and SetPlcIdPwdRange push minimum and maximum
 * password lengths down to the matching child. Dispose unhooks the hover handlers, then disposes
 * and clears both children, and does this only once.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using System;


namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public class IdSecurityViewModel : UIViewModelBase, ITabItemViewModel
    {
        public ProgramIdViewModel ProgramIdVM { get; set; }
        public PlcIdViewModel PlcIdVM { get; set; }

        private bool disposedValue = false;
        public object ContentId
        {
            // Returns a fresh Guid on every read, so no two reads give the same id.
            get { return Guid.NewGuid(); }
        }
        public object Content
        {
            // Builds a new view instance on each read rather than caching one.
            get { return new Views.IdSecurityView(); }
        }

        public string Description
        {
            get { return GetProperty(() => Description); }
            set
            {
                SetProperty(() => Description, value);
            }
        }

        public event EventHandler RefreshHandler;

        public IdSecurityViewModel()
        {
            ProgramIdVM = new ProgramIdViewModel(true);
            PlcIdVM = new PlcIdViewModel(false);
            // Runs after both children exist, because it subscribes directly to their OverHover
            // events.
            SubscribeHover();
        }

        public void OnRefresh()
        {
            RefreshHandler?.Invoke(this, EventArgs.Empty);
        }

        public void SetProgramIdPwdRange(int minValue, int maxValue)
        {
            ProgramIdVM.PasswordMinLength = minValue;
            ProgramIdVM.PasswordMaxLength = maxValue;
        }
        public void SetPlcIdPwdRange(int minValue, int maxValue)
        {
            PlcIdVM.PasswordMinLength = minValue;
            PlcIdVM.PasswordMaxLength = maxValue;
        }
        private void SubscribeHover()
        {
            ProgramIdVM.OverHover += UpdateDescription;
            PlcIdVM.OverHover += UpdateDescription;
        }

        private void UnSubscribeHover()
        {
            ProgramIdVM.OverHover -= UpdateDescription;
            PlcIdVM.OverHover -= UpdateDescription;
        }

        /// <summary>
        /// Hover text from either child lands here and reaches any binding through the Description
        /// property.
        /// </summary>
        private void UpdateDescription(string msg)
        {
            Description = msg;
        }
        #region IDisposable Support

        /// <summary>
        /// The disposedValue flag turns repeated calls into no-ops. Hover handlers are detached
        /// only on the explicit path, where disposing is true, and before the children are set to
        /// null.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    UnSubscribeHover();
                }

                ProgramIdVM.Dispose(); ProgramIdVM = null;
                PlcIdVM.Dispose(); PlcIdVM = null;
                

                disposedValue = true;
            }
        }
        ~IdSecurityViewModel()
        {
            Dispose(false);
        }
        #endregion
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
