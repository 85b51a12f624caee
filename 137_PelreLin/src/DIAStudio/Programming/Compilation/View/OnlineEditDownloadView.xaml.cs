/*
 * Code-behind for the online-edit download dialog; each view creates its own new view model, which
 * may restore a remembered choice.
 */
#region Using Directive's

using System.Windows;
using PelreLin.DIAStudio.Programming.Compilation.ViewModel;

#endregion

namespace PelreLin.DIAStudio.Programming.Compilation.View
{
    /// <summary>
    /// OnlineEditDownloadView.xaml 的互動邏輯
    /// </summary>
    public partial class OnlineEditDownloadView
    {
        public OnlineEditDownloadView()
        {
            InitializeComponent();
            DataContext = new OnlineEditDownloadViewModel();
        }
    }
}
