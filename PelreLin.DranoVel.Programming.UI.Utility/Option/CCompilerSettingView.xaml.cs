using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// CCompilerSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class CCompilerSettingView : UserControl
    {
        public CCompilerSettingView()
        {
            InitializeComponent();
            this.DataContext = new CCompilerSettingViewModel();
        }
    }
}
