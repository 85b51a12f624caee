using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraTreeList.Columns;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using HWCONFIG.Properties;

namespace HWCONFIG.View.ToolBar.PurchasingList
{
    partial class Form_PurchasingList
    {
        private IContainer components = null;
        private RepositoryItemCheckEdit repositoryItemCheckEdit1;
        private BackgroundWorker backgroundWorker;

        /// <summary>
        ///    清除任何使用中的資源。
        /// </summary>
        ///    <param name="disposing">如果應該公開受控資源則為 true；否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 設計工具產生的程式碼

        /// <summary>
        ///    此為設計工具支援所必須的方法，不要使用程式碼編輯器修改
        ///     這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(Form_PurchasingList));
            splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            treeListProduct = new MyRestrictTreeList();
            treeListColumnDescription = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnQuantity = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnFitting = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            barManager = new DevExpress.XtraBars.BarManager(components);
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            treeListFitting = new MyRestrictTreeList();
            treeListColumnFittingDescription = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnFittingName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            treeListColumnFittingQuantitiy = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            splitContainer1 = new System.Windows.Forms.SplitContainer();
            tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            scrollableControlTarget = new DevExpress.XtraEditors.XtraScrollableControl();
            repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            backgroundWorker = new System.ComponentModel.BackgroundWorker();
            tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            simpleButtonFinish = new DevExpress.XtraEditors.SimpleButton();
            simpleButtonExport = new DevExpress.XtraEditors.SimpleButton();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            textEditDate = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(splitContainerControl1)).BeginInit();
            splitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(treeListProduct)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(treeListFitting)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(splitContainer1)).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit1)).BeginInit();
            tableLayoutPanel3.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(textEditDate.Properties)).BeginInit();
            SuspendLayout();
            // 
            // splitContainerControl1
            // 
            resources.ApplyResources(splitContainerControl1, "splitContainerControl1");
            splitContainerControl1.Horizontal = false;
            splitContainerControl1.Name = "splitContainerControl1";
            // 
            // splitContainerControl1.Panel1
            // 
            splitContainerControl1.Panel1.Controls.Add(treeListProduct);
            // 
            // splitContainerControl1.Panel2
            // 
            splitContainerControl1.Panel2.Controls.Add(treeListFitting);
            splitContainerControl1.SplitterPosition = 351;
            // 
            // treeListProduct
            // 
            treeListProduct.AutoFillColumn = treeListColumnDescription;
            treeListProduct.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumnName, treeListColumnDescription, treeListColumnQuantity, treeListColumnFitting });
            treeListProduct.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(treeListProduct, "treeListProduct");
            treeListProduct.MenuManager = barManager;
            treeListProduct.Name = "treeListProduct";
            treeListProduct.OptionsCustomization.AllowColumnMoving = false;
            treeListProduct.OptionsCustomization.AllowFilter = false;
            treeListProduct.OptionsCustomization.AllowSort = false;
            treeListProduct.OptionsMenu.EnableColumnMenu = false;
            treeListProduct.OptionsMenu.ShowAutoFilterRowItem = false;
            treeListProduct.OptionsNavigation.UseTabKey = false;
            treeListProduct.OptionsSelection.SelectNodesOnRightClick = true;
            treeListProduct.OptionsView.AutoWidth = false;
            treeListProduct.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            treeListProduct.OptionsView.ShowIndicator = false;
            treeListProduct.CustomNodeCellEdit += TreeListProduct_CustomNodeCellEdit;
            treeListProduct.BeforeCollapse += TreeListPurchasingList_BeforeCollapse;
            // 
            // treeListColumnDescription
            // 
            treeListColumnDescription.AppearanceCell.Options.UseTextOptions = true;
            treeListColumnDescription.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            treeListColumnDescription.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            treeListColumnDescription.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnDescription.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnDescription.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(treeListColumnDescription, "treeListColumnDescription");
            treeListColumnDescription.FieldName = "Description";
            treeListColumnDescription.ImageOptions.ImageIndex = (int)resources.GetObject("treeListColumnDescription.ImageOptions.ImageIndex");
            treeListColumnDescription.Name = "treeListColumnDescription";
            treeListColumnDescription.OptionsColumn.AllowEdit = false;
            treeListColumnDescription.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumnName
            // 
            treeListColumnName.AppearanceCell.Options.UseTextOptions = true;
            treeListColumnName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            treeListColumnName.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            treeListColumnName.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnName.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(treeListColumnName, "treeListColumnName");
            treeListColumnName.FieldName = "Name";
            treeListColumnName.ImageOptions.ImageIndex = (int)resources.GetObject("treeListColumnName.ImageOptions.ImageIndex");
            treeListColumnName.Name = "treeListColumnName";
            treeListColumnName.OptionsColumn.AllowEdit = false;
            treeListColumnName.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumnQuantity
            // 
            treeListColumnQuantity.AppearanceCell.Options.UseTextOptions = true;
            treeListColumnQuantity.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnQuantity.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            treeListColumnQuantity.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnQuantity.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnQuantity.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(treeListColumnQuantity, "treeListColumnQuantity");
            treeListColumnQuantity.FieldName = "Quantity";
            treeListColumnQuantity.ImageOptions.ImageIndex = (int)resources.GetObject("treeListColumnQuantity.ImageOptions.ImageIndex");
            treeListColumnQuantity.Name = "treeListColumnQuantity";
            treeListColumnQuantity.OptionsColumn.AllowEdit = false;
            treeListColumnQuantity.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumnFitting
            // 
            treeListColumnFitting.AppearanceCell.Options.UseTextOptions = true;
            treeListColumnFitting.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnFitting.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            treeListColumnFitting.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnFitting.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnFitting.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(treeListColumnFitting, "treeListColumnFitting");
            treeListColumnFitting.FieldName = "Fitting";
            treeListColumnFitting.ImageOptions.ImageIndex = (int)resources.GetObject("treeListColumnFitting.ImageOptions.ImageIndex");
            treeListColumnFitting.Name = "treeListColumnFitting";
            // 
            // barManager
            // 
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.Form = this;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            resources.ApplyResources(barDockControlTop, "barDockControlTop");
            barDockControlTop.Manager = barManager;
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(barDockControlBottom, "barDockControlBottom");
            barDockControlBottom.Manager = barManager;
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(barDockControlLeft, "barDockControlLeft");
            barDockControlLeft.Manager = barManager;
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            resources.ApplyResources(barDockControlRight, "barDockControlRight");
            barDockControlRight.Manager = barManager;
            // 
            // treeListFitting
            // 
            treeListFitting.AutoFillColumn = treeListColumnFittingDescription;
            treeListFitting.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumnFittingName, treeListColumnFittingDescription, treeListColumnFittingQuantitiy });
            treeListFitting.Cursor = System.Windows.Forms.Cursors.Default;
            resources.ApplyResources(treeListFitting, "treeListFitting");
            treeListFitting.Name = "treeListFitting";
            treeListFitting.OptionsCustomization.AllowColumnMoving = false;
            treeListFitting.OptionsCustomization.AllowFilter = false;
            treeListFitting.OptionsCustomization.AllowSort = false;
            treeListFitting.OptionsMenu.EnableColumnMenu = false;
            treeListFitting.OptionsMenu.ShowAutoFilterRowItem = false;
            treeListFitting.OptionsNavigation.UseTabKey = false;
            treeListFitting.OptionsSelection.SelectNodesOnRightClick = true;
            treeListFitting.OptionsView.AutoWidth = false;
            treeListFitting.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            treeListFitting.OptionsView.ShowIndicator = false;
            treeListFitting.CustomNodeCellEdit += TreeListFitting_CustomNodeCellEdit;
            // 
            // treeListColumnFittingDescription
            // 
            treeListColumnFittingDescription.AppearanceCell.Options.UseTextOptions = true;
            treeListColumnFittingDescription.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            treeListColumnFittingDescription.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            treeListColumnFittingDescription.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnFittingDescription.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnFittingDescription.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(treeListColumnFittingDescription, "treeListColumnFittingDescription");
            treeListColumnFittingDescription.FieldName = "Description";
            treeListColumnFittingDescription.ImageOptions.ImageIndex = (int)resources.GetObject("treeListColumnFittingDescription.ImageOptions.ImageIndex");
            treeListColumnFittingDescription.Name = "treeListColumnFittingDescription";
            treeListColumnFittingDescription.OptionsColumn.AllowEdit = false;
            treeListColumnFittingDescription.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumnFittingName
            // 
            treeListColumnFittingName.AppearanceCell.Options.UseTextOptions = true;
            treeListColumnFittingName.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            treeListColumnFittingName.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            treeListColumnFittingName.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnFittingName.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnFittingName.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(treeListColumnFittingName, "treeListColumnFittingName");
            treeListColumnFittingName.FieldName = "Name";
            treeListColumnFittingName.ImageOptions.ImageIndex = (int)resources.GetObject("treeListColumnFittingName.ImageOptions.ImageIndex");
            treeListColumnFittingName.Name = "treeListColumnFittingName";
            treeListColumnFittingName.OptionsColumn.AllowEdit = false;
            treeListColumnFittingName.OptionsColumn.ReadOnly = true;
            // 
            // treeListColumnFittingQuantitiy
            // 
            treeListColumnFittingQuantitiy.AppearanceCell.Options.UseTextOptions = true;
            treeListColumnFittingQuantitiy.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnFittingQuantitiy.AppearanceCell.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            treeListColumnFittingQuantitiy.AppearanceHeader.Options.UseTextOptions = true;
            treeListColumnFittingQuantitiy.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            treeListColumnFittingQuantitiy.AppearanceHeader.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            resources.ApplyResources(treeListColumnFittingQuantitiy, "treeListColumnFittingQuantitiy");
            treeListColumnFittingQuantitiy.FieldName = "Quantity";
            treeListColumnFittingQuantitiy.ImageOptions.ImageIndex = (int)resources.GetObject("treeListColumnFittingQuantitiy.ImageOptions.ImageIndex");
            treeListColumnFittingQuantitiy.Name = "treeListColumnFittingQuantitiy";
            treeListColumnFittingQuantitiy.OptionsColumn.AllowEdit = false;
            treeListColumnFittingQuantitiy.OptionsColumn.ReadOnly = true;
            // 
            // splitContainer1
            // 
            splitContainer1.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            splitContainer1.Panel1.Controls.Add(tableLayoutPanel4);
            // 
            // splitContainer1.Panel2
            // 
            splitContainer1.Panel2.Controls.Add(splitContainerControl1);
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(tableLayoutPanel4, "tableLayoutPanel4");
            tableLayoutPanel4.Controls.Add(scrollableControlTarget, 0, 0);
            tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // scrollableControlTarget
            // 
            resources.ApplyResources(scrollableControlTarget, "scrollableControlTarget");
            scrollableControlTarget.Name = "scrollableControlTarget";
            // 
            // repositoryItemCheckEdit1
            // 
            resources.ApplyResources(repositoryItemCheckEdit1, "repositoryItemCheckEdit1");
            repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(tableLayoutPanel3, "tableLayoutPanel3");
            tableLayoutPanel3.Controls.Add(simpleButtonFinish, 2, 0);
            tableLayoutPanel3.Controls.Add(simpleButtonExport, 1, 0);
            tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // simpleButtonFinish
            // 
            resources.ApplyResources(simpleButtonFinish, "simpleButtonFinish");
            simpleButtonFinish.ImageOptions.ImageIndex = (int)resources.GetObject("simpleButtonFinish.ImageOptions.ImageIndex");
            simpleButtonFinish.Name = "simpleButtonFinish";
            simpleButtonFinish.Click += SimpleButtonFinish_Click;
            // 
            // simpleButtonExport
            // 
            resources.ApplyResources(simpleButtonExport, "simpleButtonExport");
            simpleButtonExport.ImageOptions.ImageIndex = (int)resources.GetObject("simpleButtonExport.ImageOptions.ImageIndex");
            simpleButtonExport.Name = "simpleButtonExport";
            simpleButtonExport.Click += SimpleButtonExport_Click;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(tableLayoutPanel3, 0, 2);
            tableLayoutPanel1.Controls.Add(splitContainer1, 0, 1);
            tableLayoutPanel1.Controls.Add(textEditDate, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // textEditDate
            // 
            resources.ApplyResources(textEditDate, "textEditDate");
            textEditDate.Name = "textEditDate";
            textEditDate.Properties.ReadOnly = true;
            // 
            // Form_PurchasingList
            // 
            Appearance.Options.UseFont = true;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "Form_PurchasingList";
            FormClosing += Form_PurchasingList_FormClosing;
            ((System.ComponentModel.ISupportInitialize)(splitContainerControl1)).EndInit();
            splitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(treeListProduct)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(treeListFitting)).EndInit();
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(splitContainer1)).EndInit();
            splitContainer1.ResumeLayout(false);
            tableLayoutPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit1)).EndInit();
            tableLayoutPanel3.ResumeLayout(false);
            tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(textEditDate.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private TableLayoutPanel tableLayoutPanel3;
        private XtraScrollableControl scrollableControlTarget;
        private TableLayoutPanel tableLayoutPanel1;
        private SplitContainer splitContainer1;
        private TableLayoutPanel tableLayoutPanel4;
        private SimpleButton simpleButtonExport;
        private SimpleButton simpleButtonFinish;
        private TreeListColumn treeListColumnName;
        private TreeListColumn treeListColumnDescription;
        private TreeListColumn treeListColumnQuantity;
        private TreeListColumn treeListColumnFitting;
        private SplitContainerControl splitContainerControl1;
        private TreeListColumn treeListColumnFittingName;
        private TreeListColumn treeListColumnFittingDescription;
        private TreeListColumn treeListColumnFittingQuantitiy;
        private TextEdit textEditDate;
        private MyRestrictTreeList treeListProduct;
        private MyRestrictTreeList treeListFitting;
        private BarManager barManager;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
    }
}
