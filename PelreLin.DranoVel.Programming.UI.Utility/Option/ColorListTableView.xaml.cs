using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// ColorListTableView.xaml 的互動邏輯
    /// </summary>
    public partial class ColorListTableView : UserControl
    {
        public ColorListTableView()
        {
            InitializeComponent();
        }
    }
}
