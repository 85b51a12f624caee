/*
 * Code-behind that only loads the reset dialog's XAML; the code that creates the view sets its
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Plc.Function.PlcReset
{
    /// <summary>
    /// PlcResetView.xaml 的互動邏輯
    /// </summary>
    public partial class PlcResetView : UserControl
    {
        public PlcResetView()
        {
            InitializeComponent();
        }
    }
}
