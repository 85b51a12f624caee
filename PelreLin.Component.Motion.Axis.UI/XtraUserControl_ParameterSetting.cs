using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using SolsaVel.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI
{
    /// <summary>
    /// The page of an axis parameter group: one grid row per parameter that the group shows
    /// (name and value), from the view controller of its view model; only the cells the
    /// controller allows take input.
    /// </summary>
    public class XtraUserControl_ParameterSetting : XtraUserControlBase
    {
        private readonly GridControl gridControl_Parameter = new GridControl();
        private readonly GridView gridView_Parameter = new GridView();
        private ViewController _viewController;

        public XtraUserControl_ParameterSetting()
        {
            gridView_Parameter.Columns.Add(new GridColumn { Name = "gridColumn_Name", FieldName = nameof(VM_ParameterSetting.Name), Caption = "Name", Visible = true, VisibleIndex = 0, Width = 200 });
            gridView_Parameter.Columns.Add(new GridColumn { Name = "gridColumn_SetValue", FieldName = nameof(VM_ParameterSetting.SetValue), Caption = "Value", Visible = true, VisibleIndex = 1, Width = 150 });
            gridView_Parameter.ShowingEditor += GridView_ShowingEditor;
            gridControl_Parameter.MainView = gridView_Parameter;
            gridControl_Parameter.Dock = DockStyle.Fill;
            Controls.Add(gridControl_Parameter);
            Name = "XtraUserControl_ParameterSetting";
        }

        protected override void BindingControls()
        {
            var vModel = _VModelPtr as ViewModel_XtraUserControl_ParameterSetting;
            if (vModel == null) return;
            _viewController = vModel.GetViewController();
            if (_viewController == null) return;
            _viewController.RefreshDataSource = gridControl_Parameter.RefreshDataSource;
            gridControl_Parameter.DataSource = _viewController.ViewModelList;
        }

        private void GridView_ShowingEditor(object sender, CancelEventArgs e)
        {
            var row = gridView_Parameter.GetRow(gridView_Parameter.FocusedRowHandle) as VM_ParameterSetting;
            string fieldName = gridView_Parameter.FocusedColumn?.FieldName;
            if (_viewController == null || row == null || !_viewController.IsCellEditable(row, fieldName))
                e.Cancel = true;
        }

        protected override void ReleaseEvent()
        {
            if (_viewController != null)
                _viewController.RefreshDataSource = null;
            base.ReleaseEvent();
        }
    }
}
