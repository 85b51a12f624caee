namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraForm_CANopenAssist
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.SimpleButton simpleButton_OK;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Cancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTreeList.TreeList TreeList_CANopenParameter;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Index;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_SubIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_ParamName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_DataType;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_RWFlag;
        private DevExpress.XtraEditors.SearchControl SearchControl_KeyWords;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraTreeList.Columns.TreeListColumn TreeListColumn_Gid;

        /// <summary> 
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージド リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。
        /// このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraForm_CANopenAssist));
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButton_OK = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Cancel = new DevExpress.XtraEditors.SimpleButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.TreeList_CANopenParameter = new DevExpress.XtraTreeList.TreeList();
            this.TreeListColumn_Index = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_SubIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_ParamName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_DataType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_RWFlag = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.TreeListColumn_Gid = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.SearchControl_KeyWords = new DevExpress.XtraEditors.SearchControl();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_CANopenParameter)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.SearchControl_KeyWords.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleButton_OK, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this.simpleButton_Cancel, 3, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // simpleButton_OK
            // 
            this.simpleButton_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.simpleButton_OK, "simpleButton_OK");
            this.simpleButton_OK.Name = "simpleButton_OK";
            this.simpleButton_OK.Click += new System.EventHandler(this.SimpleButton_OK_Click);
            // 
            // simpleButton_Cancel
            // 
            this.simpleButton_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButton_Cancel, "simpleButton_Cancel");
            this.simpleButton_Cancel.Name = "simpleButton_Cancel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.TreeList_CANopenParameter, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // TreeList_CANopenParameter
            // 
            this.TreeList_CANopenParameter.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.TreeListColumn_Index,
            this.TreeListColumn_SubIndex,
            this.TreeListColumn_ParamName,
            this.TreeListColumn_DataType,
            this.TreeListColumn_RWFlag,
            this.TreeListColumn_Gid});
            resources.ApplyResources(this.TreeList_CANopenParameter, "TreeList_CANopenParameter");
            this.TreeList_CANopenParameter.Name = "TreeList_CANopenParameter";
            this.TreeList_CANopenParameter.DoubleClick += new System.EventHandler(this.SimpleButton_OK_Click);
            // 
            // TreeListColumn_Index
            // 
            resources.ApplyResources(this.TreeListColumn_Index, "TreeListColumn_Index");
            this.TreeListColumn_Index.FieldName = "Index";
            this.TreeListColumn_Index.Name = "TreeListColumn_Index";
            // 
            // TreeListColumn_SubIndex
            // 
            resources.ApplyResources(this.TreeListColumn_SubIndex, "TreeListColumn_SubIndex");
            this.TreeListColumn_SubIndex.FieldName = "SubIndex";
            this.TreeListColumn_SubIndex.Name = "TreeListColumn_SubIndex";
            // 
            // TreeListColumn_ParamName
            // 
            resources.ApplyResources(this.TreeListColumn_ParamName, "TreeListColumn_ParamName");
            this.TreeListColumn_ParamName.FieldName = "ParameterName";
            this.TreeListColumn_ParamName.Name = "TreeListColumn_ParamName";
            // 
            // TreeListColumn_DataType
            // 
            resources.ApplyResources(this.TreeListColumn_DataType, "TreeListColumn_DataType");
            this.TreeListColumn_DataType.FieldName = "ParameterType";
            this.TreeListColumn_DataType.Name = "TreeListColumn_DataType";
            // 
            // TreeListColumn_RWFlag
            // 
            resources.ApplyResources(this.TreeListColumn_RWFlag, "TreeListColumn_RWFlag");
            this.TreeListColumn_RWFlag.FieldName = "AccessType";
            this.TreeListColumn_RWFlag.Name = "TreeListColumn_RWFlag";
            // 
            // TreeListColumn_Gid
            // 
            resources.ApplyResources(this.TreeListColumn_Gid, "TreeListColumn_Gid");
            this.TreeListColumn_Gid.FieldName = "Gid";
            this.TreeListColumn_Gid.Name = "TreeListColumn_Gid";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.SearchControl_KeyWords, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // SearchControl_KeyWords
            // 
            this.SearchControl_KeyWords.Client = this.TreeList_CANopenParameter;
            resources.ApplyResources(this.SearchControl_KeyWords, "SearchControl_KeyWords");
            this.SearchControl_KeyWords.Name = "SearchControl_KeyWords";
            this.SearchControl_KeyWords.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.SearchControl_KeyWords.Properties.Client = this.TreeList_CANopenParameter;
            // 
            // XtraForm_CANopenAssist
            // 
            this.AcceptButton = this.simpleButton_OK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButton_Cancel;
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XtraForm_CANopenAssist";
            this.Shown += new System.EventHandler(this.XtraForm_CANopenAssist_Shown);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.TreeList_CANopenParameter)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.SearchControl_KeyWords.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
