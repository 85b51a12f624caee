// Stand-in for DevExpress Xpf.Grid.LookUp: an editor whose drop-down shows a grid made from PopupContentTemplate.
using System.Collections;
using System.Windows.Controls;

namespace DevExpress.Xpf.Grid.LookUp
{
    public class LookUpEdit : Editors.PopupBaseEdit
    {
        GridControl grid;

        public ControlTemplate PopupContentTemplate { get; set; }

        public bool StaysPopupOpen { get; set; }

        public bool AutoPopulateColumns { get; set; } = true;

        public string DisplayMember { get; set; }

        public IEnumerable ItemsSource { get; set; }

        /// <summary>The grid of the drop-down, made once from PopupContentTemplate.</summary>
        public GridControl GetGridControl()
        {
            if (grid == null && PopupContentTemplate != null)
            {
                var host = new ContentControl { Template = PopupContentTemplate };
                host.ApplyTemplate();
                grid = host.Template.FindName("PART_GridControl", host) as GridControl;
            }
            return grid;
        }
    }
}
