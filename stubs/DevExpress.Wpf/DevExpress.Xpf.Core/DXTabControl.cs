// Stand-in for DevExpress Xpf.Core: a tab control; a plain WPF tab control whose headers use ItemHeaderTemplate.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Core
{
    public class DXTabControl : TabControl
    {
        public DataTemplate ItemHeaderTemplate { get; set; }
    }
}
