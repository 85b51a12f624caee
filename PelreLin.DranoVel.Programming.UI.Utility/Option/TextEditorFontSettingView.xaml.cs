using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// TextEditorFontSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class TextEditorFontSettingView : UserControl
    {
        public TextEditorFontSettingView()
        {
            InitializeComponent();
        }
    }
}
