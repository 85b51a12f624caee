/*
 * Code-behind for the general environment settings page; it only loads its XAML.
 */
using System.Windows.Controls;

namespace PelreLin.DIAStudio.BribeLor.Modules.Option
{
    /// <summary>
    /// EnvironmentGeneralSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class EnvironmentGeneralSettingView : UserControl
    {
        public EnvironmentGeneralSettingView()
        {
            InitializeComponent();
        }
    }
}
