using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// WarningDuplicatedNameView.xaml 的互動邏輯
    /// </summary>
    public partial class WarningDuplicatedNameView : UserControl
    {
        public WarningDuplicatedNameView()
        {
            InitializeComponent();
        }
    }
}
