using System.Windows.Forms;
using DevExpress.XtraEditors;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI
{
    /// <summary>
    /// The axis type choice of an axis page: a label and a combo bound to the view model's axis
    /// type; the combo takes input only where the axis can change its type.
    /// </summary>
    public class XtraUserControl_AxisType : XtraUserControlBase
    {
        private readonly LabelControl LabelControl_AxisType = new LabelControl();
        private readonly ComboBoxEdit ComboBoxEdit_AxisType = new ComboBoxEdit();

        public XtraUserControl_AxisType()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 1 };
            LabelControl_AxisType.Name = "LabelControl_AxisType";
            LabelControl_AxisType.Text = "Axis Type";
            LabelControl_AxisType.Anchor = AnchorStyles.Left;
            ComboBoxEdit_AxisType.Name = "ComboBoxEdit_AxisType";
            ComboBoxEdit_AxisType.Dock = DockStyle.Fill;
            layout.Controls.Add(LabelControl_AxisType, 0, 0);
            layout.Controls.Add(ComboBoxEdit_AxisType, 1, 0);
            Controls.Add(layout);
            Name = "XtraUserControl_AxisType";
            Height = 30;
        }

        protected override void BindingControls()
        {
            var vModel = _VModelPtr as ViewModel_XtraUserControl_AxisType;
            vModel?.Vm_AxisType?.BindingComboPar(ComboBoxEdit_AxisType, vModel.CanChangeAxisType());
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            ComboBoxEdit_AxisType.ReadOnly = isOnline;
        }
    }
}
