/*
 * XyzSequence keeps three parallel lists of X, Y and Z values that hold the same number of items
 * and are capped at Capacity by dropping the oldest points. Every append goes through
 * AppendRangeData, which checks the lengths, adds the data under a lock on the instance, trims
 * from the front and updates Count before raising a SequenceChanged Append event. Clear follows
 * the same pattern with a Reset event. Capacity and TargetName raise PropertyChanged only when
 * their value actually changes.
 */
using System;
using System.Drawing.Imaging;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    /// <summary>
    /// XyzSequence的資料型態必須是IComparable為上限
    /// </summary>
    /// <typeparam name="TX"></typeparam>
    /// <typeparam name="TY"></typeparam>
    /// <typeparam name="TZ"></typeparam>
    public class XyzSequence<TX, TY, TZ> : SequenceBase, IXyzSequence<TX, TY, TZ> where TX : IComparable where TY: IComparable where TZ: IComparable
    {
        public const string NODE_NAME = "XyzSequence";
        private readonly System.Collections.Generic.List<TX> xSequence = new System.Collections.Generic.List<TX>();
        private readonly System.Collections.Generic.List<TY> ySequence = new System.Collections.Generic.List<TY>();
        private readonly System.Collections.Generic.List<TZ> zSequence = new System.Collections.Generic.List<TZ>();
        /// <summary>
        /// The default is int.MaxValue, so unless Capacity is set, no points are ever trimmed.
        /// </summary>
        private int capacity = int.MaxValue;
        private string targetName = string.Empty;

        public XyzSequence()
        {
            SequenceDataType = SequenceDataType.Xyz;
        }

        /// <summary>
        /// The oldest points are dropped once Count passes Capacity.
        /// </summary>
        public override int Capacity
        {
            get => capacity;
            // Lowering Capacity does not trim the stored points; the trim happens on the next
            // append.
            set { if (capacity != value) { capacity = value; OnPropertyChaneged("Capacity"); } }
        }

        public override string TargetName
        {
            get => targetName;
            set { if (targetName != value) { targetName = value; OnPropertyChaneged("TargetName"); } }
        }

        public void AppendData(TX x, TY y, TZ z)
        {
            // Each value is wrapped in a one-element array so that single appends share the same
            // check, trim and event logic.
            AppendRangeData(new[] { x }, new[] { y }, new[] { z });
        }

        public void AppendRangeData(TX[] x, TY[] y, TZ[] z)
        {
            // The lengths are checked before locking, so a mismatched call throws
            // ArgumentException and leaves the lists untouched; a null array throws
            // NullReferenceException.
            if (x.Length != y.Length || x.Length != z.Length)
                throw new ArgumentException("The x, y and z data must be paired");

            // The append, trim, Count update and event all happen under one lock, so concurrent
            // appends cannot interleave, and event handlers run while the lock is held.
            lock (this)
            {
                xSequence.AddRange(x);
                ySequence.AddRange(y);
                zSequence.AddRange(z);
                // Example: with capacity 5 and 4 points stored, appending 3 gives 7 points, so
                // over is 2 and the two oldest points are removed from every list, leaving 5.
                int over = xSequence.Count - capacity;
                if (over > 0)
                {
                    xSequence.RemoveRange(0, over);
                    ySequence.RemoveRange(0, over);
                    zSequence.RemoveRange(0, over);
                }
                Count = xSequence.Count;
                // The start index is Count minus the batch size, which points at the first new
                // item after trimming. For example, Count 5 after appending 3 gives start 2. A
                // batch larger than Capacity gives a negative start.
                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Append, Count - x.Length, x.Length));
            }
        }

        /// <summary>
        /// No lock is taken; an index outside 0 to Count-1 throws ArgumentOutOfRangeException from
        /// the list.
        /// </summary>
        public TX GetXData(int index) => xSequence[index];

        public TY GetYData(int index) => ySequence[index];

        public TZ GetZData(int index) => zSequence[index];

        public override void Clear()
        {
            lock (this)
            {
                xSequence.Clear();
                ySequence.Clear();
                zSequence.Clear();
                Count = 0;
                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Reset));
            }
        }

        public override void DelSequence()
        {
            Clear();
        }

        public override string GetDataText(int index)
        {
            // Each value's own ToString is used, so doubles follow the current culture; where the
            // decimal separator is a comma, the output has more than three comma-separated parts.
            return GetXData(index).ToString() + "," + GetYData(index).ToString() + "," + GetZData(index).ToString();
        }

        public override void AppendXml(System.Xml.Linq.XElement source)
        {
            // A null Name is written as an empty attribute. Two stored points give a Sequence
            // element with Count 2 and a Data child holding two Point elements.
            var node = new System.Xml.Linq.XElement("Sequence",
                new System.Xml.Linq.XAttribute("Name", Name ?? string.Empty),
                new System.Xml.Linq.XAttribute("Capacity", capacity),
                new System.Xml.Linq.XAttribute("Count", Count),
                new System.Xml.Linq.XAttribute("DataType", SequenceDataType));
            var data = new System.Xml.Linq.XElement("Data");
            for (int i = 0; i < Count; i++)
                data.Add(new System.Xml.Linq.XElement("Point", new System.Xml.Linq.XAttribute("X", xSequence[i].ToString()), new System.Xml.Linq.XAttribute("Y", ySequence[i].ToString()), new System.Xml.Linq.XAttribute("Z", zSequence[i].ToString())));
            node.Add(data);
            source.Add(node);
        }
    }
}
