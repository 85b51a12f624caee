using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.ECam.UI.ViewModel;

namespace PelreLin.Component.Motion.ECam.UI
{
    /// <summary>
    /// Dialog for creating an E-Cam: identifier, mode, unused ID and password. OK runs the view
    /// model's Check, and an error keeps the dialog open.
    /// </summary>
    public class XtraForm_NewECam : XtraForm
    {
        private readonly ViewModel_XtraForm_NewECam VModel;
        private readonly TextEdit TextEdit_Name = new TextEdit();
        private readonly ComboBoxEdit ComboBoxEdit_Mode = new ComboBoxEdit();
        private readonly ComboBoxEdit ComboBoxEdit_ID = new ComboBoxEdit();
        private readonly XtraUserControl_PasswordSetting XtraUserControl_Password = new XtraUserControl_PasswordSetting();
        private readonly SimpleButton SimpleButton_OK = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK };
        private readonly SimpleButton SimpleButton_Cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public XtraForm_NewECam(ViewModel_XtraForm_NewECam vmodel)
        {
            VModel = vmodel;
            InitializeComponent();
            VModel.Vm_IdentifierName.BindingTextEditor(TextEdit_Name, true);
            VModel.Vm_ModeNames.BindingComboPar(ComboBoxEdit_Mode, true);
            VModel.Vm_UnUsedID.BindingComboPar(ComboBoxEdit_ID, true);
            XtraUserControl_Password.SetModel(VModel.Vm_PasswordSetting);
        }

        private void InitializeComponent()
        {
            TableLayoutPanel table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };
            table.Controls.Add(new LabelControl { Text = ResourceGeneral.IdentifierName }, 0, 0);
            table.Controls.Add(TextEdit_Name, 1, 0);
            table.Controls.Add(new LabelControl { Text = "Mode" }, 0, 1);
            table.Controls.Add(ComboBoxEdit_Mode, 1, 1);
            table.Controls.Add(new LabelControl { Text = "ID" }, 0, 2);
            table.Controls.Add(ComboBoxEdit_ID, 1, 2);
            table.Controls.Add(XtraUserControl_Password, 0, 3);
            table.SetColumnSpan(XtraUserControl_Password, 2);
            table.Controls.Add(SimpleButton_OK, 0, 4);
            table.Controls.Add(SimpleButton_Cancel, 1, 4);
            SimpleButton_OK.Click += SimpleButton_OK_Click;
            Controls.Add(table);
            AcceptButton = SimpleButton_OK;
            CancelButton = SimpleButton_Cancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            AutoSize = true;
        }

        private void SimpleButton_OK_Click(object sender, EventArgs e)
        {
            try { VModel.Check(); }
            catch (Exception ex)
            {
                DialogResult = DialogResult.None;
                XtraMessageBox.Show(ex.Message);
            }
        }
    }
}
