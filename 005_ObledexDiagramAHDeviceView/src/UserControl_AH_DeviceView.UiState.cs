/*
 * Sets which toolbar, menu and status bar items of the device view are visible and enabled for
 * each UI state: normal editing, online, and external software opened. SetUiState is the entry
 * point. It stores the state, runs SetBarEnable, then runs the routine for that state (Online
 * first refreshes the selection-dependent buttons through OnlineUiUpdate). It then passes the
 * state to the rack info, edit area and product list controls and to the base class, and finishes
 * with SetDynamicBarItems. Other helpers toggle the software menu items, the hardware
 * configuration submenu, and adding a module by double-clicking an empty rack position.
 */
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        #region Fields

        /// <summary>
        /// Holds two fixed distance thresholds as static readonly doubles; the struct has no
        /// instance data.
        /// </summary>
        private struct DistanceAlgorithm
        {
            public static readonly double THRESHOLD_EUCLIDEAN_DISTANCE = 100.0;
            public static readonly double THRESHOLD_WEIGHTING = 300.0;
        }

        /// <summary>
        /// Pairs a source point with a target point, both as WPF System.Windows.Point values with
        /// double coordinates.
        /// </summary>
        private class DistancePoint
        {
            #region Properties

            public System.Windows.Point PointTarget { get; set; }

            public System.Windows.Point PointSource { get; set; }

            #endregion Properties
        }

        private static readonly int RACK_CONTAINER_Y_OFFSET = 3;

        #endregion Fields

        #region Methods

    /// <summary>
    /// Turns the bool into Always or Never and applies that one value to all ten items below, so
    /// they appear or disappear together. Only Visibility changes here; whether
    /// barButtonItemCommunicationSoftware is enabled is set separately by SetBarEnable.
    /// </summary>
    private void ShowMenuSoftAll( bool isShow = true )
        {
			BarItemVisibility visibility = isShow ? BarItemVisibility.Always : BarItemVisibility.Never;

            barButtonItemCommunicationSoftware.Visibility = visibility;
            barButtonItem_Scmsoft.Visibility = visibility;
            barButtonItem_Ecat.Visibility = visibility;
            barButtonItem_Eip.Visibility = visibility;
            barButtonItem_Canopen.Visibility = visibility;
            barButtonItem_DeviceNet.Visibility = visibility;
            barButtonItem_Dcisoft.Visibility = visibility;
            barButtonItem_Enconfig.Visibility = visibility;
            barButtonItem_Syconnet.Visibility = visibility;
            barButtonItem_FirmwareUpdateTool.Visibility = visibility;
        }

        /// <summary>
        /// moduleBase and its FieldBus are dereferenced without a check, so both must be non-null.
        /// Example: online, with edit area and diagnosis supported but not data exchange, leaves
        /// the submenu, General and Diagnosis visible and Data Exchange hidden.
        /// </summary>
        private void ShowHardwareConfiguration( bool isOnlineMode , ModuleBase moduleBase)
        {
            HardwareConfiguration hardwareConfiguration = moduleBase.FieldBus.HardwareConfiguration;
            // A missing configuration returns before any item is touched, so the submenu keeps
            // whatever visibility it had before.
            if ( hardwareConfiguration == null )
            {
                return;
            }

            bool isSupport = hardwareConfiguration.SupportInfo.IsSupportEditArea;
            barSubItemHardwareConfiguration.Visibility = isSupport ? BarItemVisibility.Always : BarItemVisibility.Never;

            // When the edit area is unsupported, the child items keep their earlier visibility;
            // hiding their parent submenu is what takes them off screen.
            if ( !isSupport )
            {
                return;
            }

            // isSupport is known to be true at this point, so this line resolves to Always.
            barButtonItemGeneral.Visibility = isSupport ? BarItemVisibility.Always : BarItemVisibility.Never;
            barButtonItemDataExchange.Visibility = hardwareConfiguration.SupportInfo.IsSupportDataExchange ? BarItemVisibility.Always : BarItemVisibility.Never;
            // Diagnosis depends on both conditions; offline it is hidden even when the hardware
            // supports it.
            if ( isOnlineMode )
            {
                barButtonItemDiagnosis.Visibility = hardwareConfiguration.SupportInfo.IsSupportDiagnosis ? BarItemVisibility.Always : BarItemVisibility.Never;
            }
            else
            {
                barButtonItemDiagnosis.Visibility = BarItemVisibility.Never;
            }

        }

        #region Public

        /// <summary>
        /// Each of these three handlers opens the edit area on its own inner tab: Parameter,
        /// DataExchange or Diagnosis.
        /// </summary>
        private void BarButtonItemGeneral_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.Parameter);
        }

        private void BarButtonItemDataExchange_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.DataExchange);
        }

        private void BarButtonItemDiagnosis_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowEditAreaFocusPage(EditAreaInnerTab.Diagnosis);
        }

        /// <summary>
        /// Only an empty rack position, while offline, leads to AddByRackInfoFocus. The call does
        /// nothing when focus is null, when _nodeOperator already returns a module for that rack
        /// and module id, or when online mode is active.
        /// </summary>
        public void MouseDoubleClickRackInfoAddModule( BuildingBlock focus )
        {
            if ( (focus == null) || ( _nodeOperator.GetModuleBase( focus.RackId , focus.ModuleId ) != null ) || ( _nodeOperator.IsOnlineMode() ) )
            {
                return;
            }

            AddByRackInfoFocus( focus );
        }

        /// <summary>
        /// raiseNotify is passed only to base.SetUiState. The children are updated before the base
        /// call, and SetDynamicBarItems runs last.
        /// </summary>
        public override void SetUiState( UiState uiState , bool raiseNotify )
        {
            this.SafeInvoke( () =>
            {
                // The property must be stored before the switch, because SetBarEnable reads
                // UiState rather than the parameter; storing it later would enable the buttons for
                // the previous state.
                this.UiState = uiState;
                // Any value without a case here skips every bar update but is still stored and
                // forwarded to the child controls and the base class.
                switch (uiState)
                {
                    case UiState.Normal:
                        SetBarEnable();
                        NormalUi();
                        break;
                    case UiState.Online:
                        SetBarEnable();
                        // The selection-dependent context items are refreshed before OnlineUi sets
                        // the fixed enable flags.
                        OnlineUiUpdate();
                        OnlineUi();
                        break;
                    case UiState.ExUiOpened:
                        SetBarEnable();
                        ExternalSoftwareOpenedUi();
                        break;
                }
                // Each child control receives the stored state, so they all see the same value
                // that the bars were set from.
                userControl_DdfRackInfo.SetUiState( this.UiState );
                _userControl_EditArea.SetUiState( this.UiState );
                _userControl_ProductList.SetUiState( this.UiState );
                base.SetUiState( uiState , raiseNotify );
                SetDynamicBarItems();


            } );

        }

        #endregion Public

        #region Private

        /// <summary>
        /// Sets both Enabled and Visibility for every item it touches, unlike OnlineUi and
        /// ExternalSoftwareOpenedUi, which change only Enabled.
        /// </summary>
        private void NormalUi()
        {
            // Makes the item visible in every case, so an unsupported feature appears disabled
            // rather than hidden.
            void SetButtonStatus( UiButtonStatus buttonStatus , bool isEnabled )
            {
                buttonStatus.Enabled = isEnabled;
                buttonStatus.Visibility = BarItemVisibility.Always;
            }

            // Toolbar state
            if ( ProjectInfo.StartupType == AppStartupMethod.CodesysScriptEngine )
            {
                // When the application is started by the Codesys script engine, these five file
                // and communication items are disabled and hidden; with any other startup type
                // they are enabled and shown.
                File.AddDevice.Enabled = false;
                File.AddDevice.Visibility = BarItemVisibility.Never;

                File.New.Enabled = false;
                File.New.Visibility = BarItemVisibility.Never;

                File.Open.Enabled = false;
                File.Open.Visibility = BarItemVisibility.Never;

                Communication.CommunicationSetting.Enabled = false;
                Communication.CommunicationSetting.Visibility = BarItemVisibility.Never;

                File.SaveAs.Enabled = false;
                File.SaveAs.Visibility = BarItemVisibility.Never;
            }
            else
            {
                File.AddDevice.Enabled = true;
                File.AddDevice.Visibility = BarItemVisibility.Always;

                File.New.Enabled = true;
                File.New.Visibility = BarItemVisibility.Always;

                File.Open.Enabled = true;
                File.Open.Visibility = BarItemVisibility.Always;

                Communication.CommunicationSetting.Enabled = true;
                Communication.CommunicationSetting.Visibility = BarItemVisibility.Always;

                File.SaveAs.Enabled = true;
                File.SaveAs.Visibility = BarItemVisibility.Always;
            }

            // Status bar state
            BarStatus.Communication.Enabled = true;
            BarStatus.Communication.Visibility = BarItemVisibility.Always;

            BarStatus.IsOnlineText.Enabled = true;
            BarStatus.IsOnlineText.Visibility = BarItemVisibility.Always;

            BarStatus.CommSetting.Enabled = true;
            BarStatus.CommSetting.Visibility = BarItemVisibility.Always;

            File.Save.Enabled = true;
            File.Save.Visibility = BarItemVisibility.Always;

            File.Print.Enabled = true;
            File.Print.Visibility = BarItemVisibility.Always;

            File.Exit.Enabled = true;
            File.Exit.Visibility = BarItemVisibility.Always;

            // Each edit item is enabled according to the bool returned by Paste, Cut, Copy or
            // Delete called with false.
            Edit.Paste.Enabled = Paste( false );
            Edit.Paste.Visibility = BarItemVisibility.Always;

            Edit.Cut.Enabled = Cut( false );
            Edit.Cut.Visibility = BarItemVisibility.Always;

            Edit.Copy.Enabled = Copy( false );
            Edit.Copy.Visibility = BarItemVisibility.Always;

            Edit.Delete.Enabled = Delete( false );
            Edit.Delete.Visibility = BarItemVisibility.Always;

            View.OutputWindow.Enabled = true;
            View.OutputWindow.Visibility = BarItemVisibility.Always;

            View.ResetLayout.Enabled = true;
            View.ResetLayout.Visibility = BarItemVisibility.Always;

            // The four communication buttons follow the capability flags of the main module's
            // hardware configuration. Example: SupportScan false leaves Scan visible but disabled.
            // The main module, its FieldBus and its HardwareConfiguration are dereferenced without
            // a check and must exist.
            ModuleBase moduleBase = _nodeOperator.GetMainModuleBase();

            // Communication Set Button Status
            SetButtonStatus( Communication.Upload , moduleBase.FieldBus.HardwareConfiguration.Communication.SupportUpload );
            SetButtonStatus( Communication.Download , moduleBase.FieldBus.HardwareConfiguration.Communication.SupportDownload );
            SetButtonStatus( Communication.Scan, moduleBase.FieldBus.HardwareConfiguration.Communication.SupportScan );
            SetButtonStatus( Communication.OnlineMode , moduleBase.FieldBus.HardwareConfiguration.Communication.SupportOnline );

            Tool.DeviceDescriptionFileManager.Enabled = true;
            Tool.DeviceDescriptionFileManager.Visibility = BarItemVisibility.Always;

            Tool.Environment.Enabled = true;
            Tool.Environment.Visibility = BarItemVisibility.Always;

            Tool.POList.Enabled = true;
            Tool.POList.Visibility = BarItemVisibility.Always;

            Tool.PingTestTool.Enabled = true;
            Tool.PingTestTool.Visibility = BarItemVisibility.Always;

            Tool.IpManagerTool.Enabled = true;
            Tool.IpManagerTool.Visibility = BarItemVisibility.Always;

            Tool.DhcpServer.Enabled = true;
            Tool.DhcpServer.Visibility = BarItemVisibility.Always;

            Help.About.Enabled = true;
            Help.About.Visibility = BarItemVisibility.Always;

            Help.Help.Enabled = true;
            Help.Help.Visibility = BarItemVisibility.Always;

            // Revision history is disabled and hidden in normal mode. The other two modes set only
            // its Enabled flag, so after a NormalUi call it stays hidden there as well.
            Help.RevisionHistory.Enabled = false;
            Help.RevisionHistory.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Disables file, edit, upload, download, scan, communication-setting and configuration
        /// tools. It leaves the status bar items, output window, layout reset, online mode toggle,
        /// network tools and help enabled. Visibility is not changed here.
        /// </summary>
        private void OnlineUi()
        {
            // Toolbar state
            BarStatus.Communication.Enabled = true;
            BarStatus.IsOnlineText.Enabled = true;
            BarStatus.CommSetting.Enabled = true;

            File.AddDevice.Enabled = false;
            File.New.Enabled = false;
            File.Open.Enabled = false;
            File.Save.Enabled = false;
            File.SaveAs.Enabled = false;
            File.Print.Enabled = false;
            File.Exit.Enabled = false;
            Edit.Cut.Enabled = false;
            Edit.Copy.Enabled = false;
            Edit.Delete.Enabled = false;
            Edit.Paste.Enabled = false;
            View.OutputWindow.Enabled = true;
            View.ResetLayout.Enabled = true;

            Communication.Upload.Enabled = false;
            Communication.Download.Enabled = false;
            Communication.Scan.Enabled = false;
            // OnlineMode is the only communication item left enabled in this state.
            Communication.OnlineMode.Enabled = true;
            Communication.CommunicationSetting.Enabled = false;

            Tool.DeviceDescriptionFileManager.Enabled = false;
            Tool.Environment.Enabled = false;
            Tool.POList.Enabled = false;
            Tool.PingTestTool.Enabled = true;
            Tool.IpManagerTool.Enabled = true;
            Tool.DhcpServer.Enabled = true;

            Help.About.Enabled = true;
            Help.Help.Enabled = true;
            Help.RevisionHistory.Enabled = true;
        }

        /// <summary>
        /// Matches OnlineUi item for item, except that ResetLayout and the OnlineMode toggle are
        /// also disabled here. Like OnlineUi it sets only Enabled flags.
        /// </summary>
        private void ExternalSoftwareOpenedUi()
        {
            // Toolbar state
            BarStatus.Communication.Enabled = true;
            BarStatus.IsOnlineText.Enabled = true;
            BarStatus.CommSetting.Enabled = true;

            File.AddDevice.Enabled = false;
            File.New.Enabled = false;
            File.Open.Enabled = false;
            File.Save.Enabled = false;
            File.SaveAs.Enabled = false;
            File.Print.Enabled = false;
            File.Exit.Enabled = false;
            Edit.Cut.Enabled = false;
            Edit.Delete.Enabled = false;
            Edit.Paste.Enabled = false;
            Edit.Copy.Enabled = false;
            View.OutputWindow.Enabled = true;
            View.ResetLayout.Enabled = false;

            Communication.Upload.Enabled = false;
            Communication.Download.Enabled = false;
            Communication.Scan.Enabled = false;
            Communication.OnlineMode.Enabled = false;
            Communication.CommunicationSetting.Enabled = false;

            Tool.DeviceDescriptionFileManager.Enabled = false;
            Tool.Environment.Enabled = false;
            Tool.POList.Enabled = false;
            Tool.PingTestTool.Enabled = true;
            Tool.IpManagerTool.Enabled = true;
            Tool.DhcpServer.Enabled = true;
            Help.About.Enabled = true;
            Help.Help.Enabled = true;
            Help.RevisionHistory.Enabled = true;
        }

        /// <summary>
        /// Adjusts the Run, Stop, ModuleState, Diagnosis and ShowRackVersion items according to the
        /// primary diagram selection. With nothing selected it returns and leaves all five as they
        /// were.
        /// </summary>
        private void OnlineUiUpdate()
        {
            DiagramItem primarySelection = diagramControl.PrimarySelection;
            if ( primarySelection == null )
            {
                return;
            }

            // The cases are matched by runtime type in order, and the first match wins.
            switch ( primarySelection )
            {
                case DiagramContainer_Module_Ah selectedItem:
                    {
                        ModuleBase moduleBase = selectedItem.GetModuleBase();
                        // A module without a ModuleBase, or a group master, hides all five items
                        // whether or not online mode is active.
                        if ( moduleBase == null || moduleBase.IsGroupMaster )
                        {
                            barButtonItem_Run.Visibility = BarItemVisibility.Never;
                            barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                            barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                            barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                            barButtonItem_ShowRackVersion.Visibility = BarItemVisibility.Never;
                        }
                        else
                        {
                            if ( _nodeOperator.IsOnlineMode() )
                            {
                                barButtonItem_Run.Visibility = BarItemVisibility.Never;
                                barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                                barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                                barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                                // The four items are reset to hidden before ShowBarButtonOnline is
                                // called with the module and whether its module id lies in a
                                // redundant rack. After that, the rack version item is refreshed.
                                ShowBarButtonOnline( moduleBase , _nodeOperator.IsInRedundantRack( selectedItem.ModuleId ) );
                                UpdateShowRackVersionButtonItem();
                            }
                            else
                            {
                                // Offline, a normal module hides all five items, including the
                                // rack version item.
                                barButtonItem_Run.Visibility = BarItemVisibility.Never;
                                barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                                barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                                barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                                barButtonItem_ShowRackVersion.Visibility = BarItemVisibility.Never;
                            }
                        }
                        break;
                    }

                case DiagramContainer_Slot _:
                case DiagramContainer_EntityRackArea _:
                    {
                        // For a slot or rack area selection nothing changes while offline; online,
                        // the four items are hidden and the rack version item is refreshed.
                        if ( _nodeOperator.IsOnlineMode() )
                        {
                            barButtonItem_Run.Visibility = BarItemVisibility.Never;
                            barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                            barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                            barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                            UpdateShowRackVersionButtonItem();
                        }
                        break;
                    }

                default:
                    {
                        // The default case leaves ShowRackVersion untouched, so it keeps the
                        // visibility set by an earlier call.
                        barButtonItem_Run.Visibility = BarItemVisibility.Never;
                        barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                        barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                        barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                        break;
                    }
            }
        }

        /// <summary>
        /// These five items are enabled only when the stored UiState is Normal. Example: Online or
        /// ExUiOpened disables all five, and returning to Normal re-enables them.
        /// </summary>
        private void SetBarEnable()
        {
            barButtonClearModule.Enabled = UiState == UiState.Normal;
            barButtonRearrange.Enabled = UiState == UiState.Normal;
            barButtonItemCommunicationSoftware.Enabled = UiState == UiState.Normal;

            barButtonItem_ClearAllTag.Enabled = UiState == UiState.Normal;
            barButtonItem_SetAllTag.Enabled = UiState == UiState.Normal;
        }

        #endregion Private

        #endregion Methods
    }
}
