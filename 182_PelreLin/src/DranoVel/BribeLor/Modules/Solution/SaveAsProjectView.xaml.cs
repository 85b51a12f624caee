/*
 * Hosts the save-as form: it builds its view model from the given project and, in migrate mode,
 * collapses the button row. Once the control has loaded, it focuses the project name box and
 * selects its text, so typing replaces the suggested name.
 */
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.UIFramework.Modules;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// SaveAsProjectView.xaml
    /// </summary>
    public partial class SaveAsProjectView : UserControl
    {
        public SaveAsProjectView(IProject currentProject, bool migrateProj = false)
        {
            InitializeComponent();

            this.DataContext = new SaveAsProjectViewModel(currentProject);
            
            this.Loaded += SaveAsProjectView_Loaded;

            if (migrateProj)
            {
                // A zero row height hides the row's buttons without removing them from the layout
                // tree.
                BtnRow.Height = new GridLength(0);
            }
        }

        void SaveAsProjectView_Loaded(object sender, RoutedEventArgs e)
        {
            ProjectName.Focus();
            ProjectName.SelectAll();
        }       
    }
}
