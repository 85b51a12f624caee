using System.Windows.Controls;

namespace PelreLin.DranoVel.Motion.Project.UI.Module.AxesVar
{
    public partial class AxesVarWorkSheetPropertiesView : UserControl
    {
        public AxesVarWorkSheetPropertiesView()
        {
            InitializeComponent();
        }
    }
}
