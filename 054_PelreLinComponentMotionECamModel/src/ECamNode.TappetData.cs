/*
 * Wraps a cam's raw tappet records for display and editing, and keeps them in an observable,
 * numbered group. NodeTappetData exposes each record two ways: as formatted strings for the UI and
 * as raw doubles and enums. It converts, rounds and range-checks edits, records an undo step, and
 * then writes the value into the shared TappetData. NodeTappetDataGroup owns the list: it creates
 * wrappers, clamps master positions to the cam range, takes slave positions from the curve of the
 * control point found for that master position, and renumbers IDs from 1 after each change. Both
 * classes read limits, control points, the undo manager and the notification target from the same
 * ECamData, and inform the application object only when one is available.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.ECam.Model.TappetPoint;
using PelreLin.Component.Motion.ECam.Model.UndoRedoData;


namespace PelreLin.Component.Motion.ECam.Model
{
    /// <summary>
    /// E Cam 設定檔
    /// </summary>
    public static class SystemSettingECam
    {
        /// <summary>
        /// 系統設定是否要讓工程師Debug
        /// </summary>
        public static bool IsForEngineerDebuging { get; set; } = true;
    }

    /// <summary>
    /// TAPPET 資料
    /// </summary>
    public class NodeTappetData : PropertyObservable, IDisposable
    {
        /// <summary>
        /// 凸輪Tappet資訊
        /// </summary>
        private TappetData _tappetData;
        private ECamProperties _camProperties; //得到單位跟顯示格式
        private NodeTappetDataGroup _nodeTappetDataGroup;
        private int _Id;
        private ECamData _ECamData;
        /// <summary>
        /// 雙精度格式
        /// </summary>
        private string showDoubleFormat = "0.000";
        /// <summary>
        /// 比較MasterAxis資料要取幾位之指定
        /// </summary>
        private int CompareRoundNumberMasterPosition = 6;
        /// <summary>
        /// 比較SlaveAxis資料要取幾位之指定
        /// </summary>
        private int CompareRoundNumberSlavePosition = 6;
        /// <summary>
        /// The display format and the comparison rounding digits come from the properties'
        /// ValueDisplay and replace the field defaults, so prop and its ValueDisplay must be
        /// non-null.
        /// </summary>
        public NodeTappetData(TappetData tappetData, ECamData eacmData, ECamProperties prop, NodeTappetDataGroup nodeTappetDataGroup)
        {
            _tappetData = tappetData;
            _camProperties = prop;
            _nodeTappetDataGroup = nodeTappetDataGroup;
            showDoubleFormat = _camProperties.ValueDisplay.DisplayFormat;
            CompareRoundNumberMasterPosition = _camProperties.ValueDisplay.CompareRoundNumberMasterPosition;
            CompareRoundNumberSlavePosition = _camProperties.ValueDisplay.CompareRoundNumberSlavePosition;
            _ECamData = eacmData;
        }
        /// <summary>
        /// 要顯示的資料
        /// </summary>
        public int ID
        {
            get
            {               
                return _Id;
            }
            set
            {
                _Id = value;
                OnPropertyChanged("ID");
            }
        }

        #region 凸輪MasterAxis[單位:deg]
        /// <summary>
        /// MasterPosition 要顯示的資料
        /// </summary>
        public object MasterPosition
        {
            // The getter returns a string formatted with the display format, not a number; e.g.
            // with "0.000" a master position of 12.5 shows as "12.500".
            get
            {               
                return MasterPositionReally.ToString(showDoubleFormat);
            }
            set
            {                               
                // The bounds are read on every set, so they follow the cam data's current
                // MinMasterPosition and MaxMasterPosition.
                DoubleRange range = new DoubleRange() { Minimum = _ECamData.MinMasterPosition, Maximum = _ECamData.MaxMasterPosition };
                try
                {
                    double dbValue;
                    // A value that does not parse leaves dbValue at 0, which is then rounded and
                    // range-checked like any other number.
                    double.TryParse(value.ToString(), out dbValue);
                    // Rounding uses the configured digits with midpoints away from zero; e.g. with
                    // 2 digits, 10.125 becomes 10.13 before the range test.
                    dbValue = Math.Round(dbValue, CompareRoundNumberMasterPosition, MidpointRounding.AwayFromZero);
                    // Any exception inside the try, including this one, is caught below and shown
                    // as an out-of-range dialog with the input text and both bounds. When the
                    // range check fails nothing is written, because the undo entry and the
                    // assignment come after it.
                    if (!range.ContainsValue(dbValue))
                        throw new Exception(range.ToString(string.Empty));

                    // The undo entry is created from this node before the new master value is
                    // stored.
                    _ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointChanged(this));
                    MasterPositionReally = dbValue;
                    Vector vector = new Vector(dbValue, 0);
                    // The slave value is recomputed from the curve of the control point found for
                    // the new master position. When no control point is found, the master value
                    // stays changed, but the slave value stays as it was and the application is
                    // not informed.
                    NodeControlPoint Node = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(_ECamData.ControlPointManager.NodeControlPointList, vector);
                    if (Node == null)
                        return;

                    SlavePositionReally = Node.ControlPoint.CurveAlgorithm.GetY(dbValue);

                    // The application is informed only when the cam data's super manager exposes
                    // an AppImpFuncObj that implements ICommponentDataChangedMethod.
                    ICommponentDataChangedMethod Sceneobj = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
                    if(Sceneobj!=null)
                        Sceneobj?.InformApplicationDataChanged(new Component.Motion.ECam.Model.DataChangedAction.ECamTappetPointMasterPositionChanged(_ECamData,
                        new List<NodeTappetData>() { this }));
                }
                catch (Exception)
                {
                    DisplayTool.ShowDialogInputValueOutOfRangeError(value.ToString(), range.Minimum.ToString(), range.Maximum.ToString());
                }
            }
        }

        /// <summary>
        /// 實際的資料
        /// </summary>
        public double MasterPositionReally
        {
            // Reads and writes go straight to the shared TappetData, so anything else holding that
            // record sees the change.
            get
            {
                return _tappetData.MasterPosition;
            }
            set
            {
                _tappetData.MasterPosition = value;
                OnPropertyChanged("MasterPositionReally");
            }
        }

        #endregion

        #region 凸輪SlaveAxis[單位:user setting]

        /// <summary>
        /// SlavePosition取得需要顯示的資料  
        /// </summary>
        public object SlavePosition
        {
            get
            {                
                return SlavePositionReally.ToString(showDoubleFormat);
            }
            set
            {
                // Unlike the master setter, this one does no range check. An undo entry is always
                // added, an unparsable value becomes 0, and the rounded value is stored without
                // informing the application.
                _ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointChanged(this));
                double dbValue;
                double.TryParse(value.ToString(), out dbValue);
                dbValue = Math.Round(dbValue, CompareRoundNumberSlavePosition, MidpointRounding.AwayFromZero);
                SlavePositionReally = dbValue;
            }
        }
        /// <summary>
        /// 實際的資料
        /// </summary>
        public double SlavePositionReally
        {
            get
            {
                return _tappetData.SlavePosition;
            }
            set
            {
                _tappetData.SlavePosition = value;
                OnPropertyChanged("SlavePositionReally");
            }
        }
        #endregion

        #region 正反方向旗標
        /// <summary>
        /// Maps the stored enum to its display text through the tappet collection. When the
        /// properties do not implement ITappetProperties, the getter returns an empty string and
        /// the setter does nothing.
        /// </summary>
        public string PassInPositiveDirection
        {
            get
            {
                var tappetProperties=_camProperties as ITappetProperties;
                if(tappetProperties==null)
                {
                    return string.Empty;      
                }
                return tappetProperties.TappetCollection.GetPassInPositiveDirectionDisplayValueById(PassInPositiveDirectionReally);
            }
            set
            {
                var tappetProperties = _camProperties as ITappetProperties;
                if (tappetProperties == null)
                {
                    return;
                }
                _ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointChanged(this));               
                // The enum value is the position of the chosen text in the localized name list;
                // text that is not in the list gives -1, which is cast to the enum as is.
                int index=tappetProperties.TappetCollection.GetPassInPositiveDirectionNamesWithCurture().ToList().IndexOf(value);
                PassInPositiveDirectionReally = (TappetTypeCollection.ECamTappetPassPositiveDirection)index;
                ICommponentDataChangedMethod Sceneobj = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
                if (Sceneobj != null)
                    Sceneobj?.InformApplicationDataChanged(new Component.Motion.ECam.Model.DataChangedAction.ECamTappetPointPassPositiveDirectionChanged(_ECamData, this));
            }
        }
        public TappetTypeCollection.ECamTappetPassPositiveDirection PassInPositiveDirectionReally
        {
            get
            {
                return _tappetData.PassInPositiveDirection;
            }
            set
            {
                _tappetData.PassInPositiveDirection = value;
                OnPropertyChanged("PassInPositiveDirectionReally");

            }

        }


        public string PassInNegativeDirection
        {
            get
            {
                var tappetProperties = _camProperties as ITappetProperties;
                if (tappetProperties == null)
                {
                    return string.Empty;
                }
                return tappetProperties.TappetCollection.GetPassInNegativeDirectionDisplayValueById(PassInNegativeDirectionReally);
            }
            set
            {
                var tappetProperties = _camProperties as ITappetProperties;
                if (tappetProperties == null)
                {
                    return;
                }
                _ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointChanged(this));
                // Same lookup as the positive direction, using the negative-direction names and
                // enum.
                int index=tappetProperties.TappetCollection.GetPassInNegativeDirectionNamesWithCurture().ToList().IndexOf(value);
                PassInNegativeDirectionReally = (TappetTypeCollection.ECamTappetPassNegativeDirection)index;
                ICommponentDataChangedMethod Sceneobj = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
                if (Sceneobj != null)
                    Sceneobj?.InformApplicationDataChanged(new Component.Motion.ECam.Model.DataChangedAction.ECamTappetPointPassNegativeDirectionChanged(_ECamData, this));
            }
        }
        public TappetTypeCollection.ECamTappetPassNegativeDirection PassInNegativeDirectionReally
        {
            get
            {
                return _tappetData.PassInNegativeDirection;
            }
            set
            {
                _tappetData.PassInNegativeDirection = value;
                OnPropertyChanged("PassInNegativeDirectionReally");

            }
        }
        #endregion


        /// <summary>
        /// 凸輪Tappet對應
        /// </summary>
        public TappetData TappetData
        {
            get
            {
                return _tappetData;
            }
        }

        /// <summary>
        /// TappetGroup 對應
        /// </summary>
        public NodeTappetDataGroup SuperManager
        {
            get
            {
                return _nodeTappetDataGroup;
            }
        }

        /// <summary>
        /// Writes both positions at once with no rounding, range check or undo entry, and raises a
        /// single "MoveTo" change instead of the per-property names. Positions exactly equal to the
        /// current ones leave the record untouched and raise nothing.
        /// </summary>
        public void MoveTo(double masterPos, double slavePos)
        {
            if ((masterPos == _tappetData.MasterPosition) && (slavePos == _tappetData.SlavePosition))
                return;

            _tappetData.MasterPosition = masterPos;
            _tappetData.SlavePosition = slavePos;

            OnPropertyChanged("MoveTo");
        }

        #region Dispose/Clone

        public void Dispose()
        {
        }

        public virtual object Clone()
        {
            // MemberwiseClone is shallow, so the clone shares the same TappetData, cam data and
            // group with this node.
            return this.MemberwiseClone();
        }
        #endregion
    }


    /// <summary>
    /// TappetDataGroup 資料 
    /// </summary>
    public class NodeTappetDataGroup : PropertyObservable, IDisposable, ITappetGroup
    {
        /// <summary>
        /// TappetDataGroup Runtime 的資料
        /// </summary>
        private ECamData _ECamData;
        /// <summary>
        /// Properties
        /// </summary>
        private ECamProperties _ECamProps;
        /// <summary>
        /// 對應的管理者
        /// </summary>
        private NodeTappetGroupManager _SuperManager = null;
        /// <summary>
        /// Tappets收集
        /// </summary>
        private ObservableCollectionEx<NodeTappetData> _NodeTappetDataList = new ObservableCollectionEx<NodeTappetData>();
        /// <summary>
        /// 群數資料編號
        /// </summary>
        private int _GroupID = 1;
        /// <summary>
        /// 是否要顯示在畫面上的旗標
        /// </summary>
        private bool _IsShown = true;
        private System.Drawing.Color _ShownColor = System.Drawing.Color.GreenYellow;


        /// <summary>
        /// ecamData.SuperManager must be set. Its properties are cast with as, so properties of
        /// another type leave _ECamProps null, which AddTappetData checks. The group manager is
        /// read once here, so one assigned to the cam data later is not seen.
        /// </summary>
        public NodeTappetDataGroup(ECamData ecamData)
        {
            _ECamData = ecamData;
            _ECamProps = (ecamData.SuperManager.Properties as ECamProperties);
            _SuperManager = _ECamData.TappetGroupManager;
        }


        public NodeTappetGroupManager SuperManager
        {
            get { return _SuperManager; }
        }

        /// <summary>
        /// 群數資料編號
        /// </summary>
        public int GroupID
        {
            get { return _GroupID; }
            set { _GroupID = value; OnPropertyChanged("GroupID"); }
        }
        /// <summary>
        /// 是否要顯示畫面上的旗標
        /// </summary>
        public bool IsShown
        {
            get { return _IsShown; }
            set { _IsShown = value; OnPropertyChanged("IsShown"); }
        }
        public System.Drawing.Color ShownColor
        {
            get { return _ShownColor; }
            set { _ShownColor = value; OnPropertyChanged("ShownColor"); }
        }

        public ObservableCollectionEx<NodeTappetData> NodeTappetDataList
        {
            get
            {
                return _NodeTappetDataList;
            }
        }

        public IEnumerable<TappetData> TappetPointList
        {
            // Builds a new list on each call, so callers can keep iterating it while the group is
            // rebuilt.
            get { return NodeTappetDataList.Select(s => s.TappetData).ToList(); }
        }

        #region Public Function
        public bool IsNodeTappetPointCanBeAdded()
        {
            // Checks there is room for one more point; e.g. with MaxTpNumber 10, a group of 9 can
            // grow and a group of 10 cannot.
            if (NodeTappetDataList.Count + 1 > _ECamProps.TappetPointProperties.MaxTpNumber)
            {
                return false;
            }
            return true;
        }
        public void AddTappetDataRange(List<TappetData> tappetpoints)
        {
            // The list is rebuilt first and every slave position is then recomputed from the
            // current curves, so the given slave values may be replaced.
            ReCreateTappetPointsByList(tappetpoints);
            RelocatedAllTappetData();
        }

        /// <summary>
        /// 取代所有tappetpoints
        /// </summary>
        public void ReCreateTappetPointsByList(List<TappetData> tappetpoints)
        {
            //1.先清空
            RemoveAll();
            //2.重產
            foreach (var data in tappetpoints)
            {
                // Each given record is wrapped as is, with no clamping, default direction flags or
                // notification; the IDs from Add are renumbered afterwards.
                NodeTappetData newNodeData = new NodeTappetData(data, _ECamData, _ECamProps, this);
                Add(newNodeData);  
            }
            //3.更新ID
            UpdateInformationOfNodeTappetDatas();

        }

        /// <summary>
        /// 加入一個TappetData
        /// </summary>
        public NodeTappetData AddTappetData(Vector location)
        {
            // Returns null when the group is full, when no control point is found for the
            // location, or when the properties are missing.
            if (IsNodeTappetPointCanBeAdded() == false)
                return null;
           
            //控制MasterAxis的可容忍範圍
            if (location.X < _ECamData.MinMasterPosition)
                location.X = _ECamData.MinMasterPosition;
            // Clamping changes only the local copy of location, because Vector is a struct; e.g.
            // with a range of 0 to 360, X = 400 becomes 360 before the control-point lookup.
            if (location.X > _ECamData.MaxMasterPosition)
                location.X = _ECamData.MaxMasterPosition;

            //找到X對應的ControlPoint
            NodeControlPoint Node = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(_ECamData.ControlPointManager.NodeControlPointList, location);
            if (Node == null || _ECamProps == null)
                return null;
            //初始資料
            NodeTappetData newNodeData = CreateNodeTappetData(new TappetData(location), _ECamData, _ECamProps);
            newNodeData.MasterPositionReally = location.X;
            // Without a curve the slave position is the location's Y as given; with a curve it is
            // the curve value at the clamped X.
            if (Node.ControlPoint.CurveAlgorithm == null)
            {
                newNodeData.SlavePositionReally = location.Y;
            }
            else
            {
                newNodeData.SlavePositionReally = Node.ControlPoint.CurveAlgorithm.GetY(location.X);
            }
            // Add plus the renumbering below keep IDs 1-based in list order.
            Add(newNodeData);
            //更新ID
            UpdateInformationOfNodeTappetDatas();
            ICommponentDataChangedMethod Sceneobj = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
            if (Sceneobj != null)
                Sceneobj?.InformApplicationDataChanged(new Component.Motion.ECam.Model.DataChangedAction.ECamTappetPointAdd(_ECamData, new List<NodeTappetData>() { newNodeData }));
            return newNodeData;
        }

        /// <summary>
        /// 插入位置為第 N 個 Tappet
        /// </summary>
        /// <param name="posIndex">插入位置</param>
        /// <param name="node">要插入的 Tappet</param>
        /// <returns></returns>
        public NodeTappetData InsertNodeTappetDataAt(int posIndex, NodeTappetData node)
        {
            if (IsNodeTappetPointCanBeAdded() == false)
                return null;
            // The given node is inserted at posIndex as is. Its positions and flags are not
            // checked or recomputed, and IDs are renumbered by the new list order.
            InsertTappetData(posIndex, node);
            //更新ID
            UpdateInformationOfNodeTappetDatas();
            ICommponentDataChangedMethod Sceneobj = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
            if (Sceneobj != null)
                Sceneobj?.InformApplicationDataChanged(new Component.Motion.ECam.Model.DataChangedAction.ECamTappetPointInsert(_ECamData, new List<NodeTappetData>() { node }));
            return node;
        }

        /// <summary>
        /// 插入 Tappet 在已選定 Tappet 之後
        /// </summary>
        /// <param name="currentNode">已選定 Tappet</param>
        /// <returns></returns>
        public NodeTappetData InsertNodeTappetDataAfterNodeTappetData(NodeTappetData currentNode)
        {
            if (IsNodeTappetPointCanBeAdded() == false)
                return null;

            //master開始值 
            Vector startlocation = new Vector();
            // The start is the largest master position in the group, or MinMasterPosition when the
            // group is empty.
            if (NodeTappetDataList.Count > 0)
            {
                var orderList = NodeTappetDataList.OrderBy(p1 => p1.TappetData.MasterPosition);
                startlocation.X = orderList.Last().TappetData.MasterPosition;
            }
            else
            {
                startlocation.X = _ECamData.MinMasterPosition;
            }

            NodeTappetData newNodeData = CreateNodeTappetData(new TappetData(0, 0), _ECamData, _ECamProps);
            // The new point lands halfway between the start and MaxMasterPosition; e.g. with
            // points up to 200 and a maximum of 360 it lands at 280, and with an empty group and a
            // range of 0 to 360 it lands at 180.
            newNodeData.MasterPositionReally = (_ECamData.MaxMasterPosition + startlocation.X) / 2;
            NodeControlPoint Node = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(_ECamData.ControlPointManager.NodeControlPointList, newNodeData.TappetData.RPoint);
            newNodeData.SlavePositionReally = Node.ControlPoint.CurveAlgorithm.GetY(newNodeData.MasterPositionReally);
            Add(newNodeData);
            //更新ID
            UpdateInformationOfNodeTappetDatas();
            ICommponentDataChangedMethod Sceneobj = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
            if (Sceneobj != null)
                Sceneobj?.InformApplicationDataChanged(new Component.Motion.ECam.Model.DataChangedAction.ECamTappetPointInsert(_ECamData, new List<NodeTappetData>() { newNodeData }));
            return newNodeData;
        }

        /// <summary>
        /// 移動TappetData
        /// </summary>
        public void MoveTo(NodeTappetData nodeTappetData, Vector location)
        {
            // Returns silently when the cam has no control-point manager or no control point
            // matches the location, leaving the tappet unchanged.
            if (_ECamData.ControlPointManager == null)
                return;

            //找到X對應的ControlPoint
            NodeControlPoint Node = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(_ECamData.ControlPointManager.NodeControlPointList, location);
            if (Node == null)
                return;
        
            //要修正限定MasterAxisPosition
            double mastetPos = location.X;
            // The master position is clamped to the cam range before the slave value is taken from
            // the curve; e.g. with a range of 0 to 360, X = -5 moves the tappet to 0.
            if (mastetPos > _ECamData.MaxMasterPosition)
            {
                mastetPos = _ECamData.MaxMasterPosition;
            }
            if (mastetPos < _ECamData.MinMasterPosition)
            {
                mastetPos = _ECamData.MinMasterPosition;
            }
            //得到SlaveAxis
            double slavePos = Node.ControlPoint.CurveAlgorithm.GetY(mastetPos);
            // Goes through NodeTappetData.MoveTo, so no undo entry is recorded and no application
            // notification is sent.
            nodeTappetData.MoveTo(mastetPos, slavePos);

            //不在編輯器裡去通知資料改變
            if (SuperManager == null)
            {
                // Bindings are refreshed here only when the group has no manager.
                _NodeTappetDataList.ResetBindings();      
            }
        }

        public void RemoveNodeTappetData(NodeTappetData nodeTappetData)
        {
            // The node is disposed before removal and the remaining nodes are renumbered; e.g.
            // removing ID 2 of 4 leaves IDs 1, 2 and 3.
            Remove(nodeTappetData);
            //更新ID
            UpdateInformationOfNodeTappetDatas();

            ICommponentDataChangedMethod Sceneobj = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
            if (Sceneobj != null)
                Sceneobj?.InformApplicationDataChanged(new Component.Motion.ECam.Model.DataChangedAction.ECamTappetPointRemove(_ECamData,
                new List<NodeTappetData>() { nodeTappetData }));
        }

        /// <summary>
        /// 重新定位所有 TappetData 位置，其中 Master 軸不改變，只改變 Slave 軸位置
        /// </summary>
        public void RelocatedAllTappetData()
        {
            if (NodeTappetDataList.Count == 0)
                return;
            // Collection events are switched off during the loop and followed by a single
            // ResetBindings, so views refresh once rather than once per changed slave value.
            _NodeTappetDataList.RaiseCollectionChangedEvents = false;
            foreach (NodeTappetData nodeTappetData in _NodeTappetDataList)
            {
                //找到X對應的ControlPoint
                NodeControlPoint Node = NodeControlpointsUtils.FindPreNodeControlPointFromLocation(_ECamData.ControlPointManager.NodeControlPointList, nodeTappetData.TappetData.RPoint);
                // Points with no control point or no curve keep their slave value; master
                // positions are never changed here.
                if (Node == null)
                    continue;
                if (Node.ControlPoint.CurveAlgorithm == null)
                    continue;
                nodeTappetData.SlavePositionReally = Node.ControlPoint.CurveAlgorithm.GetY(nodeTappetData.TappetData.MasterPosition);
            }
            _NodeTappetDataList.RaiseCollectionChangedEvents = true;
            _NodeTappetDataList.ResetBindings();
        }

        /// <summary>
        /// 重新Mack所有範圍之間的TappetPoint，只會Copy在ECam範圍中的TappetPoint
        /// </summary>
        public void MackAllTappetDataInRange()
        {
            // TappetPointList returns a copied list and each kept record is cloned. Rebuilding the
            // group below disposes and clears the current nodes, and this keeps that from touching
            // the records being copied.
            var tappetPointList = TappetPointList;
            List<TappetData> macktappetPoints = new List<TappetData>();
            foreach (var mackpoint in tappetPointList)
            {
                // Master positions must be strictly inside the range, while slave positions may
                // equal its bounds; e.g. with a master range of 0 to 360, a point at exactly 0 or
                // 360 is dropped.
                if (mackpoint.MasterPosition > _ECamData.MinMasterPosition && mackpoint.MasterPosition < _ECamData.MaxMasterPosition &&
                    mackpoint.SlavePosition>= _ECamData.MinSlavePosition && mackpoint.SlavePosition <= _ECamData.MaxSlavePosition)
                {
                    var copytappetpoint = mackpoint.Clone() as TappetData;
                    macktappetPoints.Add(copytappetpoint);
                }
            }
            // The kept copies replace the whole group, and their slave values are then recomputed
            // from the curves.
            AddTappetDataRange(macktappetPoints);
        }

        #endregion Public Function
        #region Dispose
        public void Dispose()
        {

        }
        #endregion

        #region Private Function
        /// <summary>
        /// New wrappers get the collection's default direction flags when the properties implement
        /// ITappetProperties; otherwise the flags stay as they are in the given TappetData.
        /// Subclasses can override this to change how nodes are made.
        /// </summary>
        protected virtual NodeTappetData CreateNodeTappetData(TappetData tappetData, ECamData eacmData, ECamProperties prop)
        {
            NodeTappetData nodeTappetData = new NodeTappetData(tappetData, eacmData, prop, this);
            if (prop is ITappetProperties tappetProperties)
            {
                nodeTappetData.PassInPositiveDirectionReally = tappetProperties.TappetCollection.GetDefaultPassInPositiveDirectionIndex();
                nodeTappetData.PassInNegativeDirectionReally = tappetProperties.TappetCollection.GetDefaultPassInNegativeDirectionIndex();
            }
            return nodeTappetData;
        }
      
        private void Add(NodeTappetData node)
        {
            // The ID given here is the next 1-based position, the same value the renumbering
            // assigns for an appended node.
            node.ID = NodeTappetDataList.Count + 1;
            NodeTappetDataList.Add(node);
        }
        private void InsertTappetData(int index, NodeTappetData node)
        {
            NodeTappetDataList.Insert(index, node);
        }

        private void Remove(NodeTappetData node)
        {
            node.Dispose();
            NodeTappetDataList.Remove(node);
        }
        private void RemoveAll()
        {
            foreach (var node in NodeTappetDataList)
            {
                node.Dispose();
            }
            NodeTappetDataList.Clear();
        }
        private void UpdateInformationOfNodeTappetDatas()
        {
            // IDs follow list order starting at 1, so later nodes get new IDs after an insert or a
            // removal.
            int counter = 1;
            foreach (NodeTappetData nodeTappetData in NodeTappetDataList)
            {
                nodeTappetData.ID = counter++;
            }
        }

        #endregion
    }

}
