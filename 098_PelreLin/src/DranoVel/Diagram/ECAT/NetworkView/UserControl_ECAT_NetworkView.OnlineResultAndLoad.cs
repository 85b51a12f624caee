/*
 * Turns an online status report into the run and error LED states and messages shown on the
 * EtherCAT master node and each device node. It also hooks up the view's events and the shared
 * edit and communication click delegates on Load, and undoes them and disposes the diagram items
 * in Dispose. Alignment lays the header items out in a row and places the scope container below
 * them. Each subscription that Load adds is removed again in Dispose, so a handler added to Load
 * needs a matching removal there. UpdateOnlineResult checks four cases in a fixed order: compare
 * failed, master not initialized, master status bad, then all healthy.
 */
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    using System;
    using System.Linq;
    using System.Text;
    using Obledex.Diagram.Base.NetworkView;
    using SolsaVel.Common.Utility;
    using SolsaVel.Define.Project;
    using PelreLin.DranoVel.Network.EtherCAT;
    using PelreLin.DranoVel.Network.EtherCAT.Communication;
    using PelreLin.DranoVel.UIFramework;
    using UiComponent;

    public sealed partial class UserControl_ECAT_NetworkView : NetworkViewBase, ICaption
    {
        /// <summary>
        /// Each early-return branch below handles one case, and the first case that matches decides
        /// every light. A null report throws before any node is touched.
        /// </summary>
        public void UpdateOnlineResult(OnlineModuleInfo onlineModuleInfo)
        {
            if (onlineModuleInfo == null)
            {
                throw new ArgumentNullException(nameof(onlineModuleInfo));
            }

            // Only the compare error text depends on the UI being online; the LED states below are
            // rewritten whatever UiState is.
            if (UiState == UiState.Online)
            {
                SetCompareErrorMessage(onlineModuleInfo.OnlineCompareResult);
            }

            // The error text comes from a resource key built from ErrorCode as four uppercase hex
            // digits; for example, ErrorCode 26 looks up "COM_ECAT_ONLINE_ERROR_0X001A". The
            // message puts the station id line before the error line, and the master is left
            // blinking with a red error light.
            void OnMasterInitializedError(NodeInfo_ECAT_Master master)
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.Append($"<b>{UIFrameworkManager.LanguageManager.GetString("NWC_STATIONID")}:</b> ")
                    .Append(onlineModuleInfo.StationID).AppendLine()
                    .Append($"<b>{EcatErrorLedLightState.Red}:</b> ").Append(UIFrameworkManager.LanguageManager.
                        GetString($"COM_ECAT_ONLINE_ERROR_0X{onlineModuleInfo.ErrorCode:X4}"));

                master.RunLightState = EcatRunLedLightState.Blink;
                master.ErrorLightState = EcatErrorLedLightState.Red;
                master.ErrorMessage = stringBuilder.ToString();
            }

            // Same two-line message layout as the master error, but it uses the device's own
            // station address and a fixed disconnect text, and turns the run light off.
            void OnSlaveDisconnectedError(NodeInfo_ECAT_DeviceBase deviceBase)
            {
                var stringBuilder = new StringBuilder();
                stringBuilder.Append($"<b>{UIFrameworkManager.LanguageManager.GetString("NWC_STATIONID")}:</b> ")
                    .Append(deviceBase.Information.StationAddress).AppendLine()
                    .Append($"<b>{EcatErrorLedLightState.Red}:</b> ")
                    .Append(UIFrameworkManager.LanguageManager.GetString("COM_DISCONNECT"));

                deviceBase.RunLightState = EcatRunLedLightState.Off;
                deviceBase.ErrorLightState = EcatErrorLedLightState.Red;
                deviceBase.ErrorMessage = stringBuilder.ToString();
            }

            // A failed comparison clears all lights and messages on the master and on every
            // device, so no stale online state stays visible.
            if (!onlineModuleInfo.OnlineCompareResult)
            {
                Network.MasterNode.RunLightState = EcatRunLedLightState.Off;
                Network.MasterNode.ErrorLightState = EcatErrorLedLightState.Off;
                Network.MasterNode.ErrorMessage = string.Empty;

                foreach (var item in Network.Nodes.OfType<NodeInfo_ECAT_DeviceBase>())
                {
                    item.RunLightState = EcatRunLedLightState.Off;
                    item.ErrorLightState = EcatErrorLedLightState.Off;
                    item.ErrorMessage = string.Empty;
                }

                return;
            }

            // The master is still initializing: it blinks with a fixed English text, and every
            // device is shown off.
            if (!onlineModuleInfo.IsMasterInitial)
            {
                Network.MasterNode.RunLightState = EcatRunLedLightState.Blink;
                Network.MasterNode.ErrorLightState = EcatErrorLedLightState.Off;
                Network.MasterNode.ErrorMessage = "Master Initialization";
                foreach (var item in Network.Nodes.OfType<NodeInfo_ECAT_DeviceBase>())
                {
                    item.RunLightState = EcatRunLedLightState.Off;
                    item.ErrorLightState = EcatErrorLedLightState.Off;
                    // The message is the name of the run state just assigned, so it depends on the
                    // assignment above coming first.
                    item.ErrorMessage = item.RunLightState.ToString();
                }

                return;
            }

            // The master reports a fault. The fault position StationID splits the devices into
            // three groups by their station address.
            if (!onlineModuleInfo.MasterStatus)
            {
                OnMasterInitializedError(Network.MasterNode);

                foreach (var item in Network.Nodes.OfType<NodeInfo_ECAT_DeviceBase>())
                {
                    // Devices with no entry in SlaveStatus are skipped and keep whatever lights
                    // they had before.
                    if (!onlineModuleInfo.SlaveStatus.TryGetValue(item.Information.StationAddress, out var isSlaveOk))
                    {
                        continue;
                    }

                    // For example, with StationID 3 and devices 1 to 4: device 3 is shown
                    // disconnected here, device 4 is switched off below, and devices 1 and 2
                    // follow their own reported flag.
                    if (item.Information.StationAddress == onlineModuleInfo.StationID)
                    {
                        OnSlaveDisconnectedError(item);
                        continue;
                    }

                    // Devices past the fault station are shown off whatever their reported flag
                    // says.
                    if (item.Information.StationAddress > onlineModuleInfo.StationID)
                    {
                        item.RunLightState = EcatRunLedLightState.Off;
                        item.ErrorLightState = EcatErrorLedLightState.Off;
                        item.ErrorMessage = item.RunLightState.ToString();
                        continue;
                    }

                    if (isSlaveOk)
                    {
                        item.RunLightState = EcatRunLedLightState.Green;
                        item.ErrorLightState = EcatErrorLedLightState.Off;
                        item.ErrorMessage = item.RunLightState.ToString();
                        continue;
                    }

                    item.RunLightState = EcatRunLedLightState.Off;
                    item.ErrorLightState = EcatErrorLedLightState.Off;
                    item.ErrorMessage = item.RunLightState.ToString();
                }

                return;
            }

            // The healthy path: the master is green, and each listed device is green or shown
            // disconnected according to its flag.
            Network.MasterNode.RunLightState = EcatRunLedLightState.Green;
            Network.MasterNode.ErrorLightState = EcatErrorLedLightState.Off;
            Network.MasterNode.ErrorMessage = Network.MasterNode.RunLightState.ToString();
            foreach (var item in Network.Nodes.OfType<NodeInfo_ECAT_DeviceBase>())
            {
                if (!onlineModuleInfo.SlaveStatus.TryGetValue(item.Information.StationAddress, out var isSlaveOk))
                {
                    continue;
                }

                if (isSlaveOk)
                {
                    item.RunLightState = EcatRunLedLightState.Green;
                    item.ErrorLightState = EcatErrorLedLightState.Off;
                    item.ErrorMessage = item.RunLightState.ToString();
                }
                else
                {
                    OnSlaveDisconnectedError(item);
                }
            }
        }

        /// <summary>
        /// Every handler hooked up in Load or elsewhere is detached before the items are disposed
        /// and the base is disposed. After that a full garbage collection is forced.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            ProjectInfo.AutoTestModeChanged -= EtherCATProjectInfo_AutoTestModeChanged;

            barEditItemStationList.DataBindings.Clear();
            _diagramPanZoomHelper.Dispose();
            diagramControl.PanAndZoom = null;

            var network = Network;
            network.Slaves.CollectionChanged -= EcatSlavesNode_CollectionChanged;
            network.MasterNode.PropertyChanged -= MasterNode_PropertyChanged;
            network.HotConnectStatusChanged -= HotConnectStatusChanged;
            network.NodeReconnectedEvent -= NodeReconnectedEvent;

            // Only device nodes with slot info had the slot-module handler attached. This loop
            // must run before the cache list is emptied further down.
            foreach (var review in _diagramContainerNodeCacheList)
            {
                if (!(review.NodeInfo is NodeInfo_ECAT_DeviceBase nodeInfo) || !nodeInfo.HasSlotsInfo)
                {
                    continue;
                }

                nodeInfo.Slots.SlotHasModuleList.CollectionChanged -= RtuSlotHasModuleList_CollectionChanged;
            }

            GetScopeContainer()?.Clear();

            barCheckPointTool.CheckedChanged -= BarCheckActiveTool_CheckedChanged;
            barCheckPanTool.CheckedChanged -= BarCheckActiveTool_CheckedChanged;

            barButtonItemScan.ItemClick -= BarButtonItemScan_ItemClick;
            barButtonItem_ClearAllTag.ItemClick -= BarButtonItemClearAllTag_ItemClick;
            barButtonItem_Tag.ItemClick -= BarButtonItem_Tag_ItemClick;
            barButtonItemClearNode.ItemClick -= BarButtonItemClearNode_ItemClick;

            // Delegate.Remove matches by target and method, so a new delegate for the same method
            // removes the one combined in Load. Other handlers on the shared PerformClick stay in
            // place.
            Edit.Delete.PerformClick = (Func<bool>)Delegate.Remove(Edit.Delete.PerformClick, new Func<bool>(DeleteClickEvent));
            Edit.Cut.PerformClick = (Func<bool>)Delegate.Remove(Edit.Cut.PerformClick, new Func<bool>(CutClickEvent));
            Edit.Copy.PerformClick = (Func<bool>)Delegate.Remove(Edit.Copy.PerformClick, new Func<bool>(CopyClickEvent));
            Edit.Paste.PerformClick = (Func<bool>)Delegate.Remove(Edit.Paste.PerformClick, new Func<bool>(PasteClickEvent));

            Communication.Upload.PerformClick = (Func<bool>)Delegate.Remove(Communication.Upload.PerformClick, new Func<bool>(UploadClickEvent));
            Communication.Download.PerformClick = (Func<bool>)Delegate.Remove(Communication.Download.PerformClick, new Func<bool>(DownloadClickEvent));
            Communication.Scan.PerformClick = (Func<bool>)Delegate.Remove(Communication.Scan.PerformClick, new Func<bool>(ScanClickEvent));

            diagramControl.SelectionChanged -= DiagramControl_SelectionChanged;
            // ToList takes a snapshot, because removing from Items while enumerating it directly
            // would change the collection under the loop.
            foreach (var item in diagramControl.Items.ToList())
            {
                item.Dispose();
                diagramControl.Items.Remove(item);
            }

            // The cached containers are disposed through a copy before the list itself is cleared.
            foreach (var diagramItem in _diagramContainerNodeCacheList.ToList())
            {
                diagramItem.Dispose();
            }

            _diagramContainerNodeCacheList.Clear();

            diagramControl.SelectionChanged -= DiagramControl_SelectionChanged;
            diagramControl.AddingNewItem -= DiagramControl_AddingNewItem;
            diagramControl.CustomCursor -= DiagramControl_CustomCursor;
            diagramControl.CustomDrawItem -= DiagramControl_CustomDrawItem;
            diagramControl.CustomDrawBackground -= DiagramControl_CustomDrawBackground;
            diagramControl.KeyDown -= DiagramControl_KeyDown;
            diagramControl.MouseClick -= DiagramControl_MouseClick;
            diagramControl.MouseDoubleClick -= DiagramControl_MouseDoubleClick;
            diagramControl.MouseDown -= DiagramControl_MouseDown;
            diagramControl.MouseMove -= DiagramControl_MouseMove;
            diagramControl.MouseUp -= DiagramControl_MouseUp;
            diagramControl.CustomKeyDownEvent = null;
            diagramControl.CustomKeyUpEvent = null;
            diagramControl.Dispose();

            _userControl_EditArea.Dispose();

            Load -= UserControl_ECAT_NetworkView_Load;
            // The designer components are disposed only when disposing is true; the unhooking
            // above runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
            GC.Collect();
        }

        /// <summary>
        /// Load subscribes to the network's master, slave-list, hot-connect and reconnect events.
        /// It appends this view's handlers to the shared click delegates with Delegate.Combine, so
        /// handlers already there are kept. It then redraws and passes the current focus to the
        /// edit area.
        /// </summary>
        private void UserControl_ECAT_NetworkView_Load(object sender, EventArgs e)
        {
            Network.MasterNode.PropertyChanged += MasterNode_PropertyChanged;

            Network.Slaves.CollectionChanged += EcatSlavesNode_CollectionChanged;
            Network.HotConnectStatusChanged += HotConnectStatusChanged;
            Network.NodeReconnectedEvent += NodeReconnectedEvent;

            Edit.Delete.PerformClick = (Func<bool>)Delegate.Combine(Edit.Delete.PerformClick, new Func<bool>(DeleteClickEvent));
            Edit.Cut.PerformClick = (Func<bool>)Delegate.Combine(Edit.Cut.PerformClick, new Func<bool>(CutClickEvent));
            Edit.Copy.PerformClick = (Func<bool>)Delegate.Combine(Edit.Copy.PerformClick, new Func<bool>(CopyClickEvent));
            Edit.Paste.PerformClick = (Func<bool>)Delegate.Combine(Edit.Paste.PerformClick, new Func<bool>(PasteClickEvent));

            Communication.Upload.PerformClick = (Func<bool>)Delegate.Combine(Communication.Upload.PerformClick, new Func<bool>(UploadClickEvent));
            Communication.Download.PerformClick = (Func<bool>)Delegate.Combine(Communication.Download.PerformClick, new Func<bool>(DownloadClickEvent));
            Communication.Scan.PerformClick = (Func<bool>)Delegate.Combine(Communication.Scan.PerformClick, new Func<bool>(ScanClickEvent));

            Redraw(false);

            _userControl_EditArea.UpdateFocus(CurrentFocus);
        }

        /// <summary>
        /// A running right edge (nextNodeLeft) and the lowest bottom seen so far (nextNodeTop)
        /// place the header items left to right. The logo and the scope are used without a null
        /// check, so both must exist in the diagram.
        /// </summary>
        private void Alignment()
        {
            var nextNodeTop = 0F;
            var nextNodeLeft = 0F;

            // scope stays null if GetScopeContainer returns something other than a
            // DiagramContainer_Scope.
            DiagramContainer_Scope scope = null;
            if (GetScopeContainer() is DiagramContainer_Scope scopeContainer)
            {
                scope = scopeContainer;
            }
            var logo = diagramControl.Items.OfType<DiagramShape_Logo>().FirstOrDefault();
            logo.X = DiagramParameters.DIAGRAM_LEFT_TOP_RESERVE_SPACE;
            logo.Y = DiagramParameters.DIAGRAM_TOP_RESERVE_SPACE + DiagramParameters.CONTAINER_MESSAGE_DISTANCE;
            nextNodeLeft = logo.X + logo.Width;
            nextNodeTop = Math.Max(nextNodeTop, logo.Y + logo.Height);

            var highlightPrompt = diagramControl.Items.OfType<DiagramContainer_PortPrompt>().FirstOrDefault();
            if (highlightPrompt != null)
            {
                // Each prompt starts two message distances to the right of the previous item's
                // right edge.
                highlightPrompt.X = nextNodeLeft + (DiagramParameters.CONTAINER_MESSAGE_DISTANCE * 2);
                highlightPrompt.Y = DiagramParameters.DIAGRAM_TOP_RESERVE_SPACE;
                nextNodeLeft = highlightPrompt.X + highlightPrompt.Width;
                nextNodeTop = Math.Max(nextNodeTop, highlightPrompt.Y + highlightPrompt.Height);
            }

            var onlinePrompt = diagramControl.Items.OfType<DiagramContainer_OnlinePrompt>().FirstOrDefault();
            // The online prompt is only positioned while the UI is online; otherwise it is left
            // where it was and does not move the cursor.
            if (onlinePrompt != null && UiState == UiState.Online)
            {
                onlinePrompt.X = nextNodeLeft + (DiagramParameters.CONTAINER_MESSAGE_DISTANCE * 2);
                onlinePrompt.Y = DiagramParameters.DIAGRAM_TOP_RESERVE_SPACE;
                nextNodeLeft = onlinePrompt.X + onlinePrompt.Width;
                nextNodeTop = Math.Max(nextNodeTop, onlinePrompt.Y + onlinePrompt.Height);
            }

            var warningMessage = diagramControl.Items.OfType<DiagramContainer_WarningMessageScope>().FirstOrDefault();
            if (warningMessage != null)
            {
                // The warning message gets a wider gap of three distances and is aligned to the
                // message distance from the top, not the reserved top space.
                warningMessage.X = nextNodeLeft + (DiagramParameters.CONTAINER_MESSAGE_DISTANCE * 3);
                warningMessage.Y = DiagramParameters.CONTAINER_MESSAGE_DISTANCE;
                nextNodeLeft = warningMessage.X + warningMessage.Width;
                nextNodeTop = Math.Max(nextNodeTop, warningMessage.Y + warningMessage.Height);
            }

            // The scope starts at least two logo heights below the logo's top. For example, with
            // logo Y 30 and height 40, the floor is 110; if a prompt ends at 120, 120 is used, and
            // the scope Y is that plus the top reserve.
            nextNodeTop = Math.Max(nextNodeTop, logo.Y + (logo.Height * 2));
            scope.Y = nextNodeTop + DiagramParameters.DIAGRAM_TOP_RESERVE_SPACE;
            scope.X = logo.X;

            // The scope's own AlignmentForExtraCall runs only after its position is set.
            scope.AlignmentForExtraCall();
        }
    }
}
