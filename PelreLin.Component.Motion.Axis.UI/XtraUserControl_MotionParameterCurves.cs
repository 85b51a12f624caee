using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraCharts;

namespace PelreLin.Component.Motion.Axis.UI
{
    /// <summary>
    /// The simulated motion curves of an axis: velocity, acceleration and jerk while accelerating
    /// (upper row) and decelerating (lower row), drawn from the points that the view model computes
    /// for each chart's size. The view model's RefreshAllCharts redraws them.
    /// </summary>
    public class XtraUserControl_MotionParameterCurves : DevExpress.XtraEditors.XtraUserControl
    {
        private delegate void DrawChart(bool isAcc, Rectangle clRect, ref int constAccBegin, ref int constAccEnd, Range rangeAxis_X, Range rangeAxis_Y);

        private readonly ChartControl[] _charts = new ChartControl[6];
        private ViewModel_XtraUserControl_MotionParameterCurves _vModel;

        public XtraUserControl_MotionParameterCurves()
        {
            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 2 };
            for (int i = 0; i < 3; i++)
                table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / 3));
            for (int i = 0; i < 2; i++)
                table.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
            for (int i = 0; i < _charts.Length; i++)
            {
                _charts[i] = new ChartControl { Dock = DockStyle.Fill };
                var series = new Series("Curve" + i, ViewType.Line) { ArgumentDataMember = "X" };
                series.ValueDataMembers.AddRange(new[] { "Y" });
                _charts[i].Series.Add(series);
                _charts[i].SizeChanged += (sender, e) => RefreshCharts();
                table.Controls.Add(_charts[i], i % 3, i / 3);
            }
            Controls.Add(table);
        }

        public void SetModel(ViewModel_XtraUserControl_MotionParameterCurves vModel)
        {
            _vModel = vModel;
            if (_vModel == null)
                return;
            _vModel.RefreshAllCharts = RefreshCharts;
            RefreshCharts();
        }

        /// <summary>
        /// Recomputes the six curves for the present sizes of the charts and shows them.
        /// </summary>
        public void RefreshCharts()
        {
            if (_vModel == null)
                return;
            Draw(0, true, _vModel.CalDrawChart_Vel, _vModel.ChartPointsAcc_Vel);
            Draw(1, true, _vModel.CalDrawChart_Acc, _vModel.ChartPointsAcc_Acc);
            Draw(2, true, _vModel.CalDrawChart_Jerk, _vModel.ChartPointsAcc_Jerk);
            Draw(3, false, _vModel.CalDrawChart_Vel, _vModel.ChartPointsDec_Vel);
            Draw(4, false, _vModel.CalDrawChart_Acc, _vModel.ChartPointsDec_Dec);
            Draw(5, false, _vModel.CalDrawChart_Jerk, _vModel.ChartPointsDec_Jerk);
        }

        private void Draw(int index, bool isAcc, DrawChart draw, object points)
        {
            var chart = _charts[index];
            var diagram = (XYDiagram)chart.Diagram;
            int constBegin = 0, constEnd = 0;
            draw(isAcc, chart.ClientRectangle, ref constBegin, ref constEnd, diagram.AxisX.WholeRange, diagram.AxisY.WholeRange);
            chart.Series[0].DataSource = points;
        }
    }
}
