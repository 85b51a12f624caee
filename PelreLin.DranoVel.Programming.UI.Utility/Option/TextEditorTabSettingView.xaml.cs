using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// TextEditorTabSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class TextEditorTabSettingView : UserControl
    {
        public TextEditorTabSettingView()
        {
            InitializeComponent();
        }
    }
}
