/*
 * Code-behind for a WPF user control that only loads the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// DutView.xaml 的互動邏輯
    /// </summary>
    public partial class DutView : UserControl
    {
        public DutView()
        {
            InitializeComponent();
        }
    }
}
