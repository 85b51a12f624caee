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

        /// <summary>
        /// The errors of the last check.
        /// </summary>
        public ErrorsManager ErrorMgr
        {
            get { return errorMsg; }
        }

        /// <summary>
        /// Handler for the changes of what the value is shown from: the editor reads EditValue
        /// again.
        /// </summary>
        public void RefreshEditValue(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RefreshEditValue();
        }

        public void RefreshEditValue()
        {
            RefreshEditValueImp();
        }

        protected virtual void RefreshEditValueImp()
        {
            OnPropertyChanged(nameof(EditValue));
        }

        /// <summary>
        /// Binds the editor to EditValue; with isNumberOnly the editor takes only what the mask
        /// (EditMask) admits, from when it is entered. The hint shows when the mouse enters it.
        /// </summary>
        public virtual void BindingTextEditor(DevExpress.XtraEditors.TextEdit textEditor, bool isNumberOnly = false)
        {
            if (textEditor == null) return;
            textEditor.DataBindings.Add("EditValue", this, "EditValue");
            if (isNumberOnly && EditMask != string.Empty)
            {
                textEditor.Enter += (sender, e) =>
                {
                    textEditor.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                    textEditor.Properties.Mask.EditMask = EditMask;
                };
            }
            if (Hint != string.Empty)
            {
                textEditor.MouseEnter += (sender, e) => textEditor.SuperTip = TextEditSuperTips.CreateHintTips(Hint);
            }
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

        public void MultiLangeUpdate()
        {
            MultiLanguageImplement();
        }

        protected virtual void MultiLanguageImplement()
        {
        }

        protected abstract void DisposeEvent();

        public void Dispose()
        {
            DisposeEvent();
        }
    }
}
