/*
 * Adapts XySequence<double, double> to WPF Point and Vector values. Writers split points or
 * vectors into parallel X and Y arrays and pass them to the sequence's own Append, Insert or
 * Replace, while readers fetch X and Y separately and pair them up again. The Point and Vector
 * versions of each method are the same apart from the type they build or read.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    public static class XySequencePointExtension
    {
        public static void Append(this XySequence<double, double> sequence, Point point)
        {
            sequence.Append(point.X, point.Y);
        }

        public static void Append(this XySequence<double, double> sequence, IEnumerable<Point> points)
        {
            // The input is counted and indexed again on every pass through the loop, so it must
            // yield the same items in the same order each time it is enumerated.
            double[] x = new double[points.Count()];
            double[] y = new double[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                x[i] = points.ElementAt(i).X;
                y[i] = points.ElementAt(i).Y;
            }
            // X and Y are handed over as two arrays of equal length, with element i of each coming
            // from the same point.
            sequence.Append(x, y);
        }

        public static void Append(this XySequence<double, double> sequence, Vector vector)
        {
            sequence.Append(vector.X, vector.Y);
        }

        public static void Append(this XySequence<double, double> sequence, IEnumerable<Vector> vectors)
        {
            double[] x = new double[vectors.Count()];
            double[] y = new double[vectors.Count()];
            for (int i = 0; i < vectors.Count(); i++)
            {
                x[i] = vectors.ElementAt(i).X;
                y[i] = vectors.ElementAt(i).Y;
            }
            sequence.Append(x, y);
        }

        public static void Insert(this XySequence<double, double> sequence, int index, Point point)
        {
            sequence.Insert(index, point.X, point.Y);
        }

        /// <summary>
        /// The whole range is inserted in one call starting at startIndex, keeping the order of the
        /// input.
        /// </summary>
        public static void Insert(this XySequence<double, double> sequence, int startIndex, IEnumerable<Point> points)
        {
            double[] x = new double[points.Count()];
            double[] y = new double[points.Count()];
            for (int i = 0; i < points.Count(); i++)
            {
                x[i] = points.ElementAt(i).X;
                y[i] = points.ElementAt(i).Y;
            }
            sequence.Insert(startIndex, x, y);
        }

        public static void Insert(this XySequence<double, double> sequence, int index, Vector vector)
        {
            sequence.Insert(index, vector.X, vector.Y);
        }

        public static void Insert(this XySequence<double, double> sequence, int startIndex, IEnumerable<Vector> vectors)
        {
            double[] x = new double[vectors.Count()];
            double[] y = new double[vectors.Count()];
            for (int i = 0; i < vectors.Count(); i++)
            {
                x[i] = vectors.ElementAt(i).X;
                y[i] = vectors.ElementAt(i).Y;
            }
            sequence.Insert(startIndex, x, y);
        }

        public static void Replace(this XySequence<double, double> sequence, int index, Point point)
        {
            sequence.Replace(index, point.X, point.Y);
        }

        public static void Replace(this XySequence<double, double> sequence, int index, Vector vector)
        {
            sequence.Replace(index, vector.X, vector.Y);
        }

        public static Point GetPoint(this XySequence<double, double> sequence, int index)
        {
            // Rejects negative indices and indices above Count before reading; X and Y are then
            // read separately at that index.
            if (index > sequence.Count || index < 0)
            {
                throw new System.Exception("index超出範圍");
            }
            double x = sequence.GetX(index);
            double y = sequence.GetY(index);
            return new Point(x, y);
        }

        public static Vector GetVector(this XySequence<double, double> sequence, int index)
        {
            if (index > sequence.Count || index < 0)
            {
                throw new System.Exception("index超出範圍");
            }
            double x = sequence.GetX(index);
            double y = sequence.GetY(index);
            return new Vector(x, y);
        }

        /// <summary>
        /// Both checks compare against Capacity, not Count. With Capacity 100, a count of 100 is
        /// rejected, and a start of 95 with a count of 10 is rejected because 105 &gt; 100.
        /// </summary>
        public static List<Point> GetRangePoint(this XySequence<double, double> sequence, int startIndex, int count)
        {
            if (count >= sequence.Capacity)
            {
                throw new System.Exception("取得陣列長度超過設定容量");
            }
            if (startIndex + count > sequence.Capacity)
            {
                throw new System.Exception("取得陣列位置超過設定容量");
            }
            double[] x = sequence.GetXRange(startIndex, count);
            double[] y = sequence.GetYRange(startIndex, count);
            List<Point> points = new List<Point>();
            // Pairs x[i] with y[i], so the list keeps the sequence order from startIndex onward.
            for (int i = 0; i < count; i++)
            {
                points.Add(new Point(x[i], y[i]));
            }
            return points;
        }

        public static List<Vector> GetRangeVector(this XySequence<double, double> sequence, int startIndex, int count)
        {
            // Same Capacity limits as GetRangePoint, applied before either range is read.
            if (count >= sequence.Capacity)
            {
                throw new System.Exception("取得陣列長度超過設定容量");
            }
            if (startIndex + count > sequence.Capacity)
            {
                throw new System.Exception("取得陣列位置超過設定容量");
            }
            double[] x = sequence.GetXRange(startIndex, count);
            double[] y = sequence.GetYRange(startIndex, count);
            List<Vector> vectors = new List<Vector>();
            for (int i = 0; i < count; i++)
            {
                vectors.Add(new Vector(x[i], y[i]));
            }
            return vectors;
        }

        public static List<Point> GetAllPoint(this XySequence<double, double> sequence)
        {
            // Reads all Count entries in one range call per axis; when Count is zero the loop adds
            // nothing and an empty list is returned.
            double[] x = sequence.GetXRange(0, sequence.Count);
            double[] y = sequence.GetYRange(0, sequence.Count);
            List<Point> points = new List<Point>();
            for (int i = 0; i < sequence.Count; i++)
            {
                points.Add(new Point(x[i], y[i]));
            }
            return points;
        }

        public static List<Vector> GetAllVector(this XySequence<double, double> sequence)
        {
            // Same as GetAllPoint but builds Vector values from the paired X and Y entries.
            double[] x = sequence.GetXRange(0, sequence.Count);
            double[] y = sequence.GetYRange(0, sequence.Count);            
            List<Vector> vectors = new List<Vector>();
            for (int i = 0; i < sequence.Count; i++)
            {
                vectors.Add(new Vector(x[i], y[i]));
            }
            return vectors;
        }



    }
}
