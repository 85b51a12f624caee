/*
 * Code-behind for the parameter setting view; the constructor only loads the XAML-defined layout
 * through InitializeComponent and holds no further logic.
 */
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// QuamevikParameterSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class QuamevikParameterSettingView : UserControl
    {
        public QuamevikParameterSettingView()
        {
            InitializeComponent();
        }
    }
}
