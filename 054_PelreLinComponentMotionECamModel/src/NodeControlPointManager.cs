/*
 * Keeps the ordered list of editable cam nodes for one ECamData, and the two anchor handles shown
 * for the selected node, in step with the curve they define. Each edit (bulk load, insert, drag,
 * velocity change or remove) first changes the BindingList. It then, in order, renumbers the
 * nodes, re-spaces master positions when they are fixed, recomputes the curve algorithms and
 * per-section slave extremes, relocates tappet data, and for inserts and removes informs the host
 * application. Nodes are assumed sorted by master position, and most index and neighbour logic
 * depends on that. The shared list is read by the UI through its bindings.
 */
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Common.Utils.MathExtension;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// Node管理器
    /// 對外公開Node管理的方法供UI往來溝通
    /// </summary>
    public class NodeControlPointManager : PropertyObservable, IDisposable, IControlPointManager
    {
        #region Class Member

        /// <summary>
        /// Owner data; it supplies the master and slave limits, resolution, periodic flag, undo
        /// manager, tappet manager and host hooks used throughout.
        /// </summary>
        private ECamData _ECamData;
        /// <summary>
        /// Taken from the owner's properties with an "as" cast; it supplies curve defaults, node
        /// count limits, the fixed-master-position switch and the rounding digits.
        /// </summary>
        private ECamProperties _ECamProps;
        /// <summary>
        /// Smallest master-axis gap kept between neighbouring nodes; the constructor raises it to 1
        /// when master positions are rounded to whole numbers.
        /// </summary>
        private double _MinIntervalIfMasterPosition = 0.1;

        /// <summary>
        /// Ordered by master position; index 0 is the cam start and the last entry is the cam end,
        /// and both are pinned on the master axis.
        /// </summary>
        private BindingList<NodeControlPoint> _NodeControlPointList = new BindingList<NodeControlPoint>();
        /// <summary>
        /// Holds either nothing or exactly the two handles (ground and sky) built by
        /// UpdateAnchorPointList for one node.
        /// </summary>
        private BindingList<AnchorPoint> _AnchorPointList = new BindingList<AnchorPoint>();

        #endregion

        #region Constructor

        public NodeControlPointManager(ECamData ecamData) 
        {
            _ECamData = ecamData;
            _ECamProps = ecamData.SuperManager.Properties as ECamProperties;
            // With zero rounding digits a 0.1 gap could never survive rounding, so the gap becomes
            // one whole unit; a null ValueDisplay leaves the 0.1 default.
            if (_ECamProps?.ValueDisplay?.CompareRoundNumberMasterPosition == 0)
            {
                _MinIntervalIfMasterPosition = 1;
            }
        }

        #endregion

        #region Public Property

        public BindingList<NodeControlPoint> NodeControlPointList => _NodeControlPointList;
        public BindingList<AnchorPoint> AnchorPointList => _AnchorPointList;

        /// <summary>
        /// Each read projects into a new list, so callers get a snapshot that does not follow later
        /// inserts or removals.
        /// </summary>
        public IEnumerable<IControlPoint> ControlPointData => _NodeControlPointList.Select(s => s.ControlPoint).ToList();
        public IEnumerable<ControlPoint> ControlPointList => _NodeControlPointList.Select(s => s.ControlPoint).ToList();
        public double MinIntervalIfMasterPosition => this._MinIntervalIfMasterPosition;

        public Action UpdateCurve { get; set; }

        #endregion

        #region Public Method

        /// <summary>
        /// 增加Node（大量）
        /// </summary>
        /// <param name="controlpoints">ControlPoint對象集合</param>
        public void AddControlPointRange(List<ControlPoint> controlpoints)
        {
            // The rebuild alone does not recompute curves; the algorithm update must follow so
            // curves and section extremes match the new nodes.
            ReCreateControlPointsByList(controlpoints);

            UpdateAlgorithmForControlPoints();
        }

        public void ReCreateControlPointsByList(List<ControlPoint> controlpoints)
        {
            // Old nodes are disposed and dropped first, so the call replaces rather than appends.
            RemoveAll();
            // Change notifications are suppressed during the bulk add and replaced by the single
            // reset below, so bound views redraw once instead of once per node.
            this._NodeControlPointList.RaiseListChangedEvents = false;
            foreach (ControlPoint cp in controlpoints)
            {
                var node = CreateNodeControlPoint(cp, _ECamData, _ECamProps);
                Add(node);
            }
            this._NodeControlPointList.RaiseListChangedEvents = true;
            this._NodeControlPointList.ResetBindings();
            // IDs and resolutions are assigned only after every node is in place, because they
            // depend on the final count.
            UpdateInformationOfNodeControlPoints();
        }

        /// <summary>
        /// 是否可以增加新的Node
        /// </summary>
        /// <param name="addPointsCount">addPointsCount</param>
        /// <returns></returns>
        public bool CanAddNOfControlPoint(int addPointsCount)
        {
            // The limit is checked against the count after the addition; for example, with
            // MaxCpNumber 10 and 9 nodes, adding 2 gives 11 and is refused.
            if ((_NodeControlPointList.Count + addPointsCount) > _ECamProps.ControlPointProperties.MaxCpNumber)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否可以刪除Node
        /// </summary>
        /// <param name="delPointCount">delPointCount</param>
        /// <returns></returns>
        public bool CanDeleteNofControlPoints(int delPointCount)
        {
            // Likewise checks the count left after deletion; with MinCpNumber 2 and 3 nodes,
            // deleting 2 leaves 1 and is refused.
            if ((this._NodeControlPointList.Count - delPointCount) < _ECamProps.ControlPointProperties.MinCpNumber)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 是否可以再在當前插入線
        /// </summary>
        /// <param name="location">Slave位置</param>
        /// <returns></returns>
        public bool CanInsertLineWithLocation(Vector location)
        {
            var preNode = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(_NodeControlPointList, location);
            // A line is refused where the segment starting at the node before the location is
            // already a polynomial line.
            return !CurveController.IsCurvePolynomialLine(preNode?.ControlPoint?.CurveInfo);
        }

        /// <summary>
        /// 插入NodeControlPoint
        /// </summary>
        /// <param name="posIndex">插入位置</param>
        /// <param name="nodeCp">NodeControlPoint 對象</param>
        /// <returns></returns>
        public NodeControlPoint InsertNodeControlPointAt(int posIndex, NodeControlPoint nodeCp)
        {
            this.Insert(posIndex, nodeCp);

            // In fixed mode the caller's master position is discarded and all nodes are re-spaced
            // evenly between the first and last.
            if (_ECamProps.ControlPointProperties.IsFixedMasterPosition)
            {
                ReCalculateMasterPosition();
            }

            UpdateInformationOfNodeControlPoints();
            UpdateAlgorithmForControlPoints();
            // Tappets are relocated only after the curve recompute, so they sit on the updated
            // curve.
            _ECamData.TappetGroupManager?.RelocatedAllTappetData();
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(
                new DataChangedAction.ECamControlPointInsert(_ECamData, new List<NodeControlPoint>() { nodeCp }));

            return nodeCp;
        }

        public NodeControlPoint InsertNodeControlPointRangeAt(int posIndex, List<NodeControlPoint> nodeCpList)
        {
            int index = posIndex;
            // Nodes go in at consecutive indices, so the batch keeps its own order starting at
            // posIndex.
            foreach (NodeControlPoint node in nodeCpList)
            {
                this.Insert(index++, node);
            }
            
            if (_ECamProps.ControlPointProperties.IsFixedMasterPosition)
            {
                ReCalculateMasterPosition();
            }

            UpdateInformationOfNodeControlPoints();
            UpdateAlgorithmForControlPoints();
            _ECamData.TappetGroupManager?.RelocatedAllTappetData();
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(
                new DataChangedAction.ECamControlPointInsert(_ECamData, nodeCpList));

            // Returns whatever now sits at posIndex, which is the first node of a non-empty batch.
            return _NodeControlPointList.ElementAt(posIndex);
        }

        /// <summary>
        /// 插入需要區域
        /// </summary>
        /// <param name="node">NodeControlPoint對象</param>
        /// <returns></returns>
        public NodeControlPoint InsertNodeControlPointAfterNodeControlPoint(NodeControlPoint node)
        {
            // With no location, the helper puts the new node at the rounded midpoint of the
            // segment after the given node, or before it when the node is last.
            NodeControlPoint ret = InsertNodeControlPointAfter(node);

            if (ret == null)
            {
                // Null here means the segment is too short to hold a new node with the minimum gap
                // on both sides.
                throw new Exception(ResourceECam.OneOrMoreControlPointsAreOutsideTheSpecifiedRange);
            }

            _ECamData.TappetGroupManager?.RelocatedAllTappetData();
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(
                new DataChangedAction.ECamControlPointInsert(_ECamData, new List<NodeControlPoint>() { ret }));

            return ret;
        }

        /// <summary>
        /// 在指定位置插入Node
        /// </summary>
        /// <param name="location">插入位置</param>
        /// <returns></returns>
        public NodeControlPoint InsertNodeControlPoint(Vector location)
        {
            // The node whose segment contains the location is the one the new node is inserted
            // after.
            NodeControlPoint preNode = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(_NodeControlPointList, location);
            if (preNode != null)
            {
                NodeControlPoint ret = InsertNodeControlPointAfter(preNode, false, location);

                if (ret == null)
                {
                    throw new Exception(ResourceECam.OneOrMoreControlPointsAreOutsideTheSpecifiedRange);
                }

                _ECamData.TappetGroupManager?.RelocatedAllTappetData();
                (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(
                    new DataChangedAction.ECamControlPointInsert(_ECamData, new List<NodeControlPoint>() { ret }));

                return ret;
            }
            // Null means no segment was found for the location, and nothing was changed.
            return null;
        }

        /// <summary>
        /// 在指定位置插入線
        /// </summary>
        /// <param name="location">插入位置</param>
        /// <returns></returns>
        public NodeControlPoint InsertALineAt(Vector location)
        {
            NodeControlPoint preNode = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(_NodeControlPointList, location);
            if (preNode != null)
            {
                // makeALine makes the helper insert two nodes, the returned one and a second one
                // directly after it that closes the line.
                NodeControlPoint ret = InsertNodeControlPointAfter(preNode, true, location);

                if (ret == null)
                {
                    throw new Exception(ResourceECam.OneOrMoreControlPointsAreOutsideTheSpecifiedRange);
                }

                _ECamData.TappetGroupManager?.RelocatedAllTappetData();
                var dataChangedMethod = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
                if (dataChangedMethod != null)
                {
                    // The notification lists both nodes the line insert created: the returned one
                    // and the closing node after it.
                    NodeControlPoint nextNode = _NodeControlPointList.GetNext(ret);
                    dataChangedMethod.InformApplicationDataChanged(
                        new DataChangedAction.ECamControlPointInsert(_ECamData, new List<NodeControlPoint>() { ret, nextNode }));
                }

                return ret;
            }
            return null;
        }

        /// <summary>
        /// 移動Node到指定的位置
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="location">移動到哪個位置</param>
        public void MoveTo(NodeControlPoint node, Vector location)
        {
            try
            {
                int cpCount = this._NodeControlPointList.Count;
                // The node's index decides which neighbours bound the drag and whether it is an
                // end node.
                int nodeIndex = this._NodeControlPointList.IndexOf(node);

                Vector tempLocation = new Vector(location.X, location.Y);
                // The gap is read through ECamData's ControlPointManager rather than this
                // instance's field.
                double moveGap = _ECamData.ControlPointManager.MinIntervalIfMasterPosition;

                // 一般非Multiple
                if (!_ECamProps.ControlPointProperties.IsFixedMasterPosition)
                {
                    
                    // Neighbour indices may fall outside the list; the checks below fall back to
                    // the list ends for those cases.
                    int preNodeIndex = nodeIndex - 1;
                    int nextNodeIndex = nodeIndex + 1;
                    double minX = NodeControlPointList.First().MasterPositionReally + moveGap;
                    double maxX = NodeControlPointList.Last().MasterPositionReally - moveGap;
                    // When the previous index is 0 the default minX already uses the first node,
                    // so only later neighbours need this lookup.
                    if (preNodeIndex > 0)
                    {
                        minX = NodeControlPointList.ElementAt(preNodeIndex).MasterPositionReally + moveGap;
                    }

                    if (nextNodeIndex < cpCount)
                    {
                        maxX = NodeControlPointList.ElementAt(nextNodeIndex).MasterPositionReally - moveGap;
                    }

                    if (nodeIndex == 0 ||
                        nodeIndex == cpCount - 1) // Node是開始或結束，不允許改變X軸(Master)
                    {
                        tempLocation.X = node.MasterPositionReally;
                    }
                    
                    // 類似停靠功能，在移動時確保不會跑到前或后的Node位置/out of master range
                    else
                    {
                        // Example: neighbours at 10 and 20 with a gap of 0.1 allow X from 10.1 to
                        // 19.9, so a drag to 25 stops at 19.9.
                        if (tempLocation.X < minX)
                        {
                            tempLocation.X = minX;
                        }
                        else if (tempLocation.X > maxX)
                        {
                            tempLocation.X = maxX;
                        }
                    }
                }

                // 從線段移動出界的範圍限制位置
                if (location.Y > _ECamData.MaxSlavePosition)
                {
                    tempLocation.Y = _ECamData.MaxSlavePosition;
                }
                else if (location.Y < _ECamData.MinSlavePosition)
                {
                    tempLocation.Y = _ECamData.MinSlavePosition;
                }
                else
                {
                    tempLocation.Y = location.Y;
                }

                // In fixed mode the node's current master position is kept and only Y moves;
                // ReCalculateMasterPosition then re-spaces X.
                double newX = node.MasterPositionReally;
                double newY = tempLocation.Y;

                if (!_ECamProps.ControlPointProperties.IsFixedMasterPosition)
                {
                    newX = tempLocation.X;
                }

                node.MoveTo(newX, newY);

                if (_ECamProps.ControlPointProperties.IsFixedMasterPosition)
                {
                    ReCalculateMasterPosition();
                }

                // Effect
                MakePeriodicEffectByNode(node);
                node.UpdateSlaveVelocityForPolynomial5Line();

                // Variable Term final calculation
                UpdateAlgorithmForControlPoints();

                _ECamData.TappetGroupManager?.RelocatedAllTappetData();

                // The anchor handles are rebuilt last so they use the node's updated position and
                // velocity.
                UpdateAnchorPointList(node);
            }
            catch (Exception err)
            {
                throw err;
            }
        }

        public void MakePeriodicEffect()
        {
            // The end sync needs distinct first and last nodes; with fewer than two there is
            // nothing to pair.
            if (_NodeControlPointList.Count < 2)
            {
                return;
            }

            // First Node
            NodeControlPoint firstNode = _NodeControlPointList.First();

            if (firstNode != null)
            {
                // Copies the first node's slave position onto the last node when the cam is
                // periodic.
                MakePeriodicEffectByNode(firstNode);

                firstNode.UpdateSlaveVelocityForPolynomial5Line();

                // Last Node
                NodeControlPoint lastNode = _NodeControlPointList.Last();
                if (lastNode != null)
                {
                    // Both ends refresh their line velocity, because the first node's change is
                    // now also on the last node.
                    lastNode.UpdateSlaveVelocityForPolynomial5Line();
                }

                // Variable Term final calculation
                UpdateAlgorithmForControlPoints();

                _ECamData.TappetGroupManager?.RelocatedAllTappetData();

                UpdateAnchorPointList(firstNode);
            }
        }

        /// <summary>
        /// 移動錨點告訴主系統換算角度（Real值）
        /// </summary>
        /// <param name="anchor">Anchor</param>
        /// <param name="location">移動位置</param>
        public void MoveAnchorPoint(AnchorPoint anchor, Vector location)
        {
            // With no handles shown there is no handle being dragged, so the drag is ignored.
            if (_AnchorPointList.Count == 0)
            {
                return;
            }

            Vector moveVector = new Vector();
            // The handle's node position is the pivot; the slope from that pivot to the cursor
            // becomes the new velocity.
            Vector rPoint = anchor.NodeCp.ControlPoint.RPoint;
            moveVector = location - rPoint;

            // 避免計算的角度超過範圍，不知為何moveVector.X為0，求反正切的結果為Nan，所以加此防護
            if (Math.Abs(moveVector.X) < 0.001)
            {
                if (moveVector.X > -0.000001 && moveVector.X <= 0.0)
                {
                    moveVector.X = -0.000001;
                }
                if (moveVector.X < 0.000001 && moveVector.X >= 0.0)
                {
                    moveVector.X = 0.000001;
                }
            }

            // The velocity is stored as slope, dY/dX, in real units.
            SetNodeControlPointVelocity(anchor.NodeCp, moveVector.Y / moveVector.X);
        }

        /// <summary>
        /// 設定Node的Velocity
        /// </summary>
        /// <param name="node">Node</param>
        /// <param name="velocity">Velocity</param>
        public void SetNodeControlPointVelocity(NodeControlPoint node, double velocity)
        {
            // The velocity is written first, because the algorithm update reads it when it
            // rebuilds the curve.
            node.SlaveVelocityReally = velocity;

            // Variable Term final calculation
            UpdateAlgorithmForControlPoints();

            _ECamData.TappetGroupManager?.RelocatedAllTappetData();

            // Update animation point
            UpdateAnchorPointList(node);
        }

        /// <summary>
        /// 刪除Node
        /// </summary>
        /// <param name="nodeCp">NodeControlPoint對象</param>
        public void RemoveNodeControlPoint(NodeControlPoint nodeCp)
        {
            // Neighbours are looked up before removal, because the lookups need the node to still
            // be in the list.
            NodeControlPoint preNcp = NodeControlPointList.GetPrevious(nodeCp);
            NodeControlPoint nextNcp = NodeControlPointList.GetNext(nodeCp);

            // Remove also disposes the node.
            Remove(nodeCp);

            if (_ECamProps.ControlPointProperties.IsFixedMasterPosition)
            {
                ReCalculateMasterPosition();
            }

            // Be careful sequence.
            // The sequence before remove "cp" some info is "Polynomial5Line", so set it to "Polynomial5" first,
            // Then the recalculation for "UpdateSlaveVelocityForPolynomial5Line" & "UpdateAlgorithmForControlPoints" will be availiable.
            if (preNcp != null && nextNcp != null)
            {
                if (CurveController.IsCurvePolynomialLine(preNcp?.ControlPoint?.CurveInfo))
                {
                    if (CurveController.IsCurvePolynomialLine(nextNcp?.ControlPoint?.CurveInfo))
                    {
                        // The pre-node's curve is switched while UndoRedoManager recording is
                        // stopped and then restarted.
                        _ECamData.UndoRedoManager.StopRecording();
                        preNcp?.SetCurveToPolynomial5();
                        _ECamData.UndoRedoManager.StartRecording();
                    }
                }
            }

            // IDs and resolutions are reassigned to close the gap left by the removed node.
            UpdateInformationOfNodeControlPoints();

            preNcp?.UpdateSlaveVelocityForPolynomial5Line();

            UpdateAlgorithmForControlPoints();

            _ECamData.TappetGroupManager?.RelocatedAllTappetData();
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(
                new DataChangedAction.ECamControlPointRemove(_ECamData, new List<NodeControlPoint>() { nodeCp }));
        }

        

        public void RemoveNodeControlPointRange(List<NodeControlPoint> nodeCpList)
        {
            // Each node is disposed and removed on its own; curves and IDs are recomputed once
            // after the whole batch.
            foreach (NodeControlPoint nodeCp in nodeCpList)
            {
                Remove(nodeCp);
            }

            if (_ECamProps.ControlPointProperties.IsFixedMasterPosition)
            {
                ReCalculateMasterPosition();
            }

            UpdateInformationOfNodeControlPoints();

            UpdateAlgorithmForControlPoints();

            _ECamData.TappetGroupManager?.RelocatedAllTappetData();
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(
                new DataChangedAction.ECamControlPointRemove(_ECamData, nodeCpList));
        }

        /// <summary>
        /// 移除畫面上所有錨點
        /// </summary>
        public void RemoveAllAnchorPoints()
        {
            _AnchorPointList.Clear();
            // ResetBindings sends a reset notification so bound views drop the handles.
            _AnchorPointList.ResetBindings();
        }

        /// <summary>
        ///  Mouse拖動時更新該拖動的Node周圍錨點
        /// </summary>
        /// <param name="node"></param>
        public void UpddateAchorPoints(NodeControlPoint node)
        {
            if (node != null)
            {
                // A null node leaves the current handles as they are.
                UpdateAnchorPointList(node);
            }
        }

        /// <summary>
        /// 對目前的控制點重新做插值運算(重新計算中間曲線函式)
        /// </summary>
        public void UpdateAlgorithmForControlPoints()
        {
            // The curves are rebuilt before the extremes are found, because the extremes are
            // sampled from the rebuilt curve.
            CurveController.UpdateAlgorithmForControlPoints(ControlPointList);
            CalculateTheMaxMinSlavePostionForEachSection();
        }

        /// <summary>
        /// 讓所有控制點在範圍內
        /// </summary>
        public void MakeAllControlPointInRange()
        {
            // Each read of ControlPointList builds a new list, so it is read once here and the
            // same list is used for the First and Last checks below.
            var controlPoints = this.ControlPointList;
            var cpList = new List<ControlPoint>();
            foreach (var cp in controlPoints)
            {
                // Every node kept is cloned, so the clamping never changes the old ControlPoint
                // objects that RemoveAll disposes with their nodes.
                if (cp.Equals(controlPoints.First()))
                {
                    var tempcp = (ControlPoint)cp.Clone();
                    // The start node is pinned to the minimum master position and its slave value
                    // clamped into range.
                    tempcp.MasterPosition = _ECamData.MinMasterPosition;

                    // 尚未正確顯示優先解決此問題
                    if (tempcp.SlavePosition < _ECamData.MinSlavePosition)
                    {
                        tempcp.SlavePosition = _ECamData.MinSlavePosition;
                    }

                    if (tempcp.SlavePosition > _ECamData.MaxSlavePosition)
                    {
                        tempcp.SlavePosition = _ECamData.MaxSlavePosition;
                    }

                    cpList.Add(tempcp);
                }
                else if (cp.Equals(controlPoints.Last()))
                {
                    var tempcp = (ControlPoint)cp.Clone();
                    // The end node is pinned to the maximum master position.
                    tempcp.MasterPosition = _ECamData.MaxMasterPosition;

                    // 尚未正確顯示優先解決此問題
                    if (tempcp.SlavePosition < _ECamData.MinSlavePosition)
                    {
                        tempcp.SlavePosition = _ECamData.MinSlavePosition;
                    }

                    if (tempcp.SlavePosition > _ECamData.MaxSlavePosition)
                    {
                        tempcp.SlavePosition = _ECamData.MaxSlavePosition;
                    }

                    cpList.Add(tempcp);
                }
                else if (_ECamProps.ControlPointProperties.IsFixedMasterPosition)//如果是Multiple
                {
                    var tempcp = (ControlPoint) cp.Clone();

                    // 尚未正確顯示優先解決此問題
                    if (tempcp.SlavePosition < _ECamData.MinSlavePosition)
                    {
                        tempcp.SlavePosition = _ECamData.MinSlavePosition;
                    }

                    if (tempcp.SlavePosition > _ECamData.MaxSlavePosition)
                    {
                        tempcp.SlavePosition = _ECamData.MaxSlavePosition;
                    }

                    cpList.Add(tempcp);
                }
                else if (cp.MasterPosition > _ECamData.MinMasterPosition && cp.MasterPosition < _ECamData.MaxMasterPosition)
                {
                    var tempcp = (ControlPoint)cp.Clone();

                    // 尚未正確顯示優先解決此問題
                    if (tempcp.SlavePosition < _ECamData.MinSlavePosition)
                    {
                        tempcp.SlavePosition = _ECamData.MinSlavePosition;
                    }

                    if (tempcp.SlavePosition > _ECamData.MaxSlavePosition)
                    {
                        tempcp.SlavePosition = _ECamData.MaxSlavePosition;
                    }

                    cpList.Add(tempcp);
                }
            }
            // Replaces every node with the clamped clones and recomputes curves.
            AddControlPointRange(cpList);

            if (_ECamProps.ControlPointProperties.IsFixedMasterPosition)
            {
                // The clones carry their old master positions, so fixed mode re-spaces them evenly
                // and recomputes again.
                ReCalculateMasterPosition();
                UpdateAlgorithmForControlPoints();
                _ECamData.TappetGroupManager?.RelocatedAllTappetData();
            }
        }

        public void Dispose()
        {
        }
        #endregion

        #region Action

        /// <summary>
        /// Each node gets a back-reference to this manager as well as the owner data and
        /// properties.
        /// </summary>
        NodeControlPoint CreateNodeControlPoint(ControlPoint cp, ECamData eacmData, ECamProperties prop)
        {
            return new NodeControlPoint(cp, eacmData, prop, this);
        }

        void Add(NodeControlPoint node)
        {
            _NodeControlPointList.Add(node);
        }

        void Insert(int index, NodeControlPoint node)
        {
            _NodeControlPointList.Insert(index, node);
        }

        NodeControlPoint InsertNodeControlPointAfter(NodeControlPoint currentCp, bool makeALine = false, Vector? location = null)
        {
            int nodeCount = _NodeControlPointList.Count;
            NodeControlPoint nextCp = null;
            // IndexOf is the node's place in the sorted list.
            int currentIndex = _NodeControlPointList.IndexOf(currentCp);//當前點在集合的位置
            //當前點是最後一個時，改以前一個點為起點
            if (currentIndex > 0 && currentIndex == nodeCount - 1)
            {
                currentIndex--;
                nextCp = currentCp;
                currentCp = _NodeControlPointList[currentIndex];
            }
            else
            {
                nextCp = _NodeControlPointList[currentIndex + 1];
            }

            Vector loc;
            Vector position0 = currentCp.ControlPoint.RPoint;
            Vector position1 = nextCp.ControlPoint.RPoint;

            if (!location.HasValue)
            {
                // Example with 0 rounding digits and a gap of 1: ends at 10 and 11 give midpoint
                // 10.5, rounded away from zero to 11. That is 0 from the right end, so the method
                // returns null.
                loc = (position0 + position1) / 2;
                loc.X = Math.Round(loc.X, _ECamProps.ValueDisplay.CompareRoundNumberMasterPosition, MidpointRounding.AwayFromZero);

                if (Math.Abs(position0.X - loc.X) < this._MinIntervalIfMasterPosition ||
                    Math.Abs(position1.X - loc.X) < this._MinIntervalIfMasterPosition)
                {
                    return null;
                }
            }
            else
            {
                loc = location.Value;

                // A single node needs at least two gaps of segment length and a line needs three.
                // For example, with a gap of 0.1 a segment from 10 to 10.25 takes a node but
                // rejects a line.
                if (Math.Abs(position0.X - position1.X) < this._MinIntervalIfMasterPosition * 2 ||
                    makeALine && Math.Abs(position0.X - position1.X) < this._MinIntervalIfMasterPosition * 3)
                {
                    return null;
                }

                // X is kept at least one gap from the left end. On the right a line keeps two
                // gaps, leaving room for its closing node at the midpoint.
                if (loc.X - _MinIntervalIfMasterPosition <= position0.X)
                {
                    loc.X = position0.X + _MinIntervalIfMasterPosition;
                }
                else if (loc.X + _MinIntervalIfMasterPosition * (makeALine ? 2 : 1) >= position1.X)
                {
                    loc.X = position1.X - _MinIntervalIfMasterPosition * (makeALine ? 2 : 1);
                }

                // Y is clamped into the slave range, as it is when a node is dragged.
                if (loc.Y > _ECamData.MaxSlavePosition)
                {
                    loc.Y = _ECamData.MaxSlavePosition;
                }

                if (loc.Y < _ECamData.MinSlavePosition)
                {
                    loc.Y = _ECamData.MinSlavePosition;
                }
            }

            //建立點
            ControlPoint cp = new ControlPoint(loc);
            if (makeALine)
            {
                // A line start uses the Polynomial5Line curve; other nodes get the default curve
                // when the new ControlPoint has none.
                cp.CurveInfo = _ECamProps.Curves.GetPolynomial5Line();
            }

            // A curve is given to the new point only when it has none.
            if (cp.CurveInfo == null)
            {
                cp.CurveInfo = _ECamProps.Curves.GetCurveByIndex(_ECamProps.GetDefaultECamCurveIndex());
            }

            //創建一個新的Node
            NodeControlPoint node2 = CreateNodeControlPoint(cp, this._ECamData, _ECamProps);

            //增加到Node集合
            this.Insert(currentIndex + 1, node2);

            //如果是畫線的狀況，要自己帶一個點銜接後面的線
            if (makeALine)
            {
                // A null result here would be passed to MakePolynomial5LineBetween2ControlPoints;
                // the three-gap check and the clamp above leave room for this second insert.
                NodeControlPoint node3 = this.InsertNodeControlPointAfter(node2);
                CurveController.MakePolynomial5LineBetween2ControlPoints(node2, node3);
            }

            // The fixed-mode re-spacing runs once per call, so a line insert re-spaces in both the
            // inner and the outer call.
            if (_ECamProps.ControlPointProperties.IsFixedMasterPosition)
            {
                ReCalculateMasterPosition();
            }

            UpdateInformationOfNodeControlPoints();
            // The velocity refresh runs after IDs are updated and before the curve algorithms are
            // recomputed.
            node2.UpdateSlaveVelocityForPolynomial5Line();

            UpdateAlgorithmForControlPoints();
            return node2;
        }

        void Remove(NodeControlPoint node)
        {
            // The node is disposed before removal from the list, so it is already disposed when
            // list-change listeners run.
            node.Dispose();
            _NodeControlPointList.Remove(node);
        }
        void RemoveAll()
        {
            // All nodes are disposed first; Clear then sends a single reset notification.
            foreach (NodeControlPoint node in _NodeControlPointList)
            {
                node.Dispose();
            }
            _NodeControlPointList.Clear();
        }

        void UpdateInformationOfNodeControlPoints()
        {
            // IDs start at 1, so the last node's ID equals the node count.
            int count = 1;
            int nodeCount = this._NodeControlPointList.Count;

            int maxResolution = _ECamData.MaxResolution;
            // Divides the total resolution evenly over the nodeCount - 1 sections using integer
            // division.
            int sectionResolution = maxResolution / (nodeCount - 1);

            foreach (NodeControlPoint node in this._NodeControlPointList)
            {
                node.ID = count++;

                // Example: MaxResolution 1000 and 4 nodes give 333. IDs 1 and 2 get 333 each,
                // leaving 334, and ID 3 takes that 334, so the sections add up to exactly 1000.
                // The last node, ID 4, gets -1 because no section starts at it.
                if (_ECamProps.ResolutionSetting.IsSupportResolutionFeature)
                {
                    if (node.ID < nodeCount - 1)
                    {
                        node.ResolutionReally = sectionResolution;
                    }
                    else if (node.ID == nodeCount)
                    {
                        node.ResolutionReally = -1;
                    }
                    else
                    {
                        node.ResolutionReally = maxResolution;
                    }

                    // The remaining total shrinks each step, so the last section takes what
                    // integer division left over.
                    maxResolution -= sectionResolution;
                }
            }
        }

        void ReCalculateMasterPosition()
        {
            Vector firstLoc = _NodeControlPointList.First().ControlPoint.RPoint;
            Vector lastLoc = _NodeControlPointList.Last().ControlPoint.RPoint;
            int nodeCount = _NodeControlPointList.Count - 1;
            // Example: first at 0, last at 360 and 5 nodes give an interval of 90, so the nodes go
            // to 0, 90, 180, 270 and 360.
            double intervalLength = (lastLoc.X - firstLoc.X) / nodeCount;

            int count = 0;
            foreach (NodeControlPoint node in _NodeControlPointList)
            {
                // Master and slave values are rounded with their own digit settings, so the stored
                // values match the displayed precision.
                double masterPos = Math.Round(firstLoc.X + intervalLength * count++, _ECamProps.ValueDisplay.CompareRoundNumberMasterPosition, MidpointRounding.AwayFromZero);
                double slavePos = Math.Round(node.SlavePositionReally, _ECamProps.ValueDisplay.CompareRoundNumberSlavePosition, MidpointRounding.AwayFromZero);
                node.MoveTo(masterPos, slavePos);
            }
        }

        void UpdateAnchorPointList(NodeControlPoint node)
        {
            // The previous node decides whether the handles are shown, because the segment ending
            // at this node uses its curve.
            NodeControlPoint preNode = this._NodeControlPointList.GetPrevious(node);

            if (!IsShowAnchorEditor(preNode, node))
            {
                RemoveAllAnchorPoints();
                return;
            }

            if (node != null)
            {
                // Unit vector along the node's tangent; direction (1, slope) keeps it pointing
                // toward larger master positions.
                Vector vel = new Vector(1, node.SlaveVelocityReally);
                vel.Normalize();

                // Handle distance scales with the chart size: one eighteenth of the master range,
                // then widened by the slave-to-master ratio as the tangent gets steeper.
                double displacement = _ECamData.MaxMasterPosition - _ECamData.MinMasterPosition;
                double slaveAbsolute = _ECamData.MaxSlavePosition - _ECamData.MinSlavePosition;
                double placementRatio = slaveAbsolute / displacement;      // 垂直與水平座標位置比
                double distance = displacement / 18d;     // 讓錨點出現的位置自動化縮小放大
                double angle = Math.Abs(MathEx.GetAngleByVector(vel, new Vector(1, 0)));

                // Example: master 0 to 360 and slave 0 to 100 give a base distance of 20. A flat
                // tangent makes the angle 0, so the distance is 20 × 0.8 = 16.
                distance *= 0.8 + ((placementRatio) * Math.Sin(angle));

                AnchorPoint groundAnchorPoint = new AnchorPoint();
                // The start node has no segment before it, so its ground handle sits on the node
                // itself; the last node's sky handle works the same way.
                if (node == this._NodeControlPointList.First())
                {
                    groundAnchorPoint.RPoint = node.ControlPoint.RPoint;
                }
                else
                {
                    groundAnchorPoint.RPoint = node.ControlPoint.RPoint - vel * distance;
                }
                groundAnchorPoint.NodeCp = node;

                AnchorPoint skyAnchorPoint = new AnchorPoint();
                if (node == this._NodeControlPointList.Last())
                {
                    skyAnchorPoint.RPoint = node.ControlPoint.RPoint;
                }
                else
                {
                    skyAnchorPoint.RPoint = node.ControlPoint.RPoint + vel * distance;
                }
                skyAnchorPoint.NodeCp = node;

                // The list is replaced in one step, so it only ever holds the handle pair of the
                // latest node.
                this._AnchorPointList.ReplaceAll(new List<AnchorPoint>() { groundAnchorPoint, skyAnchorPoint });
                this._AnchorPointList.ResetBindings();
            }
        }

        /// <summary>
        /// 判斷是否要顯示錨點編輯器
        /// </summary>
        /// <param name="preNode"></param>
        /// <param name="curNode"></param>
        /// <returns></returns>
        bool IsShowAnchorEditor(NodeControlPoint preNode, NodeControlPoint curNode)
        {
            if (curNode == null)
            {
                return false;
            }

            // Line segments have no free velocity, so handles are hidden when this node or the one
            // before it uses a line curve.
            if ( (curNode.ControlPoint.CurveInfo != null && curNode.ControlPoint.CurveInfo.IsLine) ||
                (preNode != null && preNode.ControlPoint.CurveInfo.IsLine))
            { 
                return false;
            }

            //存在的算法不提供恢復自動算法
            if ((curNode.ControlPoint.CurveInfo == null && preNode != null && preNode.ControlPoint.CurveAlgorithm != null && !preNode.ControlPoint.CurveAlgorithm.CurveProp.IsAutoCalculateVelocity) || 
                (preNode == null && curNode.ControlPoint.CurveAlgorithm != null && !curNode.ControlPoint.CurveAlgorithm.CurveProp.IsAutoCalculateVelocity))
            {
                return true;
            }

            //主系統自己創的算法亦可以直接拖動錨點改變曲線方向
            if (curNode.ControlPoint.CurveAlgorithm != null && 
                !curNode.ControlPoint.CurveAlgorithm.CurveProp.IsAutoCalculateVelocity && 
                preNode.ControlPoint.CurveAlgorithm != null && 
                !preNode.ControlPoint.CurveAlgorithm.CurveProp.IsAutoCalculateVelocity)
            {
                return true;
            }

            //主系統自己創的算法亦可以直接拖動錨點改變曲線方向
            if (curNode.ControlPoint.CurveAlgorithm != null && 
                !curNode.ControlPoint.CurveAlgorithm.CurveProp.IsAutoCalculateVelocity && 
                preNode.ControlPoint.CurveAlgorithm != null && 
                !preNode.ControlPoint.CurveInfo.IsLine)
            {
                return true;
            }

            return false;
        }

        void MakePeriodicEffectByNode(NodeControlPoint node)
        {
            // First and Last Point
            if (_ECamData.IsPeriodic)
            {
                if (node == _NodeControlPointList.First())
                {
                    NodeControlPoint lastCp = _NodeControlPointList.Last();
                    lastCp.SlavePositionReally = node.SlavePositionReally;
                }
                else if (node == _NodeControlPointList.Last())
                {
                    NodeControlPoint firstCp = _NodeControlPointList.First();
                    firstCp.SlavePositionReally = node.SlavePositionReally;
                }
            }
        }
        
        void CalculateTheMaxMinSlavePostionForEachSection()
        {
            // The whole cam is sampled once as displacement points, and each section then filters
            // that sample.
            var globalPoints = CurveCreator.GetPointsByControlPoints(this.ControlPointList, CurveCreator.CalculateType.Displacement, true);

            foreach (NodeControlPoint nodeCp in this._NodeControlPointList)
            {
                NodeControlPoint nextCp = NodeControlPointList.GetNext(nodeCp);
                // The last node starts no section, so its extremes are set to empty; being the
                // last in the list, it ends the loop.
                if (nextCp == null)
                {
                    nodeCp.MinSlavePosition = string.Empty;
                    nodeCp.MaxSlavePosition = string.Empty;
                    break;
                }

                // Samples on a shared boundary are counted in both adjoining sections.
                var list = globalPoints.Where(p => p.X >= nodeCp.MasterPositionReally && p.X <= nextCp.MasterPositionReally);
                var list1 = list.OrderBy(p1 => p1.Y);
                // A section with no samples keeps its earlier extremes.
                if (list1.Count() > 0)
                {
                    nodeCp.MinSlavePosition = list1.First().Y;
                    nodeCp.MaxSlavePosition = list1.Last().Y;
                }
            }
        }
        #endregion
    }
}
