/*
 * Code-behind for a user control that only loads its markup; it sets no data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    /// <summary>
    /// IspAddressReferenceView.xaml 的互動邏輯
    /// </summary>
    public partial class IspAddressReferenceView : UserControl
    {
        public IspAddressReferenceView()
        {
            InitializeComponent();
        }
    }
}
