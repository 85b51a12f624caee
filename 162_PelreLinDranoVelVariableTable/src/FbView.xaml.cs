/*
 * Code-behind for a WPF user control whose constructor only loads the layout declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;


namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// FBView.xaml 的互動邏輯
    /// </summary>
    public partial class FbView : UserControl
    {
        public FbView()
        {
            InitializeComponent();
        }
    }
}
