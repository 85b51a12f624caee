/*
 * Code-behind for a new-project panel whose view model is built from the current project. In
 * migration mode the OK/Cancel row is collapsed and Enter/Escape are not mapped to commands.
 * Otherwise those keys run the OK and Cancel commands. Each time the panel becomes visible, its
 * view model reloads.
 */
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// Interaction logic for NewProjectView.xaml
    /// </summary>
    public partial class NewProjectView : UserControl
    {
        public NewProjectView(IFileInfo currentProject, bool migrateProj = false)
        {
            InitializeComponent();
            this.IsVisibleChanged += NewProjectView_IsVisibleChanged;
            this.DataContext = new NewProjectViewModel(currentProject);
            this.IsMigrateProj = migrateProj;
            if (migrateProj)
            {
                // A zero-height row removes the space the hidden buttons would take.
                this.BtnRow.Height = new GridLength(0);
                this.OkBtn.Visibility = Visibility.Collapsed;
                this.CancelBtn.Visibility = Visibility.Collapsed;
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!this.IsMigrateProj)
            {
                // Enter and Escape run the view model's commands and mark the key handled; other
                // keys go to the base handler.
                if (e.Key == Key.Enter)
                {
                    (this.DataContext as NewProjectViewModel).OKCommand.Execute(null);
                    e.Handled = true;
                }
                else if (e.Key == Key.Escape)
                {
                    (this.DataContext as NewProjectViewModel).CancelCommand.Execute(null);
                    e.Handled = true;
                }
                else
                {
                    base.OnKeyDown(e);
                }
            }           

            base.OnKeyDown(e);
        }

        private void NewProjectView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, and its text equals "True" only when the panel becomes
            // visible, so hiding the panel does not reload.
            if (e.NewValue.ToString().Equals(bool.TrueString))
            {
                (this.DataContext as NewProjectViewModel).Reload();
            }
        }

        private bool IsMigrateProj = false;
    }
}
