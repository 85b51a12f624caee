namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    partial class XtraUserControl_ParameterEditing
    {
        /// <summary>
        /// 設計工具所需的變數
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 元件設計工具產生的程式碼

        /// <summary>
        /// 此為設計工具支援所需的方法
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_ParameterEditing));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_Index = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit_Index = new DevExpress.XtraEditors.ComboBoxEdit();
            this.checkEdit_SelectAll = new DevExpress.XtraEditors.CheckEdit();
            this.radioGroup_Select = new DevExpress.XtraEditors.RadioGroup();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.simpleButton_Write = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Read = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Import = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButton_Export = new DevExpress.XtraEditors.SimpleButton();
            this.checkEdit_SaveWithPrj = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.treeList_ParaSetting = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn_Select = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Index = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_SubIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Name = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_Value = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_ReadWrite = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn_DataType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_MaxValue = new DevExpress.XtraEditors.LabelControl();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_MinValue = new DevExpress.XtraEditors.LabelControl();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl_DefaultValue = new DevExpress.XtraEditors.LabelControl();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_Index.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SelectAll.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_Select.Properties)).BeginInit();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SaveWithPrj.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.treeList_ParaSetting)).BeginInit();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel5, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.groupControl1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelControl_Index, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.comboBoxEdit_Index, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.checkEdit_SelectAll, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this.radioGroup_Select, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // labelControl_Index
            // 
            resources.ApplyResources(this.labelControl_Index, "labelControl_Index");
            this.labelControl_Index.Name = "labelControl_Index";
            // 
            // comboBoxEdit_Index
            // 
            resources.ApplyResources(this.comboBoxEdit_Index, "comboBoxEdit_Index");
            this.comboBoxEdit_Index.Name = "comboBoxEdit_Index";
            this.comboBoxEdit_Index.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_Index.Properties.Buttons"))))});
            this.comboBoxEdit_Index.Properties.Items.AddRange(new object[] {
            resources.GetString("comboBoxEdit_Index.Properties.Items")});
            // 
            // checkEdit_SelectAll
            // 
            resources.ApplyResources(this.checkEdit_SelectAll, "checkEdit_SelectAll");
            this.checkEdit_SelectAll.Name = "checkEdit_SelectAll";
            this.checkEdit_SelectAll.Properties.Caption = resources.GetString("checkEdit_SelectAll.Properties.Caption");
            // 
            // radioGroup_Select
            // 
            resources.ApplyResources(this.radioGroup_Select, "radioGroup_Select");
            this.radioGroup_Select.Name = "radioGroup_Select";
            this.radioGroup_Select.Properties.AllowMouseWheel = false;
            this.radioGroup_Select.Properties.Appearance.BackColor = System.Drawing.SystemColors.Menu;
            this.radioGroup_Select.Properties.Appearance.Options.UseBackColor = true;
            this.radioGroup_Select.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroup_Select.Properties.Items"), resources.GetString("radioGroup_Select.Properties.Items1")),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(resources.GetObject("radioGroup_Select.Properties.Items2"), resources.GetString("radioGroup_Select.Properties.Items3"))});
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.simpleButton_Write, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.simpleButton_Read, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.simpleButton_Import, 5, 0);
            this.tableLayoutPanel5.Controls.Add(this.simpleButton_Export, 6, 0);
            this.tableLayoutPanel5.Controls.Add(this.checkEdit_SaveWithPrj, 7, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // simpleButton_Write
            // 
            resources.ApplyResources(this.simpleButton_Write, "simpleButton_Write");
            this.simpleButton_Write.Name = "simpleButton_Write";
            // 
            // simpleButton_Read
            // 
            resources.ApplyResources(this.simpleButton_Read, "simpleButton_Read");
            this.simpleButton_Read.Name = "simpleButton_Read";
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
            // checkEdit_SaveWithPrj
            // 
            resources.ApplyResources(this.checkEdit_SaveWithPrj, "checkEdit_SaveWithPrj");
            this.checkEdit_SaveWithPrj.Name = "checkEdit_SaveWithPrj";
            this.checkEdit_SaveWithPrj.Properties.Caption = resources.GetString("checkEdit_SaveWithPrj.Properties.Caption");
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.ShowCaption = false;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.treeList_ParaSetting, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel4, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // treeList_ParaSetting
            // 
            this.treeList_ParaSetting.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn_Select,
            this.treeListColumn_Index,
            this.treeListColumn_SubIndex,
            this.treeListColumn_Name,
            this.treeListColumn_Value,
            this.treeListColumn_ReadWrite,
            this.treeListColumn_DataType});
            this.treeList_ParaSetting.Cursor = System.Windows.Forms.Cursors.SizeWE;
            resources.ApplyResources(this.treeList_ParaSetting, "treeList_ParaSetting");
            this.treeList_ParaSetting.Name = "treeList_ParaSetting";
            // 
            // treeListColumn_Select
            // 
            resources.ApplyResources(this.treeListColumn_Select, "treeListColumn_Select");
            this.treeListColumn_Select.FieldName = "Select";
            this.treeListColumn_Select.Name = "treeListColumn_Select";
            // 
            // treeListColumn_Index
            // 
            resources.ApplyResources(this.treeListColumn_Index, "treeListColumn_Index");
            this.treeListColumn_Index.FieldName = "Index";
            this.treeListColumn_Index.Name = "treeListColumn_Index";
            // 
            // treeListColumn_SubIndex
            // 
            resources.ApplyResources(this.treeListColumn_SubIndex, "treeListColumn_SubIndex");
            this.treeListColumn_SubIndex.FieldName = "SubIndex";
            this.treeListColumn_SubIndex.Name = "treeListColumn_SubIndex";
            // 
            // treeListColumn_Name
            // 
            resources.ApplyResources(this.treeListColumn_Name, "treeListColumn_Name");
            this.treeListColumn_Name.FieldName = "Name";
            this.treeListColumn_Name.Name = "treeListColumn_Name";
            // 
            // treeListColumn_Value
            // 
            resources.ApplyResources(this.treeListColumn_Value, "treeListColumn_Value");
            this.treeListColumn_Value.FieldName = "Value";
            this.treeListColumn_Value.Name = "treeListColumn_Value";
            // 
            // treeListColumn_ReadWrite
            // 
            resources.ApplyResources(this.treeListColumn_ReadWrite, "treeListColumn_ReadWrite");
            this.treeListColumn_ReadWrite.FieldName = "Read/Write";
            this.treeListColumn_ReadWrite.Name = "treeListColumn_ReadWrite";
            // 
            // treeListColumn_DataType
            // 
            resources.ApplyResources(this.treeListColumn_DataType, "treeListColumn_DataType");
            this.treeListColumn_DataType.FieldName = "DataType";
            this.treeListColumn_DataType.Name = "treeListColumn_DataType";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.labelControl_MaxValue, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl3, 2, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl_MinValue, 3, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl5, 4, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl_DefaultValue, 5, 0);
            this.tableLayoutPanel4.Controls.Add(this.labelControl7, 6, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // labelControl_MaxValue
            // 
            resources.ApplyResources(this.labelControl_MaxValue, "labelControl_MaxValue");
            this.labelControl_MaxValue.Name = "labelControl_MaxValue";
            // 
            // labelControl3
            // 
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            // 
            // labelControl_MinValue
            // 
            resources.ApplyResources(this.labelControl_MinValue, "labelControl_MinValue");
            this.labelControl_MinValue.Name = "labelControl_MinValue";
            // 
            // labelControl5
            // 
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            // 
            // labelControl_DefaultValue
            // 
            resources.ApplyResources(this.labelControl_DefaultValue, "labelControl_DefaultValue");
            this.labelControl_DefaultValue.Name = "labelControl_DefaultValue";
            // 
            // labelControl7
            // 
            resources.ApplyResources(this.labelControl7, "labelControl7");
            this.labelControl7.Name = "labelControl7";
            // 
            // XtraUserControl_ParameterEditing
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_ParameterEditing";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_Index.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SelectAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.radioGroup_Select.Properties)).EndInit();
            this.tableLayoutPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEdit_SaveWithPrj.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_ParaSetting)).EndInit();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private DevExpress.XtraEditors.LabelControl labelControl_Index;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_Index;
        private DevExpress.XtraEditors.CheckEdit checkEdit_SelectAll;
        private DevExpress.XtraEditors.RadioGroup radioGroup_Select;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Write;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Read;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Import;
        private DevExpress.XtraEditors.SimpleButton simpleButton_Export;
        private DevExpress.XtraEditors.CheckEdit checkEdit_SaveWithPrj;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraTreeList.TreeList treeList_ParaSetting;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.LabelControl labelControl_MaxValue;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl_MinValue;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.LabelControl labelControl_DefaultValue;
        private DevExpress.XtraEditors.LabelControl labelControl7;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Select;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Index;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_SubIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Name;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_Value;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_ReadWrite;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn_DataType;
    }
}
