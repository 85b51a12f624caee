/*
 * Code-behind that loads the control's XAML and binds it to a caller-supplied
 * LadderPrintNetworkRangeVM, so the caller keeps the same view model to read results from.
 */
using PelreLin.DranoVel.UIFramework;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.View.LadderPrintNetworkRange
{
    /// <summary>
    /// LadderPrintNetworkRangeView.xaml 的互動邏輯
    /// </summary>
    public partial class LadderPrintNetworkRangeView : UserControl
    {
        public LadderPrintNetworkRangeView(LadderPrintNetworkRangeVM vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }
    }
}
