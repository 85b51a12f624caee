using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// TextEditorGeneralTextSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class TextEditorGeneralTextSettingView : UserControl
    {
        public TextEditorGeneralTextSettingView()
        {
            InitializeComponent();
        }
    }
}
