// Adapted from 009 (./EditAreaPage/PdoMapping/Forms/Form_AddPdoEntry.Designer.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Forms
{
    partial class Form_AddPdoEntry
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_AddPdoEntry));
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            panel1 = new System.Windows.Forms.Panel();
            groupControl2 = new DevExpress.XtraEditors.GroupControl();
            tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            tbSubIndex = new TextEditWithHexDecSwitch();
            tbIndex = new TextEditWithHexDecSwitch();
            lbIndex = new DevExpress.XtraEditors.LabelControl();
            spinEditBitLength = new DevExpress.XtraEditors.SpinEdit();
            lbDatatype = new DevExpress.XtraEditors.LabelControl();
            lbSubIndex = new DevExpress.XtraEditors.LabelControl();
            lbBitLength = new DevExpress.XtraEditors.LabelControl();
            comboBoxDatatype = new DevExpress.XtraEditors.ComboBoxEdit();
            tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            btnOk = new DevExpress.XtraEditors.SimpleButton();
            btnCancel = new DevExpress.XtraEditors.SimpleButton();
            panel2 = new System.Windows.Forms.Panel();
            groupControl1 = new DevExpress.XtraEditors.GroupControl();
            tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            lbName = new DevExpress.XtraEditors.LabelControl();
            tbSwapping = new DevExpress.XtraEditors.TextEdit();
            tbComment = new DevExpress.XtraEditors.TextEdit();
            lbComment = new DevExpress.XtraEditors.LabelControl();
            tbName = new DevExpress.XtraEditors.TextEdit();
            lbSwapping = new DevExpress.XtraEditors.LabelControl();
            groupControl3 = new DevExpress.XtraEditors.GroupControl();
            checkEditShowOnlyObjectsFromModule = new DevExpress.XtraEditors.CheckEdit();
            treeListCoEObjDic = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            CoEObjDicIndex = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            CoEObjDicName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            CoEObjDicType = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            tableLayoutPanel1.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupControl2).BeginInit();
            groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tablePanel2).BeginInit();
            tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)spinEditBitLength.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxDatatype.Properties).BeginInit();
            tableLayoutPanel10.SuspendLayout();
            panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupControl1).BeginInit();
            groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tablePanel1).BeginInit();
            tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)tbSwapping.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tbComment.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)tbName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupControl3).BeginInit();
            groupControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)checkEditShowOnlyObjectsFromModule.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)treeListCoEObjDic).BeginInit();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(panel1, 0, 1);
            tableLayoutPanel1.Controls.Add(tableLayoutPanel10, 0, 3);
            tableLayoutPanel1.Controls.Add(panel2, 0, 0);
            tableLayoutPanel1.Controls.Add(groupControl3, 0, 2);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            panel1.Controls.Add(groupControl2);
            resources.ApplyResources(panel1, "panel1");
            panel1.Name = "panel1";
            // 
            // groupControl2
            // 
            groupControl2.Appearance.Font = (System.Drawing.Font)resources.GetObject("groupControl2.Appearance.Font");
            groupControl2.Appearance.Options.UseFont = true;
            groupControl2.AppearanceCaption.Font = (System.Drawing.Font)resources.GetObject("groupControl2.AppearanceCaption.Font");
            groupControl2.AppearanceCaption.Options.UseFont = true;
            groupControl2.Controls.Add(tablePanel2);
            resources.ApplyResources(groupControl2, "groupControl2");
            groupControl2.Name = "groupControl2";
            // 
            // tablePanel2
            // 
            tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F) });
            tablePanel2.Controls.Add(tbSubIndex);
            tablePanel2.Controls.Add(tbIndex);
            tablePanel2.Controls.Add(lbIndex);
            tablePanel2.Controls.Add(spinEditBitLength);
            tablePanel2.Controls.Add(lbDatatype);
            tablePanel2.Controls.Add(lbSubIndex);
            tablePanel2.Controls.Add(lbBitLength);
            tablePanel2.Controls.Add(comboBoxDatatype);
            resources.ApplyResources(tablePanel2, "tablePanel2");
            tablePanel2.Name = "tablePanel2";
            tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 50F) });
            // 
            // tbSubIndex
            // 
            tbSubIndex.Appearance.Font = (System.Drawing.Font)resources.GetObject("tbSubIndex.Appearance.Font");
            tbSubIndex.Appearance.Options.UseFont = true;
            tablePanel2.SetColumn(tbSubIndex, 3);
            tbSubIndex.HexMaxLength = 16;
            tbSubIndex.HexMinimumLength = 0;
            tbSubIndex.InputNumber = 0UL;
            tbSubIndex.IsHexFormat = true;
            resources.ApplyResources(tbSubIndex, "tbSubIndex");
            tbSubIndex.Name = "tbSubIndex";
            tablePanel2.SetRow(tbSubIndex, 0);
            tbSubIndex.TextEditEnabled = true;
            tbSubIndex.TextEditReadOnly = false;
            // 
            // tbIndex
            // 
            tbIndex.Appearance.Font = (System.Drawing.Font)resources.GetObject("tbIndex.Appearance.Font");
            tbIndex.Appearance.Options.UseFont = true;
            tablePanel2.SetColumn(tbIndex, 1);
            tbIndex.HexMaxLength = 16;
            tbIndex.HexMinimumLength = 0;
            tbIndex.InputNumber = 0UL;
            tbIndex.IsHexFormat = true;
            resources.ApplyResources(tbIndex, "tbIndex");
            tbIndex.Name = "tbIndex";
            tablePanel2.SetRow(tbIndex, 0);
            tbIndex.TextEditEnabled = true;
            tbIndex.TextEditReadOnly = false;
            // 
            // lbIndex
            // 
            lbIndex.Appearance.Font = (System.Drawing.Font)resources.GetObject("lbIndex.Appearance.Font");
            lbIndex.Appearance.Options.UseFont = true;
            tablePanel2.SetColumn(lbIndex, 0);
            resources.ApplyResources(lbIndex, "lbIndex");
            lbIndex.Name = "lbIndex";
            tablePanel2.SetRow(lbIndex, 0);
            // 
            // spinEditBitLength
            // 
            tablePanel2.SetColumn(spinEditBitLength, 3);
            resources.ApplyResources(spinEditBitLength, "spinEditBitLength");
            spinEditBitLength.Name = "spinEditBitLength";
            spinEditBitLength.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("spinEditBitLength.Properties.Appearance.Font");
            spinEditBitLength.Properties.Appearance.Options.UseFont = true;
            spinEditBitLength.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("spinEditBitLength.Properties.Buttons")) });
            spinEditBitLength.Properties.Mask.EditMask = resources.GetString("spinEditBitLength.Properties.Mask.EditMask");
            spinEditBitLength.Properties.Mask.MaskType = (DevExpress.XtraEditors.Mask.MaskType)resources.GetObject("spinEditBitLength.Properties.Mask.MaskType");
            spinEditBitLength.Properties.MaxValue = new decimal(new int[] { 64, 0, 0, 0 });
            tablePanel2.SetRow(spinEditBitLength, 1);
            // 
            // lbDatatype
            // 
            lbDatatype.Appearance.Font = (System.Drawing.Font)resources.GetObject("lbDatatype.Appearance.Font");
            lbDatatype.Appearance.Options.UseFont = true;
            tablePanel2.SetColumn(lbDatatype, 0);
            resources.ApplyResources(lbDatatype, "lbDatatype");
            lbDatatype.Name = "lbDatatype";
            tablePanel2.SetRow(lbDatatype, 1);
            // 
            // lbSubIndex
            // 
            lbSubIndex.Appearance.Font = (System.Drawing.Font)resources.GetObject("lbSubIndex.Appearance.Font");
            lbSubIndex.Appearance.Options.UseFont = true;
            tablePanel2.SetColumn(lbSubIndex, 2);
            resources.ApplyResources(lbSubIndex, "lbSubIndex");
            lbSubIndex.Name = "lbSubIndex";
            tablePanel2.SetRow(lbSubIndex, 0);
            // 
            // lbBitLength
            // 
            lbBitLength.Appearance.Font = (System.Drawing.Font)resources.GetObject("lbBitLength.Appearance.Font");
            lbBitLength.Appearance.Options.UseFont = true;
            tablePanel2.SetColumn(lbBitLength, 2);
            resources.ApplyResources(lbBitLength, "lbBitLength");
            lbBitLength.Name = "lbBitLength";
            tablePanel2.SetRow(lbBitLength, 1);
            // 
            // comboBoxDatatype
            // 
            tablePanel2.SetColumn(comboBoxDatatype, 1);
            resources.ApplyResources(comboBoxDatatype, "comboBoxDatatype");
            comboBoxDatatype.Name = "comboBoxDatatype";
            comboBoxDatatype.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("comboBoxDatatype.Properties.Appearance.Font");
            comboBoxDatatype.Properties.Appearance.Options.UseFont = true;
            comboBoxDatatype.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)resources.GetObject("comboBoxDatatype.Properties.Buttons")) });
            comboBoxDatatype.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            tablePanel2.SetRow(comboBoxDatatype, 1);
            comboBoxDatatype.SelectedIndexChanged += ComboBoxDatatype_SelectedIndexChanged;
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(tableLayoutPanel10, "tableLayoutPanel10");
            tableLayoutPanel10.Controls.Add(btnOk, 1, 0);
            tableLayoutPanel10.Controls.Add(btnCancel, 2, 0);
            tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // btnOk
            // 
            resources.ApplyResources(btnOk, "btnOk");
            btnOk.Appearance.Font = (System.Drawing.Font)resources.GetObject("btnOk.Appearance.Font");
            btnOk.Appearance.Options.UseFont = true;
            btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOk.Name = "btnOk";
            // 
            // btnCancel
            // 
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Appearance.Font = (System.Drawing.Font)resources.GetObject("btnCancel.Appearance.Font");
            btnCancel.Appearance.Options.UseFont = true;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Name = "btnCancel";
            // 
            // panel2
            // 
            panel2.Controls.Add(groupControl1);
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            // 
            // groupControl1
            // 
            groupControl1.Appearance.Font = (System.Drawing.Font)resources.GetObject("groupControl1.Appearance.Font");
            groupControl1.Appearance.Options.UseFont = true;
            groupControl1.AppearanceCaption.Font = (System.Drawing.Font)resources.GetObject("groupControl1.AppearanceCaption.Font");
            groupControl1.AppearanceCaption.Options.UseFont = true;
            groupControl1.Controls.Add(tablePanel1);
            resources.ApplyResources(groupControl1, "groupControl1");
            groupControl1.Name = "groupControl1";
            // 
            // tablePanel1
            // 
            tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] { new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 100F), new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 53F) });
            tablePanel1.Controls.Add(lbName);
            tablePanel1.Controls.Add(tbSwapping);
            tablePanel1.Controls.Add(tbComment);
            tablePanel1.Controls.Add(lbComment);
            tablePanel1.Controls.Add(tbName);
            tablePanel1.Controls.Add(lbSwapping);
            resources.ApplyResources(tablePanel1, "tablePanel1");
            tablePanel1.Name = "tablePanel1";
            tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] { new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F), new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 34F) });
            // 
            // lbName
            // 
            lbName.Appearance.Font = (System.Drawing.Font)resources.GetObject("lbName.Appearance.Font");
            lbName.Appearance.Options.UseFont = true;
            tablePanel1.SetColumn(lbName, 0);
            resources.ApplyResources(lbName, "lbName");
            lbName.Name = "lbName";
            tablePanel1.SetRow(lbName, 0);
            // 
            // tbSwapping
            // 
            tablePanel1.SetColumn(tbSwapping, 1);
            resources.ApplyResources(tbSwapping, "tbSwapping");
            tbSwapping.Name = "tbSwapping";
            tbSwapping.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("tbSwapping.Properties.Appearance.Font");
            tbSwapping.Properties.Appearance.Options.UseFont = true;
            tbSwapping.Properties.ReadOnly = true;
            tablePanel1.SetRow(tbSwapping, 2);
            // 
            // tbComment
            // 
            tablePanel1.SetColumn(tbComment, 1);
            resources.ApplyResources(tbComment, "tbComment");
            tbComment.Name = "tbComment";
            tbComment.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("tbComment.Properties.Appearance.Font");
            tbComment.Properties.Appearance.Options.UseFont = true;
            tablePanel1.SetRow(tbComment, 1);
            // 
            // lbComment
            // 
            lbComment.Appearance.Font = (System.Drawing.Font)resources.GetObject("lbComment.Appearance.Font");
            lbComment.Appearance.Options.UseFont = true;
            tablePanel1.SetColumn(lbComment, 0);
            resources.ApplyResources(lbComment, "lbComment");
            lbComment.Name = "lbComment";
            tablePanel1.SetRow(lbComment, 1);
            // 
            // tbName
            // 
            tablePanel1.SetColumn(tbName, 1);
            resources.ApplyResources(tbName, "tbName");
            tbName.Name = "tbName";
            tbName.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("tbName.Properties.Appearance.Font");
            tbName.Properties.Appearance.Options.UseFont = true;
            tablePanel1.SetRow(tbName, 0);
            // 
            // lbSwapping
            // 
            lbSwapping.Appearance.Font = (System.Drawing.Font)resources.GetObject("lbSwapping.Appearance.Font");
            lbSwapping.Appearance.Options.UseFont = true;
            tablePanel1.SetColumn(lbSwapping, 0);
            resources.ApplyResources(lbSwapping, "lbSwapping");
            lbSwapping.Name = "lbSwapping";
            tablePanel1.SetRow(lbSwapping, 2);
            // 
            // groupControl3
            // 
            groupControl3.Appearance.Font = (System.Drawing.Font)resources.GetObject("groupControl3.Appearance.Font");
            groupControl3.Appearance.Options.UseFont = true;
            groupControl3.AppearanceCaption.Font = (System.Drawing.Font)resources.GetObject("groupControl3.AppearanceCaption.Font");
            groupControl3.AppearanceCaption.Options.UseFont = true;
            groupControl3.Controls.Add(checkEditShowOnlyObjectsFromModule);
            groupControl3.Controls.Add(treeListCoEObjDic);
            resources.ApplyResources(groupControl3, "groupControl3");
            groupControl3.Name = "groupControl3";
            // 
            // checkEditShowOnlyObjectsFromModule
            // 
            resources.ApplyResources(checkEditShowOnlyObjectsFromModule, "checkEditShowOnlyObjectsFromModule");
            checkEditShowOnlyObjectsFromModule.Name = "checkEditShowOnlyObjectsFromModule";
            checkEditShowOnlyObjectsFromModule.Properties.Appearance.Font = (System.Drawing.Font)resources.GetObject("checkEditShowAll.Properties.Appearance.Font");
            checkEditShowOnlyObjectsFromModule.Properties.Appearance.Options.UseFont = true;
            checkEditShowOnlyObjectsFromModule.Properties.Appearance.Options.UseTextOptions = true;
            checkEditShowOnlyObjectsFromModule.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            checkEditShowOnlyObjectsFromModule.Properties.AutoWidth = true;
            checkEditShowOnlyObjectsFromModule.Properties.Caption = resources.GetString("checkEditShowAll.Properties.Caption");
            checkEditShowOnlyObjectsFromModule.CheckedChanged += CheckEditShowAllObjects_CheckedChanged;
            // 
            // treeListCoEObjDic
            // 
            treeListCoEObjDic.AlwaysExpanded = false;
            treeListCoEObjDic.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { CoEObjDicIndex, CoEObjDicName, CoEObjDicType });
            treeListCoEObjDic.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(treeListCoEObjDic, "treeListCoEObjDic");
            treeListCoEObjDic.Name = "treeListCoEObjDic";
            treeListCoEObjDic.OptionsBehavior.SmartMouseHover = false;
            treeListCoEObjDic.OptionsCustomization.AllowColumnMoving = false;
            treeListCoEObjDic.OptionsCustomization.AllowFilter = false;
            treeListCoEObjDic.OptionsCustomization.AllowSort = false;
            treeListCoEObjDic.OptionsMenu.EnableColumnMenu = false;
            treeListCoEObjDic.OptionsMenu.ShowAutoFilterRowItem = false;
            treeListCoEObjDic.OptionsMenu.ShowExpandCollapseItems = false;
            treeListCoEObjDic.OptionsSelection.SelectNodesOnRightClick = true;
            treeListCoEObjDic.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            treeListCoEObjDic.NodeCellStyle += TreeListCoEObjDic_NodeCellStyle;
            treeListCoEObjDic.AfterFocusNode += TreeListCoEObjDic_AfterFocusNode;
            treeListCoEObjDic.Click += TreeListCoEObjDic_Click;
            // 
            // CoEObjDicIndex
            // 
            CoEObjDicIndex.AppearanceCell.Font = (System.Drawing.Font)resources.GetObject("CoEObjDicIndex.AppearanceCell.Font");
            CoEObjDicIndex.AppearanceCell.Options.UseFont = true;
            CoEObjDicIndex.AppearanceHeader.Font = (System.Drawing.Font)resources.GetObject("CoEObjDicIndex.AppearanceHeader.Font");
            CoEObjDicIndex.AppearanceHeader.Options.UseFont = true;
            CoEObjDicIndex.AppearanceHeader.Options.UseTextOptions = true;
            CoEObjDicIndex.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(CoEObjDicIndex, "CoEObjDicIndex");
            CoEObjDicIndex.FieldName = "IndexText";
            CoEObjDicIndex.Name = "CoEObjDicIndex";
            CoEObjDicIndex.OptionsColumn.AllowEdit = false;
            // 
            // CoEObjDicName
            // 
            CoEObjDicName.AppearanceCell.Font = (System.Drawing.Font)resources.GetObject("CoEObjDicName.AppearanceCell.Font");
            CoEObjDicName.AppearanceCell.Options.UseFont = true;
            CoEObjDicName.AppearanceHeader.Font = (System.Drawing.Font)resources.GetObject("CoEObjDicName.AppearanceHeader.Font");
            CoEObjDicName.AppearanceHeader.Options.UseFont = true;
            CoEObjDicName.AppearanceHeader.Options.UseTextOptions = true;
            CoEObjDicName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(CoEObjDicName, "CoEObjDicName");
            CoEObjDicName.FieldName = "Name";
            CoEObjDicName.Name = "CoEObjDicName";
            CoEObjDicName.OptionsColumn.AllowEdit = false;
            // 
            // CoEObjDicType
            // 
            CoEObjDicType.AppearanceCell.Font = (System.Drawing.Font)resources.GetObject("CoEObjDicType.AppearanceCell.Font");
            CoEObjDicType.AppearanceCell.Options.UseFont = true;
            CoEObjDicType.AppearanceHeader.Font = (System.Drawing.Font)resources.GetObject("CoEObjDicType.AppearanceHeader.Font");
            CoEObjDicType.AppearanceHeader.Options.UseFont = true;
            CoEObjDicType.AppearanceHeader.Options.UseTextOptions = true;
            CoEObjDicType.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            resources.ApplyResources(CoEObjDicType, "CoEObjDicType");
            CoEObjDicType.FieldName = "DataType";
            CoEObjDicType.Name = "CoEObjDicType";
            CoEObjDicType.OptionsColumn.AllowEdit = false;
            // 
            // Form_AddPdoEntry
            // 
            AcceptButton = btnOk;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("Form_AddPdoEntry.IconOptions.Icon");
            Name = "Form_AddPdoEntry";
            FormClosing += Form_AddPdoEntry_FormClosing;
            Load += AddPdoEntryForm_Load;
            KeyDown += AddPdoEntryForm_KeyDown;
            tableLayoutPanel1.ResumeLayout(false);
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupControl2).EndInit();
            groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)tablePanel2).EndInit();
            tablePanel2.ResumeLayout(false);
            tablePanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)spinEditBitLength.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxDatatype.Properties).EndInit();
            tableLayoutPanel10.ResumeLayout(false);
            panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)tablePanel1).EndInit();
            tablePanel1.ResumeLayout(false);
            tablePanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)tbSwapping.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)tbComment.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)tbName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupControl3).EndInit();
            groupControl3.ResumeLayout(false);
            groupControl3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)checkEditShowOnlyObjectsFromModule.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)treeListCoEObjDic).EndInit();
            ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListCoEObjDic;
        private DevExpress.XtraTreeList.Columns.TreeListColumn CoEObjDicName;
        private DevExpress.XtraTreeList.Columns.TreeListColumn CoEObjDicType;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.LabelControl lbBitLength;
        private DevExpress.XtraEditors.LabelControl lbSubIndex;
        private DevExpress.XtraEditors.LabelControl lbDatatype;
        private DevExpress.XtraEditors.LabelControl lbIndex;
        private System.Windows.Forms.Panel panel2;
        private DevExpress.XtraEditors.LabelControl lbSwapping;
        private DevExpress.XtraEditors.LabelControl lbComment;
        private DevExpress.XtraEditors.LabelControl lbName;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxDatatype;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.XtraEditors.GroupControl groupControl3;
        private DevExpress.XtraEditors.SpinEdit spinEditBitLength;
        private DevExpress.XtraEditors.TextEdit tbSwapping;
        private DevExpress.XtraEditors.TextEdit tbComment;
        private DevExpress.XtraEditors.TextEdit tbName;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private TextEditWithHexDecSwitch tbIndex;
        private TextEditWithHexDecSwitch tbSubIndex;
        private DevExpress.XtraTreeList.Columns.TreeListColumn CoEObjDicIndex;
        private DevExpress.XtraEditors.CheckEdit checkEditShowOnlyObjectsFromModule;
    }
}
