namespace Obledex.Diagram.EIP.NetworkView
{
    partial class UserControl_DataExchangeSettingGeneral
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_DataExchangeSettingGeneral));
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControlRead = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.label = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel8 = new System.Windows.Forms.TableLayoutPanel();
            this.lookUpEditInputTransferFormat = new DevExpress.XtraEditors.LookUpEdit();
            this.groupControlWrite = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel7 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.lookUpEditOutputTransferFormat = new DevExpress.XtraEditors.LookUpEdit();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel9 = new System.Windows.Forms.TableLayoutPanel();
            this.groupControlPort = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
            this.lookUpEditPortSegementEnable = new DevExpress.XtraEditors.LookUpEdit();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.panelControlPortNumber = new DevExpress.XtraEditors.PanelControl();
            this.spinEditPortNumber = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.panelControlLinkAddress = new DevExpress.XtraEditors.PanelControl();
            this.spinEditLinkAddress = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.groupControlConfigData = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel11 = new System.Windows.Forms.TableLayoutPanel();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.spinEditConfigSize = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlRead)).BeginInit();
            this.groupControlRead.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel8.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditInputTransferFormat.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlWrite)).BeginInit();
            this.groupControlWrite.SuspendLayout();
            this.tableLayoutPanel7.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditOutputTransferFormat.Properties)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel9.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlPort)).BeginInit();
            this.groupControlPort.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
            this.panelControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditPortSegementEnable.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlPortNumber)).BeginInit();
            this.panelControlPortNumber.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditPortNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLinkAddress)).BeginInit();
            this.panelControlLinkAddress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditLinkAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlConfigData)).BeginInit();
            this.groupControlConfigData.SuspendLayout();
            this.tableLayoutPanel11.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditConfigSize.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(this.tableLayoutPanel10, "tableLayoutPanel10");
            this.tableLayoutPanel10.Controls.Add(this.groupControlRead, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this.groupControlWrite, 0, 1);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // groupControlRead
            // 
            this.groupControlRead.Controls.Add(this.tableLayoutPanel6);
            resources.ApplyResources(this.groupControlRead, "groupControlRead");
            this.groupControlRead.Name = "groupControlRead";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.label, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel8, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // label
            // 
            resources.ApplyResources(this.label, "label");
            this.label.Name = "label";
            // 
            // tableLayoutPanel8
            // 
            resources.ApplyResources(this.tableLayoutPanel8, "tableLayoutPanel8");
            this.tableLayoutPanel8.Controls.Add(this.lookUpEditInputTransferFormat, 0, 0);
            this.tableLayoutPanel8.Name = "tableLayoutPanel8";
            // 
            // lookUpEditInputTransferFormat
            // 
            resources.ApplyResources(this.lookUpEditInputTransferFormat, "lookUpEditInputTransferFormat");
            this.lookUpEditInputTransferFormat.Name = "lookUpEditInputTransferFormat";
            this.lookUpEditInputTransferFormat.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditInputTransferFormat.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lookUpEditInputTransferFormat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditInputTransferFormat.Properties.Buttons"))))})
            ;
            // 
            // groupControlWrite
            // 
            this.groupControlWrite.Controls.Add(this.tableLayoutPanel7);
            resources.ApplyResources(this.groupControlWrite, "groupControlWrite");
            this.groupControlWrite.Name = "groupControlWrite";
            // 
            // tableLayoutPanel7
            // 
            resources.ApplyResources(this.tableLayoutPanel7, "tableLayoutPanel7");
            this.tableLayoutPanel7.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel7.Name = "tableLayoutPanel7";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.labelControl1, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel5, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.lookUpEditOutputTransferFormat, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // lookUpEditOutputTransferFormat
            // 
            resources.ApplyResources(this.lookUpEditOutputTransferFormat, "lookUpEditOutputTransferFormat");
            this.lookUpEditOutputTransferFormat.Name = "lookUpEditOutputTransferFormat";
            this.lookUpEditOutputTransferFormat.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditOutputTransferFormat.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lookUpEditOutputTransferFormat.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditOutputTransferFormat.Properties.Buttons"))))})
            ;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel10, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel9, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel9
            // 
            resources.ApplyResources(this.tableLayoutPanel9, "tableLayoutPanel9");
            this.tableLayoutPanel9.Controls.Add(this.groupControlPort, 0, 0);
            this.tableLayoutPanel9.Controls.Add(this.groupControlConfigData, 0, 1);
            this.tableLayoutPanel9.Name = "tableLayoutPanel9";
            // 
            // groupControlPort
            // 
            this.groupControlPort.Controls.Add(this.tableLayoutPanel4);
            resources.ApplyResources(this.groupControlPort, "groupControlPort");
            this.groupControlPort.Name = "groupControlPort";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.panelControl3, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this.panelControlPortNumber, 0, 3);
            this.tableLayoutPanel4.Controls.Add(this.panelControlLinkAddress, 0, 5);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // panelControl3
            // 
            this.panelControl3.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl3.Controls.Add(this.lookUpEditPortSegementEnable);
            this.panelControl3.Controls.Add(this.labelControl3);
            resources.ApplyResources(this.panelControl3, "panelControl3");
            this.panelControl3.Name = "panelControl3";
            // 
            // lookUpEditPortSegementEnable
            // 
            resources.ApplyResources(this.lookUpEditPortSegementEnable, "lookUpEditPortSegementEnable");
            this.lookUpEditPortSegementEnable.Name = "lookUpEditPortSegementEnable";
            this.lookUpEditPortSegementEnable.Properties.Appearance.Options.UseTextOptions = true;
            this.lookUpEditPortSegementEnable.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.lookUpEditPortSegementEnable.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditPortSegementEnable.Properties.Buttons"))))})
            ;
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // panelControlPortNumber
            // 
            this.panelControlPortNumber.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlPortNumber.Controls.Add(this.spinEditPortNumber);
            this.panelControlPortNumber.Controls.Add(this.labelControl4);
            resources.ApplyResources(this.panelControlPortNumber, "panelControlPortNumber");
            this.panelControlPortNumber.Name = "panelControlPortNumber";
            // 
            // spinEditPortNumber
            // 
            resources.ApplyResources(this.spinEditPortNumber, "spinEditPortNumber");
            this.spinEditPortNumber.Name = "spinEditPortNumber";
            this.spinEditPortNumber.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEditPortNumber.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spinEditPortNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditPortNumber.Properties.Buttons"))))})
            ;
            this.spinEditPortNumber.Properties.Mask.EditMask = resources.GetString("spinEditPortNumber.Properties.Mask.EditMask");
            this.spinEditPortNumber.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditPortNumber.Properties.Mask.MaskType")));
            this.spinEditPortNumber.Properties.MaxValue = new decimal(new int[] {
            255,
            0,
            0,
            0});
            this.spinEditPortNumber.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // labelControl4
            // 
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            // 
            // panelControlLinkAddress
            // 
            this.panelControlLinkAddress.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControlLinkAddress.Controls.Add(this.spinEditLinkAddress);
            this.panelControlLinkAddress.Controls.Add(this.labelControl5);
            resources.ApplyResources(this.panelControlLinkAddress, "panelControlLinkAddress");
            this.panelControlLinkAddress.Name = "panelControlLinkAddress";
            // 
            // spinEditLinkAddress
            // 
            resources.ApplyResources(this.spinEditLinkAddress, "spinEditLinkAddress");
            this.spinEditLinkAddress.Name = "spinEditLinkAddress";
            this.spinEditLinkAddress.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEditLinkAddress.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spinEditLinkAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditLinkAddress.Properties.Buttons"))))})
            ;
            this.spinEditLinkAddress.Properties.Mask.EditMask = resources.GetString("spinEditLinkAddress.Properties.Mask.EditMask");
            this.spinEditLinkAddress.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditLinkAddress.Properties.Mask.MaskType")));
            this.spinEditLinkAddress.Properties.MaxValue = new decimal(new int[] {
            127,
            0,
            0,
            0});
            // 
            // labelControl5
            // 
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // groupControlConfigData
            // 
            this.groupControlConfigData.Controls.Add(this.tableLayoutPanel11);
            resources.ApplyResources(this.groupControlConfigData, "groupControlConfigData");
            this.groupControlConfigData.Name = "groupControlConfigData";
            // 
            // tableLayoutPanel11
            // 
            resources.ApplyResources(this.tableLayoutPanel11, "tableLayoutPanel11");
            this.tableLayoutPanel11.Controls.Add(this.panelControl1, 0, 1);
            this.tableLayoutPanel11.Name = "tableLayoutPanel11";
            // 
            // panelControl1
            // 
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.spinEditConfigSize);
            this.panelControl1.Controls.Add(this.labelControl2);
            resources.ApplyResources(this.panelControl1, "panelControl1");
            this.panelControl1.Name = "panelControl1";
            // 
            // spinEditConfigSize
            // 
            resources.ApplyResources(this.spinEditConfigSize, "spinEditConfigSize");
            this.spinEditConfigSize.Name = "spinEditConfigSize";
            this.spinEditConfigSize.Properties.Appearance.Options.UseTextOptions = true;
            this.spinEditConfigSize.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.spinEditConfigSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditConfigSize.Properties.Buttons"))))})
            ;
            this.spinEditConfigSize.Properties.Mask.EditMask = resources.GetString("spinEditConfigSize.Properties.Mask.EditMask");
            this.spinEditConfigSize.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("spinEditConfigSize.Properties.Mask.MaskType")));
            this.spinEditConfigSize.Properties.MaxValue = new decimal(new int[] {
            127,
            0,
            0,
            0});
            // 
            // labelControl2
            // 
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UserControl_DataExchangeSettingGeneral";
            this.tableLayoutPanel10.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlRead)).EndInit();
            this.groupControlRead.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel8.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditInputTransferFormat.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlWrite)).EndInit();
            this.groupControlWrite.ResumeLayout(false);
            this.tableLayoutPanel7.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditOutputTransferFormat.Properties)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel9.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControlPort)).EndInit();
            this.groupControlPort.ResumeLayout(false);
            this.tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
            this.panelControl3.ResumeLayout(false);
            this.panelControl3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditPortSegementEnable.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlPortNumber)).EndInit();
            this.panelControlPortNumber.ResumeLayout(false);
            this.panelControlPortNumber.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditPortNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControlLinkAddress)).EndInit();
            this.panelControlLinkAddress.ResumeLayout(false);
            this.panelControlLinkAddress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditLinkAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlConfigData)).EndInit();
            this.groupControlConfigData.ResumeLayout(false);
            this.tableLayoutPanel11.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditConfigSize.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private DevExpress.XtraEditors.GroupControl groupControlRead;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private DevExpress.XtraEditors.GroupControl groupControlWrite;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel7;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl label;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.GroupControl groupControlPort;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.PanelControl panelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.PanelControl panelControlPortNumber;
        private DevExpress.XtraEditors.SpinEdit spinEditPortNumber;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.PanelControl panelControlLinkAddress;
        private DevExpress.XtraEditors.SpinEdit spinEditLinkAddress;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditInputTransferFormat;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditOutputTransferFormat;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditPortSegementEnable;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel8;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel9;
        private DevExpress.XtraEditors.GroupControl groupControlConfigData;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel11;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SpinEdit spinEditConfigSize;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl2;
    }
}
