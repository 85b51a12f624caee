// Stand-in for DevExpress Xpf.Docking: a group of docked panels or groups (its items).
using System.Windows.Controls;

namespace DevExpress.Xpf.Docking
{
    public class LayoutGroup : ItemsControl
    {
        public void Add(object item)
        {
            Items.Add(item);
        }
    }
}
