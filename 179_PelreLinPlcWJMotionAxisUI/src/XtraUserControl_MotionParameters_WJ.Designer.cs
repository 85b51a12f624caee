namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraUserControl_MotionParameters_WJ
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_MotionParameters_WJ));
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_RPM = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_MaxVel = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_MaxVelUnit = new DevExpress.XtraEditors.LabelControl();
            this.textEdit_MaxVel = new DevExpress.XtraEditors.TextEdit();
            this.textEdit_RPM = new DevExpress.XtraEditors.TextEdit();
            this.pictureEdit1 = new DevExpress.XtraEditors.PictureEdit();
            this.LayoutControl_Root = new DevExpress.XtraLayout.LayoutControl();
            this.xtraUserControl_AccDecSetting1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_AccDecSetting();
            this.XtraUserControl_MotionParameterCurves1 = new PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotionParameterCurves();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlGroup_AccDecSim = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_MaxVel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_RPM.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControl_Root)).BeginInit();
            this.LayoutControl_Root.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlGroup_AccDecSim)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.labelControl_RPM, 5, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelControl_MaxVel, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelControl_MaxVelUnit, 2, 0);
            this.tableLayoutPanel3.Controls.Add(this.textEdit_MaxVel, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.textEdit_RPM, 4, 0);
            this.tableLayoutPanel3.Controls.Add(this.pictureEdit1, 3, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // labelControl_RPM
            // 
            resources.ApplyResources(this.labelControl_RPM, "labelControl_RPM");
            this.labelControl_RPM.Name = "labelControl_RPM";
            // 
            // labelControl_MaxVel
            // 
            resources.ApplyResources(this.labelControl_MaxVel, "labelControl_MaxVel");
            this.labelControl_MaxVel.Name = "labelControl_MaxVel";
            // 
            // labelControl_MaxVelUnit
            // 
            resources.ApplyResources(this.labelControl_MaxVelUnit, "labelControl_MaxVelUnit");
            this.labelControl_MaxVelUnit.Name = "labelControl_MaxVelUnit";
            // 
            // textEdit_MaxVel
            // 
            resources.ApplyResources(this.textEdit_MaxVel, "textEdit_MaxVel");
            this.textEdit_MaxVel.Name = "textEdit_MaxVel";
            this.textEdit_MaxVel.Properties.ValidateOnEnterKey = true;
            // 
            // textEdit_RPM
            // 
            resources.ApplyResources(this.textEdit_RPM, "textEdit_RPM");
            this.textEdit_RPM.Name = "textEdit_RPM";
            this.textEdit_RPM.Properties.ValidateOnEnterKey = true;
            // 
            // pictureEdit1
            // 
            resources.ApplyResources(this.pictureEdit1, "pictureEdit1");
            this.pictureEdit1.Name = "pictureEdit1";
            this.pictureEdit1.Properties.AllowFocused = false;
            this.pictureEdit1.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // LayoutControl_Root
            // 
            this.LayoutControl_Root.Controls.Add(this.xtraUserControl_AccDecSetting1);
            this.LayoutControl_Root.Controls.Add(this.tableLayoutPanel3);
            this.LayoutControl_Root.Controls.Add(this.XtraUserControl_MotionParameterCurves1);
            resources.ApplyResources(this.LayoutControl_Root, "LayoutControl_Root");
            this.LayoutControl_Root.Name = "LayoutControl_Root";
            this.LayoutControl_Root.Root = this.Root;
            // 
            // xtraUserControl_AccDecSetting1
            // 
            resources.ApplyResources(this.xtraUserControl_AccDecSetting1, "xtraUserControl_AccDecSetting1");
            this.xtraUserControl_AccDecSetting1.Name = "xtraUserControl_AccDecSetting1";
            // 
            // XtraUserControl_MotionParameterCurves1
            // 
            resources.ApplyResources(this.XtraUserControl_MotionParameterCurves1, "XtraUserControl_MotionParameterCurves1");
            this.XtraUserControl_MotionParameterCurves1.Name = "XtraUserControl_MotionParameterCurves1";
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.emptySpaceItem1,
            this.layoutControlItem2,
            this.LayoutControlGroup_AccDecSim});
            this.Root.Name = "Root";
            this.Root.Size = new System.Drawing.Size(1251, 733);
            this.Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.XtraUserControl_MotionParameterCurves1;
            this.layoutControlItem1.Location = new System.Drawing.Point(760, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(471, 713);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(0, 413);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(760, 300);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.tableLayoutPanel3;
            this.layoutControlItem2.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(760, 39);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // LayoutControlGroup_AccDecSim
            // 
            this.LayoutControlGroup_AccDecSim.GroupStyle = DevExpress.Utils.GroupStyle.Light;
            this.LayoutControlGroup_AccDecSim.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem3});
            this.LayoutControlGroup_AccDecSim.Location = new System.Drawing.Point(0, 39);
            this.LayoutControlGroup_AccDecSim.Name = "LayoutControlGroup_AccDecSim";
            this.LayoutControlGroup_AccDecSim.Size = new System.Drawing.Size(760, 374);
            resources.ApplyResources(this.LayoutControlGroup_AccDecSim, "LayoutControlGroup_AccDecSim");
            // 
            // layoutControlItem3
            // 
            this.layoutControlItem3.Control = this.xtraUserControl_AccDecSetting1;
            this.layoutControlItem3.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem3.Name = "layoutControlItem3";
            this.layoutControlItem3.Size = new System.Drawing.Size(736, 331);
            this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem3.TextVisible = false;
            // 
            // XtraUserControl_MotionParameters_WJ
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LayoutControl_Root);
            this.Name = "XtraUserControl_MotionParameters_WJ";
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_MaxVel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_RPM.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit1.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControl_Root)).EndInit();
            this.LayoutControl_Root.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlGroup_AccDecSim)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem3)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_MotionParameterCurves XtraUserControl_MotionParameterCurves1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.LabelControl labelControl_RPM;
        private DevExpress.XtraEditors.LabelControl labelControl_MaxVel;
        private DevExpress.XtraEditors.LabelControl labelControl_MaxVelUnit;
        private DevExpress.XtraEditors.TextEdit textEdit_MaxVel;
        private DevExpress.XtraEditors.TextEdit textEdit_RPM;
        private DevExpress.XtraLayout.LayoutControl LayoutControl_Root;
        private PelreLin.Component.Motion.Axis.UI.XtraUserControl_AccDecSetting xtraUserControl_AccDecSetting1;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraEditors.PictureEdit pictureEdit1;
        private DevExpress.XtraLayout.LayoutControlGroup LayoutControlGroup_AccDecSim;
    }
}
