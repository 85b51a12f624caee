using PelreLin.Component.Common.UI;
namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    class XtraUserControl_AutoSdo: XtraUserControlBase
    {
        /// <summary> 
        /// 必要的設計工具變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        internal XtraUserControl_AutoSdo()
            : base()
        {
            InitializeComponent();
        }
        protected override void BindingControls()
        {
            var VModelPtr = (ViewModel.ViewModel_XtraUserControl_AutoSdo)base._VModelPtr;

        }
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
        /// 此為設計工具支援所必須的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_AutoSdo));
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.treeList_AutoSDO = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_Index = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_SubIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_SettingValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_DataType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Comment = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButton_AddSDO = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Import = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Export = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_AutoSDO)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.ShowCaption = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.treeList_AutoSDO, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // treeList_AutoSDO
            // 
            this.treeList_AutoSDO.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_Index,
            this.treeListColumn_SubIndex,
            this.treeListColumn_Name,
            this.treeListColumn_SettingValue,
            this.treeListColumn_DataType,
            this.treeListColumn_Comment});
            this.treeList_AutoSDO.Cursor = System.Windows.Forms.Cursors.SizeWE;
            resources.ApplyResources(this.treeList_AutoSDO, "treeList_AutoSDO");
            this.treeList_AutoSDO.Name = "treeList_AutoSDO";
            // 
            // treeListColumn_Index
            // 
            resources.ApplyResources(this.treeListColumn_Index, "treeListColumn_Index");
            this.treeListColumn_Index.FieldName = "treeListColumn_Parameter";
            this.treeListColumn_Index.Name = "treeListColumn_Index";
            // 
            // treeListColumn_SubIndex
            // 
            resources.ApplyResources(this.treeListColumn_SubIndex, "treeListColumn_SubIndex");
            this.treeListColumn_SubIndex.FieldName = "treeListColumn_Value";
            this.treeListColumn_SubIndex.Name = "treeListColumn_SubIndex";
            // 
            // treeListColumn_Name
            // 
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "treeListColumn_Unit";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            // 
            // treeListColumn_SettingValue
            // 
            resources.ApplyResources(this.treeListColumn_SettingValue, "treeListColumn_SettingValue");
            this.treeListColumn_SettingValue.FieldName = "Setting Value";
            this.treeListColumn_SettingValue.Name = "treeListColumn_SettingValue";
            // 
            // treeListColumn_DataType
            // 
            resources.ApplyResources(this.treeListColumn_DataType, "treeListColumn_DataType");
            this.treeListColumn_DataType.FieldName = "Data Type";
            this.treeListColumn_DataType.Name = "treeListColumn_DataType";
            // 
            // treeListColumn_Comment
            // 
            resources.ApplyResources(this.treeListColumn_Comment, "treeListColumn_Comment");
            this.treeListColumn_Comment.FieldName = "Comment";
            this.treeListColumn_Comment.Name = "treeListColumn_Comment";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleButton_AddSDO, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleButton_Import, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleButton_Export, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // simpleButton_AddSDO
            // 
            resources.ApplyResources(this.simpleButton_AddSDO, "simpleButton_AddSDO");
            this.simpleButton_AddSDO.Name = "simpleButton_AddSDO";
            // 
            // simpleButton_Import
            // 
            resources.ApplyResources(this.simpleButton_Import, "simpleButton_Import");
            this.simpleButton_Import.Name = "simpleButton_Import";
            // 
            // simpleButton_Export
            // 
            resources.ApplyResources(this.simpleButton_Export, "simpleButton_Export");
            this.simpleButton_Export.Name = "simpleButton_Export";
            // 
            // XtraUserControl_AutoSdo
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl1);
            this.Name = "XtraUserControl_AutoSdo";
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_AutoSDO)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.GroupControl groupControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SimpleButton simpleButton_AddSDO;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Import;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Export;
        private DevExpress.XtraTreeList.TreeList treeList_AutoSDO;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Index;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_SubIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_SettingValue;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_DataType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Comment;
    }
}
