using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Reflection.Emit;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Tools.LCWizard.Common;
using SolsaVel.Tools.LCWizard.Data;
using SolsaVel.Tools.LCWizard.Properties;
using SolsaVel.Language;
using DevExpress.XtraTreeList;

namespace SolsaVel.Tools.LCWizard.View.MainUI
{
	partial class MainForm
	{
		/// <summary>
		///     Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		///     Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		///     true if managed resources should be disposed; otherwise, false.
		/// </param>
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
		///     Required method for Designer support - do not modify
		///     the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.splitContainerControl = new DevExpress.XtraEditors.SplitContainerControl();
			this.TreeListIndex = new SolsaVel.Common.CustomUI.MyRestrictTreeList();
			this.mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanelOperator = new System.Windows.Forms.TableLayoutPanel();
			this.simpleButtonOnline = new DevExpress.XtraEditors.SimpleButton();
			this.panelChannel = new System.Windows.Forms.Panel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.simpleButtonExport = new DevExpress.XtraEditors.SimpleButton();
			this.simpleButtonImport = new DevExpress.XtraEditors.SimpleButton();
			this.ribbonPage2 = new DevExpress.XtraBars.Ribbon.RibbonPage();
			this.barButtonItem2 = new DevExpress.XtraBars.BarButtonItem();
			this.barButtonItem3 = new DevExpress.XtraBars.BarButtonItem();
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.barStatus = new DevExpress.XtraBars.Bar();
			this.barStaticItemConnectStatus = new DevExpress.XtraBars.BarStaticItem();
			this.barStaticItemConnectErrorMessage = new DevExpress.XtraBars.BarStaticItem();
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
			this.repositoryItemImageEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageEdit();
			this.repositoryItemPictureEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
			this.barHeaderItem1 = new DevExpress.XtraBars.BarHeaderItem();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).BeginInit();
			this.splitContainerControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.TreeListIndex)).BeginInit();
			this.mainTableLayoutPanel.SuspendLayout();
			this.tableLayoutPanelOperator.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).BeginInit();
			this.SuspendLayout();
			// 
			// splitContainerControl
			// 
			this.splitContainerControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			resources.ApplyResources(this.splitContainerControl, "splitContainerControl");
			this.splitContainerControl.IsSplitterFixed = true;
			this.splitContainerControl.Name = "splitContainerControl";
			this.splitContainerControl.Panel1.Controls.Add(this.TreeListIndex);
			this.splitContainerControl.SplitterPosition = 144;
			// 
			// TreeListIndex
			// 
			this.TreeListIndex.AlwaysExpanded = false;
			resources.ApplyResources(this.TreeListIndex, "TreeListIndex");
			this.TreeListIndex.Name = "TreeListIndex";
			this.TreeListIndex.OptionsBehavior.SmartMouseHover = false;
			this.TreeListIndex.OptionsCustomization.AllowColumnMoving = false;
			this.TreeListIndex.OptionsCustomization.AllowFilter = false;
			this.TreeListIndex.OptionsCustomization.AllowSort = false;
			this.TreeListIndex.OptionsMenu.EnableColumnMenu = false;
			this.TreeListIndex.OptionsMenu.ShowAutoFilterRowItem = false;
			this.TreeListIndex.OptionsMenu.ShowExpandCollapseItems = false;
			this.TreeListIndex.OptionsSelection.SelectNodesOnRightClick = true;
			this.TreeListIndex.TreeLevelWidth = 17;
			this.TreeListIndex.FocusedNodeChanged +=
				new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.TreeListMainIndex_FocusedNodeChanged);
			// 
			// mainTableLayoutPanel
			// 
			resources.ApplyResources(this.mainTableLayoutPanel, "mainTableLayoutPanel");
			this.mainTableLayoutPanel.Controls.Add(this.splitContainerControl, 0, 1);
			this.mainTableLayoutPanel.Controls.Add(this.tableLayoutPanelOperator, 0, 0);
			this.mainTableLayoutPanel.Name = "mainTableLayoutPanel";
			// 
			// tableLayoutPanelOperator
			// 
			resources.ApplyResources(this.tableLayoutPanelOperator, "tableLayoutPanelOperator");
			this.tableLayoutPanelOperator.Controls.Add(this.simpleButtonOnline, 0, 0);
			this.tableLayoutPanelOperator.Controls.Add(this.panelChannel, 2, 0);
			this.tableLayoutPanelOperator.Controls.Add(this.tableLayoutPanel1, 3, 0);
			this.tableLayoutPanelOperator.Name = "tableLayoutPanelOperator";
			// 
			// simpleButtonOnline
			// 
			resources.ApplyResources(this.simpleButtonOnline, "simpleButtonOnline");
			this.simpleButtonOnline.Name = "simpleButtonOnline";
			this.simpleButtonOnline.Click += new System.EventHandler(this.SimpleButtonOnline_Click);
			// 
			// panelChannel
			// 
			resources.ApplyResources(this.panelChannel, "panelChannel");
			this.panelChannel.Name = "panelChannel";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.simpleButtonExport, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.simpleButtonImport, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// simpleButtonExport
			// 
			resources.ApplyResources(this.simpleButtonExport, "simpleButtonExport");
			this.simpleButtonExport.Name = "simpleButtonExport";
			this.simpleButtonExport.Click += new System.EventHandler(this.SimpleButtonExport_Click);
			// 
			// simpleButtonImport
			// 
			resources.ApplyResources(this.simpleButtonImport, "simpleButtonImport");
			this.simpleButtonImport.Name = "simpleButtonImport";
			this.simpleButtonImport.Click += new System.EventHandler(this.SimpleButtonImport_Click);
			// 
			// ribbonPage2
			// 
			this.ribbonPage2.Name = "ribbonPage2";
			// 
			// barButtonItem2
			// 
			this.barButtonItem2.Id = 2;
			this.barButtonItem2.ImageOptions.Image = global::SolsaVel.Tools.LCWizard.Properties.Resources.radio_normal_32x32;
			this.barButtonItem2.Name = "barButtonItem2";
			// 
			// barButtonItem3
			// 
			this.barButtonItem3.Id = 3;
			this.barButtonItem3.Name = "barButtonItem3";
			// 
			// barManager
			// 
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.barStatus});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItem1,
            this.barStaticItemConnectStatus,
            this.barStaticItemConnectErrorMessage});
			this.barManager.MaxItemId = 26;
			this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageEdit1,
            this.repositoryItemPictureEdit1});
			this.barManager.StatusBar = this.barStatus;
			// 
			// barStatus
			// 
			this.barStatus.BarName = "Status bar";
			this.barStatus.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			this.barStatus.DockCol = 0;
			this.barStatus.DockRow = 0;
			this.barStatus.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.barStatus.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemConnectStatus),
            new DevExpress.XtraBars.LinkPersistInfo(this.barStaticItemConnectErrorMessage)});
			this.barStatus.OptionsBar.AllowQuickCustomization = false;
			this.barStatus.OptionsBar.DrawDragBorder = false;
			this.barStatus.OptionsBar.UseWholeRow = true;
			resources.ApplyResources(this.barStatus, "barStatus");
			// 
			// barStaticItemConnectStatus
			// 
			resources.ApplyResources(this.barStaticItemConnectStatus, "barStaticItemConnectStatus");
			this.barStaticItemConnectStatus.Id = 7;
			this.barStaticItemConnectStatus.ImageOptions.Image =
				global::SolsaVel.Tools.LCWizard.Properties.Resources.ignoremasterfilter_16x16;
			this.barStaticItemConnectStatus.ImageOptions.LargeImage =
				global::SolsaVel.Tools.LCWizard.Properties.Resources.filterbyargument_chart_32x32;
			this.barStaticItemConnectStatus.Name = "barStaticItemConnectStatus";
			this.barStaticItemConnectStatus.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			// 
			// barStaticItemConnectErrorMessage
			// 
			this.barStaticItemConnectErrorMessage.Id = 15;
			this.barStaticItemConnectErrorMessage.Name = "barStaticItemConnectErrorMessage";
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
			this.barDockControlTop.Manager = this.barManager;
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
			this.barDockControlBottom.Manager = this.barManager;
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
			this.barDockControlLeft.Manager = this.barManager;
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
			this.barDockControlRight.Manager = this.barManager;
			// 
			// barButtonItem1
			// 
			this.barButtonItem1.Id = 0;
			this.barButtonItem1.Name = "barButtonItem1";
			// 
			// repositoryItemImageEdit1
			// 
			resources.ApplyResources(this.repositoryItemImageEdit1, "repositoryItemImageEdit1");
			this.repositoryItemImageEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("repositoryItemImageEdit1.Buttons"))))});
			this.repositoryItemImageEdit1.Name = "repositoryItemImageEdit1";
			this.repositoryItemImageEdit1.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
			// 
			// repositoryItemPictureEdit1
			// 
			this.repositoryItemPictureEdit1.Name = "repositoryItemPictureEdit1";
			this.repositoryItemPictureEdit1.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Zoom;
			// 
			// barHeaderItem1
			// 
			this.barHeaderItem1.Id = 8;
			this.barHeaderItem1.Name = "barHeaderItem1";
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainTableLayoutPanel);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("MainForm.IconOptions.Icon")));
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerControl)).EndInit();
			this.splitContainerControl.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.TreeListIndex)).EndInit();
			this.mainTableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanelOperator.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemPictureEdit1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region ViewController - UI and Business Logic of MainForm

		//用來管理 Model與 View 連線的工具
		private class ViewController : IDisposable
		{
			public ViewController(string moduleName)
			{
				ViewModelList = new BindingList<VM_MainForm>();
				InitialViewModel(moduleName);
			}

			public BindingList<VM_MainForm> ViewModelList { get; private set; }

			public void InitialViewModel(string moduleName)
			{
				ViewModelList.Clear();

				VM_MainForm modeRoot = null;
				if (moduleName.Equals(DisplayUiText.AS02LC.GetDisplayName()))
				{
					modeRoot = new VM_MainForm(DisplayUiText.AS02LC.GetDisplayName());
				}
				else
				{
					modeRoot = new VM_MainForm(DisplayUiText.UnknownDevice.GetDisplayName());
				}
				ViewModelList.Add(modeRoot); // Module

				var settingModel = new VM_MainForm(
					modeRoot.ID,
					GroupDataCreator.GetGroupData(ModuleId, MainTreeNodeId.ParameterSetting)); // 父組態設置

				var calibrationModel = new VM_MainForm(
					modeRoot.ID, GroupDataCreator.GetGroupData(ModuleId, MainTreeNodeId.CalibrationProcess)); // 父校正過程

				var monitorModel = new VM_MainForm(
					modeRoot.ID, GroupDataCreator.GetGroupData(ModuleId, MainTreeNodeId.Monitor)); // 父監控

				ViewModelList.Add(settingModel);
				ViewModelList.Add(calibrationModel);
				ViewModelList.Add(monitorModel);
			}

			public void Dispose()
			{
				ViewModelList.Clear();
			}
		}
		#endregion

		#region ViewModule - The model of MainForm

		//給 TreeList 顯示用
		private class VM_MainForm
		{
			private static int _autoId = 1;

			public VM_MainForm(int parentId, IGroup group)
			{
				Name = group.Name;
				ParentID = parentId;
				ID = group.Id;
				IsRootNode = false;
				Group = group;
			}

			public VM_MainForm(string name)
			{
				_autoId = 1;
				Name = name;
				ParentID = 0; // No parent, thus assign "0"
				ID = _autoId++;
				IsRootNode = true;
			}

			public int ID { get; }
			public int ParentID { get; }
			public string Name { get; private set; }

			[Display(AutoGenerateField = false)]
			public bool IsRootNode { get; }

			[Display(AutoGenerateField = false)]
			public IGroup Group { get; private set; }
		}

		#endregion

		private DevExpress.XtraEditors.SplitContainerControl splitContainerControl;

		private MyRestrictTreeList TreeListIndex;
		private DevExpress.XtraBars.BarButtonItem barButtonItem2;
		private DevExpress.XtraBars.BarButtonItem barButtonItem3;
		private DevExpress.XtraBars.Ribbon.RibbonPage ribbonPage2;

		private TableLayoutPanel mainTableLayoutPanel;
		private TableLayoutPanel tableLayoutPanelOperator;
		private DevExpress.XtraEditors.SimpleButton simpleButtonOnline;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.Bar barStatus;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarButtonItem barButtonItem1;
		private Panel panelChannel;
		private DevExpress.XtraEditors.Repository.RepositoryItemImageEdit repositoryItemImageEdit1;
		private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit repositoryItemPictureEdit1;
		private DevExpress.XtraBars.BarStaticItem barStaticItemConnectStatus;
		private DevExpress.XtraBars.BarHeaderItem barHeaderItem1;
		private DevExpress.XtraBars.BarStaticItem barStaticItemConnectErrorMessage;
		private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
		private TableLayoutPanel tableLayoutPanel1;
		private DevExpress.XtraEditors.SimpleButton simpleButtonExport;
		private DevExpress.XtraEditors.SimpleButton simpleButtonImport;
	}
}
