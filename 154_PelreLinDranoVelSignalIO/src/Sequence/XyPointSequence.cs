/*
 * Adapts the generic double/double XY sequence to WPF Point and Vector values. Each Append, Insert
 * and Replace overload splits points or vectors into X and Y parts and passes them to the base
 * method of the same name; the enumerable overloads make one bulk call with parallel arrays. The
 * getters read X and Y at the same indexes and zip them back into Point or Vector objects.
 * ParserXML rebuilds a sequence from saved attributes and Point elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.ComponentModel;
using System.Windows.Threading;
using MathNet.Numerics.LinearAlgebra.Double.Solvers;
using PelreLin.DranoVel.SignalIO.Sequence;


namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// 確保推入Sequence依續為 x1, y1, x2, y2, x3, y3...or{x1, x2, x3, ...}{y1, y2, y3, ...}或是{point1, point2, point3, point4,...}
    /// or {vecotr1, vector2, vector3, ...}
    /// </summary>
    public class XyPointSequence : XySequence<double, double>
    {
        public XyPointSequence(string name, int capacity) : base(name, capacity)
        {
          
        }

        #region == Append ==
        public void Append(Point point)
        {
            this.Append(point.X, point.Y);
        }
        /// <summary>
        /// Builds parallel X and Y arrays in source order so the whole set goes to the base Append
        /// in one call.
        /// </summary>
        public void Append(IEnumerable<Point> points)
        {
            double[] x = new double[points.Count()];
            double[] y = new double[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                x[i] = points.ElementAt(i).X;
                y[i] = points.ElementAt(i).Y;
            }
            Append(x, y);
        }

        public void Append(Vector vector)
        {
            this.Append(vector.X, vector.Y);
        }
        /// <summary>
        /// Same split as the Point overload, reading Vector.X and Vector.Y.
        /// </summary>
        public void Append(IEnumerable<Vector> vectors)
        {
            double[] x = new double[vectors.Count()];
            double[] y = new double[vectors.Count()];
            for (int i = 0; i < vectors.Count(); i++)
            {
                x[i] = vectors.ElementAt(i).X;
                y[i] = vectors.ElementAt(i).Y;
            }

            Append(x, y);
        }
        #endregion

        #region == Insert == 
        public void Insert(int index, Point point)
        {
            this.Insert(index, point.X, point.Y);
        }
        /// <summary>
        /// Points are inserted as one block starting at startIndex, keeping their order.
        /// </summary>
        public void Insert(int startIndex, IEnumerable<Point> points)
        {
            double[] x = new double[points.Count()];
            double[] y = new double[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                x[i] = points.ElementAt(i).X;
                y[i] = points.ElementAt(i).Y;
            }

            Insert(startIndex, x, y);
        }
        public void Insert(int index, Vector vector)
        {
            this.Insert(index, vector.X, vector.Y);
        }
        public void Insert(int startIndex, IEnumerable<Vector> vectors)
        {
            double[] x = new double[vectors.Count()];
            double[] y = new double[vectors.Count()];
            for (int i = 0; i < vectors.Count(); i++)
            {
                x[i] = vectors.ElementAt(i).X;
                y[i] = vectors.ElementAt(i).Y;
            }

            Insert(startIndex, x, y);
        }
        #endregion

        #region == Replace == 
        /// <summary>
        /// Overwrites the pair at index through the base Replace; the count does not change.
        /// </summary>
        public void Replace(int index, Point point)
        {
            this.Replace(index, point.X, point.Y);
        }
        public void Replace(int index, Vector vector)
        {
            this.Replace(index, vector.X, vector.Y);
        }
        #endregion

        #region == Get ==
        /// <summary>
        /// Negative indexes throw here. The value comes from the base GetX and GetY at the same
        /// index.
        /// </summary>
        public Point GetPoint(int index)
        {
            if (index > this.count || index < 0)
                throw new Exception("index超出範圍");

            double x = this.GetX(index);
            double y = this.GetY(index);

            return new Point(x, y);
        }

        public Vector GetVector(int index)
        {
            if (index > this.count || index < 0)
                throw new Exception("index超出範圍");

            double x = this.GetX(index);
            double y = this.GetY(index);

            return new Vector(x, y);
        }

        /// <summary>
        /// Limits are checked against capacity, not the current Count. Example: with capacity 100,
        /// startIndex 90 and count 10 pass because 90 + 10 is not above 100, while count 100 is
        /// rejected by the first check.
        /// </summary>
        public List<Point> GetRangePoint(int startIndex, int count)
        {
            if (count >= this.capacity)
                throw new Exception("取得陣列長度超過設定容量");
            if ((startIndex + count) > this.capacity)
                throw new Exception("取得陣列位置超過設定容量");

            // X and Y are fetched as separate ranges and zipped by position into Point objects.
            double[] x = this.GetXRange(startIndex, count);
            double[] y = this.GetYRange(startIndex, count);

            List<Point> points = new List<Point>();

            for (int i = 0; i < count; i++)
            {
                points.Add(new Point(x[i], y[i]));
            }

            return points;
        }

        public List<Vector> GetRangeVector(int startIndex, int count)
        {
            if (count >= this.capacity)
                throw new Exception("取得陣列長度超過設定容量");
            if ((startIndex + count) > this.capacity)
                throw new Exception("取得陣列位置超過設定容量");

            double[] x = this.GetXRange(startIndex, count);
            double[] y = this.GetYRange(startIndex, count);

            List<Vector> vector = new List<Vector>();

            for (int i = 0; i < count; i++)
            {
                vector.Add(new Vector(x[i], y[i]));
            }

            return vector;
        }

        /// <summary>
        /// Covers indexes 0 to Count - 1 and returns an empty list for an empty sequence.
        /// </summary>
        public List<Point> GetAllPoint()
        {
            double[] x = this.GetXRange(0, this.Count);
            double[] y = this.GetYRange(0, this.Count);

            List<Point> points = new List<Point>();

            for (int i = 0; i < this.Count; i++)
            {
                points.Add(new Point(x[i], y[i]));
            }

            return points;
        }

        public List<Vector> GetAllVector()
        {
            double[] x = this.GetXRange(0, this.Count);
            double[] y = this.GetYRange(0, this.Count);

            List<Vector> vector = new List<Vector>();

            for (int i = 0; i < this.Count; i++)
            {
                vector.Add(new Vector(x[i], y[i]));
            }

            return vector;
        }
        #endregion

        /// <summary>
        /// Hides the base parser with the new modifier and returns the Point-based type. All eleven
        /// attributes must be present, and DataType must parse to SequenceDataType.Xy. A missing
        /// attribute or another data type throws.
        /// </summary>
        public static new XyPointSequence ParserXML(XElement source)
        {
            if (source.HasAttributes == false)
                throw new Exception("Xml dosen't contain any information");

            XAttribute srcName = source.Attribute("Name");
            XAttribute srcDescription = source.Attribute("Description");
            XAttribute srcCapacity = source.Attribute("Capacity");
            XAttribute srcCount = source.Attribute("Count");
            XAttribute srcStartIndex = source.Attribute("StartIndex");
            XAttribute srcAddedEventMaxDelayTime = source.Attribute("AddedEventMaxDelayTime");
            XAttribute srcAddedEventMaxCount = source.Attribute("AddedEventMaxCount");
            XAttribute srcDataType = source.Attribute("DataType");
            XAttribute srcXTypeCodeNode = source.Attribute("xTypeCodeNode");
            XAttribute srcYTypeCodeNode = source.Attribute("yTypeCodeNode");
            XAttribute acceptsUnsortedData = source.Attribute("AcceptsUnsortedData");

            if (srcName == null
                || srcDescription == null
                || srcCapacity == null
                || srcCount == null
                || srcStartIndex == null
                || srcAddedEventMaxDelayTime == null
                || srcAddedEventMaxCount == null
                || srcDataType == null
                || srcXTypeCodeNode == null
                || srcYTypeCodeNode == null
                || acceptsUnsortedData == null)
                throw new Exception("Xml dosen't contain matched information");

            // Enum.Parse throws when the stored text is not a SequenceDataType name.
            SequenceDataType dataType = (SequenceDataType)Enum.Parse(typeof(SequenceDataType), srcDataType.Value);

            if (dataType != SequenceDataType.Xy)
                throw new Exception("Xml is not xy sequence");

            string name = srcName.Value;
            string description = srcDescription.Value;
            int capacity = Convert.ToInt32(srcCapacity.Value);
            int count = Convert.ToInt32(srcCount.Value);
            int startIndex = Convert.ToInt32(srcStartIndex.Value);
            int addedEventMaxDelayTime = Convert.ToInt32(srcAddedEventMaxDelayTime.Value);
            int addedEventMaxCount = Convert.ToInt32(srcAddedEventMaxCount.Value);
            TypeCode typeCodeX = (TypeCode)Enum.Parse(typeof(TypeCode), srcXTypeCodeNode.Value);
            TypeCode typeCodeY = (TypeCode)Enum.Parse(typeof(TypeCode), srcYTypeCodeNode.Value);
            bool acceptsUnsortedDataValue = Convert.ToBoolean(acceptsUnsortedData.Value);

            // Count and the start index are restored from the attributes before the data loop. The
            // loop only fills array slots, so Count comes from the attribute, not from the number
            // of Point elements.
            XyPointSequence sequence = new XyPointSequence(name, capacity)
            {
                Description = description,
                sequenceStartIndex = startIndex,
                SequenceAddedEventMaxDelayTime = addedEventMaxDelayTime,
                SequenceAddedEventMaxCount = addedEventMaxCount,
                Count = count,
                AcceptsUnsortedData = acceptsUnsortedDataValue,
            };

            // Expects a Data child holding Point elements with X and Y attributes.
            IEnumerable<XElement> points = source.Element("Data").Elements("Point");

            int index = 0;
            foreach (XElement point in points)
            {
                // Values are written into the backing arrays by position from 0, not through
                // Append. Convert.ChangeType returns a boxed value of the stored type code, and
                // the (double) cast unboxes it, so the type codes must be Double for the cast to
                // succeed.
                sequence.xSequence[index] = (double)Convert.ChangeType(point.Attribute("X").Value, typeCodeX);
                sequence.ySequence[index] = (double)Convert.ChangeType(point.Attribute("Y").Value, typeCodeY);

                index++;
            }

            return sequence;
        }

        /// <summary>
        /// Adds nothing beyond the base disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
