using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.UI.Utility
{
    /// <summary>
    /// The dialog of RefactoringRenameCheckViewModel: rename the references of a renamed variable too,
    /// only the variable, or cancel.
    /// </summary>
    public partial class RefactoringRenameCheckView : UserControl
    {
        public RefactoringRenameCheckView()
        {
            InitializeComponent();
        }
    }
}
