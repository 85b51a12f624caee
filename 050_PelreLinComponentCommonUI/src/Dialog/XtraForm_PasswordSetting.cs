using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;
using System;
using System.Windows.Forms;

namespace PelreLin.Component.Common.UI.Dialog
{
    /// <summary>
    /// Dialog around XtraUserControl_PasswordSetting: OK closes it only when the two entries
    /// match (the view model's check), else the dialog stays open with the reason.
    /// </summary>
    public class XtraForm_PasswordSetting : DevExpress.XtraEditors.XtraForm
    {
        private readonly ViewModel_XtraUserControl_PasswordSetting VModel;
        private XtraUserControl_PasswordSetting UserControl_PasswordSetting;
        private FlowLayoutPanel Panel_Buttons;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_OK;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Cancel;

        public XtraForm_PasswordSetting(ViewModel_XtraUserControl_PasswordSetting vModel)
        {
            VModel = vModel;
            InitializeComponent();
            UserControl_PasswordSetting.SetModel(VModel);
        }

        private void SimpleButton_OK_Click(object sender, EventArgs e)
        {
            try
            {
                VModel.IsPasswordValid();
            }
            catch (Exception ex)
            {
                DialogResult = DialogResult.None;
                DisplayTool.MessageBox(ex.Message, ResourceGeneral.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void InitializeComponent()
        {
            UserControl_PasswordSetting = new XtraUserControl_PasswordSetting();
            Panel_Buttons = new FlowLayoutPanel();
            SimpleButton_OK = new DevExpress.XtraEditors.SimpleButton();
            SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            SuspendLayout();

            UserControl_PasswordSetting.Dock = DockStyle.Fill;
            SimpleButton_OK.Text = "OK";
            SimpleButton_OK.DialogResult = DialogResult.OK;
            SimpleButton_OK.Click += SimpleButton_OK_Click;
            SimpleButton_Cancel.Text = "Cancel";
            SimpleButton_Cancel.DialogResult = DialogResult.Cancel;
            Panel_Buttons.Dock = DockStyle.Bottom;
            Panel_Buttons.FlowDirection = FlowDirection.RightToLeft;
            Panel_Buttons.AutoSize = true;
            Panel_Buttons.Controls.Add(SimpleButton_Cancel);
            Panel_Buttons.Controls.Add(SimpleButton_OK);

            AcceptButton = SimpleButton_OK;
            CancelButton = SimpleButton_Cancel;
            ClientSize = new System.Drawing.Size(360, 160);
            Controls.Add(UserControl_PasswordSetting);
            Controls.Add(Panel_Buttons);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "XtraForm_PasswordSetting";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
