// Stand-in for DevExpress Xpf.Grid: base of the grid and tree list: the rows of ItemsSource, the columns and bands, and the view.
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Markup;

namespace DevExpress.Xpf.Grid
{
    [ContentProperty("Columns")]
    public class DataControlBase : Control
    {
        /// <summary>Whether grids may be measured with infinite size (in a StackPanel or a Canvas).</summary>
        public static bool AllowInfiniteGridSize { get; set; }

        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register(nameof(ItemsSource), typeof(object), typeof(DataControlBase));

        DataViewBase view;

        public object ItemsSource
        {
            get { return GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public GridColumnCollection Columns { get; } = new GridColumnCollection();
        public ObservableCollection<GridControlBand> Bands { get; } = new ObservableCollection<GridControlBand>();

        public DataViewBase View
        {
            get { return view; }
            set
            {
                if (view != null) view.DataControl = null;
                view = value;
                if (view != null) view.DataControl = this;
            }
        }

        public event ItemsSourceChangedEventHandler ItemsSourceChanged;

        public static readonly DependencyProperty SelectedItemProperty =
            DependencyProperty.Register(nameof(SelectedItem), typeof(object), typeof(DataControlBase));

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public event SelectedItemChangedEventHandler SelectedItemChanged;

        public AutoGenerateColumnsMode AutoGenerateColumns { get; set; }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            if (e.Property == ItemsSourceProperty)
            {
                ItemsSourceChanged?.Invoke(this, new ItemsSourceChangedEventArgs(e.OldValue, e.NewValue));
            }
            else if (e.Property == SelectedItemProperty)
            {
                SelectedItemChanged?.Invoke(this, new SelectedItemChangedEventArgs(e.OldValue, e.NewValue));
            }
        }

        IList Rows => (ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new System.Collections.Generic.List<object>();

        public int VisibleRowCount => Rows.Count;

        /// <summary>The item of the focused row.</summary>
        public object CurrentItem
        {
            get { return View?.FocusedRow; }
            set { if (View != null) View.FocusedRow = value; }
        }

        public bool ShowLoadingPanel { get; set; }

        /// <summary>The column of the focused cell.</summary>
        public ColumnBase CurrentColumn { get; set; }

        public GridSortInfoCollection SortInfo { get; } = new GridSortInfoCollection();

        public DataController DataController => dataController ?? (dataController = new DataController(this));

        DataController dataController;

        /// <summary>Holds back redrawing while rows change; the stand-in draws no cells, so there is nothing to hold.</summary>
        public void BeginDataUpdate()
        {
        }

        public void EndDataUpdate()
        {
        }

        /// <summary>Rows are not sorted or grouped by the stand-in: a row's handle is its index in the list.</summary>
        public int GetRowHandleByListIndex(int listIndex) => listIndex < VisibleRowCount ? listIndex : -1;

        public int GetRowVisibleIndexByHandle(int rowHandle) => rowHandle;

        public int GetRowHandleByVisibleIndex(int visibleIndex) => visibleIndex;

        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < VisibleRowCount;

        /// <summary>The stand-in does not group rows, so no handle is a group row's.</summary>
        public bool IsGroupRowHandle(int rowHandle) => false;

        /// <summary>Selects all rows: the stand-in keeps one focused row, so this focuses the first.</summary>
        public void SelectAll()
        {
            if (VisibleRowCount > 0 && View != null) View.FocusedRowHandle = 0;
        }

        /// <summary>The item shown in the row; row handles count the rows from 0.</summary>
        public object GetRow(int rowHandle)
        {
            IList rows = Rows;
            return rowHandle >= 0 && rowHandle < rows.Count ? rows[rowHandle] : null;
        }

        public RowData GetRowData(int rowHandle) => new RowData(rowHandle, GetRow(rowHandle));

        /// <summary>The control's automation peer, created on first use.</summary>
        protected AutomationPeer AutomationPeer => UIElementAutomationPeer.CreatePeerForElement(this);
    }
}
