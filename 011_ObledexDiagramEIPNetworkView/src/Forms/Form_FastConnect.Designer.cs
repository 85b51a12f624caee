namespace Obledex.Diagram.EIP.NetworkView.Forms
{
    partial class Form_FastConnect
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_FastConnect));
            this.tableLayoutPanelMain = new System.Windows.Forms.TableLayoutPanel();
            this.myRestrictTreeListFastConnect = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.treeListColumnStationName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumnComment = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanelTop = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditNetworkBusList = new DevExpress.XtraEditors.LookUpEdit();
            this.checkEditSelectAll = new DevExpress.XtraEditors.CheckEdit();
            this.tableLayoutPanelBottom = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanelMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.myRestrictTreeListFastConnect)).BeginInit();
            this.tableLayoutPanelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditNetworkBusList.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSelectAll.Properties)).BeginInit();
            this.tableLayoutPanelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanelMain
            // 
            resources.ApplyResources(this.tableLayoutPanelMain, "tableLayoutPanelMain");
            this.tableLayoutPanelMain.Controls.Add(this.myRestrictTreeListFastConnect, 0, 1);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelTop, 0, 0);
            this.tableLayoutPanelMain.Controls.Add(this.tableLayoutPanelBottom, 0, 2);
            this.tableLayoutPanelMain.Name = "tableLayoutPanelMain";
            // 
            // myRestrictTreeListFastConnect
            // 
            this.myRestrictTreeListFastConnect.AlwaysExpanded = false;
            this.myRestrictTreeListFastConnect.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnStationName,
            this.treeListColumnComment});
            this.myRestrictTreeListFastConnect.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(this.myRestrictTreeListFastConnect, "myRestrictTreeListFastConnect");
            this.myRestrictTreeListFastConnect.Name = "myRestrictTreeListFastConnect";
            this.myRestrictTreeListFastConnect.OptionsBehavior.SmartMouseHover = false;
            this.myRestrictTreeListFastConnect.OptionsCustomization.AllowColumnMoving = false;
            this.myRestrictTreeListFastConnect.OptionsCustomization.AllowFilter = false;
            this.myRestrictTreeListFastConnect.OptionsCustomization.AllowSort = false;
            this.myRestrictTreeListFastConnect.OptionsFind.AllowFindPanel = false;
            this.myRestrictTreeListFastConnect.OptionsMenu.EnableColumnMenu = false;
            this.myRestrictTreeListFastConnect.OptionsMenu.ShowAutoFilterRowItem = false;
            this.myRestrictTreeListFastConnect.OptionsMenu.ShowExpandCollapseItems = false;
            this.myRestrictTreeListFastConnect.OptionsSelection.SelectNodesOnRightClick = true;
            this.myRestrictTreeListFastConnect.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.MyRestrictTreeListFastConnect_NodeCellStyle);
            this.myRestrictTreeListFastConnect.BeforeCheckNode += new DevExpress.XtraTreeList.CheckNodeEventHandler(this.MyRestrictTreeListFastConnect_BeforeCheckNode);
            this.myRestrictTreeListFastConnect.AfterCheckNode += new DevExpress.XtraTreeList.NodeEventHandler(this.MyRestrictTreeListFastConnect_AfterCheckNode);
            this.myRestrictTreeListFastConnect.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.MyRestrictTreeListFastConnect_CustomDrawNodeCell);
            this.myRestrictTreeListFastConnect.CustomDrawNodeCheckBox += new DevExpress.XtraTreeList.CustomDrawNodeCheckBoxEventHandler(this.MyRestrictTreeListFastConnect_CustomDrawNodeCheckBox);
            // 
            // treeListColumnStationName
            // 
            this.treeListColumnStationName.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnStationName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnStationName, "treeListColumnStationName");
            this.treeListColumnStationName.FieldName = "StationName";
            this.treeListColumnStationName.Name = "treeListColumnStationName";
            // 
            // treeListColumnComment
            // 
            this.treeListColumnComment.AppearanceHeader.Options.UseTextOptions = true;
            this.treeListColumnComment.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(this.treeListColumnComment, "treeListColumnComment");
            this.treeListColumnComment.FieldName = "Comment";
            this.treeListColumnComment.Name = "treeListColumnComment";
            // 
            // tableLayoutPanelTop
            // 
            resources.ApplyResources(this.tableLayoutPanelTop, "tableLayoutPanelTop");
            this.tableLayoutPanelTop.Controls.Add(this.labelControl1, 2, 0);
            this.tableLayoutPanelTop.Controls.Add(this.lookUpEditNetworkBusList, 3, 0);
            this.tableLayoutPanelTop.Controls.Add(this.checkEditSelectAll, 0, 0);
            this.tableLayoutPanelTop.Name = "tableLayoutPanelTop";
            // 
            // labelControl1
            // 
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            // 
            // lookUpEditNetworkBusList
            // 
            resources.ApplyResources(this.lookUpEditNetworkBusList, "lookUpEditNetworkBusList");
            this.lookUpEditNetworkBusList.Name = "lookUpEditNetworkBusList";
            this.lookUpEditNetworkBusList.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditNetworkBusList.Properties.Buttons"))))});
            this.lookUpEditNetworkBusList.Properties.NullText = resources.GetString("lookUpEditNetworkBusList.Properties.NullText");
            this.lookUpEditNetworkBusList.EditValueChanged += new System.EventHandler(this.LookUpEditNetworkBusList_EditValueChanged);
            // 
            // checkEditSelectAll
            // 
            resources.ApplyResources(this.checkEditSelectAll, "checkEditSelectAll");
            this.checkEditSelectAll.Name = "checkEditSelectAll";
            this.checkEditSelectAll.Properties.Caption = resources.GetString("checkEditSelectAll.Properties.Caption");
            this.checkEditSelectAll.CheckedChanged += new System.EventHandler(this.CheckEditSelectAll_CheckedChanged);
            // 
            // tableLayoutPanelBottom
            // 
            resources.ApplyResources(this.tableLayoutPanelBottom, "tableLayoutPanelBottom");
            this.tableLayoutPanelBottom.Controls.Add(this.simpleButtonOk, 1, 0);
            this.tableLayoutPanelBottom.Controls.Add(this.simpleButtonCancel, 2, 0);
            this.tableLayoutPanelBottom.Name = "tableLayoutPanelBottom";
            // 
            // simpleButtonOk
            // 
            this.simpleButtonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.simpleButtonOk, "simpleButtonOk");
            this.simpleButtonOk.Name = "simpleButtonOk";
            this.simpleButtonOk.Click += new System.EventHandler(this.SimpleButtonOk_Click);
            // 
            // simpleButtonCancel
            // 
            this.simpleButtonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Click += new System.EventHandler(this.SimpleButtonCancel_Click);
            // 
            // Form_FastConnect
            // 
            this.AcceptButton = this.simpleButtonOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButtonCancel;
            this.Controls.Add(this.tableLayoutPanelMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_FastConnect.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_FastConnect";
            this.Load += new System.EventHandler(this.Form_FastConnect_Load);
            this.tableLayoutPanelMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.myRestrictTreeListFastConnect)).EndInit();
            this.tableLayoutPanelTop.ResumeLayout(false);
            this.tableLayoutPanelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditNetworkBusList.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSelectAll.Properties)).EndInit();
            this.tableLayoutPanelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelMain;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList myRestrictTreeListFastConnect;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelTop;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanelBottom;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditNetworkBusList;
        private DevExpress.XtraEditors.CheckEdit checkEditSelectAll;
        private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnStationName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnComment;
    }
}
