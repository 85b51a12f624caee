/*
 * Stores paired X and Y values in two parallel arrays used as a fixed-size ring buffer.
 * sequenceStartIndex is the physical slot of logical item 0 and count is the number held, so
 * logical index i lives at (sequenceStartIndex + i) % capacity. Appending past capacity overwrites
 * the oldest item by moving the start forward. Edits run under lock(this) and then report through
 * OnSequenceChanged, which may batch appends. The IXySequence members box values to IComparable
 * and forward to the typed methods, and AppendXml and ParseXml save and rebuild a sequence as XML,
 * using reflection on the recorded generic types.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.SignalIO.Sequence
{
    public class XySequence<TX, TY> : SequenceBase, IXySequence<TX, TY>
        where TX : IComparable
        where TY : IComparable
    {
        public const string NODE_NAME = "XySequence";
        /// <summary>
        /// Upper bound enforced by the Capacity setter.
        /// </summary>
        protected const int MAXCAPACITY = 10000000;
        protected TX[] xSequence;
        protected TY[] ySequence;
        protected int capacity;
        protected string targetName = string.Empty;
        /// <summary>
        /// Scale factor used only by the WithGain views and saved to XML; it does not change stored
        /// values.
        /// </summary>
        public double gain = 1.0d;

        #region override properties

        /// <summary>
        /// Changing the capacity discards all data: both arrays are reallocated, start and count
        /// reset to 0, and any open append batch is dropped. Setting the current value again keeps
        /// the data. Values above MAXCAPACITY throw before anything changes.
        /// </summary>
        public override int Capacity
        {
            get => capacity;
            set
            {
                if (capacity != value)
                {
                    if (value > MAXCAPACITY)
                        throw new Exception("The max of capacity is" + MAXCAPACITY.ToString());
                    capacity = value;
                    lock (this)
                    {
                        IsOnCollectionAddedEventTriggered = false;
                        sequenceStartIndex = 0;
                        Count = 0;
                        xSequence = new TX[capacity];
                        ySequence = new TY[capacity];
                    }

                    OnPropertyChaneged("Capacity");
                }
            }
        }

        public override string TargetName
        {
            get => targetName;
            set
            {
                if (targetName != value)
                {
                    targetName = value;

                    OnPropertyChaneged("TargetName");
                }
            }
        }

        public double Gain
        {
            get => gain;
            set
            {
                if (gain != value)
                {
                    gain = value;
                    OnPropertyChaneged("Gain");
                }
            }
        }

        #endregion override properties

        /// <summary>
        /// Capacity is set through the property, so both arrays are allocated here.
        /// </summary>
        public XySequence(string name, int capacity)
        {
            Name = name;
            Capacity = capacity;
            Description = "";
            SequenceDataType = SequenceDataType.Xy;
        }

        #region implements IXySequence

        public Type XType => typeof(TX);

        public Type YType => typeof(TY);

        IEnumerable<IComparable> IXySequence.XValues => GetXRange(0, count).Select(x => (IComparable)x);

        IEnumerable<IComparable> IXySequence.YValues => GetYRange(0, count).Select(y => (IComparable)y);

        /// <summary>
        /// Each Y is unboxed to double before scaling, so this view only works when TY is double;
        /// any other type throws InvalidCastException.
        /// </summary>
        IEnumerable<IComparable> IXySequence.YValuesWithGain => GetYRange(0, count).Select(y => (IComparable)y).Select(y => (IComparable)((double)(object)y * Gain));

        public IEnumerable<TX> XValues => GetXRange(0, count);

        public IEnumerable<TY> YValues => GetYRange(0, count);

        /// <summary>
        /// Writes at slot (start + count) % capacity. While the buffer is not full, count grows.
        /// When it is full, that slot holds the oldest item, so start moves forward one slot,
        /// wrapping at capacity, and count stays the same. Example: capacity 4, start 0, count 4:
        /// the new pair goes to slot 0 and start becomes 1. The event reports logical index Count -
        /// 1. A capacity below 1 returns at once, which also avoids a modulo by zero.
        /// </summary>
        public void Append(TX xData, TY yData)
        {
            if (capacity < 1)
                return;

            lock (this)
            {
                int rang = (sequenceStartIndex + count) % capacity;
                if (sequenceStartIndex + count >= capacity)
                {
                    sequenceStartIndex++;
                    if (sequenceStartIndex >= capacity)
                        sequenceStartIndex = 0;
                }
                else
                    count++;

                xSequence[rang] = xData;
                ySequence[rang] = yData;

                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Append, Count - 1, 1));
            }
        }

        /// <summary>
        /// Lengths are checked before anything is written. Each pair goes through the single
        /// Append, so it may raise its own event or join the append batch. Holding the lock across
        /// the loop keeps the pairs contiguous against other threads, because the lock is
        /// re-entrant.
        /// </summary>
        public void Append(TX[] xRangeData, TY[] yRangeData)
        {
            if (xRangeData.Length != yRangeData.Length)
                throw new Exception("Length is diffirent");

            lock (this)
            {
                for (int i = 0; i < xRangeData.Length; i++)
                {
                    Append(xRangeData[i], yRangeData[i]);
                }
            }
        }

        /// <summary>
        /// The casts throw InvalidCastException when the values are not TX and TY.
        /// </summary>
        public void Append(IComparable xData, IComparable yData)
        {
            Append((TX)xData, (TY)yData);
        }

        public void Append(IComparable[] xRangeData, IComparable[] yRangeData)
        {
            Append(xRangeData.Select(x => (TX)x).ToArray(), yRangeData.Select(y => (TY)y).ToArray());
        }

        /// <summary>
        /// Shifts the items from index to the end one slot toward the end, walking back from the
        /// last item, and then writes the new pair at index. Index must be below count, so
        /// inserting at the end is done with Append. When the buffer is full, the first pass only
        /// decrements count and moves nothing, so the last item is overwritten by the shift and
        /// count returns to capacity afterwards.
        /// </summary>
        public void Insert(int index, TX x, TY y)
        {
            if (index >= count || index < 0)
                throw new Exception("index超出範圍");
            lock (this)
            {
                int endNum = (sequenceStartIndex + count - 1) % capacity;
                int rang;

                int len = count - index;
                for (int i = 0; i < len; i++)
                {
                    if (count == capacity)
                        count--;
                    else
                    {
                        rang = endNum - i;
                        if (rang < 0)
                            rang += capacity;
                        int rang1 = rang + 1;

                        if (rang1 > capacity - 1)
                            rang1 -= capacity;

                        xSequence[rang1] = xSequence[rang];
                        ySequence[rang1] = ySequence[rang];
                    }
                }

                rang = (sequenceStartIndex + index) % capacity;
                xSequence[rang] = x;
                ySequence[rang] = y;

                if (count < capacity)
                    count++;
                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Insert, index, 1));
            }
        }

        /// <summary>
        /// Inserts the pairs at consecutive positions, so x[0] lands at startIndex and the items
        /// that were there end up after the inserted block. The checks reject mismatched lengths, a
        /// block of at least capacity, and a block ending past capacity. Each pair raises its own
        /// Insert event.
        /// </summary>
        public void Insert(int startIndex, TX[] x, TY[] y)
        {
            if (x.Length != y.Length)
                throw new Exception("長度不一致");
            if (x.Length >= capacity)
                throw new Exception("插入陣列長度超過設定容量");
            if (startIndex + x.Length > capacity)
                throw new Exception("插入陣列位置超過設定容量");

            lock (this)
            {
                for (int i = 0; i < x.Length; i++)
                {
                    Insert(startIndex + i, x[i], y[i]);
                }
            }
        }

        /// <summary>
        /// Pulls each item after index one slot toward the front, clears the old last slot and
        /// decrements count. When start + count stays below capacity, slots are taken as index + i
        /// directly. Otherwise the positions are offset by start and wrap at capacity.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index > count || index < 0)
                throw new Exception("index超出範圍");

            lock (this)
            {
                int rang, rangOrg;
                for (int i = 0; i < count - index - 1; i++)
                {
                    if (sequenceStartIndex + count < capacity)
                    {
                        rang = index + i;
                        rangOrg = rang + 1;
                    }
                    else
                    {
                        rang = sequenceStartIndex + index + i >= capacity ? sequenceStartIndex + index + i - capacity : sequenceStartIndex + index + i;
                        rangOrg = (rang == capacity - 1 ? 0 : rang + 1);
                    }

                    xSequence[rang] = xSequence[rangOrg];
                    ySequence[rang] = ySequence[rangOrg];

                }

                // The one-element arrays only supply default(TX) and default(TY) to clear the
                // vacated last slot.
                TX[] reaX = new TX[] { default(TX) };
                TY[] reaY = new TY[] { default(TY) };
                rang = (sequenceStartIndex + count - 1) % capacity;
                xSequence[rang] = reaX[0];
                ySequence[rang] = reaY[0];
                count--;

                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Remove, index, 1));
            }
        }

        /// <summary>
        /// The parameter count shadows the field. Each RemoveAt at the same position pulls the next
        /// item into startIndex, so repeating it count times removes a contiguous block, with one
        /// Remove event per item.
        /// </summary>
        public void RemoveRange(int startIndex, int count)
        {
            if (count >= capacity)
                throw new Exception("移除陣列長度超過設定容量");
            if (startIndex + count > capacity)
                throw new Exception("移除陣列位置超過設定容量");

            lock (this)
            {
                for (int i = 0; i < count; i++)
                {
                    RemoveAt(startIndex);
                }
            }
        }

        /// <summary>
        /// Writes directly to array slot index and raises a Replace event with length 0.
        /// </summary>
        public void Replace(int index, TX x, TY y)
        {
            if (index > count || index < 0)
                throw new Exception("index超出範圍");

            lock (this)
            {
                xSequence[index] = x;
                ySequence[index] = y;

                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Replace, index, 0));
            }
        }

        /// <summary>
        /// Sets Gain, which raises PropertyChanged if the value differs, then raises a Gain
        /// sequence event carrying the factor; events other than Append are never batched.
        /// </summary>
        public void SetGainShift(double gain)
        {
            lock (this)
            {
                this.Gain = gain;

                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Gain, gain));
            }
        }

        /// <summary>
        /// Searches the whole array with TX's default equality, then turns the first matching
        /// physical slot into a logical index: (capacity + slot - start) % capacity. Example:
        /// capacity 10, start 7, a match in slot 2 gives 5. Returns -1 when there is no match.
        /// </summary>
        public int Find(TX xValue)
        {
            lock (this)
            {
                List<TX> q = xSequence.ToList();
                int indexPos = q.IndexOf(xValue);
                if (indexPos >= 0)
                {
                    int sss = (capacity + indexPos - sequenceStartIndex) % capacity;
                    return sss;
                }
                else
                    return -1;
            }
        }

        /// <summary>
        /// Maps a logical index to physical slot (start + index) % capacity.
        /// </summary>
        public TX GetX(int index)
        {
            if (index > count || index < 0)
                throw new Exception("index超出範圍");

            lock (this)
            {
                return xSequence[(sequenceStartIndex + index) % capacity];
            }
        }

        /// <summary>
        /// Returns default when the computed slot is outside the array. With an empty buffer and
        /// start 0, (0 + 0 - 1) % capacity is -1 in C#, so this returns default(TX).
        /// </summary>
        public TX GetLastX()
        {
            lock (this)
            {
                if ((sequenceStartIndex + count - 1) % capacity >= xSequence.Count() || (sequenceStartIndex + count - 1) % capacity < 0)
                {
                    TX reaX = default(TX);
                    return reaX;
                }
                return xSequence[(sequenceStartIndex + count - 1) % capacity];
            }
        }

        public TY GetY(int index)
        {
            if (index > count || index < 0)
                throw new Exception("index超出範圍");

            lock (this)
            {
                return ySequence[(sequenceStartIndex + index) % capacity];
            }
        }

        /// <summary>
        /// Reads slot (start + count - 1) % capacity, the newest item.
        /// </summary>
        public TY GetLastY()
        {
            lock (this)
            {
                return ySequence[(sequenceStartIndex + count - 1) % capacity];
            }
        }

        /// <summary>
        /// Returns default(TY) when the buffer is empty. Otherwise it takes the LINQ Max over the
        /// values from GetYRange, ordered by TY's IComparable.
        /// </summary>
        public TY GetMaxY()
        {
            lock (this)
            {
                if (count < 1)
                {
                    TY reaY = default(TY);
                    return reaY;
                }
                return GetYRange(sequenceStartIndex, count).Max();
            }
        }

        /// <summary>
        /// Reads count items through GetX, starting at a logical index. Each position is wrapped
        /// modulo capacity before GetX adds the start offset. Only a count above capacity is
        /// rejected here; GetX checks each index.
        /// </summary>
        public TX[] GetXRange(int startIndex, int count)
        {
            if (count > capacity)
                throw new Exception("取得陣列長度超過設定容量");

            lock (this)
            {
                TX[] rea = new TX[count];
                for (int i = 0; i < count; i++)
                {
                    rea[i] = GetX((startIndex + i) % capacity);
                }
                return rea;
            }
        }

        public TY[] GetYRange(int startIndex, int count)
        {
            if (count > capacity)
                throw new Exception("取得陣列長度超過設定容量");

            lock (this)
            {
                TY[] rea = new TY[count];
                for (int i = 0; i < count; i++)
                {
                    rea[i] = GetY((startIndex + i) % capacity);
                }
                return rea;
            }
        }

        /// <summary>
        /// Returns the newest count items, oldest first, read straight from the array: item i comes
        /// from slot (start + this.count - count + i) % capacity, where this.count is the stored
        /// count and count is the parameter. Example: capacity 5, start 2, 5 stored, count 2 gives
        /// slots 0 and 1.
        /// </summary>
        public TX[] GetLastXRange(int count)
        {
            if (count > capacity)
                throw new Exception("取得陣列長度超過設定容量");

            lock (this)
            {
                TX[] rea = new TX[count];
                for (int i = 0; i < count; i++)
                {
                    var rang = (sequenceStartIndex + this.count - count + i) % capacity;
                    rea[i] = xSequence[rang];
                }
                return rea;
            }
        }

        public TY[] GetLastYRange(int count)
        {
            if (count > capacity)
                throw new Exception("取得陣列長度超過設定容量");

            lock (this)
            {
                TY[] rea = new TY[count];
                for (int i = 0; i < count; i++)
                {
                    var rang = (sequenceStartIndex + this.count - count + i) % capacity;
                    rea[i] = ySequence[rang];
                }
                return rea;
            }
        }

        /// <summary>
        /// The explicit IXySequence members box the typed results to IComparable and otherwise
        /// behave like the typed methods.
        /// </summary>
        IComparable IXySequence.GetX(int index)
        {
            return GetX(index);
        }

        IComparable IXySequence.GetY(int index)
        {
            return GetY(index);
        }

        IComparable[] IXySequence.GetXRange(int startIndex, int count)
        {
            return GetXRange(startIndex, count).Select(x => (IComparable)x).ToArray();
        }

        IComparable[] IXySequence.GetYRange(int startIndex, int count)
        {
            return GetYRange(startIndex, count).Select(y => (IComparable)y).ToArray();
        }

        IComparable IXySequence.GetLastX()
        {
            return GetLastX();
        }

        IComparable IXySequence.GetLastY()
        {
            return GetLastY();
        }

        IComparable[] IXySequence.GetLastXRange(int count)
        {
            return GetLastXRange(count).Select(x => (IComparable)x).ToArray();
        }

        IComparable[] IXySequence.GetLastYRange(int count)
        {
            return GetLastYRange(count).Select(y => (IComparable)y).ToArray();
        }

        /// <summary>
        /// Uses the same double-only scaling as YValuesWithGain.
        /// </summary>
        IComparable[] IXySequence.GetLastYRangeWithGain(int count)
        {
            return GetLastYRange(count).Select(y => (IComparable)y).Select(y => (IComparable)((double)(object)y * Gain)).ToArray();
        }

        #endregion implements IXySequence

        /// <summary>
        /// Keeps the capacity but replaces both arrays, resets start and count, drops any open
        /// append batch and raises Reset, which is never batched.
        /// </summary>
        public override void Clear()
        {
            lock (this)
            {
                IsOnCollectionAddedEventTriggered = false;
                sequenceStartIndex = 0;
                Count = 0;
                xSequence = null;
                xSequence = new TX[capacity];
                ySequence = null;
                ySequence = new TY[capacity];

                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Reset));
            }
        }

        /// <summary>
        /// Unlike Clear, leaves both arrays null, so appends and reads hit null arrays until
        /// Capacity is set to a different value.
        /// </summary>
        public override void DelSequence()
        {
            lock (this)
            {
                IsOnCollectionAddedEventTriggered = false;
                sequenceStartIndex = 0;
                Count = 0;
                xSequence = null;
                ySequence = null;

                OnSequenceChanged(new SequenceChangedEventArgs(SequenceChangedAction.Reset));
            }
        }

        /// <summary>
        /// Joins X and Y with a comma, using each type's ToString.
        /// </summary>
        public override string GetDataText(int index)
        {
            return GetX(index).ToString() + "," + GetY(index).ToString();
        }

        /// <summary>
        /// Adds a Sequence element with one attribute per setting, the full type names of TX and
        /// TY, and a Data child of Point elements. Points come from array slots 0 to count - 1 in
        /// physical order. StartIndex is stored separately so ParseXml can restore it. ParseXml
        /// reads the values back with the types' static Parse(string), so they must round-trip
        /// through ToString.
        /// </summary>
        public override void AppendXml(XElement source)
        {
            XElement xySequenceNode = new XElement("Sequence");
            xySequenceNode.Add(new XAttribute("Name", Name));
            xySequenceNode.Add(new XAttribute("Description", Description));
            xySequenceNode.Add(new XAttribute("Capacity", capacity));
            xySequenceNode.Add(new XAttribute("Count", count));
            xySequenceNode.Add(new XAttribute("StartIndex", sequenceStartIndex));
            xySequenceNode.Add(new XAttribute("AddedEventMaxDelayTime", SequenceAddedEventMaxDelayTime));
            xySequenceNode.Add(new XAttribute("AddedEventMaxCount", SequenceAddedEventMaxCount));
            xySequenceNode.Add(new XAttribute("DataType", SequenceDataType));
            xySequenceNode.Add(new XAttribute("xTypeNode", XType.FullName));
            xySequenceNode.Add(new XAttribute("yTypeNode", YType.FullName));
            xySequenceNode.Add(new XAttribute("AcceptsUnsortedData", AcceptsUnsortedData));
            xySequenceNode.Add(new XAttribute("Gain", Gain));

            XElement dataNode = new XElement("Data");
            for (int i = 0; i < count; i++)
            {
                dataNode.Add(new XElement("Point", new XAttribute("X", xSequence[i].ToString()), new XAttribute("Y", ySequence[i].ToString())));
            }
            xySequenceNode.Add(dataNode);

            source.Add(xySequenceNode);
        }

        /// <summary>
        /// Requires each setting attribute to be present and DataType to parse to Xy, or it throws.
        /// It builds XySequence of the recorded types through the (name, capacity) constructor,
        /// then parses each Point with the types' static Parse(string) and appends it through the
        /// typed Append by reflection. Afterwards it writes the saved start index into the field
        /// and applies the remaining settings through their properties.
        /// </summary>
        public static IXySequence ParseXml(XElement source)
        {
            if (!source.HasAttributes)
                throw new Exception("Xml dosen't contain any information");

            XAttribute name = source.Attribute("Name");
            XAttribute description = source.Attribute("Description");
            XAttribute capacity = source.Attribute("Capacity");
            XAttribute count = source.Attribute("Count");
            XAttribute startIndex = source.Attribute("StartIndex");
            XAttribute addedEventMaxDelayTime = source.Attribute("AddedEventMaxDelayTime");
            XAttribute addedEventMaxCount = source.Attribute("AddedEventMaxCount");
            XAttribute dataType = source.Attribute("DataType");
            XAttribute xTypeNode = source.Attribute("xTypeNode");
            XAttribute yTypeNode = source.Attribute("yTypeNode");
            XAttribute acceptsUnsortedData = source.Attribute("AcceptsUnsortedData");
            XAttribute gain = source.Attribute("Gain");
            if (name == null || description == null || capacity == null || count == null || startIndex == null ||
                addedEventMaxDelayTime == null || addedEventMaxCount == null || dataType == null ||
                acceptsUnsortedData == null || gain == null)
                throw new Exception("Xml dosen't contain matched information");

            if ((SequenceDataType)Enum.Parse(typeof(SequenceDataType), dataType.Value) != SequenceDataType.Xy)
                throw new Exception("Xml is not xy sequence");

            string seqName = name.Value;
            string seqDescription = description.Value;
            int seqCapacity = System.Convert.ToInt32(capacity.Value);
            int seqCount = System.Convert.ToInt32(count.Value);
            int seqStartIndex = System.Convert.ToInt32(startIndex.Value);
            int seqAddedEventMaxDelayTime = System.Convert.ToInt32(addedEventMaxDelayTime.Value);
            int seqAddedEventMaxCount = System.Convert.ToInt32(addedEventMaxCount.Value);
            bool seqAcceptsUnsortedData = System.Convert.ToBoolean(acceptsUnsortedData.Value);
            double seqGain = System.Convert.ToDouble(gain.Value);
            Type xType = Type.GetType(xTypeNode.Value);
            Type yType = Type.GetType(yTypeNode.Value);

            // Type.GetType returns null for a name it cannot resolve, and MakeGenericType then
            // throws.
            var type = typeof(XySequence<,>).MakeGenericType(xType, yType);
            object xySequence = Activator.CreateInstance(type, seqName, seqCapacity);
            var instanceFlag = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public;
            var staticFlag = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public;
            foreach (XElement xySequenceNode in source.Element("Data").Elements("Point"))
            {
                // The exact parameter types select Append(TX, TY), not the overloads that take
                // arrays or IComparable.
                var appendMethod = type.GetMethod("Append", new Type[] { xType, yType });
                var xParseMethod = xType.GetMethod("Parse", new Type[] { typeof(string) });
                var yParseMethod = yType.GetMethod("Parse", new Type[] { typeof(string) });

                var xValue = xParseMethod.Invoke(null, staticFlag, null, new object[] { xySequenceNode.Attribute("X").Value }, null);
                var yValue = yParseMethod.Invoke(null, staticFlag, null, new object[] { xySequenceNode.Attribute("Y").Value }, null);
                appendMethod.Invoke(xySequence, instanceFlag, Type.DefaultBinder, new object[] { xValue, yValue }, null);
            }

            // Set after the appends, because Append moves the start index as it writes. The
            // batching settings are applied only after loading, so the appends above run with a
            // delay of 0 and are never batched.
            var field_sequenceStartIndex = type.GetField("sequenceStartIndex", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            field_sequenceStartIndex.SetValue(xySequence, seqStartIndex);

            var prop_Description = type.GetProperty("Description");
            prop_Description.SetValue(xySequence, seqDescription, instanceFlag, null, null, null);
            var prop_SequenceAddedEventMaxDelayTime = type.GetProperty("SequenceAddedEventMaxDelayTime");
            prop_SequenceAddedEventMaxDelayTime.SetValue(xySequence, seqAddedEventMaxDelayTime, instanceFlag, null, null, null);
            var prop_SequenceAddedEventMaxCount = type.GetProperty("SequenceAddedEventMaxCount");
            prop_SequenceAddedEventMaxCount.SetValue(xySequence, seqAddedEventMaxCount, instanceFlag, null, null, null);
            var prop_AcceptsUnsortedData = type.GetProperty("AcceptsUnsortedData");
            prop_AcceptsUnsortedData.SetValue(xySequence, seqAcceptsUnsortedData, instanceFlag, null, null, null);
            var prop_Gain = type.GetProperty("Gain");
            prop_Gain.SetValue(xySequence, seqGain, instanceFlag, null, null, null);
            return xySequence as IXySequence;
        }

        /// <summary>
        /// Runs the base cleanup first, then releases both arrays when disposing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (disposing)
            {
                xSequence = null;   
                ySequence = null;
            }
        }
    }
}
