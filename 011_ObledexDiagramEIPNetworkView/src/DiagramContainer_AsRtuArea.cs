/*
 * Draws one node's AS-RTU area as a vertical stack of rack containers and keeps it in step with
 * the node model. The constructor subscribes to node-level rack events, to per-rack module events
 * and to every module's image-mode change notification. Each handler marshals onto the diagram's
 * UI thread, edits the rack containers and then realigns this area and its enclosing containers
 * from the inside out. Compile results from all modules are merged into one message by
 * HardwareConfiguration_CompilerChanged. Dispose removes the image-mode subscriptions, and the
 * node and rack subscriptions are undone through DeferredUnsubscribeActionList.
 */
using DevExpress.XtraDiagram;
using Obledex.Diagram.AS.DeviceView;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// AS-RTU圖面(包含一本機架)
    /// </summary>
    internal sealed class DiagramContainer_AsRtuArea : DiagramContainer_RtuArea
    {
        #region 成員變數

        /// <summary>
        /// Horizontal shift, in diagram units, given to each rack that AddGroup places below an
        /// existing one.
        /// </summary>
        private static readonly int RackHorizonOffset = 60;
        /// <summary>
        /// Operator for this node's racks and modules; every method and handler below depends on
        /// it.
        /// </summary>
        private readonly NodeOperatorAS _nodeOperatorAS;

        #endregion 成員變數

        #region 建構函式

        /// <summary>
        /// The steps below depend on _nodeOperatorAS, so the base constructor must have set
        /// _nodeInfoShell first.
        /// </summary>
        public DiagramContainer_AsRtuArea(NodeInfoShell nodeInfoShell, Guid nodeId) : base(nodeInfoShell, nodeId)
        {
            if (this._nodeInfoShell != null)
            {
                this._nodeOperatorAS = Operator.GetNodeOperatorAS(this._nodeInfoShell);
            }

            // Node events are subscribed before the per-module loop, and that call also subscribes
            // the events of every rack that already exists.
            this.SubscribeAsRtuNodeEvent();

            //訂閱編譯通知
            foreach (ModuleBase moduleBase in this._nodeOperatorAS.GetAllModuleBaseList())
            {
                // A change of any module's image mode re-runs the merge of compile results for the
                // whole node.
                moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, this.HardwareConfiguration_CompilerChanged);
            }
        }

        #endregion 建構函式

        #region Public Methods — 畫面基礎: 繪製元件 / 移除元件 / 修改元件

        public override void Redraw()
        {
            // Rebuilds from scratch: every rack container is thrown away and a new one is made for
            // each rack id the operator reports.
            this.Items.Clear();
            foreach (Guid rackId in this._nodeOperatorAS.GetAllRackId())
            {
                // Each rack draws its own modules before it is added, so Alignment sees its final
                // Width and Height.
                DiagramContainer_VirtualRack diagramContainer_VirtualRack = new DiagramContainer_VirtualRack(_nodeInfoShell, this._nodeId, rackId, this._showInformation, true);
                diagramContainer_VirtualRack.Redraw();
                this.Items.Add(diagramContainer_VirtualRack);
            }
            this.Alignment();
        }

        /// <summary>
        /// Stacks the racks vertically in rack-index order and then sizes this area around them; X
        /// positions are left as they are.
        /// </summary>
        public override void Alignment()
        {
            // Racks are ordered by the operator's rack index rather than by their order in Items,
            // so the stacking follows the model.
            List<DiagramContainer_VirtualRack> virtualRackList = this.Items.OfType<DiagramContainer_VirtualRack>().OrderBy(x => this._nodeOperatorAS.GetRackIndexByRackId(x.RackId)).ToList();
            float maxRackWidth = 0;
            for (int i = 0; i < virtualRackList.Count(); i++)
            {
                if (i > 0)
                {
                    // The first rack keeps its own Y, and each later rack starts where the one
                    // above it ends. Racks of heights 80 and 60, with the first at Y 0, put the
                    // second at Y 80.
                    virtualRackList[i].Y = virtualRackList[i - 1].Y + virtualRackList[i - 1].Height;
                }
                if (virtualRackList[i].Width > maxRackWidth)
                {
                    maxRackWidth = virtualRackList[i].Width;
                }
            }
            if (virtualRackList.Any())
            {
                // With those two racks the height is 80 + 60 + 25 + 2 × PADDING_SIZE; an area with
                // no racks falls back to 100.
                this.Height = virtualRackList.Last().Y + virtualRackList.Last().Height + 25 + 2 * DiagramParameters.PADDING_SIZE;
            }
            else
            {
                this.Height = 100;
            }
            // The area is never narrower than 205: if the widest rack plus both paddings is under
            // 200, the fixed 205 is used instead.
            if ((maxRackWidth + (2 * DiagramParameters.PADDING_SIZE)) < 200)
            {
                this.Width = 205;
            }
            else
            {
                this.Width = maxRackWidth + (2 * DiagramParameters.PADDING_SIZE);
            }
        }

        /// <summary>
        /// Returns the rack container for rackId, making and placing one if none exists, so
        /// repeated calls for the same rack create no duplicates.
        /// </summary>
        public DiagramContainer_VirtualRack AddGroup(Guid rackId)
        {
            if (this.Items.OfType<DiagramContainer_VirtualRack>().Any(x => x.RackId == rackId))
            {
                return this.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.RackId == rackId);
            }

            DiagramContainer_VirtualRack diagramContainer_VirtualRack = new DiagramContainer_VirtualRack(_nodeInfoShell, this._nodeInfoShell.Id, rackId, this._showInformation, true);
            if (this.Items.OfType<DiagramContainer_VirtualRack>().Any())
            {
                // The new rack goes directly under the rack with the greatest Y. MoreLinq's MaxBy
                // yields a sequence, so First picks one rack when several tie.
                diagramContainer_VirtualRack.Y = this.Items.OfType<DiagramContainer_VirtualRack>().MaxBy(r => r.Y).First().Y + this.Items.OfType<DiagramContainer_VirtualRack>().MaxBy(r => r.Y).First().Height;
                // Only racks placed below another get the 60-unit shift; the first rack keeps its
                // default X.
                diagramContainer_VirtualRack.X = diagramContainer_VirtualRack.X + DiagramContainer_AsRtuArea.RackHorizonOffset;
            }

            this.Items.Add(diagramContainer_VirtualRack);
            // The computed position is written back to the model so it persists outside the
            // diagram.
            this._nodeOperatorAS.UpdateRackPosition(rackId, diagramContainer_VirtualRack.X, diagramContainer_VirtualRack.Y);
            return diagramContainer_VirtualRack;
        }

        /// <summary>
        /// Removes every container for rackId; an unknown id removes nothing but still realigns.
        /// </summary>
        public void RemoveGroup(Guid rackId)
        {
            foreach (DiagramContainer_VirtualRack diagramContainer_VirtualRack in this.Items.OfType<DiagramContainer_VirtualRack>().Where(x => x.RackId == rackId).ToList())
            {
                this.Items.Remove(diagramContainer_VirtualRack);
            }
            // Realigning closes the gap the removed rack left, before the names of the remaining
            // racks are refreshed.
            this.Alignment();
            // ToList takes a snapshot of Items before each rack refreshes its name.
            foreach (DiagramContainer_VirtualRack diagramContainer_VirtualRack in this.Items.OfType<DiagramContainer_VirtualRack>().ToList())
            {
                diagramContainer_VirtualRack.RefreshRackName();
            }
        }

        /// <summary>
        /// Forwards to the rack container for rackId, which must already be in Items; the returned
        /// module container comes from that rack.
        /// </summary>
        public DiagramContainer_Module_As InsertModule(Guid rackId, Guid srcModuleId, Guid dstModuleId, AppendDirection direction)
        {
            return this.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.RackId == rackId).InsertModule(srcModuleId, dstModuleId, direction);
        }

        public DiagramContainer_Module_As AppendModule(Guid rackId, Guid moduleId, AppendDirection direction)
        {
            // Unlike InsertModule and RemoveModule, the lookup here also requires the rack's
            // NodeId to equal this node's shell Id.
            return this.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.NodeId == this._nodeInfoShell.Id && x.RackId == rackId).AppendModule(moduleId, direction);
        }

        public void RemoveModule(Guid rackId, Guid moduleId)
        {
            this.Items.OfType<DiagramContainer_VirtualRack>().FirstOrDefault(x => x.RackId == rackId).RemoveModule(moduleId);
        }

        #endregion Public Methods — 畫面基礎: 繪製元件 / 移除元件 / 修改元件

        #region Protected Methods

        /// <summary>
        /// Undoes the image-mode subscriptions made in the constructor and in the append and insert
        /// handlers; ToList snapshots the module list first.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            foreach (ModuleBase moduleBase in this._nodeOperatorAS.GetAllModuleBaseList().ToList())
            {
                moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Unsubscribe(this);
            }

            base.Dispose(disposing);
        }

        #endregion Protected Methods

        #region Private Methods

        #region 網路節點事件

        /// <summary>
        /// Subscribes redraw, rack-added and rack-removed events for the node, then the module
        /// events of each existing rack.
        /// </summary>
        private void SubscribeAsRtuNodeEvent()
        {
            INodeInfoNotify nodeInfoNotify = this._nodeOperatorAS.Node.NodeInfoNotify;
            // The deferred unsubscribe lambdas hold only a weak reference, so they do not keep the
            // notify object alive; if it has already been collected, there is nothing to
            // unsubscribe.
            WeakReference<INodeInfoNotify> weakNodeInfoNotify = new WeakReference<INodeInfoNotify>(nodeInfoNotify);

            //訂閱: 重繪
            Action refreshAction = () =>
            {
                DiagramControl diagramControl = this.GetDiagram();
                // A container not yet placed in a diagram has no control to invoke on, so the
                // event is dropped.
                if (diagramControl == null)
                {
                    return;
                }

                //在目前Mainwindow的UI Thread上執行
                diagramControl.Invoke(new Action(() =>
                {
                    this.Redraw();
                }));
            };
            // An unsubscribe action is queued only when Subscribe returns true, and it is added at
            // the front of the list.
            if (nodeInfoNotify.RedrawNodeNotify.Subscribe(this, refreshAction))
            {
                DeferredUnsubscribeActionList.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out INodeInfoNotify target))
                    {
                        target.RedrawNodeNotify.Unsubscribe(this);
                    }
                });
            }

            //訂閱: 新增RACK事件
            Action<AddedRackEventArgs> onAddRackNotifySubscribe = new Action<AddedRackEventArgs>(addedRackArgs =>
            {
                //訂閱此機架的節點事件
                this.SubscribeAsRtuRackEvent(addedRackArgs.RackId);
            });
            // A new rack only gets its module events subscribed here; its container is drawn
            // later, when AddGroup handles the rack's first module.
            if (nodeInfoNotify.AddedRackNotify.Subscribe(this, onAddRackNotifySubscribe))
            {
                DeferredUnsubscribeActionList.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out INodeInfoNotify target))
                    {
                        target.AddedRackNotify.Unsubscribe(this);
                    }
                });
            }

            //訂閱: 移除RACK事件
            Action<RemovedRackEventArgs> onRemoveRackNotifySubscribe = new Action<RemovedRackEventArgs>(args =>
            {
                DiagramControl diagramControl = this.GetDiagram();
                if (diagramControl == null)
                {
                    return;
                }

                //在目前Mainwindow的UI Thread上執行
                diagramControl.Invoke(new Action(() =>
                {
                    // RackId is nullable in these event args; Value expects it to be set.
                    this.RemoveGroup(args.RackId.Value);
                }));
            });
            if (nodeInfoNotify.RemovedRackNotify.Subscribe(this, onRemoveRackNotifySubscribe))
            {
                DeferredUnsubscribeActionList.AddFirst(() =>
                {
                    if (weakNodeInfoNotify.TryGetTarget(out INodeInfoNotify target))
                    {
                        target.RemovedRackNotify.Unsubscribe(this);
                    }
                });
            }

            //訂閱此機架的節點事件
            foreach (Guid rackId in this._nodeOperatorAS.GetAllRackId())
            {
                // These are the racks present at construction; racks added later are subscribed by
                // the rack-added handler above.
                this.SubscribeAsRtuRackEvent(rackId);
            }
        }

        /// <summary>
        /// Subscribes one rack's module events: first module added, module appended, removed or
        /// inserted. Each handler runs on the UI thread.
        /// </summary>
        private void SubscribeAsRtuRackEvent(Guid rackId)
        {
            IVirtualRackNotify virtualRackNotify = this._nodeOperatorAS.GetVirtualRackNotify(rackId);
            WeakReference<IVirtualRackNotify> weakVirtualRackNotify = new WeakReference<IVirtualRackNotify>(virtualRackNotify);

            //訂閱: 新增首模組事件
            Action<AddedFirstModuleEventArgs> onAddedFirstModuleNotifySubscribe = new Action<AddedFirstModuleEventArgs>(args =>
            {
                DiagramControl diagramControl = this.GetDiagram();
                if (diagramControl == null)
                {
                    return;
                }

                //在目前Mainwindow的UI Thread上執行
                diagramControl.Invoke(new Action(() =>
                {
                    // AddGroup returns the existing container when the rack is already drawn, so a
                    // repeated first-module event does nothing.
                    this.AddGroup(args.RackId);
                }));
            });
            if (virtualRackNotify.AddedFirstModuleNotify.Subscribe(this, onAddedFirstModuleNotifySubscribe))
            {
                DeferredUnsubscribeActionList.AddFirst(() =>
                {
                    if (weakVirtualRackNotify.TryGetTarget(out IVirtualRackNotify target))
                    {
                        target.AddedFirstModuleNotify.Unsubscribe(this);
                    }
                });
            }

            //訂閱: 併接模組事件
            Action<AppendedModuleEventArgs> onAppendedModuleNotifySubscribe = new Action<AppendedModuleEventArgs>(args =>
            {
                DiagramControl diagramControl = this.GetDiagram();
                if (diagramControl == null)
                {
                    return;
                }

                //在目前Mainwindow的UI Thread上執行
                diagramControl.Invoke(new Action(() =>
                {
                    this.AppendModule(args.RackId, args.ModuleId, args.Direction);

                    //訂閱編譯通知
                    ModuleBase moduleBase = this._nodeOperatorAS.GetModuleBase(args.RackId, args.ModuleId);
                    // A newly appended module needs its own image-mode subscription, since the
                    // constructor only covered modules that existed then.
                    moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, this.HardwareConfiguration_CompilerChanged);

                    // Alignment runs from the inside out: this area, then the NodeArea, then the
                    // Node, because each outer size depends on the inner one; the NodeGroup is
                    // told last.
                    this.Alignment();
                    (this.ParentItem as DiagramContainer_NodeArea).Alignment();
                    (this.ParentItem.ParentItem as DiagramContainer_Node).Alignment();
                    (this.ParentItem.ParentItem.ParentItem as DiagramContainer_NodeGroup).SendNotifyAlignment();
                }));
            });
            if (virtualRackNotify.AppendedModuleNotify.Subscribe(this, onAppendedModuleNotifySubscribe))
            {
                DeferredUnsubscribeActionList.AddFirst(() =>
                {
                    if (weakVirtualRackNotify.TryGetTarget(out IVirtualRackNotify target))
                    {
                        target.AppendedModuleNotify.Unsubscribe(this);
                    }
                });
            }

            //訂閱: 移除模組事件
            Action<RemoveModuleEventArgs> onRemoveModuleNotifySubscribe = new Action<RemoveModuleEventArgs>(args =>
            {
                DiagramControl diagramControl = this.GetDiagram();
                if (diagramControl == null)
                {
                    return;
                }

                //在目前Mainwindow的UI Thread上執行
                diagramControl.Invoke(new Action(() =>
                {
                    this.RemoveModule(args.RackId, args.ModuleId);
                    this.Alignment();
                    (this.ParentItem as DiagramContainer_NodeArea).Alignment();
                    (this.ParentItem.ParentItem as DiagramContainer_Node).Alignment();
                    (this.ParentItem.ParentItem.ParentItem as DiagramContainer_NodeGroup).SendNotifyAlignment();

                    // The removed module's errors must drop out of the merged compile result, so
                    // the result is rebuilt straight away.
                    this.HardwareConfiguration_CompilerChanged();
                }));
            });
            if (virtualRackNotify.RemoveModuleNotify.Subscribe(this, onRemoveModuleNotifySubscribe))
            {
                DeferredUnsubscribeActionList.AddFirst(() =>
                {
                    if (weakVirtualRackNotify.TryGetTarget(out IVirtualRackNotify target))
                    {
                        target.RemoveModuleNotify.Unsubscribe(this);
                    }
                });
            }

            //訂閱: 插入模組事件
            Action<InsertedModuleEventArgs> onInsertedModuleNotifySubscribe = new Action<InsertedModuleEventArgs>(args =>
            {
                DiagramControl diagramControl = this.GetDiagram();
                if (diagramControl == null)
                {
                    return;
                }

                //在目前Mainwindow的UI Thread上執行
                diagramControl.Invoke(new Action(() =>
                {
                    this.InsertModule(args.RackId, args.SrcModuleId, args.DstModuleId, args.Direction);

                    //訂閱編譯通知
                    ModuleBase moduleBase = this._nodeOperatorAS.GetModuleBase(args.RackId, args.SrcModuleId);
                    // The source module is the one just inserted, so it is the one that gets the
                    // new image-mode subscription.
                    moduleBase.FieldBus.HardwareConfiguration.NotifyEvent.ImageModeChangeNotify.Subscribe(this, this.HardwareConfiguration_CompilerChanged);

                    this.Alignment();
                    (this.ParentItem as DiagramContainer_NodeArea).Alignment();
                    (this.ParentItem.ParentItem as DiagramContainer_Node).Alignment();
                    (this.ParentItem.ParentItem.ParentItem as DiagramContainer_NodeGroup).SendNotifyAlignment();
                }));
            });
            if (virtualRackNotify.InsertedModuleNotify.Subscribe(this, onInsertedModuleNotifySubscribe))
            {
                DeferredUnsubscribeActionList.AddFirst(() =>
                {
                    if (weakVirtualRackNotify.TryGetTarget(out IVirtualRackNotify target))
                    {
                        target.InsertedModuleNotify.Unsubscribe(this);
                    }
                });
            }
        }

        #endregion 網路節點事件

        #region 編譯結果

        /// <summary>
        /// Checks every module and sends OK only if every compile Result is true; otherwise it
        /// sends one failure whose messages are joined with newlines.
        /// </summary>
        private void HardwareConfiguration_CompilerChanged()
        {
            bool isAllOk = true;
            StringBuilder errorMessageBuilder = new StringBuilder();
            bool isAsRtuModeBadSettingWarningShown = false;
            // ToList snapshots the module list before it is walked.
            foreach (ModuleBase moduleBase in this._nodeOperatorAS.GetAllModuleBaseList().ToList())
            {
                if (moduleBase.FieldBus.HardwareConfiguration.Compile.Result == false)
                {
                    isAllOk = false;
                    // A structured list of check messages takes precedence; the plain ErrorMessage
                    // is used only when ErrorInfo2 is not such a list.
                    if ((object)moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorInfo2 is List<SolsaVel.Define.Module.CheckMessage> checkMessageList)
                    {
                        checkMessageList.ForEach(x =>
                        {
                            //如果有AS-RTU模式設置錯誤警告, 此警告訊息只需顯示一次.
                            if (x.Type == SolsaVel.Define.Module.CheckMessageType.AsRtuModeBadSetting)
                            {
                                if (isAsRtuModeBadSettingWarningShown)
                                {
                                    // Returning from the lambda skips only this message. Two
                                    // modules that both report AsRtuModeBadSetting "A", the first
                                    // also reporting "B", give "A\nB".
                                    return;
                                }
                                isAsRtuModeBadSettingWarningShown = true;
                            }

                            // A newline is added only between entries, so the text has no leading
                            // separator.
                            if (errorMessageBuilder.Length < 1)
                            {
                                errorMessageBuilder.Append(x.Text);
                            }
                            else
                            {
                                errorMessageBuilder.Append("\n").Append(x.Text);
                            }
                        });
                    }
                    else
                    {
                        string message = moduleBase.FieldBus.HardwareConfiguration.Compile.ErrorMessage;

                        //只有EIP-RTU才會出現CAN-RTU與EIP-RTU的錯誤訊息, 所以這邊如果出現, 一定已經搜索過EIP-RTU.
                        //如果有此EIP-RTU錯誤訊息, 此訊息就只需顯示一次.
                        if (message == Message.Eip_CanRtuAndEipRtuCannotCoexist)
                        {
                            // The same flag covers this message and the AsRtuModeBadSetting check,
                            // so whichever of the two comes first is the only one shown.
                            if (isAsRtuModeBadSettingWarningShown)
                            {
                                // continue moves on to the next module; this module has nothing
                                // more to add.
                                continue;
                            }
                            isAsRtuModeBadSettingWarningShown = true;
                        }

                        if (errorMessageBuilder.Length < 1)
                        {
                            errorMessageBuilder.Append(message);
                        }
                        else
                        {
                            errorMessageBuilder.Append("\n").Append(message);
                        }
                    }
                }
            }
            if (isAllOk)
            {
                this.SendCompileNotify(MyResult.OK());
            }
            else
            {
                // A failing module with no messages still makes the result a failure, possibly
                // with empty text.
                this.SendCompileNotify(MyResult.Failure(errorMessageBuilder.ToString()));
            }
        }

        #endregion 編譯結果

        #endregion Private Methods
    }
}
