// Stand-in for DevExpress Xpf.Grid.Automation: the UI Automation peers of the grid: the control, its header panel, rows and cells.
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;

namespace DevExpress.Xpf.Grid.Automation
{
    /// <summary>A peer of a part of a data control that is no element of its own; it stands on the data control.</summary>
    public abstract class GridControlVirtualElementAutomationPeerBase : FrameworkElementAutomationPeer
    {
        protected GridControlVirtualElementAutomationPeerBase(DataControlBase dataControl) : base(dataControl)
        {
            DataControl = dataControl;
        }

        public DataControlBase DataControl { get; }

        /// <summary>The element that shows this part now, or null when none is shown.</summary>
        protected abstract FrameworkElement GetFrameworkElement();

        protected override Rect GetBoundingRectangleCore()
        {
            FrameworkElement element = GetFrameworkElement();
            if (element == null || !element.IsVisible) return Rect.Empty;
            return new Rect(element.PointToScreen(new Point()), element.RenderSize);
        }

        protected override bool IsOffscreenCore() => GetFrameworkElement() == null;
    }

    public abstract class HeaderPanelAutomationPeerBase : GridControlVirtualElementAutomationPeerBase
    {
        protected HeaderPanelAutomationPeerBase(DataControlBase dataControl) : base(dataControl) { }

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Header;

        protected override FrameworkElement GetFrameworkElement() => null;
    }

    public class HeaderPanelAutomationPeer : HeaderPanelAutomationPeerBase
    {
        public HeaderPanelAutomationPeer(GridControl gridControl) : base(gridControl)
        {
            DataControl = gridControl;
        }

        public new GridControl DataControl { get; }

        protected override List<AutomationPeer> GetChildrenCore() => new List<AutomationPeer>();
    }

    public class GridControlAutomationPeer : FrameworkElementAutomationPeer
    {
        public GridControlAutomationPeer(GridControl grid) : base(grid)
        {
            GridControl = grid;
        }

        public GridControl GridControl { get; }

        protected virtual AutomationPeer CreateRowPeer(int rowHandle) => new GridRowAutomationPeer(rowHandle, GridControl);

        protected virtual HeaderPanelAutomationPeerBase CreateHeaderPeer() => new HeaderPanelAutomationPeer(GridControl);

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.DataGrid;

        /// <summary>The header panel, then one peer per row.</summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            var children = new List<AutomationPeer> { CreateHeaderPeer() };
            for (int i = 0; i < GridControl.VisibleRowCount; i++) children.Add(CreateRowPeer(i));
            return children;
        }
    }

    public class GridRowAutomationPeer : GridControlVirtualElementAutomationPeerBase
    {
        public GridRowAutomationPeer(int rowHandle, DataControlBase dataControl) : base(dataControl)
        {
            RowHandle = rowHandle;
        }

        public int RowHandle { get; }

        public RowData RowData => DataControl.GetRowData(RowHandle);

        protected virtual GridCellAutomationPeer GetCellPeer(int columnIndex, bool force = false) => new GridCellAutomationPeer(RowHandle, columnIndex, DataControl);

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.DataItem;

        protected override FrameworkElement GetFrameworkElement() => null;

        /// <summary>One peer per column.</summary>
        protected override List<AutomationPeer> GetChildrenCore()
        {
            return Enumerable.Range(0, DataControl.Columns.Count).Select(i => (AutomationPeer)GetCellPeer(i)).ToList();
        }
    }

    public class GridCellAutomationPeer : GridControlVirtualElementAutomationPeerBase, IValueProvider
    {
        public GridCellAutomationPeer(int rowHandle, int columnIndex, DataControlBase dataControl) : base(dataControl)
        {
            RowHandle = rowHandle;
            Column = dataControl.Columns[columnIndex];
        }

        public int RowHandle { get; }
        public ColumnBase Column { get; }

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Custom;

        protected override FrameworkElement GetFrameworkElement() => DataControl.View?.GetCellElementByRowHandleAndColumn(RowHandle, Column);

        protected override List<AutomationPeer> GetChildrenCore() => new List<AutomationPeer>();

        public override object GetPattern(PatternInterface patternInterface) => patternInterface == PatternInterface.Value ? this : base.GetPattern(patternInterface);

        object CellValue
        {
            get
            {
                object row = DataControl.GetRow(RowHandle);
                if (row == null || string.IsNullOrEmpty(Column.FieldName)) return null;
                return System.ComponentModel.TypeDescriptor.GetProperties(row)[Column.FieldName]?.GetValue(row);
            }
        }

        string IValueProvider.Value => System.Convert.ToString(CellValue) ?? string.Empty;

        bool IValueProvider.IsReadOnly => true;

        void IValueProvider.SetValue(string value)
        {
            throw new ElementNotEnabledException();
        }
    }

    public class TreeListControlAutomationPeer : FrameworkElementAutomationPeer
    {
        public TreeListControlAutomationPeer(TreeListControl treeList) : base(treeList)
        {
            TreeListControl = treeList;
        }

        public TreeListControl TreeListControl { get; }

        protected virtual AutomationPeer CreateRowPeer(int rowHandle) => new TreeList.TreeListRowAutomationPeer(rowHandle, TreeListControl);

        protected override AutomationControlType GetAutomationControlTypeCore() => AutomationControlType.Tree;

        protected override List<AutomationPeer> GetChildrenCore()
        {
            return Enumerable.Range(0, TreeListControl.VisibleRowCount).Select(CreateRowPeer).ToList();
        }
    }
}
