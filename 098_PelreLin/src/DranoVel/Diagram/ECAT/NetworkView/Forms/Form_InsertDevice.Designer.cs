// Adapted from 009 (./Forms/Form_InsertDevice.Designer.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
    public sealed partial class Form_InsertDevice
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_InsertDevice));
            this.tablePanel1 = new DevExpress.Utils.Layout.TablePanel();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.tablePanel2 = new DevExpress.Utils.Layout.TablePanel();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.searchControlText = new DevExpress.XtraEditors.SearchControl();
            this.treeListProductList = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.imageComboBoxEditVendors = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemAddMultiple = new DevExpress.XtraBars.BarButtonItem();
            this.labelControl3 = new DevExpress.XtraEditors.LabelControl();
            this.checkEditShowHiddenDevices = new DevExpress.XtraEditors.CheckEdit();
            this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
            this.tablePanel3 = new DevExpress.Utils.Layout.TablePanel();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.lookUpEditConnectAt = new DevExpress.XtraEditors.LookUpEdit();
            this.groupControl3 = new DevExpress.XtraEditors.GroupControl();
            this.tablePanel4 = new DevExpress.Utils.Layout.TablePanel();
            this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
            this.tablePanel5 = new DevExpress.Utils.Layout.TablePanel();
            this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
            this.spinEditMultiAddDevice = new DevExpress.XtraEditors.SpinEdit();
            this.simpleButtonInsert = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonClose = new DevExpress.XtraEditors.SimpleButton();
            this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).BeginInit();
            this.tablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).BeginInit();
            this.tablePanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControlText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListProductList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageComboBoxEditVendors.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowHiddenDevices.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
            this.groupControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).BeginInit();
            this.tablePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnectAt.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).BeginInit();
            this.groupControl3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).BeginInit();
            this.tablePanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel5)).BeginInit();
            this.tablePanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditMultiAddDevice.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
            this.SuspendLayout();
            // 
            // tablePanel1
            // 
            this.tablePanel1.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 44.3F)});
            this.tablePanel1.Controls.Add(this.groupControl1);
            this.tablePanel1.Controls.Add(this.groupControl2);
            this.tablePanel1.Controls.Add(this.groupControl3);
            this.tablePanel1.Controls.Add(this.tablePanel5);
            resources.ApplyResources(this.tablePanel1, "tablePanel1");
            this.tablePanel1.Name = "tablePanel1";
            this.tablePanel1.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 132F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 71F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 303F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 40F)});
            // 
            // groupControl1
            // 
            this.tablePanel1.SetColumn(this.groupControl1, 0);
            this.groupControl1.Controls.Add(this.tablePanel2);
            resources.ApplyResources(this.groupControl1, "groupControl1");
            this.groupControl1.Name = "groupControl1";
            this.tablePanel1.SetRow(this.groupControl1, 0);
            // 
            // tablePanel2
            // 
            this.tablePanel2.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 160.02F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 45.98F)});
            this.tablePanel2.Controls.Add(this.labelControl1);
            this.tablePanel2.Controls.Add(this.searchControlText);
            this.tablePanel2.Controls.Add(this.labelControl2);
            this.tablePanel2.Controls.Add(this.imageComboBoxEditVendors);
            this.tablePanel2.Controls.Add(this.labelControl3);
            this.tablePanel2.Controls.Add(this.checkEditShowHiddenDevices);
            resources.ApplyResources(this.tablePanel2, "tablePanel2");
            this.tablePanel2.Name = "tablePanel2";
            this.tablePanel2.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 33F)});
            // 
            // labelControl1
            // 
            this.tablePanel2.SetColumn(this.labelControl1, 0);
            resources.ApplyResources(this.labelControl1, "labelControl1");
            this.labelControl1.Name = "labelControl1";
            this.tablePanel2.SetRow(this.labelControl1, 0);
            // 
            // searchControlText
            // 
            this.searchControlText.Client = this.treeListProductList;
            this.tablePanel2.SetColumn(this.searchControlText, 1);
            resources.ApplyResources(this.searchControlText, "searchControlText");
            this.searchControlText.Name = "searchControlText";
            this.searchControlText.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Repository.ClearButton(),
            new DevExpress.XtraEditors.Repository.SearchButton()});
            this.searchControlText.Properties.Client = this.treeListProductList;
            this.searchControlText.Properties.NullValuePrompt = resources.GetString("searchControlText.Properties.NullValuePrompt");
            this.tablePanel2.SetRow(this.searchControlText, 0);
            // 
            // treeListProductList
            // 
            this.treeListProductList.AlwaysExpanded = false;
            this.tablePanel4.SetColumn(this.treeListProductList, 0);
            resources.ApplyResources(this.treeListProductList, "treeListProductList");
            this.treeListProductList.Name = "treeListProductList";
            this.treeListProductList.OptionsBehavior.Editable = false;
            this.treeListProductList.OptionsBehavior.SmartMouseHover = false;
            this.treeListProductList.OptionsCustomization.AllowColumnMoving = false;
            this.treeListProductList.OptionsCustomization.AllowFilter = false;
            this.treeListProductList.OptionsCustomization.AllowSort = false;
            this.treeListProductList.OptionsFilter.ExpandNodesOnFiltering = true;
            this.treeListProductList.OptionsFilter.FilterMode = (DevExpress.XtraTreeList.FilterMode)8;
            this.treeListProductList.OptionsMenu.EnableColumnMenu = false;
            this.treeListProductList.OptionsMenu.EnableFooterMenu = false;
            this.treeListProductList.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListProductList.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListProductList.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListProductList.OptionsView.ShowIndicator = false;
            this.treeListProductList.OptionsView.ShowTreeLines = DevExpress.Utils.DefaultBoolean.False;
            this.treeListProductList.OptionsView.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.None;
            this.tablePanel4.SetRow(this.treeListProductList, 1);
            this.treeListProductList.TabStop = false;
            this.treeListProductList.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListProductList.GetStateImage += new DevExpress.XtraTreeList.GetStateImageEventHandler(this.TreeListProductList_GetStateImage);
            this.treeListProductList.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListProductList_NodeCellStyle);
            this.treeListProductList.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeListProductList_FocusedNodeChanged);
            this.treeListProductList.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListProductList_ShowingEditor);
            this.treeListProductList.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeListProductList_MouseClick);
            this.treeListProductList.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TreeListProductList_MouseDoubleClick);
            // 
            // labelControl2
            // 
            this.tablePanel2.SetColumn(this.labelControl2, 0);
            resources.ApplyResources(this.labelControl2, "labelControl2");
            this.labelControl2.Name = "labelControl2";
            this.tablePanel2.SetRow(this.labelControl2, 1);
            // 
            // imageComboBoxEditVendors
            // 
            this.tablePanel2.SetColumn(this.imageComboBoxEditVendors, 1);
            resources.ApplyResources(this.imageComboBoxEditVendors, "imageComboBoxEditVendors");
            this.imageComboBoxEditVendors.MenuManager = this.barManager1;
            this.imageComboBoxEditVendors.Name = "imageComboBoxEditVendors";
            this.imageComboBoxEditVendors.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("imageComboBoxEditVendors.Properties.Buttons"))))});
            this.tablePanel2.SetRow(this.imageComboBoxEditVendors, 1);
            this.imageComboBoxEditVendors.SelectedIndexChanged += new System.EventHandler(this.ImageComboBoxEditVendors_SelectedIndexChanged);
            // 
            // barManager1
            // 
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemExpandAll,
            this.barButtonItemCollapseAll,
            this.barButtonItemAddMultiple});
            this.barManager1.MaxItemId = 3;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager1;
            // 
            // barButtonItemExpandAll
            // 
            resources.ApplyResources(this.barButtonItemExpandAll, "barButtonItemExpandAll");
            this.barButtonItemExpandAll.Id = 0;
            this.barButtonItemExpandAll.Name = "barButtonItemExpandAll";
            this.barButtonItemExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExpandAll_ItemClick);
            // 
            // barButtonItemCollapseAll
            // 
            resources.ApplyResources(this.barButtonItemCollapseAll, "barButtonItemCollapseAll");
            this.barButtonItemCollapseAll.Id = 1;
            this.barButtonItemCollapseAll.Name = "barButtonItemCollapseAll";
            this.barButtonItemCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCollapseAll_ItemClick);
            // 
            // barButtonItemAddMultiple
            // 
            resources.ApplyResources(this.barButtonItemAddMultiple, "barButtonItemAddMultiple");
            this.barButtonItemAddMultiple.Id = 2;
            this.barButtonItemAddMultiple.Name = "barButtonItemAddMultiple";
            // 
            // labelControl3
            // 
            this.tablePanel2.SetColumn(this.labelControl3, 0);
            resources.ApplyResources(this.labelControl3, "labelControl3");
            this.labelControl3.Name = "labelControl3";
            this.tablePanel2.SetRow(this.labelControl3, 2);
            // 
            // checkEditShowHiddenDevices
            // 
            this.tablePanel2.SetColumn(this.checkEditShowHiddenDevices, 1);
            resources.ApplyResources(this.checkEditShowHiddenDevices, "checkEditShowHiddenDevices");
            this.checkEditShowHiddenDevices.Name = "checkEditShowHiddenDevices";
            this.checkEditShowHiddenDevices.Properties.AutoWidth = true;
            this.checkEditShowHiddenDevices.Properties.Caption = resources.GetString("checkEditShowHiddenDevices.Properties.Caption");
            this.tablePanel2.SetRow(this.checkEditShowHiddenDevices, 2);
            this.checkEditShowHiddenDevices.CheckedChanged += new System.EventHandler(this.CheckEditShowHiddenDevices_CheckedChanged);
            // 
            // groupControl2
            // 
            this.tablePanel1.SetColumn(this.groupControl2, 0);
            this.groupControl2.Controls.Add(this.tablePanel3);
            resources.ApplyResources(this.groupControl2, "groupControl2");
            this.groupControl2.Name = "groupControl2";
            this.tablePanel1.SetRow(this.groupControl2, 1);
            // 
            // tablePanel3
            // 
            this.tablePanel3.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 160.76F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 46.24F)});
            this.tablePanel3.Controls.Add(this.labelControl4);
            this.tablePanel3.Controls.Add(this.lookUpEditConnectAt);
            resources.ApplyResources(this.tablePanel3, "tablePanel3");
            this.tablePanel3.Name = "tablePanel3";
            this.tablePanel3.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // labelControl4
            // 
            this.tablePanel3.SetColumn(this.labelControl4, 0);
            resources.ApplyResources(this.labelControl4, "labelControl4");
            this.labelControl4.Name = "labelControl4";
            this.tablePanel3.SetRow(this.labelControl4, 0);
            // 
            // lookUpEditConnectAt
            // 
            resources.ApplyResources(this.lookUpEditConnectAt, "lookUpEditConnectAt");
            this.tablePanel3.SetColumn(this.lookUpEditConnectAt, 1);
            this.lookUpEditConnectAt.Name = "lookUpEditConnectAt";
            this.lookUpEditConnectAt.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("lookUpEditConnectAt.Properties.Buttons"))))});
            this.lookUpEditConnectAt.Properties.NullText = resources.GetString("lookUpEditConnectAt.Properties.NullText");
            this.tablePanel3.SetRow(this.lookUpEditConnectAt, 0);
            this.lookUpEditConnectAt.EditValueChanged += new System.EventHandler(this.LookUpEditConnectAt_EditValueChanged);
            // 
            // groupControl3
            // 
            this.tablePanel1.SetColumn(this.groupControl3, 0);
            this.tablePanel1.SetColumnSpan(this.groupControl3, 2);
            this.groupControl3.Controls.Add(this.tablePanel4);
            resources.ApplyResources(this.groupControl3, "groupControl3");
            this.groupControl3.Name = "groupControl3";
            this.tablePanel1.SetRow(this.groupControl3, 2);
            // 
            // tablePanel4
            // 
            this.tablePanel4.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 5F)});
            this.tablePanel4.Controls.Add(this.labelControl5);
            this.tablePanel4.Controls.Add(this.treeListProductList);
            resources.ApplyResources(this.tablePanel4, "tablePanel4");
            this.tablePanel4.Name = "tablePanel4";
            this.tablePanel4.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F),
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 26F)});
            // 
            // labelControl5
            // 
            this.tablePanel4.SetColumn(this.labelControl5, 0);
            resources.ApplyResources(this.labelControl5, "labelControl5");
            this.labelControl5.Name = "labelControl5";
            this.tablePanel4.SetRow(this.labelControl5, 0);
            // 
            // tablePanel5
            // 
            this.tablePanel1.SetColumn(this.tablePanel5, 0);
            this.tablePanel5.Columns.AddRange(new DevExpress.Utils.Layout.TablePanelColumn[] {
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 51.15F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.AutoSize, 48.27F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Relative, 40.73F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 5F),
            new DevExpress.Utils.Layout.TablePanelColumn(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 90F)});
            this.tablePanel5.Controls.Add(this.labelControl6);
            this.tablePanel5.Controls.Add(this.spinEditMultiAddDevice);
            this.tablePanel5.Controls.Add(this.simpleButtonInsert);
            this.tablePanel5.Controls.Add(this.simpleButtonClose);
            resources.ApplyResources(this.tablePanel5, "tablePanel5");
            this.tablePanel5.Name = "tablePanel5";
            this.tablePanel1.SetRow(this.tablePanel5, 3);
            this.tablePanel5.Rows.AddRange(new DevExpress.Utils.Layout.TablePanelRow[] {
            new DevExpress.Utils.Layout.TablePanelRow(DevExpress.Utils.Layout.TablePanelEntityStyle.Absolute, 26F)});
            // 
            // labelControl6
            // 
            this.tablePanel5.SetColumn(this.labelControl6, 0);
            resources.ApplyResources(this.labelControl6, "labelControl6");
            this.labelControl6.Name = "labelControl6";
            this.tablePanel5.SetRow(this.labelControl6, 0);
            // 
            // spinEditMultiAddDevice
            // 
            this.tablePanel5.SetColumn(this.spinEditMultiAddDevice, 2);
            resources.ApplyResources(this.spinEditMultiAddDevice, "spinEditMultiAddDevice");
            this.spinEditMultiAddDevice.Name = "spinEditMultiAddDevice";
            this.spinEditMultiAddDevice.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("spinEditMultiAddDevice.Properties.Buttons"))))});
            this.spinEditMultiAddDevice.Properties.Mask.EditMask = resources.GetString("spinEditMultiAddDevice.Properties.Mask.EditMask");
            this.spinEditMultiAddDevice.Properties.MaxLength = 2;
            this.spinEditMultiAddDevice.Properties.MaxValue = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.spinEditMultiAddDevice.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.tablePanel5.SetRow(this.spinEditMultiAddDevice, 0);
            // 
            // simpleButtonInsert
            // 
            this.tablePanel5.SetColumn(this.simpleButtonInsert, 4);
            this.simpleButtonInsert.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.simpleButtonInsert, "simpleButtonInsert");
            this.simpleButtonInsert.Name = "simpleButtonInsert";
            this.tablePanel5.SetRow(this.simpleButtonInsert, 0);
            // 
            // simpleButtonClose
            // 
            this.tablePanel5.SetColumn(this.simpleButtonClose, 6);
            this.simpleButtonClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this.simpleButtonClose, "simpleButtonClose");
            this.simpleButtonClose.Name = "simpleButtonClose";
            this.tablePanel5.SetRow(this.simpleButtonClose, 0);
            // 
            // popupMenu1
            // 
            this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll)});
            this.popupMenu1.Manager = this.barManager1;
            this.popupMenu1.Name = "popupMenu1";
            // 
            // Form_InsertDevice
            // 
            this.AcceptButton = this.simpleButtonInsert;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.simpleButtonClose;
            this.Controls.Add(this.tablePanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("Form_InsertDevice.IconOptions.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_InsertDevice";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form_InsertDevice_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel1)).EndInit();
            this.tablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel2)).EndInit();
            this.tablePanel2.ResumeLayout(false);
            this.tablePanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.searchControlText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListProductList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.imageComboBoxEditVendors.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditShowHiddenDevices.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
            this.groupControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel3)).EndInit();
            this.tablePanel3.ResumeLayout(false);
            this.tablePanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditConnectAt.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl3)).EndInit();
            this.groupControl3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel4)).EndInit();
            this.tablePanel4.ResumeLayout(false);
            this.tablePanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tablePanel5)).EndInit();
            this.tablePanel5.ResumeLayout(false);
            this.tablePanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinEditMultiAddDevice.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.Utils.Layout.TablePanel tablePanel1;
        private DevExpress.Utils.Layout.TablePanel tablePanel5;
        private DevExpress.XtraEditors.SimpleButton simpleButtonClose;
        private DevExpress.XtraEditors.SimpleButton simpleButtonInsert;
        private DevExpress.XtraEditors.SpinEdit spinEditMultiAddDevice;
        private DevExpress.XtraEditors.LabelControl labelControl6;
        private DevExpress.XtraEditors.GroupControl groupControl3;
        private DevExpress.Utils.Layout.TablePanel tablePanel4;
        private DevExpress.XtraEditors.LabelControl labelControl5;
        private DevExpress.XtraEditors.GroupControl groupControl2;
        private DevExpress.Utils.Layout.TablePanel tablePanel3;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.Utils.Layout.TablePanel tablePanel2;
        private DevExpress.XtraEditors.CheckEdit checkEditShowHiddenDevices;
        private DevExpress.XtraEditors.LabelControl labelControl3;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SearchControl searchControlText;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditConnectAt;
        private SolsaVel.Common.CustomUI.MyRestrictTreeList treeListProductList;
        private DevExpress.XtraBars.PopupMenu popupMenu1;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemAddMultiple;
        private DevExpress.XtraEditors.ImageComboBoxEdit imageComboBoxEditVendors;
    }
}
