using PelreLin.Component.Common.Utils.Error;
using SolsaVel.Common.Utility;
using System;

namespace PelreLin.Component.Common.UI
{
    /// <summary>
    /// Base of the view models behind the component's user controls: the control listens here
    /// for refresh requests and online-state changes (see XtraUserControlBase.SetModel).
    /// </summary>
    public abstract class ViewModelBase : PropertyObservable, IViewModel, IMultiLanguageControl
    {
        public event Action<int, object> RefreshControlsEventHandler;

        public event Action<bool> OnlineStateEventHandler;

        protected void RefreshControls(int id, object obj)
        {
            RefreshControlsEventHandler?.Invoke(id, obj);
        }

        /// <summary>
        /// Asks the view to bind again the control of index viewIndex to the given view model.
        /// </summary>
        protected void RefreshBindingControls(int viewIndex, object model)
        {
            RefreshControls(viewIndex, model);
        }

        /// <summary>
        /// Tells the views of this view model that the device went online (read only) or offline.
        /// </summary>
        public void SetOnlineState(bool isOnline)
        {
            InformOnlineState(isOnline);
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

        /// <summary>
        /// Disposing releases what the view model subscribed (DisposeEvent).
        /// </summary>
        public virtual void Dispose()
        {
            DisposeEvent();
        }

        protected virtual void DisposeEvent()
        {
        }

        /// <summary>
        /// Reloads the texts after the language changed (MultiLanguageImplement).
        /// </summary>
        public void MultiLangeUpdate()
        {
            MultiLanguageImplement();
        }

        protected virtual void MultiLanguageImplement()
        {
        }
    }
}
