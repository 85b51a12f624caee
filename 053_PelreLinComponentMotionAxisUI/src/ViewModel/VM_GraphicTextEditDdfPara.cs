/*
 * Wraps one IDdfParameterValue as a text editor view model. The parameter view model obtained in
 * the constructor supplies the value, edit mask and limits, and the editor forwards every read and
 * write to it. The constructor subscribes RefreshEditValue to the parameter's PropertyChanged so
 * outside changes reach the view, and DisposeEvent removes that subscription.
 */
using PelreLin.Component.Common.UI.ViewModel;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.ViewModel;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class VM_GraphicTextEditDdfPara : VM_GraphicTextEditor
    {
        protected VM_ParameterSetting vmParameter;
        protected IDdfParameterValue Para_Item;

        public VM_GraphicTextEditDdfPara(IDdfParameterValue ddfParameterValue)
        {
            Para_Item = ddfParameterValue;
            vmParameter = ViewCreater.GetViewModel(Para_Item);////use plc as controller
            Para_Item.PropertyChanged += RefreshEditValue;
        }

        #region Properties

        public override object EditValue
        {
            get
            {
                return vmParameter.SetValue;
            }
            set
            {
                // Writes that arrive while the editor is being disposed are ignored, so the
                // parameter is neither changed nor notified during teardown.
                if (IsDisposing) return;
                // Blank or whitespace input is replaced by the current value. Clearing the box
                // therefore rewrites the stored value instead of sending an empty one, and the
                // after-set callback and change notification still fire.
                if (string.IsNullOrWhiteSpace(value.ToString())) value = vmParameter.SetValue;
                vmParameter.SetValue = value;
                DoAfterEditValueSetted?.Invoke();
                this.OnPropertyChanged(nameof(EditValue));
            }
        }

        public override string EditMask
        {
            get
            {
                return vmParameter.EditMask;
            }
        }

        public override string Minimum
        {
            get
            {
                return vmParameter.Minimum;
            }
        }

        public override string Maximum
        {
            get
            {
                return vmParameter.Maximum;
            }
        }

        #endregion Properties

        protected override void DisposeEvent()
        {
            Para_Item.PropertyChanged -= RefreshEditValue;
        }
    }
}
