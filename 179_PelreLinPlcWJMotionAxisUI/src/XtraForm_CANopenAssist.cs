/*
 * Shows the parameter list held by the view model in a tree list with a search box, and lets the
 * user pick one entry. The view model's VM_CurrentParam carries the choice both ways: it is read
 * when the form is first shown to refocus the matching row, and it is overwritten when the user
 * confirms with OK or a double-click.
 */
using PelreLin.Plc.WJ.Motion.Axis.UI.ViewModel;
using System;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    internal partial class XtraForm_CANopenAssist : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Supplied by the caller and kept for the form's lifetime; the caller reads
        /// VM_CurrentParam back from it after the dialog closes.
        /// </summary>
        ViewModel_XtraForm_CANopenAssist VModel = null;

        internal XtraForm_CANopenAssist(ViewModel_XtraForm_CANopenAssist vModel)
        {
            InitializeComponent();
            this.DoubleBuffered = true;

            this.VModel = vModel;

            this.TreeList_CANopenParameter.DataSource = this.VModel.VmParameterList;

            TreeListColumn_Index.FieldName = "Index";
            TreeListColumn_SubIndex.FieldName = "SubIndex";
            TreeListColumn_ParamName.FieldName = "ParameterName";
            TreeListColumn_DataType.FieldName = "ParameterType";
            TreeListColumn_RWFlag.FieldName = "AccessType";
            TreeListColumn_Gid.FieldName = "Gid";

            // Gid is also the field that the Shown handler searches by, so each row needs its own
            // Gid value there.
            TreeList_CANopenParameter.KeyFieldName = "Gid"; // containing unique values

            TreeList_CANopenParameter.OptionsSelection.EnableAppearanceFocusedCell = false;
            TreeList_CANopenParameter.OptionsFilter.AllowFilterEditor = false;
            TreeList_CANopenParameter.OptionsFilter.ShowCustomFunctions = DevExpress.Utils.DefaultBoolean.True;

            TreeList_CANopenParameter.OptionsBehavior.AutoSelectAllInEditor = false;
            TreeList_CANopenParameter.OptionsBehavior.Editable = false;

            TreeList_CANopenParameter.OptionsCustomization.AllowBandMoving = false;
            TreeList_CANopenParameter.OptionsCustomization.AllowBandResizing = false;
            TreeList_CANopenParameter.OptionsCustomization.AllowColumnMoving = false;
            TreeList_CANopenParameter.OptionsCustomization.AllowQuickHideColumns = false;

            TreeList_CANopenParameter.OptionsFilter.AllowAutoFilterConditionChange = DevExpress.Utils.DefaultBoolean.True;
            TreeList_CANopenParameter.OptionsFilter.AllowFilterEditor = false;

            TreeList_CANopenParameter.OptionsPrint.PrintHorzLines = false;
            TreeList_CANopenParameter.OptionsPrint.PrintPageHeader = false;
            TreeList_CANopenParameter.OptionsPrint.PrintReportFooter = false;
            TreeList_CANopenParameter.OptionsPrint.PrintVertLines = false;

            // With AutoWidth off, columns keep fixed widths instead of stretching to the control,
            // which lets the 200-pixel name column below take effect.
            TreeList_CANopenParameter.OptionsView.AutoWidth = false;
            TreeList_CANopenParameter.OptionsView.ShowFirstLines = false;
            TreeList_CANopenParameter.OptionsView.ShowHorzLines = false;
            TreeList_CANopenParameter.OptionsView.ShowVertLines = false;

            TreeListColumn_ParamName.Width = 200;

            SearchControl_KeyWords.Properties.NullValuePrompt
                = PelreLin.Component.Common.MultiLangMsg.ResourceGeneral.PleaseEnterTextToSearch;

        }

        /// <summary>
        /// Disposes the form as soon as it closes, so a new instance is needed each time the dialog
        /// is opened.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            this.Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Shared by the OK button and by double-clicks on the tree list. If no node has focus, or
        /// its record is not a VM_EdsParameter, the cast gives null and the view model is left
        /// unchanged.
        /// </summary>
        private void SimpleButton_OK_Click(object sender, EventArgs e)
        {
            var SelectedField = TreeList_CANopenParameter.GetDataRecordByNode(
                TreeList_CANopenParameter.FocusedNode) as UI.DialogViewModel.VM_EdsParameter;
            if (SelectedField != null)
            {
                VModel.VM_CurrentParam = SelectedField;
                // On a modal form, setting DialogResult closes it, which is how a double-click
                // confirms the choice.
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void XtraForm_CANopenAssist_Shown(object sender, EventArgs e)
        {
            if (VModel.VM_CurrentParam != null)
            {
                var CurrentParamInfo = VModel.VM_CurrentParam;

                if (CurrentParamInfo != null)
                {
                    // Locates the row by its Gid value, so the row found does not depend on how
                    // the list is sorted or filtered.
                    var node = TreeList_CANopenParameter.FindNodeByFieldValue("Gid", CurrentParamInfo.Gid);
                    TreeList_CANopenParameter.FocusedNode = node;
                }
            }
        }
    }
}
