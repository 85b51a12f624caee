/*
 * Backs the password security tab by pairing a PLC password view model (built with false) with a
 * PLC program password view model (built with true). Both children receive the same
 * pwdMaxLimitCount. Their OverHover messages are routed into this tab's Description, and the two
 * Set...PwdRange methods forward minimum and maximum password lengths to the matching child.
 * Dispose detaches the hover handlers and releases both children, only once.
 */
using System;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.TabView;

namespace PelreLin.DranoVel.Security.UI.ViewModels
{
    public class PasswordSecurityViewModel : UIViewModelBase, ITabItemViewModel
    {
        public PlcPasswordViewModel PlcPasswordVM { get; set; }
        public PlcProgramPasswordViewModel PlcProgramPasswordVM { get; set; }

        public object ContentId
        {
            // Returns a fresh Guid on every read, so no two reads give the same id.
            get { return Guid.NewGuid(); }
        }
        public object Content
        {
            // A new view is created on each read.
            get { return new Views.PasswordSecurityView(); }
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


        private bool disposedValue = false;
        /// <summary>
        /// pwdMaxLimitCount defaults to 0 and is handed unchanged to both children. Hover handlers
        /// are hooked only after both children are assigned.
        /// </summary>
        public PasswordSecurityViewModel(int pwdMaxLimitCount=0)
        {
            PlcPasswordVM = new PlcPasswordViewModel(false, pwdMaxLimitCount);
            PlcProgramPasswordVM = new PlcProgramPasswordViewModel(true, pwdMaxLimitCount);
            SubscribeHover();
        }

        public void SetPlcPwdRange(int minValue, int maxValue)
        {
            PlcPasswordVM.PasswordMinLength = minValue;
            PlcPasswordVM.PasswordMaxLength = maxValue;
        }
        public void SetPlcProgramPwdRange(int minValue, int maxValue)
        {
            PlcProgramPasswordVM.PasswordMinLength = minValue;
            PlcProgramPasswordVM.PasswordMaxLength = maxValue;
        }

        public void OnRefresh()
        {
            RefreshHandler?.Invoke(this, EventArgs.Empty);
        }

        private void SubscribeHover()
        {
            PlcPasswordVM.OverHover += UpdateDescription;
            PlcProgramPasswordVM.OverHover += UpdateDescription;
        }

        private void UnSubscribeHover()
        {
            PlcPasswordVM.OverHover -= UpdateDescription;
            PlcProgramPasswordVM.OverHover -= UpdateDescription;
        }

        private void UpdateDescription(string msg)
        {
            Description = msg;
        }
        #region IDisposable Support

        /// <summary>
        /// The disposedValue flag turns repeated calls into no-ops. Hover handlers are removed only
        /// when disposing is true, and before the children are disposed and set to null.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    UnSubscribeHover();
                }

                PlcPasswordVM.Dispose(); PlcPasswordVM = null;
                PlcProgramPasswordVM.Dispose(); PlcProgramPasswordVM = null;

                disposedValue = true;
            }
        }
        ~PasswordSecurityViewModel()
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
