using SolsaVel.Common.CustomUI;
using Obledex.Diagram.Base.NetworkView;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using SolsaVel.Common.Utility;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Container;
using DevExpress.XtraGrid.Views.Base;
using SolsaVel.Common.Interface;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ECAT_NetworkView));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonItemClearNode = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemResetTopology = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Tag = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ClearAllTag = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemScan = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItemStationList = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemGridLookUpEditStationList = new DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit();
            this.repositoryItemGridLookUpEditStationListView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.barEditItemPorts = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemLookUpEditPorts = new DevExpress.XtraEditors.Repository.RepositoryItemLookUpEdit();
            this.barButtonItemGoToDevice = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemAddDevice = new DevExpress.XtraBars.BarButtonItem();
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.barCheckPointTool = new DevExpress.XtraBars.BarCheckItem();
            this.barCheckPanTool = new DevExpress.XtraBars.BarCheckItem();
            this.barButtonItemRelayout = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemZoomOut = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemZoomIn = new DevExpress.XtraBars.BarButtonItem();
            this.barEditItemComboZoom = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBoxZoom = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.barButtonItemPanAndZoom = new DevExpress.XtraBars.BarButtonItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.diagramControl = new SolsaVel.Common.CustomUI.DiagramControlEx();
            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barManager2 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.diagramPanAndZoomControl1 = new DevExpress.XtraDiagram.DiagramPanAndZoomControl();
            this.barZoom = new DevExpress.XtraBars.Bar();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEditStationList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEditStationListView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditPorts)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramControl)).BeginInit();
            this.diagramControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramPanAndZoomControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.AllowCustomization = false;
            this.barManager1.AllowQuickCustomization = false;
            this.barManager1.AllowShowToolbarsPopup = false;
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemRelayout,
            this.barButtonItemZoomOut,
            this.barButtonItemZoomIn,
            this.barEditItemComboZoom,
            this.barButtonItemPanAndZoom,
            this.barButtonItemClearNode,
            this.barButtonItemResetTopology,
            this.barButtonItem1,
            this.barCheckPointTool,
            this.barCheckPanTool,
            this.barButtonItem_ClearAllTag,
            this.barButtonItem_Tag,
            this.barButtonItemScan,
            this.barEditItemStationList,
            this.barButtonItemGoToDevice,
            this.barEditItemPorts,
            this.barButtonItemAddDevice});
            this.barManager1.MainMenu = this.bar1;
            this.barManager1.MaxItemId = 35;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBoxZoom,
            this.repositoryItemGridLookUpEditStationList,
            this.repositoryItemLookUpEditPorts});
            this.barManager1.UseAltKeyForMenu = false;
            this.barManager1.UseF10KeyForMenu = false;
            // 
            // bar1
            // 
            this.bar1.BarName = "Main menu";
            this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemClearNode),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemResetTopology),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Tag, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_ClearAllTag, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemScan, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemStationList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemPorts),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemGoToDevice),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemAddDevice)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            resources.ApplyResources(this.bar1, "bar1");
            // 
            // barButtonItemClearNode
            // 
            resources.ApplyResources(this.barButtonItemClearNode, "barButtonItemClearNode");
            this.barButtonItemClearNode.Id = 12;
            this.barButtonItemClearNode.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.trash_16x16;
            this.barButtonItemClearNode.ImageOptions.LargeImage = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.trash_16x16;
            this.barButtonItemClearNode.Name = "barButtonItemClearNode";
            this.barButtonItemClearNode.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItemClearNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClearNode_ItemClick);
            // 
            // barButtonItemResetTopology
            // 
            resources.ApplyResources(this.barButtonItemResetTopology, "barButtonItemResetTopology");
            this.barButtonItemResetTopology.Id = 13;
            this.barButtonItemResetTopology.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.refresh_light_16x16;
            this.barButtonItemResetTopology.ImageOptions.LargeImage = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.refresh_light_16x16;
            this.barButtonItemResetTopology.Name = "barButtonItemResetTopology";
            this.barButtonItemResetTopology.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItemResetTopology.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemResetTopology_ItemClick);
            // 
            // barButtonItem_Tag
            // 
            resources.ApplyResources(this.barButtonItem_Tag, "barButtonItem_Tag");
            this.barButtonItem_Tag.Id = 28;
            this.barButtonItem_Tag.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.tag_light_16x16;
            this.barButtonItem_Tag.Name = "barButtonItem_Tag";
            this.barButtonItem_Tag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Tag_ItemClick);
            // 
            // barButtonItem_ClearAllTag
            // 
            resources.ApplyResources(this.barButtonItem_ClearAllTag, "barButtonItem_ClearAllTag");
            this.barButtonItem_ClearAllTag.Id = 27;
            this.barButtonItem_ClearAllTag.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.clear_dark_16x16;
            this.barButtonItem_ClearAllTag.Name = "barButtonItem_ClearAllTag";
            this.barButtonItem_ClearAllTag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClearAllTag_ItemClick);
            // 
            // barButtonItemScan
            // 
            resources.ApplyResources(this.barButtonItemScan, "barButtonItemScan");
            this.barButtonItemScan.Id = 30;
            this.barButtonItemScan.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.scan_16x16;
            this.barButtonItemScan.Name = "barButtonItemScan";
            this.barButtonItemScan.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItemScan.VisibleInSearchMenu = false;
            this.barButtonItemScan.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemScan_ItemClick);
            // 
            // barEditItemStationList
            // 
            this.barEditItemStationList.Edit = this.repositoryItemGridLookUpEditStationList;
            resources.ApplyResources(this.barEditItemStationList, "barEditItemStationList");
            this.barEditItemStationList.Id = 31;
            this.barEditItemStationList.MinWidth = 150;
            this.barEditItemStationList.Name = "barEditItemStationList";
            // 
            // repositoryItemGridLookUpEditStationList
            // 
            this.repositoryItemGridLookUpEditStationList.AllowNullInput = DevExpress.Utils.DefaultBoolean.True;
            resources.ApplyResources(this.repositoryItemGridLookUpEditStationList, "repositoryItemGridLookUpEditStationList");
            this.repositoryItemGridLookUpEditStationList.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemGridLookUpEditStationList.Buttons"))))});
            this.repositoryItemGridLookUpEditStationList.Name = "repositoryItemGridLookUpEditStationList";
            this.repositoryItemGridLookUpEditStationList.PopupFormMinSize = new System.Drawing.Size(400, 0);
            this.repositoryItemGridLookUpEditStationList.PopupFormSize = new System.Drawing.Size(780, 0);
            this.repositoryItemGridLookUpEditStationList.PopupView = this.repositoryItemGridLookUpEditStationListView;
            this.repositoryItemGridLookUpEditStationList.PopupWidthMode = DevExpress.XtraEditors.PopupWidthMode.UseEditorWidth;
            this.repositoryItemGridLookUpEditStationList.ShowFooter = false;
            // 
            // repositoryItemGridLookUpEditStationListView
            // 
            this.repositoryItemGridLookUpEditStationListView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
            this.repositoryItemGridLookUpEditStationListView.Name = "repositoryItemGridLookUpEditStationListView";
            this.repositoryItemGridLookUpEditStationListView.OptionsCustomization.AllowFilter = false;
            this.repositoryItemGridLookUpEditStationListView.OptionsCustomization.AllowSort = false;
            this.repositoryItemGridLookUpEditStationListView.OptionsMenu.EnableColumnMenu = false;
            this.repositoryItemGridLookUpEditStationListView.OptionsNavigation.UseTabKey = false;
            this.repositoryItemGridLookUpEditStationListView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.repositoryItemGridLookUpEditStationListView.OptionsView.ShowGroupPanel = false;
            // 
            // barEditItemPorts
            // 
            this.barEditItemPorts.Edit = this.repositoryItemLookUpEditPorts;
            resources.ApplyResources(this.barEditItemPorts, "barEditItemPorts");
            this.barEditItemPorts.Id = 33;
            this.barEditItemPorts.MinWidth = 20;
            this.barEditItemPorts.Name = "barEditItemPorts";
            // 
            // repositoryItemLookUpEditPorts
            // 
            this.repositoryItemLookUpEditPorts.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            resources.ApplyResources(this.repositoryItemLookUpEditPorts, "repositoryItemLookUpEditPorts");
            this.repositoryItemLookUpEditPorts.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemLookUpEditPorts.Buttons"))))});
            this.repositoryItemLookUpEditPorts.DropDownRows = 3;
            this.repositoryItemLookUpEditPorts.Name = "repositoryItemLookUpEditPorts";
            this.repositoryItemLookUpEditPorts.PopupFormMinSize = new System.Drawing.Size(40, 12);
            this.repositoryItemLookUpEditPorts.PopupWidthMode = DevExpress.XtraEditors.PopupWidthMode.UseEditorWidth;
            this.repositoryItemLookUpEditPorts.ShowFooter = false;
            this.repositoryItemLookUpEditPorts.ShowHeader = false;
            // 
            // barButtonItemGoToDevice
            // 
            resources.ApplyResources(this.barButtonItemGoToDevice, "barButtonItemGoToDevice");
            this.barButtonItemGoToDevice.Id = 32;
            this.barButtonItemGoToDevice.Name = "barButtonItemGoToDevice";
            this.barButtonItemGoToDevice.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemGoToDevice_ItemClick);
            // 
            // barButtonItemAddDevice
            // 
            resources.ApplyResources(this.barButtonItemAddDevice, "barButtonItemAddDevice");
            this.barButtonItemAddDevice.Id = 34;
            this.barButtonItemAddDevice.Name = "barButtonItemAddDevice";
            this.barButtonItemAddDevice.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemAddDevice_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Custom 3";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar2.DockCol = 1;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.FloatLocation = new System.Drawing.Point(1415, 120);
            this.bar2.Offset = 7260;
            this.bar2.OptionsBar.DrawDragBorder = false;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckPointTool),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckPanTool),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRelayout, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemComboZoom),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPanAndZoom)});
            resources.ApplyResources(bar2, "bar2");
            // 
            // barCheckPointTool
            // 
            this.barCheckPointTool.BindableChecked = true;
            this.barCheckPointTool.Checked = true;
            this.barCheckPointTool.GroupIndex = 1;
            this.barCheckPointTool.Id = 25;
            this.barCheckPointTool.ImageOptions.SvgImage = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.Select;
            this.barCheckPointTool.Name = "barCheckPointTool";
            this.barCheckPointTool.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckPointTool.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckActiveTool_CheckedChanged);
            resources.ApplyResources(barCheckPointTool, "barCheckPointTool");
            // 
            // barCheckPanTool
            // 
            this.barCheckPanTool.GroupIndex = 1;
            this.barCheckPanTool.Id = 26;
            this.barCheckPanTool.ImageOptions.SvgImage = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.HandTool;
            this.barCheckPanTool.Name = "barCheckPanTool";
            this.barCheckPanTool.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckPanTool.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckActiveTool_CheckedChanged);
            resources.ApplyResources(barCheckPanTool, "barCheckPanTool");
            // 
            // barButtonItemRelayout
            // 
            this.barButtonItemRelayout.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barButtonItemRelayout.Id = 0;
            this.barButtonItemRelayout.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.zoom100_16x16;
            this.barButtonItemRelayout.ImageOptions.LargeImage = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.zoom100_32x32;
            this.barButtonItemRelayout.Name = "barButtonItemRelayout";
            this.barButtonItemRelayout.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            resources.ApplyResources(this.barButtonItemRelayout, "barButtonItemRelayout");
            // 
            // barButtonItemZoomOut
            // 
            this.barButtonItemZoomOut.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barButtonItemZoomOut.Id = 1;
            this.barButtonItemZoomOut.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.zoomout_16x16;
            this.barButtonItemZoomOut.Name = "barButtonItemZoomOut";
            resources.ApplyResources(this.barButtonItemZoomOut, "barButtonItemZoomOut");
            // 
            // barButtonItemZoomIn
            // 
            this.barButtonItemZoomIn.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barButtonItemZoomIn.Id = 2;
            this.barButtonItemZoomIn.ImageOptions.Image = global::PelreLin.DranoVel.Diagram.ECAT.NetworkView.Properties.Resources.zoomin_16x16;
            this.barButtonItemZoomIn.Name = "barButtonItemZoomIn";
            resources.ApplyResources(this.barButtonItemZoomIn, "barButtonItemZoomIn");
            // 
            // barEditItemComboZoom
            // 
            this.barEditItemComboZoom.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            this.barEditItemComboZoom.Edit = this.repositoryItemComboBoxZoom;
            this.barEditItemComboZoom.Id = 4;
            this.barEditItemComboZoom.Name = "barEditItemComboZoom";
            resources.ApplyResources(this.barEditItemComboZoom, "barEditItemComboZoom");
            // 
            // repositoryItemComboBoxZoom
            // 
            this.repositoryItemComboBoxZoom.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBoxZoom.Buttons"))))});
            this.repositoryItemComboBoxZoom.Name = "repositoryItemComboBoxZoom";
            this.repositoryItemComboBoxZoom.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            resources.ApplyResources(this.repositoryItemComboBoxZoom, "repositoryItemComboBoxZoom");
            // 
            // barButtonItemPanAndZoom
            // 
            this.barButtonItemPanAndZoom.Id = 5;
            this.barButtonItemPanAndZoom.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonItemPanAndZoom.ImageOptions.Image")));
            this.barButtonItemPanAndZoom.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItemPanAndZoom.ImageOptions.LargeImage")));
            this.barButtonItemPanAndZoom.Name = "barButtonItemPanAndZoom";
            resources.ApplyResources(this.barButtonItemPanAndZoom, "barButtonItemPanAndZoom");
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
            // barButtonItem1
            // 
            this.barButtonItem1.Id = 24;
            this.barButtonItem1.Name = "barButtonItem1";
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // diagramControl
            // 
            this.diagramControl.Controls.Add(this.barDockControl3);
            this.diagramControl.Controls.Add(this.barDockControl4);
            this.diagramControl.Controls.Add(this.barDockControl2);
            this.diagramControl.Controls.Add(this.barDockControl1);
            this.diagramControl.CustomKeyDownEvent = null;
            this.diagramControl.CustomKeyUpEvent = null;
            resources.ApplyResources(this.diagramControl, "diagramControl");
            this.diagramControl.IsEnableCustomHandleMouseEvent = false;
            this.diagramControl.Name = "diagramControl";
            this.diagramControl.OptionsBehavior.SelectedStencils = new DevExpress.Diagram.Core.StencilCollection(new string[] {
            "BasicShapes",
            "BasicFlowchartShapes"});
            this.diagramControl.OptionsView.PageMargin = new System.Windows.Forms.Padding(0);
            this.diagramControl.OptionsView.PaperKind = System.Drawing.Printing.PaperKind.Letter;
            this.diagramControl.PanAndZoom = this.diagramPanAndZoomControl1;
            this.diagramControl.SelectionChanged += new System.EventHandler<DevExpress.XtraDiagram.DiagramSelectionChangedEventArgs>(this.DiagramControl_SelectionChanged);
            this.diagramControl.AddingNewItem += new System.EventHandler<DevExpress.XtraDiagram.DiagramAddingNewItemEventArgs>(this.DiagramControl_AddingNewItem);
            this.diagramControl.CustomCursor += new System.EventHandler<DevExpress.XtraDiagram.DiagramCustomCursorEventArgs>(this.DiagramControl_CustomCursor);
            this.diagramControl.CustomDrawItem += new System.EventHandler<DevExpress.XtraDiagram.CustomDrawItemEventArgs>(this.DiagramControl_CustomDrawItem);
            this.diagramControl.CustomDrawBackground += new System.EventHandler<DevExpress.XtraDiagram.CustomDrawBackgroundEventArgs>(this.DiagramControl_CustomDrawBackground);
            this.diagramControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DiagramControl_KeyDown);
            this.diagramControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseClick);
            this.diagramControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseDoubleClick);
            this.diagramControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseDown);
            this.diagramControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseMove);
            this.diagramControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseUp);
            // 
            // barDockControl3
            // 
            this.barDockControl3.CausesValidation = false;
            resources.ApplyResources(this.barDockControl3, "barDockControl3");
            this.barDockControl3.Manager = this.barManager2;
            // 
            // barManager2
            // 
            this.barManager2.DockControls.Add(this.barDockControl1);
            this.barManager2.DockControls.Add(this.barDockControl2);
            this.barManager2.DockControls.Add(this.barDockControl3);
            this.barManager2.DockControls.Add(this.barDockControl4);
            this.barManager2.Form = this;
            // 
            // barDockControl1
            // 
            this.barDockControl1.CausesValidation = false;
            resources.ApplyResources(this.barDockControl1, "barDockControl1");
            this.barDockControl1.Manager = this.barManager2;
            // 
            // barDockControl2
            // 
            this.barDockControl2.CausesValidation = false;
            resources.ApplyResources(this.barDockControl2, "barDockControl2");
            this.barDockControl2.Manager = this.barManager2;
            // 
            // barDockControl4
            // 
            this.barDockControl4.CausesValidation = false;
            resources.ApplyResources(this.barDockControl4, "barDockControl4");
            this.barDockControl4.Manager = this.barManager2;
            // 
            // diagramPanAndZoomControl1
            // 
            this.diagramPanAndZoomControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.diagramPanAndZoomControl1.CanUpdateView = false;
            resources.ApplyResources(this.diagramPanAndZoomControl1, "diagramPanAndZoomControl1");
            this.diagramPanAndZoomControl1.Name = "diagramPanAndZoomControl1";
            // 
            // barZoom
            // 
            this.barZoom.BarName = "Zoom In / Zoom Out";
            this.barZoom.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.barZoom.DockCol = 1;
            this.barZoom.DockRow = 0;
            this.barZoom.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.barZoom.FloatLocation = new System.Drawing.Point(1266, 185);
            this.barZoom.Offset = 635;
            this.barZoom.OptionsBar.AllowQuickCustomization = false;
            this.barZoom.OptionsBar.DisableCustomization = true;
            this.barZoom.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(barZoom, "barZoom");
            // 
            // popupMenu
            // 
            this.popupMenu.Manager = this.barManager2;
            this.popupMenu.Name = "popupMenu";
            // 
            // toolTipController
            // 
            this.toolTipController.AllowHtmlText = true;
            // 
            // UserControl_ECAT_NetworkView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.diagramPanAndZoomControl1);
            this.Controls.Add(this.diagramControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_ECAT_NetworkView";
            this.Load += new System.EventHandler(this.UserControl_ECAT_NetworkView_Load);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEditStationList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemGridLookUpEditStationListView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemLookUpEditPorts)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramControl)).EndInit();
            this.diagramControl.ResumeLayout(false);
            this.diagramControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramPanAndZoomControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
   }
}
