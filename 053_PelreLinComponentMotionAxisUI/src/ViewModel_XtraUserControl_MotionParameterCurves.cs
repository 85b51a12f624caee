/*
 * Turns the acceleration or deceleration phase of a motion profile into pixel-space point lists
 * for velocity, acceleration and jerk charts. Each drawing method reads time, ratio, acceleration
 * and jerk values from the MPC_ members. It splits the phase into an opening jerk ramp, a constant
 * segment and a closing ramp, then walks the chart's client width one pixel at a time and appends
 * one point per pixel to the matching collection. The private helpers convert between time and x
 * pixels and from values to y pixels. Each call also sets the X and Y axis ranges and returns the
 * pixel bounds of the constant segment through its ref arguments.
 */
namespace PelreLin.Component.Motion.Axis.UI
{
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using PelreLin.Component.Common.UI;
    using PelreLin.Component.Common.Utils;
    using DevExpress.XtraCharts;

    public abstract partial class ViewModel_XtraUserControl_MotionParameterCurves : ViewModelBase
    {
        // 建構子
        public ViewModel_XtraUserControl_MotionParameterCurves()
        {
            // The collections are created once here, and the drawing methods clear and refill
            // these same instances.
            this.ChartPointsAcc_Vel = new ObservableCollection<Point>();
            this.ChartPointsAcc_Acc = new ObservableCollection<Point>();
            this.ChartPointsAcc_Jerk = new ObservableCollection<Point>();

            this.ChartPointsDec_Vel = new ObservableCollection<Point>();
            this.ChartPointsDec_Dec = new ObservableCollection<Point>();
            this.ChartPointsDec_Jerk = new ObservableCollection<Point>();
        }

        // 通知 View 更新定位曲線圖表畫面
        public Action RefreshAllCharts { get; set; }

        // Properties
        public ObservableCollection<Point> ChartPointsAcc_Vel { get; set; }

        public ObservableCollection<Point> ChartPointsAcc_Acc { get; set; }

        public ObservableCollection<Point> ChartPointsAcc_Jerk { get; set; }

        public ObservableCollection<Point> ChartPointsDec_Vel { get; set; }

        public ObservableCollection<Point> ChartPointsDec_Dec { get; set; }

        public ObservableCollection<Point> ChartPointsDec_Jerk { get; set; }

        // 繪製速度曲線
        public virtual void CalDrawChart_Vel(bool isAcc, Rectangle clRect, ref int constAccBegin, ref int constAccEnd, Range rangeAxis_X,Range rangeAxis_Y)
        {
            double vMax = this.MPC_MaxVel;
            // isAcc chooses the acceleration-phase or deceleration-phase values and the target
            // collection, while jerk comes from MPC_AccJerk in both cases.
            double totalTime = isAcc ? this.MPC_AccTime : this.MPC_DecTime;
            byte ratio = isAcc ? this.MPC_AccRatio : this.MPC_DecRatio;
            double acc = isAcc ? this.MPC_Acc : this.MPC_Dec;
            double accJerk = this.MPC_AccJerk;
            int accBegin, xPix, yPix;
            double accEnd, x, y, x2, y2, y3;
            var chartPoints = isAcc ? this.ChartPointsAcc_Vel : this.ChartPointsDec_Vel;
            // x2 is the length of each jerk ramp: the share of the phase not covered by the ratio
            // percentage, split evenly between start and end. For example, totalTime 1.0 and ratio
            // 50 give x2 = (1 - 0.5) / 2 = 0.25, so on a 200-pixel-wide client area the segments
            // end at pixels 50, 150 and 200.
            x2 = (totalTime - ratio * totalTime / 100) / 2;
            accBegin = this.XToXpix(x2, totalTime, clRect);
            // If the first ramp rounds to pixel 0 or less (for example with ratio 100, zero time
            // or zero width), nothing is drawn, and the collection and the ref bounds keep their
            // earlier values.
            if (accBegin > 0 && (!clRect.IsEmpty))
            {
                chartPoints.Clear();
                // The axes span the whole client area: x runs from 0 to its width, and y runs from
                // 0 to the pixel height of the top value, which is the full height.
                rangeAxis_X.SetMinMaxValues(0, this.XToXpix(totalTime, totalTime, clRect));
                rangeAxis_Y.SetMinMaxValues(0, this.YToYpix(vMax, vMax, clRect));
                constAccBegin = accBegin;
                // xPix is shared by the three loops, so each loop starts one pixel after the last
                // one the previous loop drew, and a boundary pixel belongs to the earlier segment.
                for (xPix = this.XToXpix(0, totalTime, clRect); xPix <= accBegin; xPix++)
                {
                    x = this.XpixToX(xPix, totalTime, clRect);
                    // During the first ramp, velocity rises from zero, or when decelerating falls
                    // from vMax, by half the jerk times the time squared.
                    if (isAcc)
                        y = 0.5 * accJerk * x * x;
                    else
                        y = vMax - 0.5 * accJerk * x * x;

                    yPix = this.YToYpix(y, vMax, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }

                accEnd = totalTime - x2;
                constAccEnd = this.XToXpix(accEnd, totalTime, clRect);
                // y2 is the velocity at the end of the first ramp, which is where the straight
                // segment starts.
                y2 = isAcc ? 0.5 * accJerk * x2 * x2 : vMax - 0.5 * accJerk * x2 * x2;
                accBegin = constAccEnd;
                for (; xPix <= accBegin; xPix++)
                {
                    x = this.XpixToX(xPix, totalTime, clRect);
                    // Between the ramps, velocity changes linearly with slope acc, with time
                    // measured from x2.
                    if (isAcc)
                        y = y2 + acc * (x - x2);
                    else
                        y = y2 - acc * (x - x2);

                    yPix = this.YToYpix(y, vMax, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }

                // y3 is the velocity at accEnd. The last loop moves its time origin to accEnd, so
                // the closing ramp starts at y3 with slope acc and is bent back by half the jerk
                // times the time squared.
                y3 = isAcc ? y2 + acc * (accEnd - x2) : y2 - acc * (accEnd - x2);
                accBegin = this.XToXpix(totalTime, totalTime, clRect);
                for (; xPix <= accBegin; xPix++)
                {
                    x = this.XpixToX(xPix, totalTime, clRect) - accEnd;
                    if (isAcc)
                        y = y3 + acc * x - 0.5 * accJerk * x * x;
                    else
                        y = y3 - acc * x + 0.5 * accJerk * x * x;

                    yPix = this.YToYpix(y, vMax, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }
            }
        }

        // 繪製加速度曲線
        public virtual void CalDrawChart_Acc(bool isAcc, Rectangle clRect, ref int constAccBegin, ref int constAccEnd, Range rangeAxis_X, Range rangeAxis_Y)
        {
            double totalTime = isAcc ? this.MPC_AccTime : this.MPC_DecTime;
            byte ratio = isAcc ? this.MPC_AccRatio : this.MPC_DecRatio;
            double acc = isAcc ? this.MPC_Acc : this.MPC_Dec;
            double accJerk = this.MPC_AccJerk;
            int accBegin, xPix, yPix;
            double xd, x2, y;
            var chartPoints = isAcc ? this.ChartPointsAcc_Acc : this.ChartPointsDec_Dec;
            x2 = (totalTime - ratio * totalTime / 100) / 2;
            accBegin = this.XToXpix(x2, totalTime, clRect);
            if (accBegin > 0 && (!clRect.IsEmpty))
            {
                chartPoints.Clear();
                rangeAxis_X.SetMinMaxValues(0, this.XToXpix(totalTime, totalTime, clRect));
                // YToYpix maps acc against itself to the full client height, and that height
                // becomes the top of the Y axis.
                rangeAxis_Y.SetMinMaxValues(0, this.YToYpix(acc, acc, clRect));
                constAccBegin = accBegin;
                for (xPix = this.XToXpix(0, totalTime, clRect); xPix <= accBegin; xPix++)
                {
                    xd = this.XpixToX(xPix, totalTime, clRect);
                    // Acceleration rises linearly at rate accJerk from zero, or when decelerating
                    // falls from acc.
                    y = isAcc ? accJerk * xd : acc - accJerk * xd;
                    yPix = this.YToYpix(y, acc, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }

                double accEnd = totalTime - x2;
                constAccEnd = this.XToXpix(accEnd, totalTime, clRect);
                // The middle segment keeps the value reached at x2 for every pixel.
                y = isAcc ? accJerk * x2 : acc - accJerk * x2;
                accBegin = constAccEnd;
                for (; xPix <= accBegin; xPix++)
                {
                    xd = this.XpixToX(xPix, totalTime, clRect);
                    yPix = this.YToYpix(y, acc, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }

                double y3 = y;
                accBegin = this.XToXpix(totalTime, totalTime, clRect);
                for (; xPix <= accBegin; xPix++)
                {
                    // The closing ramp counts time from accEnd and returns at rate accJerk to its
                    // starting level; with the 0.25/0.75 example, the acceleration trace ends at
                    // accJerk*0.25 - accJerk*0.25 = 0.
                    xd = this.XpixToX(xPix, totalTime, clRect) - accEnd;
                    y = isAcc ? y3 - accJerk * xd : y3 + accJerk * xd;
                    yPix = this.YToYpix(y, acc, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }
            }
        }

        // 繪製加加速度曲線
        public virtual void CalDrawChart_Jerk(bool isAcc, Rectangle clRect, ref int constAccBegin, ref int constAccEnd, Range rangeAxis_X, Range rangeAxis_Y)
        {
            double totalTime = isAcc ? this.MPC_AccTime : this.MPC_DecTime;
            byte ratio = isAcc ? this.MPC_AccRatio : this.MPC_DecRatio;
            double accJerk = this.MPC_AccJerk;
            int accBegin, xPix, yPix;
            double xd, accEnd, x2, y;
            var chartPoints = isAcc ? this.ChartPointsAcc_Jerk : this.ChartPointsDec_Jerk;
            accEnd = (totalTime - ratio * totalTime / 100) / 2;
            accBegin = this.XToXpix(accEnd, totalTime, clRect);
            if (accBegin > 0 && (!clRect.IsEmpty))
            {
                chartPoints.Clear();
                rangeAxis_X.SetMinMaxValues(0, this.XToXpix(totalTime, totalTime, clRect));
                // The axis range uses accJerk as both value and maximum, so it spans the full
                // height. The points are scaled against 2 * accJerk, so accJerk falls at
                // mid-height.
                rangeAxis_Y.SetMinMaxValues(0, this.YToYpix(accJerk, accJerk, clRect));
                constAccBegin = accBegin;
                // The jerk trace is a step curve. Extra points at mid-height (value accJerk), at
                // the start and at each segment boundary, form the edges between the levels 2 *
                // accJerk (full height) and 0.
                chartPoints.Add(new Point(this.XToXpix(0, totalTime, clRect), this.YToYpix(accJerk, 2 * accJerk, clRect)));
                for (xPix = this.XToXpix(0, totalTime, clRect); xPix <= accBegin; xPix++)
                {
                    xd = this.XpixToX(xPix, totalTime, clRect);
                    // In the first ramp, the acceleration phase draws the top level and the
                    // deceleration phase the bottom level. The middle segment sits at mid-height,
                    // and the closing segment takes the opposite level.
                    x2 = isAcc ? 2 * accJerk : 0;
                    yPix = this.YToYpix(x2, 2 * accJerk, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }

                yPix = this.YToYpix(accJerk, 2 * accJerk, clRect);
                chartPoints.Add(new Point(accBegin, yPix));
                accEnd = totalTime - accEnd;
                constAccEnd = this.XToXpix(accEnd, totalTime, clRect);
                accBegin = constAccEnd;
                for (; xPix <= accBegin; xPix++)
                {
                    xd = this.XpixToX(xPix, totalTime, clRect);
                    yPix = this.YToYpix(accJerk, 2 * accJerk, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }

                // This point at the second boundary jumps to the closing segment's level before
                // its loop fills it.
                yPix = isAcc ? this.YToYpix(0, 2 * accJerk, clRect) : this.YToYpix(2 * accJerk, 2 * accJerk, clRect);
                chartPoints.Add(new Point(accBegin, yPix));
                accBegin = this.XToXpix(totalTime, totalTime, clRect);
                for (; xPix <= accBegin; xPix++)
                {
                    xd = this.XpixToX(xPix, totalTime, clRect);
                    x2 = isAcc ? 0 : 2 * accJerk;
                    yPix = this.YToYpix(x2, 2 * accJerk, clRect);
                    chartPoints.Add(new Point(xPix, yPix));
                }

                // The final point brings the trace back to mid-height at the right edge.
                yPix = this.YToYpix(accJerk, 2 * accJerk, clRect);
                chartPoints.Add(new Point(accBegin, yPix));
            }
        }

        // Private Methods
        private double XpixToX(int xPix, double xMax, Rectangle clRect)
        {
            // A zero-width client area maps every pixel to time 0 and so avoids dividing by zero.
            int xPixMax = clRect.Width;
            if (xPixMax == 0)
                return 0;

            // Linear scale: pixel 50 of a 200-pixel width with xMax 1.0 gives 50 * 1.0 / 200 =
            // 0.25.
            return xPix * xMax / xPixMax;
        }

        private int XToXpix(double x, double xMax, Rectangle clRect)
        {
            int xPixMax = clRect.Width;
            // A zero xMax returns pixel 0. Otherwise Convert.ToInt32 rounds the scaled value to
            // the nearest integer, with halves going to even.
            if (xMax == 0)
                return 0;

            return Convert.ToInt32(x * xPixMax / xMax);
        }

        private int YToYpix(double y, double yMax, Rectangle clSize)
        {
            int yPixMax = clSize.Height;
            // Values are scaled so that yMax maps to the client height, and a zero yMax gives 0.
            double yPos = yMax != 0 ? y * yPixMax / yMax : 0;
            yPos = ComputationMethod.DoubleFitInIntRange(yPos);
            // Results above the height are clamped to the height, so values over yMax are drawn at
            // the top edge.
            return (yPos <= yPixMax) ? Convert.ToInt32(yPos) : yPixMax;
        }
    }
}
