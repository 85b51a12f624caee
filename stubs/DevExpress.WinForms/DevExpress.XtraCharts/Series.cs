// Stand-in for DevExpress XtraCharts: a series whose points are read from its data source (argument and value members);
// each point keeps its data item as Tag. A bound IBindingList that changes redraws the chart.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using DevExpress.Utils;

namespace DevExpress.XtraCharts
{
    public class SeriesPoint
    {
        public SeriesPoint(double argument, double value, object tag)
        {
            NumericalArgument = argument;
            Values = new[] { value };
            Tag = tag;
        }

        public double NumericalArgument { get; }
        public double[] Values { get; }
        public object Tag { get; set; }
        public bool IsEmpty => double.IsNaN(NumericalArgument) || double.IsNaN(Values[0]);
    }

    public class ValueDataMemberCollection : Collection<string>
    {
        public void AddRange(string[] members)
        {
            Clear();
            foreach (string member in members) Add(member);
        }
    }

    public class Series : ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        object dataSource;
        bool visible = true;

        public Series() : this(string.Empty, ViewType.Line) { }

        public Series(string name, ViewType viewType)
        {
            Name = name;
            View = viewType == ViewType.Point ? (SeriesViewBase)new PointSeriesView() : new LineSeriesView();
        }

        internal ChartControl Owner { get; set; }

        public string Name { get; set; }
        public SeriesViewBase View { get; set; }
        public string ArgumentDataMember { get; set; } = string.Empty;
        public ValueDataMemberCollection ValueDataMembers { get; } = new ValueDataMemberCollection();
        public bool DataSourceSorted { get; set; }
        public DefaultBoolean CrosshairEnabled { get; set; } = DefaultBoolean.Default;
        public DefaultBoolean ToolTipEnabled { get; set; } = DefaultBoolean.Default;
        public string CrosshairLabelPattern { get; set; } = string.Empty;

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Owner?.Invalidate(); }
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (dataSource is IBindingList oldList) oldList.ListChanged -= DataSource_ListChanged;
                dataSource = value;
                if (dataSource is IBindingList newList) newList.ListChanged += DataSource_ListChanged;
                Owner?.Invalidate();
            }
        }

        void DataSource_ListChanged(object sender, ListChangedEventArgs e) => Owner?.Invalidate();

        /// <summary>The points of the data source as they stand now.</summary>
        public IList<SeriesPoint> Points
        {
            get
            {
                var points = new List<SeriesPoint>();
                if (!(dataSource is IEnumerable items) || ValueDataMembers.Count == 0) return points;
                foreach (object item in items)
                {
                    if (item == null) continue;
                    points.Add(new SeriesPoint(ReadNumber(item, ArgumentDataMember), ReadNumber(item, ValueDataMembers[0]), item));
                }
                return DataSourceSorted ? points.OrderBy(p => p.NumericalArgument).ToList() : points;
            }
        }

        static double ReadNumber(object item, string member)
        {
            PropertyDescriptor property = TypeDescriptor.GetProperties(item)[member];
            object value = property?.GetValue(item);
            if (value == null) return double.NaN;
            return Convert.ToDouble(value);
        }
    }

    public class SeriesCollection : Collection<Series>
    {
        readonly ChartControl owner;

        internal SeriesCollection(ChartControl owner)
        {
            this.owner = owner;
        }

        /// <summary>The series of that name, or null.</summary>
        public Series this[string name] => this.FirstOrDefault(s => s.Name == name);

        public void AddRange(Series[] series)
        {
            foreach (Series item in series) Add(item);
        }

        protected override void InsertItem(int index, Series item)
        {
            item.Owner = owner;
            base.InsertItem(index, item);
            owner.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            this[index].Owner = null;
            base.RemoveItem(index);
            owner.Invalidate();
        }
    }
}
