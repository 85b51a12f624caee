/*
 * WPF user control code-behind whose GotFocus handler moves focus onto the sending control unless
 * that control or one of its descendants already holds keyboard focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.ComponentContainer.View
{
    public partial class ContainerView : UserControl
    {
        public ContainerView()
        {
            InitializeComponent();
        }

        private void ContentControl_GotFocus(object sender, RoutedEventArgs e)
        {
            if (!(sender is Control control)) return;
            if (control.IsFocused) return;
            // GotFocus bubbles up from children, so this check keeps focus on a child that just
            // received it instead of pulling it back to the control.
            if (!control.IsKeyboardFocusWithin)
            {
                control.Focus();
            }
        }
    }
}
