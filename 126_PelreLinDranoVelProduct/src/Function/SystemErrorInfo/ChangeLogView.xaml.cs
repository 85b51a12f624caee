/*
 * Code-behind of the change-log user control; its constructor only loads the XAML markup through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.SystemErrorInfo
{
    /// <summary>
    /// 此類別為「異動記錄」的View之code behind
    /// </summary>
    public partial class ChangeLogView : UserControl
    {
        public ChangeLogView()
        {
            InitializeComponent();
        }
    }
}
