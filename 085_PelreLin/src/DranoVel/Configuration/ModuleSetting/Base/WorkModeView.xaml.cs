/*
 * Code-behind for the work-mode view; its constructor only builds the XAML-defined layout and adds
 * no logic.
 */
using PelreLin.DranoVel.Configuration.ModuleSetting.Base;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
    /// <summary>
    /// WorkModeView.xaml 的交互逻辑
    /// </summary>
    public partial class WorkModeView : UserControl
    {
        public WorkModeView()
        {
            InitializeComponent();
        }
    }
}
