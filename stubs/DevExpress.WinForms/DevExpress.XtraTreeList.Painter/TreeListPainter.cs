// Stand-in for DevExpress XtraTreeList.Painter: draws the headers, indicators and rows laid out by the view info;
// the custom-draw events may draw an element instead; a cell is drawn as its editor shows it.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;

namespace DevExpress.XtraTreeList.Painter
{
    public class TreeListPainter : IDisposable
    {
        readonly TreeList treeList;

        public TreeListPainter(TreeList treeList)
        {
            this.treeList = treeList;
        }

        public void Draw(Graphics g, TreeListViewInfo viewInfo)
        {
            var cache = new GraphicsCache(g);
            g.Clear(treeList.BackColor);
            foreach (ColumnInfo ci in viewInfo.ColumnsInfo)
            {
                if (ci.Bounds.Height == 0) break;
                var header = new ColumnHeaderCustomDrawEventArgs(cache, ci.Bounds, ci.Column.AppearanceHeader, ci.Column);
                treeList.RaiseCustomDrawColumnHeader(header);
                if (header.Handled) continue;
                ControlPaint.DrawButton(g, ci.Bounds, ButtonState.Normal);
                TextRenderer.DrawText(g, ci.Column.GetCaption(), treeList.Font, ci.Bounds, treeList.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            }
            foreach (RowInfo row in viewInfo.RowsInfo)
            {
                TreeListNode node = row.Node;
                bool focused = node == treeList.FocusedNode;
                if (viewInfo.IndicatorWidth > 0) DrawIndicator(cache, new Rectangle(row.Bounds.X, row.Bounds.Y, viewInfo.IndicatorWidth, row.Bounds.Height), node, focused);
                Color textColor = focused ? SystemColors.HighlightText : treeList.ForeColor;
                for (int i = 0; i < viewInfo.ColumnsInfo.Count; i++)
                {
                    ColumnInfo ci = viewInfo.ColumnsInfo[i];
                    var cell = new Rectangle(ci.Bounds.X, row.Bounds.Y, ci.Bounds.Width, row.Bounds.Height);
                    if (i == 0)
                    {
                        int indent = node.Level * viewInfo.LevelWidth;
                        if (node.HasChildren) DrawButton(cache, new Rectangle(cell.X + indent + 2, cell.Y + (cell.Height - 9) / 2, 9, 9), node);
                        indent += viewInfo.LevelWidth;
                        cell = new Rectangle(cell.X + indent, cell.Y, Math.Max(0, cell.Width - indent), cell.Height);
                    }
                    AppearanceObject appearance = treeList.GetCellAppearance(node, ci.Column);
                    if (focused)
                    {
                        appearance.BackColor = SystemColors.Highlight;
                        appearance.ForeColor = textColor;
                    }
                    RepositoryItem editor = treeList.GetCellEditor(node, ci.Column);
                    if (appearance.ForeColor.IsEmpty && editor != null && editor.Appearance.Options.UseForeColor) appearance.ForeColor = editor.Appearance.ForeColor;
                    var e = new CustomDrawNodeCellEventArgs(cache, cell, appearance, node, ci.Column, treeList.GetNodeDisplayText(node, ci.Column, editor));
                    treeList.RaiseCustomDrawNodeCell(e);
                    if (e.Handled) continue;
                    if (!appearance.BackColor.IsEmpty)
                        using (var back = new SolidBrush(appearance.BackColor)) g.FillRectangle(back, cell);
                    DrawCell(g, cell, editor, node.GetValue(ci.Column), e.CellText, appearance.Font ?? treeList.Font, appearance.ForeColor.IsEmpty ? textColor : appearance.ForeColor);
                }
            }
        }

        /// <summary>
        /// Draws the cell as its editor shows it: a check editor's box (at its glyph alignment) and caption, a
        /// picture editor's image (NullText without one), else the text after a text editor's context image.
        /// </summary>
        internal static void DrawCell(Graphics g, Rectangle cell, RepositoryItem editor, object value, string text, Font font, Color color)
        {
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis;
            var check = editor as RepositoryItemCheckEdit;
            var picture = editor as RepositoryItemPictureEdit;
            if (check != null)
            {
                int x = check.GlyphAlignment == HorzAlignment.Center && check.Caption.Length == 0 ? cell.X + (cell.Width - 13) / 2
                    : check.GlyphAlignment == HorzAlignment.Far ? cell.Right - 15 : cell.X + 2;
                ControlPaint.DrawCheckBox(g, new Rectangle(x, cell.Y + (cell.Height - 13) / 2, 13, 13), value as bool? ?? false ? ButtonState.Checked | ButtonState.Flat : ButtonState.Flat);
                if (check.Caption.Length > 0) TextRenderer.DrawText(g, check.Caption, font, new Rectangle(x + 17, cell.Y, Math.Max(0, cell.Right - x - 17), cell.Height), color, flags);
                return;
            }
            if (picture != null)
            {
                var image = value as Image;
                if (image == null) { TextRenderer.DrawText(g, picture.NullText, font, cell, color, flags); return; }
                float scale = Math.Min(1f, Math.Min((float)cell.Width / image.Width, (float)cell.Height / image.Height));
                var size = new Size((int)(image.Width * scale), (int)(image.Height * scale));
                g.DrawImage(image, new Rectangle(cell.X + (cell.Width - size.Width) / 2, cell.Y + (cell.Height - size.Height) / 2, size.Width, size.Height));
                return;
            }
            Image context = (editor as RepositoryItemTextEdit)?.ContextImageOptions.Image;
            if (context != null)
            {
                int side = Math.Min(16, cell.Height);
                g.DrawImage(context, new Rectangle(cell.X + 2, cell.Y + (cell.Height - side) / 2, side, side));
                cell = new Rectangle(cell.X + side + 4, cell.Y, Math.Max(0, cell.Width - side - 4), cell.Height);
            }
            TextRenderer.DrawText(g, text, font, cell, color, flags);
        }

        void DrawButton(GraphicsCache cache, Rectangle button, TreeListNode node)
        {
            var e = new CustomDrawNodeButtonEventArgs(cache, button, new AppearanceObject(), node);
            treeList.RaiseCustomDrawNodeButton(e);
            if (e.Handled) return;
            Graphics g = cache.Graphics;
            g.DrawRectangle(Pens.Gray, button);
            g.DrawLine(Pens.Black, button.X + 2, button.Y + 4, button.Right - 2, button.Y + 4);
            if (!node.Expanded) g.DrawLine(Pens.Black, button.X + 4, button.Y + 2, button.X + 4, button.Bottom - 2);
        }

        void DrawIndicator(GraphicsCache cache, Rectangle bounds, TreeListNode node, bool focused)
        {
            var e = new CustomDrawNodeIndicatorEventArgs(cache, bounds, new AppearanceObject(), node);
            treeList.RaiseCustomDrawNodeIndicator(e);
            if (e.Handled) return;
            ControlPaint.DrawButton(cache.Graphics, bounds, ButtonState.Flat);
            string text = focused && e.Info.DisplayText.Length == 0 ? "\u25B6" : e.Info.DisplayText;
            TextRenderer.DrawText(cache.Graphics, text, treeList.Font, bounds, treeList.ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        public void Dispose()
        {
        }
    }
}
