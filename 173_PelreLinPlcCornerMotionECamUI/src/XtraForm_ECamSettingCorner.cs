/*
 * Binds one view model to a tabbed dialog and checks its values before the dialog may close. The
 * constructor stores the view model, builds the controls and then wires each non-null view model
 * part to its editor. The wired parts are the name, item ID, master and slave start and end
 * positions, the format radio choices with their element fields, and the warning-limit control.
 * The OK handler runs the view model's checks and either lets the form close with OK or holds it
 * open.
 */
using System;
using System.Windows.Forms;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI;
using PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel;

namespace PelreLin.Plc.Corner.Motion.ECam.UI
{
    internal partial class XtraForm_ECamSettingCorner : DevExpress.XtraEditors.XtraForm
    {
        internal XtraForm_ECamSettingCorner(ViewModel_XtraForm_ECamSettingCorner vModel)
        {
            // VModel must be set before BindingObject runs, and InitializeComponent must run
            // before it too, because BindingObject reads the view model and attaches it to the
            // controls that InitializeComponent creates.
            VModel = vModel;
            InitializeComponent();
            BindingObject();
        }

        /// <summary>
        /// Disposes the form as soon as it closes, including after a ShowDialog call, so its
        /// controls and error providers cannot be used once the dialog has returned.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Dispose();
            base.OnClosed(e);
        }

        /// <summary>
        /// Each view model part is optional: a null part leaves its editor unbound, and the
        /// matching error provider gets no data source.
        /// </summary>
        private void BindingObject()
        {
            var vmb = VModel;

            //Name
            if (vmb.Vm_IdentifierName != null)
            {
                vmb.Vm_IdentifierName.BindingTextEditor(TextEdit_Name, true);

                //擁有ToolTip
                if (vmb.Vm_IdentifierName != null)
                {
                    // The error provider takes its error text from the bound view model object and
                    // shows it beside the control that is bound to that object.
                    this.dxErrorProvider_Identifier.DataSource = vmb.Vm_IdentifierName;
                    this.dxErrorProvider_Identifier.ContainerControl = this;
                }
            }

            //ID
            if (vmb.Vm_CamIdModify != null)
                vmb.Vm_CamIdModify.BindingComboPar(ComboBoxEdit_ItemID, false);
            
            //Position
            if (vmb.Vm_MasterStartPosition != null)
                vmb.Vm_MasterStartPosition.BindingTextEditor(TextEdit_MasterStartPosition, true);

            if (vmb.Vm_MasterEndPosition != null)
            {
                vmb.Vm_MasterEndPosition.BindingTextEditor(TextEdit_MasterEndPosition, true);

                //擁有ToolTip
                if (vmb.Vm_MasterEndPosition != null)
                {
                    this.dxErrorProvider_MasterEndPosition.DataSource = vmb.Vm_MasterEndPosition;
                    this.dxErrorProvider_MasterEndPosition.ContainerControl = this;
                }
            }

            if (vmb.Vm_SlaveStartPosition != null)
            {
                vmb.Vm_SlaveStartPosition.BindingTextEditor(TextEdit_SlaveStartPosition, true);

                //擁有ToolTip
                if (vmb.Vm_SlaveStartPosition != null)
                {
                    this.dxErrorProvider_SlaveStartPosition.DataSource = vmb.Vm_SlaveStartPosition;
                    this.dxErrorProvider_SlaveStartPosition.ContainerControl = this;
                }
            }

            if (vmb.Vm_SlaveEndPosition != null)
            {
                vmb.Vm_SlaveEndPosition.BindingTextEditor(TextEdit_SlaveEndPosition, true);

                //擁有ToolTip
                if (vmb.Vm_SlaveEndPosition != null)
                {
                    this.dxErrorProvider_SlaveEndPosition.DataSource = vmb.Vm_SlaveEndPosition;
                    this.dxErrorProvider_SlaveEndPosition.ContainerControl = this;
                }
            }

            //取消Master開始Position可以更改值
            this.TextEdit_MasterStartPosition.ReadOnly = true;

            //Cam
            if (vmb.Vm_CompileFormat != null)
            {
                // The three check boxes share radio group 0, and each writes its own bool property
                // as soon as it changes, so the view model always holds which format is selected.
                this.checkEdit_polynomial.DataBindings.Add("EditValue", vmb.Vm_CompileFormat, "PolynomialStyleChecked", true, DataSourceUpdateMode.OnPropertyChanged, null);
                this.checkEdit_oneDim.DataBindings.Add("EditValue", vmb.Vm_CompileFormat, "OneDimensionalPointArrayStyleChecked", true, DataSourceUpdateMode.OnPropertyChanged, null);
                this.checkEdit_twoDim.DataBindings.Add("EditValue", vmb.Vm_CompileFormat, "TwoDimensionalPointArrayStyleChecked", true, DataSourceUpdateMode.OnPropertyChanged, null);
                // The first element field is enabled only while the one-dimensional format is
                // selected, and it follows that flag whenever the flag changes.
                this.textEdit_Element.DataBindings.Add("Enabled", vmb.Vm_CompileFormat, "OneDimensionalPointArrayStyleChecked", true, DataSourceUpdateMode.OnPropertyChanged, null);
                if (vmb.VmTextEdit_Element != null)
                {
                    vmb.VmTextEdit_Element.BindingTextEditor(textEdit_Element, true);

                    //擁有ToolTip
                    if (vmb.VmTextEdit_Element != null)
                    {
                        this.dxErrorProvider_Element.DataSource = vmb.VmTextEdit_Element;
                        this.dxErrorProvider_Element.ContainerControl = this;
                    }
                }
                // In the same way, the second element field is enabled only while the
                // two-dimensional format is selected.
                this.textEdit_Element2.DataBindings.Add("Enabled", vmb.Vm_CompileFormat, "TwoDimensionalPointArrayStyleChecked", true, DataSourceUpdateMode.OnPropertyChanged, null);
                if (vmb.VmTextEdit_Element2 != null)
                {
                    vmb.VmTextEdit_Element2.BindingTextEditor(textEdit_Element2, true);

                    //擁有ToolTip
                    if (vmb.VmTextEdit_Element2 != null)
                    {
                        this.dxErrorProvider_Element2.DataSource = vmb.VmTextEdit_Element2;
                        this.dxErrorProvider_Element2.ContainerControl = this;
                    }
                }
          
            }

            //Warning Limit
            this.XtraUserControl_WarningLimitSetting1.SetModel(vmb.VmWarningLimitSetting);
        }

        /// <summary>
        /// 按下OK按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButton_Ok_Click(object sender, EventArgs e)
        {
            // The OK button carries DialogResult.OK, so the form closes unless this handler sets
            // None. If Check throws, the outer catch keeps the form open and shows the message. If
            // only CheckControlPointList throws, the user chooses: No keeps the form open and Yes
            // closes it with OK.
            try
            {
                var vmb = VModel;
                //檢查
                vmb.Check();

                //檢查Control Point Value是否在範圍內
                try
                {
                    vmb.CheckControlPointList();
                }
                catch (Exception ex)
                {
                    //需詢問，是否自動刪除不在範圍內的Control Point
                    if (DisplayTool.ShowDialog(ex.Message + "\n" + ResourceECam.DoYouWantToAutoDeleteTheControlPointsThatAreNotInTheRange
                                                , ResourceGeneral.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                        DialogResult = DialogResult.None; //視窗不關閉
                    else
                        DialogResult = DialogResult.OK; //視窗關閉
                }
            }
            catch (Exception ex)
            {
                DialogResult = DialogResult.None; //視窗不關閉
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// 按下Cancle按鈕
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButton_Cancel_Click(object sender, EventArgs e)
        {
            // The Cancel button already carries DialogResult.Cancel, and this Close call ends the
            // dialog with that result.
            Close();
        }
    }
}
