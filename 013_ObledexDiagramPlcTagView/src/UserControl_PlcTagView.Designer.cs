using SolsaVel.Common.CustomUI;
using DevExpress.XtraTreeList;

namespace Obledex.Diagram.PlcTagView
{
    partial class UserControl_PlcTagView
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraBars.BarManager barManager1;
        private DevExpress.XtraBars.Bar bar2;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_SetAllTag;
        private DevExpress.XtraBars.BarButtonItem barButtonItem_ClearAllTag;
        private DevExpress.XtraBars.BarButtonItem barButtonItem1;
        private DevExpress.XtraBars.PopupMenu popupMenu;
        private DevExpress.XtraBars.BarButtonItem barButtonItemExpandAll;
        private DevExpress.XtraBars.BarButtonItem barButtonItemCollapseAll;
        private MyRowMergeTreeList treeListPLCTag;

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
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_PlcTagView));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barButtonItem_SetAllTag = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ClearAllTag = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemExpandAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCollapseAll = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.treeListPLCTag = new SolsaVel.Common.CustomUI.MyRowMergeTreeList();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListPLCTag)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowMoveBarOnToolbar = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem_SetAllTag,
            this.barButtonItem_ClearAllTag,
            this.barButtonItemExpandAll,
            this.barButtonItemCollapseAll});
            this.barManager1.MaxItemId = 4;
            // 
            // bar2
            // 
            this.bar2.BarName = "Main menu";
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_SetAllTag, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_ClearAllTag, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar2.OptionsBar.DrawBorder = false;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.OptionsBar.MultiLine = true;
            this.bar2.OptionsBar.UseWholeRow = true;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // barButtonItem_SetAllTag
            // 
            resources.ApplyResources(this.barButtonItem_SetAllTag, "barButtonItem_SetAllTag");
            this.barButtonItem_SetAllTag.Id = 0;
            this.barButtonItem_SetAllTag.ImageOptions.Image = global::Obledex.Diagram.PlcTagView.Properties.Resources.tag_16x16;
            this.barButtonItem_SetAllTag.Name = "barButtonItem_SetAllTag";
            this.barButtonItem_SetAllTag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_SetAllTag_ItemClick);
            // 
            // barButtonItem_ClearAllTag
            // 
            resources.ApplyResources(this.barButtonItem_ClearAllTag, "barButtonItem_ClearAllTag");
            this.barButtonItem_ClearAllTag.Id = 1;
            this.barButtonItem_ClearAllTag.ImageOptions.Image = global::Obledex.Diagram.PlcTagView.Properties.Resources.clear_16x16;
            this.barButtonItem_ClearAllTag.Name = "barButtonItem_ClearAllTag";
            this.barButtonItem_ClearAllTag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_ClearAllTag_ItemClick);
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
            this.barButtonItemExpandAll.Id = 2;
            this.barButtonItemExpandAll.Name = "barButtonItemExpandAll";
            this.barButtonItemExpandAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemExpandAll_ItemClick);
            // 
            // barButtonItemCollapseAll
            // 
            resources.ApplyResources(this.barButtonItemCollapseAll, "barButtonItemCollapseAll");
            this.barButtonItemCollapseAll.Id = 3;
            this.barButtonItemCollapseAll.Name = "barButtonItemCollapseAll";
            this.barButtonItemCollapseAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCollapseAll_ItemClick);
            // 
            // barButtonItem1
            // 
            this.barButtonItem1.Id = 53;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemExpandAll),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCollapseAll)});
            this.popupMenu.Manager = this.barManager1;
            this.popupMenu.Name = "popupMenu";
            // 
            // treeListPLCTag
            // 
            this.treeListPLCTag.AlwaysExpanded = false;
            resources.ApplyResources(this.treeListPLCTag, "treeListPLCTag");
            this.treeListPLCTag.Name = "treeListPLCTag";
            this.treeListPLCTag.OptionsBehavior.SmartMouseHover = false;
            this.treeListPLCTag.OptionsCustomization.AllowColumnMoving = false;
            this.treeListPLCTag.OptionsCustomization.AllowFilter = false;
            this.treeListPLCTag.OptionsCustomization.AllowSort = false;
            this.treeListPLCTag.OptionsMenu.EnableColumnMenu = false;
            this.treeListPLCTag.OptionsMenu.ShowAutoFilterRowItem = false;
            this.treeListPLCTag.OptionsMenu.ShowExpandCollapseItems = false;
            this.treeListPLCTag.OptionsSelection.SelectNodesOnRightClick = true;
            this.treeListPLCTag.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
            this.treeListPLCTag.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.TreeListPLCTag_CustomNodeCellEdit);
            this.treeListPLCTag.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.TreeListPLCTag_NodeCellStyle);
            this.treeListPLCTag.ShownEditor += new System.EventHandler(this.TreeListPLCTag_ShownEditor);
            this.treeListPLCTag.CustomDrawNodeCell += new DevExpress.XtraTreeList.CustomDrawNodeCellEventHandler(this.TreeListPLCTag_CustomDrawNodeCell);
            this.treeListPLCTag.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.TreeListPLCTag_ShowingEditor);
            this.treeListPLCTag.MouseClick += new System.Windows.Forms.MouseEventHandler(this.TreeListPLCTag_MouseClick);
            // 
            // UserControl_PlcTagView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeListPLCTag);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_PlcTagView";
            this.Load += new System.EventHandler(this.UserControl_PLCTag_Load);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.treeListPLCTag)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

    }
}
