using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// TextEditorSpecialTextSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class TextEditorSpecialTextSettingView : UserControl
    {
        public TextEditorSpecialTextSettingView()
        {
            InitializeComponent();
        }
    }
}
