/*
 * Backs a text editor holding an integer plus an Enabled flag, both bound to a DevExpress
 * TextEdit. It attaches no checks of its own. GetPropertyError runs whatever DoCheckError handlers
 * were attached from outside and turns the error items they collect into the editor's error text.
 */
using PelreLin.Component.Common.Utils.Error;
using System;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.ViewModel
{
    public class VM_GraphicTextEditorErrorCheckerEnable : VM_GraphicTextEditorErrorChecker
    {
        private bool enabledValue;
        private int editedValue;

        public VM_GraphicTextEditorErrorCheckerEnable(string name) : base(name)
        {
        }        

        public bool Enabled
        {
            get
            {
                return enabledValue;
            }
            set
            {
                enabledValue = value;
                OnPropertyChanged("Enabled");
            }
        }
        
        public override object EditValue
        {
            get
            {
                return editedValue;
            }
            set
            {
                if (IsDisposing) return;
                // Input that does not parse as an int is dropped silently: there is no message and
                // no notification, and the old value is kept.
                if (int.TryParse(value.ToString(), out int newIndex))
                {
                    editedValue = newIndex;
                    DoAfterEditValueSetted?.Invoke();
                    OnPropertyChanged("EditValue");
                }
            }
        }
        
        public override void GetPropertyError(string propertyName, DevExpress.XtraEditors.DXErrorProvider.ErrorInfo info)
        {
            if (DoCheckError == null) return;
            if (propertyName == "EditValue")
            {
                // The list is cleared first so each call reports only the current errors, not
                // those left by earlier checks.
                errorMsg.Clear();
                DoCheckError();
                if (errorMsg.GetList().Count() > 0)
                {
                    var itemList = errorMsg.GetList();
                    string errorMessage = string.Empty;
                    foreach (var errorItem in itemList)
                    {
                        // Each description is followed by a newline, so two errors A and B give
                        // 'A\nB\n'.
                        errorMessage += $"{errorItem.Description}\n";
                    }
                    info.ErrorText = errorMessage;
                }
            }
        }

        public override void BindingTextEditor(DevExpress.XtraEditors.TextEdit textEditor, bool tipsEnabled)
        {
            if (textEditor == null) return;
            textEditor.DataBindings.Add("EditValue", this, "EditValue");
            // Enabled updates the data source on every property change, while the EditValue
            // binding above uses the binding's default update mode.
            textEditor.DataBindings.Add("Enabled", this, "Enabled", false, DataSourceUpdateMode.OnPropertyChanged);
            if (EditMask != string.Empty)
            {
                textEditor.Enter += (sender, e) =>
                {
                    // The regex mask is applied on each Enter rather than once, and only when
                    // EditMask is not empty.
                    textEditor.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
                    textEditor.Properties.Mask.EditMask = EditMask;
                };
            }
            if (tipsEnabled)
            {
                textEditor.MouseEnter += (sender, e) =>
                {
                    // The tip is rebuilt from Hint on every mouse entry, so a changed Hint shows
                    // the next time.
                    textEditor.SuperTip = TextEditSuperTips.CreateHintTips(Hint);
                };
            }
        }
        protected override void DisposeEvent() { }
    }
}
