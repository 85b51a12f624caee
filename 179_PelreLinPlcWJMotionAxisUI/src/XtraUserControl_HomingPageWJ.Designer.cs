using DevExpress.XtraEditors;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraUserControl_HomingPageWJ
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

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_HomingPageWJ));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_HomingMode = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Velocity1 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Velocity2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Velocity1Unit = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Velocity2Unit = new DevExpress.XtraEditors.LabelControl();
            this.ComboBoxEdit_ModeSelect = new DevExpress.XtraEditors.ComboBoxEdit();
            this.TextEdit_Velocity1 = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_Velocity2 = new DevExpress.XtraEditors.TextEdit();
            this.TextEdit_Velocity1RPM = new DevExpress.XtraEditors.TextEdit();
            this.LabelControl_Velocity1Unit2 = new DevExpress.XtraEditors.LabelControl();
            this.LabelControl_Velocity2Unit2 = new DevExpress.XtraEditors.LabelControl();
            this.TextEdit_Velocity2RPM = new DevExpress.XtraEditors.TextEdit();
            this.PictureEdit_Convert = new DevExpress.XtraEditors.PictureEdit();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.xtraUserControl_HomingDocmentChanged1 = new PelreLin.Component.Motion.Axis.UI.View.XtraUserControl_HomingDocmentChanged();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_ModeSelect.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity1RPM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity2RPM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureEdit_Convert.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_HomingMode, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Velocity1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Velocity2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Velocity1Unit, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Velocity2Unit, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.ComboBoxEdit_ModeSelect, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_Velocity1, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_Velocity2, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_Velocity1RPM, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Velocity1Unit2, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this.LabelControl_Velocity2Unit2, 5, 2);
            this.tableLayoutPanel1.Controls.Add(this.TextEdit_Velocity2RPM, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.PictureEdit_Convert, 3, 1);
            this.tableLayoutPanel1.Controls.Add(this.pictureEdit1, 3, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // LabelControl_HomingMode
            // 
            resources.ApplyResources(this.LabelControl_HomingMode, "LabelControl_HomingMode");
            this.LabelControl_HomingMode.Name = "LabelControl_HomingMode";
            // 
            // LabelControl_Velocity1
            // 
            resources.ApplyResources(this.LabelControl_Velocity1, "LabelControl_Velocity1");
            this.LabelControl_Velocity1.Name = "LabelControl_Velocity1";
            // 
            // LabelControl_Velocity2
            // 
            resources.ApplyResources(this.LabelControl_Velocity2, "LabelControl_Velocity2");
            this.LabelControl_Velocity2.Name = "LabelControl_Velocity2";
            // 
            // LabelControl_Velocity1Unit
            // 
            resources.ApplyResources(this.LabelControl_Velocity1Unit, "LabelControl_Velocity1Unit");
            this.LabelControl_Velocity1Unit.Name = "LabelControl_Velocity1Unit";
            // 
            // LabelControl_Velocity2Unit
            // 
            resources.ApplyResources(this.LabelControl_Velocity2Unit, "LabelControl_Velocity2Unit");
            this.LabelControl_Velocity2Unit.Name = "LabelControl_Velocity2Unit";
            // 
            // ComboBoxEdit_ModeSelect
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.ComboBoxEdit_ModeSelect, 2);
            resources.ApplyResources(this.ComboBoxEdit_ModeSelect, "ComboBoxEdit_ModeSelect");
            this.ComboBoxEdit_ModeSelect.Name = "ComboBoxEdit_ModeSelect";
            this.ComboBoxEdit_ModeSelect.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_ModeSelect.Properties.Buttons"))))});
            this.ComboBoxEdit_ModeSelect.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // TextEdit_Velocity1
            // 
            resources.ApplyResources(this.TextEdit_Velocity1, "TextEdit_Velocity1");
            this.TextEdit_Velocity1.Name = "TextEdit_Velocity1";
            this.TextEdit_Velocity1.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_Velocity2
            // 
            resources.ApplyResources(this.TextEdit_Velocity2, "TextEdit_Velocity2");
            this.TextEdit_Velocity2.Name = "TextEdit_Velocity2";
            this.TextEdit_Velocity2.Properties.ValidateOnEnterKey = true;
            // 
            // TextEdit_Velocity1RPM
            // 
            resources.ApplyResources(this.TextEdit_Velocity1RPM, "TextEdit_Velocity1RPM");
            this.TextEdit_Velocity1RPM.Name = "TextEdit_Velocity1RPM";
            this.TextEdit_Velocity1RPM.Properties.ValidateOnEnterKey = true;
            // 
            // LabelControl_Velocity1Unit2
            // 
            resources.ApplyResources(this.LabelControl_Velocity1Unit2, "LabelControl_Velocity1Unit2");
            this.LabelControl_Velocity1Unit2.Name = "LabelControl_Velocity1Unit2";
            // 
            // LabelControl_Velocity2Unit2
            // 
            resources.ApplyResources(this.LabelControl_Velocity2Unit2, "LabelControl_Velocity2Unit2");
            this.LabelControl_Velocity2Unit2.Name = "LabelControl_Velocity2Unit2";
            // 
            // TextEdit_Velocity2RPM
            // 
            resources.ApplyResources(this.TextEdit_Velocity2RPM, "TextEdit_Velocity2RPM");
            this.TextEdit_Velocity2RPM.Name = "TextEdit_Velocity2RPM";
            this.TextEdit_Velocity2RPM.Properties.ValidateOnEnterKey = true;
            // 
            // PictureEdit_Convert
            // 
            resources.ApplyResources(this.PictureEdit_Convert, "PictureEdit_Convert");
            this.PictureEdit_Convert.Name = "PictureEdit_Convert";
            this.PictureEdit_Convert.Properties.AllowFocused = false;
            this.PictureEdit_Convert.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // pictureEdit1
            // 
            resources.ApplyResources(this.pictureEdit1, "pictureEdit1");
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.AllowFocused = false;
            this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.xtraUserControl_HomingDocmentChanged1, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // xtraUserControl_HomingDocmentChanged1
            // 
            resources.ApplyResources(this.xtraUserControl_HomingDocmentChanged1, "xtraUserControl_HomingDocmentChanged1");
            this.xtraUserControl_HomingDocmentChanged1.Name = "xtraUserControl_HomingDocmentChanged1";
            // 
            // XtraUserControl_HomingPageWJ
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "XtraUserControl_HomingPageWJ";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_ModeSelect.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity1RPM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_Velocity2RPM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PictureEdit_Convert.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private LabelControl LabelControl_HomingMode;
        private LabelControl LabelControl_Velocity1;
        private LabelControl LabelControl_Velocity2;
        private LabelControl LabelControl_Velocity1Unit;
        private LabelControl LabelControl_Velocity2Unit;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_ModeSelect;
        private DevExpress.XtraEditors.TextEdit TextEdit_Velocity1;
        private DevExpress.XtraEditors.TextEdit TextEdit_Velocity2;
        private DevExpress.XtraEditors.TextEdit TextEdit_Velocity1RPM;
        private LabelControl LabelControl_Velocity1Unit2;
        private LabelControl LabelControl_Velocity2Unit2;
        private DevExpress.XtraEditors.TextEdit TextEdit_Velocity2RPM;
        private DevExpress.XtraEditors.PictureEdit PictureEdit_Convert;
        private PelreLin.Component.Motion.Axis.UI.View.XtraUserControl_HomingDocmentChanged xtraUserControl_HomingDocmentChanged1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
    }
}
