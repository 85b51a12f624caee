/*
 * Switches the device view's menus, toolbar buttons and child controls between an editable layout,
 * an online layout and a layout for when external software is open, shows fault tooltips for
 * modules while online, and deletes modules from the diagram. SetUiState is the entry point. It
 * maps the incoming state to this view's own state, runs SetBarEnable, applies one of NormalUi,
 * OnlineUi or ExternalSoftwareOpenedUi, passes the state to the rack info, edit area and product
 * list controls, then raises the change and rebuilds the dynamic bar items. SetBarEnable, the
 * tooltip handler and DeleteModule all read UiState, so it is assigned before anything else.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Linq;
using System.Windows.Forms;
using MessageBox = SolsaVel.Common.CustomUI.MyRestrictMessageBox;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        /// <summary>
        /// Starts as Edit. SetUiState stores Normal and Offline as Edit and every other state
        /// unchanged, so this property never holds Normal or Offline after a SetUiState call.
        /// </summary>
        public override UiState UiState { get; protected set; } = UiState.Edit;

        /// <summary>
        /// raiseNotify goes straight to OnUiStateChanged. Example: SetUiState(Offline, true) stores
        /// Edit, runs SetBarEnable and NormalUi, sends Offline to the rack info and edit area
        /// controls, sends Disconnect to the product list, and notifies with Offline.
        /// </summary>
        public override void SetUiState(UiState uiState, bool raiseNotify)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                // The form passes its editable state Normal to every view; this view names it Edit (Offline when it goes back offline).
                this.UiState = uiState == UiState.Normal || uiState == UiState.Offline ? UiState.Edit : uiState;
                // The switch tests the incoming value, not the mapped one. A state not listed here
                // (Disconnect, for example) skips every layout method, so bar items keep their
                // last settings and only the child controls and the notification below are
                // updated.
                switch (uiState)
                {
                    case UiState.Online:
                        // SetBarEnable has to run after the assignment above because it reads
                        // this.UiState. For Online it therefore disables the four view-specific
                        // buttons.
                        this.SetBarEnable();
                        // OnlineUiUpdate sets the Visibility of the Run, Stop, ModuleState and
                        // Diagnosis buttons from the current selection. OnlineUi then sets only
                        // the Enabled flags of the shared menu items.
                        this.OnlineUiUpdate();
                        this.OnlineUi();
                        break;
                    case UiState.Normal:
                    case UiState.Edit:
                    case UiState.Offline:
                        this.SetBarEnable();
                        this.NormalUi();
                        break;
                    case UiState.ExternalSoftwareOpened:
                        this.SetBarEnable();
                        this.ExternalSoftwareOpenedUi();
                        break;
                }

                // The child controls get the original, unmapped state, so they can still tell
                // Offline apart from Normal.
                this.userControl_DdfRackInfo.SetUiState(uiState);
                this._userControl_EditArea.SetUiState(uiState);
                // The product list names this view's editable state Disconnect (it offers its menu only then).
                this._userControl_ProductList.SetUiState(this.UiState == UiState.Edit ? UiState.Disconnect : uiState);

                // The notification also carries the original value, not the stored Edit.
                this.OnUiStateChanged(uiState, raiseNotify);

                // Runs last, after UiState and every fixed bar item have their final values.
                this.SetDynamicBarItems(); // 動態選單欄位元件
            }));
        }

        /// <summary>
        /// Builds the editable layout. Unlike OnlineUi and ExternalSoftwareOpenedUi, which only
        /// toggle Enabled, this method also sets Visibility, so it is where items are shown or
        /// hidden.
        /// </summary>
        private void NormalUi()
        {
            // Enables or disables an item but always shows it, so a communication item the main
            // module does not support stays visible and greyed out.
            void SetButtonStatus(UiButtonStatus buttonStatus, bool isEnabled)
            {
                buttonStatus.Enabled = isEnabled;
                buttonStatus.Visibility = BarItemVisibility.Always;
            }

            // When the application was started directly into the device view, the project-level
            // actions (add device, new, open, save as, communication setting) are disabled and
            // hidden. Otherwise they are enabled and shown.
            if (ProjectInfo.StartupType == AppStartupMethod.DeviceView)
            {
                this.File.AddDevice.Enabled = false;
                this.File.AddDevice.Visibility = BarItemVisibility.Never;
                this.File.New.Enabled = false;
                this.File.New.Visibility = BarItemVisibility.Never;
                this.File.Open.Enabled = false;
                this.File.Open.Visibility = BarItemVisibility.Never;
                this.Communication.CommunicationSetting.Enabled = false;
                this.Communication.CommunicationSetting.Visibility = BarItemVisibility.Never;
                this.File.SaveAs.Enabled = false;
                this.File.SaveAs.Visibility = BarItemVisibility.Never;
            }
            else
            {
                this.File.AddDevice.Enabled = true;
                this.File.AddDevice.Visibility = BarItemVisibility.Always;
                this.File.New.Enabled = true;
                this.File.New.Visibility = BarItemVisibility.Always;
                this.File.Open.Enabled = true;
                this.File.Open.Visibility = BarItemVisibility.Always;
                this.Communication.CommunicationSetting.Enabled = true;
                this.Communication.CommunicationSetting.Visibility = BarItemVisibility.Always;
                this.File.SaveAs.Enabled = true;
                this.File.SaveAs.Visibility = BarItemVisibility.Always;
            }
            // The status bar items and the remaining File and View items are enabled and shown in
            // both startup modes.
            this.BarStatus.Communication.Enabled = true;
            this.BarStatus.Communication.Visibility = BarItemVisibility.Always;
            this.BarStatus.IsOnlineText.Enabled = true;
            this.BarStatus.IsOnlineText.Visibility = BarItemVisibility.Always;
            this.BarStatus.CommSetting.Enabled = true;
            this.BarStatus.CommSetting.Visibility = BarItemVisibility.Always;
            this.File.Save.Enabled = true;
            this.File.Save.Visibility = BarItemVisibility.Always;
            this.File.Print.Enabled = true;
            this.File.Print.Visibility = BarItemVisibility.Always;
            this.File.Exit.Enabled = true;
            this.File.Exit.Visibility = BarItemVisibility.Always;
            // These Edit items are not simply set to true. Each takes its Enabled value from the
            // return of Paste, Cut, Copy or Delete called with false.
            this.Edit.Paste.Enabled = this.Paste(false);
            this.Edit.Paste.Visibility = BarItemVisibility.Always;
            this.Edit.Cut.Enabled = this.Cut(false);
            this.Edit.Cut.Visibility = BarItemVisibility.Always;
            this.Edit.Copy.Enabled = this.Copy(false);
            this.Edit.Copy.Visibility = BarItemVisibility.Always;
            this.Edit.Delete.Enabled = this.Delete(false);
            this.Edit.Delete.Visibility = BarItemVisibility.Always;
            this.View.OutputWindow.Enabled = true;
            this.View.OutputWindow.Visibility = BarItemVisibility.Always;
            this.View.ResetLayout.Enabled = true;
            this.View.ResetLayout.Visibility = BarItemVisibility.Always;

            //Communication
            ModuleBase mainModule = _nodeOperatorAS.GetMainModuleBase();

            // Upload, Download, Scan and OnlineMode follow the main module's hardware
            // communication flags. For example, if SupportScan is false, Scan is shown but
            // disabled.
            SetButtonStatus(Communication.Upload, mainModule.FieldBus.HardwareConfiguration.Communication.SupportUpload);
            SetButtonStatus(Communication.Download, mainModule.FieldBus.HardwareConfiguration.Communication.SupportDownload);
            SetButtonStatus(Communication.Scan, mainModule.FieldBus.HardwareConfiguration.Communication.SupportScan);
            SetButtonStatus(Communication.OnlineMode, mainModule.FieldBus.HardwareConfiguration.Communication.SupportOnline);

            //Tool
            this.Tool.DeviceDescriptionFileManager.Enabled = true;
            this.Tool.DeviceDescriptionFileManager.Visibility = BarItemVisibility.Always;

            this.Tool.Environment.Enabled = true;
            this.Tool.Environment.Visibility = BarItemVisibility.Always;

            this.Tool.POList.Enabled = true;
            this.Tool.POList.Visibility = BarItemVisibility.Always;

            this.Tool.PingTestTool.Enabled = true;
            this.Tool.PingTestTool.Visibility = BarItemVisibility.Always;

            this.Tool.IpManagerTool.Enabled = true;
            this.Tool.IpManagerTool.Visibility = BarItemVisibility.Always;

            this.Tool.DhcpServer.Enabled = true;
            this.Tool.DhcpServer.Visibility = BarItemVisibility.Always;

            this.Help.About.Enabled = true;
            this.Help.About.Visibility = BarItemVisibility.Always;
            this.Help.Help.Enabled = true;
            this.Help.Help.Visibility = BarItemVisibility.Always;
            // RevisionHistory is disabled and hidden here. OnlineUi and ExternalSoftwareOpenedUi
            // set its Enabled flag to true but never change its Visibility.
            this.Help.RevisionHistory.Enabled = false;
            this.Help.RevisionHistory.Visibility = BarItemVisibility.Never;
        }

        /// <summary>
        /// Online layout. It locks the file, edit, configuration tool and most communication
        /// actions and keeps the status bar, output window, network tools and help usable. Only
        /// Enabled is touched, so Visibility stays as the last NormalUi call left it.
        /// </summary>
        private void OnlineUi()
        {
            this.BarStatus.Communication.Enabled = true;
            this.BarStatus.IsOnlineText.Enabled = true;
            this.BarStatus.CommSetting.Enabled = true;

            this.File.AddDevice.Enabled = false;
            this.File.New.Enabled = false;
            this.File.Open.Enabled = false;
            this.File.Save.Enabled = false;
            this.File.SaveAs.Enabled = false;
            this.File.Print.Enabled = false;
            this.File.Exit.Enabled = false;

            this.Edit.Cut.Enabled = false;
            this.Edit.Copy.Enabled = false;
            this.Edit.Delete.Enabled = false;
            this.Edit.Paste.Enabled = false;

            this.View.OutputWindow.Enabled = true;
            this.View.ResetLayout.Enabled = true;  // 改為不鎖定

            this.Communication.Upload.Enabled = false;
            this.Communication.Download.Enabled = false;
            this.Communication.Scan.Enabled = false;
            // OnlineMode is the only communication item left enabled in the online layout.
            this.Communication.OnlineMode.Enabled = true;
            this.Communication.CommunicationSetting.Enabled = false;

            // Tool
            this.Tool.DeviceDescriptionFileManager.Enabled = false;
            this.Tool.Environment.Enabled = false;
            this.Tool.POList.Enabled = false;

            // 共用功能
            this.Tool.PingTestTool.Enabled = true;
            this.Tool.IpManagerTool.Enabled = true;
            this.Tool.DhcpServer.Enabled = true;

            this.Help.About.Enabled = true;
            this.Help.Help.Enabled = true;
            this.Help.RevisionHistory.Enabled = true;
        }

        /// <summary>
        /// The same lock as the online layout, except that OnlineMode and ResetLayout are also
        /// disabled while external software is open.
        /// </summary>
        private void ExternalSoftwareOpenedUi()
        {
            this.BarStatus.Communication.Enabled = true;
            this.BarStatus.IsOnlineText.Enabled = true;
            this.BarStatus.CommSetting.Enabled = true;

            this.File.AddDevice.Enabled = false;
            this.File.New.Enabled = false;
            this.File.Open.Enabled = false;
            this.File.Save.Enabled = false;
            this.File.SaveAs.Enabled = false;
            this.File.Print.Enabled = false;
            this.File.Exit.Enabled = false;

            this.Edit.Cut.Enabled = false;
            this.Edit.Delete.Enabled = false;
            this.Edit.Paste.Enabled = false;
            this.Edit.Copy.Enabled = false;

            this.View.OutputWindow.Enabled = true;
            // ResetLayout stays enabled in the online layout but is disabled here.
            this.View.ResetLayout.Enabled = false;

            this.Communication.Upload.Enabled = false;
            this.Communication.Download.Enabled = false;
            this.Communication.Scan.Enabled = false;
            this.Communication.OnlineMode.Enabled = false;
            this.Communication.CommunicationSetting.Enabled = false;

            // Tool
            this.Tool.DeviceDescriptionFileManager.Enabled = false;
            this.Tool.Environment.Enabled = false;
            this.Tool.POList.Enabled = false;

            // 共用功能
            this.Tool.PingTestTool.Enabled = true;
            this.Tool.IpManagerTool.Enabled = true;
            this.Tool.DhcpServer.Enabled = true;

            this.Help.About.Enabled = true;
            this.Help.Help.Enabled = true;
            this.Help.RevisionHistory.Enabled = true;
        }

        /// <summary>
        /// Resolves the selected diagram item to a module. A module container is used directly, a
        /// function card box goes through its parent module, and a slot goes through its box and
        /// then its module. Each resolved case hides Run, Stop, ModuleState and Diagnosis first. A
        /// group master then shows Diagnosis, and in online mode ShowBarButtonOnline decides what
        /// to reveal.
        /// </summary>
        private void OnlineUiUpdate()
        {
            DiagramItem tmp = diagramControl.PrimarySelection;
            // With nothing selected, the method returns without touching any button visibility.
            if (tmp == null)
            {
                return;
            }

            DiagramContainer_Module_As module;
            if ((module = tmp as DiagramContainer_Module_As) != null)
            {
                // For a module container, the ModuleBase comes from the container itself. For a
                // box or a slot, it is looked up through the operator by rack id and module id.
                ModuleBase moduleBase = module.GetModuleBase();
                if (moduleBase == null)
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                    return;
                }

                // The group master check comes before the online check. A group master therefore
                // shows only Diagnosis, whether or not the operator is in online mode.
                if (moduleBase.IsGroupMaster)
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Always;
                    return;
                }

                // All four buttons are hidden first, so ShowBarButtonOnline starts from a hidden
                // state for this module.
                if (_nodeOperatorAS.IsOnlineMode())
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                    this.ShowBarButtonOnline(moduleBase);
                }
                else
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                }

                return;
            }

            DiagramContainer_FunctionCardBox functionCardBox;
            if ((functionCardBox = tmp as DiagramContainer_FunctionCardBox) != null)
            {
                DiagramContainer_Module_As module_As;
                // A box whose parent is not a module container returns with visibility unchanged.
                // This differs from an unknown selection type, which hides all four buttons.
                if ((module_As = functionCardBox.ParentItem as DiagramContainer_Module_As) == null)
                {
                    return;
                }

                ModuleBase moduleBase = _nodeOperatorAS.GetModuleBase(module_As.RackId, module_As.ModuleId);
                if (moduleBase == null)
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                    return;
                }

                if (_nodeOperatorAS.IsOnlineMode())
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                    this.ShowBarButtonOnline(moduleBase);
                }
                else
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                }

                return;
            }

            DiagramContainer_FunctionCardSlot slot;
            if ((slot = tmp as DiagramContainer_FunctionCardSlot) != null)
            {
                DiagramContainer_FunctionCardBox cardBox;
                // A slot must sit in a box, and that box in a module. If either parent is of
                // another type, the method returns with visibility unchanged.
                if ((cardBox = slot.ParentItem as DiagramContainer_FunctionCardBox) == null)
                {
                    return;
                }

                DiagramContainer_Module_As module_As;
                if ((module_As = cardBox.ParentItem as DiagramContainer_Module_As) == null)
                {
                    return;
                }

                ModuleBase moduleBase = _nodeOperatorAS.GetModuleBase(module_As.RackId, module_As.ModuleId);
                if (moduleBase == null)
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                    return;
                }

                if (_nodeOperatorAS.IsOnlineMode())
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                    this.ShowBarButtonOnline(moduleBase);
                }
                else
                {
                    this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
                    this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
                }

                return;
            }

            // Any other selected item type (a rack, for example) hides all four buttons.
            this.barButtonItem_Run.Visibility = BarItemVisibility.Never;
            this.barButtonItem_Stop.Visibility = BarItemVisibility.Never;
            this.barButtonItem_ModuleState.Visibility = BarItemVisibility.Never;
            this.barButtonItem_Diagnosis.Visibility = BarItemVisibility.Never;
        }
        /// <summary>
        /// These four buttons are enabled only when the mapped state is Edit. Example:
        /// SetUiState(Normal) stores Edit and enables them, while Online or ExternalSoftwareOpened
        /// disables them.
        /// </summary>
        private void SetBarEnable()
        {
            this.barButtonClearModule.Enabled = this.UiState == UiState.Edit;
            this.barButtonRearrange.Enabled = this.UiState == UiState.Edit;

            this.barButtonItemCommunicationSoftware.Enabled = this.UiState == UiState.Edit;

            // 顯示變數頁
            this.barButtonItem_ShowTagPage.Enabled = this.UiState == UiState.Edit;
        }
        /// <summary>
        /// Shows a tooltip only while the view is Online and the pointer is over the diagram
        /// control. The hit item is resolved with GetDcModule. A module in one of the fault states
        /// gets a tooltip with that state's display name. Any other state returns without setting
        /// e.Info, and a pointer that is not over a module leaves info null.
        /// </summary>
        private void ToolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e) // 提供模組診斷tip
        {
            if(this.UiState !=UiState.Online)
                return;

            if(e.SelectedControl != diagramControl)
                return;

            ToolTipControlInfo info = null; // 初始化
            DiagramItem hitInfo = diagramControl.CalcHitItem(e.ControlMousePosition);
            DiagramContainer_Module_As toolTipContainer = GetDcModule(hitInfo); // 取getter => 是否為DcModule
            if (toolTipContainer != null) // 是module才會到這
            {
                ModuleState currentModuleState = this._nodeOperatorAS.GetModuleBase(toolTipContainer.RackId, toolTipContainer.ModuleId).FieldBus.HardwareConfiguration.ModuleState; // 存下來
                switch(currentModuleState)
                {
                    // These five states are the only ones that produce a tooltip. Any other
                    // ModuleState leaves the handler before e.Info is assigned.
                    case ModuleState.ModuleDisconnected:
                    case ModuleState.ModuleMissing:
                    case ModuleState.ModuleError:
                    case ModuleState.ConfigurationMismatch:
                    case ModuleState.ConfigurationInvalid:
                        info = new ToolTipControlInfo(toolTipContainer, currentModuleState.GetDisplayName()); // 帶參數，tip會顯示提供的參數
                        break;
                    default: // normal情況，直接全部不顯示tip
                        return;
                }


            }

            // 若有tip字串，將Info帶出去，有則顯示，無則不顯示
            if (info != null)
            {
                // e.Info is assigned only when a fault tooltip was built. Otherwise it is left as
                // the event supplied it.
                e.Info = info;
            }

        }


        /// <summary>
        /// 刪除模組
        /// </summary>
        public bool DeleteModule(Guid rackId, Guid moduleId)
        {
            // Every guard below returns this initial false, so false means either that the module
            // was refused or that the deletion failed.
            bool result = false;

            // Deletion needs both the view's Edit state and an operator that is not in online
            // mode. Each check alone is not enough.
            if (this.UiState != UiState.Edit)
            {
                return result;
            }

            if (_nodeOperatorAS.IsOnlineMode())
            {
                return result;
            }

            ModuleBase moduleBase = _nodeOperatorAS.GetModuleBase(rackId, moduleId);
            if (moduleBase == null)
            {
                return result;
            }

            // The main module can never be deleted through this method.
            if (moduleBase.IsMainModule)
            {
                return result;
            }

            // The confirmation dialog appears only when the environment setting enables it.
            // Answering No returns false before BeginUpdate, so no diagram update is opened.
            if (EnvironmentSettingInfo.Instance.GeneralInfo.EnablePromptConfirmation)
            {
                if (MessageBox.ShowDialog(Message.RemoveModuleConfirm, Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return false;
                }
            }
            // BeginUpdate sits inside the try and EndUpdate in the finally, so the early returns
            // after RemoveRack or DeleteDevice fails still close the update batch.
            try
            {
                diagramControl.BeginUpdate();

                // Deleting a group master removes its whole rack. The next group master and its
                // building block are read before RemoveRack runs, so the lookup by rackId still
                // sees the rack in place.
                if (moduleBase.IsGroupMaster)
                {
                    // 先刪module選取主控，才刪rack
                    ModuleBase nextGroupMaster = _nodeOperatorAS.GetNextGroupMaster(rackId);
                    BuildingBlock nextBuildingBlock = _nodeOperatorAS.GetBuildingBlockByModuleBase(nextGroupMaster);
                    // On this path the method returns false when RemoveRack fails, and true when
                    // it succeeds.
                    if (!_nodeOperatorAS.RemoveRack(rackId))
                    {
                        return false;
                    }
                    // result becomes true as soon as the rack is gone. The slot removal and
                    // selection steps below do not change it.
                    result = true;

                    // 刪除模組後，刪除Virtual Mater下FunctionCard Slot
                    if (nextGroupMaster.IsMainModule)
                    {
                        (nextGroupMaster.FieldBus.HardwareConfiguration as IFunctionCardBehavior).RemoveFunctionCardSlot((nextGroupMaster.FieldBus.HardwareConfiguration as IFunctionCardBehavior).FunctionCardBox.GetFunctionCardPortId(FunctionCardBoxSlot.FunctionCardBox0));
                    }

                    // 選取關聯模組
                    DiagramContainer_VirtualRack dc_VirtualRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.NodeId == base._nodeInfoShell.Id && x.RackId == nextBuildingBlock.RackId);
                    // The replacement item is selected only when the next building block names a
                    // module. Guid.Empty means there is none, and nothing is selected. The virtual
                    // rack is matched by this view's node id and the next block's rack id.
                    if (nextBuildingBlock.ModuleId != Guid.Empty)
                    {
                        diagramControl.SelectItem(dc_VirtualRack.GetModule(nextBuildingBlock.ModuleId));
                    }
                }
                else
                {
                    // 刪除模組前取得下個模組宣告先
                    BuildingBlock pre = _nodeOperatorAS.GetNextBuildingBlockByModuleBase(moduleBase, AppendDirection.Dependent);
                    // The neighbour to select is taken before DeleteDevice runs. The
                    // dependent-side neighbour is preferred, and the left-side neighbour is used
                    // when the dependent lookup gives Guid.Empty.
                    if (pre.ModuleId == Guid.Empty)
                    {
                        pre = _nodeOperatorAS.GetNextBuildingBlockByModuleBase(moduleBase, AppendDirection.Left);
                    }
                    // DeleteDevice's Result becomes the return value. On failure its ErrorMessage
                    // is logged at Error level and false is returned, and the finally block still
                    // ends the update.
                    MyResult myResult = _nodeOperatorAS.DeleteDevice(rackId, moduleId, null);
                    result = myResult.Result;
                    if (!myResult.Result)
                    {
                        Log.Write(Level.Error, myResult.ErrorMessage);
                        return myResult.Result;
                    }

                    // 刪除後選取前一個模組
                    DiagramContainer_VirtualRack dc_VirtualRack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.NodeId == base._nodeInfoShell.Id && x.RackId == rackId);
                    // The virtual rack is found by the same rackId, because only a module was
                    // removed from it. If neither direction found a module, nothing is selected.
                    if (pre.ModuleId != Guid.Empty)
                    {
                        diagramControl.SelectItem(dc_VirtualRack.GetModule(pre.ModuleId));
                    }
                }
            }
            finally
            {
                // Always runs, pairing the BeginUpdate above on every exit path out of the try.
                diagramControl.EndUpdate();
            }

            // Returns true only after a successful RemoveRack or DeleteDevice.
            return result;
        }
    }
}
