/*
 * Connects one ECamData model to the chart and table views of a cam editor. The constructor gives
 * the control point manager this object's UpdateCurve as a delegate. It creates one curve
 * collection and one warning collection per ChartType, then fills the curves of visible charts.
 * Each edit method checks limits through the managers, makes the change, adds an undo record when
 * the undo manager allows one, then moves focus and usually rebuilds the curves. Limit failures
 * are thrown inside try blocks, shown in a message box, and the method returns null.
 */
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using PelreLin.Component.Motion.ECam.Model.UndoRedoData;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
  /// <summary>
  /// The ECam 編輯器中控。供其他使用者控制項使用
  /// </summary>
  public class ViewModel_ECamController : PropertyObservable
  {
    #region ==== field ====
    /// <summary>
    /// Model supplied to the constructor; every list, limit and manager this class exposes is read
    /// through it, so the class keeps no copy of the cam data.
    /// </summary>
    private ECamData _ECamData = null;
    private GraphicEditMode _editMode;
    /// <summary>
    /// Settings cast from the model's SuperManager; DisplayValueFormat, IsSupportTappetPoint and
    /// the limit messages read their values from here.
    /// </summary>
    private ECamProperties _Properties = null;

    /// <summary>
    /// Holds only a NodeControlPoint or null, because the CpFocusNode setter stores nothing else.
    /// </summary>
    private object _CpFocusNode = null;   //控制點的Focus Node
    /// <summary>
    /// Holds a NodeTappetData, a NodeTappetDataGroup or null; a chart wrapper passed to TpFocusNode
    /// is stored as its NodeTpData.
    /// </summary>
    private object _TpFocusNode = null;   //表徵點的Focus Node
    /// <summary>
    /// Set along with TpFocusNode to the owning group of the focused tappet point, and cleared
    /// whenever TpFocusNode is cleared.
    /// </summary>
    private object _TpGroupFocusNode = null;  //表徵點群組的Focus Node

    /// <summary>
    /// One collection per ChartType, all created once by InitializeAllCurveMap. They are refilled
    /// with ReplaceAll and never swapped, so a collection taken from GetCurvePointList keeps
    /// showing current points.
    /// </summary>
    private Dictionary<ChartType, ObservableCollectionEx<Vector>> _CurvePointMap = new Dictionary<ChartType, ObservableCollectionEx<Vector>>();
    /// <summary>
    /// Same keys as the curve map. Each entry holds a copy of its curve where points inside the
    /// warning limits have Y set to NaN.
    /// </summary>
    private Dictionary<ChartType, ObservableCollectionEx<Vector>> _WarningCurvePointMap = new Dictionary<ChartType, ObservableCollectionEx<Vector>>();

    #endregion

    #region ===== constructor =====

    /// <summary>
    /// 需要提供 Data物件 才可進行ViewModel_ECamController的初始化
    /// </summary>
    /// <param name="ecamData"></param>
    public ViewModel_ECamController(ECamData ecamData)
    {
      // Must be set first, since every later step in the constructor reads from the model.
      _ECamData = ecamData;
      _Properties = _ECamData.SuperManager.Properties as ECamProperties;
      // Must run before UpdateCurve; without the map entries GetCurvePointList returns null and
      // computed points would be dropped.
      InitializeAllCurveMap();  //初始化所有的圖示資料清單

      // Lets the manager trigger the same full redraw of visible charts that this class runs after
      // its own edits.
      _ECamData.ControlPointManager.UpdateCurve = this.UpdateCurve;    //依照資料物件取得控制點容器及Curve更新方式

      // No chart handlers are assigned yet, so this only fills the collections; the
      // null-conditional refresh calls are skipped.
      this.UpdateCurve();   //Curve更新

      //初始化若為RotaryCam 事實上不會有 Tappet Group 並無副作用

      if (_ECamData.TappetGroupManager.NodeTappetDataGroupList.Count() > 0)
      {
        // Goes through the setter, so PropertyChanged is raised and the first group becomes the
        // default target for AddNodeTappetData.
        this.TpGroupFocusNode = _ECamData.TappetGroupManager.NodeTappetDataGroupList.First();
      }

    }
    #endregion ====

    #region ===== 屬性 =====

    public ECamData ECamData { get { return this._ECamData; } }

    public GraphicEditMode EditMode
    {
      get { return _editMode; }
      // Notifies on every assignment, even when the value is unchanged.
      set { _editMode = value; OnPropertyChanged(nameof(this.EditMode)); }
    }

    #region === Setting Item ====

    /// <summary>
    /// 因為圖表資料呈現精度適應度關係   ViewModel_ECamController 係為全 ECam控制項最上層可控制
    /// 所以支援在專案特性化時，需至把精度傳回給其他的相關控制項。
    /// </summary>
    public string DisplayValueFormat { get { return this._Properties.ValueDisplay.DisplayFormat; } }

    /// <summary>
    /// 設置中可設置是否支援 使用者 操作拉tappet Point 資訊
    /// </summary>
    public bool IsSupportTappetPoint { get { return this._Properties.TappetPointProperties.Enable; } }
    #endregion

    #region === ControlPoint Node === 

    /// <summary>
    /// 控制點資料的List
    /// </summary>
    public BindingList<PelreLin.Component.Motion.ECam.Model.NodeControlPoint> NodeControlPointList { get { return this._ECamData.ControlPointManager.NodeControlPointList; } }

    /// <summary>
    /// 控制點Focus Node   CpFocusNode(控制點)  , TpFocusNode(表徵點)  , TpGroupNode(表徵點群組)  ,  三種 FocusNode 中互斥，只能有一個是 not Null
    /// </summary>
    public object CpFocusNode
    {
      // Returns the stored NodeControlPoint or null, never an object of another type.
      get { return this._CpFocusNode; }
      set
      {
        // Reference comparison; assigning the same node again skips the anchor rebuild and the
        // notification.
        if (this._CpFocusNode == value)
        {
          return;
        }

        // Any value that is not a NodeControlPoint, null included, clears the focus instead of
        // being stored.
        var node = value as NodeControlPoint;
        if (node != null)   //判斷是不是資料
        {
          this._CpFocusNode = value;
          // The field is set before this call because ResetAnchorPoint reads _CpFocusNode to
          // rebuild anchors for the new node.
          ResetAnchorPoint();
          // Going through the TpFocusNode setter with null also clears TpGroupFocusNode, so
          // control point focus leaves no tappet or group focus behind.
          TpFocusNode = null; //Focus Node 具有互斥性，須互相取消 
        }
        else
        {
          this._CpFocusNode = null;
        }
        // Raised whether the focus was stored or cleared.
        OnPropertyChanged(nameof(this.CpFocusNode));
      }
    }

    #endregion

    #region === TappetGroup and Point Node == 

    /// <summary>
    /// 表徵點Focus Node   CpFocusNode(控制點)  , TpFocusNode(表徵點)  , TpGroupNode(表徵點群組)  ,  三種 FocusNode 中互斥，只能有一個是 not Null
    /// </summary>
    public object TpFocusNode
    {
      // May return a NodeTappetData or a NodeTappetDataGroup; a chart wrapper is never returned.
      get { return this._TpFocusNode; }
      set
      {
        // A chart wrapper never equals the stored NodeTappetData, so passing a wrapper always runs
        // the full update below.
        if (this._TpFocusNode == value)
        {
          return;
        }
        //如果是表徵點資料則設置給 _TpFocusNode
        if (value is NodeTappetData)
        {
          // A tappet point takes focus: anchor points are dropped, group focus follows the point's
          // owner, and control point focus is cleared.
          NodeTappetData node = value as NodeTappetData;
          _TpFocusNode = value;
          // Anchor points belong only to the focused control point, so they are emptied when focus
          // moves to a tappet point.
          ECamData.ControlPointManager.RemoveAllAnchorPoints();
          // When the point has no owner, the previous group focus is kept.
          if (node.SuperManager != null)//更新Tp Group 選擇
          {
            TpGroupFocusNode = node.SuperManager;
          }
          CpFocusNode = null; //Focus Node 具有互斥性，須互相取消
        }
        //Spec2.2, 因為Table編輯器，須滿足拖curve時，也可以拖tappetPoint的規格
        //如果是Chart的表徵點則設置給 _TpFocusNode
        else if (value is VM_ChartSeriesTappetPoint)
        {
          VM_ChartSeriesTappetPoint node = value as VM_ChartSeriesTappetPoint;
          // Stores the unwrapped point, so the getter and SelectNodeMoved see the same
          // NodeTappetData whether selection came from the table or the chart.
          _TpFocusNode = node.NodeTpData;
          ECamData.ControlPointManager.RemoveAllAnchorPoints();
          if (node.NodeTpData.SuperManager != null)//更新Tp Group 選擇
          {
            TpGroupFocusNode = node.NodeTpData.SuperManager;
          }
          CpFocusNode = null; //Focus Node 具有互斥性，須互相取消
        }
        //如果是Tp Group 則可選擇　Tp Group 也能選擇控制點　Group
        else if (value is NodeTappetDataGroup)
        {
          // A group becomes both the tappet focus and the group focus.
          _TpFocusNode = value;
          ECamData.ControlPointManager.RemoveAllAnchorPoints();
          TpGroupFocusNode = value; //TpGroup
          CpFocusNode = null; //Focus Node 具有互斥性，須互相取消
        }
        else
        {
          // Anything else, null included, clears both tappet focus and group focus but leaves
          // control point focus alone.
          _TpFocusNode = null;
          TpGroupFocusNode = null;
        }
        OnPropertyChanged(nameof(this.TpFocusNode));
      }
    }

    /// <summary>
    /// TpGroup Focus Node
    /// </summary>
    public object TpGroupFocusNode
    {
      // The setter below does no type check; AddNodeTappetData uses the value only when it is a
      // NodeTappetDataGroup.
      get { return this._TpGroupFocusNode; }
      set
      {
        if (this._TpGroupFocusNode == value)
        {
          return;
        }

        this._TpGroupFocusNode = value;
        OnPropertyChanged(nameof(this.TpGroupFocusNode));
      }
    }

    #endregion

    #region === ControlPoint Node Anchor Point ==== 

    /// <summary>
    /// Live list owned by the control point manager; ResetAnchorPoint fills it for the focused
    /// point and RemoveAllAnchorPoints empties it.
    /// </summary>
    public BindingList<AnchorPoint> AnchorPointList { get { return _ECamData.ControlPointManager.AnchorPointList; } }
    #endregion

    #region 各圖表顯示之上下限 
    /// <summary>
    /// ECAM專案特性化修改，增加四張圖表的上下限提供外部取用
    /// </summary>
    public double PositionLowerLimit { get { return _ECamData.PositionLowerLimit; } }
    /// <summary>
    /// Read-only pass-through to the model; GetWarningLimit uses these pairs to build the warning
    /// overlay.
    /// </summary>
    public double PositionUpperLimit { get { return _ECamData.PositionUpperLimit; } }

    public double VelocityLowerLimit { get { return _ECamData.VelocityLowerLimit; } }
    public double VelocityUpperLimit { get { return _ECamData.VelocityUpperLimit; } }

    public double AccLowerLimit { get { return _ECamData.AccelerationLowerLimit; } }
    public double AccUpperLimit { get { return _ECamData.AccelerationUpperLimit; } }

    public double JerkLowerLimit { get { return _ECamData.JerkLowerLimit; } }
    public double JerkUpperLimit { get { return _ECamData.JerkUpperLimit; } }
    #endregion

    #region === Curve ===

    /// <summary>
    /// Setting true lets UpdateCurve include this chart again. Setting false leaves the chart's
    /// collection holding its last points, because UpdateCurve skips hidden charts.
    /// </summary>
    public bool IsDisplacementCurveVisible
    {
      get { return this._ECamData.CamEditorProp.DisplacementChartProp.IsShow; }
      set
      {
        // No PropertyChanged is raised here; the stored flag is changed and then the curves are
        // rebuilt.
        this._ECamData.CamEditorProp.DisplacementChartProp.IsShow = value;
        UpdateCurve();
      }
    }

    public bool IsVelocityCurveVisible
    {
      get { return this._ECamData.CamEditorProp.VelocityChartProp.IsShow; }
      set
      {
        this._ECamData.CamEditorProp.VelocityChartProp.IsShow = value;
        UpdateCurve();
      }
    }

    public bool IsAccelerationCurveVisible
    {
      get { return this._ECamData.CamEditorProp.AccelerationChartProp.IsShow; }
      set
      {
        this._ECamData.CamEditorProp.AccelerationChartProp.IsShow = value;
        UpdateCurve();
      }
    }

    public bool IsJerkCurveVisible
    {
      get { return this._ECamData.CamEditorProp.JerkChartProp.IsShow; }
      set
      {
        this._ECamData.CamEditorProp.JerkChartProp.IsShow = value;
        UpdateCurve();
      }
    }
    #endregion

    #region === 警告區界線 ===

    /// <summary>
    /// 是否標示高低值
    /// </summary>
    public bool IsShowMaxMinValue
    {
      get { return _ECamData.CamEditorProp.IsShowMaxMinValue; }
      set
      {
        _ECamData.CamEditorProp.IsShowMaxMinValue = value;
        // Only asks the chart controls to redraw; no points are recomputed. Each handler may still
        // be unassigned, hence the null-conditional calls.
        this.Chart_Displacement?.RefreshChartControl?.Invoke();
        this.Chart_Velocity?.RefreshChartControl?.Invoke();
        this.Chart_Accleration?.RefreshChartControl?.Invoke();
        this.Chart_Jerk?.RefreshChartControl?.Invoke();
      }
    }

    /// <summary>
    /// 是否顯示警示區
    /// true  , 顯示線條、範圍
    /// false, 不顯示線條、範圍
    /// </summary>
    public bool IsShowWarningArea
    {
      get { return _ECamData.CamEditorProp.IsShowWarningArea; }
      set
      {
        // Stored before the updates below because UpdateWarningCurveSource returns immediately
        // when this flag is false; turning it off therefore leaves the warning collections as they
        // were.
        _ECamData.CamEditorProp.IsShowWarningArea = value;
        UpdateWarningCurveSource(ChartType.Displacement);
        UpdateWarningCurveSource(ChartType.Velocity);
        UpdateWarningCurveSource(ChartType.Acceleration);
        UpdateWarningCurveSource(ChartType.Jerk);
        OnPropertyChanged(nameof(this.IsShowWarningArea));
      }
    }

    /// <summary>
    /// 是否依照上下限大小關係顯示上下限線條
    /// true  , 如果上限大於下限，顯示線條
    /// false, 如果上限大於下限，不顯示線條
    /// </summary>
    public bool IsShowLimitLine
    {
      get { return _ECamData.CamEditorProp.IsShowLimitLine; }
      set
      {
        // Only stores and notifies; no method here reads this flag.
        _ECamData.CamEditorProp.IsShowLimitLine = value;
        OnPropertyChanged(nameof(this.IsShowLimitLine));
      }
    }

    #endregion

    /// <summary>
    /// 整體CAM Data 是否可編輯
    /// </summary>
    internal bool CanEdit { get { return !this._ECamData.IsOnline.Value; } }

    /// <summary>
    /// 當前子ViewModel
    /// Curve Editor, Tappet PG
    /// </summary>
    internal IViewModel CurrentChildrenViewModel { get; set; }

    /// <summary>
    /// DisplacementChart UI Data Container.
    /// </summary>
    internal ChartEventHandler Chart_Displacement { get; set; }
    /// <summary>
    /// These stay null until a chart control assigns them, and every use goes through a
    /// null-conditional call.
    /// </summary>
    internal ChartEventHandler Chart_Velocity { get; set; }
    internal ChartEventHandler Chart_Accleration { get; set; }
    internal ChartEventHandler Chart_Jerk { get; set; }
    #endregion =====

    #region ===== public func =======

    /// <summary>
    /// 重新設置 Anchor Point
    /// </summary>
    public void ResetAnchorPoint()
    {
      // Without control point focus there are no anchors to rebuild, so nothing is done.
      if (_CpFocusNode == null) return;
      ECamData.ControlPointManager.UpddateAchorPoints(_CpFocusNode as NodeControlPoint);
    }

    /// <summary>
    /// 復原
    /// </summary>
    public void Undo()
    {
      // Tappet focus and anchors are dropped first. After the undo, anchors are rebuilt for the
      // control point that still has focus, and the curves are recomputed from the restored
      // points.
      ECamData __inst = this._ECamData;
      // Clearing through the setter also clears group focus.
      if (TpFocusNode != null) TpFocusNode = null;
      __inst.ControlPointManager.RemoveAllAnchorPoints();
      __inst.UndoRedoManager.Undo();
      this.UpdateCurve();
      ResetAnchorPoint();
    }

    /// <summary>
    /// 重作
    /// </summary>
    public void Redo()
    {
      // Same sequence as Undo, except tappet focus is kept.
      ECamData __inst = this.ECamData;
      __inst.ControlPointManager.RemoveAllAnchorPoints();
      __inst.UndoRedoManager.Redo();
      this.UpdateCurve();
      ResetAnchorPoint();
    }

    /// <summary>
    /// 在特定位置增加一個控制點.   It's  for runner SimpleTest.
    /// </summary>
    /// <param name="location"></param>
    /// <returns>若增加成功，則會回應新增的控制點</returns>
    public NodeControlPoint InsertNodeControlPointAt(Vector location)
    {
      // Any exception below, including the limit exception, ends in the message box and a null
      // return.
      try
      {
        // Checks room for one more point; the message replaces %d with the configured maximum, so
        // a maximum of 50 shows 50 in the text.
        if (!ECamData.ControlPointManager.CanAddNOfControlPoint(1))
        {
          throw new Exception(ResourceECam.ExceedMaxControlPoints.Replace("%d", _Properties.ControlPointProperties.MaxCpNumber.ToString()));
        }
        // A null result means the manager made no insertion; no undo record is added and null is
        // returned without a message.
        var cp = ECamData.ControlPointManager.InsertNodeControlPoint(location);

        if (cp != null)
        {
          if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
          {
            // The undo record takes the new point's position in the list after insertion.
            var index = ECamData.ControlPointManager.NodeControlPointList.IndexOf(cp);
            ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointInsert(index, cp));
          }
          // Curves are recomputed before focus moves to the new point, so its anchors are built on
          // the updated data.
          this.UpdateCurve();
          CpFocusNode = cp;
        }

        return cp;
      }
      catch (Exception ex)
      {
        DisplayTool.MessageBox(ex.Message, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      return null;
    }
    /// <summary>
    /// 在 node 之後 增加一個控制點
    /// </summary>
    /// <param name="node"></param>
    /// <returns>若增加成功，則會回應新增的控制點</returns>
    public NodeControlPoint InsertNodeControlPointAfter(NodeControlPoint node)
    {
      try
      {
        // Same single-point capacity check as InsertNodeControlPointAt.
        if (!ECamData.ControlPointManager.CanAddNOfControlPoint(1))
        {
          throw new Exception(ResourceECam.ExceedMaxControlPoints.Replace("%d", _Properties.ControlPointProperties.MaxCpNumber.ToString()));
        }
        var newNode = ECamData.ControlPointManager.InsertNodeControlPointAfterNodeControlPoint(node);
        if (newNode != null)
        {
          if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
          {
            var index = ECamData.ControlPointManager.NodeControlPointList.IndexOf(newNode);
            ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointInsert(index, newNode));
          }
          // Focus goes back to the node passed in, not to the inserted one; the caller gets the
          // new node from the return value.
          CpFocusNode = node;
          UpdateCurve();
        }

        return newNode;
      }
      catch (Exception ex)
      {
        DisplayTool.MessageBox(ex.Message, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

      }
      return null;
    }

    /// <summary>
    /// 依照所選的位置，在兩旁增加直線控制點
    /// </summary>
    /// <param name="location"></param>
    /// <returns></returns>
    public NodeControlPoint InsertALine(Vector location)
    {
      try
      {
        // A location the manager rejects returns null silently, unlike the capacity check that
        // follows.
        if (!ECamData.ControlPointManager.CanInsertLineWithLocation(location))
        {
          return null;
        }

        // A line adds two control points, so room for two is required.
        if (!ECamData.ControlPointManager.CanAddNOfControlPoint(2))
        {
          throw new Exception(ResourceECam.ExceedMaxControlPoints.Replace("%d", _Properties.ControlPointProperties.MaxCpNumber.ToString()));
        }
        var node = ECamData.ControlPointManager.InsertALineAt(location);
        if (node != null)
        {

          if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
          {
            var index = ECamData.ControlPointManager.NodeControlPointList.IndexOf(node);
            // A line-specific undo record is used, keyed by the index of the node the manager
            // returns.
            ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointInsertALine(index, node));
          }
          CpFocusNode = node;
          UpdateCurve();
        }

        return node;
      }
      catch (Exception ex)
      {
        DisplayTool.MessageBox(ex.Message, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

      }
      return null;
    }

    /// <summary>
    /// 刪除控制點
    /// </summary>
    /// <param name="node"></param>
    public void RemoveNodeControlPoint(NodeControlPoint node)
    {
      try
      {
        #region ==== 影響控制點Drag range ====

        // Missing input or missing model returns without a message.
        if (node == null || this._ECamData == null || ECamData.ControlPointManager == null)//確認輸入條件與物件本體是否存在
        {
          return; //若輸入條件或物件本體不存在時，不進行任何處理
        }

        int cpCount = this._ECamData.ControlPointManager.NodeControlPointList.Count;//先取得所有控制點總數
        int index = this._ECamData.ControlPointManager.NodeControlPointList.IndexOf(node);//查詢輸入的節點在控制點list中的索引值

        // The first and last points are fixed. With 5 points, indices 0 and 4 are refused, and
        // only 1 to 3 can be removed.
        if (index == 0 || index == cpCount - 1)//如果是開頭結尾的節點不允許刪除
        {
          return;//若輸入控制點為頭或尾，則不進行任何處理
        }
        #endregion

        #region      =========          進行符合規格制訂的if 判斷，以回應可否有正確的行為產生。      ==============

        // Refused when removing one point would go below the configured minimum; %d becomes that
        // minimum.
        if (!ECamData.ControlPointManager.CanDeleteNofControlPoints(1))
        {
          throw new Exception(ResourceECam.LessThanMinControlPoints.Replace("%d",
            _Properties.ControlPointProperties.MinCpNumber.ToString()));
        }

        #endregion

        //記錄刪除點之前的一個點
        NodeControlPoint prev = this._ECamData.ControlPointManager.NodeControlPointList.GetPrevious(node);

        if (_ECamData.UndoRedoManager.IsAllowedToAddUndo())
        {
          // Both records go into one group, so a single Undo restores the removed point and the
          // previous point's state together.
          _ECamData.UndoRedoManager.StartUndoGroup();
          //當移除點時，若緊鄰的前一點為Line 形式時，一併記錄其編輯前狀態
          if (CurveController.IsCurvePolynomialLine(prev?.ControlPoint?.CurveInfo))
          {
            _ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointEditChanged(prev));
          }
          _ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointRemove(index, node));
          _ECamData.UndoRedoManager.StopUndoGroup();
        }

        // The undo records are built before the removal. Because the last point can never be
        // removed, the same index now holds the old next point and becomes the new focus: removing
        // index 2 of 5 focuses what was index 3.
        _ECamData.ControlPointManager.RemoveNodeControlPoint(node);//實際執行控制點容器的刪除。
        //重新選擇一個Node
        CpFocusNode = this._ECamData.ControlPointManager.NodeControlPointList.ElementAt(index);
        //刷新DisplacementCurve
        UpdateCurve();
      }
      catch (Exception ex)
      {
        DisplayTool.MessageBox(ex.Message, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
    }

    /// <summary>
    /// 移動控制點
    /// </summary>
    /// <param name="node"></param>
    /// <param name="location"></param>
    public void MoveNodeControlPointTo(NodeControlPoint node, Vector location)
    {
      // The undo record is built before MoveTo changes the point, then StopRecording is called on
      // the undo manager.
      if (_ECamData.UndoRedoManager.IsAllowedToAddUndo())
      {
        _ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointMove(_ECamData, node));
        _ECamData.UndoRedoManager.StopRecording();
      }

      //將控制點移動至指定位置
      _ECamData.ControlPointManager.MoveTo(node, location);
      //重新劃出Curve
      UpdateCurve();
    }

    /// <summary>
    /// CAM PanelGroup Editting
    /// </summary>
    /// <param name="group"></param>
    public void InsertTappetGroup(NodeTappetDataGroup group)
    {
      try
      {
        // Refused when the configured maximum group count is reached; %d becomes that maximum.
        if (!ECamData.TappetGroupManager.IsNodeTappetGroupCanBeAdded())
        {
          throw new Exception(ResourceECam.ExceedMaxTappetGroups.Replace("%d",
            _Properties.TappetGroupProperties.MaxTpGroup.ToString()));
        }
        NodeTappetDataGroup newGroup = ECamData.TappetGroupManager.InsertATappetGroup(group);
        if (newGroup != null)
        {
          if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
          {
            var index =
              ECamData.TappetGroupManager.NodeTappetDataGroupList.IndexOf(newGroup);
            ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetGroupInsert(index, newGroup));
          }
          // The TpFocusNode setter already sets group focus for a group, so the next assignment
          // finds the same value and returns early.
          TpFocusNode = newGroup;
          TpGroupFocusNode = newGroup;
        }
      }
      catch (Exception ex)
      {
        DisplayTool.MessageBox(ex.Message, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

      }
    }

    /// <summary>
    /// CAM PanelGroup Editting
    /// </summary>
    /// <param name="group"></param>
    public void RemoveTappetGroup(NodeTappetDataGroup group)
    {
      try
      {
        if (group == null)
        {
          return;
        }
        // Refused when removing would go below the configured minimum group count.
        if (!ECamData.TappetGroupManager.IsNodeTappetGroupCanRemoved())
        {
          throw new Exception(ResourceECam.LessThanMinTeppetGroups.Replace("%d",
            _Properties.TappetGroupProperties.MinTpGroup.ToString()));
        }
        // Taken before removal so the undo record and the refocus below use the old position.
        int index = this._ECamData.TappetGroupManager.NodeTappetDataGroupList.IndexOf(group);
        ECamData.TappetGroupManager.RemoveTappetGroup(group);

        if (_ECamData.UndoRedoManager.IsAllowedToAddUndo())
        {
          _ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetGroupRemove(index, group));
        }
        //重新選擇
        if (index == this._ECamData.TappetGroupManager.NodeTappetDataGroupList.Count)//如果刪除的Index = list Count, 則選擇最後一個點
        {
          TpFocusNode = ECamData.TappetGroupManager.NodeTappetDataGroupList.LastOrDefault();
        }
        else
        {
          TpFocusNode = ECamData.TappetGroupManager.NodeTappetDataGroupList.ElementAt(index);
        }

      }
      catch (Exception ex)
      {
        DisplayTool.MessageBox(ex.Message, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
    }

    /// <summary>
    /// 新增一個Node Tappet Data
    /// </summary>
    /// <param name="location"></param>
    public NodeTappetData AddNodeTappetData(Vector location)
    {
      try
      {
        NodeTappetDataGroup targetGroup = null;

        // With no groups there is nowhere to add a point, so null is returned without a message.
        if (ECamData.TappetGroupManager.NodeTappetDataGroupList.Count > 0)//判斷是否有Tappet Group
        {
          // The target is the focused group, or the first group when nothing has group focus.
          if (TpGroupFocusNode == null)
          {
            //如果沒有選擇者則取第一個Group
            targetGroup = ECamData.TappetGroupManager.NodeTappetDataGroupList.First();
          }
          else
          {
            //若Tp Group Focus Node 是Group, 表徵點則插入到 Group 中
            NodeTappetDataGroup group = TpGroupFocusNode as NodeTappetDataGroup;
            if (group != null)
            {
              targetGroup = group;
            }
          }

        }
        else
        {
          return null;
        }

        // The maximum point count is checked per group, not across all groups.
        if (!targetGroup.IsNodeTappetPointCanBeAdded())
        {
          throw new Exception(ResourceECam.ExceedMaxTappetPoints.Replace("%d", _Properties.TappetPointProperties.MaxTpNumber.ToString()));
        }

        NodeTappetData node = targetGroup.AddTappetData(location);
        if (node != null)
        {
          if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
          {
            // The undo index is the position inside the target group's own list.
            var index = targetGroup.NodeTappetDataList.IndexOf(node);
            ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointInsert(index, node));
          }
          // Focusing the new point also moves group focus to its owner and clears control point
          // focus.
          TpFocusNode = node;
        }

        return node;

      }
      catch (Exception ex)
      {
        DisplayTool.MessageBox(ex.Message, ResourceGeneral.Confirm, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
      }
      return null;
    }

    /// <summary>
    /// 增加表徵點資料於Group 中
    /// </summary>
    /// <param name="group"></param>
    public NodeTappetData InsertNodeTappetDataOnGroup(NodeTappetDataGroup group)
    {

      // Null is passed as the predecessor; where the new point goes in the group is decided by the
      // group.
      var node = group.InsertNodeTappetDataAfterNodeTappetData(null);
      if (node != null)
      {
        if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
        {
          var index = group.NodeTappetDataList.IndexOf(node);
          // Uses the on-group record type, as InsertNodeTappetDataAfterEx does, not the record
          // type used by AddNodeTappetData.
          ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointInsertOnGroup(index, node));
        }
        TpFocusNode = node;
      }

      return node;
    }

    /// <summary>
    /// 增加表徵點於　Node 隸屬的 Tappet Group 同一個群組中.
    /// </summary>
    /// <param name="node"></param>
    public NodeTappetData InsertNodeTappetDataAfterEx(NodeTappetData node)
    {
      // The new point always goes into the same group as the given node.
      var group = node.SuperManager;
      var retNode = group.InsertNodeTappetDataAfterNodeTappetData(node);
      if (retNode != null)
      {
        if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
        {
          var index = group.NodeTappetDataList.IndexOf(retNode);
          ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointInsertOnGroup(index, retNode));
        }
        TpFocusNode = retNode;
      }
      return retNode;
    }

    /// <summary>
    /// 改變表徵點位置
    /// </summary>
    /// <param name="node"></param>
    /// <param name="location"></param>
    public void MoveNodeTappetDataTo(NodeTappetData node, Vector location)
    {
      if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
      {
        // As with control points, the undo record is built before the move and StopRecording
        // follows; no curve update is needed because tappet points do not change the computed
        // curves here.
        ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointMove(ECamData, node));
        ECamData.UndoRedoManager.StopRecording();
      }

      var group = node.SuperManager;
      group.MoveTo(node, location);
    }

    /// <summary>
    /// 刪除表徵點資料
    /// </summary>
    /// <param name="node">欲刪除的對象</param>
    /// <param name="deleteFromTable">刪除來源，若為表格，則記錄輸入 true 讓其redo/undo 的行為會返回表格的畫面</param>
    public void RemoveNodeTappetData(NodeTappetData node, bool deleteFromTable = false)
    {
      if (node == null) { return; }
      var group = node.SuperManager;
      // Taken before removal; a node not found in its owner's list returns without changes.
      int index = group.NodeTappetDataList.IndexOf(node);//先記下被刪除的位置
      if (index < 0) { return; }
      // The size before removal tells whether the removed point was the last one.
      int originListSize = group.NodeTappetDataList.Count;
      group.RemoveNodeTappetData(node);

      if (node != null)
      {
        if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
        {
          // The flag only chooses the undo record type, so undoing a table deletion uses the
          // record meant for the table view.
          if (deleteFromTable)
            ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointRemoveOnGroup(index, node));
          else
            ECamData.UndoRedoManager.AddUndo(new CUndoCamTappetPointRemove(index, node));
        }
        //重新選擇 選擇 node.Index - 1的點做為操作焦點

        if (index == originListSize - 1)//如果刪除的Index = 此群組原有節點數 - 1, 則選擇最後一個點
        {
          index--;
        }
        // When the group's only point was removed the index becomes -1, but the list is empty, so
        // the group itself takes focus.
        if (group.NodeTappetDataList.Count > 0)
        {
          TpFocusNode = group.NodeTappetDataList.ElementAt(index);
        }
        else
        {
          TpFocusNode = group;
        }
      }
    }

    /// <summary>
    /// Move Anchor Point
    /// </summary>
    /// <param name="anchor"></param>
    /// <param name="location"></param>
    public void MoveAnchorPoint(AnchorPoint anchor, Vector location)
    {
      if (ECamData.UndoRedoManager.IsAllowedToAddUndo())
      {
        // The record is taken on the anchor's owning control point, as a velocity change, before
        // the anchor moves.
        ECamData.UndoRedoManager.AddUndo(new CUndoCamControlPointVelocityChanged(anchor.NodeCp));
        ECamData.UndoRedoManager.StopRecording();
      }
      ECamData.ControlPointManager.MoveAnchorPoint(anchor, location);
      UpdateCurve();
    }

    /// <summary>
    /// update All enable chart curvewise
    /// </summary>
    public void UpdateCurve()
    {
      // Each visible chart is recomputed from the full control point list and pushed to its
      // collection and handler; hidden charts are not computed at all.
      if (IsDisplacementCurveVisible)
      {
        var dataPoints = CurveCreator.GetPointsByControlPoints(ECamData.ControlPointManager.ControlPointList, CurveCreator.CalculateType.Displacement, true);
        this.UpdateAllCurveSource(dataPoints, ChartType.Displacement, Chart_Displacement);
      }
      if (IsVelocityCurveVisible)
      {
        var dataPoints = CurveCreator.GetPointsByControlPoints(ECamData.ControlPointManager.ControlPointList, CurveCreator.CalculateType.Velocity, true);
        this.UpdateAllCurveSource(dataPoints, ChartType.Velocity, Chart_Velocity);
      }
      if (IsAccelerationCurveVisible)
      {
        var dataPoints = CurveCreator.GetPointsByControlPoints(ECamData.ControlPointManager.ControlPointList, CurveCreator.CalculateType.Acceleration, true);
        this.UpdateAllCurveSource(dataPoints, ChartType.Acceleration, Chart_Accleration);
      }
      if (IsJerkCurveVisible)
      {
        var dataPoints = CurveCreator.GetPointsByControlPoints(ECamData.ControlPointManager.ControlPointList, CurveCreator.CalculateType.Jerk, true);
        this.UpdateAllCurveSource(dataPoints, ChartType.Jerk, Chart_Jerk);
      }
    }

    /// <summary>
    /// Reports a finished drag to the hosting application and changes no data.
    /// </summary>
    internal void SelectNodeMoved(object selectNode)
    {
      // The event type follows the runtime type: control point, tappet point, chart wrapper
      // (unwrapped to its tappet point) or anchor. Any other value, null included, reports
      // nothing.
      var select = selectNode as NodeControlPoint;
      if (select != null)
      {
        // Reported only when the host object set on the SuperManager implements
        // ICommponentDataChangedMethod.
        var dataChangedMethod = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
        if (dataChangedMethod != null)
        {
          dataChangedMethod?.InformApplicationDataChanged(new
          ECamControlPointMoved(_ECamData, new List<NodeControlPoint> { select }));
        }
      }
      else
      {
        var tpSelect = selectNode as NodeTappetData;
        if (tpSelect != null)
        {
          var dataChangedMethod = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;

          if (dataChangedMethod != null)
          {
            dataChangedMethod?.InformApplicationDataChanged(new
            ECamTappetPointMoved(_ECamData, new List<NodeTappetData> { tpSelect }));
          }
        }
        else
        {
          var tpSelect2 = selectNode as VM_ChartSeriesTappetPoint;
          if (tpSelect2 != null)
          {
            var dataChangedMethod = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;

            if (dataChangedMethod != null)
            {
              dataChangedMethod?.InformApplicationDataChanged(new
              ECamTappetPointMoved(_ECamData, new List<NodeTappetData> { tpSelect2?.NodeTpData }));
            }
          }
          else
          {
            var anchor = selectNode as AnchorPoint;
            if (anchor != null)
            {
              var dataChangedMethod = _ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod;
              if (dataChangedMethod != null)
              {
                // An anchor move is reported as a change of the control point that owns the
                // anchor.
                dataChangedMethod?.InformApplicationDataChanged(new
                ECamAnchorPointMoved(_ECamData, new List<NodeControlPoint> { anchor?.NodeCp }));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// 取得Curve List
    /// </summary>
    /// <param name="chartType"></param>
    /// <returns></returns>
    internal ObservableCollectionEx<Vector> GetCurvePointList(ChartType chartType)
    {
      // Returns null only for a ChartType value not defined in the enum, since
      // InitializeAllCurveMap adds every defined one.
      if(_CurvePointMap.TryGetValue(chartType,out var curvePointList))
      {
        return curvePointList;
      }
      else
      {
        return null;
      }
    }

    internal ObservableCollectionEx<Vector> GetWarningCurvePointList(ChartType chartType)
    {
      if (_WarningCurvePointMap.TryGetValue(chartType, out var curvePointList))
      {
        return curvePointList;
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// 取得安全警示範圍上下限值
    /// 若輸入false,則取得各種圖表警示範圍上限值
    /// 若輸入true,則取得各種圖表警示範圍下限值
    /// </summary>
    /// <param name="chartType"></param>
    /// <param name="isLowerLimit"></param>
    /// <returns></returns>
    internal double GetWarningLimit(ChartType chartType,bool isLowerLimit=false)
    {
      // Chooses the lower or upper limit pair for the chart; an undefined chart type gives 0.
      switch (chartType)
      {
        case ChartType.Displacement:
          return isLowerLimit ? PositionLowerLimit : PositionUpperLimit;

        case ChartType.Velocity:
          return isLowerLimit ? VelocityLowerLimit : VelocityUpperLimit;

        case ChartType.Acceleration:
          return isLowerLimit ? AccLowerLimit : AccUpperLimit;

        case ChartType.Jerk:
          return isLowerLimit ? JerkLowerLimit : JerkUpperLimit;

        default: return 0; //此狀況不會發生
      }
    }

    private void InitializeAllCurveMap()
    {
      // Adds one empty curve collection and one empty warning collection for every defined
      // ChartType.
      Array chartTypes = Enum.GetValues(typeof(ChartType));
      foreach (ChartType chartType in chartTypes)
      {
        _CurvePointMap[chartType] = new ObservableCollectionEx<Vector>();
        _WarningCurvePointMap[chartType] = new ObservableCollectionEx<Vector>();
      }
    }
    private void UpdateAllCurveSource(IEnumerable<Vector> data, ChartType chartType, ChartEventHandler chartEventHandler)
    {

      // The curve collection is replaced before the warning update, since UpdateWarningCurveSource
      // reads the curve points it has just received.
      lock (data)
      {
        if (data == null) { return; }
        var curvePointList = GetCurvePointList(chartType);
        if (curvePointList != null)
        {
          curvePointList.ReplaceAll(data);
        }
        UpdateWarningCurveSource(chartType);
        //呼叫UI元件更新
        chartEventHandler?.RefreshChartControl?.Invoke();
      }
    }
    /// <summary>
    /// 更新警示區曲線點 
    /// </summary>
    /// <param name="chartType"></param>
    private void UpdateWarningCurveSource(ChartType chartType)
    {
      // With the warning area hidden the warning collection is left as it was.
      if (!IsShowWarningArea) { return; }//若不顯示警示區則不更新警示區曲線點
      
      var curvePointList = GetCurvePointList(chartType);
      List<Vector> warningPoints=new List<Vector>();
      double lowerLimit = GetWarningLimit(chartType, true);
      double upperLimit = GetWarningLimit(chartType, false);

      // A limit pair with lower not below upper, such as 0 and 0, gives an empty list, so the
      // warning collection is cleared.
      if ((curvePointList != null)&&(lowerLimit<upperLimit))
      {
        warningPoints = curvePointList.ToList();
        for(int i = 0; i < warningPoints.Count; i++)
        {
          // The range is inclusive. With limits -10 and 10, Y values 5, 12 and -15 become NaN, 12
          // and -15, so only out-of-limit points keep a numeric Y while X is kept for every point.
          if((warningPoints[i].Y>= lowerLimit)&&(warningPoints[i].Y<= upperLimit))
          {
            //這個方法會吃掉實體線，實測後無法解決斷線問題，為了偵錯與實測極限值是否正確，最終決定DIO的斷線狀況先不處理，交由使用者自己貼上極限值。
            warningPoints[i] = new Vector(warningPoints[i].X,double.NaN);
          }
        }
      }

      var warningPointList = GetWarningCurvePointList(chartType);
      if(warningPointList == null) { return; }
      // The same collection is refilled in place, so a chart bound to it sees the new overlay.
      warningPointList.ReplaceAll(warningPoints);

    }


    #endregion

  }
}
