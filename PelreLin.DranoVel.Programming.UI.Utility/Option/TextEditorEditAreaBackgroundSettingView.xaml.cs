using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// TextEditorEditAreaBackgroundSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class TextEditorEditAreaBackgroundSettingView : UserControl
    {
        public TextEditorEditAreaBackgroundSettingView()
        {
            InitializeComponent();
        }
    }
}
