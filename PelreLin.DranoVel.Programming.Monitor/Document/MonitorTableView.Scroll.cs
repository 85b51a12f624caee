using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Modules.Document
{
    public partial class MonitorTableView
    {
        /// <summary>The scroll viewer of the grid (its viewport and offset give the rows on screen); null before the grid is drawn.</summary>
        private ScrollViewer GetScrollInfo()
        {
            return FindScrollViewer(this.gridControl);
        }

        private static ScrollViewer FindScrollViewer(DependencyObject element)
        {
            if (element is ScrollViewer scrollViewer)
            {
                return scrollViewer;
            }

            for (int i = 0; element != null && i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var found = FindScrollViewer(VisualTreeHelper.GetChild(element, i));
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
