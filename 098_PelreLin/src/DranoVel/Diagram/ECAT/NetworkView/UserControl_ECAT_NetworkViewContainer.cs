// Adapted from 009 (./UserControl_ECAT_NetworkViewContainer.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using SolsaVel.Common.CustomUI;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.IProjectTreeManager;
using SolsaVel.Network;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Utility;
using SolsaVel.Language;
using Obledex.Diagram.Base.NetworkView;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent;
using SolsaVel.Common.Logger;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    /// <summary>
    /// Hosts the network diagram and a bottom-docked edit area (dockPanel4) that shows the item the
    /// diagram reports as focused.
    /// </summary>
    public class UserControl_ECAT_NetworkViewContainer : DevExpress.XtraEditors.XtraUserControl,Obledex.Diagram.Shared.IDiagramViewContainer
    {
        private readonly global::PelreLin.DranoVel.Network.EtherCAT.Network _network;
        private readonly UserControl_ECAT_NetworkView userControl_NetworkView;
        private readonly EditAreaPage.UserControl_EditArea ucEditAreaEcat;
        private EditAreaFloatingDockpanelManager _floatingDockpanelManager;

        private System.ComponentModel.IContainer components;
        private MyDockManager dockManager1;
        private DockPanel dockPanel3;
        private ControlContainer dockPanel3_Container;
        private DockPanel dockPanel2;
        private ControlContainer dockPanel2_Container;
        private DockPanel dockPanel4;
        private ControlContainer dockPanel4_Container;
        private System.Windows.Forms.Timer timer;


        public UserControl_ECAT_NetworkViewContainer(Guid stationId, global::PelreLin.DranoVel.Network.EtherCAT.Network network, IProjectTreeManager projectTreeManager, UiParameters uiParameters)
        {
            _network = network;

            InitializeComponent();
            ucEditAreaEcat = new EditAreaPage.UserControl_EditArea(network, uiParameters)
            {
                Dock = DockStyle.Fill
            };
            dockPanel4_Container.Controls.Add(ucEditAreaEcat);
            // The edit area is locked only when uiParameters is given and disallows floating. A
            // null uiParameters keeps the designer settings, so floating stays allowed.
            if (!(uiParameters is null)&& !uiParameters.CanEditAreaFloating)
            {
                dockPanel4.Options.AllowFloating = false;
                dockPanel4.Options.FloatOnDblClick = false;
                dockPanel4.Options.ShowAutoHideButton = false;
                dockPanel4.Options.ShowCloseButton = false;
                // Hiding the buttons alone would still let the panel be dragged, so every docking
                // drag is cancelled as well.
                dockManager1.StartDocking += DockManager1_StartDocking_AlwaysCancel;
            }
            var userControl_NetworkView = new UserControl_ECAT_NetworkView(stationId, network, ucEditAreaEcat,
                projectTreeManager, uiParameters)
            {
                Dock = DockStyle.Fill
            };
            this.userControl_NetworkView = userControl_NetworkView;
            Controls.Add(userControl_NetworkView);

            ucEditAreaEcat.ParentPanel = dockPanel4;
        }

        public DiagramViewBase GetDiagramViewBase()
        {
            return userControl_NetworkView;
        }
        public void UserControl_ECAT_NetworkView_Notify_UpdateFocus(BuildingBlock focus)
        {
            ucEditAreaEcat.UpdateFocus(focus);
        }

        private void UserControl_ECAT_NetworkViewContainer_Load(object sender, EventArgs e)
        {
            // These two network types get their layout after Load returns, through the message
            // queue, and always use Simple mode instead of the user's display setting.
            if (_network is Network_QUAMEVIK || _network is Network_ASFECAT)
            {
                BeginInvoke(new Action(SetupStandaloneEditAreaLayout));
                return;
            }

            // GetDiagramViewBase returns the field set in the constructor, which is always this
            // type, so the cast does not yield null.
            var userControl_NetworkView = this.GetDiagramViewBase() as UserControl_ECAT_NetworkView;
            _floatingDockpanelManager = new Obledex.Diagram.Shared.EditAreaFloatingDockpanelManager(this, dockPanel4);


            userControl_NetworkView.Notify_UpdateFocus += UserControl_ECAT_NetworkView_Notify_UpdateFocus;
            userControl_NetworkView.Notify_SetDefaultLayout +=
                _floatingDockpanelManager.UserControl_Notify_SetDefaultLayout;
            userControl_NetworkView.Notify_ShowFloatingEditArea +=
                _floatingDockpanelManager.UserControl_Notify_ShowFloatingEditArea;

            this.dockManager1.DockingOptions.CustomResizeZoneThickness = 3; //設定 DockPanel resize範圍(調整為比較好點選，預設0)
            // The first layout follows the display mode in the environment settings, and the view
            // can request it again through Notify_SetDefaultLayout.
            _floatingDockpanelManager.UserControl_Notify_SetDefaultLayout(EnvironmentSettingInfo.Instance.GeneralInfo
                .DisplayMode);
        }

        /// <summary>
        /// Repeats the Load wiring but fixes the mode to Simple. Keep both paths in step when
        /// adding handlers.
        /// </summary>
        private void SetupStandaloneEditAreaLayout()
        {
            var userControl_NetworkView = this.GetDiagramViewBase() as UserControl_ECAT_NetworkView;
            _floatingDockpanelManager = new Obledex.Diagram.Shared.EditAreaFloatingDockpanelManager(this, dockPanel4);

            userControl_NetworkView.Notify_UpdateFocus += UserControl_ECAT_NetworkView_Notify_UpdateFocus;
            userControl_NetworkView.Notify_SetDefaultLayout +=
                _floatingDockpanelManager.UserControl_Notify_SetDefaultLayout;
            userControl_NetworkView.Notify_ShowFloatingEditArea +=
                _floatingDockpanelManager.UserControl_Notify_ShowFloatingEditArea;

            this.dockManager1.DockingOptions.CustomResizeZoneThickness = 3;
            _floatingDockpanelManager.UserControl_Notify_SetDefaultLayout(UiDisplayMode.Simple);
        }

        /// <summary>
        /// Keeps the edit area where it is by refusing every docking operation.
        /// </summary>
        private void DockManager1_StartDocking_AlwaysCancel(object sender, DockPanelCancelEventArgs e)
        {
            e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UserControl_ECAT_NetworkViewContainer));
            this.dockManager1 = new MyDockManager(this.components);
            this.dockPanel3 = new DockPanel();
            this.dockPanel3_Container = new ControlContainer();
            this.dockPanel2 = new DockPanel();
            this.dockPanel2_Container = new ControlContainer();
            this.dockPanel4 = new DockPanel();
            this.dockPanel4_Container = new ControlContainer();
            this.timer = new System.Windows.Forms.Timer(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
            this.dockPanel3.SuspendLayout();
            this.dockPanel2.SuspendLayout();
            this.dockPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // dockManager1
            // 
            this.dockManager1.DockingOptions.HidePanelsImmediately = DevExpress.XtraBars.Docking.Helpers.HidePanelsImmediatelyMode.Never;
            this.dockManager1.Form = this;
            this.dockManager1.HiddenPanels.AddRange(new DockPanel[] {
            this.dockPanel3,
            this.dockPanel2});
            this.dockManager1.RootPanels.AddRange(new DockPanel[] {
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
            // dockPanel3
            // 
            this.dockPanel3.Controls.Add(this.dockPanel3_Container);
            this.dockPanel3.Dock = DockingStyle.Left;
            this.dockPanel3.FloatVertical = true;
            this.dockPanel3.ID = new System.Guid("3dcb3c95-4d28-4a8a-a56a-c664974d443e");
            resources.ApplyResources(this.dockPanel3, "dockPanel3");
            this.dockPanel3.Name = "dockPanel3";
            this.dockPanel3.OriginalSize = new System.Drawing.Size(726, 200);
            this.dockPanel3.SavedDock = DockingStyle.Left;
            this.dockPanel3.SavedIndex = 1;
            this.dockPanel3.Visibility = DockVisibility.Hidden;
            // 
            // dockPanel3_Container
            // 
            resources.ApplyResources(this.dockPanel3_Container, "dockPanel3_Container");
            this.dockPanel3_Container.Name = "dockPanel3_Container";
            // 
            // dockPanel2
            // 
            this.dockPanel2.Controls.Add(this.dockPanel2_Container);
            this.dockPanel2.Dock = DockingStyle.Float;
            this.dockPanel2.DockedAsTabbedDocument = true;
            this.dockPanel2.ID = new System.Guid("e81040ee-2cd6-47d0-bbf3-80ca68408c69");
            resources.ApplyResources(this.dockPanel2, "dockPanel2");
            this.dockPanel2.Name = "dockPanel2";
            this.dockPanel2.OriginalSize = new System.Drawing.Size(200, 200);
            this.dockPanel2.SavedIndex = 1;
            this.dockPanel2.SavedMdiDocument = true;
            this.dockPanel2.Visibility = DockVisibility.Hidden;
            // 
            // dockPanel2_Container
            // 
            resources.ApplyResources(this.dockPanel2_Container, "dockPanel2_Container");
            this.dockPanel2_Container.Name = "dockPanel2_Container";
            // 
            // dockPanel4
            // 
            this.dockPanel4.Controls.Add(this.dockPanel4_Container);
            this.dockPanel4.Dock = DockingStyle.Bottom;
            this.dockPanel4.ID = new System.Guid("03aa49c8-c83b-4d68-a962-243dca5a6621");
            resources.ApplyResources(this.dockPanel4, "dockPanel4");
            this.dockPanel4.Name = "dockPanel4";
            this.dockPanel4.Options.FloatOnDblClick = false;
            this.dockPanel4.Options.ShowAutoHideButton = false;
            this.dockPanel4.OriginalSize = new System.Drawing.Size(200, 200);
            // 
            // dockPanel4_Container
            // 
            resources.ApplyResources(this.dockPanel4_Container, "dockPanel4_Container");
            this.dockPanel4_Container.Name = "dockPanel4_Container";
            // 
            // UserControl_ECAT_NetworkViewContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dockPanel4);
            this.Name = "UserControl_ECAT_NetworkViewContainer";
            this.Load += new System.EventHandler(this.UserControl_ECAT_NetworkViewContainer_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
            this.dockPanel3.ResumeLayout(false);
            this.dockPanel2.ResumeLayout(false);
            this.dockPanel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
