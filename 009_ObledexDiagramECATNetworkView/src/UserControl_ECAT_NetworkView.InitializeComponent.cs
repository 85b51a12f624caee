/*
 * Runs the editing commands of the EtherCAT network diagram and builds its layout. Most commands
 * first require UiState to be Normal, then act on the focused node through _network. Copy takes a
 * forReal flag: false only asks whether copying is allowed, and true performs the copy.
 * InitializeComponent sets up the toolbars and connects the diagram's event handlers.
 */
using Obledex.Diagram.Base.NetworkView;
using Obledex.Diagram.ECAT.NetworkView.Forms;
using Obledex.Diagram.ECAT.NetworkView.UiComponent;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Network.EtherCAT;
using System;
using System.Linq;
using System.Windows.Forms;
using Network = SolsaVel.Network.EtherCAT.Network;
using System.Collections.Generic;

namespace Obledex.Diagram.ECAT.NetworkView
{
    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        public event Action OnDiagramControlSelectionChanged;

        public void InsertDevice()
        {
            // An empty focus id means no node is focused, so no dialog opens.
            if (this.CurrentFocus.NodeId == Guid.Empty)
            {
                return;
            }

            var form = new Form_InsertDevice(_network, this.CurrentFocus.NodeId, this.CurrentFocus.PortId);
            form.ShowDialog();
        }

        public override bool Delete(bool forReal)
        {
            if (this.UiState != UiState.Normal)
            {
                return false;
            }
            return _network.RemoveSlave(this.CurrentFocus.NodeId, forReal).Result;
        }

        public bool IsCopyCutEnable(Guid nodeId)
        {
            if (this.UiState != UiState.Normal)
            {
                return false;
            }
            if (nodeId == Guid.Empty)
            {
                return false;
            }
            // The master node can't be copied or cut. It is identified as the first
            // DiagramContainer_Node_Master in the node cache.
            if (_diagramContainerNodeCacheList.OfType<DiagramContainer_Node_Master>().FirstOrDefault().NodeId == nodeId)
            {
                return false;
            }
            // A DiagramContainer_Node_RE as the diagram's primary selection also blocks copy and
            // cut, whatever nodeId is.
            if (diagramControl.PrimarySelection is DiagramContainer_Node_RE)
            {
                return false;
            }
            return true;
        }

        public override bool Cut(bool forReal)
        {
            if (this.UiState != UiState.Normal)
            {
                return false;
            }
            return this.CutForReal(this.CurrentFocus.NodeId, forReal);
        }

        public bool CutForReal(Guid nodeId, bool forReal)
        {
            return false;
        }

        public override bool Copy(bool forReal)
        {
            bool result = false;
            if (this.UiState != UiState.Normal)
            {
                return result;
            }
            if (!forReal)
            {
                // Query mode asks whether copying the focused node is allowed, without copying
                // anything.
                result = IsCopyCutEnable(CurrentFocus.NodeId);
            }
            else
            {
                result = CopyForReal(CurrentFocus.NodeId);
            }
            if (forReal && result)
            {
                this.SetUiState(UiState, true);
            }
            return result;
        }

        public bool CopyForReal(Guid nodeId)
        {
            if (this.UiState != UiState.Normal)
            {
                return false;
            }
            return _network.CopyNode(nodeId, true).Result;
        }

        /// <summary>
        /// The pointer and pan tools share GroupIndex 1, so only one of them is checked, with
        /// pointer checked at start. barManager1 docks the top toolbars, and barManager2 serves the
        /// dock controls inside diagramControl and the popup menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ECAT_NetworkView));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar1 = new DevExpress.XtraBars.Bar();
            this.barButtonItemClearNode = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_Tag = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItem_ClearAllTag = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemScan = new DevExpress.XtraBars.BarButtonItem();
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
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxZoom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramControl)).BeginInit();
            this.diagramControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.diagramPanAndZoomControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
            this.SuspendLayout();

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
            this.barButtonItem1,
            this.barCheckPointTool,
            this.barCheckPanTool,
            this.barButtonItem_ClearAllTag,
            this.barButtonItem_Tag,
            this.barButtonItemScan});
                   this.barManager1.MainMenu = this.bar1;
            this.barManager1.MaxItemId = 31;
            this.barManager1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemTextEdit1,
            this.repositoryItemComboBoxZoom});
            this.barManager1.UseAltKeyForMenu = false;
            this.barManager1.UseF10KeyForMenu = false;          

            this.bar1.BarName = "Main menu";
            this.bar1.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar1.DockCol = 0;
            this.bar1.DockRow = 0;
            this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemClearNode),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_Tag, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItem_ClearAllTag, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barButtonItemScan, DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph)});
            this.bar1.OptionsBar.AllowQuickCustomization = false;
            this.bar1.OptionsBar.DisableCustomization = true;
            this.bar1.OptionsBar.DrawDragBorder = false;
            this.bar1.OptionsBar.MultiLine = true;
            resources.ApplyResources(this.bar1, "bar1");

            resources.ApplyResources(this.barButtonItemClearNode, "barButtonItemClearNode");
            this.barButtonItemClearNode.Id = 12;
            this.barButtonItemClearNode.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.trash_16x16;
            this.barButtonItemClearNode.ImageOptions.LargeImage = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.trash_16x16;
            this.barButtonItemClearNode.Name = "barButtonItemClearNode";
            this.barButtonItemClearNode.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barButtonItemClearNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClearNode_ItemClick);

            resources.ApplyResources(this.barButtonItem_Tag, "barButtonItem_Tag");
            this.barButtonItem_Tag.Id = 28;
            this.barButtonItem_Tag.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.tag_light_16x16;
            this.barButtonItem_Tag.Name = "barButtonItem_Tag";
            this.barButtonItem_Tag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Tag_ItemClick);

            resources.ApplyResources(this.barButtonItem_ClearAllTag, "barButtonItem_ClearAllTag");
            this.barButtonItem_ClearAllTag.Id = 27;
            this.barButtonItem_ClearAllTag.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.clear_dark_16x16;
            this.barButtonItem_ClearAllTag.Name = "barButtonItem_ClearAllTag";
            this.barButtonItem_ClearAllTag.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemClearAllTag_ItemClick);

            resources.ApplyResources(this.barButtonItemScan, "barButtonItemScan");
            this.barButtonItemScan.Id = 30;
            this.barButtonItemScan.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.scan_16x16;
            this.barButtonItemScan.Name = "barButtonItemScan";
            this.barButtonItemScan.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
            this.barButtonItemScan.VisibleInSearchMenu = false;
            this.barButtonItemScan.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItemScan_ItemClick);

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

            this.barCheckPointTool.BindableChecked = true;
            resources.ApplyResources(this.barCheckPointTool, "barCheckPointTool");
            this.barCheckPointTool.Checked = true;
            this.barCheckPointTool.GroupIndex = 1;
            this.barCheckPointTool.Id = 25;
            this.barCheckPointTool.ImageOptions.SvgImage = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.Select;
            this.barCheckPointTool.Name = "barCheckPointTool";
            this.barCheckPointTool.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckPointTool.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckActiveTool_CheckedChanged);

            resources.ApplyResources(this.barCheckPanTool, "barCheckPanTool");
            this.barCheckPanTool.GroupIndex = 1;
            this.barCheckPanTool.Id = 26;
            this.barCheckPanTool.ImageOptions.SvgImage = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.HandTool;
            this.barCheckPanTool.Name = "barCheckPanTool";
            this.barCheckPanTool.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
            this.barCheckPanTool.CheckedChanged += new DevExpress.XtraBars.ItemClickEventHandler(this.BarCheckActiveTool_CheckedChanged);

            this.barButtonItemRelayout.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemRelayout, "barButtonItemRelayout");
            this.barButtonItemRelayout.Id = 0;
            this.barButtonItemRelayout.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.zoom100_16x16;
            this.barButtonItemRelayout.ImageOptions.LargeImage = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.zoom100_32x32;
            this.barButtonItemRelayout.Name = "barButtonItemRelayout";
            this.barButtonItemRelayout.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;

            this.barButtonItemZoomOut.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemZoomOut, "barButtonItemZoomOut");
            this.barButtonItemZoomOut.Id = 1;
            this.barButtonItemZoomOut.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.zoomout_16x16;
            this.barButtonItemZoomOut.Name = "barButtonItemZoomOut";

            this.barButtonItemZoomIn.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barButtonItemZoomIn, "barButtonItemZoomIn");
            this.barButtonItemZoomIn.Id = 2;
            this.barButtonItemZoomIn.ImageOptions.Image = global::Obledex.Diagram.ECAT.NetworkView.Properties.Resources.zoomin_16x16;
            this.barButtonItemZoomIn.Name = "barButtonItemZoomIn";

            this.barEditItemComboZoom.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
            resources.ApplyResources(this.barEditItemComboZoom, "barEditItemComboZoom");
            this.barEditItemComboZoom.Edit = this.repositoryItemComboBoxZoom;
            this.barEditItemComboZoom.Id = 4;
            this.barEditItemComboZoom.Name = "barEditItemComboZoom";

            resources.ApplyResources(this.repositoryItemComboBoxZoom, "repositoryItemComboBoxZoom");
            this.repositoryItemComboBoxZoom.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBoxZoom.Buttons"))))})
                ;
            this.repositoryItemComboBoxZoom.Name = "repositoryItemComboBoxZoom";
            this.repositoryItemComboBoxZoom.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

            resources.ApplyResources(this.barButtonItemPanAndZoom, "barButtonItemPanAndZoom");
            this.barButtonItemPanAndZoom.Id = 5;
            this.barButtonItemPanAndZoom.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("barButtonItemPanAndZoom.ImageOptions.Image")));
            this.barButtonItemPanAndZoom.ImageOptions.LargeImage = ((System.Drawing.Image)(resources.GetObject("barButtonItemPanAndZoom.ImageOptions.LargeImage")));
            this.barButtonItemPanAndZoom.Name = "barButtonItemPanAndZoom";

            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Manager = this.barManager1;
     
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Manager = this.barManager1;
         
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Manager = this.barManager1;

            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Manager = this.barManager1;

            this.barButtonItem1.Id = 24;
            this.barButtonItem1.Name = "barButtonItem1";
    
            resources.ApplyResources(this.repositoryItemTextEdit1, "repositoryItemTextEdit1");
            this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";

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

            resources.ApplyResources(this.barDockControl3, "barDockControl3");
            this.barDockControl3.CausesValidation = false;
            this.barDockControl3.Manager = this.barManager2;
  
            this.barManager2.DockControls.Add(this.barDockControl1);
            this.barManager2.DockControls.Add(this.barDockControl2);
            this.barManager2.DockControls.Add(this.barDockControl3);
            this.barManager2.DockControls.Add(this.barDockControl4);
            this.barManager2.Form = this;

            resources.ApplyResources(this.barDockControl1, "barDockControl1");
            this.barDockControl1.CausesValidation = false;
            this.barDockControl1.Manager = this.barManager2;
       
            resources.ApplyResources(this.barDockControl2, "barDockControl2");
            this.barDockControl2.CausesValidation = false;
            this.barDockControl2.Manager = this.barManager2;
           
            resources.ApplyResources(this.barDockControl4, "barDockControl4");
            this.barDockControl4.CausesValidation = false;
            this.barDockControl4.Manager = this.barManager2;
         
            this.diagramPanAndZoomControl1.CanUpdateView = false;
            resources.ApplyResources(this.diagramPanAndZoomControl1, "diagramPanAndZoomControl1");
            this.diagramPanAndZoomControl1.Name = "diagramPanAndZoomControl1";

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

            this.popupMenu.Manager = this.barManager2;
            this.popupMenu.Name = "popupMenu";

            this.toolTipController.AllowHtmlText = true;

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
