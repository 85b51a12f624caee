using DevExpress.XtraCharts;
using System;
using TappetPoint = PelreLin.Component.Motion.ECam.Model.TappetPoint;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraCharts;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.MultiLangMsg;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace PelreLin.Component.Motion.ECam.UI
{
    /// <summary> ECam 曲線編輯畫面的 Form UI (包含 曲線畫面物件及相關屬性設定) for Component invoked by *xtra Control unit* </summary>
    public partial class XtraUserControl_EditCurveGraphic : XtraUserControlBase
    {
        /// <summary> 與 XtraUserControl_EditCurveGraphic 相關的 ViewModel </summary>
        private ViewModel_XtraUserControl_EditCurveGraphic _vModel = null;

        private ChartHitInfo hitInfo;

        /// <summary> ChartControl_CurveEdit 的 Diagram </summary>
        private XYDiagram _curveDiagram = null;

        private Series CurveSeries { get { return ChartControl_CurveEdit.Series["Curve"]; } }
        private Series WarningAreaSeries { get { return ChartControl_CurveEdit.Series["WarningArea"]; } }
        private Series ControlPointSeries { get { return ChartControl_CurveEdit?.Series["ControlPoint"]; } }
        private Series AnchorPointToolSeries { get { return ChartControl_CurveEdit?.Series["AnchorPointTool"]; } }

        /// <summary> Mouse MouseMove Location </summary>
        private System.Drawing.Point MouseMoveLocation;

        private ConstantLine _upperLimitLine;
        private ConstantLine _lowerLimitLine;

        /// <summary> Form 建構子 </summary>
        public XtraUserControl_EditCurveGraphic()
        {
            InitializeComponent();
            DoubleBuffered = true; //use Control Double-buffering
        }

        /// <summary> 完成 Graphic 基本畫面的布署，需要時覆寫設定 </summary>
        protected override void BindingControls()
        {
            _vModel = _VModelPtr as ViewModel_XtraUserControl_EditCurveGraphic;
            _curveDiagram = ChartControl_CurveEdit?.Diagram as XYDiagram;
            if (_vModel == null) return;

            #region Set Curve
            if (_vModel.CurvePointList != null)
            {
                CurveSeries.DataSource = _vModel.CurvePointList;
                CurveSeries.DataSourceSorted = false;
                CurveSeries.ArgumentDataMember = "X";
                CurveSeries.ValueDataMembers.AddRange(new string[] { "Y" });
                CurveSeries.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.True;
                CurveSeries.View.Color = _vModel.CurveColor;
                var lineSeriesView = CurveSeries.View as LineSeriesView;
                lineSeriesView.LineStyle.Thickness = 1;
                lineSeriesView.LineStyle.LineJoin = LineJoin.Round;
                lineSeriesView.Shadow.Visible = true;
            }
            #endregion

            #region Set WarningArea           
            if (_vModel.WarningPointList != null)
            {
                WarningAreaSeries.DataSource = _vModel.WarningPointList;
                WarningAreaSeries.DataSourceSorted = false;
                WarningAreaSeries.ArgumentDataMember = "X";
                WarningAreaSeries.ValueDataMembers.AddRange(new string[] { "Y" });
                WarningAreaSeries.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.True;
                WarningAreaSeries.View.Color = Color.Red;
                var lineSeriesView = WarningAreaSeries.View as LineSeriesView;
                lineSeriesView.LineStyle.Thickness = 3;
                lineSeriesView.LineStyle.LineJoin = LineJoin.Round;
                lineSeriesView.EmptyPointOptions.ProcessPoints = ProcessEmptyPointsMode.Connect;
                lineSeriesView.Shadow.Visible = true;
                InitializeLimitLines();
            }
            #endregion

            #region Set ControlPoint
            if (_vModel.NodeControlPointList != null)
            {
                var series = ControlPointSeries;
                series.DataSource = _vModel.NodeControlPointList;
                series.ArgumentDataMember = nameof(NodeControlPoint.MasterPositionReally);
                series.ValueDataMembers.AddRange(new string[] { nameof(NodeControlPoint.SlavePositionReally) });
                series.CrosshairLabelPattern = $"X: {{{nameof(NodeControlPoint.MasterPositionReally)}:" +
                                                        _vModel.DisplayValueFormat + "}" + Environment.NewLine + $"Y: {{{nameof(NodeControlPoint.SlavePositionReally)}:" + _vModel.DisplayValueFormat + "}";
            }
            #endregion

            #region Set AnchorPoint

            if (_vModel.AnchorPointList != null)
            {
                Series series = AnchorPointToolSeries;
                series.DataSource = _vModel.AnchorPointList;
                series.ArgumentDataMember = "X";
                series.ValueDataMembers.AddRange(new string[] { "Y" });
                series.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.True;
            }
            #endregion

            #region Set Tappet Series
            if (_vModel.TappetGroupList != null)
            {
                foreach (VM_ChartTappetGroup item in _vModel.TappetGroupList)
                {
                    if (item == null)
                        continue;

                    VM_ChartTappetGroup groupVModel = item as VM_ChartTappetGroup;
                    AddTappetSeries(groupVModel);
                }
            }
            #endregion

            // 設定 Event Listener
            RegisterEvent();

            #region XY Scale
            _curveDiagram.AxisX.DateTimeScaleOptions.ScaleMode = ScaleMode.Manual;
            _curveDiagram.AxisX.Label.ResolveOverlappingOptions.AllowRotate = false; // 軸座標標記是否允許轉向
            _curveDiagram.AxisX.Label.ResolveOverlappingOptions.AllowStagger = false; // 軸座標標記是否允許交錯

            _curveDiagram.AxisX.WholeRange.AutoSideMargins = true;
            _curveDiagram.AxisX.VisualRange.AutoSideMargins = true;
            _curveDiagram.AxisX.WholeRange.Auto = true;

            _curveDiagram.AxisY.WholeRange.AutoSideMargins = true;
            _curveDiagram.AxisY.VisualRange.AutoSideMargins = true;

            UpdateChartAxisXYRange(_vModel.AxisXWholeRangeMinValue, _vModel.AxisXWholeRangeMaxValue, _vModel.AxisYWholeRangeMinValue, _vModel.AxisYWholeRangeMaxValue);

            if (_vModel.NodeControlPointList != null)
            {
                _curveDiagram.AxisY.WholeRange.Auto = false;
                return;
            }
            _curveDiagram.AxisY.WholeRange.Auto = true;
            _curveDiagram.AxisY.WholeRange.AlwaysShowZeroLevel = true;
            #endregion
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            bool isLock = (isOnline) ? false : true;
            this.ChartControl_CurveEdit.Enabled = isLock;
        }

        /// <summary> 取消設定 Event Listener，需要時覆寫設定 </summary>
        protected override void ReleaseEvent()
        {
            if (_vModel != null)
            {
                _vModel.EventHandle.RefreshOnFocusHandler -= RefreshOnFocus;
                _vModel.EventHandle.RefreshChartControlHandler -= RefreshChartControl;
                _vModel.EventHandle.UpdateChartAxisXYRangeHandler -= UpdateChartAxisXYRange;
                _vModel.EventHandle.AddTappetSeriesHandler -= AddTappetSeries;
                _vModel.EventHandle.RemoveTappetSeriesHandler -= RemoveTappetSeries;
                _vModel.EventHandle.UpdateTappetSeriesVisibleHandler -= UpdateTappetSeriesVisible;
                _vModel.EventHandle.UpdateSeriesColorHandler -= UpdateSeriesColor;
                _vModel.EventHandle.UpdateWarningLimitSettingsHandler -= SetLimitLinesProperties;
                _vModel.ViewController.PropertyChanged -= ViewController_PropertyChanged;
            }
            base.ReleaseEvent();
        }

        #region ECam Event

        /// <summary> 設定 ViewModel Listener </summary>
        private void RegisterEvent()
        {
            if (_vModel == null) return;

            _vModel.EventHandle.RefreshOnFocusHandler += RefreshOnFocus;
            _vModel.EventHandle.RefreshChartControlHandler += RefreshChartControl;
            _vModel.EventHandle.UpdateChartAxisXYRangeHandler += UpdateChartAxisXYRange;
            _vModel.EventHandle.AddTappetSeriesHandler += AddTappetSeries;
            _vModel.EventHandle.RemoveTappetSeriesHandler += RemoveTappetSeries;
            _vModel.EventHandle.UpdateTappetSeriesVisibleHandler += UpdateTappetSeriesVisible;
            _vModel.EventHandle.UpdateSeriesColorHandler += UpdateSeriesColor;
            _vModel.EventHandle.UpdateWarningLimitSettingsHandler += SetLimitLinesProperties;
            _vModel.ViewController.PropertyChanged += ViewController_PropertyChanged;
        }

        /// <summary> 進入曲線編輯時，刷新節點位置與焦點樣式 </summary>
        private void RefreshOnFocus()
        {
            if (_vModel == null) return;

            if (_vModel.CpFocusNode != null || _vModel.TpFocusNode != null)
            {
                ChartControl_CurveEdit.Refresh();
            }
        }

        /// <summary> 刷新曲線圖表 </summary>
        private void RefreshChartControl()
        {
            if (_vModel == null || _curveDiagram == null) return;
            ChartControl_CurveEdit.Refresh();

            //固定Y軸的Label顯示與範圍
            if (_vModel.CurvePointList != null && _vModel.CurvePointList.Count>0)
            {
                var maxValue = _vModel.CurvePointList.Max(p => p.Y);
                var minValue = _vModel.CurvePointList.Min(p => p.Y);

                if (maxValue - minValue < 0.001f)
                {
                    _curveDiagram.AxisY.Label.TextPattern = "{V:0.000e+0}";
                }
                else
                {
                    _curveDiagram.AxisY.Label.TextPattern = "{V:0.000}";
                }

                if (!_vModel.IsCurveEditable)
                {
                    double rng = Math.Max(Math.Abs(maxValue), Math.Abs(minValue));
                    if (rng < 0.001)
                        rng = 0.001;
                    _curveDiagram.AxisY.WholeRange.SetMinMaxValues(-1.0 * rng, rng);
                }
            }
        }

        /// <summary> 設定 Tappet Series 顏色 </summary>
        private void UpdateSeriesColor(string seriesName, Color c)
        {
            Series seri = ChartControl_CurveEdit.Series[seriesName];
            if (seri != null)
            {
                seri.View.Color = c;
            }
        }

        /// <summary> 設定 Tappet Series 顯示與否 </summary>
        private void UpdateTappetSeriesVisible(string seriesName, bool visible)
        {
            Series seri = ChartControl_CurveEdit.Series[seriesName];
            if (seri != null)
            {
                seri.Visible = visible;
            }
        }

        /// <summary> 刪除 Tappet 的 Series </summary>
        private void RemoveTappetSeries(VM_ChartTappetGroup group)
        {
            #region Tappet Series
            string tappetSeriesName = group.GId.ToString();
            Series tappetSeries = ChartControl_CurveEdit.Series[tappetSeriesName];
            ChartControl_CurveEdit.Series.Remove(tappetSeries);
            ChartControl_CurveEdit.Refresh();
            #endregion
        }

        /// <summary> 生成 Tappet 的 Series </summary>
        private void AddTappetSeries(VM_ChartTappetGroup group)
        {
            if (group == null) return;

            #region Tappet series
            string tappetSeriesName = group.GId.ToString();
            Series tappetSeries = new Series(tappetSeriesName, ViewType.Point);

            PointSeriesView view = new PointSeriesView(); //需配合 Line 設定 1pix
            view.Color = group.ShownColor;
            view.PointMarkerOptions.Kind = MarkerKind.Square;
            view.PointMarkerOptions.Size = 5;
            view.PointMarkerOptions.BorderColor = Color.Black;

            tappetSeries.View = view;
            tappetSeries.DataSource = group.SeriesPointList;
            tappetSeries.ArgumentDataMember = "MasterPosition";
            tappetSeries.ValueDataMembers.AddRange(new string[] { "SlavePosition" });
            tappetSeries.CrosshairLabelPattern = $"X: {{MasterPosition:" + _vModel.DisplayValueFormat + "}" + Environment.NewLine + "Y: {SlavePosition:" + _vModel.DisplayValueFormat + "}";

            ChartControl_CurveEdit.Series.Add(tappetSeries);
            tappetSeries.Visible = group.IsShown;
            #endregion

            ChartControl_CurveEdit.Refresh();
        }
        #endregion

        #region ECam override Chart UI Event

        /// <summary> 監聽點到的物件，以設定 cursor type *hitInfo: Cursor is changed form an arrow to a hand.* </summary>
        private void ChartControl_CurveEdit_ObjectHotTracked(object sender, HotTrackEventArgs e)
        {
            if (_vModel == null || hitInfo == null)
                return;

            if (!_vModel.IsCurveEditable || _vModel.ViewController.EditMode != GraphicEditMode.SeleceNodeMode)
                return;

            if (e.HitInfo.InChart && e.HitInfo.InDiagram && hitInfo != null && hitInfo.InChart && hitInfo.InDiagram && hitInfo.SeriesPoint != null)
            {
                _ = this.ChartControl_CurveEdit.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.True;
                if ((hitInfo.SeriesPoint.Tag is NodeControlPoint) ||
                    (hitInfo.SeriesPoint.Tag is NodeTappetData) ||
                    (hitInfo.SeriesPoint.Tag is AnchorPoint) ||
                    (hitInfo.SeriesPoint.Tag is IVM_ChartSeriesPoint)
                    )
                {
                    this.Cursor = Cursors.SizeAll;
                }

                #region Drag Control Point
                if (hitInfo.SeriesPoint.Tag is NodeControlPoint)
                {
                    DragSelectControlPoint(hitInfo, e.HitInfo.HitPoint);
                    return;
                }
                #endregion

                #region Drag Tappet Point
                if (hitInfo.SeriesPoint.Tag is NodeTappetData)
                {
                    DragTappetPoint(hitInfo, e.HitInfo.HitPoint);
                    return;
                }
                #endregion

                #region Drag Anchor Point
                if (hitInfo.SeriesPoint.Tag is AnchorPoint)
                {
                    DragAnchorPoint(hitInfo, e.HitInfo.HitPoint);
                    return;
                }
                #endregion

                #region Drag Tappet Series Point
                if (hitInfo.SeriesPoint.Tag is VM_ChartSeriesTappetPoint)
                {
                    DragTappetPoint(hitInfo, e.HitInfo.HitPoint);
                    return;
                }
                #endregion
            }
        }

        /// <summary> 拖拉 Node Control Point </summary>
        private void DragSelectControlPoint(ChartHitInfo hitInfo, System.Drawing.Point location)
        {
            if (_vModel == null)
                return;

            try
            {
                //取得x,y的變化值
                DiagramCoordinates sender = (_curveDiagram as XYDiagram2D).PointToDiagram(location);

                if (hitInfo != null && hitInfo.SeriesPoint != null)
                {
                    NodeControlPoint node = hitInfo.SeriesPoint.Tag as NodeControlPoint;
                    if (node == null)
                        return;

                    Vector move = new Vector(sender.NumericalArgument, sender.NumericalValue);
                    _vModel.MoveNodeControlPointTo(node, move);
                }
            }
            catch (Exception ex)
            {
                if (SystemSettingECam.IsForEngineerDebuging == true)
                {
                    DisplayTool.MessageBox(MethodBase.GetCurrentMethod().Name + ": " + ex.Message,
                                           ResourceGeneral.Warning,
                                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary> 拖拉 Tappet Data Point or Tappet Series Point</summary>
        private void DragTappetPoint(ChartHitInfo hitInfo, System.Drawing.Point location)
        {
            if (_vModel == null)
                return;

            try
            {
                //取得x,y的變化值
                DiagramCoordinates pt = (_curveDiagram as XYDiagram2D).PointToDiagram(location);

                Vector move = new Vector(pt.NumericalArgument, pt.NumericalValue);

                if (hitInfo != null && hitInfo.SeriesPoint != null)
                {
                    NodeTappetData node = hitInfo.SeriesPoint.Tag as NodeTappetData;
                    if (node != null)
                    {
                        _vModel.MoveNodeTappetDataTo(node, move);
                    }
                    else
                    {
                        VM_ChartSeriesTappetPoint tappetPoint = hitInfo.SeriesPoint.Tag as VM_ChartSeriesTappetPoint;
                        if (tappetPoint != null)
                        {
                            _vModel.MoveNodeTappetDataTo(tappetPoint.NodeTpData, move);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (SystemSettingECam.IsForEngineerDebuging == true)
                {
                    DisplayTool.MessageBox(MethodBase.GetCurrentMethod().Name + ": " + ex.Message,
                                           ResourceGeneral.Warning,
                                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary> 拖拉 AnchorPoint </summary>
        private void DragAnchorPoint(ChartHitInfo hitInfo, System.Drawing.Point location)
        {
            if (_vModel == null)
                return;

            try
            {
                //取得x,y的變化值
                DiagramCoordinates sender = (_curveDiagram as XYDiagram2D).PointToDiagram(location);

                if (hitInfo != null && hitInfo.SeriesPoint != null)
                {
                    AnchorPoint node = hitInfo.SeriesPoint.Tag as AnchorPoint;
                    if (node == null)
                        return;

                    Vector move = new Vector(sender.NumericalArgument, sender.NumericalValue);
                    _vModel.MoveAnchorPoint(node, move);
                }
            }
            catch (Exception ex)
            {
                if (SystemSettingECam.IsForEngineerDebuging == true)
                {
                    DisplayTool.MessageBox(MethodBase.GetCurrentMethod().Name + ": " + ex.Message,
                                           ResourceGeneral.Warning,
                                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary> 滑鼠點擊 的 Event Handler </summary>
        private void ChartControl_CurveEdit_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (_vModel == null) return;

            ChartControl chartControl = ChartControl_CurveEdit;

            void UpdateFocusNode(bool isRemveFocus)
            {
                hitInfo = chartControl.CalcHitInfo(e.Location, true);
                if (hitInfo.SeriesPoint != null)
                {
                    if (hitInfo.SeriesPoint.Tag is NodeControlPoint cp)
                    {
                        _vModel.CpFocusNode = cp;
                    }
                    else if (hitInfo.SeriesPoint.Tag is NodeTappetData tpd)
                    {
                        _vModel.TpFocusNode = tpd;
                    }
                    else if (hitInfo.SeriesPoint.Tag is VM_ChartSeriesTappetPoint serTpPoint)
                    {
                        _vModel.TpFocusNode = serTpPoint.NodeTpData;
                    }
                }
                else if (isRemveFocus)
                {
                    _vModel.CpFocusNode = null;
                    _vModel.TpFocusNode = null;
                }
            }
            _vModel.ViewController.CurrentChildrenViewModel = _vModel; // 設定目前畫面的 CurrentChildrenViewModel
            if (!_vModel.IsCurveEditable)
                return;

            try
            {                
                // right click menu
                if (e.Button == MouseButtons.Right)
                {
                    #region Right-Click Menu

                    hitInfo = chartControl.CalcHitInfo(e.Location, true);
                    if (!hitInfo.InDiagram)
                        return;

                    UpdateFocusNode(false);

                    PopupMenu dxRightClickMenu = new PopupMenu(this.BarManager1);
                    DiagramCoordinates pt = (_curveDiagram as XYDiagram2D).PointToDiagram(e.Location);
                    _vModel.CreateMenuItem(dxRightClickMenu, chartControl.CalcHitInfo(e.Location, true), new Vector(pt.NumericalArgument, pt.NumericalValue));

                    if (dxRightClickMenu.ItemLinks.Count != 0)
                        dxRightClickMenu.ShowPopup(this.ChartControl_CurveEdit.PointToScreen(e.Location));
                    #endregion
                }

                else
                {
                    ControlPointSeries.ToolTipEnabled = DevExpress.Utils.DefaultBoolean.True;
                    if (_vModel.ViewController.EditMode == GraphicEditMode.SeleceNodeMode)
                    {
                        UpdateFocusNode(true);
                    }
                    else if (_vModel.ViewController.EditMode == GraphicEditMode.InsertNodeMode)
                    {
                        DiagramCoordinates coordinates = (_curveDiagram as XYDiagram2D).PointToDiagram(e.Location);
                        _vModel.InsertNodeControlPointAt(new Vector(coordinates.NumericalArgument, coordinates.NumericalValue));
                    }
                    else if (_vModel.ViewController.EditMode == GraphicEditMode.InsertLineMode)
                    {
                        DiagramCoordinates coordinates = (_curveDiagram as XYDiagram2D).PointToDiagram(e.Location);
                        _vModel.InsertALine(new Vector(coordinates.NumericalArgument, coordinates.NumericalValue));
                    }
                    else if (_vModel.ViewController.EditMode == GraphicEditMode.RemoveNodeMode)
                    {
                        hitInfo = chartControl.CalcHitInfo(e.Location, true);
                        if (hitInfo.SeriesPoint != null)
                        {
                            _vModel.RemoveSelectNode(hitInfo.SeriesPoint.Tag);
                        }
                    }
                    else if (_vModel.ViewController.EditMode == GraphicEditMode.AddTappetMode)
                    {
                        DiagramCoordinates coordinates = (_curveDiagram as XYDiagram2D).PointToDiagram(e.Location);
                        _vModel.AddNodeTappetData(new Vector(coordinates.NumericalArgument, coordinates.NumericalValue));
                    }
                }
            }
            catch (Exception ex)
            {
                if (SystemSettingECam.IsForEngineerDebuging == true)
                {
                    DisplayTool.MessageBox(MethodBase.GetCurrentMethod().Name + ": " + ex.Message,
                                           ResourceGeneral.Warning,
                                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary> 滑鼠移出 的 Event Handler </summary>
        private void ChartControl_CurveEdit_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.Default;
                hitInfo = null;

                if (this.ChartControl_CurveEdit.CrosshairEnabled == DevExpress.Utils.DefaultBoolean.True)
                    this.ChartControl_CurveEdit.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.False;
                _vModel?.EnabledUndoRedoRecording();
            }
            catch (Exception ex)
            {
                if (SystemSettingECam.IsForEngineerDebuging == true)
                {
                    DisplayTool.MessageBox(MethodBase.GetCurrentMethod().Name + ": " + ex.Message,
                                           ResourceGeneral.Warning,
                                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary> 滑鼠放開 的 Event Handler </summary>
        private void ChartControl_CurveEdit_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            this.Cursor = Cursors.Default;
            if (_vModel != null)
            {
                // To notify UI that the focused node is already moved, and be utilized to GraphicUndoRedo
                if (hitInfo != null && hitInfo.SeriesPoint != null && hitInfo.SeriesPoint.Tag != null)
                    _vModel.SelectNodeMoved(hitInfo.SeriesPoint.Tag);
            }

            hitInfo = null;

            if (this.ChartControl_CurveEdit.CrosshairEnabled == DevExpress.Utils.DefaultBoolean.True)
                this.ChartControl_CurveEdit.CrosshairEnabled = DevExpress.Utils.DefaultBoolean.False;
            _vModel?.EnabledUndoRedoRecording();
        }

        /// <summary> 滑鼠移動 的 Event Handler </summary>
        private void ChartControl_CurveEdit_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // 用於計算顯示 X、Y 點座標
            MouseMoveLocation = e.Location;

            #region edit mode , update Cursor
            if (_vModel == null)
                return;

            var cHitinfo = ChartControl_CurveEdit.CalcHitInfo(e.Location, true);

            if (_vModel.ViewController.EditMode != GraphicEditMode.SeleceNodeMode ||
                cHitinfo == null || !cHitinfo.InChart || !cHitinfo.InDiagram || cHitinfo.SeriesPoint == null)
            {
                if (_vModel.ViewController.EditMode == GraphicEditMode.InsertNodeMode ||
                    _vModel.ViewController.EditMode == GraphicEditMode.RemoveNodeMode ||
                    _vModel.ViewController.EditMode == GraphicEditMode.InsertLineMode ||
                    _vModel.ViewController.EditMode == GraphicEditMode.AddTappetMode
                    )
                {
                    this.Cursor = Cursors.Cross;
                }
            }
            #endregion
        }
        #endregion

        #region ECam Custom paint on chart control

        /// <summary> ChartControl_CurveEdit 繪圖事件- 鼠標移動後就會執行，使用 UserControl 做雙緩衝，預防圖表閃爍。 </summary>
        private void ChartControl_CurveEdit_CustomPaint(object sender, CustomPaintEventArgs e)  // 刷新圖表執行
        {
            if (!(e is DevExpress.XtraCharts.DXCustomPaintEventArgs g) || _vModel == null) return;

            ChartControl chart = ChartControl_CurveEdit;

            if (_vModel.IsShowMaxMinValue && (_vModel.CurvePointList != null) && _vModel.CurvePointList.Count > 0)  // It picks various ranges for showing MaxMinValue
            {
                var q1 = (from p1 in _vModel.CurvePointList orderby p1.Y select p1);
                Vector p2Min = q1.First<Vector>(); // first one is min value
                Vector p2Max = q1.Last<Vector>();  // last one is max value
                DrawAnnotation(e, p2Min, Color.Black, false); // Slave min value, draw value
                DrawAnnotation(e, p2Max, Color.Black, true);  // Slave max value, draw value
            }

            if (!_vModel.IsCurveEditable)
                return;

            if (_vModel.IsSupportTappetPoint && _vModel.TappetGroupList != null)
            {
                #region Draw Tappet Series Placement
                foreach (VM_ChartTappetGroup tpGroup in _vModel.TappetGroupList)
                {
                    if (tpGroup.IsShown)
                    {
                        foreach (VM_ChartSeriesTappetPoint objGroupPoint in tpGroup.SeriesPointList)
                        {
                            if (objGroupPoint == null) continue;

                            VM_ChartSeriesTappetPoint series = objGroupPoint;
                            ControlCoordinates point = (_curveDiagram as XYDiagram2D).DiagramToPoint(series.NodeTpData.TappetData.MasterPosition, series.NodeTpData.TappetData.SlavePosition);
                            ChartHitInfo info = chart.CalcHitInfo(point.Point, true);
                            if (info.InChart)
                            {
                                var p = new System.Drawing.Point(point.Point.X, point.Point.Y);
                                p.X -= 16;
                                p.Y -= 16;
                                g.Cache.DrawImage(GetCurrentTappetArrowImage(series.NodeTpData.TappetData), p);
                            }
                        }
                    }
                }
                #endregion
            }

            #region draw FocusPosition 
            if (_vModel.CpFocusNode != null)
            {
                NodeControlPoint cp = _vModel.CpFocusNode as NodeControlPoint;
                if (cp != null)
                {
                    DrawFocusNodeControlPoint(e, cp);
                }
            }

            if (_vModel.TpFocusNode != null)
            {
                NodeTappetData tpd = _vModel.TpFocusNode as NodeTappetData;
                if (tpd != null)
                {
                    DrawFocusNodeTappetData(e, tpd);
                }
            }
            #endregion
        }

        /// <summary> 繪製 Max 與 Min 最值點 </summary>
        private void DrawAnnotation(CustomPaintEventArgs e, Vector p, Color c, bool isUpper)
        {
            if (!(e is DXCustomPaintEventArgs g) || _vModel == null) return;

            ChartControl chart = ChartControl_CurveEdit;

            //確認畫圖座標點是否已在 chartControl 區範圍內
            ControlCoordinates cctPoint = (_curveDiagram as XYDiagram2D).DiagramToPoint(p.X, p.Y);
            ChartHitInfo info = chart.CalcHitInfo(cctPoint.Point, true);

            if (info.InChart)
            {
                var point = new System.Drawing.Point(cctPoint.Point.X, cctPoint.Point.Y);

                string s = string.Empty;

                var text_YAxis_NumericOptions = "0.000";
                if (p.Y <= 0.01)                       // 顯示小數點後第 3 位數字
                    s = p.Y.ToString(text_YAxis_NumericOptions + "e+0");
                else
                    s = p.Y.ToString(text_YAxis_NumericOptions);

                SizeF strSize;
                strSize = new SizeF();
                strSize = e.Graphics.MeasureString(s, this.Font);

                // 置中顯示
                var realPoint = new System.Drawing.Point(point.X, point.Y);
                realPoint.X -= (int)(strSize.Width * 0.5);
                // 是否在 chartControl 圖表內側
                realPoint.Y = isUpper ? realPoint.Y - (int)strSize.Height - 4 : realPoint.Y + 4;

                // 是否超過圖表範圍右側邊界
                if ((realPoint.X + (strSize.Width * 1.0)) > ((DevExpress.Charts.Native.IDiagram)chart.Diagram).ChartBounds.Right)
                {
                    realPoint.X -= (int)(strSize.Width * 0.5);
                }
                // 是否超過圖表範圍左側邊界
                if ((realPoint.X + (strSize.Width * 1.0)) < ((DevExpress.Charts.Native.IDiagram)chart.Diagram).ChartBounds.Left)
                {
                    realPoint.X += (int)(strSize.Width * 0.5);
                }

                SolidBrush solidBrush = new SolidBrush(c);
                g.Cache.DrawString(s, this.Font, solidBrush, realPoint);
            }
        }

        /// <summary> 依據 VM_ChartSeriesTappetPoint 得到對應的 TappetData </summary>
        private Image GetCurrentTappetArrowImage(TappetData tptData)
        {
            Image forwardImg, reverseImg;
            forwardImg = reverseImg = ResourceComponentECamUIMsg.no_arrow_16x16;

            if (tptData.PassInPositiveDirection == TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetOn)
            {
                forwardImg = ResourceComponentECamUIMsg.positive_on_16x16;
            }
            else if (tptData.PassInPositiveDirection == TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetOff)
            {
                forwardImg = ResourceComponentECamUIMsg.positive_off_16x16;
            }
            else if (tptData.PassInPositiveDirection == TappetPoint.TappetTypeCollection.ECamTappetPassPositiveDirection.TappetInvert)
            {
                forwardImg = ResourceComponentECamUIMsg.positive_invert_16x16;
            }

            if (tptData.PassInNegativeDirection == TappetPoint.TappetTypeCollection.ECamTappetPassNegativeDirection.TappetOff)
            {
                reverseImg = ResourceComponentECamUIMsg.negative_off_16x16;
            }
            else if (tptData.PassInNegativeDirection == TappetPoint.TappetTypeCollection.ECamTappetPassNegativeDirection.TappetOn)
            {
                reverseImg = ResourceComponentECamUIMsg.negative_on_16x16;
            }
            else if (tptData.PassInNegativeDirection == TappetPoint.TappetTypeCollection.ECamTappetPassNegativeDirection.TappetInvert)
            {
                reverseImg = ResourceComponentECamUIMsg.negative_invert_16x16;
            }

            return ImageUtils.ImageMergeWithTransparency(forwardImg, reverseImg);
        }
        #endregion

        /// <summary> 設定 ChartControl_CurveEdit 軸顯示範圍
        /// [關閉時不會觸發由外部自動指定的最大最小值(A軸,V軸),因而需要自定義範圍]</summary>
        private void UpdateChartAxisXRange(double axisXMin, double axisXMax)
        {
            if (_vModel == null) return;

            //固定X軸顯示範圍 (含A軸極限邊界點寬度)         
            _curveDiagram?.AxisX.WholeRange.SetMinMaxValues(axisXMin, axisXMax);

            // 在圖表邊界外的寬度 Deflaut:不固定逾度 (5% of range)
            double sideMarginsValue = (axisXMax - axisXMin) / 100;
            if (sideMarginsValue < 0.01)
            {
                sideMarginsValue = 8;
            }
            _curveDiagram.AxisX.WholeRange.SideMarginsValue = sideMarginsValue;


            // 設定橫軸座標顯示間距與數量 Deflaut:中央選項 6 (X Axis : 6 Scale) 
            // （中央選項）不固定細部座標間距,有架設自行設定值 0.5 (6 個座標)
            NumericScaleOptions axisXnumericScaleOption = _curveDiagram.AxisX.NumericScaleOptions;
            axisXnumericScaleOption.AutoGrid = false;

            double customGridAlignment = (axisXMax - axisXMin) / 9;
            if (customGridAlignment > 1)
            {
                customGridAlignment = Math.Round(customGridAlignment, 0, MidpointRounding.AwayFromZero);
            }

            axisXnumericScaleOption.CustomGridAlignment = customGridAlignment;
            axisXnumericScaleOption.GridAlignment = NumericGridAlignment.Custom;
            axisXnumericScaleOption.GridOffset = 0;
            axisXnumericScaleOption.GridSpacing = 0.5;

            axisXnumericScaleOption.ScaleMode = ScaleMode.Manual;
        }


        /// <summary> 設定 ChartControl_CurveEdit 軸顯示範圍
        /// [關閉時不會觸發由外部自動指定的最大最小值(A軸,V軸),因而需要自定義範圍]</summary>
        private void UpdateChartAxisYRange(double axisYMin, double axisYMax)
        {
            if (_vModel == null) return;

            // 固定Y軸顯示範圍 (含極限邊界點寬度)  
            _curveDiagram.Margins.Left = 95; // Set Chart margins
            if (!_vModel.IsCurveEditable)
                return;
            //固定Y軸顯示範圍
            _curveDiagram.AxisY.WholeRange.SetMinMaxValues(axisYMin, axisYMax);
            //在圖表邊界外的寬度
            _curveDiagram.AxisY.WholeRange.AutoSideMargins = false;
            _curveDiagram.AxisY.WholeRange.SideMarginsValue = (axisYMax - axisYMin) / 20;

            // 設定縱軸座標數量
            NumericScaleOptions axisXnumericScaleOption = _curveDiagram.AxisY.NumericScaleOptions;
            axisXnumericScaleOption.AutoGrid = false;

            double customGridAlignment = (axisYMax - axisYMin) / 6;
            if (customGridAlignment > 1)
            {
                customGridAlignment = Math.Round(customGridAlignment, 0, MidpointRounding.AwayFromZero);
            }

            axisXnumericScaleOption.CustomGridAlignment = customGridAlignment;
            axisXnumericScaleOption.GridAlignment = NumericGridAlignment.Custom;
            axisXnumericScaleOption.GridOffset = 0;
            axisXnumericScaleOption.GridSpacing = 0.5;
        }

        /// <summary> 設定 ChartControl_CurveEdit 軸顯示範圍
        /// [關閉時不會觸發由外部自動指定的最大最小值(A軸,V軸),因而需要自定義範圍]</summary>
        private void UpdateChartAxisXYRange(double axisXMin, double axisXMax, double axisYMin, double axisYMax)
        {
            UpdateChartAxisXRange(axisXMin, axisXMax);
            UpdateChartAxisYRange(axisYMin, axisYMax);
        }

        #region Key Press

        /// <summary> 鍵盤點下 的 Event Handler </summary>
        private void ChartControl_CurveEdit_KeyDown(object sender, KeyEventArgs e)
        {
            if (_vModel == null || !_vModel.IsCurveEditable || !_vModel.ViewController.CanEdit)
                return;

            if (e.KeyCode == Keys.Escape)
            {
                _vModel.ViewController.EditMode = GraphicEditMode.SeleceNodeMode;
                this.Cursor = Cursors.Default;
                return;
            }
            if (e.KeyCode == Keys.Delete || e.KeyCode == Keys.D)
            {
                if (_vModel.CpFocusNode != null)
                {
                    _vModel.ViewController.EditMode = GraphicEditMode.RemoveNodeMode;
                    _vModel.RemoveSelectNode(_vModel.CpFocusNode);
                }
                else if (_vModel.TpFocusNode != null)
                {
                    _vModel.ViewController.EditMode = GraphicEditMode.RemoveNodeMode;
                    _vModel.RemoveSelectNode(_vModel.TpFocusNode);
                }
                this.Cursor = Cursors.Cross;
                return;
            }

            if (e.KeyCode == Keys.C)
            {
                DiagramCoordinates coordinates = (_curveDiagram as XYDiagram2D).PointToDiagram(MouseMoveLocation);
                _vModel.InsertNodeControlPointAt(new Vector(coordinates.NumericalArgument, coordinates.NumericalValue));
                _vModel.ViewController.EditMode = GraphicEditMode.InsertNodeMode;
                this.Cursor = Cursors.Cross;
                return;
            }

            if (e.KeyCode == Keys.L)
            {
                DiagramCoordinates coordinates = (_curveDiagram as XYDiagram2D).PointToDiagram(MouseMoveLocation);
                _vModel.InsertALine(new Vector(coordinates.NumericalArgument, coordinates.NumericalValue));
                _vModel.ViewController.EditMode = GraphicEditMode.InsertLineMode;
                this.Cursor = Cursors.Cross;
                return;
            }

            if (e.KeyCode == Keys.T)
            {
                if (!_vModel.IsSupportTappetPoint) return;

                DiagramCoordinates coordinates = (_curveDiagram as XYDiagram2D).PointToDiagram(MouseMoveLocation);
                _vModel.AddNodeTappetData(new Vector(coordinates.NumericalArgument, coordinates.NumericalValue));
                _vModel.ViewController.EditMode = GraphicEditMode.AddTappetMode;
                this.Cursor = Cursors.Cross;
                return;
            }
        }
        #endregion

        #region Focus Node

        /// <summary> Draw FocusNodeControlPoint circle </summary>
        private void DrawFocusNodeControlPoint(CustomPaintEventArgs e, NodeControlPoint nodeCp)
        {
            try
            {
                if (!(e is DXCustomPaintEventArgs g))
                    return;

                //確認畫圖座標點是否已在 chartControl 區範圍內
                ControlCoordinates point = (_curveDiagram as XYDiagram2D).DiagramToPoint(nodeCp.ControlPoint.MasterPosition, nodeCp.ControlPoint.SlavePosition);

                var p = new System.Drawing.Point(point.Point.X, point.Point.Y);
                int diaSize2 = 6;
                int diaLength2 = diaSize2 * 2;
                Rectangle rect = new Rectangle(p.X - diaSize2, p.Y - diaSize2, diaLength2, diaLength2);
                Pen myBlackPen = new Pen(Color.Black, 3);
                g.Cache.DrawEllipse(myBlackPen, rect);
            }
            catch (Exception ex)
            {
                if (SystemSettingECam.IsForEngineerDebuging == true)
                {
                    DisplayTool.MessageBox(MethodBase.GetCurrentMethod().Name + ": " + ex.Message,
                                           ResourceGeneral.Warning,
                                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary> Draw FocusNodeTappetData circle </summary>
        private void DrawFocusNodeTappetData(CustomPaintEventArgs e, NodeTappetData nodeTp)
        {
            try
            {
                if (!(e is DXCustomPaintEventArgs g))
                    return;

                //確認畫圖座標點是否已在 chartControl 區範圍內
                ControlCoordinates point = (_curveDiagram as XYDiagram2D).DiagramToPoint(nodeTp.TappetData.MasterPosition, nodeTp.TappetData.SlavePosition);

                var p = new System.Drawing.Point(point.Point.X, point.Point.Y);
                int diaSize = 6;
                int diaLength = diaSize * 2;
                Rectangle rect = new Rectangle(p.X - diaSize, p.Y - diaSize, diaLength, diaLength);

                if (nodeTp.SuperManager != null)
                {
                    Color c = nodeTp.SuperManager.ShownColor;
                    g.Cache.FillRectangle(c, rect);
                    g.Cache.DrawRectangle(rect, Color.Black, 3);
                }
                else
                {
                    g.Cache.FillRectangle(Color.DeepSkyBlue, rect);
                }
            }
            catch (Exception ex)
            {
                if (SystemSettingECam.IsForEngineerDebuging == true)
                {
                    DisplayTool.MessageBox(MethodBase.GetCurrentMethod().Name + ": " + ex.Message,
                                           ResourceGeneral.Warning,
                                           MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        #endregion

        private void XtraUserControl_EditCurveGraphic_Resize(object sender, EventArgs e)
        {
            if (_vModel == null)
                return;

            _vModel.ChartHeight = this.Height;
        }

        /// <summary> 控制 Y 軸輔行線條條數最小值與最大值的顯示</summary>
        private void ChartControl_CurveEdit_CustomDrawAxisLabel(object sender, CustomDrawAxisLabelEventArgs e)
        {
            // Get the edited Y axis.
            AxisY axisY = e.Item.Axis as AxisY;

            if (axisY != null)
            {
                //格式設定
                bool chk1 = double.TryParse(e.Item.Text, out double nowValue);
                bool chk2 = double.TryParse($"{axisY.WholeRange.MinValue}", out double minValue);
                bool chk3 = double.TryParse($"{axisY.WholeRange.MaxValue}", out double maxValue);

                if (chk1 && chk2 && chk3)
                {
                    var text_YAxis_NumericOptions = "0.000";
                    if (Math.Abs(maxValue - minValue) < 0.001f)
                        text_YAxis_NumericOptions = "0.000e+0";
                    double nowDif = (maxValue - minValue) / 20.0;

                    if (Math.Abs(nowValue - minValue) < nowDif)
                    {
                        e.Item.Text = minValue.ToString(text_YAxis_NumericOptions);
                    }

                    if (Math.Abs(nowValue - maxValue) < nowDif)
                    {
                        e.Item.Text = maxValue.ToString(text_YAxis_NumericOptions);
                    }
                }
            }
        }

        #region Initialize Warning Limit Lines
        private void InitializeLimitLines()
        {
            if (_vModel == null) return;
            _lowerLimitLine = GenerateLimitValueLine(Color.Red, _vModel.WarningLowerLimit);
            _upperLimitLine = GenerateLimitValueLine(Color.Red, _vModel.WarningtUpperLimit);
            _curveDiagram.AxisY.ConstantLines.AddRange(new ConstantLine[] { _lowerLimitLine, _upperLimitLine });
            SetLimitLinesProperties();
        }
        private void SetLimitLinesProperties()
        {
            if (_vModel == null || _lowerLimitLine == null || _upperLimitLine == null) return;
            if (!_vModel.ViewController.IsShowLimitLine || _vModel.WarningLowerLimit >= _vModel.WarningtUpperLimit)
            {
                _lowerLimitLine.Visible = _upperLimitLine.Visible = false;
                return;
            }

            _lowerLimitLine.Visible = _upperLimitLine.Visible = _vModel.ViewController.IsShowLimitLine;
            _lowerLimitLine.AxisValue = _vModel.WarningLowerLimit;
            _upperLimitLine.AxisValue = _vModel.WarningtUpperLimit;
        }

        private ConstantLine GenerateLimitValueLine(Color color, double value)
        {
            return new ConstantLine(string.Empty, value)
            {
                Color = color,
                Visible = false,
                LineStyle = { DashStyle = DevExpress.XtraCharts.DashStyle.Dash, Thickness = 1 }
            };
        }
        #endregion
        private void ViewController_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_vModel == null) return;
            if (e.PropertyName == nameof(_vModel.ViewController.IsShowWarningArea))
            {
                WarningAreaSeries.Visible = _vModel.ViewController.IsShowWarningArea;
            }
            else if (e.PropertyName == nameof(_vModel.ViewController.IsShowLimitLine))
            {
                SetLimitLinesProperties();
            }
        }
    }
}
