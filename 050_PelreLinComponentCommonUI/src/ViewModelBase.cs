using PelreLin.Component.Common.Utils.Error;
using SolsaVel.Common.Utility;
using System;

namespace PelreLin.Component.Common.UI
{
    /// <summary>
    /// Base of the view models behind the component's user controls: the control listens here
    /// for refresh requests and online-state changes (see XtraUserControlBase.SetModel).
    /// </summary>
    public abstract class ViewModelBase : PropertyObservable, IViewModel
    {
        public event Action<int, object> RefreshControlsEventHandler;

        public event Action<bool> OnlineStateEventHandler;

        protected void RefreshControls(int id, object obj)
        {
            RefreshControlsEventHandler?.Invoke(id, obj);
        }

        protected void InformOnlineState(bool isOnline)
        {
            OnlineStateEventHandler?.Invoke(isOnline);
        }

        public void SetFocusOnError(IErrorItem error)
        {
            FocusOnErrorImplement(error);
        }

        protected virtual void FocusOnErrorImplement(IErrorItem error)
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
