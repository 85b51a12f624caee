/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// ProgrammigUISettingView.xaml 的交互逻辑
    /// </summary>
    public partial class ProgrammigUISettingView : UserControl
    {
        public ProgrammigUISettingView()
        {
            InitializeComponent();
        }
    }
}
