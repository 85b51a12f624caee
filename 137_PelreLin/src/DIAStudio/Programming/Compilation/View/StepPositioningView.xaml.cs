#region using directive

using System.Linq;
using System.Windows;
using System.Windows.Input;

#endregion using directive

namespace PelreLin.DIAStudio.Programming.Compilation.View
{
    /// <summary>
    /// StepPositioningView.xaml 的互動邏輯
    /// </summary>
    public partial class StepPositioningView
    {
        /// <summary>
        /// <see cref="StepPositioningView"/> constructor
        /// </summary>
        public StepPositioningView()
        {
            InitializeComponent();

            // Focus and selection wait for Loaded, because a WPF element cannot take keyboard
            // focus before it is loaded.
            Loaded += StepPositioningView_Loaded;
        }

        /// <summary>
        /// When StepPositioningView_Loaded, focus and selectall
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> event argument </param>
        void StepPositioningView_Loaded(object sender, RoutedEventArgs e)
        {
            StepPositioningName.Focus();
            // Selecting the whole text lets the first keystroke replace the default step.
            StepPositioningName.SelectAll();
        }

        /// <summary>
        /// If e.Text is not catch, cannot into the TextBox
        /// </summary>
        /// <param name="sender"> sender </param>
        /// <param name="e"> event argument </param>
        public void PreviewTextInputTest(object sender, TextCompositionEventArgs e)
        {
            // Marking the input handled stops it from reaching the editor. Empty text passes,
            // because All is true on an empty sequence.
            if (e.Text == null || !e.Text.All(char.IsDigit))
            {
                e.Handled = true;
            }
        }
    }
}
