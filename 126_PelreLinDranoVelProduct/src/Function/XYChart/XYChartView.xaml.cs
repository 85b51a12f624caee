/*
 * A WPF user control that hosts a chart canvas from ViewService and places it in the top-left cell
 * of the grid declared in XAML. The constructor sets up a linear X axis and a single linear Y
 * axis, each auto-ranging to the data's minimum and maximum. SetCanvasTitle renames the X axis and
 * every Y axis and stores the titles. Dispose releases the canvas and clears the field, so any
 * later title call does nothing.
 */
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Service;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.XYChart
{
    /// <summary>
    /// XYChartView.xaml 的交互逻辑
    /// </summary>
    public partial class XYChartView : UserControl, IDisposable
    {
        private ICanvasControl canvasControl;

        /// <summary>
        /// Number of Y axes requested when iniYAxis runs in multi-axis mode; the constructor
        /// default is 1.
        /// </summary>
        private int channelNumber;

        private string xAxisTitle = "Value";

        private string yAxisTitle = "Value";

        public XYChartView(int channelNumber = 1)
        {
            InitializeComponent();

            this.channelNumber = channelNumber;

            this.canvasControl = ViewService.CreateView();

            this.canvasControl.XAxisType = AxisType.LinearAxis;
            this.canvasControl.XAxisControl.AxisAutoRangeType = AutoRangeType.MinAndMaxValue;
            this.canvasControl.XAxisControl.Title = xAxisTitle;

            iniYAxis(false);

            FrameworkElement control = this.canvasControl as FrameworkElement;

            grid.Children.Add(control);

            Grid.SetRow(control, 0);
            Grid.SetColumn(control, 0);
        }

        private void iniYAxis(bool isMultiAxis)
        {
            this.canvasControl.YAxisType = AxisType.LinearAxis;  
           
            if (isMultiAxis)
            {
                // YAxisNumber is set before the loop, so the loop then styles every axis in
                // YAxesControl; for example, channelNumber 3 should give three auto-ranged axes
                // titled yAxisTitle.
                canvasControl.YAxisNumber = channelNumber;
                for(int i = 0;i < this.canvasControl.YAxesControl.Count();i++)
                {
                    this.canvasControl.YAxesControl[i].AxisAutoRangeType = AutoRangeType.MinAndMaxValue;
                    this.canvasControl.YAxesControl[i].Title = yAxisTitle;
                }
            }
            else
            {
                // Single-axis mode styles only the first Y axis, so at least one axis must already
                // exist.
                canvasControl.YAxesControl[0].AxisAutoRangeType = AutoRangeType.MinAndMaxValue;
                canvasControl.YAxesControl[0].Title = yAxisTitle;
            }

            this.canvasControl.IsMultiYAxis = isMultiAxis;
        }

        /// <summary>
        ///  设置Canvas坐标标题 
        /// </summary>
        public void SetCanvasTitle(string xTitle, string yTitle)
        {
            if (this.canvasControl != null && this.canvasControl.XAxisControl != null && this.canvasControl.YAxesControl != null)
            { 
                xAxisTitle = xTitle;
                yAxisTitle = yTitle;
                this.canvasControl.XAxisControl.Title = xTitle;
             
                for (int i = 0; i < this.canvasControl.YAxesControl.Count(); i++)
                {

                    this.canvasControl.YAxesControl[i].Title = yTitle;
                }
            }
        }

        ~XYChartView()
        {
            // Passing false means the finalizer frees nothing; only an explicit Dispose() call
            // releases the canvas.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.canvasControl != null)
                {
                    this.canvasControl.Dispose();
                    this.canvasControl = null;
                }
            }
        }
    }
}
