namespace HWCONFIG.View.ToolBar.PurchasingList
{
    partial class UserControl_Switch
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置受控資源則為 true，否則為 false。</param>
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
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼
        /// 編輯器修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_Switch));
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.labelErrorMessage = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.labelBoard2 = new DevExpress.XtraEditors.LabelControl();
            this.textEditBoard2 = new DevExpress.XtraEditors.TextEdit();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.labelBoard1 = new DevExpress.XtraEditors.LabelControl();
            this.textEditBoard1 = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.labelCable4 = new DevExpress.XtraEditors.LabelControl();
            this.textEditCable4 = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.labelCable3 = new DevExpress.XtraEditors.LabelControl();
            this.textEditCable3 = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.labelCable1 = new DevExpress.XtraEditors.LabelControl();
            this.textEditCable1 = new DevExpress.XtraEditors.TextEdit();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.labelCable2 = new DevExpress.XtraEditors.LabelControl();
            this.textEditCable2 = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            this.tableLayoutPanel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBoard2.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.tableLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBoard1.Properties)).BeginInit();
            this.tableLayoutPanel8.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCable4.Properties)).BeginInit();
            this.tableLayoutPanel6.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCable3.Properties)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCable1.Properties)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCable2.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Appearance.Options.UseFont = true;
            this.groupControl1.AppearanceCaption.Options.UseFont = true;
            this.groupControl1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel11, 0, 9);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel10, 0, 8);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel9, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel8, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel7, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel6, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel5, 0, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel11
            // 
            resources.ApplyResources(this.tableLayoutPanel11, "tableLayoutPanel11");
            this.tableLayoutPanel11.Controls.Add(this.labelErrorMessage, 1, 0);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            // 
            // labelErrorMessage
            // 
            this.labelErrorMessage.Appearance.ForeColor = System.Drawing.Color.Red;
            this.labelErrorMessage.Appearance.Options.UseForeColor = true;
            resources.ApplyResources(this.labelErrorMessage, "labelErrorMessage");
            this.labelErrorMessage.Name = "labelErrorMessage";
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(this.tableLayoutPanel10, "tableLayoutPanel10");
            this.tableLayoutPanel10.Controls.Add(this.labelBoard2, 1, 0);
            this.tableLayoutPanel10.Controls.Add(this.textEditBoard2, 2, 0);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // labelBoard2
            // 
            resources.ApplyResources(this.labelBoard2, "labelBoard2");
            this.labelBoard2.Name = "labelBoard2";
            // 
            // textEditBoard2
            // 
            resources.ApplyResources(this.textEditBoard2, "textEditBoard2");
            this.textEditBoard2.MenuManager = this.barManager;
            this.textEditBoard2.Name = "textEditBoard2";
            this.textEditBoard2.Properties.Appearance.Options.UseFont = true;
            this.textEditBoard2.Properties.Appearance.Options.UseTextOptions = true;
            this.textEditBoard2.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.textEditBoard2.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.textEditBoard2.Properties.Mask.EditMask = resources.GetString("textEditBoard2.Properties.Mask.EditMask");
            this.textEditBoard2.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditBoard2.Properties.Mask.MaskType")));
            this.textEditBoard2.Properties.NullValuePrompt = resources.GetString("textEditBoard2.Properties.NullValuePrompt");
            this.textEditBoard2.EditValueChanged += new System.EventHandler(this.TextEditBBoard_EditValueChanged);
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager;
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.Controls.Add(this.labelBoard1, 1, 0);
            this.tableLayoutPanel9.Controls.Add(this.textEditBoard1, 2, 0);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // labelBoard1
            // 
            resources.ApplyResources(this.labelBoard1, "labelBoard1");
            this.labelBoard1.Name = "labelBoard1";
            // 
            // textEditBoard1
            // 
            resources.ApplyResources(this.textEditBoard1, "textEditBoard1");
            this.textEditBoard1.MenuManager = this.barManager;
            this.textEditBoard1.Name = "textEditBoard1";
            this.textEditBoard1.Properties.Appearance.Options.UseFont = true;
            this.textEditBoard1.Properties.Appearance.Options.UseTextOptions = true;
            this.textEditBoard1.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.textEditBoard1.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.textEditBoard1.Properties.Mask.EditMask = resources.GetString("textEditBoard1.Properties.Mask.EditMask");
            this.textEditBoard1.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditBoard1.Properties.Mask.MaskType")));
            this.textEditBoard1.Properties.NullValuePrompt = resources.GetString("textEditBoard1.Properties.NullValuePrompt");
            this.textEditBoard1.EditValueChanged += new System.EventHandler(this.TextEditBBoard_EditValueChanged);
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.labelControl3, 1, 0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.labelCable4, 1, 0);
            this.tableLayoutPanel7.Controls.Add(this.textEditCable4, 2, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // labelCable4
            // 
            resources.ApplyResources(this.labelCable4, "labelCable4");
            this.labelCable4.Name = "labelCable4";
            // 
            // textEditCable4
            // 
            resources.ApplyResources(this.textEditCable4, "textEditCable4");
            this.textEditCable4.MenuManager = this.barManager;
            this.textEditCable4.Name = "textEditCable4";
            this.textEditCable4.Properties.Appearance.Options.UseFont = true;
            this.textEditCable4.Properties.Appearance.Options.UseTextOptions = true;
            this.textEditCable4.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.textEditCable4.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.textEditCable4.Properties.Mask.EditMask = resources.GetString("textEditCable4.Properties.Mask.EditMask");
            this.textEditCable4.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditCable4.Properties.Mask.MaskType")));
            this.textEditCable4.Properties.NullValuePrompt = resources.GetString("textEditCable4.Properties.NullValuePrompt");
            this.textEditCable4.EditValueChanged += new System.EventHandler(this.TextEditCable_EditValueChanged);
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.labelCable3, 1, 0);
            this.tableLayoutPanel6.Controls.Add(this.textEditCable3, 2, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // labelCable3
            // 
            resources.ApplyResources(this.labelCable3, "labelCable3");
            this.labelCable3.Name = "labelCable3";
            // 
            // textEditCable3
            // 
            resources.ApplyResources(this.textEditCable3, "textEditCable3");
            this.textEditCable3.MenuManager = this.barManager;
            this.textEditCable3.Name = "textEditCable3";
            this.textEditCable3.Properties.Appearance.Options.UseFont = true;
            this.textEditCable3.Properties.Appearance.Options.UseTextOptions = true;
            this.textEditCable3.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.textEditCable3.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.textEditCable3.Properties.Mask.EditMask = resources.GetString("textEditCable3.Properties.Mask.EditMask");
            this.textEditCable3.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditCable3.Properties.Mask.MaskType")));
            this.textEditCable3.Properties.NullValuePrompt = resources.GetString("textEditCable3.Properties.NullValuePrompt");
            this.textEditCable3.EditValueChanged += new System.EventHandler(this.TextEditCable_EditValueChanged);
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.labelControl2, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelControl1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.textEdit1, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // textEdit1
            // 
            resources.ApplyResources(this.textEdit1, "textEdit1");
            this.textEdit1.MenuManager = this.barManager;
            this.textEdit1.Name = "textEdit1";
            this.textEdit1.Properties.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("textEdit1.Properties.Appearance.Font")));
            this.textEdit1.Properties.Appearance.Options.UseFont = true;
            this.textEdit1.Properties.Appearance.Options.UseTextOptions = true;
            this.textEdit1.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.textEdit1.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.textEdit1.Properties.Mask.EditMask = resources.GetString("textEdit1.Properties.Mask.EditMask");
            this.textEdit1.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEdit1.Properties.Mask.MaskType")));
            this.textEdit1.Properties.NullValuePrompt = resources.GetString("textEdit1.Properties.NullValuePrompt");
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.labelCable1, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.textEditCable1, 2, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // labelCable1
            // 
            resources.ApplyResources(this.labelCable1, "labelCable1");
            this.labelCable1.Name = "labelCable1";
            // 
            // textEditCable1
            // 
            resources.ApplyResources(this.textEditCable1, "textEditCable1");
            this.textEditCable1.MenuManager = this.barManager;
            this.textEditCable1.Name = "textEditCable1";
            this.textEditCable1.Properties.Appearance.Options.UseFont = true;
            this.textEditCable1.Properties.Appearance.Options.UseTextOptions = true;
            this.textEditCable1.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.textEditCable1.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.textEditCable1.Properties.Mask.EditMask = resources.GetString("textEditCable1.Properties.Mask.EditMask");
            this.textEditCable1.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditCable1.Properties.Mask.MaskType")));
            this.textEditCable1.Properties.NullValuePrompt = resources.GetString("textEditCable1.Properties.NullValuePrompt");
            this.textEditCable1.EditValueChanged += new System.EventHandler(this.TextEditCable_EditValueChanged);
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.labelCable2, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.textEditCable2, 2, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // labelCable2
            // 
            resources.ApplyResources(this.labelCable2, "labelCable2");
            this.labelCable2.Name = "labelCable2";
            // 
            // textEditCable2
            // 
            resources.ApplyResources(this.textEditCable2, "textEditCable2");
            this.textEditCable2.MenuManager = this.barManager;
            this.textEditCable2.Name = "textEditCable2";
            this.textEditCable2.Properties.Appearance.Options.UseFont = true;
            this.textEditCable2.Properties.Appearance.Options.UseTextOptions = true;
            this.textEditCable2.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.textEditCable2.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.textEditCable2.Properties.Mask.EditMask = resources.GetString("textEditCable2.Properties.Mask.EditMask");
            this.textEditCable2.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("textEditCable2.Properties.Mask.MaskType")));
            this.textEditCable2.Properties.NullValuePrompt = resources.GetString("textEditCable2.Properties.NullValuePrompt");
            this.textEditCable2.EditValueChanged += new System.EventHandler(this.TextEditCable_EditValueChanged);
            // 
            // UserControl_Switch
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_Switch";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel11.ResumeLayout(false);
            this.tableLayoutPanel11.PerformLayout();
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBoard2.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            this.tableLayoutPanel9.ResumeLayout(false);
            this.tableLayoutPanel9.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBoard1.Properties)).EndInit();
            this.tableLayoutPanel8.ResumeLayout(false);
            this.tableLayoutPanel8.PerformLayout();
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel7.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCable4.Properties)).EndInit();
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCable3.Properties)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCable1.Properties)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCable2.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.TextEdit textEdit1;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.TextEdit textEditCable1;
        private DevExpress.XtraEditors.TextEdit textEditCable2;
        private DevExpress.XtraEditors.LabelControl labelCable4;
        private DevExpress.XtraEditors.LabelControl labelCable3;
        private DevExpress.XtraEditors.LabelControl labelCable2;
        private DevExpress.XtraEditors.LabelControl labelCable1;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.TextEdit textEditBoard1;
        private DevExpress.XtraEditors.LabelControl labelBoard1;
        private DevExpress.XtraEditors.TextEdit textEditCable4;
        private DevExpress.XtraEditors.TextEdit textEditCable3;
        private DevExpress.XtraEditors.LabelControl labelErrorMessage;
        private DevExpress.XtraEditors.TextEdit textEditBoard2;
        private DevExpress.XtraEditors.LabelControl labelBoard2;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
    }
}
