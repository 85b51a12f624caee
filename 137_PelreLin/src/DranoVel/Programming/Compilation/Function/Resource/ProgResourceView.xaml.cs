/*
 * Code-behind for the resource XAML view, which only loads its markup; its data arrives through
 * the DataContext set by ProgResourceFunction.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Resource
{
    /// <summary>
    /// ProgResourceView.xaml 的互動邏輯
    /// </summary>
    public partial class ProgResourceView : UserControl
    {
        public ProgResourceView()
        {
            InitializeComponent();
        }
    }
}
