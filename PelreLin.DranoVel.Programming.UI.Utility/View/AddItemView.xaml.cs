using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// AddItemView.xaml 的互動邏輯
    /// </summary>
    public partial class AddItemView : UserControl
    {
        public AddItemView()
        {
            InitializeComponent();
        }
    }
}
