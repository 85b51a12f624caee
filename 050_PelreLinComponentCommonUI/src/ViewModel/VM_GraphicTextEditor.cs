using DevExpress.XtraEditors.DXErrorProvider;
using PelreLin.Component.Common.Utils.Error;
using SolsaVel.Common.Utility;
using System;
using System.Linq;

namespace PelreLin.Component.Common.UI.ViewModel
{
    /// <summary>
    /// Base of the view models bound to a text editor: the edited value, its mask, range and hint,
    /// and the checks (DoCheckError) whose errors the editor shows.
    /// </summary>
    public abstract class VM_GraphicTextEditor : PropertyObservable, IDXDataErrorInfo, IDisposable
    {
        protected readonly ErrorsManager errorMsg = new ErrorsManager();

        /// <summary>
        /// Checks run before the editor shows its errors; each adds its errors to errorMsg.
        /// </summary>
        public Action DoCheckError;

        /// <summary>
        /// Called after a new value was taken.
        /// </summary>
        public Action DoAfterEditValueSetted;

        protected bool IsDisposing { get; private set; }

        public virtual object EditValue { get; set; }

        public virtual string EditMask { get { return string.Empty; } }

        public virtual string Minimum { get { return string.Empty; } }

        public virtual string Maximum { get { return string.Empty; } }

        public virtual string Hint { get { return string.Empty; } }

        public virtual void GetPropertyError(string propertyName, ErrorInfo info)
        {
            if (DoCheckError == null || propertyName != "EditValue")
                return;
            errorMsg.Clear();
            DoCheckError();
            var itemList = errorMsg.GetList();
            if (itemList.Any())
                info.ErrorText = string.Concat(itemList.Select(item => item.Description + "\n"));
        }

        public virtual void GetError(ErrorInfo info)
        {
        }

        protected abstract void DisposeEvent();

        public void Dispose()
        {
            IsDisposing = true;
            DisposeEvent();
        }
    }

    /// <summary>
    /// Base of the view models bound to a label: it only shows EditValue.
    /// </summary>
    public abstract class VM_GraphicLabel : PropertyObservable, IDisposable
    {
        public virtual object EditValue { get { return null; } }

        protected abstract void DisposeEvent();

        public void Dispose()
        {
            DisposeEvent();
        }
    }
}
