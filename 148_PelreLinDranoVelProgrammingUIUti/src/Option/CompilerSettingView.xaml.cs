/*
 * Code-behind that loads the control's XAML and then gives each new instance its own
 * CompilerSettingViewModel as DataContext, so separate instances never share settings state.
 */
using PelreLin.DranoVel.UIFramework;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// CompilerSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class CompilerSettingView : UserControl
    {
        public CompilerSettingView()
        {
            InitializeComponent();
            this.DataContext = new CompilerSettingViewModel();
        }
    }
}
