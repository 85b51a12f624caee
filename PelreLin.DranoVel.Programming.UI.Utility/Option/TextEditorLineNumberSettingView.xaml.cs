using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// TextEditorLineNumberSettingView.xaml 的互動邏輯
    /// </summary>
    public partial class TextEditorLineNumberSettingView : UserControl
    {
        public TextEditorLineNumberSettingView()
        {
            InitializeComponent();
        }
    }
}
