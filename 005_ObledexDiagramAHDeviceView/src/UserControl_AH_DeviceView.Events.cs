/*
 * Keeps the AH device diagram in step with the node model. SubscribeNodeEvent registers handlers
 * for rack add, remove, swap, insert, redraw and redundancy notifications. SubscribeRackEvent
 * registers module add/remove and port-state handlers for one rack, and SubscribeModuleEvent
 * registers a slot-change handler for one module, so subscriptions grow downward as racks and
 * modules appear. Each handler hands its work to the diagram control's thread through SafeInvoke,
 * and most layout handlers wrap their edits in BeginUpdate/EndUpdate. Every successful Subscribe
 * puts a matching unsubscribe at the head of _deferredUnsubscribeAction, and that action reaches
 * the notifier only through a WeakReference. The remaining helpers rebuild rack connector lines,
 * restack racks vertically, move highlight borders and arrows, and check whether a download is
 * needed before going online.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using Obledex.Diagram.Base.DeviceView;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AhSeries;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        /// <summary>
        /// Subscribes this control to the node-level notifications of _nodeOperator.Node. Each
        /// handler captures nodeId, so racks added later get their own rack subscriptions under the
        /// same node.
        /// </summary>
        private void SubscribeNodeEvent(Guid nodeId)
        {
            var nodeInfoNotify = _nodeOperator.Node.NodeInfoNotify;
            // The queued unsubscribe actions hold the notifier only weakly, so they do not keep it
            // alive by themselves. If it has been collected by the time they run, unsubscribing is
            // skipped.
            WeakReference<SolsaVel.Network.Structure.INodeInfoNotify> weakNodeInfoNotify = new WeakReference<SolsaVel.Network.Structure.INodeInfoNotify>(nodeInfoNotify);

            Action<SolsaVel.Network.Structure.AddedRackEventArgs> AddedRackAction = addedRackArgs =>
            {
                // Notifications may arrive on any thread, so every diagram change goes through
                // SafeInvoke on the diagram control.
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    this.diagramControl.BeginUpdate();

                    try
                    {
                        // The new rack's own module and port notifications are hooked up before
                        // its container is drawn, so modules added to it later can find the
                        // container.
                        SubscribeRackEvent(nodeId, addedRackArgs.RackId);

                        // Compares the rack's index with the last index. With three rack ids,
                        // index 2 is the tail and is just appended and redrawn. Index 0 or 1 means
                        // racks below it have to move, so every returned container is redrawn and
                        // all connector lines are rebuilt.
                        if (_nodeOperator.GetRackIndexByRackId(addedRackArgs.RackId) == _nodeOperator.GetAllRackId().Count() - 1)
                        {
                            // 最後一個Rack
                            AddRack(nodeId, addedRackArgs.RackId).Redraw();
                        }
                        else
                        {
                            // 不是最後一個Rack
                            foreach (DiagramContainer_EntityRack entityRack in
                                AddAndInsertRack(nodeId, addedRackArgs.RackId)
                                )
                            {
                                entityRack.Redraw();
                            }

                            // Connector lines depend on the top-to-bottom order of all racks, so
                            // they are recreated in full after an insertion rather than patched.
                            AddAllRackLine();
                        }

                    }
                    finally
                    {
                        // EndUpdate sits in finally so an exception in the handler does not leave
                        // the diagram stuck in update mode.
                        this.diagramControl.EndUpdate();

                        var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
                        // Selection moves to the new rack's area only after the update has ended.
                        // First requires a container with the added rack id to exist by now, or it
                        // throws.
                        var diagramContainer = diagramContainers.Where(x => x.RackId == addedRackArgs.RackId).First();

                        this.diagramControl.SelectItem(
                            diagramContainer.GetRackDiagramEntityRackArea(),
                            ModifySelectionMode.ReplaceSelection);
                    }
                }));
            };
            // Subscribe returning true is the only case in which a matching unsubscribe is queued.
            // AddFirst places the newest subscription at the head of the list.
            if (nodeInfoNotify.AddedRackNotify.Subscribe(this, AddedRackAction))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out SolsaVel.Network.Structure.INodeInfoNotify nodeInfoNotifyTarget))
                    {
                        // Unsubscribe is keyed by this control as subscriber, not by the handler
                        // delegate.
                        nodeInfoNotifyTarget.AddedRackNotify.Unsubscribe(this);
                    }
                });
            }
            Action<SolsaVel.Network.Structure.RemovedRackEventArgs> RemoveRackAction = args =>
            {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    this.diagramControl.BeginUpdate();

                    try
                    {
                        // The matching containers are copied into a list before DeleteItems, so
                        // the item collection is not enumerated while it changes.
                        List<DiagramContainer_EntityRack> removeEntityRacks = this.diagramControl.Items
                    .OfType<DiagramContainer_EntityRack>()
                    .Where(x => x.RackId == args.RackId)
                    .ToList();

                        this.diagramControl.DeleteItems(removeEntityRacks);

                        // Deleting a rack leaves a vertical gap. ReAlignAllRack closes it and
                        // rebuilds the connector lines.
                        ReAlignAllRack();

                        // The remaining racks are snapshot with ToList, and each of them refreshes
                        // its displayed name after the removal.
                        foreach (var entityRack in this.diagramControl.Items.OfType<DiagramContainer_EntityRack>().ToList())
                        {
                            entityRack.RefreshRackName();
                        }
                    }
                    finally
                    {
                        this.diagramControl.EndUpdate();
                    }
                }));
            };
            if (nodeInfoNotify.RemovedRackNotify.Subscribe(this, RemoveRackAction))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out SolsaVel.Network.Structure.INodeInfoNotify nodeInfoNotifyTarget))
                    {
                        nodeInfoNotifyTarget.RemovedRackNotify.Unsubscribe(this);
                    }
                });
            }
            Action<SolsaVel.Network.Structure.SwappedRackEventArgs> swappedRackAction = args =>
            {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    this.diagramControl.BeginUpdate();

                    try
                    {
                        // SwapRack returns the rack containers it changed. Each one is redrawn
                        // before the lines between racks are rebuilt from the new order.
                        foreach (var r in SwapRack(nodeId, args.SrcRackId, args.DstRackId))
                        {
                            r.Redraw();
                        }

                        AddAllRackLine();

                        var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
                        // After the swap, selection follows SrcRackId, the rack that was moved.
                        var diagramContainer = diagramContainers.Where(x => x.RackId == args.SrcRackId).First();
                            
                        this.diagramControl.SelectItem(
                                    diagramContainer.GetRackDiagramEntityRackArea(),
                                    ModifySelectionMode.ReplaceSelection);
                    }
                    finally
                    {
                        this.diagramControl.EndUpdate();
                    }
                }));
            };
            if (nodeInfoNotify.SwappedRackNotify.Subscribe(this, swappedRackAction))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out SolsaVel.Network.Structure.INodeInfoNotify nodeInfoNotifyTarget))
                    {
                        nodeInfoNotifyTarget.SwappedRackNotify.Unsubscribe(this);
                    }
                });
            }
            Action<SolsaVel.Network.Structure.InsertedRackEventArgs> insertedRackAction = args =>
            {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    this.diagramControl.BeginUpdate();

                    try
                    {
                        // Picks the rack id by index after the model has already changed. Both
                        // branches end up reading the smaller of the two indexes: original 3 and
                        // changed 1 reads index 1, and original 1 and changed 3 also reads index
                        // 1.
                        Guid newRackId = _nodeOperator.GetRackIdByRackIndex((int)args.SrcRackOriginalIndex);
                        if (args.SrcRackOriginalIndex > args.SrcRackChangedIndex)
                        {
                            // 要覆蓋到Rack 被換過來才有辦法找到 ID
                            newRackId = _nodeOperator.GetRackIdByRackIndex((int)args.SrcRackChangedIndex);
                        }
                        
                        // InsertRack is given that id and returns the containers that need
                        // redrawing. The lines are rebuilt afterwards, and selection goes to
                        // SrcRackId.
                        foreach (DiagramContainer_EntityRack entityRack in
                            InsertRack(nodeId, newRackId)
                            )
                        {
                            entityRack.Redraw();
                        }
                        AddAllRackLine();
                        var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
                        var diagramContainer = diagramContainers.Where(x => x.RackId == args.SrcRackId).First();

                        this.diagramControl.SelectItem(
                                    diagramContainer.GetRackDiagramEntityRackArea(),
                                    ModifySelectionMode.ReplaceSelection);
                    }
                    finally
                    {
                        this.diagramControl.EndUpdate();
                    }
                }));
            };
            if (nodeInfoNotify.InsertedRackNotify.Subscribe(this, insertedRackAction))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out SolsaVel.Network.Structure.INodeInfoNotify nodeInfoNotifyTarget))
                    {
                        nodeInfoNotifyTarget.InsertedRackNotify.Unsubscribe(this);
                    }
                });
            }

            Action<SolsaVel.Network.Structure.RedrawRackEventArgs> redrawRackAction = args =>
            {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    // Redraw(true) is called here without the BeginUpdate/EndUpdate bracket the
                    // other handlers use. Afterwards, the rack named by args.RackId is looked up
                    // among the current containers and selected.
                    this.Redraw(true);
                    var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
                    var diagramContainer = diagramContainers.Where(x => x.RackId == args.RackId).First();

                    this.diagramControl.SelectItem(
                                diagramContainer.GetRackDiagramEntityRackArea(),
                                ModifySelectionMode.ReplaceSelection);
                }));
            };

            if (nodeInfoNotify.RedrawRackNotify.Subscribe(this, redrawRackAction))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out SolsaVel.Network.Structure.INodeInfoNotify nodeInfoNotifyTarget))
                    {
                        nodeInfoNotifyTarget.RedrawRackNotify.Unsubscribe(this);
                    }
                });
            }

            Action<SolsaVel.Network.Structure.RedundantModeEventArgs> redundantModeEventNotify = args =>
            {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    // The master rack is found by MasterRackId. Only a
                    // DiagramContainer_MasterEntityRack reacts to the packet; any other container
                    // type leaves it unhandled.
                    var masterRack = diagramControl.Items.OfType<DiagramContainer_EntityRack>().Where(x => x.RackId == args.MasterRackId).First();

                    if(masterRack != null)
                    {
                        if (masterRack is DiagramContainer_MasterEntityRack masterEntityRack)
                        {
                            // Three packet types are handled: mode change, fiber optic cable
                            // status and connected master status. Any other type does nothing.
                            if (args.RedundantPacket.PacketType == AhRedundantPacket.RedundantPacketType.RedundantModeChanged)
                            {
                                // _isRedundancy and the master rack's redundant id and flag are
                                // written only when the status differs from the stored one, so a
                                // repeated packet with the same status leaves them as they are.
                                if(_isRedundancy != args.RedundantPacket.Status)
                                {
                                    _isRedundancy = args.RedundantPacket.Status;
                                    masterEntityRack.RedundantRackId = args.RedundantRackId;
                                    masterEntityRack.IsRedundancy = _isRedundancy;
                                }
                                // While redundancy is on, the redundant rack's notifier from
                                // GetRedundantRackNotify is subscribed. This happens for each mode
                                // packet that finds redundancy on, not only when it turns on.
                                if(_isRedundancy)
                                {
                                    SubscribeRackEvent(args.NodeId, args.MasterRackId, true);
                                }
                                // Rack positions and connector lines are recomputed after every
                                // mode-change packet, whichever way the status went.
                                ReAlignAllRack();
                            }
                            else if (args.RedundantPacket.PacketType == AhRedundantPacket.RedundantPacketType.FiberOpticCableStatusChanged)
                            {
                                // Cable status changes the line's look only in online mode: true
                                // maps to Normal and false to Abnormal.
                                if (this._nodeOperator.IsOnlineMode())
                                {
                                    masterEntityRack.CpuRedundantLineRx.FiberOpticCableStatus = args.RedundantPacket.Status ? DiagramConnector_CpuRedundantLine.LineStatus.Normal : DiagramConnector_CpuRedundantLine.LineStatus.Abnormal;
                                }
                            }
                            else if (args.RedundantPacket.PacketType == AhRedundantPacket.RedundantPacketType.ConnectedMasterStatusChanged)
                            {
                                if (this._nodeOperator.IsOnlineMode())
                                {
                                    // A true status puts Master on the left label and Standby on
                                    // the right; false swaps the two. Both are only set in online
                                    // mode.
                                    if (args.RedundantPacket.Status)
                                    {
                                        masterEntityRack.SetLabelRedundantLeftArea(DiagramContainer_RedundantLabelArea.RedundantLabelAreaType.Master);
                                        masterEntityRack.SetLabelRedundantRightArea(DiagramContainer_RedundantLabelArea.RedundantLabelAreaType.Standby);
                                    }
                                    else
                                    {
                                        masterEntityRack.SetLabelRedundantLeftArea(DiagramContainer_RedundantLabelArea.RedundantLabelAreaType.Standby);
                                        masterEntityRack.SetLabelRedundantRightArea(DiagramContainer_RedundantLabelArea.RedundantLabelAreaType.Master);
                                    }
                                }
                            }
                        }
                    }
                }));
            };
            if (nodeInfoNotify.RedundantModeNotify.Subscribe(this, redundantModeEventNotify))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out SolsaVel.Network.Structure.INodeInfoNotify nodeInfoNotifyTarget))
                    {
                        nodeInfoNotifyTarget.RedundantModeNotify.Unsubscribe(this);
                    }
                });
            }
        }

        /// <summary>
        /// Subscribes to one rack's notifier. With isRedundantRack set, the notifier comes from
        /// GetRedundantRackNotify, and rackId is then only used to find the diagram container and
        /// rack lines.
        /// </summary>
        private void SubscribeRackEvent(Guid nodeId, Guid rackId, bool isRedundantRack = false)
        {
            SolsaVel.Network.Structure.IEntityRackNotify entityRackNotify = null;
            if (isRedundantRack == false)
            {
                entityRackNotify = _nodeOperator.GetEntityRackNotify(rackId);
            }
            else
            {
                entityRackNotify = _nodeOperator.GetRedundantRackNotify();
            }
            
            WeakReference<SolsaVel.Network.Structure.IEntityRackNotify> weakEntityRackNotify = new WeakReference<SolsaVel.Network.Structure.IEntityRackNotify>(entityRackNotify);
            
            // The first module of a rack is handled like any later one. The module is added to
            // this rack's container, then its own slot-change notification is subscribed.
            Action<SolsaVel.Network.Structure.AddedFirstModuleEventArgs> addedFirstModuleNotify = args => {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    this.diagramControl.BeginUpdate();
                    try
                    {
                        var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
                        // rackId is captured at subscription time, so a container with that id
                        // must still be present when the notification arrives, or First throws.
                        var diagramContainer = diagramContainers.Where(x => x.RackId == rackId).First();
                        diagramContainer.AddModule(args.ModuleId);

                        SubscribeModuleEvent(nodeId,rackId, args.ModuleId);
                    }
                    finally
                    {
                        this.diagramControl.EndUpdate();
                    }
                }));
            };
            if (entityRackNotify.AddedFirstModuleNotify.Subscribe(this, addedFirstModuleNotify))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakEntityRackNotify.TryGetTarget(out SolsaVel.Network.Structure.IEntityRackNotify entityRackNotifyTarget))
                    {
                        entityRackNotifyTarget.AddedFirstModuleNotify.Unsubscribe(this);
                    }
                });
            }

            // Same steps as the first-module handler: add the module view to this rack's
            // container, then subscribe to the module's slot changes.
            Action<SolsaVel.Network.Structure.AddedModuleEventArgs> addedModuleNotify = args =>    
            {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    this.diagramControl.BeginUpdate();
                    try
                    {
                        var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
                        var diagramContainer = diagramContainers.Where(x => x.RackId == rackId).First();
                        diagramContainer.AddModule(args.ModuleId);

                        SubscribeModuleEvent(nodeId, rackId, args.ModuleId);
                    }
                    finally
                    {
                        this.diagramControl.EndUpdate();
                    }
                }));
            };
            if (entityRackNotify.AddedModuleNotify.Subscribe(this, addedModuleNotify))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakEntityRackNotify.TryGetTarget(out SolsaVel.Network.Structure.IEntityRackNotify entityRackNotifyTarget))
                    {
                        entityRackNotifyTarget.AddedModuleNotify.Unsubscribe(this);
                    }
                });
            }

            Action<SolsaVel.Network.Structure.RemoveModuleEventArgs> removeModuleNotifyAction = args =>
            {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    this.diagramControl.BeginUpdate();
                    try
                    {
                        var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
                        var diagramContainer = diagramContainers.Where(x => x.RackId == rackId).First();

                        // Only this rack's container is told to drop the module view. Rack
                        // positions and lines are left untouched.
                        diagramContainer.RemoveModule(args.ModuleId);
                    }
                    finally
                    {
                        this.diagramControl.EndUpdate();
                    }
                }));
            };
            if (entityRackNotify.RemoveModuleNotify.Subscribe(this, removeModuleNotifyAction))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakEntityRackNotify.TryGetTarget(out SolsaVel.Network.Structure.IEntityRackNotify entityRackNotifyTarget))
                    {
                        entityRackNotifyTarget.RemoveModuleNotify.Unsubscribe(this);
                    }
                });
            }

            // Updates the port state only on lines that belong to this rack and whose
            // IsMainRackLine matches the reported port, so a change on one port does not alter the
            // other port's line.
            Action<SolsaVel.Network.Structure.RackPortStateChangedEventArgs> rackPortStateChangedNotify = args =>
            {
                diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    this.diagramControl.BeginUpdate();
                    try
                    {
                        // The line leaving this rack's low port carries the port state that the error icon reads.
                        foreach (var rackLine in this.diagramControl.Items.OfType<DiagramConnector_RackLine>().Where(x => x.RackId == rackId && x.IsMainRackLine == args.IsMainPort))
                        {
                            rackLine.PortRackLineState = args.PortState;
                        }
                    }
                    finally
                    {
                        this.diagramControl.EndUpdate();
                    }
                }));
            };
            if (entityRackNotify.RackPortStateChangedNotify.Subscribe(this, rackPortStateChangedNotify))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakEntityRackNotify.TryGetTarget(out SolsaVel.Network.Structure.IEntityRackNotify entityRackNotifyTarget))
                    {
                        entityRackNotifyTarget.RackPortStateChangedNotify.Unsubscribe(this);
                    }
                });
            }
        }

        /// <summary>
        /// Hooks the slot-change notification of one module's hardware configuration, so that a
        /// slot change refreshes the text of the rack container matching both nodeId and rackId.
        /// </summary>
        private void SubscribeModuleEvent(Guid nodeId, Guid rackId, Guid moduleId)
        {
            var moduleBase = _nodeOperator.GetModuleBase(rackId, moduleId);
            WeakReference<ModuleBase> weakModuleBase = new WeakReference<ModuleBase>(moduleBase);
            Action<SlotChangedEventArgs> slotChangedNotify = args =>
            {
                this.diagramControl.SafeInvoke(new MethodInvoker(() =>
                {
                    diagramControl.BeginUpdate();
                    // FirstOrDefault can return null here, and then no text is refreshed.
                    // EndUpdate is queued through a second SafeInvoke from a finally block.
                    try
                    {
                        this.diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault(x => (x.NodeId == nodeId) && (x.RackId == rackId))?.RefreshText();
                    }
                    finally
                    {
                        this.diagramControl.SafeInvoke(new MethodInvoker(() =>
                        {
                            diagramControl.EndUpdate();
                        }));
                    }
                }));
            };

            // Unlike the other notifiers, this one is unsubscribed with both this control and the
            // same delegate instance. So slotChangedNotify must be the very object that was
            // subscribed.
            if (moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, slotChangedNotify))
            {
                this._deferredUnsubscribeAction.AddFirst(() =>
                {
                    if (weakModuleBase.TryGetTarget(out ModuleBase moduleBaseTarget))
                    {
                        moduleBaseTarget.FieldBus.HardwareConfiguration.NotifyEvent.UnsubscribeSlotChangedNotify(this, slotChangedNotify);
                    }
                });
            }
        }

        /// <summary>
        /// Rebuilds connector lines without moving racks. The racks are sorted by Y into
        /// top-to-bottom order, and a line is added for each rack except the topmost; for example,
        /// four racks give three lines.
        /// </summary>
        private void AddAllRackLine()
        {
            CleanRackLine();
            List<DiagramContainer_EntityRack> entityRacks = this.diagramControl.Items
                .OfType<DiagramContainer_EntityRack>()
                .OrderBy(x => x.Y)
                .ToList();

            for (int i = 1; i < entityRacks.Count(); ++i)
            {
                AddRackLine(entityRacks[i].NodeId, entityRacks[i].RackId);
            }
        }
        /// <summary>
        /// Takes every connector recorded in _connectorList out of the diagram's items. The list is
        /// then cleared, so afterwards it holds only lines created after this call.
        /// </summary>
        private void CleanRackLine()
        {
            foreach (var item in _connectorList)
            {
                this.diagramControl.Items.Remove(item);
            }
            _connectorList.Clear();
        }

        /// <summary>
        /// Returns false when the check itself fails, after logging the generator's last error, and
        /// true otherwise. The actual answer is in isNeedToDownload, which is only meaningful when
        /// true is returned.
        /// </summary>
        private bool IsNeedToDownloadBeforeOnline(out bool isNeedToDownload)
        {
            // The online-cancelled flag is reset at the start of every check.
            _isOnlineCancelled.Value = false;

            AhSeriesInfo info = this._nodeOperator.AhPacketHWCONFIGDownload();
            // The slave ID from the connector settings is narrowed to short and used as the node
            // address for the compare command.
            short nodeAddress = (short)_nodeOperator.ConnectorSetting.SlaveID;
            SolsaVel.Communication.AhSeries.AhSeries commandGenerator = _nodeOperator.GetAhSeriesBusinessLogic();
            var mainModuleBase = this._nodeOperator.GetMainModuleBase();
            var structureDownload = _nodeOperator.GetAhStructureDownload();
            var compareFirmwareAndDdfVersion = mainModuleBase.FieldBus.HardwareConfiguration.ProductInfo.ModuleVersionInfo
                .CompareFirmwareAndDdfVersion;
            // The compare uses the hardware-config packet info, the structure download and the
            // main module's firmware/DDF version comparison together.
            if (!commandGenerator.CheckNeedToDownloadBeforeOnlineCompare(nodeAddress, structureDownload, 
                    info, out isNeedToDownload, compareFirmwareAndDdfVersion))
            {
                Log.Write(Level.Error, commandGenerator.LastErrorMessage);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Selects the AH module container with the given id. FirstOrDefault yields null when no
        /// such container exists, and that value is passed to SelectItem as is.
        /// </summary>
        private void FocusModule(Guid moduleId)
        {
            var diagramModuleContainer = diagramControl
                .GetAllDiagramItem<DiagramContainer_Module_Ah>()
                .FirstOrDefault(x => x.ModuleId == moduleId);

            this.diagramControl.SelectItem(diagramModuleContainer, ModifySelectionMode.ReplaceSelection);
        }
        /// <summary>
        /// Restacks all racks in their current top-to-bottom order and rebuilds the lines between
        /// them. The topmost rack keeps its Y.
        /// </summary>
        private void ReAlignAllRack()
        {
            CleanRackLine();
            List<DiagramContainer_EntityRack> entityRacks = this.diagramControl.Items
                .OfType<DiagramContainer_EntityRack>()
                .OrderBy(x => x.Y)
                .ToList();
            for (int i = 1; i < entityRacks.Count(); ++i)
            {
                // Each rack is placed directly under the previous one. For example, a previous
                // rack at Y 0 with height 200 and an offset of 20 puts this rack at Y 220. Because
                // the loop walks downward, each placement already uses the moved position of the
                // rack above.
                entityRacks[i].Y = entityRacks[i - 1].Y + entityRacks[i - 1].Height + RACK_CONTAINER_Y_OFFSET;
                AddRackLine(entityRacks[i].NodeId, entityRacks[i].RackId);
            }
        }
        /// <summary>
        /// Keeps at most one item bordered as highlighted. The previous item's border goes
        /// transparent first, then the new item gets the selection colour and is remembered;
        /// passing null only clears the highlight.
        /// </summary>
        private void Highlight(DiagramItem item)
        {
            if (this._lastHighLightedItem != null && this._lastHighLightedItem.Appearance != null)
            {
                this._lastHighLightedItem.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            }

            if (item == null)
            {
                this._lastHighLightedItem = null;
            }
            else
            {
                item.Appearance.BorderColor = AutoColorDefine.FromSkin.DIAGRAM_SELECTED;
                this._lastHighLightedItem = item;
            }
        }

        /// <summary>
        /// Arrows on all racks are reset first, so at most one arrow shows. The arrow is drawn by
        /// the module container's grandparent, and nothing is drawn when that grandparent is not a
        /// rack.
        /// </summary>
        private void AddArrowOnTopMiddle(DiagramItem dstModuleContainer, bool isSwap = false)
        {
            var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
            foreach (var diagramContainer in diagramContainers)
            {
                diagramContainer.ResetArrow();
            }

            if (dstModuleContainer != null)
            {
                if ((dstModuleContainer.ParentItem.ParentItem as DiagramContainer_EntityRack) != null)
                {
                    (dstModuleContainer.ParentItem.ParentItem as DiagramContainer_EntityRack).AddArrowOnTopMiddle(dstModuleContainer, isSwap);
                }
            }
        }

        /// <summary>
        /// Works like AddArrowOnTopMiddle, except that the pre-add container's direct parent must
        /// be the rack.
        /// </summary>
        private void AddArrowOnLeftMiddle(DiagramItem dstPreAddContainer, bool isSwap = false)
        {
            var diagramContainers = this.diagramControl.Items.OfType<DiagramContainer_EntityRack>();
            foreach (var diagramContainer in diagramContainers)
            {
                diagramContainer.ResetArrow();
            }

            if (dstPreAddContainer != null)
            {
                if ((dstPreAddContainer.ParentItem as DiagramContainer_EntityRack) != null)
                {
                    (dstPreAddContainer.ParentItem as DiagramContainer_EntityRack).AddArrowOnLeftMiddle(dstPreAddContainer, isSwap);
                }
            }
        }

        /// <summary>
        /// A focus that is null or lacks a node or rack id is ignored, and the rack info panel
        /// keeps its previous focus.
        /// </summary>
        private void UpdateRackInfoFocus(BuildingBlock focus)
        {
            if (focus == null || focus.NodeId == Guid.Empty || focus.RackId == Guid.Empty)
            {
                return;
            }

            userControl_DdfRackInfo.UpdateFocus(focus);
        }

        /// <summary>
        /// Collects every slot and each rack's pre-add area in a first pass, then resets all their
        /// borders to transparent in a second pass.
        /// </summary>
        private void ClearAvailableSlots()
        {
            List<DiagramItem> changedItems = new List<DiagramItem>();

            foreach (DiagramContainer_EntityRack rackInDiagram in this.diagramControl.Items
                .OfType<DiagramContainer_EntityRack>())
            {
                foreach (DiagramContainer_Slot slot in rackInDiagram.GetSlots())
                {
                    changedItems.Add(slot);

                }

                changedItems.Add(rackInDiagram.GetPreAddEntityRack());
            }

            foreach (var item in changedItems)
            {
                item.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            }
        }
    }
}
