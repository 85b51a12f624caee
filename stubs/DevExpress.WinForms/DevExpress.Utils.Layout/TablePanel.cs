// Stand-in for DevExpress Utils.Layout: a panel that lays its controls out in rows and columns of absolute,
// relative (share of the rest) or auto size.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.Utils.Layout
{
    public enum TablePanelEntityStyle { Absolute, Relative, AutoSize }

    public abstract class TablePanelEntity
    {
        protected TablePanelEntity(TablePanelEntityStyle style, float size) { Style = style; Size = size; }
        public TablePanelEntityStyle Style { get; set; }
        public float Size { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class TablePanelColumn : TablePanelEntity
    {
        public TablePanelColumn(TablePanelEntityStyle style, float width) : base(style, width) { }
        public float Width { get { return Size; } set { Size = value; } }
    }

    public class TablePanelRow : TablePanelEntity
    {
        public TablePanelRow(TablePanelEntityStyle style, float height) : base(style, height) { }
        public float Height { get { return Size; } set { Size = value; } }
    }

    public class TablePanelEntityCollection<T> : List<T> where T : TablePanelEntity { }

    public partial class TablePanel : XtraLayoutPanelBase
    {
        readonly Dictionary<Control, int[]> cells = new Dictionary<Control, int[]>(); // column, row, column span, row span

        public TablePanelEntityCollection<TablePanelColumn> Columns { get; } = new TablePanelEntityCollection<TablePanelColumn>();
        public TablePanelEntityCollection<TablePanelRow> Rows { get; } = new TablePanelEntityCollection<TablePanelRow>();
        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public bool UseSkinIndents { get; set; }

        int[] Cell(Control c)
        {
            int[] cell;
            if (!cells.TryGetValue(c, out cell)) cells[c] = cell = new[] { 0, 0, 1, 1 };
            return cell;
        }

        public void SetColumn(Control control, int column) { Cell(control)[0] = column; PerformLayout(); }
        public void SetRow(Control control, int row) { Cell(control)[1] = row; PerformLayout(); }
        public void SetColumnSpan(Control control, int span) { Cell(control)[2] = span; PerformLayout(); }
        public void SetRowSpan(Control control, int span) { Cell(control)[3] = span; PerformLayout(); }
        public int GetColumn(Control control) => Cell(control)[0];
        public int GetRow(Control control) => Cell(control)[1];

        static float[] Sizes<T>(List<T> entities, int total, Func<int, int> autoSize) where T : TablePanelEntity
        {
            var sizes = new float[entities.Count];
            float relative = 0, used = 0;
            for (int i = 0; i < sizes.Length; i++)
            {
                var e = entities[i];
                if (!e.Visible) continue;
                if (e.Style == TablePanelEntityStyle.Relative) { relative += e.Size; continue; }
                sizes[i] = e.Style == TablePanelEntityStyle.AutoSize ? Math.Max(autoSize(i), 0) : e.Size;
                used += sizes[i];
            }
            float rest = Math.Max(total - used, 0);
            for (int i = 0; i < sizes.Length; i++)
                if (entities[i].Visible && entities[i].Style == TablePanelEntityStyle.Relative && relative > 0)
                    sizes[i] = rest * entities[i].Size / relative;
            return sizes;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (Columns.Count == 0 || Rows.Count == 0) return;
            var area = DisplayRectangle;
            var controls = Controls.Cast<Control>().ToList();
            var widths = Sizes(Columns, area.Width, i => controls.Where(c => Cell(c)[0] == i).Select(c => c.PreferredSize.Width).DefaultIfEmpty(0).Max());
            var heights = Sizes(Rows, area.Height, i => controls.Where(c => Cell(c)[1] == i).Select(c => c.PreferredSize.Height).DefaultIfEmpty(0).Max());
            foreach (var c in controls)
            {
                var cell = Cell(c);
                int col = Math.Min(cell[0], widths.Length - 1), row = Math.Min(cell[1], heights.Length - 1);
                float x = area.X + widths.Take(col).Sum(), y = area.Y + heights.Take(row).Sum();
                float w = widths.Skip(col).Take(Math.Max(cell[2], 1)).Sum(), h = heights.Skip(row).Take(Math.Max(cell[3], 1)).Sum();
                c.SetBounds((int)x + c.Margin.Left, (int)y + c.Margin.Top, Math.Max((int)w - c.Margin.Horizontal, 0), Math.Max((int)h - c.Margin.Vertical, 0));
            }
        }
    }
}
