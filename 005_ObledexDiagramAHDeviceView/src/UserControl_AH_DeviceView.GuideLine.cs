/*
 * Draws and steps a dotted guide line from the mouse to a candidate slot or pre-add rack while a
 * device is dragged over the AH edit area, and adds modules or racks on drop or double-click.
 * Mouse moves are turned into document coordinates and summed per direction until a threshold
 * yields a Right, Left, Down or Up step. GetConnectorByDirection then finds the nearest entry of
 * availableSlotList and moves _beginItem one neighbour at a time through the Get*Item helpers. On
 * drop, AddFriendlyModuleEnd reads the end item of _connectorNormal to decide what to add. The
 * double-click path walks racks by index until a free slot is found.
 */
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using DevExpress.XtraDiagram;
using Obledex.Diagram.AH.DeviceView.Forms;
using Obledex.Diagram.Base.DeviceView;
using Obledex.Diagram.Base.DeviceView.EditAreaPage;
using Obledex.Diagram.Base.DeviceView.ProductList;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network;
using SolsaVel.Network.Operator;
using SolsaVel.ProjectFile.V0008;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AH.DeviceView
{
    public sealed partial class UserControl_AH_DeviceView : DeviceViewBase
    {
        #region 1257647 #AH500 編輯區顯示連線做線路圖

        /// <summary>
        /// Finds the candidate nearest the mouse and, once a press-and-stop has fixed a start item,
        /// moves that start one step in the given direction and returns the dotted connector to it.
        /// minDistance is read and written through ref, so the caller's starting value caps which
        /// candidates can win.
        /// </summary>
        private void GetConnectorByDirection(
            ref double minDistance,
            ref DiagramConnector resultConnector,
            Direction direction)
        {
            // Every early return below leaves the caller with a null connector; only the final
            // step sets one.
            resultConnector = null;
            DiagramConnector _minConnector = null;
            // The kind of the first candidate sets the distance rule for the whole list.
            bool isPreAddRack = availableSlotList.FirstOrDefault() is DiagramShape_PreAddEntityRack; // 預新增機架
            bool isSlot = availableSlotList.FirstOrDefault() is DiagramContainer_Slot; // 槽位

            foreach (var item in availableSlotList)
            {
                DistancePoint distancePoint = new DistancePoint();
                distancePoint.PointTarget = GetTargetPoint(item);
                distancePoint.PointSource = GetMousePoint();
                var distance = 0.0;
                // Once a start and a current item are known, the straight-line distance is used;
                // otherwise only the vertical gap counts. Example: mouse (0,0) and target (30,40)
                // give 50 in the first case and 40 in the second.
                if (isSlot && _beginItem != null && _previousItem != null)
                {
                    distance = GetDistance(distancePoint.PointSource, distancePoint.PointTarget);
                }
                else if (isPreAddRack || _beginItem == null || _previousItem == null)
                {
                    // 起點設置時比較或是預新增機架時比較：y軸
                    distance = Math.Abs(distancePoint.PointTarget.Y - distancePoint.PointSource.Y);
                }

                // 比較距離
                if (distance <= minDistance)
                {
                    // Because the test is <=, a later candidate at an equal distance replaces an
                    // earlier one, and each new minimum redraws the dotted line.
                    minDistance = distance;
                    SetDottedLine(out _minConnector, item, distancePoint.PointSource, distancePoint.PointTarget);
                }
            }

            // Until the pointer has paused, only the nearest-candidate line is drawn, and no start
            // item is kept.
            if (!_pressAndStop)
            {
                return; // 拖拉模組中，不設置起點終點
            }
            if (isPreAddRack)
            {
                return; // 預新增機架中，不設置起點終點
            }
            // The first pause takes the nearest candidate as the start and records when it began;
            // the step logic waits for a later call.
            if (_beginItem == null)
            {
                // 起點空白，預設起點結尾同一點
                _beginItem = _minConnector.EndItem as DiagramItem;
                _startTime = DateTime.Now;
                return;
            }
            // With no current item yet, stepping begins from the start item itself.
            if (_previousItem == null)
            {
                _previousItem = _beginItem;
            }

            // 起點和終點位置中
            if (_isMoving && direction == Direction.Right)
            {
                // 往右箭頭，每次移動一格
                var nextRightItem = GetRightItem(_beginItem);
                // Left and right steps are taken only when the neighbour is in the same rack, so
                // the line never jumps across racks sideways; up and down steps have no such
                // check.
                if (((_beginItem as DiagramContainer_Slot).RackId == (nextRightItem as DiagramContainer_Slot).RackId))
                {
                    _previousItem = nextRightItem;
                }
            }
            else if (_isMoving && direction == Direction.Left)
            {
                // 往左箭頭，每次移動一格
                var nextLeftItem = GetLeftItem(_beginItem);
                if (((_beginItem as DiagramContainer_Slot).RackId == (nextLeftItem as DiagramContainer_Slot).RackId))
                {
                    _previousItem = nextLeftItem;
                }
            }
            else if (_isMoving && direction == Direction.Up)
            {
                // 往上箭頭，上一層設為 _beginItem
                _previousItem = GetUpItem(_beginItem);
            }
            else if (_isMoving && direction == Direction.Down)
            {
                // 往下箭頭，下一層設為 _beginItem
                _previousItem = GetDownItem(_beginItem);
            }

            // The line is redrawn to the stepped item, and that item becomes the new start, so
            // each later call moves one further cell from here.
            DistancePoint previous = new DistancePoint();
            previous.PointTarget = GetTargetPoint(_previousItem);
            previous.PointSource = GetMousePoint();
            SetDottedLine(out _connectorPrevious, _previousItem, previous.PointSource, previous.PointTarget);
            _beginItem = _previousItem;
            if (_connectorPrevious != null)
            {
                resultConnector = _connectorPrevious; // 回傳線路
            }
        }

        /// <summary>
        /// Returns true and a new direction only when one direction's summed movement passes its
        /// threshold; otherwise it returns false with _lastDirection. Up and down use their own
        /// threshold constant.
        /// </summary>
        private bool GetMouseMoveDirection(Point pointByMouse, out Direction direction)
        {
            direction = _lastDirection;
            SetDistanceTotal(pointByMouse);
            bool isMoveDown = _distanceTotalDown > MOVE_THRESHOLD_UP_DOWN;
            bool isMoveUp = _distanceTotalUp > MOVE_THRESHOLD_UP_DOWN;
            bool isMoveLeft = _distanceTotalLeft > MOVE_THRESHOLD;
            bool isMoveRight = _distanceTotalRight > MOVE_THRESHOLD;
            // Checked in the order right, left, down, up, so when several totals pass together the
            // earlier one wins. Every total is reset on a hit, so the next step needs fresh
            // movement.
            if (isMoveRight)
            {
                ClearDistanceTotal();
                direction = Direction.Right;
                return true;
            }
            if (isMoveLeft)
            {
                ClearDistanceTotal();
                direction = Direction.Left;
                return true;
            }
            if (isMoveDown)
            {
                ClearDistanceTotal();
                direction = Direction.Down;
                return true;
            }
            if (isMoveUp)
            {
                ClearDistanceTotal();
                direction = Direction.Up;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sets all four direction totals back to zero, so the next step is counted from scratch.
        /// </summary>
        private void ClearDistanceTotal()
        {
            _distanceTotalRight = 0;
            _distanceTotalLeft = 0;
            _distanceTotalUp = 0;
            _distanceTotalDown = 0;
        }

        /// <summary>
        /// Adds the length of one mouse move, measured from _lastPointOnMouse, to the total of its
        /// main axis.
        /// </summary>
        private void SetDistanceTotal(Point pointByMouse)
        {
            Point targetByMouse = _lastPointOnMouse;
            double yDistance = pointByMouse.Y - targetByMouse.Y;
            double xDistance = pointByMouse.X - targetByMouse.X;
            double singleDistance = GetDistance(pointByMouse, targetByMouse);
            // A diagonal with equal X and Y counts as vertical, since down and up are tested
            // first. A zero move matches no direction and adds nothing.
            bool isMoveDown = Math.Abs(yDistance) >= Math.Abs(xDistance) && yDistance > 0;
            bool isMoveUp = Math.Abs(yDistance) >= Math.Abs(xDistance) && yDistance < 0;
            bool isMoveRight = Math.Abs(xDistance) >= Math.Abs(yDistance) && xDistance > 0;
            bool isMoveLeft = Math.Abs(xDistance) >= Math.Abs(yDistance) && xDistance < 0;

            // The full straight-line length is added, not just the axis part. Example: a move of
            // (3,4) is vertical because 4 >= 3 and Y grows, so 5 is added to the down total.
            if (isMoveDown)
            {
                _distanceTotalDown += singleDistance;
            }
            else if (isMoveUp)
            {
                _distanceTotalUp += singleDistance;
            }
            else if (isMoveLeft)
            {
                _distanceTotalLeft += singleDistance;
            }
            else if (isMoveRight)
            {
                _distanceTotalRight += singleDistance;
            }
        }

        /// <summary>
        /// Turns the screen cursor position into a client point and then into diagram document
        /// coordinates, the same space as GetTargetPoint and DiagramPosition.
        /// </summary>
        private Point GetMousePoint()
        {
            System.Drawing.Point clientPoint = diagramControl.PointToClient(Cursor.Position);
            DevExpress.Utils.PointFloat pf = diagramControl.PointToDocument(new DevExpress.Utils.PointFloat()
            {
                X = clientPoint.X,
                Y = clientPoint.Y
            });
            return new Point(pf.X, pf.Y);
        }

        /// <summary>
        /// Same conversion, for a point already in client coordinates, such as one taken from a
        /// mouse event.
        /// </summary>
        private Point GetMousePoint(System.Drawing.Point clientPoint)
        {
            DevExpress.Utils.PointFloat pf = diagramControl.PointToDocument(new DevExpress.Utils.PointFloat()
            {
                X = clientPoint.X,
                Y = clientPoint.Y
            });
            return new Point(pf.X, pf.Y);
        }

        /// <summary>
        /// 往左箭頭，每次移動一格
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private DiagramItem GetLeftItem(DiagramItem item)
        {
            // Candidates are sorted by X so that, within a row, the index order matches
            // left-to-right order.
            var sortedList = availableSlotList.OrderBy(x => x.DiagramPosition().X).ToList();
            if (!sortedList.Any())
            {
                return item;
            }

            // A row is every candidate whose Y is within 20 of the item's Y.
            var similarYList = sortedList.Where(x => Math.Abs(x.DiagramPosition().Y - item.DiagramPosition().Y) < 20).ToList();
            if (!similarYList.Any())
            {
                return item;
            }

            // When the item is the leftmost one or is missing from the row (index -1), the item
            // itself is returned and the line stays put.
            int itemIndex = similarYList.FindIndex(x => x == item);
            if (itemIndex - 1 > -1)
            {
                return similarYList[itemIndex - 1];
            }
            else
            {
                return item;
            }
        }

        /// <summary>
        /// 往右箭頭，每次移動一格
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private DiagramItem GetRightItem(DiagramItem item)
        {
            var sortedList = availableSlotList.OrderBy(x => x.DiagramPosition().X).ToList();
            if (!sortedList.Any())
            {
                return item;
            }

            // Same row rule as GetLeftItem: Y within 20, ordered by X.
            var similarYList = sortedList.Where(x => Math.Abs(x.DiagramPosition().Y - item.DiagramPosition().Y) < 20).ToList();
            if (!similarYList.Any())
            {
                return item;
            }

            // If the item is missing from the row, FindIndex gives -1, and -1 + 1 = 0 picks the
            // leftmost cell of the row. At the right end, the item itself is returned.
            int itemIndex = similarYList.FindIndex(x => x == item);
            if (itemIndex + 1 < similarYList.Count())
            {
                return similarYList[itemIndex + 1];
            }
            else
            {
                return item;
            }
        }

        /// <summary>
        /// Picks the slot above: one in exactly the same column within 100 upward, else, when
        /// several racks take part, the first higher candidate in list order.
        /// </summary>
        private DiagramItem GetUpItem(DiagramItem item)
        {
            var aboveList = availableSlotList
                .Where(x => x.DiagramPosition().Y < item.DiagramPosition().Y)
                .ToList();

            if (!aboveList.Any())
            {
                return item;
            }

            // Only the first match in availableSlotList order is used, not the closest one.
            var sameList = aboveList
                .Where(x => Math.Abs(x.DiagramPosition().Y - item.DiagramPosition().Y) < 100 &&
                        x.DiagramPosition().X == item.DiagramPosition().X) // 完全同一欄
                .ToList();


            if (!sameList.Any())
            {
                // When every candidate is in a single rack, there is no step up outside the
                // column, so the line stays on the item.
                if (availableSlotList.DistinctBy(x => (x as DiagramContainer_Slot).RackId).ToList().Count == 1) // 機架動態變化
                {
                    return item;
                }
                return aboveList.FirstOrDefault(); // 不同一欄
            }

            // Same-column match found, so the step goes straight up.
            return sameList.FirstOrDefault();
        }

        /// <summary>
        /// Mirror of GetUpItem for lower candidates. With no same-column match, it lands on the
        /// last lower slot of the first lower rack.
        /// </summary>
        private DiagramItem GetDownItem(DiagramItem item)
        {
            var belowList = availableSlotList
                .Where(x => x.DiagramPosition().Y > item.DiagramPosition().Y)
                .ToList();

            if (!belowList.Any())
            {
                return item;
            }

            var sameList = belowList
                .Where(x => Math.Abs(x.DiagramPosition().Y - item.DiagramPosition().Y) < 100 &&
                            x.DiagramPosition().X == item.DiagramPosition().X) // 完全同一欄
                .ToList();

            if (!sameList.Any())
            {
                // The rack count here is taken from the lower candidates only, unlike GetUpItem,
                // which counts every candidate.
                if (belowList.DistinctBy(x => (x as DiagramContainer_Slot).RackId).ToList().Count == 1) // 機架動態變化
                {
                    return item;
                }
                // Takes the rack of the first lower candidate and returns the last slot of that
                // rack in list order.
                var firstItem = belowList.FirstOrDefault();
                var lastItem = belowList.LastOrDefault(x => (x as DiagramContainer_Slot).RackId == (firstItem as DiagramContainer_Slot).RackId);
                return lastItem; // 不同一欄
            }

            return sameList.FirstOrDefault();
        }

        /// <summary>
        /// Runs on drop: adds the dragged device to the slot or pre-add rack at the end of the
        /// guide line, then removes the line.
        /// </summary>
        private void AddFriendlyModuleEnd(ProductListCustomNode node, System.Windows.Forms.DragEventArgs e)
        {
            try
            {
                // No guide line means there is no target, so the drop is ignored.
                if (_connectorNormal == null)  //進入到此區塊並_connectorNormal==null的情況下, 屬於不正常的情況, 不處理
                {
                    return;
                }

                // For a slot, the module is added before the line is removed, so the line stays
                // visible while the diagram updates.
                if (_connectorNormal.EndItem is DiagramContainer_Slot slot)
                {
                    var result = new MyResult<Guid>(); // 方式 1257647 #AH500 編輯區顯示連線做線路圖

                    var deviceId = node.DeviceId;

                    result = AddByUiModule(slot, deviceId);

                    //刪除指引線
                    diagramControl.Items.Remove(_connectorNormal); //最後移除線路，畫面完成後再移除

                    // Cleared here as well as in finally, so nothing between the two can reuse the
                    // removed connector.
                    _connectorNormal = null;


                    if (!result.Result)
                        Log.Write(Level.Error, result.ErrorMessage);

                }
                else if (_connectorNormal.EndItem is DiagramShape_PreAddEntityRack rack)
                {
                    var result = new MyResult<Guid>(); // 方式 1257647 #AH500 編輯區顯示連線做線路圖 

                    var deviceId = node.DeviceId;

                    //刪除指引線
                    diagramControl.Items.Remove(_connectorNormal); //畫面完成後再移除

                    // For a pre-add rack, the line is removed before the rack is added.
                    _connectorNormal = null;

                    // A failed add is only logged; the guide line is gone either way.
                    result = AddByUiRack(rack, deviceId);

                    if (result.Result == false)
                        Log.Write(Level.Error, result.ErrorMessage);
                }

            }
            finally //放在 finally，可確保清空
            {
                // Runs on every path, including a throw from an add, so the next drag always
                // starts with no connector.
                _connectorNormal = null;
            }

        }

        #endregion 1257647

        #region Method

        /// <summary>
        /// Adds a device by double-click, in Edit state only. Returns true only when a rack or
        /// module was added.
        /// </summary>
        public bool AddByMouseDoubleClick(int deviceId, string deviceName)
        {
            if (this.UiState != UiState.Edit)
            {
                return false;
            }

            // A name containing "AHBP" is added as a rack; an empty Guid from AddRack means it
            // failed.
            if (deviceName.Contains("AHBP")) // 新增機架
            {
                Guid rackIdResult = _nodeOperator.AddRack(deviceId);
                if (rackIdResult != Guid.Empty)
                {
                    return true;
                }
                return false;
            }

            // Works on a copy, so moving to later racks does not change PreviousFocus.
            BuildingBlock focus = new BuildingBlock();
            focus.CopyFrom(base.PreviousFocus);
            // An empty RackId means nothing is focused in a rack, so there is no place to start
            // looking.
            if (focus.RackId != Guid.Empty) // 機架中有模組才共用該方法
            {
                MyResult result;
                BuildingBlock focusAfter;
                while (true)
                {
                    // Tries the focused rack from its focused slot onward. focusAfter keeps the
                    // position tried, to refocus on failure.
                    result = this.AddModuleToFristAvailableSlotInRack(focus, deviceId, deviceName);
                    focusAfter = new BuildingBlock();
                    focusAfter.CopyFrom(focus);
                    if (result.Result) // 新增成功
                    {
                        return true;
                    }
                    // This message is the signal to move on to the next rack by index. Example:
                    // rack index 2 full → try index 3 with no slot limit.
                    if (result.ErrorMessage == Message.AhRackRightNoAvailableSlot) // 該機架槽位已滿
                    {
                        // An empty Guid for the next index means the last rack was full too, so
                        // the loop ends.
                        Guid rackId = _nodeOperator.GetRackIdByRackIndex(_nodeOperator.GetRackIndexByRackId(focus.RackId) + 1);
                        if (rackId == Guid.Empty) // 是否有機架
                        {
                            break;
                        }
                        focus.RackId = rackId; // 換下一個機架
                        // A null SlotIndex makes the next try search the new rack from its first
                        // free slot.
                        focus.SlotIndex = null; // 設為空
                        continue;
                    }
                    else // 新增失敗訊息
                    {
                        Log.Write(Level.Warn, result.ErrorMessage);
                        ClearAvailableSlots();
                        FocusModule(focusAfter);
                        return false;
                    }
                }
                // Reached only after every later rack is full. The message is filled with the name
                // of the last rack tried, and focus returns there.
                Log.Write(Level.Warn, string.Format(result.ErrorMessage, this._nodeOperator.GetRackName(focus.RackId)));
                ClearAvailableSlots();
                FocusModule(focusAfter);
                return false;
            }

            return false; // 沒有機架
        }

        /// <summary>
        /// Adds the device to the lowest-listed free slot at or after the focused slot. Fails with
        /// AhRackRightNoAvailableSlot when none is left, which the caller reads as "try the next
        /// rack".
        /// </summary>
        private MyResult AddModuleToFristAvailableSlotInRack(BuildingBlock focusBlock, int deviceId, string deviceName)
        {
            List<int> listAvailableSlotIndex = new List<int>();
            // Example: free slots [2,5,7] with SlotIndex 4 leave [5,7], so the module goes into
            // slot 5.
            if (focusBlock.SlotIndex.HasValue)
            {
                listAvailableSlotIndex = _nodeOperator.GetAvailableSlots(focusBlock.RackId, deviceId, deviceName).FindAll(x => x >= focusBlock.SlotIndex);
            }
            else
            {
                listAvailableSlotIndex = _nodeOperator.GetAvailableSlots(focusBlock.RackId, deviceId, deviceName);
            }

            if (listAvailableSlotIndex != null && listAvailableSlotIndex.Any())
            {
                // First() relies on the list order from GetAvailableSlots for which slot is used.
                var result = this._nodeOperator.AddModuleToSlot(focusBlock.RackId, listAvailableSlotIndex.First(), deviceId, true);

                if (result.Result.Equals(false)) //新增模組失敗
                {
                    return MyResult.Failure(result.ErrorMessage);
                }

                return MyResult.OK();
            }
            // Also returned for a null list, so the caller moves on as if the rack were full.
            return MyResult.Failure(Message.AhRackRightNoAvailableSlot); //所有機架都沒有可使用的Slot
        }

        /// <summary>
        /// Reselects a position after a failed add: the module or slot at SlotIndex, else the last
        /// slot that holds a module, else the rack area.
        /// </summary>
        private void FocusModule(BuildingBlock focusBlock)
        {
            DiagramContainer_EntityRack entityRack = diagramControl.Items.OfType<DiagramContainer_EntityRack>().FirstOrDefault(x => x.NodeId == focusBlock.NodeId && x.RackId == focusBlock.RackId);
            // A module in the slot is selected in place of the slot, so focus stays on existing
            // content.
            if (focusBlock.SlotIndex.HasValue)
            {
                // 出現錯誤訊息時，使用先前值
                var index = entityRack.GetSlot(focusBlock.SlotIndex);
                if (index.ModuleContainer != null)
                {
                    diagramControl.SelectItem(index.ModuleContainer);
                }
                else
                {
                    diagramControl.SelectItem(index);
                }
            }
            else
            {
                // 出現錯誤訊息時，使用先前值
                var lastSlot = entityRack.GetSlots().LastOrDefault(x => x.NodeId == focusBlock.NodeId &&
                                                              x.RackId == focusBlock.RackId &&
                                                              x.ModuleContainer != null);
                // An empty rack falls back to selecting its area.
                if (lastSlot != null)
                {
                    diagramControl.SelectItem(lastSlot.ModuleContainer);
                }
                else
                {
                    diagramControl.SelectItem(entityRack.GetRackDiagramEntityRackArea());
                }
            }


        }

        /// <summary>
        /// Passes the skin change to every entity rack on the diagram and to both child panels when
        /// they exist.
        /// </summary>
        public override void ChangeSkin()
        {
            foreach (var entityRack in diagramControl.Items.OfType<DiagramContainer_EntityRack>())
            {
                entityRack.ChangeSkin();
            }
            _userControl_EditArea?.ChangeSkin();
            _userControl_ProductList?.ChangeSkin();
        }

        /// <summary>
        /// Opens the replace dialog for the focused device and replaces it on OK; the view
        /// controller receives the current product list.
        /// </summary>
        public void SameTypeToolStripMenuItem_Click(BuildingBlock focus, ProductType productType, bool isSameType)
        {
            var frm_AH_ReplaceDevice = new Form_ReplaceDevice(new Form_ReplaceDevice_ViewControllerAH(base._nodeInfoShell, focus, productType, isSameType, _userControl_ProductList.ProdList.ToList()));
            // When no replacement applies, the dialog is never shown.
            if (!frm_AH_ReplaceDevice.IsNeedReplace)
            {
                return;
            }
            if (frm_AH_ReplaceDevice.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // The splash screen stays up for the whole replace and is closed in finally,
                    // even if ReplaceModule throws.
                    MySplashScreenManager.ShowForm();
                    ReplaceModule(focus, frm_AH_ReplaceDevice.ReplaceNode.DeviceId,
                        frm_AH_ReplaceDevice.ReplaceNode.Text,
                        frm_AH_ReplaceDevice.checkEditReplaceAll.Checked,
                        productType);
                }
                finally
                {
                    MySplashScreenManager.CloseForm();
                }
            }
        }

        /// <summary>
        /// Keeps CPU redundancy lines behind other items whenever they, or a master rack that owns
        /// both of them, are added.
        /// </summary>
        public void DiagramControl_ItemsChanged(object sender, DiagramItemsChangedEventArgs e)
        {
            if (e.Action == ItemsChangedAction.Add)
            {
                // The line is sent to back when it is added, so it never covers racks or modules.
                if (e.Item is DiagramConnector_CpuRedundantLine)
                {
                    diagramControl.SendItemsToBack(new DiagramItem[] { e.Item });
                    return;
                }
                else if (e.Item is DiagramContainer_MasterEntityRack rack && rack.CpuRedundantLineRx != null && rack.CpuRedundantLineTx != null)
                {
                    // A master rack brings its Rx and Tx lines, and both are sent to back
                    // together; a rack with only one of them is left alone.
                    diagramControl.SendItemsToBack(new DiagramItem[] { rack.CpuRedundantLineRx, rack.CpuRedundantLineTx });
                    return;
                }
            }
        }

        /// <summary>
        /// Syncs focus, rack info and z-order with the diagram's primary selection.
        /// </summary>
        public void DiagramControl_SelectionChanged()
        {
            // Slot highlights from an earlier drag or add are cleared on every selection change.
            ClearAvailableSlots();
            DiagramItem primaryDiagramItem = this.diagramControl.PrimarySelection;
            // An empty selection clears both the base focus and the rack info focus.
            if (primaryDiagramItem == null)
            {
                base.UpdateFocus(null, true);
                this.UpdateRackInfoFocus(null);
                return;
            }
            UpdateFocusByDiagramItem(primaryDiagramItem);
            this.UpdateRackInfoFocus(base.CurrentFocus);
            // For a module, its parent is brought forward; a slot or rack area is brought forward
            // itself.
            if (primaryDiagramItem is DiagramContainer_Module_Ah module)
            {
                diagramControl.BringItemsToFront(new DiagramItem[] { module.ParentItem });
            }
            else if (primaryDiagramItem is DiagramContainer_Slot || primaryDiagramItem is DiagramContainer_EntityRackArea) // 展開機架線路圖區域高度
            {
                diagramControl.BringItemsToFront(new DiagramItem[] { primaryDiagramItem });
            }
            // The root item is never scrolled to; everything else is brought mostly into view.
            if (!(primaryDiagramItem is DiagramRoot))
            {
                diagramControl.BringSelectionIntoView(BringIntoViewMode.MostPartiallyVisible);
            }
        }

        #endregion
    }
}
