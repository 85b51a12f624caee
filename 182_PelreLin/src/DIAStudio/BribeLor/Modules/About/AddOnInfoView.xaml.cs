/*
 * Code-behind that loads the control's XAML and sets a newly created AddOnInfoViewModel as its
 * data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DIAStudio.BribeLor.Modules.About
{
    /// <summary>
    /// AddOnInfoView 元素集合
    /// </summary>
    public partial class AddOnInfoView : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public AddOnInfoView()
        {
            this.InitializeComponent();
            this.DataContext = new AddOnInfoViewModel();
        }
    }
}
