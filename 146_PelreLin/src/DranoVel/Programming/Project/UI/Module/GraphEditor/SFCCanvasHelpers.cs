using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Diagram;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Links of the SFC chart run vertically: down from the upper point to halfway, across, then
    /// down to the lower point.
    /// </summary>
    public class SFCRightAngleRoutingStrategy
    {
        public IList<Point> GetRoutePoints(Point begin, Point end)
        {
            if (begin.X == end.X || begin.Y == end.Y)
            {
                return new List<Point> { begin, end };
            }

            double middleY = (begin.Y + end.Y) / 2;
            return new List<Point> { begin, new Point(begin.X, middleY), new Point(end.X, middleY), end };
        }
    }

    /// <summary>
    /// The SFC canvas' right-click menu: the menu of the item under the pointer (its CustomerMenu),
    /// in place of the diagram's own menu.
    /// </summary>
    public class SFCDiagramMenuController
    {
        private readonly DiagramControl diagram;

        public SFCDiagramMenuController(DiagramControl diagram)
        {
            this.diagram = diagram;
        }

        public PopupMenu GetContextMenu()
        {
            var item = (diagram as SFCDiagramControl)?.HoveredItem1 as SFCDiagramItem;
            return item?.CustomerMenu;
        }
    }

    /// <summary>
    /// A toolbar button of the SFC editor; one that allows dragging drops its command onto the canvas.
    /// </summary>
    public class SFCBarButtonItem : BarButtonItem
    {
        public bool AllowDrag { get; set; }
    }

    /// <summary>
    /// Shows an editor's text cut with "..." to the width of the editor (OwnerEdit).
    /// </summary>
    public class TextEditEllipsisConverter : IValueConverter
    {
        private const string Ellipsis = "...";

        public TextEdit OwnerEdit { get; set; }

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            string text = value as string ?? value?.ToString() ?? string.Empty;
            if (OwnerEdit == null || OwnerEdit.ActualWidth <= 0)
            {
                return text;
            }

            double width = OwnerEdit.ActualWidth - OwnerEdit.Padding.Left - OwnerEdit.Padding.Right;
            if (Measure(text) <= width)
            {
                return text;
            }

            int length = text.Length;
            while (length > 0 && Measure(text.Substring(0, length) + Ellipsis) > width)
            {
                length--;
            }
            return text.Substring(0, length) + Ellipsis;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        private double Measure(string text)
        {
            var typeface = new Typeface(OwnerEdit.FontFamily, OwnerEdit.FontStyle, OwnerEdit.FontWeight, OwnerEdit.FontStretch);
#pragma warning disable CS0618
            return new FormattedText(text, CultureInfo.CurrentCulture, OwnerEdit.FlowDirection, typeface, OwnerEdit.FontSize, Brushes.Black).Width;
#pragma warning restore CS0618
        }
    }
}
