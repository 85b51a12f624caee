/*
 * Keeps an observable table of cam rows, each pairing a master-axis position with a slave-axis
 * position and a curve setting. Each row gets the ICurve running from it to the next row, and the
 * last row reuses the final segment. When rows are added, removed or replaced, or a row's master,
 * slave or curve setting changes, the handlers call RefreshCurveOfECamData. That call rebuilds the
 * curves touching the row, resets which boundary values may be edited, and recomputes the
 * connecting velocity, acceleration and jerk stored on the settings. The current last row is
 * tracked so its symmetry, curve-type and unit-interval editors can be hidden, then shown again
 * when another row takes its place. Static helpers build single segments, resample a table at even
 * master steps and convert between rows and points, while the GetDigital methods sample the stored
 * curves, optionally with their first three derivatives.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Motion.Kinematics.Curve;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows;
using PelreLin.DranoVel.Handler;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Motion.Kinematics.Cam
{
    /// <summary>
    /// Ecam
    /// </summary>
    public class ECam : NotifyPropertyChangedModel, IECam
    {
        /// <summary>
        /// Starts with an empty table. The handler is attached before anything is added, so later
        /// Add changes reach Table_CollectionChanged, and the supported-curve list is filled so
        /// CreateCurveFromSupport finds an entry for every type.
        /// </summary>
        public ECam()
        {
            this.table = new ObservableCollection<ECamData>();
            this.table.CollectionChanged += this.Table_CollectionChanged;
            this.InitCurveDatas();
        }

        /// <summary>
        /// Keeps the given collection itself, not a copy, so edits through either reference raise
        /// the same events. Rows already in it never pass through the CollectionChanged handler,
        /// which is why InitExistingItems subscribes to them and builds their curves.
        /// </summary>
        public ECam(ObservableCollection<ECamData> table)
        {
            this.table = table;
            this.table.CollectionChanged += this.Table_CollectionChanged;
            this.InitCurveDatas();
            this.InitExistingItems();
        }

        /// <summary>
        /// Builds one row per point, all with the given curve type, then initializes them like the
        /// collection constructor. The points keep their input order, since neither this
        /// constructor nor ConvertPointToECamData sorts them.
        /// </summary>
        public ECam(IEnumerable<Point> table, CurveType type = CurveType.ECAM_POLYNOMIAL_3)
        {
            this.table = new ObservableCollection<ECamData>(ECam.ConvertPointToECamData(table, type));
            this.table.CollectionChanged += this.Table_CollectionChanged;
            this.InitCurveDatas();
            this.InitExistingItems();
        }

        /// <summary>
        /// Callers get the live collection, so inserts, removals and replacements made through it
        /// reach Table_CollectionChanged and refresh the affected curves.
        /// </summary>
        public ObservableCollection<ECamData> Table
        {
            get
            {
                return this.table;
            }
        }

        public int TableLength
        {
            get
            {
                return this.table.Count;
            }
        }

        /// <summary>
        /// Samples length rows evenly from startItem's master to endItem's master, both ends
        /// included, on one segment whose shape and parameters come from startItem's setting. For
        /// example, a start at 0, an end at 90 and length 4 give masters 0, 30, 60 and 90. Every
        /// new row takes startItem's curve type.
        /// </summary>
        public static List<ECamData> CreateTable(ECamData startItem, ECamData endItem, int length)
        {
            List<ECamData> list = new List<ECamData>();
            // The single segment curve is built once and evaluated for every sample.
            ICurve curve = ECam.CreateCurve(startItem, endItem);
            for (int i = 0; i < length; i++)
            {
                // The step is the span divided by length - 1, so i = 0 lands on the start master
                // and i = length - 1 on the end master.
                double masterAxis = startItem.MasterAxis + (double)i * (endItem.MasterAxis - startItem.MasterAxis) / (double)(length - 1);
                double y = curve.GetY(masterAxis);
                list.Add(new ECamData(masterAxis, y, startItem.CurveSetting.Type));
            }
            return list;
        }

        /// <summary>
        /// Resamples a multi-segment table into length evenly spaced rows across its whole master
        /// range. Returns null for a null table.
        /// </summary>
        public static List<ECamData> CreateTable(IEnumerable<ECamData> table, int length)
        {
            if (table == null)
            {
                return null;
            }
            // Sorting into a copy accepts rows in any order and leaves the caller's sequence
            // untouched.
            List<ECamData> tableCopy = table.OrderBy((ECamData obj) => obj.MasterAxis).ToList<ECamData>();
            List<ICurve> curveList = new List<ICurve>();
            // One curve per adjacent pair: n rows give n - 1 segments, with segment i spanning
            // sorted rows i and i + 1.
            for (int i = 0; i < tableCopy.Count - 1; i++)
            {
                curveList.Add(ECam.CreateCurve(tableCopy[i], tableCopy[i + 1]));
            }
            List<ECamData> list = new List<ECamData>();
            // Sampling spans the sorted copy from its smallest to its largest master.
            double masterAxis = tableCopy[0].MasterAxis;
            double masterAxis2 = tableCopy[tableCopy.Count - 1].MasterAxis;
            for (int j = 0; j < length; j++)
            {
                double num = masterAxis + (double)j * (masterAxis2 - masterAxis) / (double)(length - 1);
                // A sample at the final master makes FindIndexInTwoItemMasterAxis return the last
                // row index, which has no segment of its own, so the clamp moves it onto the last
                // segment. With rows at 0, 100 and 200 and length 5, masters 0, 50, 100, 150 and
                // 200 use segments 0, 0, 1, 1 and 1. With a single row there are no segments, the
                // clamp yields -1 and every sample is skipped, so the result is empty.
                int num2 = Math.Min(ECam.FindIndexInTwoItemMasterAxis(tableCopy, num), curveList.Count - 1);
                if (num2 >= 0)
                {
                    double y = curveList[num2].GetY(num);
                    // The new row carries the type of the sorted row that starts the segment it
                    // was sampled from.
                    list.Add(new ECamData(num, y, tableCopy[num2].CurveSetting.Type));
                }
            }
            return list;
        }

        /// <summary>
        /// Returns the index of the row whose segment holds x. That is the last index when x is at
        /// or past the last master, otherwise the first i with table[i].MasterAxis &lt;= x &lt;
        /// table[i + 1].MasterAxis, and -1 when no pair brackets x. The scan expects ascending
        /// masters: with masters 0, 90 and 180, x = 45 gives 0, x = 90 gives 1, x = 180 or 200
        /// gives 2, and x = -5 gives -1. Last() throws on an empty list.
        /// </summary>
        public static int FindIndexInTwoItemMasterAxis(IList<ECamData> table, double x)
        {
            int result = -1;
            if (x >= table.Last<ECamData>().MasterAxis)
            {
                result = table.Count - 1;
            }
            else
            {
                for (int i = 0; i < table.Count - 1; i++)
                {
                    if (table[i].MasterAxis <= x && x < table[i + 1].MasterAxis)
                    {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Maps each row to a point with the master as X and the slave as Y, keeping order and
        /// dropping the curve setting.
        /// </summary>
        public static List<Point> ConvertECamDataToPoint(IEnumerable<ECamData> table)
        {
            List<Point> list = new List<Point>();
            foreach (ECamData item in table)
            {
                list.Add(new Point(item.MasterAxis, item.SlaveAxis));
            }
            return list;
        }

        /// <summary>
        /// Turns points into rows, fixing every row's curve type to ECAM_POLYNOMIAL_3.
        /// ConvertPointToECamData does the same with a type chosen by the caller.
        /// </summary>
        public static List<ECamData> ConvertECamItemToPoint(IEnumerable<Point> table)
        {
            List<ECamData> list = new List<ECamData>();
            foreach (Point item in table)
            {
                list.Add(new ECamData(item.X, item.Y, CurveType.ECAM_POLYNOMIAL_3));
            }
            return list;
        }

        public static List<ECamData> ConvertPointToECamData(IEnumerable<Point> table, CurveType type)
        {
            List<ECamData> list = new List<ECamData>();
            foreach (Point point in table)
            {
                list.Add(new ECamData(point.X, point.Y, type));
            }
            return list;
        }

        /// <summary>
        /// Gives supportCurve one entry per CurveType value, each delegating to the instance
        /// CreateCurve(int). Clearing first keeps a repeated call from adding duplicates. Because
        /// the lambdas capture this instance, CreateCurveFromSupport yields the same curve as
        /// CreateCurve(int) unless the SupportCurve collection is edited from outside.
        /// </summary>
        private void InitCurveDatas()
        {
            this.supportCurve.Clear();
            foreach (CurveType curveTypeTemp in Enum.GetValues(typeof(CurveType)))
            {
                this.supportCurve.Add(new CurveData(curveTypeTemp, (int index) => CreateCurve(index)));
            }
        }

        /// <summary>
        /// Gives rows that were in the collection before the handler was attached the same
        /// treatment the Add path gives new rows. Ascending order works because every row is
        /// already present, so each refresh can reach the row its segment ends at. The connect
        /// values of row i - 1 read the curve of row i - 2, which an earlier pass built.
        /// </summary>
        private void InitExistingItems()
        {
            for (int i = 0; i < this.table.Count; i++)
            {
                this.table[i].PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(this.ECamData_PropertyChanged).Handler;
                this.table[i].CurveSetting.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(this.CurveSetting_PropertyChanged).Handler;
                this.RefreshCurveOfECamData(i);
            }
            // An empty table gives null here, which RefreshLastEditProperties ignores. Otherwise
            // the last row's editors are hidden and the row is remembered for the next collection
            // change.
            ECamData lastItem = this.table.LastOrDefault<ECamData>();
            this.RefreshLastEditProperties(null, lastItem);
            this.lastECamDataTemp = lastItem;
        }

        /// <summary>
        /// Builds a fresh curve for every row without storing it. The last row gets a second copy
        /// of the final segment, so three rows yield segments 0, 1 and 1.
        /// </summary>
        public List<ICurve> CreateCurve()
        {
            List<ICurve> list = new List<ICurve>();
            for (int i = 0; i < this.table.Count; i++)
            {
                ICurve item = this.CreateCurve(i);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Maps a row index to the segment it draws from. Any index at or past the last row falls
        /// back to the segment before it, because the last row has no following row to end a
        /// segment at. This needs at least two rows. Since the method is virtual, the supportCurve
        /// delegates follow any override.
        /// </summary>
        public virtual ICurve CreateCurve(int index)
        {
            int index2 = index;
            if (index >= this.table.Count - 1)
            {
                index2 = index - 1;
            }
            return this.CreateCurveConverter(index2);
        }

        /// <summary>
        /// Segment types are built from this row and the next. CubicSpline is handed the whole
        /// table instead of the two rows of its segment, and any other type throws
        /// NotImplementedException.
        /// </summary>
        private ICurve CreateCurveConverter(int index)
        {
            ICurve curve = null;
            if (curve == null)
            {
                switch (this.table[index].CurveSetting.Type)
                {
                    case CurveType.ECAM_STRAIGHT_LINE:
                    case CurveType.ECAM_POLYNOMIAL_3:
                    case CurveType.ECAM_POLYNOMIAL_3_MM:
                    case CurveType.ECAM_PARABOLA:
                    case CurveType.ECAM_SIMPLE_HARMONIC:
                    case CurveType.ECAM_POLYNOMIAL_5:
                    case CurveType.ECAM_POLYNOMIAL_5_MM:
                    case CurveType.ECAM_POLYNOMIAL_7:
                    case CurveType.ECAM_POLYNOMIAL_7_MM:
                        // Reads the next row as the segment end, which is why CreateCurve(int)
                        // never passes the last index here.
                        curve = ECam.CreateCurve(this.table[index], this.table[index + 1]);
                        break;
                    case CurveType.CubicSpline:
                        curve = new CubicSpline(this.table);
                        break;
                    default:
                        throw new NotImplementedException();
                }
            }
            return curve;
        }

        /// <summary>
        /// Builds the curve for one segment, choosing the shape from startItem's type only; endItem
        /// supplies its position and, for the _MM variants, its connect values. Plain shapes take
        /// startItem's Symmetry. The _MM variants take boundary values from both rows: velocity for
        /// Polynomial3, velocity and acceleration for Polynomial5, and velocity, acceleration and
        /// jerk for Polynomial7. CubicSpline is not handled here and throws
        /// NotImplementedException; CreateCurveConverter builds it from the whole table.
        /// </summary>
        public static ICurve CreateCurve(ECamData startItem, ECamData endItem)
        {
            ICurve curve = null;
            switch (startItem.CurveSetting.Type)
            {
                case CurveType.ECAM_STRAIGHT_LINE:
                    curve = new Line(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis));
                    break;
                case CurveType.ECAM_POLYNOMIAL_3:
                    curve = new Polynomial3(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis), startItem.CurveSetting.Symmetry);
                    break;
                case CurveType.ECAM_POLYNOMIAL_3_MM:
                    curve = new Polynomial3(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis), startItem.CurveSetting.ConnectVelocity, endItem.CurveSetting.ConnectVelocity);
                    break;
                case CurveType.ECAM_PARABOLA:
                    curve = new Parabola(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis), startItem.CurveSetting.Symmetry);
                    break;
                case CurveType.ECAM_SIMPLE_HARMONIC:
                    curve = new SimpleHarmonic(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis), startItem.CurveSetting.Symmetry);
                    break;
                case CurveType.ECAM_POLYNOMIAL_5:
                    curve = new Polynomial5(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis), startItem.CurveSetting.Symmetry);
                    break;
                case CurveType.ECAM_POLYNOMIAL_5_MM:
                    curve = new Polynomial5(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis), startItem.CurveSetting.ConnectVelocity, endItem.CurveSetting.ConnectVelocity, startItem.CurveSetting.ConnectAcceleration, endItem.CurveSetting.ConnectAcceleration);
                    break;
                case CurveType.ECAM_POLYNOMIAL_7:
                    curve = new Polynomial7(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis), startItem.CurveSetting.Symmetry);
                    break;
                case CurveType.ECAM_POLYNOMIAL_7_MM:
                    curve = new Polynomial7(new Point(startItem.MasterAxis, startItem.SlaveAxis), new Point(endItem.MasterAxis, endItem.SlaveAxis), startItem.CurveSetting.ConnectVelocity, endItem.CurveSetting.ConnectVelocity, startItem.CurveSetting.ConnectAcceleration, endItem.CurveSetting.ConnectAcceleration, startItem.CurveSetting.ConnectJerk, endItem.CurveSetting.ConnectJerk);
                    break;
                default:
                    throw new NotImplementedException();
            }
            return curve;
        }

        /// <summary>
        /// Like CreateCurve(), one curve per row, but each comes from the supportCurve entry
        /// matching the row's type and is null when no usable entry exists.
        /// </summary>
        public List<ICurve> CreateCurveFromSupport()
        {
            List<ICurve> list = new List<ICurve>();
            for (int i = 0; i < this.table.Count; i++)
            {
                ICurve item = this.CreateCurveFromSupport(i);
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Looks up the first supportCurve entry whose type equals this row's type and calls its
        /// delegate with the row index. Returns null when no entry matches or the entry has no
        /// delegate.
        /// </summary>
        public ICurve CreateCurveFromSupport(int index)
        {
            ICurve result = null;
            CurveData curveData = this.supportCurve.FirstOrDefault((CurveData cur) => cur.CurveType == this.table[index].CurveSetting.Type);
            if (curveData != null && curveData.CreateCurve != null)
            {
                result = curveData.CreateCurve(index);
            }
            return result;
        }

        /// <summary>
        /// Prefers the supportCurve delegate and falls back to CreateCurve(int) when it yields
        /// null, so a row whose entry was removed from SupportCurve still gets a curve.
        /// </summary>
        private ICurve CreateCurveFromGeneralAndSupport(int index)
        {
            ICurve curve = null;
            curve = this.CreateCurveFromSupport(index);
            if (curve == null)
            {
                curve = this.CreateCurve(index);
            }
            return curve;
        }

        /// <summary>
        /// 获得以步距为间隔的数字点
        /// </summary>
        public List<Point> GetDigitalCurvePoints(double interval, bool isLastPoint360 = false)
        {
            // Returns null rather than an empty list when interval is not positive or the table is
            // empty.
            List<Point> result = null;
            if (interval > 0.0 && this.Table.Count > 0)
            {
                result = new List<Point>();
                double masterAxis = this.table[0].MasterAxis;
                // With isLastPoint360 the sampling runs to 360 instead of the last master. Samples
                // past the last master fall on the last row, whose curve is the final segment.
                double num = isLastPoint360 ? 360.0 : this.table[this.table.Count - 1].MasterAxis;
                // The sample count truncates. From 0 to 90 with interval 30 it gives 90 / 30 + 1 =
                // 4 samples, at 0, 30, 60 and 90. Interval 40 gives 3.25, so 3 samples at 0, 40
                // and 80, and the end itself is not sampled.
                int num2 = (int)((num - masterAxis) / interval + 1.0);
                for (int i = 0; i < num2; i++)
                {
                    Point item = new Point();
                    item.X = masterAxis + interval * i;
                    // Each sample uses the Curve already stored on its bracketing row, so a
                    // refresh must have built those curves. Rows only receive curves from this
                    // class when the table has two or more rows.
                    int index = FindIndexInTwoItemMasterAxis(this.table, item.X);
                    item.Y = this.Table[index].Curve.GetY(item.X);
                    result.Add(item);
                }
            }
            return result;
        }

        /// <summary>
        /// 获得以步距为间隔的数字点
        /// </summary>
        public Dictionary<PointsType, List<Point>> GetDigitalAllCurvePoints(double interval)
        {
            // Samples like GetDigitalCurvePoints, always ending at the last master. Returns four
            // lists with matching X values under the Axis, Velocity, Acceleration and Jerk keys,
            // or null when interval is not positive or the table is empty.
            Dictionary<PointsType, List<Point>> dictionary = null;
            if (interval > 0.0 && this.Table.Count > 0)
            {
                dictionary = new Dictionary<PointsType, List<Point>>();
                List<Point> list = new List<Point>();
                List<Point> list2 = new List<Point>();
                List<Point> list3 = new List<Point>();
                List<Point> list4 = new List<Point>();
                double masterAxis = this.table[0].MasterAxis;
                double masterAxis2 = this.table[this.table.Count - 1].MasterAxis;
                int num = (int)((masterAxis2 - masterAxis) / interval + 1.0);
                for (int i = 0; i < num; i++)
                {
                    double num2 = masterAxis + interval * i;
                    int index = FindIndexInTwoItemMasterAxis(this.table, num2);
                    double y = this.Table[index].Curve.GetY(num2);
                    double x = num2;
                    double num3 = 0.0;
                    double num4 = 0.0;
                    double num5 = 0.0;
                    // Curves without differentiation report 0 for all three derivatives instead of
                    // being skipped, so the four lists keep the same length and stay
                    // index-aligned.
                    num3 = (this.Table[index].Curve.SupportsDifferentiation ? this.Table[index].Curve.Differentiate(num2) : 0.0);
                    num4 = (this.Table[index].Curve.SupportsDifferentiation ? this.Table[index].Curve.Differentiate2(num2) : 0.0);
                    num5 = (this.Table[index].Curve.SupportsDifferentiation ? this.Table[index].Curve.Differentiate3(num2) : 0.0);
                    list.Add(new Point(num2, y));
                    list2.Add(new Point(x, num3));
                    list3.Add(new Point(x, num4));
                    list4.Add(new Point(x, num5));
                }
                dictionary.Add(PointsType.Axis, list);
                dictionary.Add(PointsType.Velocity, list2);
                dictionary.Add(PointsType.Acceleration, list3);
                dictionary.Add(PointsType.Jerk, list4);
            }
            return dictionary;
        }

        /// <summary>
        /// Samples each segment with its own step, taken from the starting row's UnitInterval,
        /// instead of one global interval. Returns the same four keyed lists, or null for an empty
        /// table.
        /// </summary>
        public Dictionary<PointsType, List<Point>> GetDigitalAllCurvePoints()
        {
            Dictionary<PointsType, List<Point>> dictionary = null;
            if (this.Table.Count > 0)
            {
                dictionary = new Dictionary<PointsType, List<Point>>();
                List<Point> list = new List<Point>();
                List<Point> list2 = new List<Point>();
                List<Point> list3 = new List<Point>();
                List<Point> list4 = new List<Point>();
                foreach (ECamData eCamData in this.Table)
                {
                    // Every row except the last emits the samples of its own segment.
                    if (eCamData != this.Table.Last<ECamData>())
                    {
                        // The row's position is looked up so the next row's master can bound the
                        // segment.
                        int index = this.Table.IndexOf(eCamData);
                        double unitInterval = eCamData.CurveSetting.UnitInterval;
                        double masterAxis = eCamData.MasterAxis;
                        double masterAxis2 = this.Table[index + 1].MasterAxis;
                        // The next row's master is excluded, so each joint is sampled once, by the
                        // segment that starts there. With rows at 0 and 10 and a unit interval of
                        // 4, the first row gives 0, 4 and 8 and the last row adds 10.
                        for (int i = 0; masterAxis + i * unitInterval < masterAxis2; i++)
                        {
                            double num = masterAxis + i * unitInterval;
                            double y = eCamData.Curve.GetY(num);
                            double num2 = 0.0;
                            double num3 = 0.0;
                            double num4 = 0.0;
                            num2 = (eCamData.Curve.SupportsDifferentiation ? eCamData.Curve.Differentiate(num) : 0.0);
                            num3 = (eCamData.Curve.SupportsDifferentiation ? eCamData.Curve.Differentiate2(num) : 0.0);
                            num4 = (eCamData.Curve.SupportsDifferentiation ? eCamData.Curve.Differentiate3(num) : 0.0);
                            list.Add(new Point(num, y));
                            list2.Add(new Point(num, num2));
                            list3.Add(new Point(num, num3));
                            list4.Add(new Point(num, num4));
                        }
                    }
                    else
                    {
                        // The last row contributes one sample at its own master, evaluated on its
                        // curve, which is the final segment, so the series ends exactly on the
                        // last master.
                        double masterAxis3 = eCamData.MasterAxis;
                        double y2 = eCamData.Curve.GetY(masterAxis3);
                        double num5 = 0.0;
                        double num6 = 0.0;
                        double num7 = 0.0;
                        num5 = (eCamData.Curve.SupportsDifferentiation ? eCamData.Curve.Differentiate(masterAxis3) : 0.0);
                        num6 = (eCamData.Curve.SupportsDifferentiation ? eCamData.Curve.Differentiate2(masterAxis3) : 0.0);
                        num7 = (eCamData.Curve.SupportsDifferentiation ? eCamData.Curve.Differentiate3(masterAxis3) : 0.0);
                        list.Add(new Point(masterAxis3, y2));
                        list2.Add(new Point(masterAxis3, num5));
                        list3.Add(new Point(masterAxis3, num6));
                        list4.Add(new Point(masterAxis3, num7));
                    }
                }
                dictionary.Add(PointsType.Axis, list);
                dictionary.Add(PointsType.Velocity, list2);
                dictionary.Add(PointsType.Acceleration, list3);
                dictionary.Add(PointsType.Jerk, list4);
            }
            return dictionary;
        }

        /// <summary>
        /// 包皮数据，若是循环数据，则第一个数据在头尾加上了最后一个数据
        /// </summary>        
        protected List<int> GetSixItemsIndexForTable(int tableIndex, bool isIgnoreOverlapping = true)
        {
            // Collects the indices from two before to three after tableIndex, wrapping past either
            // end of the table. With isIgnoreOverlapping the wrap skips one more position,
            // treating the last row as the same point as the first. With 10 rows, tableIndex 0
            // gives 7, 8, 0, 1, 2, 3 when skipping and 8, 9, 0, 1, 2, 3 when not; tableIndex 8
            // gives 6, 7, 8, 9, 1, 2 and 6, 7, 8, 9, 0, 1. Each offset wraps at most once.
            int num = (tableIndex - 2 < 0) ? (isIgnoreOverlapping ? (this.table.Count + tableIndex - 3) : (this.table.Count + tableIndex - 2)) : (tableIndex - 2);
            int num2 = (tableIndex - 1 < 0) ? (isIgnoreOverlapping ? (this.table.Count + tableIndex - 2) : (this.table.Count + tableIndex - 1)) : (tableIndex - 1);
            int item = tableIndex;
            int num3 = (tableIndex + 1 > this.table.Count - 1) ? (isIgnoreOverlapping ? (tableIndex + 2 - this.table.Count) : (tableIndex + 1 - this.table.Count)) : (tableIndex + 1);
            int num4 = (tableIndex + 2 > this.table.Count - 1) ? (isIgnoreOverlapping ? (tableIndex + 3 - this.table.Count) : (tableIndex + 2 - this.table.Count)) : (tableIndex + 2);
            int num5 = (tableIndex + 3 > this.table.Count - 1) ? (isIgnoreOverlapping ? (tableIndex + 4 - this.table.Count) : (tableIndex + 3 - this.table.Count)) : (tableIndex + 3);
            return new List<int>
            {
                num,
                num2,
                item,
                num3,
                num4,
                num5
            };
        }

        /// <summary>
        /// Rebuilds what depends on the row at index: the previous row's curve, whose segment ends
        /// here, and this row's own curve. It then resets the edit flags of this row and the next,
        /// and the connect values of the previous row and this one. A negative index, as the Remove
        /// handler passes after row 0 is deleted, is clamped to 0, and nothing happens on an empty
        /// table.
        /// </summary>
        private void RefreshCurveOfECamData(int index)
        {
            if (index < 0)
            {
                if (this.Table.Count == 0)
                {
                    return;
                }
                index = 0;
            }
            // Curves are only built with two or more rows, since a segment needs an end row. With
            // one row no curve is rebuilt and the connect-value step returns early.
            if (this.Table.Count > 1)
            {
                if (index > 0)
                {
                    this.Table[index - 1].Curve = this.CreateCurveFromGeneralAndSupport(index - 1);
                }
                if (index < this.Table.Count)
                {
                    this.Table[index].Curve = this.CreateCurveFromGeneralAndSupport(index);
                }
            }
            // Curves are rebuilt before the connect values are recomputed, so any _MM segment
            // built above used the connect values as they stood before this call.
            this.RefreshEditPropertiesPreNext(index);
            // The connect value at row k depends on the curves of rows k - 1 and k, and both calls
            // involve the curves just rebuilt. For index 0 the first call receives -1, which is
            // ignored.
            this.RefreshCurveOfConnectValue(index - 1);
            this.RefreshCurveOfConnectValue(index);
        }

        /// <summary>
        /// Recomputes the three connect values at one row in the order velocity, acceleration,
        /// jerk.
        /// </summary>
        private void RefreshCurveOfConnectValue(int index)
        {
            this.RefreshCurveOfConnectValue(index, PointsType.Velocity);
            this.RefreshCurveOfConnectValue(index, PointsType.Acceleration);
            this.RefreshCurveOfConnectValue(index, PointsType.Jerk);
        }

        /// <summary>
        /// Sets the connect value of one derivative at the joint at row index. The first and last
        /// rows are set to 0, while index -1 and tables with fewer than two rows are ignored. For
        /// an interior row, the flags of the curve ending here (row index - 1) and the curve
        /// starting here (row index) choose the case.
        /// </summary>
        private void RefreshCurveOfConnectValue(int index, PointsType type)
        {
            if (this.table.Count > 1 && index != -1)
            {
                if (index == 0 || index == this.table.Count - 1)
                {
                    switch (type)
                    {
                        case PointsType.Velocity:
                            this.table[index].CurveSetting.ConnectVelocity = 0.0;
                            return;
                        case PointsType.Acceleration:
                            this.table[index].CurveSetting.ConnectAcceleration = 0.0;
                            return;
                        case PointsType.Jerk:
                            this.table[index].CurveSetting.ConnectJerk = 0.0;
                            return;
                        default:
                            return;
                    }
                }
                else
                {
                    bool isBoundaryVelocityEdit = this.Table[index - 1].Curve.IsBoundaryVelocityEdit;
                    bool isBoundaryAccelerationEdit = this.Table[index - 1].Curve.IsBoundaryAccelerationEdit;
                    bool isBoundaryJerkEdit = this.Table[index - 1].Curve.IsBoundaryJerkEdit;
                    bool isSymmetryEdit = this.Table[index - 1].Curve.IsSymmetryEdit;
                    bool isBoundaryVelocityEdit2 = this.Table[index].Curve.IsBoundaryVelocityEdit;
                    bool isBoundaryAccelerationEdit2 = this.Table[index].Curve.IsBoundaryAccelerationEdit;
                    bool isBoundaryJerkEdit2 = this.Table[index].Curve.IsBoundaryJerkEdit;
                    bool isSymmetryEdit2 = this.Table[index].Curve.IsSymmetryEdit;
                    switch (type)
                    {
                        case PointsType.Velocity:
                            // Both adjacent curves take a boundary velocity, so the joint value is
                            // reset to 0.
                            if (isBoundaryVelocityEdit && isBoundaryVelocityEdit2)
                            {
                                this.table[index].CurveSetting.ConnectVelocity = 0.0;
                                return;
                            }
                            // Only the curve starting here takes one, so it is given the previous
                            // curve's first derivative at this row's master.
                            if (!isBoundaryVelocityEdit && isBoundaryVelocityEdit2)
                            {
                                this.table[index].CurveSetting.ConnectVelocity = this.table[index - 1].Curve.Differentiate(this.table[index].MasterAxis);
                                return;
                            }
                            // Otherwise, unless the user fixed the value, it is read back from
                            // this row's own curve at its start; a user-defined value is left
                            // untouched.
                            if (!this.table[index].CurveSetting.IsVelUserDefine)
                            {
                                this.table[index].CurveSetting.ConnectVelocity = this.table[index].Curve.Differentiate(this.table[index].MasterAxis);
                                return;
                            }
                            break;
                        case PointsType.Acceleration:
                            // Same three cases as velocity, using the second derivative and
                            // IsAccUserDefine.
                            if (isBoundaryAccelerationEdit && isBoundaryAccelerationEdit2)
                            {
                                this.table[index].CurveSetting.ConnectAcceleration = 0.0;
                                return;
                            }
                            if (!isBoundaryAccelerationEdit && isBoundaryAccelerationEdit2)
                            {
                                this.table[index].CurveSetting.ConnectAcceleration = this.table[index - 1].Curve.Differentiate2(this.table[index].MasterAxis);
                                return;
                            }
                            if (!this.table[index].CurveSetting.IsAccUserDefine)
                            {
                                this.table[index].CurveSetting.ConnectAcceleration = this.table[index].Curve.Differentiate2(this.table[index].MasterAxis);
                                return;
                            }
                            break;
                        case PointsType.Jerk:
                            // Same three cases again, using the third derivative and
                            // IsJerkUserDefine.
                            if (isBoundaryJerkEdit && isBoundaryJerkEdit2)
                            {
                                this.table[index].CurveSetting.ConnectJerk = 0.0;
                                return;
                            }
                            if (!isBoundaryJerkEdit && isBoundaryJerkEdit2)
                            {
                                this.table[index].CurveSetting.ConnectJerk = this.table[index - 1].Curve.Differentiate3(this.table[index].MasterAxis);
                                return;
                            }
                            if (!this.table[index].CurveSetting.IsJerkUserDefine)
                            {
                                this.table[index].CurveSetting.ConnectJerk = this.table[index].Curve.Differentiate3(this.table[index].MasterAxis);
                                return;
                            }
                            break;
                        default:
                            return;
                    }
                }
            }
        }

        /// <summary>
        /// 插入一个点
        /// </summary>
        /// <returns>返回新增数据的ECamData</returns>
        public ECamData InsertTableItem(double pointX)
        {
            // Returns null when pointX lies below the first master, where no row brackets it.
            int index = FindIndexInTwoItemMasterAxis(this.Table, pointX);
            if (index < 0)
            {
                return null;
            }
            // CreateCurve(int) maps the last index onto the final segment, so a point past the
            // last master is evaluated there and appended at the end. With masters 0, 90 and 180,
            // pointX 45 gives index 0 and is inserted at position 1, and pointX 200 gives index 2
            // and lands at position 3.
            ICurve curve = this.CreateCurve(index);
            // The new row copies only the curve type of the row before it, not its symmetry or
            // connect values.
            ECamCurveSetting curveSetting = new ECamCurveSetting(this.Table[index].CurveSetting.Type);
            ECamData eCamData = new ECamData(pointX, curve.GetY(pointX), curveSetting);
            // Inserting raises an Add change, whose handler subscribes to the row and rebuilds the
            // curves around it. A pointX equal to an existing master adds a second row with that
            // master right after it.
            this.Table.Insert(index + 1, eCamData);
            return eCamData;
        }

        /// <summary>
        /// The next row is reset too, because its flags also depend on this row's curve, the curve
        /// ending at that row.
        /// </summary>
        private void RefreshEditPropertiesPreNext(int index)
        {
            this.ResetEditProperties(index);
            if (this.Table.Count - 1 > index)
            {
                this.ResetEditProperties(index + 1);
            }
        }

        /// <summary>
        /// Sets which connect values the user may edit at a row. Row 0 mirrors its own curve's
        /// flags. Any other row allows velocity, acceleration or jerk editing when either adjacent
        /// curve accepts that boundary value, while symmetry follows only the row's own curve.
        /// Nothing changes while a needed curve is still null.
        /// </summary>
        private void ResetEditProperties(int index)
        {
            if (index == 0)
            {
                if (this.Table[index].Curve != null)
                {
                    bool isBoundaryVelocityEdit = this.Table[index].Curve.IsBoundaryVelocityEdit;
                    bool isBoundaryAccelerationEdit = this.Table[index].Curve.IsBoundaryAccelerationEdit;
                    bool isBoundaryJerkEdit = this.Table[index].Curve.IsBoundaryJerkEdit;
                    bool isSymmetryEdit = this.Table[index].Curve.IsSymmetryEdit;
                    this.Table[index].CurveSetting.IsVelocityEdit = isBoundaryVelocityEdit;
                    this.Table[index].CurveSetting.IsAccelerationEdit = isBoundaryAccelerationEdit;
                    this.Table[index].CurveSetting.IsJerkEdit = isBoundaryJerkEdit;
                    this.Table[index].CurveSetting.IsSymmetryEdit = isSymmetryEdit;
                    return;
                }
            }
            else if (this.Table[index - 1].Curve != null && this.Table[index].Curve != null)
            {
                bool isBoundaryVelocityEdit2 = this.Table[index - 1].Curve.IsBoundaryVelocityEdit;
                bool isBoundaryAccelerationEdit2 = this.Table[index - 1].Curve.IsBoundaryAccelerationEdit;
                bool isBoundaryJerkEdit2 = this.Table[index - 1].Curve.IsBoundaryJerkEdit;
                bool isSymmetryEdit2 = this.Table[index - 1].Curve.IsSymmetryEdit;
                bool isBoundaryVelocityEdit3 = this.Table[index].Curve.IsBoundaryVelocityEdit;
                bool isBoundaryAccelerationEdit3 = this.Table[index].Curve.IsBoundaryAccelerationEdit;
                bool isBoundaryJerkEdit3 = this.Table[index].Curve.IsBoundaryJerkEdit;
                bool isSymmetryEdit3 = this.Table[index].Curve.IsSymmetryEdit;
                this.Table[index].CurveSetting.IsVelocityEdit = (isBoundaryVelocityEdit2 || isBoundaryVelocityEdit3);
                this.Table[index].CurveSetting.IsAccelerationEdit = (isBoundaryAccelerationEdit2 || isBoundaryAccelerationEdit3);
                this.Table[index].CurveSetting.IsJerkEdit = (isBoundaryJerkEdit2 || isBoundaryJerkEdit3);
                this.Table[index].CurveSetting.IsSymmetryEdit = isSymmetryEdit3;
            }
        }

        /// <summary>
        /// Moves the hidden editors along. The row that stops being last gets its symmetry,
        /// curve-type and unit-interval editors back, and the new last row has them hidden, since
        /// its curve is the segment before it.
        /// </summary>
        private void RefreshLastEditProperties(ECamData oldItem, ECamData newItem)
        {
            if (oldItem != null)
            {
                oldItem.CurveSetting.IsSymmetryEditVisible = true;
                oldItem.CurveSetting.IsCurveTypeVisible = true;
                oldItem.CurveSetting.IsUnitIntervalEditVisible = true;
            }
            if (newItem != null)
            {
                newItem.CurveSetting.IsSymmetryEditVisible = false;
                newItem.CurveSetting.IsCurveTypeVisible = false;
                newItem.CurveSetting.IsUnitIntervalEditVisible = false;
            }
        }

        public virtual void Save(string fullPath)
        {
            throw new NotImplementedException();
        }

        public virtual void Open(string fullPath)
        {
            throw new NotImplementedException();
        }

        public virtual void AppendXml(XElement source)
        {
            throw new NotImplementedException();
        }

        public virtual void ParserXml(XElement source)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Keeps curves in step with structural edits. Added rows get weak property handlers and a
        /// refresh at their index. Removals refresh from the row before the removed one, whose
        /// segment now ends at the row that moved up, and replacements do both. Other actions, such
        /// as Move or Reset, only update the last-row editors at the end.
        /// </summary>
        private void Table_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Items in a multi-item add occupy consecutive indices from NewStartingIndex, so
                // the counter advances for each item, including ones that are not ECamData.
                int num = e.NewStartingIndex;
                foreach (object obj in e.NewItems)
                {
                    ECamData eCamData = obj as ECamData;
                    if (eCamData != null)
                    {
                        eCamData.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(this.ECamData_PropertyChanged).Handler;
                        eCamData.CurveSetting.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(this.CurveSetting_PropertyChanged).Handler;
                        this.RefreshCurveOfECamData(num);
                    }
                    num++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removing row 3 from five rows refreshes row 2, which now spans to the former row
                // 4. Removing row 0 passes -1, which RefreshCurveOfECamData clamps to 0.
                int num2 = e.OldStartingIndex - 1;
                foreach (object oldItem in e.OldItems)
                {
                    if (oldItem is ECamData)
                    {
                        this.RefreshCurveOfECamData(num2);
                    }
                    // Each further removed item steps the refresh index down by one.
                    num2--;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                // Old items are handled as in Remove, then the new ones as in Add.
                int num3 = e.OldStartingIndex - 1;
                foreach (object oldItem2 in e.OldItems)
                {
                    if (oldItem2 is ECamData)
                    {
                        this.RefreshCurveOfECamData(num3);
                    }
                    num3--;
                }
                num3 = e.NewStartingIndex;
                foreach (object obj2 in e.NewItems)
                {
                    ECamData eCamData2 = obj2 as ECamData;
                    if (eCamData2 != null)
                    {
                        eCamData2.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(this.ECamData_PropertyChanged).Handler;
                        eCamData2.CurveSetting.PropertyChanged += new WeakEventHandler<PropertyChangedEventArgs>(this.CurveSetting_PropertyChanged).Handler;
                        this.RefreshCurveOfECamData(num3);
                    }
                    num3++;
                }
            }
            // Runs for every action, so whichever row ends up last, or none for an emptied table,
            // gets the last-row editor state.
            ECamData lastECamDataTemp = this.Table.LastOrDefault<ECamData>();
            this.RefreshLastEditProperties(this.lastECamDataTemp, lastECamDataTemp);
            this.lastECamDataTemp = lastECamDataTemp;
        }

        /// <summary>
        /// Only a change of master, slave or curve setting alters a curve, so other property
        /// changes are ignored. The row's current index is looked up each time because rows shift
        /// as others are inserted or removed.
        /// </summary>
        private void ECamData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ECamData eCamData = sender as ECamData;
            if (eCamData != null && (e.PropertyName == "MasterAxis" || e.PropertyName == "SlaveAxis" || e.PropertyName == "CurveSetting"))
            {
                int index = this.Table.FindIndex((ECamData data) => data == eCamData);
                this.RefreshCurveOfECamData(index);
            }
        }

        /// <summary>
        /// When a setting's curve type changes, its four user-defined flags are cleared so later
        /// refreshes recompute connect values from the curve instead of keeping values entered for
        /// the old type. This handler does not rebuild curves itself.
        /// </summary>
        private void CurveSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            ECamCurveSetting ecamCurveSetting = sender as ECamCurveSetting;
            if (ecamCurveSetting != null && e.PropertyName == "Type")
            {
                ecamCurveSetting.IsVelUserDefine = false;
                ecamCurveSetting.IsAccUserDefine = false;
                ecamCurveSetting.IsJerkUserDefine = false;
                ecamCurveSetting.IsSymmetryUserDefine = false;
            }
        }

        /// <summary>
        /// The live row collection, shared with whoever passed it in; events from it and from its
        /// rows and settings drive the curve refreshes.
        /// </summary>
        private ObservableCollection<ECamData> table;

        /// <summary>
        /// The row that was last after the previous collection change, kept so its hidden editors
        /// can be shown again once another row becomes last.
        /// </summary>
        private ECamData lastECamDataTemp;

        /// <summary>
        /// 支持的曲线
        /// </summary>
        public ObservableCollection<CurveData> SupportCurve
        {
            get
            {
                return this.supportCurve;
            }
        }

        private double intervalUnit = 0.01;

        /// <summary>
        /// Initialized here so it exists before the constructors call InitCurveDatas, which fills
        /// it with one entry per CurveType.
        /// </summary>
        private ObservableCollection<CurveData> supportCurve = new ObservableCollection<CurveData>();
    }
}
