/*
 * Hosts the AS device view inside a DevExpress docking layout. The product list sits in a
 * right-docked panel and the edit area in a bottom-docked panel. The constructor builds the
 * designer controls first and then hands the product list and edit area to a new device view that
 * fills the rest of the control. On Load it connects a floating edit-area manager and its own
 * layout handler to the view's notifications. It then applies the current display-mode setting
 * once, so the panels match that setting before any notification arrives.
 */
using Obledex.Diagram.AS.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Network.Structure;
using DevExpress.XtraBars.Docking;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Obledex.Diagram.AS.DeviceView
{
    /// <summary> AS裝置容器 </summary>
    public class UserControl_AS_DeviceViewContainer : DevExpress.XtraEditors.XtraUserControl, IDiagramViewContainer
    {
        /// <summary> AS裝置編輯區 </summary>
        private UserControl_AS_DeviceView userControl_DeviceView;

        private System.ComponentModel.IContainer components;
        private MyDockManager dockManager1;
        private DockPanel dockPanel1;
        private ControlContainer dockPanel1_Container;
        private UserControl_ProductList userControl_ProductList;
        private DockPanel dockPanel4;
        private ControlContainer dockPanel4_Container;
        private UserControl_EditAreaAS userControl_EditArea;
        private Timer timer;

        /// <summary> 建構式 </summary>
        public UserControl_AS_DeviceViewContainer(NodeInfoShell nodeInfoShell, Guid stationId, IExternalSoftwareHelper externalSoftwareHelper)
        {
            InitializeComponent();
            // This must follow InitializeComponent, because it receives the product list and edit
            // area instances created there.
            userControl_DeviceView = new UserControl_AS_DeviceView(userControl_ProductList, userControl_EditArea, nodeInfoShell, stationId, externalSoftwareHelper);
            userControl_DeviceView.Dock = DockStyle.Fill;
            Controls.Add(userControl_DeviceView);
            // The designer leaves ParentPanel null, so the edit area is tied to the bottom dock
            // panel only here.
            userControl_EditArea.ParentPanel = dockPanel4;
        }

        /// <summary> 取得裝置圖視窗基底 </summary>
        public DiagramViewBase GetDiagramViewBase()
        {
            return userControl_DeviceView;
        }

        /// <summary> Loading事件 </summary>
        private void UserControl_AS_DeviceViewContainer_Load(object sender, EventArgs e)
        {
            GetDiagramViewBase();

            // The manager gets this container and the bottom panel, so it can move the edit area
            // between docked and floating states when the view asks.
            var editAreaFloatingDockpanelManager = new EditAreaFloatingDockpanelManager(this, dockPanel4);
            userControl_DeviceView.Notify_ShowFloatingEditArea += editAreaFloatingDockpanelManager.UserControl_Notify_ShowFloatingEditArea;

            // Both the manager and this control listen for default-layout requests, so a single
            // notification updates the edit-area panel and the product-list panel together.
            userControl_DeviceView.Notify_SetDefaultLayout += editAreaFloatingDockpanelManager.UserControl_Notify_SetDefaultLayout;
            userControl_DeviceView.Notify_SetDefaultLayout += UserControl_DeviceView_Notify_SetDefaultLayout;
            // The handlers are called directly with the stored display mode, because subscribing
            // alone does nothing until the view raises the event.
            UserControl_DeviceView_Notify_SetDefaultLayout(EnvironmentSettingInfo.Instance.GeneralInfo.DisplayMode);
            editAreaFloatingDockpanelManager.UserControl_Notify_SetDefaultLayout(EnvironmentSettingInfo.Instance.GeneralInfo.DisplayMode);
        }

        /// <summary> 預設顯示方式 </summary>
        private void UserControl_DeviceView_Notify_SetDefaultLayout(UiDisplayMode uiDisplayMode)
        {
            // BeginUpdate and EndUpdate batch the panel changes into one layout pass.
            dockManager1.BeginUpdate();
            switch (uiDisplayMode)
            {
                case UiDisplayMode.Standard:
                    // In Standard mode the product list collapses to an auto-hide tab.
                    dockPanel1.Visibility = DevExpress.XtraBars.Docking.DockVisibility.AutoHide;
                    break;

                case UiDisplayMode.VariableList:
                    // In VariableList mode the product list is pinned on the right at one sixth of
                    // the client width, for example 200 pixels for a 1200-pixel-wide control. Any
                    // other mode leaves the panel as it was.
                    dockPanel1.Width = this.ClientSize.Width / 6;
                    dockPanel1.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
                    dockPanel1.Dock = DevExpress.XtraBars.Docking.DockingStyle.Right;
                    dockPanel1.Index = 0;
                    break;
            }
            dockManager1.EndUpdate();
        }

        /// <summary> 清除在使用的資源 </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the dock manager and the timer, so disposing it releases both.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region 元件設計工具產生的程式碼

        [DllImport("user32.dll", EntryPoint = "GetFocus", CharSet = CharSet.Auto)]
        private static extern IntPtr GetFocus();

        /// <summary>
        /// Designer-built layout: layout is suspended while the controls are created, and localized
        /// resources are applied to each one. The product-list panel cannot float or close, and the
        /// edit-area panel has no auto-hide button.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_AS_DeviceViewContainer));
            this.dockManager1 = new MyDockManager(this.components);
            this.dockPanel1 = new DockPanel();
            this.dockPanel1_Container = new ControlContainer();
            this.userControl_ProductList = new UserControl_ProductList();
            this.dockPanel4 = new DockPanel();
            this.dockPanel4_Container = new ControlContainer();
            this.userControl_EditArea = new UserControl_EditAreaAS();
            this.timer = new Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.dockPanel1.SuspendLayout();
            this.dockPanel1_Container.SuspendLayout();
            this.dockPanel4.SuspendLayout();
            this.dockPanel4_Container.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockManager1
            // 
            this.dockManager1.DockingOptions.HidePanelsImmediately = DevExpress.XtraBars.Docking.Helpers.HidePanelsImmediatelyMode.Never;
            this.dockManager1.Form = this;
            this.dockManager1.RootPanels.AddRange(new DockPanel[] {
            this.dockPanel1,
            this.dockPanel4});
            this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "System.Windows.Forms.MenuStrip",
            "System.Windows.Forms.StatusStrip",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl",
            "DevExpress.XtraBars.Navigation.OfficeNavigationBar",
            "DevExpress.XtraBars.Navigation.TileNavPane",
            "DevExpress.XtraBars.TabFormControl",
            "DevExpress.XtraBars.FluentDesignSystem.FluentDesignFormControl"});
            // 
            // dockPanel1
            // 
            this.dockPanel1.Controls.Add(this.dockPanel1_Container);
            this.dockPanel1.Dock = DockingStyle.Right;
            this.dockPanel1.ID = new Guid("82619146-a669-4897-a583-bf9911fe8fdd");
            resources.ApplyResources(this.dockPanel1, "dockPanel1");
            this.dockPanel1.Name = "dockPanel1";
            this.dockPanel1.Options.AllowFloating = false;
            this.dockPanel1.Options.FloatOnDblClick = false;
            this.dockPanel1.Options.ShowCloseButton = false;
            this.dockPanel1.OriginalSize = new System.Drawing.Size(194, 200);
            // 
            // dockPanel1_Container
            // 
            this.dockPanel1_Container.Controls.Add(this.userControl_ProductList);
            resources.ApplyResources(this.dockPanel1_Container, "dockPanel1_Container");
            this.dockPanel1_Container.Name = "dockPanel1_Container";
            // 
            // userControl_ProductList
            // 
            this.userControl_ProductList.AllowDrop = true;
            resources.ApplyResources(this.userControl_ProductList, "userControl_ProductList");
            this.userControl_ProductList.Name = "userControl_ProductList";
            // 
            // dockPanel4
            // 
            this.dockPanel4.Controls.Add(this.dockPanel4_Container);
            this.dockPanel4.Dock = DockingStyle.Bottom;
            this.dockPanel4.ID = new Guid("46c6e745-83ce-4253-a67c-abea98758b46");
            resources.ApplyResources(this.dockPanel4, "dockPanel4");
            this.dockPanel4.Name = "dockPanel4";
            this.dockPanel4.Options.FloatOnDblClick = false;
            this.dockPanel4.Options.ShowAutoHideButton = false;
            this.dockPanel4.OriginalSize = new System.Drawing.Size(200, 200);
            // 
            // dockPanel4_Container
            // 
            this.dockPanel4_Container.Controls.Add(this.userControl_EditArea);
            resources.ApplyResources(this.dockPanel4_Container, "dockPanel4_Container");
            this.dockPanel4_Container.Name = "dockPanel4_Container";
            // 
            // userControl_EditArea
            // 
            resources.ApplyResources(this.userControl_EditArea, "userControl_EditArea");
            this.userControl_EditArea.Name = "userControl_EditArea";
            this.userControl_EditArea.ParentPanel = null;
            // 
            // UserControl_AS_DeviceViewContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dockPanel4);
            this.Controls.Add(this.dockPanel1);
            this.Name = "UserControl_AS_DeviceViewContainer";
            this.Load += new EventHandler(this.UserControl_AS_DeviceViewContainer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.dockPanel1.ResumeLayout(false);
            this.dockPanel1_Container.ResumeLayout(false);
            this.dockPanel4.ResumeLayout(false);
            this.dockPanel4_Container.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
