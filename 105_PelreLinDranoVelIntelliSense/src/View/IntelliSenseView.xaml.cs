/*
 * Code-behind for a user control whose data context is an IntelliSenseViewModel, built from the
 * given IntelliSenseFunction and, optionally, a POU. After each key release it copies the text
 * box's contents into the view model's SearchText.
 */
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.ViewModel;
using PelreLin.DranoVel.Programming.Project.Type;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.IntelliSense.View
{
    public partial class IntelliSenseView : UserControl
    {
        public IntelliSenseView(IntelliSenseFunction intelliSenseFunction)
        {
            InitializeComponent();
            this.DataContext = new IntelliSenseViewModel(intelliSenseFunction);
        }

        public IntelliSenseView(IntelliSenseFunction intelliSenseFunction, POU pou)
        {
            InitializeComponent();
            this.DataContext = new IntelliSenseViewModel(intelliSenseFunction,pou);
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Alt key releases are skipped so they do not start a new search.
            if (e.Key == Key.LeftAlt || e.Key == Key.RightAlt)
                return;
            (this.DataContext as IntelliSenseViewModel).SearchText = (sender as TextBox).Text;
        }
    }
}
