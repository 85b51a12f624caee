/*
 * Binds eight warning-limit editors to their view models: a lower and an upper limit for each of
 * position, velocity, acceleration and jerk. BindingControls reads the view model held in
 * _VModelPtr. For each quantity whose column the e-cam table shows, it binds both text editors and
 * gives each editor's error provider that limit's view model as its data source. For each quantity
 * whose column is hidden, it removes that table row and shrinks the control by the row's height.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using DevExpress.XtraEditors;

namespace PelreLin.Component.Motion.ECam.UI.UserControl
{
    public partial class XtraUserControl_WarningLimitSetting : XtraUserControlBase
    {
        public XtraUserControl_WarningLimitSetting()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // If the view model is another type or has no table properties, every editor stays
            // unbound and all four rows stay visible.
            if (_VModelPtr is not ViewModel_XtraUserControl_WarningLimitSetting parent || parent.ECamTableProperties is null) return;

            if (parent.ECamTableProperties.IsSlavePositionColumnVisible)
            {
                // When a limit view model is null, the null-conditional leaves its editor unbound,
                // and the check below leaves its error provider without a data source.
                parent.Vm_PositionLowerLimit?.BindingTextEditor(TextEdit_PosLowerLimit, true);
                if(parent.Vm_PositionLowerLimit is not null)
                {
                    // Each limit has its own error provider bound to that limit's view model, so a
                    // validation error appears beside the editor it belongs to.
                    DxErrorProvider_PosLowerLimit.DataSource = parent.Vm_PositionLowerLimit;
                    DxErrorProvider_PosLowerLimit.ContainerControl = this;
                }

                parent.Vm_PositionUpperLimit?.BindingTextEditor(TextEdit_PosUpperLimit, true);
                if (parent.Vm_PositionUpperLimit is not null)
                {
                    DxErrorProvider_PosUpperLimit.DataSource = parent.Vm_PositionUpperLimit;
                    DxErrorProvider_PosUpperLimit.ContainerControl = this;
                }
            }
            else // NOT Visible
            {
                // Passing only the lower-limit label is enough, because HideRow clears every
                // column of the label's row, including the upper-limit editor in column 3.
                HideRow(LabelControl_PosLowerLimit);
            }

            if (parent.ECamTableProperties.IsSlaveVelocityColumnVisible)
            {
                parent.Vm_VelocityLowerLimit?.BindingTextEditor(TextEdit_VelLowerLimit, true);
                if (parent.Vm_VelocityLowerLimit is not null)
                {
                    DxErrorProvider_VelLowerLimit.DataSource = parent.Vm_VelocityLowerLimit;
                    DxErrorProvider_VelLowerLimit.ContainerControl = this;
                }
                
                parent.Vm_VelocityUpperLimit?.BindingTextEditor(TextEdit_VelUpperLimit, true);
                if (parent.Vm_VelocityUpperLimit is not null)
                {
                    DxErrorProvider_VelUpperLimit.DataSource = parent.Vm_VelocityUpperLimit;
                    DxErrorProvider_VelUpperLimit.ContainerControl = this;
                }
            }
            else // NOT Visible
            {
                HideRow(LabelControl_VelLowerLimit);
            }

            if (parent.ECamTableProperties.IsSlaveAccelerationColumnVisible)
            {
                parent.Vm_AccLowerLimit?.BindingTextEditor(TextEdit_AccLowerLimit, true);
                if (parent.Vm_AccLowerLimit is not null)
                {
                    DxErrorProvider_AccLowerLimit.DataSource = parent.Vm_AccLowerLimit;
                    DxErrorProvider_AccLowerLimit.ContainerControl = this;
                }

                parent.Vm_AccUpperLimit?.BindingTextEditor(TextEdit_AccUpperLimit, true);
                if (parent.Vm_AccUpperLimit is not null)
                {
                    DxErrorProvider_AccUpperLimit.DataSource = parent.Vm_AccUpperLimit;
                    DxErrorProvider_AccUpperLimit.ContainerControl = this;
                }
            }
            else // NOT Visible
            {
                HideRow(LabelControl_AccLowerLimit);
            }

            if (parent.ECamTableProperties.IsSlaveJerkColumnVisible)
            {
                parent.Vm_JerkLowerLimit?.BindingTextEditor(TextEdit_JerkLowerLimit, true);
                if (parent.Vm_JerkLowerLimit is not null)
                {
                    DxErrorProvider_JerkLowerLimit.DataSource = parent.Vm_JerkLowerLimit;
                    DxErrorProvider_JerkLowerLimit.ContainerControl = this;
                }

                parent.Vm_JerkUpperLimit?.BindingTextEditor(TextEdit_JerkUpperLimit, true);
                if (parent.Vm_JerkUpperLimit is not null)
                {
                    DxErrorProvider_JerkUpperLimit.DataSource = parent.Vm_JerkUpperLimit;
                    DxErrorProvider_JerkUpperLimit.ContainerControl = this;
                }
            }
            else // NOT Visible
            {
                HideRow(LabelControl_JerkLowerLimit);
            }
        }

        /// <summary>
        /// The Dispose method in the designer part calls this after disposing components; here it
        /// only forwards to the base.
        /// </summary>
        protected override void ReleaseEvent()
        {
            base.ReleaseEvent();
        }

        /// <summary>
        /// Works for any control placed in TableLayoutPanel1, since the row is found from that
        /// control's position.
        /// </summary>
        private void HideRow(System.Windows.Forms.Control control)
        {
            // After the row's controls are removed, the label is no longer in the table, so a
            // repeated call for the same row does nothing and Height is not reduced twice.
            if (TableLayoutPanel1.Controls.Contains(control))
            {
                var row = TableLayoutPanel1.GetPositionFromControl(control).Row;
                // Read before the style is zeroed, because this is the amount the control shrinks
                // by; a row style height of 26 makes the control 26 pixels shorter.
                var height = (int)TableLayoutPanel1.RowStyles[row].Height;
                for (var j = 0; j < TableLayoutPanel1.ColumnCount; j++)
                {
                    // Cells are looked up by position rather than by walking the Controls
                    // collection that is being changed; empty cells return null and are skipped.
                    var c = TableLayoutPanel1.GetControlFromPosition(j, row);
                    if (c != null) TableLayoutPanel1.Controls.Remove(c);
                }

                // An absolute height of zero collapses the row while keeping it in RowStyles, so
                // the other rows keep their indices.
                TableLayoutPanel1.RowStyles[row].Height = 0;
                TableLayoutPanel1.RowStyles[row].SizeType = System.Windows.Forms.SizeType.Absolute;
                Height -= height;
                PerformLayout();
            }
        }
    }
}
