using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// An encoder source given as a device (chosen from a fixed list of device names) and its
    /// number (typed in the text editor).
    /// </summary>
    public abstract class VM_GraphicComboParTextEditor_DeviceInput : VM_GraphicTextEditor
    {
        public abstract IEnumerable<string> DeviceNames { get; }

        public abstract object DeviceName { get; set; }

        public void BindingComboParWithFixedList(ComboBoxEdit comboBox)
        {
            if (comboBox == null) return;
            comboBox.Properties.Items.Clear();
            foreach (var name in DeviceNames)
                comboBox.Properties.Items.Add(name);
            comboBox.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            comboBox.DataBindings.Add("EditValue", this, nameof(DeviceName), false, DataSourceUpdateMode.OnPropertyChanged);
        }
    }

    /// <summary>
    /// The EtherCAT encoder that an axis takes its position from, chosen from a combo.
    /// </summary>
    public abstract class VM_GraphicTextEdit_EtherCatEncoderSetting : VM_GraphicComboPar
    {
    }
}
