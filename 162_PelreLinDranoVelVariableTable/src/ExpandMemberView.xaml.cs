/*
 * Code-behind for a WPF user control that holds no state or logic beyond loading its XAML.
 */
using System.Windows.Controls;
using PelreLin.DranoVel.DevExpressExtension;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.VariableTable
{
    public partial class ExpandMemberView : UserControl
    {
        #region construtor / destructor
        public ExpandMemberView()
        {
            // Builds the control's content from its XAML markup, without which the control would
            // show nothing.
            InitializeComponent();
        }
        #endregion

    }
}
