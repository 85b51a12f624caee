namespace PelreLin.Component.Motion.ECam.UI
{
    partial class XtraUserControl_EditCurveGraphic
    {
        /// <summary> 設計工具所需的變數。 </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 清除任何使用中的資源。 </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_EditCurveGraphic));
            DevExpress.XtraCharts.TextAnnotation textAnnotation1 = new DevExpress.XtraCharts.TextAnnotation();
            DevExpress.XtraCharts.ChartAnchorPoint chartAnchorPoint1 = new DevExpress.XtraCharts.ChartAnchorPoint();
            DevExpress.XtraCharts.FreePosition freePosition1 = new DevExpress.XtraCharts.FreePosition();
            DevExpress.XtraCharts.TextAnnotation textAnnotation2 = new DevExpress.XtraCharts.TextAnnotation();
            DevExpress.XtraCharts.ChartAnchorPoint chartAnchorPoint2 = new DevExpress.XtraCharts.ChartAnchorPoint();
            DevExpress.XtraCharts.FreePosition freePosition2 = new DevExpress.XtraCharts.FreePosition();
            DevExpress.XtraCharts.XYDiagram xyDiagram1 = new DevExpress.XtraCharts.XYDiagram();
            DevExpress.XtraCharts.Series series1 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.LineSeriesView lineSeriesView1 = new DevExpress.XtraCharts.LineSeriesView();
            DevExpress.XtraCharts.XYSeriesUnwindAnimation xySeriesUnwindAnimation1 = new DevExpress.XtraCharts.XYSeriesUnwindAnimation();
            DevExpress.XtraCharts.Series series2 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.LineSeriesView lineSeriesView2 = new DevExpress.XtraCharts.LineSeriesView();
            DevExpress.XtraCharts.Series series3 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.LineSeriesView lineSeriesView3 = new DevExpress.XtraCharts.LineSeriesView();
            DevExpress.XtraCharts.XYMarkerWidenAnimation xyMarkerWidenAnimation1 = new DevExpress.XtraCharts.XYMarkerWidenAnimation();
            DevExpress.XtraCharts.Series series4 = new DevExpress.XtraCharts.Series();
            DevExpress.XtraCharts.PointSeriesView pointSeriesView1 = new DevExpress.XtraCharts.PointSeriesView();
            DevExpress.XtraCharts.XYMarkerWidenAnimation xyMarkerWidenAnimation2 = new DevExpress.XtraCharts.XYMarkerWidenAnimation();
            DevExpress.XtraCharts.ChartTitle chartTitle1 = new DevExpress.XtraCharts.ChartTitle();
            DevExpress.XtraCharts.ChartTitle chartTitle2 = new DevExpress.XtraCharts.ChartTitle();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.ChartControl_CurveEdit = new DevExpress.XtraCharts.ChartControl();
            this.BarManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ChartControl_CurveEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textAnnotation1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(textAnnotation2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(lineSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(lineSeriesView2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(lineSeriesView3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(series4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(pointSeriesView1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.BarManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.ChartControl_CurveEdit, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ChartControl_CurveEdit
            // 
            textAnnotation1.AnchorPoint = chartAnchorPoint1;
            textAnnotation1.AutoHeight = true;
            textAnnotation1.AutoWidth = true;
            textAnnotation1.Border.Color = System.Drawing.Color.Black;
            textAnnotation1.EnableAntialiasing = DevExpress.Utils.DefaultBoolean.False;
            textAnnotation1.Name = "MaxSlavePosition";
            textAnnotation1.ShapeFillet = 1;
            freePosition1.InnerIndents.Left = 51;
            freePosition1.InnerIndents.Top = 33;
            textAnnotation1.ShapePosition = freePosition1;
            resources.ApplyResources(textAnnotation1, "textAnnotation1");
            textAnnotation1.Visible = false;
            textAnnotation2.AnchorPoint = chartAnchorPoint2;
            textAnnotation2.AutoHeight = true;
            textAnnotation2.AutoWidth = true;
            textAnnotation2.Border.Color = System.Drawing.Color.Black;
            textAnnotation2.Name = "MinSlavePosition";
            freePosition2.InnerIndents.Left = 17;
            freePosition2.InnerIndents.Top = 84;
            textAnnotation2.ShapePosition = freePosition2;
            resources.ApplyResources(textAnnotation2, "textAnnotation2");
            textAnnotation2.Visible = false;
            this.ChartControl_CurveEdit.AnnotationRepository.AddRange(new DevExpress.XtraCharts.Annotation[] {
            textAnnotation1,
            textAnnotation2});
            this.ChartControl_CurveEdit.AutoLayout = false;
            xyDiagram1.AxisX.GridLines.LineStyle.DashStyle = DevExpress.XtraCharts.DashStyle.Dash;
            xyDiagram1.AxisX.GridLines.Visible = true;
            xyDiagram1.AxisX.Label.MaxLineCount = 20;
            xyDiagram1.AxisX.MinorCount = 1;
            xyDiagram1.AxisX.NumericScaleOptions.AutoGrid = false;
            xyDiagram1.AxisX.NumericScaleOptions.GridSpacing = 2D;
            xyDiagram1.AxisX.Tickmarks.Length = 2;
            xyDiagram1.AxisX.Visibility = DevExpress.Utils.DefaultBoolean.False;
            xyDiagram1.AxisX.VisibleInPanesSerializable = "-1";
            xyDiagram1.AxisX.VisualRange.Auto = false;
            xyDiagram1.AxisX.VisualRange.AutoSideMargins = false;
            xyDiagram1.AxisX.VisualRange.EndSideMargin = 0D;
            xyDiagram1.AxisX.VisualRange.MaxValueSerializable = "9";
            xyDiagram1.AxisX.VisualRange.MinValueSerializable = "0";
            xyDiagram1.AxisX.VisualRange.StartSideMargin = 0D;
            xyDiagram1.AxisY.Label.TextPattern = "{V:0.000}";
            xyDiagram1.AxisY.MinorCount = 1;
            xyDiagram1.AxisY.VisibleInPanesSerializable = "-1";
            xyDiagram1.Margins.Bottom = 3;
            xyDiagram1.Margins.Left = 3;
            xyDiagram1.Margins.Right = 3;
            xyDiagram1.Margins.Top = 3;
            xyDiagram1.PaneLayout.AutoLayoutMode = DevExpress.XtraCharts.PaneAutoLayoutMode.Grid;
            this.ChartControl_CurveEdit.Diagram = xyDiagram1;
            resources.ApplyResources(this.ChartControl_CurveEdit, "ChartControl_CurveEdit");
            this.ChartControl_CurveEdit.Legend.MarkerSize = new System.Drawing.Size(5, 5);
            this.ChartControl_CurveEdit.Legend.Name = "Default Legend";
            this.ChartControl_CurveEdit.Legend.Visibility = DevExpress.Utils.DefaultBoolean.True;
            this.ChartControl_CurveEdit.Name = "ChartControl_CurveEdit";
            resources.ApplyResources(series1, "series1");
            lineSeriesView1.Color = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            lineSeriesView1.LineStyle.Thickness = 1;
            lineSeriesView1.MarkerVisibility = DevExpress.Utils.DefaultBoolean.True;
            xySeriesUnwindAnimation1.Enabled = false;
            lineSeriesView1.SeriesAnimation = xySeriesUnwindAnimation1;
            lineSeriesView1.Shadow.Size = 1;
            series1.View = lineSeriesView1;
            resources.ApplyResources(series2, "series2");
            series2.View = lineSeriesView2;
            resources.ApplyResources(series3, "series3");
            lineSeriesView3.Color = System.Drawing.Color.FromArgb(((int)(((byte)(89)))), ((int)(((byte)(89)))), ((int)(((byte)(89)))));
            lineSeriesView3.ColorEach = true;
            lineSeriesView3.LineMarkerOptions.BorderColor = System.Drawing.Color.Black;
            lineSeriesView3.LineMarkerOptions.Color = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            lineSeriesView3.LineMarkerOptions.Kind = DevExpress.XtraCharts.MarkerKind.Square;
            lineSeriesView3.LineMarkerOptions.Size = 6;
            lineSeriesView3.LineStyle.Thickness = 1;
            lineSeriesView3.MarkerVisibility = DevExpress.Utils.DefaultBoolean.False;
            xyMarkerWidenAnimation1.Enabled = false;
            lineSeriesView3.SeriesPointAnimation = xyMarkerWidenAnimation1;
            series3.View = lineSeriesView3;
            resources.ApplyResources(series4, "series4");
            pointSeriesView1.Color = System.Drawing.Color.Red;
            pointSeriesView1.PointMarkerOptions.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            xyMarkerWidenAnimation2.Duration = System.TimeSpan.Parse("00:00:00.0020000");
            xyMarkerWidenAnimation2.Enabled = false;
            pointSeriesView1.SeriesPointAnimation = xyMarkerWidenAnimation2;
            pointSeriesView1.Shadow.Size = 1;
            series4.View = pointSeriesView1;
            this.ChartControl_CurveEdit.SeriesSerializable = new DevExpress.XtraCharts.Series[] {
            series1,
            series2,
            series3,
            series4};
            chartTitle1.Dock = DevExpress.XtraCharts.ChartTitleDockStyle.Left;
            resources.ApplyResources(chartTitle1, "chartTitle1");
            chartTitle1.Indent = 0;
            chartTitle2.Dock = DevExpress.XtraCharts.ChartTitleDockStyle.Bottom;
            resources.ApplyResources(chartTitle2, "chartTitle2");
            chartTitle2.Indent = 0;
            this.ChartControl_CurveEdit.Titles.AddRange(new DevExpress.XtraCharts.ChartTitle[] {
            chartTitle1,
            chartTitle2});
            this.ChartControl_CurveEdit.ObjectHotTracked += new DevExpress.XtraCharts.HotTrackEventHandler(this.ChartControl_CurveEdit_ObjectHotTracked);
            this.ChartControl_CurveEdit.CustomDrawAxisLabel += new DevExpress.XtraCharts.CustomDrawAxisLabelEventHandler(this.ChartControl_CurveEdit_CustomDrawAxisLabel);
            this.ChartControl_CurveEdit.CustomPaint += new DevExpress.XtraCharts.CustomPaintEventHandler(this.ChartControl_CurveEdit_CustomPaint);
            this.ChartControl_CurveEdit.KeyDown += new System.Windows.Forms.KeyEventHandler(this.ChartControl_CurveEdit_KeyDown);
            this.ChartControl_CurveEdit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ChartControl_CurveEdit_MouseDown);
            this.ChartControl_CurveEdit.MouseLeave += new System.EventHandler(this.ChartControl_CurveEdit_MouseLeave);
            this.ChartControl_CurveEdit.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ChartControl_CurveEdit_MouseMove);
            this.ChartControl_CurveEdit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ChartControl_CurveEdit_MouseUp);
            // 
            // BarManager1
            // 
            this.BarManager1.DockControls.Add(this.barDockControlTop);
            this.BarManager1.DockControls.Add(this.barDockControlBottom);
            this.BarManager1.DockControls.Add(this.barDockControlLeft);
            this.BarManager1.DockControls.Add(this.barDockControlRight);
            this.BarManager1.Form = this;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.BarManager1;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.BarManager1;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.BarManager1;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.BarManager1;
            // 
            // XtraUserControl_EditCurveGraphic
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "XtraUserControl_EditCurveGraphic";
            this.Resize += new System.EventHandler(this.XtraUserControl_EditCurveGraphic_Resize);
            this.tableLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(textAnnotation1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(textAnnotation2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(xyDiagram1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(lineSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(lineSeriesView2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(lineSeriesView3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(pointSeriesView1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(series4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ChartControl_CurveEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.BarManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraCharts.ChartControl ChartControl_CurveEdit;
        private DevExpress.XtraBars.BarManager BarManager1;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
    }
}
