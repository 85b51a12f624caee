/*
 * Switches an AS-series device view between online and offline and keeps the diagram in step with
 * the device model. Online validates the connection settings and refuses while an earlier online
 * task is still running. It then asks whether a hardware-configuration download is needed, brings
 * the modules online and locks parameters; Offline undoes these steps on the diagram control's
 * thread. Subscriptions chain downward: node events subscribe a rack's events when a rack is
 * added, and rack events subscribe module events as modules appear. Each successful subscription
 * pushes its unsubscribe action onto the front of _deferredUnsubscribeAction. The remaining
 * helpers map diagram items to their module containers, move the selection and highlight, and
 * restack racks vertically.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.ProductList;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AS.DeviceView
{
    public sealed partial class UserControl_AS_DeviceView : DeviceViewBase, ISkinChangeable
    {
        #region Methods

        #region Public Override Methods

        /// <summary>
        /// Returns true only after every stage succeeds. Once the splash screen is up, a failing
        /// stage puts the UI back into the Offline state, closes the splash and returns false.
        /// </summary>
        public override bool Online()
        {
            // Only the validity flag is used. An invalid setting logs a warning and raises the
            // request to open the communication settings before anything else happens.
            var (isValid, msg) = _nodeOperatorAS.ConnectorSetting.IsSettingValid();
            if (!isValid)
            {
                Log.Write(Level.Warn, Message.InvalidCommunicationSetting);
                base.RaiseNotify_OpenCommunicationSetting();
                return false;
            }

            // A task that exists and has not completed means an earlier switch is still in
            // progress, so this call backs out rather than overlapping it. A null or finished task
            // lets it continue.
            if (_onlineTask != null && !_onlineTask.IsCompleted)
            {
                Log.Write(Level.Warn, Message.WaitOffline);
                return false;
            }
            MySplashScreenManager.ShowForm(Message.WaitOnline); // 開啟 [請稍後] 對話盒

            // The return value says whether the check itself succeeded. Whether a download is
            // needed comes back through the out parameter and is handed to OnlineModule.
            if (!IsNeedToDownloadBeforeOnline(out bool isNeedToDownload))
            {
                SetUiState(UiState.Offline, true);
                MySplashScreenManager.CloseForm(); // 關閉 [請稍後] 對話盒

                return false;
            }

            if (!OnlineModule(isNeedToDownload))
            {
                SetUiState(UiState.Offline, true);
                MySplashScreenManager.CloseForm(); // 關閉 [請稍後] 對話盒

                return false;
            }

            // These steps run only after OnlineModule succeeded. The online flag and UI state are
            // set first, then the redraw, parameter lock and selection of the main module follow.
            _nodeOperatorAS.SetOnlineMode(true);
            SetUiState(UiState.Online, true);
            Redraw(false);
            _nodeOperatorAS.LockParameter();
            FocusModule(_nodeOperatorAS.GetMainModuleBase().Id);
            return true;
        }

        /// <summary>
        /// Control.Invoke runs the steps on the diagram control's thread and blocks until they
        /// finish. Online mode is cleared before the redraw and the modules go offline, then
        /// parameters are unlocked, the reverse of the locking done in Online.
        /// </summary>
        public override void Offline()
        {
            try
            {
                diagramControl.Invoke(new Action(() =>
                {
                    _nodeOperatorAS.SetOnlineMode(false);
                    Redraw(false);
                    OfflineModule();
                    _nodeOperatorAS.UnlockParameter();
                }));
            }
            catch
            {
            }
        }

        #endregion Public Override Methods

        #region Private Methods

        /// <summary>
        /// The name is trimmed and tested with ordinal, case-sensitive Contains. The two flags are
        /// set independently from separate substring lists, and both stay false for any other name.
        /// For example, "AS-F232 " sets only isFunctionCardSlot. deviceName must not be null
        /// because Trim is called on it.
        /// </summary>
        private void IsFunctionCard(string deviceName, out bool isFunctionCardBox, out bool isFunctionCardSlot)
        {
            isFunctionCardBox = false;
            isFunctionCardSlot = false;
            deviceName = deviceName.Trim();
            if (deviceName.Contains("AS-FEN02") ||
                deviceName.Contains("AS-FPFN02") ||
                deviceName.Contains("AS-FOPC02") ||
                deviceName.Contains("AS-FFTP01") ||
                deviceName.Contains("AS-FECAT"))
            {
                isFunctionCardBox = true;
            }

            if (deviceName.Contains("AS-F232") ||
                deviceName.Contains("AS-F422") ||
                deviceName.Contains("AS-F485") ||
                deviceName.Contains("AS-F2AD") ||
                deviceName.Contains("AS-F2DA") ||
                deviceName.Contains("AS-FCOPM"))
            {
                isFunctionCardSlot = true;
            }
        }

        /// <summary>
        /// The view controller is built from the block, product type, same-type flag and a snapshot
        /// of the current product list. If the form reports that nothing needs replacing, the
        /// dialog is never shown.
        /// </summary>
        private void SameTypeToolStripMenuItem_Click(SolsaVel.ProjectFile.V0008.BuildingBlock block, ProductType productType, bool isSameType)
        {
            var viewModel = new Form_ReplaceDevice_ViewControllerAS(base._nodeInfoShell, block, productType, isSameType, _userControl_ProductList.ProdList.ToList());
            Form_ReplaceDevice form = new Form_ReplaceDevice(viewModel);
            if (!form.IsNeedReplace)
            {
                return;
            }

            if (form.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    MySplashScreenManager.ShowForm(string.Empty);
                    // The last argument is true only for Module or Remote product types. The
                    // finally block closes the splash even if ReplaceModule throws.
                    ReplaceModule(block, form.ReplaceNode.DeviceId, form.ReplaceNode.Text, form.checkEditReplaceAll.Checked, productType == ProductType.Module || productType == ProductType.Remote);
                }
                finally
                {
                    MySplashScreenManager.CloseForm(); // 關閉 [請稍後] 對話盒
                }
            }
        }

        /// <summary>
        /// _canSelectionChanged is a plain gate: RegisterSelectionChanged opens it and
        /// UnregisterSelectionChanged closes it.
        /// </summary>
        private bool CanSelectionChanged()
        {
            return _canSelectionChanged;
        }

        private void RegisterSelectionChanged()
        {
            _canSelectionChanged = true;
        }

        private void UnregisterSelectionChanged()
        {
            _canSelectionChanged = false;
        }

        /// <summary>
        /// Climbs the parent chain by a fixed depth that depends on the item type. Module images,
        /// function-card box containers and lights sit one level below the module container. Box
        /// images and slot containers sit two levels below, and slot images three. Any other item
        /// is returned only if it is itself a module container, and a null item gives null. For
        /// example, a slot image goes to its slot container, then the box container, then the
        /// module container.
        /// </summary>
        private DiagramContainer_Module_As GetDcModule(DiagramItem item)
        {
            if (item == null)
            {
                return null;
            }

            if (item is DiagramImage_Module)
            {
                return item.ParentItem as DiagramContainer_Module_As;
            }
            else if (item is DiagramContainer_FunctionCardBox)
            {
                return item.ParentItem as DiagramContainer_Module_As;
            }
            else if (item is DiagramImage_FunctionCardBox)
            {
                return item.ParentItem.ParentItem as DiagramContainer_Module_As;
            }
            else if (item is DiagramContainer_FunctionCardSlot)
            {
                return item.ParentItem.ParentItem as DiagramContainer_Module_As;
            }
            else if (item is DiagramImage_FunctionCardSlot)
            {
                return item.ParentItem.ParentItem.ParentItem as DiagramContainer_Module_As;
            }
            else if (item is DiagramImage_Light)
            {
                return item.ParentItem as DiagramContainer_Module_As;
            }
            else
            {
                return item as DiagramContainer_Module_As;
            }
        }

        /// <summary>
        /// Clears the cancel flag first, so a cancellation left from an earlier attempt does not
        /// carry into this one.
        /// </summary>
        private bool IsNeedToDownloadBeforeOnline(out bool isNeedToDownload)
        {
            _isOnlineCancelled.Value = false;

            // A non-master node counts as a successful check with no download needed.
            if (!_nodeOperatorAS.Node.IsMasterNode()) //是否為master
            {
                isNeedToDownload = false;
                return true;
            }

            // The hardware-configuration packet is the target data. It is compared with the main
            // module's device data under the firmware/DDF version comparison setting from the
            // module's product info.
            SolsaVel.Common.Communication.Protocol.AS.AsSeriesInfo targetData = _nodeOperatorAS.AsPacketHWCONFIGDownload();
            short slaveId = (short)_nodeOperatorAS.ConnectorSetting.SlaveID;

            AsSeriesBusinessLogic service = GetAsSeriesBusinessLogic(this.CurrentFocus.NodeId);
            ModuleBase moduleBase = _nodeOperatorAS.GetMainModuleBase();
            var nodeDeviceData = _nodeOperatorAS.GetAsStructureDeviceDataAndCheck(_nodeOperatorAS.GetMainModuleBase());

            if (!service.CheckNeedToDownloadBeforeOnlineCompare(slaveId,
                                                               nodeDeviceData,
                                                               targetData,
                                                               out isNeedToDownload,
                                                               moduleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo.CompareFirmwareAndDdfVersion))
            {
                // When the comparison fails, the service's last error is logged and false is
                // returned. isNeedToDownload is whatever the service assigned.
                Log.Write(Level.Error, service.LastErrorMessage);
                return false;
            }

            return true;
        }

        private void UpdateRackInfoFocus(SolsaVel.ProjectFile.V0008.BuildingBlock focusElement)
        {
            // The rack info panel is updated only for a block with non-empty node and rack IDs. A
            // null block or an empty Guid leaves the panel unchanged.
            if (focusElement != null && focusElement.NodeId != default && focusElement.RackId != default)
            {
                userControl_DdfRackInfo.UpdateFocus(focusElement);
            }
        }

        private void FocusModule(Guid moduleId)
        {
            // FirstOrDefault yields null when no drawn container has this module ID, and that null
            // is what SelectItem receives.
            var target = diagramControl.GetAllDiagramItem<DiagramContainer_Module_As>().FirstOrDefault(x => x.ModuleId == moduleId);
            diagramControl.SelectItem(target);
        }

        private AsSeriesBusinessLogic GetAsSeriesBusinessLogic(Guid nodeId)
        {
            return _nodeOperatorAS.GetAsSeriesBusinessLogic();
        }

        /// <summary>
        /// Rack additions and removals on the node drive changes to the diagram. An unsubscribe
        /// action is queued only when Subscribe returns true, so a subscription that never took
        /// effect is never undone later.
        /// </summary>
        private void SubscribeNodeEvent(Guid nodeId)
        {
            var node = _nodeOperatorAS.Node;
            var nodeInfoNotify = node.NodeInfoNotify;
            // The queued unsubscribe actions reach the notifier only through this weak reference.
            // If the notifier has already been collected, the unsubscribe is skipped.
            var weakNodeInfoNotify = new WeakReference<INodeInfoNotify>(nodeInfoNotify);

            // AddedRackNotify 時會把 rack 通知捨去後續的工作
            Action<AddedRackEventArgs> modifyAction = addedRackArgs =>
            {
                // Rack-level subscription touches diagram items, so it is routed through
                // SafeInvoke on diagramControl.
                diagramControl.SafeInvoke((MethodInvoker)(() =>
                {
                    SubscribeRackEvent(nodeId, addedRackArgs.RackId);
                }));
            };
            if (nodeInfoNotify.AddedRackNotify.Subscribe(this, modifyAction))
            {
                _deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out var nodeInfoNotify))
                    {
                        nodeInfoNotify.AddedRackNotify.Unsubscribe(this);
                    }
                });
            }

            // RemovedRackNotify 時會把 rack 通知捨去後續的工作
            Action<RemovedRackEventArgs> removedAction = (args) =>
            {
                diagramControl.SafeInvoke((MethodInvoker)(() =>
                {
                    // EndUpdate sits in finally so the control leaves update mode even if a
                    // removal step throws.
                    diagramControl.BeginUpdate();
                    try
                    {
                        // 移除 DcVirtualRack
                        var removedList = diagramControl.Items.OfType<DiagramContainer_VirtualRack>()
                                                              .Where(x => x.RackId == args.RackId)
                                                              .ToList();
                        foreach(var removed in removedList)
                        {
                            diagramControl.Items.Remove(removed);
                        }

                        // Restacks the remaining racks to close the vertical gap left by the
                        // removed one, before remote connections are redrawn and rack names
                        // refreshed.
                        ReAlignAllRack();

                        DrawRemoteModuleConnection(this.CurrentFocus.NodeId);

                        // A snapshot is taken again so RefreshRackName runs over a fixed set of
                        // rack containers.
                        foreach(var t in diagramControl.Items.OfType<DiagramContainer_VirtualRack>().ToList())
                            t.RefreshRackName();
                    }
                    finally
                    {
                        diagramControl.EndUpdate();
                    }
                }));
            };
            if (nodeInfoNotify.RemovedRackNotify.Subscribe(this, removedAction))
            {
                _deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out var nodeInfoNotify))
                    {
                        nodeInfoNotify.RemovedRackNotify.Unsubscribe(this);
                    }

                });
            }
        }

        /// <summary>
        /// Subscribes the rack's four module notifications, each handled on the diagram thread and
        /// each queuing its own unsubscribe. Adding the first module creates the rack's group
        /// container and subscribes every module now in the rack. Append, remove and insert then
        /// edit the existing rack container.
        /// </summary>
        private void SubscribeRackEvent(Guid nodeId, Guid rackId)
        {
            var virtualRack = _nodeOperatorAS.GetVirtualRackNotify(rackId);
            var weakVirtualRackNotify = new WeakReference<IVirtualRackNotify>(virtualRack);

            // AddedFirstModuleNotify 後，且 {AppendedModuleNotify, RemoveModuleNotify, InsertedModuleNotify} 前才會訂閱
            // VirtualRack 的 Module 事件，所以 AddedFirstModuleNotify 時訂閱綁定到 VirtualRack 的 Module 事件
            Action<AddedFirstModuleEventArgs> addFirstModuleAction = (args) =>
            {
                diagramControl.SafeInvoke((MethodInvoker)(() =>
                {
                    diagramControl.BeginUpdate();
                    var dcRack = AddGroup(nodeId, rackId);
                    dcRack.Redraw();

                    // Module events are subscribed for every module the rack holds at the moment
                    // the first-module notification arrives.
                    foreach (var moduleId in _nodeOperatorAS.GetAllModuleId(rackId))
                    {
                        // DcVirtualRack 沒有 Module 時才做 Module 綁定
                        SubscribeModuleEvent(nodeId, rackId, moduleId);
                    }
                    diagramControl.EndUpdate();
                }));
            };
            if (virtualRack.AddedFirstModuleNotify.Subscribe(this, addFirstModuleAction))
            {
                _deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakVirtualRackNotify.TryGetTarget(out var virtualRack))
                    {
                        virtualRack.AddedFirstModuleNotify.Unsubscribe(this);
                    }
                });
            }

            Action<AppendedModuleEventArgs> appendedModuleAction = (args) =>
            {
                diagramControl.SafeInvoke((MethodInvoker)(() =>
                {

                    AppendModule(nodeId, args.RackId, args.ModuleId, args.Direction);
                }));
            };
            if (virtualRack.AppendedModuleNotify.Subscribe(this, appendedModuleAction))
            {
                _deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakVirtualRackNotify.TryGetTarget(out var virtualRack))
                    {
                        virtualRack.AppendedModuleNotify.Unsubscribe(this);
                    }
                });
            }

            Action<RemoveModuleEventArgs> removedModuleAction = (args) =>
            {
                diagramControl.SafeInvoke((MethodInvoker)(() =>
                {
                    diagramControl.BeginUpdate();
                    // A rack container matching both the node ID and the event's rack ID is
                    // expected to be on the diagram already.
                    var dcVirtualRack = diagramControl.Items
                                                      .OfType<DiagramContainer_VirtualRack>()
                                                      .FirstOrDefault(x => (x.NodeId == nodeId) && (x.RackId == args.RackId));
                    dcVirtualRack.RemoveModule(args.ModuleId);
                    diagramControl.EndUpdate();
                }));
            };
            if (virtualRack.RemoveModuleNotify.Subscribe(this, removedModuleAction))
            {
                _deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakVirtualRackNotify.TryGetTarget(out var virtualRack))
                    {
                        virtualRack.RemoveModuleNotify.Unsubscribe(this);
                    }
                });
            }

            Action<InsertedModuleEventArgs> insertedModuleAction = (args) =>
            {
                diagramControl.SafeInvoke((MethodInvoker)(() =>
                {
                    diagramControl.BeginUpdate();
                    var dcVirtualRack = diagramControl.Items
                                                      .OfType<DiagramContainer_VirtualRack>()
                                                      .FirstOrDefault(x => (x.NodeId == nodeId) && (x.RackId == args.RackId));
                    // The module inserted next to the destination module is selected. Its module
                    // events are subscribed under the rack ID captured when this rack was
                    // subscribed.
                    var dc = dcVirtualRack.InsertModule(args.SrcModuleId, args.DstModuleId, args.Direction);
                    diagramControl.SelectItem(dc);
                    SubscribeModuleEvent(nodeId, rackId, args.SrcModuleId);
                    diagramControl.EndUpdate();
                }));
            };
            if (virtualRack.InsertedModuleNotify.Subscribe(this, insertedModuleAction))
            {
                _deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakVirtualRackNotify.TryGetTarget(out var virtualRack))
                    {
                        virtualRack.InsertedModuleNotify.Unsubscribe(this);
                    }
                });
            }
        }

        /// <summary>
        /// Module notifications come from the module's hardware configuration. Both handlers first
        /// resolve the weak reference and do nothing once the module has been collected.
        /// Unsubscribe passes the same delegate instance used to subscribe, because these calls
        /// take the handler as well as the subscriber.
        /// </summary>
        private void SubscribeModuleEvent(Guid nodeId, Guid rackId, Guid moduleId)
        {
            var moduleBase = _nodeOperatorAS.GetModuleBase(rackId, moduleId);
            var weakModuleBase = new WeakReference<ModuleBase>(moduleBase);

            // 任何功能卡 slot 有任何變動（增、減）時同步連動反應功能卡 slot 到相關元件
            Action<SlotChangedEventArgs> funcionCardSlotChangedAction = slotChangedEventArgs =>
            {
                diagramControl.SafeInvoke((MethodInvoker)(() =>
                {
                    if (weakModuleBase.TryGetTarget(out var moduleBase))
                    {
                        // The module container is looked up by ID on every notification rather
                        // than captured, so the handler acts on whatever container is currently
                        // drawn. After refreshing it, the rack info is updated only if this node
                        // has focus, and remote connections are redrawn.
                        var diagramContainer = GetDcModule(rackId, moduleId);
                        diagramContainer.RefreshHardwrae(slotChangedEventArgs);
                        if (IsCurrentFocus(nodeId))
                        {
                            UpdateRackInfoFocus(CurrentFocus);
                        }

                        DrawRemoteModuleConnection(nodeId);
                    }
                }));
            };

            if (moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, funcionCardSlotChangedAction))
            {
                _deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakModuleBase.TryGetTarget(out var moduleBase))
                    {
                        moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.UnsubscribeSlotChangedNotify(this, funcionCardSlotChangedAction);
                    }
                });
            }

            // 相關連動 toolbar 屬性改變時連動反應到相關元件
            Action relatedToolbarParameterChangedNotify = () =>
            {
                diagramControl.SafeInvoke((MethodInvoker)(() =>
                {
                    if (weakModuleBase.TryGetTarget(out var moduleBase))
                    {
                        var diagramContainer = GetDcModule(rackId, moduleId);
                        // The toolbar-related change is only forwarded to the module's container,
                        // with no redraw of connections here.
                        diagramContainer.OnRelatedToolbarParameterChanged();
                    }
                }));
            };

            if (moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeRelatedToolbarParameterChangedNotify(this, relatedToolbarParameterChangedNotify))
            {
                _deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakModuleBase.TryGetTarget(out var moduleBase))
                    {
                        moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.UnsubscribeRelatedToolbarParameterChangedNotify(this, relatedToolbarParameterChangedNotify);
                    }
                });
            }
        }

        /// <summary>
        /// Collects pre-add placeholders and function-card boxes from every rack, plus slot
        /// containers from boxes of type RackSlotBox, then sets each border to transparent. Slots
        /// inside boxes of any other type are left as they are.
        /// </summary>
        private void ClearAvailableSlots()
        {
            var allDiagramItems = new System.Collections.Generic.List<DiagramItem>();
            foreach (var dcRack in diagramControl.Items.OfType<DiagramContainer_VirtualRack>())
            {
                foreach (var preAdd in dcRack.GetPreAddModuleDiagramImage())
                {
                    allDiagramItems.Add(preAdd);
                }

                foreach (var module in dcRack.GetModules())
                {
                    if (module.FunctionCardBox != null)
                    {
                        allDiagramItems.Add(module.FunctionCardBox);
                        if (module.FunctionCardBox.FunctionCardBoxType == FunctionCardBoxType.RackSlotBox)
                        {
                            foreach (var slot in module.FunctionCardBox.Items.OfType<DiagramContainer_FunctionCardSlot>())
                            {
                                allDiagramItems.Add(slot);
                            }
                        }
                    }
                }
            }

            foreach (var item in allDiagramItems)
            {
                item.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            }
        }

        /// <summary>
        /// Returns the first match in the order tested, or None when no substring matches. For
        /// example, "AS-F2DA " is trimmed and yields AS_F2DA.
        /// </summary>
        private SolsaVel.Define.Enum.FunctionCardSlotType GetFunctionCardSlotType(string deviceName)
        {
            deviceName = deviceName.Trim();
            if (deviceName.Contains("AS-F232"))
            {
                return FunctionCardSlotType.AS_F232;
            }
            else if (deviceName.Contains("AS-F422"))
            {
                return FunctionCardSlotType.AS_F422;
            }
            else if (deviceName.Contains("AS-F485"))
            {
                return FunctionCardSlotType.AS_F485;
            }
            else if (deviceName.Contains("AS-F2AD"))
            {
                return FunctionCardSlotType.AS_F2AD;
            }
            else if (deviceName.Contains("AS-F2DA"))
            {
                return FunctionCardSlotType.AS_F2DA;
            }
            else if (deviceName.Contains("AS-FCOPM"))
            {
                return FunctionCardSlotType.AS_FCOPM;
            }

            return FunctionCardSlotType.None;
        }

        /// <summary>
        /// Sorts racks by Y and places each one directly below the previous one, leaving the first
        /// where it is. For example, racks at Y 0 (height 120), 300 (height 80) and 500 become 0,
        /// 120 and 200.
        /// </summary>
        private void ReAlignAllRack()
        {
            var rackList = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().OrderBy(x => x.Y).ToList();
            for (int i = 1; i < rackList.Count(); i++)
            {
                rackList[i].Y = rackList[i - 1].Y + rackList[i - 1].Height;
            }
        }

        /// <summary>
        /// Moves the selection one step left or right. A null item or any other direction is
        /// ignored.
        /// </summary>
        private void FocusNextModule(DiagramItem diagramItem, AppendDirection direction)
        {
            if (diagramItem == null)
            {
                return;
            }

            if (direction != AppendDirection.Left && direction != AppendDirection.Right)
            {
                return;
            }

            if (diagramItem is DiagramContainer_Module_As dcModule)
            {
                var moduleBase = _nodeOperatorAS.GetModuleBase(dcModule.RackId, dcModule.ModuleId);
                // A non-empty NodeId on the returned block means a neighbouring module exists, so
                // its container in the same rack is selected. Otherwise the rack's pre-add
                // placeholder on that side is selected, if there is one.
                var bis = _nodeOperatorAS.GetNextBuildingBlockByModuleBase(moduleBase, direction);

                // A module container's grandparent is taken to be its virtual rack container.
                var dcVirtualRack = dcModule.ParentItem.ParentItem as DiagramContainer_VirtualRack;
                if (bis.NodeId != default(Guid))
                {
                    var target = dcVirtualRack.GetModule(bis.ModuleId);
                    diagramControl.SelectItem(target);
                }
                else
                {
                    var preAddDc = dcVirtualRack.GetPreAddModuleDiagramImage(direction);
                    if (preAddDc != null)
                    {
                        diagramControl.SelectItem(preAddDc);
                    }
                }
            }
            else if (diagramItem is DiagramImage_PreAddModule preAdd)
            {
                // Moving toward the side a placeholder already sits on does nothing. Moving away
                // from it selects the nearest module.
                if (preAdd.Direction == direction)
                {
                    return;
                }

                var dcVirtualRack = preAdd.ParentItem.ParentItem as DiagramContainer_VirtualRack;
                var target = dcVirtualRack.GetNearestModule(preAdd);
                diagramControl.SelectItem(target);
            }
        }

        /// <summary>
        /// Tracks a single highlighted item in _lastHighLightedItem. The previous border is cleared
        /// first, and the appearance null check guards items that no longer have one. A null item
        /// just clears the highlight and forgets it.
        /// </summary>
        private void Highlight(DiagramItem item)
        {
            if (_lastHighLightedItem != null && _lastHighLightedItem.Appearance != null)
            {
                _lastHighLightedItem.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            }

            if (item == null)
            {
                _lastHighLightedItem = null;
                return;
            }

            item.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
            _lastHighLightedItem = item;
        }

        /// <summary>
        /// Resets every rack's arrow first, so at most one arrow is shown. It then adds one on the
        /// rack that is the destination container's grandparent, if that grandparent is a virtual
        /// rack.
        /// </summary>
        private void AddArrowOnTopLeft(DiagramItem dstModuleContainer)
        {
            foreach (var dcVirtualRack in diagramControl.Items.OfType<DiagramContainer_VirtualRack>())
            {
                dcVirtualRack.ResetArrow();
            }

            if (dstModuleContainer != null && dstModuleContainer.ParentItem.ParentItem is DiagramContainer_VirtualRack)
            {
                (dstModuleContainer.ParentItem.ParentItem as DiagramContainer_VirtualRack).AddArrowOnTopLeft(dstModuleContainer);
            }
        }

        /// <summary>
        /// Returns null when the rack has no main module in the model, or when that module has no
        /// drawn container.
        /// </summary>
        private DiagramContainer_Module_As GetDcRackMainModule(Guid nodeId, Guid rackId)
        {
            var rackFirstModuleBase = _nodeOperatorAS.GetRackMainModuleBase(rackId);
            if (rackFirstModuleBase == null)
            {
                return null;
            }

            return GetDcModule(rackId, rackFirstModuleBase.Id);
        }

        /// <summary>
        /// Returns null when either the rack container or the module inside it is not on the
        /// diagram.
        /// </summary>
        private DiagramContainer_Module_As GetDcModule(Guid rackId, Guid moduleId)
        {
            var rack = diagramControl.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.RackId == rackId);
            if (rack == null)
                return null;

            var module = rack.GetModule(moduleId);
            if (module == null)
                return null;

            return module;
        }

        /// <summary>
        /// Expects a slot directly inside a function-card box, and that box directly inside a
        /// module container. Any other parent type gives null.
        /// </summary>
        private DiagramContainer_Module_As GetDcModule(DiagramContainer_FunctionCardSlot target)
        {
            var fnBox = target.ParentItem as DiagramContainer_FunctionCardBox;
            if (fnBox == null)
                return null;

            var module = fnBox.ParentItem as DiagramContainer_Module_As;
            if (module == null)
                return null;

            return module;
        }

        /// <summary>
        /// The module container must exist and have a function-card box. The result is the first
        /// slot whose physical port ID equals slotIndex, or null.
        /// </summary>
        private DiagramContainer_FunctionCardSlot GetDcFunctionCardSlot(Guid rackId, Guid moduleId, int? slotIndex)
        {
            var module = GetDcModule(rackId, moduleId);
            return module.FunctionCardBox.FunctionCardSlotList.FirstOrDefault(x => x.FunctionCardPhysicalPortId == slotIndex);
        }

        /// <summary>
        /// Hit-tests the pointer for a slot container, then for a slot image. A container hit wins,
        /// and an image alone is mapped to its parent slot container.
        /// </summary>
        private DiagramContainer_FunctionCardSlot GetDcFunctionCardSlotByPoint()
        {
            var dcFnSlot = this.GetDcByPoint<DiagramContainer_FunctionCardSlot>();
            var imgFnSlot = this.GetDcByPoint<DiagramImage_FunctionCardSlot>();
            if (dcFnSlot == null && imgFnSlot != null)
            {
                dcFnSlot = imgFnSlot.ParentItem as DiagramContainer_FunctionCardSlot;
            }

            return dcFnSlot;
        }

        #endregion Private Methods

        #endregion Methods
    }
}
