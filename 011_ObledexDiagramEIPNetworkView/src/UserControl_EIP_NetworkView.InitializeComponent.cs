// EIP 網路視圖
using System;
using System.Drawing;
using System.Windows.Forms;
using Obledex.Diagram.Base.NetworkView;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.EIP.NetworkView
{
    public sealed partial class UserControl_EIP_NetworkView : NetworkViewBase, ICaption
    {
        /// <summary>
        /// Builds the two top toolbars, the popup menu and the diagram with its pan-and-zoom view,
        /// applying resource settings and wiring click, drag, mouse and drawing handlers between
        /// BeginInit and EndInit.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_EIP_NetworkView));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonItemClearNode = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRtuInformation = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDataExchange = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ShowTagPage = new DevExpress.XtraBars.BarButtonItem();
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
            this.barButtonItemFastConnect = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ParameterBackup = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDelete = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCut = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemPaste = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemCopy = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_HardwareConfiguration = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_RtuConfiguration = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDataExchangePopup = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemInformation = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemDeviceParameter = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemEIPParameter = new DevExpress.XtraBars.BarButtonItem();
            this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
            this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
            this.diagramControl = new SolsaVel.Common.CustomUI.DiagramControlEx();
            this.diagramPanAndZoomControl1 = new DevExpress.XtraDiagram.DiagramPanAndZoomControl();
            this.barZoom = new DevExpress.XtraBars.Bar();
            this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramControl)).BeginInit();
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
            this.barButtonItemFastConnect,
            this.barButtonItem_ParameterBackup,
            this.barButtonItemDelete,
            this.barButtonItemCut,
            this.barButtonItemPaste,
            this.barButtonItemCopy,
            this.barButtonItemClearNode,
            this.barButtonItemRtuInformation,
            this.barButtonItem_HardwareConfiguration,
            this.barButtonItem_RtuConfiguration,
            this.barButtonItemDataExchange,
            this.barButtonItemDataExchangePopup,
            this.barButtonItemInformation,
            this.barButtonItemDeviceParameter,
            this.barButtonItemEIPParameter,
            this.barSubItem1,
            this.barCheckPointTool,
            this.barCheckPanTool,
            this.barButtonItem_ShowTagPage});
            this.barManager1.MainMenu = this.bar1;
            this.barManager1.MaxItemId = 28;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBoxZoom});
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
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRtuInformation),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDataExchange),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_ShowTagPage, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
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
            this.barButtonItemClearNode.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.trash_16x16;
            this.barButtonItemClearNode.ImageOptions.LargeImage = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.trash_16x16;
            this.barButtonItemClearNode.Name = "barButtonItemClearNode";
            this.barButtonItemClearNode.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItemClearNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClearNode_ItemClick);
            // 
            // barButtonItemRtuInformation
            // 
            resources.ApplyResources(this.barButtonItemRtuInformation, "barButtonItemRtuInformation");
            this.barButtonItemRtuInformation.Id = 13;
            this.barButtonItemRtuInformation.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.show_product_16x16;
            this.barButtonItemRtuInformation.Name = "barButtonItemRtuInformation";
            this.barButtonItemRtuInformation.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItemRtuInformation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemRtuInformation_ItemClick);
            // 
            // barButtonItemDataExchange
            // 
            resources.ApplyResources(this.barButtonItemDataExchange, "barButtonItemDataExchange");
            this.barButtonItemDataExchange.Id = 16;
            this.barButtonItemDataExchange.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.show_product_16x16;
            this.barButtonItemDataExchange.Name = "barButtonItemDataExchange";
            this.barButtonItemDataExchange.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItemDataExchange.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDataExchange_ItemClick);
            // 
            // barButtonItem_ShowTagPage
            // 
            resources.ApplyResources(this.barButtonItem_ShowTagPage, "barButtonItem_ShowTagPage");
            this.barButtonItem_ShowTagPage.Id = 27;
            this.barButtonItem_ShowTagPage.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.panelRight_16x16;
            this.barButtonItem_ShowTagPage.Name = "barButtonItem_ShowTagPage";
            this.barButtonItem_ShowTagPage.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_ShowTagPage_ItemClick);
            // 
            // bar2
            // 
            this.bar2.BarName = "Custom 3";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar2.DockCol = 1;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.FloatLocation = new System.Drawing.Point(1415, 120);
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckPointTool),
            new DevExpress.XtraBars.LinkPersistInfo(this.barCheckPanTool),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRelayout, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemZoomOut),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemZoomIn),
            new DevExpress.XtraBars.LinkPersistInfo(this.barEditItemComboZoom),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPanAndZoom)});
            this.bar2.Offset = 7260;
            this.bar2.OptionsBar.DrawDragBorder = false;
            resources.ApplyResources(this.bar2, "bar2");
            // 
            // barCheckPointTool
            // 
            this.barCheckPointTool.BindableChecked = true;
            resources.ApplyResources(this.barCheckPointTool, "barCheckPointTool");
            this.barCheckPointTool.Checked = true;
            this.barCheckPointTool.GroupIndex = 1;
            this.barCheckPointTool.Id = 23;
            this.barCheckPointTool.ImageOptions.SvgImage = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.Select;
            this.barCheckPointTool.Name = "barCheckPointTool";
            this.barCheckPointTool.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckPointTool.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckPointTool_CheckedChanged);
            // 
            // barCheckPanTool
            // 
            resources.ApplyResources(this.barCheckPanTool, "barCheckPanTool");
            this.barCheckPanTool.GroupIndex = 1;
            this.barCheckPanTool.Id = 26;
            this.barCheckPanTool.ImageOptions.SvgImage = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.HandTool;
            this.barCheckPanTool.Name = "barCheckPanTool";
            this.barCheckPanTool.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckPanTool.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckPointTool_CheckedChanged);
            // 
            // barButtonItemRelayout
            // 
            this.barButtonItemRelayout.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemRelayout, "barButtonItemRelayout");
            this.barButtonItemRelayout.Id = 0;
            this.barButtonItemRelayout.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.zoom100_16x16;
            this.barButtonItemRelayout.ImageOptions.LargeImage = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.zoom100_32x32;
            this.barButtonItemRelayout.Name = "barButtonItemRelayout";
            this.barButtonItemRelayout.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            // 
            // barButtonItemZoomOut
            // 
            this.barButtonItemZoomOut.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemZoomOut, "barButtonItemZoomOut");
            this.barButtonItemZoomOut.Id = 1;
            this.barButtonItemZoomOut.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.zoomout_16x16;
            this.barButtonItemZoomOut.Name = "barButtonItemZoomOut";
            // 
            // barButtonItemZoomIn
            // 
            this.barButtonItemZoomIn.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemZoomIn, "barButtonItemZoomIn");
            this.barButtonItemZoomIn.Id = 2;
            this.barButtonItemZoomIn.ImageOptions.Image = global::Obledex.Diagram.EIP.NetworkView.Properties.Resources.zoomin_16x16;
            this.barButtonItemZoomIn.Name = "barButtonItemZoomIn";
            // 
            // barEditItemComboZoom
            // 
            this.barEditItemComboZoom.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barEditItemComboZoom, "barEditItemComboZoom");
            this.barEditItemComboZoom.Edit = this.repositoryItemComboBoxZoom;
            this.barEditItemComboZoom.Id = 4;
            this.barEditItemComboZoom.Name = "barEditItemComboZoom";
            // 
            // repositoryItemComboBoxZoom
            // 
            resources.ApplyResources(this.repositoryItemComboBoxZoom, "repositoryItemComboBoxZoom");
            this.repositoryItemComboBoxZoom.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBoxZoom.Buttons"))))}
            );
            this.repositoryItemComboBoxZoom.Name = "repositoryItemComboBoxZoom";
            this.repositoryItemComboBoxZoom.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            // 
            // barButtonItemPanAndZoom
            // 
            resources.ApplyResources(this.barButtonItemPanAndZoom, "barButtonItemPanAndZoom");
            this.barButtonItemPanAndZoom.Id = 5;
            this.barButtonItemPanAndZoom.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonItemPanAndZoom.ImageOptions.Image")));
            this.barButtonItemPanAndZoom.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItemPanAndZoom.ImageOptions.LargeImage")));
            this.barButtonItemPanAndZoom.Name = "barButtonItemPanAndZoom";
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
            // barButtonItemFastConnect
            // 
            resources.ApplyResources(this.barButtonItemFastConnect, "barButtonItemFastConnect");
            this.barButtonItemFastConnect.Id = 7;
            this.barButtonItemFastConnect.Name = "barButtonItemFastConnect";
            this.barButtonItemFastConnect.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemFastConnect_ItemClick);
            // 
            // barButtonItem_ParameterBackup
            // 
            resources.ApplyResources(this.barButtonItem_ParameterBackup, "barButtonItem_ParameterBackup");
            this.barButtonItem_ParameterBackup.Id = 9;
            this.barButtonItem_ParameterBackup.Name = "barButtonItem_ParameterBackup";
            this.barButtonItem_ParameterBackup.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_ParameterBackup_ItemClick);
            // 
            // barButtonItemDelete
            // 
            resources.ApplyResources(this.barButtonItemDelete, "barButtonItemDelete");
            this.barButtonItemDelete.Id = 8;
            this.barButtonItemDelete.Name = "barButtonItemDelete";
            this.barButtonItemDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDelete_ItemClick);
            // 
            // barButtonItemCut
            // 
            resources.ApplyResources(this.barButtonItemCut, "barButtonItemCut");
            this.barButtonItemCut.Id = 9;
            this.barButtonItemCut.Name = "barButtonItemCut";
            this.barButtonItemCut.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCut_ItemClick);
            // 
            // barButtonItemPaste
            // 
            resources.ApplyResources(this.barButtonItemPaste, "barButtonItemPaste");
            this.barButtonItemPaste.Id = 10;
            this.barButtonItemPaste.Name = "barButtonItemPaste";
            this.barButtonItemPaste.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemPaste_ItemClick);
            // 
            // barButtonItemCopy
            // 
            resources.ApplyResources(this.barButtonItemCopy, "barButtonItemCopy");
            this.barButtonItemCopy.Id = 11;
            this.barButtonItemCopy.Name = "barButtonItemCopy";
            this.barButtonItemCopy.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemCopy_ItemClick);
            // 
            // barButtonItem_HardwareConfiguration
            // 
            resources.ApplyResources(this.barButtonItem_HardwareConfiguration, "barButtonItem_HardwareConfiguration");
            this.barButtonItem_HardwareConfiguration.Id = 14;
            this.barButtonItem_HardwareConfiguration.Name = "barButtonItem_HardwareConfiguration";
            this.barButtonItem_HardwareConfiguration.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_HardwareConfiguration_ItemClick);
            // 
            // barButtonItem_RtuConfiguration
            // 
            resources.ApplyResources(this.barButtonItem_RtuConfiguration, "barButtonItem_RtuConfiguration");
            this.barButtonItem_RtuConfiguration.Id = 15;
            this.barButtonItem_RtuConfiguration.Name = "barButtonItem_RtuConfiguration";
            this.barButtonItem_RtuConfiguration.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_RtuConfiguration_ItemClick);
            // 
            // barButtonItemDataExchangePopup
            // 
            resources.ApplyResources(this.barButtonItemDataExchangePopup, "barButtonItemDataExchangePopup");
            this.barButtonItemDataExchangePopup.Id = 17;
            this.barButtonItemDataExchangePopup.Name = "barButtonItemDataExchangePopup";
            this.barButtonItemDataExchangePopup.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDataExchange_ItemClick);
            // 
            // barButtonItemInformation
            // 
            resources.ApplyResources(this.barButtonItemInformation, "barButtonItemInformation");
            this.barButtonItemInformation.Id = 18;
            this.barButtonItemInformation.Name = "barButtonItemInformation";
            this.barButtonItemInformation.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemInformation_ItemClick);
            // 
            // barButtonItemDeviceParameter
            // 
            resources.ApplyResources(this.barButtonItemDeviceParameter, "barButtonItemDeviceParameter");
            this.barButtonItemDeviceParameter.Id = 19;
            this.barButtonItemDeviceParameter.Name = "barButtonItemDeviceParameter";
            this.barButtonItemDeviceParameter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemDeviceParameter_ItemClick);
            // 
            // barButtonItemEIPParameter
            // 
            resources.ApplyResources(this.barButtonItemEIPParameter, "barButtonItemEIPParameter");
            this.barButtonItemEIPParameter.Id = 20;
            this.barButtonItemEIPParameter.Name = "barButtonItemEIPParameter";
            this.barButtonItemEIPParameter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemEIPParameter_ItemClick);
            // 
            // barSubItem1
            // 
            resources.ApplyResources(this.barSubItem1, "barSubItem1");
            this.barSubItem1.Id = 21;
            this.barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDataExchangePopup),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemInformation),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemEIPParameter),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDeviceParameter)});
            this.barSubItem1.Name = "barSubItem1";
            // 
            // repositoryItemTextEdit1
            // 
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
            // 
            // diagramControl
            // 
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
            this.diagramControl.CustomItemDragResult += new System.EventHandler<DevExpress.XtraDiagram.DiagramCustomItemDragResultEventArgs>(this.DiagramControl_CustomItemDragResult);
            this.diagramControl.CustomItemQueryContinueDrag += new System.EventHandler<DevExpress.XtraDiagram.DiagramCustomItemQueryContinueDragEventArgs>(this.DiagramControl_CustomItemQueryContinueDrag);
            this.diagramControl.ItemsMoving += new System.EventHandler<DevExpress.XtraDiagram.DiagramItemsMovingEventArgs>(this.DiagramControl_ItemsMoving);
            this.diagramControl.ConnectionChanging += new System.EventHandler<DevExpress.XtraDiagram.DiagramConnectionChangingEventArgs>(this.DiagramControl_ConnectionChanging);
            this.diagramControl.CustomDrawItem += new System.EventHandler<DevExpress.XtraDiagram.CustomDrawItemEventArgs>(this.DiagramControl_CustomDrawItem);
            this.diagramControl.CustomDrawBackground += new System.EventHandler<DevExpress.XtraDiagram.CustomDrawBackgroundEventArgs>(this.DiagramControl_CustomDrawBackground);
            this.diagramControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.DiagramControl_DragDrop);
            this.diagramControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.DiagramControl_DragEnter);
            this.diagramControl.DragOver += new System.Windows.Forms.DragEventHandler(this.DiagramControl_DragOver);
            this.diagramControl.DragLeave += new System.EventHandler(this.DiagramControl_DragLeave);
            this.diagramControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DiagramControl_KeyDown);
            this.diagramControl.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseClick);
            this.diagramControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseDoubleClick);
            this.diagramControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseDown);
            this.diagramControl.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseMove);
            this.diagramControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DiagramControl_MouseUp);
            // 
            // diagramPanAndZoomControl1
            // 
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
            resources.ApplyResources(this.barZoom, "barZoom");
            // 
            // popupMenu
            // 
            this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemFastConnect),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_HardwareConfiguration),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_ParameterBackup),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItem_RtuConfiguration),
            new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem1),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCut, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemCopy),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemPaste),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemDelete)});
            this.popupMenu.Manager = this.barManager1;
            this.popupMenu.Name = "popupMenu";
            // 
            // UserControl_EIP_NetworkView
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.diagramPanAndZoomControl1);
            this.Controls.Add(this.diagramControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "UserControl_EIP_NetworkView";
            this.Load += new System.EventHandler(this.UserControl_EIP_NetworkView_Load);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxZoom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramPanAndZoomControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
