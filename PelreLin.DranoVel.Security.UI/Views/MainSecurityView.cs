using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Security.UI.Views
{
    /// <summary>
    /// The security document of a device (its designer page is not in the tree): the tabs of the
    /// MainSecurityViewModel (password, ID, subroutine password, upload disable).
    /// </summary>
    public class MainSecurityView : UserControl
    {
        public MainSecurityView()
        {
            var tabs = new ContentControl();
            tabs.SetBinding(ContentProperty, new Binding("TabViewModel"));
            Content = tabs;
        }
    }
}
