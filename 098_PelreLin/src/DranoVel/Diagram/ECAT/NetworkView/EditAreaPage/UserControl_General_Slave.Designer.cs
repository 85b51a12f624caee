namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
	partial class UserControl_General_Slave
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
			if (disposing)
			{
				ClearDataBindings();
				if (components != null)
				{
					components.Dispose();
				}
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_General_Slave));
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
			this.labelControlDeviceName = new DevExpress.XtraEditors.LabelControl();
			this.labelControlVendor = new DevExpress.XtraEditors.LabelControl();
			this.labelControlProductCode = new DevExpress.XtraEditors.LabelControl();
			this.labelControlRevisionNumber = new DevExpress.XtraEditors.LabelControl();
			this.labelControlPhysics = new DevExpress.XtraEditors.LabelControl();
			this.tablePanelMain = new DevExpress.Utils.Layout.TablePanel();
			this.lookUpEditAxisMode = new DevExpress.XtraEditors.LookUpEdit();
			this.labelControlSpecialSetting = new DevExpress.XtraEditors.LabelControl();
			this.tableLayoutPanelPortA = new System.Windows.Forms.TableLayoutPanel();
			this.lookUpEditPortA = new DevExpress.XtraEditors.LookUpEdit();
			this.labelControlDescription = new DevExpress.XtraEditors.LabelControl();
			this.memoEditComment = new DevExpress.XtraEditors.MemoEdit();
			this.labelControl10 = new DevExpress.XtraEditors.LabelControl();
			this.spinEditSlaveAddress = new DevExpress.XtraEditors.SpinEdit();
			this.labelControlPortC = new DevExpress.XtraEditors.LabelControl();
			this.labelControlPortB = new DevExpress.XtraEditors.LabelControl();
			this.labelControlPortD = new DevExpress.XtraEditors.LabelControl();
			this.labelControlPortTitleC = new DevExpress.XtraEditors.LabelControl();
			this.labelControlPortTitleB = new DevExpress.XtraEditors.LabelControl();
			this.labelControlPortTitleD = new DevExpress.XtraEditors.LabelControl();
			this.labelControlPortTitleA = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.tablePanelMain)).BeginInit();
			this.tablePanelMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lookUpEditAxisMode.Properties)).BeginInit();
			this.tableLayoutPanelPortA.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.lookUpEditPortA.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.memoEditComment.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSlaveAddress.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// labelControl1
			// 
			this.labelControl1.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl1.Appearance.Font")));
			this.labelControl1.Appearance.Options.UseFont = true;
			this.tablePanelMain.SetColumn(this.labelControl1, 1);
			this.tablePanelMain.SetColumnSpan(this.labelControl1, 2);
			resources.ApplyResources(this.labelControl1, "labelControl1");
			this.labelControl1.Name = "labelControl1";
			this.tablePanelMain.SetRow(this.labelControl1, 1);
			// 
			// labelControl2
			// 
			this.tablePanelMain.SetColumn(this.labelControl2, 2);
			resources.ApplyResources(this.labelControl2, "labelControl2");
			this.labelControl2.Name = "labelControl2";
			this.tablePanelMain.SetRow(this.labelControl2, 2);
			// 
			// labelControl3
			// 
			this.tablePanelMain.SetColumn(this.labelControl3, 2);
			resources.ApplyResources(this.labelControl3, "labelControl3");
			this.labelControl3.Name = "labelControl3";
			this.tablePanelMain.SetRow(this.labelControl3, 7);
			// 
			// labelControl4
			// 
			this.tablePanelMain.SetColumn(this.labelControl4, 2);
			resources.ApplyResources(this.labelControl4, "labelControl4");
			this.labelControl4.Name = "labelControl4";
			this.tablePanelMain.SetRow(this.labelControl4, 3);
			// 
			// labelControl5
			// 
			this.tablePanelMain.SetColumn(this.labelControl5, 2);
			resources.ApplyResources(this.labelControl5, "labelControl5");
			this.labelControl5.Name = "labelControl5";
			this.tablePanelMain.SetRow(this.labelControl5, 4);
			// 
			// labelControl6
			// 
			this.tablePanelMain.SetColumn(this.labelControl6, 2);
			resources.ApplyResources(this.labelControl6, "labelControl6");
			this.labelControl6.Name = "labelControl6";
			this.tablePanelMain.SetRow(this.labelControl6, 5);
			// 
			// labelControl7
			// 
			this.labelControl7.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl7.Appearance.Font")));
			this.labelControl7.Appearance.Options.UseFont = true;
			this.tablePanelMain.SetColumn(this.labelControl7, 6);
			this.tablePanelMain.SetColumnSpan(this.labelControl7, 3);
			resources.ApplyResources(this.labelControl7, "labelControl7");
			this.labelControl7.Name = "labelControl7";
			this.tablePanelMain.SetRow(this.labelControl7, 1);
			// 
			// labelControl8
			// 
			this.labelControl8.Appearance.Options.UseFont = true;
			this.tablePanelMain.SetColumn(this.labelControl8, 2);
			resources.ApplyResources(this.labelControl8, "labelControl8");
			this.labelControl8.Name = "labelControl8";
			this.tablePanelMain.SetRow(this.labelControl8, 6);
			// 
			// labelControl9
			// 
			this.labelControl9.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl9.Appearance.Font")));
			this.labelControl9.Appearance.Options.UseFont = true;
			this.tablePanelMain.SetColumn(this.labelControl9, 6);
			this.tablePanelMain.SetColumnSpan(this.labelControl9, 2);
			resources.ApplyResources(this.labelControl9, "labelControl9");
			this.labelControl9.Name = "labelControl9";
			this.tablePanelMain.SetRow(this.labelControl9, 3);
			// 
			// labelControlDeviceName
			// 
			this.tablePanelMain.SetColumn(this.labelControlDeviceName, 4);
			resources.ApplyResources(this.labelControlDeviceName, "labelControlDeviceName");
			this.labelControlDeviceName.Name = "labelControlDeviceName";
			this.tablePanelMain.SetRow(this.labelControlDeviceName, 2);
			// 
			// labelControlVendor
			// 
			this.tablePanelMain.SetColumn(this.labelControlVendor, 4);
			resources.ApplyResources(this.labelControlVendor, "labelControlVendor");
			this.labelControlVendor.Name = "labelControlVendor";
			this.tablePanelMain.SetRow(this.labelControlVendor, 3);
			// 
			// labelControlProductCode
			// 
			this.tablePanelMain.SetColumn(this.labelControlProductCode, 4);
			resources.ApplyResources(this.labelControlProductCode, "labelControlProductCode");
			this.labelControlProductCode.Name = "labelControlProductCode";
			this.tablePanelMain.SetRow(this.labelControlProductCode, 4);
			// 
			// labelControlRevisionNumber
			// 
			this.tablePanelMain.SetColumn(this.labelControlRevisionNumber, 4);
			resources.ApplyResources(this.labelControlRevisionNumber, "labelControlRevisionNumber");
			this.labelControlRevisionNumber.Name = "labelControlRevisionNumber";
			this.tablePanelMain.SetRow(this.labelControlRevisionNumber, 5);
			// 
			// labelControlPhysics
			// 
			this.tablePanelMain.SetColumn(this.labelControlPhysics, 4);
			resources.ApplyResources(this.labelControlPhysics, "labelControlPhysics");
			this.labelControlPhysics.Name = "labelControlPhysics";
			this.tablePanelMain.SetRow(this.labelControlPhysics, 6);
			// 
			// tablePanelMain
			// 
			this.tablePanelMain.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 8F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 60F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 250F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 50F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 24F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 230F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 57F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 20F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 297F),
			new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 8F)});
			this.tablePanelMain.Controls.Add(this.lookUpEditAxisMode);
			this.tablePanelMain.Controls.Add(this.labelControlSpecialSetting);
			this.tablePanelMain.Controls.Add(this.tableLayoutPanelPortA);
			this.tablePanelMain.Controls.Add(this.labelControlDescription);
			this.tablePanelMain.Controls.Add(this.memoEditComment);
			this.tablePanelMain.Controls.Add(this.labelControl10);
			this.tablePanelMain.Controls.Add(this.spinEditSlaveAddress);
			this.tablePanelMain.Controls.Add(this.labelControlPortC);
			this.tablePanelMain.Controls.Add(this.labelControlPortB);
			this.tablePanelMain.Controls.Add(this.labelControlPortD);
			this.tablePanelMain.Controls.Add(this.labelControlPortTitleC);
			this.tablePanelMain.Controls.Add(this.labelControlPortTitleB);
			this.tablePanelMain.Controls.Add(this.labelControlPortTitleD);
			this.tablePanelMain.Controls.Add(this.labelControlPortTitleA);
			this.tablePanelMain.Controls.Add(this.labelControlPhysics);
			this.tablePanelMain.Controls.Add(this.labelControlRevisionNumber);
			this.tablePanelMain.Controls.Add(this.labelControlProductCode);
			this.tablePanelMain.Controls.Add(this.labelControlVendor);
			this.tablePanelMain.Controls.Add(this.labelControlDeviceName);
			this.tablePanelMain.Controls.Add(this.labelControl9);
			this.tablePanelMain.Controls.Add(this.labelControl8);
			this.tablePanelMain.Controls.Add(this.labelControl7);
			this.tablePanelMain.Controls.Add(this.labelControl6);
			this.tablePanelMain.Controls.Add(this.labelControl5);
			this.tablePanelMain.Controls.Add(this.labelControl4);
			this.tablePanelMain.Controls.Add(this.labelControl3);
			this.tablePanelMain.Controls.Add(this.labelControl2);
			this.tablePanelMain.Controls.Add(this.labelControl1);
			resources.ApplyResources(this.tablePanelMain, "tablePanelMain");
			this.tablePanelMain.Name = "tablePanelMain";
			this.tablePanelMain.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 10F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 27F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 59F),
			new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
			// 
			// lookUpEditAxisMode
			// 
			this.tablePanelMain.SetColumn(this.lookUpEditAxisMode, 7);
			this.tablePanelMain.SetColumnSpan(this.lookUpEditAxisMode, 2);
			resources.ApplyResources(this.lookUpEditAxisMode, "lookUpEditAxisMode");
			this.lookUpEditAxisMode.Name = "lookUpEditAxisMode";
			this.lookUpEditAxisMode.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditAxisMode.Properties.Buttons"))))});
			this.tablePanelMain.SetRow(this.lookUpEditAxisMode, 9);
			this.lookUpEditAxisMode.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.LookUpEditAxisMode_EditValueChanging);
			// 
			// labelControlSpecialSetting
			// 
			this.labelControlSpecialSetting.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControlSpecialSetting.Appearance.Font")));
			this.labelControlSpecialSetting.Appearance.Options.UseFont = true;
			this.tablePanelMain.SetColumn(this.labelControlSpecialSetting, 6);
			this.tablePanelMain.SetColumnSpan(this.labelControlSpecialSetting, 3);
			resources.ApplyResources(this.labelControlSpecialSetting, "labelControlSpecialSetting");
			this.labelControlSpecialSetting.Name = "labelControlSpecialSetting";
			this.tablePanelMain.SetRow(this.labelControlSpecialSetting, 8);
			// 
			// tableLayoutPanelPortA
			// 
			this.tablePanelMain.SetColumn(this.tableLayoutPanelPortA, 8);
			resources.ApplyResources(this.tableLayoutPanelPortA, "tableLayoutPanelPortA");
			this.tableLayoutPanelPortA.Controls.Add(this.lookUpEditPortA, 0, 0);
			this.tableLayoutPanelPortA.Name = "tableLayoutPanelPortA";
			this.tablePanelMain.SetRow(this.tableLayoutPanelPortA, 4);
			// 
			// lookUpEditPortA
			// 
			resources.ApplyResources(this.lookUpEditPortA, "lookUpEditPortA");
			this.lookUpEditPortA.Name = "lookUpEditPortA";
			this.lookUpEditPortA.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditPortA.Properties.Buttons"))))});
			this.lookUpEditPortA.Properties.NullText = resources.GetString("lookUpEditPortA.Properties.NullText");
			this.lookUpEditPortA.EditValueChanged += new System.EventHandler(this.LookUpEditPortA_EditValueChanged);
			// 
			// labelControlDescription
			// 
			this.labelControlDescription.Appearance.Options.UseTextOptions = true;
			this.labelControlDescription.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Top;
			resources.ApplyResources(this.labelControlDescription, "labelControlDescription");
			this.tablePanelMain.SetColumn(this.labelControlDescription, 4);
			this.labelControlDescription.Name = "labelControlDescription";
			this.tablePanelMain.SetRow(this.labelControlDescription, 7);
			this.tablePanelMain.SetRowSpan(this.labelControlDescription, 4);
			// 
			// memoEditComment
			// 
			this.tablePanelMain.SetColumn(this.memoEditComment, 11);
			resources.ApplyResources(this.memoEditComment, "memoEditComment");
			this.memoEditComment.Name = "memoEditComment";
			this.tablePanelMain.SetRow(this.memoEditComment, 2);
			this.tablePanelMain.SetRowSpan(this.memoEditComment, 6);
			// 
			// labelControl10
			// 
			this.labelControl10.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("labelControl10.Appearance.Font")));
			this.labelControl10.Appearance.Options.UseFont = true;
			this.tablePanelMain.SetColumn(this.labelControl10, 10);
			this.tablePanelMain.SetColumnSpan(this.labelControl10, 3);
			resources.ApplyResources(this.labelControl10, "labelControl10");
			this.labelControl10.Name = "labelControl10";
			this.tablePanelMain.SetRow(this.labelControl10, 1);
			// 
			// spinEditSlaveAddress
			// 
			this.tablePanelMain.SetColumn(this.spinEditSlaveAddress, 7);
			this.tablePanelMain.SetColumnSpan(this.spinEditSlaveAddress, 2);
			resources.ApplyResources(this.spinEditSlaveAddress, "spinEditSlaveAddress");
			this.spinEditSlaveAddress.Name = "spinEditSlaveAddress";
			this.spinEditSlaveAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditSlaveAddress.Properties.Buttons"))))});
			this.spinEditSlaveAddress.Properties.EditValueChangedFiringMode = DevExpress.XtraEditors.Controls.EditValueChangedFiringMode.Default;
			this.spinEditSlaveAddress.Properties.Mask.EditMask = resources.GetString("spinEditSlaveAddress.Properties.Mask.EditMask");
			this.spinEditSlaveAddress.Properties.MaxLength = 5;
			this.spinEditSlaveAddress.Properties.MaxValue = new decimal(new int[] {
			65535,
			0,
			0,
			0});
			this.spinEditSlaveAddress.Properties.MinValue = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.spinEditSlaveAddress.Properties.ValidateOnEnterKey = true;
			this.tablePanelMain.SetRow(this.spinEditSlaveAddress, 2);
			this.spinEditSlaveAddress.InvalidValue += new DevExpress.XtraEditors.Controls.InvalidValueExceptionEventHandler(this.SpinEditSlaveAddress_InvalidValue);
			this.spinEditSlaveAddress.Validating += new System.ComponentModel.CancelEventHandler(this.SpinEditSlaveAddress_Validating);
			// 
			// labelControlPortC
			// 
			this.tablePanelMain.SetColumn(this.labelControlPortC, 8);
			resources.ApplyResources(this.labelControlPortC, "labelControlPortC");
			this.labelControlPortC.Name = "labelControlPortC";
			this.tablePanelMain.SetRow(this.labelControlPortC, 7);
			// 
			// labelControlPortB
			// 
			this.tablePanelMain.SetColumn(this.labelControlPortB, 8);
			resources.ApplyResources(this.labelControlPortB, "labelControlPortB");
			this.labelControlPortB.Name = "labelControlPortB";
			this.tablePanelMain.SetRow(this.labelControlPortB, 6);
			// 
			// labelControlPortD
			// 
			this.tablePanelMain.SetColumn(this.labelControlPortD, 8);
			resources.ApplyResources(this.labelControlPortD, "labelControlPortD");
			this.labelControlPortD.Name = "labelControlPortD";
			this.tablePanelMain.SetRow(this.labelControlPortD, 5);
			// 
			// labelControlPortTitleC
			// 
			this.tablePanelMain.SetColumn(this.labelControlPortTitleC, 7);
			resources.ApplyResources(this.labelControlPortTitleC, "labelControlPortTitleC");
			this.labelControlPortTitleC.Name = "labelControlPortTitleC";
			this.tablePanelMain.SetRow(this.labelControlPortTitleC, 7);
			// 
			// labelControlPortTitleB
			// 
			this.tablePanelMain.SetColumn(this.labelControlPortTitleB, 7);
			resources.ApplyResources(this.labelControlPortTitleB, "labelControlPortTitleB");
			this.labelControlPortTitleB.Name = "labelControlPortTitleB";
			this.tablePanelMain.SetRow(this.labelControlPortTitleB, 6);
			// 
			// labelControlPortTitleD
			// 
			this.tablePanelMain.SetColumn(this.labelControlPortTitleD, 7);
			resources.ApplyResources(this.labelControlPortTitleD, "labelControlPortTitleD");
			this.labelControlPortTitleD.Name = "labelControlPortTitleD";
			this.tablePanelMain.SetRow(this.labelControlPortTitleD, 5);
			// 
			// labelControlPortTitleA
			// 
			this.tablePanelMain.SetColumn(this.labelControlPortTitleA, 7);
			resources.ApplyResources(this.labelControlPortTitleA, "labelControlPortTitleA");
			this.labelControlPortTitleA.Name = "labelControlPortTitleA";
			this.tablePanelMain.SetRow(this.labelControlPortTitleA, 4);
			// 
			// UserControl_General_Slave
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tablePanelMain);
			this.Name = "UserControl_General_Slave";
			this.Load += new System.EventHandler(this.UserControl_General_Slave_Load);
			((System.ComponentModel.ISupportInitialize)(this.tablePanelMain)).EndInit();
			this.tablePanelMain.ResumeLayout(false);
			this.tablePanelMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.lookUpEditAxisMode.Properties)).EndInit();
			this.tableLayoutPanelPortA.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.lookUpEditPortA.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.memoEditComment.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEditSlaveAddress.Properties)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.Utils.Layout.TablePanel tablePanelMain;
		private DevExpress.XtraEditors.LabelControl labelControlPhysics;
		private DevExpress.XtraEditors.LabelControl labelControlRevisionNumber;
		private DevExpress.XtraEditors.LabelControl labelControlProductCode;
		private DevExpress.XtraEditors.LabelControl labelControlVendor;
		private DevExpress.XtraEditors.LabelControl labelControlDeviceName;
		private DevExpress.XtraEditors.LabelControl labelControl9;
		private DevExpress.XtraEditors.LabelControl labelControl8;
		private DevExpress.XtraEditors.LabelControl labelControl7;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.LabelControl labelControl3;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControlPortC;
		private DevExpress.XtraEditors.LabelControl labelControlPortB;
		private DevExpress.XtraEditors.LabelControl labelControlPortD;
		private DevExpress.XtraEditors.LabelControl labelControlPortTitleC;
		private DevExpress.XtraEditors.LabelControl labelControlPortTitleB;
		private DevExpress.XtraEditors.LabelControl labelControlPortTitleD;
		private DevExpress.XtraEditors.LabelControl labelControlPortTitleA;
		private DevExpress.XtraEditors.SpinEdit spinEditSlaveAddress;
		private DevExpress.XtraEditors.MemoEdit memoEditComment;
		private DevExpress.XtraEditors.LabelControl labelControl10;
		private DevExpress.XtraEditors.LookUpEdit lookUpEditPortA;
		private DevExpress.XtraEditors.LabelControl labelControlDescription;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanelPortA;
		private DevExpress.XtraEditors.LabelControl labelControlSpecialSetting;
		private DevExpress.XtraEditors.LookUpEdit lookUpEditAxisMode;
	}
}
