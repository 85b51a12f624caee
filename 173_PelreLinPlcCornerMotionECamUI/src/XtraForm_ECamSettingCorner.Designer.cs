namespace PelreLin.Plc.Corner.Motion.ECam.UI
{
    partial class XtraForm_ECamSettingCorner
    {
        /// <summary>
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form 設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法 - 不要使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_ECamSettingCorner));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.GroupControl_Dimensions = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_MasterStartPosition = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_SlaveStartPosition = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_MasterEndPosition = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_SlaveEndPosition = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_MasterStartPosition = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_SlaveStartPosition = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_MasterEndPosition = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_SlaveEndPosition = new DevExpress.XtraEditors.TextEdit();
            this.GroupControl_CompileFormat = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.checkEdit_polynomial = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_oneDim = new DevExpress.XtraEditors.CheckEdit();
            this.checkEdit_twoDim = new DevExpress.XtraEditors.CheckEdit();
            this.LabelControl_Element = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Element2 = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_Element = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_Element2 = new DevExpress.XtraEditors.TextEdit();
            this.XtraTabControl_Cam = new DevExpress.XtraTab.XtraTabControl();
            this.XtraTabPage_Common = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Name = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Name = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_ItemID = new DevExpress.XtraEditors.LabelControl();
            this.ComboBoxEdit_ItemID = new DevExpress.XtraEditors.ComboBoxEdit();
            this.XtraTabPage_Cam = new DevExpress.XtraTab.XtraTabPage();
            this.XtraTabPage_WarningLimit = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.XtraUserControl_WarningLimitSetting1 = new PelreLin.Component.Motion.ECam.UI.UserControl.XtraUserControl_WarningLimitSetting();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.SimpleButton_Ok = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.dxErrorProvider_MasterEndPosition = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_SlaveStartPosition = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_SlaveEndPosition = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_Element = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_Element2 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.dxErrorProvider_Identifier = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Dimensions)).BeginInit();
            this.GroupControl_Dimensions.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterStartPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_SlaveStartPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterEndPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_SlaveEndPosition.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_CompileFormat)).BeginInit();
            this.GroupControl_CompileFormat.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_polynomial.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_oneDim.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_twoDim.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Element.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Element2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl_Cam)).BeginInit();
            this.XtraTabControl_Cam.SuspendLayout();
            this.XtraTabPage_Common.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_ItemID.Properties)).BeginInit();
            this.XtraTabPage_Cam.SuspendLayout();
            this.XtraTabPage_WarningLimit.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_MasterEndPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_SlaveStartPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_SlaveEndPosition)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Element)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Element2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Identifier)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.GroupControl_Dimensions, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.GroupControl_CompileFormat, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // GroupControl_Dimensions
            // 
            this.GroupControl_Dimensions.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.GroupControl_Dimensions, "GroupControl_Dimensions");
            this.GroupControl_Dimensions.GroupStyle = DevExpress.Utils.GroupStyle.Title;
            this.GroupControl_Dimensions.Name = "GroupControl_Dimensions";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_MasterStartPosition, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_SlaveStartPosition, 0, 2);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_MasterEndPosition, 2, 1);
            this.tableLayoutPanel2.Controls.Add(this.LabelControl_SlaveEndPosition, 2, 2);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_MasterStartPosition, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_SlaveStartPosition, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_MasterEndPosition, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this.TextEdit_SlaveEndPosition, 3, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // LabelControl_MasterStartPosition
            // 
            resources.ApplyResources(this.LabelControl_MasterStartPosition, "LabelControl_MasterStartPosition");
            this.LabelControl_MasterStartPosition.Name = "LabelControl_MasterStartPosition";
            // 
            // LabelControl_SlaveStartPosition
            // 
            resources.ApplyResources(this.LabelControl_SlaveStartPosition, "LabelControl_SlaveStartPosition");
            this.LabelControl_SlaveStartPosition.Name = "LabelControl_SlaveStartPosition";
            // 
            // LabelControl_MasterEndPosition
            // 
            resources.ApplyResources(this.LabelControl_MasterEndPosition, "LabelControl_MasterEndPosition");
            this.LabelControl_MasterEndPosition.Name = "LabelControl_MasterEndPosition";
            // 
            // LabelControl_SlaveEndPosition
            // 
            resources.ApplyResources(this.LabelControl_SlaveEndPosition, "LabelControl_SlaveEndPosition");
            this.LabelControl_SlaveEndPosition.Name = "LabelControl_SlaveEndPosition";
            // 
            // TextEdit_MasterStartPosition
            // 
            resources.ApplyResources(this.TextEdit_MasterStartPosition, "TextEdit_MasterStartPosition");
            this.TextEdit_MasterStartPosition.Name = "TextEdit_MasterStartPosition";
            this.TextEdit_MasterStartPosition.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_SlaveStartPosition
            // 
            resources.ApplyResources(this.TextEdit_SlaveStartPosition, "TextEdit_SlaveStartPosition");
            this.TextEdit_SlaveStartPosition.Name = "TextEdit_SlaveStartPosition";
            this.TextEdit_SlaveStartPosition.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_MasterEndPosition
            // 
            resources.ApplyResources(this.TextEdit_MasterEndPosition, "TextEdit_MasterEndPosition");
            this.TextEdit_MasterEndPosition.Name = "TextEdit_MasterEndPosition";
            this.TextEdit_MasterEndPosition.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_SlaveEndPosition
            // 
            resources.ApplyResources(this.TextEdit_SlaveEndPosition, "TextEdit_SlaveEndPosition");
            this.TextEdit_SlaveEndPosition.Name = "TextEdit_SlaveEndPosition";
            this.TextEdit_SlaveEndPosition.Properties.ValidateOnEnterKey = true;
            // 
            // GroupControl_CompileFormat
            // 
            this.GroupControl_CompileFormat.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.GroupControl_CompileFormat, "GroupControl_CompileFormat");
            this.GroupControl_CompileFormat.GroupStyle = DevExpress.Utils.GroupStyle.Title;
            this.GroupControl_CompileFormat.Name = "GroupControl_CompileFormat";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.checkEdit_polynomial, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.checkEdit_oneDim, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.checkEdit_twoDim, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_Element, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_Element2, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.textEdit_Element, 2, 1);
            this.tableLayoutPanel3.Controls.Add(this.textEdit_Element2, 2, 2);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // checkEdit_polynomial
            // 
            resources.ApplyResources(this.checkEdit_polynomial, "checkEdit_polynomial");
            this.checkEdit_polynomial.Name = "checkEdit_polynomial";
            this.checkEdit_polynomial.Properties.Caption = resources.GetString("checkEdit_polynomial.Properties.Caption");
            this.checkEdit_polynomial.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.checkEdit_polynomial.Properties.RadioGroupIndex = 0;
            this.checkEdit_polynomial.TabStop = false;
            // 
            // checkEdit_oneDim
            // 
            resources.ApplyResources(this.checkEdit_oneDim, "checkEdit_oneDim");
            this.checkEdit_oneDim.Name = "checkEdit_oneDim";
            this.checkEdit_oneDim.Properties.Caption = resources.GetString("checkEdit_oneDim.Properties.Caption");
            this.checkEdit_oneDim.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.checkEdit_oneDim.Properties.RadioGroupIndex = 0;
            this.checkEdit_oneDim.TabStop = false;
            // 
            // checkEdit_twoDim
            // 
            resources.ApplyResources(this.checkEdit_twoDim, "checkEdit_twoDim");
            this.checkEdit_twoDim.Name = "checkEdit_twoDim";
            this.checkEdit_twoDim.Properties.Caption = resources.GetString("checkEdit_twoDim.Properties.Caption");
            this.checkEdit_twoDim.Properties.CheckBoxOptions.Style = DevExpress.XtraEditors.Controls.CheckBoxStyle.Radio;
            this.checkEdit_twoDim.Properties.RadioGroupIndex = 0;
            this.checkEdit_twoDim.TabStop = false;
            // 
            // LabelControl_Element
            // 
            resources.ApplyResources(this.LabelControl_Element, "LabelControl_Element");
            this.LabelControl_Element.Name = "LabelControl_Element";
            // 
            // LabelControl_Element2
            // 
            resources.ApplyResources(this.LabelControl_Element2, "LabelControl_Element2");
            this.LabelControl_Element2.Name = "LabelControl_Element2";
            // 
            // textEdit_Element
            // 
            resources.ApplyResources(this.textEdit_Element, "textEdit_Element");
            this.textEdit_Element.Name = "textEdit_Element";
            this.textEdit_Element.Properties.ValidateOnEnterKey = true;
            // 
            // textEdit_Element2
            // 
            resources.ApplyResources(this.textEdit_Element2, "textEdit_Element2");
            this.textEdit_Element2.Name = "textEdit_Element2";
            this.textEdit_Element2.Properties.ValidateOnEnterKey = true;
            // 
            // XtraTabControl_Cam
            // 
            resources.ApplyResources(this.XtraTabControl_Cam, "XtraTabControl_Cam");
            this.XtraTabControl_Cam.Name = "XtraTabControl_Cam";
            this.XtraTabControl_Cam.SelectedTabPage = this.XtraTabPage_Common;
            this.XtraTabControl_Cam.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.XtraTabPage_Common,
            this.XtraTabPage_Cam,
            this.XtraTabPage_WarningLimit});
            // 
            // XtraTabPage_Common
            // 
            this.XtraTabPage_Common.Controls.Add(this.tableLayoutPanel6);
            this.XtraTabPage_Common.Name = "XtraTabPage_Common";
            resources.ApplyResources(this.XtraTabPage_Common, "XtraTabPage_Common");
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel7, 1, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.LabelControl_Name, 0, 0);
            this.tableLayoutPanel7.Controls.Add(this.TextEdit_Name, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.LabelControl_ItemID, 0, 1);
            this.tableLayoutPanel7.Controls.Add(this.ComboBoxEdit_ItemID, 1, 1);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // LabelControl_Name
            // 
            resources.ApplyResources(this.LabelControl_Name, "LabelControl_Name");
            this.LabelControl_Name.Name = "LabelControl_Name";
            // 
            // TextEdit_Name
            // 
            resources.ApplyResources(this.TextEdit_Name, "TextEdit_Name");
            this.TextEdit_Name.Name = "TextEdit_Name";
            this.TextEdit_Name.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_ItemID
            // 
            resources.ApplyResources(this.LabelControl_ItemID, "LabelControl_ItemID");
            this.LabelControl_ItemID.Name = "LabelControl_ItemID";
            // 
            // ComboBoxEdit_ItemID
            // 
            resources.ApplyResources(this.ComboBoxEdit_ItemID, "ComboBoxEdit_ItemID");
            this.ComboBoxEdit_ItemID.Name = "ComboBoxEdit_ItemID";
            this.ComboBoxEdit_ItemID.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_ItemID.Properties.Buttons"))))});
            this.ComboBoxEdit_ItemID.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // XtraTabPage_Cam
            // 
            this.XtraTabPage_Cam.Controls.Add(this.tableLayoutPanel1);
            this.XtraTabPage_Cam.Name = "XtraTabPage_Cam";
            resources.ApplyResources(this.XtraTabPage_Cam, "XtraTabPage_Cam");
            // 
            // XtraTabPage_WarningLimit
            // 
            this.XtraTabPage_WarningLimit.Controls.Add(this.tableLayoutPanel4);
            this.XtraTabPage_WarningLimit.Name = "XtraTabPage_WarningLimit";
            resources.ApplyResources(this.XtraTabPage_WarningLimit, "XtraTabPage_WarningLimit");
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.XtraUserControl_WarningLimitSetting1, 1, 1);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // XtraUserControl_WarningLimitSetting1
            // 
            resources.ApplyResources(this.XtraUserControl_WarningLimitSetting1, "XtraUserControl_WarningLimitSetting1");
            this.XtraUserControl_WarningLimitSetting1.Name = "XtraUserControl_WarningLimitSetting1";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.SimpleButton_Ok, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.SimpleButton_Cancel, 3, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // SimpleButton_Ok
            // 
            this.SimpleButton_Ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.SimpleButton_Ok, "SimpleButton_Ok");
            this.SimpleButton_Ok.Name = "SimpleButton_Ok";
            this.SimpleButton_Ok.Click += new System.EventHandler(this.SimpleButton_Ok_Click);
            // 
            // SimpleButton_Cancel
            // 
            this.SimpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.SimpleButton_Cancel, "SimpleButton_Cancel");
            this.SimpleButton_Cancel.Name = "SimpleButton_Cancel";
            this.SimpleButton_Cancel.Click += new System.EventHandler(this.SimpleButton_Cancel_Click);
            // 
            // dxErrorProvider_MasterEndPosition
            // 
            this.dxErrorProvider_MasterEndPosition.ContainerControl = this;
            // 
            // dxErrorProvider_SlaveStartPosition
            // 
            this.dxErrorProvider_SlaveStartPosition.ContainerControl = this;
            // 
            // dxErrorProvider_SlaveEndPosition
            // 
            this.dxErrorProvider_SlaveEndPosition.ContainerControl = this;
            // 
            // dxErrorProvider_Element
            // 
            this.dxErrorProvider_Element.ContainerControl = this;
            // 
            // dxErrorProvider_Element2
            // 
            this.dxErrorProvider_Element2.ContainerControl = this;
            // 
            // dxErrorProvider_Identifier
            // 
            this.dxErrorProvider_Identifier.ContainerControl = this;
            // 
            // XtraForm_ECamSettingCorner
            // 
            this.AcceptButton = this.SimpleButton_Ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.XtraTabControl_Cam);
            this.Controls.Add(this.tableLayoutPanel5);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XtraForm_ECamSettingCorner";
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_Dimensions)).EndInit();
            this.GroupControl_Dimensions.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterStartPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_SlaveStartPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_MasterEndPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_SlaveEndPosition.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupControl_CompileFormat)).EndInit();
            this.GroupControl_CompileFormat.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_polynomial.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_oneDim.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_twoDim.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Element.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_Element2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl_Cam)).EndInit();
            this.XtraTabControl_Cam.ResumeLayout(false);
            this.XtraTabPage_Common.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Name.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_ItemID.Properties)).EndInit();
            this.XtraTabPage_Cam.ResumeLayout(false);
            this.XtraTabPage_WarningLimit.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_MasterEndPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_SlaveStartPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_SlaveEndPosition)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Element)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Element2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider_Identifier)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private PelreLin.Plc.Corner.Motion.ECam.UI.ViewModel.ViewModel_XtraForm_ECamSettingCorner VModel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.GroupControl GroupControl_Dimensions;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl LabelControl_MasterStartPosition;
        private DevExpress.XtraEditors.LabelControl LabelControl_SlaveStartPosition;
        private DevExpress.XtraEditors.LabelControl LabelControl_MasterEndPosition;
        private DevExpress.XtraEditors.LabelControl LabelControl_SlaveEndPosition;
        private DevExpress.XtraEditors.TextEdit TextEdit_MasterStartPosition;
        private DevExpress.XtraEditors.TextEdit TextEdit_SlaveStartPosition;
        private DevExpress.XtraEditors.TextEdit TextEdit_MasterEndPosition;
        private DevExpress.XtraEditors.TextEdit TextEdit_SlaveEndPosition;
        private DevExpress.XtraEditors.GroupControl GroupControl_CompileFormat;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraTab.XtraTabControl XtraTabControl_Cam;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_Common;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_Cam;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Ok;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Cancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private DevExpress.XtraEditors.LabelControl LabelControl_Name;
        private DevExpress.XtraEditors.TextEdit TextEdit_Name;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private DevExpress.XtraEditors.LabelControl LabelControl_ItemID;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_ItemID;
        private DevExpress.XtraEditors.CheckEdit checkEdit_polynomial;
        private DevExpress.XtraEditors.CheckEdit checkEdit_oneDim;
        private DevExpress.XtraEditors.CheckEdit checkEdit_twoDim;
        private DevExpress.XtraEditors.LabelControl LabelControl_Element;
        private DevExpress.XtraEditors.LabelControl LabelControl_Element2;
        private DevExpress.XtraEditors.TextEdit textEdit_Element;
        private DevExpress.XtraEditors.TextEdit textEdit_Element2;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_MasterEndPosition;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_SlaveStartPosition;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_SlaveEndPosition;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_Element;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_Element2;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider_Identifier;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_WarningLimit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private Component.Motion.ECam.UI.UserControl.XtraUserControl_WarningLimitSetting XtraUserControl_WarningLimitSetting1;
    }
}
