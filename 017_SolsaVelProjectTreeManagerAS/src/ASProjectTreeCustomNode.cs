/*
 * Implements a project-tree node for an AS station that shows a skin-dependent icon and builds a
 * right-click menu based on the node's kind and the current UI state. GetBarItemLinks switches on
 * NodeType and uiState and calls helper methods that append items to the inherited _barItemLinks
 * collection. Every menu button carries a BarButtonActionType tag and is wired to the same click
 * handler. That handler reads the tag back and raises Notify_BarButtonClick with the station, the
 * action and this node's node, rack and module ids, so the node itself carries out no action. For
 * module nodes, the station's node operator supplies the ModuleBase that decides which items
 * appear, and it also reports whether a paste is possible.
 */
using System;
using System.Linq;
using DevExpress.XtraBars;
using SolsaVel.ProjectTreeManager;
using System.Drawing;
using SolsaVel.Define.Project;
using SolsaVel.ProjectTreeManager.Core.Properties;
using SolsaVel.Define.Enum;
using SolsaVel.Station;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network;
using SolsaVel.Network.Operator;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using SolsaVel.Common.CustomUI;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.ProjectTreeManager.AS
{
    /// <summary>
    /// One tree node stands for one station folder, hardware-configuration folder, group folder or
    /// module. NodeType selects both the icon and the menu, and the three Guids locate the item for
    /// the node operator and for click subscribers.
    /// </summary>
    public class ASProjectTreeCustomNode : StationProjectTreeCustomNodeBase
    {
        /// <summary>
        /// A public delegate field that receives every tagged menu click from this node. Because it
        /// is invoked with a null-conditional call, a node without a subscriber drops clicks
        /// silently.
        /// </summary>
        public Action<BarButtonEventArgs> Notify_BarButtonClick;

        /// <summary>
        /// The station must not be null, because station.Id is read for the base call before
        /// anything else runs. nodeId, rackId and moduleId are stored unchanged and later reused
        /// for operator lookups and click payloads.
        /// </summary>
        public ASProjectTreeCustomNode(Guid parentId, string name, StationBase station, ASStationNodeType type, Guid nodeId, Guid rackId, Guid moduleId)
            : base(parentId, name, station.Id)
        {
            // Station must be assigned before the group-folder check below, because that check
            // reads Station.MasterNode. A group folder whose rack is not the main module rack
            // starts collapsed, while every other node keeps the base class's initial expansion.
            this.Station = station;
            this.NodeType = type;
            this.NodeId = nodeId;
            this.RackId = rackId;
            this.ModuleId = moduleId;

            //如果是Group資料夾判斷Group Master是否是主要Group
            if (type == ASStationNodeType.GroupFolder && !Station.MasterNode.IsMainModuleRack(rackId))
            {
                //如果不等於主要Group一率關閉
                this.ExpandedAtInitial = false;
            }
        }

        public Guid NodeId { get; }
        public Guid RackId { get; }
        /// <summary>
        /// Although it has a private setter, this property is only assigned in the constructor
        /// here.
        /// </summary>
        public Guid ModuleId { get; private set; }
        public ASStationNodeType NodeType { get; }
        public StationBase Station { get; }

        /// <summary>
        /// The skin setting is read again on every get, so a theme change shows up the next time
        /// the image is requested. Station-folder and hardware-config folders in the dark skin are
        /// passed through ToBitmap, whereas the other resources are returned as they are. Node
        /// types without a case get null.
        /// </summary>
        public override Image StateImage
        {
            get
            {
                switch (NodeType)
                {
                    case ASStationNodeType.StationFolder:
                        if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark) {
                            return Resources.BOP_Device_EXOn_dark_128x128.ToBitmap();

                        } else {
                            return global::SolsaVel.ProjectTreeManager.Core.Properties.Resources.BOP_Device_ExOff_light_128x128;

                        }
                    case ASStationNodeType.HardwareConfigurationFolder:
                        if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
                        {
                            return Resources.HWC_HWConfig_dark_128x128.ToBitmap();

                        }
                        else
                        {
                            return global::SolsaVel.ProjectTreeManager.Core.Properties.Resources.HWC_HWConfig_light_128x128;
                        }
                    case ASStationNodeType.GroupFolder:

                        if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
                        {
                            return global::SolsaVel.ProjectTreeManager.Core.Properties.Resources.HWC_Module_dark_128x128;

                        }
                        else
                        {
                            return global::SolsaVel.ProjectTreeManager.Core.Properties.Resources.HWC_Module_light_128x128;

                        }

                    case ASStationNodeType.Module:
                        if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark) {
                            return global::SolsaVel.ProjectTreeManager.Core.Properties.Resources.BOP_Device_dark_128x128;

                        } else {
                            return global::SolsaVel.ProjectTreeManager.Core.Properties.Resources.BOP_Device_light_128x128;

                        }
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// The StationFolder case only offers Remove Device, and only in Edit state when the
        /// application was started as a project. For modules, the order of the helper calls sets
        /// the menu order. In Edit, the external-software submenu comes first, then the
        /// hardware-config submenu and IO-Link, then the cut, copy, paste, delete and replace
        /// items. In Online, the hardware-config items are followed by Run/Stop or Module State.
        /// Any other node type or state adds nothing, and the inherited collection is returned as
        /// it stands.
        /// </summary>
        protected override BarItemLinkCollection GetBarItemLinks(BarManager barManager, Common.Utility.UiState uiState)
        {
            switch (this.NodeType)
            {
                case ASStationNodeType.StationFolder:
                    if (uiState == SolsaVel.Common.Utility.UiState.Edit && ProjectInfo.StartupType == AppStartupMethod.Project) this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_RemoveDevice, BarButtonActionType.Remove_Controller);
                    break;
                case ASStationNodeType.Module:
                    // The module is looked up once and then shared by all helpers, which read
                    // moduleBase.FieldBus.HardwareConfiguration without checking for null.
                    var moduleBase = Station.GetNodeOperatorAS(NodeId).GetModuleBase(RackId, ModuleId);
                    switch (uiState)
                    {
                        case SolsaVel.Common.Utility.UiState.Offline:
                            this.UiState_Design(moduleBase, barManager, uiState);
                            break;
                        case SolsaVel.Common.Utility.UiState.Edit:
                            this.UiState_Off(moduleBase, barManager);
                            this.UiState_Design(moduleBase, barManager, uiState);
                            this.UiState_Design_Paste(moduleBase, barManager);
                            break;
                        case SolsaVel.Common.Utility.UiState.Online:
                            this.UiState_Design(moduleBase, barManager, uiState);
                            this.UiState_Runtime_Detail(moduleBase, barManager);
                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return _barItemLinks;
        }

        /// <summary>
        /// The base call creates the popup button, attaches the shared click handler and stores the
        /// action as its Tag. The glyph is always assigned, so leaving icon at its default sets
        /// Glyph to null.
        /// </summary>
        private BarButtonItem AddButtonItemToPopupMenu_AS(string caption, BarButtonActionType tag, bool beginGroup = false, System.Drawing.Image icon = null)
        {
            var button = base.AddButtonItemToPopupMenuWithTag(caption, BarButtonItem_ItemClick, tag, beginGroup);
            button.Glyph = icon;
            return button;
        }

        /// <summary>
        /// Clicks are identified only through the item's Tag. An item without a BarButtonActionType
        /// tag is ignored, which means the event arguments always carry the ids of this node rather
        /// than anything taken from the sender.
        /// </summary>
        private void BarButtonItem_ItemClick(object sender, ItemClickEventArgs e)
        {
            var BarItem = e.Item;
            if (BarItem is null) return;
            BarButtonActionType action;
            var tmp = BarItem.Tag;
            if (tmp is BarButtonActionType) action = (BarButtonActionType)tmp;
            else return;
            Notify_BarButtonClick?.Invoke(new BarButtonEventArgs(Station, action, NodeId, RackId, ModuleId));
        }

        /// <summary>
        /// A submenu is built only if the hardware configuration implements IExternalBuilderSupport
        /// and lists at least one builder. The submenu is linked first and filled afterwards. A
        /// builder is enabled only when CurrentSupportBuilder contains the same ExternalBuilder, so
        /// supported but inactive tools are shown greyed out. Unknown builder kinds are skipped, so
        /// the submenu can end up empty.
        /// </summary>
        private void UiState_Off(ModuleBase moduleBase, BarManager barManager)
        {
            if (!(moduleBase.FieldBus.HardwareConfiguration is IExternalBuilderSupport builder)) return;
            if (builder.SupportBuilder.Any())
            {
                BarSubItem cmdSoftware = new BarSubItem(barManager, UserInterface.Popup_CommunicationSoftware);
                _barItemLinks.Add(cmdSoftware);
                foreach (var supportBuilder in builder.SupportBuilder)
                {
                    switch (supportBuilder.ExternalBuilder)
                    {
                        case ExternalExecute.Soft.DEVICENET_BUILDER:
                            BarButtonItem button_Cmd_Devicenet = this.CreateBarButtonItemWithTag(supportBuilder.ShowName, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_ExtSoft_DeviceNetBuilder);
                            button_Cmd_Devicenet.Enabled = builder.CurrentSupportBuilder.Any(x => x.ExternalBuilder == supportBuilder.ExternalBuilder);
                            cmdSoftware.AddItem(button_Cmd_Devicenet);
                            break;

                        case ExternalExecute.Soft.CANOPEN_BUILDER:
                            BarButtonItem button_Cmd_CANopen = this.CreateBarButtonItemWithTag(supportBuilder.ShowName, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_ExtSoft_CANopenBuilder);
                            button_Cmd_CANopen.Enabled = builder.CurrentSupportBuilder.Any(x => x.ExternalBuilder == supportBuilder.ExternalBuilder);
                            cmdSoftware.AddItem(button_Cmd_CANopen);
                            break;

                        case ExternalExecute.Soft.EIP_BUILDER:
                            // The EtherNet/IP and EtherCAT entries take their captions from the
                            // protocol display name, while the other builders use their ShowName.
                            BarButtonItem button_Cmd_EtherNetIP = this.CreateBarButtonItemWithTag(ProtocolType.EtherNetIp.GetDisplayName(), this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_ExtSoft_EipBuilder);
                            button_Cmd_EtherNetIP.Enabled = builder.CurrentSupportBuilder.Any(x => x.ExternalBuilder == supportBuilder.ExternalBuilder);
                            cmdSoftware.AddItem(button_Cmd_EtherNetIP);
                            break;

                        case ExternalExecute.Soft.ECAT_BUILDER:
                            BarButtonItem button_Cmd_ECAT = this.CreateBarButtonItemWithTag(ProtocolType.EtherCAT.GetDisplayName(), this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_ExtSoft_EcatBuilder);
                            button_Cmd_ECAT.Enabled = builder.CurrentSupportBuilder.Any(x => x.ExternalBuilder == supportBuilder.ExternalBuilder);
                            cmdSoftware.AddItem(button_Cmd_ECAT);
                            break;

                        case ExternalExecute.Soft.SCMSoft:
                            BarButtonItem button_Cmd_SCM = this.CreateBarButtonItemWithTag(caption: supportBuilder.ShowName, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_ExtSoft_ScmSoft);
                            button_Cmd_SCM.Enabled = builder.CurrentSupportBuilder.Any(x => x.ExternalBuilder == supportBuilder.ExternalBuilder);
                            cmdSoftware.AddItem(button_Cmd_SCM);
                            break;

                        case ExternalExecute.Soft.LC_WIZARD:
                            BarButtonItem button_Cmd_Lc = this.CreateBarButtonItemWithTag(caption: supportBuilder.ShowName, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_ExtSoft_LCWizard);
                            button_Cmd_Lc.Enabled = builder.CurrentSupportBuilder.Any(x => x.ExternalBuilder == supportBuilder.ExternalBuilder);
                            cmdSoftware.AddItem(button_Cmd_Lc);
                            break;

                        default:
                            break;
                    }
                }

            }
        }

        /// <summary>
        /// Nothing in this method is added unless IsSupportEditArea is true, and that includes the
        /// IO-Link item. The Hardware Configuration submenu always starts with General, followed by
        /// optional Data Exchange, the FFTP01 entry and Diagnosis, in that order.
        /// </summary>
        private void UiState_Design(ModuleBase moduleBase, BarManager barManager, Common.Utility.UiState uiState)
        {

            //參數設定

            bool IsSupportEditArea = moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportEditArea;       //是否支援參數設定
            bool IsSupportDataExchange = moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDataExchange;   //是否支援Data Exchange

            bool IsFFTP01 = (moduleBase.FieldBus.HardwareConfiguration.FunctionCardBehavior.FunctionCardBox.Type == FunctionCardBoxType.AsFFTP01);  //是否FFTP
            //是否支援IO-Link
            bool IsSupportDiag_IOLINK = moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink;
            // Diagnosis is offered only while Online. In Offline or Edit it stays hidden even if
            // the hardware supports it.
            bool IsSupportDiag = (uiState == SolsaVel.Common.Utility.UiState.Online) && (moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportDiagnosis);  //是否支援Diagnosis

            //在此判斷是否支援參數設定
            if (IsSupportEditArea)
            {
                BarSubItem cmdHWConfig = new BarSubItem(barManager, UserInterface.Popup_HardwareConfiguration);
                BarButtonItem button_HWConfig = this.CreateBarButtonItemWithTag(UserInterface.Popup_General, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_Hardware_Config_General);
                cmdHWConfig.AddItem(button_HWConfig);

                if (IsSupportDataExchange)
                {
                    BarButtonItem HardwareConfigParameters = this.CreateBarButtonItemWithTag(UserInterface.Popup_DataExchange, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_Hardware_Config_DataExchange);
                    cmdHWConfig.AddItem(HardwareConfigParameters);
                }

                if (IsFFTP01)
                {
                    BarButtonItem AsFFTP01 = this.CreateBarButtonItemWithTag(UserInterface.ASFFTP01, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_Hardware_AsFFTP01);
                    cmdHWConfig.AddItem(AsFFTP01);
                }

                if (IsSupportDiag)
                {
                    BarButtonItem button_Diag = this.CreateBarButtonItemWithTag(UserInterface.Popup_Diagnosis, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Open_Hardware_Config_Diagnosis);
                    button_Diag.Glyph = global::SolsaVel.ProjectTreeManager.Core.Properties.Resources.report_16x16;
                    cmdHWConfig.AddItem(button_Diag);
                }

                // The submenu is added to the links only after all of its items have been
                // attached.
                this._barItemLinks.Add(cmdHWConfig);

                // IO-Link is a top-level popup item placed after the submenu, not an entry inside
                // it.
                if (IsSupportDiag_IOLINK)
                {
                    var glyph = global::SolsaVel.ProjectTreeManager.Core.Properties.Resources.ioLink_16x16;
                    AddButtonItemToPopupMenu_AS("IO-Link", BarButtonActionType.Open_IO_LINK, icon: glyph);
                }
            }

        }

        /// <summary>
        /// The set of items depends on the module's role. A main module only gets Paste, and only
        /// when a paste is possible. A group master gets an optional Paste plus Delete. Every other
        /// module gets Cut, Copy, an optional Paste, Delete and a Replace submenu with same-type
        /// and all-types entries.
        /// </summary>
        private void UiState_Design_Paste(ModuleBase moduleBase, BarManager barManager)
        {
            //判斷是否可以Paste
            bool IsPaste = this.CanPasteModule(moduleBase);

            if (moduleBase.IsMainModule)
            {
                //若為MainModule，則不能剪下
                if (IsPaste)
                {
                    this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Paste, BarButtonActionType.Paste_Module, beginGroup: true);
                }
                return;
            }

            // Delete's positional beginGroup argument is !IsPaste. If Paste is absent, Delete
            // starts the group, so the separator stays at the top of this block either way.
            if (moduleBase.IsGroupMaster)
            {
                //貼上
                if (IsPaste) this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Paste, BarButtonActionType.Paste_Module, beginGroup: true);
                //刪除
                this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Delete, BarButtonActionType.Delete_Module, !IsPaste);
                return;
            }

            //剪下
            this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Cut, BarButtonActionType.Cut_Module, beginGroup: true);
            //複製
            this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Copy, BarButtonActionType.Copy_Module);
            //貼上
            if (IsPaste) this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Paste, BarButtonActionType.Paste_Module);
            //刪除
            this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Delete, BarButtonActionType.Delete_Module);

            //置換
            BarSubItem cmdModuleReplace = new BarSubItem(barManager, UserInterface.Popup_Replace);
            BarButtonItem button_ModuleReplace_SameType = this.CreateBarButtonItemWithTag(UserInterface.Popup_SameType, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Replace_Module_SameType);
            BarButtonItem button_ModuleReplace_AllTypes = this.CreateBarButtonItemWithTag(UserInterface.Popup_AllTypes, this.BarButtonItem_ItemClick, tag: BarButtonActionType.Replace_Module_AllTypes);
            cmdModuleReplace.AddItem(button_ModuleReplace_SameType);
            cmdModuleReplace.AddItem(button_ModuleReplace_AllTypes);

            this._barItemLinks.Add(cmdModuleReplace);
        }

        /// <summary>
        /// The value returned by the node operator's PasteDevice for this rack and module is used
        /// as the answer to whether pasting is possible. Main modules and group masters use
        /// FollowGroupMaster, and all other modules use FollowSlave.
        /// </summary>
        private bool CanPasteModule(ModuleBase moduleBase)
        {
            AppendDirection appendDirection;
            if (moduleBase.IsGroupMaster || moduleBase.IsMainModule)
            {
                appendDirection = AppendDirection.FollowGroupMaster;
            }
            else
            {
                appendDirection = AppendDirection.FollowSlave;
            }
            // The remaining arguments are left at their defaults. Reading .Result blocks menu
            // construction until the returned task completes.
            var b = Station.GetNodeOperatorAS(NodeId).PasteDevice(RackId, ModuleId, default, appendDirection, default).Result;
            return b;
        }

        /// <summary>
        /// The main module of the master node gets Run and Stop, and nothing else is added for it.
        /// Other modules get Module State only when the module is in recovery, safe or upgrade mode
        /// and IsModuleStateReportEnable also returns true.
        /// </summary>
        private void UiState_Runtime_Detail(ModuleBase moduleBase, BarManager barManager)
        {
            //CPU Only
            if (Station.GetNodeOperatorAS(NodeId).Node.IsMasterNode() && moduleBase.IsMainModule)
            {
                //Run
                this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Run, BarButtonActionType.Online_Set_To_Run, beginGroup: true, icon: Resources.checkbox_16x16);
                //Stop
                this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_Stop, BarButtonActionType.Online_Set_To_Stop, false, icon: Resources.close_16x16);
                return;
            }

            if (moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.RecoveryMode || moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.SafeMode || moduleBase.FieldBus.HardwareConfiguration.ModuleState == ModuleState.UpgradeMode)
            {
                // Both conditions must hold. For example, a module in SafeMode whose
                // DetailModuleType is MixNone gets the item, but the same module with any type
                // other than Unknown, MixNone or PowerOnlyNone does not.
                if (IsModuleStateReportEnable(moduleBase))
                {
                    this.AddButtonItemToPopupMenu_AS(UserInterface.Popup_ModuleState, BarButtonActionType.Online_Module_State, beginGroup: true, icon: Resources.report_16x16);
                }
            }
        }

        /// <summary>
        /// Returns true only for the Unknown, MixNone and PowerOnlyNone detail module types.
        /// </summary>
        private static bool IsModuleStateReportEnable(ModuleBase moduleBase)
        {
            return
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.Unknown ||
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.MixNone ||
                moduleBase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.PowerOnlyNone;
        }
    }

    /// <summary>
    /// A read-only payload for Notify_BarButtonClick, filled from the clicked node's station,
    /// action tag and ids. It does not derive from EventArgs.
    /// </summary>
    public class BarButtonEventArgs
    {
        public BarButtonEventArgs(StationBase stationBase, BarButtonActionType barButtonActionType, Guid nodeId, Guid rackId, Guid moduleId)
        {
            StationBase = stationBase;
            BarButtonActionType = barButtonActionType;
            NodeId = nodeId;
            RackId = rackId;
            ModuleId = moduleId;
        }

        public BarButtonActionType BarButtonActionType { get; }
        public StationBase StationBase { get; }
        public Guid NodeId { get; }
        public Guid RackId { get; }
        public Guid ModuleId { get; }
    }
}
