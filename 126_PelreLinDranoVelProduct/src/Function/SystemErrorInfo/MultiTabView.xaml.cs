using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// MultiTabView.xaml 的互動邏輯
    /// </summary>
    public partial class MultiTabView : UserControl
    {
        /// <summary>
        /// 初始化 MultiTabView的類別新實例。
        /// </summary>
        public MultiTabView()
        {
            // The markup holds only an empty grid, and nothing else is set up here.
            InitializeComponent();
        }
    }
}
