using PelreLin.DranoVel.IO;
using SciChart.Charting.Model.DataSeries;
using System;
using System.Linq;

namespace PelreLin.DIAStudio.SignalIO.DataSeriesControl
{
    /// <summary>
    /// Lets callers feed a series without knowing its generic X and Y types.
    /// </summary>
    public interface IXyDataSeriesControl: IXyDataSeries
    {
        void Append(IComparable x, IComparable y);
        void Append(IComparable[] x, IComparable[] y);
        void Insert(int index, IComparable x, IComparable y);
        void RemoveAt(int index);
    }
    /// <summary>
    /// Defines the X,Y Data for an XyRenderableSeries on a SciChartSurface.
    /// </summary> 
    /// <remarks>Components who know only about the XY nature of the data should use the IXyDataSeries interface</remarks>
    public class XyDataSeriesControl<TX, TY> : XyDataSeries<TX, TY>, IXyDataSeriesControl where TX : IComparable where TY : IComparable
    {
        /// <summary>
        /// Append Datas.
        /// </summary> 
        public void Append(IComparable[] x, IComparable[] y)
        {
            // A failed cast or length mismatch is logged and swallowed, so the batch is dropped
            // and the caller gets no exception.
            try
            {
                // Suspending updates lets the whole batch reach the chart as one redraw.
                using (this.SuspendUpdates())
                {
                    // Every element must cast to TX or TY; one bad element discards the whole
                    // batch.
                    base.Append(x.Select(xx => (TX)xx).ToList(), y.Select(yy => (TY)yy).ToList());
                }
            }
            catch (Exception e)
            {
                LogService.Error("XyDataSeriesControl, Append Data Error", e);
            }

        }
        public void Append(IComparable x, IComparable y)
        {
            // The cast throws if x is not TX or y is not TY; unlike the batch append, this is not
            // caught.
            base.Append((TX)x, (TY)y);
        }
        /// <summary>
        /// Insert data
        /// </summary> 
        public void Insert(int index, IComparable x, IComparable y)
        {
            base.Insert(index, (TX)x, (TY)y);
        }

        /// <summary>
        /// Remove data
        /// </summary> 
        public void RemoveAt(int index)
        {
            base.RemoveAt(index);
        }
    }
}
