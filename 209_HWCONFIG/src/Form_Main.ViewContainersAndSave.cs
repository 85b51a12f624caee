/*
 * Keeps the main form's ribbon and status bar in step with the active diagram view, builds the
 * device or network view container for a project node, and handles closing and saving the user
 * project. Each *_PropertyChanged handler ignores its sender and copies the Enabled and Visibility
 * of one command from whatever view DiagramControlManager reports as active, doing nothing when
 * none is active; UnRegisterBarButtonStatus detaches these handlers and the other command handlers
 * from a view. CreateDeviceViewContainer classifies the node's main module through
 * GetDeviceViewType, while CreateNetworkViewContainer chooses by protocol, and both throw
 * NotImplementedException for kinds they do not handle. CanCloseCurrentProject offers to save
 * unsaved work through SaveUserProject, whose result decides whether closing may go on.
 */
using Obledex.Diagram.AH.DeviceView;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.ECAT.NetworkView;
using Obledex.Diagram.EIP.NetworkView;
using Obledex.Diagram.IFD.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Customization;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraBars.Ribbon;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
//209 using HWCONFIG.Event.BarButtonItemEvent;
using HWCONFIG.Project;
using HWCONFIG.View.MainUI;
using Message = SolsaVel.Language.Message;

namespace HWCONFIG
{
    internal sealed partial class Form_Main : DevExpress.XtraEditors.XtraForm, SolsaVel.Common.Utility.ISkinChangeable, Obledex.Diagram.ControlManager.ICreateDocument
    {
        /// <summary>
        /// Neither sender nor event args are read: the button mirrors the ResetLayout command of
        /// the view that is active when the event fires, and keeps its last state when no view is
        /// active.
        /// </summary>
        private void ResetLayout_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;
            this.barButtonItemResetLayout.Enabled = view.View.ResetLayout.Enabled;
            this.barButtonItemResetLayout.Visibility = view.View.ResetLayout.Visibility;
        }
        /// <summary>
        /// Same pattern for the output window check item; only its Enabled and Visibility are
        /// synced here, not its Checked state, which SetPanelVisibility and the panel handle.
        /// </summary>
        private void OutputWindow_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;
            this.barCheckItemOutputWindow.Enabled = view.View.OutputWindow.Enabled;
            this.barCheckItemOutputWindow.Visibility = view.View.OutputWindow.Visibility;
        }

        /// <summary>
        /// The edit group handlers read from view.Edit rather than view.View, so each button
        /// follows its own command object in the active view.
        /// </summary>
        private void Delete_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;
            this.barButtonDelete.Enabled = view.Edit.Delete.Enabled;
            this.barButtonDelete.Visibility = view.Edit.Delete.Visibility;
        }
        private void Copy_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;
            this.barButtonCopy.Enabled = view.Edit.Copy.Enabled;
            this.barButtonCopy.Visibility = view.Edit.Copy.Visibility;
        }
        private void Cut_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase diagramView = DiagramControlManager.GetActiveDiagramView();
            if (diagramView is null) return;
            this.barButtonCut.Enabled = diagramView.Edit.Cut.Enabled;
            this.barButtonCut.Visibility = diagramView.Edit.Cut.Visibility;
        }
        private void Paste_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;
            this.barButtonPaste.Enabled = view.Edit.Paste.Enabled;
            this.barButtonPaste.Visibility = view.Edit.Paste.Visibility;
        }
        /// <summary>
        /// The file group handlers from here on read from view.File of the active view.
        /// </summary>
        private void Print_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;
            this.barButtonPrint.Enabled = view.File.Print.Enabled;
            this.barButtonPrint.Visibility = view.File.Print.Visibility;
        }
        private void Exit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;
            this.barButtonExit.Enabled = view.File.Exit.Enabled;
            this.barButtonExit.Visibility = view.File.Exit.Visibility;
        }
        /// <summary>
        /// Same as the other handlers, but the view is typed with var; the result is still the
        /// active DiagramViewBase.
        /// </summary>
        private void SaveAs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;

            this.barButtonSaveAsFile.Enabled = view.File.SaveAs.Enabled;
            this.barButtonSaveAsFile.Visibility = view.File.SaveAs.Visibility;
        }

        private void Save_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;

            this.barButtonSaveFile.Enabled = view.File.Save.Enabled;
            this.barButtonSaveFile.Visibility = view.File.Save.Visibility;
        }

        private void Open_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;

            this.barButtonItemOpen.Enabled = view.File.Open.Enabled;
            this.barButtonItemOpen.Visibility = view.File.Open.Visibility;
        }

        private void New_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;

            this.barButtonNewFile.Enabled = view.File.New.Enabled;
            this.barButtonNewFile.Visibility = view.File.New.Visibility;
        }

        private void AddDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;

            this.barButtonAddDevice.Enabled = view.File.AddDevice.Enabled;
            this.barButtonAddDevice.Visibility = view.File.AddDevice.Visibility;
        }

        /// <summary>
        /// The status bar handlers read from view.BarStatus, which holds the communication button,
        /// the online text header and the communication setting button.
        /// </summary>
        private void BarStatusButtonItemCommunication_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;

            barStatusButtonItemCommunication.Enabled = view.BarStatus.Communication.Enabled;
            barStatusButtonItemCommunication.Visibility = view.BarStatus.Communication.Visibility;
        }

        private void BarHeaderItemIsOnline_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;

            barHeaderItemIsOnline.Enabled = view.BarStatus.IsOnlineText.Enabled;
            barHeaderItemIsOnline.Visibility = view.BarStatus.IsOnlineText.Visibility;
        }

        private void BarStatusButtonCommSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DiagramViewBase view = DiagramControlManager.GetActiveDiagramView();
            if (view is null) return;

            barStatusButtonCommSetting.Enabled = view.BarStatus.CommSetting.Enabled;
            barStatusButtonCommSetting.Visibility = view.BarStatus.CommSetting.Visibility;
        }

        /// <summary>
        /// Looks up the node's info shell and owning station from nodeId, then picks the container
        /// type from the main module's view type. Worked case: an AS-series main module whose
        /// hardware configuration is As00ScmFEN02 and whose HostDevice is AX maps to
        /// SubControllerWithFen02 and gets the same AS container as a plain main controller. A
        /// module that is not a main module yields None and so ends in the exception below.
        /// </summary>
        private IDiagramViewContainer CreateDeviceViewContainer(SolsaVel.Network.DeviceBase.ModuleBase mainModuleBase, Guid nodeId)
        {
            SolsaVel.Define.Enum.DeviceViewType deviceViewType = GetDeviceViewType(mainModuleBase);

            // Both lookups run before the switch, so they happen even for view types that then
            // throw.
            var nodeInformation = UserProject.Node.GetNodeOperator(nodeId).NodeInfoShell;
            var stationId = UserProject.Station.GetStationIdOfNode(nodeId);

            switch (deviceViewType)
            {
                case SolsaVel.Define.Enum.DeviceViewType.MainController:
                    {
                        // Dock is set to Fill so the container takes the whole area of the
                        // document that hosts it.
                        var devicePage = new UserControl_AS_DeviceViewContainer(nodeInformation, stationId, this._externalSoftwareHelper)
                        {
                            Dock = DockStyle.Fill
                        };

                        return devicePage;
                    }

                case SolsaVel.Define.Enum.DeviceViewType.AXC:
                    {
                        // The AH container also needs the HW project tree manager of the node's
                        // station, found by matching the station Id among all station bases of the
                        // project.
                        var ahProjectTreeManager = UserProject.Station
                            .GetStationBases()
                            .FirstOrDefault(x => x.Id == stationId)
                            .HWProjectTreeManager;

                        var devicePage = new Obledex.Diagram.AS.DeviceView.UserControl_AH_DeviceViewContainer(nodeInformation, stationId, this._externalSoftwareHelper, ahProjectTreeManager)
                        {
                            Dock = DockStyle.Fill
                        };

                        return devicePage;
                    }
                case SolsaVel.Define.Enum.DeviceViewType.IFD:
                    {
                        var devicePage = new UserControl_IFD_DeviceView(nodeInformation, stationId, this._externalSoftwareHelper)
                        {
                            Dock = DockStyle.Fill
                        };

                        return devicePage;
                    }
                // Both FEN02 variants share the AS container with the plain main controller; the
                // variant only matters in how GetDeviceViewType classifies the module.
                case SolsaVel.Define.Enum.DeviceViewType.MainControllerWithFen02:
                case SolsaVel.Define.Enum.DeviceViewType.SubControllerWithFen02:
                    {
                        var devicePage = new UserControl_AS_DeviceViewContainer(nodeInformation, stationId, this._externalSoftwareHelper)
                        {
                            Dock = DockStyle.Fill
                        };

                        return devicePage;
                    }
                // None, and any value without a case above, ends in this exception.
                case SolsaVel.Define.Enum.DeviceViewType.None:
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Chooses the container from the network's protocol; only EtherNetIP and EtherCAT are
        /// handled, and every other protocol throws.
        /// </summary>
        private IDiagramViewContainer CreateNetworkViewContainer(SolsaVel.Network.Structure.NetworkBase networkBase)
        {
            SolsaVel.Define.Enum.ProtocolType protocolType = networkBase.Protocol;

            switch (protocolType)
            {
                case SolsaVel.Define.Enum.ProtocolType.EtherNetIp:
                    {
                        // The EtherNetIP container needs only the station that owns the network
                        // and the network cast to its EtherNetIP type, with no project tree
                        // manager.
                        var networkPage = new UserControl_EIP_NetworkViewContainer(UserProject.Station.GetStationIdOfNetwork(networkBase.Id), networkBase as SolsaVel.Network.EtherNetIP.Network)
                        {
                            Dock = DockStyle.Fill
                        };

                        return networkPage;
                    }
                case SolsaVel.Define.Enum.ProtocolType.EtherCAT:
                    {
                        // The station is resolved from the network Id, and its EtherCAT project
                        // tree manager is fetched from the matching station base.
                        var stationId = UserProject.Station.GetStationIdOfNetwork(networkBase.Id);
                        var ecatProjectTreeManager = UserProject.Station
                            .GetStationBases()
                            .FirstOrDefault(x => x.Id == stationId)
                            .EcatProjectTreeManager;

                        // p stays null for every EtherCAT network other than Network_ASFECAT, so
                        // those containers get null UI parameters; for Network_ASFECAT the master
                        // cycle time edit area is shown while hot connect and download
                        // notification are turned off.
                        Obledex.Diagram.ECAT.NetworkView.UiParameters p = null;
                        if (networkBase is SolsaVel.Network.EtherCAT.Network_ASFECAT)
                        {
                            p = new Obledex.Diagram.ECAT.NetworkView.UiParameters();
                            p.ShowEditAreaMasterCycleTime = true;
                            p.ShowHotConnect = false;
                            p.EnableDownloadNotify = false;
                        }

                        var networkPage = new UserControl_ECAT_NetworkViewContainer(stationId, networkBase as SolsaVel.Network.EtherCAT.Network, ecatProjectTreeManager, p)
                        {
                            Dock = DockStyle.Fill
                        };

                        return networkPage;
                    }
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Device type is read for every module, but only main modules are classified; any other
        /// module returns None. A main module whose device type has no case throws
        /// NotImplementedException.
        /// </summary>
        private SolsaVel.Define.Enum.DeviceViewType GetDeviceViewType(SolsaVel.Network.DeviceBase.ModuleBase moduleBase)
        {
            SolsaVel.Define.Enum.DeviceViewType deviceViewType = SolsaVel.Define.Enum.DeviceViewType.None;
            SolsaVel.Define.Enum.DeviceType deviceType = moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;

            if (moduleBase.IsMainModule)
            {
                switch (deviceType)
                {
                    case SolsaVel.Define.Enum.DeviceType.MainController:
                    // The product info of an AS main module reports its series (AS300).
                    case SolsaVel.Define.Enum.DeviceType.AS300:
                        // With an As00ScmFEN02 hardware configuration the host series decides: AS
                        // gives MainControllerWithFen02, AX gives SubControllerWithFen02. Any
                        // other configuration or host series falls through to MainController.
                        if ((moduleBase.HostDevice == SolsaVel.Define.Enum.RoughProductSeries.AS) &&
                            (moduleBase.FieldBus.HardwareConfiguration is SolsaVel.Network.DeviceBase.As00ScmFEN02))
                        {
                            deviceViewType = SolsaVel.Define.Enum.DeviceViewType.MainControllerWithFen02;
                        }
                        else if ((moduleBase.HostDevice == SolsaVel.Define.Enum.RoughProductSeries.AX) &&
                            (moduleBase.FieldBus.HardwareConfiguration is SolsaVel.Network.DeviceBase.As00ScmFEN02))
                        {
                            deviceViewType = SolsaVel.Define.Enum.DeviceViewType.SubControllerWithFen02;
                        }
                        else
                        {
                            deviceViewType = SolsaVel.Define.Enum.DeviceViewType.MainController;
                        }
                        break;
                    // AXC and AH500 both map to the AXC view, which CreateDeviceViewContainer
                    // serves with the AH container.
                    case SolsaVel.Define.Enum.DeviceType.AXC:
                    // The product info of an AH main module reports its series (AH500).
                    case SolsaVel.Define.Enum.DeviceType.AH500:
                        deviceViewType = SolsaVel.Define.Enum.DeviceViewType.AXC;
                        break;
                    // Other and IFD both map to the IFD device view.
                    case SolsaVel.Define.Enum.DeviceType.Other:
                    // The product info of an IFD main module reports IFD.
                    case SolsaVel.Define.Enum.DeviceType.IFD:
                        deviceViewType = SolsaVel.Define.Enum.DeviceViewType.IFD;
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }

            return deviceViewType;
        }

        /// <summary>
        /// Ribbon-to-panel direction of the project tree sync; ProjectTreePanel_VisibilityChanged
        /// covers the panel-to-ribbon direction.
        /// </summary>
        private void BarCheckProjectTree_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            SetPanelVisibility(projectTreePanel, barCheckProjectTree.Checked);
        }

        /// <summary>
        /// Any state other than Hidden counts as shown, so an auto-hidden panel leaves the check
        /// item checked; unchecking it then sets the panel to Hidden.
        /// </summary>
        private void ProjectTreePanel_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
        {
            barCheckProjectTree.Checked = (e.Visibility != DockVisibility.Hidden);
        }

        /// <summary>
        /// Pass the same view object the handlers were attached to. Removing a handler that was
        /// never attached is a no-op for C# events, so calling this for a view with no
        /// subscriptions does nothing harmful.
        /// </summary>
        private void UnRegisterBarButtonStatus(DiagramViewBase view)
        {
            #region bar_status
            view.BarStatus.Communication.PropertyChanged -= BarStatusButtonItemCommunication_PropertyChanged;
            view.BarStatus.IsOnlineText.PropertyChanged -= BarHeaderItemIsOnline_PropertyChanged;
            view.BarStatus.CommSetting.PropertyChanged -= BarStatusButtonCommSetting_PropertyChanged;
            #endregion

            #region bar_file
            view.File.AddDevice.PropertyChanged -= AddDevice_PropertyChanged;
            view.File.New.PropertyChanged -= New_PropertyChanged;
            view.File.Open.PropertyChanged -= Open_PropertyChanged;
            view.File.Save.PropertyChanged -= Save_PropertyChanged;
            view.File.SaveAs.PropertyChanged -= SaveAs_PropertyChanged;
            view.File.Print.PropertyChanged -= Print_PropertyChanged;
            view.File.Exit.PropertyChanged -= Exit_PropertyChanged;
            #endregion

            #region bar_edit
            view.Edit.Paste.PropertyChanged -= Paste_PropertyChanged;
            view.Edit.Cut.PropertyChanged -= Cut_PropertyChanged;
            view.Edit.Copy.PropertyChanged -= Copy_PropertyChanged;
            view.Edit.Delete.PropertyChanged -= Delete_PropertyChanged;
            #endregion

            #region bar_view
            view.View.OutputWindow.PropertyChanged -= OutputWindow_PropertyChanged;
            view.View.ResetLayout.PropertyChanged -= ResetLayout_PropertyChanged;
            #endregion

            #region bar_communication
            view.Communication.Upload.PropertyChanged -= Upload_PropertyChanged;
            view.Communication.Download.PropertyChanged -= Download_PropertyChanged;
            view.Communication.Scan.PropertyChanged -= Scan_PropertyChanged;
            view.Communication.OnlineMode.PropertyChanged -= OnlineMode_PropertyChanged;
            view.Communication.CommunicationSetting.PropertyChanged -= CommunicationSetting_PropertyChanged;
            #endregion

            #region bar_tool
            view.Tool.DeviceDescriptionFileManager.PropertyChanged -= DeviceDescriptionFileManager_PropertyChanged;
            view.Tool.Environment.PropertyChanged -= Environment_PropertyChanged;
            view.Tool.POList.PropertyChanged -= POList_PropertyChanged;
            view.Tool.PingTestTool.PropertyChanged -= POList_PropertyChanged;
            view.Tool.DhcpServer.PropertyChanged -= POList_PropertyChanged;
            view.Tool.IpManagerTool.PropertyChanged -= POList_PropertyChanged;
            #endregion

            #region bar_help
            view.Help.About.PropertyChanged -= About_PropertyChanged;
            view.Help.Help.PropertyChanged -= Help_PropertyChanged;
            view.Help.RevisionHistory.PropertyChanged -= RevisionHistory_PropertyChanged;
            #endregion
        }

        /// <summary>
        /// Cancels the context menu when the click hit no document, such as an empty tab strip
        /// area. On a document tab the menu still shows, minus the windows dialog and the commands
        /// that start new horizontal or vertical document groups.
        /// </summary>
        private void DocumentCancelPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            BaseViewControllerMenu menu = e.Menu;

            if (e.HitInfo.Document == null)
            {
                e.Cancel = true;
            }
            else
            {
                menu.Remove(BaseViewControllerCommand.ShowWindowsDialog);
                menu.Remove(TabbedViewControllerCommand.NewHorizontalDocumentGroup);
                menu.Remove(TabbedViewControllerCommand.NewVerticalDocumentGroup);
            }
        }

        private void BarCheckItemOutputWindow_ItemClick(object sender, ItemClickEventArgs e)
        {
            SetPanelVisibility(outputMessagePanel, barCheckItemOutputWindow.Checked);
        }

        /// <summary>
        /// Returns false only when the user cancels or a requested save fails. Validate first
        /// commits a pending edit in the focused control so the unsaved-changes check sees it. An
        /// empty or whitespace project name counts as no open project and allows closing at once.
        /// </summary>
        private bool CanCloseCurrentProject()
        {
            Validate();

            if (string.IsNullOrWhiteSpace(UserProject.Name))
            {
                return true;
            }

            DialogResult checkSaveProject;

            // With no unsaved changes no dialog is shown. Answering No closes without saving.
            if (UserProject.State.NeedToSaveProject())
            {
                // A project never written to disk gets a different prompt from one that already
                // has a file, though both offer Yes, No and Cancel.
                if (!UserProject.State.ProjectFileExists())
                {
                    checkSaveProject = MyRestrictMessageBox.ShowDialog(Message.NeverSaveProject, Common.Confirm, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    checkSaveProject = MyRestrictMessageBox.ShowDialog(Message.CheckSaveProject, Common.Confirm, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }

                if (checkSaveProject == DialogResult.Cancel)
                {
                    return false;
                }
                else if (checkSaveProject == DialogResult.Yes)
                {
                    // Saves without asking for a directory; a failed save has already shown its
                    // error dialog inside SaveUserProject, so here it only blocks closing.
                    var r = this.SaveUserProject(false, true);
                    if (r.Result == false)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Empties the project's stations and custom project tree nodes; no view or UI control is
        /// touched here.
        /// </summary>
        private void ClearMasters()
        {
            UserProject.Station.ClearAll();
            UserProject.ProjectTree.ProjectTreeCustomNodeList.Clear();
        }

        /// <summary>
        /// After the About dialog closes, the developer ribbon group and the ENI download button
        /// follow IsDeveloperMode as read at that moment. The active view, if any, is then redrawn
        /// for its focused node.
        /// </summary>
        private void BarButtonAbout_ItemClick(object sender, ItemClickEventArgs e)
        {
            var aboutForm = new Form_About();
            aboutForm.ShowDialog(this);

            if (SolsaVel.Define.Project.ProjectInfo.IsDeveloperMode)
            {
                ribbonPageGroup_Develop.Visible = true;
                barButtonItem_eniDownload.Enabled = true;
            }
            else
            {
                ribbonPageGroup_Develop.Visible = false;
                barButtonItem_eniDownload.Enabled = false;
            }

            var diagramViewBase = DiagramControlManager.GetActiveDiagramView();
            if (diagramViewBase == null)
            {
                return;
            }
            Redraw(diagramViewBase.CurrentFocus.NodeId);
        }

        /// <summary>
        /// Turns off the ribbon's customization context menu.
        /// </summary>
        private void RibbonControlMain_ShowCustomizationMenu(object sender, RibbonCustomizationMenuEventArgs e)
        {
            e.ShowCustomizationMenu = false;
        }

        /// <summary>
        /// Writes Visibility only when it differs from the wanted state, so a call that already
        /// matches leaves the panel untouched. Hiding always uses Hidden, never auto-hide.
        /// </summary>
        private void SetPanelVisibility(DockPanel panel, bool isVisible)
        {
            if (isVisible)
            {
                if (panel.Visibility != DockVisibility.Visible)
                {
                    panel.Visibility = DockVisibility.Visible;
                }
            }
            else
            {
                if (panel.Visibility != DockVisibility.Hidden)
                {
                    panel.Visibility = DockVisibility.Hidden;
                }
            }
        }

        /// <summary>
        /// The test version notice is informational only; the save still runs after it is
        /// dismissed. The returned result is what CanCloseCurrentProject checks, so Result must be
        /// false on any failure.
        /// </summary>
        private SolsaVel.Common.Utility.MyResult<bool> SaveUserProject(bool askSaveDirectory, bool showMessageOnSaveOk)
        {
            if (SolsaVel.Define.Project.ProjectInfo.IsTestVersion)
            {
                MyRestrictMessageBox.ShowDialog(Message.TestVersionSave, Common.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }

            // Commits a pending edit in the focused control before the project is written.
            this.Validate();

            // The splash and wait cursor are shown through SafeInvoke inside the callback that
            // SaveToFile runs before writing starts, so they run through the form's SafeInvoke
            // helper whichever thread SaveToFile calls from.
            var r = UserProject.Io.SaveToFile(
                askSaveDirectory: askSaveDirectory,
                beforeSavingStart: () =>
                {
                    this.SafeInvoke(new MethodInvoker(() =>
                    {
                        MySplashScreenManager.ShowForm(string.Empty, UserInterface.Saving);
                        this.Cursor = Cursors.WaitCursor;
                    }));
                }
            );

            // Closed and reset after SaveToFile returns, whether the save succeeded or failed.
            MySplashScreenManager.CloseForm();
            this.Cursor = Cursors.Default;

            if (r.Result)
            {
                // On success the project name field and window title are refreshed, since the save
                // may have changed the project's name or location.
                RefreshProjectNameField();
                SetWindowTitleFromProjectName();
                // When the result's ReturnValue is true, the current name and root directory are
                // applied again through SetNameAndDirectory.
                if (r.ReturnValue == true)
                {
                    UserProject.SetNameAndDirectory(UserProject.Name, UserProject.RootDirectory);
                }
                // A successful save with the message flag set writes a debug log entry with the
                // project directory; no dialog is shown.
                if (showMessageOnSaveOk)
                {
                    string s = Message.SaveSuccess + Environment.NewLine + string.Format(Message.ProjectDirectory, UserProject.RootDirectory);
                    Log.Write(SolsaVel.Define.Enum.Level.Debug, s);
                }
            }
            else
            {
                // On failure the error text is both logged and shown to the user in an error
                // dialog.
                Log.Write(SolsaVel.Define.Enum.Level.Error, r.ErrorMessage);
                MyRestrictMessageBox.ShowDialog(r.ErrorMessage, Common.Error, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            return r;
        }
        private void BarButtonItem10_ItemClick(object sender, ItemClickEventArgs e)
        {

        }
        private bool LoadLegacyProject(string filePath)
        {
            return true;
        }
    }
}
