using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Component.Motion.ECam.UI
{
    partial class XtraUserControl_ECamEditorCommon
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_ECamEditorCommon));
            this.BarManager_CurveView = new DevExpress.XtraBars.BarManager(this.components);
            this.Bar_Menu = new DevExpress.XtraBars.Bar();
            this.BarButtonItem_Select = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_InsertAPoint = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_RemoveAPoint = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_AddALine = new DevExpress.XtraBars.BarButtonItem();
            this.BarEditItem_TrackSelect = new DevExpress.XtraBars.BarEditItem();
            this.repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.BarButtonItem_AddATappetPoint = new DevExpress.XtraBars.BarButtonItem();
            this.standaloneBarDockControl1 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.Bar_CamTable = new DevExpress.XtraBars.Bar();
            this.BarButtonItem_InsertControlNode = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_RemoveControlNode = new DevExpress.XtraBars.BarButtonItem();
            this.standaloneBarDockControl5 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.Bar_TappetTable = new DevExpress.XtraBars.Bar();
            this.BarButtonItem_InsertTappetNode = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_RemoveTappetNode = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_AddNewTrack = new DevExpress.XtraBars.BarButtonItem();
            this.standaloneBarDockControl6 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.Bar_File = new DevExpress.XtraBars.Bar();
            this.BarButtonItem_ImportTable = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_ExportTable = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_Option = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_Undo = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_Redo = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_Security = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_DisplayCamTable = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_DispalyTappetTable = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_ShowDisplacementChart = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_ShowVelocityChart = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_ShowAccelerationChart = new DevExpress.XtraBars.BarButtonItem();
            this.BarButtonItem_ShowJerkChart = new DevExpress.XtraBars.BarButtonItem();
            this.BarCheckItem_DisplayMaxMin = new DevExpress.XtraBars.BarCheckItem();
            this.BarCheckItem_DisplayWarningArea = new DevExpress.XtraBars.BarCheckItem();
            this.BarCheckItem_DisplayLimitLine = new DevExpress.XtraBars.BarCheckItem();
            this.standaloneBarDockControl4 = new DevExpress.XtraBars.StandaloneBarDockControl();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
            this.XtraUserControl_CurveGraphic_Jerk = new XtraUserControl_EditCurveGraphic();
            this.XtraUserControl_TappetTableEx = new XtraUserControl_TappetTableEx();
            this.XtraUserControl_CurveGraphic_Accleration = new XtraUserControl_EditCurveGraphic();
            this.XtraUserControl_CurveGraphic_Velocity = new XtraUserControl_EditCurveGraphic();
            this.XtraUserControl_CurveGraphic_Displacement = new XtraUserControl_EditCurveGraphic();
            this.XtraUserControl_EditTable = new XtraUserControl_EditTableEx();
            this.pictureEdit_ShowDisplacement = new DevExpress.XtraEditors.PictureEdit();
            this.pictureEdit_ShowVelocity = new DevExpress.XtraEditors.PictureEdit();
            this.pictureEdit_ShowAcceleration = new DevExpress.XtraEditors.PictureEdit();
            this.pictureEdit_ShowJerk = new DevExpress.XtraEditors.PictureEdit();
            this.XtraTabControl_EditTable = new DevExpress.XtraTab.XtraTabControl();
            this.XtraTabPage_CamTable = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.XtraTabPage_TappetTable = new DevExpress.XtraTab.XtraTabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel6 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Jerk = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Displacement = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Acceleration = new DevExpress.XtraEditors.LabelControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.LabelControl_Velocity = new DevExpress.XtraEditors.LabelControl();
            this.LayoutControl_Root = new DevExpress.XtraLayout.LayoutControl();
            this.Root = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlItem_Table = new DevExpress.XtraLayout.LayoutControlItem();
            this.SplitterItem_EditTable = new DevExpress.XtraLayout.SplitterItem();
            this.LayoutControlItem_CurveMenu = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlItem_ChartDisplacement = new DevExpress.XtraLayout.LayoutControlItem();
            this.SplitterItem_Displacement = new DevExpress.XtraLayout.SplitterItem();
            this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlItem_ChartVeloctiy = new DevExpress.XtraLayout.LayoutControlItem();
            this.SplitterItem_Velocity = new DevExpress.XtraLayout.SplitterItem();
            this.layoutControlItem8 = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlItem_ChartAcceleration = new DevExpress.XtraLayout.LayoutControlItem();
            this.SplitterItem_Acceleration = new DevExpress.XtraLayout.SplitterItem();
            this.LayoutControlItem_JerkFoder = new DevExpress.XtraLayout.LayoutControlItem();
            this.LayoutControlItem_ChartJerk = new DevExpress.XtraLayout.LayoutControlItem();
            this.SplitterItem_Jerk = new DevExpress.XtraLayout.SplitterItem();
            ((System.ComponentModel.ISupportInitialize)(this.BarManager_CurveView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_ShowDisplacement.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_ShowVelocity.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_ShowAcceleration.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_ShowJerk.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl_EditTable)).BeginInit();
            this.XtraTabControl_EditTable.SuspendLayout();
            this.XtraTabPage_CamTable.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.XtraTabPage_TappetTable.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel6.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControl_Root)).BeginInit();
            this.LayoutControl_Root.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Root)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_Table)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_EditTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_CurveMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_ChartDisplacement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_Displacement)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_ChartVeloctiy)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_Velocity)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_ChartAcceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_Acceleration)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_JerkFoder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_ChartJerk)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_Jerk)).BeginInit();
            this.SuspendLayout();
            // 
            // BarManager_CurveView
            // 
            this.BarManager_CurveView.AllowCustomization = false;
            this.BarManager_CurveView.AllowQuickCustomization = false;
            this.BarManager_CurveView.AllowShowToolbarsPopup = false;
            this.BarManager_CurveView.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.Bar_Menu,
            this.Bar_CamTable,
            this.Bar_TappetTable,
            this.Bar_File});
            this.BarManager_CurveView.DockControls.Add(this.barDockControlTop);
            this.BarManager_CurveView.DockControls.Add(this.barDockControlBottom);
            this.BarManager_CurveView.DockControls.Add(this.barDockControlLeft);
            this.BarManager_CurveView.DockControls.Add(this.barDockControlRight);
            this.BarManager_CurveView.DockControls.Add(this.standaloneBarDockControl4);
            this.BarManager_CurveView.DockControls.Add(this.standaloneBarDockControl5);
            this.BarManager_CurveView.DockControls.Add(this.standaloneBarDockControl6);
            this.BarManager_CurveView.DockControls.Add(this.standaloneBarDockControl1);
            this.BarManager_CurveView.Form = this;
            this.BarManager_CurveView.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.BarButtonItem_Select,
            this.BarButtonItem_InsertAPoint,
            this.BarButtonItem_RemoveAPoint,
            this.BarButtonItem_AddALine,
            this.BarButtonItem_Option,
            this.BarButtonItem_ExportTable,
            this.BarButtonItem_ImportTable,
            this.BarButtonItem_InsertControlNode,
            this.BarButtonItem_RemoveControlNode,
            this.BarButtonItem_AddATappetPoint,
            this.BarButtonItem_InsertTappetNode,
            this.BarButtonItem_RemoveTappetNode,
            this.barButtonItem3,
            this.BarButtonItem_Undo,
            this.BarButtonItem_Redo,
            this.BarButtonItem_Security,
            this.BarButtonItem_AddNewTrack,
            this.BarEditItem_TrackSelect,
            this.BarButtonItem_DisplayCamTable,
            this.BarButtonItem_DispalyTappetTable,
            this.BarButtonItem_ShowDisplacementChart,
            this.BarButtonItem_ShowVelocityChart,
            this.BarButtonItem_ShowAccelerationChart,
            this.BarButtonItem_ShowJerkChart,
            this.BarCheckItem_DisplayLimitLine,
            this.BarCheckItem_DisplayWarningArea,
            this.BarCheckItem_DisplayMaxMin});
            this.BarManager_CurveView.MainMenu = this.Bar_Menu;
            this.BarManager_CurveView.MaxItemId = 31;
            this.BarManager_CurveView.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBox1});
            // 
            // Bar_Menu
            // 
            this.Bar_Menu.BarName = "Main menu";
            this.Bar_Menu.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Standalone;
            this.Bar_Menu.DockCol = 0;
            this.Bar_Menu.DockRow = 0;
            this.Bar_Menu.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.Bar_Menu.FloatLocation = new System.Drawing.Point(70, 185);
            this.Bar_Menu.FloatSize = new System.Drawing.Size(208, 74);
            this.Bar_Menu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_Select),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_InsertAPoint),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_RemoveAPoint),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_AddALine),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.BarEditItem_TrackSelect, "", true, true, true, 83),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_AddATappetPoint)});
            this.Bar_Menu.OptionsBar.AllowQuickCustomization = false;
            this.Bar_Menu.OptionsBar.DrawBorder = false;
            this.Bar_Menu.OptionsBar.MultiLine = true;
            this.Bar_Menu.OptionsBar.UseWholeRow = true;
            this.Bar_Menu.StandaloneBarDockControl = this.standaloneBarDockControl1;
            resources.ApplyResources(this.Bar_Menu, "Bar_Menu");
            // 
            // BarButtonItem_Select
            // 
            this.BarButtonItem_Select.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_Select, "BarButtonItem_Select");
            this.BarButtonItem_Select.Down = true;
            this.BarButtonItem_Select.Id = 0;
            this.BarButtonItem_Select.ImageOptions.Image = ResourceComponentECamUIMsg.arrow_16;
            this.BarButtonItem_Select.ItemAppearance.Pressed.BackColor = System.Drawing.Color.LightBlue;
            this.BarButtonItem_Select.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.BarButtonItem_Select.Name = "BarButtonItem_Select";
            this.BarButtonItem_Select.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Select_ItemClick);
            // 
            // BarButtonItem_InsertAPoint
            // 
            this.BarButtonItem_InsertAPoint.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_InsertAPoint, "BarButtonItem_InsertAPoint");
            this.BarButtonItem_InsertAPoint.Id = 1;
            this.BarButtonItem_InsertAPoint.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Add_16;
            this.BarButtonItem_InsertAPoint.ItemAppearance.Pressed.BackColor = System.Drawing.Color.LightBlue;
            this.BarButtonItem_InsertAPoint.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.BarButtonItem_InsertAPoint.Name = "BarButtonItem_InsertAPoint";
            this.BarButtonItem_InsertAPoint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_InsertAPoint_ItemClick);
            // 
            // BarButtonItem_RemoveAPoint
            // 
            this.BarButtonItem_RemoveAPoint.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_RemoveAPoint, "BarButtonItem_RemoveAPoint");
            this.BarButtonItem_RemoveAPoint.Id = 2;
            this.BarButtonItem_RemoveAPoint.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Delete_16;
            this.BarButtonItem_RemoveAPoint.ItemAppearance.Pressed.BackColor = System.Drawing.Color.LightBlue;
            this.BarButtonItem_RemoveAPoint.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.BarButtonItem_RemoveAPoint.Name = "BarButtonItem_RemoveAPoint";
            this.BarButtonItem_RemoveAPoint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_RemoveAPoint_ItemClick);
            // 
            // BarButtonItem_AddALine
            // 
            this.BarButtonItem_AddALine.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_AddALine, "BarButtonItem_AddALine");
            this.BarButtonItem_AddALine.Id = 3;
            this.BarButtonItem_AddALine.ImageOptions.Image = ResourceComponentECamUIMsg.InserLine_16;
            this.BarButtonItem_AddALine.ItemAppearance.Pressed.BackColor = System.Drawing.Color.LightBlue;
            this.BarButtonItem_AddALine.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.BarButtonItem_AddALine.Name = "BarButtonItem_AddALine";
            this.BarButtonItem_AddALine.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_AddALine_ItemClick);
            // 
            // BarEditItem_TrackSelect
            // 
            resources.ApplyResources(this.BarEditItem_TrackSelect, "BarEditItem_TrackSelect");
            this.BarEditItem_TrackSelect.CaptionToEditorIndent = 0;
            this.BarEditItem_TrackSelect.Edit = this.repositoryItemComboBox1;
            this.BarEditItem_TrackSelect.Id = 18;
            this.BarEditItem_TrackSelect.Name = "BarEditItem_TrackSelect";
            this.BarEditItem_TrackSelect.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
            // 
            // repositoryItemComboBox1
            // 
            this.repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemComboBox1.Buttons"))))});
            this.repositoryItemComboBox1.Name = "repositoryItemComboBox1";
            this.repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
            // 
            // BarButtonItem_AddATappetPoint
            // 
            this.BarButtonItem_AddATappetPoint.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_AddATappetPoint, "BarButtonItem_AddATappetPoint");
            this.BarButtonItem_AddATappetPoint.Id = 9;
            this.BarButtonItem_AddATappetPoint.ImageOptions.Image = ResourceComponentECamUIMsg.InsertTp;
            this.BarButtonItem_AddATappetPoint.ItemAppearance.Pressed.BackColor = System.Drawing.Color.LightBlue;
            this.BarButtonItem_AddATappetPoint.ItemAppearance.Pressed.Options.UseBackColor = true;
            this.BarButtonItem_AddATappetPoint.Name = "BarButtonItem_AddATappetPoint";
            this.BarButtonItem_AddATappetPoint.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_AddATappetPoint_ItemClick);
            // 
            // standaloneBarDockControl1
            // 
            this.standaloneBarDockControl1.CausesValidation = false;
            resources.ApplyResources(this.standaloneBarDockControl1, "standaloneBarDockControl1");
            this.standaloneBarDockControl1.Manager = this.BarManager_CurveView;
            this.standaloneBarDockControl1.Name = "standaloneBarDockControl1";
            // 
            // Bar_CamTable
            // 
            this.Bar_CamTable.BarName = "Cam Table Toolbar";
            this.Bar_CamTable.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Standalone;
            this.Bar_CamTable.DockCol = 0;
            this.Bar_CamTable.DockRow = 0;
            this.Bar_CamTable.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.Bar_CamTable.FloatLocation = new System.Drawing.Point(384, 171);
            this.Bar_CamTable.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_InsertControlNode),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_RemoveControlNode)});
            this.Bar_CamTable.OptionsBar.AllowQuickCustomization = false;
            this.Bar_CamTable.OptionsBar.DrawBorder = false;
            this.Bar_CamTable.OptionsBar.UseWholeRow = true;
            this.Bar_CamTable.StandaloneBarDockControl = this.standaloneBarDockControl5;
            resources.ApplyResources(this.Bar_CamTable, "Bar_CamTable");
            // 
            // BarButtonItem_InsertControlNode
            // 
            resources.ApplyResources(this.BarButtonItem_InsertControlNode, "BarButtonItem_InsertControlNode");
            this.BarButtonItem_InsertControlNode.Id = 7;
            this.BarButtonItem_InsertControlNode.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Add_16;
            this.BarButtonItem_InsertControlNode.ImageOptions.LargeImage = ResourceComponentECamUIMsg.add_32x32;
            this.BarButtonItem_InsertControlNode.Name = "BarButtonItem_InsertControlNode";
            this.BarButtonItem_InsertControlNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_InsertControlNode_ItemClick);
            // 
            // BarButtonItem_RemoveControlNode
            // 
            resources.ApplyResources(this.BarButtonItem_RemoveControlNode, "BarButtonItem_RemoveControlNode");
            this.BarButtonItem_RemoveControlNode.Id = 8;
            this.BarButtonItem_RemoveControlNode.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Delete_16;
            this.BarButtonItem_RemoveControlNode.ImageOptions.LargeImage = ResourceComponentECamUIMsg.cancel_32x32;
            this.BarButtonItem_RemoveControlNode.Name = "BarButtonItem_RemoveControlNode";
            this.BarButtonItem_RemoveControlNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_RemoveControlNode_ItemClick);
            // 
            // standaloneBarDockControl5
            // 
            this.standaloneBarDockControl5.CausesValidation = false;
            resources.ApplyResources(this.standaloneBarDockControl5, "standaloneBarDockControl5");
            this.standaloneBarDockControl5.Manager = this.BarManager_CurveView;
            this.standaloneBarDockControl5.Name = "standaloneBarDockControl5";
            // 
            // Bar_TappetTable
            // 
            this.Bar_TappetTable.BarName = "Tappet Table Toolbar";
            this.Bar_TappetTable.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Standalone;
            this.Bar_TappetTable.DockCol = 0;
            this.Bar_TappetTable.DockRow = 0;
            this.Bar_TappetTable.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.Bar_TappetTable.FloatLocation = new System.Drawing.Point(427, 176);
            this.Bar_TappetTable.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_InsertTappetNode),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_RemoveTappetNode),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_AddNewTrack)});
            this.Bar_TappetTable.OptionsBar.AllowQuickCustomization = false;
            this.Bar_TappetTable.OptionsBar.DrawBorder = false;
            this.Bar_TappetTable.OptionsBar.UseWholeRow = true;
            this.Bar_TappetTable.StandaloneBarDockControl = this.standaloneBarDockControl6;
            resources.ApplyResources(this.Bar_TappetTable, "Bar_TappetTable");
            // 
            // BarButtonItem_InsertTappetNode
            // 
            resources.ApplyResources(this.BarButtonItem_InsertTappetNode, "BarButtonItem_InsertTappetNode");
            this.BarButtonItem_InsertTappetNode.Id = 10;
            this.BarButtonItem_InsertTappetNode.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Add_16;
            this.BarButtonItem_InsertTappetNode.ImageOptions.LargeImage = ResourceComponentECamUIMsg.add_32x321;
            this.BarButtonItem_InsertTappetNode.Name = "BarButtonItem_InsertTappetNode";
            this.BarButtonItem_InsertTappetNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_InsertTappetNode_ItemClick);
            // 
            // BarButtonItem_RemoveTappetNode
            // 
            resources.ApplyResources(this.BarButtonItem_RemoveTappetNode, "BarButtonItem_RemoveTappetNode");
            this.BarButtonItem_RemoveTappetNode.Id = 11;
            this.BarButtonItem_RemoveTappetNode.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Delete_16;
            this.BarButtonItem_RemoveTappetNode.ImageOptions.LargeImage = ResourceComponentECamUIMsg.cancel_32x321;
            this.BarButtonItem_RemoveTappetNode.Name = "BarButtonItem_RemoveTappetNode";
            this.BarButtonItem_RemoveTappetNode.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_RemoveTappetNode_ItemClick);
            // 
            // BarButtonItem_AddNewTrack
            // 
            resources.ApplyResources(this.BarButtonItem_AddNewTrack, "BarButtonItem_AddNewTrack");
            this.BarButtonItem_AddNewTrack.Id = 16;
            this.BarButtonItem_AddNewTrack.Name = "BarButtonItem_AddNewTrack";
            this.BarButtonItem_AddNewTrack.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_AddNewTrack_ItemClick);
            // 
            // standaloneBarDockControl6
            // 
            this.standaloneBarDockControl6.CausesValidation = false;
            resources.ApplyResources(this.standaloneBarDockControl6, "standaloneBarDockControl6");
            this.standaloneBarDockControl6.Manager = this.BarManager_CurveView;
            this.standaloneBarDockControl6.Name = "standaloneBarDockControl6";
            // 
            // Bar_File
            // 
            this.Bar_File.BarName = "File";
            this.Bar_File.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Standalone;
            this.Bar_File.DockCol = 0;
            this.Bar_File.DockRow = 0;
            this.Bar_File.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
            this.Bar_File.FloatLocation = new System.Drawing.Point(219, 156);
            this.Bar_File.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_ImportTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_ExportTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_Option),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_Undo, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_Redo),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_Security, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_DisplayCamTable, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_DispalyTappetTable),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_ShowDisplacementChart, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_ShowVelocityChart),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_ShowAccelerationChart),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarButtonItem_ShowJerkChart),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarCheckItem_DisplayMaxMin),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarCheckItem_DisplayWarningArea),
            new DevExpress.XtraBars.LinkPersistInfo(this.BarCheckItem_DisplayLimitLine)});
            this.Bar_File.OptionsBar.AllowQuickCustomization = false;
            this.Bar_File.OptionsBar.AutoPopupMode = DevExpress.XtraBars.BarAutoPopupMode.OnlyMenu;
            this.Bar_File.OptionsBar.DrawBorder = false;
            this.Bar_File.OptionsBar.UseWholeRow = true;
            this.Bar_File.StandaloneBarDockControl = this.standaloneBarDockControl4;
            resources.ApplyResources(this.Bar_File, "Bar_File");
            // 
            // BarButtonItem_ImportTable
            // 
            resources.ApplyResources(this.BarButtonItem_ImportTable, "BarButtonItem_ImportTable");
            this.BarButtonItem_ImportTable.Id = 6;
            this.BarButtonItem_ImportTable.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Import_16;
            this.BarButtonItem_ImportTable.Name = "BarButtonItem_ImportTable";
            // 
            // BarButtonItem_ExportTable
            // 
            resources.ApplyResources(this.BarButtonItem_ExportTable, "BarButtonItem_ExportTable");
            this.BarButtonItem_ExportTable.Id = 5;
            this.BarButtonItem_ExportTable.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Export_16;
            this.BarButtonItem_ExportTable.Name = "BarButtonItem_ExportTable";
            // 
            // BarButtonItem_Option
            // 
            resources.ApplyResources(this.BarButtonItem_Option, "BarButtonItem_Option");
            this.BarButtonItem_Option.Id = 4;
            this.BarButtonItem_Option.ImageOptions.Image = ResourceComponentECamUIMsg.CMS_SettingSetting_16;
            this.BarButtonItem_Option.Name = "BarButtonItem_Option";
            // 
            // BarButtonItem_Undo
            // 
            resources.ApplyResources(this.BarButtonItem_Undo, "BarButtonItem_Undo");
            this.BarButtonItem_Undo.Id = 13;
            this.BarButtonItem_Undo.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Undo_16;
            this.BarButtonItem_Undo.ImageOptions.LargeImage = ResourceComponentECamUIMsg.undo_32x32;
            this.BarButtonItem_Undo.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Z));
            this.BarButtonItem_Undo.Name = "BarButtonItem_Undo";
            this.BarButtonItem_Undo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Undo_ItemClick);
            // 
            // BarButtonItem_Redo
            // 
            resources.ApplyResources(this.BarButtonItem_Redo, "BarButtonItem_Redo");
            this.BarButtonItem_Redo.Id = 14;
            this.BarButtonItem_Redo.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Redo_16;
            this.BarButtonItem_Redo.ImageOptions.LargeImage = ResourceComponentECamUIMsg.redo_32x32;
            this.BarButtonItem_Redo.ItemShortcut = new DevExpress.XtraBars.BarShortcut((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y));
            this.BarButtonItem_Redo.Name = "BarButtonItem_Redo";
            this.BarButtonItem_Redo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Redo_ItemClick);
            // 
            // BarButtonItem_Security
            // 
            resources.ApplyResources(this.BarButtonItem_Security, "BarButtonItem_Security");
            this.BarButtonItem_Security.Id = 15;
            this.BarButtonItem_Security.ImageOptions.Image = ResourceComponentECamUIMsg.lock_16;
            this.BarButtonItem_Security.Name = "BarButtonItem_Security";
            this.BarButtonItem_Security.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarButtonItem_Security_ItemClick);
            // 
            // BarButtonItem_DisplayCamTable
            // 
            this.BarButtonItem_DisplayCamTable.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_DisplayCamTable, "BarButtonItem_DisplayCamTable");
            this.BarButtonItem_DisplayCamTable.GroupIndex = 1;
            this.BarButtonItem_DisplayCamTable.Id = 19;
            this.BarButtonItem_DisplayCamTable.ImageOptions.Image = ResourceComponentECamUIMsg.CtTable_16;
            this.BarButtonItem_DisplayCamTable.Name = "BarButtonItem_DisplayCamTable";
            // 
            // BarButtonItem_DispalyTappetTable
            // 
            this.BarButtonItem_DispalyTappetTable.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_DispalyTappetTable, "BarButtonItem_DispalyTappetTable");
            this.BarButtonItem_DispalyTappetTable.GroupIndex = 1;
            this.BarButtonItem_DispalyTappetTable.Id = 20;
            this.BarButtonItem_DispalyTappetTable.ImageOptions.Image = ResourceComponentECamUIMsg.TpTable_16;
            this.BarButtonItem_DispalyTappetTable.Name = "BarButtonItem_DispalyTappetTable";
            // 
            // BarButtonItem_ShowDisplacementChart
            // 
            this.BarButtonItem_ShowDisplacementChart.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_ShowDisplacementChart, "BarButtonItem_ShowDisplacementChart");
            this.BarButtonItem_ShowDisplacementChart.Id = 21;
            this.BarButtonItem_ShowDisplacementChart.ImageOptions.Image = ResourceComponentECamUIMsg.P_16;
            this.BarButtonItem_ShowDisplacementChart.Name = "BarButtonItem_ShowDisplacementChart";
            // 
            // BarButtonItem_ShowVelocityChart
            // 
            this.BarButtonItem_ShowVelocityChart.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_ShowVelocityChart, "BarButtonItem_ShowVelocityChart");
            this.BarButtonItem_ShowVelocityChart.Id = 22;
            this.BarButtonItem_ShowVelocityChart.ImageOptions.Image = ResourceComponentECamUIMsg.V_16;
            this.BarButtonItem_ShowVelocityChart.Name = "BarButtonItem_ShowVelocityChart";
            // 
            // BarButtonItem_ShowAccelerationChart
            // 
            this.BarButtonItem_ShowAccelerationChart.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_ShowAccelerationChart, "BarButtonItem_ShowAccelerationChart");
            this.BarButtonItem_ShowAccelerationChart.Id = 23;
            this.BarButtonItem_ShowAccelerationChart.ImageOptions.Image = ResourceComponentECamUIMsg.A_16;
            this.BarButtonItem_ShowAccelerationChart.Name = "BarButtonItem_ShowAccelerationChart";
            // 
            // BarButtonItem_ShowJerkChart
            // 
            this.BarButtonItem_ShowJerkChart.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            resources.ApplyResources(this.BarButtonItem_ShowJerkChart, "BarButtonItem_ShowJerkChart");
            this.BarButtonItem_ShowJerkChart.Id = 24;
            this.BarButtonItem_ShowJerkChart.ImageOptions.Image = ResourceComponentECamUIMsg.J_16;
            this.BarButtonItem_ShowJerkChart.Name = "BarButtonItem_ShowJerkChart";
            // 
            // BarCheckItem_DisplayMaxMin
            // 
            resources.ApplyResources(this.BarCheckItem_DisplayMaxMin, "BarCheckItem_DisplayMaxMin");
            this.BarCheckItem_DisplayMaxMin.Id = 30;
            this.BarCheckItem_DisplayMaxMin.ImageOptions.Image = ResourceComponentECamUIMsg.Mm_16;
            this.BarCheckItem_DisplayMaxMin.Name = "BarCheckItem_DisplayMaxMin";
            // 
            // BarCheckItem_DisplayWarningArea
            // 
            resources.ApplyResources(this.BarCheckItem_DisplayWarningArea, "BarCheckItem_DisplayWarningArea");
            this.BarCheckItem_DisplayWarningArea.Id = 29;
            this.BarCheckItem_DisplayWarningArea.ImageOptions.Image = ResourceComponentECamUIMsg.Area_Highlight_16;
            this.BarCheckItem_DisplayWarningArea.Name = "BarCheckItem_DisplayWarningArea";
            // 
            // BarCheckItem_DisplayLimitLine
            // 
            resources.ApplyResources(this.BarCheckItem_DisplayLimitLine, "BarCheckItem_DisplayLimitLine");
            this.BarCheckItem_DisplayLimitLine.Id = 28;
            this.BarCheckItem_DisplayLimitLine.ImageOptions.Image = ResourceComponentECamUIMsg.Alarm_Highlight_16;
            this.BarCheckItem_DisplayLimitLine.Name = "BarCheckItem_DisplayLimitLine";
            // 
            // standaloneBarDockControl4
            // 
            this.standaloneBarDockControl4.CausesValidation = false;
            resources.ApplyResources(this.standaloneBarDockControl4, "standaloneBarDockControl4");
            this.standaloneBarDockControl4.Manager = this.BarManager_CurveView;
            this.standaloneBarDockControl4.Name = "standaloneBarDockControl4";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.BarManager_CurveView;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.BarManager_CurveView;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.BarManager_CurveView;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.BarManager_CurveView;
            // 
            // barButtonItem3
            // 
            this.barButtonItem3.Id = 12;
            this.barButtonItem3.Name = "barButtonItem3";
            // 
            // XtraUserControl_CurveGraphic_Jerk
            // 
            resources.ApplyResources(this.XtraUserControl_CurveGraphic_Jerk, "XtraUserControl_CurveGraphic_Jerk");
            this.XtraUserControl_CurveGraphic_Jerk.Name = "XtraUserControl_CurveGraphic_Jerk";
            // 
            // XtraUserControl_TappetTableEx
            // 
            resources.ApplyResources(this.XtraUserControl_TappetTableEx, "XtraUserControl_TappetTableEx");
            this.XtraUserControl_TappetTableEx.Name = "XtraUserControl_TappetTableEx";
            // 
            // XtraUserControl_CurveGraphic_Accleration
            // 
            resources.ApplyResources(this.XtraUserControl_CurveGraphic_Accleration, "XtraUserControl_CurveGraphic_Accleration");
            this.XtraUserControl_CurveGraphic_Accleration.Name = "XtraUserControl_CurveGraphic_Accleration";
            // 
            // XtraUserControl_CurveGraphic_Velocity
            // 
            resources.ApplyResources(this.XtraUserControl_CurveGraphic_Velocity, "XtraUserControl_CurveGraphic_Velocity");
            this.XtraUserControl_CurveGraphic_Velocity.Name = "XtraUserControl_CurveGraphic_Velocity";
            // 
            // XtraUserControl_CurveGraphic_Displacement
            // 
            resources.ApplyResources(this.XtraUserControl_CurveGraphic_Displacement, "XtraUserControl_CurveGraphic_Displacement");
            this.XtraUserControl_CurveGraphic_Displacement.Name = "XtraUserControl_CurveGraphic_Displacement";
            // 
            // XtraUserControl_EditTable
            // 
            resources.ApplyResources(this.XtraUserControl_EditTable, "XtraUserControl_EditTable");
            this.XtraUserControl_EditTable.Name = "XtraUserControl_EditTable";
            // 
            // pictureEdit_ShowDisplacement
            // 
            this.pictureEdit_ShowDisplacement.EditValue = ResourceComponentECamUIMsg.hide;
            resources.ApplyResources(this.pictureEdit_ShowDisplacement, "pictureEdit_ShowDisplacement");
            this.pictureEdit_ShowDisplacement.MenuManager = this.BarManager_CurveView;
            this.pictureEdit_ShowDisplacement.Name = "pictureEdit_ShowDisplacement";
            this.pictureEdit_ShowDisplacement.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // pictureEdit_ShowVelocity
            // 
            this.pictureEdit_ShowVelocity.EditValue = ResourceComponentECamUIMsg.hide;
            resources.ApplyResources(this.pictureEdit_ShowVelocity, "pictureEdit_ShowVelocity");
            this.pictureEdit_ShowVelocity.MenuManager = this.BarManager_CurveView;
            this.pictureEdit_ShowVelocity.Name = "pictureEdit_ShowVelocity";
            this.pictureEdit_ShowVelocity.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // pictureEdit_ShowAcceleration
            // 
            this.pictureEdit_ShowAcceleration.EditValue = ResourceComponentECamUIMsg.hide;
            resources.ApplyResources(this.pictureEdit_ShowAcceleration, "pictureEdit_ShowAcceleration");
            this.pictureEdit_ShowAcceleration.MenuManager = this.BarManager_CurveView;
            this.pictureEdit_ShowAcceleration.Name = "pictureEdit_ShowAcceleration";
            this.pictureEdit_ShowAcceleration.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // pictureEdit_ShowJerk
            // 
            this.pictureEdit_ShowJerk.EditValue = ResourceComponentECamUIMsg.hide;
            resources.ApplyResources(this.pictureEdit_ShowJerk, "pictureEdit_ShowJerk");
            this.pictureEdit_ShowJerk.MenuManager = this.BarManager_CurveView;
            this.pictureEdit_ShowJerk.Name = "pictureEdit_ShowJerk";
            this.pictureEdit_ShowJerk.Properties.ShowCameraMenuItem = DevExpress.XtraEditors.Controls.CameraMenuItemVisibility.Auto;
            // 
            // XtraTabControl_EditTable
            // 
            resources.ApplyResources(this.XtraTabControl_EditTable, "XtraTabControl_EditTable");
            this.XtraTabControl_EditTable.Name = "XtraTabControl_EditTable";
            this.XtraTabControl_EditTable.SelectedTabPage = this.XtraTabPage_CamTable;
            this.XtraTabControl_EditTable.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.XtraTabPage_CamTable,
            this.XtraTabPage_TappetTable});
            // 
            // XtraTabPage_CamTable
            // 
            this.XtraTabPage_CamTable.Controls.Add(this.tableLayoutPanel1);
            this.XtraTabPage_CamTable.ImageOptions.Image = ResourceComponentECamUIMsg._2;
            this.XtraTabPage_CamTable.Name = "XtraTabPage_CamTable";
            resources.ApplyResources(this.XtraTabPage_CamTable, "XtraTabPage_CamTable");
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.standaloneBarDockControl5, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.XtraUserControl_EditTable, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // XtraTabPage_TappetTable
            // 
            this.XtraTabPage_TappetTable.Controls.Add(this.tableLayoutPanel2);
            this.XtraTabPage_TappetTable.ImageOptions.Image = ResourceComponentECamUIMsg._3;
            this.XtraTabPage_TappetTable.Name = "XtraTabPage_TappetTable";
            resources.ApplyResources(this.XtraTabPage_TappetTable, "XtraTabPage_TappetTable");
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.standaloneBarDockControl6, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.XtraUserControl_TappetTableEx, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // tableLayoutPanel6
            // 
            resources.ApplyResources(this.tableLayoutPanel6, "tableLayoutPanel6");
            this.tableLayoutPanel6.Controls.Add(this.pictureEdit_ShowJerk, 0, 0);
            this.tableLayoutPanel6.Controls.Add(this.LabelControl_Jerk, 1, 0);
            this.tableLayoutPanel6.Name = "tableLayoutPanel6";
            // 
            // LabelControl_Jerk
            // 
            resources.ApplyResources(this.LabelControl_Jerk, "LabelControl_Jerk");
            this.LabelControl_Jerk.Name = "LabelControl_Jerk";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.pictureEdit_ShowDisplacement, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.LabelControl_Displacement, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // LabelControl_Displacement
            // 
            resources.ApplyResources(this.LabelControl_Displacement, "LabelControl_Displacement");
            this.LabelControl_Displacement.Name = "LabelControl_Displacement";
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.LabelControl_Acceleration, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.pictureEdit_ShowAcceleration, 0, 0);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // LabelControl_Acceleration
            // 
            resources.ApplyResources(this.LabelControl_Acceleration, "LabelControl_Acceleration");
            this.LabelControl_Acceleration.Name = "LabelControl_Acceleration";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.pictureEdit_ShowVelocity, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this.LabelControl_Velocity, 1, 0);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // LabelControl_Velocity
            // 
            resources.ApplyResources(this.LabelControl_Velocity, "LabelControl_Velocity");
            this.LabelControl_Velocity.Name = "LabelControl_Velocity";
            // 
            // LayoutControl_Root
            // 
            this.LayoutControl_Root.Controls.Add(this.XtraUserControl_CurveGraphic_Jerk);
            this.LayoutControl_Root.Controls.Add(this.tableLayoutPanel6);
            this.LayoutControl_Root.Controls.Add(this.tableLayoutPanel3);
            this.LayoutControl_Root.Controls.Add(this.XtraUserControl_CurveGraphic_Accleration);
            this.LayoutControl_Root.Controls.Add(this.tableLayoutPanel5);
            this.LayoutControl_Root.Controls.Add(this.standaloneBarDockControl1);
            this.LayoutControl_Root.Controls.Add(this.XtraUserControl_CurveGraphic_Velocity);
            this.LayoutControl_Root.Controls.Add(this.XtraTabControl_EditTable);
            this.LayoutControl_Root.Controls.Add(this.tableLayoutPanel4);
            this.LayoutControl_Root.Controls.Add(this.XtraUserControl_CurveGraphic_Displacement);
            this.LayoutControl_Root.Controls.Add(this.standaloneBarDockControl4);
            resources.ApplyResources(this.LayoutControl_Root, "LayoutControl_Root");
            this.LayoutControl_Root.Name = "LayoutControl_Root";
            this.LayoutControl_Root.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new System.Drawing.Rectangle(2064, 401, 650, 400);
            this.LayoutControl_Root.OptionsView.FitControlsToDisplayAreaHeight = false;
            this.LayoutControl_Root.Root = this.Root;
            // 
            // Root
            // 
            this.Root.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.Root.GroupBordersVisible = false;
            this.Root.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1,
            this.LayoutControlItem_Table,
            this.SplitterItem_EditTable,
            this.LayoutControlItem_CurveMenu,
            this.LayoutControlItem_ChartDisplacement,
            this.SplitterItem_Displacement,
            this.layoutControlItem5,
            this.layoutControlItem6,
            this.LayoutControlItem_ChartVeloctiy,
            this.SplitterItem_Velocity,
            this.layoutControlItem8,
            this.LayoutControlItem_ChartAcceleration,
            this.SplitterItem_Acceleration,
            this.LayoutControlItem_JerkFoder,
            this.LayoutControlItem_ChartJerk,
            this.SplitterItem_Jerk});
            this.Root.Name = "Root";
            this.Root.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            this.Root.Size = new System.Drawing.Size(887, 1287);
            this.Root.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.standaloneBarDockControl4;
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(887, 28);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // LayoutControlItem_Table
            // 
            this.LayoutControlItem_Table.Control = this.XtraTabControl_EditTable;
            this.LayoutControlItem_Table.Location = new System.Drawing.Point(0, 28);
            this.LayoutControlItem_Table.Name = "LayoutControlItem_Table";
            this.LayoutControlItem_Table.Size = new System.Drawing.Size(887, 221);
            this.LayoutControlItem_Table.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_Table.TextVisible = false;
            // 
            // SplitterItem_EditTable
            // 
            this.SplitterItem_EditTable.AllowHotTrack = true;
            this.SplitterItem_EditTable.Location = new System.Drawing.Point(0, 249);
            this.SplitterItem_EditTable.Name = "SplitterItem_EditTable";
            this.SplitterItem_EditTable.ResizeMode = DevExpress.XtraLayout.SplitterItemResizeMode.AllControls;
            this.SplitterItem_EditTable.Size = new System.Drawing.Size(887, 10);
            // 
            // LayoutControlItem_CurveMenu
            // 
            this.LayoutControlItem_CurveMenu.Control = this.standaloneBarDockControl1;
            this.LayoutControlItem_CurveMenu.Location = new System.Drawing.Point(0, 289);
            this.LayoutControlItem_CurveMenu.Name = "LayoutControlItem_CurveMenu";
            this.LayoutControlItem_CurveMenu.Size = new System.Drawing.Size(887, 28);
            this.LayoutControlItem_CurveMenu.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_CurveMenu.TextVisible = false;
            // 
            // LayoutControlItem_ChartDisplacement
            // 
            this.LayoutControlItem_ChartDisplacement.Control = this.XtraUserControl_CurveGraphic_Displacement;
            this.LayoutControlItem_ChartDisplacement.Location = new System.Drawing.Point(0, 317);
            this.LayoutControlItem_ChartDisplacement.Name = "LayoutControlItem_ChartDisplacement";
            this.LayoutControlItem_ChartDisplacement.Size = new System.Drawing.Size(887, 206);
            this.LayoutControlItem_ChartDisplacement.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_ChartDisplacement.TextVisible = false;
            // 
            // SplitterItem_Displacement
            // 
            this.SplitterItem_Displacement.AllowHotTrack = true;
            this.SplitterItem_Displacement.Location = new System.Drawing.Point(0, 523);
            this.SplitterItem_Displacement.Name = "SplitterItem_Displacement";
            this.SplitterItem_Displacement.ResizeMode = DevExpress.XtraLayout.SplitterItemResizeMode.AllControls;
            this.SplitterItem_Displacement.Size = new System.Drawing.Size(887, 10);
            // 
            // layoutControlItem5
            // 
            this.layoutControlItem5.Control = this.tableLayoutPanel3;
            this.layoutControlItem5.Location = new System.Drawing.Point(0, 259);
            this.layoutControlItem5.MaxSize = new System.Drawing.Size(0, 30);
            this.layoutControlItem5.MinSize = new System.Drawing.Size(104, 30);
            this.layoutControlItem5.Name = "layoutControlItem5";
            this.layoutControlItem5.Size = new System.Drawing.Size(887, 30);
            this.layoutControlItem5.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem5.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            this.layoutControlItem6.Control = this.tableLayoutPanel4;
            this.layoutControlItem6.Location = new System.Drawing.Point(0, 533);
            this.layoutControlItem6.MaxSize = new System.Drawing.Size(0, 27);
            this.layoutControlItem6.MinSize = new System.Drawing.Size(104, 27);
            this.layoutControlItem6.Name = "layoutControlItem6";
            this.layoutControlItem6.Size = new System.Drawing.Size(887, 27);
            this.layoutControlItem6.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem6.TextVisible = false;
            // 
            // LayoutControlItem_ChartVeloctiy
            // 
            this.LayoutControlItem_ChartVeloctiy.Control = this.XtraUserControl_CurveGraphic_Velocity;
            this.LayoutControlItem_ChartVeloctiy.Location = new System.Drawing.Point(0, 560);
            this.LayoutControlItem_ChartVeloctiy.Name = "LayoutControlItem_ChartVeloctiy";
            this.LayoutControlItem_ChartVeloctiy.Size = new System.Drawing.Size(887, 206);
            this.LayoutControlItem_ChartVeloctiy.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_ChartVeloctiy.TextVisible = false;
            // 
            // SplitterItem_Velocity
            // 
            this.SplitterItem_Velocity.AllowHotTrack = true;
            this.SplitterItem_Velocity.Location = new System.Drawing.Point(0, 766);
            this.SplitterItem_Velocity.Name = "SplitterItem_Velocity";
            this.SplitterItem_Velocity.ResizeMode = DevExpress.XtraLayout.SplitterItemResizeMode.AllControls;
            this.SplitterItem_Velocity.Size = new System.Drawing.Size(887, 10);
            // 
            // layoutControlItem8
            // 
            this.layoutControlItem8.Control = this.tableLayoutPanel5;
            this.layoutControlItem8.Location = new System.Drawing.Point(0, 776);
            this.layoutControlItem8.MaxSize = new System.Drawing.Size(0, 29);
            this.layoutControlItem8.MinSize = new System.Drawing.Size(104, 29);
            this.layoutControlItem8.Name = "layoutControlItem8";
            this.layoutControlItem8.Size = new System.Drawing.Size(887, 29);
            this.layoutControlItem8.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.layoutControlItem8.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem8.TextVisible = false;
            // 
            // LayoutControlItem_ChartAcceleration
            // 
            this.LayoutControlItem_ChartAcceleration.Control = this.XtraUserControl_CurveGraphic_Accleration;
            this.LayoutControlItem_ChartAcceleration.Location = new System.Drawing.Point(0, 805);
            this.LayoutControlItem_ChartAcceleration.Name = "LayoutControlItem_ChartAcceleration";
            this.LayoutControlItem_ChartAcceleration.Size = new System.Drawing.Size(887, 206);
            this.LayoutControlItem_ChartAcceleration.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_ChartAcceleration.TextVisible = false;
            // 
            // SplitterItem_Acceleration
            // 
            this.SplitterItem_Acceleration.AllowHotTrack = true;
            this.SplitterItem_Acceleration.Location = new System.Drawing.Point(0, 1011);
            this.SplitterItem_Acceleration.Name = "SplitterItem_Acceleration";
            this.SplitterItem_Acceleration.ResizeMode = DevExpress.XtraLayout.SplitterItemResizeMode.AllControls;
            this.SplitterItem_Acceleration.Size = new System.Drawing.Size(887, 10);
            // 
            // LayoutControlItem_JerkFoder
            // 
            this.LayoutControlItem_JerkFoder.Control = this.tableLayoutPanel6;
            this.LayoutControlItem_JerkFoder.Location = new System.Drawing.Point(0, 1021);
            this.LayoutControlItem_JerkFoder.MaxSize = new System.Drawing.Size(0, 30);
            this.LayoutControlItem_JerkFoder.MinSize = new System.Drawing.Size(104, 30);
            this.LayoutControlItem_JerkFoder.Name = "layoutControlItem_JerkFoder";
            this.LayoutControlItem_JerkFoder.Size = new System.Drawing.Size(887, 30);
            this.LayoutControlItem_JerkFoder.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            this.LayoutControlItem_JerkFoder.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_JerkFoder.TextVisible = false;
            // 
            // LayoutControlItem_ChartJerk
            // 
            this.LayoutControlItem_ChartJerk.Control = this.XtraUserControl_CurveGraphic_Jerk;
            this.LayoutControlItem_ChartJerk.Location = new System.Drawing.Point(0, 1051);
            this.LayoutControlItem_ChartJerk.Name = "LayoutControlItem_ChartJerk";
            this.LayoutControlItem_ChartJerk.Size = new System.Drawing.Size(887, 226);
            this.LayoutControlItem_ChartJerk.TextSize = new System.Drawing.Size(0, 0);
            this.LayoutControlItem_ChartJerk.TextVisible = false;
            // 
            // SplitterItem_Jerk
            // 
            this.SplitterItem_Jerk.AllowHotTrack = true;
            this.SplitterItem_Jerk.Location = new System.Drawing.Point(0, 1277);
            this.SplitterItem_Jerk.Name = "SplitterItem_Jerk";
            this.SplitterItem_Jerk.ResizeMode = DevExpress.XtraLayout.SplitterItemResizeMode.AllControls;
            this.SplitterItem_Jerk.Size = new System.Drawing.Size(887, 10);
            // 
            // XtraUserControl_ECamEditorCommon
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.LayoutControl_Root);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "XtraUserControl_ECamEditorCommon";
            ((System.ComponentModel.ISupportInitialize)(this.BarManager_CurveView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_ShowDisplacement.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_ShowVelocity.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_ShowAcceleration.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureEdit_ShowJerk.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.XtraTabControl_EditTable)).EndInit();
            this.XtraTabControl_EditTable.ResumeLayout(false);
            this.XtraTabPage_CamTable.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.XtraTabPage_TappetTable.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel6.ResumeLayout(false);
            this.tableLayoutPanel6.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControl_Root)).EndInit();
            this.LayoutControl_Root.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.Root)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_Table)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_EditTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_CurveMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_ChartDisplacement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_Displacement)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_ChartVeloctiy)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_Velocity)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_ChartAcceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_Acceleration)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_JerkFoder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LayoutControlItem_ChartJerk)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SplitterItem_Jerk)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DevExpress.XtraBars.BarManager BarManager_CurveView;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_Select;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_InsertAPoint;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_RemoveAPoint;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_AddALine;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_Option;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        protected XtraUserControl_EditTableEx XtraUserControl_EditTable;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_ExportTable;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_ImportTable;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_InsertControlNode;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_RemoveControlNode;
        public DevExpress.XtraBars.Bar Bar_Menu;
        public DevExpress.XtraBars.Bar Bar_CamTable;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_AddATappetPoint;
        private DevExpress.XtraBars.Bar Bar_TappetTable;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_InsertTappetNode;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_RemoveTappetNode;
        private DevExpress.XtraBars.BarButtonItem barButtonItem3;
        private XtraUserControl_EditCurveGraphic XtraUserControl_CurveGraphic_Velocity;
        private XtraUserControl_EditCurveGraphic XtraUserControl_CurveGraphic_Displacement;
        private XtraUserControl_EditCurveGraphic XtraUserControl_CurveGraphic_Accleration;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_Undo;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_Redo;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_Security;
        private XtraUserControl_TappetTableEx XtraUserControl_TappetTableEx;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_AddNewTrack;
        private DevExpress.XtraBars.Bar Bar_File;
        private DevExpress.XtraBars.BarEditItem BarEditItem_TrackSelect;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBox1;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl4;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_DisplayCamTable;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_DispalyTappetTable;
        private XtraUserControl_EditCurveGraphic XtraUserControl_CurveGraphic_Jerk;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_ShowDisplacementChart;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_ShowVelocityChart;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_ShowAccelerationChart;
        private DevExpress.XtraBars.BarButtonItem BarButtonItem_ShowJerkChart;
        private DevExpress.XtraEditors.PictureEdit pictureEdit_ShowDisplacement;
        private DevExpress.XtraEditors.PictureEdit pictureEdit_ShowVelocity;
        private DevExpress.XtraEditors.PictureEdit pictureEdit_ShowAcceleration;
        private DevExpress.XtraEditors.PictureEdit pictureEdit_ShowJerk;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl5;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl6;
        private DevExpress.XtraTab.XtraTabControl XtraTabControl_EditTable;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_CamTable;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraTab.XtraTabPage XtraTabPage_TappetTable;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel6;
        private DevExpress.XtraEditors.LabelControl LabelControl_Jerk;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private DevExpress.XtraEditors.LabelControl LabelControl_Displacement;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private DevExpress.XtraEditors.LabelControl LabelControl_Acceleration;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private DevExpress.XtraEditors.LabelControl LabelControl_Velocity;
        private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl1;
        private DevExpress.XtraLayout.LayoutControl LayoutControl_Root;
        private DevExpress.XtraLayout.LayoutControlGroup Root;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_Table;
        private DevExpress.XtraLayout.SplitterItem SplitterItem_EditTable;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_CurveMenu;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_ChartDisplacement;
        private DevExpress.XtraLayout.SplitterItem SplitterItem_Displacement;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_ChartVeloctiy;
        private DevExpress.XtraLayout.SplitterItem SplitterItem_Velocity;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem8;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_ChartAcceleration;
        private DevExpress.XtraLayout.SplitterItem SplitterItem_Acceleration;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_JerkFoder;
        private DevExpress.XtraLayout.LayoutControlItem LayoutControlItem_ChartJerk;
        private DevExpress.XtraLayout.SplitterItem SplitterItem_Jerk;
        private DevExpress.XtraBars.BarCheckItem BarCheckItem_DisplayLimitLine;
        private DevExpress.XtraBars.BarCheckItem BarCheckItem_DisplayWarningArea;
        private DevExpress.XtraBars.BarCheckItem BarCheckItem_DisplayMaxMin;
    }
}
