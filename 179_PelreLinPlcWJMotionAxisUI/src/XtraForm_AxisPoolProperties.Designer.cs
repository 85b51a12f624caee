namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraForm_AxisPoolProperties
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
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_AxisPoolProperties));
            this.LayoutControl_Page = new DevExpress.XtraLayout.LayoutControl();
            this.TextEdit_DeviceName = new DevExpress.XtraEditors.TextEdit();
            this.SpinEdit_NodeId = new DevExpress.XtraEditors.SpinEdit();
            this.ComboBoxEdit_BaudRate = new DevExpress.XtraEditors.ComboBoxEdit();
            this.SpinEdit_Cyclic = new DevExpress.XtraEditors.SpinEdit();
            this.SimpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.SimpleButton_OK = new DevExpress.XtraEditors.SimpleButton();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.LayoutControlGroup_General = new DevExpress.XtraLayout.LayoutControlGroup();
            this.LayoutControlItem_DeviceName = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlItem_NodeId = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.LayoutControlItem_BaudRate = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlGroup_SyncObject = new DevExpress.XtraLayout.LayoutControlGroup();
            this.LayoutControlItem_Cyclic = new DevExpress.XtraLayout.LayoutControlItem();
            this.SimpleLabelItem_ms = new DevExpress.XtraLayout.SimpleLabelItem();
            this.LayoutControlItem_OK = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlItem_Cancel = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.emptySpaceItem4 = new DevExpress.XtraLayout.EmptySpaceItem();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControl_Page)).BeginInit();
            this.LayoutControl_Page.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DeviceName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinEdit_NodeId.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_BaudRate.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinEdit_Cyclic.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlGroup_General)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_DeviceName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_NodeId)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_BaudRate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlGroup_SyncObject)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_Cyclic)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SimpleLabelItem_ms)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_OK)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_Cancel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).BeginInit();
            this.SuspendLayout();
            // 
            // LayoutControl_Page
            // 
            this.LayoutControl_Page.Controls.Add(this.TextEdit_DeviceName);
            this.LayoutControl_Page.Controls.Add(this.SpinEdit_NodeId);
            this.LayoutControl_Page.Controls.Add(this.ComboBoxEdit_BaudRate);
            this.LayoutControl_Page.Controls.Add(this.SpinEdit_Cyclic);
            this.LayoutControl_Page.Controls.Add(this.SimpleButton_Cancel);
            this.LayoutControl_Page.Controls.Add(this.SimpleButton_OK);
            resources.ApplyResources(this.LayoutControl_Page, "LayoutControl_Page");
            this.LayoutControl_Page.Name = "LayoutControl_Page";
            this.LayoutControl_Page.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(883, 0, 650, 400);
            this.LayoutControl_Page.Root = this.Root;
            // 
            // TextEdit_DeviceName
            // 
            resources.ApplyResources(this.TextEdit_DeviceName, "TextEdit_DeviceName");
            this.TextEdit_DeviceName.Name = "TextEdit_DeviceName";
            this.TextEdit_DeviceName.Properties.ReadOnly = true;
            this.TextEdit_DeviceName.StyleController = this.LayoutControl_Page;
            // 
            // SpinEdit_NodeId
            // 
            resources.ApplyResources(this.SpinEdit_NodeId, "SpinEdit_NodeId");
            this.SpinEdit_NodeId.Name = "SpinEdit_NodeId";
            this.SpinEdit_NodeId.Properties.Appearance.Options.UseTextOptions = true;
            this.SpinEdit_NodeId.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SpinEdit_NodeId.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("SpinEdit_NodeId.Properties.Buttons"))))});
            this.SpinEdit_NodeId.Properties.IsFloatValue = false;
            this.SpinEdit_NodeId.Properties.Mask.EditMask = resources.GetString("SpinEdit_NodeId.Properties.Mask.EditMask");
            this.SpinEdit_NodeId.Properties.ReadOnly = true;
            this.SpinEdit_NodeId.StyleController = this.LayoutControl_Page;
            // 
            // ComboBoxEdit_BaudRate
            // 
            resources.ApplyResources(this.ComboBoxEdit_BaudRate, "ComboBoxEdit_BaudRate");
            this.ComboBoxEdit_BaudRate.Name = "ComboBoxEdit_BaudRate";
            this.ComboBoxEdit_BaudRate.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("ComboBoxEdit_BaudRate.Properties.Buttons"))))});
            this.ComboBoxEdit_BaudRate.Properties.Items.AddRange(new object[] {
            resources.GetString("ComboBoxEdit_BaudRate.Properties.Items"),
            resources.GetString("ComboBoxEdit_BaudRate.Properties.Items1"),
            resources.GetString("ComboBoxEdit_BaudRate.Properties.Items2"),
            resources.GetString("ComboBoxEdit_BaudRate.Properties.Items3"),
            resources.GetString("ComboBoxEdit_BaudRate.Properties.Items4"),
            resources.GetString("ComboBoxEdit_BaudRate.Properties.Items5"),
            resources.GetString("ComboBoxEdit_BaudRate.Properties.Items6")});
            this.ComboBoxEdit_BaudRate.Properties.ReadOnly = true;
            this.ComboBoxEdit_BaudRate.StyleController = this.LayoutControl_Page;
            // 
            // SpinEdit_Cyclic
            // 
            resources.ApplyResources(this.SpinEdit_Cyclic, "SpinEdit_Cyclic");
            this.SpinEdit_Cyclic.Name = "SpinEdit_Cyclic";
            this.SpinEdit_Cyclic.Properties.Appearance.Options.UseTextOptions = true;
            this.SpinEdit_Cyclic.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.SpinEdit_Cyclic.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("SpinEdit_Cyclic.Properties.Buttons"))))});
            this.SpinEdit_Cyclic.Properties.IsFloatValue = false;
            this.SpinEdit_Cyclic.Properties.Mask.EditMask = resources.GetString("SpinEdit_Cyclic.Properties.Mask.EditMask");
            this.SpinEdit_Cyclic.Properties.Mask.MaskType = ((DevExpress.XtraEditors.Mask.MaskType)(resources.GetObject("SpinEdit_Cyclic.Properties.Mask.MaskType")));
            this.SpinEdit_Cyclic.Properties.MaxValue = new decimal(new int[] {
            50,
            0,
            0,
            0});
            this.SpinEdit_Cyclic.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.SpinEdit_Cyclic.Properties.ValidateOnEnterKey = true;
            this.SpinEdit_Cyclic.StyleController = this.LayoutControl_Page;
            this.SpinEdit_Cyclic.EditValueChanging += new DevExpress.XtraEditors.Controls.ChangingEventHandler(this.SpinEdit_Cyclic_EditValueChanging);
            // 
            // SimpleButton_Cancel
            // 
            this.SimpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.SimpleButton_Cancel, "SimpleButton_Cancel");
            this.SimpleButton_Cancel.Name = "SimpleButton_Cancel";
            this.SimpleButton_Cancel.StyleController = this.LayoutControl_Page;
            // 
            // SimpleButton_OK
            // 
            this.SimpleButton_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.SimpleButton_OK, "SimpleButton_OK");
            this.SimpleButton_OK.Name = "SimpleButton_OK";
            this.SimpleButton_OK.StyleController = this.LayoutControl_Page;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.emptySpaceItem1,
            this.LayoutControlGroup_General,
            this.LayoutControlGroup_SyncObject,
            this.LayoutControlItem_OK,
            this.LayoutControlItem_Cancel,
            this.emptySpaceItem3,
            this.emptySpaceItem4});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(412, 231);
            this.Root.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 162);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(392, 23);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // LayoutControlGroup_General
            // 
            this.LayoutControlGroup_General.GroupStyle = DevExpress.Utils.GroupStyle.Title;
            this.LayoutControlGroup_General.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.LayoutControlItem_DeviceName,
            this.LayoutControlItem_NodeId,
            this.emptySpaceItem2,
            this.LayoutControlItem_BaudRate});
            this.LayoutControlGroup_General.Location = new System.Drawing.Point(0, 0);
            this.LayoutControlGroup_General.Name = "LayoutControlGroup_General";
            this.LayoutControlGroup_General.Size = new System.Drawing.Size(392, 93);
            resources.ApplyResources(this.LayoutControlGroup_General, "LayoutControlGroup_General");
            // 
            // LayoutControlItem_DeviceName
            // 
            this.LayoutControlItem_DeviceName.Control = this.TextEdit_DeviceName;
            this.LayoutControlItem_DeviceName.Location = new System.Drawing.Point(0, 0);
            this.LayoutControlItem_DeviceName.Name = "LayoutControlItem_DeviceName";
            this.LayoutControlItem_DeviceName.Size = new System.Drawing.Size(184, 24);
            resources.ApplyResources(this.LayoutControlItem_DeviceName, "LayoutControlItem_DeviceName");
            this.LayoutControlItem_DeviceName.TextSize = new System.Drawing.Size(75, 14);
            // 
            // LayoutControlItem_NodeId
            // 
            this.LayoutControlItem_NodeId.Control = this.SpinEdit_NodeId;
            this.LayoutControlItem_NodeId.Location = new System.Drawing.Point(184, 0);
            this.LayoutControlItem_NodeId.Name = "LayoutControlItem_NodeId";
            this.LayoutControlItem_NodeId.Size = new System.Drawing.Size(184, 24);
            resources.ApplyResources(this.LayoutControlItem_NodeId, "LayoutControlItem_NodeId");
            this.LayoutControlItem_NodeId.TextSize = new System.Drawing.Size(75, 14);
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(0, 24);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(184, 24);
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // LayoutControlItem_BaudRate
            // 
            this.LayoutControlItem_BaudRate.Control = this.ComboBoxEdit_BaudRate;
            this.LayoutControlItem_BaudRate.Location = new System.Drawing.Point(184, 24);
            this.LayoutControlItem_BaudRate.Name = "LayoutControlItem_BaudRate";
            this.LayoutControlItem_BaudRate.Size = new System.Drawing.Size(184, 24);
            resources.ApplyResources(this.LayoutControlItem_BaudRate, "LayoutControlItem_BaudRate");
            this.LayoutControlItem_BaudRate.TextSize = new System.Drawing.Size(75, 14);
            // 
            // LayoutControlGroup_SyncObject
            // 
            this.LayoutControlGroup_SyncObject.GroupStyle = DevExpress.Utils.GroupStyle.Title;
            this.LayoutControlGroup_SyncObject.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.LayoutControlItem_Cyclic,
            this.SimpleLabelItem_ms});
            this.LayoutControlGroup_SyncObject.Location = new System.Drawing.Point(0, 93);
            this.LayoutControlGroup_SyncObject.Name = "LayoutControlGroup_SyncObject";
            this.LayoutControlGroup_SyncObject.Size = new System.Drawing.Size(392, 69);
            resources.ApplyResources(this.LayoutControlGroup_SyncObject, "LayoutControlGroup_SyncObject");
            // 
            // LayoutControlItem_Cyclic
            // 
            this.LayoutControlItem_Cyclic.Control = this.SpinEdit_Cyclic;
            this.LayoutControlItem_Cyclic.Location = new System.Drawing.Point(0, 0);
            this.LayoutControlItem_Cyclic.Name = "LayoutControlItem_Cyclic";
            this.LayoutControlItem_Cyclic.Size = new System.Drawing.Size(184, 24);
            resources.ApplyResources(this.LayoutControlItem_Cyclic, "LayoutControlItem_Cyclic");
            this.LayoutControlItem_Cyclic.TextSize = new System.Drawing.Size(75, 14);
            // 
            // SimpleLabelItem_ms
            // 
            this.SimpleLabelItem_ms.AllowHotTrack = false;
            this.SimpleLabelItem_ms.Location = new System.Drawing.Point(184, 0);
            this.SimpleLabelItem_ms.Name = "SimpleLabelItem_ms";
            this.SimpleLabelItem_ms.Size = new System.Drawing.Size(184, 24);
            resources.ApplyResources(this.SimpleLabelItem_ms, "SimpleLabelItem_ms");
            this.SimpleLabelItem_ms.TextSize = new System.Drawing.Size(75, 14);
            // 
            // LayoutControlItem_OK
            // 
            this.LayoutControlItem_OK.Control = this.SimpleButton_OK;
            this.LayoutControlItem_OK.Location = new System.Drawing.Point(182, 185);
            this.LayoutControlItem_OK.MaxSize = new System.Drawing.Size(100, 26);
            this.LayoutControlItem_OK.MinSize = new System.Drawing.Size(100, 26);
            this.LayoutControlItem_OK.Name = "LayoutControlItem_OK";
            this.LayoutControlItem_OK.Size = new System.Drawing.Size(100, 26);
            this.LayoutControlItem_OK.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.LayoutControlItem_OK.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_OK.TextVisible = false;
            // 
            // LayoutControlItem_Cancel
            // 
            this.LayoutControlItem_Cancel.Control = this.SimpleButton_Cancel;
            this.LayoutControlItem_Cancel.Location = new System.Drawing.Point(292, 185);
            this.LayoutControlItem_Cancel.MaxSize = new System.Drawing.Size(100, 26);
            this.LayoutControlItem_Cancel.MinSize = new System.Drawing.Size(100, 26);
            this.LayoutControlItem_Cancel.Name = "LayoutControlItem_Cancel";
            this.LayoutControlItem_Cancel.Size = new System.Drawing.Size(100, 26);
            this.LayoutControlItem_Cancel.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.LayoutControlItem_Cancel.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_Cancel.TextVisible = false;
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            resources.ApplyResources(this.emptySpaceItem3, "emptySpaceItem3");
            this.emptySpaceItem3.Location = new System.Drawing.Point(0, 185);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(182, 26);
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // emptySpaceItem4
            // 
            this.emptySpaceItem4.AllowHotTrack = false;
            this.emptySpaceItem4.Location = new System.Drawing.Point(282, 185);
            this.emptySpaceItem4.Name = "emptySpaceItem4";
            this.emptySpaceItem4.Size = new System.Drawing.Size(10, 26);
            this.emptySpaceItem4.TextSize = new System.Drawing.Size(0, 0);
            // 
            // XtraForm_AxisPoolProperties
            // 
            this.AcceptButton = this.SimpleButton_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.SimpleButton_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.LayoutControl_Page);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XtraForm_AxisPoolProperties";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControl_Page)).EndInit();
            this.LayoutControl_Page.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TextEdit_DeviceName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinEdit_NodeId.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ComboBoxEdit_BaudRate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SpinEdit_Cyclic.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlGroup_General)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_DeviceName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_NodeId)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_BaudRate)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlGroup_SyncObject)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_Cyclic)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SimpleLabelItem_ms)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_OK)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_Cancel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem4)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl LayoutControl_Page;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraEditors.TextEdit TextEdit_DeviceName;
        private DevExpress.XtraEditors.SpinEdit SpinEdit_NodeId;
        private DevExpress.XtraEditors.ComboBoxEdit ComboBoxEdit_BaudRate;
        private DevExpress.XtraEditors.SpinEdit SpinEdit_Cyclic;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_Cancel;
        private DevExpress.XtraEditors.SimpleButton SimpleButton_OK;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlGroup LayoutControlGroup_General;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_DeviceName;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_NodeId;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_BaudRate;
        private DevExpress.XtraLayout.LayoutControlGroup LayoutControlGroup_SyncObject;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_Cyclic;
        private DevExpress.XtraLayout.SimpleLabelItem SimpleLabelItem_ms;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_OK;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_Cancel;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem4;
    }
}
