/*
 * Code-behind for a WPF user control whose constructor only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library
{
    /// <summary>
    /// LibraryManagerView.xaml 的交互逻辑
    /// </summary>
    public partial class LibraryManagerView : UserControl
    {
        public LibraryManagerView()
        {
            // Loads the controls declared in the matching XAML; without this call the view shows
            // nothing.
            InitializeComponent();
        }
    }
}
