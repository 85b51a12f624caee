/*
 * A settings dialog wired to a view model, which it gets in the constructor. It binds the editors
 * to the view model's properties and links error providers to the position and name properties. It
 * shows or hides the cam tab according to the view model's edit flag and hands the warning-limit
 * model to its user control. OK runs the view model's check and keeps the dialog open if that
 * check throws.
 */
namespace PelreLin.Plc.DVP.Motion.ECam.UI
{
    using System;
    using DevExpress.XtraEditors.DXErrorProvider;
    using Component.Common.UI;
    using Component.Common.MultiLangMsg;
    using PelreLin.Plc.DVP.Motion.ECam.UI.ViewModel;

    /// <summary>
    /// XtraForm_ECamSettingDVP
    /// </summary>
    internal partial class XtraForm_ECamSettingDVP : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Assigned before InitializeComponent and BindingObject, because BindingObject reads it at
        /// once; a null view model makes the constructor throw there.
        /// </summary>
        private ViewModel_XtraForm_ECamSettingDVP VModel;

        /// <summary>
        /// Constructor
        /// </summary>
        internal XtraForm_ECamSettingDVP(ViewModel_XtraForm_ECamSettingDVP vModel)
        {
            VModel = vModel;
            // Must run before BindingObject, which binds to the controls created here.
            InitializeComponent();
            BindingObject();
        }

        /// <summary>
        /// Function : OnClosed
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // Dispose() reaches the Dispose(bool) override, which releases the components
            // container holding the error providers, before the Closed event is raised.
            base.Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Function : BindingObject
        /// </summary>
        private void BindingObject()
        {
            // Binding ViewModel property
            var vm = VModel;
            // Each view model property is optional; when one is null its editor stays unbound and
            // its error provider gets no data source.
            if (vm.Vm_IdentifierName != null)
            {
                vm.Vm_IdentifierName.BindingTextEditor(TextEdit_Name, isNumberOnly: true);
                if (vm.Vm_IdentifierName != null)
                {
                    // Points the error provider at the same view-model object bound to the name
                    // editor, so its errors appear beside that form's controls.
                    this.dxErrorProvider_Identifier.DataSource = vm.Vm_IdentifierName;
                    this.dxErrorProvider_Identifier.ContainerControl = this;
                }
            }
            if (vm.Vm_CamIdModify != null)
            {
                // Bound disabled; the designer also sets DisableTextEditor on this combo box, so
                // the item cannot be typed.
                vm.Vm_CamIdModify.BindingComboPar(ComboBoxEdit_ItemID, isEnable: false);
            }
            if (vm.Vm_MasterStartPosition != null)
            {
                vm.Vm_MasterStartPosition.BindingTextEditor(TextEdit_MasterStartPosition, isNumberOnly: true);
            }
            if (vm.Vm_MasterEndPosition != null)
            {
                vm.Vm_MasterEndPosition.BindingTextEditor(TextEdit_MasterEndPosition, isNumberOnly: true);
                if (vm.Vm_MasterEndPosition != null)
                {
                    this.dxErrorProvider_MasterEndPosition.DataSource = vm.Vm_MasterEndPosition;
                    this.dxErrorProvider_MasterEndPosition.ContainerControl = this;
                }
            }
            if (vm.Vm_SlaveStartPosition != null)
            {
                vm.Vm_SlaveStartPosition.BindingTextEditor(TextEdit_SlaveStartPosition, isNumberOnly: true);
                if (vm.Vm_SlaveStartPosition != null)
                {
                    this.dxErrorProvider_SlaveStartPosition.DataSource = vm.Vm_SlaveStartPosition;
                    this.dxErrorProvider_SlaveStartPosition.ContainerControl = this;
                }
            }
            if (vm.Vm_SlaveEndPosition != null)
            {
                vm.Vm_SlaveEndPosition.BindingTextEditor(TextEdit_SlaveEndPosition, isNumberOnly: true);
                if (vm.Vm_SlaveEndPosition != null)
                {
                    this.dxErrorProvider_SlaveEndPosition.DataSource = vm.Vm_SlaveEndPosition;
                    this.dxErrorProvider_SlaveEndPosition.ContainerControl = this;
                }
            }

            // MasterStart,EndPosition設定為唯讀
            TextEdit_MasterStartPosition.ReadOnly = true;
            TextEdit_MasterEndPosition.ReadOnly = true;

            // 依編輯模式決定是否顯示Cam頁籤
            this.XtraTabPage_Cam.PageVisible = vm.IsCamPageEdit;

            // Binding 警戒上下限設定使用者介面
            this.XtraUserControl_WarningLimitSetting1.SetModel(vm.VmWarningLimitSetting);
        }

        /// <summary>
        ///Function : SimpleButton_Ok_Click
        /// </summary>
        private void SimpleButton_Ok_Click(object sender, EventArgs e)
        {
            //Check Data valid
            try
            {
                // Check reports invalid data by throwing; if it returns, the OK button's
                // DialogResult closes the dialog with OK.
                VModel.Check();
            }
            catch (Exception ex)
            {
                //NG時，設定DialogResult為None
                this.DialogResult = System.Windows.Forms.DialogResult.None;
                // Setting DialogResult to None just before this stops the OK button's own result
                // from closing the dialog, so the user can correct the input.
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        ///Function : SimpleButton_Cancel_Click
        /// </summary>
        private void SimpleButton_Cancel_Click(object sender, EventArgs e)
        {
            // The Cancel button already carries DialogResult.Cancel, so the dialog ends with
            // Cancel, and OnClosed then disposes it.
            this.Close();
        }
    }
}
