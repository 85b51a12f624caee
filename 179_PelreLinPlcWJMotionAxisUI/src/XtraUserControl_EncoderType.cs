/*
 * Binds an encoder mode picker and a data source address and number to a view model, and lets one
 * model flag enable or disable the data source controls.
 */
using System.ComponentModel;
using System.Windows.Forms;
using PelreLin.Component.Common.Utils;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraUserControl_EncoderType : Component.Common.UI.XtraUserControlBase
    {
        public XtraUserControl_EncoderType()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // The view model must already be set and of this type here, because it is cast and
            // used without a null check.
            ViewModel.ViewModel_XtraUserControl_EncoderType _Vm = 
                (ViewModel.ViewModel_XtraUserControl_EncoderType)_VModelPtr;

            if (_Vm.Vm_EncodeMode != null)
            {
                _Vm.Vm_EncodeMode.BindingComboPar(comboBoxEdit_EncoderMode, false);
            }

            if (_Vm.Vm_DataSource != null)
            {
                // One Vm_DataSource feeds both the address combo and the number text box.
                _Vm.Vm_DataSource.BindingComboPar(comboBoxEdit_DataSourceAddr, false);
                _Vm.Vm_DataSource.BindingTextEditor(textEdit_DataSourceNum, true);
            }

            // All three Enabled bindings read the same DataSourceEditingEnabled property, so the
            // label and both data source editors switch on and off as a group.
            labelControl_DataSource.DataBindings.Add("Enabled", _Vm, nameof(_Vm.DataSourceEditingEnabled));
            comboBoxEdit_DataSourceAddr.DataBindings.Add("Enabled", _Vm, nameof(_Vm.DataSourceEditingEnabled));
            textEdit_DataSourceNum.DataBindings.Add("Enabled", _Vm, nameof(_Vm.DataSourceEditingEnabled));
        }
    }
}
