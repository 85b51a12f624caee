using DevExpress.Xpf.Core;
using DevExpress.Xpf.Grid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public static class GridExtentions
    {
        /// <summary>
        /// Walks up the visual tree, starting with root itself, until it finds a T; returns null at
        /// the top of the tree.
        /// </summary>
        public static T Parent<T>(this DependencyObject root)
          where T : class
        {
            if (root is T)
            {
                return root as T;
            }

            DependencyObject parent = VisualTreeHelper.GetParent(root);
            if (parent == null)
            {
                return null;
            }

            return Parent<T>(parent);
        }

        /// <summary>
        /// Gets the column row.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="relativePoint">The relative point.</param>
        /// <returns>return</returns>
        public static Point GetColumnRow(this System.Windows.Controls.Grid obj, Point relativePoint)
        {
            return new Point(GetColumn(obj, relativePoint.X), GetRow(obj, relativePoint.Y));
        }

        /// <summary>
        /// Gets the row.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="relativeY">The relative y.</param>
        /// <returns>return</returns>
        private static int GetRow(System.Windows.Controls.Grid obj, double relativeY)
        {
            return GetData(obj.RowDefinitions, relativeY);
        }

        /// <summary>
        /// Gets the column.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="relativeX">The relative x.</param>
        /// <returns>return</returns>
        private static int GetColumn(System.Windows.Controls.Grid obj, double relativeX)
        {
            return GetData(obj.ColumnDefinitions, relativeX);
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list">The list.</param>
        /// <param name="value">The value.</param>
        /// <returns>return</returns>
        private static int GetData<T>(IEnumerable<T> list, double value)
            where T : System.Windows.Controls.DefinitionBase
        {
            double num = 0;
            int i = 0;
            // Picks the first property whose name starts with "Actual", which is ActualHeight for
            // rows and ActualWidth for columns.
            var property = typeof(T).GetProperties().FirstOrDefault(p => p.Name.StartsWith("Actual"));
            if (property == null)
            {
                return i;
            }

            // Adds up the sizes until the running total passes the point. For sizes 30 and 40, y =
            // 50 gives index 1; a point past the end gives the definition count.
            foreach (var def in list)
            {
                num += (double)property.GetValue(def);
                if (value < num)
                {
                    break;
                }

                i++;
            }

            return i;
        }
    }

    /// <summary>
    /// GridDragDropManagerEx
    /// </summary>
    public class GridDragDropManagerEx : GridDragDropManager
    {
        /// <summary>
        /// Calculates the dragging rows.
        /// </summary>
        /// <param name="e">E參數</param>
        /// <returns>
        /// return
        /// </returns>
        protected override IList CalcDraggingRows(IndependentMouseEventArgs e)
        {
            if ((this.MouseDownHitInfo as TableViewHitInfo).InRow)
            {
                if (this.GridControl.GroupCount == 0)
                {
                    // Without grouping, the selected items are already data rows and can be used
                    // directly.
                    return new List<object>(this.View.DataControl.SelectedItems.Cast<object>());
                }

                var list = new List<int>();
                foreach (int rowHandle in this.View.DataControl.GetSelectedRowHandles())
                {
                    if (this.GridControl.IsGroupRowHandle(rowHandle))
                    {
                        // A selected group row stands for all its child rows, so they are expanded
                        // here. Distinct removes rows that were also selected on their own.
                        list.AddRange(this.GetChildRows(rowHandle));
                    }
                    else
                    {
                        list.Add(rowHandle);
                    }
                }

                var uniqueRows = list.Distinct();
                var rows = new List<object>();
                foreach (int uniqueRow in uniqueRows)
                {
                    rows.Add(this.GridControl.GetRow(uniqueRow));
                }

                return rows;
            }

            // A null result means nothing is dragged when the press was outside a row.
            return null;
        }

        /// <summary>
        /// Check whether the dragging of the dragable element can be started and performs the current command and route of the event
        /// </summary>
        /// <param name="e">E參數</param>
        /// <returns>
        /// return
        /// </returns>
        protected override bool CanStartDrag(MouseButtonEventArgs e)
        {
            // Never start a drag while a cell is being edited, so typing and selecting text still
            // work.
            if (this.View.IsEditing)
            {
                return false;
            }

            // The base result is ignored; the call runs only for its side effects. Dragging is
            // allowed only from the row indicator.
            base.CanStartDrag(e);

            return (this.MouseDownHitInfo as TableViewHitInfo).HitTest == TableViewHitTest.RowIndicator;
        }

        /// <summary>
        /// Check whether the mouse selection should be started now. Selection should be prevented in some cases, such as when dragging has started or has already begun
        /// </summary>
        /// <param name="args">The args.</param>
        /// <returns>
        /// return
        /// </returns>
        protected override bool AllowMouseMoveSelection(MouseEventArgs args)
        {
            // With drag turned off, mouse-move selection is always allowed.
            if (!this.AllowDrag)
            {
                return true;
            }

            var view = this.View as TableView;
            if (view != null)
            {
                DependencyObject originalSource = args.OriginalSource as DependencyObject;
                if (originalSource != null)
                {
                    // Blocks selection only when the press starts on the row indicator, where a
                    // drag would begin instead.
                    return !(view.CalcHitInfo(originalSource).HitTest == TableViewHitTest.RowIndicator);
                }
            }

            // Views that are not a TableView, or events without a visual source, get no mouse-move
            // selection.
            return false;
        }
    }
}
